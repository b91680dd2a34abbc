using System;
using System.Collections;
using System.IO;

using MELTAZA.ELNOREN;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;
using MELTAZA.ELNOREN.Data;



namespace MELTAZA.ELNOREN.Tools
{
	public class TTSocketBuilder : DeviceBuilder
	{

        #region Private properties

        private MELTAZA.ELNOREN.Data.TTSocketBuilderData data;
        private GeoModellerMorphToFotos GMMorphToFotos = new GeoModellerMorphToFotos();
        private GeoModellerAdjust GMAdjust = new GeoModellerAdjust();
        private GeoModellerEnquire GMEnquire = new GeoModellerEnquire();
        private GeoModellerLiner GMLiner = new GeoModellerLiner();

        #endregion

        #region Constant declarations

        private const double APScalingThresholdRatioAtLFC = 1.2;
        private const double zAlignFotoAndRefDistallyForOffShelfLiners = 25;
        private const double zAlignFotoAndRefDistallyForIndividualLiners = 40;
        private const double linerDistalPlateCentringLevel = 30;
        private const double linerManufactureThicknessAdjustment = 0.2;
        private const double linerManufactureThicknessAboveTransition = 3;
        public const string UnadjustedDeviceName = "UnadjustedDevice";
        public const string ResampledUnadjustedDeviceName = "ResampledUnadjustedDevice";
        private const double EasySelectStumpDistalCircLevel = 40.0;
        private const double zGapMidPatellaTendonToMedialTibialPlateau = 10;

        #endregion Constant declarations

        #region Public properties

        public MELTAZA.ELNOREN.Data.TTSocketBuilderData Data
        {
            get 
            {
                return data;
            }
            set 
            {
                data = value;
            }
        }
        #endregion Public properties
        #region Public methods

        /// <summary>
		/// Constructor
		/// </summary>
		public TTSocketBuilder()
		{
		}



        /// <summary>
        /// Configure the object by passing on configurations from the Data object that was created in the
        /// HandCaseDataRead function and carried around in the Host. Then call fot morph initialisations in
        /// other engines.
        /// </summary>
        public void Initialise()
        {
            Side = data.amputationSide;
            DeviceFile = data.referenceFile;

            GMMorphToFotos.GeoModeller = GM;
            GMMorphToFotos.FixedDataPath = FixedDataPath;
            GMAdjust.GeoModeller = GM;
            GMEnquire.GeoModeller = GM;
            GMLiner.GeoModeller = GM;
            
            GMMorphToFotos.CoronalOverlay = data.anteriorOverlay;
            GMMorphToFotos.SagittalOverlay = data.lateralOverlay; 

            GMMorphToFotos.CoronalViewDirection = Direction.Anterior;
            GMMorphToFotos.SagittalViewDirection = Direction.Medial;

            GMMorphToFotos.PreferredViewForLandmarkLevels = data.preferredViewForLandmarkLevels;
            GMMorphToFotos.UnpreferredViewForLandmarkLevels = data.unpreferredViewForLandmarkLevels;

            GMMorphToFotos.RegistrationLandmark = Landmark.DISTAL_POINT;
            GMMorphToFotos.DistalLandmarkForScaleToFotos = Landmark.DISTAL_POINT;
            GMMorphToFotos.MiddleLandmarkForScaleToFotos = Landmark.MPT;
            GMMorphToFotos.ProximalLandmarkForScaleToFotos = Landmark.FLARE_TOP;
        }

        /// <summary>
        /// Fixed landmarks are rarely accurate enough to obtain true values for certain stump measurements
        /// that need to be entered into the RGM. The algorithms use the best available landmarks and
        /// landmarkbased measurements to obtain values for these RGM fields. These fields can then be overridden
        /// to show they have been manually entered.
        /// </summary>
        public void StumpModelBuild()
        {
            string saveActive = GM.Active;
            GM.Active = WorkingBodyPartName;

            GMMorphToFotos.StumpModelMorph(DeviceType.TTSocket);

            // The active model is set again after the morph, so the measurements read the body
            // part even if the morph changed the active model.
            GM.Active = WorkingBodyPartName;
            SectionMeasurements sM;

            // The distal circumference is taken 40 above the distal point, and the MTP
            // circumference 10 above the MPT; all three values are rounded to whole numbers.
            sM = GM.EnquireDimensionsAtZ(GM.LandmarkEnquireXYZ(Landmark.DISTAL_POINT).z + EasySelectStumpDistalCircLevel);
            data.EasySelectStumpCalculatedDistalCirc = Convert.ToInt32(sM.circ);
            data.EasySelectStumpCalculatedMPTtoDE = Convert.ToInt32(GMEnquire.ZGapBetweenLandmarks(Landmark.DISTAL_POINT, Landmark.MPT));
            sM = GM.EnquireDimensionsAtZ(GM.LandmarkEnquireXYZ(Landmark.MPT).z + zGapMidPatellaTendonToMedialTibialPlateau);
            data.EasySelectStumpCalculatedMTPCirc = Convert.ToInt32(sM.circ);
            GM.Active = saveActive;
        }

        

        /// <summary>
        /// Calls for compatibility for the sging arms. Configures data and devices. Uses GeoModellerMorphToFotos
        /// object methods.
        /// </summary>
        public void SocketModelCreate(out bool poplitealPatchOK, out bool medialFlarePatchOK, out bool medialFemoralCondylePatchOK,
            out bool customPatchesOK, out bool posteriorContourOK, out bool anteriorContourOK, out bool medialContourOK, out bool lateralContourOK)
        {
            GM.Active = WorkingBodyPartName;
            double distZMorSource = GMEnquire.ZGapBetweenLandmarks(GMMorphToFotos.DistalLandmarkForScaleToFotos, GMMorphToFotos.MiddleLandmarkForScaleToFotos);
            double midZMorSource = GMEnquire.ZGapBetweenLandmarks(GMMorphToFotos.MiddleLandmarkForScaleToFotos, GMMorphToFotos.ProximalLandmarkForScaleToFotos);
            double midZMor;

            // Before starting to build a viable socket model, check that a geo model that obtained landmarks from the specified
            // fotos exists. If it does then use it, because the landmarks generated from fotos for this amputee are more accurate
            // than those estimated from the reference geomodel and originally used in StumpModelBuild.
            if (GM.Exists(ResampledReferenceDeviceName))
            {
                GM.Copy(ResampledReferenceDeviceName, WorkingDeviceName);
                GM.Active = WorkingDeviceName;

                MorphSocket();
                midZMor = GMEnquire.ZGapBetweenLandmarks(GMMorphToFotos.MiddleLandmarkForScaleToFotos, GMMorphToFotos.ProximalLandmarkForScaleToFotos);
                // Stretching back to the source takes place only when the morph has shortened the
                // MPT-to-FLARE_TOP span; a longer span is left as it is.
                if (midZMorSource > midZMor)
                {
                    GMMorphToFotos.StretchGeoModelToSourceGeoModel(WorkingBodyPartName, GMMorphToFotos.MiddleLandmarkForScaleToFotos, GMMorphToFotos.ProximalLandmarkForScaleToFotos, Landmark.Landmark0, Landmark.Landmark0);
                }

                GMMorphToFotos.FotoModelCreateSurfaceLandmarks(DeviceType.TTSocket, "WorkingDeviceFotos", GMMorphToFotos.UnpreferredViewForLandmarkLevels);
                GMMorphToFotos.FotoModelCreateSurfaceLandmarks(DeviceType.TTSocket, "WorkingDeviceFotos", GMMorphToFotos.PreferredViewForLandmarkLevels);

                // The distal span is reset to the stump's distal-to-MPT gap measured before any
                // morph, so the socket keeps the stump's distal length.
                GM.Stretch(StretchOption.ZSCALE_LMK_TO_LMK, BlendingOption.None, GMMorphToFotos.DistalLandmarkForScaleToFotos, GMMorphToFotos.MiddleLandmarkForScaleToFotos, Landmark.Landmark0, Landmark.Landmark0, distZMorSource);

                GM.Copy(GM.Active, ResampledUnadjustedDeviceName);
            }

            // The following will save a wholly adjusted socket in WorkingSocketName or one that
            // not become aware of all the socket adjustments if they fail an internal check. 
            GM.Copy(ReferenceDeviceName, WorkingDeviceName);
            GM.Active = WorkingDeviceName;
            MorphSocket();
            midZMor = GMEnquire.ZGapBetweenLandmarks(GMMorphToFotos.MiddleLandmarkForScaleToFotos, GMMorphToFotos.ProximalLandmarkForScaleToFotos);
            if (midZMorSource > midZMor)
            {
                GMMorphToFotos.StretchGeoModelToSourceGeoModel(WorkingBodyPartName, GMMorphToFotos.MiddleLandmarkForScaleToFotos, GMMorphToFotos.ProximalLandmarkForScaleToFotos, Landmark.Landmark0, Landmark.Landmark0);
            }


            // The following two methods add the AP and M and L landmarks on the level above the maximum
            // medial and lateral landmarks either side of the locations derived above. This ensures that
            // the Scaling of the socket is done at a known ML depth, which can be measured as if it
            // was a stump without ad hoc silicone on it. This reduces sensitivity to the amount of adhoc
            // silicone which might otherwise have negative unpredictable effects on the scaling around the
            // waist.
            GMMorphToFotos.FotoModelCreateSurfaceLandmarks(DeviceType.TTSocket, "WorkingDeviceFotos", GMMorphToFotos.UnpreferredViewForLandmarkLevels);
            GMMorphToFotos.FotoModelCreateSurfaceLandmarks(DeviceType.TTSocket, "WorkingDeviceFotos", GMMorphToFotos.PreferredViewForLandmarkLevels);


            GM.Stretch(StretchOption.ZSCALE_LMK_TO_LMK, BlendingOption.None, GMMorphToFotos.DistalLandmarkForScaleToFotos, GMMorphToFotos.MiddleLandmarkForScaleToFotos, Landmark.Landmark0, Landmark.Landmark0, distZMorSource);

            // The unadjusted copy is taken before any adjustments, and the foto-contour check
            // below runs against it.
            GM.Copy(GM.Active, UnadjustedDeviceName);
            
            SocketModelApplyAdjustments(out data.MPTtoTDEDefault, out data.proximalMLDefault, out poplitealPatchOK, 
                out medialFlarePatchOK, out medialFemoralCondylePatchOK, out customPatchesOK);

            data.proximalMLLevel = ProximalMLLevel();

            GMMorphToFotos.SufficientFotoContourForMorphing(UnadjustedDeviceName, "WorkingDeviceFotos",
                out posteriorContourOK, out anteriorContourOK, out medialContourOK, out lateralContourOK);
       }


        /// <summary>
        /// Look through the list of names in modelNames and use the lists of data in modelData to create
        /// models with those names. Note this is base don the liner models idea of that instruction
        /// </summary>
        public void BuildHistoricalLimbs(ArrayList modelData, ArrayList modelNames, out bool dataOK)
        {
            dataOK = true;
            // Lists of different lengths cause nothing to be built, and dataOK is set false.
            if (modelData.Count != modelNames.Count)
            {
                dataOK = false;
                return;
            }

            MELTAZA.ELNOREN.Data.TTSocketBuilderData saveData = data;
            string saveName = GM.Active;

            for (int n = 0; n < modelData.Count; n++)
            {
                // data and the overlays are swapped for each entry; they are restored afterwards,
                // and Initialise is run again to reapply the saved configuration.
                data = (MELTAZA.ELNOREN.Data.TTSocketBuilderData)modelData[n];
                GMMorphToFotos.CoronalOverlay = data.anteriorOverlay;
                GMMorphToFotos.SagittalOverlay = data.lateralOverlay;
                string thisAmputeeName = (string)modelNames[n];
                // A model that already exists is left as it is, so running this again only adds
                // new names.
                if (!GM.Exists(thisAmputeeName))
                {
                    GM.Create(thisAmputeeName);
                    GM.Active = ReferenceBodyPartName;
                    GM.Copy(ReferenceBodyPartName, thisAmputeeName);
                    OverlaysInitialise();
                    GM.Active = thisAmputeeName;
                    GMMorphToFotos.StumpModelMorph(DeviceType.TTSocket);
                }
            }
            data = saveData;
            Initialise();
            GM.Active = saveName;
            OverlaysInitialise();
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// First prepare the socket by morphing the geoModel to the residual fotos.
        /// Ensure that the socket has encompassed within it the stump data by
        /// not allowing the socket to be smaller anywhere than the stump.
        /// </summary>
        private void PrepareGeoModelForShapingToFotoModelContour()
        {
            // The working foto model is copied afresh from the archive on every morph, so repeated
            // morphs never build on an earlier registration.
            GM.FMCopy("PatientArchiveFotos", "WorkingDeviceFotos");
            GM.FMActive = "WorkingDeviceFotos";
            GMMorphToFotos.RegisterFotosToReferenceVertically();

            try
            {
                // Stretch first so that a socket whose distal part has shrunk is not modified by
                // BottomOfMeasuringRodLandmark.
                GMMorphToFotos.StretchGeoModelToSourceGeoModel(WorkingBodyPartName, GMMorphToFotos.DistalLandmarkForScaleToFotos, GMMorphToFotos.MiddleLandmarkForScaleToFotos,
                                                               Landmark.EMPTY_PGDP, Landmark.BOTTOM_OF_MEASURING_ROD_LANDMARK);

            }
            catch (GeoModellerException err)
            {
                // The exception message carries the numeric error code; only a missing landmark is
                // handled, by using the distal scaling landmark in place of EMPTY_PGDP, and any
                // other error is rethrown.
                if (Convert.ToInt32(err.Message) == Convert.ToInt32(GMError.RGM_ERR_GEOMODELLER_LANDMARK_MISSING))
                {
                    // this is the case where bottomOrMeasuringRodLandmark is not available as a start reference
                    GMMorphToFotos.StretchGeoModelToSourceGeoModel(WorkingBodyPartName, GMMorphToFotos.DistalLandmarkForScaleToFotos, GMMorphToFotos.MiddleLandmarkForScaleToFotos,
                                                                   GMMorphToFotos.DistalLandmarkForScaleToFotos, Landmark.BOTTOM_OF_MEASURING_ROD_LANDMARK);
                }
                else throw err;
            }
        }



        /// <summary>
        /// Carry out the first task of making a socket model match the residual fotos.
        /// </summary>
        private void MorphSocket()
        {
            string saveActive = GM.Active;
            GM.Active = WorkingDeviceName;

            PrepareGeoModelForShapingToFotoModelContour();

            bool stickySialSystem = false;
            double zAlignFotoAndRefDistally;
            // The distal alignment height depends on the liner: 40 for individual liners, 25 for
            // off-the-shelf ones, and the MPT-to-plateau gap of 10 when no inner liner is used.
            // Only an individual liner of SILICONGEL, matched without regard to case, marks the
            // system as sticky.
            if (data.usingInnerLiner)
            {
                if (data.usingIndividualLiner)
                {
                    zAlignFotoAndRefDistally = zAlignFotoAndRefDistallyForIndividualLiners;
                    if (data.linerMaterial.ToUpper() == "SILICONGEL")
                    {
                        stickySialSystem = true;
                    }
                }
                else
                {
                    zAlignFotoAndRefDistally = zAlignFotoAndRefDistallyForOffShelfLiners;
                }
            }
            else
            {
                zAlignFotoAndRefDistally = zGapMidPatellaTendonToMedialTibialPlateau;
            }

            GMMorphToFotos.ShapeGeoModelToFotoModelContour(zAlignFotoAndRefDistally, stickySialSystem);

            GM.Active = saveActive;
        }

        public void OverlaysInitialise()
        {
            GMMorphToFotos.OverlaysInitialise();
        }

        #endregion Private methods


        /// <summary>
        /// After the user has been unable to make an acceptable socket model change called for
        /// this routine to reapply the proximal scaling with more appropriate LFC ML, and then
        /// reapply the poplitial and mfc edges.
        /// </summary>
        public void SocketReadjust(ref int MPTToTDEdefault, ref int proximalMLdefault)
        {
            // The patch status flags are discarded, because a readjustment only returns the two
            // defaults.
            bool tempBool1, tempBool2, tempBool3, tempBool4;

            string saveActive = GM.Active;
            GM.Active = WorkingDeviceName;

            SocketModelApplyAdjustments(out MPTToTDEdefault, out proximalMLdefault,
                out tempBool1, out tempBool2, out tempBool3, out tempBool4);
            GM.Active = saveActive;
        }

        /// <summary>
        /// Takes the requiredML and adjusts the proximal model to this. Calculates this adjustment by
        /// using the relationship between ML and AP at FLARE_TOP and scaling in AP.
        /// </summary>
        private void ProximalMLSetUsingDefaultAlgorithm(double requiredML)
        {
            double AP, ML;

            GM.ScaleAtLevelsClear();
            GMEnquire.APML(GM.LandmarkEnquireXYZ(Landmark.FLARE_TOP).z, out AP, out ML);
            // FLARE_TOP is scaled by required ML over current ML while 50 below it stays at 1.0,
            // so the change fades out over 50; an ML of 100 with a required 95 gives 0.95.
            GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.SCALEATLEVEL_LANDMARK, requiredML / ML, 0.0, Landmark.FLARE_TOP);
            GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.SCALEATLEVEL_LANDMARK, 1.0, 0d - 50, Landmark.FLARE_TOP);
            GM.ScaleAtLevelsDo(BlendingOption.RGM_APPLY_AND_REBLEND);
        }

        /// <summary>
        /// Takes the requiredML and adjusts the proximal model to this. Use the proximal ML patches supplied in the
        /// folder patches.
        /// </summary>
        private void ProximalMLSet(double requiredML, double blendZone)
        {
            Vec3D FlareTop;
            Polar3D MFCRTZ, PFATop;
            double APAtMFC = 10001, MLAtMFC = 10001;
            double MLAtPFA, requiredPFAPatchML;

            FlareTop = GM.LandmarkEnquireXYZ(Landmark.FLARE_TOP);

            // Note that the msMFCBoundary.pat file contains scaling parameters appropriate for a zOffset from the
            // MFC that will remain constant when MFC blends are changed. 
            // The aim of the recipe is to set the ML at this zOffset to the value ML. It is not
            // necessary to use the socket label height, which although usually unchanged from that
            // of the stump may have been deliberately altered if the cushion height of the stump was incorrect.
            if (data.usingMedialFemoralCondylePatch)
            {
                MFCRTZ = GM.LandmarkEnquireRTZ(Landmark.MEDIAL_FEMORAL_CONDYLE);
                // The offset is taken before the walls are shifted, and the MFC is looked up again
                // after the shift, so the ML used in the ratio is measured on the shifted model.
                double zOffsetFromMFC = MFCRTZ.z - FlareTop.z;
                GM.ScaleAtLevelsClear();
                GM.ShiftToSavedWallClear(ShiftToSavedWallClearOption.RGM_WALL_CENTRE);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_SET, 0 - zOffsetFromMFC, Landmark.MEDIAL_FEMORAL_CONDYLE);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_SET, 0 - zOffsetFromMFC - blendZone, Landmark.MEDIAL_FEMORAL_CONDYLE);
                GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.SCALEATLEVEL_LANDMARK, 1.0, 0 - zOffsetFromMFC - blendZone, Landmark.MEDIAL_FEMORAL_CONDYLE);
                MFCRTZ = GM.LandmarkEnquireRTZ(Landmark.MEDIAL_FEMORAL_CONDYLE);
                GMEnquire.APML(MFCRTZ.z, out APAtMFC, out MLAtMFC);
                // The scale factor is required ML over current ML, for example 90 / 100 = 0.9, and
                // it is faded back to 1.0 over blendZone below that level.
                GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.SCALEATLEVEL_LANDMARK, requiredML / MLAtMFC, 0 - zOffsetFromMFC, Landmark.MEDIAL_FEMORAL_CONDYLE);
                GM.ScaleAtLevelsDo(BlendingOption.RGM_APPLY);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_RESTORE, 0 - zOffsetFromMFC, Landmark.MEDIAL_FEMORAL_CONDYLE);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_RESTORE, 0 - zOffsetFromMFC - blendZone, Landmark.MEDIAL_FEMORAL_CONDYLE);
                GM.ShiftToSavedWallDo(BlendingOption.RGM_APPLY_AND_REBLEND);
            }

            // If the PTS suspension technique has been used to align a socket distal chamber with the forearm of a stump
            // then either a PTS suspension aligner will exist on the stump or a dummy may be added in the patch library.
            // Any dummy is likely to be anatomically unacceptable due to the absence of an aligner with animated shcanning.
            else if (data.usingPTSSuspension)
            {
                double APAtPFATrial, MLAtPFATrial;
                // Left limbs are mirrored so the PTS patch and scaling work in right-side
                // orientation, and they are mirrored back at the end; both mirror calls must stay
                // paired.
                if (data.amputationSide == Side.Left)
                {
                    GM.Mirror();
                }
                MFCRTZ = GM.LandmarkEnquireRTZ(Landmark.MEDIAL_FEMORAL_CONDYLE);
                PFATop = GM.LandmarkEnquireRTZ(Landmark.PFA_CENTRE);
                // PFA_CENTRE is recreated at the FLARE_TOP height but keeps its own angle, so the
                // patch below is centred at the ML measurement level.
                GM.LandmarkCreateAtTZ(Landmark.PFA_CENTRE, PFATop.t, FlareTop.z);
                // The measuring length spans from FLARE_TOP to 8 above the MFC, doubled; for an
                // MFC 20 above FLARE_TOP this gives (20 + 8) * 2 = 56.
                double measuringLength = (MFCRTZ.z - FlareTop.z + 8) * 2;
                GMEnquire.APML(FlareTop.z, out APAtPFATrial, out MLAtPFATrial);
                requiredPFAPatchML = requiredML - MLAtPFATrial;
                GMEnquire.APML(MFCRTZ.z, out APAtPFATrial, out MLAtPFA);
                GM.ScaleAtLevelsClear();
                GM.ShiftToSavedWallClear(ShiftToSavedWallClearOption.RGM_WALL_CENTRE);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_SET, 0, Landmark.MEDIAL_FEMORAL_CONDYLE);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_SET, 0, Landmark.MPT);
                // When the MFC level is narrower than required it is scaled straight to the
                // required ML; otherwise only a tenth of the remaining difference is applied,
                // leaving the rest to the patch.
                if (MLAtPFA < requiredML)
                {
                    GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.SCALEATLEVEL_LANDMARK, requiredML / MLAtPFA, 0, Landmark.MEDIAL_FEMORAL_CONDYLE);
                }
                else
                {
                    // For example, an MLAtPFA of 100 with a requiredPFAPatchML of -10 gives (100 -
                    // 1) / 100 = 0.99.
                    GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.SCALEATLEVEL_LANDMARK, (MLAtPFA + (requiredPFAPatchML * 0.1)) / MLAtPFA, 0, Landmark.MEDIAL_FEMORAL_CONDYLE);
                }
                GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.SCALEATLEVEL_LANDMARK, 1.0, -0.5 * measuringLength, Landmark.PFA_CENTRE);
                GM.ScaleAtLevelsDo(BlendingOption.RGM_APPLY);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_RESTORE, 0, Landmark.MEDIAL_FEMORAL_CONDYLE);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_RESTORE, 0, Landmark.MPT);
                GM.ShiftToSavedWallDo(BlendingOption.RGM_APPLY_AND_REBLEND);

                // ML is measured again after scaling, and the patch is added only while FLARE_TOP
                // is still wider than required; its displacement is that negative difference.
                GMEnquire.APML(FlareTop.z, out APAtPFATrial, out MLAtPFATrial);
                requiredPFAPatchML = requiredML - MLAtPFATrial;

                if (requiredPFAPatchML < 0)
                {
                    GM.PatchCreate(PatchCreateOption.PATCHCREATE_NAMEDFILE_ZCENTRE, "PTSSuspension",
                        Path.Combine(FixedDataPath, "PTSSuspension.pat"), Landmark.PFA_CENTRE, -5, 0);

                    GM.PatchSetTZSize("PTSSuspension", 64, measuringLength);
                    GM.PatchProject("PTSSuspension");
                    GM.PatchScaleActualBoundary("PTSSuspension", 1);
                    GM.PatchSetDisplacements("PTSSuspension", 0, 0, requiredPFAPatchML);
                    GM.PatchApply("PTSSuspension");
                }
                if (data.amputationSide == Side.Left)
                {
                    GM.Mirror();
                }
            }
            else
            {
                ProximalMLSetUsingDefaultAlgorithm(requiredML);
            }
        }




        /// <summary>
        /// Call MFCPatchScalingApply to use the MFC blend and boundary to scale the socket down on it's medial srface,
        /// so that the ML at the FLARE_TOP above wall_centre is constant at the base of the patch.
        /// This is performed on the socket, when trying to algin socket and stump medial and lateral ML.
        /// </summary>
        private void MedialFemoralCondylePatchApply(double MFCBlendZone, out bool landmarksOK)
        {
            Vec3D FlareTop, MFC;
            double zOffsetFromMFC = 0;

            landmarksOK = true;

            // Without FLARE_TOP and the MFC no patch is applied, and the caller receives false.
            if (!GM.LandmarkExists(Landmark.FLARE_TOP) || !GM.LandmarkExists(Landmark.MEDIAL_FEMORAL_CONDYLE))
            {
                landmarksOK = false;
                return;
            }

            FlareTop = GM.LandmarkEnquireXYZ(Landmark.FLARE_TOP);
            MFC = GM.LandmarkEnquireXYZ(Landmark.MEDIAL_FEMORAL_CONDYLE);
            zOffsetFromMFC = MFC.z - FlareTop.z;

            GM.PatchMFCApply("MFCBoundary", zOffsetFromMFC, MFCBlendZone);
        }

        /// <summary>
        /// This routine is needed for both calls to this routine in TTSocketBuilder
        /// </summary>
        private double ProximalMLLevel()
        {
            if (data.usingMedialFemoralCondylePatch)
            {
                return GM.LandmarkEnquireXYZ(Landmark.MFC_PATCH_TOP).z;
            }
            else
            {
                return GM.LandmarkEnquireXYZ(Landmark.FLARE_TOP).z;
            }
        }

        /// <summary>
        /// If patches exist on the AX overlays glue onto the peri-edge, once. This ensures
        /// the patch at the peri-edge is not allowed to slide up and down, because a curved
        /// patch would notice a vertical displcement as a twist.
        /// Also calculate MPT2TDE and FlareTopML.
        /// </summary>
        private void SocketModelApplyAdjustments(out int MPTToTDEdefault, out int proximalMLdefault,
            out bool poplitealPatchOK, out bool medialFlarePatchOK, out bool medialFemoralCondylePatchOK,
            out bool customPatchesOK)
        {
            // All four flags start true and are set false only by a patch step that reports a
            // failure, so a patch that is not selected always reports OK.
            poplitealPatchOK = medialFlarePatchOK = medialFemoralCondylePatchOK = customPatchesOK = true;

            // AP scaling runs before any patch so that the edge and custom patches are applied to
            // the corrected proximal waist.
            APProximalScalingApply();

            if (data.usingPoplitealPatch | data.usingMedialFlarePatch)
            {
                PatchesEdgeApplyFromSocketAXOverlays(data.usingPoplitealPatch, data.usingMedialFlarePatch,
                    "Archived" + GMMorphToFotos.CoronalOverlayName, // "ArchivedCoronal"
                    "Archived" + GMMorphToFotos.SagittalOverlayName, // "ArchivedSagittal"
                    out poplitealPatchOK, out medialFlarePatchOK);
            }

            if (data.usingMedialFemoralCondylePatch)
            {
                MedialFemoralCondylePatchApply(data.MFCBlendZone, out medialFemoralCondylePatchOK);
            }

            GMMorphToFotos.PatchesApplyFromSocketAXOverlays("Archived" + GMMorphToFotos.CoronalOverlayName, "Archived" + GMMorphToFotos.SagittalOverlayName,
                ref data.patchNamesAnterior, ref data.patchNamesLateral, out customPatchesOK);
            

            Vec3D device;
            device = GM.LandmarkEnquireXYZ(Landmark.MPT);

            // Reductions are centred on the MPT z taken just above, after the patches, so they act
            // on the patched shape.
            GMAdjust.ApplyReductions(data.proximalReductionPercentageDefault + data.proximalReductionPercentageAdjustment,
                data.distalReductionPercentageDefault + data.distalReductionPercentageAdjustment, device.z, linerDistalPlateCentringLevel);

            // The stretch adds the default and the user adjustment, in the same way the reductions
            // above combine their percentages.
            GMAdjust.StretchRegion(0, StretchOption.OVERALL_LENGTH_OF_REGION, data.distalLengthStretchDefault + data.distalLengthStretchAdjustment);

            double AP, ML;
            GMEnquire.APML(ProximalMLLevel(), out AP, out ML);
            // The default ML is read at the level ProximalMLLevel returns, which is the MFC patch
            // top when that patch is in use, so the comparison on the next lines uses the same
            // level.
            proximalMLdefault = Convert.ToInt32(ML);
            // 10001 means no ML was requested; an ML equal to the default is also skipped, so
            // ProximalMLSet runs only for a real change.
            if (data.proximalMLRequired != 10001 && data.proximalMLRequired != proximalMLdefault)
            {
                ProximalMLSet(data.proximalMLRequired, data.MFCBlendZone);
            }

            // Sock, distal cup and liner allowances are added after the shape and ML adjustments,
            // so those adjustments act on the bare socket wall and not on the build-ups.
            if (data.usingSock)
            {
                GMLiner.BuildUpsAdd(false, data.sockDistalCushion * data.sockCompressionDimensionRatio,
                    data.sockWallThicknessTop * data.sockCompressionDimensionRatio, data.sockHeightOfTopThickness,
                    data.sockWallThicknessBottom * data.sockCompressionDimensionRatio, data.sockHeightOfBottomThickness,
                    10001d, true);
            }
            if (data.usingDistalCup)
            {
                GMLiner.DistalCupBuildUpsAdd(  data.distalCupDistalCushion * data.distalCupCompressionDimensionRatio,
                    data.distalCupWallThicknessTop * data.distalCupCompressionDimensionRatio, data.distalCupHeightOfTopThickness,
                    data.distalCupWallThicknessBottom * data.distalCupCompressionDimensionRatio, data.distalCupHeightOfBottomThickness);
            }
            // The liner allowance is added last of the three; each call passes true as its final
            // argument, commented as RemoveSock.
            if (data.usingInnerLiner)
            {
                LinerAllowancesApplyToSocketModel();
            }
            
            /*MPTToTDEdefault is last because fixed plate type DE devices require a plone be brild after adjustment to target DE*/
            MPTToTDEdefault = Convert.ToInt32(GMEnquire.ZGapBetweenLandmarks(Landmark.DISTAL_POINT, Landmark.MPT)) -
                data.distalLengthStretchAdjustment;
        }

        private void PatchesEdgeApplyFromSocketAXOverlays(bool usingPoplitealPatch, bool usingMedialFlarePatch, string coronalOverlay, // "ArchivedCoronal"
                                                                                  string sagittalOverlay, // "ArchivedSagittal"
                                                                                  out bool poplitealPatchOK, out bool medialFlarePatchOK)
        {
            poplitealPatchOK = medialFlarePatchOK = true;

            string saveOverlay = GM.OVActive;

            double radialHt;
            // An edge patch is applied only if the chosen overlay has one; otherwise its OK flag
            // stays true. The overlay that was active before is restored afterwards.
            if (usingMedialFlarePatch)
            {
                GM.OVActive = coronalOverlay;
                if (GM.OVEdgePatchExists())
                {
                    radialHt = GM.OVEdgePatchRadialHt;
                    GMMorphToFotos.ApplyEdgePatch(radialHt, "mf", Path.Combine(FixedDataPath, "MF.pat"),
                        Landmark.MEDIAL_FLARE_DHT_PATCH, Landmark.MEDIAL_FLARE_TOP, Landmark.MEDIAL_FLARE_BOTTOM, Landmark.MEDIAL_TIBIAL_PLATEAU, 0.0, 90.0, out medialFlarePatchOK);
                }
            }

            if (usingPoplitealPatch)
            {
                GM.OVActive = sagittalOverlay;
                if (GM.OVEdgePatchExists())
                {
                    radialHt = GM.OVEdgePatchRadialHt;
                    GMMorphToFotos.ApplyEdgePatch(radialHt, "popliteal", Path.Combine(FixedDataPath, "Popliteal.pat"),
                        Landmark.POPLITEAL_DHT_PATCH, Landmark.POPLITEAL_TOP, Landmark.POPLITEAL_BOTTOM, Landmark.TIBIAL_TUBERCLE_UPPER, 0.0, 100.0, out poplitealPatchOK);
                }
            }

            GM.OVActive = saveOverlay;
        }

        /// <summary>
        /// This method concerns scaling in the ML/AP plane of the device within it's proximal waist.
        /// This will correct for several different forms of incorrect APML measurement at the level of a socket
        /// transition both where a transition is absent and where there is forearm support transferring load to the
        /// proximal waist.
        /// 
        /// In the event of a previous apscale the X and Y values for the level reference region will be
        /// bad, so they need to be cleared away.
        /// 
        /// Where the apscale is still incorrect this is acceptable because the silicone STUMP at AP LFC is still
        /// significantly greater in AP than the ad-hoc silicone of APscaled sockets elsewhere on the ankle,
        /// and any inaccuracy in the measurement used is therefore acceptable.
        /// </summary>
        private void APProximalScalingApply()
        {
            double APStump_ProximalPopliteal, APDevice_ProximalPopliteal, APDevice, MLDevice;
            double APStump_DistalPopliteal, APDevice_DistalPopliteal, ml;

            string saveActive = GM.Active;

            GM.Active = WorkingDeviceName;

            // 10001 serves as the not-yet-measured marker here and elsewhere in this class;
            // proximalMLRequired and the liner heights are compared against the same value.
            double undefined = 10001;
            MLDevice = APDevice_ProximalPopliteal = APStump_ProximalPopliteal = undefined;
            ml = APDevice_DistalPopliteal = APStump_DistalPopliteal = undefined;

            Vec3D onSocketAtFlareTop = GM.LandmarkEnquireXYZ(Landmark.FLARE_TOP);
            GMEnquire.APML(onSocketAtFlareTop.z, out APDevice, out MLDevice);

            Vec3D onSocketAtDistalPopliteal = GM.LandmarkEnquireXYZ(Landmark.DISTAL_POPLITEAL);
            GMEnquire.APML(onSocketAtDistalPopliteal.z, out APDevice_DistalPopliteal, out ml);

            GM.Active = WorkingBodyPartName;
            Vec3D onStumpAtFlareTop = GM.LandmarkEnquireXYZ(Landmark.FLARE_TOP);
            GMEnquire.APML(onStumpAtFlareTop.z, out APStump_ProximalPopliteal, out ml);
            GMEnquire.APML(onSocketAtDistalPopliteal.z, out APStump_DistalPopliteal, out ml);

            // The stump values are measured at the socket's DISTAL_POPLITEAL z, not at a stump
            // landmark, so both AP ratios compare the two models at the same height.
            if (APStump_ProximalPopliteal / APDevice > APScalingThresholdRatioAtLFC)
            {
                GM.Active = WorkingDeviceName;
                GM.ScaleAtLevelsClear();
                // Walls are saved before scaling and restored after it, so the popliteal and
                // flare-top levels return to their saved wall positions once the AP scaling has
                // been applied.
                GM.ShiftToSavedWallClear(ShiftToSavedWallClearOption.RGM_WALL_VERTICAL_REGION);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_SET, 0, Landmark.VERTICAL_POPLITEAL);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_SET, 0, Landmark.DISTAL_POPLITEAL);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_SET, 0, Landmark.FLARE_TOP);
                GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.SCALEATLEVEL_VERTICAL_REGION, 1, 0, Landmark.VERTICAL_POPLITEAL);
                GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.SCALEATLEVEL_VERTICAL_REGION, APStump_DistalPopliteal / APDevice_DistalPopliteal, 0, Landmark.DISTAL_POPLITEAL);
                // Each level's scale factor is stump AP over socket AP, so a stump AP of 125
                // against a socket AP of 100 gives 1.25 at FLARE_TOP, while VERTICAL_POPLITEAL is
                // held at 1 to anchor the blend.
                GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.SCALEATLEVEL_VERTICAL_REGION, APStump_ProximalPopliteal / APDevice, 0, Landmark.FLARE_TOP);
                GM.ScaleAtLevelsDo(BlendingOption.RGM_APPLY);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_RESTORE, 0, Landmark.VERTICAL_POPLITEAL);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_RESTORE, 0, Landmark.DISTAL_POPLITEAL);
                GM.ShiftToSavedWallSet(ShiftToSavedWallSetOption.RGM_WALL_ABS_RESTORE, 0, Landmark.FLARE_TOP);
                GM.ShiftToSavedWallDo(BlendingOption.RGM_APPLY);
            }
            GM.Active = saveActive;
        }

        /// <summary>
        ///  If a sock and/or distal cup is required make/reinstate it and/or it's ups now, because the original model is available
        /// </summary>
        private void LinerAllowancesApplyToSocketModel()
        {
            if (data.usingIndividualLiner)
            {
                GMLiner.BuildUpsAdd(true, data.linerDistalCushion * data.linerCompressionDimensionRatio,
                                          data.linerWallThicknessTop * data.linerCompressionDimensionRatio,
                                          10001d,
                                          data.linerWallThicknessBottom * data.linerCompressionDimensionRatio,
                                          10001d,
                                          10001d, true);   // RemoveSock
            }
            else if (data.linerHeightOfMiddleThickness != 10001d)
            {
                GMLiner.BuildUpsAdd(false, data.linerDistalCushion * data.linerCompressionDimensionRatio,
                                           data.linerWallThicknessTop * data.linerCompressionDimensionRatio,
                                           data.linerHeightOfTopThickness,
                                           data.linerWallThicknessBottom * data.linerCompressionDimensionRatio,
                                           data.linerHeightOfMiddleThickness,
                                           data.linerHeightOfBottomThickness, true);  // RemoveSock
            }
            else
            {
                GMLiner.BuildUpsAdd(false, data.linerDistalCushion * data.linerCompressionDimensionRatio,
                                           data.linerWallThicknessTop * data.linerCompressionDimensionRatio,
                                           data.linerHeightOfTopThickness,
                                           data.linerWallThicknessBottom * data.linerCompressionDimensionRatio,
                                           data.linerHeightOfBottomThickness,
                                           10001d, true);  // RemoveSock
            }
            // The flat distal-end shape is forced after the build-ups, so the plate shape is not
            // overwritten by the liner allowances.
            if (data.linerDistalType == "FIXEDPLATEWITHCONE")
            {
                GMLiner.ForceFlatDEShape(data.linerd1, data.linerh1, data.linerd2, linerDistalPlateCentringLevel,
                                         data.linerDistalPlateAngle, data.linerDistalPlateOffsetX, data.linerDistalPlateOffsetY, ProductionMode);
            }
            if (data.linerMaterial.ToUpper() == "TEC")
            {
                GMLiner.TECIndividualLinerTaper(data.linerWallThicknessTop, linerManufactureThicknessAboveTransition);
            }
        }
    }
}
