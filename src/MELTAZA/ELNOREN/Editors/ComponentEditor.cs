/*
 * Hosts the components tab of a limb-build editor. The left panel shows a picture of the build,
 * and the right panel holds rows of selectable items filled by row populators. Both are backed by
 * a LimbBuild kept in the data blob's state. Setup runs Initialise (settings and resize timer),
 * then JobDataToControlValues, which creates or reuses the QA handler and, on its first call,
 * fetches or creates the LimbBuild, loads it from the blob and wires the populators. Each
 * selection, check change or filter change goes through RefreshRows, which recomputes the build
 * and redraws icons, greying, tooltips, clearance and warnings in a fixed order. A compatibility
 * mode replaces both panels with a summary of imported selections until the user restarts
 * selection.
 */
namespace MELTAZA.ELNOREN.Editors
{
	using System;
	using System.Reflection;
	using System.Resources;
	using System.Drawing;
	using System.Collections;
	using System.Diagnostics;
	using System.ComponentModel;
	using System.Windows.Forms;
	using MELTAZA.CI;
	using MELTAZA.ELNOREN;
	using MELTAZA.ELNOREN.Forms;
	using MELTAZA.ELNOREN.Tools;
	using MELTAZA.ELNOREN.Data;
	using MELTAZA.ELNOREN.Forms.Controls;


	/// <exclude/>
	//Tells the system kernel that this editor should not be instantiated at kernel init time
	[LoadableEditorAttribute(false)]
	public class ComponentEditor : OptionSelectorEditor
	{
		/// <summary>
		/// Key of the row item that stands for an explicit "none" choice; PopulateIncompatibleIcons
		/// and SetMostRecentlySelectedItem test item keys against it.
		/// </summary>
		protected const string NONE_SELECTED_KEY = "explicitlyNone";

		protected const int IMAGE_TILT_VERTICAL = 0;
		protected const int IMAGE_TILT_ANGLED = 5;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Created lazily in JobDataToControlValues, either around a QAEngine already stored in the
		/// blob's state or from connection settings.
		/// </summary>
		private QAEngineHandler qaHandler;

		private System.Windows.Forms.ImageList ilStatusIcons;
		/// <summary>
		/// Keyed collection of greyed items with their reasons, rebuilt from scratch on every
		/// UpdateStatusIcons pass.
		/// </summary>
		private FunctionalIncompatibilityCollection				functionalIncompatibilities;

		private System.Resources.ResourceManager resourceManager;

		private System.Drawing.Image resImageNoneAvailable;

		/// <summary>
		/// OBRowSelector controls; PopulateIncompatibleIcons expects each row's Tag to be the
		/// ComponentStatus it shows.
		/// </summary>
		private System.Collections.ArrayList					rows;
		/// <summary>
		/// RowPopulator instances; Attach/DetachRowPopulatorEventHandlers and
		/// TranslateRowPopulators walk this list.
		/// </summary>
		private System.Collections.ArrayList					rowPopulators;

		/// <summary>
		/// Interrogator filter boxes, styled and registered with filterResizer in InitCI.
		/// </summary>
		private System.Collections.ArrayList		filterBoxes;

		/// <summary>
		/// AnchoredLine connectors, hidden while a resize is pending and re-anchored when the
		/// resize timer fires.
		/// </summary>
		private System.Collections.ArrayList		filterLineConnectors;

		/// <summary>
		/// Image list the status icons are taken from by index; starts as ilStatusIcons and can be
		/// swapped through ILIconSource.
		/// </summary>
		private System.Windows.Forms.ImageList ilIconSource;

		// component docking panels
		protected MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel obhpProsthesis;
		protected MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel obhpComponents;
		private System.Windows.Forms.ImageList imageList1;
		private System.Collections.Hashtable loadedImages;
		/// <summary>
		/// Single viewer for the imported-components text, reused while not disposed and closed
		/// when the tab becomes inactive.
		/// </summary>
		private MELTAZA.ELNOREN.Forms.FrmTextViewer		componentInfoViewer;

		/// <summary>
		/// The build every refresh, validation and save works on; accessed through CurrentLimbBuild
		/// and shared with the blob state under LimbBuildPropertyName.
		/// </summary>
		private LimbBuild currentBuild;
		private LimbBuildLoader	limbBuildLoader;

		private OSImageCache imageCache;

		protected ComponentBuildPicture buildPicture;

		// these resizers are set in InitCI
		private EqualDistributionResizer			rowResizer;
		/// <summary>
		/// Both resizers are built from the components panel's ClientSize and later resized to at
		/// least its AutoScrollMinSize height.
		/// </summary>
		private EqualDistributionResizer			filterResizer;

		// show/hide various icons/indicators.  set from the application settings.
		private bool showUserFilterIcons;
		/// <summary>
		/// When true the build itself deselects items that fail clearance; copied into the build in
		/// InitBasedOnLimbBuildInstance.
		/// </summary>
		private bool deselectClearanceIncompatibilities;
		/// <summary>
		/// When true, items a user filter lets through get a "filteredInByUser" tick icon.
		/// </summary>
		private bool tickFilteredInItems;
		/// <summary>
		/// Read from job data on every JobDataToControlValues; while true RefreshRows shows only
		/// the summary.
		/// </summary>
		private bool compatibilityMode;

		/// <summary>
		/// Debounce timer: each resize restarts it, so layout work runs once, 500 ms after the last
		/// resize.
		/// </summary>
		private System.Windows.Forms.Timer resizeTimer;
		/// <summary>
		/// Re-entry guard for resizeTimer_Tick.
		/// </summary>
		private bool resizing = false;
		protected System.Windows.Forms.ToolTip ttMain;

		/// <summary>
		/// The three handler fields keep the exact delegate instances added to the populators so
		/// DetachRowPopulatorEventHandlers can remove those same instances.
		/// </summary>
		private MELTAZA.ELNOREN.Forms.Controls.ItemSelectedEventHandler rowItemSelectedEventHandlerInstance;
		private ComponentCompatibilityModeSummary compatibilityModeSummary;
		private System.Windows.Forms.Button btnRevertToImportedComponents;
		private System.Windows.Forms.Button btnShowImportedComponents;
		private System.Windows.Forms.ContextMenuStrip mnuStripEditor;
		private OBMenuStripItem mnuDebug;
		private OBMenuStripItem mnuDebugShowComponentInfo;
		private OBMenuStripItem mnuDebugIncludeArticleSystemHeights;

		private MELTAZA.ELNOREN.Forms.Controls.ItemSelectedEventHandler moreInfoItemSelectedEventHandlerInstance;
		private System.EventHandler rowCheckedChangedEventHandlerInstance;

		/// <summary>
		/// While true, checked-state changes from rows do not trigger RefreshRows, so a batch of
		/// row changes does not refresh once per row.
		/// </summary>
		private bool changingActiveStatusOfRows = false;
		/// <summary>
		/// When true RefreshRows skips all querying; BecomeActive sets it back to false.
		/// </summary>
		private bool suppressQueries = false;

		protected System.Windows.Forms.ImageList ilSideIconsLeft;
		protected System.Windows.Forms.ImageList ilSideIconsRight;
		protected System.Windows.Forms.TextBox txtGeneralWarnings;

		/// <summary>
		/// Shown in the splash screen during refresh progress; replaced by its translation in
		/// TranslateUI.
		/// </summary>
		private string refreshingListText = "Refreshing component lists";

		/// <summary>
		/// Sequence number written to the performance log, post-incremented once per logged
		/// refresh.
		/// </summary>
		private int refreshRowsCount = 1;
		private OBMenuStripItem mnuDebugComponentSearch;
		private OBMenuStripItem mnuDebugflipImagesInPreviewWhenShowingRight;

		public ComponentEditor()
		{
			// Must run first: buildPicture, ilStatusIcons and the other controls used below are
			// created there.
			InitializeComponent();

			rows							= new ArrayList();
			rowPopulators					= new ArrayList();
			filterBoxes						= new ArrayList();
			filterLineConnectors			= new ArrayList();
			functionalIncompatibilities 	= new FunctionalIncompatibilityCollection();

			// create a new resouce manager
			try
			{
				// A missing resource set is swallowed, leaving resImageNoneAvailable null.
				resourceManager				= new System.Resources.ResourceManager("MELTAZA.CAFS.Editors.componentResources", this.GetType().Assembly);
				resImageNoneAvailable		= (Image)resourceManager.GetObject("noImageAvailable");
			}
			catch (MissingManifestResourceException)
			{
			}

			// Status icons default to the designer's ilStatusIcons; derived editors can supply
			// another list through ILIconSource.
			ilIconSource					= ilStatusIcons;
			loadedImages					= new Hashtable();

			imageCache						= new OSImageCache(OSHandler);
			// The picture shares this editor's cache rather than keeping its own.
			buildPicture.ImageCache			= ImageCache;
		}

		protected override void	Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Handlers are detached before the populator list is cleared, since detaching
					// walks RowPopulators.
					DetachRowPopulatorEventHandlers();
					rowPopulators.Clear();
					rows.Clear();
					FilterBoxes.Clear();
					FilterLineConnectors.Clear();
					loadedImages.Clear();

					imageCache						= null;

					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose( disposing );
				}
			}
		}

		
		protected virtual void InitCI()
		{
			double itemMaxProportion = 0;
			if (AppSettings != null)
			{
				// A setting of 0 (also the default) leaves each row's own item proportion
				// untouched, because only positive values are applied below.
				itemMaxProportion = AppSettings.getMachineSettingFloat("MaxRowItemProportion", 0);
			}
			// Separate resizers for rows and filter boxes, each starting from the panel's current
			// client size.
			rowResizer = new EqualDistributionResizer(obhpComponents.ClientSize, true);
			filterResizer = new EqualDistributionResizer(obhpComponents.ClientSize, true);
			
			//prepare the row resizers
			foreach (MELTAZA.ELNOREN.Forms.Controls.OBRowSelector row in this.Rows)
			{
				// Every row gets the shared selection colours and header font and is registered
				// with rowResizer, which later spreads the available height across them.
				row.SelectedBackColor					= OBColor.ComponentSelectionHighlight;
				row.SelectedForeColor					= OBColor.ComponentSelectionForeColor;
				row.HoverHighlightColor					= OBColor.ComponentHoverHighlight;

				row.Font								= OBFont.ComponentRowHeader;
				row.ForeColor							= OBColor.ComponentSelectionRowHeaderForeColor;

				if (itemMaxProportion > 0)
				{
					row.ItemMaxProportionOfOriginal = itemMaxProportion;
				}
				rowResizer.AddControl(row);
			}

			foreach (Interrogator filterBox in this.filterBoxes)
			{
				// Filter boxes get fixed whitespace borders of 8 (top/bottom), 3 (left/right) and
				// a 1-pixel vertical gap, then join filterResizer.
				filterBox.BackColor							= OBColor.FilterBoxBack;
				filterBox.ForeColor							= OBColor.FilterBoxFore;
				filterBox.WhitespaceBorderTopBottom			= 8;
				filterBox.WhitespaceBorderLeftRight			= 3;
				filterBox.WhitespaceVerticalGap				= 1;

				filterResizer.AddControl(filterBox);
			}

			// Both docked panels take header and body colours from the shared OBColor palette.
			obhpComponents.HeaderBackColor			= OBColor.HeaderPanelBack;
			obhpComponents.HeaderTextColor				= OBColor.HeaderPanelFore;

			obhpProsthesis.HeaderBackColor				= OBColor.HeaderPanelBack;
			obhpProsthesis.HeaderTextColor				= OBColor.HeaderPanelFore;

			obhpComponents.BackColor				= OBColor.EditorBackColor;
			obhpComponents.ForeColor				= OBColor.EditorTextColor;

			obhpProsthesis.BackColor					= OBColor.EditorBackColor;
			obhpProsthesis.ForeColor					= OBColor.EditorTextColor;
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentEditor));
			this.ilStatusIcons = new System.Windows.Forms.ImageList(this.components);
			this.obhpProsthesis = new MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel();
			this.btnRevertToImportedComponents = new System.Windows.Forms.Button();
			this.btnShowImportedComponents = new System.Windows.Forms.Button();
			this.buildPicture = new MELTAZA.ELNOREN.Forms.Controls.ComponentBuildPicture();
			this.obhpComponents = new MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel();
			this.txtGeneralWarnings = new System.Windows.Forms.TextBox();
			this.compatibilityModeSummary = new MELTAZA.ELNOREN.Editors.ComponentCompatibilityModeSummary();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.ttMain = new System.Windows.Forms.ToolTip(this.components);
			this.mnuStripEditor = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuDebug = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.mnuDebugShowComponentInfo = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.mnuDebugIncludeArticleSystemHeights = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.mnuDebugComponentSearch = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.ilSideIconsLeft = new System.Windows.Forms.ImageList(this.components);
			this.ilSideIconsRight = new System.Windows.Forms.ImageList(this.components);
			this.mnuDebugflipImagesInPreviewWhenShowingRight = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.obhpProsthesis.SuspendLayout();
			this.obhpComponents.SuspendLayout();
			this.mnuStripEditor.SuspendLayout();
			this.SuspendLayout();
			// 
			// ilStatusIcons
			// 
			this.ilStatusIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilStatusIcons.ImageStream")));
			this.ilStatusIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.ilStatusIcons.Images.SetKeyName(0, "");
			this.ilStatusIcons.Images.SetKeyName(1, "");
			this.ilStatusIcons.Images.SetKeyName(2, "");
			this.ilStatusIcons.Images.SetKeyName(3, "");
			this.ilStatusIcons.Images.SetKeyName(4, "");
			this.ilStatusIcons.Images.SetKeyName(5, "");
			this.ilStatusIcons.Images.SetKeyName(6, "");
			this.ilStatusIcons.Images.SetKeyName(7, "");
			// 
			// obhpProhesis
			// 
			this.obhpProsthesis.Controls.Add(this.btnRevertToImportedComponents);
			this.obhpProsthesis.Controls.Add(this.btnShowImportedComponents);
			this.obhpProsthesis.Controls.Add(this.buildPicture);
			this.obhpProsthesis.Dock = System.Windows.Forms.DockStyle.Left;
			this.obhpProsthesis.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
			this.obhpProsthesis.HeaderText = "Prosthesis";
			this.obhpProsthesis.HeaderTextColor = System.Drawing.Color.White;
			this.obhpProsthesis.Location = new System.Drawing.Point(0, 0);
			this.obhpProsthesis.Name = "obhpProsthesis";
			this.obhpProsthesis.Size = new System.Drawing.Size(208, 608);
			this.obhpProsthesis.TabIndex = 0;
			// 
			// btnRevertToImportedComponents
			// 
			this.btnRevertToImportedComponents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRevertToImportedComponents.Location = new System.Drawing.Point(8, 558);
			this.btnRevertToImportedComponents.Name = "btnRevertToImportedComponents";
			this.btnRevertToImportedComponents.Size = new System.Drawing.Size(192, 42);
			this.btnRevertToImportedComponents.TabIndex = 3;
			this.btnRevertToImportedComponents.Text = "Revert to Imported Components";
			this.btnRevertToImportedComponents.UseVisualStyleBackColor = true;
			this.btnRevertToImportedComponents.Visible = false;
			this.btnRevertToImportedComponents.Click += new System.EventHandler(this.btnRevertToImportedComponents_Click);
			// 
			// btnShowImportedComponents
			// 
			this.btnShowImportedComponents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnShowImportedComponents.Location = new System.Drawing.Point(8, 509);
			this.btnShowImportedComponents.Name = "btnShowImportedComponents";
			this.btnShowImportedComponents.Size = new System.Drawing.Size(192, 43);
			this.btnShowImportedComponents.TabIndex = 3;
			this.btnShowImportedComponents.Text = "Show Imported Components List";
			this.btnShowImportedComponents.UseVisualStyleBackColor = true;
			this.btnShowImportedComponents.Visible = false;
			this.btnShowImportedComponents.Click += new System.EventHandler(this.btnShowImportedComponents_Click);
			// 
			// buildPicture
			// 
			this.buildPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.buildPicture.FlipImages = false;
			this.buildPicture.ImageCache = null;
			this.buildPicture.Location = new System.Drawing.Point(8, 24);
			this.buildPicture.Name = "buildPicture";
			this.buildPicture.PatientText = "Patient";
			this.buildPicture.ProsthesisText = "Prosthesis";
			this.buildPicture.ShowClearanceIndicators = true;
			this.buildPicture.Size = new System.Drawing.Size(192, 576);
			this.buildPicture.TabIndex = 3;
			this.buildPicture.MouseLeave += new System.EventHandler(this.buildPicture_MouseLeave);
			this.buildPicture.Click += new System.EventHandler(this.buildPicture_Click);
			// 
			// obhpComponents
			// 
			this.obhpComponents.AllowResize = false;
			this.obhpComponents.AutoScroll = true;
			this.obhpComponents.AutoScrollMinSize = new System.Drawing.Size(744, 608);
			this.obhpComponents.Controls.Add(this.txtGeneralWarnings);
			this.obhpComponents.Dock = System.Windows.Forms.DockStyle.Fill;
			this.obhpComponents.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
			this.obhpComponents.HeaderText = "Components";
			this.obhpComponents.HeaderTextColor = System.Drawing.Color.White;
			this.obhpComponents.Location = new System.Drawing.Point(208, 0);
			this.obhpComponents.Name = "obhpComponents";
			this.obhpComponents.ShowSeparatorBar = false;
			this.obhpComponents.Size = new System.Drawing.Size(744, 608);
			this.obhpComponents.TabIndex = 1;
			this.obhpComponents.Layout += new System.Windows.Forms.LayoutEventHandler(this.obhpComponents_Layout);
			this.obhpComponents.Scroll += new MELTAZA.ELNOREN.Forms.Controls.OBScrollEventHandler(this.obhpComponents_Scroll);
			this.obhpComponents.Resize += new System.EventHandler(this.obhpComponents_Resize);
			// 
			// txtGeneralWarnings
			// 
			this.txtGeneralWarnings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtGeneralWarnings.BackColor = System.Drawing.SystemColors.Info;
			this.txtGeneralWarnings.Cursor = System.Windows.Forms.Cursors.Default;
			this.txtGeneralWarnings.ForeColor = System.Drawing.SystemColors.InfoText;
			this.txtGeneralWarnings.Location = new System.Drawing.Point(403, 0);
			this.txtGeneralWarnings.Multiline = true;
			this.txtGeneralWarnings.Name = "txtGeneralWarnings";
			this.txtGeneralWarnings.ReadOnly = true;
			this.txtGeneralWarnings.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtGeneralWarnings.Size = new System.Drawing.Size(341, 47);
			this.txtGeneralWarnings.TabIndex = 3;
			this.txtGeneralWarnings.Visible = false;
			// 
			// compatibilityModeSummary
			// 
			this.compatibilityModeSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.compatibilityModeSummary.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.compatibilityModeSummary.ButtonText = "Restart Component Selection";
			this.compatibilityModeSummary.DiscontinuedText = "DISCONTINUED";
			this.compatibilityModeSummary.ExplanationText = resources.GetString("compatibilityModeSummary.ExplanationText");
			this.compatibilityModeSummary.ListHeadingText = "Imported Component Selections";
			this.compatibilityModeSummary.Location = new System.Drawing.Point(68, 60);
			this.compatibilityModeSummary.Name = "compatibilityModeSummary";
			this.compatibilityModeSummary.Size = new System.Drawing.Size(746, 474);
			this.compatibilityModeSummary.TabIndex = 3;
			this.compatibilityModeSummary.TitleText = "Compatibility Mode";
			this.compatibilityModeSummary.Visible = false;
			this.compatibilityModeSummary.RestartComponentSelectionRequested += new System.EventHandler(this.compatibilityModeSummary_RestartComponentSelectionRequested);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			this.imageList1.Images.SetKeyName(3, "");
			this.imageList1.Images.SetKeyName(4, "");
			this.imageList1.Images.SetKeyName(5, "");
			// 
			// mnuStripEditor
			// 
			this.mnuStripEditor.AllowMerge = false;
			this.mnuStripEditor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDebug});
			this.mnuStripEditor.Name = "mnuStripEditor";
			this.mnuStripEditor.Size = new System.Drawing.Size(153, 48);
			// 
			// mnuDebug
			// 
			this.mnuDebug.DirectlyAccessible = true;
			this.mnuDebug.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDebugShowComponentInfo,
            this.mnuDebugIncludeArticleSystemHeights,
            this.mnuDebugComponentSearch,
            this.mnuDebugflipImagesInPreviewWhenShowingRight});
			this.mnuDebug.GlobalMenuName = "Debug";
			this.mnuDebug.IsPermanent = false;
			this.mnuDebug.Name = "mnuDebug";
			this.mnuDebug.Size = new System.Drawing.Size(152, 22);
			this.mnuDebug.Text = "&Debug";
			this.mnuDebug.Visible = false;
			// 
			// mnuDebugShowComponentInfo
			// 
			this.mnuDebugShowComponentInfo.DirectlyAccessible = true;
			this.mnuDebugShowComponentInfo.GlobalMenuName = "DebugShowComponentInfo";
			this.mnuDebugShowComponentInfo.IsPermanent = false;
			this.mnuDebugShowComponentInfo.Name = "mnuDebugShowComponentInfo";
			this.mnuDebugShowComponentInfo.Size = new System.Drawing.Size(288, 22);
			this.mnuDebugShowComponentInfo.Text = "&Show Component Information";
			this.mnuDebugShowComponentInfo.Click += new System.EventHandler(this.mnuDebugShowComponentInfo_Click);
			// 
			// mnuDebugIncludeArticleSystemHeights
			// 
			this.mnuDebugIncludeArticleSystemHeights.DirectlyAccessible = true;
			this.mnuDebugIncludeArticleSystemHeights.GlobalMenuName = "DebugIncludeSystemHeights";
			this.mnuDebugIncludeArticleSystemHeights.IsPermanent = false;
			this.mnuDebugIncludeArticleSystemHeights.Name = "mnuDebugIncludeArticleSystemHeights";
			this.mnuDebugIncludeArticleSystemHeights.Size = new System.Drawing.Size(288, 22);
			this.mnuDebugIncludeArticleSystemHeights.Text = "&Include Article System Heights";
			this.mnuDebugIncludeArticleSystemHeights.Click += new System.EventHandler(this.mnuDebugIncludeArticleSystemHeights_Click);
			// 
			// mnuDebugComponentSearch
			// 
			this.mnuDebugComponentSearch.DirectlyAccessible = true;
			this.mnuDebugComponentSearch.GlobalMenuName = "DebugComponentSearch";
			this.mnuDebugComponentSearch.IsPermanent = false;
			this.mnuDebugComponentSearch.Name = "mnuDebugComponentSearch";
			this.mnuDebugComponentSearch.Size = new System.Drawing.Size(288, 22);
			this.mnuDebugComponentSearch.Text = "Component Search";
			this.mnuDebugComponentSearch.Click += new System.EventHandler(this.mnuDebugComponentSearch_Click);
			// 
			// ilSideIconsLeft
			// 
			this.ilSideIconsLeft.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSideIconsLeft.ImageStream")));
			this.ilSideIconsLeft.TransparentColor = System.Drawing.Color.Transparent;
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
			this.ilSideIconsRight.TransparentColor = System.Drawing.Color.Transparent;
			this.ilSideIconsRight.Images.SetKeyName(0, "english");
			this.ilSideIconsRight.Images.SetKeyName(1, "deutsch");
			this.ilSideIconsRight.Images.SetKeyName(2, "italiano");
			this.ilSideIconsRight.Images.SetKeyName(3, "français");
			this.ilSideIconsRight.Images.SetKeyName(4, "español");
			this.ilSideIconsRight.Images.SetKeyName(5, "svenska");
			this.ilSideIconsRight.Images.SetKeyName(6, "türkçe");
			this.ilSideIconsRight.Images.SetKeyName(7, "nederlands");
			// 
			// mnuDebugflipImagesInPreviewWhenShowingRight
			// 
			this.mnuDebugflipImagesInPreviewWhenShowingRight.DirectlyAccessible = true;
			this.mnuDebugflipImagesInPreviewWhenShowingRight.GlobalMenuName = "DebugFlipImagesInPreviewForRight";
			this.mnuDebugflipImagesInPreviewWhenShowingRight.IsPermanent = false;
			this.mnuDebugflipImagesInPreviewWhenShowingRight.Name = "mnuDebugflipImagesInPreviewWhenShowingRight";
			this.mnuDebugflipImagesInPreviewWhenShowingRight.Size = new System.Drawing.Size(288, 22);
			this.mnuDebugflipImagesInPreviewWhenShowingRight.Text = "Flip images in preview when showing Right";
			this.mnuDebugflipImagesInPreviewWhenShowingRight.Click += new System.EventHandler(this.mnuDebugflipImagesInPreviewWhenShowingRight_Click);
			// 
			// ComponentEditor
			// 
			this.Controls.Add(this.compatibilityModeSummary);
			this.Controls.Add(this.obhpComponents);
			this.Controls.Add(this.obhpProsthesis);
			this.EditorMenu = this.mnuStripEditor;
			this.Font = new System.Drawing.Font("Arial", 9F);
			this.Name = "ComponentEditor";
			this.Size = new System.Drawing.Size(952, 608);
			this.obhpProsthesis.ResumeLayout(false);
			this.obhpComponents.ResumeLayout(false);
			this.obhpComponents.PerformLayout();
			this.mnuStripEditor.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public override bool SetDataBlob(IDataAccessible whichDataBlob)
		{
			// The job flag is set only when the base class accepts the blob.
			bool wasSet = base.SetDataBlob(whichDataBlob);
			if (wasSet)
			{
				SetJobValue("ComponentSelectionEnabled", true);
			}
				return(wasSet);
		}

		/// <summary>
		/// See <see cref="MELTAZA.CAFS.OBTranslator.TranslateUI"/> for details about this method
		/// </summary>
		protected override void TranslateUI()
		{
			// The second argument of GetTranslation calls below is fallback text; the calls with
			// only an ID have none.
			base.TranslateUI();

			//Fill the dockable panel headers
			obhpComponents.HeaderText		= GetTranslation(10000);
			obhpProsthesis.HeaderText	= GetTranslation(10001);

			btnRevertToImportedComponents.Text = GetTranslation(80008, "Revert to Imported Components");
			btnShowImportedComponents.Text		= GetTranslation(80009, "Show Imported Components List");

			ErrMsgConnectingToDBProblem		= GetTranslation(90400, "Error connecting to component selection databases");
			ErrMsgConnectingToDBSolution	= GetTranslation(90401, "- If you access the EasySelect component databases over a network, ensure that your computer is correctly connected" + 
				Environment.NewLine + "- If you do not access the databases across a network, reinstalling the software may solve this problem.");
			
			refreshingListText				= GetTranslation(2000, "Refreshing component lists");


			// Populators are retranslated last so their none/discontinued/retrieving texts follow
			// a language change.
			TranslateRowPopulators();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!DesignMode)
			{
				// Starts the first debounced layout pass once the control is loaded; needs
				// resizeTimer, which InitialiseEditor creates.
				StartResizeTimer();
			}
		}

		protected void StartResizeTimer()
		{
			// Connectors are hidden until resizeTimer_Tick repositions them, and Stop then Start
			// restarts the 500 ms countdown on every call.
			HideConnectors();
			resizeTimer.Stop();
			resizeTimer.Start();
		}

		public override string Language
		{
			get
			{
				return base.Language;
			}
			set
			{
				// The build gets the new language too, so its own text stays in step with the
				// editor.
				base.Language = value;
				if (CurrentLimbBuild != null)
				{
					CurrentLimbBuild.Language = value;
				}
			}
		}

		protected virtual void InitLimbBuild()
		{
			// Records whether a build already existed so the one-time setup below runs only for a
			// new build.
			bool alreadySetUp = false;
			if (CurrentLimbBuild != null)
			{
				alreadySetUp = true;
			}

			if (CurrentLimbBuild == null)
			{
				// Reuses a build already stored in the blob state; otherwise creates one and
				// stores it so later calls find the same instance.
				if (MyDataBlob.StateValueExists(LimbBuildPropertyName))
				{
					CurrentLimbBuild = (LimbBuild) GetStateValue(LimbBuildPropertyName);
				}
				else
				{
					CreateNewLimbBuildInstance();
					SetStateValue(LimbBuildPropertyName, CurrentLimbBuild);
				}
				
				// Country and the debug system-heights flag are copied on creation; later
				// debug-menu toggles are pushed by mnuDebugIncludeArticleSystemHeights_Click.
				CurrentLimbBuild.CountryID = CountryID;
				CurrentLimbBuild.IncludeArticleSystemHeights	=	mnuDebugIncludeArticleSystemHeights.Checked;
			
				// Progress and catalogue events are subscribed only for a build obtained here,
				// which keeps one subscription per build.
				CurrentLimbBuild.Progress += new RefreshProgressEventHandler(CurrentLimbBuild_Progress);
				CurrentLimbBuild.CatalogueInfoLoaded += new ComponentActionEventHandler(CurrentLimbBuild_CatalogueInfoLoaded);
			}

			if (!alreadySetUp)
			{
				// One-time setup: picture, clearance behaviour and filter descriptions
				// (InitBasedOnLimbBuildInstance), then the article name extender.
				InitBasedOnLimbBuildInstance();
				CurrentLimbBuild.InitArticleNameExtender(MyDataBlob);

				// Socket design mode takes socket adapters valid for socket design (ESSocket).
				// Otherwise the full limb is built on the measured socket (ESMeasure). The choice
				// is made once, when the build is first set up.
				bool socketModeEnabled	= (bool) GetJobValue("SocketDesignEnabled", false);
				if (socketModeEnabled)
				{
					CurrentLimbBuild.ESMode				= Enums.ESMode.ESSocket;
				}
				else
				{
					CurrentLimbBuild.ESMode				= Enums.ESMode.ESMeasure;
				}
			}

		}

		protected virtual void CreateNewLimbBuildInstance()
		{
			// Derived editors can override this to create a different build type; InitLimbBuild
			// stores whatever it assigns.
			CurrentLimbBuild = new LimbBuild(OSHandler, Language);
		}

		protected virtual void InitLimbBuildLoader()
		{
			// The loader captures the current build, so it must be created after InitLimbBuild has
			// set CurrentLimbBuild.
			LimbBuildLoader = new LimbBuildLoader(MyDataBlob, CurrentLimbBuild);
		}

		/// <summary>
		/// Set various settings of the RowPopulators, and the rows that they will be adding items to
		/// </summary>
		protected virtual void InitRowPopulators()
		{
		}

		protected virtual void InitComponentBuildPicture()
		{
			// Guarded because derived layouts may not have a picture control.
			if (buildPicture != null)
			{
				buildPicture.Font = OBFont.ComponentDimension;
			}
		}

		private void AttachRowPopulatorEventHandlers()
		{
			// Fresh delegate instances are stored in fields so Detach can later remove exactly
			// these; calling this twice would leave the first set attached, which is why
			// JobDataToControlValues calls it only for a new build.
			rowItemSelectedEventHandlerInstance									= new ItemSelectedEventHandler(rowPopulator_RowItemSelected);
			moreInfoItemSelectedEventHandlerInstance							= new ItemSelectedEventHandler(rowPopulator_ItemMoreInfoSelected);
			rowCheckedChangedEventHandlerInstance								= new EventHandler(rowPopulator_CheckedChanged);
		
			foreach (RowPopulator rp in RowPopulators)
			{
				rp.RowItemSelected			+= rowItemSelectedEventHandlerInstance;
				rp.ItemMoreInfoSelected		+= moreInfoItemSelectedEventHandlerInstance;
				rp.CheckedChanged			+= rowCheckedChangedEventHandlerInstance;
			}
		}

		private void DetachRowPopulatorEventHandlers()
		{
			// A null rowItemSelectedEventHandlerInstance means Attach never ran, so there is
			// nothing to remove.
			if (rowItemSelectedEventHandlerInstance != null && RowPopulators != null)
			{
				foreach (RowPopulator rp in RowPopulators)
				{
					rp.RowItemSelected			-= rowItemSelectedEventHandlerInstance;
					rp.ItemMoreInfoSelected		-= moreInfoItemSelectedEventHandlerInstance;
					rp.CheckedChanged			-= rowCheckedChangedEventHandlerInstance;
				}
			}
		}

		protected virtual void UninitRowPopulators()
		{
		}

		protected virtual void TranslateRowPopulators()
		{
			if (RowPopulators != null)
			{
				foreach (RowPopulator rp in RowPopulators)
				{
					// Each populator gets the same set of texts; the retrieving message is two
					// translated lines joined with a newline.
					rp.NoneText						=	GetTranslation(22000);
					rp.OtherManufacturerText		=	GetTranslation(22001);
					rp.NoneAvailableText			=	GetTranslation(22002);
					rp.DiscontinuedText				=	GetTranslation(80010, "DISCONTINUED");
					rp.RetrievingInformationText	=	GetTranslation(22005, "Retrieving information.") + 
														Environment.NewLine + GetTranslation(22006, "Please try again in a few seconds...");
				}
			}
		}

		public override bool ControlValuesToJobData()
		{
			// Uses &= rather than &&, so every save step runs even after an earlier one fails; the
			// result is true only if all three succeed.
			bool wasSuccessful		= base.ControlValuesToJobData();

			wasSuccessful			&= FillBlobWithComponentInfo();

			wasSuccessful			&= SaveFilterSelections();

			return wasSuccessful;
		}

		protected override void GenerateThumbnail()
		{
			// The bitmap has the editor's size, with the picture drawn centred: at 952x608 and a
			// 192x576 picture the rectangle starts at x=(952-192)/2=380 and y=(608-576)/2=16.
			Bitmap thumb = new Bitmap(Width, Height);
			buildPicture.DrawToBitmap(thumb, new Rectangle((Width - buildPicture.Width)/2, (Height - buildPicture.Height)/2, buildPicture.Width, buildPicture.Height));
			Thumbnail = thumb;
		}

		public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
		{
			// Checks here only downgrade a status that is not already Invalid.
			ValidStatus status = base.ControlValuesValid(controls);
			if (status != ValidStatus.Invalid)
			{
				// In show-all mode the detailed incompatibility check decides. A user-filter cause
				// (UserFilter) alone does not make the tab incomplete, since the user chose to
				// hide those items.
				if (currentBuild.ShowAll)
				{
					// Any cause other than None or UserFilter makes the tab Incomplete; Incomplete
					// gets the "not fully specified" message and every other cause the
					// "incompatible" one.
					IncompatibilityCause reason = CurrentLimbBuild.CheckComponentIncompatibilities();
					if (reason != IncompatibilityCause.None && reason != IncompatibilityCause.UserFilter)
					{
						if (reason == IncompatibilityCause.Incomplete)
						{
							controls.AddInvalidElement(null, GetTranslation(90001, "The prosthesis is not fully specified"), ValidStatus.Incomplete);
						}
						else
						{
							controls.AddInvalidElement(null, GetTranslation(90201, "The specified component selections are incompatible"), ValidStatus.Incomplete);
						}
						status = ValidStatus.Incomplete;
					}
				}
				else if (!CurrentLimbBuild.BuildConnectsCompletely)
				{
					// Outside show-all mode the only test is whether the build connects from end
					// to end.
					status = ValidStatus.Incomplete;
					controls.AddInvalidElement(GetTranslation(90001));
				}
			}
			return status;
		}

		protected override ValidStatus LocalJobDataValid(IInvalidElementCollection controls)
		{
			// In socket design mode the local data is always Valid.
			ValidStatus localStatus = ValidStatus.Valid;

			bool socketModeEnabled	= (bool) GetJobValue("SocketDesignEnabled", false);
			if (!socketModeEnabled)
			{
				if (currentBuild == null)
				{
					// Before a build exists, the status last recorded for this editor (keyed by
					// MyName) is used, defaulting to Incomplete.
					ValidStatus eStatus = (ValidStatus) GetJobValue("CurrentEditorStatus", ValidStatus.Incomplete, "EditorStatus", MyName);
					localStatus = eStatus;
				}
				else
				{
					if (!CurrentLimbBuild.BuildConnectsCompletely)
					{
						localStatus = ValidStatus.Incomplete;
					}
				}
			}
			return localStatus;
		}

		public override void BecomeActive(string previousActiveTabName)
		{
			base.BecomeActive(previousActiveTabName);
			// Re-enables queries on every activation so RefreshRows can query the build again.
			SuppressQueries = false;
		}

		public override void BecomeInactive(string nextActiveTabName)
		{
			base.BecomeInactive(nextActiveTabName);
			// Stops build queries still running when the user leaves the tab.
			CurrentLimbBuild.AbortOngoingQueries();

			// Closes the imported-components viewer only when it exists, is not disposed and is
			// showing.
			if (componentInfoViewer != null && !componentInfoViewer.IsDisposed && componentInfoViewer.Visible)
			{
				componentInfoViewer.Close();
			}
		}

		private void InitialiseEditor()
		{
			if (!DesignMode)
			{
				if (AppSettings != null)
				{
					// Without AppSettings these three flags keep their field default of false, not
					// the defaults given here.
					showUserFilterIcons					= AppSettings.getMachineSettingBoolean("ShowUserFilterIcons", false);
					deselectClearanceIncompatibilities	= AppSettings.getMachineSettingBoolean("DeselectClearanceIncompatibilities", true);
					tickFilteredInItems					= AppSettings.getMachineSettingBoolean("TickFilteredInItems", true);
				}

				// The timer is created only outside design mode, matching the DesignMode checks
				// around StartResizeTimer.
				this.resizeTimer						= new Timer();
				this.resizeTimer.Enabled				= false;
				this.resizeTimer.Interval				= 500;				// 0.5 seconds
				this.resizeTimer.Tick					+= new EventHandler(resizeTimer_Tick);
			}
		}

		public override bool Initialise()
		{
			// Settings and timer are set up before base initialisation, and the config database
			// name is assigned before base.Initialise runs.
			InitialiseEditor();

			SQLOSConfigDBName = ESConfigDBName;

			bool wasSuccessful = base.Initialise();

			if (Translator != null)
			{
				// Text caching is turned on only after the base has set up the translator.
				Translator.CacheText = true;
			}
			return wasSuccessful;
		}

		public override bool JobDataToControlValues()
		{
			bool wasSuccessful			= base.JobDataToControlValues();

			bool limbBuildCreated		= false;

			// A build already present means this is a repeat call, so the build is not reloaded
			// from the blob.
			bool switchingToOldProduct	= (CurrentLimbBuild != null);

			if (QAHandler				== null)
			{
				// A QA engine stored in the blob state is reused; otherwise a handler is built
				// from connection settings.
				if (MyDataBlob.StateValueExists("qaEngine"))
				{
					qaHandler			= new QAEngineHandler((QAEngine) GetStateValue("qaEngine"));
				}
				else
				{
					InitialiseQAEngine();
				}
				// Language is set on the engine before Initialise.
				qaHandler.QAEngine.Language			= Language;
				try
				{
					qaHandler.Initialise();
				}
				catch (DatabaseNotFoundException exception)
				{
					// A missing database is rethrown as an OBException carrying connection advice
					// and the original exception.
					throw	new	OBException("Error connecting to EasySelect databases",
						" - If you access the EasySelect component databases over a network, ensure that your computer is correctly connected." +
						Environment.NewLine + " - If you do not access the databases across a network, reinstalling the software may solve this problem.", 
						exception.Message, exception);
				}

				// The OS handler is refreshed on every call, whether or not the QA handler is new,
				// and so is the image cache's below.
				qaHandler.OSHandler				= OSHandler;
			}
			else
			{
				qaHandler.OSHandler				= OSHandler;
			}

			ImageCache.OSHandler					= OSHandler;

			if (CurrentLimbBuild				== null)
			{
				limbBuildCreated					= true;
			}

			if (!switchingToOldProduct)
			{
				// Order matters: the loader needs the build, and loading from the blob needs the
				// loader.
				InitLimbBuild();
				InitLimbBuildLoader();
				LoadComponentInfoFromBlob();
			}



			// Re-read from job data on every call, so a change written with SetJobValue beforehand
			// takes effect here.
			compatibilityMode					= (bool) GetJobValue("CompatibilityModeForComponents", false);

			SetCompatibilityButtonsVisibility();

			if (limbBuildCreated)
			{
				// Picture font, populators, their texts and event handlers are set up once, when
				// this call created the build.
				InitComponentBuildPicture();
				InitRowPopulators();
				TranslateRowPopulators();
				AttachRowPopulatorEventHandlers();
			}

			return wasSuccessful;
		}

		protected virtual void SetLimbBuildPictureSide()
		{
			// Only the side "r" flips the images; "l", an empty side or any other value shows them
			// unflipped.
			if (CurrentLimbBuild.Side == "r")
			{
				buildPicture.FlipImages		= true;
			}
			else
			{
				buildPicture.FlipImages		= false;
			}
		}

		private void InitialiseQAEngine()
		{
			// Each setting is read from the common settings with a built-in default, then
			// overridden by the editor's own AppSettings if set there.
			string qaServerName					= CommonAppSettings.GetMachineSetting("QAServer", DBDefaultServerName);
			string qaDBName						= CommonAppSettings.GetMachineSetting("QADBName", QADBName);
			string qaDBUserName					= CommonAppSettings.GetMachineSetting("QADBUserName", DBDefaultUserName);
			string qaDBUserPassword				= CommonAppSettings.GetMachineSetting("QADBUserPassword", DBDefaultUserPassword);
			qaServerName					= AppSettings.GetMachineSetting("QAServer", qaServerName);
			qaDBName						= AppSettings.GetMachineSetting("QADBName", qaDBName);
			qaDBUserName					= AppSettings.GetMachineSetting("QADBUserName", qaDBUserName);
			qaDBUserPassword				= AppSettings.GetMachineSetting("QADBUserPassword", qaDBUserPassword);

			qaHandler							= new QAEngineHandler(qaServerName, qaDBName, qaDBUserName, qaDBUserPassword);

		}

		protected virtual void WarnAboutInvalidPatientData()
		{
		}

		protected virtual void InitBasedOnLimbBuildInstance()
		{
			// The picture is bound to the build before its captions are translated.
			buildPicture.Initialise(CurrentLimbBuild);
			buildPicture.ProsthesisText = GetTranslation(10001);
			buildPicture.PatientText	= GetTranslation(10003);

			CurrentLimbBuild.DeselectItemsOutOfClearance	= deselectClearanceIncompatibilities;

			InitFilterDescriptions();
		}

		protected virtual void InitFilterDescriptions()
		{
			// Each description ties a boolean item property to a cause and a translated message;
			// two properties map to Electronic and two to Physical, and PopulateIncompatibleIcons
			// checks every one on every item.
			CurrentLimbBuild.AddFilterDescription(new FilterDescription("esGreyed-electronic", IncompatibilityCause.Electronic, GetTranslation(90100)));
			CurrentLimbBuild.AddFilterDescription(new FilterDescription("esGreyed-prosthesisContents", IncompatibilityCause.Electronic, GetTranslation(90101)));
			CurrentLimbBuild.AddFilterDescription(new FilterDescription("esGreyed-physical", IncompatibilityCause.Physical, GetTranslation(90102)));
			CurrentLimbBuild.AddFilterDescription(new FilterDescription("esGreyed-general", IncompatibilityCause.Physical, GetTranslation(90103)));
			CurrentLimbBuild.AddFilterDescription(new FilterDescription("esGreyed-clearance", IncompatibilityCause.Clearance, GetTranslation(90104)));
			CurrentLimbBuild.AddFilterDescription(new FilterDescription("esGreyed-patient", IncompatibilityCause.Patient, GetTranslation(90106)));
			CurrentLimbBuild.AddFilterDescription(new FilterDescription("esGreyed-userFilter", IncompatibilityCause.UserFilter, GetTranslation(90105)));
		}

		protected virtual bool FillBlobWithComponentInfo()
		{
			// Saving is left entirely to the loader.
			return LimbBuildLoader.SaveLimbBuildToBlob();
		}

		protected virtual void UpdateStatus()
		{
			// An empty status string clears any earlier message.
			if (CurrentLimbBuild.BuildConnectsCompletely)
			{
				OnStatusStringUpdate("");
			}
			else
			{
				OnStatusStringUpdate(GetTranslation(90001, "Full Prosthesis is not specified"));
			}
		}

		protected virtual bool LoadComponentInfoFromBlob()
		{
			// Connections are confirmed only after a successful load.
			bool wasSuccessful = LimbBuildLoader.LoadLimbBuildFromBlob();
			if (wasSuccessful)
			{
				CurrentLimbBuild.ConfirmAllConnections();
			}
			return wasSuccessful;
		}

		protected virtual void ShowCompatibilitySummary()
		{
			// Texts are refreshed each time the summary is shown, then both docked panels are
			// hidden behind it.
			compatibilityModeSummary.TitleText				= GetTranslation(80000, "Compatibility Mode");
			compatibilityModeSummary.ExplanationText		= GetTranslation(80003) + Environment.NewLine + Environment.NewLine +
				GetTranslation(80004) + Environment.NewLine + Environment.NewLine + GetTranslation(80005);
			compatibilityModeSummary.ButtonText				= GetTranslation(80006, "Restart Component Selection");
			compatibilityModeSummary.ListHeadingText		= GetTranslation(80007, "Imported Component Selections");
			compatibilityModeSummary.DiscontinuedText		= GetTranslation(80010, "DISCONTINUED");

			compatibilityModeSummary.Init(MyDataBlob, OSHandler, CurrentLimbBuild.OSProductName);
			compatibilityModeSummary.Visible				= true;
			obhpComponents.Visible						= false;
			obhpProsthesis.Visible						= false;
		}

		protected virtual void RefreshRows()
		{
			// performance measurement
			Stopwatch stopWatch	= null;

			// The stopwatch is created only when logging is on, and the log is written only under
			// the same condition.
			if (OBFileUtilities.SDTSLoggingActive)
			{
				stopWatch = new Stopwatch();
				stopWatch.Start();
			}

			if (CompatibilityMode)
			{
				// In compatibility mode the summary replaces the refresh; no queries run.
				ShowCompatibilitySummary();
			}
			else if (!SuppressQueries)
			{
				// Init progress bar functionality
				CurrentLimbBuild.PrepareToUpdateFilters();
				// Filters are updated before the splash screen is set up and before the build
				// refreshes, so the refresh sees the current filter choices.
				UpdateFilters();
				SplashScreenManager.Reset();
				SplashScreenManager.ShowSmallSplashScreen		= true;
				SplashScreenManager.OwnerControl					= this;
				try
				{
					// Warnings queued by earlier refreshes are dropped before new ones are
					// collected.
					ClearTabModalWarningQueue();
					// do the refresh here..
					if (CheckRequiredJobDataAvailable())
					{
						//	Prepare icons for side related rows populators
						PrepareSideIconsForRows();
			
						// The build recomputes first; every step after reads the results, from
						// icons and visibility to clearance, filter marks, scrolling and warnings,
						// with the first queued tab-modal warning shown last.
						CurrentLimbBuild.RefreshAll();
						UpdateStatusIcons();
						UpdateRowVisibility();
						UpdateClearance();
						UpdateFilterIndications();

						ScrollSelectedItemsIntoView();
						DisplayLimbBuildWarnings();

						UpdateGeneralWarningMessage();
						ShowFirstQueuedTabModalWarning();
					}
				}
				finally
				{
					// The splash screen is reset even if the refresh throws.
					SplashScreenManager.Reset();
				}
			}

			if (OBFileUtilities.SDTSLoggingActive && stopWatch != null)
			{
				stopWatch.Stop();
				// Produces a log line such as "Refresh #3 Duration: 120ms.".
				object[]	timeStrings	= new object[] {"Refresh #", refreshRowsCount++, " Duration: ", stopWatch.ElapsedMilliseconds, "ms."};

				OBFileUtilities.WriteSDTSLog("RefreshRows", String.Concat(timeStrings));
			}
		}

		protected void DisplayLimbBuildWarnings()
		{
			// Old warnings are cleared, then the hook runs once per key in the build's Warnings;
			// both hooks are empty here.
			ClearLimbBuildWarnings();

			foreach (string warningKey in CurrentLimbBuild.Warnings.Keys)
			{
				DisplayLimbBuildWarning(warningKey);
			}
		}

		protected virtual void ClearLimbBuildWarnings()
		{
		}

		protected virtual void DisplayLimbBuildWarning(string warningKey)
		{
		}

		protected void ScrollSelectedItemsIntoView()
		{
			// Walks the rows field directly.
			foreach (MELTAZA.ELNOREN.Forms.Controls.OBRowSelector tempRow in rows)
			{
				tempRow.EnsureCurrentItemVisible();
			}
		}

		protected virtual void UpdateFilterIndications()
		{
		}

		protected virtual void PopulateFilters()
		{
		}

		protected virtual void UpdateFilters()
		{
		}

		protected virtual void UpdateRowVisibility()
		{
		}

		protected virtual void UpdateClearance()
		{
			// Side-based flipping is applied only while the debug menu item is checked; unchecking
			// it leaves the last FlipImages value in place.
			if (mnuDebugflipImagesInPreviewWhenShowingRight.Checked)
			{
				SetLimbBuildPictureSide();
			}

			ttMain.SetToolTip(buildPicture, GetClearanceSummaryTooltipText());

			// Indicators appear only when a build exists and allows clearance checks.
			if (CurrentLimbBuild != null && CurrentLimbBuild.AllowClearanceChecks)
			{
				buildPicture.ShowClearanceIndicators	= true;
			}
			else
			{
				buildPicture.ShowClearanceIndicators	= false;
			}
		}

		protected virtual string GetClearanceSummaryTooltipText()
		{
			// Empty by default; derived editors supply the summary text used for the picture's
			// tooltip.
			return "";
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Resizes before the control is created are ignored; OnLoad starts the first layout
			// pass.
			if (!DesignMode && Created)
			{
				StartResizeTimer();
			}
		}

		protected virtual void HideConnectors()
		{
			// Connectors are touched only once the control is created.
			if (Created)
			{
				foreach (AnchoredLine filterConnector in FilterLineConnectors)
				{
					filterConnector.Visible		= false;
				}
			}
		}

		protected virtual void PositionConnectors()
		{
			if (Created)
			{
				foreach (AnchoredLine filterConnector in FilterLineConnectors)
				{
					filterConnector.SetAnchoredPosition();
				}
			}
		}

		/// <summary>
		/// Resize the rows and filter boxes to fit the components panel
		/// </summary>
		protected virtual void ResizeRows()
		{
			// Nothing happens before InitCI has created rowResizer.
			if (Created && rowResizer != null)
			{
				Size size = obhpComponents.ClientSize;
				// The height never drops below AutoScrollMinSize: a client area of 500 high with a
				// minimum of 608 resizes to 608, and the panel scrolls instead of squeezing the
				// rows.
				if (size.Height < obhpComponents.AutoScrollMinSize.Height)
				{
					rowResizer.Resize(new Size(obhpComponents.ClientSize.Width, obhpComponents.AutoScrollMinSize.Height));
				}
				else
				{
					rowResizer.Resize(obhpComponents.ClientSize);
				}

				if (filterResizer != null)
				{
					// Filter boxes follow the same minimum-height rule as the rows.
					Size size2 = obhpComponents.ClientSize;
					if (size2.Height < obhpComponents.AutoScrollMinSize.Height)
					{
						filterResizer.Resize(new Size(obhpComponents.ClientSize.Width, obhpComponents.AutoScrollMinSize.Height));
					}
					else
					{
						filterResizer.Resize(obhpComponents.ClientSize);
					}
				}
			}
		}

		protected void UpdateGeneralWarningMessage()
		{
			string warningText			= GetGeneralWarningText();

			// A null or empty text hides the box; otherwise it is shown and brought in front of
			// the rows sharing the panel.
			if (String.IsNullOrEmpty(warningText))
			{
				txtGeneralWarnings.Visible	= false;
			}
			else
			{
				txtGeneralWarnings.Visible	= true;
				txtGeneralWarnings.BringToFront();
			}
			txtGeneralWarnings.Text		= warningText;
		}

		protected virtual string GetGeneralWarningText()
		{
			// Empty by default, which keeps the warning box hidden.
			return "";
		}

		protected virtual void UpdateStatusIcons()
		{
			// Layout is suspended for the whole pass so icon changes are laid out once.
			SuspendLayout();
			// Tooltips of the current set are emptied first because
			// UpdateFunctionalIncompatibilityIcons appends reasons to whatever tooltip an item
			// already has; otherwise reasons would pile up across refreshes.
			ClearFunctionalIncompatibilityTooltipWarnings();

			// A copy of the old set is kept so RemoveInvalidIncompatibilityIcons can restore items
			// that are no longer incompatible.
			FunctionalIncompatibilityCollection previousIncompatibilities	= 	(FunctionalIncompatibilityCollection) FunctionalIncompatibilities.Clone();

			FunctionalIncompatibilities.Clear();

			PopulateIncompatibleIcons();

			UpdateFunctionalIncompatibilityIcons();

			RemoveInvalidIncompatibilityIcons(previousIncompatibilities);
			ResumeLayout();
		}

		protected virtual void PopulateAssemblyRow(AssemblyRowPopulator rp, ComponentStatus component, ArrayList assemblies)
		{
			// Rows are repopulated only when the component is flagged, and the flag is cleared so
			// later refreshes skip it until it is flagged again.
			if (component.PopulationRequired)
			{
				rp.PopulateRow(assemblies, component.CurrentAssembly);
				component.PopulationRequired = false;
			}
		}

		protected virtual void PopulateIncompatibleIcons()
		{
			OBRowSelector					row;
			OBRowSelectorItem				item;
			PropertyValueCollection			itemProperties;

			bool							populationPerformed		= false;

			do
			{
				populationPerformed			= false;

				foreach(OBRowSelector row2 in rows)
				{
					row = (OBRowSelector) row2;
					// Mutexes are requested for the row's ComponentStatus before its items are
					// checked.
					CurrentLimbBuild.GetMutexes((ComponentStatus) row.Tag);

					foreach(OBRowSelectorItem itm in row)
					{
						item				= (OBRowSelectorItem) itm;
						// Item data is either an OBAssembly, whose property set is used, or is
						// cast straight to PropertyValueCollection; any other type makes the cast
						// throw.
						if (item.AssociatedData is OBAssembly)
						{
							itemProperties				= ((OBAssembly) item.AssociatedData).AssemblyProperties;
						}
						else
						{
							itemProperties				= (PropertyValueCollection) item.AssociatedData;
						}

						if (itemProperties != null)
						{
							foreach (FilterDescription	filterDescription in CurrentLimbBuild.FilterDescriptions.Values)
							{
								// A filter property set to true marks the item incompatible with
								// that cause and message; an item can collect several reasons this
								// way.
								if (itemProperties.propertyExists(filterDescription.FilterName) &&
									(bool) itemProperties[filterDescription.FilterName].getFirstValueOrDefault(false))
								{
									FunctionalIncompatibilities.AddIncompatibility(item, row, filterDescription.Description, filterDescription.IncompatibilityCause);
								}
								else if (itemProperties.propertyExists(filterDescription.FilterName) && filterDescription.IncompatibilityCause == IncompatibilityCause.UserFilter && tickFilteredInItems)
								{
									item.AddStatusIcon("filteredInByUser", ilIconSource.Images[6], ContentAlignment.TopLeft);
								}
							}
						}
						else
						{
							// Items with no properties are checked only if they are the "none"
							// item of a ComponentStatus row; a disabled "none" is recorded as a
							// Physical incompatibility.
							if (item.Key is string && (string) item.Key == ComponentEditor.NONE_SELECTED_KEY && row.Tag != null && row.Tag is ComponentStatus)
							{
								ComponentStatus componentStatus				= (ComponentStatus) row.Tag;

								if (componentStatus.ItemNoneDisabled)
								{
									FunctionalIncompatibilities.AddIncompatibility(item, row, IncompatibilityCause.Physical);
								}
							}
						}
					}
				}
			}
			while (populationPerformed);
		}

		protected void ClearFunctionalIncompatibilityTooltipWarnings()
		{
			FunctionalIncompatibility incompatibility;
			foreach (DictionaryEntry kvp in FunctionalIncompatibilities)
			{
				incompatibility							=	(FunctionalIncompatibility) kvp.Value;
				// Only tooltips are reset here; icons and greying are left for later steps.
				incompatibility.IncompatibleItem.TooltipWarning	= "";
			}
		}

		protected void ClearFunctionalIncompatibilityIcons()
		{
			FunctionalIncompatibility	incompatibility;

				foreach (DictionaryEntry kvp in FunctionalIncompatibilities)
				{
					incompatibility							=	(FunctionalIncompatibility) kvp.Value;
					// Resets each listed item fully (icons, greying, tooltip) and then empties the
					// collection.
					incompatibility.IncompatibleItem.RemoveStatusIcon("functionallyIncompatible");
					incompatibility.IncompatibleItem.RemoveStatusIcon("filteredOutByUser");
					incompatibility.IncompatibleItem.RemoveStatusIcon("clearanceRestricted");
					incompatibility.IncompatibleItem.Greyed			= false;
					incompatibility.IncompatibleItem.TooltipWarning	= "";
				}
			FunctionalIncompatibilities.Clear();
		}

		protected void RemoveInvalidIncompatibilityIcons(FunctionalIncompatibilityCollection	previousCollection)
		{
			FunctionalIncompatibility	incompatibility;
			foreach (DictionaryEntry kvp in previousCollection)
			{
				// Only items that were incompatible before but are not now are reset and made
				// visible again.
				if (!FunctionalIncompatibilities.Contains(kvp.Key))
				{
					incompatibility							=	(FunctionalIncompatibility) kvp.Value;
					incompatibility.IncompatibleItem.RemoveStatusIcon("functionallyIncompatible");
					incompatibility.IncompatibleItem.RemoveStatusIcon("filteredOutByUser");
					incompatibility.IncompatibleItem.RemoveStatusIcon("clearanceRestricted");
					incompatibility.IncompatibleItem.Greyed			= false;
					incompatibility.IncompatibleItem.TooltipWarning	= "";
					incompatibility.IncompatibleItem.ShowItem();
				}
			}
		}

		protected void UpdateFunctionalIncompatibilityIcons()
		{
			FunctionalIncompatibility			incompatibility;
			foreach (DictionaryEntry kvp in FunctionalIncompatibilities)
			{
				incompatibility							=	(FunctionalIncompatibility) kvp.Value;
				
				// Icon precedence: Physical or Electronic first, then Clearance, then UserFilter,
				// then the generic icon. An item with both Clearance and UserFilter causes gets
				// only the clearance icon.
				if (ShowIncompatibilityIcons && (incompatibility.ContainsCause(IncompatibilityCause.Physical) || incompatibility.ContainsCause(IncompatibilityCause.Electronic)))
				{
					incompatibility.IncompatibleItem.AddStatusIcon("functionallyIncompatible", ilIconSource.Images[2], ContentAlignment.TopRight);
				}
				else if (ShowClearanceIcons && incompatibility.ContainsCause(IncompatibilityCause.Clearance))
				{
					incompatibility.IncompatibleItem.AddStatusIcon("clearanceRestricted", ilIconSource.Images[4], ContentAlignment.TopRight);
				}
				else if  (incompatibility.ContainsCause(IncompatibilityCause.UserFilter))
				{
					// User-filtered items get an icon only if the setting allows; they are greyed
					// either way.
					if (showUserFilterIcons)
					{
						incompatibility.IncompatibleItem.AddStatusIcon("filteredOutByUser", ilIconSource.Images[3], ContentAlignment.TopLeft);
					}
				}
				else if (ShowIncompatibilityIcons)
				{
					incompatibility.IncompatibleItem.AddStatusIcon("functionallyIncompatible", ilIconSource.Images[2], ContentAlignment.TopRight);
				}
				// Any filtered-in tick is removed, since the item is now greyed as incompatible.
				incompatibility.IncompatibleItem.RemoveStatusIcon("filteredInByUser");

				incompatibility.IncompatibleItem.Greyed = true;
				// Reasons are appended to the existing tooltip, one per line: an empty tooltip
				// with reasons "A" and "B" becomes "A", newline, "B".
				string mergedWarning			= incompatibility.IncompatibleItem.TooltipWarning;

				foreach (string warning in incompatibility.Reasons)
				{
					if (mergedWarning != null && mergedWarning != "")
					{
						mergedWarning				+= Environment.NewLine + warning;
					}
					else
					{
						mergedWarning				= warning;
					}
				}
				incompatibility.IncompatibleItem.TooltipWarning	= mergedWarning;
				incompatibility.IncompatibleItem.ShowItem();
			}
		}

		protected virtual void filter_FilterChanged(object sender, System.EventArgs e)
		{
			// Any filter change recomputes the whole build and all rows.
			RefreshRows();
		}

		// accessors
		protected System.Windows.Forms.ImageList ILIconSource
		{
			// Set this before a refresh to draw status icons from another list;
			// PopulateIncompatibleIcons and UpdateFunctionalIncompatibilityIcons use the same
			// indexes in it.
			get
			{
				return ilIconSource;
			}
			set
			{
				ilIconSource = value;
			}
		}

		protected object MostRecentlySelectedItem
		{
			get
			{
				// Stored on the build, not on the editor.
				return CurrentLimbBuild.MostRecentlySelectedItem;
			}
			set
			{
				CurrentLimbBuild.MostRecentlySelectedItem	= value;
			}
		}

		protected FunctionalIncompatibilityCollection FunctionalIncompatibilities
		{
			get
			{
				return functionalIncompatibilities;
			}
			set
			{
				functionalIncompatibilities				= value;
			}
		}

		protected QAEngineHandler QAHandler
		{
			get
			{
				return qaHandler;
			}
			set
			{
				qaHandler = value;
			}
		}

		protected bool CompatibilityMode
		{
			get
			{
				return compatibilityMode;
			}
			set
			{
				compatibilityMode = value;
			}
		}

		protected override string TextDBFilename
		{
			get
			{
				// Text database this editor's translations are read from.
				return "LLComponentEditorText.dat";
			}
		}

		protected System.Collections.ArrayList Rows
		{
			get
			{
				return rows;
			}
			set
			{
				rows = value;
			}
		}

		protected System.Collections.ArrayList RowPopulators
		{
			get
			{
				return rowPopulators;
			}
			set
			{
				rowPopulators = value;
			}
		}

		protected virtual bool ShowIncompatibilityIcons
		{
			get
			{
				// Both icon switches can be overridden to false; greying and tooltips still apply
				// without the icons.
				return true;
			}
		}

		protected virtual bool ShowClearanceIcons
		{
			get
			{
				return true;
			}
		}

		protected System.Collections.ArrayList FilterBoxes
		{
			get
			{
				return filterBoxes;
			}
			set
			{
				filterBoxes = value;
			}
		}

		protected System.Collections.ArrayList FilterLineConnectors
		{
			get
			{
				return filterLineConnectors;
			}
			set
			{
				filterLineConnectors = value;
			}
		}

		protected LimbBuild CurrentLimbBuild
		{
			get
			{
				return currentBuild;
			}
			set
			{
				currentBuild = value;
			}
		}

		protected LimbBuildLoader LimbBuildLoader
		{
			get
			{
				return limbBuildLoader;
			}
			set
			{
				limbBuildLoader = value;
			}
		}

		protected MELTAZA.ELNOREN.Data.OSImageCache ImageCache
		{
			get
			{
				return imageCache;
			}
			set
			{
				imageCache = value;
			}
		}

		protected System.Drawing.Image ResNoImageAvailable
		{
			get
			{
				return resImageNoneAvailable;
			}
			set
			{
				resImageNoneAvailable = value;
			}
		}

		public override string MyDisplayName
		{
			get
			{
				// Translated tab title; MyName below stays fixed and is the key used for job
				// values and editor status.
				return GetTranslation(10002);
			}
		}
		public override string MyName
		{
			get
			{
				return "Components";
			}
		}

		protected virtual string ESConfigDBName
		{
			get
			{
				// Configuration database name assigned in Initialise; derived editors can override
				// it.
				return "LLProstheticsConfig";
			}
		}

		protected virtual string QADBName
		{
			get
			{
				// Default QA database name, used only when no setting overrides it.
				return "LLProstheticsQA";
			}
		}

		protected virtual string LimbBuildPropertyName
		{
			get
			{
				// Key under which the build is kept in the blob state.
				return "LimbBuild";
			}
		}

		protected virtual bool SaveFilterSelections()
		{
			// Returns true here; derived editors save their own filters, for example through
			// SaveFilterSelections(filter).
			bool wasSuccessful		= true;

			return wasSuccessful;
		}

		protected bool ChangingActiveStatusOfRows
		{
			get
			{
				return changingActiveStatusOfRows;
			}
			set
			{
				changingActiveStatusOfRows = value;
			}
		}

		protected MELTAZA.ELNOREN.Tools.EqualDistributionResizer RowResizer
		{
			get
			{
				return rowResizer;
			}
		}

		protected bool SuppressQueries
		{
			get
			{
				return suppressQueries;
			}
			set
			{
				suppressQueries = value;
			}
		}

		protected virtual void LoadFilterSelections()
		{
			// The build is prepared before the hook fills the filters.
			CurrentLimbBuild.PrepareToUpdateFilters();
			
			PopulateFilters();
		}

		protected void LoadFilterSelections(QuestionFilter filter)
		{
			if (filter != null)
			{
				// The target component's category name is the prefix of the package name, matching
				// SaveFilterSelections(filter).
				string prefix	= filter.TargetComponent.AssemblyCategoryName;

				LoadFilterSelections(filter, prefix);
			}
		}

		protected void LoadFilterSelections(QuestionFilter filter, string filterName)
		{

			if (filter != null)
			{
				// Selections live in a package named prefix + "FilterSelections" inside "Component
				// Filters".
				string filterProperty								= filterName + "FilterSelections";
				IPackage filterPackage								= MyDataBlob.GetPackage("Component Filters", filterProperty);

				ArrayList fs										= filter.GetAvailableFilterSelections();
				ArrayList newSelections								= new ArrayList();

				foreach (QuestionFilterSelections tempFilter in fs)
				{
					// Starts from empty selections and adds only answers whose stored value is
					// true, so answers not saved as true end up unselected.
					QuestionFilterSelections nqfs					= new QuestionFilterSelections(tempFilter.Question);

					foreach (object answer in tempFilter.SelectedAnswers)
					{
						string keyToUse;

						if (answer is Answer)
						{
							// Keys are question code, hyphen, answer code (or the answer's text):
							// question "Q1" with answer "A2" gives "Q1-A2". Save builds them the
							// same way, and both must agree or saved choices will not load.
							keyToUse		= tempFilter.Question.QuestionCode + "-" + ((Answer) answer).AnswerCode;
						}
						else
						{
							keyToUse		= tempFilter.Question.QuestionCode + "-" + answer.ToString();
						}
						bool qOn			= (bool) MyDataBlob.GetJobValue(keyToUse, false, filterPackage);
						if (qOn)
						{
							nqfs.AddSelectedAnswer(answer);
						}
					}
					newSelections.Add(nqfs);
				}
				filter.SetFilterSelections(newSelections);
			}
		}

		protected bool SaveFilterSelections(QuestionFilter filter)
		{

			if (filter != null)
			{
				// A null filter counts as saved successfully.
				string name									= filter.TargetComponent.AssemblyCategoryName;

				return (SaveFilterSelections(filter, name));
			}
			return true;
		}

		protected bool SaveFilterSelections(QuestionFilter filter, string filterName)
		{
			bool wasSuccessful				= true;

			ArrayList keysKept				= new ArrayList();

			if (filter != null)
			{
				string filterProperty	= filterName + "FilterSelections";
				IPackage filterPackage	= MyDataBlob.GetPackage("Component Filters", filterProperty);

				ArrayList fs			= filter.GetFilterSelections();

				foreach (QuestionFilterSelections tempFilter in fs)
				{

					foreach (object answer in tempFilter.SelectedAnswers)
					{
						string keyToUse;

						if (answer is Answer)
						{
							keyToUse		= tempFilter.Question.QuestionCode + "-" + ((Answer) answer).AnswerCode;
						}
						else
						{
							keyToUse		= tempFilter.Question.QuestionCode + "-" + answer.ToString();
						}
						// Each selected answer is written as true in the package under the same
						// key format used for loading.
						MyDataBlob.SetJobValue(keyToUse, true, Category.Product, MyName, filterPackage);
						keysKept.Add(keyToUse);
					}
				}
				// keysKept lists every key written in this pass and is passed with the package to
				// ClearJobValuesForPackage.
				MyDataBlob.ClearJobValuesForPackage(filterPackage, keysKept);
			}
			return wasSuccessful;
		}

		protected void SetMostRecentlySelectedItem(ComponentStatus whichComponent, MELTAZA.ELNOREN.Forms.Controls.OBRowSelectorItem selectedItem)
		{
			if (selectedItem != null)
			{
				// For the "none" item a string is stored, e.g. category "C" gives
				// "C-explicitlyNone"; other items store their associated data, and a null item
				// clears the value.
				if (selectedItem.Key.ToString() == NONE_SELECTED_KEY)
				{
					currentBuild.MostRecentlySelectedItem	= whichComponent.AssemblyCategoryName + "-" + selectedItem.Key;
				}
				else
				{
					currentBuild.MostRecentlySelectedItem	= selectedItem.AssociatedData;
				}
			}
			else
			{
				currentBuild.MostRecentlySelectedItem		= null;
			}
		}

		void CurrentLimbBuild_Progress(object sender,	RefreshProgressEventArgs e)
		{
			// generic
			OnLoadingProgress(new ProgressEventArgs(e.Current, e.Total));

			// editor specific (for more detailed progress indication)
			if (!this.obhpComponents.Visible)
			{
				// Splash progress is updated only while the components panel is hidden; the
				// generic progress event is raised every time.
				SplashScreenManager.SetSplashDescription(refreshingListText);
				SplashScreenManager.SetSplashProgress(e.Current, e.Total);
			}
		}

		private void CurrentLimbBuild_CatalogueInfoLoaded(object sender, ComponentActionEventArgs e)
		{
			// Raised by the build's catalogue thread, which the window's thread may be joining: the rows are
			// changed later on the window's thread.
			if (InvokeRequired)
			{
				BeginInvoke(new ComponentActionEventHandler(CurrentLimbBuild_CatalogueInfoLoaded), sender, e);
				return;
			}
			// Only the first populator whose target matches refreshes its item text.
			foreach (RowPopulator rp in RowPopulators)
			{
				if (e.Component == rp.TargetComponent)
				{
					rp.RefreshItemsText();
					break;
				}
			}
		}

		private void obhpComponents_Scroll(object sender, MELTAZA.ELNOREN.Forms.Controls.OBScrollEventArgs e)
		{
		}

		private void obhpComponents_Resize(object sender, System.EventArgs e)
		{
		}

		private void obhpComponents_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
		}


		private void resizeTimer_Tick(object sender, EventArgs e)
		{
			// The timer is stopped inside the tick, so each restart produces one layout pass.
			if (!resizing)
			{
				resizing = true;
				resizeTimer.Stop();
				ResizeRows();
				PositionConnectors();
				resizing = false;
			}
		}

		private void rowPopulator_CheckedChanged(object sender, EventArgs e)
		{
			if (!ChangingActiveStatusOfRows)
			{
				RefreshRows();
			}
		}

		private void rowPopulator_ItemMoreInfoSelected(object sender, MELTAZA.ELNOREN.Forms.Controls.ItemSelectedEventArgs e)
		{
			// Pending window messages are processed before the dialog work starts.
			System.Windows.Forms.Application.DoEvents();
			ArrayList sameManRows							= new ArrayList();
			OBAssembly assOBSelected						= (OBAssembly) e.SelectedItem.AssociatedData;
			// An empty base article ends the handler without changing the selection.
			string sameManBase								= (string) assOBSelected.AssemblyProperties["baseArticle"].getFirstValueOrDefault("");

			string imageComponentName						= "";
			int imageTilt									= 0; // close vertical
			RowPopulator rp									= (RowPopulator) sender;
			OBRowSelector row								= rp.TargetRow;

			imageTilt										= rp.DefaultImageTilt;
			imageComponentName								= rp.ImageComponentName;

			if (sameManBase != "")
			{
				OBAssembly sAssembly;

				// Collects every assembly in the same row that shares the base article, including
				// the clicked one when it is in the row.
				foreach (OBRowSelectorItem item in row)
				{
					if (item.AssociatedData is OBAssembly)
					{
						sAssembly								= (OBAssembly) item.AssociatedData;
						if (sAssembly != null && sAssembly.AssemblyProperties != null && sAssembly.AssemblyProperties.propertyExists("baseArticle"))
						{
							if ((string) sAssembly.AssemblyProperties["baseArticle"].getFirstValueOrDefault("") == sameManBase)
							{
								sameManRows.Add(sAssembly);
							}
						}
					}
				}

				//abort the ongoing refresh queries so that one query won't block the query that the following dialog will need
				CurrentLimbBuild.AbortOngoingQueriesExceptAssemblies((ComponentStatus) row.Tag, sameManRows);
				// With more than one match the user picks a material variant; OK selects the
				// chosen assembly by name, and cancel or no choice selects an already visible
				// alternative. With one match the clicked item is selected directly.
				if (sameManRows.Count > 1)
				{
					// The dialog receives the row populator's image component name and default
					// tilt.
					AssemblyMaterialDialog dlg					= new AssemblyMaterialDialog(OSHandler, imageCache, assOBSelected, sameManRows, imageComponentName, imageTilt);
					dlg.HeaderText								= GetTranslation(21000);
					dlg.OKText									= GetTranslation(1000);
					dlg.CancelText								= GetTranslation(1001);
					dlg.AddMaterialTranslation("alu",			GetTranslation(21007));
					dlg.AddMaterialTranslation("titan",			GetTranslation(21001));
					dlg.AddMaterialTranslation("ssteel",		GetTranslation(21002));
					dlg.AddMaterialTranslation("mixed",			GetTranslation(21003));
					dlg.AddMaterialTranslation("other",			GetTranslation(21005));
					dlg.AddMaterialTranslation("metal",			GetTranslation(21006));
					dlg.AddMaterialTranslation("plastic",		GetTranslation(21004));

					DialogResult r								= dlg.ShowDialog(this);
					if (r == DialogResult.OK && dlg.SelectedAssembly != null)
					{
						assOBSelected							= dlg.SelectedAssembly;
						OBRowSelectorItem selectedItem			= row.SelectItem(assOBSelected.AssemblyProperties["name"].value);
						e.SelectedItem							= selectedItem;
					}
					else
					{
						OBRowSelectorItem selectedItem			=	row.SelectAlreadyVisibleAlternative(assOBSelected.AssemblyProperties["name"].value);
						e.SelectedItem							= selectedItem;
					}
				}
				else
				{
					OBRowSelectorItem selectedItem				= row.SelectItem(assOBSelected.AssemblyProperties["name"].value);
					e.SelectedItem								= selectedItem;
				}
			}
		}

		private void mnuDebugShowComponentInfo_Click(object sender, EventArgs e)
		{
			string debugInfo = "";
			
			if (CurrentLimbBuild != null)
			{
				// Without a build the viewer opens with empty text; a new viewer is created on
				// every click.
				debugInfo	= CurrentLimbBuild.ShowWorking();
			}

			FrmTextViewer tempViewer = new FrmTextViewer();
			tempViewer.ContentText	= debugInfo;
			tempViewer.Show();

		}

		private void mnuDebugIncludeArticleSystemHeights_Click(object sender, EventArgs e)
		{
			// Toggles the check mark and pushes it to the build at once; a build created later
			// copies it in InitLimbBuild.
			mnuDebugIncludeArticleSystemHeights.Checked		= !mnuDebugIncludeArticleSystemHeights.Checked;
			if (CurrentLimbBuild != null)
			{
				CurrentLimbBuild.IncludeArticleSystemHeights	= mnuDebugIncludeArticleSystemHeights.Checked;
			}
		}

		private void rowPopulator_RowItemSelected(object sender, MELTAZA.ELNOREN.Forms.Controls.ItemSelectedEventArgs e)
		{
			// Records the selection, lets the derived editor react, then refreshes every row.
			SetMostRecentlySelectedItem(((RowPopulator) sender).TargetComponent, e.SelectedItem);
			HandleItemSelection(((RowPopulator) sender).TargetComponent, e.SelectedItem);

			RefreshRows();
		}

		protected virtual void HandleItemSelection(ComponentStatus	whichComponent, OBRowSelectorItem selectedItem)
		{
		}

		private void buildPicture_MouseLeave(object sender, EventArgs e)
		{
			// Refreshes the picture tooltip text, turning the tooltip off around the update.
			ttMain.Active				= false;
			ttMain.SetToolTip(buildPicture, GetClearanceSummaryTooltipText());
			ttMain.Active				= true;
		}

		private void buildPicture_Click(object sender, EventArgs e)
		{
			ttMain.Active				= false;
			ttMain.SetToolTip(buildPicture, GetClearanceSummaryTooltipText());
			ttMain.Active				= true;
		}

		private void compatibilityModeSummary_RestartComponentSelectionRequested(object sender, EventArgs e)
		{
			if (MessageBox.Show(GetTranslation(80001, "Restarting component selection will cause the loss of the selections made using the previous version of EasySelect."), GetTranslation(80002, "Warning"),
				MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
			{
				// The job value is cleared before JobDataToControlValues runs, because that call
				// re-reads compatibility mode from job data.
				SetJobValue("CompatibilityModeForComponents", false);
				compatibilityMode				= false;
				compatibilityModeSummary.Visible = false;
				JobDataToControlValues();
				BecomeActive(MyName);
				obhpComponents.Visible = true;
				obhpProsthesis.Visible = true;
				ShowPreviouslySelectedComponentsForm();
			}
		}

		private void SetCompatibilityButtonsVisibility()
		{
			// Import buttons appear only outside compatibility mode and only when the job records
			// components imported from an older version.
			if (!compatibilityMode && (bool) GetJobValue("ComponentsImportedFromOldVersion", false))
			{
				btnRevertToImportedComponents.Visible		= true;
				btnShowImportedComponents.Visible			= true;
				try
				{
					// Buttons stack upward from the picture's bottom with 8-pixel gaps: with
					// Bottom 600, the revert button (42 high) gets Top 550 and the show button (43
					// high) Top 499. Any exception from this placement is swallowed.
					btnRevertToImportedComponents.Top			= buildPicture.Bottom - btnRevertToImportedComponents.Height - 8;
					btnShowImportedComponents.Top				= btnRevertToImportedComponents.Top - btnShowImportedComponents.Height - 8;
					btnShowImportedComponents.BringToFront();
					btnRevertToImportedComponents.BringToFront();
				}
				catch{}
			}		
			else
			{
				btnRevertToImportedComponents.Visible		= false;
				btnShowImportedComponents.Visible			= false;
			}
		}

		private void btnShowImportedComponents_Click(object sender, EventArgs e)
		{
			ShowPreviouslySelectedComponentsForm();
		}

		private void btnRevertToImportedComponents_Click(object sender, EventArgs e)
		{
			// Entering compatibility mode sets the field and the job value, so later
			// JobDataToControlValues calls stay in the mode.
			compatibilityMode				= true;
			SetJobValue("CompatibilityModeForComponents", true);
			ShowCompatibilitySummary();
		}


		private void ShowPreviouslySelectedComponentsForm()
		{
			// The summary is initialised only if it has no text yet.
			if (compatibilityModeSummary.SummaryText == null || compatibilityModeSummary.SummaryText == "")
			{
				compatibilityModeSummary.Init(MyDataBlob, OSHandler, CurrentLimbBuild.OSProductName);
			}

			// An existing, undisposed viewer is reused with fresh text; otherwise a new top-most
			// viewer is built and translated.
			if (componentInfoViewer != null && !componentInfoViewer.IsDisposed)
			{
				componentInfoViewer.ContentText				= compatibilityModeSummary.SummaryText;
				componentInfoViewer.Show();
			}
			else
			{
				componentInfoViewer							= new FrmTextViewer();
				componentInfoViewer.ContentText				= compatibilityModeSummary.SummaryText;
				componentInfoViewer.Text					= GetTranslation(80007, "Imported Component Selections");
				componentInfoViewer.Width					= 400;
				componentInfoViewer.TopMost					= true;
				componentInfoViewer.CloseButtonText			= GetTranslation(1003, "C&lose");
				componentInfoViewer.CopyToClipboardButtonText	= GetTranslation(1004, "&Copy to Clipboard");

				componentInfoViewer.Show();
			}
		}

		protected virtual void PrepareSideIconsForRows()
		{
			foreach (RowPopulator rowPopulator in RowPopulators)
			{
				// Side icons are hidden only when the build's side is "l" or "r" and that side is
				// confirmed.
				if ( 
					(CurrentLimbBuild.Side == "l" || CurrentLimbBuild.Side == "r") &&
					CurrentLimbBuild.SideConfirmed)
				{
					rowPopulator.ShowSideIcons		= false;
				}
				else
				{
					rowPopulator.ShowSideIcons		= true;
			
					// Icons are looked up by the current language name; if a list has no such key,
					// that populator's icon is left as it was.
					if (ilSideIconsLeft.Images.ContainsKey(Language))
					{
						rowPopulator.LeftIcon			= ilSideIconsLeft.Images[Language];
					}
					if (ilSideIconsRight.Images.ContainsKey(Language))
					{
						rowPopulator.RightIcon			= ilSideIconsRight.Images[Language];
					}
				}
			}
		}

		private void mnuDebugComponentSearch_Click(object sender, EventArgs e)
		{
			ShowComponentSearchDialog();
		}

		private void ShowComponentSearchDialog()
		{
			// Needs both an OS handler and a build; otherwise a plain message explains the feature
			// is not yet available.
			if(OSHandler != null && CurrentLimbBuild != null)
			{
				//abort the ongoing refresh queries have a lock on the OSProxy
				CurrentLimbBuild.AbortOngoingQueries();
				FrmArticleSearch dlg		=	new FrmArticleSearch();
				dlg.OSHandler				=	OSHandler;
				dlg.OSProductName			=	CurrentLimbBuild.OSProductName;
				dlg.Text					=	GetTranslation(30000, "Component Search");
				dlg.TranslationSearch		=	GetTranslation(30000, "Component Search");
				dlg.TranslationNotes		=	GetTranslation(30001, "Notes");
				dlg.TranslationProductDescription	=	GetTranslation(30002, "Product Description");
				dlg.TranslationResultsFound			=	GetTranslation(30003, "%results% result(s) found");
				dlg.TranslationSearching			=	GetTranslation(30004, "Searching") + "...";
				dlg.TranslationSearchProgress	=	GetTranslation(30005, "%current%/%total% articles searched") + "...";
				dlg.ShowDialog(this);
			}
			else
			{
				MessageBox.Show("This is a debug feature.  It is only accessible after you've been to the component tab at least once");
			}

		}

		private void mnuDebugflipImagesInPreviewWhenShowingRight_Click(object sender, EventArgs e)
		{
			// Only toggles the check mark; the flip is applied on the next UpdateClearance.
			mnuDebugflipImagesInPreviewWhenShowingRight.Checked		= !mnuDebugflipImagesInPreviewWhenShowingRight.Checked;
		}
		
	}
}
