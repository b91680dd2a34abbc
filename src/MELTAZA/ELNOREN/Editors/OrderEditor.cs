/*
 * Builds and runs an order tab. Article data supplied by derived editors becomes an on-screen
 * order list, and the quantities the user sets are stored in the data blob per order ID. Loading
 * runs through JobDataToControlValues: SelectOrder fixes currentOrderID, LayoutOrderButton sets
 * the order button and the warning state from the order's sent and forwarded dates, and, when the
 * editor is not active, the list is rebuilt, freeform entries are restored, saved quantities are
 * applied and a review copy is managed. Saving runs through ControlValuesToJobData and the
 * order-selector handler, which write "OrderedItems" packages named Item1, Item2 and so on. Most
 * blob access is keyed on currentOrderID, so it must be set before any load or save. The section
 * references and the freeformArticleEntries list are shared between the list-building and
 * freeform-entry routines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Applications;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;
using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Summary description for OrderEditor.
	/// </summary>
	public class OrderEditor : Editor2
	{
		protected const int StandardIndent = 25;
		
		protected System.Windows.Forms.RichTextBox rtbSummary;
		protected System.Windows.Forms.Label lblSummaryHeader;
		protected System.Windows.Forms.PictureBox picPreview;
		protected MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel obhpProductDetails;
		protected MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel obhpItemList;
		protected MELTAZA.ELNOREN.Forms.Controls.OBOrderList obolItems;
		protected System.Windows.Forms.Button btnShowOrderSummary;
		protected System.Windows.Forms.RichTextBox rtbNotes;
		protected System.Windows.Forms.Label lblNotesHeader;
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Bound and shown by SelectOrder only when the blob holds more than one order; otherwise
		/// it is unbound and hidden.
		/// </summary>
		private ComboBox cmbOrderSelector;
		/// <summary>
		/// ID of the order whose values are loaded and saved. SelectOrder sets it, and the selector
		/// handler changes it between a save and a load, so most blob reads and writes here are
		/// keyed on it.
		/// </summary>
		private int currentOrderID;
		private PictureBox pbNoDetails;
		protected Panel pnlCatalogueInfoText;
		/// <summary>
		/// Set only while SelectOrder rebinds the selector, so the SelectedIndexChanged handler
		/// does not save and load quantities for a change the code made itself.
		/// </summary>
		private bool selectingComboItemAutomatically;
		/// <summary>
		/// Reset to false by ListItems and set to true by ConsolidateAssemblyItems when a component
		/// has another manufacturer's item selected. Freeform entries can be added only while it is
		/// true.
		/// </summary>
		private bool allowFreeformArticleEntry = false;
		/// <summary>
		/// Recorded by AddComponentSection. AddFreeformArticleEntry uses it only when no
		/// nonOBSection has been recorded.
		/// </summary>
		private OrderSection componentOrderSection = null;
		/// <summary>
		/// Recorded by AddNonOBSection. AddFreeformArticleEntry places new freeform entries here
		/// first.
		/// </summary>
		private OrderSection nonOBSection = null;
		private ContextMenuStrip mnuStripEditor;
		private OBMenuStripItem mnuOrderEditorDebug;
		private OBMenuStripItem mnuDebugHighlightNonDefaultValues;
		protected RichTextBox rtbPrettyDescription;
		protected B1OrderItemsListViewer b1OrderItemsListViewer;
		private RadioButton rbShowStandardOrderInfo;
		private RadioButton rbShowB1OrderInformation;
		private Label lblCannotOrderMessage;
		private ToolTip ttOrder;
		private PictureBox pbWarningIcon;
		private PictureBox pbStrongWarningIcon;
		
		/// <summary>
		/// Freeform entries created in this load cycle. JobDataToControlValues replaces the list on
		/// each load, so generated keys start again at "nob0"; its Count supplies the next key
		/// number.
		/// </summary>
		System.Collections.ArrayList freeformArticleEntries = null;

		public OrderEditor() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Runs after InitializeComponent because it overwrites the colours and fonts the
			// designer code assigns.
			InitCI();
		}

		/// <summary>
		/// Applies the shared colour and font scheme to the text boxes, headed panels and header
		/// labels; the headed panels' designer colours are replaced here.
		/// </summary>
		private void InitCI()
		{
			// Colours
			rtbSummary.BackColor = MELTAZA.CI.OBColor.EditorBackColor;
			rtbSummary.ForeColor = MELTAZA.CI.OBColor.EditorTextColor;

			rtbNotes.BackColor = MELTAZA.CI.OBColor.EditorBackColor;
			rtbNotes.ForeColor = MELTAZA.CI.OBColor.EditorTextColor;

            rtbPrettyDescription.BackColor = CI.OBColor.EditorBackColor;
            rtbPrettyDescription.ForeColor = CI.OBColor.EditorTextColor;

			obhpProductDetails.HeaderBackColor = MELTAZA.CI.OBColor.HeaderPanelBack;
			obhpProductDetails.HeaderTextColor = MELTAZA.CI.OBColor.HeaderPanelFore;
			obhpItemList.HeaderBackColor = MELTAZA.CI.OBColor.HeaderPanelBack;
			obhpItemList.HeaderTextColor = MELTAZA.CI.OBColor.HeaderPanelFore;

			// Fonts
            lblSummaryHeader.Font = CI.OBFont.StandardBold;
            lblNotesHeader.Font = CI.OBFont.StandardBold;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a managed dispose releases the designer container, which owns the context menu
			// and tooltip; the base is always called after.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrderEditor));
			this.rtbSummary = new System.Windows.Forms.RichTextBox();
			this.lblSummaryHeader = new System.Windows.Forms.Label();
			this.picPreview = new System.Windows.Forms.PictureBox();
			this.obhpProductDetails = new MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel();
			this.rbShowStandardOrderInfo = new System.Windows.Forms.RadioButton();
			this.rbShowB1OrderInformation = new System.Windows.Forms.RadioButton();
			this.pnlCatalogueInfoText = new System.Windows.Forms.Panel();
			this.rtbPrettyDescription = new System.Windows.Forms.RichTextBox();
			this.lblNotesHeader = new System.Windows.Forms.Label();
			this.rtbNotes = new System.Windows.Forms.RichTextBox();
			this.pbNoDetails = new System.Windows.Forms.PictureBox();
			this.obhpItemList = new MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel();
			this.btnShowOrderSummary = new System.Windows.Forms.Button();
			this.cmbOrderSelector = new System.Windows.Forms.ComboBox();
			this.b1OrderItemsListViewer = new MELTAZA.ELNOREN.Forms.Controls.B1OrderItemsListViewer();
			this.obolItems = new MELTAZA.ELNOREN.Forms.Controls.OBOrderList();
			this.lblCannotOrderMessage = new System.Windows.Forms.Label();
			this.pbStrongWarningIcon = new System.Windows.Forms.PictureBox();
			this.pbWarningIcon = new System.Windows.Forms.PictureBox();
			this.mnuStripEditor = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuOrderEditorDebug = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.mnuDebugHighlightNonDefaultValues = new MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem();
			this.ttOrder = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
			this.obhpProductDetails.SuspendLayout();
			this.pnlCatalogueInfoText.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbNoDetails)).BeginInit();
			this.obhpItemList.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbStrongWarningIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbWarningIcon)).BeginInit();
			this.mnuStripEditor.SuspendLayout();
			this.SuspendLayout();
			// 
			// rtbSummary
			// 
			this.rtbSummary.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
						| AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.rtbSummary.BackColor = System.Drawing.SystemColors.Control;
			this.rtbSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtbSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rtbSummary.Location = new System.Drawing.Point(8, 56);
			this.rtbSummary.Name = "rtbSummary";
			this.rtbSummary.ReadOnly = true;
			this.rtbSummary.Size = new System.Drawing.Size(488, 96);
			this.rtbSummary.TabIndex = 0;
			this.rtbSummary.Text = "";
			// 
			// lblSummaryHeader
			// 
			this.lblSummaryHeader.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.lblSummaryHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSummaryHeader.Location = new System.Drawing.Point(8, 8);
			this.lblSummaryHeader.Name = "lblSummaryHeader";
			this.lblSummaryHeader.Size = new System.Drawing.Size(488, 40);
			this.lblSummaryHeader.TabIndex = 1;
			this.lblSummaryHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// picPreview
			// 
			this.picPreview.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.picPreview.Location = new System.Drawing.Point(8, 24);
			this.picPreview.Name = "picPreview";
			this.picPreview.Size = new System.Drawing.Size(496, 232);
			this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picPreview.TabIndex = 2;
			this.picPreview.TabStop = false;
			// 
			// obhpProductDetails
			// 
			this.obhpProductDetails.Controls.Add(this.rbShowStandardOrderInfo);
			this.obhpProductDetails.Controls.Add(this.rbShowB1OrderInformation);
			this.obhpProductDetails.Controls.Add(this.pnlCatalogueInfoText);
			this.obhpProductDetails.Controls.Add(this.pbNoDetails);
			this.obhpProductDetails.Controls.Add(this.picPreview);
			this.obhpProductDetails.Dock = System.Windows.Forms.DockStyle.Left;
			this.obhpProductDetails.HeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.obhpProductDetails.HeaderText = "Produktbeschreibung";
			this.obhpProductDetails.HeaderTextColor = System.Drawing.Color.White;
			this.obhpProductDetails.Location = new System.Drawing.Point(0, 0);
			this.obhpProductDetails.Name = "obhpProductDetails";
			this.obhpProductDetails.Size = new System.Drawing.Size(512, 576);
			this.obhpProductDetails.TabIndex = 4;
			// 
			// rbShowStandardOrderInfo
			// 
			this.rbShowStandardOrderInfo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.rbShowStandardOrderInfo.AutoSize = true;
			this.rbShowStandardOrderInfo.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbShowStandardOrderInfo.Location = new System.Drawing.Point(309, 47);
			this.rbShowStandardOrderInfo.Name = "rbShowStandardOrderInfo";
			this.rbShowStandardOrderInfo.Size = new System.Drawing.Size(195, 19);
			this.rbShowStandardOrderInfo.TabIndex = 8;
			this.rbShowStandardOrderInfo.Text = "Show standard order summary";
			this.rbShowStandardOrderInfo.UseVisualStyleBackColor = true;
			// 
			// rbShowB1OrderInformation
			// 
			this.rbShowB1OrderInformation.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.rbShowB1OrderInformation.AutoSize = true;
			this.rbShowB1OrderInformation.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rbShowB1OrderInformation.Checked = true;
			this.rbShowB1OrderInformation.Location = new System.Drawing.Point(350, 24);
			this.rbShowB1OrderInformation.Name = "rbShowB1OrderInformation";
			this.rbShowB1OrderInformation.Size = new System.Drawing.Size(154, 19);
			this.rbShowB1OrderInformation.TabIndex = 8;
			this.rbShowB1OrderInformation.TabStop = true;
			this.rbShowB1OrderInformation.Text = "Show B1 ordered items";
			this.rbShowB1OrderInformation.UseVisualStyleBackColor = true;
			this.rbShowB1OrderInformation.CheckedChanged += new System.EventHandler(this.rbShowB1OrderInformation_CheckedChanged);
			// 
			// pnlCatalogueInfoText
			// 
			this.pnlCatalogueInfoText.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
						| AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.pnlCatalogueInfoText.Controls.Add(this.rtbPrettyDescription);
			this.pnlCatalogueInfoText.Controls.Add(this.lblNotesHeader);
			this.pnlCatalogueInfoText.Controls.Add(this.rtbSummary);
			this.pnlCatalogueInfoText.Controls.Add(this.lblSummaryHeader);
			this.pnlCatalogueInfoText.Controls.Add(this.rtbNotes);
			this.pnlCatalogueInfoText.Location = new System.Drawing.Point(0, 256);
			this.pnlCatalogueInfoText.Name = "pnlCatalogueInfoText";
			this.pnlCatalogueInfoText.Size = new System.Drawing.Size(504, 312);
			this.pnlCatalogueInfoText.TabIndex = 7;
			// 
			// rtbPrettyDescription
			// 
			this.rtbPrettyDescription.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.rtbPrettyDescription.BackColor = System.Drawing.SystemColors.Control;
			this.rtbPrettyDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtbPrettyDescription.Cursor = System.Windows.Forms.Cursors.Default;
			this.rtbPrettyDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rtbPrettyDescription.Location = new System.Drawing.Point(76, 12);
			this.rtbPrettyDescription.Name = "rtbPrettyDescription";
			this.rtbPrettyDescription.ReadOnly = true;
			this.rtbPrettyDescription.Size = new System.Drawing.Size(420, 40);
			this.rtbPrettyDescription.TabIndex = 6;
			this.rtbPrettyDescription.Text = "";
			this.rtbPrettyDescription.Visible = false;
			// 
			// lblNotesHeader
			// 
			this.lblNotesHeader.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.lblNotesHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNotesHeader.Location = new System.Drawing.Point(8, 160);
			this.lblNotesHeader.Name = "lblNotesHeader";
			this.lblNotesHeader.Size = new System.Drawing.Size(488, 23);
			this.lblNotesHeader.TabIndex = 5;
			this.lblNotesHeader.Text = "Notes";
			// 
			// rtbNotes
			// 
			this.rtbNotes.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.rtbNotes.BackColor = System.Drawing.SystemColors.Control;
			this.rtbNotes.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtbNotes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rtbNotes.Location = new System.Drawing.Point(8, 184);
			this.rtbNotes.Name = "rtbNotes";
			this.rtbNotes.ReadOnly = true;
			this.rtbNotes.Size = new System.Drawing.Size(488, 120);
			this.rtbNotes.TabIndex = 4;
			this.rtbNotes.Text = "";
			// 
			// pbNoDetails
			// 
			this.pbNoDetails.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.pbNoDetails.Image = ((System.Drawing.Image)(resources.GetObject("pbNoDetails.Image")));
			this.pbNoDetails.Location = new System.Drawing.Point(64, 32);
			this.pbNoDetails.Name = "pbNoDetails";
			this.pbNoDetails.Size = new System.Drawing.Size(368, 152);
			this.pbNoDetails.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbNoDetails.TabIndex = 6;
			this.pbNoDetails.TabStop = false;
			this.pbNoDetails.Visible = false;
			// 
			// obhpItemList
			// 
			this.obhpItemList.Controls.Add(this.btnShowOrderSummary);
			this.obhpItemList.Controls.Add(this.cmbOrderSelector);
			this.obhpItemList.Controls.Add(this.b1OrderItemsListViewer);
			this.obhpItemList.Controls.Add(this.obolItems);
			this.obhpItemList.Controls.Add(this.lblCannotOrderMessage);
			this.obhpItemList.Controls.Add(this.pbStrongWarningIcon);
			this.obhpItemList.Controls.Add(this.pbWarningIcon);
			this.obhpItemList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.obhpItemList.HeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(255)));
			this.obhpItemList.HeaderText = "Bestellliste";
			this.obhpItemList.HeaderTextColor = System.Drawing.Color.White;
			this.obhpItemList.Location = new System.Drawing.Point(512, 0);
			this.obhpItemList.Name = "obhpItemList";
			this.obhpItemList.ShowSeparatorBar = false;
			this.obhpItemList.Size = new System.Drawing.Size(432, 576);
			this.obhpItemList.TabIndex = 5;
			// 
			// btnShowOrderSummary
			// 
			this.btnShowOrderSummary.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.btnShowOrderSummary.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnShowOrderSummary.Location = new System.Drawing.Point(280, 544);
			this.btnShowOrderSummary.Name = "btnShowOrderSummary";
			this.btnShowOrderSummary.Size = new System.Drawing.Size(139, 23);
			this.btnShowOrderSummary.TabIndex = 4;
			this.btnShowOrderSummary.Text = "Bestellen...";
			this.btnShowOrderSummary.Click += new System.EventHandler(this.btnShowOrderSummary_Click);
			// 
			// cmbOrderSelector
			// 
			this.cmbOrderSelector.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.cmbOrderSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOrderSelector.Location = new System.Drawing.Point(9, 544);
			this.cmbOrderSelector.Name = "cmbOrderSelector";
			this.cmbOrderSelector.Size = new System.Drawing.Size(242, 23);
			this.cmbOrderSelector.TabIndex = 5;
			this.cmbOrderSelector.Visible = false;
			this.cmbOrderSelector.SelectedIndexChanged += new System.EventHandler(this.cmbOrderSelector_SelectedIndexChanged);
			// 
			// b1OrderItemsListViewer
			// 
			this.b1OrderItemsListViewer.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
						| AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.b1OrderItemsListViewer.B1OrderItemsList = null;
			this.b1OrderItemsListViewer.HeaderText = "B1 Ordered Items";
			this.b1OrderItemsListViewer.Location = new System.Drawing.Point(0, 16);
			this.b1OrderItemsListViewer.Name = "b1OrderItemsListViewer";
			this.b1OrderItemsListViewer.Size = new System.Drawing.Size(432, 508);
			this.b1OrderItemsListViewer.TabIndex = 1;
			this.b1OrderItemsListViewer.Visible = false;
			// 
			// obolItems
			// 
			this.obolItems.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
						| AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.obolItems.AutoScroll = true;
			this.obolItems.Location = new System.Drawing.Point(0, 16);
			this.obolItems.Name = "obolItems";
			this.obolItems.SelectedItem = null;
			this.obolItems.ShowEmptySections = false;
			this.obolItems.Size = new System.Drawing.Size(432, 512);
			this.obolItems.TabIndex = 3;
			this.obolItems.ItemSelected += new MELTAZA.ELNOREN.Forms.Controls.OrderItemSelectedEventHandler(this.obolItems_ItemSelected);
			// 
			// lblCannotOrderMessage
			// 
			this.lblCannotOrderMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
						| AnchorStyles.Right)));
			this.lblCannotOrderMessage.Location = new System.Drawing.Point(36, 531);
			this.lblCannotOrderMessage.Name = "lblCannotOrderMessage";
			this.lblCannotOrderMessage.Size = new System.Drawing.Size(236, 45);
			this.lblCannotOrderMessage.TabIndex = 6;
			this.lblCannotOrderMessage.Text = "The order cannot be sent yet.  Please check warning messages for more informatio" +
				"n";
			this.lblCannotOrderMessage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblCannotOrderMessage.Visible = false;
			// 
			// pbStrongWarningIcon
			// 
			this.pbStrongWarningIcon.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.pbStrongWarningIcon.Image = ((System.Drawing.Image)(resources.GetObject("pbStrongWarningIcon.Image")));
			this.pbStrongWarningIcon.Location = new System.Drawing.Point(6, 541);
			this.pbStrongWarningIcon.Name = "pbStrongWarningIcon";
			this.pbStrongWarningIcon.Size = new System.Drawing.Size(24, 26);
			this.pbStrongWarningIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbStrongWarningIcon.TabIndex = 8;
			this.pbStrongWarningIcon.TabStop = false;
			this.pbStrongWarningIcon.Visible = false;
			this.pbStrongWarningIcon.Click += new System.EventHandler(this.pbStrongWarningIcon_Click);
			// 
			// pbWarningIcon
			// 
			this.pbWarningIcon.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.pbWarningIcon.Image = ((System.Drawing.Image)(resources.GetObject("pbWarningIcon.Image")));
			this.pbWarningIcon.Location = new System.Drawing.Point(6, 541);
			this.pbWarningIcon.Name = "pbWarningIcon";
			this.pbWarningIcon.Size = new System.Drawing.Size(24, 26);
			this.pbWarningIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbWarningIcon.TabIndex = 7;
			this.pbWarningIcon.TabStop = false;
			this.pbWarningIcon.Visible = false;
			this.pbWarningIcon.Click += new System.EventHandler(this.pbWarningIcon_Click);
			// 
			// mnuStripEditor
			// 
			this.mnuStripEditor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuOrderEditorDebug});
			this.mnuStripEditor.Name = "mnuStripEditor";
			this.mnuStripEditor.Size = new System.Drawing.Size(117, 26);
			// 
			// mnuOrderEditorDebug
			// 
			this.mnuOrderEditorDebug.DirectlyAccessible = true;
			this.mnuOrderEditorDebug.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDebugHighlightNonDefaultValues});
			this.mnuOrderEditorDebug.GlobalMenuName = "Debug";
			this.mnuOrderEditorDebug.IsPermanent = false;
			this.mnuOrderEditorDebug.Name = "mnuOrderEditorDebug";
			this.mnuOrderEditorDebug.Size = new System.Drawing.Size(116, 22);
			this.mnuOrderEditorDebug.Text = "&Debug";
			this.mnuOrderEditorDebug.Visible = false;
			// 
			// mnuDebugHighlightNonDefaultValues
			// 
			this.mnuDebugHighlightNonDefaultValues.DirectlyAccessible = true;
			this.mnuDebugHighlightNonDefaultValues.GlobalMenuName = "DebugHighlightNonDefaultItems";
			this.mnuDebugHighlightNonDefaultValues.IsPermanent = false;
			this.mnuDebugHighlightNonDefaultValues.Name = "mnuDebugHighlightNonDefaultValues";
			this.mnuDebugHighlightNonDefaultValues.Size = new System.Drawing.Size(288, 22);
			this.mnuDebugHighlightNonDefaultValues.Text = "Highlight non-&default values on order form";
			this.mnuDebugHighlightNonDefaultValues.Click += new System.EventHandler(this.mnuDebugHighlightNonDefaultValues_Click);
			// 
			// ttOrder
			// 
			this.ttOrder.AutoPopDelay = 50000;
			this.ttOrder.InitialDelay = 500;
			this.ttOrder.ReshowDelay = 100;
			// 
			// OrderEditor
			// 
			this.Controls.Add(this.obhpItemList);
			this.Controls.Add(this.obhpProductDetails);
			this.EditorMenu = this.mnuStripEditor;
			this.Font = new System.Drawing.Font("Arial", 9F);
			this.Name = "OrderEditor";
			this.Size = new System.Drawing.Size(944, 576);
			((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
			this.obhpProductDetails.ResumeLayout(false);
			this.obhpProductDetails.PerformLayout();
			this.pnlCatalogueInfoText.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbNoDetails)).EndInit();
			this.obhpItemList.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbStrongWarningIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbWarningIcon)).EndInit();
			this.mnuStripEditor.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Overrides
		/// <summary>
		/// Refreshes the tab from the blob. The order steps run in matters: SelectOrder must fix
		/// currentOrderID before the button layout and the quantity load read dates and packages
		/// for that order.
		/// </summary>
		public override bool JobDataToControlValues()
		{
			bool success = base.JobDataToControlValues();
			
			// A fresh list on each load makes freeform keys restart at "nob0", and
			// AddFreeformArticleEntry relies on this list existing.
			freeformArticleEntries = new ArrayList();
			PrepareLimbBuildPatientData();
			SelectOrder();
			LayoutOrderButton();
			
			// The current selection is taken before ListItems clears the list and is assigned back
			// by reference once the list is rebuilt.
			IOrderListable selectedItem = obolItems.SelectedItem;
			
			// Only an inactive editor rebuilds its list and reloads quantities; while the tab is
			// active the existing list and the user's pending edits are left in place.
			if (!IsActive)
			{
				ListItems();
				// Saved freeform entries are recreated before RefreshList, so warnings and the
				// redraw take them into account.
				AddFreeformArticleEntries();
				RefreshList();
				obolItems.SelectedItem = selectedItem;
				// Quantities are applied after the list and the freeform entries exist, because
				// the load matches blob packages against items already in obolItems.
				LoadOrderQuantitiesFromBlob(MyDataBlob);
				// Runs after quantities are loaded, so a first copy of "OrderedItems" reflects the
				// stored order.
				CreateOrderCopyForReview();
				ShowSelectedItemDetails();
			}
			
			return success;
		}
		
		
		public override void BecomeActive(string previousActiveTabName)
		{
			base.BecomeActive(previousActiveTabName);
			// Visibility of the two list views depends on blob data, so it is recomputed each time
			// the tab becomes active.
			DetermineB1OrderBehaviour();
		}
		
		
		/// <summary>
		/// Chooses which order list is visible. When the orderable-items table is present and
		/// "B1Mode" is off, the radio buttons are shown, the standard list hides its checkboxes and
		/// quantities, and a B1 list is built once from the table. Otherwise the radios are hidden,
		/// and checkboxes and quantities are turned on only when "B1Mode" is off. With "B1Mode" on,
		/// those two settings are not changed here.
		/// </summary>
		private void DetermineB1OrderBehaviour()
		{
			// The stored state value is cast straight to bool, with false used when it is absent.
			bool b1Mode = (bool)GetStateValue("B1Mode", false);

			DataSet b1DataSet = MyDataBlob.GetAdditionalDataSet();
			bool haveOrderableItemsTable = false;
			if (b1DataSet != null && b1DataSet.Tables.Contains("AZU_OBCD_OrderableItems"))
			{
				haveOrderableItemsTable = true;
			}

			// If the B1 specific ordering functionality is available, we need to allow the user
			// to switch between that and the traditional ordering mechanism.
			if (haveOrderableItemsTable && !b1Mode)
			{
				rbShowB1OrderInformation.Visible = true;
				rbShowStandardOrderInfo.Visible = true;

				rbShowStandardOrderInfo.BringToFront();
				rbShowB1OrderInformation.BringToFront();

				obolItems.ShowCheckboxes = false;
				obolItems.ShowQuantities = false;
				
				// If we don't already have a B1 Order Items List, create one here
				if (b1OrderItemsListViewer.B1OrderItemsList == null)
				{
					// Built only when the viewer has no list yet, so later calls keep the existing
					// list and any choices in it.
					b1OrderItemsListViewer.B1OrderItemsList = new MELTAZA.ELNOREN.Data.B1OrderItemsList(b1DataSet.Tables["AZU_OBCD_OrderableItems"]);
				}
			}
			else
			{
				rbShowB1OrderInformation.Visible = false;
				rbShowStandardOrderInfo.Visible = false;
				
				if (!b1Mode)
				{
					obolItems.ShowCheckboxes = true;
					obolItems.ShowQuantities = true;
				}
			}
			
			// The radio defaults to checked in the designer code. So with the table present and
			// "B1Mode" on, the radios are hidden but the B1 viewer is still the list shown.
			if (haveOrderableItemsTable && rbShowB1OrderInformation.Checked)
			{
				obolItems.Visible = false;
				b1OrderItemsListViewer.Visible = true;
			}
			else
			{
				b1OrderItemsListViewer.Visible = false;
				obolItems.Visible = true;
			}			
		}

        // Creates a copy of the order which remains intact from when it is first forwarded to Evvodor for approval
        // and the blob saved to the remote db.  This preserves the order so that we know what was specified & forwarded at that point
        // as opposed to what they may currently be viewing
		private void CreateOrderCopyForReview()
		{
            // Keeps a frozen copy of the ordered items. A non-home company on the HC edition keys
            // on "DateForwarded"; every other case keys on "DateSent". Once that date is set, the
            // first call copies "OrderedItems" to "OrderedItemsForReview" in the state section and
            // sets a flag. Later calls return early, so the copy stays as it was at that first
            // call.
            bool isHomeCompany = (bool)GetStateValue("IsHomeCompany", true);

			if (!isHomeCompany && OBedv.ValidSoftwareEdition == SoftwareEdition.HC)
            {
                // Get the date it was forwarded to Evvodor
                object dateFwdd = MyDataBlob.GetParentOrderValue("DateForwarded", CurrentOrderID);
                // The date counts as set only if it is a DateTime later than DBUtilities.MinDate;
                // null or non-date values fall to the removal branch.
                if (dateFwdd != null && dateFwdd is DateTime && (DateTime) dateFwdd > DBUtilities.MinDate)
                {
                    // check if the review copy has already been prepared
                    if ((bool)GetStateValue("OrderCopyForReviewExists", false))
                    {
                        return;
                    }
                    else
                    {
                        // Copied into BlobSection.State for CurrentOrderID. The flag written next
                        // stops the copy being overwritten by later edits.
                        MyDataBlob.CopyOrderPackageGroup("OrderedItems", "OrderedItemsForReview", CurrentOrderID, BlobSection.State);
                        SetStateValue("OrderCopyForReviewExists", true);
                    }
                }
                else
                {
                    // With no forward date, any earlier copy and its flag are removed, so the next
                    // forward creates a fresh copy.
                    RemoveOrderCopyForReview();
                }
            }
            else
            {
                // Get the date it was sent
                object dateSent = MyDataBlob.GetParentOrderValue("DateSent", CurrentOrderID);
                if (dateSent != null && dateSent is DateTime && (DateTime)dateSent > DBUtilities.MinDate)
                {
                    // check if the review copy has already been prepared
                    if ((bool)GetStateValue("OrderCopyForReviewExists", false))
                    {
                        return;
                    }
                    else
                    {
                        MyDataBlob.CopyOrderPackageGroup("OrderedItems", "OrderedItemsForReview", CurrentOrderID, BlobSection.State);
                        SetStateValue("OrderCopyForReviewExists", true);
                    }
                }
                else
                {
                    RemoveOrderCopyForReview();
                }
            }
		}
		
		
		/// <summary>
		/// Deletes the existence flag first, then clears the state values of every package in the
		/// review group. The next CreateOrderCopyForReview with a set date therefore copies again.
		/// </summary>
		private void RemoveOrderCopyForReview()
		{
			MyDataBlob.DeleteStateValue("OrderCopyForReviewExists");
			ArrayList packagesInGroup = MyDataBlob.QueryStatePackages("OrderedItemsForReview");
			foreach (IPackage queryPackage in packagesInGroup)
			{
				MyDataBlob.ClearStateValuesForPackage(queryPackage);
			}			
		}
		
		
		/// <summary>
		/// Sets the order button's text and enabled state from the order's dates, the edition and
		/// "IsHomeCompany". For example, on the HC edition with no forward date but a sent date, a
		/// remote user sees "Forward Order..." enabled. orderEnabled becomes true only in the
		/// editable home-company state, and only that state goes on to run the validity warnings.
		/// </summary>
		private void LayoutOrderButton()
		{
			bool isHomeCompany = (bool) GetStateValue("IsHomeCompany", true);
			bool orderEnabled = false;
				
			if (OBedv.ValidSoftwareEdition == SoftwareEdition.HC)
			{
				// On the HC edition a forward date takes precedence: any forwarded order shows the
				// review text whoever the user is.
				DateTime dateForwarded = DBUtilities.ConvertToDateTime(MyDataBlob.GetParentOrderValue("DateForwarded", currentOrderID));
				if (dateForwarded > DBUtilities.MinDate)
				{
					// This order has been forwarded to Evvodor.
	                btnShowOrderSummary.Text = GetTranslation(10006, "Review Order...");
	                btnShowOrderSummary.Enabled = true;
				}
				else
				{
					DateTime dateSent = DBUtilities.ConvertToDateTime(MyDataBlob.GetParentOrderValue("DateSent", currentOrderID));
					if (dateSent > DBUtilities.MinDate)
					{
						// This order has been sent to customer services for ordering
						if (isHomeCompany)
						{
							btnShowOrderSummary.Text = GetTranslation(10006, "Review Order...");
						}
						else
						{
							btnShowOrderSummary.Text = GetTranslation(10005, "Forward Order...");
						}
						btnShowOrderSummary.Enabled = true;
					}
					else
					{
						if (isHomeCompany)
						{
							// This order is in an editable state
		                    btnShowOrderSummary.Text = GetTranslation(10004, "Order...");
		                    btnShowOrderSummary.Enabled = true;
		                    orderEnabled = true;
						}
						else
						{
							// This is not a valid state for a remote user
		                    btnShowOrderSummary.Text = GetTranslation(10004, "Order...");
		                    // Unsent orders cannot be placed by a non-home user, so the button
		                    // keeps the order text but is disabled.
		                    btnShowOrderSummary.Enabled = false;
						}
					}
				}
			}
			else
			{
				// isHomeCompany is irrelevant, because we could be a remote user or a stand-alone user
				DateTime dateSent = DBUtilities.ConvertToDateTime(MyDataBlob.GetParentOrderValue("DateSent", currentOrderID));
				// Outside the HC edition, forwarding is never checked and only the sent date
				// decides.
				if (dateSent > DBUtilities.MinDate)
				{
					// This order has been sent to customer services for ordering
                    btnShowOrderSummary.Text = GetTranslation(10006, "Review Order...");
                    btnShowOrderSummary.Enabled = true;
				}
				else
				{
					if (isHomeCompany)
					{
						// This order is in an editable state
	                    btnShowOrderSummary.Text = GetTranslation(10004, "Order...");
	                    btnShowOrderSummary.Enabled = true;
	                    orderEnabled = true;
					}
					else
					{
						// This is not a valid state for a remote user
	                    btnShowOrderSummary.Text = GetTranslation(10004, "Order...");
	                    btnShowOrderSummary.Enabled = false;
					}
				}
			}
			
			
			// Warnings are checked only for an order that can still be placed; they may disable
			// the button enabled just above.
			if (orderEnabled)
			{
				CheckForJobValidityWarnings();
			}
		}
		
		
		/// <summary>
		/// Shows one of three warning states under the list. Strong warnings or required entries
		/// show the strong icon and disable ordering. Plain warnings show the ordinary icon and
		/// leave ordering enabled. Any other status hides the message and icons and clears every
		/// tooltip. The icon tooltips carry the collected messages.
		/// </summary>
		private void CheckForJobValidityWarnings()
		{
			string strongWarningMessages;
			string warningMessages;
			ValidStatus editorStatus = GetJobValidityWarnings(out strongWarningMessages, out warningMessages);

			// Both statuses block sending, so the button is disabled even though LayoutOrderButton
			// enabled it.
			if (editorStatus == ValidStatus.ValidWithStrongWarning || editorStatus == ValidStatus.RequiresUserEntry)
			{
				lblCannotOrderMessage.Visible = true;
				lblCannotOrderMessage.Text = GetTranslation(30200, "The order cannot be sent yet.") + " " + GetTranslation(30201, "Please check warning messages for more information.");
				ttOrder.SetToolTip(lblCannotOrderMessage, GetTranslation(30200, "The order cannot be sent yet.") + " " + GetTranslation(30201, "Please check warning messages for more information."));

				pbStrongWarningIcon.Visible = true;
				pbWarningIcon.Visible = false;
				ttOrder.SetToolTip(pbStrongWarningIcon, strongWarningMessages);
				btnShowOrderSummary.Enabled = false;
			}
			else if (editorStatus == ValidStatus.ValidWithWarning)
			{
				lblCannotOrderMessage.Visible = true;
				lblCannotOrderMessage.Text = GetTranslation(30204, "Warnings") + ": " + GetTranslation(30201, "Please check warning messages for more information.");
                ttOrder.SetToolTip(lblCannotOrderMessage, GetTranslation(30204, "Warnings") + ": " + GetTranslation(30201, "Please check warning messages for more information."));

				pbWarningIcon.Visible = true;
				pbStrongWarningIcon.Visible = false;
				ttOrder.SetToolTip(pbWarningIcon, warningMessages);
				btnShowOrderSummary.Enabled = true;
			}
			else
			{
				// RemoveAll clears the tooltips of every control on this ToolTip, including the
				// message label and both icons.
				ttOrder.RemoveAll();
				lblCannotOrderMessage.Visible = false;
				pbWarningIcon.Visible = false;
				pbStrongWarningIcon.Visible = false;
				btnShowOrderSummary.Enabled = true;
			}
		}
		
		
		/// <summary>
		/// Gathers validity from the other editors by raising the overall-status request and
		/// reading the statuses that come back. Messages are sorted by severity and joined with
		/// newlines, and the statuses are merged through Editor2.GetCombinedStatus, starting from
		/// Valid. For example, one editor at ValidWithWarning with "A" and another at
		/// ValidWithStrongWarning with "B" give strong "B" and warning "A".
		/// </summary>
		protected virtual ValidStatus GetJobValidityWarnings(out string strongWarningMessages, out string warningMessages)
		{
			warningMessages = String.Empty;
			strongWarningMessages = String.Empty;
			ValidStatus editorStatus = ValidStatus.Valid;
			
			OverallValidityStatusRequestedEventArgs e = new OverallValidityStatusRequestedEventArgs();
			OnOverallValidityStatusRequested(e);
			
			// The collection may stay null if nothing fills it, in which case the result is Valid
			// with empty messages.
			if (e.ValidityStatusees != null)
			{
				foreach (ValidityStatusRequestedEventArgs thisChildValidityStatus in e.ValidityStatusees)
				{
					// This editor's own entry is skipped, so only other editors' statuses count.
					if (thisChildValidityStatus.EditorName != MyName)
					{
						ValidStatus thisStatus = thisChildValidityStatus.ValidStatus;
						string thisWarningMessage = thisChildValidityStatus.ValidityMessage;
						
						
						// Derived editors can rewrite each status and message through the hook, or
						// return false to leave that editor out entirely.
						bool editorSpecificMessageIsWarning = GetJobValidityWarningsForEditor(thisChildValidityStatus.EditorName, ref thisStatus, ref thisWarningMessage);
						if (editorSpecificMessageIsWarning)
						{
							// An empty message is not collected, but its status still takes part
							// in the combined result below.
							if (!String.IsNullOrEmpty(thisWarningMessage))
							{
								if (thisStatus == ValidStatus.ValidWithStrongWarning || thisStatus == ValidStatus.RequiresUserEntry)
								{
									if (String.IsNullOrEmpty(strongWarningMessages))
									{
										strongWarningMessages = thisWarningMessage;
									}
									else
									{
										strongWarningMessages = strongWarningMessages + Environment.NewLine + thisWarningMessage;
									}
								}
								else if (thisStatus == ValidStatus.ValidWithWarning)
								{
									if (String.IsNullOrEmpty(warningMessages))
									{
										warningMessages = thisWarningMessage;
									}
									else
									{
										warningMessages = warningMessages + Environment.NewLine + thisWarningMessage;
									}
								}
							}
							
							editorStatus = Editor2.GetCombinedStatus(editorStatus, thisStatus);
						}
					}
				}
			}
			
			return editorStatus;
		}
		
		
		/// <summary>
		/// The base hook keeps every editor's status and message as reported and counts all of
		/// them.
		/// </summary>
		protected virtual bool GetJobValidityWarningsForEditor(string editorName, ref ValidStatus editorStatus, ref string warningMessage)
		{
			return true;
		}
		
		
		/// <summary>
		/// Offers a single report with ID "Order", display order 1000 and patient details forced
		/// on.
		/// </summary>
		public override PrintableReportDetails[] GetPrintableReportDetails()
		{
			PrintableReportDetails[] printableReports = new PrintableReportDetails[1];
			PrintableReportDetails reportItem = new PrintableReportDetails(this, "Order", MyDisplayName);
			reportItem.SelectionDisplayOrder = 1000;
			reportItem.ForcePatientDetails = true;
			printableReports[0] = reportItem;
			
			return printableReports;
		}
		
		
		public override bool PreparePrintableReport(PrintableReportDetails reportDetails)
		{
			bool success = base.PreparePrintableReport(reportDetails);
			
			// Only the "Order" report needs the extra refresh; other report IDs get just the base
			// preparation.
			if (reportDetails.ReportID == "Order")
			{
				// If we haven't been active during this session, the editor will not yet have updated the MyDataBlob itself
				// with the current settings - since this happens when the editor loses focus.  So, we must refresh the report
				// to make sure we have all necessary data to print.
				if (!IsActive)
				{
					// An editor that was never active has not loaded or saved its list, so it
					// loads from the blob and writes the quantities back before printing.
					JobDataToControlValues();
					SaveOrderQuantitiesToBlob(MyDataBlob);
				}
			}
			
			return success;
		}
		
		
		/// <summary>
		/// Saves the quantities and stores CurrentOrderID in state. Because &amp;= does not
		/// short-circuit, the save runs even when the base step fails, and either failure makes the
		/// result false.
		/// </summary>
		public override bool ControlValuesToJobData()
		{
			bool success = base.ControlValuesToJobData();
			success &= SaveOrderQuantitiesToBlob(MyDataBlob);
			SetStateValue("CurrentOrderID", CurrentOrderID);
			
			return success;
		}
		
		
		/// <summary>
		/// When true, ControlValuesValid flags an unsent order as a warning; derived editors can
		/// return false to stop this.
		/// </summary>
		protected virtual bool EditorValidityRepresentsSentJob
		{
			get
			{
				return true;
			}
		}
		
		
		/// <summary>
		/// Status is updated after base initialisation, once the blob can be read.
		/// </summary>
		public override bool CompleteJobInitialisation()
		{
			bool success = base.CompleteJobInitialisation();
			
			// This applies to both stand-alone and remote users
			UpdateEditorStatus();

			return success;
		}
		
		
		public override bool SetDataBlob(IDataAccessible whichDataBlob)
		{
			bool success = base.SetDataBlob(whichDataBlob);
			
			return success;
		}
		
		
		/// <summary>
		/// Sets this tab's validity from the sent date alone: Valid once sent, ValidWithWarning
		/// otherwise. This is skipped on the CS edition. SelectOrder runs first so CurrentOrderID
		/// names a real order.
		/// </summary>
		protected virtual void UpdateEditorStatus()
		{
			// At present, the validity of the Order Tab relates only to whether the user has completed the job or not.
			// We stipulate no other validation to prevent any problems with required fields, for example.
			if (OBedv.ValidSoftwareEdition != SoftwareEdition.CS)
			{
				SelectOrder();
																    
				object objDateSent = MyDataBlob.GetParentOrderValue("DateSent", CurrentOrderID);
				if (objDateSent != null && objDateSent is DateTime && (DateTime)objDateSent > DBUtilities.MinDate)
				{
					// The change event is raised only when the status actually changes, so
					// repeated refreshes do not repeat notifications.
					if (this.CurrentValidityStatus != ValidStatus.Valid)
					{
						this.CurrentValidityStatus = ValidStatus.Valid;
						OnValidityStatusChanged(new ValidityStatusChangedEventArgs(CurrentValidityStatus));
					}
				}
				else
				{
					if (this.CurrentValidityStatus != ValidStatus.ValidWithWarning)
					{
						this.CurrentValidityStatus = ValidStatus.ValidWithWarning;
						// Only the unsent case carries a message, and that message is translated.
						OnValidityStatusChanged(new ValidityStatusChangedEventArgs(CurrentValidityStatus, GetTranslation(10100, "Job has not yet been ordered")));					
					}
				}
			}
		}
		
		
		/// <summary>
		/// Adds a "not yet ordered" entry to the invalid-element collection when the order has no
		/// sent date. This is skipped on the CS edition or when EditorValidityRepresentsSentJob is
		/// false.
		/// </summary>
		public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
		{
			ValidStatus validStatus = base.ControlValuesValid(controls);
			if (EditorValidityRepresentsSentJob && OBedv.ValidSoftwareEdition != SoftwareEdition.CS)
			{
				object objDateSent = MyDataBlob.GetParentOrderValue("DateSent", CurrentOrderID);
				// This is the exact negation of the "sent" test used elsewhere, so null, a
				// non-date or MinDate all count as unsent.
				if (objDateSent == null || !(objDateSent is DateTime) || (DateTime)objDateSent <= DBUtilities.MinDate)
				{
					validStatus = ValidStatus.ValidWithWarning;
					controls.AddInvalidElement(GetTranslation(10100, "Job has not yet been ordered"));
				}
			}
			
			return validStatus;
		}
		
		
		/// <summary>
		/// The header and button texts use translations without fallbacks, while the B1 controls
		/// supply English fallbacks. LayoutOrderButton later replaces the button text on load.
		/// </summary>
		protected override void TranslateUI()
		{
            base.TranslateUI();

            // Translate the corporate identity controls
            obhpProductDetails.HeaderText = GetTranslation(10001);
            obhpItemList.HeaderText = GetTranslation(10002);
            lblNotesHeader.Text = GetTranslation(10003);
            btnShowOrderSummary.Text = GetTranslation(10004);
            rbShowB1OrderInformation.Text = GetTranslation(20100, "Show B1 ordered items");
            rbShowStandardOrderInfo.Text = GetTranslation(20101, "Show standard order summary");
            b1OrderItemsListViewer.HeaderText = GetTranslation(20102, "B1 Ordered Items");
		}
		
		#endregion
		
		#region Event Handling Routines
		/// <summary>
		/// Switching orders saves the current list under the old ID before changing currentOrderID
		/// and loading the new order. Reversing these steps would write the old order's quantities
		/// into the newly chosen one. Changes made by SelectOrder itself are ignored through the
		/// flag.
		/// </summary>
		private void cmbOrderSelector_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!selectingComboItemAutomatically)
			{
				IDataBlobOrderSection selectedOrderSection = (IDataBlobOrderSection) cmbOrderSelector.SelectedItem;
			
				if (selectedOrderSection != null)
				{
					// We must save off the values for the current order and load those for the newly selected order
					SaveOrderQuantitiesToBlob(MyDataBlob);
					
					currentOrderID = selectedOrderSection.OrderID;
						
					LoadOrderQuantitiesFromBlob(MyDataBlob);
				}
			}
		}
		
		
		private void obolItems_ItemSelected(object sender, OrderItemSelectedEventArgs e)
		{
			// The details pane follows the list selection.
			ShowSelectedItemDetails(e.ItemSelected);
		}
		
		
		private void freeformQuantityItem_FreeformEntryChanged(object sender, EventArgs e)
		{
		    // Editing a freeform entry's text may need a new blank entry added below it.
		    UpdateFreeformArticleEntries();	
		}
		
		
		/// <summary>
		/// Builds the order lines from the active list, resets the print values so only the order
		/// report is marked for inclusion, and raises the summary request with the blob and those
		/// lines.
		/// </summary>
		private void btnShowOrderSummary_Click(object sender, EventArgs e)
		{
			IOrderLineCollection orderLines = PrepareOrderSummary();
            MyDataBlob.ClearPrintValues();
            MyDataBlob.SetPrintValue("ReportsSpecified", true);
            MyDataBlob.SetPrintValue("IncludeJobReport-Order", true);

            OrderSummaryRequestedEventArgs se = new OrderSummaryRequestedEventArgs((IDataStorable)this.MyDataBlob, orderLines);
            OnOrderSummaryRequested(se);		
		}

        public override void BlobDataRefreshed()
        {
            base.BlobDataRefreshed();
            // Refreshed blob data can change the sent date, so the tab's validity is recomputed.
            UpdateEditorStatus();
        }

        /// <summary>
        /// Runs after the base has raised the request, so it sees any sent or forwarded dates the
        /// handlers stored. It then refreshes the review copy and the button.
        /// </summary>
        protected override void OnOrderSummaryRequested(OrderSummaryRequestedEventArgs e)
        {
            base.OnOrderSummaryRequested(e);
            // This is needed when we are a limited user, because the GetLatestOrder method cannot be relied on if the job's been completely
            // cleared.
            if (CurrentOrderID < 0)
            {
                SelectOrder();
            }

            // Prepare a summary of the order that has just been forwarded to EvvoDor so that it can be compared against any rejections
            // that may have been returned.
            CreateOrderCopyForReview();
            LayoutOrderButton();
        }


		private void mnuDebugHighlightNonDefaultValues_Click(object sender, EventArgs e)
		{
			// Toggles the menu check and passes the new value to the list's ShowState.
			mnuDebugHighlightNonDefaultValues.Checked = !mnuDebugHighlightNonDefaultValues.Checked;
			
			obolItems.ShowState = mnuDebugHighlightNonDefaultValues.Checked;
		}
		
		/// <summary>
		/// Both radios share a group, so choosing either one changes this button's Checked state
		/// and reaches this handler. The details pane is cleared because the list it described may
		/// now be hidden.
		/// </summary>
		private void rbShowB1OrderInformation_CheckedChanged(object sender, EventArgs e)
		{
			DetermineB1OrderBehaviour();
			
			ShowSelectedItemDetails((IOrderListable) null);
		}
		
		private void pbStrongWarningIcon_Click(object sender, EventArgs e)
		{
			string validityMessages = ttOrder.GetToolTip(pbStrongWarningIcon);
			ttOrder.SetToolTip(pbStrongWarningIcon, validityMessages);
		}
		
		private void pbWarningIcon_Click(object sender, EventArgs e)
		{
			string validityMessages = ttOrder.GetToolTip(pbWarningIcon);
			ttOrder.SetToolTip(pbWarningIcon, validityMessages);
		}
		#endregion

		#region Virtual routines for overriding in especific editors
		/// <summary>
		/// Hook run at the start of each load, before the order is selected; the base does nothing.
		/// </summary>
		protected virtual void PrepareLimbBuildPatientData()
		{
		}
		
		
		/// <summary>
		/// Warnings are added before the redraw so they appear in it. UpdateFreeformArticleEntries
		/// also calls this after adding a blank entry.
		/// </summary>
		protected virtual void RefreshList()
		{
			AddWarnings();

			obolItems.Refresh();
		}
		
		
		protected virtual void AddWarnings()
		{
		}
		
		
		/// <summary>
		/// Picks the working order. With no orders, one is created. With more than one, the most
		/// recent is chosen and the selector shows all of them. With exactly one, that order is
		/// used. For example, three stored orders bind all three to the combo and select the most
		/// recent.
		/// </summary>
		protected virtual void SelectOrder()
		{
			ArrayList allOrders = MyDataBlob.GetAllOrderSections();
			
			IDataBlobOrderSection orderToSelect;
			bool useOrderSelector;
			
			if (allOrders == null || allOrders.Count == 0)
			{
				orderToSelect = MyDataBlob.CreateOrder();
				useOrderSelector = false;
			}
			else if (allOrders.Count > 1)
			{
				orderToSelect = MyDataBlob.GetMostRecentOrder();
				useOrderSelector = true;
			}
			else
			{
				orderToSelect = (IDataBlobOrderSection) allOrders[0];
				useOrderSelector = false;
			}
			
			currentOrderID = orderToSelect.OrderID;
			
			if (useOrderSelector)
			{
				// The flag stops the DataSource and SelectedItem changes from triggering the
				// save-and-load in the selection handler.
				selectingComboItemAutomatically = true;
				cmbOrderSelector.Visible = true;
				cmbOrderSelector.DataSource = allOrders;
				cmbOrderSelector.SelectedItem = orderToSelect;
				selectingComboItemAutomatically = false;
			}
			else
			{
				// With one order or none the selector is unbound, so no stale list remains behind
				// the hidden combo.
				cmbOrderSelector.DataSource = null;
				cmbOrderSelector.Visible = false;
			}
			
			// Writes the creation date to the console only; nothing else depends on it.
			if (MyDataBlob.ParentOrderValueExists("OrderCreatedDate", currentOrderID))
			{
				Console.WriteLine("Order date created: " + MyDataBlob.GetParentOrderValue("OrderCreatedDate", currentOrderID, "").ToString());
			}
		}
		
		
		protected virtual void ShowSelectedItemDetails()
		{
			ShowSelectedItemDetails(obolItems.SelectedItem);
		}
		
		
		/// <summary>
		/// Fills the details pane for one item. A null item clears the pane. Otherwise the header
		/// layout depends on PrettyDescription, the picture height on ShowBigPicture, and the text
		/// boxes on the catalogue fields. gotDetail becomes true if there is a description, notes
		/// or an image; without any of these the placeholder image is shown and the text is hidden.
		/// </summary>
		protected virtual void ShowSelectedItemDetails(IOrderListable selectedItem)
		{
			bool gotDetail = false;
			
			// A null item leaves gotDetail false, so after clearing it also falls through to the
			// placeholder block at the end.
			if (selectedItem == null)
			{
				lblSummaryHeader.Text = "";
				lblNotesHeader.Visible = false;
				rtbSummary.Text = "";
				rtbSummary.Clear();
				rtbNotes.Text = "";
				picPreview.Image = null;
				rtbPrettyDescription.Visible = false;
			}
			else
			{
			    if (selectedItem.Text != null && selectedItem.Text != "")
			    {
                    // With a pretty description, the label sizes itself to Text and the RTF box
                    // fills the space to its right. For example, with label Left 8, label Right
                    // 120 and panel width 504, the box gets Left 120 and Width 504 - 120 - 8 =
                    // 376.
                    if (!String.IsNullOrEmpty(selectedItem.PrettyDescription))
                    {
						lblSummaryHeader.AutoSize = true;
                        lblSummaryHeader.Text = selectedItem.Text;
						lblSummaryHeader.Visible = true;

						rtbPrettyDescription.Left = lblSummaryHeader.Right;
						rtbPrettyDescription.Width = pnlCatalogueInfoText.Width - rtbPrettyDescription.Left - lblSummaryHeader.Left;
                        rtbPrettyDescription.Height = rtbSummary.Top - rtbPrettyDescription.Top;
                        rtbPrettyDescription.Rtf = selectedItem.PrettyDescription;
                        rtbPrettyDescription.Visible = true;
                    }
                    else
                    {
                        // Without one, the label takes the panel width less its left margin on
                        // both sides: 504 - 8 * 2 = 488 with the designer sizes. Its height runs
                        // down to the summary box, 56 - 8 = 48.
                        lblSummaryHeader.AutoSize = false;
                        lblSummaryHeader.Width = pnlCatalogueInfoText.Width - lblSummaryHeader.Left * 2;
                        lblSummaryHeader.Height = rtbSummary.Top - lblSummaryHeader.Top;
                        lblSummaryHeader.Text = selectedItem.Text + " " + selectedItem.DescriptionText;
                        lblSummaryHeader.Visible = true;
                        rtbPrettyDescription.Visible = false;
                    }
			    }
			    else
			    {
			    	// An item with no Text shows only its description; the label's visibility is
			    	// not changed on this path.
			    	lblSummaryHeader.Text = selectedItem.DescriptionText;
					rtbPrettyDescription.Visible = false;
			    }
			    
				// The big picture pushes the text panel down. With the 576-pixel designer height,
				// the panel sits at Top 530 with height 36, against Top 252 and height 314 in the
				// normal layout.
				if (selectedItem.ShowBigPicture)
				{
					picPreview.Height = 510;
					
					pnlCatalogueInfoText.Top = 530;
					pnlCatalogueInfoText.Height = obhpProductDetails.Height - 540;
				}
				else
				{
					picPreview.Height = 232;
					
					pnlCatalogueInfoText.Top = 252;
					pnlCatalogueInfoText.Height = obhpProductDetails.Height - 262;
				}
				
				if (selectedItem.CatalogueDescription != null && selectedItem.CatalogueDescription != "")
				{
					// Text starting with the RTF header "{\rtf" is loaded as rich text; anything
					// else is treated as plain text.
					if (selectedItem.CatalogueDescription.StartsWith(@"{\rtf"))
					{
						rtbSummary.Rtf = selectedItem.CatalogueDescription;
					}
					else
					{
						// Clearing first drops any formatting left by earlier rich text before the
						// plain text is set.
						rtbSummary.Clear();
						rtbSummary.Text = selectedItem.CatalogueDescription;
					}
					rtbSummary.Visible = true;
					gotDetail = true;
				}
				else
				{
					// Covers null or empty descriptions; the box is emptied but its visibility is
					// not set here.
					rtbSummary.Clear();
					rtbSummary.Text = selectedItem.CatalogueDescription;
				}
				
				if (selectedItem.CatalogueNotes != null && selectedItem.CatalogueNotes != "")
				{
					// Notes are present, so the summary stops 5 pixels above the notes header.
					// With the designer positions, notes header Top 160 and summary Top 56 give
					// height 99.
					rtbSummary.Height = lblNotesHeader.Top - rtbSummary.Top -5;
					
					lblNotesHeader.Visible = true;
					rtbNotes.Visible = true;
					
					gotDetail = true;
					
					if (selectedItem.CatalogueNotes.StartsWith(@"{\rtf"))
					{
						rtbNotes.Rtf = selectedItem.CatalogueNotes;
					}
					else
					{
						rtbNotes.Clear();
						rtbNotes.Text = selectedItem.CatalogueNotes;
					}
				}
				else
				{
					// With no notes, the summary runs down to the bottom of the panel's client
					// area, less 5 pixels.
					rtbSummary.Height = (pnlCatalogueInfoText.ClientSize.Height - rtbSummary.Top) - 5;
					
					lblNotesHeader.Visible = false;
					rtbNotes.Visible = false;
					rtbNotes.Clear();
					rtbNotes.Text = "";
				}
				
				if (selectedItem.CatalogueImage != null)
				{
					gotDetail = true;
				}
				// The image is assigned even when null; the placeholder block below may replace
				// it.
				picPreview.Image = selectedItem.CatalogueImage;
			}
			
			// With no description, notes or image, the placeholder picture replaces the preview
			// and all text controls are hidden.
			if (!gotDetail)
			{
				picPreview.Image = pbNoDetails.Image;
				lblNotesHeader.Visible = false;
				lblSummaryHeader.Visible = false;
				rtbNotes.Visible = false;
				rtbSummary.Visible = false;
			}
		}
		
		
		/// <summary>
		/// Decodes image bytes into a Bitmap, returning null for null input or for bytes that fail
		/// to load, since every exception is swallowed. The stream stays open because a GDI+ Bitmap
		/// built from a stream needs it for the image's lifetime.
		/// </summary>
		protected Image ConvertByteArrayToImage(byte[] whichByteArray)
		{
			if (whichByteArray != null)
			{
				Image imageToReturn = null;
				try
				{
					MemoryStream ms = new MemoryStream();
					ms.Write(whichByteArray, 0, whichByteArray.Length);
					ms.Position = 0;
					imageToReturn = new Bitmap(ms);
				}
				catch (Exception)
				{ /*Ignore exceptions when loading images*/ }

				return imageToReturn;
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Adds a new top-level section with the translated components header and records it as the
		/// freeform fallback section. Each call replaces the recorded reference.
		/// </summary>
		protected virtual OrderSection AddComponentSection()
		{
			OrderSection orderSectionToReturn = new OrderSection();
			obolItems.AddItem(orderSectionToReturn);
			
			orderSectionToReturn.Header = new OrderHeader(GetTranslation(20002L), "");
			componentOrderSection = orderSectionToReturn;
			
			return orderSectionToReturn;
		}
		
		
		/// <summary>
		/// Adds the other-manufacturers section and records it as the preferred section for
		/// freeform entries; each call replaces the reference.
		/// </summary>
		protected virtual OrderSection AddNonOBSection()
		{
			OrderSection orderSectionToReturn = new OrderSection();
			obolItems.AddItem(orderSectionToReturn);
			
			orderSectionToReturn.Header = new OrderHeader(GetTranslation(20004L, "Other Manufacturers' Components"), "");
			nonOBSection = orderSectionToReturn;
			
			return orderSectionToReturn;
		}
		
		
		/// <summary>
		/// Merges one article into a flat list by "id". If an entry with the same id is already
		/// there, its Quantity grows by the article's initial quantity. Otherwise the article is
		/// appended with Quantity set to that value, unless it is excluded from the order form. For
		/// example, two articles with id 7 and no quantity properties give one entry with Quantity
		/// 2. The same list is returned, or a new one when null was passed.
		/// </summary>
		protected virtual ArrayList ConsolidateItems(PropertyValueCollection article, ArrayList currentArticles)
		{
			if (currentArticles == null)
				currentArticles = new ArrayList();
			
			if (article != null)
			{
				// Get the current ID
				int id = -1;
				// Articles without an "id" keep -1 and are never merged; an id property with no
				// value falls back to 1.
				if (article.propertyExists("id"))
					id = (int)article["id"].getFirstValueOrDefault(1);

				// Get the initial quantity
				int initialQuantity = 1;
				// Optional content starts at 0, but an explicit "InitialQuantity" overrides both
				// that and the default of 1.
				if (article.propertyExists("isOptionalContent") && (bool)article["isOptionalContent"].getFirstValueOrDefault(false) == true)
					initialQuantity = 0;
				if (article.propertyExists("InitialQuantity"))
					initialQuantity = (int)article["InitialQuantity"].getFirstValueOrDefault(1);
					
				bool foundPreviousQuantityItemWithSameID = false;
				if (id > -1)
				{
					foreach (object obj in currentArticles)
					{
						// Only top-level property collections are compared; nested lists that
						// represent head-item assemblies are skipped, so duplicates inside them
						// are not merged with outer entries.
						if (obj is PropertyValueCollection)
						{
							PropertyValueCollection pvc = (PropertyValueCollection) obj;
							if (pvc != null)
							{
								if (Convert.ToInt32(pvc["id"].getFirstValueOrDefault(1)) == id)
								{
									foundPreviousQuantityItemWithSameID = true;
									
									// We've already found an item with this ID, so we increase the quantity.
									if (pvc.propertyExists("Quantity"))
									{
										int currentQuantity = (int)pvc["Quantity"].getFirstValueOrDefault(1);
										pvc["Quantity"].firstValue = currentQuantity + initialQuantity;
									}
									else
									{
										pvc.Add("Quantity", initialQuantity);
									}
									
									break;
								}
							}
						}
					}
				}
				
				// The exclusion flag is checked only when a new entry would be added; an excluded
				// article whose id matches an existing entry still adds to that entry's quantity.
				if (!foundPreviousQuantityItemWithSameID)
				{	
					// If this article should not be included in the order, it is not added as a new entry
					if	(!(article.propertyExists("excludeFromOrderForm") 
							&& (bool) article["excludeFromOrderForm"].getFirstValueOrDefault(false) == true))
					{
						if (!article.propertyExists("Quantity"))
						{
							article.Add("Quantity", initialQuantity);
						}
						else
						{
							article["Quantity"].firstValue = initialQuantity;
						}
							
						// For the Limb Build editor, the socket has to be specified before anything else, because it modifies
						// other aspects of the available items.	
				        if (article.propertyExists("isHeadItem") && (bool)article["isHeadItem"].getFirstValueOrDefault(false) && currentArticles.Count > 0)
				        {
				        	currentArticles.Insert(0, article);
				        }
				        else
						{
						    currentArticles.Add(article);
						}
					}
				}
			}
			
			return currentArticles;
		}


		/// <summary>
		/// Enables freeform entry when the component has another manufacturer's item selected; this
		/// path only ever sets the flag, and ListItems resets it. The component's current assembly
		/// is then merged into the list.
		/// </summary>
		protected virtual ArrayList ConsolidateAssemblyItems(ComponentStatus component, ArrayList currentArticles)
		{
			if (currentArticles == null)
				currentArticles = new ArrayList();
			
			if (component != null)
			{
				if (component.ItemOtherManufacturerSelected)
				{
					AllowFreeformArticleEntry = true;
				}
				
				if (component.CurrentAssembly != null)
				{
					currentArticles = ConsolidateAssemblyItems(component.CurrentAssembly, currentArticles);
				}
			}
			
			return currentArticles;
		}
		
		
		/// <summary>
		/// An assembly with a head item becomes its own nested list, added as a single entry;
		/// AddQuantityItemsToSection later turns it into a subsection. An assembly without one is
		/// flattened into the current list, so its articles can merge by id with articles already
		/// there.
		/// </summary>
		protected virtual ArrayList ConsolidateAssemblyItems(OBAssembly targetAssembly, ArrayList currentArticles)
		{
			if (currentArticles == null)
				currentArticles = new ArrayList();

			if (targetAssembly != null)
			{
				if (targetAssembly.HeadItem != null)
				{
					ArrayList masterCollection = new ArrayList();
					masterCollection = ConsolidateAssemblyItems(targetAssembly.Contents, masterCollection);
					
					currentArticles.Add(masterCollection);
				}
				else
				{
					currentArticles = ConsolidateAssemblyItems(targetAssembly.Contents, currentArticles);
				}
			}
			
			return currentArticles;
		}
		
		
		/// <summary>
		/// Walks assembly contents: nested assemblies recurse, and every other entry is cast to a
		/// property collection and merged. The cast throws for any other type.
		/// </summary>
		protected virtual ArrayList ConsolidateAssemblyItems(ArrayList targetAssemblyContents, ArrayList currentArticles)
		{
			if (currentArticles == null)
				currentArticles = new ArrayList();
		
			foreach (object obj in targetAssemblyContents)
			{
				if (obj is OBAssembly)
				{
					// The return value can be ignored because currentArticles is non-null here and
					// is changed in place.
					ConsolidateAssemblyItems(((OBAssembly)obj), currentArticles);
				}
				else
				{
					PropertyValueCollection pvc = (PropertyValueCollection) obj;
					ConsolidateItems(pvc, currentArticles);
				}
			}
			return currentArticles;
		}
		
		
		/// <summary>
		/// Overload with indent 0.
		/// </summary>
		protected virtual void AddQuantityItemsToSection(ArrayList articles, OrderSection targetSection, string nameProperty, string extendedArticleNameProperty, string descriptionProperty, string prettyDisplayNameProperty)
		{
			AddQuantityItemsToSection(articles, targetSection, nameProperty, extendedArticleNameProperty, descriptionProperty, prettyDisplayNameProperty, 0);
		}
		
		/// <summary>
		/// Overload with no extended name property and indent 0.
		/// </summary>
		protected virtual void AddQuantityItemsToSection(ArrayList articles, OrderSection targetSection, string nameProperty, string descriptionProperty, string prettyDisplayNameProperty)
		{
			AddQuantityItemsToSection(articles, targetSection, nameProperty, "", descriptionProperty, prettyDisplayNameProperty, 0);
		}

		/// <summary>
		/// In this overload the indent comes before the pretty-name parameter.
		/// </summary>
		protected virtual void AddQuantityItemsToSection(ArrayList articles, OrderSection targetSection, string nameProperty, string descriptionProperty, int indent, string prettyDisplayNameProperty)
		{
			AddQuantityItemsToSection(articles, targetSection, nameProperty, "", descriptionProperty, prettyDisplayNameProperty, indent);
		}
		
		
		/// <summary>
		/// Turns a consolidated article list into order items in targetSection. Nested lists become
		/// subsections whose header is independent of the section and are filled recursively with
		/// the same indent. headItemAdded is local to each call, so a head item indents only the
		/// items after it within its own section.
		/// </summary>
		protected virtual void AddQuantityItemsToSection(ArrayList articles, OrderSection targetSection, string nameProperty, string extendedArticleNameProperty, string descriptionProperty, string prettyDisplayNameProperty, int indent)
		{
			bool headItemAdded = false;

			foreach (object obj in articles)
			{
				if (obj is ArrayList)
				{
					OrderSection sectionToCreate = new OrderSection();
					// Create a new section and pass the ArrayList into it
					targetSection.AddItem(sectionToCreate);
					sectionToCreate.SectionBehaviour = OrderSection.OrderSectionBehaviour.HeaderIndependentOfSection;
					AddQuantityItemsToSection((ArrayList) obj, sectionToCreate, nameProperty, extendedArticleNameProperty, descriptionProperty, prettyDisplayNameProperty, indent);
				}
				else if (obj is PropertyValueCollection)
				{
					IOrderListable item = QueryItemForSection(null, targetSection, ((PropertyValueCollection)obj), nameProperty, extendedArticleNameProperty, descriptionProperty, prettyDisplayNameProperty, ref headItemAdded);
					if (item != null)
					{
						// The extra indent is added to whatever QueryItemForSection set. For
						// example, indent 10 after a head item gives 25 + 10 = 35.
						item.Indent = item.Indent + indent;
					}
				}
			}
		}
		
		
		/// <summary>
		/// Rebuilds each listed item from its stored property collection in its own parent section,
		/// then copies over the old item's indent, user-modified flag and, for quantity items, its
		/// quantity. headItemAdded starts false each time, so the copied indent alone decides the
		/// indent.
		/// </summary>
		protected virtual void RefreshQuantityItemsInSection(ArrayList orderItemsRequiringRefresh, string nameProperty, string extendedArticleNameProperty, string descriptionProperty, string prettyDisplayNameProperty)
		{
			foreach (OrderItem orderItemToRefresh in orderItemsRequiringRefresh)
			{
				if (orderItemToRefresh != null && orderItemToRefresh.Parent != null)
				{
					bool headItemAdded = false;
					IOrderListable item = QueryItemForSection(orderItemToRefresh, (OrderSection) orderItemToRefresh.Parent, (PropertyValueCollection) orderItemToRefresh.AssociatedData, nameProperty, extendedArticleNameProperty, descriptionProperty, prettyDisplayNameProperty, ref headItemAdded);
					item.Indent = orderItemToRefresh.Indent;
					item.IsModifiedByUser = orderItemToRefresh.IsModifiedByUser;
					if (item is OrderItemQuantity)
					{
						((OrderItemQuantity) item).Quantity = ((OrderItemQuantity) orderItemToRefresh).Quantity;
					}
				}
			}
		}
		
		
		/// <summary>
		/// Overload that passes an empty extended name property.
		/// </summary>
		protected virtual IOrderListable QueryItemForSection(OrderItem existingItem, OrderSection targetSection, PropertyValueCollection article, string nameProperty, string descriptionProperty, string prettyDisplayNameProperty, ref bool headItemAdded)
		{
			return QueryItemForSection(existingItem, targetSection, article, nameProperty, "", descriptionProperty, prettyDisplayNameProperty, ref headItemAdded);
		}
		
		/// <summary>
		/// Creates or replaces one order item from an article. With no alternatives defined, the
		/// article must have descriptionProperty, or null is returned. The type is chosen as
		/// OrderItemIncluded when "isIncorporated" is set, OrderItemCheck when "NoOrderChoice" is
		/// set, and OrderItemQuantity otherwise. Articles with alternatives go through
		/// ShowOrderFormAlternatives and carry the existing item's quantities over. Quantity items
		/// then take their quantity and per-parent limits from the article.
		/// </summary>
		protected virtual IOrderListable QueryItemForSection(OrderItem existingItem, OrderSection targetSection, PropertyValueCollection article, string nameProperty, string extendedArticleNameProperty, string descriptionProperty, string prettyDisplayNameProperty, ref bool headItemAdded)
		{
			OrderItem orderItemToReturn = null;
			int standardIndent = 25;
			
			if (article != null)
			{
				// If there is an alternative to the selected item, the component creator has set the
				// actual name of this particular item to a special comment.  We must detect this and
				// display the user with the alternatives.
				bool alternativesDefined = false;
				if (article.propertyExists("orderFormAlternativesBase") && (string)(article["orderFormAlternativesBase"].getFirstValueOrDefault("")) != "")
				{
					alternativesDefined = true;
				}
									
				if (!alternativesDefined)
				{
					// Column text prefers the extended name and falls back to nameProperty when
					// the extended one is unset, missing or empty. For example, an empty extended
					// value gives way to the standard name.
					string descriptionColumn = "";
					
					//Check descriptionProperty exists, if it does, use it
					//otherwise revert to using extendedArticleNameProperty or nameProperty
					if (article.propertyExists(descriptionProperty))
					{
						if (extendedArticleNameProperty != null && extendedArticleNameProperty != "")
						{
							if (article.propertyExists(extendedArticleNameProperty))
							{
								// Use the extended property name if returned.
								descriptionColumn = (string)(article[extendedArticleNameProperty].getFirstValueOrDefault(""));
							}
						}
						
						if (descriptionColumn == "" && article.propertyExists(nameProperty))
						{
							// Otherwise revert to the standard name.
							descriptionColumn = (string)(article[nameProperty].getFirstValueOrDefault(""));
						}
						
						// Discontinued articles keep their name behind a translated prefix.
						if (article.propertyExists("obsolete") && (bool) article["obsolete"].getFirstValueOrDefault(false) == true)
						{
							descriptionColumn = GetTranslation(20005, "DISCONTINUED") + ": " + descriptionColumn;
						}
													
						// A colour is appended to the data text: description "ABC" with
						// actualColour "red" becomes "ABC (Colour: red)", with the word "Colour"
						// translated.
						string dataItem = article[descriptionProperty].getFirstValueOrDefault("").ToString();
						if (article.propertyExists("actualColour"))
						{
							string colourForItem = article["actualColour"].getFirstValueOrDefault("").ToString();
							if (colourForItem != "")
							{
								dataItem = dataItem + " (" + GetTranslation(30003, "Colour") + ": " + colourForItem + ")";
							}
						}
						
						
						if (article.propertyExists("isIncorporated") && (bool)article["isIncorporated"].getFirstValueOrDefault(false))
						{
							// The item key always comes from the "name" property, whichever
							// nameProperty the caller passed.
							orderItemToReturn = new OrderItemIncluded((string)article["name"].getFirstValueOrDefault(""), descriptionColumn, dataItem);
							orderItemToReturn.IsIncorporated = true;
						}
						else if (article.propertyExists("NoOrderChoice") && (bool)article["NoOrderChoice"].getFirstValueOrDefault(false))
						{
							orderItemToReturn = new OrderItemCheck((string)article["name"].getFirstValueOrDefault(""), descriptionColumn, dataItem);
						}
						else
						{
						    orderItemToReturn = new OrderItemQuantity((string)article["name"].getFirstValueOrDefault(""), descriptionColumn, dataItem);
						}
						
						if (article.propertyExists("prettyDisplayName"))
						{
							orderItemToReturn.PrettyDescription = (string)article["prettyDisplayName"].getFirstValueOrDefault("");
						}
						
						// A head item becomes the section header; on this path any existingItem is
						// not removed.
						if (article.propertyExists("isHeadItem") && (bool)article["isHeadItem"].getFirstValueOrDefault(false))
						{
							// Force this article to be the header for whichever section we are in
							headItemAdded = true;
							targetSection.Header = orderItemToReturn;
						}
						else
						{
							// A refreshed item replaces the old one in the section instead of
							// sitting beside it.
							if (existingItem != null)
							{
								targetSection.RemoveItem(existingItem);
							}
							targetSection.AddItem(orderItemToReturn);
							
							// Items after a head item in the same section get the 25-pixel indent;
							// callers may add more.
							if (headItemAdded)
							{
								// Indent next item if the header item's been added
								orderItemToReturn.Indent = standardIndent;
							}
						}
						
						// The article is kept on the item so that saving, refreshing and the Find
						// methods can read its properties again.
						orderItemToReturn.AssociatedData = article;
					}
				}
				else
				{
					bool isHeadItem;
					if (article.propertyExists("isHeadItem"))
					{
						isHeadItem = (bool)article["isHeadItem"].getFirstValueOrDefault(false);
					}
					else
					{
						isHeadItem = false;
					}
					
					// Before an alternatives item is rebuilt, the existing item's quantity and
					// per-parent limits are written into the article. The quantity block below
					// reads "Quantity" first, so the user's quantity carries over.
					if (existingItem != null)
					{
						if (existingItem is OrderItemQuantity)
						{
							if (article.propertyExists("InitialQuantity"))
							{
								article["InitialQuantity"].firstValue = ((OrderItemQuantity) existingItem).Quantity;
							}
							else
							{
								article.Add("InitialQuantity", ((OrderItemQuantity) existingItem).Quantity);
							}

							if (article.propertyExists("Quantity"))
							{
								article["Quantity"].firstValue = ((OrderItemQuantity) existingItem).Quantity;
							}
							else
							{
								article.Add("Quantity", ((OrderItemQuantity) existingItem).Quantity);
							}
							
							if (article.propertyExists("minQuantityPerParent"))
							{
								article["minQuantityPerParent"].firstValue = ((OrderItemQuantity) existingItem).MinQuantityPerParent;
							}
							else
							{
								article.Add("minQuantityPerParent", ((OrderItemQuantity) existingItem).MinQuantityPerParent);
							}

							if (article.propertyExists("maxQuantityPerParent"))
							{
								article["maxQuantityPerParent"].firstValue = ((OrderItemQuantity) existingItem).MaxQuantityPerParent;
							}
							else
							{
								article.Add("maxQuantityPerParent", ((OrderItemQuantity) existingItem).MaxQuantityPerParent);
							}
							
							if (article.propertyExists("defaultQuantityPerParent"))
							{
								article["defaultQuantityPerParent"].firstValue = ((OrderItemQuantity) existingItem).DefaultQuantityPerParent;
							}
							else
							{
								article.Add("defaultQuantityPerParent", ((OrderItemQuantity) existingItem).DefaultQuantityPerParent);
							}
						}

						// The old item is removed whatever its type, so the rebuilt alternatives
						// item does not duplicate it.
						targetSection.RemoveItem(existingItem);
					}

					orderItemToReturn = ShowOrderFormAlternatives(targetSection, article, isHeadItem);
					// Head-item status here comes from the article, and later items in the section
					// are indented as on the other path.
					if (isHeadItem)
					{
						headItemAdded = true;
					}
					else if (headItemAdded)
					{
						orderItemToReturn.Indent = standardIndent;
					}
				}
				
				// The quantity comes from "Quantity", then "InitialQuantity", then 1. For example,
				// with only InitialQuantity 3 present the item gets 3. Limits are applied only
				// when greater than 0, so -1 or 0 leave the item's own values unchanged.
				if (orderItemToReturn != null && orderItemToReturn is OrderItemQuantity)
				{
					OrderItemQuantity itemQuantity = (OrderItemQuantity) orderItemToReturn;
					
					if (article.propertyExists("Quantity"))
					{
				    	itemQuantity.Quantity = (int) article["Quantity"].getFirstValueOrDefault(1);
					}
					else if (article.propertyExists("InitialQuantity"))
					{
						itemQuantity.Quantity = (int) article["InitialQuantity"].getFirstValueOrDefault(1);
					}
					else
					{
						itemQuantity.Quantity = 1;
					}
					
					if (article.propertyExists("minQuantityPerParent") && (int) article["minQuantityPerParent"].getFirstValueOrDefault(-1) > 0)
					{
						itemQuantity.MinQuantityPerParent = (int) article["minQuantityPerParent"].getFirstValueOrDefault(-1);
					}
					
					if (article.propertyExists("maxQuantityPerParent") && (int) article["maxQuantityPerParent"].getFirstValueOrDefault(-1) > 0)
					{
						itemQuantity.MaxQuantityPerParent = (int) article["maxQuantityPerParent"].getFirstValueOrDefault(-1);
					}
					
					if (article.propertyExists("defaultQuantityPerParent") && (int) article["defaultQuantityPerParent"].getFirstValueOrDefault(-1) > 0)
					{
						itemQuantity.DefaultQuantityPerParent = (int) article["defaultQuantityPerParent"].getFirstValueOrDefault(-1);
					}
				}
			}
			
			return orderItemToReturn;
		}


		/// <summary>
		/// Builds an alternatives item as a quantity item: "name" gives the key, "articleNumber"
		/// gives Text, and "displayName" plus any colour gives the description. It becomes the
		/// section header or a normal entry, and the article is kept as its associated data.
		/// </summary>
		protected virtual OrderItemQuantity ShowOrderFormAlternatives(OrderSection targetSection, PropertyValueCollection article, bool addAsHeader)
		{
			OrderItemQuantity itemQuantity;
			string dataItem = article["displayName"].getFirstValueOrDefault("").ToString();
			if (article.propertyExists("actualColour"))
			{
				string colourForItem = article["actualColour"].getFirstValueOrDefault("").ToString();
				if (colourForItem != "")
				{
					dataItem = dataItem + " (" + GetTranslation(30003, "Colour") + ": " + colourForItem + ")";
				}
			}
			
			itemQuantity = new OrderItemQuantity((string)article["name"].getFirstValueOrDefault(""), article["articleNumber"].getFirstValueOrDefault("").ToString(), dataItem);						
			if (article.propertyExists("prettyDisplayName"))
			{
				itemQuantity.PrettyDescription = (string)article["prettyDisplayName"].getFirstValueOrDefault("");
			}
			
			if (addAsHeader)
			{
				targetSection.Header = itemQuantity;
			}
			else
			{
				targetSection.AddItem(itemQuantity);
			}
			
			itemQuantity.AssociatedData = article;
			
			return itemQuantity;
		}


		/// <summary>
		/// The base version only resets the freeform flag and empties the list.
		/// JobDataToControlValues calls it before freeform entries are restored.
		/// </summary>
		protected virtual void ListItems()
		{
			allowFreeformArticleEntry = false;
			obolItems.Clear();
		}
		
		
		protected virtual IOrderLineCollection PrepareOrderSummary()
		{
			return PrepareOrderSummaryFromList();
		}


		/// <summary>
		/// Picks the list to order from with the same test DetermineB1OrderBehaviour uses to show
		/// the radios. The radio choice is not consulted, so with the table present and "B1Mode"
		/// off the B1 list's items are ordered even while the standard list is shown.
		/// </summary>
		protected IOrderLineCollection PrepareOrderSummaryFromList()
		{
			bool b1Mode = (bool)GetStateValue("B1Mode", false);

			DataSet b1DataSet = MyDataBlob.GetAdditionalDataSet();
			bool haveOrderableItemsTable = false;
			if (b1DataSet != null && b1DataSet.Tables.Contains("AZU_OBCD_OrderableItems"))
			{
				haveOrderableItemsTable = true;
			}

			// If the B1 specific ordering functionality is available, the order is taken from the B1 list.
			if (haveOrderableItemsTable && !b1Mode)
			{
				return PrepareOrderSummaryFromList(b1OrderItemsListViewer.OBOrderListControl);
			}
			else
			{
				return PrepareOrderSummaryFromList(obolItems);
			}
		}
		
		/// <summary>
		/// Builds order lines from every item in the list. Dummy, unchecked, excluded and
		/// incorporated items are skipped. Quantity items are added with their quantity only when
		/// it is above 0, and any other checked item is added with quantity 1. For example, a
		/// checked quantity item set to 0 produces no line.
		/// </summary>
		protected IOrderLineCollection PrepareOrderSummaryFromList(MELTAZA.ELNOREN.Forms.Controls.OBOrderList orderList)
		{
			OrderLineCollection orderLinesToReturn = new OrderLineCollection();
			
			ArrayList items = orderList.GetAllOrderItems();
			
			foreach (IOrderListable item in items)
			{
				if (!(item is OrderItemDummy) && item.Checked == true && item.IncludeInOrder == true && item.IsIncorporated == false)
				{
					if (item is OrderItemQuantity)
					{
						string address = item.DescriptionText;
						if (item is OrderItemQuantityFreeform)
						{
							// Freeform lines carry a fixed prefix on their description.
							address = "Non EvvoDor: " + item.DescriptionText;
						}
						
						if (((OrderItemQuantity) item).Quantity > 0)
					    	orderLinesToReturn.AddLine(((OrderItemQuantity) item).Quantity, item.Text, address);
					}
					else
					{
			    		orderLinesToReturn.AddLine(1, item.Text, item.DescriptionText);
					}
				}
			} 
					
			return orderLinesToReturn;
		}
		
		
		/// <summary>
		/// Decides whether the stored "OrderedItems" packages must be wiped before a save. They are
		/// kept only if the list has at least as many items as there are packages and every name
		/// from "Item1" to "ItemN" is present. For example, packages Item1 and Item2 with three
		/// list items are kept and then overwritten. Packages Item1 and Item3 are wiped because
		/// Item2 is missing. Two packages with only one item are wiped so a stale Item2 cannot
		/// survive.
		/// </summary>
		protected void ClearPreviousOrderValuesFromBlob()
		{
			ArrayList existingItemPackages = MyDataBlob.QueryOrderPackages("OrderedItems", CurrentOrderID);
			
			int itemCount = 0;
			// This count covers every enumerated item, dummy items included.
			foreach (OrderItem item in obolItems)
			{
				itemCount = itemCount + 1;
			}
			
			bool packageMatched = true;

			if (itemCount >= existingItemPackages.Count)
			{
				// The loop stops at the first expected name that is not found, leaving
				// packageMatched false.
				for (int fieldDetail = 1; fieldDetail <= (int)existingItemPackages.Count && packageMatched != false; fieldDetail++)
				{
					packageMatched = false;
					
					foreach (IPackage itemPackage in existingItemPackages)
					{
						if (itemPackage.PackageName == ("Item" + fieldDetail))
						{
							packageMatched = true;
							break;
						}
					}
				}
			}
			
			if (itemCount < existingItemPackages.Count || packageMatched == false)
			{
				foreach (IPackage itemPackage in existingItemPackages)
				{
	                //Wipe all the order values currently held for this package - along with the package itself.
	                MyDataBlob.ClearOrderValuesForPackage(itemPackage, CurrentOrderID, true);
				}
	        }
		}
		
		
		/// <summary>
		/// Writes one "ItemN" package per non-dummy item, numbered in list order, holding its key,
		/// article number, quantity, modified and incorporated flags, plus freeform text or
		/// component details. Unchecked items are stored with quantity 0, so the load can restore
		/// them as unchecked. The &amp; operator keeps going after a failed write and reports any
		/// failure in the result.
		/// </summary>
		protected virtual bool SaveOrderQuantitiesToBlob(IDataAccessible blob)
		{
			bool success = true;
			
			int itemCount = 0;
			
			ClearPreviousOrderValuesFromBlob();
			
			foreach (OrderItem item in obolItems)
			{
				if (!(item is OrderItemDummy))
				{
					itemCount = itemCount + 1;
					int quantity = 0;
					// A freeform entry with empty text writes no package, but its number has
					// already been taken.
					if (!(item is OrderItemQuantityFreeform) || (item.DescriptionText != null && item.DescriptionText != ""))
					{
						if (item.Checked)
						{
							// Checked quantity items store their own quantity; other checked items
							// store 1.
							if (item is OrderItemQuantity)
						    	quantity = ((OrderItemQuantity) item).Quantity;
						    else
						    	quantity = 1;
						}
						
						IPackage thisPackage = blob.GetPackage("OrderedItems", "Item" + itemCount);
						
						success &= blob.SetOrderValue("Name", currentOrderID, item.Key, thisPackage);
				        success &= blob.SetOrderValue("ArticleNumber", currentOrderID, item.Text, thisPackage);
				        success &= blob.SetOrderValue("Quantity", currentOrderID, quantity, thisPackage);
				        success &= blob.SetOrderValue("ModifiedByUser", currentOrderID, item.IsModifiedByUser, thisPackage);
				        success &= blob.SetOrderValue("IsIncorporated", currentOrderID, item.IsIncorporated, thisPackage);
				        
						if (item is OrderItemQuantityFreeform)
						{
							success &= blob.SetOrderValue("IsFreeForm", CurrentOrderID, true, thisPackage);
							success &= blob.SetOrderValue("FreeformEntry", CurrentOrderID, item.DescriptionText, thisPackage);
						}
						else if (item.AssociatedData != null)
						{
							// The service-fab flag is always written for items with associated
							// data, as false when the property is absent.
							bool isServiceFab = false;
							if (item.AssociatedData is PropertyValueCollection && ((PropertyValueCollection)item.AssociatedData).propertyExists("isServiceFab"))
							{
								isServiceFab = (bool) ((PropertyValueCollection)item.AssociatedData)["isServiceFab"].getFirstValueOrDefault(false);
							}
							success &= blob.SetOrderValue("IsSFItem", currentOrderID, isServiceFab, thisPackage);

							if (item.AssociatedData is PropertyValueCollection && ((PropertyValueCollection)item.AssociatedData).propertyExists("componentTypeName"))
							{
								string componentTypeName = (string) ((PropertyValueCollection)item.AssociatedData)["componentTypeName"].getFirstValueOrDefault("");
								success &= blob.SetOrderValue("ComponentTypeName", currentOrderID, componentTypeName, thisPackage);
							}
							else if (item.AssociatedData is OBAssembly)
							{
								string assemblyCategoryName = ((OBAssembly) item.AssociatedData).AssemblyCategoryName;
								success &= blob.SetOrderValue("AssemblyCategoryName", currentOrderID, assemblyCategoryName, thisPackage);
							}
						}
					}
				}
			}
			
			return success;
		}
		
		
		/// <summary>
		/// Recreates freeform entries from the current order's packages. Each entry is checked only
		/// when its stored quantity is not 0. UpdateFreeformArticleEntries then makes sure a blank
		/// entry exists for new input.
		/// </summary>
		private void AddFreeformArticleEntries()
		{
			ArrayList orderItems = MyDataBlob.QueryOrderPackages("OrderedItems", CurrentOrderID);
			foreach (IPackage packageRetrieved in orderItems)
			{
				if ((bool)MyDataBlob.GetOrderValue("IsFreeform", CurrentOrderID, false, packageRetrieved))
				{
					string customFreeFormArticleDescription = MyDataBlob.GetOrderValue("FreeformEntry", currentOrderID, "", packageRetrieved).ToString();
					OrderItemQuantityFreeform quantityItem = AddFreeformArticleEntry(customFreeFormArticleDescription);
					if (quantityItem != null)
					{
						int qty = (int) MyDataBlob.GetOrderValue("Quantity", currentOrderID, 0, packageRetrieved);
						if (qty == 0)
						{
							quantityItem.Checked = false;
						}
						else
						{
							quantityItem.Checked = true;
						}
								
						quantityItem.Quantity = qty;
					}
				}
			}
			
			UpdateFreeformArticleEntries();
		}
		
		
		protected virtual OrderItemQuantityFreeform AddFreeformArticleEntry()
		{
			return AddFreeformArticleEntry("");
		}
		
		
		/// <summary>
		/// Adds a freeform entry only when freeform entry is allowed and a section has been
		/// recorded, preferring the non-OB section; otherwise it returns null. Keys come from the
		/// entry count, so the third entry is "nob2". The change handler is attached so that typing
		/// in an entry can add the next blank one.
		/// </summary>
		protected virtual OrderItemQuantityFreeform AddFreeformArticleEntry(string description)
		{
			if (AllowFreeformArticleEntry)
			{
				
				OrderSection section = null;
				
				if (nonOBSection != null)
				{
					section = nonOBSection;
				}
				else if (componentOrderSection != null)
				{
					section = componentOrderSection;
				}
				
				if (section != null)
				{
					// Needs freeformArticleEntries to exist already; JobDataToControlValues and
					// UpdateFreeformArticleEntries create it.
					int newKey = freeformArticleEntries.Count;
					OrderItemQuantityFreeform quantityItem = new OrderItemQuantityFreeform("nob" + newKey.ToString(), description, GetTranslation(30001, "Please specify your non-OB component here"));
					section.AddItem(quantityItem);
					quantityItem.FreeformEntryChanged += new System.EventHandler(this.freeformQuantityItem_FreeformEntryChanged);
					freeformArticleEntries.Add(quantityItem);
					
					return quantityItem;
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Keeps at least one blank freeform entry available. addAnotherFreeform ends true when an
		/// entry with empty text is found, and a new entry is added and the list refreshed only
		/// when it stays false. For example, two filled entries get a third, blank one; with no
		/// entries, the first blank one is added.
		/// </summary>
		protected virtual void UpdateFreeformArticleEntries()
		{
			if (AllowFreeformArticleEntry)
			{
				if (freeformArticleEntries == null)
				{
					freeformArticleEntries = new ArrayList();
				}
				
				bool addAnotherFreeform = false;
				
				foreach (OrderItemQuantityFreeform freeformField in freeformArticleEntries)
				{
					if (freeformField.DescriptionText == null || freeformField.DescriptionText == "")
					{
						addAnotherFreeform = true;
						break;
					}
				}
				
				if (!addAnotherFreeform)
				{
					AddFreeformArticleEntry();
					RefreshList();
				}
			}
		}
		
		/// <summary>
		/// Returns the first item whose property collection has the given componentTypeName, or
		/// null if none does. Items without a property collection are skipped.
		/// </summary>
		protected OrderItem FindOrderItemForComponentType(string componentTypeName)
		{
			OrderItem foundItem = null;
			
			foreach (OrderItem thisItem in obolItems.GetAllOrderItems())
			{
				if (thisItem.AssociatedData != null && thisItem.AssociatedData is PropertyValueCollection)
				{
					string associatedComponentTypeName = (string) ((PropertyValueCollection) thisItem.AssociatedData)["componentTypeName"].getFirstValueOrDefault("");
					if (componentTypeName == associatedComponentTypeName)
					{
						foundItem = thisItem;
						break;
					}
				}
			}
			
			return foundItem;
		}
		
		
		/// <summary>
		/// Same match as above, but collects every matching item in list order; the result is empty
		/// when none match.
		/// </summary>
		protected List<OrderItem> FindOrderItemsForComponentType(string componentTypeName)
		{
			List<OrderItem> foundItems = new List<OrderItem>();
			
			foreach (OrderItem thisItem in obolItems.GetAllOrderItems())
			{
				if (thisItem.AssociatedData != null && thisItem.AssociatedData is PropertyValueCollection)
				{
					string associatedComponentTypeName = (string) ((PropertyValueCollection) thisItem.AssociatedData)["componentTypeName"].getFirstValueOrDefault("");
					if (componentTypeName == associatedComponentTypeName)
					{
						foundItems.Add(thisItem);
					}
				}
			}
			
			return foundItems;
		}
		
		/// <summary>
		/// Returns every item whose property collection satisfies MatchesCriteria for the given
		/// properties.
		/// </summary>
		protected List<OrderItem> FindOrderItemsMatchingProperties(PropertyValueCollection propertiesToMatch)
		{
			List<OrderItem> matchingItems = new List<OrderItem>();
			
			ArrayList allItems = obolItems.GetAllOrderItems();
			foreach (OrderItem thisItem in allItems)
			{
				if (thisItem.AssociatedData != null && thisItem.AssociatedData is PropertyValueCollection)
				{
					PropertyValueCollection associatedPropertyValues = (PropertyValueCollection) thisItem.AssociatedData;
					
					if (associatedPropertyValues.MatchesCriteria(propertiesToMatch))
					{
						matchingItems.Add(thisItem);
					}
				}
			}
			
			return matchingItems;
		}
		
		
		/// <summary>
		/// Applies stored quantities to the list. An order counts as placed once DateSent is set.
		/// Stored values are applied only when the order is placed or the package is marked
		/// user-modified, and a missing flag counts as modified. For example, package "A" with
		/// ModifiedByUser false on an unsent order leaves item "A" at its computed default. In
		/// compatibility mode the older "OrderValues" packages are read first and then saved in the
		/// current format.
		/// </summary>
		protected virtual void LoadOrderQuantitiesFromBlob(IDataAccessible blob)
		{
			bool isOrdered = false;
			object dateSent = MyDataBlob.GetParentOrderValue("DateSent", CurrentOrderID);
			if (dateSent != null && dateSent is DateTime && (DateTime) dateSent > DBUtilities.MinDate)
			{
				isOrdered = true;
			}
		
			if ((bool) GetJobValue("CompatibilityModeForComponents", false))
			{
				LoadCompatibilityOrderQuantitiesFromBlob(blob);
			}
			
            ArrayList itemPackages = blob.QueryOrderPackages("OrderedItems", CurrentOrderID);

			// Drop-down selections are set in a pass of their own, before any quantity is matched
			// below.
			foreach (OrderItem item in obolItems)
			{
				foreach (IPackage itemPackage in itemPackages)
				{
					if (item is OrderItemDropDown)
					{
						bool modifiedByUser = (bool)blob.GetOrderValue("ModifiedByUser", CurrentOrderID, true, itemPackage);

						if (isOrdered || modifiedByUser)
						{
							string selectedName = blob.GetOrderValue("Name", currentOrderID, "", itemPackage).ToString();
			                ((OrderItemDropDown) item).SelectItem(selectedName);
	                   }
                    }
				}
			}
			
			foreach (OrderItem item in obolItems)
			{
				foreach (IPackage itemPackage in itemPackages)
				{
					// The flag defaults to true, so packages written without it are treated as
					// user choices.
					bool modifiedByUser = (bool)blob.GetOrderValue("ModifiedByUser", CurrentOrderID, true, itemPackage);
					
					// There is no break after a match, so when several packages match one item the
					// last one's values stay.
					bool haveMatch = false;
					
					// The only time we are allowed to alter the quantity of an order item is if it has
					// not had a quantity specified for it already.  In this case, the quantity we are reading in will either
					// be a default quantity calculated in the best way possible from available information, or a
					// quantity specified by the post component creator.
					if (!(item is OrderItemQuantityFreeform))
					{
						if (item is OrderItemDropDown)
						{
							string selectedName = blob.GetOrderValue("Name", currentOrderID, "", itemPackage).ToString();
							if ((isOrdered || modifiedByUser))
							{
                    			if (((OrderItemDropDown) item).SelectItem(selectedName))
                    			{
                    				haveMatch = true;
                    			}
							}
						}
						else if (blob.GetOrderValue("Name", currentOrderID, "", itemPackage).ToString().Equals(item.Key))
						{
							haveMatch = true;
						}
					}
					
					if (haveMatch)
					{
						// Items whose quantity cannot be changed are never flagged as
						// user-modified and keep the quantity the list gave them.
						if (!item.QuantityModifiable)
						{
						    item.IsModifiedByUser = false;
						}
						else
						{
							if (modifiedByUser)
							{
						    	item.IsModifiedByUser = true;
							}
							
							if (isOrdered || modifiedByUser)
							{
								int qty = (int) blob.GetOrderValue("Quantity", currentOrderID, 0, itemPackage);
								// Quantity 0 marks the item unchecked; any other value marks it
								// checked.
								if (qty == 0)
								{
									item.Checked = false;
								}
								else
								{
									item.Checked = true;
								}
								
								if (item is OrderItemQuantity)
									((OrderItemQuantity) item).Quantity = qty;
							}
						}
					}
				}
			}
			
			// Saving after a compatibility load writes the values into "OrderedItems" packages, so
			// later loads read them there.
			if ((bool) GetJobValue("CompatibilityModeForComponents", false))
			{
				SaveOrderQuantitiesToBlob(MyDataBlob);
			}
		}
		
		/// <summary>
		/// Loads the older format, matching packages on "ArticleNumber". Each item takes the
		/// quantity of its first matching package. Items with no match are unchecked and their
		/// quantity set to 0. For example, an item found with quantity 2 is checked and set to 2,
		/// while an unmatched item drops to 0.
		/// </summary>
		protected virtual void LoadCompatibilityOrderQuantitiesFromBlob(IDataAccessible blob)
		{
			ArrayList orderValuePackages = blob.QueryOrderPackages("OrderValues", CurrentOrderID);

			foreach (OrderItem item in obolItems)
			{
				foreach (IPackage itemPackage in orderValuePackages)
				{
					if (item is OrderItemDropDown)
					{
						string selectedName = blob.GetOrderValue("ArticleNumber", currentOrderID, "", itemPackage).ToString();
						((OrderItemDropDown) item).SelectItem(selectedName);
                   }
				}
			}

			foreach (OrderItem item in obolItems)
			{
				int qty = 0;
				bool haveMatch = false;
				foreach (IPackage itemPackage in orderValuePackages)
				{
					if (!(item is OrderItemQuantityFreeform))
					{
						if (item is OrderItemDropDown)
						{
							string selectedName = blob.GetOrderValue("ArticleNumber", currentOrderID, "", itemPackage).ToString();
                    		if (((OrderItemDropDown) item).SelectItem(selectedName))
							{
								haveMatch = true;
							}
						}
						else if (blob.GetOrderValue("ArticleNumber", currentOrderID, "", itemPackage).ToString().Equals(item.Key))
						{
							haveMatch = true;
						}
					}
					
					if (haveMatch)
					{
						qty = (int) blob.GetOrderValue("Quantity", currentOrderID, 0, itemPackage);
						break;
					}
				}
				
				if (qty == 0)
				{
					item.Checked = false;
				}
				else
				{
					item.Checked = true;
				}
				
				if (item is OrderItemQuantity)
					((OrderItemQuantity) item).Quantity = qty;
			}
		}
		
		/// <summary>
		/// Hook for printing; the base adds no note.
		/// </summary>
		protected virtual string GetAdditionalOrderNoteForPrinting()
		{
			return "";
		}

        protected override string TextDBFilename
        {
            get { return "LLOrderEditorText.dat"; }
        }
		
		#endregion
		
		#region Protected properties
		/// <summary>
		/// Virtual so derived editors can change the freeform rule; AddFreeformArticleEntry and
		/// UpdateFreeformArticleEntries read it through this property.
		/// </summary>
		protected virtual bool AllowFreeformArticleEntry
		{
			get
			{
				return allowFreeformArticleEntry;
			}
			
			set
			{
				allowFreeformArticleEntry = value;
			}
		}
		
		protected int CurrentOrderID
		{
			get
			{
				return currentOrderID;
			}
			
			set
			{
				currentOrderID = value;
			}
		}
		#endregion
	}
}
