/*
 * Defines an editor with two selectable component rows, socket adapter and foot, each paired with
 * a filter box. The constructor registers the rows, the filter boxes and the white connector lines
 * with collections inherited from LLComponentEditor. The overrides then supply a Symes limb build,
 * its loader, the row populators and a build picture with a below-knee clearance indicator.
 * Population events from the limb build pass row contents to the matching populator. Job data sets
 * the clearances, and UpdateClearance shows the remaining below-knee clearance on the indicator.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;

namespace MELTAZA.ELNOREN.Editors
{    
	[LoadableEditor(true)]
	public class SymesComponentSelectionEditor : LLComponentEditor
	{
        /// <summary>
        /// Row controls created by InitializeComponent, then registered in Rows and tagged with
        /// their component status objects.
        /// </summary>
        private OBRowSelector obRowSocketAdapter;
        private OBRowSelector obRowFoot;
        
        /// <summary>
        /// Populators created in InitRowPopulators; the PopulateFeet and PopulateSocketAdapters
        /// methods use them.
        /// </summary>
        private AssemblyRowPopulator rpSocketAdapter;
        private AssemblyRowPopulator rpFoot;
        /// <summary>
        /// Created in InitRowPopulators and read by UpdateClearance, so UpdateClearance depends on
        /// InitRowPopulators having run first.
        /// </summary>
        private ClearanceIndicator footClearanceIndicator;
        private Interrogator itrFootFilter;
        private Interrogator itrSocketAdapterFilter; 

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SymesComponentSelectionEditor()
		{			
			// This call is required by the Windows Form Designer.
			InitializeComponent();
            // The controls must exist before they can be registered, so registration follows
            // InitializeComponent. Each row is added in the same order as its filter box.
            this.Rows.Add(obRowSocketAdapter);
            this.Rows.Add(obRowFoot);
            this.FilterBoxes.Add(itrSocketAdapterFilter);
            this.FilterBoxes.Add(itrFootFilter);
            // Each line joins a row's middle right to its filter box's middle left.
            this.FilterLineConnectors.Add(new AnchoredLine(obRowSocketAdapter, itrSocketAdapterFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            this.FilterLineConnectors.Add(new AnchoredLine(obRowFoot, itrFootFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            InitCI();
		}

        #region Overridden base class methods

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are disposed only on an explicit dispose; the base dispose
            // always runs afterwards.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		#endregion Dispose

        #endregion Overridden base class methods

        #region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.obRowSocketAdapter = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.obRowFoot = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.itrFootFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.itrSocketAdapterFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.obhpProsthesis.SuspendLayout();
            this.obhpComponents.SuspendLayout();
            this.SuspendLayout();
            // 
            // obhpProsthesis
            // 
            this.obhpProsthesis.Name = "obhpProsthesis";
            this.obhpProsthesis.Controls.SetChildIndex(this.buildPicture, 0);
            // 
            // obhpComponents
            // 
            this.obhpComponents.Controls.Add(this.itrFootFilter);
            this.obhpComponents.Controls.Add(this.itrSocketAdapterFilter);
            this.obhpComponents.Controls.Add(this.obRowFoot);
            this.obhpComponents.Controls.Add(this.obRowSocketAdapter);
            this.obhpComponents.Name = "obhpComponents";
            // 
            // buildPicture
            // 
            this.buildPicture.Name = "buildPicture";
            // 
            // obRowSocketAdapter
            // 
            this.obRowSocketAdapter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.obRowSocketAdapter.AutoSizeItems = true;
            this.obRowSocketAdapter.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.AllInContainerCenter;
            this.obRowSocketAdapter.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowSocketAdapter.ItemMaxProportionOfOriginal = 1.5;
            this.obRowSocketAdapter.ItemMaxWidth = 130;
            this.obRowSocketAdapter.Location = new System.Drawing.Point(16, 160);
            this.obRowSocketAdapter.Name = "obRowSocketAdapter";
            this.obRowSocketAdapter.NoneAvailableText = "";
            this.obRowSocketAdapter.RowTitle = "Socket Adapter";
            this.obRowSocketAdapter.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowSocketAdapter.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowSocketAdapter.SelectedItem = null;
            this.obRowSocketAdapter.Size = new System.Drawing.Size(440, 136);
            this.obRowSocketAdapter.TabIndex = 3;
            // 
            // obRowFoot
            // 
            this.obRowFoot.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.obRowFoot.AutoSizeItems = true;
            this.obRowFoot.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.AllInContainerCenter;
            this.obRowFoot.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowFoot.ItemMaxProportionOfOriginal = 1.5;
            this.obRowFoot.ItemMaxWidth = 130;
            this.obRowFoot.Location = new System.Drawing.Point(16, 312);
            this.obRowFoot.Name = "obRowFoot";
            this.obRowFoot.NoneAvailableText = "";
            this.obRowFoot.RowTitle = "Foot";
            this.obRowFoot.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowFoot.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowFoot.SelectedItem = null;
            this.obRowFoot.Size = new System.Drawing.Size(440, 136);
            this.obRowFoot.TabIndex = 4;
            // 
            // itrFootFilter
            // 
            this.itrFootFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrFootFilter.AutoScroll = true;
            this.itrFootFilter.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(128)));
            this.itrFootFilter.BorderColor = System.Drawing.Color.White;
            this.itrFootFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Raised3D;
            this.itrFootFilter.Location = new System.Drawing.Point(464, 312);
            this.itrFootFilter.MinimumIndent = 0;
            this.itrFootFilter.Name = "itrFootFilter";
            this.itrFootFilter.Size = new System.Drawing.Size(272, 136);
            this.itrFootFilter.TabIndex = 8;
            this.itrFootFilter.WhitespaceBorderLeftRight = 8;
            this.itrFootFilter.WhitespaceBorderTopBottom = 6;
            this.itrFootFilter.WhitespaceHorizontalGap = 3;
            this.itrFootFilter.WhitespaceVerticalGap = 5;
            // 
            // itrSocketAdapterFilter
            // 
            this.itrSocketAdapterFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrSocketAdapterFilter.AutoScroll = true;
            this.itrSocketAdapterFilter.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(128)));
            this.itrSocketAdapterFilter.BorderColor = System.Drawing.Color.White;
            this.itrSocketAdapterFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Raised3D;
            this.itrSocketAdapterFilter.Location = new System.Drawing.Point(464, 176);
            this.itrSocketAdapterFilter.MinimumIndent = 0;
            this.itrSocketAdapterFilter.Name = "itrSocketAdapterFilter";
            this.itrSocketAdapterFilter.Size = new System.Drawing.Size(272, 120);
            this.itrSocketAdapterFilter.TabIndex = 7;
            this.itrSocketAdapterFilter.WhitespaceBorderLeftRight = 8;
            this.itrSocketAdapterFilter.WhitespaceBorderTopBottom = 6;
            this.itrSocketAdapterFilter.WhitespaceHorizontalGap = 3;
            this.itrSocketAdapterFilter.WhitespaceVerticalGap = 5;
            // 
            // SymesComponentSelectionEditor
            // 
            this.Name = "SymesComponentSelectionEditor";
            this.obhpProsthesis.ResumeLayout(false);
            this.obhpComponents.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion Designer generated code

        #region Overriden base class methods

        #region InitRowPopulators
        protected override void InitRowPopulators()
        {
            base.InitRowPopulators();

            // The arguments map in order to displayTextKey "articleNumber", selectedDisplayTextKey
            // "displayName", the image component name and imageCodeName "imageCode".
            rpSocketAdapter = new AssemblyRowPopulator(obRowSocketAdapter, CurrentLimbBuild.SocketAdapterComponentStatus, ImageCache, "articleNumber", "displayName", "SocketAdapterAssemblies", "imageCode");
            rpFoot = new AssemblyRowPopulator(obRowFoot, CurrentLimbBuild.FootComponentStatus, ImageCache, "articleNumber", "displayName", "Feet", "imageCode");

            rpSocketAdapter.SeparateFilteredItems = true;
            rpFoot.SeparateFilteredItems = true;

            rpSocketAdapter.BaseKeyForEquivalents = "baseArticle";
            // Only the socket adapter row gets an image tilt, and only the foot row shows assembly
            // items individually.
            rpSocketAdapter.DefaultImageTilt = 5;
            rpFoot.BaseKeyForEquivalents = "baseArticle";

            rpSocketAdapter.ImageNoneAvailable = ResNoImageAvailable;
            rpFoot.ImageNoneAvailable = ResNoImageAvailable;

            rpFoot.IndividuallyShowAssemblyItems = true;
         
            // The populators are only added to RowPopulators here, after their settings are
            // complete.
            RowPopulators.Add(rpSocketAdapter);
            RowPopulators.Add(rpFoot);

            // build picture
            ComponentBuildPictureLevel liSocketAdapter = buildPicture.AddItem(CurrentLimbBuild.SocketAdapterComponentStatus, "Socket Adapters", 5);            
            // The socket adapter level is added with 5 and the foot level with 0. The indicator
            // between them is kept so that UpdateClearance can set its bottom difference.
            ComponentBuildPictureLevel liFoot = buildPicture.AddItem(CurrentLimbBuild.FootComponentStatus, "Feet", 0);            
            footClearanceIndicator = buildPicture.AddClearanceIndicator(liSocketAdapter, liFoot, "Below Knee");
        } 
        #endregion InitRowPopulators

        #region InitLimbBuildLoader
        protected override void InitLimbBuildLoader()
        {
            LimbBuildLoader = new LowerLimbBuildLoader(MyDataBlob, CurrentLimbBuild);
        }
        #endregion InitLimbBuildLoader

        #region CreateNewLimbBuildInstance
        protected override void CreateNewLimbBuildInstance()
        {
            // Whatever is stored here must be a SymesLimbBuild, because the CurrentLimbBuild
            // property casts the base value to that type.
            CurrentLimbBuild = new SymesLimbBuild(OSHandler, Language);
        }
        #endregion CreateNewLimbBuildInstance

        #region InitBasedOnLimbBuildInstance
        protected override void InitBasedOnLimbBuildInstance()
        {
            base.InitBasedOnLimbBuildInstance();
 
            // Every call adds the handlers again. The PopulationRequired checks in the populate
            // methods keep repeated events from filling a row twice.
            CurrentLimbBuild.SocketAdapterPopulationRequired += new PopulateComponentRow(currentLimbBuild_SocketAdapterPopulationRequired);           
            CurrentLimbBuild.FootPopulationRequired += new PopulateComponentRow(currentLimbBuild_FootPopulationRequired);           
            // Each row's Tag holds the component status object that it displays.
            obRowSocketAdapter.Tag = CurrentLimbBuild.SocketAdapterComponentStatus;
            obRowFoot.Tag = CurrentLimbBuild.FootComponentStatus;
        }
        #endregion InitBasedOnLimbBuildInstance

        #region UpdateFilters
        protected override void UpdateFilters()
        {
            base.UpdateFilters();
        } 
        #endregion UpdateFilters

        #region UpdateFilterIndications
        protected override void UpdateFilterIndications()
        {
            base.UpdateFilterIndications();
        }
        #endregion UpdateFilterIndications

        #region UpdateClearance
        protected override void UpdateClearance()
        {
            base.UpdateClearance();
            // The cast truncates toward zero, for example 12.7 becomes 12 and -3.6 becomes -3.
            footClearanceIndicator.BottomDifference = (int)CurrentLimbBuild.BKClearanceRemaining;
        } 
        #endregion UpdateClearance

        #region PopulateFilters
        protected override void PopulateFilters()
        {
            // Each filter box is filled separately, and the base implementation is not called
            // here.
            PopulateSocketAdapterFilter(itrSocketAdapterFilter);
            PopulateFootFilter(itrFootFilter);
        }
        #endregion PopulateFilters

        #endregion Overriden base class methods

        #region Private methods

        /// <summary>
        /// Populates the Foot row with the contents provided
        /// </summary>
        /// <param name="assemblies">ArrayList</param>
        private void PopulateFeet(ArrayList assemblies)
        {
            // ensure population is still required - it may have been done already because of an event handler being
            // attached twice
            if (!CurrentLimbBuild.FootComponentStatus.PopulationRequired)
                return;

            // The row is filled with the current assembly passed in. The flag is then cleared so
            // that a later event for the same change returns early.
            rpFoot.PopulateRow(assemblies, CurrentLimbBuild.FootComponentStatus.CurrentAssembly);
            CurrentLimbBuild.FootComponentStatus.PopulationRequired = false;
        }

        /// <summary>
        /// Populates the Socket Adapter row with the contents provided
        /// </summary>
        /// <param name="assemblies">ArrayList</param>
        private void PopulateSocketAdapters(ArrayList assemblies)
        {
            // ensure population is still required - it may have been done already because of an event handler being
            // attached twice
            if (!CurrentLimbBuild.SocketAdapterComponentStatus.PopulationRequired)
                return;

            // Same pattern as the foot row: fill the row once, then clear the flag.
            rpSocketAdapter.PopulateRow(assemblies, CurrentLimbBuild.SocketAdapterComponentStatus.CurrentAssembly);
            CurrentLimbBuild.SocketAdapterComponentStatus.PopulationRequired = false;
        }

        #endregion Private methods

        /// <summary>
        /// The base visibility rules run first. The socket adapter row and its filter box are then
        /// shown or hidden together, depending only on SocketAdaptersAvailable. The foot row is
        /// left as the base sets it.
        /// </summary>
        protected override void UpdateRowVisibility()
        {
            base.UpdateRowVisibility ();

            this.FilterSocketAdapter.SetHighlight();
            this.FilterFoot.SetHighlight();

            if (this.CurrentLimbBuild.SocketAdaptersAvailable)
            {
                this.obRowSocketAdapter.Visible = true;
                this.itrSocketAdapterFilter.Visible = true;
            }
            else
            {
                this.obRowSocketAdapter.Visible = false;
                this.itrSocketAdapterFilter.Visible = false;
            }
        }

        protected override void TranslateUI( )
        {
            base.TranslateUI( );

            // Translated titles replace the titles set in the designer.
            this.obRowSocketAdapter.RowTitle = this.GetTranslation( 20001 );
            this.obRowFoot.RowTitle = this.GetTranslation( 20005 );
        }

        /// <summary>
        /// Both handlers only pass the event's row contents to the matching populate method.
        /// </summary>
        private void currentLimbBuild_FootPopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            PopulateFeet(e.RowContents);
        }

        private void currentLimbBuild_SocketAdapterPopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            PopulateSocketAdapters(e.RowContents);
        }     

        #region MyName

		public override string MyName
		{
			get
			{
				// The fixed name "SymesComponentSelection" is returned for this editor.
				return "SymesComponentSelection";
			}
		}
		#endregion

        #region Properties

        /// <summary>
        /// The new modifier hides the base property with a typed view. Reads cast the stored base
        /// value, and writes store into the base.
        /// </summary>
        protected new SymesLimbBuild CurrentLimbBuild
        {
            get
            {
                return (SymesLimbBuild) base.CurrentLimbBuild;
            }
            set
            {
                base.CurrentLimbBuild = value;
            }
        }   

        protected override string LimbBuildPropertyName
        {
            get
            {
                return "SymesLimbBuild";
            }
        }

        /// <summary>
        /// Exposes the foot row to the base class.
        /// </summary>
        protected override OBRowSelector FootComponentRow
        {
            get
            {
                return obRowFoot;
            }
        }

        #endregion Properties

        #region Load data from Job

        /// <summary>
        /// The base load runs first and its result is returned unchanged. The extra clearance
        /// settings are applied whether or not it loaded data.
        /// </summary>
        public override bool JobDataToControlValues()
        {
            bool dataLoaded = base.JobDataToControlValues();

            // A missing "DEtoFloor" value becomes 0. If GetJobValue returns a double,
            // Convert.ToInt32 rounds to the nearest integer with ties going to even, for example
            // 412.5 becomes 412.
            int deToFloor = Convert.ToInt32( GetJobValue( "DEtoFloor", 0 ) );
            CurrentLimbBuild.TotalAvailableClearance = (double)deToFloor;
            // The whole floor distance is assigned to below-knee clearance, and above-knee
            // clearance is set to zero.
            CurrentLimbBuild.BKAvailableClearance = (double)deToFloor;
            CurrentLimbBuild.AKAvailableClearance = 0;

            return dataLoaded;
        }

        #endregion
    }
}
