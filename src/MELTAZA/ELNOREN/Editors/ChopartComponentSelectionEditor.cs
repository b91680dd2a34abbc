/*
 * Configures a component-selection editor that adds a single foot row to LLComponentEditor's
 * shared machinery. The constructor puts the foot row, its filter box and a connector line into
 * the base collections. The overridden hooks create a ChopartLimbBuild, build the foot row's
 * populator and picture level, and subscribe to the build's foot-population event. When that event
 * fires, the foot row is filled and the build's flag is cleared. Loading job data copies the
 * DEtoFloor value into the build's clearance fields.
 */
namespace MELTAZA.ELNOREN.Editors
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Forms;
	using Forms.Controls;
	using Data;

	[LoadableEditorAttribute(true)]
	public class ChopartComponentSelectionEditor : LLComponentEditor
	{
		private OBRowSelector obRowFoot;
		private AssemblyRowPopulator rpFoot;
		private Interrogator itrFootFilter;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ChopartComponentSelectionEditor() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// These are registered before InitCI is called, so they are already in the base
			// collections when it runs. The connector joins the row's right-middle edge to the
			// filter's left-middle edge.
			Rows.Add(obRowFoot);
			FilterBoxes.Add(itrFootFilter);

			FilterLineConnectors.Add(new AnchoredLine(obRowFoot, itrFootFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));

			InitCI();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.obRowFoot = new OBRowSelector();
			this.itrFootFilter = new Interrogator();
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
			this.obhpComponents.Controls.Add(this.obRowFoot);
			this.obhpComponents.Name = "obhpComponents";
			// 
			// buildPicture
			// 
			this.buildPicture.Name = "buildPicture";
			// 
			// obRowFoot
			// 
			this.obRowFoot.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.obRowFoot.AutoSizeItems = true;
			this.obRowFoot.DropDownButtonPosition = Forms.Controls.RowItemDropDownButtonPosition.Bottom;
			this.obRowFoot.HoverHighlightColor = Color.LightGray;
			this.obRowFoot.ItemMaxProportionOfOriginal = 1.5;
			this.obRowFoot.ItemMaxWidth = 130;
			this.obRowFoot.Location = new System.Drawing.Point(16, 160);
			this.obRowFoot.Name = "obRowFoot";
			this.obRowFoot.RowTitle = "Foot";
			this.obRowFoot.SelectedBackColor = System.Drawing.SystemColors.Highlight;
			this.obRowFoot.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
			this.obRowFoot.SelectedItem = null;
			this.obRowFoot.Size = new System.Drawing.Size(440, 176);
			this.obRowFoot.TabIndex = 4;
			// 
			// itrFootFilter
			// 
			this.itrFootFilter.Anchor = ( AnchorStyles.Top | AnchorStyles.Right);
			this.itrFootFilter.AutoScroll = true;
			this.itrFootFilter.BackColor = Color.FromArgb(255, 192, 128);
			this.itrFootFilter.BorderColor = Color.White;
			this.itrFootFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.SlightlyInset;
			this.itrFootFilter.Location = new System.Drawing.Point(464, 168);
			this.itrFootFilter.MinimumIndent = 0;
			this.itrFootFilter.Name = "itrFootFilter";
			this.itrFootFilter.Size = new System.Drawing.Size(272, 168);
			this.itrFootFilter.TabIndex = 8;
			this.itrFootFilter.WhitespaceBorderLeftRight = 8;
			this.itrFootFilter.WhitespaceBorderTopBottom = 6;
			this.itrFootFilter.WhitespaceHorizontalGap = 3;
			this.itrFootFilter.WhitespaceVerticalGap = 5;
			// 
			// ChopartComponentSelectionEditor
			// 
			this.Name = "ChopartComponentSelectionEditor";
			this.obhpProsthesis.ResumeLayout(false);
			this.obhpComponents.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void InitRowPopulators()
		{
			base.InitRowPopulators();

			// Links the foot row to the build's foot ComponentStatus, so the row and the picture
			// level added below read the same component state.
			rpFoot = new AssemblyRowPopulator(obRowFoot, ((LowerLimbBuild)CurrentLimbBuild).FootComponentStatus, ImageCache, "articleNumber", "displayName", "Feet", "imageCode");
			rpFoot.BaseKeyForEquivalents = "baseArticle";
			rpFoot.SeparateFilteredItems = true;
			rpFoot.IndividuallyShowAssemblyItems = true;

			RowPopulators.Add(rpFoot);

			// The picture chains levels in the order they are added, so the foot comes after any
			// levels added by base.InitRowPopulators. It starts with tilt 0.
			buildPicture.AddItem(((LowerLimbBuild)CurrentLimbBuild).FootComponentStatus, "Feet", 0);
		}

		protected override void InitLimbBuildLoader()
		{
			LimbBuildLoader = new LowerLimbBuildLoader(MyDataBlob, ((LowerLimbBuild)CurrentLimbBuild));
		}

		protected override void CreateNewLimbBuildInstance()
		{
			CurrentLimbBuild = new ChopartLimbBuild(OSHandler, Language);
		}

		protected override void InitBasedOnLimbBuildInstance()
		{
			// The base setup runs first, then the handler is attached, so the foot row fills
			// whenever the build raises FootPopulationRequired.
			base.InitBasedOnLimbBuildInstance();

			//attach events
			((LowerLimbBuild)CurrentLimbBuild).FootPopulationRequired += new PopulateComponentRow(currentLimbBuild_FootPopulationRequired);

			obRowFoot.Tag = ((LowerLimbBuild)CurrentLimbBuild).FootComponentStatus;
		}

		protected override void UpdateClearance()
		{
			base.UpdateClearance();
		}

		protected override void PopulateFilters()
		{
			PopulateFootFilter(itrFootFilter);
		}

		protected ChopartLimbBuild CurrentLimbBuild
		{
			get
			{
				// Hides the base property with a typed view; the cast throws InvalidCastException
				// if the base holds a build that is not a ChopartLimbBuild.
				return (ChopartLimbBuild)base.CurrentLimbBuild;
			}
			set
			{
				base.CurrentLimbBuild = value;
			}
		}

		protected override void UpdateRowVisibility()
		{
			base.UpdateRowVisibility();

			FilterFoot.SetHighlight();
		}

		private void PopulateFeet(ArrayList assemblies)
		{
			// The row is skipped unless the build has marked it as needing data, and the flag is
			// cleared only after PopulateRow returns, so each request fills the row once.
			if(!((LowerLimbBuild)CurrentLimbBuild).FootComponentStatus.PopulationRequired) return; 

			rpFoot.PopulateRow(assemblies, ((LowerLimbBuild)CurrentLimbBuild).FootComponentStatus.CurrentAssembly);
			((LowerLimbBuild)CurrentLimbBuild).FootComponentStatus.PopulationRequired = false;
		}

		protected override void TranslateUI()
		{
			base.TranslateUI();
			// Replaces the design-time title "Foot" with translated text, after the base
			// translation has run.
			obRowFoot.RowTitle = GetTranslation(20005);
		}

		public override bool JobDataToControlValues() 
		{
			bool result = base.JobDataToControlValues();

			// A missing DEtoFloor value falls back to 0. For example, 85 sets both total and BK
			// clearance to 85, while AK clearance is set to 0.
			int availableDE = Convert.ToInt32(GetJobValue("DEtoFloor", 0));

			CurrentLimbBuild.TotalAvailableClearance = availableDE;
			CurrentLimbBuild.BKAvailableClearance = availableDE;
			CurrentLimbBuild.AKAvailableClearance = 0;

			return result;
		}

		public override string MyName
		{
			get
			{
				return "ChopartComponentSelection";
			}
		}


		protected override string LimbBuildPropertyName
		{
			get
			{
				return "ChopartLimbBuild";
			}
		}

		private void currentLimbBuild_FootPopulationRequired(object sender, PopulateComponentRowEventArgs e)
		{
			PopulateFeet(e.RowContents);
		}

		protected override OBRowSelector FootComponentRow 
		{
			get
			{
				return obRowFoot;
			}
		}
	}
}
