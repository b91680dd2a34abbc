/*
 * Runs component selection for a transtibial build through three rows (socket adapter, below-knee
 * structural parts and foot), each paired with a filter box and an assembly row populator, on top
 * of the shared lower-limb component editor. The constructor registers rows, filter boxes and
 * connector lines, and the overridden hooks add the template-specific parts: populators and
 * build-picture levels, filter set-up, save and load, and clearance. After a build instance
 * exists, its population events carry assembly lists to the Populate methods. Each Populate method
 * works only while its component status has PopulationRequired set, and clears the flag once the
 * row is filled.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;


namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Component selection editor for transtibial limb builds.
	/// </summary>
	[LoadableEditor(true)]
	public partial class TTComponentSelectionEditor : MELTAZA.ELNOREN.Editors.LLComponentEditor
	{
		// For rows requiring template specific functionality
		private OBRowSelector obRowSocketAdapter;
		private OBRowSelector obRowBKStructural;
		private OBRowSelector obRowFoot;
		private AssemblyRowPopulator rpFoot;
		private AssemblyRowPopulator rpSocketAdapter;
		private AssemblyRowPopulator rpBKStructural;
		private ClearanceIndicator socketFootClearanceIndicator;
		private Interrogator itrSocketAdapterFilter;
		private Interrogator itrStructuralBKFilter;
		private Interrogator itrFootFilter;
		private QuestionFilter filterStructuralBK;
		private System.Windows.Forms.ContextMenuStrip mnuEditor;
		private OBMenuStripItem debugToolStripMenuItem;
		private OBMenuStripItem showHarmonyWarningsInToolStripMenuItem;

		#region Internal Controls

		public TTComponentSelectionEditor() : base()
		{
			InitializeComponent();

			// Rows, filter boxes and connector lines are added in the same order (socket adapter,
			// structural, foot), so each list's entries line up by position.
			Rows.Add(obRowSocketAdapter);
			Rows.Add(obRowBKStructural);
			Rows.Add(obRowFoot);

			FilterBoxes.Add(itrSocketAdapterFilter);
			FilterBoxes.Add(itrStructuralBKFilter);
			FilterBoxes.Add(itrFootFilter);

			// Each line runs from the middle of a row's right edge to the middle of its filter
			// box's left edge.
			FilterLineConnectors.Add(new AnchoredLine(obRowSocketAdapter, itrSocketAdapterFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
			FilterLineConnectors.Add(new AnchoredLine(obRowBKStructural, itrStructuralBKFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
			FilterLineConnectors.Add(new AnchoredLine(obRowFoot, itrFootFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));

			InitCI();
		}

		#region Initialization

		protected override void InitRowPopulators()
		{
			base.InitRowPopulators();

			// Each populator is bound to one row and to the component status of the same part,
			// with "StructuralComponentAssemblies", "SocketAdapterAssemblies" or "Feet" naming the
			// assembly set it shows.
			this.rpBKStructural = new AssemblyRowPopulator(this.obRowBKStructural, CurrentLimbBuild.StructuralBKComponentStatus, ImageCache, "articleNumber", "displayName", "StructuralComponentAssemblies", "imageCode");
			this.rpSocketAdapter = new AssemblyRowPopulator(this.obRowSocketAdapter, CurrentLimbBuild.SocketAdapterComponentStatus, ImageCache, "articleNumber", "displayName", "SocketAdapterAssemblies", "imageCode");
			this.rpFoot = new AssemblyRowPopulator(this.obRowFoot, CurrentLimbBuild.FootComponentStatus, ImageCache, "articleNumber", "displayName", "Feet", "imageCode");

			rpBKStructural.SeparateFilteredItems = true;
			rpSocketAdapter.SeparateFilteredItems = true;
			rpFoot.SeparateFilteredItems = true;

			rpSocketAdapter.DefaultImageTilt = 5;
			rpBKStructural.DefaultImageTilt = 5;
				
			// All three populators group equivalent assemblies by their "baseArticle" value.
			rpBKStructural.BaseKeyForEquivalents = "baseArticle";
			rpFoot.BaseKeyForEquivalents = "baseArticle";
			rpSocketAdapter.BaseKeyForEquivalents = "baseArticle";

			rpBKStructural.IndividuallyShowAssemblyItems = true;
			rpFoot.IndividuallyShowAssemblyItems = true;

			rpBKStructural.ImageNoneAvailable = ResNoImageAvailable;
			rpSocketAdapter.ImageNoneAvailable = ResNoImageAvailable;
			rpFoot.ImageNoneAvailable = ResNoImageAvailable;

			RowPopulators.Add(this.rpSocketAdapter);
			RowPopulators.Add(this.rpBKStructural);
			RowPopulators.Add(this.rpFoot);

			// Picture levels are stacked from socket adapter to foot, and the clearance indicator
			// measures the gap between the socket and foot levels.
			ComponentBuildPictureLevel socket = this.buildPicture.AddItem(CurrentLimbBuild.SocketAdapterComponentStatus, "SocketAdapterAssemblies", 5);
			ComponentBuildPictureLevel BKStructural = this.buildPicture.AddItem(CurrentLimbBuild.StructuralBKComponentStatus, "StructuralComponentAssemblies", 5);
			ComponentBuildPictureLevel foot = this.buildPicture.AddItem(CurrentLimbBuild.FootComponentStatus, "Feet", 0);

			this.socketFootClearanceIndicator = this.buildPicture.AddClearanceIndicator(socket, foot, "Socket Adapter to Foot");
		}


		protected override void TranslateUI()
		{
			base.TranslateUI ();

			obRowSocketAdapter.RowTitle = GetTranslation(20001);
			obRowBKStructural.RowTitle = GetTranslation(20004);
			obRowFoot.RowTitle = GetTranslation(20005);
		}


		public override bool JobDataToControlValues()
		{
			bool result = base.JobDataToControlValues ();

			// Missing job values default to 0. For example, MTPHeight 400 and MTPToDistalEnd 150
			// give a total clearance of 250, and the below-knee clearance starts at the same 250.
			// With neither value present, both are 0.
			int distalEnd = Convert.ToInt32(GetJobValue("MTPToDistalEnd", 0));
			int mtpHeight = Convert.ToInt32(GetJobValue("MTPHeight", 0));

			CurrentLimbBuild.TotalAvailableClearance = mtpHeight - distalEnd;
			CurrentLimbBuild.BKAvailableClearance = CurrentLimbBuild.TotalAvailableClearance;
			CurrentLimbBuild.PatientLimbLength = distalEnd;
			CurrentLimbBuild.DesignedSocketLength = Convert.ToInt32(GetJobValue("TTSocketLength", 0));
			// Sock and outer liner names come from the "Components" entry of the "Component
			// Selection" section, and default to an empty string.
			CurrentLimbBuild.SockName = (string)MyDataBlob.GetJobValue("Sock", "", "Component Selection", "Components");
			CurrentLimbBuild.OuterLinerName = (string)MyDataBlob.GetJobValue("outerLiner", "", "Component Selection", "Components");

			return result;
		}


		protected override void InitLimbBuildLoader()
		{
			this.LimbBuildLoader = new LowerLimbBuildLoader(MyDataBlob, CurrentLimbBuild);
		}
		#endregion

		#endregion

		#region Properties

		protected override void CreateNewLimbBuildInstance()
		{
			// The TTLimbBuild created here is what lets the CurrentLimbBuild accessor cast the
			// base property safely.
			CurrentLimbBuild = new TTLimbBuild(OSHandler, Language);
		}


		protected override void InitBasedOnLimbBuildInstance()
		{
			base.InitBasedOnLimbBuildInstance ();

			// These handlers receive the assembly lists for each row when the build reports that
			// the row needs repopulating.
			this.CurrentLimbBuild.SocketAdapterPopulationRequired += new PopulateComponentRow(CurrentLimbBuild_SocketAdapterPopulationRequired);
			this.CurrentLimbBuild.FootPopulationRequired += new PopulateComponentRow(currentLimbBuild_FootPopulationRequired);
			this.CurrentLimbBuild.StructuralBKPopulationRequired += new PopulateComponentRow(CurrentLimbBuild_StructuralBKPopulationRequired);

			// Each row's Tag holds the same component status its populator was given.
			this.obRowSocketAdapter.Tag = CurrentLimbBuild.SocketAdapterComponentStatus;
			this.obRowFoot.Tag = CurrentLimbBuild.FootComponentStatus;
			this.obRowBKStructural.Tag = CurrentLimbBuild.StructuralBKComponentStatus;
		}


		protected override void UpdateRowVisibility()
		{
			// The structural row and its filter are shown only once both a socket adapter and a
			// foot are chosen. If either has no current assembly, both are hidden.
			bool showBK = true;

			if (CurrentLimbBuild.SocketAdapterComponentStatus.CurrentAssembly == null)
				showBK = false;

			if (CurrentLimbBuild.FootComponentStatus.CurrentAssembly == null)
				showBK = false;

			this.FilterSocketAdapter.SetHighlight();
			// filterStructuralBK is created in PopulateStructuralBKFilter, so that must run before
			// this method.
			this.filterStructuralBK.SetHighlight();
			this.FilterFoot.SetHighlight();

			this.itrStructuralBKFilter.Visible = showBK;
			this.obRowBKStructural.Visible = showBK;
		}


		protected override void PopulateFilters()
		{
			PopulateSocketAdapterFilter(this.itrSocketAdapterFilter);
			PopulateStructuralBKFilter();
			PopulateFootFilter(this.itrFootFilter);
		}


		protected override bool SaveFilterSelections()
		{
			bool result = base.SaveFilterSelections();
			// The &= still evaluates the structural filter save after the base save fails, and the
			// result is false if either fails.
			result &= SaveFilterSelections(filterStructuralBK);
			return result;
		}


		protected override void LoadFilterSelections()
		{
			base.LoadFilterSelections ();
			LoadFilterSelections(this.filterStructuralBK);
		}
		#endregion

		#region Logic - Populate

		/// <summary>
		/// Initialize the StructuralComponent filter
		/// </summary>
		private void PopulateStructuralBKFilter()
		{
			// The filter and its FilterChanged subscription are created once, so repeated
			// population does not attach the handler twice.
			if (this.filterStructuralBK == null)
			{
				this.filterStructuralBK = QAHandler.CreateFilter("structural",this.itrStructuralBKFilter);
				this.filterStructuralBK.FilterChanged += new EventHandler(filter_FilterChanged);
			}
			// Base criteria and patient mobility are set before Refresh so the refreshed filter
			// reflects them.
			this.filterStructuralBK.BaseCriteria = CurrentLimbBuild.GetStructuralBKFilterCriteria();
			this.filterStructuralBK.PatientMobility = CurrentLimbBuild.PatientMobility;
			this.filterStructuralBK.Refresh();
			this.filterStructuralBK.TargetComponent = CurrentLimbBuild.StructuralBKComponentStatus;

			// The properties the filter needs are copied to the component status, so the build
			// knows what user filtering depends on.
			CurrentLimbBuild.StructuralBKComponentStatus.UserFilterRequiredProperties = filterStructuralBK.GetFilteringRequiredProperties();
		}
		

		/// <summary>
		/// Populate the list of prostesis feet
		/// </summary>
		/// <param name="assemblies"></param>
		private void PopulateFeet(ArrayList assemblies)
		{
			// When the flag is clear the row is left as it is, so the same population event does
			// no repeated work.
			if (!CurrentLimbBuild.FootComponentStatus.PopulationRequired)
				return;

			// The current assembly is passed so the populator can keep the existing choice in view
			// while the row is rebuilt.
			this.rpFoot.PopulateRow(assemblies, CurrentLimbBuild.FootComponentStatus.CurrentAssembly);

			CurrentLimbBuild.FootComponentStatus.PopulationRequired = false;
		}


		/// <summary>
		/// Populate the list of Socket Adapters
		/// </summary>
		/// <param name="assemblies"></param>
		protected virtual void PopulateSocketAdapters(ArrayList assemblies)
		{
			if (!CurrentLimbBuild.SocketAdapterComponentStatus.PopulationRequired)
				return;

			rpSocketAdapter.PopulateRow(assemblies, CurrentLimbBuild.SocketAdapterComponentStatus.CurrentAssembly);

			CurrentLimbBuild.SocketAdapterComponentStatus.PopulationRequired = false;
		}


		/// <summary>
		/// Populate BK structural components
		/// </summary>
		/// <param name="assemblies"></param>
		protected virtual void PopulateStructuralBK (ArrayList assemblies)
		{
			if (!CurrentLimbBuild.StructuralBKComponentStatus.PopulationRequired)
				return;

			rpBKStructural.PopulateRow(assemblies, CurrentLimbBuild.StructuralBKComponentStatus.CurrentAssembly);

			CurrentLimbBuild.StructuralBKComponentStatus.PopulationRequired = false;
		}

		#endregion

		#region Logic - Update

		/// <summary>
		/// Update the QA filters if required
		/// </summary>
		protected override void UpdateFilters()
		{
			base.UpdateFilters();
			// The structural filter is updated after the base filters, because that filter belongs
			// to this editor alone.
			UpdateStructuralBKFilter();
		}


		/// <summary>
		/// Update the filter indications if required
		/// </summary>
		protected override void UpdateFilterIndications()
		{
			base.UpdateFilterIndications();
			// This relies on filterStructuralBK having been created by PopulateFilters.
			this.filterStructuralBK.IndicateCurrentComponentProperties();
		}


		/// <summary>
		/// Update the StructuralComponent filter criteria
		/// </summary>
		private void UpdateStructuralBKFilter()
		{
			// The user's current answers become the criteria the build applies to structural
			// assemblies.
			CurrentLimbBuild.StructuralBKComponentStatus.UserFilterCriteria = this.filterStructuralBK.GetFilteringCriteria();
		}


		/// <summary>
		/// Update the clearance level
		/// </summary>
		protected override void UpdateClearance()
		{
			base.UpdateClearance ();
			// ClearanceRemaining is cast to int for the indicator's bottom difference.
			this.socketFootClearanceIndicator.BottomDifference = (int)CurrentLimbBuild.ClearanceRemaining;
		}


		/// <summary>
		/// Business rule enforcements
		/// </summary>
		protected override void ShowRowMessages()
		{
			base.ShowRowMessages ();
			ShowHarmonyRowMessage();
		}


		protected void ShowHarmonyRowMessage()
		{
			bool useHarmonyItems = false;
			
			// Harmony-only mode needs a build, a chosen socket article and the build's check to
			// return true. Any other case removes the warnings.
			if (CurrentLimbBuild != null 
				&& CurrentLimbBuild.SocketArticle != null 
				&& CurrentLimbBuild.CheckHarmonyComponentsRequired())
			{
				useHarmonyItems = true;
			}

			if (useHarmonyItems)
			{
				// The same "HarmonyOnly" key is used to add and remove the warning, so adding it
				// again does not show a second copy and removing it clears only this message.
				this.obRowSocketAdapter.AddWarningTextItem("HarmonyOnly", GetTranslation(22004, "Only components available in combination with the Harmony system are listed."));
				this.obRowFoot.AddWarningTextItem("HarmonyOnly", GetTranslation(22004, "Only components available in combination with the Harmony system are listed."));
			}
			else
			{
				this.obRowSocketAdapter.RemoveWarningTextItem("HarmonyOnly");
				this.obRowFoot.RemoveWarningTextItem("HarmonyOnly");
			}
		}

		#endregion

		#region Accessors


		protected override OBRowSelector BKStructuralRow
		{
			get { return this.obRowBKStructural; }
		}
		public override string MyName
		{
			get { return "TTComponentSelection"; }
		}


		/// <summary>
		/// The current prosthesis build that's being edited
		/// </summary>
		protected TTLimbBuild CurrentLimbBuild
		{
			// This cast throws if the base property holds a build of another type.
			get {return (TTLimbBuild)base.CurrentLimbBuild;}
			set {base.CurrentLimbBuild = value;}
		}


		protected override string LimbBuildPropertyName
		{
			get
			{
				return "TTLimbBuild";
			}
		}

		protected override OBRowSelector FootComponentRow
		{
			get {return this.obRowFoot;}
		}

		#endregion

		#region Event Handlers

		private void currentLimbBuild_FootPopulationRequired(object sender, PopulateComponentRowEventArgs e)
		{
			PopulateFeet(e.RowContents);
		}

		private void CurrentLimbBuild_StructuralBKPopulationRequired(object sender, PopulateComponentRowEventArgs e)
		{
			PopulateStructuralBK(e.RowContents);
		}

		private void CurrentLimbBuild_SocketAdapterPopulationRequired(object sender, PopulateComponentRowEventArgs e)
		{
			PopulateSocketAdapters(e.RowContents);
		}

		#endregion

		private void showHarmonyWarningsInToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Each click flips the menu item's checked state.
			showHarmonyWarningsInToolStripMenuItem.Checked = !showHarmonyWarningsInToolStripMenuItem.Checked;
		}
	}

}
