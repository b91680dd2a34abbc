/*
 * Declares helper types nested in the TTFotoEditor editor, along with the editor's Dispose
 * override. These are constant text keys, a patch record, contour editing settings, four coronal
 * and sagittal create flags, and the editing-mode enum. The settings carry a trigger level on the
 * same int scale as the slider in ContourEditingOptions, but they start at 0 rather than at that
 * slider's 65.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Resources;


using MELTAZA.CI;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;



namespace MELTAZA.ELNOREN.Editors {
	partial class TTFotoEditor : Editor2, IWizardEventProvider { 
	
		/// <summary>
		/// Every constant is a string equal to its own name. The private constructor stops
		/// instances from being made, so the class only groups these constants.
		/// </summary>
		public class TTFotoEditorText
		{
			public const string Reset = "Reset";
			public const string DisplayName			= "DisplayName";
			public const string Warning				= "Warning";
			public const string InvalidImage		= "InvalidImage";
			public const string NotValidImage_ReSelect = "NotValidImage_ReSelect";
			public const string IncompletePhotoData = "IncompletePhotoData";


			
			public const string ValidContourNotFound		= "ValidContourNotFound";
			public const string AlignmentToolFailed			= "AlignmentToolFailed";
			public const string PoplitealPatchFailed		= "PoplitealPatchFailed";
			public const string MedialFlarePatchFailed		= "MedialFlarePatchFailed";
			public const string MoveMPTorChangeTriggerLevel	= "MoveMPTorChangeTriggerLevel";
			public const string InsufficientContourProximallyOfMPT = "InsufficientContourProximallyOfMPT";
			public const string LegVeryCloseToPhotoEdge		= "LegVeryCloseToPhotoEdge";
			public const string CalibrationMarkersNotCentred = "CalibrationMarkersNotCentred";

			public const string AllContoursWillBeLost		= "AllContoursWillBeLost";
			public const string RecalculateContourQuestion	= "RecalculateContourQuestion";
			
			
			public const string IncorrectAmputationSide		= "IncorrectAmputationSide";
			
			public const string View01					= "View01";
			public const string Anterior				= "Anterior";
			public const string Anterior01				= "Anterior01";
			public const string Lateral					= "Lateral";
			public const string Lateral01				= "Lateral01";
			public const string AnteriorPhoto			= "AnteriorPhoto";
			public const string LateralPhoto			= "LateralPhoto";
			public const string BrowseForPhotos			= "BrowseForPhotos";

			public const string MarkerDCP				= "MarkerDCP";
			public const string MarkerPCP				= "MarkerPCP";
			public const string MarkerTDE				= "MarkerTDE";
			public const string MarkerMPT				= "MarkerMPT";
			public const string MarkerLFC				= "MarkerLFC";
			public const string MarkerOLE				= "MarkerOLE";
			public const string MarkerEL1				= "MarkerEL1";
			public const string MarkerEL2				= "MarkerEL2";
			public const string Patches					= "Patches";
			public const string AnteriorPatch			= "AnteriorPatch";
			public const string LateralPatch			= "LateralPatch";
			public const string MaximumOf5Patches		= "MaximumOf5Patches";
			public const string PoplitealPatch			= "PoplitealPatch";
			public const string MedialFlarePatch		= "MedialFlarePatch";
			public const string Contour					= "Contour";
			public const string MovePoint				= "MovePoint";
			public const string ClickAndDragPoint		= "ClickAndDragPoint";
			public const string DeletePoint				= "DeletePoint";
			public const string SelectPointAndDelete	= "SelectPointAndDelete";
			public const string RemoveNotch				= "RemoveNotch";
			public const string SelectPointAndShiftDelete = "SelectPointAndShiftDelete";

			public const string Advanced01				= "Advanced01";
			public const string Smooth					= "Smooth";
			public const string UnSmooth				= "UnSmooth";

			public const string RestartWizard		= "RestartWizard";
			public const string ResumeWizard		= "ResumeWizard";

			private TTFotoEditorText()
			{}

		}

		/// <summary>
		/// Plain record of one patch. The constructor takes direction before height and size,
		/// unlike the field order, so positional callers must follow the constructor.
		/// </summary>
		internal class PatchInfo
		{
			public string		name;
			public double		height;
			public double		size;
			public Direction	direction;

			public PatchInfo(string name, Direction direction, double height, double size)
			{
				this.name		= name;
				this.height		= height;
				this.size		= size;
				this.direction	= direction;
			}
		}
		
		/// <summary>
		/// Both smoothing flags start true from the field initialisers and from the parameterless
		/// constructor alike. The two-argument constructor overrides them.
		/// </summary>
		internal class ContourEditingSettings
		{
			private bool smoothingEnabled	   = true;
			public bool SmoothingEnabled
			{
				get{ return smoothingEnabled; }
				set{ smoothingEnabled = value; }
			}

			private bool unSmoothingEnabled    = true;
			public bool UnSmoothingEnabled
			{
				get{ return unSmoothingEnabled; }
				set{ unSmoothingEnabled = value; }
			}

			/// <summary>
			/// Both constructors leave this at 0, which is below the 40..180 range of the
			/// ContourEditingOptions slider. It must be set before being handed to that dialog's
			/// ContourTriggerLevel setter, which would otherwise throw.
			/// </summary>
			private int triggerLevel						   = 0;
			public int TriggerLevel
			{
				get{ return triggerLevel; }
				set{ triggerLevel = value; }
			}

			public ContourEditingSettings()
			{
				this.SmoothingEnabled	 = true;
				this.UnSmoothingEnabled  = true;
			}

			public ContourEditingSettings(bool smoothingEnabled, bool unSmoothingEnabled)
			{
				this.SmoothingEnabled	 = smoothingEnabled;
				this.UnSmoothingEnabled  = unSmoothingEnabled;
			}

		}
		
		/// <summary>
		/// Holds four independent flags: edge patch creation and alignment tool creation, each for
		/// coronal and for sagittal. Nothing here links them, so each is set and read on its own.
		/// </summary>
		internal class UpdateState 
		{
			bool coronalEPatchCreate;
			bool sagittalEPatchCreate;
			bool coronalAToolCreate;
			bool sagittalAToolCreate;
			
			public bool CoronalEdgePatchCreate 
			{
				get { return this.coronalEPatchCreate; }
				set { this.coronalEPatchCreate = value; }
			}

			public bool SagittalEdgePatchCreate
			{
				get { return this.sagittalEPatchCreate; }
				set { this.sagittalEPatchCreate = value; }
			}
			
			public bool CoronalAlignmentToolCreate
			{
				get { return this.coronalAToolCreate; }
				set { this.coronalAToolCreate = value; }
			}

			public bool SagittalAlignmentToolCreate
			{
				get { return this.sagittalAToolCreate; }
				set { this.sagittalAToolCreate = value; }
			}
			

			/// <summary>
			/// Clears all four flags. The constructor calls this, so a new instance and a reset one
			/// start in the same all-false state.
			/// </summary>
			public void Reset() 
			{
				this.CoronalEdgePatchCreate		= false;
				this.CoronalAlignmentToolCreate = false;

				this.SagittalEdgePatchCreate	 = false;
				this.SagittalAlignmentToolCreate = false;
			}

			public UpdateState() 
			{
				this.Reset();
			}
		}


		/// <summary>
		/// Members are numbered from 1, so default(EditingMode), such as an unassigned field, is 0
		/// and matches none of the named modes.
		/// </summary>
		protected enum EditingMode
		{
			/// <summary> An editor is running for contour editing.</summary>
			EditContour				= 1,
			/// <summary> An editor is running for patch selecting.</summary>
			AddPatch                = 2,
			/// <summary> An editor is running with toolbar buttons enabled like calibrate and align. </summary>
			Default					= 3
		}
		
		/// <summary>
		/// The components container is disposed only when disposing is true. Control then always
		/// passes to the Editor2 base class so it can release its own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

	}

}
