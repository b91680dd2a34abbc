/*
 * Static geometry helpers that work on one OBImager instance. They place an alignment tool, infer
 * the amputation side from marker directions, trim and filter the current contour, recommend and
 * draw an electrode site, measure lengths and position an edge patch. No state is kept here: every
 * method reads what the OBImager already holds, namely marker coordinates (DCP, PCP and a chosen
 * landmark), the current contour, the active alignment tool's AHi/ALo end points and PixelsPerMM.
 * ShowAlignmentTool finds a contour and then calls AlignmentToolCreate, and ContourChopProximal
 * later reads that tool's end points. GetRecommendedElectrodePosition and DrawGrid run
 * FindContour, ContourChopProximal and ContourFilterToLimit, in that order, when the current
 * contour has 10 or fewer points.
 */
namespace MELTAZA.ELNOREN.Editors
{
    using System;
    using MELTAZA.ELNOREN;
    using MELTAZA.ELNOREN.Forms.Controls;
    using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;
    using OBImagerTypes = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes;
    using Side = MELTAZA.ELNOREN.Side;
    using System.Drawing;

    /// <summary>
    /// Class that defines behaviour for manipulation of vision system tools
    /// </summary>
    public class OBImagerTools
    {
        /// <summary>
        /// Name of Proximal Alignment tool used in OBImager
        /// </summary>
        internal const string ProximalAlignmentToolName = "Proximal";

        /// <summary>
        /// Values ContourChopProximal writes to its errorType out parameter: the first when no chop
        /// could be made, the second when a chop succeeded only after moving the chop line from its
        /// requested position.
        /// </summary>
        internal const string Error_ContourNotChopped = "ContourNotChopped";
        internal const string Warning_HeightReductionNotNull = "HeightReductionNotNull";

        /// <summary>
        /// Chooses how AlignmentToolCreate obtains the tool angle: from the existing tool's AHi/ALo
        /// end points, or from the DCP/PCP marker axis rotated by a configured angle.
        /// </summary>
        internal enum AlignmentToolAngleOption
        {
            currentAngle = 0,
            approximateAngleFromMarkers = 1
        }

        /// <summary>
        /// Returns a string that changes with the calendar day. Each character of a fixed word is
        /// lowered by the current month number at positions 0, 2 and 4, and by the current day of
        /// the month at positions 1 and 3, then cast back to a char.
        /// </summary>
        internal static string Password()
        {
            int Day = DateTime.Now.Day;
            int Month = DateTime.Now.Month;

            string password = "pizza";
            string encoded = "";
            int shift, new_chr;

            for (shift = 0; shift < password.Length; shift++)
            {
                new_chr = password[shift];
                // (shift + 1) % 2 is 1 when shift is even, so even positions take case 1 (Month)
                // and odd positions take case 0 (Day).
                switch ((shift + 1) % 2)
                {
                    case 0:
                        new_chr = new_chr - Day;
                        break;
                    case 1:
                        new_chr = new_chr - Month;
                        break;
                }

                encoded = encoded + ((char)(new_chr));
            }
            return encoded;
        }

        /// <summary>
        /// Method for opening an instance of alignment tool.
        /// </summary>
        /// <param name="obImager">Instance of OBImager able to open alignment tool.</param>
        /// <param name="amputationSide">Amputation side of the stump.</param>
        /// <param name="viewDirection">The current view being looked at.</param>
        /// <param name="refPieceOrientation">Amputation side of reference piece.</param>
        /// <param name="highLevelMarker">Most proximal known landmark.</param>
        /// <param name="contourTriggerLevelDefault">Pixel distance from background required to trigger a contour.</param>
        /// <param name="refPieceLength">Length of reference piece in mm.</param>
        /// <param name="alignmentToolRefLengthMM">Required reference length from most proximal landmark.</param>
        /// <param name="alignmentToolAngleSF1SF2Degrees">Required angle from SF1 to SF2.</param>
        /// <param name="errorCode">Error code returned as a result of method operation.</param>
        internal static void ShowAlignmentTool(OBImager obImager, Side amputationSide, Direction viewDirection, int refPieceOrientation, OBImagerTypes.Landmark highLevelMarker, int contourTriggerLevelDefault, double refPieceLength, double alignmentToolRefLengthMM, double alignmentToolAngleSF1SF2Degrees, out int errorCode)
        {
            // Reset and enable marker error cases.
            errorCode = Convert.ToInt32(OBImager.OBImagerError.OK);

            // Only lateral views get boundary lines drawn on the calibration piece before the
            // contour search.
            if (viewDirection == Direction.Lateral)
            {
                // The marks sit halfway along the reference piece and 5 units short of its end.
                // For refPieceLength 40, X is 20 and Y is 35.
                double boundaryMarkX = refPieceLength / 2;
                double boundaryMarkY = refPieceLength - 5;
                double boundaryMarkOffset;
                // The sign of the offset flips with both side and orientation. Left with
                // orientation <= 0 gives +6 and Left with orientation > 0 gives -6. Right gives
                // the mirror image, so the marks land on the opposite edge.
                if (amputationSide == Side.Left)
                {
                    if (refPieceOrientation <= 0)
                    {
                        boundaryMarkOffset = 6;
                    }
                    else
                    {
                        boundaryMarkOffset = -6;
                    }
                }
                else
                {
                    if (refPieceOrientation <= 0)
                    {
                        boundaryMarkOffset = -6;
                    }
                    else
                    {
                        boundaryMarkOffset = 6;
                    }
                }
                obImager.CalibrationPieceAddLines(boundaryMarkX, boundaryMarkY, boundaryMarkOffset, 12, 3, Color.Black);
            }

            // Using this approach means the searched contour could have holes in it depending on reveal each subsequent
            // filtering step. Why not collect up all contours first and then do the filtering? There is a minimum size for
            // losing data altogether.
            errorCode = obImager.FindContour(OBImager.FindContourOption.BackgroundThreshold | OBImager.FindContourOption.NegativeFirstDerivativeThreshold | OBImager.FindContourOption.ArrayFilter, OBImagerTypes.Landmark.GrossAreaRestrictionCentre, (short)contourTriggerLevelDefault, 0.3, 20, 2, 300, 5000, errorCode);
            // FindContour takes the current errorCode (OK here) and returns a new one. Any non-OK
            // value is passed back to the caller unchanged, and no alignment tool is built.
            if(errorCode != Convert.ToInt32(OBImager.OBImagerError.OK))
            {
                return;
            }
            // This path always derives the tool angle from the DCP/PCP markers, never from an
            // existing tool. A false result is reported as a fiducial marker error, whatever
            // caused it.
            Boolean toolCreated = AlignmentToolCreate(obImager, amputationSide, viewDirection, refPieceOrientation, highLevelMarker, AlignmentToolAngleOption.approximateAngleFromMarkers, alignmentToolRefLengthMM, alignmentToolAngleSF1SF2Degrees);
            if (!toolCreated)
            {
                errorCode = Convert.ToInt32(OBImager.OBImagerError.OBImagerError_FIDUCIAL_MARKERS);
            }
        }

        /// <summary>
        /// Gives the direction of the existing alignment tool as the Atan2 angle, in radians in
        /// (-π, π], of the vector from AHi to ALo. OBImager fills the two Vec2D objects in place.
        /// The method always returns true.
        /// </summary>
        internal static Boolean AlignmentToolGetAngle(OBImager obImager, ref double thetaTool)
        {
            OBImagerTypes.Vec2D AHi = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D ALo = new OBImagerTypes.Vec2D();

            obImager.AlignmentToolGetAHi(AHi);
            obImager.AlignmentToolGetALo(ALo);
            thetaTool = Math.Atan2(ALo.y - AHi.y, ALo.x - AHi.x);
            return true;
        }

        /// <summary>
        /// Sets thetaTool to the marker axis angle rotated by alignmentToolAngleSF1SF2Degrees, with
        /// the rotation sign chosen by side, view and reference-piece orientation. It always
        /// returns true. Because thetaTool is a ref parameter, it keeps the caller's value for any
        /// view other than anterior or lateral.
        /// </summary>
        internal static Boolean AlignmentToolGetApproximateAngleFromMarkers(OBImager obImager, Side side, Direction viewDirection, int refPieceOrientation, double alignmentToolAngleSF1SF2Degrees, ref double thetaTool)
        {
            double thetaMarkers = 0;
            OBImagerTypes.Vec2D s1m = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D s2m = new OBImagerTypes.Vec2D();

            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.DCP, s1m);
            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.PCP, s2m);
            // thetaMarkers is the direction from PCP (s2m) toward DCP (s1m).
            thetaMarkers = Math.Atan2(s1m.y - s2m.y, s1m.x - s2m.x);

            // In anterior view the sign depends only on side: Left subtracts the angle and Right
            // adds it, for either orientation.
            if ((viewDirection == Direction.Anterior) || (viewDirection == Direction.Anterior))
            {
                if (side == Side.Left)
                {
                    // SF1 is lateral (to the left in coronal and AP view) for medial amputation
                    if (refPieceOrientation <= 0)
                    {
                        // Degrees are converted to radians. For example, 90° becomes π/2, so with
                        // thetaMarkers at π/2 a Left anterior view gives thetaTool = 0.
                        thetaTool = thetaMarkers - (alignmentToolAngleSF1SF2Degrees * Math.PI / 180);
                    }
                    else
                    {
                        thetaTool = thetaMarkers - (alignmentToolAngleSF1SF2Degrees * Math.PI / 180);
                    }
                }
                else if (side == Side.Right)
                {
                    // SF1 is medial (to the right in coronal and AP view) for lateral amputation
                    if (refPieceOrientation <= 0)
                    {
                        thetaTool = thetaMarkers + (alignmentToolAngleSF1SF2Degrees * Math.PI / 180);
                    }
                    else
                    {
                        thetaTool = thetaMarkers + (alignmentToolAngleSF1SF2Degrees * Math.PI / 180);
                    }
                }
            }
            else if (viewDirection == Direction.Lateral)
            {
                // In lateral view orientation also matters: Left adds when orientation <= 0 and
                // subtracts otherwise, and Right does the opposite.
                if (side == Side.Left)
                {
                    if (refPieceOrientation <= 0)
                    {
                        thetaTool = thetaMarkers + (alignmentToolAngleSF1SF2Degrees * Math.PI / 180);
                    }
                    else
                    {
                        thetaTool = thetaMarkers - (alignmentToolAngleSF1SF2Degrees * Math.PI / 180);
                    }
                }
                else if (side == Side.Right)
                {
                    if (refPieceOrientation <= 0)
                    {
                        thetaTool = thetaMarkers - (alignmentToolAngleSF1SF2Degrees * Math.PI / 180);
                    }
                    else
                    {
                        thetaTool = thetaMarkers + (alignmentToolAngleSF1SF2Degrees * Math.PI / 180);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Infers the amputation side from the sign of the angle between the alignment tool axis
        /// and the marker axis. It returns Side.None for any view other than anterior or lateral.
        /// </summary>
        internal static Side GetAmputationSideFromMarkers(OBImager obImager, Direction viewDirection, int refPieceOrientation)
        {
            Side side = Side.None;
            double thetaDiff = 0;
            OBImagerTypes.Vec2D s1m = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D s2m = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D AHi = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D ALo = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D a = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D b = new OBImagerTypes.Vec2D();

            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.DCP, s1m);
            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.PCP, s2m);
            obImager.AlignmentToolGetAHi(AHi);
            obImager.AlignmentToolGetALo(ALo);

            // a is the unit direction AHi→ALo and b is the unit direction PCP→DCP. Normalizing
            // them keeps the Atan2 arguments on the unit scale, although Atan2 only needs their
            // ratio.
            a = ALo - AHi;
            a.Normalize();
            b = s1m - s2m;
            b.Normalize();
            // Atan2(cross, dot) gives the signed angle that turns b onto a, in (-π, π]. For
            // example, b = (1,0) and a = (0,1) give Atan2(1, 0) = +π/2.
            thetaDiff = Math.Atan2(b.x * a.y - a.x * b.y, b.x * a.x + b.y * a.y);

            // In anterior view an angle <= 0 means Left, for both orientations.
            if ((viewDirection == Direction.Anterior) || (viewDirection == Direction.Anterior))
            {
                if (refPieceOrientation <= 0)
                {
                    side = (thetaDiff <= 0) ? Side.Left : Side.Right;
                }
                else
                {
                    side = (thetaDiff <= 0) ? Side.Left : Side.Right;
                }
            }
            else if (viewDirection == Direction.Lateral)
            {
                // In lateral view orientation reverses the test. An angle of exactly 0 yields Left
                // in both branches.
                if (refPieceOrientation <= 0)
                {
                    side = (thetaDiff >= 0) ? Side.Left : Side.Right;
                }
                else
                {
                    side = (thetaDiff <= 0) ? Side.Left : Side.Right;
                }
            }
            return side;
        }

        /// <summary>
        /// Reports whether two signed angles agree in sign. The first is the tool axis against the
        /// marker axis. The second is the direction DCP→AHi against DCP→PCP, which tells which side
        /// of the marker axis the tool's AHi end lies on.
        /// </summary>
        internal static bool IsAmputationSideCorrect(OBImager obImager, Direction viewDirection, int refPieceOrientation)
        {
            bool isCorrect = false;
            double thetaDiff1 = 0;
            double thetaDiff2 = 0;
            OBImagerTypes.Vec2D s1m = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D s2m = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D AHi = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D ALo = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D a = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D b = new OBImagerTypes.Vec2D();

            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.DCP, s1m);
            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.PCP, s2m);
            obImager.AlignmentToolGetAHi(AHi);
            obImager.AlignmentToolGetALo(ALo);

            a = ALo - AHi;
            a.Normalize();
            b = s1m - s2m;
            b.Normalize();
            // This is the same angle GetAmputationSideFromMarkers computes.
            thetaDiff1 = Math.Atan2(b.x * a.y - a.x * b.y, b.x * a.x + b.y * a.y);

            // b is reused reversed (DCP→PCP) and a is replaced by the unit vector from DCP to AHi.
            b = s2m - s1m;
            b.Normalize();
            a = AHi - s1m;
            a.Normalize();
            thetaDiff2 = Math.Atan2(b.x * a.y - a.x * b.y, b.x * a.x + b.y * a.y);

            // Math.Sign returns -1, 0 or 1. Two zero angles count as agreement, but a zero paired
            // with a non-zero angle makes the result false.
            if (Math.Sign(thetaDiff1) == Math.Sign(thetaDiff2))
            {
                isCorrect = true;
            }

            return isCorrect;
        }

        /// <summary>
        /// Builds a proximal alignment tool from an angle, the landmark hiLevelMarker and contour
        /// crossings. It returns false when a contour intersection query throws. It deletes the
        /// active tool only after every query has succeeded, so on failure the old tool stays.
        /// </summary>
        internal static bool AlignmentToolCreate(OBImager obImager, Side whichSide, Direction viewDirection, int refPieceOrientation, OBImagerTypes.Landmark hiLevelMarker, AlignmentToolAngleOption options, double alignmentToolRefLengthMM, double alignmentToolAngleSF1SF2Degrees)
        {
            double thetaTool = 0;
            OBImagerTypes.Vec2D proximalRefPt = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D alignmentPoint = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D temp = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D referencePoint = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D electrodePosition = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D directionAtoB = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D directionAng90toA = new OBImagerTypes.Vec2D();

            double lineThickness = 0;

            // currentAngle reuses the existing tool's AHi→ALo direction. Any other option rotates
            // the marker axis.
            if (options == AlignmentToolAngleOption.currentAngle)
            {
                if (!AlignmentToolGetAngle(obImager, ref thetaTool))
                {
                    return false;
                }
            }
            else
            {
                if (!AlignmentToolGetApproximateAngleFromMarkers(obImager, whichSide, viewDirection, refPieceOrientation, alignmentToolAngleSF1SF2Degrees, ref thetaTool))
                {
                    return false;
                }
            }

            // create direction of travel and direction away from contour
            directionAng90toA.x = Math.Cos(thetaTool);
            // directionAng90toA is the unit vector at thetaTool. directionAtoB is that vector
            // turned +90° via (x, y) → (-y, x). For θ = 0 these give (1,0) and (0,1).
            directionAng90toA.y = Math.Sin(thetaTool);
            directionAtoB.x =  - directionAng90toA.y;
            directionAtoB.y = directionAng90toA.x;

            // Find proximal landmark location in the bitmap (point A)
            obImager.EnquireMarkerCoordinates(hiLevelMarker, proximalRefPt);

            // Find intersections of alignment tool direction passing through proximal ref pt
            try
            {
                // Casts a line through the landmark along directionAtoB and takes the first and
                // last contour crossings. Any exception ends the method with false.
                obImager.EnquireContourIntersect(OBImager.ContourIntersectOption.FindFirstAndLastPoints, proximalRefPt, directionAtoB, alignmentPoint, temp); // set base of alignment tool to entry point of alignment line into contour
            }
            catch
            {
                return false;
            }

            // Compute midpoint of intersections of alignment tool direction passing through proximal ref pt
            referencePoint = alignmentPoint + temp;
            // The reference point is the midpoint of the two crossings. For example, (100,50) and
            // (140,70) give (120,60), and lineThickness is then √(40²+20²) ≈ 44.7.
            referencePoint.x = referencePoint.x / 2;
            referencePoint.y = referencePoint.y / 2;

            // Compute distance between intersections of alignment tool direction passing through proximal ref pt
            // Used to determine length of actuator
            lineThickness = alignmentPoint.DistanceToPoint(temp);

            // Compute target electrode position
            if (viewDirection == Direction.Lateral)
            {
                try
                {
                    // Searches along the tool direction from the midpoint. alignmentPoint and temp
                    // are overwritten with the extreme crossings, which replaces the first pair.
                    obImager.EnquireContourIntersect(OBImager.ContourIntersectOption.FindExtremePoints, referencePoint, directionAng90toA, alignmentPoint, temp);
                }
                catch
                {
                    return false;
                }

                // offset by the reference length along the contour
                directionAng90toA = directionAng90toA.Scale(alignmentToolRefLengthMM * obImager.PixelsPerMM);
                electrodePosition = directionAng90toA + alignmentPoint;
            }
            else
            {
                try
                {
                    obImager.EnquireContourIntersect(OBImager.ContourIntersectOption.FindExtremePoints, referencePoint, directionAng90toA, alignmentPoint, temp);
                }
                catch
                {
                    return false;
                }
                // Non-lateral views use a fixed length of 20 and step the opposite way,
                // subtracting from alignmentPoint.
                directionAng90toA = directionAng90toA.Scale(20 * obImager.PixelsPerMM);   // move 20mm down the contour
                electrodePosition = alignmentPoint - directionAng90toA;
            }

            // Removes the active tool before the new one is created, so the OBImager ends up
            // holding the new tool rather than two.
            if (obImager.AlignmentToolExists(obImager.ActiveAlignmentTool))
            {
                obImager.DeleteAlignmentTool(obImager.ActiveAlignmentTool);
            }

            obImager.ProximalAlignmentCreate(referencePoint, electrodePosition, lineThickness);

            return true;
        }

        /// <summary>
        /// Method to recommend position for placement of electrode in electrode placement tool.
        /// </summary>
        /// <param name="obImager">Instance of OBImager.</param>
        /// <param name="hiLevelMarker">TDE landmark of known TDE/REF or TDE/SHI length.</param>
        /// <param name="zTDESLO">Z displacement from TDE marker to SLO marker.</param>
        /// <param name="zREFSHI">Z displacement from the REF landmark to SHI marker.</param>
        /// <param name="electrodeZRatio">Percentage of distance between TDE/SLO and TDE/SHI markers at which to deposit electrode.</param>
        /// <param name="electrodeXRatio">Percentage of half-width at target electrode depositing location to test for tilt.</param>
        /// <param name="toleranceInMM">Tolerance radius required about centre point of recommended electrode location to declare the
        /// stump as healthy.</param>
        /// <param name="contourTriggerLevel">Gray level threshold required to stop the active contour.</param>
        /// <param name="highLevelMarkerToTOC">Distance from highLevelMarker that is distal that TOC should be known.</param>
        /// <returns>Location of target electrode placement site.</returns>
        internal static OBImagerTypes.Vec2D GetRecommendedElectrodePosition(OBImager obImager, OBImagerTypes.Landmark hiLevelMarker, double zTDESLO, double zREFSHI, double electrodeZRatio, double electrodeXRatio, double toleranceInMM, int contourTriggerLevel, int highLevelMarkerToTOC)
        {
            // Returns the recommended electrode site in bitmap pixels. It returns (0,0) when no
            // image is active, when the contour still has 10 or fewer points after an attempt to
            // build it, or when the wrist-to-landmark distance along the marker axis is 40 or
            // less. toleranceInMM is not read here; DrawGrid uses it.
            OBImagerTypes.Vec2D eTarget = new OBImagerTypes.Vec2D();
            eTarget.x = 0;
            eTarget.y = 0;
            OBImagerTypes.Vec2D ageA = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D Pt1 = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D Pt2 = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D unitVectorParallelToA = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D wrist = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D intersectionPoint = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D tm = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D proximalSLOTarget = new OBImagerTypes.Vec2D();

            double dist = 0;
            double pixelHeight = 0;
            double stepDisplacement = 0;

            int imageWidth = 0;
            int imageHeight = 0;

            // Number of points to use to check distal vs proximal amount of flesh
            int STEPS = 10;

            // Line segments perpendicular to contour (parallel to AND) across a CTA slice
            OBImagerTypes.Vec2D[,] arrAandBSegmentPoints = new OBImagerTypes.Vec2D[STEPS, 2];
            // Midpoints of line segments perpendicular to contour (parallel to AND) across a CTA slice
            OBImagerTypes.Vec2D[] arrABMidPoints = new OBImagerTypes.Vec2D[STEPS];

            OBImagerTypes.Vec2D unitVectorParallelToB = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D unitVectorParallelToSLOTDE = new OBImagerTypes.Vec2D();

            // An empty Active name means there is no image to measure, so the zero vector comes
            // back.
            if(obImager.Active == string.Empty)
            {
                return eTarget;
            }

            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.DCP, Pt1);
            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.PCP, Pt2);
            obImager.EnquireMarkerCoordinates(hiLevelMarker, tm);
            // The image size later becomes the coordinates where the fitted line is clipped.
            obImager.BitmapGetSize(ref imageWidth, ref imageHeight);

            // Using this approach means the searched contour could have holes in it depending on reveal each subsequent
            // filtering step. Why not collect up all contours first and then do the filtering? There is a minimum size for
            // losing data altogether.

            // get contour if one does not exist
            if (obImager.ContourSize <= 10)
            {
                int errorCodeFindContour = System.Convert.ToInt32(OBImager.OBImagerError.OK);

                // Order matters here. ContourChopProximal trims the new contour using the
                // alignment tool's end points, and ContourFilterToLimit then measures its size
                // ratio against the chopped contour. The errorType from the chop is not examined.
                errorCodeFindContour = obImager.FindContour(OBImager.FindContourOption.BackgroundThreshold | OBImager.FindContourOption.NegativeFirstDerivativeThreshold | OBImager.FindContourOption.ArrayFilter, OBImagerTypes.Landmark.GrossAreaRestrictionCentre, (Int16)contourTriggerLevel, 0.3, 20, 2, 300, 5000, errorCodeFindContour);

                string errorType = string.Empty;
                ContourChopProximal(obImager, highLevelMarkerToTOC, out errorType);

                ContourFilterToLimit(obImager, 130, 180, 0.1, 7);
                // filter out noise on contour restricted by angles
            }

            // The contour is checked again because finding, chopping or filtering can leave too
            // few points.
            if (obImager.ContourSize <= 10)
            {
                return eTarget;
            }

            // The dominant component of DCP→PCP picks the axis (0 for x, 1 for y). The wrist is
            // the contour extreme beyond DCP. For example, if DCP has the smaller x, the contour
            // point with minimum x is taken.
            if(System.Math.Abs(Pt1.x - Pt2.x) > System.Math.Abs(Pt1.y - Pt2.y))
            {
                if (Pt1.x < Pt2.x)
                {
                    obImager.GetContourMinPoint(0, wrist);
                }
                else
                {
                    obImager.GetContourMaxPoint(0, wrist);
                }
            }
            else
            {
                if (Pt1.y < Pt2.y)
                {
                    obImager.GetContourMinPoint(1, wrist);
                }
                else
                {
                    obImager.GetContourMaxPoint(1, wrist);
                }
            }

            // The distance from the wrist to the landmark is measured parallel to DCP→PCP.
            // Dividing by PixelsPerMM gives the value held in pixelHeight.
            dist = Pt2PtDistParallelToLine(wrist, tm, Pt1, Pt2);
            pixelHeight = dist / obImager.PixelsPerMM;
            // Sampling begins 20 in from the wrist, and the span divided into steps is the height
            // minus 40, so 40 or less leaves nothing to sample.
            if (pixelHeight <= 40)
            {
                return eTarget;
            }

            // Find ages (A and B) along the scale axis
            unitVectorParallelToA = Pt2 - Pt1;
            unitVectorParallelToA.Normalize();
            // For a height of 140, the step is 10 and the ten samples lie at 20, 30, … 110 from
            // the wrist along DCP→PCP.
            stepDisplacement = (pixelHeight - 40) / STEPS;

            for (int i = 0; i < STEPS; i++)
            {
                // ageA is the sample point on the marker axis at this step, converted to pixels.
                ageA = wrist + unitVectorParallelToA.Scale((20 + i * stepDisplacement) * obImager.PixelsPerMM);

                // The perpendicular to the marker axis is the same on every iteration. It is
                // recomputed inside the loop only because the assignment sits there.
                unitVectorParallelToB.x = -unitVectorParallelToA.y;
                unitVectorParallelToB.y = unitVectorParallelToA.x;
                arrAandBSegmentPoints[i, 0] = new OBImagerTypes.Vec2D();
                arrAandBSegmentPoints[i, 1] = new OBImagerTypes.Vec2D();
                // The first and last contour crossings across the stump at this sample are stored,
                // and their midpoint follows. The midpoints trace the stump's centre line.
                obImager.EnquireContourIntersect(OBImager.ContourIntersectOption.FindFirstAndLastPoints, ageA, unitVectorParallelToB, arrAandBSegmentPoints[i, 0], arrAandBSegmentPoints[i, 1]);
                arrABMidPoints[i] = new OBImagerTypes.Vec2D();
                arrABMidPoints[i] = arrAandBSegmentPoints[i, 0] + arrAandBSegmentPoints[i, 1];
                arrABMidPoints[i].x = arrABMidPoints[i].x / 2;
                arrABMidPoints[i].y = arrABMidPoints[i].y / 2;
            }

            // Fit a line to the midpoints
            double allXsample = 0;
            double allYsample = 0;
            double meanXsample = 0;
            double meanYsample = 0;
            double NumberSamples = 0;
            double DenominatorSamples = 0;
            double slopeSamples = 0;
            double yInterceptSamples = 0;

            // Least-squares fit over the midpoints. For a mostly horizontal axis it fits y =
            // slope·x + intercept. Otherwise x and y swap roles, so the slope is dx/dy and the
            // intercept is x at y = 0, which avoids a near-infinite slope on a vertical axis.
            if (System.Math.Abs(Pt1.x - Pt2.x) > System.Math.Abs(Pt1.y - Pt2.y))
            {
                for (int i = 0; i < STEPS; i++)
                {
                    allXsample = allXsample + arrABMidPoints[i].x;
                    allYsample = allYsample + arrABMidPoints[i].y;
                }
            }
            else
            {
                for (int i = 0; i < STEPS; i++)
                {
                    allXsample = allXsample + arrABMidPoints[i].y;
                    allYsample = allYsample + arrABMidPoints[i].x;
                }
            }

            meanXsample = allXsample / STEPS;
            meanYsample = allYsample / STEPS;

            if (System.Math.Abs(Pt1.x - Pt2.x) > System.Math.Abs(Pt1.y - Pt2.y))
            {
                for (int i = 0; i < STEPS; i++)
                {
                    NumberSamples = NumberSamples + (arrABMidPoints[i].x - meanXsample) * (arrABMidPoints[i].y - meanYsample);
                    DenominatorSamples = DenominatorSamples + (arrABMidPoints[i].x - meanXsample) * (arrABMidPoints[i].x - meanXsample);
                }
            }
            else
            {
                for (int i = 0; i < STEPS; i++)
                {
                    // In this branch meanXsample holds the mean of y and meanYsample the mean of
                    // x, matching the swapped sums above.
                    NumberSamples = NumberSamples + (arrABMidPoints[i].y - meanXsample) * (arrABMidPoints[i].x - meanYsample);
                    DenominatorSamples = DenominatorSamples + (arrABMidPoints[i].y - meanXsample) * (arrABMidPoints[i].y - meanXsample);
                }
            }

            // If every midpoint shares the same independent coordinate, the denominator is 0 and
            // double division yields infinity or NaN rather than throwing.
            slopeSamples = NumberSamples / DenominatorSamples;
            yInterceptSamples = meanYsample - (slopeSamples * meanXsample);

            // Compute end points of the fitted line at the image borders
            OBImagerTypes.Vec2D lineStart = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D lineEnd = new OBImagerTypes.Vec2D();

            // The fitted line is clipped to the image borders. It starts on the PCP side and ends
            // on the DCP side. For example, when DCP has the smaller x, lineStart is at x =
            // imageWidth, so the direction lineStart→lineEnd runs from PCP toward DCP.
            if (System.Math.Abs(Pt1.x - Pt2.x) > System.Math.Abs(Pt1.y - Pt2.y))
            {
                if (Pt1.x < Pt2.x)
                {
                    lineStart.x = imageWidth;
                    lineStart.y = yInterceptSamples + lineStart.x * slopeSamples;
                    lineEnd.x = 0;
                    lineEnd.y = yInterceptSamples + lineEnd.x * slopeSamples;
                }
                else
                {
                    lineStart.x = 0;
                    lineStart.y = yInterceptSamples + lineStart.x * slopeSamples;
                    lineEnd.x = imageWidth;
                    lineEnd.y = yInterceptSamples + lineEnd.x * slopeSamples;
                }
            }
            else
            {
                if (Pt1.y < Pt2.y)
                {
                    // In the swapped fit, x is evaluated from y, using the intercept as x at y =
                    // 0.
                    lineStart.y = imageHeight;
                    lineStart.x = yInterceptSamples + lineStart.y * slopeSamples;
                    lineEnd.y = 0;
                    lineEnd.x = yInterceptSamples + lineEnd.y * slopeSamples;
                }
                else
                {
                    lineStart.y = 0;
                    lineStart.x = yInterceptSamples + lineStart.y * slopeSamples;
                    lineEnd.y = imageHeight;
                    lineEnd.x = yInterceptSamples + lineEnd.y * slopeSamples;
                }
            }

            unitVectorParallelToSLOTDE = lineEnd - lineStart;
            unitVectorParallelToSLOTDE.Normalize();
            // dist3 is how far along the fitted line the landmark's projection lies from
            // lineStart. The absolute value makes the direction lineEnd→lineStart irrelevant, so
            // proximalSLOTarget is the point on the line level with the landmark.
            double dist3 = Pt2PtDistParallelToLine(tm, lineStart, lineEnd, lineStart);
            proximalSLOTarget = lineStart + unitVectorParallelToSLOTDE.Scale(dist3);

            // find far end of the contour along the fitted line
            obImager.EnquireContourIntersect(OBImager.ContourIntersectOption.FindExtremePoints, proximalSLOTarget, unitVectorParallelToSLOTDE, intersectionPoint, ageA);

            // find point at the required depth between the REF/SHI and TDE/SLO offsets
            OBImagerTypes.Vec2D electrodeDepthPoint = new OBImagerTypes.Vec2D();
            // socketDepth is in pixels, from the proximal point to the far extreme crossing along
            // the fitted line. ageA is reused only to receive the unused second crossing.
            double socketDepth = proximalSLOTarget.DistanceToPoint(intersectionPoint);
            // The REF/SHI and TDE/SLO offsets are removed from the depth. For example, 500 px at 5
            // px per unit with offsets 10 and 20 leaves 500 − 150 = 350 px.
            double availableDepth = socketDepth - (zREFSHI + zTDESLO) * obImager.PixelsPerMM;
            // The site is placed zREFSHI past the proximal point plus a fraction of the remaining
            // depth. Continuing the example with ratio 0.5, that is 50 + 175 = 225 px.
            electrodeDepthPoint = proximalSLOTarget + unitVectorParallelToSLOTDE.Scale(zREFSHI * obImager.PixelsPerMM + availableDepth * electrodeZRatio);

            // find contour crossings normal to the fitted line at that depth
            unitVectorParallelToB.x = -unitVectorParallelToSLOTDE.y;
            unitVectorParallelToB.y = unitVectorParallelToSLOTDE.x;
            OBImagerTypes.Vec2D intersectionPtA = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D intersectionPtB = new OBImagerTypes.Vec2D();
            // Contour crossings on the line through the depth point perpendicular to the fitted
            // line give the stump's width at that depth.
            obImager.EnquireContourIntersect(OBImager.ContourIntersectOption.FindFirstAndLastPoints, electrodeDepthPoint, unitVectorParallelToB, intersectionPtA, intersectionPtB);

            OBImagerTypes.Vec2D midpoint = new OBImagerTypes.Vec2D();
            // Measurement starts from the crossing nearer PCP (A on a tie) and moves toward the
            // other crossing by electrodeXRatio of the width. For example, a width of 80 px and
            // ratio 0.25 place the site 20 px in from that crossing.
            if (intersectionPtA.DistanceToPoint(Pt2) <= intersectionPtB.DistanceToPoint(Pt2))
            {
                midpoint = intersectionPtB - intersectionPtA;
                midpoint.Normalize();
                eTarget = intersectionPtA + midpoint.Scale(intersectionPtA.DistanceToPoint(intersectionPtB) * electrodeXRatio);
            }
            else
            {
                midpoint = intersectionPtA - intersectionPtB;
                midpoint.Normalize();
                eTarget = intersectionPtB + midpoint.Scale(intersectionPtB.DistanceToPoint(intersectionPtA) * electrodeXRatio);
            }

            return eTarget;
        }

        /// <summary>
        /// Draw tolerating area around recommended electrode position.
        /// </summary>
        internal static void DrawGrid(OBImager obImager, OBImagerTypes.Landmark hiLevelMarker, double zTDESLO, double zREFSHI, double electrodeZRatio, double electrodeXRatio, double toleranceInMM, int contourTriggerLevel, int highLevelMarkerToTOC)
        {
            // Repeats the computation of GetRecommendedElectrodePosition, with the same early
            // exits (which draw nothing), then paints the construction onto the control. It draws
            // the sample chords, their midpoints, the fitted line, the proximal, far and depth
            // points, and a filled tolerance circle around the site.
            OBImagerTypes.Vec2D eTarget = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D ageA = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D Pt1 = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D Pt2 = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D unitVectorParallelToA = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D wrist = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D intersectionPoint = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D tm = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D proximalSLOTarget = new OBImagerTypes.Vec2D();

            double dist = 0;
            double pixelHeight = 0;
            double stepDisplacement = 0;

            int imageWidth = 0;
            int imageHeight = 0;

            // Number of points to use to check distal vs proximal amount of flesh
            int STEPS = 10;

            // Line segments perpendicular to contour (parallel to AND) across a CTA slice
            OBImagerTypes.Vec2D[,] arrAandBSegmentPoints = new OBImagerTypes.Vec2D[STEPS, 2];
            // Midpoints of line segments perpendicular to contour (parallel to AND) across a CTA slice
            OBImagerTypes.Vec2D[] arrABMidPoints = new OBImagerTypes.Vec2D[STEPS];

            OBImagerTypes.Vec2D unitVectorParallelToSLOTDE = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D unitVectorParallelToB = new OBImagerTypes.Vec2D();

            OBImagerTypes.Vec2D pA = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D pB = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D pC = new OBImagerTypes.Vec2D();

            // Without an active image there is nothing to draw.
            if (obImager.Active == string.Empty)
            {
                return;
            }

            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.DCP, Pt1);
            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.PCP, Pt2);
            obImager.EnquireMarkerCoordinates(hiLevelMarker, tm);
            obImager.BitmapGetSize(ref imageWidth, ref imageHeight);

            // Using this approach means the searched contour could have holes in it depending on reveal each subsequent
            // filtering step. Why not collect up all contours first and then do the filtering? There is a minimum size for
            // losing data altogether.

            // get contour if one does not exist
            if (obImager.ContourSize <= 10)
            {
                int errorCode1 = Convert.ToInt32(OBImager.OBImagerError.OK);

                // Same build sequence as in GetRecommendedElectrodePosition: find the contour,
                // chop it at highLevelMarkerToTOC from the alignment tool, then filter it. Each
                // step depends on the one before.
                errorCode1 = obImager.FindContour(OBImager.FindContourOption.BackgroundThreshold | OBImager.FindContourOption.NegativeFirstDerivativeThreshold | OBImager.FindContourOption.ArrayFilter, OBImagerTypes.Landmark.GrossAreaRestrictionCentre, (Int16)contourTriggerLevel, 0.3, 20, 2, 300, 5000, errorCode1);

                string errorType = string.Empty;
                ContourChopProximal(obImager, highLevelMarkerToTOC, out errorType);

                ContourFilterToLimit(obImager, 130, 180, 0.1, 7);
                // filter out noise on contour restricted by angles
            }

            // Draw Grid
            if (obImager.ContourSize <= 10)
            {
                return;
            }

            // The wrist is chosen exactly as in GetRecommendedElectrodePosition, so both methods
            // sample the same positions.
            if (System.Math.Abs(Pt1.x - Pt2.x) > System.Math.Abs(Pt1.y - Pt2.y))
            {
                if (Pt1.x < Pt2.x)
                {
                    obImager.GetContourMinPoint(0, wrist);
                }
                else
                {
                    obImager.GetContourMaxPoint(0, wrist);
                }
            }
            else
            {
                if (Pt1.y < Pt2.y)
                {
                    obImager.GetContourMinPoint(1, wrist);
                }
                else
                {
                    obImager.GetContourMaxPoint(1, wrist);
                }
            }
            dist = Pt2PtDistParallelToLine(wrist, tm, Pt1, Pt2);
            pixelHeight = dist / obImager.PixelsPerMM;

            // A height of 40 or less gives no positive step span, so nothing is drawn.
            if (pixelHeight <= 40)
            {
                return;
            }

            // Find ages (A and B) along the scale axis
            unitVectorParallelToA = Pt2 - Pt1;
            unitVectorParallelToA.Normalize();
            stepDisplacement = (pixelHeight - 40) / STEPS;

            for (int i = 0; i < STEPS; i++)
            {
                // Each sample point starts 20 in from the wrist. Its perpendicular chord across
                // the contour is stored for drawing later.
                ageA = wrist + unitVectorParallelToA.Scale((20 + i * stepDisplacement) * obImager.PixelsPerMM);
                unitVectorParallelToB.x = -unitVectorParallelToA.y;
                unitVectorParallelToB.y = unitVectorParallelToA.x;
                arrAandBSegmentPoints[i, 0] = new OBImagerTypes.Vec2D();
                arrAandBSegmentPoints[i, 1] = new OBImagerTypes.Vec2D();
                obImager.EnquireContourIntersect(OBImager.ContourIntersectOption.FindFirstAndLastPoints, ageA, unitVectorParallelToB, arrAandBSegmentPoints[i, 0], arrAandBSegmentPoints[i, 1]);
                arrABMidPoints[i] = new OBImagerTypes.Vec2D();
                arrABMidPoints[i] = arrAandBSegmentPoints[i, 0] + arrAandBSegmentPoints[i, 1];
                arrABMidPoints[i].x = arrABMidPoints[i].x / 2;
                arrABMidPoints[i].y = arrABMidPoints[i].y / 2;
            }

            // Fit a line to the midpoints
            double allXsample = 0;
            double allYsample = 0;
            double meanXsample = 0;
            double meanYsample = 0;
            double NumberSamples = 0;
            double DenominatorSamples = 0;
            double slopeSamples = 0;
            double yInterceptSamples = 0;

            // The fit follows the same axis swap as in GetRecommendedElectrodePosition: a mostly
            // vertical marker axis fits x as a function of y.
            if (System.Math.Abs(Pt1.x - Pt2.x) > System.Math.Abs(Pt1.y - Pt2.y))
            {
                for (int i = 0; i < STEPS; i++)
                {
                    allXsample = allXsample + arrABMidPoints[i].x;
                    allYsample = allYsample + arrABMidPoints[i].y;
                }
            }
            else
            {
                for (int i = 0; i < STEPS; i++)
                {
                    allXsample = allXsample + arrABMidPoints[i].y;
                    allYsample = allYsample + arrABMidPoints[i].x;
                }
            }

            meanXsample = allXsample / STEPS;
            meanYsample = allYsample / STEPS;

            if (System.Math.Abs(Pt1.x - Pt2.x) > System.Math.Abs(Pt1.y - Pt2.y))
            {
                for (int i = 0; i < STEPS; i++)
                {
                    NumberSamples = NumberSamples + (arrABMidPoints[i].x - meanXsample) * (arrABMidPoints[i].y - meanYsample);
                    DenominatorSamples = DenominatorSamples + (arrABMidPoints[i].x - meanXsample) * (arrABMidPoints[i].x - meanXsample);
                }
            }
            else
            {
                for (int i = 0; i < STEPS; i++)
                {
                    NumberSamples = NumberSamples + (arrABMidPoints[i].y - meanXsample) * (arrABMidPoints[i].x - meanYsample);
                    DenominatorSamples = DenominatorSamples + (arrABMidPoints[i].y - meanXsample) * (arrABMidPoints[i].y - meanXsample);
                }
            }

            // A zero denominator produces infinity or NaN, which carries into the drawing
            // coordinates.
            slopeSamples = NumberSamples / DenominatorSamples;
            yInterceptSamples = meanYsample - (slopeSamples * meanXsample);

            // Compute end points of the fitted line at the image borders
            OBImagerTypes.Vec2D lineStart = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D lineEnd = new OBImagerTypes.Vec2D();

            // The line starts at the image border on the PCP side and ends on the DCP side.
            if (System.Math.Abs(Pt1.x - Pt2.x) > System.Math.Abs(Pt1.y - Pt2.y))
            {
                if (Pt1.x < Pt2.x)
                {
                    lineStart.x = imageWidth;
                    lineStart.y = yInterceptSamples + lineStart.x * slopeSamples;
                    lineEnd.x = 0;
                    lineEnd.y = yInterceptSamples + lineEnd.x * slopeSamples;
                }
                else
                {
                    lineStart.x = 0;
                    lineStart.y = yInterceptSamples + lineStart.x * slopeSamples;
                    lineEnd.x = imageWidth;
                    lineEnd.y = yInterceptSamples + lineEnd.x * slopeSamples;
                }
            }
            else
            {
                if (Pt1.y < Pt2.y)
                {
                    lineStart.y = imageHeight;
                    lineStart.x = yInterceptSamples + lineStart.y * slopeSamples;
                    lineEnd.y = 0;
                    lineEnd.x = yInterceptSamples + lineEnd.y * slopeSamples;
                }
                else
                {
                    lineStart.y = 0;
                    lineStart.x = yInterceptSamples + lineStart.y * slopeSamples;
                    lineEnd.y = imageHeight;
                    lineEnd.x = yInterceptSamples + lineEnd.y * slopeSamples;
                }
            }

            unitVectorParallelToSLOTDE = lineEnd - lineStart;
            unitVectorParallelToSLOTDE.Normalize();
            // The landmark is projected onto the fitted line to get the proximal point.
            double dist3 = Pt2PtDistParallelToLine(tm, lineStart, lineEnd, lineStart);
            proximalSLOTarget = lineStart + unitVectorParallelToSLOTDE.Scale(dist3);

            // find far end of the contour along the fitted line
            obImager.EnquireContourIntersect(OBImager.ContourIntersectOption.FindExtremePoints, proximalSLOTarget, unitVectorParallelToSLOTDE, intersectionPoint, ageA);

            // find distance we need to move on line before reaching a specific bone depth SLOTDE_Bone_Depth
            OBImagerTypes.Vec2D electrodeDepthPoint = new OBImagerTypes.Vec2D();
            double socketDepth = proximalSLOTarget.DistanceToPoint(intersectionPoint);
            // This computes the same depth as GetRecommendedElectrodePosition but in PixelsPerMM
            // units. For example, 500 px at 5 px per unit is 100; with offsets 10 and 20 and ratio
            // 0.5 this gives 10 + (100 − 30)·0.5 = 45, which becomes 225 px on the next line.
            double SLOTDE_Bone_Depth = zREFSHI + ((socketDepth / obImager.PixelsPerMM) - (zREFSHI + zTDESLO)) * electrodeZRatio;
            electrodeDepthPoint = proximalSLOTarget + unitVectorParallelToSLOTDE.Scale(SLOTDE_Bone_Depth * obImager.PixelsPerMM);

            // find contour crossings normal to the fitted line at that depth
            unitVectorParallelToB.x = -unitVectorParallelToSLOTDE.y;
            unitVectorParallelToB.y = unitVectorParallelToSLOTDE.x;
            OBImagerTypes.Vec2D intersectionPtA = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D intersectionPtB = new OBImagerTypes.Vec2D();
            obImager.EnquireContourIntersect(OBImager.ContourIntersectOption.FindFirstAndLastPoints, electrodeDepthPoint, unitVectorParallelToB, intersectionPtA, intersectionPtB);

            OBImagerTypes.Vec2D midpoint = new OBImagerTypes.Vec2D();
            // The crossing nearer PCP is the origin, and the site lies electrodeXRatio of the
            // chord length toward the other crossing.
            if (intersectionPtA.DistanceToPoint(Pt2) <= intersectionPtB.DistanceToPoint(Pt2))
            {
                midpoint = intersectionPtB - intersectionPtA;
                midpoint.Normalize();
                eTarget = intersectionPtA + midpoint.Scale(intersectionPtA.DistanceToPoint(intersectionPtB) * electrodeXRatio);
            }
            else
            {
                midpoint = intersectionPtA - intersectionPtB;
                midpoint.Normalize();
                eTarget = intersectionPtB + midpoint.Scale(intersectionPtB.DistanceToPoint(intersectionPtA) * electrodeXRatio);
            }

            OBImagerTypes.Vec2D toleranceRadiusPt = new OBImagerTypes.Vec2D();
            float tolInPixels = (float)(toleranceInMM * obImager.PixelsPerMM);
            // The radius point lies along the chord direction at the tolerance distance. For
            // example, 3 at 5 px per unit is 15 bitmap px. The radius is measured after conversion
            // to control coordinates so the circle matches the displayed scale.
            toleranceRadiusPt = eTarget + midpoint.Scale(tolInPixels);

            // bluePen draws in Magenta. It marks the far, proximal and depth points.
            Pen bluePen = new Pen(Color.Magenta, 2);
            Pen redPen = new Pen(Color.Red, 1);
            Pen yellowPen = new Pen(Color.Yellow, 2);
            Pen greenPen = new Pen(Color.Green, 2);
            Pen aquaPen = new Pen(Color.Aquamarine, 2);
            Pen bluePen3 = new Pen(Color.Blue, 1);

            // Alpha 70 out of 255 makes the tolerance disc translucent over the image.
            Brush myBrush = new SolidBrush(Color.FromArgb(70, Color.Maroon));

            // Draw segments lines and mid points
            var graphics = obImager.CreateGraphics();
            // Each chord is drawn in control coordinates. BitmapToControl fills pA and pB in
            // place, so they are reused for every segment.
            for (int i = 0; i < STEPS; i++)
            {
                obImager.BitmapToControl(arrAandBSegmentPoints[i, 0], pA);
                obImager.BitmapToControl(arrAandBSegmentPoints[i, 1], pB);
                graphics.DrawLine(redPen, (float)pA.x, (float)pA.y, (float)pB.x, (float)pB.y);
            }

            // Draw the fitted line from the proximal point to the far end of the contour
            obImager.BitmapToControl(proximalSLOTarget, pA);
            // The green line stops at the far contour point: socketDepth pixels along the fitted
            // direction from the proximal point.
            obImager.BitmapToControl(proximalSLOTarget + unitVectorParallelToSLOTDE.Scale(socketDepth), pB);
            graphics.DrawLine(greenPen, (float)pA.x, (float)pA.y, (float)pB.x, (float)pB.y);

            // draws midpoints for all steps
            for (int i = 0; i < STEPS; i++)
            {
                obImager.BitmapToControl(arrABMidPoints[i], pA);
                // Each midpoint gets a 4-pixel circle centred on it, hence the −2 offset.
                graphics.DrawEllipse(yellowPen, (float)(pA.x - 2), (float)(pA.y - 2), 4, 4);
            }

            // Mark the far contour point, the proximal point and the electrode depth point
            obImager.BitmapToControl(intersectionPoint, pA);
            obImager.BitmapToControl(proximalSLOTarget, pB);
            obImager.BitmapToControl(electrodeDepthPoint, pC);
            graphics.DrawEllipse(bluePen, (float)(pA.x - 2), (float)(pA.y - 2), 4, 4);
            graphics.DrawEllipse(bluePen, (float)(pB.x - 2), (float)(pB.y - 2), 4, 4);
            graphics.DrawEllipse(bluePen, (float)(pC.x - 2), (float)(pC.y - 2), 4, 4);

            // Draw tolerance circle around target
            obImager.BitmapToControl(eTarget, pA);
            obImager.BitmapToControl(toleranceRadiusPt, pB);
            // The control-space distance between the target and its radius point serves as the
            // radius. The same distance is recomputed for each argument, and the disc is filled
            // before its outline is drawn.
            graphics.FillEllipse(myBrush, (float)(pA.x - pA.DistanceToPoint(pB)), (float)(pA.y - pA.DistanceToPoint(pB)), (float)(2 * pA.DistanceToPoint(pB)), (float)(2 * pA.DistanceToPoint(pB)));
            graphics.DrawEllipse(bluePen3, (float)(pA.x - pA.DistanceToPoint(pB)), (float)(pA.y - pA.DistanceToPoint(pB)), (float)(2 * pA.DistanceToPoint(pB)), (float)(2 * pA.DistanceToPoint(pB)));
            // A 6-pixel ring marks the target centre.
            graphics.DrawEllipse(aquaPen, (float)(pA.x - 3), (float)(pA.y - 3), 6, 6);

            // Pens, brush and Graphics wrap GDI+ resources, so they are disposed once drawing
            // ends.
            bluePen.Dispose();
            redPen.Dispose();
            yellowPen.Dispose();
            greenPen.Dispose();
            aquaPen.Dispose();
            bluePen3.Dispose();
            myBrush.Dispose();
            graphics.Dispose();
        }

        /// <summary>
        /// Method to chop contour by terminating the beginning and end with a single straight line segment.
        /// </summary>
        internal static void ContourChopProximal(OBImager obImager, double HighLevelMarkerToTOC, out string errorType)
        {
            // Trims the contour along a line normal to the alignment tool axis, placed
            // HighLevelMarkerToTOC along that axis from AHi. If the chop throws, the line is moved
            // back 5 at a time, up to a total of 20, so at most five attempts are made (0, 5, 10,
            // 15, 20). A hidden ContourChopMarker records the final position.
            double ContourFilteringMaxAngle = 20;
            errorType = string.Empty;

            OBImagerTypes.Vec2D vec2A = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D vec2B = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D unitVecAlongAB = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D unitNormToAB = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D vecFromAMoveAlong = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D vec = new OBImagerTypes.Vec2D();

            bool chopped = false;
            int distanceInPixels = 0;

            try
            {
                // Without alignment tool end points there is no axis to chop along, so the method
                // reports the not-chopped error.
                obImager.AlignmentToolGetAHi(vec2A);
                obImager.AlignmentToolGetALo(vec2B);
            }
            catch
            {
                errorType = Error_ContourNotChopped;
                return;
            }

            // find unit vector along AB using vec2A and vec2B defined in bitmap reference frame
            unitVecAlongAB = vec2A - vec2B;
            // The axis runs from ALo toward AHi, so positive scales step away from ALo past AHi.
            unitVecAlongAB.Normalize();

            // find unit normal vector using unit vector along A - B
            unitNormToAB = new OBImagerTypes.Vec2D();
            // (−dy, dx) is perpendicular to the axis. Normalizing makes vec + unitNormToAB a
            // second point exactly one pixel away on the chop line.
            unitNormToAB.x = -(vec2A.y - vec2B.y);
            unitNormToAB.y = (vec2A.x - vec2B.x);
            unitNormToAB.Normalize();

            chopped = false;
            distanceInPixels = 0;
            while (!chopped && distanceInPixels <= ContourFilteringMaxAngle)
            {
                // The offset shrinks by each failed step. For example, HighLevelMarkerToTOC 50 at
                // 5 px per unit first tries 250 px, then 225 px.
                vecFromAMoveAlong = unitVecAlongAB.Scale((HighLevelMarkerToTOC - distanceInPixels) * obImager.PixelsPerMM);
                vec = vec2A + vecFromAMoveAlong;
                try
                {
                    // The chop line is defined by two points. Any exception is treated as a miss,
                    // and the next attempt moves 5 closer to AHi.
                    obImager.ChopContour(vec, vec + unitNormToAB);
                    chopped = true;
                }
                catch
                {
                    distanceInPixels += 5;
                }
            }

            if (!chopped)
            {
                errorType = Error_ContourNotChopped;
                return;
            }

            // A successful chop that needed any retreat is flagged so the caller can tell that the
            // usable height shrank.
            if(distanceInPixels != 0)
            {
                errorType = Warning_HeightReductionNotNull;
            }

            // The marker is placed 1 further back along the axis than the successful chop line.
            vecFromAMoveAlong = unitVecAlongAB.Scale((HighLevelMarkerToTOC - distanceInPixels - 1) * obImager.PixelsPerMM);
            vec = vec2A + vecFromAMoveAlong;

            obImager.AddMarker(OBImager.CoordinateSystem.LeadBitmapCoords, OBImagerTypes.Landmark.ContourChopMarker, (double)vec.x, (double)vec.y);
            // The marker is hidden, so it only stores the chop location for later use.
            obImager.SetMarkerVisible(OBImagerTypes.Landmark.ContourChopMarker, false);
        }

        /// <summary>
        /// Filter active contour
        /// </summary>
        internal static void ContourFilterToLimit(OBImager obImager, int contourFilteringBaseAngle, int contourFilteringMaxAngle, double contourFilteringMinContourSize, int contourFilteringIncrementalAngle)
        {
            // Searches for the largest filter angle that still keeps more than
            // contourFilteringMinContourSize of the original points. Each trial starts from a
            // backup, is filtered at the next angle, and is tested on the next loop check. The
            // final filter uses the angle two increments below where the loop stopped, which is
            // the last angle before the one that failed.
            int initialContourSize = 0;
            int i = 0;
            // contour probing
            initialContourSize = obImager.ContourSize;
            // Each trial must begin from the unfiltered contour, so the contour is backed up once
            // here and restored before every filter.
            obImager.BackupContour();

            // The ratio is tested after the increment, so it reflects the previous angle. With
            // 130, 180, 0.1, 7: if filtering at 144 drops the ratio to 0.1 or below, i becomes 151
            // and the final angle is 137. If the ratio never drops, the trials cover 130…179, i
            // ends at 186 and the final angle is 172.
            for (i = contourFilteringBaseAngle; (double)(((double)(obImager.ContourSize)) / ((double)(initialContourSize))) > contourFilteringMinContourSize && i < contourFilteringMaxAngle; i = i + contourFilteringIncrementalAngle)
            {
                obImager.RestoreContour();
                obImager.ContourFilterAngle = (Int16)i;
                obImager.FilterContour(false);
            }

            obImager.RestoreContour();
            // If initialContourSize is 0, the first ratio is 0.0/0.0 = NaN. NaN > min is false, so
            // the loop never runs and the final angle is 130 − 14 = 116.
            obImager.ContourFilterAngle = (Int16)(i - 2 * contourFilteringIncrementalAngle);
            obImager.FilterContour(false);
        }

        /// <summary>
        /// Returns the absolute length of the projection of pt1→pt2 onto the direction line1→line2,
        /// so the result ignores which way the line points. For example, a line from (0,0) to
        /// (10,0) with points (1,1) and (4,5) gives |3| = 3.
        /// </summary>
        internal static double Pt2PtDistParallelToLine(OBImagerTypes.Vec2D pt1, OBImagerTypes.Vec2D pt2, OBImagerTypes.Vec2D line1, OBImagerTypes.Vec2D line2)
        {
            OBImagerTypes.Vec2D lineUnitVec = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D ptDiffVec = new OBImagerTypes.Vec2D();

            lineUnitVec = line2.Subtract(line1);
            lineUnitVec.Normalize();

            ptDiffVec = pt2.Subtract(pt1);

            return Math.Abs(lineUnitVec.Dot(ptDiffVec));
        }

        /// <summary>
        /// Measures the landmark separation along the alignment tool axis (ALo→AHi) and divides by
        /// PixelsPerMM. Because of the absolute value, swapping the two landmarks gives the same
        /// result.
        /// </summary>
        internal static double DistanceBetweenLandmarks(OBImager obImager, OBImagerTypes.Landmark landmark1, OBImagerTypes.Landmark landmark2)
        {
            OBImagerTypes.Vec2D markerM1 = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D markerM2 = new OBImagerTypes.Vec2D();

            OBImagerTypes.Vec2D ptAHi = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D ptALo = new OBImagerTypes.Vec2D();

            obImager.EnquireMarkerCoordinates(landmark1, markerM1);
            obImager.EnquireMarkerCoordinates(landmark2, markerM2);

            obImager.AlignmentToolGetAHi(ptAHi);
            obImager.AlignmentToolGetALo(ptALo);

            // just get the distance back and divide by pixels per mm
            return (Pt2PtDistParallelToLine(markerM1, markerM2, ptALo, ptAHi)) / obImager.PixelsPerMM;
        }

        /// <summary>
        /// Measures from the contour extreme on the scaleFoto1 side to the landmark, parallel to
        /// the scaleFoto1→scaleFoto2 axis, divided by PixelsPerMM. The extreme is a minimum or
        /// maximum along x or y, chosen like the wrist in GetRecommendedElectrodePosition.
        /// </summary>
        internal static double CalculateSocketLength(OBImager obImager, OBImagerTypes.Landmark landmark, OBImagerTypes.Landmark scaleFoto1, OBImagerTypes.Landmark scaleFoto2)
        {
            OBImagerTypes.Vec2D SLO = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D markerLM = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D markerM1 = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D markerM2 = new OBImagerTypes.Vec2D();

            obImager.EnquireMarkerCoordinates(scaleFoto1, markerM1);
            obImager.EnquireMarkerCoordinates(scaleFoto2, markerM2);

            // If the axis between the scale foto drones is more horizontal than vertical, then use
            // the horizontal offset of the contour as the SLO and the socket length is the horizontal offset
            // of the TDE marker from the SLO line
            if (System.Math.Abs(markerM1.x - markerM2.x) > System.Math.Abs(markerM1.y - markerM2.y))
            {
                if(markerM1.x < markerM2.x)
                {
                    obImager.GetContourMinPoint(0, SLO);
                }
                else
                {
                    obImager.GetContourMaxPoint(0, SLO);
                }
            }
            // Otherwise the vertical offset of the contour is the SLO and the socket legnth is the
            // vertical offset of the TDE marker from the SLO line
            else
            {
                if (markerM1.y < markerM2.y)
                {
                    obImager.GetContourMinPoint(1, SLO);
                }
                else
                {
                    obImager.GetContourMaxPoint(1, SLO);
                }
            }

            obImager.EnquireMarkerCoordinates(landmark, markerLM);

            // The projection keeps only the component along the marker axis, so any sideways
            // offset between the contour extreme and the landmark does not count.
            return (Pt2PtDistParallelToLine(SLO, markerLM, markerM1, markerM2)) / obImager.PixelsPerMM;
        }

        /// <summary>
        /// Measures from the contour's distal end to the landmark along the alignment tool axis
        /// rather than the marker axis, divided by PixelsPerMM.
        /// </summary>
        internal static double CalculateTrueSocketLength(OBImager obImager, OBImagerTypes.Landmark landmark)
        {
            OBImagerTypes.Vec2D TOC = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D markerLM = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D ptAHi = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D ptALo = new OBImagerTypes.Vec2D();

            obImager.GetContourDistalEnd(TOC);
            obImager.EnquireMarkerCoordinates(landmark, markerLM);
            obImager.AlignmentToolGetAHi(ptAHi);
            obImager.AlignmentToolGetALo(ptALo);

            return Pt2PtDistParallelToLine(TOC, markerLM, ptALo, ptAHi) / obImager.PixelsPerMM;
        }

        /// <summary>
        /// Method to build patch spanning a given percetage of the stump.
        /// </summary>
        /// <param name="obImager">Instance of OBImager.</param>
        /// <param name="patchName">Name of patch as saved in PatchData.plist.</param>
        /// <param name="landmark">Highest level known landmark</param>
        /// <param name="patchTopLocationInMM">Distal distance from landmark.</param>
        internal static void PatchEdgeCreate(OBImager obImager, Side side, Direction viewDirection, int refPieceOrientation, string patchName, OBImagerTypes.Landmark landmark, double patchTopLocationInMM, OBImagerTypes.Landmark landmarkTDE, double patchBottomLocationInMM, double patchHeightInMM, double patchExtraSpace)
        {
            // Centres an edge patch on the contour, midway through the socket length left after
            // removing patchTopLocationInMM and patchBottomLocationInMM. One of two contour
            // crossings is chosen as the centre by side, view and orientation. The patch is then
            // given its radial height and equal half-lengths above and below.
            OBImagerTypes.Vec2D highLevelMarker = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D landmarkMarkerTDE = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D SLM1 = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D SLM2 = new OBImagerTypes.Vec2D();
            double socketLength = 0;
            double newSocketLength = 0;
            double patchDistanceFromLandmark = 0;
            OBImagerTypes.Vec2D axis = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D pos = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D posPos = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D posNeg = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D resultPos = new OBImagerTypes.Vec2D();
            OBImagerTypes.Vec2D resultNeg = new OBImagerTypes.Vec2D();

            obImager.EnquireMarkerCoordinates(landmark, highLevelMarker);
            obImager.EnquireMarkerCoordinates(landmarkTDE, landmarkMarkerTDE);
            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.DCP, SLM1);
            obImager.EnquireMarkerCoordinates(OBImagerTypes.Landmark.PCP, SLM2);
            // The socket length is measured from the contour extreme on the DCP side to the
            // landmark along the DCP→PCP axis.
            socketLength = CalculateSocketLength(obImager, landmark, OBImagerTypes.Landmark.DCP, OBImagerTypes.Landmark.PCP);

            // Check for socket length too short
            if (patchTopLocationInMM + patchBottomLocationInMM > socketLength)
            {
                // Throws when the two margins exceed the socket length. Equality is allowed and
                // leaves a zero-length patch.
                throw new OBException("Stump is less than " + (patchTopLocationInMM + patchBottomLocationInMM) + "mm long", string.Empty, string.Empty, null);
            }

            // work out distance from high level marker
            newSocketLength = socketLength - (patchTopLocationInMM + patchBottomLocationInMM);
            // For example, a socket length of 120 with margins 30 and 20 leaves 70, so the patch
            // centre lies 30 + 35 = 65 from the landmark.
            patchDistanceFromLandmark = patchTopLocationInMM + (newSocketLength / 2);

            // calculate useful vectors
            axis = SLM2.Subtract(SLM1);
            axis.Normalize();
            // posPos is the unit perpendicular to DCP→PCP, turned (x, y) → (−y, x). It is the
            // direction in which the two contour crossings are searched.
            posPos.x = -(axis.y);
            posPos.y = axis.x;

            // compute position
            pos.x = highLevelMarker.x - (axis.x * patchDistanceFromLandmark * obImager.PixelsPerMM);
            // Subtracting the axis moves from the landmark toward DCP by the patch distance in
            // pixels.
            pos.y = highLevelMarker.y - (axis.y * patchDistanceFromLandmark * obImager.PixelsPerMM);

            // find intersections of perp vec with contour
            obImager.EnquireContourIntersect(OBImager.ContourIntersectOption.FindExtremePoints, pos, posPos, resultPos, resultNeg);

            // set patch position
            if (side == Side.Left)
            {
                // posNeg receives whichever crossing suits the side, view and orientation, despite
                // its name. For any view other than anterior or lateral it keeps the value it was
                // constructed with.
                if (viewDirection == Direction.Anterior || viewDirection == Direction.Anterior)
                {
                    if(refPieceOrientation <= 0)
                    {
                        posNeg.x = resultNeg.x;
                        posNeg.y = resultNeg.y;
                    }
                    else
                    {
                        posNeg.x = resultPos.x;
                        posNeg.y = resultPos.y;
                    }
                }
                else if (viewDirection == Direction.Lateral)
                {
                    if (refPieceOrientation <= 0)
                    {
                        posNeg.x = resultPos.x;
                        posNeg.y = resultPos.y;
                    }
                    else
                    {
                        posNeg.x = resultNeg.x;
                        posNeg.y = resultNeg.y;
                    }
                }
            }
            else
            {
                if (viewDirection == Direction.Anterior || viewDirection == Direction.Anterior)
                {
                    if (refPieceOrientation <= 0)
                    {
                        posNeg.x = resultPos.x;
                        posNeg.y = resultPos.y;
                    }
                    else
                    {
                        posNeg.x = resultNeg.x;
                        posNeg.y = resultNeg.y;
                    }
                }
                else if (viewDirection == Direction.Lateral)
                {
                    if (refPieceOrientation <= 0)
                    {
                        posNeg.x = resultNeg.x;
                        posNeg.y = resultNeg.y;
                    }
                    else
                    {
                        posNeg.x = resultPos.x;
                        posNeg.y = resultPos.y;
                    }
                }
            }

            // set patch parameters
            obImager.SetEdgePatchRadialHeight(patchHeightInMM);
            // The centre is the chosen contour crossing, not the axis point pos.
            obImager.SetEdgePatchCentre(posNeg);
            // Half the remaining length, in pixels, goes on each side of the centre, so the patch
            // spans exactly newSocketLength.
            obImager.SetEdgePatchZLengthBelow((newSocketLength * obImager.PixelsPerMM) / 2);
            obImager.SetEdgePatchZLengthAbove((newSocketLength * obImager.PixelsPerMM) / 2);
        }

        /// <summary>
        /// Checks that both the coronal and the sagittal image are allocated and have a usable contour.
        /// </summary>
        internal static bool FotoDataComplete(OBImager obImager, string coronalImageName, string sagittalImageName, int minimumPointsOnContour)
        {
            // Returns true only when both named images have more than minimumPointsOnContour
            // contour points and both bitmaps are allocated. To read each image's ContourSize it
            // switches Active and then restores the previous active image.
            string beforeMethodActive = string.Empty;
            bool coronalHasUsableContour = false;
            bool sagittalHasUsableContour = false;

            // store active image to restore later
            beforeMethodActive = obImager.Active;

            // check coronal image
            obImager.Active = coronalImageName;
            // ContourSize refers to whichever image is active, so Active must be set before each
            // check. The comparison is strict: a contour with exactly the minimum fails.
            if (obImager.ContourSize > minimumPointsOnContour)
            {
                coronalHasUsableContour = true;
            }

            // check sagittal image
            obImager.Active = sagittalImageName;
            if (obImager.ContourSize > minimumPointsOnContour)
            {
                sagittalHasUsableContour = true;
            }

            // restore active image
            obImager.Active = beforeMethodActive;

            // exit first time we fail
            if (coronalHasUsableContour)
            {
                if (sagittalHasUsableContour)
                {
                    // only return true when both are usable
                    if (obImager.BitmapAllocated(coronalImageName) && obImager.BitmapAllocated(sagittalImageName))
                    {
                        return true;
                    }
                }
            }

            // Reached when either contour is too small or either bitmap is unallocated.
            return false;
        }
    }
}
