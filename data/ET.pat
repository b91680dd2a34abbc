# ET.pat - End of tibia relief: an oval.
# A patch shape for the TT photo wizard: "height" is the default radial height in mm (negative
# presses in); each other line is an outline point "x y", x across the limb, y along it.
# The outline is scaled to the patch length along y when the patch is placed.
height 4
0.0000 -0.5000
0.0906 -0.4830
0.1750 -0.4330
0.2475 -0.3536
0.3031 -0.2500
0.3381 -0.1294
0.3500 -0.0000
0.3381 0.1294
0.3031 0.2500
0.2475 0.3536
0.1750 0.4330
0.0906 0.4830
0.0000 0.5000
-0.0906 0.4830
-0.1750 0.4330
-0.2475 0.3536
-0.3031 0.2500
-0.3381 0.1294
-0.3500 0.0000
-0.3381 -0.1294
-0.3031 -0.2500
-0.2475 -0.3536
-0.1750 -0.4330
-0.0906 -0.4830
