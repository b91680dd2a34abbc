/*
 * An editor control for choosing a limb build's knee, below-knee structural and foot components,
 * each shown as a row of assemblies with a filter box beside it. The constructor registers the
 * rows, filter boxes and connector lines with the base editor, and the overridden hooks build the
 * row populators, the build picture and the question filters. When the limb build raises a
 * population event for a component, the matching handler fills that row once and then clears the
 * component's PopulationRequired flag. Job values set the available clearance, and the remaining
 * clearance is shown on an indicator between the knee and foot levels of the build picture.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;
using OBED;
using System.Drawing.Design;


using OBObjCollection = MELTAZA.ELNOREN.Forms.Controls.OBObjCollection;

namespace MELTAZA.ELNOREN.Editors
{
	[LoadableEditor(true)]
	public class KDComponentSelectionEditor : LLComponentEditor
	{
        /// <summary>
        /// The three component rows; their Tag is set to the matching component status in
        /// InitBasedOnLimbBuildInstance.
        /// </summary>
        private OBRowSelector obRowBKStructural;
        private OBRowSelector obRowKnee;
        private OBRowSelector obRowFoot;
        /// <summary>
        /// Filter boxes hosting the question filters; each is linked to its row by an AnchoredLine
        /// in the constructor.
        /// </summary>
        private Interrogator itrKneeFilter;
        /// <summary>
        /// Populators that fill the rows; they are created in InitRowPopulators and stay null until
        /// then.
        /// </summary>
        private AssemblyRowPopulator rpKnee;
        private AssemblyRowPopulator rpFoot;
        private AssemblyRowPopulator rpBKStructural;
        /// <summary>
        /// Shows the clearance between the knee and foot levels of the build picture;
        /// UpdateClearance writes to it, so InitRowPopulators must have run first.
        /// </summary>
        private ClearanceIndicator kneeToFootClearanceIndicator;
        private MELTAZA.ELNOREN.Forms.Controls.Interrogator itrStructuralBKFilter;
        private Interrogator itrFootFilter;

        /// <summary>
        /// Assigned in PopulateKneeFilter and PopulateStructuralBKFilter; until then they are null,
        /// and every method that uses them would throw.
        /// </summary>
        private QuestionFilter filterKnee;
        private QuestionFilter filterStructuralBK;

		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Rows, filter boxes and connector lines are all added in the same knee, structural, foot
        /// order, so an index in one collection refers to the same component in the others.
        /// </summary>
        public KDComponentSelectionEditor()
		{
            this.InitializeComponent();
            this.Rows.Add(obRowKnee);
            this.Rows.Add(obRowBKStructural);
            this.Rows.Add(obRowFoot);
            this.FilterBoxes.Add(itrKneeFilter);
            this.FilterBoxes.Add(itrStructuralBKFilter);
            this.FilterBoxes.Add(itrFootFilter);
            // Each line joins the middle of the row's right edge to the middle of the filter box's
            // left edge and is drawn in white.
            this.FilterLineConnectors.Add(new AnchoredLine(obRowKnee, itrKneeFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            this.FilterLineConnectors.Add(new AnchoredLine(obRowBKStructural, itrStructuralBKFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            this.FilterLineConnectors.Add(new AnchoredLine(obRowFoot, itrFootFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            this.InitCI();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is disposed only on an explicit Dispose (disposing true); the base
			// class is called in both cases.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region UI/OB Initialisation
        /// <summary>
        /// Calls the base first, then binds one populator to each row and component status, using
        /// the same data keys and the group name for each component. The build picture gets one
        /// level per component, and a clearance indicator labelled "Below Knee" spans the knee and
        /// foot levels.
        /// </summary>
        protected override void InitRowPopulators()
        {
            base.InitRowPopulators();
            
            this.rpBKStructural = new AssemblyRowPopulator(this.obRowBKStructural, this.CurrentLimbBuild.StructuralBKComponentStatus, this.ImageCache, "articleNumber", "displayName", "StructuralComponentAssemblies", "imageCode");
            this.rpKnee = new AssemblyRowPopulator(this.obRowKnee, this.CurrentLimbBuild.KneeComponentStatus, this.ImageCache, "articleNumber", "displayName", "Knee Joints", "imageCode");
            this.rpFoot = new AssemblyRowPopulator(this.obRowFoot, this.CurrentLimbBuild.FootComponentStatus, this.ImageCache, "articleNumber", "displayName", "Feet", "imageCode");

            // The foot populator keeps its default tilt; only knee and structural images are
            // tilted by 5.
            this.rpKnee.DefaultImageTilt = 5;
            this.rpBKStructural.DefaultImageTilt = 5;

            this.rpBKStructural.BaseKeyForEquivalents = "baseArticle";
            this.rpFoot.BaseKeyForEquivalents = "baseArticle";
            this.rpKnee.BaseKeyForEquivalents = "baseArticle";

            this.rpBKStructural.SeparateFilteredItems = true;
            this.rpKnee.SeparateFilteredItems = true;
            this.rpFoot.SeparateFilteredItems = true;

            // Added in the same order as Rows in the constructor.
            this.RowPopulators.Add(this.rpKnee);
            this.RowPopulators.Add(this.rpBKStructural);
            this.RowPopulators.Add(this.rpFoot);

            this.rpBKStructural.IndividuallyShowAssemblyItems = true;
            this.rpKnee.IndividuallyShowAssemblyItems = true;
            this.rpFoot.IndividuallyShowAssemblyItems = true;

            // Only the knee and foot levels are kept, because the clearance indicator spans those
            // two levels; the structural level is added between them.
            ComponentBuildPictureLevel bpKnee = this.buildPicture.AddItem(this.CurrentLimbBuild.KneeComponentStatus, "Knee Joints", 5);
            this.buildPicture.AddItem(this.CurrentLimbBuild.StructuralBKComponentStatus, "StructuralComponentAssemblies", 5);
            ComponentBuildPictureLevel bpFoot = this.buildPicture.AddItem(this.CurrentLimbBuild.FootComponentStatus, "Feet", 0);
            this.kneeToFootClearanceIndicator = this.buildPicture.AddClearanceIndicator(bpKnee, bpFoot, "Below Knee");
        }

        /// <summary>
        /// Replaces the designer's English row titles with translated text looked up by numeric id.
        /// </summary>
        protected override void TranslateUI()
        {
            base.TranslateUI();
            this.obRowKnee.RowTitle = this.GetTranslation(20003);
            this.obRowBKStructural.RowTitle = this.GetTranslation(20004);
            this.obRowFoot.RowTitle = this.GetTranslation(20005);
        }
		#endregion

        #region Job Values methods

        /// <summary>
        /// Derives clearance from two job values, which default to 0 when absent. For example,
        /// IschiiHeight 800 and ISCtoDistalEnd 350 give a total of 450, which all goes to
        /// below-knee clearance, and AK clearance stays 0. If the height is equal to or less than
        /// the distal value, all three are 0, so clearance is never negative. Returns the base's
        /// new-job flag unchanged.
        /// </summary>
        public override bool JobDataToControlValues()
        {
            bool newJob = base.JobDataToControlValues();

            int isctoDistalEnd = Convert.ToInt32(this.GetJobValue("ISCtoDistalEnd", 0));
            int ischiiHeight = Convert.ToInt32(this.GetJobValue("IschiiHeight", 0));
            if (ischiiHeight > isctoDistalEnd)
            {
                this.CurrentLimbBuild.TotalAvailableClearance = ischiiHeight - isctoDistalEnd;
                this.CurrentLimbBuild.AKAvailableClearance = 0;
                this.CurrentLimbBuild.BKAvailableClearance = this.CurrentLimbBuild.TotalAvailableClearance;
            }
            else
            {
                this.CurrentLimbBuild.TotalAvailableClearance = 0;
                this.CurrentLimbBuild.AKAvailableClearance = 0;
                this.CurrentLimbBuild.BKAvailableClearance = 0;
            }
            return newJob;
        }
        
        #endregion

        #region OnXXX Initialisation methods

        protected override void InitLimbBuildLoader()
        {
            // Hands the loader the same limb build instance the editor uses, so loaded data lands
            // in CurrentLimbBuild.
            this.LimbBuildLoader = new LowerLimbBuildLoader(this.MyDataBlob, this.CurrentLimbBuild);
        }

        protected override void CreateNewLimbBuildInstance()
        {
            // This is the only place a KDLimbBuild is created in this class, which keeps the cast
            // in the CurrentLimbBuild property valid.
            this.CurrentLimbBuild = new KDLimbBuild(this.OSHandler, this.Language);
        }

        /// <summary>
        /// Routes the limb build's three population events to this editor's row handlers. It also
        /// tags each row with its component status so code holding only the row can reach that
        /// status.
        /// </summary>
        protected override void InitBasedOnLimbBuildInstance()
        {
            base.InitBasedOnLimbBuildInstance();

            this.CurrentLimbBuild.KneePopulationRequired += new PopulateComponentRow(currentLimbBuild_KneePopulationRequired);
            this.CurrentLimbBuild.FootPopulationRequired += new PopulateComponentRow(currentLimbBuild_FootPopulationRequired);
            this.CurrentLimbBuild.StructuralBKPopulationRequired += new PopulateComponentRow(CurrentLimbBuild_StructuralBKPopulationRequired);

            this.obRowKnee.Tag = this.CurrentLimbBuild.KneeComponentStatus;
            this.obRowFoot.Tag = this.CurrentLimbBuild.FootComponentStatus;
            this.obRowBKStructural.Tag = this.CurrentLimbBuild.StructuralBKComponentStatus;
        }
        #endregion
        
        #region OnXXX methods for UI/Limbbuild events
        /// <summary>
        /// The structural row and its filter box are shown only when a knee has current properties
        /// and a foot has a current assembly; otherwise both are hidden. All three filters are
        /// re-highlighted first, so PopulateFilters must already have run.
        /// </summary>
        protected override void UpdateRowVisibility()
        {
            bool visible = true;
            if (this.CurrentLimbBuild.KneeComponentStatus.CurrentProperties == null)
                visible = false;
            if (this.CurrentLimbBuild.FootComponentStatus.CurrentAssembly == null)
                visible = false;
                            
            this.filterKnee.SetHighlight();
            this.filterStructuralBK.SetHighlight();
            this.FilterFoot.SetHighlight();
            this.itrStructuralBKFilter.Visible = visible;
            this.obRowBKStructural.Visible = visible; 
        }

        /// <summary>
        /// The cast to int drops any fractional part of the remaining clearance before it is shown
        /// on the knee-to-foot indicator.
        /// </summary>
        protected override void UpdateClearance()
        {
            base.UpdateClearance();
            this.kneeToFootClearanceIndicator.BottomDifference = (int)this.CurrentLimbBuild.ClearanceRemaining;
        }
        
		#endregion
        
        #region OnXXX methods for UI events

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }
        #endregion
        #region OnXXX methods for filter events

        /// <summary>
        /// The knee and structural filters are built here; the foot filter is built through a
        /// helper that takes its filter box.
        /// </summary>
        protected override void PopulateFilters()
        {
            this.PopulateKneeFilter();
            this.PopulateStructuralBKFilter();
            this.PopulateFootFilter(this.itrFootFilter);
        }

        /// <summary>
        /// Each save runs even if an earlier one fails, because &amp;= does not short-circuit; the
        /// result is true only if the base save and both saves here succeed.
        /// </summary>
        protected override bool SaveFilterSelections()
        {
            bool status = base.SaveFilterSelections();
            status &= this.SaveFilterSelections(this.filterKnee);
            status &= this.SaveFilterSelections(this.filterStructuralBK);
            return status;
        }

        protected override void LoadFilterSelections()
        {
            base.LoadFilterSelections();
            this.LoadFilterSelections(this.filterKnee);
            this.LoadFilterSelections(this.filterStructuralBK);
        }

        /// <summary>
        /// Pushes the current answers of the knee and structural filters into their component
        /// statuses after the base update.
        /// </summary>
        protected override void UpdateFilters()
        {
            base.UpdateFilters();
            this.UpdateKneeFilter();
            this.UpdateStructuralBKFilter();
        }

        protected override void UpdateFilterIndications()
        {
            base.UpdateFilterIndications();
            this.filterKnee.IndicateCurrentComponentProperties();
            this.filterStructuralBK.IndicateCurrentComponentProperties();
        }

        #endregion
        #region filter construction methods (init/update)
        /// <summary>
        /// Copies the filter's current criteria to the knee status, which the limb build uses when
        /// it chooses assemblies for that row.
        /// </summary>
        private void UpdateKneeFilter()
        {
            this.CurrentLimbBuild.KneeComponentStatus.UserFilterCriteria = this.filterKnee.GetFilteringCriteria();
        }
        private void UpdateStructuralBKFilter()
        {
            this.CurrentLimbBuild.StructuralBKComponentStatus.UserFilterCriteria = this.filterStructuralBK.GetFilteringCriteria();
        }

        /// <summary>
        /// Builds a new filter in the knee box on every call, seeded with the limb build's base
        /// criteria and patient mobility. The filter is refreshed before the change handler is
        /// attached. The properties it requires are then copied to the knee status.
        /// </summary>
        private void PopulateKneeFilter()
        {
            this.filterKnee = this.QAHandler.CreateFilter("kneeJoint", this.itrKneeFilter);
            this.filterKnee.BaseCriteria = this.CurrentLimbBuild.GetKneeFilterCriteria();
            this.filterKnee.PatientMobility = this.CurrentLimbBuild.PatientMobility;
            this.filterKnee.Refresh();
            this.filterKnee.FilterChanged += new EventHandler(filter_FilterChanged);
            this.filterKnee.TargetComponent = this.CurrentLimbBuild.KneeComponentStatus;
            this.CurrentLimbBuild.KneeComponentStatus.UserFilterRequiredProperties = this.filterKnee.GetFilteringRequiredProperties();
        }

        /// <summary>
        /// Same steps as PopulateKneeFilter, using the "structural" question set and the structural
        /// status.
        /// </summary>
        private void PopulateStructuralBKFilter()
        {
            this.filterStructuralBK = this.QAHandler.CreateFilter("structural", this.itrStructuralBKFilter);
            this.filterStructuralBK.BaseCriteria = this.CurrentLimbBuild.GetStructuralBKFilterCriteria();
            this.filterStructuralBK.PatientMobility = this.CurrentLimbBuild.PatientMobility;
            this.filterStructuralBK.Refresh();
            this.filterStructuralBK.FilterChanged += new EventHandler(filter_FilterChanged);
            this.filterStructuralBK.TargetComponent = this.CurrentLimbBuild.StructuralBKComponentStatus;
            this.CurrentLimbBuild.StructuralBKComponentStatus.UserFilterRequiredProperties = this.filterStructuralBK.GetFilteringRequiredProperties();
        }

		#endregion
        #region Populate component row methods

        /// <summary>
        /// The guard makes repeated events a no-op until the flag is set again. The current
        /// assembly is passed so the populator can mark it in the new row contents.
        /// </summary>
        private void PopulateKnees(System.Collections.ArrayList assemblies)
        {
            if (!this.CurrentLimbBuild.KneeComponentStatus.PopulationRequired)
            {
                return;
            }
            this.rpKnee.PopulateRow(assemblies, this.CurrentLimbBuild.KneeComponentStatus.CurrentAssembly);
            this.CurrentLimbBuild.KneeComponentStatus.PopulationRequired = false;
        }
        private void PopulateFeet(System.Collections.ArrayList assemblies)
        {
            if (!this.CurrentLimbBuild.FootComponentStatus.PopulationRequired)
            {
                return;
            }
            this.rpFoot.PopulateRow(assemblies, this.CurrentLimbBuild.FootComponentStatus.CurrentAssembly);
            this.CurrentLimbBuild.FootComponentStatus.PopulationRequired = false;
        }

        /// <summary>
        /// Virtual, unlike the knee and foot versions, so a derived editor can change how the
        /// structural row is filled; it uses the same guard and flag reset.
        /// </summary>
        protected virtual void PopulateStructuralBK(System.Collections.ArrayList assemblies)
        {
            if (!this.CurrentLimbBuild.StructuralBKComponentStatus.PopulationRequired)
            {
                return;
            }
            this.rpBKStructural.PopulateRow(assemblies, this.CurrentLimbBuild.StructuralBKComponentStatus.CurrentAssembly);
            this.CurrentLimbBuild.StructuralBKComponentStatus.PopulationRequired = false;
        }

		#endregion
        #region Update spec-matrix icons methods
        /// <summary>
        /// The knee and foot rows are each updated with the other as the single related row.
        /// </summary>
        private void UpdateHipKneeFootMatrixIcons()
        {
            this.UpdateAlignmentMatrixIcons(this.obRowKnee, new OBRowSelector[] { this.obRowFoot });
            this.UpdateAlignmentMatrixIcons(this.obRowFoot, new OBRowSelector[] { this.obRowKnee });
        }
        #endregion

		#region Visual Inheritance clutter

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KDComponentSelectionEditor));
            this.obRowBKStructural = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.obRowKnee = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.obRowFoot = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.itrKneeFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.itrStructuralBKFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.itrFootFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).BeginInit();
            this.pnlSpecificationFields.SuspendLayout();
            this.obhpProsthesis.SuspendLayout();
            this.obhpComponents.SuspendLayout();
            this.SuspendLayout();
            this.pnlSpecificationFields.Location = new System.Drawing.Point(7, 557);
            this.obhpProsthesis.Size = new System.Drawing.Size(208, 656);
            this.obhpProsthesis.TabIndex = 1;
            this.obhpProsthesis.Controls.SetChildIndex(this.pnlSpecificationFields, 0);
            this.obhpProsthesis.Controls.SetChildIndex(this.buildPicture, 0);
            this.obhpComponents.AutoScrollMinSize = new System.Drawing.Size(744, 610);
            this.obhpComponents.Controls.Add(this.itrFootFilter);
            this.obhpComponents.Controls.Add(this.itrStructuralBKFilter);
            this.obhpComponents.Controls.Add(this.obRowFoot);
            this.obhpComponents.Controls.Add(this.itrKneeFilter);
            this.obhpComponents.Controls.Add(this.obRowBKStructural);
            this.obhpComponents.Controls.Add(this.obRowKnee);
            this.obhpComponents.Size = new System.Drawing.Size(744, 656);
            this.obhpComponents.TabIndex = 0;
            this.obhpComponents.Controls.SetChildIndex(this.obRowKnee, 0);
            this.obhpComponents.Controls.SetChildIndex(this.obRowBKStructural, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrKneeFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.obRowFoot, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrStructuralBKFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrFootFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.txtGeneralWarnings, 0);
            this.buildPicture.Size = new System.Drawing.Size(192, 600);
            this.ilSideIconsLeft.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSideIconsLeft.ImageStream")));
            this.ilSideIconsLeft.Images.SetKeyName(0, "english");
            this.ilSideIconsLeft.Images.SetKeyName(1, "deutsch");
            this.ilSideIconsLeft.Images.SetKeyName(2, "français");
            this.ilSideIconsLeft.Images.SetKeyName(3, "español");
            this.ilSideIconsLeft.Images.SetKeyName(4, "svenska");
            this.ilSideIconsLeft.Images.SetKeyName(5, "italiano");
            this.ilSideIconsLeft.Images.SetKeyName(6, "türkçe");
            this.ilSideIconsLeft.Images.SetKeyName(7, "nederlands");
            this.ilSideIconsRight.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSideIconsRight.ImageStream")));
            this.ilSideIconsRight.Images.SetKeyName(0, "english");
            this.ilSideIconsRight.Images.SetKeyName(1, "deutsch");
            this.ilSideIconsRight.Images.SetKeyName(2, "italiano");
            this.ilSideIconsRight.Images.SetKeyName(3, "français");
            this.ilSideIconsRight.Images.SetKeyName(4, "español");
            this.ilSideIconsRight.Images.SetKeyName(5, "svenska");
            this.ilSideIconsRight.Images.SetKeyName(6, "türkçe");
            this.ilSideIconsRight.Images.SetKeyName(7, "nederlands");
            this.obRowBKStructural.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.obRowBKStructural.AutoSizeItems = true;
            this.obRowBKStructural.CollapsedViewInDropDowns = true;
            this.obRowBKStructural.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.TopRight;
            this.obRowBKStructural.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowBKStructural.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowBKStructural.ItemMaxProportionOfOriginal = 1.5;
            this.obRowBKStructural.ItemMaxWidth = 120;
            this.obRowBKStructural.ItemMinWidth = 90;
            this.obRowBKStructural.Location = new System.Drawing.Point(16, 240);
            this.obRowBKStructural.Name = "obRowBKStructural";
            this.obRowBKStructural.NoneAvailableText = "";
            this.obRowBKStructural.RowTitle = "Structural Components";
            this.obRowBKStructural.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowBKStructural.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowBKStructural.SelectedItem = null;
            this.obRowBKStructural.ShowNames = false;
            this.obRowBKStructural.Size = new System.Drawing.Size(440, 200);
            this.obRowBKStructural.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.Fixed;
            this.obRowBKStructural.TabIndex = 6;
            this.obRowBKStructural.Visible = false;
            this.obRowBKStructural.WarningText = "";
            this.obRowKnee.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.obRowKnee.AutoSizeItems = true;
            this.obRowKnee.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowKnee.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowKnee.ItemMaxProportionOfOriginal = 1.5;
            this.obRowKnee.ItemMaxWidth = 120;
            this.obRowKnee.ItemMinWidth = 90;
            this.obRowKnee.Location = new System.Drawing.Point(16, 56);
            this.obRowKnee.Name = "obRowKnee";
            this.obRowKnee.NoneAvailableText = "";
            this.obRowKnee.RowTitle = "Knee";
            this.obRowKnee.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowKnee.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowKnee.SelectedItem = null;
            this.obRowKnee.Size = new System.Drawing.Size(440, 176);
            this.obRowKnee.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.Fixed;
            this.obRowKnee.TabIndex = 4;
            this.obRowKnee.WarningText = "";
            this.obRowFoot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.obRowFoot.AutoSizeItems = true;
            this.obRowFoot.CollapsedViewInDropDowns = true;
            this.obRowFoot.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.TopRight;
            this.obRowFoot.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowFoot.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowFoot.ItemMaxProportionOfOriginal = 1.5;
            this.obRowFoot.ItemMaxWidth = 140;
            this.obRowFoot.ItemMinWidth = 90;
            this.obRowFoot.Location = new System.Drawing.Point(16, 448);
            this.obRowFoot.Name = "obRowFoot";
            this.obRowFoot.NoneAvailableText = "";
            this.obRowFoot.RowTitle = "Foot";
            this.obRowFoot.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowFoot.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowFoot.SelectedItem = null;
            this.obRowFoot.Size = new System.Drawing.Size(440, 128);
            this.obRowFoot.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.Fixed;
            this.obRowFoot.TabIndex = 8;
            this.obRowFoot.WarningText = "";
            this.itrKneeFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.itrKneeFilter.AutoScroll = true;
            this.itrKneeFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.itrKneeFilter.BorderColor = System.Drawing.Color.White;
            this.itrKneeFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.RaisedOneTone;
            this.itrKneeFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrKneeFilter.ImgIconHelp")));
            this.itrKneeFilter.Location = new System.Drawing.Point(464, 40);
            this.itrKneeFilter.MinimumIndent = 0;
            this.itrKneeFilter.Name = "itrKneeFilter";
            this.itrKneeFilter.ShowHelpIcons = false;
            this.itrKneeFilter.Size = new System.Drawing.Size(272, 216);
            this.itrKneeFilter.TabIndex = 5;
            this.itrKneeFilter.WhitespaceBorderLeftRight = 8;
            this.itrKneeFilter.WhitespaceBorderTopBottom = 6;
            this.itrKneeFilter.WhitespaceHorizontalGap = 3;
            this.itrKneeFilter.WhitespaceVerticalGap = 5;
            this.itrStructuralBKFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.itrStructuralBKFilter.AutoScroll = true;
            this.itrStructuralBKFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.itrStructuralBKFilter.BorderColor = System.Drawing.Color.White;
            this.itrStructuralBKFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.RaisedOneTone;
            this.itrStructuralBKFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrStructuralBKFilter.ImgIconHelp")));
            this.itrStructuralBKFilter.Location = new System.Drawing.Point(464, 272);
            this.itrStructuralBKFilter.MinimumIndent = 0;
            this.itrStructuralBKFilter.Name = "itrStructuralBKFilter";
            this.itrStructuralBKFilter.ShowHelpIcons = false;
            this.itrStructuralBKFilter.Size = new System.Drawing.Size(272, 96);
            this.itrStructuralBKFilter.TabIndex = 7;
            this.itrStructuralBKFilter.WhitespaceBorderLeftRight = 8;
            this.itrStructuralBKFilter.WhitespaceBorderTopBottom = 6;
            this.itrStructuralBKFilter.WhitespaceHorizontalGap = 3;
            this.itrStructuralBKFilter.WhitespaceVerticalGap = 5;
            this.itrFootFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.itrFootFilter.AutoScroll = true;
            this.itrFootFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.itrFootFilter.BorderColor = System.Drawing.Color.White;
            this.itrFootFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.RaisedOneTone;
            this.itrFootFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrFootFilter.ImgIconHelp")));
            this.itrFootFilter.Location = new System.Drawing.Point(464, 408);
            this.itrFootFilter.MinimumIndent = 0;
            this.itrFootFilter.Name = "itrFootFilter";
            this.itrFootFilter.ShowHelpIcons = false;
            this.itrFootFilter.Size = new System.Drawing.Size(272, 168);
            this.itrFootFilter.TabIndex = 9;
            this.itrFootFilter.WhitespaceBorderLeftRight = 8;
            this.itrFootFilter.WhitespaceBorderTopBottom = 6;
            this.itrFootFilter.WhitespaceHorizontalGap = 3;
            this.itrFootFilter.WhitespaceVerticalGap = 5;
            this.AutoScroll = true;
            this.Name = "KDComponentSelectionEditor";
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
			get{return "KDComponentSelection";}
		}
        /// <summary>
        /// Hides the base property with a typed view. The getter's cast throws if the base holds
        /// any other limb build type.
        /// </summary>
        protected new KDLimbBuild CurrentLimbBuild
        {
            get { return (KDLimbBuild)base.CurrentLimbBuild; }
            set { base.CurrentLimbBuild = value; }
        }
        /// <summary>
        /// The name under which this editor's limb build is stored.
        /// </summary>
        protected override string LimbBuildPropertyName
        {
            get { return "KDLimbBuild"; }
        }
        /// <summary>
        /// Lets base-class code reach this editor's foot and structural rows without knowing its
        /// fields.
        /// </summary>
        protected override OBRowSelector FootComponentRow
        {
            get { return this.obRowFoot; }
        }
        protected override OBRowSelector BKStructuralRow
        {
            get { return this.obRowBKStructural; }
        }
		#endregion
        #region PopulationRequired methods
        /// <summary>
        /// Each handler passes the event's row contents to the matching Populate method, which may
        /// ignore them if that component's population flag is clear.
        /// </summary>
        void currentLimbBuild_KneePopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            this.PopulateKnees(e.RowContents);
        }
        
        void currentLimbBuild_FootPopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            this.PopulateFeet(e.RowContents);
        }

        void CurrentLimbBuild_StructuralBKPopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            this.PopulateStructuralBK(e.RowContents);
        }
        #endregion
		#endregion
    }
}
