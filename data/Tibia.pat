# Tibia.pat - Tibial crest relief: a long narrow strip with round ends.
# A patch shape for the TT photo wizard: "height" is the default radial height in mm (negative
# presses in); each other line is an outline point "x y", x across the limb, y along it.
# The outline is scaled to the patch length along y when the patch is placed.
height 4
-0.1000 -0.4000
-0.0924 -0.4383
-0.0707 -0.4707
-0.0383 -0.4924
-0.0000 -0.5000
0.0383 -0.4924
0.0707 -0.4707
0.0924 -0.4383
0.1000 -0.4000
0.1000 0.4000
0.0924 0.4383
0.0707 0.4707
0.0383 0.4924
0.0000 0.5000
-0.0383 0.4924
-0.0707 0.4707
-0.0924 0.4383
-0.1000 0.4000
