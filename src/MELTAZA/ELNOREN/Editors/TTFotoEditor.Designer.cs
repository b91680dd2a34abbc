namespace MELTAZA.ELNOREN.Editors
{
	public partial class TTFotoEditor : Editor2, IWizardEventProvider
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.obImager = new MELTAZA.ELNOREN.Forms.Controls.OBImager();
			this.obPhotoSelector = new OBPhotoSelector();
			this.panelOBImagerMaxSize = new System.Windows.Forms.Panel();
			this.wizard = new Wizard();
			this.viewSelector = new MELTAZA.ELNOREN.Forms.Controls.ViewSelector();
			this.viewToolBar = new MELTAZA.ELNOREN.Forms.Controls.ViewToolBar();
			this.buttonRestartWizard = new System.Windows.Forms.Button();
			this.buttonResumeWizard = new System.Windows.Forms.Button();
			this.handlePatchBrowser = new MELTAZA.ELNOREN.Forms.Controls.PatchBrowserSelectionHandle();
			this.handleContourEditing = new MELTAZA.ELNOREN.Forms.Controls.ContourEdititngSelectionHandle();
			this.handlePoplitealPatchHeight = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleMedialFlarePatchHeight = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleAnteriorPatchHeight1 = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleAnteriorPatchHeight2 = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleAnteriorPatchHeight3 = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleAnteriorPatchHeight4 = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleAnteriorPatchHeight5 = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleLateralPatchHeight1 = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleLateralPatchHeight2 = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleLateralPatchHeight3 = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleLateralPatchHeight4 = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.handleLateralPatchHeight5 = new MELTAZA.ELNOREN.Forms.Controls.PatchHeightSelectionHandle();
			this.mnuStripFotoEditor = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuView = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.mnuViewAnterior = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.mnuViewLateral = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.panelOBImagerMaxSize.SuspendLayout();
			this.mnuStripFotoEditor.SuspendLayout();
			this.SuspendLayout();
			// 
			// obImager
			// 
			this.obImager.Active = "";
			this.obImager.ActiveAlignmentTool = null;
			this.obImager.ActivePatch = null;
			this.obImager.AlignmentToolSidePieces = true;
			this.obImager.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.obImager.ContourFilterAngle = 140;
			this.obImager.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.obImager.DrawStyle = MELTAZA.ELNOREN.Forms.Controls.OBImager.Style.Contour;
			this.obImager.FileFormat = MELTAZA.ELNOREN.FileFormat.PNG;
			this.obImager.Location = new System.Drawing.Point(0, 0);
			this.obImager.MouseMode = MELTAZA.ELNOREN.Forms.Controls.OBImager.Mouse.AddNotch;
			this.obImager.Name = "obImager";
			this.obImager.Patch3DRadialHeight = 10001F;
			this.obImager.RefPieceLength = 10001F;
			this.obImager.Size = new System.Drawing.Size(576, 288);
			this.obImager.TabIndex = 1;
			this.obImager.MouseModeChangedEvent += new MELTAZA.ELNOREN.Forms.Controls.OBImager.MouseModeChangedHandler(this.obImager_MouseModeChangedEvent);
			this.obImager.ContourNotchRemovedEvent += new MELTAZA.ELNOREN.Forms.Controls.OBImager.ContourNotchRemovedEventHandler(this.obImager_ContourNotchRemovedEvent);
			this.obImager.MouseDown += new System.Windows.Forms.MouseEventHandler(this.obImager_MouseDown);
			this.obImager.MouseMove += new System.Windows.Forms.MouseEventHandler(this.obImager_MouseMove);
			this.obImager.Resize += new System.EventHandler(this.obImager_Resize);
			this.obImager.KeyUp += new System.Windows.Forms.KeyEventHandler(this.obImager_KeyUp);
			this.obImager.MouseUp += new System.Windows.Forms.MouseEventHandler(this.obImager_MouseUp);
			this.obImager.EdgePatchClickActivatedEvent += new MELTAZA.ELNOREN.Forms.Controls.OBImager.EdgePatchClickActivatedHandler(this.obImager_EdgePatchClickActivatedEvent);
			this.obImager.ContourPointDraggedEvent += new MELTAZA.ELNOREN.Forms.Controls.OBImager.ContourPointDraggedEventHandler(this.obImager_ContourPointDraggedEvent);
			this.obImager.PatchClickActivatedEvent += new MELTAZA.ELNOREN.Forms.Controls.OBImager.PatchClickActivatedHandler(this.obImager_PatchClickActivatedEvent);
			this.obImager.KeyDown += new System.Windows.Forms.KeyEventHandler(this.obImager_KeyDown);
			// 
			// obPhotoSelector
			// 
			this.obPhotoSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.obPhotoSelector.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.obPhotoSelector.ForeColor = System.Drawing.Color.White;
			this.obPhotoSelector.JpgDirectory = "";
			this.obPhotoSelector.Location = new System.Drawing.Point(0, 0);
			this.obPhotoSelector.Name = "obPhotoSelector";
			this.obPhotoSelector.PictureBoxesToListViewHeightScale = 0;
			this.obPhotoSelector.PictureBoxSeparationSpacing = 0;
			this.obPhotoSelector.PictureBoxSideSpacing = 0;
			this.obPhotoSelector.Size = new System.Drawing.Size(584, 728);
			this.obPhotoSelector.TabIndex = 0;
			this.obPhotoSelector.PhotoSelected += new MELTAZA.ELNOREN.PhotoSelectedEventHandler(this.obPhotoSelector_PhotoSelected);
			this.obPhotoSelector.PhotoHighlighted += new MELTAZA.ELNOREN.PhotoHighlightedEventHandler(this.obPhotoSelector_PhotoHighlighted);
			// 
			// panelOBImagerMaxSize
			// 
			this.panelOBImagerMaxSize.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panelOBImagerMaxSize.Controls.Add(this.obPhotoSelector);
			this.panelOBImagerMaxSize.Controls.Add(this.obImager);
			this.panelOBImagerMaxSize.Location = new System.Drawing.Point(248, 16);
			this.panelOBImagerMaxSize.Name = "panelOBImagerMaxSize";
			this.panelOBImagerMaxSize.Size = new System.Drawing.Size(584, 840);
			this.panelOBImagerMaxSize.TabIndex = 0;
			// 
			// wizard
			// 
			this.wizard.AllowExpandCollapse = false;
			this.wizard.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.wizard.BorderColor = System.Drawing.Color.White;
			this.wizard.BorderCornerRadius = 6;
			this.wizard.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.wizard.CollapsedBorderColor = System.Drawing.Color.White;
			this.wizard.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.wizard.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.wizard.CurrentStepID = "";
			this.wizard.Cursor = System.Windows.Forms.Cursors.Default;
			this.wizard.DrawCloseCross = true;
			this.wizard.DrawExpansionArrow = false;
			this.wizard.ExpandDuration = 0;
			this.wizard.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.wizard.ExpandedBorderColor = System.Drawing.Color.White;
			this.wizard.ExpandedForeColor = System.Drawing.Color.White;
			this.wizard.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.wizard.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.wizard.ExpandedHeight = 0;
			this.wizard.ExpandedWidth = 0;
			this.wizard.ForeColor = System.Drawing.Color.White;
			this.wizard.HeaderHeight = 23;
			this.wizard.HeaderIcon = null;
			this.wizard.HeaderText = "";
			this.wizard.IsExpanded = true;
			this.wizard.Location = new System.Drawing.Point(8, 48);
			this.wizard.Name = "wizard";
			this.wizard.Size = new System.Drawing.Size(232, 200);
			this.wizard.TabIndex = 1;
			this.wizard.WizardEventProvider = null;
			this.wizard.Closed += new System.EventHandler(this.wizard_Closed);
			this.wizard.ActionRequiredEvent += new Wizard.ActionRequiredEventHandler(this.wizard_ActionRequiredEvent);
			// 
			// viewSelector
			// 
			this.viewSelector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.viewSelector.Cursor = System.Windows.Forms.Cursors.Default;
			this.viewSelector.HotspotCursor = System.Windows.Forms.Cursors.Default;
			this.viewSelector.Location = new System.Drawing.Point(840, 64);
			this.viewSelector.Mode = MELTAZA.ELNOREN.Direction.Anterior;
			this.viewSelector.Name = "viewSelector";
			this.viewSelector.Size = new System.Drawing.Size(168, 160);
			this.viewSelector.TabIndex = 3;
			this.viewSelector.WhichApplication = MELTAZA.ELNOREN.Forms.Controls.ViewSelectorApplicationType.TTPhotoSelector;
			this.viewSelector.WhichSide = MELTAZA.ELNOREN.Forms.Controls.ViewSelectorSide.Right;
			this.viewSelector.RegionClick += new MELTAZA.ELNOREN.Forms.Controls.RegionClickEventHandler(this.viewSelector_RegionClick);
			// 
			// viewToolBar
			// 
			this.viewToolBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.viewToolBar.Location = new System.Drawing.Point(840, 16);
			this.viewToolBar.Mode = MELTAZA.ELNOREN.Forms.Controls.ViewToolBarButton.ViewToolBarSelect;
			this.viewToolBar.Name = "viewToolBar";
			this.viewToolBar.Size = new System.Drawing.Size(168, 40);
			this.viewToolBar.TabIndex = 2;
			this.viewToolBar.WhichApplication = MELTAZA.ELNOREN.Forms.Controls.ViewToolBarApplicationType.TTPhotoToolBar;
			this.viewToolBar.ButtonClick += new MELTAZA.ELNOREN.Forms.Controls.ButtonClickEventHandler(this.viewToolBar_ButtonClick);
			// 
			// buttonRestartWizard
			// 
			this.buttonRestartWizard.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.buttonRestartWizard.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonRestartWizard.ForeColor = System.Drawing.Color.White;
			this.buttonRestartWizard.Location = new System.Drawing.Point(8, 16);
			this.buttonRestartWizard.Name = "buttonRestartWizard";
			this.buttonRestartWizard.Size = new System.Drawing.Size(232, 22);
			this.buttonRestartWizard.TabIndex = 4;
			this.buttonRestartWizard.Text = "Restart Wizard";
			this.buttonRestartWizard.UseVisualStyleBackColor = false;
			this.buttonRestartWizard.Click += new System.EventHandler(this.buttonRestartWizard_Click);
			// 
			// buttonResumeWizard
			// 
			this.buttonResumeWizard.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.buttonResumeWizard.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonResumeWizard.ForeColor = System.Drawing.Color.White;
			this.buttonResumeWizard.Location = new System.Drawing.Point(8, 48);
			this.buttonResumeWizard.Name = "buttonResumeWizard";
			this.buttonResumeWizard.Size = new System.Drawing.Size(232, 22);
			this.buttonResumeWizard.TabIndex = 5;
			this.buttonResumeWizard.Text = "Resume Wizard";
			this.buttonResumeWizard.UseVisualStyleBackColor = false;
			this.buttonResumeWizard.Click += new System.EventHandler(this.buttonResumeWizard_Click);
			// 
			// handlePatchBrowser
			// 
			this.handlePatchBrowser.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handlePatchBrowser.BorderColor = System.Drawing.Color.White;
			this.handlePatchBrowser.BorderCornerRadius = 6;
			this.handlePatchBrowser.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handlePatchBrowser.CollapsedBorderColor = System.Drawing.Color.White;
			this.handlePatchBrowser.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handlePatchBrowser.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handlePatchBrowser.DrawCloseCross = false;
			this.handlePatchBrowser.DrawExpansionArrow = true;
			this.handlePatchBrowser.ExpandDuration = 0;
			this.handlePatchBrowser.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handlePatchBrowser.ExpandedBorderColor = System.Drawing.Color.White;
			this.handlePatchBrowser.ExpandedForeColor = System.Drawing.Color.White;
			this.handlePatchBrowser.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handlePatchBrowser.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handlePatchBrowser.ExpandedHeight = 80;
			this.handlePatchBrowser.ExpandedWidth = 232;
			this.handlePatchBrowser.ForeColor = System.Drawing.Color.Black;
			this.handlePatchBrowser.HeaderHeight = 23;
			this.handlePatchBrowser.HeaderIcon = null;
			this.handlePatchBrowser.HeaderText = "Patches";
			this.handlePatchBrowser.IsExpanded = false;
			this.handlePatchBrowser.Location = new System.Drawing.Point(8, 256);
			this.handlePatchBrowser.Name = "handlePatchBrowser";
			this.handlePatchBrowser.Size = new System.Drawing.Size(232, 23);
			this.handlePatchBrowser.TabIndex = 33;
			this.handlePatchBrowser.UserData = null;
			this.handlePatchBrowser.PatchSelected += new MELTAZA.ELNOREN.Forms.Controls.PatchBrowserSelectionHandle.PatchSelectedEventHandler(this.ProcessSelectedPatch);
			this.handlePatchBrowser.Collapsed += new System.EventHandler(this.handlePatchBrowser_Collapsed);
			this.handlePatchBrowser.Expanded += new System.EventHandler(this.handlePatchBrowser_Expanded);
			// 
			// handleContourEditing
			//
			this.handleContourEditing.AdvancedButtonText = "Advanced";
			this.handleContourEditing.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleContourEditing.BorderColor = System.Drawing.Color.White;
			this.handleContourEditing.BorderCornerRadius = 6;
			this.handleContourEditing.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleContourEditing.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleContourEditing.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleContourEditing.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleContourEditing.ContourSmoothingActive = true;
			this.handleContourEditing.ContourUnSmoothingActive = true;
			this.handleContourEditing.DeletePointInstructionsLabelText = "Delete Point";
			this.handleContourEditing.DeletePointLabelText = "Delete Point";
			this.handleContourEditing.DrawCloseCross = false;
			this.handleContourEditing.DrawExpansionArrow = true;
			this.handleContourEditing.ExpandDuration = 0;
			this.handleContourEditing.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleContourEditing.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleContourEditing.ExpandedForeColor = System.Drawing.Color.White;
			this.handleContourEditing.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleContourEditing.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleContourEditing.ExpandedHeight = 352;
			this.handleContourEditing.ExpandedWidth = 232;
			this.handleContourEditing.ForeColor = System.Drawing.Color.White;
			this.handleContourEditing.HeaderHeight = 23;
			this.handleContourEditing.HeaderIcon = null;
			this.handleContourEditing.HeaderText = "Contour Editing";
			this.handleContourEditing.IsExpanded = true;
			this.handleContourEditing.Location = new System.Drawing.Point(8, 288);
			this.handleContourEditing.MovePointInstructionsLabelText = "Move Point";
			this.handleContourEditing.MovePointLabelText = "Move Point";
			this.handleContourEditing.Name = "handleContourEditing";
			this.handleContourEditing.RemoveNotchInstructionsLabelText = "Remove Notch";
			this.handleContourEditing.RemoveNotchLabelText = "Remove Notch";
			this.handleContourEditing.Size = new System.Drawing.Size(232, 352);
			this.handleContourEditing.SmoothLabelText = "Smooth";
			this.handleContourEditing.TabIndex = 34;
			this.handleContourEditing.UnSmoothLabelText = "UnSmooth";
			this.handleContourEditing.UserData = null;
			this.handleContourEditing.Visible = false;
			this.handleContourEditing.Collapsed += new System.EventHandler(this.handleContourEditing_Collapsed);
			this.handleContourEditing.UnSmoothClick += new System.EventHandler(this.handleContourEditing_UnSmoothClick);
			this.handleContourEditing.SmoothClick += new System.EventHandler(this.handleContourEditing_SmoothClick);
			this.handleContourEditing.AdvancedClick += new System.EventHandler(this.handleContourEditing_AdvancedClick);
			this.handleContourEditing.Expanded += new System.EventHandler(this.handleContourEditing_Expanded);
			// 
			// handlePoplitealPatchHeight
			// 
			this.handlePoplitealPatchHeight.AdjustmentName = "Popliteal Patch";
			this.handlePoplitealPatchHeight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handlePoplitealPatchHeight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handlePoplitealPatchHeight.BorderColor = System.Drawing.Color.White;
			this.handlePoplitealPatchHeight.BorderCornerRadius = 6;
			this.handlePoplitealPatchHeight.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handlePoplitealPatchHeight.CollapsedBorderColor = System.Drawing.Color.White;
			this.handlePoplitealPatchHeight.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handlePoplitealPatchHeight.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handlePoplitealPatchHeight.DefaultValue = 0;
			this.handlePoplitealPatchHeight.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handlePoplitealPatchHeight.DrawCloseCross = false;
			this.handlePoplitealPatchHeight.DrawExpansionArrow = true;
			this.handlePoplitealPatchHeight.ExpandDuration = 0;
			this.handlePoplitealPatchHeight.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handlePoplitealPatchHeight.ExpandedBorderColor = System.Drawing.Color.White;
			this.handlePoplitealPatchHeight.ExpandedForeColor = System.Drawing.Color.White;
			this.handlePoplitealPatchHeight.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handlePoplitealPatchHeight.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handlePoplitealPatchHeight.ExpandedHeight = 132;
			this.handlePoplitealPatchHeight.ExpandedWidth = 168;
			this.handlePoplitealPatchHeight.ForeColor = System.Drawing.Color.Black;
			this.handlePoplitealPatchHeight.HeaderHeight = 25;
			this.handlePoplitealPatchHeight.HeaderIcon = null;
			this.handlePoplitealPatchHeight.HeaderText = "Patch Height";
			this.handlePoplitealPatchHeight.ID = 0;
			this.handlePoplitealPatchHeight.IsExpanded = false;
			this.handlePoplitealPatchHeight.Location = new System.Drawing.Point(840, 232);
			this.handlePoplitealPatchHeight.Maximum = 6;
			this.handlePoplitealPatchHeight.Minimum = -6;
			this.handlePoplitealPatchHeight.Name = "handlePoplitealPatchHeight";
			this.handlePoplitealPatchHeight.Patch = "";
			this.handlePoplitealPatchHeight.ResetButtonText = "0 mm";
			this.handlePoplitealPatchHeight.ResetLabelText = "Reset";
			this.handlePoplitealPatchHeight.Size = new System.Drawing.Size(168, 25);
			this.handlePoplitealPatchHeight.TabIndex = 36;
			this.handlePoplitealPatchHeight.UserData = null;
			this.handlePoplitealPatchHeight.Value = 0;
			this.handlePoplitealPatchHeight.Visible = false;
			this.handlePoplitealPatchHeight.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handlePoplitealPatchHeight.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handlePoplitealPatchHeight.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handlePoplitealPatchHeight.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handlePoplitealPatchHeight.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handlePoplitealPatchHeight.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handlePoplitealPatchHeight.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handlePoplitealPatchHeight.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handlePoplitealPatchHeight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handlePoplitealPatchHeight.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handlePoplitealPatchHeight.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// handleMedialFlarePatchHeight
			// 
			this.handleMedialFlarePatchHeight.AdjustmentName = "Medial Flare Patch";
			this.handleMedialFlarePatchHeight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleMedialFlarePatchHeight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleMedialFlarePatchHeight.BorderColor = System.Drawing.Color.White;
			this.handleMedialFlarePatchHeight.BorderCornerRadius = 6;
			this.handleMedialFlarePatchHeight.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleMedialFlarePatchHeight.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleMedialFlarePatchHeight.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleMedialFlarePatchHeight.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleMedialFlarePatchHeight.DefaultValue = -3;
			this.handleMedialFlarePatchHeight.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleMedialFlarePatchHeight.DrawCloseCross = false;
			this.handleMedialFlarePatchHeight.DrawExpansionArrow = true;
			this.handleMedialFlarePatchHeight.ExpandDuration = 0;
			this.handleMedialFlarePatchHeight.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleMedialFlarePatchHeight.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleMedialFlarePatchHeight.ExpandedForeColor = System.Drawing.Color.White;
			this.handleMedialFlarePatchHeight.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleMedialFlarePatchHeight.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleMedialFlarePatchHeight.ExpandedHeight = 132;
			this.handleMedialFlarePatchHeight.ExpandedWidth = 168;
			this.handleMedialFlarePatchHeight.ForeColor = System.Drawing.Color.Black;
			this.handleMedialFlarePatchHeight.HeaderHeight = 25;
			this.handleMedialFlarePatchHeight.HeaderIcon = null;
			this.handleMedialFlarePatchHeight.HeaderText = "Patch Height";
			this.handleMedialFlarePatchHeight.ID = 0;
			this.handleMedialFlarePatchHeight.IsExpanded = false;
			this.handleMedialFlarePatchHeight.Location = new System.Drawing.Point(840, 232);
			this.handleMedialFlarePatchHeight.Maximum = 6;
			this.handleMedialFlarePatchHeight.Minimum = -6;
			this.handleMedialFlarePatchHeight.Name = "handleMedialFlarePatchHeight";
			this.handleMedialFlarePatchHeight.Patch = "";
			this.handleMedialFlarePatchHeight.ResetButtonText = "-3 mm";
			this.handleMedialFlarePatchHeight.ResetLabelText = "Reset";
			this.handleMedialFlarePatchHeight.Size = new System.Drawing.Size(168, 25);
			this.handleMedialFlarePatchHeight.TabIndex = 35;
			this.handleMedialFlarePatchHeight.UserData = null;
			this.handleMedialFlarePatchHeight.Value = 0;
			this.handleMedialFlarePatchHeight.Visible = false;
			this.handleMedialFlarePatchHeight.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleMedialFlarePatchHeight.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleMedialFlarePatchHeight.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleMedialFlarePatchHeight.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleMedialFlarePatchHeight.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleMedialFlarePatchHeight.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleMedialFlarePatchHeight.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleMedialFlarePatchHeight.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleMedialFlarePatchHeight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleMedialFlarePatchHeight.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleMedialFlarePatchHeight.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// handleAnteriorPatchHeight1
			// 
			this.handleAnteriorPatchHeight1.AdjustmentName = "Anterior Patch Height";
			this.handleAnteriorPatchHeight1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleAnteriorPatchHeight1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleAnteriorPatchHeight1.BorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight1.BorderCornerRadius = 6;
			this.handleAnteriorPatchHeight1.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleAnteriorPatchHeight1.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight1.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleAnteriorPatchHeight1.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.handleAnteriorPatchHeight1.DefaultValue = 0;
			this.handleAnteriorPatchHeight1.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleAnteriorPatchHeight1.DrawCloseCross = false;
			this.handleAnteriorPatchHeight1.DrawExpansionArrow = true;
			this.handleAnteriorPatchHeight1.ExpandDuration = 0;
			this.handleAnteriorPatchHeight1.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleAnteriorPatchHeight1.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight1.ExpandedForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight1.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleAnteriorPatchHeight1.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight1.ExpandedHeight = 132;
			this.handleAnteriorPatchHeight1.ExpandedWidth = 168;
			this.handleAnteriorPatchHeight1.ForeColor = System.Drawing.Color.Black;
			this.handleAnteriorPatchHeight1.HeaderHeight = 25;
			this.handleAnteriorPatchHeight1.HeaderIcon = null;
			this.handleAnteriorPatchHeight1.HeaderText = "Patch Height";
			this.handleAnteriorPatchHeight1.ID = 0;
			this.handleAnteriorPatchHeight1.IsExpanded = false;
			this.handleAnteriorPatchHeight1.Location = new System.Drawing.Point(840, 380);
			this.handleAnteriorPatchHeight1.Maximum = 6;
			this.handleAnteriorPatchHeight1.Minimum = -6;
			this.handleAnteriorPatchHeight1.Name = "handleAnteriorPatchHeight1";
			this.handleAnteriorPatchHeight1.Patch = "";
			this.handleAnteriorPatchHeight1.ResetButtonText = "0 mm";
			this.handleAnteriorPatchHeight1.ResetLabelText = "Reset";
			this.handleAnteriorPatchHeight1.Size = new System.Drawing.Size(168, 25);
			this.handleAnteriorPatchHeight1.TabIndex = 37;
			this.handleAnteriorPatchHeight1.UserData = null;
			this.handleAnteriorPatchHeight1.Value = 0;
			this.handleAnteriorPatchHeight1.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleAnteriorPatchHeight1.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleAnteriorPatchHeight1.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleAnteriorPatchHeight1.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleAnteriorPatchHeight1.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleAnteriorPatchHeight1.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleAnteriorPatchHeight1.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleAnteriorPatchHeight1.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleAnteriorPatchHeight1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleAnteriorPatchHeight1.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleAnteriorPatchHeight1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// handleAnteriorPatchHeight2
			// 
			this.handleAnteriorPatchHeight2.AdjustmentName = "Anterior Patch Height";
			this.handleAnteriorPatchHeight2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleAnteriorPatchHeight2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleAnteriorPatchHeight2.BorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight2.BorderCornerRadius = 6;
			this.handleAnteriorPatchHeight2.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleAnteriorPatchHeight2.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight2.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleAnteriorPatchHeight2.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.handleAnteriorPatchHeight2.DefaultValue = 0;
			this.handleAnteriorPatchHeight2.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleAnteriorPatchHeight2.DrawCloseCross = false;
			this.handleAnteriorPatchHeight2.DrawExpansionArrow = true;
			this.handleAnteriorPatchHeight2.ExpandDuration = 0;
			this.handleAnteriorPatchHeight2.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleAnteriorPatchHeight2.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight2.ExpandedForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight2.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleAnteriorPatchHeight2.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight2.ExpandedHeight = 132;
			this.handleAnteriorPatchHeight2.ExpandedWidth = 168;
			this.handleAnteriorPatchHeight2.ForeColor = System.Drawing.Color.Black;
			this.handleAnteriorPatchHeight2.HeaderHeight = 25;
			this.handleAnteriorPatchHeight2.HeaderIcon = null;
			this.handleAnteriorPatchHeight2.HeaderText = "Patch Height";
			this.handleAnteriorPatchHeight2.ID = 0;
			this.handleAnteriorPatchHeight2.IsExpanded = false;
			this.handleAnteriorPatchHeight2.Location = new System.Drawing.Point(840, 413);
			this.handleAnteriorPatchHeight2.Maximum = 6;
			this.handleAnteriorPatchHeight2.Minimum = -6;
			this.handleAnteriorPatchHeight2.Name = "handleAnteriorPatchHeight2";
			this.handleAnteriorPatchHeight2.Patch = "";
			this.handleAnteriorPatchHeight2.ResetButtonText = "0 mm";
			this.handleAnteriorPatchHeight2.ResetLabelText = "Reset";
			this.handleAnteriorPatchHeight2.Size = new System.Drawing.Size(168, 25);
			this.handleAnteriorPatchHeight2.TabIndex = 38;
			this.handleAnteriorPatchHeight2.UserData = null;
			this.handleAnteriorPatchHeight2.Value = 0;
			this.handleAnteriorPatchHeight2.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleAnteriorPatchHeight2.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleAnteriorPatchHeight2.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleAnteriorPatchHeight2.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleAnteriorPatchHeight2.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleAnteriorPatchHeight2.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleAnteriorPatchHeight2.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleAnteriorPatchHeight2.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleAnteriorPatchHeight2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleAnteriorPatchHeight2.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleAnteriorPatchHeight2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			//
			// handleAnteriorPatchHeight3
			// 
			this.handleAnteriorPatchHeight3.AdjustmentName = "Anterior Patch Height";
			this.handleAnteriorPatchHeight3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleAnteriorPatchHeight3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleAnteriorPatchHeight3.BorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight3.BorderCornerRadius = 6;
			this.handleAnteriorPatchHeight3.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleAnteriorPatchHeight3.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight3.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleAnteriorPatchHeight3.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight3.Cursor = System.Windows.Forms.Cursors.Hand;
			this.handleAnteriorPatchHeight3.DefaultValue = 0;
			this.handleAnteriorPatchHeight3.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleAnteriorPatchHeight3.DrawCloseCross = false;
			this.handleAnteriorPatchHeight3.DrawExpansionArrow = true;
			this.handleAnteriorPatchHeight3.ExpandDuration = 0;
			this.handleAnteriorPatchHeight3.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleAnteriorPatchHeight3.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight3.ExpandedForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight3.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleAnteriorPatchHeight3.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight3.ExpandedHeight = 132;
			this.handleAnteriorPatchHeight3.ExpandedWidth = 168;
			this.handleAnteriorPatchHeight3.ForeColor = System.Drawing.Color.Black;
			this.handleAnteriorPatchHeight3.HeaderHeight = 25;
			this.handleAnteriorPatchHeight3.HeaderIcon = null;
			this.handleAnteriorPatchHeight3.HeaderText = "Patch Height";
			this.handleAnteriorPatchHeight3.ID = 0;
			this.handleAnteriorPatchHeight3.IsExpanded = false;
			this.handleAnteriorPatchHeight3.Location = new System.Drawing.Point(840, 446);
			this.handleAnteriorPatchHeight3.Maximum = 6;
			this.handleAnteriorPatchHeight3.Minimum = -6;
			this.handleAnteriorPatchHeight3.Name = "handleAnteriorPatchHeight3";
			this.handleAnteriorPatchHeight3.Patch = "";
			this.handleAnteriorPatchHeight3.ResetButtonText = "0 mm";
			this.handleAnteriorPatchHeight3.ResetLabelText = "Reset";
			this.handleAnteriorPatchHeight3.Size = new System.Drawing.Size(168, 25);
			this.handleAnteriorPatchHeight3.TabIndex = 39;
			this.handleAnteriorPatchHeight3.UserData = null;
			this.handleAnteriorPatchHeight3.Value = 0;
			this.handleAnteriorPatchHeight3.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleAnteriorPatchHeight3.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleAnteriorPatchHeight3.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleAnteriorPatchHeight3.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleAnteriorPatchHeight3.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleAnteriorPatchHeight3.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleAnteriorPatchHeight3.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleAnteriorPatchHeight3.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleAnteriorPatchHeight3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleAnteriorPatchHeight3.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleAnteriorPatchHeight3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// handleAnteriorPatchHeight4
			// 
			this.handleAnteriorPatchHeight4.AdjustmentName = "Anterior Patch Height";
			this.handleAnteriorPatchHeight4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleAnteriorPatchHeight4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleAnteriorPatchHeight4.BorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight4.BorderCornerRadius = 6;
			this.handleAnteriorPatchHeight4.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleAnteriorPatchHeight4.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight4.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleAnteriorPatchHeight4.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight4.Cursor = System.Windows.Forms.Cursors.Hand;
			this.handleAnteriorPatchHeight4.DefaultValue = 0;
			this.handleAnteriorPatchHeight4.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleAnteriorPatchHeight4.DrawCloseCross = false;
			this.handleAnteriorPatchHeight4.DrawExpansionArrow = true;
			this.handleAnteriorPatchHeight4.ExpandDuration = 0;
			this.handleAnteriorPatchHeight4.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleAnteriorPatchHeight4.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight4.ExpandedForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight4.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleAnteriorPatchHeight4.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight4.ExpandedHeight = 132;
			this.handleAnteriorPatchHeight4.ExpandedWidth = 168;
			this.handleAnteriorPatchHeight4.ForeColor = System.Drawing.Color.Black;
			this.handleAnteriorPatchHeight4.HeaderHeight = 25;
			this.handleAnteriorPatchHeight4.HeaderIcon = null;
			this.handleAnteriorPatchHeight4.HeaderText = "Patch Height";
			this.handleAnteriorPatchHeight4.ID = 0;
			this.handleAnteriorPatchHeight4.IsExpanded = false;
			this.handleAnteriorPatchHeight4.Location = new System.Drawing.Point(840, 479);
			this.handleAnteriorPatchHeight4.Maximum = 6;
			this.handleAnteriorPatchHeight4.Minimum = -6;
			this.handleAnteriorPatchHeight4.Name = "handleAnteriorPatchHeight4";
			this.handleAnteriorPatchHeight4.Patch = "";
			this.handleAnteriorPatchHeight4.ResetButtonText = "0 mm";
			this.handleAnteriorPatchHeight4.ResetLabelText = "Reset";
			this.handleAnteriorPatchHeight4.Size = new System.Drawing.Size(168, 25);
			this.handleAnteriorPatchHeight4.TabIndex = 40;
			this.handleAnteriorPatchHeight4.UserData = null;
			this.handleAnteriorPatchHeight4.Value = 0;
			this.handleAnteriorPatchHeight4.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleAnteriorPatchHeight4.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleAnteriorPatchHeight4.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleAnteriorPatchHeight4.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleAnteriorPatchHeight4.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleAnteriorPatchHeight4.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleAnteriorPatchHeight4.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleAnteriorPatchHeight4.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleAnteriorPatchHeight4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleAnteriorPatchHeight4.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleAnteriorPatchHeight4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// handleAnteriorPatchHeight5
			// 
			this.handleAnteriorPatchHeight5.AdjustmentName = "Anterior Patch Height";
			this.handleAnteriorPatchHeight5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleAnteriorPatchHeight5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleAnteriorPatchHeight5.BorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight5.BorderCornerRadius = 6;
			this.handleAnteriorPatchHeight5.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleAnteriorPatchHeight5.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight5.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleAnteriorPatchHeight5.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight5.Cursor = System.Windows.Forms.Cursors.Hand;
			this.handleAnteriorPatchHeight5.DefaultValue = 0;
			this.handleAnteriorPatchHeight5.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleAnteriorPatchHeight5.DrawCloseCross = false;
			this.handleAnteriorPatchHeight5.DrawExpansionArrow = true;
			this.handleAnteriorPatchHeight5.ExpandDuration = 0;
			this.handleAnteriorPatchHeight5.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleAnteriorPatchHeight5.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight5.ExpandedForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight5.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleAnteriorPatchHeight5.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleAnteriorPatchHeight5.ExpandedHeight = 132;
			this.handleAnteriorPatchHeight5.ExpandedWidth = 168;
			this.handleAnteriorPatchHeight5.ForeColor = System.Drawing.Color.Black;
			this.handleAnteriorPatchHeight5.HeaderHeight = 25;
			this.handleAnteriorPatchHeight5.HeaderIcon = null;
			this.handleAnteriorPatchHeight5.HeaderText = "Patch Height";
			this.handleAnteriorPatchHeight5.ID = 0;
			this.handleAnteriorPatchHeight5.IsExpanded = false;
			this.handleAnteriorPatchHeight5.Location = new System.Drawing.Point(840, 512);
			this.handleAnteriorPatchHeight5.Maximum = 6;
			this.handleAnteriorPatchHeight5.Minimum = -6;
			this.handleAnteriorPatchHeight5.Name = "handleAnteriorPatchHeight5";
			this.handleAnteriorPatchHeight5.Patch = "";
			this.handleAnteriorPatchHeight5.ResetButtonText = "0 mm";
			this.handleAnteriorPatchHeight5.ResetLabelText = "Reset";
			this.handleAnteriorPatchHeight5.Size = new System.Drawing.Size(168, 25);
			this.handleAnteriorPatchHeight5.TabIndex = 41;
			this.handleAnteriorPatchHeight5.UserData = null;
			this.handleAnteriorPatchHeight5.Value = 0;
			this.handleAnteriorPatchHeight5.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleAnteriorPatchHeight5.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleAnteriorPatchHeight5.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleAnteriorPatchHeight5.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleAnteriorPatchHeight5.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleAnteriorPatchHeight5.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleAnteriorPatchHeight5.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleAnteriorPatchHeight5.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleAnteriorPatchHeight5.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleAnteriorPatchHeight5.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleAnteriorPatchHeight5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// handleLateralPatchHeight1
			// 
			this.handleLateralPatchHeight1.AdjustmentName = "Lateral Patch Height";
			this.handleLateralPatchHeight1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleLateralPatchHeight1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleLateralPatchHeight1.BorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight1.BorderCornerRadius = 6;
			this.handleLateralPatchHeight1.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleLateralPatchHeight1.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight1.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleLateralPatchHeight1.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight1.DefaultValue = 0;
			this.handleLateralPatchHeight1.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleLateralPatchHeight1.DrawCloseCross = false;
			this.handleLateralPatchHeight1.DrawExpansionArrow = true;
			this.handleLateralPatchHeight1.ExpandDuration = 0;
			this.handleLateralPatchHeight1.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleLateralPatchHeight1.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight1.ExpandedForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight1.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleLateralPatchHeight1.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight1.ExpandedHeight = 132;
			this.handleLateralPatchHeight1.ExpandedWidth = 168;
			this.handleLateralPatchHeight1.ForeColor = System.Drawing.Color.Black;
			this.handleLateralPatchHeight1.HeaderHeight = 25;
			this.handleLateralPatchHeight1.HeaderIcon = null;
			this.handleLateralPatchHeight1.HeaderText = "Patch Height";
			this.handleLateralPatchHeight1.ID = 0;
			this.handleLateralPatchHeight1.IsExpanded = false;
			this.handleLateralPatchHeight1.Location = new System.Drawing.Point(840, 380);
			this.handleLateralPatchHeight1.Maximum = 6;
			this.handleLateralPatchHeight1.Minimum = -6;
			this.handleLateralPatchHeight1.Name = "handleLateralPatchHeight1";
			this.handleLateralPatchHeight1.Patch = "";
			this.handleLateralPatchHeight1.ResetButtonText = "0 mm";
			this.handleLateralPatchHeight1.ResetLabelText = "Reset";
			this.handleLateralPatchHeight1.Size = new System.Drawing.Size(168, 25);
			this.handleLateralPatchHeight1.TabIndex = 42;
			this.handleLateralPatchHeight1.UserData = null;
			this.handleLateralPatchHeight1.Value = 0;
			this.handleLateralPatchHeight1.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleLateralPatchHeight1.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleLateralPatchHeight1.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleLateralPatchHeight1.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleLateralPatchHeight1.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleLateralPatchHeight1.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleLateralPatchHeight1.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleLateralPatchHeight1.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleLateralPatchHeight1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleLateralPatchHeight1.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleLateralPatchHeight1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// handleLateralPatchHeight2
			// 
			this.handleLateralPatchHeight2.AdjustmentName = "Lateral Patch Height";
			this.handleLateralPatchHeight2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleLateralPatchHeight2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleLateralPatchHeight2.BorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight2.BorderCornerRadius = 6;
			this.handleLateralPatchHeight2.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleLateralPatchHeight2.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight2.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleLateralPatchHeight2.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight2.DefaultValue = 0;
			this.handleLateralPatchHeight2.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleLateralPatchHeight2.DrawCloseCross = false;
			this.handleLateralPatchHeight2.DrawExpansionArrow = true;
			this.handleLateralPatchHeight2.ExpandDuration = 0;
			this.handleLateralPatchHeight2.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleLateralPatchHeight2.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight2.ExpandedForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight2.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleLateralPatchHeight2.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight2.ExpandedHeight = 132;
			this.handleLateralPatchHeight2.ExpandedWidth = 168;
			this.handleLateralPatchHeight2.ForeColor = System.Drawing.Color.Black;
			this.handleLateralPatchHeight2.HeaderHeight = 25;
			this.handleLateralPatchHeight2.HeaderIcon = null;
			this.handleLateralPatchHeight2.HeaderText = "Patch Height";
			this.handleLateralPatchHeight2.ID = 0;
			this.handleLateralPatchHeight2.IsExpanded = false;
			this.handleLateralPatchHeight2.Location = new System.Drawing.Point(840, 413);
			this.handleLateralPatchHeight2.Maximum = 6;
			this.handleLateralPatchHeight2.Minimum = -6;
			this.handleLateralPatchHeight2.Name = "handleLateralPatchHeight2";
			this.handleLateralPatchHeight2.Patch = "";
			this.handleLateralPatchHeight2.ResetButtonText = "0 mm";
			this.handleLateralPatchHeight2.ResetLabelText = "Reset";
			this.handleLateralPatchHeight2.Size = new System.Drawing.Size(168, 25);
			this.handleLateralPatchHeight2.TabIndex = 43;
			this.handleLateralPatchHeight2.UserData = null;
			this.handleLateralPatchHeight2.Value = 0;
			this.handleLateralPatchHeight2.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleLateralPatchHeight2.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleLateralPatchHeight2.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleLateralPatchHeight2.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleLateralPatchHeight2.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleLateralPatchHeight2.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleLateralPatchHeight2.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleLateralPatchHeight2.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleLateralPatchHeight2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleLateralPatchHeight2.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleLateralPatchHeight2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// handleLateralPatchHeight3
			// 
			this.handleLateralPatchHeight3.AdjustmentName = "Lateral Patch Height";
			this.handleLateralPatchHeight3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleLateralPatchHeight3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleLateralPatchHeight3.BorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight3.BorderCornerRadius = 6;
			this.handleLateralPatchHeight3.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleLateralPatchHeight3.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight3.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleLateralPatchHeight3.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight3.DefaultValue = 0;
			this.handleLateralPatchHeight3.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleLateralPatchHeight3.DrawCloseCross = false;
			this.handleLateralPatchHeight3.DrawExpansionArrow = true;
			this.handleLateralPatchHeight3.ExpandDuration = 0;
			this.handleLateralPatchHeight3.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleLateralPatchHeight3.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight3.ExpandedForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight3.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleLateralPatchHeight3.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight3.ExpandedHeight = 132;
			this.handleLateralPatchHeight3.ExpandedWidth = 168;
			this.handleLateralPatchHeight3.ForeColor = System.Drawing.Color.Black;
			this.handleLateralPatchHeight3.HeaderHeight = 25;
			this.handleLateralPatchHeight3.HeaderIcon = null;
			this.handleLateralPatchHeight3.HeaderText = "Patch Height";
			this.handleLateralPatchHeight3.ID = 0;
			this.handleLateralPatchHeight3.IsExpanded = false;
			this.handleLateralPatchHeight3.Location = new System.Drawing.Point(840, 446);
			this.handleLateralPatchHeight3.Maximum = 6;
			this.handleLateralPatchHeight3.Minimum = -6;
			this.handleLateralPatchHeight3.Name = "handleLateralPatchHeight3";
			this.handleLateralPatchHeight3.Patch = "";
			this.handleLateralPatchHeight3.ResetButtonText = "0 mm";
			this.handleLateralPatchHeight3.ResetLabelText = "Reset";
			this.handleLateralPatchHeight3.Size = new System.Drawing.Size(168, 25);
			this.handleLateralPatchHeight3.TabIndex = 44;
			this.handleLateralPatchHeight3.UserData = null;
			this.handleLateralPatchHeight3.Value = 0;
			this.handleLateralPatchHeight3.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleLateralPatchHeight3.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleLateralPatchHeight3.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleLateralPatchHeight3.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleLateralPatchHeight3.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleLateralPatchHeight3.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleLateralPatchHeight3.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleLateralPatchHeight3.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleLateralPatchHeight3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleLateralPatchHeight3.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleLateralPatchHeight3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// handleLateralPatchHeight4
			// 
			this.handleLateralPatchHeight4.AdjustmentName = "Lateral Patch Height";
			this.handleLateralPatchHeight4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleLateralPatchHeight4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleLateralPatchHeight4.BorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight4.BorderCornerRadius = 6;
			this.handleLateralPatchHeight4.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleLateralPatchHeight4.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight4.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleLateralPatchHeight4.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight4.DefaultValue = 0;
			this.handleLateralPatchHeight4.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleLateralPatchHeight4.DrawCloseCross = false;
			this.handleLateralPatchHeight4.DrawExpansionArrow = true;
			this.handleLateralPatchHeight4.ExpandDuration = 0;
			this.handleLateralPatchHeight4.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleLateralPatchHeight4.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight4.ExpandedForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight4.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleLateralPatchHeight4.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight4.ExpandedHeight = 132;
			this.handleLateralPatchHeight4.ExpandedWidth = 168;
			this.handleLateralPatchHeight4.ForeColor = System.Drawing.Color.Black;
			this.handleLateralPatchHeight4.HeaderHeight = 25;
			this.handleLateralPatchHeight4.HeaderIcon = null;
			this.handleLateralPatchHeight4.HeaderText = "Patch Height";
			this.handleLateralPatchHeight4.ID = 0;
			this.handleLateralPatchHeight4.IsExpanded = false;
			this.handleLateralPatchHeight4.Location = new System.Drawing.Point(840, 479);
			this.handleLateralPatchHeight4.Maximum = 6;
			this.handleLateralPatchHeight4.Minimum = -6;
			this.handleLateralPatchHeight4.Name = "handleLateralPatchHeight4";
			this.handleLateralPatchHeight4.Patch = "";
			this.handleLateralPatchHeight4.ResetButtonText = "0 mm";
			this.handleLateralPatchHeight4.ResetLabelText = "Reset";
			this.handleLateralPatchHeight4.Size = new System.Drawing.Size(168, 25);
			this.handleLateralPatchHeight4.TabIndex = 45;
			this.handleLateralPatchHeight4.UserData = null;
			this.handleLateralPatchHeight4.Value = 0;
			this.handleLateralPatchHeight4.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleLateralPatchHeight4.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleLateralPatchHeight4.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleLateralPatchHeight4.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleLateralPatchHeight4.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleLateralPatchHeight4.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleLateralPatchHeight4.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleLateralPatchHeight4.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleLateralPatchHeight4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleLateralPatchHeight4.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleLateralPatchHeight4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// handleLateralPatchHeight5
			// 
			this.handleLateralPatchHeight5.AdjustmentName = "Lateral Patch Height";
			this.handleLateralPatchHeight5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.handleLateralPatchHeight5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleLateralPatchHeight5.BorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight5.BorderCornerRadius = 6;
			this.handleLateralPatchHeight5.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Filled;
			this.handleLateralPatchHeight5.CollapsedBorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight5.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(170)))), ((int)(((byte)(210)))));
			this.handleLateralPatchHeight5.CollapsedHeaderForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight5.DefaultValue = 0;
			this.handleLateralPatchHeight5.Direction = (MELTAZA.ELNOREN.Direction)(-1);
			this.handleLateralPatchHeight5.DrawCloseCross = false;
			this.handleLateralPatchHeight5.DrawExpansionArrow = true;
			this.handleLateralPatchHeight5.ExpandDuration = 0;
			this.handleLateralPatchHeight5.ExpandedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
			this.handleLateralPatchHeight5.ExpandedBorderColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight5.ExpandedForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight5.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(74)))), ((int)(((byte)(35)))));
			this.handleLateralPatchHeight5.ExpandedHeaderForeColor = System.Drawing.Color.White;
			this.handleLateralPatchHeight5.ExpandedHeight = 132;
			this.handleLateralPatchHeight5.ExpandedWidth = 168;
			this.handleLateralPatchHeight5.ForeColor = System.Drawing.Color.Black;
			this.handleLateralPatchHeight5.HeaderHeight = 25;
			this.handleLateralPatchHeight5.HeaderIcon = null;
			this.handleLateralPatchHeight5.HeaderText = "Patch Height";
			this.handleLateralPatchHeight5.ID = 0;
			this.handleLateralPatchHeight5.IsExpanded = false;
			this.handleLateralPatchHeight5.Location = new System.Drawing.Point(840, 512);
			this.handleLateralPatchHeight5.Maximum = 6;
			this.handleLateralPatchHeight5.Minimum = -6;
			this.handleLateralPatchHeight5.Name = "handleLateralPatchHeight5";
			this.handleLateralPatchHeight5.Patch = "";
			this.handleLateralPatchHeight5.ResetButtonText = "0 mm";
			this.handleLateralPatchHeight5.ResetLabelText = "Reset";
			this.handleLateralPatchHeight5.Size = new System.Drawing.Size(168, 25);
			this.handleLateralPatchHeight5.TabIndex = 46;
			this.handleLateralPatchHeight5.UserData = null;
			this.handleLateralPatchHeight5.Value = 0;
			this.handleLateralPatchHeight5.TrackBarMouseUp += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseUp);
			this.handleLateralPatchHeight5.Collapsed += new System.EventHandler(this.handlePatchHeight_Collapsed);
			this.handleLateralPatchHeight5.MouseEnter += new System.EventHandler(this.handlePatchHeight_MouseEnter);
			this.handleLateralPatchHeight5.ResetAdjustmentClick += new System.EventHandler(this.handlePatchHeight_ResetAdjustmentClick);
			this.handleLateralPatchHeight5.ValueChanged += new System.EventHandler(this.handlePatchHeight_ValueChanged);
			this.handleLateralPatchHeight5.MouseLeave += new System.EventHandler(this.handlePatchHeight_MouseLeave);
			this.handleLateralPatchHeight5.TrackBarMouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_TrackBarMouseDown);
			this.handleLateralPatchHeight5.TrackBarScroll += new System.EventHandler(this.handlePatchHeight_TrackBarScroll);
			this.handleLateralPatchHeight5.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handlePatchHeight_KeyDown);
			this.handleLateralPatchHeight5.Expanded += new System.EventHandler(this.handlePatchHeight_Expanded);
			this.handleLateralPatchHeight5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handlePatchHeight_MouseDown);
			// 
			// mnuStripFotoEditor
			// 
			this.mnuStripFotoEditor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuView});
			this.mnuStripFotoEditor.Name = "mnuStripFotoEditor";
			this.mnuStripFotoEditor.Size = new System.Drawing.Size(108, 26);
			// 
			// mnuView
			// 
			this.mnuView.DirectlyAccessible = true;
			this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuViewAnterior,
			this.mnuViewLateral});
			this.mnuView.Enabled = false;
			this.mnuView.GlobalMenuName = "View";
			this.mnuView.IsPermanent = false;
			this.mnuView.MergeIndex = 200;
			this.mnuView.Name = "mnuView";
			this.mnuView.OwnerName = "";
			this.mnuView.Size = new System.Drawing.Size(107, 22);
			this.mnuView.Text = "&View";
			// mnuViewAnterior
			// 
			this.mnuViewAnterior.DirectlyAccessible = true;
			this.mnuViewAnterior.GlobalMenuName = "ViewAnterior";
			this.mnuViewAnterior.IsPermanent = false;
			this.mnuViewAnterior.MergeIndex = 110;
			this.mnuViewAnterior.Name = "mnuViewAnterior";
			this.mnuViewAnterior.OwnerName = "";
			this.mnuViewAnterior.Size = new System.Drawing.Size(152, 22);
			this.mnuViewAnterior.Text = "&Anterior";
			this.mnuViewAnterior.Click += new System.EventHandler(this.mnuViewAnterior_Click);
			// 
			// mnuViewLateral
			// 
			this.mnuViewLateral.DirectlyAccessible = true;
			this.mnuViewLateral.GlobalMenuName = "ViewLateral";
			this.mnuViewLateral.IsPermanent = false;
			this.mnuViewLateral.MergeIndex = 130;
			this.mnuViewLateral.Name = "mnuViewLateral";
			this.mnuViewLateral.OwnerName = "";
			this.mnuViewLateral.Size = new System.Drawing.Size(152, 22);
			this.mnuViewLateral.Text = "&Lateral";
			this.mnuViewLateral.Click += new System.EventHandler(this.mnuViewLateral_Click);
			// 
			// TTFotoEditor
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.EditorMenu = this.mnuStripFotoEditor;
			this.Controls.Add(this.panelOBImagerMaxSize);
			this.Controls.Add(this.wizard);
			this.Controls.Add(this.viewToolBar);
			this.Controls.Add(this.viewSelector);
			this.Controls.Add(this.buttonRestartWizard);
			this.Controls.Add(this.buttonResumeWizard);
			this.Controls.Add(this.handlePatchBrowser);
			this.Controls.Add(this.handleContourEditing);
			this.Controls.Add(this.handleMedialFlarePatchHeight);
			this.Controls.Add(this.handlePoplitealPatchHeight);
			this.Controls.Add(this.handleAnteriorPatchHeight1);
			this.Controls.Add(this.handleAnteriorPatchHeight2);
			this.Controls.Add(this.handleAnteriorPatchHeight3);
			this.Controls.Add(this.handleAnteriorPatchHeight4);
			this.Controls.Add(this.handleAnteriorPatchHeight5);
			this.Controls.Add(this.handleLateralPatchHeight1);
			this.Controls.Add(this.handleLateralPatchHeight2);
			this.Controls.Add(this.handleLateralPatchHeight3);
			this.Controls.Add(this.handleLateralPatchHeight4);
			this.Controls.Add(this.handleLateralPatchHeight5);
			this.Name = "TTFotoEditor";
			this.Size = new System.Drawing.Size(1016, 880);
			this.Resize += new System.EventHandler(this.TTFotoEditor_Resize);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TTFotoEditor_KeyUp);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TTFotoEditor_KeyDown);
			this.panelOBImagerMaxSize.ResumeLayout(false);
			this.mnuStripFotoEditor.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
