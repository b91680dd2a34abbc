# PTB.pat - Patellar tendon bar: a wide bar with round ends, pressed in.
# A patch shape for the TT photo wizard: "height" is the default radial height in mm (negative
# presses in); each other line is an outline point "x y", x across the limb, y along it.
# The outline is scaled to the patch length along y when the patch is placed.
height -3
-1.0000 -0.5000
-1.1913 -0.4619
-1.3536 -0.3536
-1.4619 -0.1913
-1.5000 -0.0000
-1.4619 0.1913
-1.3536 0.3536
-1.1913 0.4619
-1.0000 0.5000
1.0000 0.5000
1.1913 0.4619
1.3536 0.3536
1.4619 0.1913
1.5000 0.0000
1.4619 -0.1913
1.3536 -0.3536
1.1913 -0.4619
1.0000 -0.5000
