/*
 * Turns two calibrated 2D outline overlays, one per view, into a 3D foto model and morphs the
 * active geometric model to fit it, then applies edge and custom patches. OverlaysInitialise reads
 * and calibrates the overlays, and StumpModelMorph then runs the main chain: overlay processing,
 * 3D import with camera distances, vertical registration, foto-to-foto stretching, landmark-based
 * model stretches, shear alignment and morphing, and finally projected surface landmarks. The
 * state all steps share is the GM instance, whose active overlay, active model and active foto
 * model are switched by name. Most helpers save the active name first and restore it on exit, so
 * callers keep their selection. Checks on landmark extents, stump length and eccentricity raise
 * GeoModellerMorphToFotosException.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using MELTAZA.ELNOREN;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;

namespace MELTAZA.ELNOREN.Tools
{
    /// <summary>
    /// Routines used to create FEA models for Fotometrics:
    /// GeoModellerMorphToFotos is the first step in the sequence used to create a skeletal model from which
    /// bio-mechanical FEA models for the deformation of soft tissue can be created to align in open-gait with a Fotometrics model.
    /// </summary>
    public class GeoModellerMorphToFotos
    {
        /// <summary>
        /// Fixed overlay names used throughout; OverlaysInitialise creates overlays under these
        /// names and every later step activates them by the same strings, so changing one after
        /// initialising breaks the lookup.
        /// </summary>
        public string CoronalOverlayName = "Coronal";
        public string SagittalOverlayName = "Sagittal";
        /// <summary>
        /// Y level, in overlay units after calibration, at which OverlayProcess takes the contour
        /// midpoint for horizontal centring; the same value is passed as bottom_average to the
        /// AxCtoBD morph.
        /// </summary>
        private const double RawFotosCentringHeight = 50.0;
        /// <summary>
        /// Z spacing at which StumpModelMorph asks the foto model import to resample the overlay
        /// contours.
        /// </summary>
        private const double ZStepForResamplingContour = 2.0;
        /// <summary>
        /// Boundary scale factors passed to PatchScaleActualBoundary: 1.1 for edge patches in
        /// ApplyEdgePatch and 1.4 for custom patches in ApplyCustomPatch.
        /// </summary>
        private const double ScaleEdgePatchToBoundary = 1.1;
        private const double ScaleCustomPatchToBoundary = 1.4;

        //properties
        public Forms.Controls.GeoModeller GM;
        /// <summary>
        /// Every method calls through GM, so this must be set before any of them runs.
        /// </summary>
        public Forms.Controls.GeoModeller GeoModeller
        {
            get { return GM; }
            set { GM = value; }
        }

        private Direction coronalViewDirection;
        /// <summary>
        /// Coronal and sagittal view directions select which foto contour each query reads;
        /// ShearSetAtLevel and CheckEccentricity treat Anterior or Posterior as a medial/lateral
        /// measurement and any other direction as a posterior/anterior one.
        /// </summary>
        public Direction CoronalViewDirection
        {
            get { return coronalViewDirection; }
            set { coronalViewDirection = value; }
        }

        private Direction sagittalViewDirection;
        public Direction SagittalViewDirection
        {
            get { return sagittalViewDirection; }
            set { sagittalViewDirection = value; }
        }

        private string coronalOverlay;
        /// <summary>
        /// Overlay source strings handed to OVReadString in OverlaysInitialise and used again by
        /// OverlaysProcess; they must be set before either runs.
        /// </summary>
        public string CoronalOverlay
        {
            get { return coronalOverlay; }
            set { coronalOverlay = value; }
        }

        private string sagittalOverlay;
        public string SagittalOverlay
        {
            get { return sagittalOverlay; }
            set { sagittalOverlay = value; }
        }

        private Direction preferredViewForLandmarkLevels;
        /// <summary>
        /// The preferred view supplies the minimum contour Z for vertical registration and gets its
        /// surface landmarks created last; the unpreferred view gets its landmarks created first.
        /// </summary>
        public Direction PreferredViewForLandmarkLevels
        {
            get { return preferredViewForLandmarkLevels; }
            set { preferredViewForLandmarkLevels = value; }
        }

        private Direction unpreferredViewForLandmarkLevels;
        public Direction UnpreferredViewForLandmarkLevels
        {
            get { return unpreferredViewForLandmarkLevels; }
            set { unpreferredViewForLandmarkLevels = value; }
        }

        private Landmark registrationLandmark;
        /// <summary>
        /// Landmark whose Z the foto models are shifted to match in
        /// RegisterFotosToReferenceVertically.
        /// </summary>
        public Landmark RegistrationLandmark
        {
            get { return registrationLandmark; }
            set { registrationLandmark = value; }
        }

        private Landmark distalLandmarkForScaleToFotos;
        /// <summary>
        /// The distal, middle and proximal landmarks bound the one or two model stretches in
        /// StumpModelMorph; the middle one is also read on the foto to set the stretch lengths and
        /// the stump length checks.
        /// </summary>
        public Landmark DistalLandmarkForScaleToFotos
        {
            get { return distalLandmarkForScaleToFotos; }
            set { distalLandmarkForScaleToFotos = value; }
        }

        private Landmark middleLandmarkForScaleToFotos;
        public Landmark MiddleLandmarkForScaleToFotos
        {
            get { return middleLandmarkForScaleToFotos; }
            set { middleLandmarkForScaleToFotos = value; }
        }

        private Landmark proximalLandmarkForScaleToFotos;
        public Landmark ProximalLandmarkForScaleToFotos
        {
            get { return proximalLandmarkForScaleToFotos; }
            set { proximalLandmarkForScaleToFotos = value; }
        }

        private string fixedDataPath;
        /// <summary>
        /// Folder that ApplyCustomPatch joins with each patch file name.
        /// </summary>
        public string FixedDataPath
        {
            get { return fixedDataPath; }
            set { fixedDataPath = value; }
        }

        //methods
        public void OverlaysInitialise()
        {
            //On entering GeoModeller (2003)...
            string activeOverlayOnEntry = GM.OVActive;

            //Create backup versions of the two regerence overlays...
            GM.OVCreate(CoronalOverlayName);
            GM.OVCreate(SagittalOverlayName);
            //Read in the raw overlay for the coronal view...
            GM.OVActive = CoronalOverlayName;

            // Each read passes a pair of landmark values as a range plus three further landmark
            // values; the coronal and sagittal reads use different sets, and
            // FotoModelCreateSurfaceLandmarks later projects the same sets per view.
            GM.OVReadString(OVReadStringOption.OVReadOneString, coronalOverlay, (Landmark)20000, (Landmark)20999, (Landmark)10016, (Landmark)10017, (Landmark)10018);
            // Each overlay is converted to millimetres right after it is read and while it is
            // still active, because the conversion acts on the active overlay.
            GM.OVConvertPixelsToMM(OVConvertPixelsToMMOption.CalibrateBetweenFour);
            //Read in the raw overlay for the sagittal view...
            GM.OVActive = SagittalOverlayName;

            GM.OVReadString(OVReadStringOption.OVReadOneString, sagittalOverlay, (Landmark)21000, (Landmark)21999, (Landmark)10019, (Landmark)10020, (Landmark)10021);
            GM.OVConvertPixelsToMM(OVConvertPixelsToMMOption.CalibrateBetweenFour);
            //Create working copies of the archived overlays...
            GM.OVCopy(CoronalOverlayName, "Archived" + CoronalOverlayName);
            GM.OVCopy(SagittalOverlayName, "Archived" + SagittalOverlayName);

            GM.OVActive = activeOverlayOnEntry;
        }

        public void StumpModelMorph(DeviceType deviceType)
        {
             // Passing 10001 for both limits skips both stump length checks in the overload below.
             StumpModelMorph(deviceType,10001,10001);
        }


        /// <summary>
        /// Runs the full morph chain in a fixed order; each step relies on the foto model state
        /// left by the previous one, so reordering changes the result. Requires OverlaysInitialise
        /// to have created the named overlays and all view directions and landmarks to be set.
        /// </summary>
        public void StumpModelMorph(DeviceType deviceType, int minDistalStumpLength,int maxDistalStumpLength)
        {
            Vec3D p;

            //Process the overlays to exclude points of low curvature...
            OverlaysProcess();

            //Create a backup copy of the active Fotometric Model...
            GM.FMCreate("WorkingBodyPartFotos");
            // All later FM calls act on this newly created foto model because it is made active
            // here.
            GM.FMActive = "WorkingBodyPartFotos";

            //Import the fotos from the overlays...
            OverlaysTo3D(ZStepForResamplingContour);

            //Translate the fotos (vertically) so that the registrationLandmark aligns 
            // in height between the fotos and the templates...
            RegisterFotosToReferenceVertically();

            //Stretch the coronal foto to match the sagittal foto at the landmark section....
            StretchCoronalFotoToMatchSagittal();

            //Make a copy of the archived patient data...
            GM.FMCopy("WorkingBodyPartFotos","PatientArchiveFotos");

            #region Morph GM Stretch1
            //Stretch the distal Foto according to the chosen landmarks...
            double zFotoDistalAnkle = GM.FMEnquireContourMinZ(this.sagittalViewDirection);
            // The distal stump length is the middle landmark's Z on the sagittal foto minus the
            // lowest sagittal contour Z; for example 300 and 260 give 40, which throws when
            // minDistalStumpLength is 50.
            p = GM.FMEnquireLandmark(this.sagittalViewDirection, middleLandmarkForScaleToFotos);
            // A limit equal to 10001 disables that check; otherwise a length outside [min, max]
            // aborts before any stretch is applied.
            if (minDistalStumpLength != 10001 &&  p.z - zFotoDistalAnkle < minDistalStumpLength)
                throw new GeoModellerMorphToFotosException("Distal Stump Length Too Short");

            if (maxDistalStumpLength != 10001 && p.z - zFotoDistalAnkle > maxDistalStumpLength)
                throw new GeoModellerMorphToFotosException("Distal Stump Length Too Long");

            // First stretch: the model span between the distal and middle landmarks is set to the
            // foto span between the lowest contour and the middle landmark.
            StretchGeoModelToFotos(zFotoDistalAnkle, p.z, this.distalLandmarkForScaleToFotos, this.middleLandmarkForScaleToFotos);
            #endregion

            #region Morph GM Stretch2
            // Only TTSocket gets a second stretch, from the middle to the proximal landmark, using
            // the foto Z distance between those two landmarks; p.z from above serves as the lower
            // bound.
            if (deviceType == DeviceType.TTSocket)
            {
                //Stretch the proximal Foto according to the chosen landmarks...
                Vec3D r;
                r = GM.FMEnquireLandmark(this.sagittalViewDirection, proximalLandmarkForScaleToFotos);
                StretchGeoModelToFotos(p.z, r.z, this.middleLandmarkForScaleToFotos, this.proximalLandmarkForScaleToFotos);
            }
            #endregion

            // Aligns and morphs at the fixed distal level 10.0 using the AxCtoBD method.
            ShapeGeoModelToFotoModelContour(10.0, false);

            //Create the surface landmarks on the working foto model for both views...
            FotoModelCreateSurfaceLandmarks(deviceType, "WorkingBodyPartFotos", this.unpreferredViewForLandmarkLevels);
            // Landmarks are projected for both views, unpreferred first, on the working foto
            // model.
            FotoModelCreateSurfaceLandmarks(deviceType, "WorkingBodyPartFotos", this.preferredViewForLandmarkLevels);
        }

        private void OverlaysProcess()
        {
            // Both overlays are processed the same way; see OverlayProcess.
            OverlayProcess(CoronalOverlayName, this.coronalOverlay);
            OverlayProcess(SagittalOverlayName, this.sagittalOverlay);
        }
        
        private void OverlayProcess(string overlayName, string overlay)
        {
            // NB - process the overlay once per session to exclude points of low curvature and
            // define the overlay with same origin as the foto model when created

            double minX;
            double minY;
            // Saved so the overlay active on entry is restored after the origin and translation
            // changes.
            string activeOverlay = GM.OVActive;

            GM.OVActive = overlayName;
            GM.OVAlignToTool();
            // The origin is placed at the lowest contour Y so that Y levels such as
            // RawFotosCentringHeight are measured from the bottom of the outline.
            minY = GM.OVEnquireContourMin(Axis2D.Y);
            GM.OVSetOrigin(new Vec2D(0, minY));

            // Despite its name, minX holds the contour midpoint X at the centring height;
            // translating by its negative puts that midpoint on X = 0, e.g. a midpoint of 12.5
            // gives a shift of -12.5.
            minX = GM.OVEnquireContourMidPointXValueAtYLevel(RawFotosCentringHeight);
            GM.OVTranslate(new Vec2D(-minX, 0));
            GM.OVActive = activeOverlay;
        }

        private void OverlaysTo3D(double zStepForContour)
        {
            //Put a live handle on the user-selected overlays
            //...in a (2D) Geometric Modeller, calculate the camera distance to be uded to generate perspective-controlled 2D foto models in 3D...
            //...generate perspective-controlled 2D foto models in 3D with the cameras at this distance...

            string activeGtmOn_entry = GM.OVActive;
            // Builds the foto model's contours from both named overlays, resampled every
            // zStepForContour in Z, tied to the two view directions.
            GM.FMImportOverlays(FMImportOverlaysOption.ResampleContourAtZStep, CoronalOverlayName, SagittalOverlayName, coronalViewDirection, sagittalViewDirection, zStepForContour);

            double coronalDistance;
            double sagittalDistance;
            // The 10001 starting values are overwritten by CalcCameraDistances before use.
            coronalDistance = sagittalDistance = 10001.0;
            // CalcCameraDistances leaves the sagittal overlay active; the restore at the end of
            // this method undoes that.
            CalcCameraDistances(ref coronalDistance, ref sagittalDistance);
            // Cameras must exist before registration and back-plane projection, which follow in
            // that order.
            GM.FMCreateCameras(coronalDistance, sagittalDistance);
            GM.FMRegisterFotosAtReferencePiece(FMRegisterFotosAtReferencePieceOption.DefinedActualSize);
            GM.FMProjectFotosOntoBackPlanes();
            GM.OVActive = activeGtmOn_entry;

        }

        /// <summary>
        /// Derives each camera distance from the ratio of the overlay's calibrated pixels per mm at
        /// 1000 mm to its actual pixels per mm; e.g. 2.0 and 4.0 give 2.0 * 1000 / 4.0 = 500. A
        /// zero pixelsPerMM would divide by zero. Changes the active overlay without restoring it.
        /// </summary>
        private void CalcCameraDistances(ref double coronalDistance, ref double sagittalDistance)
        {
            double calibratedPixelsPerMMAt1000MM;
            double pixelsPerMM;

            GM.OVActive = CoronalOverlayName;
            calibratedPixelsPerMMAt1000MM = GM.OVGetCalibratedPixelsPerMMAt1000MM();
            pixelsPerMM = GM.OVGetPixelsPerMM();
            coronalDistance = (calibratedPixelsPerMMAt1000MM * 1000) / pixelsPerMM;

            GM.OVActive = SagittalOverlayName;
            calibratedPixelsPerMMAt1000MM = GM.OVGetCalibratedPixelsPerMMAt1000MM();
            pixelsPerMM = GM.OVGetPixelsPerMM();
            sagittalDistance = (calibratedPixelsPerMMAt1000MM * 1000) / pixelsPerMM;
        }

        public void RegisterFotosToReferenceVertically()
        {
            //Align the zTip of a landmark close to the ROI centre
            Vec3D registrationLM = GM.LandmarkEnquireXYZ(registrationLandmark);
            // The lowest contour Z in the preferred view is taken as the foto tip level.
            double zFotoTipLevel = GM.FMEnquireContourMinZ(preferredViewForLandmarkLevels);
            //...centre the foto Z-axis at the level of the landmark tip...
            GM.FMTranslateFotos(new Vec3D(0, 0, (registrationLM.z) - zFotoTipLevel));
        }

        public void StretchCoronalFotoToMatchSagittal()
        {
            //Register clinical/anonymous models according to bottoms...
            double zSagFotoDistalAnkle = GM.FMEnquireContourMinZ(coronalViewDirection);
            double zCorFotoDistalAnkle = GM.FMEnquireContourMinZ(sagittalViewDirection);
            // Moves the coronal foto in Z by the difference of the two minima; e.g. minima 5
            // (coronal view) and 8 (sagittal view) give +3, bringing the coronal foto's lowest
            // point to 8.
            GM.FMTranslateOneFoto(coronalViewDirection, new Vec3D(0, 0, zCorFotoDistalAnkle - zSagFotoDistalAnkle));

            //Align the clinical/anonymous stumps independantly of one-another at the CDP
            //...calculate the diplacement required to align the anonymous stump at the CDP...
            Vec3D picCtr = GM.FMEnquireLandmark(coronalViewDirection, middleLandmarkForScaleToFotos);
            // The middle landmark is read on the coronal foto after the shift above, so its Z
            // already includes that shift.
            GM.FMStretchFoto(coronalViewDirection, (picCtr.z), zCorFotoDistalAnkle, (picCtr.z) + zSagFotoDistalAnkle);
        }

        /// <summary>
        /// Stretches the active geometric model between the two landmarks to the target length
        /// zHiFoto - zLoFoto, keeping thickness constant and without blending; only the difference
        /// of the two Z values matters, not their absolute level.
        /// </summary>
        public void StretchGeoModelToFotos(double zLoFoto, double zHiFoto, Landmark loLm, Landmark hiLm)
        {
            // When cloning the sagittal Foto, stretch the related foto-model...
            GM.Stretch(StretchOption.ConstantThickness, BlendingOption.None, loLm, hiLm, Landmark.NotApplicable, Landmark.NotApplicable, (zHiFoto - zLoFoto));
        }

        public void ShapeGeoModelToFotoModelContour(double zAlignFotoAndRefDistally,  bool useSolveUVDistally)
        {
            // Foto and reference must be aligned in X/Y and sheared before morphing, since the
            // morph compares the two shapes directly.
            AlignFotoAndReference3D(zAlignFotoAndRefDistally);

            //Create a backup version of the foto-aligned model...
            GM.FMCopy(GM.FMActive, "Archive");

            double residualError = 0.0;

            //select "AxBtoCD" or "AxCtoBD"
            double ax = 1.0;

            // if lower half of body is more than halfway dostally between knee and ankle, select "AxBtoCD", otherwise select "AxCtoBD"
            // new Strategy - deal with any de-registration of circumference and ellipse data after the fact - use AxCtoBD anyway

            double ytop = 40.0;
            double ybottom = 20.0;
            double top_average = 30.0;
            double bottom_average = RawFotosCentringHeight;
            MorphingTransformationMethod method;
            // With useSolveUVDistally the Delaunay-based method is used, ax takes the distal
            // alignment level and the four Y and average arguments become 10001; otherwise AxCtoBD
            // runs with ytop 40, ybottom 20 and averages 30 and RawFotosCentringHeight.
            if (useSolveUVDistally == true)
            {
                method = MorphingTransformationMethod.SolveUVViaDelaunayTriangulation;
                ax = zAlignFotoAndRefDistally;
                ytop = 10001.0;
                ybottom = 10001.0;
                top_average = 10001.0;
                bottom_average = 10001.0;
            }
            else
            {
                method = MorphingTransformationMethod.AxCtoBD;
            }
            GM.MorphUsingFM(MorphingStep.Full, MorphingStepOption.FilterBasedOnSizeOnly, method, 1.0, 100.0, top_average,bottom_average , 10001.0, 10001.0, ytop, ybottom, ax, ref residualError);
            
            GM.FMCopy("Archive", GM.FMActive);
        }

        /// <summary>
        /// Reports per side whether the foto contour has an extent at the Z of the matching heel
        /// landmark. The named geometric and foto models are made active for the queries and the
        /// previous ones restored afterwards.
        /// </summary>
        public void SufficientFotoContourForMorphing(string geoModelName, string fotoModelName, out bool posteriorContourOK, out bool anteriorContourOK, out bool medialContourOK, out bool lateralContourOK)
        {
            string activeGeoModel = GM.Active;
            string activeFotoModel = GM.FMActive;
            GM.Active = geoModelName;
            GM.FMActive = fotoModelName;

            // All flags start true; each check below can only clear its own flag, and only when
            // that side's extent equals 10001.0.
            posteriorContourOK = anteriorContourOK = medialContourOK = lateralContourOK = true;

            PAMLExtent extent;
            extent = GM.FMEnquireFotoContour(GM.LandmarkEnquireXYZ(Landmark.AlacSsgLmkPosteriorHeel).z, false);
            if(extent.p == 10001.0)
                posteriorContourOK = false;

            extent = GM.FMEnquireFotoContour(GM.LandmarkEnquireXYZ(Landmark.AlacSsgLmkAnteriorHeel).z, false);
            if (extent.a == 10001.0)
                anteriorContourOK = false;

            extent = GM.FMEnquireFotoContour(GM.LandmarkEnquireXYZ(Landmark.AlacSsgLmkMedialHeel).z, false);
            if (extent.m == 10001.0)
                medialContourOK = false;

            extent = GM.FMEnquireFotoContour(GM.LandmarkEnquireXYZ(Landmark.AlacSsgLmkLateralHeel).z, false);
            if (extent.l == 10001.0)
                lateralContourOK = false;

            GM.Active = activeGeoModel;
            GM.FMActive = activeFotoModel;
        }

        public void AlignFotoAndReference3D(double zAlignFotoAndRefDistally)
        {
            // Foto-to-reference translation runs first so the shears computed in
            // AlignReferenceToFoto start from the already centred foto.
            AlignFotoToReference(zAlignFotoAndRefDistally);
            AlignReferenceToFoto(zAlignFotoAndRefDistally);
        }

        public void AlignFotoToReference(double zAlignFotoAndRefDistally)
        {
            double offsetX;
            double offsetY;
            PAMLExtent fotoExtent;
            PAMLExtent refExtent;

            fotoExtent = GM.FMEnquireFotoContour(zAlignFotoAndRefDistally, true);
            refExtent = GM.EnquireLandmarkExtents(zAlignFotoAndRefDistally);

            // Offsets are midpoint differences: foto posterior -40 and anterior 60 give midpoint
            // 10, reference -50 and 50 give 0, so offsetX is 10 and the fotos move by -10. The
            // medial/lateral pair gives offsetY the same way.
            offsetX = (fotoExtent.p + fotoExtent.a - (refExtent.p + refExtent.a)) / 2.0;
            offsetY = (fotoExtent.m + fotoExtent.l - (refExtent.m + refExtent.l)) / 2.0;

            GM.FMTranslateFotos(new Vec3D(-offsetX, -offsetY, 0));
        }

        public void AlignReferenceToFoto(double zAlignFotoAndRefDistally)
        {
            Vec3D FotoP = GM.LandmarkEnquireXYZ(Landmark.AlacSsgLmkPosteriorHeel);
            Vec3D FotoA = GM.LandmarkEnquireXYZ(Landmark.AlacSsgLmkAnteriorHeel);
            Vec3D FotoM = GM.LandmarkEnquireXYZ(Landmark.AlacSsgLmkMedialHeel);
            Vec3D FotoL = GM.LandmarkEnquireXYZ(Landmark.AlacSsgLmkLateralHeel);


            // For the sagittal pass the lower of the posterior and anterior heel Z values is the
            // shear target level, and the higher one is kept for the eccentricity check.
            double alignFotoAndRefSagittal = FotoP.z;
            double maxZFotoSagittal = FotoA.z;

            if (FotoA.z < FotoP.z)
            {
                alignFotoAndRefSagittal = FotoA.z;
                maxZFotoSagittal = FotoP.z;
            }

            // For the coronal pass the lower of the medial and lateral heel Z values is the shear
            // target; minZFotoAxial ends up holding the higher of the two, as the branches assign
            // it.
            double alignFotoAndRefCoronal;
            double minZFotoAxial = FotoM.z;

            if (FotoL.z < FotoM.z)
                    alignFotoAndRefCoronal = FotoL.z;
            else
            {
                alignFotoAndRefCoronal = FotoM.z;
                minZFotoAxial = FotoL.z;
            }

            //Clear any shears applied previously...
            GM.ShearClear();
            double shift = 0;
            // shift is passed by ref; each call overwrites it, so after the second call it holds
            // the shift at the heel level.
            ShearSetAtLevel(this.coronalViewDirection, zAlignFotoAndRefDistally, ref shift);
            ShearSetAtLevel(this.coronalViewDirection, alignFotoAndRefCoronal, ref shift);
            // One intermediate level per 10 units of that shift, rounded by Convert.ToInt32 to the
            // nearest integer with ties to even: 35 gives 4, 25 gives 2, under 5 gives 0.
            int incs = Convert.ToInt32(System.Math.Abs(shift) / 10);
            for (int i = 1; i <= incs; i++)
            {
                // Intermediate levels split the span from the distal level to the heel level into
                // incs + 1 equal parts; with incs = 4 they sit at 1/5, 2/5, 3/5 and 4/5 of the
                // span.
                ShearSetAtLevel(this.coronalViewDirection, zAlignFotoAndRefDistally + ((double)i * (alignFotoAndRefCoronal - zAlignFotoAndRefDistally)) / (1.0 + incs), ref shift);
            }
            //Apply shears to the currently marked as active geometric model...
            GM.ShearDo(ShearOption.active, BlendingOption.SurfacesOnlyButWithVertexDistancesToOriginalContour);

            GM.ShearClear();
            // shift still holds the last coronal value here but is overwritten by the first
            // sagittal call, so the sagittal count uses only sagittal shifts.
            ShearSetAtLevel(this.sagittalViewDirection, zAlignFotoAndRefDistally, ref shift);
            ShearSetAtLevel(this.sagittalViewDirection, alignFotoAndRefSagittal, ref shift);
            incs = Convert.ToInt32(System.Math.Abs(shift) / 10);
            if (incs > 0)
                for (int i = 1; i <= incs; i++)
                {
                    ShearSetAtLevel(this.sagittalViewDirection, zAlignFotoAndRefDistally + ((double)i * (alignFotoAndRefSagittal - zAlignFotoAndRefDistally)) / (1.0 + incs), ref shift);
                }
            //Apply shears to the currently marked as active geometric model...
            GM.ShearDo(ShearOption.active2, BlendingOption.SurfacesOnlyButWithVertexDistancesToOriginalContour);

            // Eccentricity is checked at the higher heel level of each pair, after both shears
            // have been applied.
            CheckEccentricity(this.coronalViewDirection,minZFotoAxial);
            CheckEccentricity(this.sagittalViewDirection, maxZFotoSagittal);
        }

        /// <summary>
        /// Computes and registers one shear at level z: the horizontal difference between the foto
        /// and reference contour midpoints along the axis measured by the view. Throws when either
        /// contour lacks an extent on that axis, signalled by 10001.0.
        /// </summary>
        private void ShearSetAtLevel(Direction viewDir,double z,ref double shift)
        {
            PAMLExtent refExtent;
            refExtent = GM.EnquireLandmarkExtents(z);
            if (((viewDir == Direction.Anterior || viewDir == Direction.Posterior) && (refExtent.m == 10001.0 || refExtent.l == 10001.0)) || ((viewDir == Direction.Medial || viewDir == Direction.Lateral) && (refExtent.p == 10001.0 || refExtent.a == 10001.0)))
                throw new GeoModellerMorphToFotosException("Cannot find extents");

            PAMLExtent fotoExtent;
            fotoExtent = GM.FMEnquireFotoContour(z, true);
            if (((viewDir == Direction.Anterior || viewDir == Direction.Posterior) && (fotoExtent.m == 10001.0 || fotoExtent.l == 10001.0)) || ((viewDir == Direction.Medial || viewDir == Direction.Lateral) && (fotoExtent.p == 10001.0 || fotoExtent.a == 10001.0)))
                throw new GeoModellerMorphToFotosException("Cannot find extents");

            // Anterior/Posterior views measure medial/lateral midpoints; any other direction
            // measures posterior/anterior midpoints, e.g. foto m 30, l -10 and reference m 25, l
            // -15 give a shift of 5.
            if (viewDir == Direction.Anterior || viewDir == Direction.Posterior)
                shift = ((fotoExtent.m + fotoExtent.l) - (refExtent.m + refExtent.l)) / 2.0;
            else
                shift = ((fotoExtent.p + fotoExtent.a) - (refExtent.p + refExtent.a)) / 2.0;
            GM.ShearSet(shift, z);
        }

        /// <summary>
        /// Throws when the foto sits off-centre inside the reference at level z: both side gaps are
        /// divided by the reference span and compared. E.g. span 100 with gaps 30 and 5 gives |0.30
        /// - 0.05| = 0.25, above the 0.2 limit.
        /// </summary>
        private void CheckEccentricity(Direction viewDir, double z)
        {
            PAMLExtent refExtent;
            PAMLExtent fotoExtent;

            fotoExtent = GM.FMEnquireFotoContour(z, true);
            refExtent = GM.EnquireLandmarkExtents(z);

            double posteriorDiff, anteriorDiff, perimeterSpan;

            if (viewDir == Direction.Anterior || viewDir == Direction.Posterior)
            {
                posteriorDiff = refExtent.m - fotoExtent.m;
                anteriorDiff = refExtent.l - fotoExtent.l;
                perimeterSpan = refExtent.m - refExtent.l;
            }
            else
            {
                posteriorDiff = refExtent.a - fotoExtent.a;
                anteriorDiff = refExtent.p - fotoExtent.p;
                perimeterSpan = refExtent.a - refExtent.p;
            }

            double eccentricity = System.Math.Abs(System.Math.Abs(posteriorDiff / perimeterSpan) - System.Math.Abs(anteriorDiff / perimeterSpan));

            if (eccentricity > 0.2)
                throw (new GeoModellerMorphToFotosException("Eccentric model shape"));
        }

        public void FotoModelCreateSurfaceLandmarks(DeviceType deviceType, string fotoModel, Direction viewDir)
        {
            string activeFotoModel = GM.FMActive;
            GM.FMActive = fotoModel;

            Landmark lm;
            // The same incr is passed by ref to every projection call so each call can update it
            // for the next one.
            int incr = 0;

            // Device-specific landmarks are projected first; device types other than TTSocket and
            // TRSocket add none.
            switch (deviceType)
            {
                case DeviceType.TTSocket:
                    GM.FMCreateLandmarkProjected(viewDir, Landmark.AlacSsgLmkSupracondylarSaddle, ref incr);
                    GM.FMCreateLandmarkProjected(viewDir, Landmark.AlacSsgLmkAA, ref incr);
                    break;
                case DeviceType.TRSocket:
                    GM.FMCreateLandmarkProjected(viewDir, Landmark.AlacSsgLmkTiAAxis, ref incr);
                    break;
            }

            // Anterior or Posterior views project the coronal landmark set read in
            // OverlaysInitialise; any other direction projects the sagittal set.
            if (viewDir == Direction.Anterior || viewDir == Direction.Posterior)
            {
                // Every value in the 1000-wide range is passed to FMCreateLandmarkProjected, one
                // call each.
                for (lm = (Landmark)20000; lm <= (Landmark)20999; lm++)
                {
                    GM.FMCreateLandmarkProjected(viewDir, lm, ref incr);
                }
                for (lm = (Landmark)10016; lm <= (Landmark)10018; lm++)
                {
                    GM.FMCreateLandmarkProjected(viewDir, lm, ref incr);
                }
            }
            else
            {
                for (lm = (Landmark)21000; lm <= (Landmark)21999; lm++)
                {
                    GM.FMCreateLandmarkProjected(viewDir, lm, ref incr);
                }
                for (lm = (Landmark)10019; lm <= (Landmark)10021; lm++)
                {
                    GM.FMCreateLandmarkProjected(viewDir, lm, ref incr);
                }
            }
            GM.FMActive = activeFotoModel;
        }

        /// <summary>
        /// Makes the active model's span match the Z distance between loLm and hiLm in another
        /// geometric model. That model is activated only to read the two landmarks and the active
        /// name is restored before stretching, so the stretch acts on the model active on entry.
        /// </summary>
        public void StretchGeoModelToSourceGeoModel(string geoModelWithRequiredLength, Landmark loLm, Landmark hiLm, Landmark loStretchLm, Landmark hiStretchLm)
        {
            Vec3D loLmVec;
            Vec3D hiLmVec;

            string activeOn_entry = GM.Active;
            GM.Active = geoModelWithRequiredLength;
            loLmVec = GM.LandmarkEnquireXYZ(loLm);
            hiLmVec = GM.LandmarkEnquireXYZ(hiLm);
            GM.Active = activeOn_entry;
            // Without a separate pair of stretch landmarks, loLm and hiLm bound the stretch;
            // otherwise loStretchLm and hiStretchLm bound it and loLm and hiLm are passed in the
            // following two arguments.
            if (loStretchLm == Landmark.NotApplicable || hiStretchLm == Landmark.NotApplicable)
                GM.Stretch(StretchOption.ConstantThickness, BlendingOption.None, loLm, hiLm, Landmark.NotApplicable, Landmark.NotApplicable, (hiLmVec.z - loLmVec.z));
            else
                GM.Stretch(StretchOption.ConstantThickness, BlendingOption.None, loStretchLm, hiStretchLm, loLm, hiLm, (hiLmVec.z - loLmVec.z));
        }

        public void ApplyEdgePatch(double depth,string patchName, string fileName,Landmark landmarkCentre,Landmark landmarkLowZ,Landmark landmarkHighZ,Landmark landmarkForTheta,double degreesToMMRatio,double thetaSizeDegrees,out bool landmarksOK)
        {
            landmarksOK = true;
            // Duplicate patch names throw, while missing landmarks only clear landmarksOK and
            // return before the model is changed.
            if (GM.PatchExists(patchName))
                throw new GeoModellerMorphToFotosException("Creating patch with same Name as existing patch");

            if (!GM.LandmarkExists(landmarkLowZ) || !GM.LandmarkExists(landmarkHighZ) || !GM.LandmarkExists(landmarkCentre))
            {
                landmarksOK = false;  
                return;
            }

            Vec3D landmarkLowZVec = GM.LandmarkEnquireXYZ(landmarkLowZ);
            Vec3D landmarkHighZVec = GM.LandmarkEnquireXYZ(landmarkHighZ);
            Vec3D landmarkCentreVec = GM.LandmarkEnquireXYZ(landmarkCentre);
            Polar3D landmarkForTheta_RTZ = GM.LandmarkEnquireRTZ(landmarkForTheta);
            // Recreates the centre landmark at the angle of landmarkForTheta while keeping the
            // centre's own Z.
            GM.LandmarkCreateAtTZ(landmarkCentre, landmarkForTheta_RTZ.t, landmarkCentreVec.z);

            SectionMeasurements sectionMeasurements;
            //select the lowest above degreesToMMRatio and thetaSizeDegrees:

            double lowZOffsetCylindrical = landmarkCentreVec.z - landmarkLowZVec.z;
            double highZOffsetCylindrical = landmarkHighZVec.z-landmarkCentreVec.z;
            double thetaDegrees;
            // With a positive ratio the angular size is ratio times total height, capped by a
            // positive thetaSizeDegrees: ratio 2 over 25 mm gives 50, capped to 40 when
            // thetaSizeDegrees is 40. A ratio of zero or less uses thetaSizeDegrees directly.
            if (degreesToMMRatio > 0)
            {
                thetaDegrees = degreesToMMRatio * (lowZOffsetCylindrical + highZOffsetCylindrical);
                if (thetaSizeDegrees > 0 && thetaDegrees > thetaSizeDegrees)
                    thetaDegrees = thetaSizeDegrees;
            }
            else
                thetaDegrees = thetaSizeDegrees;


            
            //create formatted patch... with values above thetaSizeDegrees depending on ratio of z values...
            PatchCreateOption pco;
            // The right side opens the patch with OpenAtThetaNop and every other side value with
            // OpenAtTip.
            if (GM.ShapeSide == Side.Right)
                pco = PatchCreateOption.OpenAtThetaNop;
            else
                pco = PatchCreateOption.OpenAtTip;

            //centre the patch in X and Y at the surface marker...
            sectionMeasurements = GM.EnquireDimensionsAtZ(landmarkCentreVec.z);
            // The model is moved so the section centroid at the centre's Z sits on the Z axis
            // while the patch is built and applied; the translation after PatchApply moves it back
            // by the same vector.
            GM.Translate(new Vec3D(-sectionMeasurements.centroid.x, -sectionMeasurements.centroid.y, 0));

            GM.PatchCreate(pco, patchName, fileName, landmarkCentre, 0, 0);
            GM.PatchSetTZSizeOffCentreZ(patchName, thetaDegrees, lowZOffsetCylindrical, highZOffsetCylindrical);
            GM.PatchProject(patchName);
            // Projection comes before boundary scaling and displacement, and PatchApply last, so
            // the patch is sized on the surface before its depth is set.
            GM.PatchScaleActualBoundary(patchName, ScaleEdgePatchToBoundary);
            GM.PatchSetDisplacements(patchName, 0, 0, depth);
            GM.PatchApply(patchName);
            //undo prior translation...
            GM.Translate(new Vec3D(sectionMeasurements.centroid.x, sectionMeasurements.centroid.y, 0));

        }

        

        /// <summary>
        /// Walks the patch markers of the coronal overlay (pass 0) and then the sagittal overlay
        /// (pass 1), applying each marker as a custom patch at its landmark. Both name lists are
        /// cleared first and get only successfully applied patches; any skipped or failed marker
        /// clears patchesAppliedOK but processing continues.
        /// </summary>
        public void PatchesApplyFromSocketAXOverlays(string coronalOverlayName, string sagittalOverlayName, ref ArrayList patchNamesCoronal, ref ArrayList patchNamesSagittal, out bool patchesAppliedOK)
        {
            /* Go through all the points in the two imported overlays, if points are patch indicators, 
                see if they approximate to a landmark.  If so,try to create the landmarks, first time through loop for coronal overlay,
                second time through loop for sagittal overlay.  If create fails (due to no landmark or more than one landmark approximately at patch location for example,
                set the overlays fail flag and tdy up */

            patchesAppliedOK = true;
            string activeOverlay = GM.OVActive;

            string floatingPointSectionAndPatchFilename;
            string patchName;
            double support = 0;
            Landmark landmark = Landmark.NotApplicable;
            PatchCreateOption patchCreateOption = PatchCreateOption.BasedOn;
            bool endOfList = false;

            patchNamesCoronal.Clear();
            patchNamesSagittal.Clear();
            for (int i = 0; i <= 1; i++)
            {
                if (i == 0)
                    GM.OVActive = coronalOverlayName;
                else
                    GM.OVActive = sagittalOverlayName;

                floatingPointSectionAndPatchFilename = patchName = "";

                // The first call with true starts the overlay's marker list; later calls with
                // false advance it until endOfList is set.
                GM.OVPatchGetNext(true, ref patchName, ref floatingPointSectionAndPatchFilename, ref support, ref landmark, ref patchCreateOption, ref endOfList);
                while (!endOfList)
                {
                    // A marker whose landmark is absent is skipped and only clears the flag.
                    if (!GM.LandmarkExists(landmark))
                        patchesAppliedOK = false;
                    else
                    {
                        try
                        {
                            ApplyCustomPatch(patchName, floatingPointSectionAndPatchFilename, landmark, support);
                            if (i == 0)
                                patchNamesCoronal.Add(patchName);
                            else
                                patchNamesSagittal.Add(patchName);
                        }
                        catch
                        {
                            // A failed patch is deleted if it was already created, so a partial
                            // patch is not left on the model and the name can be reused.
                            patchesAppliedOK = false;
                            if (GM.PatchExists(patchName))
                                GM.PatchDelete(patchName);
                        }
                    }
                    GM.OVPatchGetNext(false, ref patchName, ref floatingPointSectionAndPatchFilename, ref support, ref landmark, ref patchCreateOption, ref endOfList);
                }
                // The overlay active on entry is restored after each pass.
                GM.OVActive = activeOverlay;
            }
        }
            
       

        /// <summary>
        /// Creates a patch from a file in FixedDataPath at the landmark, transforms it using the
        /// eight landmark values that follow the given one, projects it, scales its boundary by 1.4
        /// and applies radialHeight as the third displacement component. Throws if the name already
        /// exists.
        /// </summary>
        public void ApplyCustomPatch(string patchName, string fileName, Landmark landmark, double radialHeight)
        {
            if (GM.PatchExists(patchName))
                throw new GeoModellerMorphToFotosException("Creating patch with same Name as existing patch");
            
            GM.PatchCreate(PatchCreateOption.BasedOn, patchName, System.IO.Path.Combine(this.fixedDataPath
            , fileName), landmark, 0, 0);
            GM.PatchTransform(patchName, landmark + 1, landmark + 2, landmark + 3, landmark + 4, landmark + 5, landmark + 6, landmark + 7, landmark + 8);
            GM.PatchProject(patchName);
            GM.PatchScaleActualBoundary(patchName, ScaleCustomPatchToBoundary);
            GM.PatchSetDisplacements(patchName, 0, 0, radialHeight);
            GM.PatchApply(patchName);
        }
    }
}
