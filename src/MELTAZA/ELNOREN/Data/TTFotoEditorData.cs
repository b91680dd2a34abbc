/*
 * Holds the photo editor's session state and the fixed names and numbers it relies on: the two
 * photos and their file paths, the amputation side, the socket style and a list of default patch
 * entries, next to string keys for stored items, settings and wizard steps, and numeric limits for
 * alignment tools, contours and patches. Changing the amputation side from one set value to
 * another marks the parent editor's edge patches and alignment tools for rebuilding. An instance
 * can only be built from outside with its parent editor, which that setter needs.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using MELTAZA.ELNOREN;
using MELTAZA.ELNOREN.Editors;

namespace MELTAZA.ELNOREN.Data {
	internal class TTFotoEditorData {
		//***************************************************************************
		// Constants
		//***************************************************************************
		public const string CoronalOBImageName = "Anterior";
		/// <summary>
		/// Each view has two names: the coronal view goes with "Anterior" and the sagittal view
		/// with "Lateral".
		/// </summary>
		public const string SagittalOBImageName = "Lateral";
		public const string CoronalFotoName = "CoronalFoto";
		public const string SagittalFotoName = "SagittalFoto";

		/// <summary>
		/// Relative path with Windows separators and a trailing backslash, so a file name can be
		/// appended directly.
		/// </summary>
		public const string FixedDataSubPath = @"Editors\TTFotoEditor\FixedData\";

		/// <summary>
		/// The anterior wizard steps use the first four markers; LFC is placed only in the lateral
		/// view.
		/// </summary>
		public const string MarkerDCP = "DCP";
		public const string MarkerPCP = "PCP";
		public const string MarkerTDE = "TDE";
		public const string MarkerMPT = "MPT";
		public const string MarkerLFC = "LFC";

		/// <summary>
		/// Keys for stored items; each view keeps its own image, overlay and trigger level used.
		/// </summary>
		public const string BlobAmputationSide = "AmputationSide";
		public const string BlobSocketStyle = "SocketStyle";
		public const string BlobAnteriorImage = "AnteriorImage";
		public const string BlobAnteriorOverlay = "AnteriorOverlay";
		public const string BlobAnteriorTriggerLevelUsed = "AnteriorTriggerLevelUsed";
		public const string BlobLateralImage = "LateralImage";
		public const string BlobLateralOverlay = "LateralOverlay";
		public const string BlobLateralTriggerLevelUsed = "LateralTriggerLevelUsed";
		public const string BlobWizardFinished = "WizardFinished";
		public const string BlobWizardCurrentStepID = "WizardCurrentStepID";

		public const string MachineSetting_FixedDataPath = "FixedDataPath";

		public const string UserSetting_LastViewedJpgDirectory = "LastViewedJpgDirectory";
		public const string UserSetting_SocketViewOnFinishWizard = "SocketViewOnFinishWizard";

		/// <summary>
		/// Four anterior marker steps and five lateral ones (with LFC), then an alignment, contour
		/// and patches step for each view.
		/// </summary>
		public const string WizardStepID_SelectPhotos = "WizardStepSelectPhotos";
		public const string WizardStepID_SelectSide = "WizardStepSelectSide";
		public const string WizardStepID_MarkerAnteriorDCP = "WizardStepPlaceMarkerAnteriorDCP";
		public const string WizardStepID_MarkerAnteriorPCP = "WizardStepPlaceMarkerAnteriorPCP";
		public const string WizardStepID_MarkerAnteriorTDE = "WizardStepPlaceMarkerAnteriorTDE";
		public const string WizardStepID_MarkerAnteriorMPT = "WizardStepPlaceMarkerAnteriorMPT";
		public const string WizardStepID_AlignmentAnterior = "WizardStepAlignmentAnterior";
		public const string WizardStepID_ContourAnterior = "WizardStepEditContourAnterior";
		public const string WizardStepID_PatchesAnterior = "WizardStepPatchesAnterior";
		public const string WizardStepID_MarkerLateralDCP = "WizardStepPlaceMarkerLateralDCP";
		public const string WizardStepID_MarkerLateralPCP = "WizardStepPlaceMarkerLateralPCP";
		public const string WizardStepID_MarkerLateralTDE = "WizardStepPlaceMarkerLateralTDE";
		public const string WizardStepID_MarkerLateralMPT = "WizardStepPlaceMarkerLateralMPT";
		public const string WizardStepID_MarkerLateralLFC = "WizardStepPlaceMarkerLateralLFC";
		public const string WizardStepID_AlignmentLateral = "WizardStepAlignmentLateral";
		public const string WizardStepID_ContourLateral = "WizardStepEditContourLateral";
		public const string WizardStepID_PatchesLateral = "WizardStepPatchesLateral";		
		public const string WizardStepID_WizardFinish = "WizardFinish";
		public const string TTViewEditor = "TTViewEditor";

		// Component orientation factors
		public const int CWRefPieceOrientation = 1;
		/// <summary>
		/// Sign factors: clockwise is +1, and the TT reference piece shares the counter-clockwise
		/// sign of -1.
		/// </summary>
		public const int CCWRefPieceOrientation = -1;
		public const int TTRefPieceOrientation = -1;

	    /// <summary>
	    /// Angles are in degrees and distances in millimetres, as the names state.
	    /// </summary>
	    public const double AlignmentToolAngleSF1SF2Degrees  = 5.0;
		public const double AlignmentToolSagittalViewDistalEndGapMM = 20.0;
		public const double AlignmentToolCoronalViewLengthMM = 60.0;
		public const int JPGCompression = 110;

		/// <summary>
		/// The default, coronal and sagittal reference piece lengths are all 110.
		/// </summary>
		public const double DefaultRefPieceLength = 110.0;
		public const double CoronalReferencePieceLength = 110.0;
		public const double SagittalReferencePieceLength = 110.0;

		public const int MinimumPointsOnContour = 10;

		public const int MarkerTriggerDefault = 240;		
		public const int ContourTriggerLevelDefault = 65;
		/// <summary>
		/// The filtering angles span 130 to 180, a 50-degree gap that the 7-degree increment does
		/// not divide evenly (seven steps reach 179).
		/// </summary>
		public const int ContourFilteringBaseAngle = 130;
		public const int ContourFilteringMaxAngle = 180;
		public const double ContourFilteringMinContourSize = 0.10;
		public const int ContourFilteringIncrementalAngle = 7;

		/// <summary>
		/// By name, the 95 mm maximum goes with a 190 mm limb length and the 70 mm minimum with 130
		/// mm: a 25 mm range set against a 60 mm range.
		/// </summary>
		public const double MedialFlarePatchMaxLength = 95.0;
		public const double MedialFlarePatchMinLength = 70.0;
		public const double MedialFlarePatchMaxAppliesAtLimbLength = 190.0;
		public const double MedialFlarePatchMinAppliesAtLimbLength = 130.0;		
		/// <summary>
		/// Patch bounds are given in millimetres from the MPT marker downward and from the TDE
		/// marker upward.
		/// </summary>
		public const double MedialFlarePatchTopLocationInMMBelowMPT = 25.0;
		public const double MedialFlarePatchBottomLocationInMMAboveTDE = 10.0;
		public const double MedialFlarePatchExtraSpace = 15.0;
		public const double MedialFlarePatchDefaultHeight = -3.0;

		public const double PoplitealPatchTopLocationInMMBelowMPT = 25.0;
		public const double PoplitealPatchBottomLocationInMMAboveTDE = 35.0;
		public const double PoplitealPatchExtraSpace = 15.0;
		public const double PoplitealPatchDefaultHeight = 0.0;


		//***************************************************************************
		// Data Members
		//***************************************************************************
		private TTFotoEditor parent;

		/// <summary>
		/// Plain pass-through properties with no checks; a photo and its path are set independently
		/// and can disagree.
		/// </summary>
		public Image SagittalFoto { get { return sagittalFoto; } set { sagittalFoto = value; } }
		public Image CoronalFoto { get { return coronalFoto; } set { coronalFoto = value; } }
		public string SagittalFotoPath { get { return sagittalFotoPath; } set { sagittalFotoPath = value; } }
		public string CoronalFotoPath { get { return coronalFotoPath; } set { coronalFotoPath = value; } }
	
		/// <summary>
		/// Flags are raised only when the value changes and a side was already set. None to a side
		/// sets no flags; one side to another sets all four; setting the same side again sets none.
		/// </summary>
		public Side AmputationSide { 
			get { return amputationSide; } 
			set { 
				if (value != amputationSide && amputationSide != Side.None){					
					parent.updateState.CoronalEdgePatchCreate = true;
					parent.updateState.SagittalEdgePatchCreate = true;
					parent.updateState.CoronalAlignmentToolCreate = true;
					parent.updateState.SagittalAlignmentToolCreate = true;
				}
				// The new value is stored in every case, after any flags are raised.
				amputationSide = value; 
			} 
		}

        public string SocketStyle { get { return socketStyle; } set { socketStyle = value; } }

		public int HighLevelMarkerToTOC { get { return highLevelMarkerToTOC; } set { highLevelMarkerToTOC = value; } }

		/// <summary>
		/// Until set, the photos are null, the paths and style are empty, and the side is None.
		/// </summary>
		private Image sagittalFoto = null;
		private Image coronalFoto = null;
		private string sagittalFotoPath = string.Empty;
		private string coronalFotoPath = string.Empty;
		private Side amputationSide = Side.None;

		private string socketStyle = string.Empty;

		private int highLevelMarkerToTOC = 10001;

		/// <summary>
		/// Public, mutable ArrayList of eight PatchInfo entries: five Anterior and three Lateral.
		/// "Round" and "Square" occur in both directions, so a name alone does not identify an
		/// entry. Items come out typed as object and must be cast when read.
		/// </summary>
		public ArrayList patchInfoList  = new ArrayList (new TTFotoEditor.PatchInfo[8]  {
																			  new TTFotoEditor.PatchInfo("ET", Direction.Anterior, 4.0, 35.0), 
																			  new TTFotoEditor.PatchInfo("Tibia", Direction.Anterior, 4.0, 120.0),
																			  new TTFotoEditor.PatchInfo("PTB", Direction.Anterior, -3.0, 13.0), 
																			  new TTFotoEditor.PatchInfo("Round", Direction.Anterior, 4.0, 35.0),
																			  new TTFotoEditor.PatchInfo("Square", Direction.Anterior, 4.0, 50.0), 
																			  new TTFotoEditor.PatchInfo("Fibula", Direction.Lateral, 4.0, 60.0), 
																			  new TTFotoEditor.PatchInfo("Round", Direction.Lateral, 4.0, 35.0), 
																			  new TTFotoEditor.PatchInfo("Square", Direction.Lateral, 4.0, 50.0)
																			  });

		/// <summary>
		/// Private, so code outside this class cannot create an instance without a parent.
		/// </summary>
		private TTFotoEditorData(){}

		/// <summary>
		/// The parent is kept for the AmputationSide setter, which writes to its updateState.
		/// </summary>
		public TTFotoEditorData(TTFotoEditor parent){
			this.parent = parent;
		}

	}

}
