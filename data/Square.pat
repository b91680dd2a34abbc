# Square.pat - Square relief.
# A patch shape for the TT photo wizard: "height" is the default radial height in mm (negative
# presses in); each other line is an outline point "x y", x across the limb, y along it.
# The outline is scaled to the patch length along y when the patch is placed.
height 4
-0.5000 -0.5000
0.5000 -0.5000
0.5000 0.5000
-0.5000 0.5000
