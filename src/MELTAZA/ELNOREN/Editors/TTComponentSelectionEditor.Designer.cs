namespace MELTAZA.ELNOREN.Editors
{
	partial class TTComponentSelectionEditor
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.obRowSocketAdapter = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
			this.obRowBKStructural = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
			this.obRowFoot = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
			this.itrSocketAdapterFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
			this.itrStructuralBKFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
			this.itrFootFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
			this.mnuEditor = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.debugToolStripMenuItem = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.showHarmonyWarningsInToolStripMenuItem = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.obhpProsthesis.SuspendLayout();
			this.obhpComponents.SuspendLayout();
			this.mnuEditor.SuspendLayout();
			this.SuspendLayout();
			// 
			// obhpProsthesis
			// 
			this.obhpProsthesis.Controls.SetChildIndex(this.buildPicture, 0);
			// 
			// obhpComponents
			// 
			this.obhpComponents.AutoScrollMinSize = new System.Drawing.Size(744, 610);
			this.obhpComponents.Controls.Add(this.itrFootFilter);
			this.obhpComponents.Controls.Add(this.itrStructuralBKFilter);
			this.obhpComponents.Controls.Add(this.obRowFoot);
			this.obhpComponents.Controls.Add(this.itrSocketAdapterFilter);
			this.obhpComponents.Controls.Add(this.obRowSocketAdapter);
			this.obhpComponents.Controls.Add(this.obRowBKStructural);
			// 
			// obRowSocketAdapter
			// 
			this.obRowSocketAdapter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.obRowSocketAdapter.AutoSizeItems = true;
			this.obRowSocketAdapter.CollapsedViewInDropDowns = true;
			this.obRowSocketAdapter.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.Bottom;
			this.obRowSocketAdapter.HoverHighlightColor = System.Drawing.Color.LightGray;
			this.obRowSocketAdapter.ItemMaxProportionOfOriginal = 1.5;
			this.obRowSocketAdapter.ItemMaxWidth = 120;
			this.obRowSocketAdapter.ItemMinWidth = 90;
			this.obRowSocketAdapter.Location = new System.Drawing.Point(16, 88);
			this.obRowSocketAdapter.Name = "obRowSocketAdapter";
			this.obRowSocketAdapter.NoneAvailableText = "";
			this.obRowSocketAdapter.RowTitle = "Socket Adapter";
			this.obRowSocketAdapter.SelectedBackColor = System.Drawing.SystemColors.Highlight;
			this.obRowSocketAdapter.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
			this.obRowSocketAdapter.SelectedItem = null;
			this.obRowSocketAdapter.Size = new System.Drawing.Size(432, 120);
			this.obRowSocketAdapter.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.ItemWidth;
			this.obRowSocketAdapter.TabIndex = 0;
			this.obRowSocketAdapter.WarningText = "";
			// 
			// obRowBKStructural
			// 
			this.obRowBKStructural.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.obRowBKStructural.AutoSizeItems = true;
			this.obRowBKStructural.CollapsedViewInDropDowns = true;
			this.obRowBKStructural.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.Bottom;
			this.obRowBKStructural.HoverHighlightColor = System.Drawing.Color.LightGray;
			this.obRowBKStructural.ItemMaxProportionOfOriginal = 1.5;
			this.obRowBKStructural.ItemMaxWidth = 120;
			this.obRowBKStructural.ItemMinWidth = 90;
			this.obRowBKStructural.Location = new System.Drawing.Point(16, 216);
			this.obRowBKStructural.Name = "obRowBKStructural";
			this.obRowBKStructural.NoneAvailableText = "";
			this.obRowBKStructural.RowTitle = "Structural Components";
			this.obRowBKStructural.SelectedBackColor = System.Drawing.SystemColors.Highlight;
			this.obRowBKStructural.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
			this.obRowBKStructural.SelectedItem = null;
			this.obRowBKStructural.ShowNames = false;
			this.obRowBKStructural.Size = new System.Drawing.Size(432, 208);
			this.obRowBKStructural.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.ItemWidth;
			this.obRowBKStructural.TabIndex = 3;
			this.obRowBKStructural.Visible = false;
			this.obRowBKStructural.WarningText = "";
			// 
			// obRowFoot
			// 
			this.obRowFoot.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.obRowFoot.AutoSizeItems = true;
			this.obRowFoot.CollapsedViewInDropDowns = true;
			this.obRowFoot.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.Bottom;
			this.obRowFoot.HoverHighlightColor = System.Drawing.Color.LightGray;
			this.obRowFoot.ItemMaxProportionOfOriginal = 1.5;
			this.obRowFoot.ItemMaxWidth = 160;
			this.obRowFoot.ItemMinWidth = 90;
			this.obRowFoot.Location = new System.Drawing.Point(16, 432);
			this.obRowFoot.Name = "obRowFoot";
			this.obRowFoot.NoneAvailableText = "";
			this.obRowFoot.RowTitle = "Foot";
			this.obRowFoot.SelectedBackColor = System.Drawing.SystemColors.Highlight;
			this.obRowFoot.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
			this.obRowFoot.SelectedItem = null;
			this.obRowFoot.Size = new System.Drawing.Size(432, 120);
			this.obRowFoot.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.ItemWidth;
			this.obRowFoot.TabIndex = 4;
			this.obRowFoot.WarningText = "";
			// 
			// itrSocketAdapterFilter
			// 
			this.itrSocketAdapterFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.itrSocketAdapterFilter.AutoScroll = true;
			this.itrSocketAdapterFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
			this.itrSocketAdapterFilter.BorderColor = System.Drawing.Color.White;
			this.itrSocketAdapterFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.All;
			this.itrSocketAdapterFilter.Location = new System.Drawing.Point(464, 88);
			this.itrSocketAdapterFilter.MinimumIndent = 0;
			this.itrSocketAdapterFilter.Name = "itrSocketAdapterFilter";
			this.itrSocketAdapterFilter.Size = new System.Drawing.Size(272, 120);
			this.itrSocketAdapterFilter.TabIndex = 0;
			this.itrSocketAdapterFilter.WhitespaceBorderLeftRight = 8;
			this.itrSocketAdapterFilter.WhitespaceBorderTopBottom = 6;
			this.itrSocketAdapterFilter.WhitespaceHorizontalGap = 3;
			this.itrSocketAdapterFilter.WhitespaceVerticalGap = 5;
			// 
			// itrStructuralBKFilter
			// 
			this.itrStructuralBKFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.itrStructuralBKFilter.AutoScroll = true;
			this.itrStructuralBKFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
			this.itrStructuralBKFilter.BorderColor = System.Drawing.Color.White;
			this.itrStructuralBKFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.All;
			this.itrStructuralBKFilter.Location = new System.Drawing.Point(464, 232);
			this.itrStructuralBKFilter.MinimumIndent = 0;
			this.itrStructuralBKFilter.Name = "itrStructuralBKFilter";
			this.itrStructuralBKFilter.Size = new System.Drawing.Size(272, 96);
			this.itrStructuralBKFilter.TabIndex = 5;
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
			this.itrFootFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.All;
			this.itrFootFilter.Location = new System.Drawing.Point(464, 384);
			this.itrFootFilter.MinimumIndent = 0;
			this.itrFootFilter.Name = "itrFootFilter";
			this.itrFootFilter.Size = new System.Drawing.Size(272, 168);
			this.itrFootFilter.TabIndex = 6;
			this.itrFootFilter.WhitespaceBorderLeftRight = 8;
			this.itrFootFilter.WhitespaceBorderTopBottom = 6;
			this.itrFootFilter.WhitespaceHorizontalGap = 3;
			this.itrFootFilter.WhitespaceVerticalGap = 5;
			// 
			// mnuEditor
			// 
			this.mnuEditor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.debugToolStripMenuItem});
			this.mnuEditor.Name = "mnuEditor";
			this.mnuEditor.Size = new System.Drawing.Size(153, 48);
			// 
			// debugToolStripMenuItem
			// 
			this.debugToolStripMenuItem.DirectlyAccessible = true;
			this.debugToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showHarmonyWarningsInToolStripMenuItem});
			this.debugToolStripMenuItem.GlobalMenuName = "Debug";
			this.debugToolStripMenuItem.IsPermanent = false;
			this.debugToolStripMenuItem.Name = "debugToolStripMenuItem";
			this.debugToolStripMenuItem.OwnerName = "";
			this.debugToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.debugToolStripMenuItem.Text = "&Debug";
			this.debugToolStripMenuItem.Visible = false;
			// 
			// showHarmonyWarningsInToolStripMenuItem
			// 
			this.showHarmonyWarningsInToolStripMenuItem.DirectlyAccessible = true;
			this.showHarmonyWarningsInToolStripMenuItem.GlobalMenuName = "DebugShowHarmonyWarningsInRow";
			this.showHarmonyWarningsInToolStripMenuItem.IsPermanent = false;
			this.showHarmonyWarningsInToolStripMenuItem.Name = "showHarmonyWarningsInToolStripMenuItem";
			this.showHarmonyWarningsInToolStripMenuItem.OwnerName = "";
			this.showHarmonyWarningsInToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
			this.showHarmonyWarningsInToolStripMenuItem.Text = "Show harmony warnings in rows";
			this.showHarmonyWarningsInToolStripMenuItem.Click += new System.EventHandler(this.showHarmonyWarningsInToolStripMenuItem_Click);
			// 
			// TTComponentSelectionEditor
			// 
			this.AutoScroll = true;
			this.EditorMenu = this.mnuEditor;
			this.Name = "TTComponentSelectionEditor";
			this.Controls.SetChildIndex(this.obhpProsthesis, 0);
			this.Controls.SetChildIndex(this.obhpComponents, 0);
			this.obhpProsthesis.ResumeLayout(false);
			this.obhpComponents.ResumeLayout(false);
			this.mnuEditor.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

	}
}
