using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Editor for selecting components for an LL system build. It does not contain elements to specify
	/// anything besides the components on the system build. It extends LLComponentEditor with two
	/// further component rows: a hip joint and a structural BK element.
	/// </summary>
    [LoadableEditorAttribute(true)]
    public class HDComponentSelectionEditor : LLComponentEditor
    {
        #region Control declaration
        private MELTAZA.ELNOREN.Forms.Controls.OBRowSelector obRowHip;
        private MELTAZA.ELNOREN.Forms.Controls.OBRowSelector obRowBKStructural;
        private MELTAZA.ELNOREN.Forms.Controls.OBRowSelector obRowKnee;
        private MELTAZA.ELNOREN.Forms.Controls.OBRowSelector obRowFoot;
        private MELTAZA.ELNOREN.Forms.Controls.Interrogator itrHipFilter;
        private MELTAZA.ELNOREN.Forms.Controls.Interrogator itrKneeFilter;

        private AssemblyRowPopulator rpKnee;
        private AssemblyRowPopulator rpFoot;
        private AssemblyRowPopulator rpHip;
        private AssemblyRowPopulator rpBKStructural;

        private MELTAZA.ELNOREN.Forms.Controls.ClearanceIndicator hipToKneeClearanceIndicator;
        private MELTAZA.ELNOREN.Forms.Controls.ClearanceIndicator kneeToFootClearanceIndicator;
        private MELTAZA.ELNOREN.Forms.Controls.Interrogator itrStructuralBKFilter;
        private MELTAZA.ELNOREN.Forms.Controls.Interrogator itrFootFilter;
        private QuestionFilter filterKnee;
        private QuestionFilter filterStructuralBK;
        private QuestionFilter filterHip;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion

        #region Constructors and Destructor
		public HDComponentSelectionEditor()
            : base()
		{			
			InitializeComponent(); // Required for Windows Form Designer support	
			
			// Setting up the hip, knee and foot rows. The structural below-knee item row is conditional.
			Rows.Add(obRowHip);
			Rows.Add(obRowKnee);
			Rows.Add(obRowBKStructural); // Hidden by default. See UpdateRowVisibility().
			Rows.Add(obRowFoot);
            FilterBoxes.Add(itrHipFilter);
			FilterBoxes.Add(itrKneeFilter);
            FilterBoxes.Add(itrStructuralBKFilter);
            FilterBoxes.Add(itrFootFilter);

			FilterLineConnectors.Add(new AnchoredLine(obRowHip, itrHipFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
			FilterLineConnectors.Add(new AnchoredLine(obRowKnee, itrKneeFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            FilterLineConnectors.Add(new AnchoredLine(obRowBKStructural, itrStructuralBKFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            FilterLineConnectors.Add(new AnchoredLine(obRowFoot, itrFootFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));

            // InitCI is called last, after all rows, filter boxes and connectors are registered.
            InitCI();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Methods that differ from module to module

		// ------------------------------------------------------------------------------------------------------
		// Methods that differ from module to module
		// ------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Initialize row populators by calling base function.
        /// 
        /// We also load the components into the build picture component: this happens
        /// right after the row populators are created and initialized.
		/// </summary>
        protected override void InitRowPopulators()
        {         
            // First, create the row populators that we need and initialize them to usable values.
            base.InitRowPopulators();
            //                                              CONTROL       CURR STATUS OF COMPONENT TYPE          IMAGE CACHE PRIMARY KEY DISPLAY TEXT    ASSEMBLY TYPE     BITMAP CODE BITMAP KEY
            rpBKStructural = new AssemblyRowPopulator(obRowBKStructural, CurrentLimbBuild.StructuralBKComponentStatus, ImageCache, "articleNumber", "displayName", "StructuralComponentAssemblies", "imageCode");
            // The string arguments are column names and an assembly type that must match the
            // catalogue data, and the same assembly type strings are passed to
            // buildPicture.AddItem below.
            rpHip = new AssemblyRowPopulator(obRowHip, CurrentLimbBuild.HipComponentStatus, ImageCache, "articleNumber", "displayName", "Hip Joints", "imageCode");
            rpKnee = new AssemblyRowPopulator(obRowKnee, CurrentLimbBuild.KneeComponentStatus, ImageCache, "articleNumber", "displayName", "Knee Joints", "imageCode");
            rpFoot = new AssemblyRowPopulator(obRowFoot, CurrentLimbBuild.FootComponentStatus, ImageCache, "articleNumber", "displayName", "Feet", "imageCode");

            // Image tilt and the base article key used for equivalent articles.
            rpHip.BaseKeyForEquivalents = "baseArticle";
            // Only the knee and the structural BK items get a default image tilt of 5. Hip and
            // foot images keep the populator's default.
            rpKnee.DefaultImageTilt = 5;
            rpKnee.BaseKeyForEquivalents = "baseArticle";
            rpBKStructural.DefaultImageTilt = 5;
            rpBKStructural.BaseKeyForEquivalents = "baseArticle";
            rpFoot.BaseKeyForEquivalents = "baseArticle";

            rpBKStructural.SeparateFilteredItems = true;
            rpHip.SeparateFilteredItems = true;
            rpKnee.SeparateFilteredItems = true;
            rpFoot.SeparateFilteredItems = true;

            // Maintain these.
            RowPopulators.Add(rpHip);
            RowPopulators.Add(rpKnee);
            RowPopulators.Add(rpBKStructural);
            RowPopulators.Add(rpFoot);

            // The knee populator is left out here, so knee assemblies keep the populator's default
            // display.
            rpHip.IndividuallyShowAssemblyItems = true;
            rpBKStructural.IndividuallyShowAssemblyItems = true;
            rpFoot.IndividuallyShowAssemblyItems = true;

            //
            // Configure the build picture.

            ComponentBuildPictureLevel topLevel = buildPicture.AddItem(CurrentLimbBuild.HipComponentStatus, "Hip Joints", 0);
            // Levels are added from top to bottom of the build picture. The returned levels anchor
            // the clearance indicators below, and the third argument matches the image tilt given
            // to the knee and structural BK rows.
            ComponentBuildPictureLevel kneeLevel = buildPicture.AddItem(CurrentLimbBuild.KneeComponentStatus, "Knee Joints", 5);
            buildPicture.AddItem(CurrentLimbBuild.StructuralBKComponentStatus, "StructuralComponentAssemblies", 5);
            ComponentBuildPictureLevel footLowest = buildPicture.AddItem(CurrentLimbBuild.FootComponentStatus, "Feet", 0);

            // This indicator is anchored at the hip level for both its ends.
            hipToKneeClearanceIndicator = buildPicture.AddClearanceIndicator(topLevel, topLevel, "Above Knee");
            kneeToFootClearanceIndicator = buildPicture.AddClearanceIndicator(kneeLevel, footLowest, "Below Knee");

            // Only the above-knee indicator writes its text above the bottom line.
            hipToKneeClearanceIndicator.ShowTextAboveBottomLine = true;
        }

        /// <summary>
        /// Translate the UI (called by the base class as appropriate during initialization).
        /// 
        /// Adds the titles for the hip, knee, BK structural and foot rows.
        /// </summary>
        protected override void TranslateUI()
        {
            base.TranslateUI();
            obRowHip.RowTitle = GetTranslation(20006, "Hip");
            obRowKnee.RowTitle = GetTranslation(20003, "Knee");
            obRowBKStructural.RowTitle = GetTranslation(20004, "Structural");
            obRowFoot.RowTitle = GetTranslation(20005, "Foot");
        }

        /// <summary>
        /// Converts datablob job data into an amenable format for the editor.
        /// 
        /// The total available clearance is the ischial height as-is; the BK clearance is derived
        /// from the MTP height, and the AK clearance is what remains.
        /// </summary>
        /// <returns></returns>
        public override bool JobDataToControlValues()
        {
            // The base call runs first so the knee, socket and foot data are in place before the
            // clearances are set. Its completeness result is returned unchanged, because the
            // clearance values never affect it.
            bool complete = base.JobDataToControlValues(); // First look at knees, sockets and feet.

            // Missing values fall back to 0. Convert.ToInt32 throws if a stored value is not
            // numeric or does not fit in an int.
            int ischiiHeight = Convert.ToInt32(GetJobValue("IschiiHeight", 0));
            int mtpjHeight = Convert.ToInt32(GetJobValue("MTPHeight", 0));

            // The total must be set before the AK clearance is derived below, because that
            // subtraction reads TotalAvailableClearance back from the build.
            CurrentLimbBuild.TotalAvailableClearance = ischiiHeight;
            // The below-knee clearance is the MTP height plus a fixed 20, and the above-knee
            // clearance is whatever remains of the ischial height. For example, an ischial height
            // of 800 and an MTP height of 400 give a BK clearance of 420 and an AK clearance of
            // 380. If neither job value is present, both default to 0, so BK is 20 and AK is -20.
            CurrentLimbBuild.BKAvailableClearance = mtpjHeight + 20;

            // The AK clearance is the total clearance reduced by the BK clearance.
            CurrentLimbBuild.AKAvailableClearance = CurrentLimbBuild.TotalAvailableClearance - CurrentLimbBuild.BKAvailableClearance;

            return complete;
        }		
        
        /// <summary>
        /// Initialises the limb build loader.
        /// </summary>
        protected override void InitLimbBuildLoader() 
        {
            LimbBuildLoader = new HDLimbBuildLoader(MyDataBlob, CurrentLimbBuild);
        }

        /// <summary>
        /// Reinitialises a new test build.
        /// </summary>
        protected override void CreateNewLimbBuildInstance() 
        {
            CurrentLimbBuild = new HDLimbBuild(OSHandler, Language);
        }
            
        /// <summary>
        /// We add event handlers for population such that the appropriate filtering logic
        /// can be kicked off by each component.
        /// </summary>
        protected override void InitBasedOnLimbBuildInstance() 
        {
            base.InitBasedOnLimbBuildInstance();
            
			// The build raises one event per component type when a row needs repopulating. These
			// handlers are attached each time a build instance is initialised.
			CurrentLimbBuild.HipPopulationRequired += new PopulateComponentRow(CurrentLimbBuild_HipPopulationRequired);
			CurrentLimbBuild.KneePopulationRequired += new PopulateComponentRow(currentLimbBuild_KneePopulationRequired);
			CurrentLimbBuild.FootPopulationRequired += new PopulateComponentRow(currentLimbBuild_FootPopulationRequired);
            CurrentLimbBuild.StructuralBKPopulationRequired += new PopulateComponentRow(CurrentLimbBuild_StructuralBKPopulationRequired);

			// Adding rows to the tags of the row selectors.
            obRowHip.Tag = CurrentLimbBuild.HipComponentStatus;
			obRowKnee.Tag = CurrentLimbBuild.KneeComponentStatus;
			obRowFoot.Tag = CurrentLimbBuild.FootComponentStatus;
            obRowBKStructural.Tag = CurrentLimbBuild.StructuralBKComponentStatus;
		}

        /// <summary>
        /// The BK structural row and its filter show only when the knee has properties and a foot
        /// assembly has been selected.
        /// </summary>
        protected override void UpdateRowVisibility()
        {   
            // The structural BK row needs both the knee's current properties and a selected foot
            // assembly. A null on either side hides the row and its filter box together, so the
            // two never show apart.
            bool kneeOnly = true;
            if (CurrentLimbBuild.KneeComponentStatus.CurrentProperties == null)
                kneeOnly = false;
            if (CurrentLimbBuild.FootComponentStatus.CurrentAssembly == null)
                kneeOnly = false;

            // Each filter's highlight is refreshed on every visibility update, including the
            // structural BK filter while it is hidden.
            filterHip.SetHighlight();
            filterKnee.SetHighlight();
            filterStructuralBK.SetHighlight();
            FilterFoot.SetHighlight();

            // The row and its filter are toggled together so that the AnchoredLine built in the
            // constructor always joins two controls that are shown.
            obRowBKStructural.Visible = kneeOnly;
            itrStructuralBKFilter.Visible = kneeOnly;
        }

        /// <summary>
        /// This method is called to update the clearance bars. Just like LL, but with the hip to knee and
        /// knee to foot clearance indicators updated as well.
        /// </summary>
        protected override void UpdateClearance()
        {
            base.UpdateClearance();
            // The AK and overall remainders are doubles truncated toward zero by the cast, so 12.9
            // shows as 12 and -12.9 as -12.
            hipToKneeClearanceIndicator.BottomDifference = (int)CurrentLimbBuild.AKClearanceRemaining;
            // The knee-to-foot bar starts where the hip-to-knee bar ends, so it copies the bottom
            // value just set above. Keep this line after the hip-to-knee assignment, or it picks
            // up the previous update's value.
            kneeToFootClearanceIndicator.TopDifference = hipToKneeClearanceIndicator.BottomDifference;
            kneeToFootClearanceIndicator.BottomDifference = (int)CurrentLimbBuild.ClearanceRemaining;
        }

        /// <summary>
        /// Resizing is left to the base class.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        /// <summary>
        /// This method returns text with content varying between language modules. It is used for the tooltip
        /// for the clearance summary.
        /// </summary>
        /// <returns></returns>
        protected override string GetClearanceSummaryTooltipText()
        {
            // Can customize this a bit to get AK clearance shown too.
            string tooltip = base.GetClearanceSummaryTooltipText();

            // Add further text if the build connects completely.
            if (CurrentLimbBuild.BuildConnectsCompletely)
            {
                string s = "";
                double clearanceAK = CurrentLimbBuild.AKClearanceRemaining;
                // A negative remainder is shown as a positive length using the text for the
                // opposite case, so "%length%" never receives a minus sign. Convert.ToInt32 rounds
                // to the nearest integer, with halves going to even, rather than truncating like
                // the casts in UpdateClearance.
                if (clearanceAK < 0)
                    s = GetTranslation(10203).Replace("%length%", Convert.ToInt32(-clearanceAK).ToString());
                else if (clearanceAK > 0)
                    s = GetTranslation(10204).Replace("%length%", Convert.ToInt32(clearanceAK).ToString());
                else
                    s = GetTranslation(10205);
                // The AK line goes before the base summary and is added only when the build
                // connects completely. Otherwise the tooltip is the base text unchanged.
                tooltip = s + Environment.NewLine + tooltip;
            }

            return tooltip;
        }
        #endregion

        #region Control Methods
        /// <summary>
        /// Calls the PopulateHipFilter, PopulateKneeFilter and PopulateStructuralBKFilter
        /// methods and the PopulateFootFilter method of the base class.
        /// </summary>
        protected override void PopulateFilters()
        {
            PopulateHipFilter();
            PopulateKneeFilter();
            PopulateStructuralBKFilter();
            // The foot filter goes through the shared base routine, which is handed its filter box
            // directly.
            PopulateFootFilter(itrFootFilter);
        }

        /// <summary>
        /// Saves the base filter selections and those of the hip, knee and structural BK filters.
        /// </summary>
        protected override bool SaveFilterSelections() 
        {
            bool success = base.SaveFilterSelections();
            // The &= operator still runs every save even after one has failed, so all filters get
            // a chance to persist. The method returns true only if every save succeeded.
            success &= SaveFilterSelections(filterHip);
            success &= SaveFilterSelections(filterKnee);
            success &= SaveFilterSelections(filterStructuralBK);
            return success;
        }

        /// <summary>
        /// Just as for saving.
        /// </summary>
        protected override void LoadFilterSelections()
        {
            // The load order matches SaveFilterSelections: base first, then hip, knee and
            // structural BK.
            base.LoadFilterSelections();
            LoadFilterSelections(filterHip);
            LoadFilterSelections(filterKnee);
            LoadFilterSelections(filterStructuralBK);
        }

        /// <summary>
        /// Calls the UpdateHipFilter, UpdateKneeFilter and UpdateStructuralBKFilter methods.
        /// 
        /// </summary>
        protected override void UpdateFilters()
        {
            // The base filters are updated first, then the hip, knee and structural BK criteria
            // are pushed to their component statuses.
            base.UpdateFilters();
            UpdateHipFilter();
            UpdateKneeFilter();
            UpdateStructuralBKFilter();
        }

        /// <summary>
        /// Forces indication for hip, knee and structural BK. Does not cause filter update.
        /// </summary>
        protected override void UpdateFilterIndications()
        {
            // The other, 'default' filters.
            base.UpdateFilterIndications();

            // This only marks the current component's properties in each filter. It does not
            // change any filtering criteria.
            filterHip.IndicateCurrentComponentProperties();
            filterKnee.IndicateCurrentComponentProperties();
            filterStructuralBK.IndicateCurrentComponentProperties();
        }

        /// <summary>
        /// Does the remapping required by the user's new filter, without the need to rerun databinding routines. 
        /// </summary>
		private void UpdateHipFilter()
		{
			// This assigns only the criteria. Rebuilding the row is left to whoever reacts to the
			// component status.
			CurrentLimbBuild.HipComponentStatus.UserFilterCriteria = filterHip.GetFilteringCriteria();
		}

        /// <summary>
        /// Does the remapping required by the user's new filter, without the need to rerun databinding routines. 
        /// </summary>
		private void UpdateKneeFilter()
		{
			CurrentLimbBuild.KneeComponentStatus.UserFilterCriteria = filterKnee.GetFilteringCriteria();
		}

        /// <summary>
        /// Does the remapping required by the user's new filter, without the need to rerun databinding routines. 
        /// </summary>
		private void UpdateStructuralBKFilter()
		{
            CurrentLimbBuild.StructuralBKComponentStatus.UserFilterCriteria = filterStructuralBK.GetFilteringCriteria();
		}

        /// <summary>
        /// Initialises the filter selecting UI box and populates it with the options that match
        /// what the patient/build/etc requires.
        /// 
        /// See comment on LL code.
        /// </summary>
        private void PopulateHipFilter()
        {
            // Initialization of the filter box.
            filterHip = QAHandler.CreateFilter("hipJoint", itrHipFilter);
            
            // The base criteria and patient mobility are set before Refresh so that the options
            // shown reflect this build. The FilterChanged handler is attached after Refresh.
            filterHip.BaseCriteria = CurrentLimbBuild.GetHipFilterCriteria();
            filterHip.PatientMobility = CurrentLimbBuild.PatientMobility;
            filterHip.Refresh();
            filterHip.FilterChanged += new EventHandler(filter_FilterChanged);

            // Adding it's component and properties
            filterHip.TargetComponent = CurrentLimbBuild.HipComponentStatus;
            
            // Needs to know what's available to filter on.
            CurrentLimbBuild.HipComponentStatus.UserFilterRequiredProperties = filterHip.GetFilteringRequiredProperties();
        }

        /// <summary>
        /// Initialises the filter selecting UI box and populates it with the options that match
        /// what the patient/build/etc requires.
        /// 
        /// See comment on LL code.
        /// </summary>
        private void PopulateKneeFilter()
        {
            // Initialization of the filter box.
            filterKnee = QAHandler.CreateFilter("kneeJoint", itrKneeFilter);
            
            filterKnee.BaseCriteria = CurrentLimbBuild.GetKneeFilterCriteria();
            filterKnee.PatientMobility = CurrentLimbBuild.PatientMobility;
            filterKnee.Refresh();
            filterKnee.FilterChanged += new EventHandler(filter_FilterChanged);

            // Adding it's component and properties
            filterKnee.TargetComponent = CurrentLimbBuild.KneeComponentStatus;
            
            // Needs to know what's available to filter on.
            CurrentLimbBuild.KneeComponentStatus.UserFilterRequiredProperties = filterKnee.GetFilteringRequiredProperties();
        }

        /// <summary>
        /// Initialises the filter selecting UI box and populates it with the options that match
        /// what the patient/build/etc requires.
        /// 
        /// See comment on LL code.
        /// </summary>
        private void PopulateStructuralBKFilter()
        {
            // Initialization of the filter box.
            filterStructuralBK = QAHandler.CreateFilter("structural", itrStructuralBKFilter);
            
            filterStructuralBK.BaseCriteria = CurrentLimbBuild.GetStructuralBKFilterCriteria();
            filterStructuralBK.PatientMobility = CurrentLimbBuild.PatientMobility;
            filterStructuralBK.Refresh();
            filterStructuralBK.FilterChanged += new EventHandler(filter_FilterChanged);

            // Adding it's component and properties
            filterStructuralBK.TargetComponent = CurrentLimbBuild.StructuralBKComponentStatus;
            
            // Needs to know what's available to filter on.
            CurrentLimbBuild.StructuralBKComponentStatus.UserFilterRequiredProperties = filterStructuralBK.GetFilteringRequiredProperties();
        }

        /// <summary>
        /// Populates and colours the hip row.
        /// </summary>
        private void PopulateHip(ArrayList assemblies)
        {
            // The PopulationRequired flag is cleared only after PopulateRow returns. Repeated
            // events are ignored until the build sets the flag again, and if PopulateRow throws,
            // the flag stays set.
            if (!CurrentLimbBuild.HipComponentStatus.PopulationRequired) return;
            rpHip.PopulateRow(assemblies, CurrentLimbBuild.HipComponentStatus.CurrentAssembly);
            CurrentLimbBuild.HipComponentStatus.PopulationRequired = false;
        }

        /// <summary>
        /// Populates and colours the knee row.
        /// </summary>
        private void PopulateKnees(ArrayList assemblies)
        {
            if (!CurrentLimbBuild.KneeComponentStatus.PopulationRequired) return;
            rpKnee.PopulateRow(assemblies, CurrentLimbBuild.KneeComponentStatus.CurrentAssembly);
            CurrentLimbBuild.KneeComponentStatus.PopulationRequired = false;
        }

        /// <summary>
        /// Populates and colours the foot row.
        /// </summary>
        private void PopulateFeet(ArrayList assemblies)
        {
            if (!CurrentLimbBuild.FootComponentStatus.PopulationRequired) return;
            rpFoot.PopulateRow(assemblies, CurrentLimbBuild.FootComponentStatus.CurrentAssembly);
            CurrentLimbBuild.FootComponentStatus.PopulationRequired = false;
        }

        /// <summary>
        /// Populates and colours the structural BK row.
        /// </summary>
        /// <param name="assemblies"></param>
        protected virtual void PopulateStructuralBK(ArrayList assemblies)
        {
            if (!CurrentLimbBuild.StructuralBKComponentStatus.PopulationRequired) return;
            rpBKStructural.PopulateRow(assemblies, CurrentLimbBuild.StructuralBKComponentStatus.CurrentAssembly);
            CurrentLimbBuild.StructuralBKComponentStatus.PopulationRequired = false;
        }

        /// <summary>
        /// This updates the alignment matrix icons of the hip, knee and foot rows.
        /// </summary>
        private void UpdateHipKneeFootMatrixIcons()
        {
            // Each row is updated against the other two, so all three rows get their alignment
            // matrix icons refreshed.
            UpdateAlignmentMatrixIcons(obRowKnee, obRowFoot, obRowHip);
            UpdateAlignmentMatrixIcons(obRowFoot, obRowKnee, obRowHip);
            UpdateAlignmentMatrixIcons(obRowHip, obRowKnee, obRowFoot);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HDComponentSelectionEditor));
            this.obRowHip = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.obRowBKStructural = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.obRowKnee = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.obRowFoot = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.itrHipFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.itrKneeFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.itrStructuralBKFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.itrFootFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).BeginInit();
            this.pnlSpecificationFields.SuspendLayout();
            this.obhpProsthesis.SuspendLayout();
            this.obhpComponents.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSpecificationFields
            // 
            this.pnlSpecificationFields.Location = new System.Drawing.Point(5, 553);
            this.pnlSpecificationFields.Size = new System.Drawing.Size(195, 100);
            // 
            // obhpProsthesis
            // 
            this.obhpProsthesis.Size = new System.Drawing.Size(208, 656);
            this.obhpProsthesis.TabIndex = 1;
            this.obhpProsthesis.Controls.SetChildIndex(this.pnlSpecificationFields, 0);
            this.obhpProsthesis.Controls.SetChildIndex(this.buildPicture, 0);
            // 
            // obhpComponents
            // 
            this.obhpComponents.AutoScrollMinSize = new System.Drawing.Size(744, 610);
            this.obhpComponents.Controls.Add(this.itrFootFilter);
            this.obhpComponents.Controls.Add(this.itrStructuralBKFilter);
            this.obhpComponents.Controls.Add(this.obRowFoot);
            this.obhpComponents.Controls.Add(this.itrHipFilter);
            this.obhpComponents.Controls.Add(this.itrKneeFilter);
            this.obhpComponents.Controls.Add(this.obRowHip);
            this.obhpComponents.Controls.Add(this.obRowBKStructural);
            this.obhpComponents.Controls.Add(this.obRowKnee);
            this.obhpComponents.Size = new System.Drawing.Size(744, 656);
            this.obhpComponents.TabIndex = 0;
            this.obhpComponents.Controls.SetChildIndex(this.obRowKnee, 0);
            this.obhpComponents.Controls.SetChildIndex(this.obRowBKStructural, 0);
            this.obhpComponents.Controls.SetChildIndex(this.obRowHip, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrKneeFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrHipFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.obRowFoot, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrStructuralBKFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrFootFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.txtGeneralWarnings, 0);
            // 
            // buildPicture
            // 
            this.buildPicture.Size = new System.Drawing.Size(192, 596);
            // 
            // ilSideIconsLeft
            // 
            this.ilSideIconsLeft.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSideIconsLeft.ImageStream")));
            this.ilSideIconsLeft.Images.SetKeyName(0, "english");
            this.ilSideIconsLeft.Images.SetKeyName(1, "deutsch");
            this.ilSideIconsLeft.Images.SetKeyName(2, "français");
            this.ilSideIconsLeft.Images.SetKeyName(3, "español");
            this.ilSideIconsLeft.Images.SetKeyName(4, "svenska");
            this.ilSideIconsLeft.Images.SetKeyName(5, "italiano");
            this.ilSideIconsLeft.Images.SetKeyName(6, "türkçe");
            this.ilSideIconsLeft.Images.SetKeyName(7, "nederlands");
            // 
            // ilSideIconsRight
            // 
            this.ilSideIconsRight.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSideIconsRight.ImageStream")));
            this.ilSideIconsRight.Images.SetKeyName(0, "english");
            this.ilSideIconsRight.Images.SetKeyName(1, "deutsch");
            this.ilSideIconsRight.Images.SetKeyName(2, "italiano");
            this.ilSideIconsRight.Images.SetKeyName(3, "français");
            this.ilSideIconsRight.Images.SetKeyName(4, "español");
            this.ilSideIconsRight.Images.SetKeyName(5, "svenska");
            this.ilSideIconsRight.Images.SetKeyName(6, "türkçe");
            this.ilSideIconsRight.Images.SetKeyName(7, "nederlands");
            // 
            // obRowHip
            // 
            this.obRowHip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.obRowHip.AutoSizeItems = true;
            this.obRowHip.CollapsedViewInDropDowns = true;
            this.obRowHip.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.BottomRight;
            this.obRowHip.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowHip.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowHip.ItemMaxProportionOfOriginal = 1.5;
            this.obRowHip.ItemMinWidth = 90;
            this.obRowHip.Location = new System.Drawing.Point(16, 24);
            this.obRowHip.Name = "obRowHip";
            this.obRowHip.NoneAvailableText = "";
            this.obRowHip.RowTitle = "Hip";
            this.obRowHip.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowHip.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowHip.SelectedItem = null;
            this.obRowHip.ShowNames = false;
            this.obRowHip.Size = new System.Drawing.Size(440, 224);
            this.obRowHip.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.Alphabetical;
            this.obRowHip.TabIndex = 0;
            this.obRowHip.WarningText = "";
            // 
            // obRowBKStructural
            // 
            this.obRowBKStructural.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.obRowBKStructural.AutoSizeItems = true;
            this.obRowBKStructural.CollapsedViewInDropDowns = true;
            this.obRowBKStructural.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.BottomRight;
            this.obRowBKStructural.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowBKStructural.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowBKStructural.ItemMaxProportionOfOriginal = 1.5;
            this.obRowBKStructural.ItemMinWidth = 90;
            this.obRowBKStructural.Location = new System.Drawing.Point(16, 392);
            this.obRowBKStructural.Name = "obRowBKStructural";
            this.obRowBKStructural.NoneAvailableText = "";
            this.obRowBKStructural.RowTitle = "Structural Components";
            this.obRowBKStructural.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowBKStructural.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowBKStructural.SelectedItem = null;
            this.obRowBKStructural.ShowNames = false;
            this.obRowBKStructural.Size = new System.Drawing.Size(440, 136);
            this.obRowBKStructural.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.Alphabetical;
            this.obRowBKStructural.TabIndex = 6;
            this.obRowBKStructural.Visible = false;
            this.obRowBKStructural.WarningText = "";
            // 
            // obRowKnee
            // 
            this.obRowKnee.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.obRowKnee.AutoSizeItems = true;
            this.obRowKnee.CollapsedViewInDropDowns = true;
            this.obRowKnee.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.BottomRight;
            this.obRowKnee.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowKnee.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowKnee.ItemMaxProportionOfOriginal = 1.5;
            this.obRowKnee.ItemMinWidth = 90;
            this.obRowKnee.Location = new System.Drawing.Point(16, 256);
            this.obRowKnee.Name = "obRowKnee";
            this.obRowKnee.NoneAvailableText = "";
            this.obRowKnee.RowTitle = "Knee";
            this.obRowKnee.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowKnee.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowKnee.SelectedItem = null;
            this.obRowKnee.Size = new System.Drawing.Size(440, 128);
            this.obRowKnee.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.Alphabetical;
            this.obRowKnee.TabIndex = 4;
            this.obRowKnee.WarningText = "";
            // 
            // obRowFoot
            // 
            this.obRowFoot.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.obRowFoot.AutoSizeItems = true;
            this.obRowFoot.CollapsedViewInDropDowns = true;
            this.obRowFoot.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.BottomRight;
            this.obRowFoot.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowFoot.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowFoot.ItemMaxProportionOfOriginal = 1.5;
            this.obRowFoot.ItemMaxWidth = 130;
            this.obRowFoot.ItemMinWidth = 90;
            this.obRowFoot.Location = new System.Drawing.Point(16, 536);
            this.obRowFoot.Name = "obRowFoot";
            this.obRowFoot.NoneAvailableText = "";
            this.obRowFoot.RowTitle = "Foot";
            this.obRowFoot.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowFoot.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowFoot.SelectedItem = null;
            this.obRowFoot.Size = new System.Drawing.Size(440, 112);
            this.obRowFoot.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.Alphabetical;
            this.obRowFoot.TabIndex = 8;
            this.obRowFoot.WarningText = "";
            // 
            // itrHipFilter
            // 
            this.itrHipFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrHipFilter.AutoScroll = true;
            this.itrHipFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.itrHipFilter.BorderColor = System.Drawing.Color.White;
            this.itrHipFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Rounded;
            this.itrHipFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrHipFilter.ImgIconHelp")));
            this.itrHipFilter.Location = new System.Drawing.Point(464, 40);
            this.itrHipFilter.MinimumIndent = 0;
            this.itrHipFilter.Name = "itrHipFilter";
            this.itrHipFilter.ShowHelpIcons = false;
            this.itrHipFilter.Size = new System.Drawing.Size(272, 112);
            this.itrHipFilter.TabIndex = 10;
            this.itrHipFilter.WhitespaceBorderLeftRight = 8;
            this.itrHipFilter.WhitespaceBorderTopBottom = 6;
            this.itrHipFilter.WhitespaceHorizontalGap = 3;
            this.itrHipFilter.WhitespaceVerticalGap = 5;
            // 
            // itrKneeFilter
            // 
            this.itrKneeFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrKneeFilter.AutoScroll = true;
            this.itrKneeFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.itrKneeFilter.BorderColor = System.Drawing.Color.White;
            this.itrKneeFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Rounded;
            this.itrKneeFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrKneeFilter.ImgIconHelp")));
            this.itrKneeFilter.Location = new System.Drawing.Point(464, 208);
            this.itrKneeFilter.MinimumIndent = 0;
            this.itrKneeFilter.Name = "itrKneeFilter";
            this.itrKneeFilter.ShowHelpIcons = false;
            this.itrKneeFilter.Size = new System.Drawing.Size(272, 184);
            this.itrKneeFilter.TabIndex = 5;
            this.itrKneeFilter.WhitespaceBorderLeftRight = 8;
            this.itrKneeFilter.WhitespaceBorderTopBottom = 6;
            this.itrKneeFilter.WhitespaceHorizontalGap = 3;
            this.itrKneeFilter.WhitespaceVerticalGap = 5;
            // 
            // itrStructuralBKFilter
            // 
            this.itrStructuralBKFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrStructuralBKFilter.AutoScroll = true;
            this.itrStructuralBKFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.itrStructuralBKFilter.BorderColor = System.Drawing.Color.White;
            this.itrStructuralBKFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Rounded;
            this.itrStructuralBKFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrStructuralBKFilter.ImgIconHelp")));
            this.itrStructuralBKFilter.Location = new System.Drawing.Point(464, 408);
            this.itrStructuralBKFilter.MinimumIndent = 0;
            this.itrStructuralBKFilter.Name = "itrStructuralBKFilter";
            this.itrStructuralBKFilter.ShowHelpIcons = false;
            this.itrStructuralBKFilter.Size = new System.Drawing.Size(272, 80);
            this.itrStructuralBKFilter.TabIndex = 7;
            this.itrStructuralBKFilter.WhitespaceBorderLeftRight = 8;
            this.itrStructuralBKFilter.WhitespaceBorderTopBottom = 6;
            this.itrStructuralBKFilter.WhitespaceHorizontalGap = 3;
            this.itrStructuralBKFilter.WhitespaceVerticalGap = 5;
            // 
            // itrFootFilter
            // 
            this.itrFootFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrFootFilter.AutoScroll = true;
            this.itrFootFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.itrFootFilter.BorderColor = System.Drawing.Color.White;
            this.itrFootFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Rounded;
            this.itrFootFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrFootFilter.ImgIconHelp")));
            this.itrFootFilter.Location = new System.Drawing.Point(464, 512);
            this.itrFootFilter.MinimumIndent = 0;
            this.itrFootFilter.Name = "itrFootFilter";
            this.itrFootFilter.ShowHelpIcons = false;
            this.itrFootFilter.Size = new System.Drawing.Size(272, 136);
            this.itrFootFilter.TabIndex = 9;
            this.itrFootFilter.WhitespaceBorderLeftRight = 8;
            this.itrFootFilter.WhitespaceBorderTopBottom = 6;
            this.itrFootFilter.WhitespaceHorizontalGap = 3;
            this.itrFootFilter.WhitespaceVerticalGap = 5;
            // 
            // HDComponentSelectionEditor
            // 
            this.AutoScroll = true;
            this.Name = "HDComponentSelectionEditor";
            this.Size = new System.Drawing.Size(952, 656);
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
            this.pnlSpecificationFields.ResumeLayout(false);
            this.pnlSpecificationFields.PerformLayout();
            this.obhpProsthesis.ResumeLayout(false);
            this.obhpComponents.ResumeLayout(false);
            this.obhpComponents.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties

        public override string MyName
        {
            // This name and LimbBuildPropertyName are string keys the base class uses, so changing
            // them changes what the base looks up.
            get { return "HDComponentSelection"; }
        }

        protected override OBRowSelector BKStructuralRow
        {
            get { return obRowBKStructural; }
        }

        /// <summary>
        /// This hides the base property with a cast to HDLimbBuild. The cast throws if the base
        /// holds another build type, and CreateNewLimbBuildInstance always supplies an HDLimbBuild.
        /// </summary>
        protected new HDLimbBuild CurrentLimbBuild
        {
            get { return (HDLimbBuild)base.CurrentLimbBuild; }
            set { base.CurrentLimbBuild = value; }
        }

        protected override string LimbBuildPropertyName
        {
            get { return "HDLimbBuild"; }
        }

        protected override OBRowSelector FootComponentRow
        {
            get { return obRowFoot; }
        }
        #endregion

        #region Methods that don't differ from module to module

		// ------------------------------------------------------------------------------------------------------
		// Methods that don't differ from module to module
		// ------------------------------------------------------------------------------------------------------

		#region Event Handlers
        /// <summary>
        /// Delegates to class populating row.
        /// </summary>
		private void currentLimbBuild_KneePopulationRequired(object sender, PopulateComponentRowEventArgs e)
		{
			PopulateKnees(e.RowContents);
		}

        /// <summary>
        /// Delegates to class populating row.
        /// </summary>
        private void currentLimbBuild_FootPopulationRequired(object sender, PopulateComponentRowEventArgs e)
		{
			PopulateFeet(e.RowContents);
		}

        /// <summary>
        /// Delegates to class populating row.
        /// </summary>
        void CurrentLimbBuild_StructuralBKPopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            PopulateStructuralBK(e.RowContents);
        }

        /// <summary>
        /// Delegates to our HD class for populating the row.
        /// </summary>
        private void CurrentLimbBuild_HipPopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            PopulateHip(e.RowContents);
        }

        // Debugging
        private void button1_Click(object sender, EventArgs e)
        {
            // This reports the current build's minimum and maximum total component heights.
            MessageBox.Show("Total (min) component height: " + CurrentLimbBuild.TotalSystemHeightMin + "\nTotal (max) component height: " + CurrentLimbBuild.TotalSystemHeightMax);
        }

        #endregion
        #endregion
    }
}
