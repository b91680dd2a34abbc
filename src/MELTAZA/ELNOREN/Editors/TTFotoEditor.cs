/*
 * Runs an editor tab that shows an anterior and a lateral photo in one imaging control, each view
 * with its own contour, markers and patches, and steers editing through a step wizard. The
 * constructor starts the imaging engine, creates both views and binds twelve patch-height handles.
 * Initialise adds the wizard steps and resolves the fixed-data folder. JobDataToControlValues
 * loads photos, overlays, trigger levels and wizard progress from the job, and
 * ControlValuesToJobData writes them back; each switches the control's active view as it goes and
 * restores it at the end. When the engine's licence check failed, both do nothing beyond the base
 * class.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Editors
{
	[LoadableEditorAttribute(true)]
	public partial class TTFotoEditor : Editor2, IWizardEventProvider
	{
		private System.ComponentModel.IContainer components;
		/// <summary>The imaging engine's answer to the licence check (0 when it started).</summary>
		private int licenceAnswer;

		/// <summary>Whether the imaging engine accepted the licence and keeps the views.</summary>
		private bool ImagingStarted
		{
			// Any nonzero answer counts as a failed start, and the load and save methods test this
			// before touching the views.
			get { return licenceAnswer == 0; }
		}
		private Forms.Controls.OBImager obImager;
		private OBPhotoSelector obPhotoSelector;
		private System.Windows.Forms.Panel panelOBImagerMaxSize;
		private Wizard wizard;
		private Forms.Controls.ViewToolBar viewToolBar;
		private Forms.Controls.ViewSelector viewSelector;
		private System.Windows.Forms.Button buttonRestartWizard;
		private System.Windows.Forms.Button buttonResumeWizard;
		private Forms.Controls.PatchBrowserSelectionHandle handlePatchBrowser;
		private Forms.Controls.ContourEdititngSelectionHandle handleContourEditing;
		private Forms.Controls.PatchHeightSelectionHandle handleMedialFlarePatchHeight;
		private Forms.Controls.PatchHeightSelectionHandle handlePoplitealPatchHeight;
		private Forms.Controls.PatchHeightSelectionHandle handleAnteriorPatchHeight1;
		private Forms.Controls.PatchHeightSelectionHandle handleAnteriorPatchHeight2;
		private Forms.Controls.PatchHeightSelectionHandle handleAnteriorPatchHeight3;
		private Forms.Controls.PatchHeightSelectionHandle handleAnteriorPatchHeight4;
		private Forms.Controls.PatchHeightSelectionHandle handleAnteriorPatchHeight5;
		private Forms.Controls.PatchHeightSelectionHandle handleLateralPatchHeight1;
		private Forms.Controls.PatchHeightSelectionHandle handleLateralPatchHeight2;
		private Forms.Controls.PatchHeightSelectionHandle handleLateralPatchHeight3;
		private Forms.Controls.PatchHeightSelectionHandle handleLateralPatchHeight4;
		private Forms.Controls.PatchHeightSelectionHandle handleLateralPatchHeight5;
		private Data.OptionSelectorHandler osHandler;
		private Data.TTFotoEditorData data;
		private ContourEditingOptions contourEditingOptions;
		private bool suppressPatchesInWizard;
		/// <summary>
		/// Set by the SuppressPatchesInWizard setter only when the value actually changes, and
		/// cleared by LoadSocketBuildParameters once it has rebuilt the wizard steps.
		/// </summary>
		private bool reInitWizard;
		private Forms.Controls.OBImager.Mouse previousMouseMode;
		private Side wizardEntrySide;
		private bool advancedView;
		private bool photosChanged;
		/// <summary>
		/// Starts at 65 and seeds the trigger level of both views' contour settings in the
		/// constructor.
		/// </summary>
		private int contourTriggerLevelCurrent;
		private System.Drawing.Image anteriorScreenshot;
		private System.Windows.Forms.ContextMenuStrip mnuStripFotoEditor;
		private Forms.Controls.OBMenuStripItem mnuView;
		private Forms.Controls.OBMenuStripItem mnuViewAnterior;
		private Forms.Controls.OBMenuStripItem mnuViewLateral;
		private System.Drawing.Image lateralScreenshot;
		/// <summary>
		/// True only while HandleTabModalButtonClick is issuing its tab switch request, and false
		/// at all other times.
		/// </summary>
		private bool switchingTabAutomatically;

		/// <summary>
		/// Linked to obImager in the constructor. Its CalibratedPixelsPerMMAt1000MM is passed in
		/// whenever an overlay is saved.
		/// </summary>
		private Forms.Controls.CameraCalibration cameraCalibration = new Forms.Controls.CameraCalibration();
		
		private System.Collections.Hashtable translationMap = new System.Collections.Hashtable();
		private string fixedDataPath = string.Empty;
		private string textDBFilename = "TTFotoEditorText.dat";

		/// <summary>
		/// Both flags start true. LoadSocketBuildParameters replaces them from the socket style's
		/// properties when its query finds exactly one match.
		/// </summary>
		private bool usingMedialFlarePatch = true;
		private bool usingPoplitealPatch = true;
		private EditingMode editingMode = EditingMode.Default;
		
		internal UpdateState updateState = new UpdateState();

		private bool goToSocketView = true;

		/// <summary>
		/// One settings object per view. A trigger level of 65 counts as the default: it is not
		/// stored in the job, and it is what loading uses when the job has none.
		/// </summary>
		private ContourEditingSettings anteriorContourEditingSettings = new ContourEditingSettings();
		private ContourEditingSettings lateralContourEditingSettings = new ContourEditingSettings();

		/// <summary>
		/// Order matters: loading gives each patch to the first free handle of its direction, so
		/// the order handles are added here (IDs 1 to 5) decides which handle shows which patch.
		/// </summary>
		private System.Collections.ArrayList patchHeightHandles = new System.Collections.ArrayList();
		private string patchSelected = string.Empty;

		public event ActionOccurred WizardActionOccurred;
		public override string MyName {
			get { return base.Name; }
		}
		public override string MyDisplayName {
			get { return GetTranslation("DisplayName"); }
		}
		public string FixedDataPath {
			get { return fixedDataPath; }
			set { fixedDataPath = value; }
		}
		protected override string TextDBFilename {
			get { return textDBFilename; }
		}
		protected override bool TextDBXML {
			get { return true; }
		}
		public bool SuppressPatchesInWizard {
			get { return suppressPatchesInWizard; }
			// Only a real change marks the wizard for rebuilding, so setting the same value again
			// costs nothing.
			set {
				if (value != suppressPatchesInWizard)
					reInitWizard = true;
				suppressPatchesInWizard = value;
			}
		}

		public TTFotoEditor()
		{
			#region	Instance data / parameters
			// The data object exists before the THMode check below writes HighLevelMarkerToTOC on
			// it, and before the trigger levels are seeded.
			data = new Data.TTFotoEditorData(this);

			InitTranslationMap();

            contourTriggerLevelCurrent = 65;
			
			anteriorContourEditingSettings.TriggerLevel = contourTriggerLevelCurrent;
			lateralContourEditingSettings.TriggerLevel = contourTriggerLevelCurrent;
			#endregion

			InitializeComponent();

			// The THMode machine setting chooses the HighLevelMarkerToTOC value: 30 when on, 66
			// when off or missing.
			if (GetMachineSettingBoolean("THMode", false))
				data.HighLevelMarkerToTOC = 30;
			else
				data.HighLevelMarkerToTOC = 66;

			#region Beef up OBImager configuration
			// The engine's answer to the licence check: the control draws a refusal, and the
			// editor shows it in the status when its tab becomes active.
			licenceAnswer = obImager.Start(OBImagerTools.Password());
				
			// Each view is created and then made active before RefPieceLength and DrawStyle are
			// set for it, the same switch-then-act pattern the load and save code uses.
			obImager.Create("Anterior");
			obImager.Active = "Anterior";
			obImager.RefPieceLength = 110.0;	// In case pixels per mm not set or set incorrectly
			obImager.DrawStyle = Forms.Controls.OBImager.Style.Solid;

			obImager.Create("Lateral");
			obImager.Active = "Lateral";
			obImager.RefPieceLength = 110.0;	// In case pixels per mm not set or set incorrectly
			obImager.DrawStyle = Forms.Controls.OBImager.Style.Solid;

			// Place OBImager in camera calibration marker creation mode
			obImager.Active = string.Empty;
			// With no view active, the mouse is left in camera-calibration marker mode.
			obImager.MouseMode = Forms.Controls.OBImager.Mouse.MarkerCameraCalibration;

			cameraCalibration.OBImager = obImager;
			wizard.WizardEventProvider = this;
            #endregion //Beef up OBImager configuration


            #region hook up patch height handles
            // The two flare handles each use ID 1 in their direction. Loading skips them when it
            // hands out patches and fills them from the edge patch instead.
            handleMedialFlarePatchHeight.ID = 1;
			handleMedialFlarePatchHeight.Direction = Direction.Anterior;
			patchHeightHandles.Add(handleMedialFlarePatchHeight);

			handlePoplitealPatchHeight.ID = 1;
			handlePoplitealPatchHeight.Direction = Direction.Lateral;
			patchHeightHandles.Add(handlePoplitealPatchHeight);

			handleAnteriorPatchHeight1.ID = 1;
			handleAnteriorPatchHeight1.Direction = Direction.Anterior;
			patchHeightHandles.Add(handleAnteriorPatchHeight1);

			handleAnteriorPatchHeight2.ID = 2;
			handleAnteriorPatchHeight2.Direction = Direction.Anterior;
			patchHeightHandles.Add(handleAnteriorPatchHeight2);

			handleAnteriorPatchHeight3.ID = 3;
			handleAnteriorPatchHeight3.Direction = Direction.Anterior;
			patchHeightHandles.Add(handleAnteriorPatchHeight3);

			handleAnteriorPatchHeight4.ID = 4;
			handleAnteriorPatchHeight4.Direction = Direction.Anterior;
			patchHeightHandles.Add(handleAnteriorPatchHeight4);

			handleAnteriorPatchHeight5.ID = 5;
			handleAnteriorPatchHeight5.Direction = Direction.Anterior;
			patchHeightHandles.Add(handleAnteriorPatchHeight5);
    
			handleLateralPatchHeight1.ID = 1;
			handleLateralPatchHeight1.Direction = Direction.Lateral;
			patchHeightHandles.Add(handleLateralPatchHeight1);

			handleLateralPatchHeight2.ID = 2;
			handleLateralPatchHeight2.Direction = Direction.Lateral;
			patchHeightHandles.Add(handleLateralPatchHeight2);

			handleLateralPatchHeight3.ID = 3;
			handleLateralPatchHeight3.Direction = Direction.Lateral;
			patchHeightHandles.Add(handleLateralPatchHeight3);

			handleLateralPatchHeight4.ID = 4;
			handleLateralPatchHeight4.Direction = Direction.Lateral;
			patchHeightHandles.Add(handleLateralPatchHeight4);

			handleLateralPatchHeight5.ID = 5;
			handleLateralPatchHeight5.Direction = Direction.Lateral;
			patchHeightHandles.Add(handleLateralPatchHeight5);
			#endregion

			InitCI();
		}

		#region Editor lifecylcle
        /// <summary>
        /// "GoSpecification" is the key of the button on the warning that
        /// CheckRequiredJobDataAvailable queues when no socket style is set.
        /// </summary>
        protected override void HandleTabModalButtonClick(string buttonKey)
        {
            base.HandleTabModalButtonClick(buttonKey);

            if (buttonKey == "GoSpecification")
            {
                switchingTabAutomatically = true;
                OnTabSwitchRequest(new TabSwitchRequestedEventArgs("Specification", false));
                switchingTabAutomatically = false;
            }
        }

		public override bool Initialise()
		{
			// The translator is handed to the photo selector and the wizard steps are added here,
			// so both exist before any job data is loaded.
			bool retVal = base.Initialise();

			obPhotoSelector.SetTranslator(base.Translator);

			WizardAddSteps();

			#region Determine path to fixed data folder
			// Setting the current directory first makes a relative FixedDataPath machine setting
			// resolve against the startup folder. FullName then stores an absolute path; the
			// default is built under OBRootPath.
			Directory.SetCurrentDirectory(Application.StartupPath);
			DirectoryInfo di = new DirectoryInfo(GetMachineSetting("FixedDataPath", Path.Combine(OBRootPath, @"Editors\TTFotoEditor\FixedData\")));
			FixedDataPath = di.FullName;
			#endregion

			return retVal;
		}

        protected override bool CheckRequiredJobDataAvailable()
        {
            bool retVal = base.CheckRequiredJobDataAvailable();

            // An empty socket style queues a warning whose button leads to the Specification tab,
            // and reports the job data as not available.
            data.SocketStyle = GetJobValue("SocketStyle", string.Empty).ToString();
            if (data.SocketStyle == string.Empty)
            {
                TabModalWarning twarn = new TabModalWarning();
                twarn.HeaderText = GetTranslation(31013, "Warning");
                twarn.MessageText = GetTranslation(31020, "Please select a valid socket style");
                twarn.AddButton(GetTranslation(31025, "Go to Specification"), "GoSpecification", false, true);
                this.QueueTabModalWarning(twarn);
                retVal = false;
            }

            return retVal;
        }

		public override bool JobDataToControlValues()
		{
			bool retVal = base.JobDataToControlValues();
			// Without the imaging engine (no licence) there are no views to show the job in.
			if (!ImagingStarted)
				return retVal;

			string anteriorOverlayStr = string.Empty;
			string lateralOverlayStr = string.Empty;

			string patchSelectedSav = string.Empty;
			string patchNext = string.Empty;

			// All loading is skipped unless the required job data was available when the tab was
			// entered.
			if (base.RequiredJobDataAvailableWhenArrivedAtTab)
			{
				string origActive = obImager.Active;

				// Only Left and Right change the selector. Any other stored value, including the
				// default 0, leaves it as it was.
				data.AmputationSide = (Side)GetJobValue("AmputationSide", 0);
				if (data.AmputationSide == Side.Left)
					viewSelector.WhichSide = Forms.Controls.ViewSelectorSide.Left;
				else if (data.AmputationSide == Side.Right)
					viewSelector.WhichSide = Forms.Controls.ViewSelectorSide.Right;
								
				data.SocketStyle = GetJobValue("SocketStyle", string.Empty).ToString();
				// The handler is rebuilt on every load. LoadSocketBuildParameters needs it and
				// SocketStyle, so both are set first.
				Data.IOptionSelectorQueryable osEngine = (Data.IOptionSelectorQueryable)GetStateValue("osEngine");
				osHandler = new Data.OptionSelectorHandler(osEngine);

				LoadSocketBuildParameters();

				// Clearing every handle's patch name frees all of them before patches are handed
				// out again for both views.
				foreach (Forms.Controls.PatchHeightSelectionHandle patchHeight in patchHeightHandles)
				{
					patchHeight.Patch = string.Empty;
				}

				obImager.Active = "Anterior";	// Undo will affect each OBImager separately, so important to set active
				// A photo is decoded only when the view has no bitmap yet, so revisiting the tab
				// keeps the image already loaded.
				if (obImager.BitmapAllocated("Anterior") == false)
				{
					byte[] imgArray = (byte[])MyDataBlob.GetJobValue("AnteriorImage");
					if (imgArray != null && imgArray.Length > 0)
					{
						SetImageInOBImager(Direction.Anterior, imgArray);
						this.data.CoronalFoto = Tools.GraphicUtilities.ConvertByteArrayToImage(imgArray);
					}
				}
				anteriorOverlayStr = MyDataBlob.GetJobValue("AnteriorOverlay", string.Empty).ToString();
				if (anteriorOverlayStr != string.Empty)
				{
					// Patches, the edge patch and markers are deleted first, so the overlay
					// replaces them rather than adding duplicates.
					obImager.DeleteSelective(obImager.Active, Forms.Controls.OBImager.ObjectFilter.Patches | Forms.Controls.OBImager.ObjectFilter.EdgePatch | Forms.Controls.OBImager.ObjectFilter.Markers);
					obImager.LoadOverlayFromString(Forms.Controls.OBImager.LoadContourFileOption.CompletionSave, anteriorOverlayStr, FixedDataPath, 10001);

					// Regenerate medial flare object
					if (obImager.EdgePatchExists()) 
					{
						// The edge patch height is truncated toward zero by the int cast. The
						// default is always -3, and with no edge patch the value is 0.
						handleMedialFlarePatchHeight.Value = (int)obImager.GetEdgePatchRadialHeight();
						handleMedialFlarePatchHeight.DefaultValue = -3;		// Default of this value not currently driven from osEngine
						handleMedialFlarePatchHeight.ResetButtonText = handleMedialFlarePatchHeight.DefaultValue.ToString() + " " + "mm";
					}
					else
					{
						handleMedialFlarePatchHeight.Value = 0;
						handleMedialFlarePatchHeight.DefaultValue = -3;		// Default of this value not currently driven from osEngine
						handleMedialFlarePatchHeight.ResetButtonText = handleMedialFlarePatchHeight.DefaultValue.ToString() + " " + "mm";
					}
				}
				// A missing job value gives 65, matching the save side, which deletes the value
				// when it equals 65.
				anteriorContourEditingSettings.TriggerLevel = (int)GetJobValue("AnteriorTriggerLevelUsed", 65);

				// The TOC marker is loaded but kept hidden in each view.
				if (obImager.MarkerExists(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TOC))
				{
					obImager.SetMarkerVisible(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TOC, false);
				}

				// GetNextPatch(true) returns the first patch, GetNextPatch(false) the next, and an
				// empty string ends the walk. Each patch is made active so Patch3DRadialHeight
				// reads its height. For example, three anterior patches fill handles 1 to 3 and
				// leave 4 and 5 empty, while a sixth patch would get no handle.
				patchSelectedSav = obImager.ActivePatch;
				patchNext = obImager.GetNextPatch(true);
				while (patchNext != string.Empty)
				{
					obImager.ActivePatch = patchNext;
					foreach (Forms.Controls.PatchHeightSelectionHandle patchHeight in patchHeightHandles)
					{
						// The current value is rounded, but the default is truncated by the cast.
						// A height of 4.6 therefore shows as 5, while a default of 4.6 shows as 4.
						if (patchHeight.Direction == Direction.Anterior && patchHeight != handleMedialFlarePatchHeight && patchHeight.Patch == string.Empty)
						{
							patchHeight.Patch = patchNext;
							patchHeight.Value = (int)Math.Round(obImager.Patch3DRadialHeight);
							patchHeight.DefaultValue = (int)obImager.GetPatchDefaultRadialHeight(patchHeight.Patch);
							patchHeight.ResetButtonText = patchHeight.DefaultValue.ToString() + " mm";
							break;
						}
					}
					patchNext = obImager.GetNextPatch(false);
				}
				// The saved patch is put back, and then the active entity and patch are cleared,
				// so no patch stays selected after loading.
				obImager.ActivePatch = patchSelectedSav;

				obImager.UnsetActiveEntity();
				obImager.ActivePatch = string.Empty;

				HighlightPatchHandles(false, false);

				// The lateral view repeats the anterior steps, with the popliteal handle as its
				// edge patch and a default of 0.
				obImager.Active = "Lateral";	// Undo will affect each OBImager separately, so important to set active
				if (obImager.BitmapAllocated("Lateral") == false)
				{
					byte[] imgArray = (byte[])MyDataBlob.GetJobValue("LateralImage");
					if (imgArray != null && imgArray.Length > 0)
					{
						SetImageInOBImager(Direction.Lateral, imgArray);
						this.data.SagittalFoto = Tools.GraphicUtilities.ConvertByteArrayToImage(imgArray);
					}
				}
				lateralOverlayStr = MyDataBlob.GetJobValue("LateralOverlay", string.Empty).ToString();
				if (lateralOverlayStr != string.Empty)
				{
					obImager.DeleteSelective(obImager.Active, Forms.Controls.OBImager.ObjectFilter.Patches | Forms.Controls.OBImager.ObjectFilter.EdgePatch | Forms.Controls.OBImager.ObjectFilter.Markers);
					obImager.LoadOverlayFromString(Forms.Controls.OBImager.LoadContourFileOption.CompletionSave, lateralOverlayStr, FixedDataPath, 10001);

					// Regenerate popliteal flare object
					if (obImager.EdgePatchExists())
					{
						handlePoplitealPatchHeight.Value = (int)obImager.GetEdgePatchRadialHeight();
						handlePoplitealPatchHeight.DefaultValue = 0;		// Default of this value not currently driven from osEngine
						handlePoplitealPatchHeight.ResetButtonText = handlePoplitealPatchHeight.DefaultValue.ToString() + " " + "mm";
					}
					else
					{
						handlePoplitealPatchHeight.Value = 0;
						handlePoplitealPatchHeight.DefaultValue = 0;		// Default of this value not currently driven from osEngine
						handlePoplitealPatchHeight.ResetButtonText = handlePoplitealPatchHeight.DefaultValue.ToString() + " " + "mm";
					}
				}
				lateralContourEditingSettings.TriggerLevel = (int)GetJobValue("LateralTriggerLevelUsed", 65);

				if (obImager.MarkerExists(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TOC))
				{
					obImager.SetMarkerVisible(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TOC, false);
				}

				patchSelectedSav = obImager.ActivePatch;
				patchNext = obImager.GetNextPatch(true);
				while (patchNext != string.Empty)
				{
					obImager.ActivePatch = patchNext;
					foreach (Forms.Controls.PatchHeightSelectionHandle patchHeight in patchHeightHandles)
					{
						if (patchHeight.Direction == Direction.Lateral && patchHeight != handlePoplitealPatchHeight && patchHeight.Patch == string.Empty)
						{
							patchHeight.Patch = patchNext;
							patchHeight.Value = (int)Math.Round(obImager.Patch3DRadialHeight);
							patchHeight.DefaultValue = (int)obImager.GetPatchDefaultRadialHeight(patchHeight.Patch);
							patchHeight.ResetButtonText = patchHeight.DefaultValue.ToString() + " mm";
							break;
						}
					}
					patchNext = obImager.GetNextPatch(false);
				}
				obImager.ActivePatch = patchSelectedSav;

				obImager.UnsetActiveEntity();
				obImager.ActivePatch = string.Empty;

				HighlightPatchHandles(false, false);

				// The active view at entry is restored before the wizard state decides what is
				// shown.
				obImager.Active = origActive;

				// Three outcomes. No step stored and not finished means a fresh start. A stored
				// step other than WizardFinish, not finished, means resume. Anything else means
				// finished. For example, step "" with finished false restarts, while step
				// "WizardFinish" with finished false falls to the completed branch.
				bool wizardFinished = (bool)GetJobValue("WizardFinished", false);
				string wizardCurrentStepID = (string)GetJobValue("WizardCurrentStepID", string.Empty);
				bool wizardInterrupted = false;
				if (wizardCurrentStepID != string.Empty && wizardFinished == false)
				{
					wizardInterrupted = true;
				}
				if (wizardInterrupted == false && wizardFinished == false)
				{
					RestartWizard();	// Policy is this is a first-time edit
				}
				else
				{
					if (wizardInterrupted == true && wizardCurrentStepID != "WizardFinish")	// Resume wizard editing
					{
						// With patches suppressed, a job saved at a patch step resumes at the
						// contour-editing step of the same view. Other steps resume unchanged.
						if (SuppressPatchesInWizard)
						{
							#region Handle case in which job has been wizard edited with previous config contour/patch settings
							if (wizardCurrentStepID == "WizardStepPatchesAnterior")
							{
								wizard.CurrentStepID = "WizardStepEditContourAnterior";
							}
							else if (wizardCurrentStepID == "WizardStepPatchesLateral")
							{
								wizard.CurrentStepID = "WizardStepEditContourLateral";
							}
							else
							{
								wizard.CurrentStepID = wizardCurrentStepID;
							}
							#endregion
						}
						else
						{
							wizard.CurrentStepID = wizardCurrentStepID;
						}
						((Forms.Controls.SelectionHandle)wizard).OpenView();
						// The view is opened before Continue. Sizing and refresh run only if a
						// view ended up active.
						wizard.Continue();
						if (obImager.Active != string.Empty)
						{
							obImagerSetSize();
							obImager.RefreshAll();
						}
					}
					else
					{	// Completed wizard editing
						// If no view is active, the anterior view is chosen so the finished state
						// has something to show.
						if (obImager.Active == string.Empty)
						{
							obImager.Active = "Anterior";
							viewSelector.Mode = Direction.Anterior;
						}
						wizard.CurrentStepID = "WizardFinish";
						SetupAdvancedView(false);
						obImagerSetSize();
						obImager.RefreshAll();
					}

					// Initials are set only on markers of the active view that exist, using
					// translated labels.
					if (obImager.Active != string.Empty)
					{
						if (obImager.MarkerExists(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.ALCOne))
						{
							obImager.SetMarkerInitials(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.ALCOne, GetTranslation("MarkerDCP"));
						}
						if (obImager.MarkerExists(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.ALCZero))
						{
							obImager.SetMarkerInitials(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.ALCZero, GetTranslation("MarkerPCP"));
						}
						if (obImager.MarkerExists(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TDCapfitter))
						{
							obImager.SetMarkerInitials(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TDCapfitter, GetTranslation("MarkerTDE"));
						}
						if (obImager.MarkerExists(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.DistalMiddleCapfitter))
						{
							obImager.SetMarkerInitials(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.DistalMiddleCapfitter, GetTranslation("MarkerMPT"));
						}
						if (obImager.MarkerExists(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.FlareControl))
						{
							obImager.SetMarkerInitials(Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.FlareControl, GetTranslation("MarkerLFC"));
						}
					}
				}

				this.Refresh();	// Required for proper refresh in format of editor when switching from another tab
			}

			return retVal;
		}
        public override bool ControlValuesToJobData()
		{
			bool retVal = base.ControlValuesToJobData();
			// Without the imaging engine the views hold nothing: the job keeps its photo values.
			if (!ImagingStarted)
				return retVal;

			string overlayStr = string.Empty;

			// The active view is captured here and restored at the end, since saving switches
			// between both views.
			string origActive = obImager.Active;
			byte[] imgArray = null;
			if (base.RequiredJobDataAvailableWhenArrivedAtTab)
			{
				// The side is stored as its integer value, matching the int default read on load.
				MyDataBlob.SetJobValue("AmputationSide", (int)data.AmputationSide, Data.Category.TreatmentDevice, this.MyName);
				
				#region Save anterior data
				obImager.Active = "Anterior";
				if (obImager.BitmapAllocated("Anterior"))
				{
					// Image bytes are written only when photosChanged is set; otherwise the stored
					// image is left as it is. The overlay is saved every time.
					if (photosChanged)
					{
						imgArray = GetImageByteArrayFromOBImager(Direction.Anterior);
						MyDataBlob.SetJobValue("AnteriorImage", imgArray, Data.Category.TreatmentDevice, MyName);
					}

					// overlayStr is shared by both views and overwritten through the ref argument
					// on each save.
					obImager.SaveContourToString(ref overlayStr, cameraCalibration.CalibratedPixelsPerMMAt1000MM);
					MyDataBlob.SetJobValue("AnteriorOverlay", overlayStr, Data.Category.TreatmentDevice, MyName);
				}
				else
				{
					// A view without a bitmap removes both its image and its overlay from the job.
					MyDataBlob.DeleteJobValue("AnteriorImage");
					MyDataBlob.DeleteJobValue("AnteriorOverlay");
				}

				// Contour editing algorithm level
				if (anteriorContourEditingSettings.TriggerLevel != 65)
				{
					// Only a non-default level is stored. For example, 70 is saved, while 65
					// deletes the entry and loading reads 65 back.
					SetJobValue("AnteriorTriggerLevelUsed", anteriorContourEditingSettings.TriggerLevel);
				}
				else
				{
					MyDataBlob.DeleteJobValue("AnteriorTriggerLevelUsed");
				}
				#endregion
				#region Save lateral data
				obImager.Active = "Lateral";
				if (obImager.BitmapAllocated("Lateral"))
				{
					if (photosChanged)
					{
						imgArray = GetImageByteArrayFromOBImager(Direction.Lateral);
						MyDataBlob.SetJobValue("LateralImage", imgArray, Data.Category.TreatmentDevice, MyName);
					}

					obImager.SaveContourToString(ref overlayStr, cameraCalibration.CalibratedPixelsPerMMAt1000MM);
					MyDataBlob.SetJobValue("LateralOverlay", overlayStr, Data.Category.TreatmentDevice, MyName);
				}
				else
				{
					MyDataBlob.DeleteJobValue("LateralImage");
					MyDataBlob.DeleteJobValue("LateralOverlay");
				}

				// Contour editing algorithm level
				if (lateralContourEditingSettings.TriggerLevel != 65)
				{
					// Same rule for the lateral view: only a level other than 65 is stored,
					// otherwise the entry is deleted.
					SetJobValue("LateralTriggerLevelUsed", lateralContourEditingSettings.TriggerLevel);
				}
				else
				{
					MyDataBlob.DeleteJobValue("LateralTriggerLevelUsed");
				}

				#endregion
												
				// WizardFinished is true only when the wizard stands on "WizardFinish". An empty
				// step ID is deleted, so an unfinished job with no step restarts on the next load.
				MyDataBlob.SetJobValue("WizardFinished", wizard.CurrentStepID == "WizardFinish" ? true : false, Data.Category.TreatmentDevice, MyName);
				if (wizard.CurrentStepID != string.Empty)
				{
					MyDataBlob.SetJobValue("WizardCurrentStepID", wizard.CurrentStepID, Data.Category.TreatmentDevice, MyName);
				}
				else
				{
					MyDataBlob.DeleteJobValue("WizardCurrentStepID");
				}

				obImager.Active = origActive;
			}

			return retVal;
		}
		#endregion

		#region Other methods
		/// <summary>
		/// Returns a 4 by 1 array: server, database name, database release version, and release
		/// date as a short date string. Machine settings take precedence, and the arguments serve
		/// only as their defaults.
		/// </summary>
		public static string[,] GetDBInfo(string dsServer, string dsUsername, string dsPassword)
		{
			string[,] results = new string[4, 1];

			Tools.ApplicationSettings appSettings = new Tools.ApplicationSettings(Assembly.GetExecutingAssembly().GetName());
			results[0, 0] = appSettings.GetMachineSetting("OSServer", dsServer);
			results[1, 0] = appSettings.GetMachineSetting("OSDBName", "LLProstheticsConfig");
			string dbLogInUserName = appSettings.GetMachineSetting("OSDBUserName", dsUsername);
			string dbLogInUserPassword = appSettings.GetMachineSetting("OSDBUserPassword", dsPassword);
			// The engine is built from the resolved server, database name and login values, then
			// queried for its release data.
			MELTAZA.ELNOREN.Data.OSEngine engine = new Data.OSEngine(results[0, 0], results[1, 0], dbLogInUserName, dbLogInUserPassword);
			results[2, 0] = engine.GetDBReleaseVersion();
			results[3, 0] = engine.GetDBReleaseDate().ToShortDateString();

			return results;
		}
		/// <summary>
		/// Reads the socket style's patch permissions from the option-selector engine. Needs
		/// osHandler and data.SocketStyle to be set first.
		/// </summary>
		private void LoadSocketBuildParameters()
		{
			Data.PropertyValueCollection peKeys = new Data.PropertyValueCollection();
			peKeys.Add("AllowsMedialFlarePatch");
			peKeys.Add("AllowsPoplitealPatch");
			peKeys.Add("AllowsCustomPatchWizard");

			Data.OSArticleQueryResultSet result = osHandler.Engine.performQuery("Lower Limb Prosthesis", "Socket Style", data.SocketStyle, peKeys);
			// Zero or several matches leave the current flags and the wizard unchanged.
			if (result.ResultCount == 1)
			{
				Data.PropertyValueCollection resultProperties = result[0];

				// A missing property counts as not allowed for the two flare patches.
				usingMedialFlarePatch = (bool)resultProperties["AllowsMedialFlarePatch"].getFirstValueOrDefault(false);
				usingPoplitealPatch = (bool)resultProperties["AllowsPoplitealPatch"].getFirstValueOrDefault(false);
				// A missing AllowsCustomPatchWizard counts as allowed, so patches are suppressed
				// only when the property is explicitly false.
				SuppressPatchesInWizard = !(bool)resultProperties["AllowsCustomPatchWizard"].getFirstValueOrDefault(true);

				if (reInitWizard)
				{
					// The wizard is rebuilt only when the suppression flag changed, so its step
					// list matches the new setting.
					wizard.Initialise();
					WizardAddSteps();

					reInitWizard = false;
				}
			}
		}
		#endregion
	}
}
