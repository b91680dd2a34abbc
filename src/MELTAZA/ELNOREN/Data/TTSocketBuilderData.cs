/*
 * Holds socket-building parameters as public fields, grouped into regions by parameter-group ID.
 * The value 10001 marks a measurement as not yet set. The constructor calls InitialiseSock,
 * InitialiseDistalCup and InitialiseLiner to put those groups into that unset state, and each can
 * be called again later to reset just its own group. Fields outside those groups keep their
 * initialisers or type defaults.
 */
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Data
{
	public class TTSocketBuilderData
	{
        /// <summary>
        /// Being const, these string values are copied at compile time into any code that
        /// references them.
        /// </summary>
        public const string poplitealPatchName   = "popliteal";
        public const string medialFlarePatchName = "mf";
		/// <summary>
		/// Side that is being amputated
		/// </summary>
		public Side		amputationSide;

        #region StumpShapeParameters(ID==40)))

        /// <summary>
		/// Amount to reduce socket relative to stump in the proximal level of adaptation.
		/// </summary>
		public int		proximalReductionPercentageAdjustment;

		/// <summary>
		/// Amount to reduce socket relative to stump in the distal level of adaptation.
		/// </summary>
		public int		distalReductionPercentageAdjustment;

		/// <summary>
		/// Amount to lengthen socket relative to stump (% stretched).
		/// </summary>
		public int		distalLengthStretchAdjustment;

		#endregion
	
		#region GeneralSocketParameters(ID==41)))

		/// <summary>
		/// Starts as an empty string rather than null, as do the two overlay strings below.
		/// </summary>
		public string	socketStyle = "";

		public bool		usingPoplitealPatch;

		public bool		usingMedialFlarePatch;

		public bool		usingMedialFemoralCondylePatch;

		public string	anteriorOverlay = "";

		public string	lateralOverlay = "";

		#endregion

		#region ErrorDefaults(ID==86): applies to any query if the value is 10001
		/// <summary>
		/// Every field in this group starts at the 10001 marker except MFCBlendZone, which has a
		/// real default of 35.
		/// </summary>
		public int		proximalMLRequired = 10001;
		public int		MFCBlendZone = 35;
		public int		EasySelectStumpCalculatedMPTtoDE = 10001;
		public int		EasySelectStumpCalculatedMTPCirc = 10001;
		public int		EasySelectStumpCalculatedDistalCirc = 10001;
		public int		EasySelectSocketCalculatedMPTtoDE = 10001;
		public int		proximalReductionPercentageDefault = 10001;
		public int		distalReductionPercentageDefault = 10001;
		public int		distalLengthStretchDefault = 10001;
		/// <summary>
		/// Declared double unlike its neighbours, so the literal 10001 is stored as 10001.0.
		/// </summary>
		public double	proximalMLLevel = 10001;
		public int		MPTtoTDEDefault = 10001; 
		public int		proximalMLDefault = 10001;
		#endregion

		#region  next "patch" (overlay) of shape modifiers to it
        /// <summary>
        /// Non-generic ArrayList, so items are held as object and must be cast when read; both
        /// lists start empty, not null.
        /// </summary>
        public System.Collections.ArrayList patchNamesAnterior = new System.Collections.ArrayList();
        public System.Collections.ArrayList patchNamesLateral  = new System.Collections.ArrayList();
		public string	referenceFile = "";
        /// <summary>
        /// Starts at the coronal (anterior) and sagittal (medial) views that TTSocketBuilder sets
        /// up for the photos; nothing in the job chooses them otherwise.
        /// </summary>
        public Direction preferredViewForLandmarkLevels = Direction.Anterior;  // anterior or lateral
        /// <summary>
        /// Set independently of the preferred view; nothing in this class stops both fields from
        /// holding the same direction.
        /// </summary>
        public Direction unpreferredViewForLandmarkLevels = Direction.Medial;  // lateral or anterior
		#endregion
 
        #region SockParameters(ID==39)
        /// <summary>
        /// These sock fields get their starting values in InitialiseSock, so usingSock begins false
        /// and each measurement at 10001.
        /// </summary>
        public bool usingSock;
        public double sockDistalCushion;
        public double sockCompressionDimensionRatio;
        public double sockWallThicknessTop;
        public double sockHeightOfTopThickness;
        public double sockWallThicknessBottom;
        public double sockHeightOfBottomThickness;
        #endregion

        #region DistalCupParameters(ID==84)
        public bool usingDistalCup;
        public double distalCupDistalCushion;
        public double distalCupCompressionDimensionRatio;
        public double distalCupWallThicknessTop;
        public double distalCupHeightOfTopThickness;
        public double distalCupWallThicknessBottom;
        public double distalCupHeightOfBottomThickness;
        #endregion

        #region InnerLinerParameters(ID==62)
        /// <summary>
        /// InitialiseLiner does not touch the plate angle and offsets, so they start at 0 and keep
        /// any assigned value across liner resets.
        /// </summary>
        public int linerDistalPlateAngle;
        public int linerDistalPlateOffsetX;
        public int linerDistalPlateOffsetY;
        public bool usingInnerLiner;
        public bool usingIndividualLiner;
        public double linerDistalCushion;
        public double linerCompressionDimensionRatio;
        public double linerWallThicknessTop;
        public double linerHeightOfTopThickness;
        public double linerHeightOfMiddleThickness;
        public double linerWallThicknessBottom;
        public double linerHeightOfBottomThickness;
        #endregion

        #region PTSSuspensionParameters(ID==81)
        /// <summary>
        /// No Initialise method sets this flag; it starts false and survives every reset.
        /// </summary>
        public bool usingPTSSuspension;
        #endregion

        #region PTISuspensionParameters(ID==89)
        /// <summary>
        /// Although in separate regions, this group, the material and the manual-fabrication fields
        /// below are all reset by InitialiseLiner.
        /// </summary>
        public string linerDistalType;
        public double linerd1;
        public double linerh1;
        public double linerd2;
        #endregion

        #region LinerMaterialParameters(ID==116)
        public string linerMaterial;
        #endregion

        #region LinerManualFabricationParameters(ID==1111)
        public string linerManufactureReferenceFile;
        public double linerManufactureReductionRelativeToStump;
        public double linerManufactureCollarHeight;
        public double linerManufactureGapBetweenModelsAtProximalCollar;
        public double linerManufactureTEC_CollarRadialThickness;
        public double linerManufactureTEC_CollarBigModelBevelHeight;
        public double linerManufactureTEC_CollarSmallModelRadialAddOn;
        public double linerManufactureTEC_CollarSmallModelVerticalAddOn;
        #endregion

        /// <summary>
        /// Only the sock, distal cup and liner groups are initialised here; for example
        /// proximalReductionPercentageAdjustment starts at 0, not at the 10001 marker.
        /// </summary>
        public TTSocketBuilderData()
		{
            InitialiseSock();
            InitialiseDistalCup();
            InitialiseLiner();
		}

		/// <summary>
		/// Puts the sock group back to unused: usingSock false and all six measurements at 10001.
		/// </summary>
		public void InitialiseSock()
		{
            usingSock = false;
            sockDistalCushion = 10001;
            sockCompressionDimensionRatio = 10001;
            sockWallThicknessTop = 10001;
            sockHeightOfTopThickness = 10001;
            sockWallThicknessBottom = 10001;
            sockHeightOfBottomThickness = 10001;		
		}

		/// <summary>
		/// Same reset as InitialiseSock, applied to the distal cup fields.
		/// </summary>
		public void InitialiseDistalCup()
		{
            usingDistalCup = false;
            distalCupDistalCushion = 10001;
            distalCupCompressionDimensionRatio = 10001;
            distalCupWallThicknessTop = 10001;
            distalCupHeightOfTopThickness = 10001;
            distalCupWallThicknessBottom = 10001;
            distalCupHeightOfBottomThickness = 10001;		
		}
		
		/// <summary>
		/// Clears both liner flags and sets every liner measurement to 10001 and each liner string
		/// to empty; the plate angle, offsets and usingPTSSuspension keep their values.
		/// </summary>
		public void InitialiseLiner()
		{
            usingInnerLiner = false;
            usingIndividualLiner = false;
            linerDistalCushion = 10001;
            linerCompressionDimensionRatio = 10001;
            linerWallThicknessTop = 10001;
            linerHeightOfTopThickness = 10001;
            linerHeightOfMiddleThickness = 10001;
            linerWallThicknessBottom = 10001;
            linerHeightOfBottomThickness = 10001;
            linerDistalType = "";
            linerd1 = 10001;
            linerh1 = 10001;
            linerd2 = 10001;
            linerMaterial = "";
            linerManufactureReferenceFile = "";
            linerManufactureReductionRelativeToStump = 10001;
            linerManufactureCollarHeight = 10001;
            linerManufactureGapBetweenModelsAtProximalCollar = 10001;
            linerManufactureTEC_CollarRadialThickness = 10001;
            linerManufactureTEC_CollarBigModelBevelHeight = 10001;
            linerManufactureTEC_CollarSmallModelRadialAddOn = 10001;
            linerManufactureTEC_CollarSmallModelVerticalAddOn = 10001;
		}
	}
}
