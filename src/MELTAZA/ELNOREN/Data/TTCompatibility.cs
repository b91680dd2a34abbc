using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using MELTAZA.ELNOREN;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Data
{
    /// <summary>
    /// Handles the compatibility issues with different versions of data in the TT domains. Mostly to do with changes to 
    /// properties and component data.
    /// </summary>
    public class TTCompatibility5_0 : ComponentCompatibility2_0
    {
        // we need to know info about each overlay in order to resample and potentially realign the overlays for an old job.

        private class OverlayInfo
        {
            public bool exists = false;
            public int version = 0;
            public Size imageSize = new Size(0, 0); // size in pixels of the underlying image
            /// <summary>
            /// Reset() sets this back to 1, so a photo with no stored image keeps a ratio of 1
            /// and its overlay is left unscaled.
            /// </summary>
            public double resamplingRatio = 1.0; // from the actual image used when creating job to the one being used when this was written (for pre v5 jobs only)

            private bool contourExists = false;
            public bool ContourExists
            {
                get { return contourExists; }
            }

            private int contourPointsCount = 0;
            public int ContourPointsCount
            {
                get { return contourPointsCount; }
                // A contour only counts as existing once it has at least 10 points. With 9 points
                // or fewer the wizard resume logic treats the photo as having no contour.
                set
                {
                    contourPointsCount = value;
                    if (contourPointsCount >= 10)
                        contourExists = true;
                    else
                        contourExists = false;
                }
            }

            public bool hasScaleFoto1Marker = false;
            /// <summary>
            /// Marker positions start at -1 and only hold real pixel coordinates once the overlay's
            /// marker group has been read. They are stored after any rescaling.
            /// </summary>
            public double ScaleFoto1MarkerPosX = -1;
            public double ScaleFoto1MarkerPosY = -1;

            public bool hasScaleFoto2Marker = false;
            public double ScaleFoto2MarkerPosX = -1;
            public double ScaleFoto2MarkerPosY = -1;

            public bool hasTrueDistalEndMarker = false;

            public bool hasMidPatellaTendonMarker = false;

            public bool hasLateralFemoralCondyleMarker = false;

            public bool hasFotoCentreMarker = false;

            public bool hasTopOfContourMarker = false;

            /// <summary>
            /// This must be called before each photo is processed, because the two slots are reused
            /// and flags left over from an earlier photo would change the chosen wizard step.
            /// </summary>
            public void Reset()
            {
                exists = false;
                version = 0;
                imageSize.Width = 0;
                imageSize.Height = 0;
                resamplingRatio = 1.0;
                contourExists = false;
                contourPointsCount = 0;
                hasScaleFoto1Marker = false;
                ScaleFoto1MarkerPosX = -1;
                ScaleFoto1MarkerPosY = -1;
                hasScaleFoto2Marker = false;
                ScaleFoto2MarkerPosX = -1;
                ScaleFoto2MarkerPosY = -1;
                hasTrueDistalEndMarker = false;
                hasMidPatellaTendonMarker = false;
                hasLateralFemoralCondyleMarker = false;
                hasFotoCentreMarker = false;
                hasTopOfContourMarker = false;
            }
        }

        ApplicationSettings appSettings;

        /// <summary>
        /// Indexes overlayInfo. It must be set before ResampleBlobImage and ConvertOverlay are
        /// called, because both read and write the slot it selects.
        /// </summary>
        int currentOverlay;
        OverlayInfo[] overlayInfo = new OverlayInfo[] { new OverlayInfo(), new OverlayInfo() };

        /// <summary>
        /// The socket builder state is only used to derive the proximal M/L default when a legacy
        /// ProximalMLAdjustment has to be carried over.
        /// </summary>
        TTSocketBuilderData data = new TTSocketBuilderData();
        TTSocketBuilder socketBuilder = new TTSocketBuilder();
        GeoModeller GM = new GeoModeller();
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public TTCompatibility5_0()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="jobBlob">Blob on which updates may be performed.</param>
        public TTCompatibility5_0(IDataAccessible jobBlob)
            : base(jobBlob)
        {
        }

        /// <summary>
        /// Determine if the job needs updating, and if so perform those updates.
        /// </summary>
        /// <returns>Status of this update after updated.</returns>
        public override CompatibilityStatus UpdateBlob()
        {
            return base.UpdateBlob();
        }

        /// <summary>
        /// Determine if the job needs updating, and if so perform those updates.
        /// </summary>
        /// <param name="targetVersion">Version to update their data to.</param>
        /// <returns>Status of this update after updated.</returns>
        public override CompatibilityStatus UpdateBlob(double targetVersion)
        {
            // The base update runs first so that OriginalVersion and UpdateStatus are set before
            // they are checked below.
            base.UpdateBlob(targetVersion);

            if (UpdateRequired(targetVersion))
            {
                // A new job is stamped straight to the target version and none of the migration
                // steps run on it.
                if (JobBlob.NewJob)
                {
                    // this is a new job so it is already in the current state.
                    // just record the version as the current version because we no
                    // longer store job versions seperately for each domain.
                    JobBlob.SetJobValue("DataVersion", TargetVersion, Category.Job, "");
                }
                else
                {
                    // Editor owners, the validation flag and the procedure migration only apply to
                    // jobs that have no data version and no owners, which SetOriginalVersion maps
                    // to PreCompatibilityVersion.
                    if (OriginalVersion == PreCompatibilityVersion)
                    {
                        DetermineAppropriateEditorsForOldJob();

                        // flag this as a job that needs checking in validation. why?

                        // The compatibility functions in here for component selection and socket design
                        // do not emit any warnings or gracefully handle errors because we do not know for certain
                        // that these functions are the ones that should be dealing with things. When a job is
                        // loaded in validation it is a different situation to when a plain old job is loaded i.e. if a
                        // job is loaded and a socket design is performed, we want it to do all possible compatbiility checks
                        // so that it builds a socket design exactly like validation did when the job was constructed. At that point
                        // it is better for the socket run to generate warnings and other messages that ensure the output tray data is
                        // as close as possible to what it will be for validation. If a socket design issue did occur in validation,
                        // the validation run will need to signal a warning because you can't know what will happen, and this will put
                        // the job in an error state.

                        JobBlob.SetJobValue("CompatibilityModeForValidation", true, Category.Job, "Compatibility");

                        // MIGRATE THIS PROCEDURE EASY SELECT INTO THE PROCEDURE NODE
                        UpdateProceduresFromOldEasySelect();
                    }

                    // These steps each check OriginalVersion themselves. Patient measurements run
                    // before the socket design step, so AmputationSide has already been turned
                    // into a Side value by the time it is read.
                    UpdatePatientMeasurements();
                    UpdateSocketComfort();

                    UpdateComponents();

                    UpdateSocketDesign();

                    UpdateOtherJobInfo();

                    // The version is only stamped when some step actually flagged the job as
                    // updated, so a job with nothing to migrate keeps its original version.
                    if (UpdateStatus == CompatibilityStatus.JobUpdated)
                        JobBlob.SetJobValue("DataVersion", TargetVersion, Category.Job, "");
                }
            }

            return UpdateStatus;
        }

        protected override string AmputationLevel
        {
            get { return "TT"; }
        }

        /// <summary>
        /// Overlay numbers are always read with the invariant culture. The rescaled values are
        /// written back with the invariant culture as well.
        /// </summary>
        private double ConvertStringToDouble(string inputString)
        {
            return Convert.ToDouble(inputString, CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Rescales an overlay by the resampling ratio held in its info object, gathers which optional features exist in it and
        /// determines the angle of the distal plate relative to the proximal alignment tool
        /// </summary>
        /// <param name="updateProximalAlignmentToolLength">pre-job-v5 overlays need the proximal alignment tool always to be 6 cm long</param>
        /// <param name="overlayString">the overlay to convert</param>
        /// <param name="distalPlateAngle">the angle returned for the distal plate based on the angle of the proximal alignment tool</param>
        /// <param name="distalPlateDisplacementY">the y offset returned for the distal plate based on the angle of the proximal alignment tool</param>
        private void ConvertOverlay(bool updateProximalAlignmentToolLength, ref string overlayString, out int distalPlateAngle, out int distalPlateDisplacementY)
        {
            string[] splitter;
            ArrayList removeLines = new ArrayList();
            int i, j, lineGroupCount;
            // The output parameters are cleared up front, so callers get 0/0 when there is no
            // distal plate or when its angle works out to exactly 0.
            int versionNumber = -1;
            distalPlateAngle = distalPlateDisplacementY = 0;

            double ang, proxAlignToolLength;
            Vec2D hidProxTibialBrushStart = new Vec2D(0, 0), hidProxTibialBrushEnd = new Vec2D(0, 0),
                distProxTibialBrushStart = new Vec2D(0, 0), distProxTibialBrushEnd = new Vec2D(0, 0),
                markerFoto1Pos = new Vec2D(0, 0), markerFoto2Pos = new Vec2D(0, 0);
            Vec2D alignToolLine, distalPlateLine, direction;

            char[] lineSeparator = { '\n' };
            char[] splitterSeparator = { ' ' };
            string[] splitOverlayString = overlayString.Split(lineSeparator);
            int lineWithProximalAlignmentTool = -1;
            bool foundDistalPlate = false;
            #region Read The Overlay, Rescale It If The Resampling Ratio != 1, And Gather Whether Optional Features Exist In The Overlay

            ////10011	FOTOCENTRE  (Desired photo Centre for scale photo)
            ////73	LATERAL_FEMORAL_CONDYLE
            ////68	MID_PATELLA_TENDON
            ////8	TRUE_DISTAL_END
            ////62	SCALE_FOTO_2  (Corresponding to the white bead in a scale photo)
            ////61	SCALE_FOTO_1 (Corresponding to the black bead in a scale photo)
            ////10007	TOP_OF_SOCKET

            #region FILE line (Gather Version Number)
            i = 0;
            // The first line must carry "1 FILE <version>" and the version must be 100 or 200.
            // Anything else is rejected, so a malformed overlay aborts the whole job update rather
            // than being half-converted.
            if (splitOverlayString[i].IndexOf("1 FILE ") != -1)
            {
                overlayInfo[currentOverlay].exists = true;
                splitter = splitOverlayString[i].Split(splitterSeparator);

                versionNumber = Convert.ToInt32(splitter[2]);
                overlayInfo[currentOverlay].version = versionNumber;

                // The FILE line is dropped from the output, which is why every key line number
                // below is reduced by one.
                removeLines.Add(i);

                if (overlayInfo[currentOverlay].version != 100 && overlayInfo[currentOverlay].version != 200)
                    throw new OBException("The overlay string has an unexpected format");
            }
            else
                throw new OBException("The overlay string has an unexpected format");
            #endregion

            #region Process The Key Lines In The Overlay
            i = 1;
            do
            {
                // Only the first character is tested, so a key line whose number begins with '0'
                // would also end this section.
                if (splitOverlayString[i][0] == '0')
                    break;

                splitter = splitOverlayString[i].Split(splitterSeparator);

                // renumber lines to account for the removed FILE line
                splitter[0] = (Convert.ToInt32(splitter[0]) - 1).ToString();
                switch (splitter[1])
                {
                    // rescale the pixels per mm as appropriate

                    case "PIXELSPERMMAT1000MM":
                        // Scaling pixels-per-mm by the same ratio as the image keeps real-world
                        // measurements unchanged. For example, 2.5 px/mm with a ratio of 0.5
                        // becomes 1.25 px/mm.
                        if (overlayInfo[currentOverlay].resamplingRatio != 1)
                            splitter[2] = (ConvertStringToDouble(splitter[2]) * overlayInfo[currentOverlay].resamplingRatio).ToString(CultureInfo.InvariantCulture);
                        break;

                    case "ALIGNMENTTOOL":
                        // In version 100 lines the coordinates are fields 2–6. Version 200 lines
                        // insert a Proximal/DistalPlate name at field 2, which shifts the
                        // coordinates to fields 3–7.
                        if (overlayInfo[currentOverlay].version == 100)
                        {
                            // record the position in the line sequence of the proximal alignment tool so we can recalc the length of it
                            if (overlayInfo[currentOverlay].resamplingRatio != 1)
                            {
                                for (int k = 2; k <= 6; k++)
                                {
                                    splitter[k] = (ConvertStringToDouble(splitter[k]) * overlayInfo[currentOverlay].resamplingRatio).ToString(CultureInfo.InvariantCulture);
                                }
                            }
                            // Only the last version 100 alignment tool line seen is remembered. It
                            // gets renamed to "Proximal" after the scan is finished.
                            lineWithProximalAlignmentTool = i;
                        }
                        else if (overlayInfo[currentOverlay].version == 200)
                        {
                            // we want to save the proximal alignment tool and distal plate positions (which determine the distal plate angle) if they
                            // exist, and remove the distal plate line
                            if (overlayInfo[currentOverlay].resamplingRatio != 1)
                            {
                                for (int k = 3; k <= 7; k++)
                                {
                                    splitter[k] = (ConvertStringToDouble(splitter[k]) * overlayInfo[currentOverlay].resamplingRatio).ToString(CultureInfo.InvariantCulture);
                                }
                            }
                            // These points are read after rescaling, so the distal plate angle is
                            // computed in the coordinates of the resampled image.
                            if (splitter[2] == "Proximal")
                            {
                                hidProxTibialBrushStart = new Vec2D(ConvertStringToDouble(splitter[3]), ConvertStringToDouble(splitter[4]));
                                hidProxTibialBrushEnd = new Vec2D(ConvertStringToDouble(splitter[5]), ConvertStringToDouble(splitter[6]));
                            }
                            else if (splitter[2] == "DistalPlate")
                            {
                                foundDistalPlate = true;
                                // The distal plate line is removed from the overlay; its geometry
                                // survives only as the angle and offset returned to the caller.
                                removeLines.Add(i);
                                distProxTibialBrushStart = new Vec2D(ConvertStringToDouble(splitter[3]), ConvertStringToDouble(splitter[4]));
                                distProxTibialBrushEnd = new Vec2D(ConvertStringToDouble(splitter[5]), ConvertStringToDouble(splitter[6]));
                            }
                        }
                        break;
                }
                splitOverlayString[i] = string.Join(" ", splitter);
                i += 1;
            } while (true);
            #endregion Process The Key Lines In The Overlay

            #region Process The Contour
            i += 1;
            // The counter is cleared before counting so that the 10-point contour threshold
            // reflects only this overlay.
            overlayInfo[currentOverlay].ContourPointsCount = 0;
            do
            {
                if (splitOverlayString[i][0] == '0')
                    break;

                overlayInfo[currentOverlay].ContourPointsCount += 1;

                if (overlayInfo[currentOverlay].resamplingRatio != 1)
                {
                    splitter = splitOverlayString[i].Split(splitterSeparator);
                    splitter[1] = (ConvertStringToDouble(splitter[1]) * overlayInfo[currentOverlay].resamplingRatio).ToString(CultureInfo.InvariantCulture);
                    splitter[2] = (ConvertStringToDouble(splitter[2]) * overlayInfo[currentOverlay].resamplingRatio).ToString(CultureInfo.InvariantCulture);
                    splitOverlayString[i] = string.Join(" ", splitter);
                }
                i += 1;
            } while (true);
            #endregion Process The Contour

            #region Process the optional marker groups
            i += 1;
            do
            {
                if (splitOverlayString[i][0] == '0')
                    break;

                splitter = splitOverlayString[i].Split(splitterSeparator);

                if (overlayInfo[currentOverlay].resamplingRatio != 1)
                {
                    double test;
                    test = ConvertStringToDouble(splitter[2]) * overlayInfo[currentOverlay].resamplingRatio;
                    splitter[2] = test.ToString(CultureInfo.InvariantCulture);
                    test = ConvertStringToDouble(splitter[3]) * overlayInfo[currentOverlay].resamplingRatio;
                    splitter[3] = test.ToString(CultureInfo.InvariantCulture);
                }

                // Marker groups are identified by the numeric tags listed in the key table near
                // the top of this method; unknown tags are still rescaled but are otherwise
                // ignored.
                int markerTag = Convert.ToInt32(splitter[1]);
                switch (markerTag)
                {
                    case 61:
                        overlayInfo[currentOverlay].hasScaleFoto1Marker = true;
                        overlayInfo[currentOverlay].ScaleFoto1MarkerPosX = ConvertStringToDouble(splitter[2]);
                        overlayInfo[currentOverlay].ScaleFoto1MarkerPosY = ConvertStringToDouble(splitter[3]);
                        break;
                    case 62:
                        overlayInfo[currentOverlay].hasScaleFoto2Marker = true;
                        overlayInfo[currentOverlay].ScaleFoto2MarkerPosX = ConvertStringToDouble(splitter[2]);
                        overlayInfo[currentOverlay].ScaleFoto2MarkerPosY = ConvertStringToDouble(splitter[3]);
                        break;
                    case 8:
                        overlayInfo[currentOverlay].hasTrueDistalEndMarker = true;
                        break;
                    case 68:
                        overlayInfo[currentOverlay].hasMidPatellaTendonMarker = true;
                        break;
                    case 73:
                        overlayInfo[currentOverlay].hasLateralFemoralCondyleMarker = true;
                        break;
                    case 10011:
                        overlayInfo[currentOverlay].hasFotoCentreMarker = true;
                        break;
                    case 10007:
                        overlayInfo[currentOverlay].hasTopOfContourMarker = true;
                        break;
                }
                splitOverlayString[i] = string.Join(" ", splitter);
                i += 1;
            } while (true);
            #endregion Process the optional marker groups

            #region Process The Next Line Group (Only The First Five Lines Are Kept)
            i += 1;
            lineGroupCount = 0;
            do
            {
                if (splitOverlayString[i][0] == '0')
                    break;

                if (overlayInfo[currentOverlay].resamplingRatio != 1)
                {
                    splitter = splitOverlayString[i].Split(splitterSeparator);
                    for (int k = 4; k <= 13; k++)
                    {
                        splitter[k] = (ConvertStringToDouble(splitter[k]) * overlayInfo[currentOverlay].resamplingRatio).ToString(CultureInfo.InvariantCulture);
                    }
                    splitOverlayString[i] = string.Join(" ", splitter);
                }

                lineGroupCount += 1;
                // Only the first five lines of this group are kept. Any extra lines are still
                // rescaled but are then flagged for removal.
                if (lineGroupCount > 5)
                    removeLines.Add(i);

                i += 1;
            } while (true);
            #endregion Process The Next Line Group (Only The First Five Lines Are Kept)

            #region Handle Rest Of Data
            i += 1;
            // The trailing data line is only rescaled when it is not the final array element. A
            // text that ends in '\n' splits into a last element that is empty.
            if (i < splitOverlayString.Length - 1)
            {
                if (overlayInfo[currentOverlay].resamplingRatio != 1)
                {
                    splitter = splitOverlayString[i].Split(splitterSeparator);
                    for (int m = 2; m <= 13; m++)
                    {
                        splitter[m] = (ConvertStringToDouble(splitter[m]) * overlayInfo[currentOverlay].resamplingRatio).ToString(CultureInfo.InvariantCulture);
                    }
                    splitOverlayString[i] = string.Join(" ", splitter);
                }
            }
            #endregion Handle Rest Of Data
            #endregion Read The Overlay, Rescale It If The Resampling Ratio != 1, And Gather Whether Optional Features Exist In The Overlay

            #region Update Proximal Alignment Tool Line
            // Version 100 tools get the "Proximal" name inserted after the tag, which matches the
            // version 200 layout. Because the coordinates are read back from the line, the
            // anterior length fix uses already-rescaled values.
            if (overlayInfo[currentOverlay].version == 100 && lineWithProximalAlignmentTool != -1)
            {
                splitter = splitOverlayString[lineWithProximalAlignmentTool].Split(splitterSeparator);
                splitter[1] = splitter[1] + " Proximal";
                if (updateProximalAlignmentToolLength)
                {
                    // set pre job v5 proximal alignment tool lengths to 6cm

                    hidProxTibialBrushStart = new Vec2D(ConvertStringToDouble(splitter[2]), ConvertStringToDouble(splitter[3]));
                    hidProxTibialBrushEnd = new Vec2D(ConvertStringToDouble(splitter[4]), ConvertStringToDouble(splitter[5]));

                    markerFoto1Pos.X = overlayInfo[currentOverlay].ScaleFoto1MarkerPosX;
                    markerFoto1Pos.Y = overlayInfo[currentOverlay].ScaleFoto1MarkerPosY;
                    markerFoto2Pos.X = overlayInfo[currentOverlay].ScaleFoto2MarkerPosX;
                    markerFoto2Pos.Y = overlayInfo[currentOverlay].ScaleFoto2MarkerPosY;

                    // The two scale beads are taken to be 110 mm apart, so this gives pixels per
                    // mm. For example, beads 550 px apart give 5 px/mm, and the tool is made 60 ×
                    // 5 = 300 px long. If either bead marker is missing, its -1,-1 default is used
                    // as a position instead.
                    proxAlignToolLength = (Vec2D.Subtract(markerFoto1Pos, markerFoto2Pos).Length()) / 110;

                    direction = Vec2D.Subtract(hidProxTibialBrushEnd, hidProxTibialBrushStart);
                    // The tool keeps its start point and direction; only its end point moves. A
                    // zero-length tool cannot give a usable direction here.
                    direction.Normalize();

                    hidProxTibialBrushEnd = Vec2D.Add(hidProxTibialBrushStart, Vec2D.Multiply(direction, 60 * proxAlignToolLength));
                    splitter[4] = hidProxTibialBrushEnd.X.ToString(CultureInfo.InvariantCulture);
                    splitter[5] = hidProxTibialBrushEnd.Y.ToString(CultureInfo.InvariantCulture);
                }
                splitOverlayString[lineWithProximalAlignmentTool] = string.Join(" ", splitter);
            }
            #endregion Update Proximal Alignment Tool Line
        
            #region Calculate Distal Plate data For Compatibility
            // if there is a distal plate, determine the angle between the distal plate and the proximal alignment tool
            // (returned as displacement and angle).
            
            if (foundDistalPlate)
            {
                alignToolLine = Vec2D.Subtract(hidProxTibialBrushStart, hidProxTibialBrushEnd);
                distalPlateLine = Vec2D.Subtract(distProxTibialBrushStart, distProxTibialBrushEnd);
                ang = Vec2D.Angle(alignToolLine, distalPlateLine, true);
                // the cross product determines clockwise vs anticlockwise
                // (a.x * b.y) - (b.x * a.y)
                if (alignToolLine.X * distalPlateLine.Y - (distalPlateLine.X * alignToolLine.Y) > 0)
                {
                    ang = -ang;
                }
                if (ang != 0)
                {
                    // sin(angle) = offset/30
                    distalPlateDisplacementY = Convert.ToInt32(Math.Round(Math.Sin(ang) * 30));
                    distalPlateAngle = Convert.ToInt32(Math.Round(ang * 180 / Math.PI));
                }
            }
            #endregion

            #region Remove Flagged Lines And Terminate Lines With \n
            overlayString = "";
            for (j = 0; j <= splitOverlayString.Length - 1; j++)
            {
                if (!(removeLines.Contains(j)))
                {
                    // Lines are rejoined with '\n'. Empty elements, including the trailing one
                    // left by a final newline, are appended without a separator, so the text does
                    // not gain an extra blank line.
                    if (splitOverlayString[j].Length > 0 && splitOverlayString[j][splitOverlayString[j].Length - 1] != '\n')
                        overlayString = overlayString + splitOverlayString[j] + '\n';
                    else
                        overlayString = overlayString + splitOverlayString[j];
                }
            }
            #endregion Remove Flagged Lines And Terminate Lines With \n
        }

        /// <summary>
        /// Fills the builder data from the job and from the Socket Style article query. The
        /// catalogue defaults are only applied when the query returns exactly one match.
        /// </summary>
        private void LoadTTSocketBuilderDataFromBlob()
        {
            data.socketStyle = JobBlob.GetJobValue("SocketStyle", "").ToString();
            data.amputationSide = (Side)JobBlob.GetJobValue("AmputationSide", Side.None);
            data.anteriorOverlay = JobBlob.GetJobValue("AnteriorOverlay", "").ToString();
            data.lateralOverlay = JobBlob.GetJobValue("LateralOverlay", "").ToString();

            data.proximalReductionPercentageAdjustment = Convert.ToInt32(JobBlob.GetJobValue("ProximalReductionPercentageAdjustment", 0));
            data.distalReductionPercentageAdjustment = Convert.ToInt32(JobBlob.GetJobValue("DistalReductionPercentageAdjustment", 0));
            data.distalLengthStretchAdjustment = Convert.ToInt32(JobBlob.GetJobValue("DistalLengthStretchAdjustment", 0));

            PropertyValueCollection qualifyingProperties = new PropertyValueCollection();
            qualifyingProperties.Add("ReferenceFile");
            qualifyingProperties.Add("DefaultStretch");
            qualifyingProperties.Add("DefaultProximalReductionPercentage");
            qualifyingProperties.Add("DefaultDistalReductionPercentage");
            qualifyingProperties.Add("AllowsMedialFemoralCondylePatch");
            OSArticleQueryResultSet queryResults = OSHandler.Engine.performQuery("Lower Limb Prosthesis", "Socket Style", data.socketStyle, qualifyingProperties);

            if (queryResults.ResultCount == 1)
            {
                PropertyValueCollection propVals = queryResults[0];
                data.referenceFile = propVals["ReferenceFile"].getFirstValueOrDefault("").ToString();
                // The DefaultStretch value must be stored as a double. If it is missing, 18 is
                // used.
                data.distalLengthStretchDefault = Convert.ToInt32((double)propVals["DefaultStretch"].getFirstValueOrDefault(18D));
                data.proximalReductionPercentageDefault = Convert.ToInt32((double)propVals["DefaultProximalReductionPercentage"].getFirstValueOrDefault(0D));
                data.distalReductionPercentageDefault = Convert.ToInt32((double)propVals["DefaultDistalReductionPercentage"].getFirstValueOrDefault(0D));
                data.usingMedialFemoralCondylePatch = (bool)propVals["AllowsMedialFemoralCondylePatch"].getFirstValueOrDefault(false);
            }

            // Sock, distal cup and inner liner are forced off so the derived M/L default does not
            // depend on those options.
            data.usingSock = false;
            data.usingDistalCup = false;
            data.usingInnerLiner = false;
        }

        /// <summary>
        /// Builds the stump and socket so that data.proximalMLDefault is derived. The marker flags
        /// that come out are not used.
        /// </summary>
        private void StumpAndSocketBuild()
        {
            bool defaultFlag = true, anteriorContourOK = defaultFlag, posteriorContourOK = defaultFlag, customPatchesOK = defaultFlag, medialFemoralCondylePatchOK = defaultFlag, medialFlarePatchOK = defaultFlag, poplitealPatchOK = defaultFlag, medialContourOK = defaultFlag, lateralContourOK = defaultFlag;
            GM.Visible = false;

            socketBuilder.GM = GM;
            socketBuilder.Data = data;

            // The FixedDataPath machine setting takes priority, with the editor's FixedData folder
            // under OBRootPath as the fallback. appSettings must already be assigned before this
            // runs, which UpdateSocketDesign does before calling it.
            DirectoryInfo dir = new DirectoryInfo(appSettings.GetMachineSetting("FixedDataPath", Path.Combine(base.OBRootPath, "Editors\\TTViewEditor\\FixedData\\")));
            
            socketBuilder.FixedDataPath = dir.FullName;

            socketBuilder.Initialise();
            socketBuilder.ProductionMode = false;
            socketBuilder.StartGeoModeller(false);

            string referenceStumpFile = "TTReferenceStump";
            // The models are only built when a device file was resolved. Otherwise
            // proximalMLDefault keeps whatever value it already had.
            if (!string.IsNullOrEmpty(socketBuilder.DeviceFile))
            {
                socketBuilder.BodyPartReferenceAndWorkingCreate(referenceStumpFile + ".ob3");
                socketBuilder.DeviceReferenceAndWorkingCreate(false, 10, 10);
                socketBuilder.OverlaysInitialise();

                socketBuilder.StumpModelBuild(); // get the stump side and its position after repositioning

                socketBuilder.SocketModelCreate(out poplitealPatchOK, out medialFlarePatchOK, out medialFemoralCondylePatchOK, out customPatchesOK, out posteriorContourOK, out anteriorContourOK, out medialContourOK, out lateralContourOK);
            }
        }

        private void ResampleBlobImage(string whichImage)
        {
            byte[] blobJpegNoOverlayData;
            // The longer side of the image is scaled to 1600 px and the shorter side keeps the
            // aspect ratio. For example, 3200×2400 becomes 1600×1200 with a ratio of 0.5, and
            // 1000×1500 becomes 1067×1600 with a ratio of about 1.067, so small images are
            // enlarged.
            int defaultResamplingDim = 1600; // describes the largest dimesion the image may be - will always be the same as the other (smaller) dimension will be scaled accordingly but must always remains as this largest dim

            blobJpegNoOverlayData = (byte[])JobBlob.GetJobValue(whichImage, null);

            // convert the image back to a bitmap
            if (blobJpegNoOverlayData != null && blobJpegNoOverlayData.Length > 0)
            {
                Image tempImage, resampledImage;

                tempImage = GraphicUtilities.ConvertByteArrayToImage(blobJpegNoOverlayData);

                overlayInfo[currentOverlay].imageSize = tempImage.Size;

                int resampleWidth = 0, resampleHeight = 0;
                if (tempImage.Width >= tempImage.Height)
                {
                    // horizontal image
                    overlayInfo[currentOverlay].resamplingRatio = ((double)defaultResamplingDim) / ((double)tempImage.Width);

                    // only resample if resizing the new image is actually going to do anything to it

                    if (overlayInfo[currentOverlay].resamplingRatio != 1)
                    {
                        resampleWidth = defaultResamplingDim;

                        // ceiling or round to avoid 1 pixel discrepancies in the resulting sizes
                        resampleHeight = (int)Math.Ceiling(((double)tempImage.Height) * overlayInfo[currentOverlay].resamplingRatio);
                    }
                }
                else
                {
                    overlayInfo[currentOverlay].resamplingRatio = ((double)defaultResamplingDim) / ((double)tempImage.Height);
                    if (overlayInfo[currentOverlay].resamplingRatio != 1)
                    {
                        resampleHeight = defaultResamplingDim;
                        resampleWidth = (int)Math.Ceiling(((double)tempImage.Width) * overlayInfo[currentOverlay].resamplingRatio);
                    }
                }

                // only resample if resizing the new image is actually going to do anything to it
                if (overlayInfo[currentOverlay].resamplingRatio != 1)
                {
                    resampledImage = GraphicUtilities.ResampleImage(tempImage, resampleWidth, resampleHeight, true);
                    // The resampled image replaces the original in the job. It is saved with
                    // quality argument 30.
                    JobBlob.SetJobValue(whichImage, GraphicUtilities.ConvertImageToByteArray(resampledImage, 30), Category.Job, "Compatibility");
                    resampledImage.Dispose();
                }

                tempImage.Dispose();
            }
        }

        private void UpdateSocketDesign()
        {
            string overlayString = "";
            int foundDistalPlateAngle;
            int foundDistalPlateOffsetY;
            int lateralDistalPlateAngle, lateralDistalPlateOffsetY;
            string lastWorkingStep = string.Empty;

            foundDistalPlateAngle = foundDistalPlateOffsetY = 0;

            // Only legacy jobs are touched: property renames, image resampling, overlay
            // conversion, the wizard resume step and the plate values.
            if (OriginalVersion == PreCompatibilityVersion)
            {
                JobBlob.SetJobValue("SocketDesignEnabled", true, Category.Job, "Compatibility");

                // correct misplaced wizard patch
                RenameProperty("DistalLengthStretchUser", "DistalLengthStretchAdjustment");
                RenameProperty("DistalReductionPercentageUser", "DistalReductionPercentageAdjustment");
                RenameProperty("ProximalReductionPercentageUser", "ProximalReductionPercentageAdjustment");

                // Each photo is resampled before its overlay is converted, because ConvertOverlay
                // reads the ratio that ResampleBlobImage stores in the same slot.
                currentOverlay = 0;
                overlayInfo[currentOverlay].Reset();
                ResampleBlobImage("AnteriorImage");

                try
                {
                    // A missing overlay value is swallowed and leaves the previous overlayString
                    // in place. For the lateral photo overlayString is cleared first, so no
                    // anterior text is carried over.
                    overlayString = JobBlob.GetJobValue("AnteriorOverlay").ToString();
                }
                catch (Exception)
                {
                }

                // Empty text and "%%" are both treated as no overlay, so conversion is skipped and
                // exists stays false.
                if (overlayString != "" && overlayString != "%%")
                {
                    // The proximal tool length is only corrected for the anterior overlay, and
                    // only the anterior distal plate result is saved to the job.
                    ConvertOverlay(true, ref overlayString, out foundDistalPlateAngle, out foundDistalPlateOffsetY);
                    JobBlob.SetJobValue("AnteriorOverlay", overlayString, Category.Job, "Compatibility");
                }

                // prep the lateral image

                currentOverlay = 1;

                overlayInfo[currentOverlay].Reset();
                ResampleBlobImage("LateralImage");
                overlayString = "";

                try
                {
                    overlayString = JobBlob.GetJobValue("LateralOverlay").ToString();
                }
                catch (Exception)
                {
                }

                if (overlayString != "" && overlayString != "%%")
                {
                    ConvertOverlay(false, ref overlayString, out lateralDistalPlateAngle, out lateralDistalPlateOffsetY);
                    JobBlob.SetJobValue("LateralOverlay", overlayString, Category.Job, "Compatibility");
                }

                // The resume step defaults to photo selection. Each later branch picks the first
                // step whose data is missing, in the order the wizard asks for it.
                lastWorkingStep = "WizardStepSelectPhotos";

                if (overlayInfo[0].exists)
                {
                    if (overlayInfo[0].ContourExists)
                    {
                        // basically, if we have anterior photo with contour design we want to jump to the lateral anterior scale marker tool
                        // unless it ALREADY exists
                        lastWorkingStep = "WizardStepPlaceMarkerLateralDCP";
                        if (overlayInfo[1].exists)
                        {
                            if (overlayInfo[1].ContourExists)
                            {
                                lastWorkingStep = "WizardFinish";
                            }
                            else if (!overlayInfo[1].hasScaleFoto1Marker)
                            {
                                lastWorkingStep = "WizardStepPlaceMarkerLateralDCP";
                            }
                            else if (!overlayInfo[1].hasScaleFoto2Marker)
                            {
                                lastWorkingStep = "WizardStepPlaceMarkerLateralPCP";
                            }
                            else if (!overlayInfo[1].hasTrueDistalEndMarker)
                            {
                                lastWorkingStep = "WizardStepPlaceMarkerLateralTDE";
                            }
                            else if (!overlayInfo[1].hasMidPatellaTendonMarker)
                            {
                                lastWorkingStep = "WizardStepPlaceMarkerLateralMPT";
                            }
                            else if (!overlayInfo[1].hasLateralFemoralCondyleMarker)
                            {
                                lastWorkingStep = "WizardStepPlaceMarkerLateralLFC";
                            }
                            else
                            {
                                lastWorkingStep = "WizardStepAlignmentLateral"; // ALIGN SCALE IN LATERAL
                            }
                        } 
                    }
                    else if (!overlayInfo[0].hasScaleFoto1Marker)
                    {
                        lastWorkingStep = "WizardStepPlaceMarkerAnteriorDCP";
                    }
                    else if (!overlayInfo[0].hasScaleFoto2Marker)
                    {
                        lastWorkingStep = "WizardStepPlaceMarkerAnteriorPCP";
                    }
                    else if (!overlayInfo[0].hasTrueDistalEndMarker)
                    {
                        // The anterior chain does not test the lateral femoral condyle marker.
                        lastWorkingStep = "WizardStepPlaceMarkerAnteriorTDE";
                    }
                    else if (!overlayInfo[0].hasMidPatellaTendonMarker)
                    {
                        lastWorkingStep = "WizardStepPlaceMarkerAnteriorMPT";
                    }
                    else
                    {
                        lastWorkingStep = "WizardStepAlignmentAnterior"; // ALIGN SCALE IN ANTERIOR
                    }
                }

                JobBlob.SetJobValue("WizardCurrentStepID", lastWorkingStep, Category.Job, "Compatibility");
                // Finished is true only when both photos have contours.
                JobBlob.SetJobValue("WizardFinished", lastWorkingStep == "WizardFinish", Category.Job, "Compatibility");
                
                if (foundDistalPlateAngle != 0)
                    JobBlob.SetJobValue("LinerDistalPlateAngle", foundDistalPlateAngle, Category.Job, "Compatibility");
                if (foundDistalPlateOffsetY != 0)
                    JobBlob.SetJobValue("LinerDistalPlateOffsetY", foundDistalPlateOffsetY, Category.Job, "Compatibility");
                // A nonzero legacy M/L adjustment is kept only when a socket can be built to give
                // its default. In every other outcome the value is deleted.
                if (Convert.ToInt32(JobBlob.GetJobValue("ProximalMLAdjustment", 0)) != 0)
                {
                    appSettings = new ApplicationSettings(Assembly.GetExecutingAssembly().GetName());

                    if (!appSettings.getMachineSettingBoolean("BuildSockets", true))
                    {
                        // Returning here skips the rest of the method. The job still carries its
                        // earlier updates, but the value is lost.
                        MessageBox.Show("ProximalMLAdjustment lost. To keep it, switch on BuildSockets in the config file", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        JobBlob.DeleteJobValue("ProximalMLAdjustment");

                        return;
                    }

                    try
                    {
                        LoadTTSocketBuilderDataFromBlob();
                        StumpAndSocketBuild();
                        // New Job Field is called ProximalMLRequired, this ProximalMLAdjustment needs to be added to the actual M/L position
                        RenameProperty("ProximalMLAdjustment", "ProximalMLRequired");
                        // ProximalMLDefault is the minimum amount of M/L given the chosen reduction/stretch; move 
                        // the ProximalMLRequired over to conform (it's referenced as a delta)
                        SetIntValue("ProximalMLRequired", data.proximalMLDefault + Convert.ToInt32(JobBlob.GetJobValue("ProximalMLRequired")), true);
                    }
                    catch (GeoModellerException e)
                    {
                        // A GeoModellerException message is parsed as an error code. A missing ob3
                        // file aborts the update; any other code, or any other exception, just
                        // drops the adjustment.
                        if (Convert.ToInt32(e.Message) == Convert.ToInt32(Forms.Controls.CPlusPlusTypes.GMError.NO_SUCH_FILE))
                            throw new OBException("Missing ob3 file", "", e.Message, e);
                        else
                            JobBlob.DeleteJobValue("ProximalMLAdjustment");
                    }
                    catch (Exception)
                    {
                        JobBlob.DeleteJobValue("ProximalMLAdjustment");
                    }
                }
                else
                {
                    JobBlob.DeleteJobValue("ProximalMLAdjustment");
                }
            }
        }

        /// <summary>
        /// Update properties for components.
        /// </summary>
        protected override void UpdateComponents()
        {
            base.UpdateComponents();

            // The structural parts are only regrouped into an assembly for legacy jobs, and only
            // when DebugProcessArticlesIntoAssemblies is enabled.
            if (OriginalVersion == PreCompatibilityVersion && DebugProcessArticlesIntoAssemblies)
            {
                UpdateComponentItemsToAssembly(new string[] { "socketAdapter1", "socketAdapter2", "tubeClamp", "tube" }, "StructuralAssemblies", "StructuralBK", true);
            }
        }

        private void DetermineAppropriateEditorsForOldJob()
        {
            ArrayList owners = JobBlob.GetOwnersList();
            // Owners are only added when the job has none, so jobs that already have owners are
            // never altered here. Component Selection is added only when the old job contains a
            // selection.
            if (owners == null || owners.Count == 0)
            {
                // we don't need to know what version of the editors were used
                // as the changes from 3.1 to 5.0 are simply the addition of owners
                // so we just need to add all our current owners.
                JobBlob.AddOwner("TT Specification", "", Guid.Empty);
                JobBlob.AddOwner("TT Foto Editor", "", Guid.Empty);
                JobBlob.AddOwner("TT View Editor", "", Guid.Empty);
                bool hasComponentSelection = CheckOldJobHasComponentSelection();
                if (hasComponentSelection)
                {
                    JobBlob.AddOwner("TT Component Selection", "", Guid.Empty);
                }
                JobBlob.AddOwner("TT Order", "", Guid.Empty);
            }
        }

        protected override void SetOriginalVersion()
        {
            object jobValue;

            // DataVersion may be saved as a string or as a double, and strings are parsed with the
            // invariant culture. With no version stored, having no owners marks the job as legacy
            // (0) and having owners marks it as 5.
            if (JobBlob.JobValueExists("DataVersion"))
            {
                jobValue = JobBlob.GetJobValue("DataVersion");

                if (jobValue is string)
                    OriginalVersion = ConvertStringToDouble(jobValue.ToString());
                else
                    OriginalVersion = (double)jobValue;
            }
            else
            {
                ArrayList owners = JobBlob.GetOwnersList();
                if (owners == null || owners.Count == 0)
                    OriginalVersion = PreCompatibilityVersion;
                else
                    OriginalVersion = 5;
            }
        }

        private void UpdateOtherJobInfo()
        {
            RenameProperty("Notes", "JobNote");
        }

        private void UpdatePatientMeasurements()
        {
            if (OriginalVersion == PreCompatibilityVersion)
            {
                // Amputation Side
                object jobValue;
                bool amputationSideRight;

                if (JobBlob.JobValueExists("AmputationSide"))
                {
                    jobValue = JobBlob.GetJobValue("AmputationSide");

                    // Only a boolean side is converted: true becomes RIGHT and anything else
                    // becomes LEFT. Even so, the job is flagged as updated whenever the value
                    // exists.
                    if (jobValue != null && jobValue is bool)
                    {
                        amputationSideRight = (bool)jobValue;
                        if (amputationSideRight)
                            JobBlob.SetJobValue("AmputationSide", (int)Side.Right, Category.Job, "Compatibility");
                        else
                            if (amputationSideRight == false)
                                JobBlob.SetJobValue("AmputationSide", (int)Side.Left, Category.Job, "Compatibility");
                            else
                                JobBlob.SetJobValue("AmputationSide", (int)Side.None, Category.Job, "Compatibility");
                    }

                    UpdateStatus = CompatibilityStatus.JobUpdated;
                }

                // Measurements
                string measurementString = (string)JobBlob.GetJobValue("PatientMeasurements", "");
                if (measurementString != null && measurementString.Length > 0)
                {
                    ParseMeasurements(measurementString);

                    // delete the old blob data.
                    JobBlob.DeleteJobValue("PatientMeasurements");
                }
            }
        }

        protected override double FirstCompatibilityVersion
        {
            get { return 5.0; }
        }

        protected override double PreCompatibilityVersion
        {
            get { return 0; }
        }

        protected override double TargetVersion
        {
            get { return 5.0; }
        }
    }


    public class TTCompatibility5_1 : ComponentCompatiblity2_1
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TTCompatibility5_1()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="jobBlob">Blob on which updates may be performed.</param>
        public TTCompatibility5_1(IDataAccessible jobBlob)
            : base(jobBlob)
        {
        }

        /// <summary>
        /// Determine if the job needs updating, and if so perform those updates.
        /// </summary>
        /// <param name="targetVersion">Version to update their data to.</param>
        /// <returns>Status of this update after updated.</returns>
        public override CompatibilityStatus UpdateBlob(double targetVersion)
        {
            base.UpdateBlob(targetVersion);

            if (UpdateRequired(targetVersion))
            {
                if (JobBlob.NewJob)
                {
                    // this is a new job so it is already in the current state.
                    // just record the version as the current version because we no
                    // longer store job versions seperately for each domain.
                    JobBlob.SetJobValue("DataVersion", TargetVersion, Category.Job, "Compatibility");
                }
                else
                {
                    // The 5.0 update runs first, and the requirement is then checked again so that
                    // 5.1 only applies steps the version still needs.
                    CallChainCompatibility(new TTCompatibility5_0(JobBlob));

                    if (UpdateRequired(targetVersion))
                    {
                        UpdateComponents();

                        UpdateSocket();
                        
                        if (UpdateStatus == CompatibilityStatus.JobUpdated)
                            JobBlob.SetJobValue("DataVersion", TargetVersion, Category.Job, "Compatibility");
                    }
                }
            }

            return UpdateStatus;
        }

        /// <summary>
        /// Update the data for the components.
        /// </summary>
        protected override void UpdateComponents()
        {
            base.UpdateComponents();
        }

        protected override string AmputationLevel
        {
            get { return "TT"; }
        }

        protected override double FirstCompatibilityVersion
        {
            get { return 5.0; }
        }

        protected override double PreCompatibilityVersion
        {
            get { return 0; }
        }

        protected override double TargetVersion
        {
            get { return 5.1; }
        }

        protected virtual void UpdateSocket()
        {            
            // A job that has style, side and both overlays but socket design off is enabled. A
            // stored SocketDesignEnabled that is not a bool throws an InvalidCastException.
            if (JobBlob.JobValueExists("SocketStyle") && JobBlob.JobValueExists("AmputationSide")
                && (JobBlob.GetJobValue("AnteriorOverlay", string.Empty).ToString() != string.Empty)
                && (JobBlob.GetJobValue("LateralOverlay", string.Empty).ToString() != string.Empty)
                && ((bool)JobBlob.GetJobValue("SocketDesignEnabled", false)) == false)
            {
                // in case socket design was not enabled for the old job because it was incomplete,
                // we set it to true now if it doesn't exist yet so that the current step will be
                // 'Side And Style' wizard step and the user can redo the incomplete photos etc...
                JobBlob.SetJobValue("SocketDesignEnabled", true, Category.Job, "Compatibility");
                
                UpdateStatus = CompatibilityStatus.JobUpdated;
            }
        }

    }
}
