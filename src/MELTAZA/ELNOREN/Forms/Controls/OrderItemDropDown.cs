/*
 * Extends the quantity row with a drop-down of OrderableListItem choices, whose current selection
 * supplies the row's name, descriptions, key and associated data. At rest the row shows labels
 * and, when there are two or more choices, a drop-down indicator. Moving the mouse over the row
 * swaps in the combo box, and two timers swap it back: a short one after the pointer leaves, and a
 * long one after the combo goes unused. The selectingItem flag marks selection changes made by
 * code, so DropDownItemChanged and OnItemSelected fire only for choices the user makes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Summary description for OrderItemDropDown.
	/// </summary>
	public class OrderItemDropDown : OrderItemQuantity
	{

		protected System.Windows.Forms.ComboBox cmbAvailableItems;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The combo's data source. An ArrayList raises no change notifications, so BindControls
		/// must run after items are added or the list is replaced.
		/// </summary>
		private ArrayList orderableItems;
		private System.Windows.Forms.Timer hideComboTimer;
		private System.Windows.Forms.Timer comboTimeoutTimer;
		protected System.Windows.Forms.Label lblDropDownIndicator;
		/// <summary>
		/// While true, cmbAvailableItems_SelectedIndexChanged still refreshes the display but
		/// raises neither DropDownItemChanged nor OnItemSelected.
		/// </summary>
		private bool selectingItem;
		/// <summary>
		/// Guards against re-entry: Application.DoEvents inside ShowCombo and HideCombo can
		/// dispatch further mouse events that call back into them.
		/// </summary>
		private bool hidingCombo;
		private bool showingCombo;
		/// <summary>
		/// Last selection copied by SelectedValueChanged. VisibleChanged writes it back so that
		/// showing or hiding the combo leaves the same item selected.
		/// </summary>
		private OrderableListItem selectedItem;

		public OrderItemDropDown()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			orderableItems = new ArrayList();
			BindControls();

			hideComboTimer = new Timer();
			hideComboTimer.Enabled = false;
			// A 250 ms grace period after the pointer leaves, so brief exits do not hide the
			// combo.
			hideComboTimer.Interval = 250;
			hideComboTimer.Tick +=new EventHandler(hideComboTimer_Tick);

			comboTimeoutTimer = new Timer();
			comboTimeoutTimer.Enabled = false;
			// Hides the combo 20 s after it was shown or last changed, unless its list is opened.
			comboTimeoutTimer.Interval = 20000;
			comboTimeoutTimer.Tick +=new EventHandler(comboTimeoutTimer_Tick);

			selectingItem = false;

			this.pnlContents.MouseLeave +=new EventHandler(pnlContents_MouseLeave);
		}

		public OrderItemDropDown(string articleName, string description) : this()
		{
			this.Text = articleName;
			this.DescriptionText = description;
		}

		#region "Events"
		public event EventHandler DropDownItemChanged; 

		#endregion
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region "Layout"

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cmbAvailableItems = new System.Windows.Forms.ComboBox();
			this.lblDropDownIndicator = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.udQuantity)).BeginInit();
			this.pnlContents.SuspendLayout();
			this.SuspendLayout();
			// 
			// udQuantity
			// 
			this.udQuantity.Name = "udQuantity";
			this.udQuantity.Visible = false;
			// 
			// chkItemSelected
			// 
			this.chkItemSelected.Name = "chkItemSelected";
			// 
			// pnlContents
			// 
			this.pnlContents.Controls.Add(this.lblDropDownIndicator);
			this.pnlContents.Controls.Add(this.cmbAvailableItems);
			this.pnlContents.Name = "pnlContents";
			this.pnlContents.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlContents_MouseMove);
			this.pnlContents.Controls.SetChildIndex(this.udQuantity, 0);
			this.pnlContents.Controls.SetChildIndex(this.lblArticleName, 0);
			this.pnlContents.Controls.SetChildIndex(this.lblArticleDescription, 0);
			this.pnlContents.Controls.SetChildIndex(this.chkItemSelected, 0);
			this.pnlContents.Controls.SetChildIndex(this.cmbAvailableItems, 0);
			this.pnlContents.Controls.SetChildIndex(this.lblDropDownIndicator, 0);
			// 
			// lblArticleDescription
			// 
			this.lblArticleDescription.Location = new System.Drawing.Point(74, 4);
			this.lblArticleDescription.Name = "lblArticleDescription";
			this.lblArticleDescription.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblArticleDescription_MouseMove);
			// 
			// lblArticleName
			// 
			this.lblArticleName.Location = new System.Drawing.Point(32, 4);
			this.lblArticleName.Name = "lblArticleName";
			this.lblArticleName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblArticleName_MouseMove);
			// 
			// txtNote
			// 
			this.txtNote.Name = "txtNote";
			this.txtNote.MouseMove += new System.Windows.Forms.MouseEventHandler(this.txtNote_MouseMove);
			// 
			// cmbAvailableItems
			// 
			this.cmbAvailableItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cmbAvailableItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAvailableItems.Location = new System.Drawing.Point(32, 0);
			this.cmbAvailableItems.Name = "cmbAvailableItems";
			this.cmbAvailableItems.Size = new System.Drawing.Size(280, 21);
			this.cmbAvailableItems.TabIndex = 8;
			this.cmbAvailableItems.DropDown += new System.EventHandler(this.cmbAvailableItems_DropDown);
			this.cmbAvailableItems.VisibleChanged += new System.EventHandler(this.cmbAvailableItems_VisibleChanged);
			this.cmbAvailableItems.SelectedValueChanged += new System.EventHandler(this.cmbAvailableItems_SelectedValueChanged);
			this.cmbAvailableItems.SelectedIndexChanged += new System.EventHandler(this.cmbAvailableItems_SelectedIndexChanged);
			this.cmbAvailableItems.MouseLeave += new System.EventHandler(this.cmbAvailableItems_MouseLeave);
			// 
			// lblDropDownIndicator
			// 
			this.lblDropDownIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblDropDownIndicator.Font = new System.Drawing.Font("Marlett", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(2)));
			this.lblDropDownIndicator.Location = new System.Drawing.Point(280, 0);
			this.lblDropDownIndicator.Name = "lblDropDownIndicator";
			this.lblDropDownIndicator.Size = new System.Drawing.Size(40, 23);
			this.lblDropDownIndicator.TabIndex = 9;
			this.lblDropDownIndicator.Text = "u";
			this.lblDropDownIndicator.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblDropDownIndicator.Visible = false;
			this.lblDropDownIndicator.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblDropDownIndicator_MouseMove);
			// 
			// OrderItemDropDown
			// 
			this.Name = "OrderItemDropDown";
			((System.ComponentModel.ISupportInitialize)(this.udQuantity)).EndInit();
			this.pnlContents.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		#region "Functions, Subs and Properties"

		/// <summary>
		/// Swaps in a new empty list rather than clearing the old one, then rebinds. Afterwards
		/// SelectedItem reads whatever the now empty combo reports.
		/// </summary>
		public void ClearOrderableItems()
		{
			orderableItems = new ArrayList();
			BindControls();
		}

		/// <summary>
		/// Rebinds the whole combo after every add. If nothing is selected after the rebind, it
		/// selects the first item under selectingItem, so adding the first item raises no change
		/// event.
		/// </summary>
		public OrderableListItem AddOrderableListItem(OrderableListItem item)
		{
			orderableItems.Add(item);
			if (orderableItems.Count > 0)
			{
				BindControls();
			}
			if (SelectedItem == null && OrderableItems.Count > 0)
			{
				selectingItem = true;
				SelectedItem = (OrderableListItem)OrderableItems[0];
				selectingItem = false;
			}
			return item;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Starts in the collapsed state, with labels and the indicator shown.
			HideCombo();
		}

		public OrderableListItem AddOrderableListItem(string name, string description, 
			object associatedData, string prettyDescription, string key)
		{
			OrderableListItem item = new OrderableListItem(name, description, associatedData,
				prettyDescription, key);
			return (AddOrderableListItem(item));
		}

		/// <summary>
		/// Matches keys with string equality, and the first match wins when keys repeat.
		/// selectingItem is not set, so a match that changes the index raises DropDownItemChanged.
		/// With no match, the selection is left alone and false is returned.
		/// </summary>
		public bool SelectItem(string key)
		{
			foreach (OrderableListItem item in orderableItems)
			{
				if (item.Key == key)
				{
					SelectedItem = item;
					return true;
				}
			}
			return false;
		}

		public bool ItemExists(string key)
		{
			foreach (OrderableListItem item in orderableItems)
			{
				if (item.Key == key)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Selects silently. On an empty list it just returns the current selection.
		/// </summary>
		public OrderableListItem SelectFirstItem()
		{
			if (orderableItems.Count > 0)
			{
				selectingItem = true;
				SelectedItem = (OrderableListItem)orderableItems[0];
				selectingItem = false;
			}
			return SelectedItem;
		}

		/// <summary>
		/// Binding null first forces the combo to re-read the same ArrayList instance. The empty
		/// ValueMember makes each item its own value.
		/// </summary>
		private void BindControls()
		{
			if (!this.IsDisposed)
			{
				selectingItem = true;
				cmbAvailableItems.DataSource = null;
				cmbAvailableItems.DataSource = orderableItems;
				cmbAvailableItems.DisplayMember = "VerboseDescription";
				cmbAvailableItems.ValueMember = "";
				selectingItem = false;
			}
		}

		/// <summary>
		/// Marks the row as changed by the user before notifying listeners.
		/// </summary>
		protected virtual void OnDropDownItemChanged()
		{
			SetUserModified();
			if (DropDownItemChanged != null)
			{
				DropDownItemChanged(this, EventArgs.Empty);
			}
		}

		#endregion

		/// <summary>
		/// Each assignment reads a getter that now takes its value from the new selection, and
		/// writes it back through the inherited setter.
		/// </summary>
		private void cmbAvailableItems_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CatalogueDescription = "";
			CatalogueImage = null;
			Text = this.Text;
			DescriptionText = this.DescriptionText;
			PrettyDescription = this.PrettyDescription;

			try
			{
				comboTimeoutTimer.Stop();
			}
			catch (InvalidOperationException)
			{}
			// Restarting gives the combo a fresh 20 s after every selection.
			comboTimeoutTimer.Start();
			if (!selectingItem)
			{
				OnDropDownItemChanged();
				OnItemSelected();
			}
		}

		/// <summary>
		/// Stops the timeout while the list is open, so the combo is not hidden in mid-choice.
		/// </summary>
		private void cmbAvailableItems_DropDown(object sender, System.EventArgs e)
		{
			try
			{
				comboTimeoutTimer.Stop();
			}
			catch (InvalidOperationException)
			{}
			OnItemSelected();
		}

		protected override void OnItemSelected ()
		{
			base.OnItemSelected ();
		}

		/// <summary>
		/// Stop then Start restarts the 250 ms countdown from zero.
		/// </summary>
		private void cmbAvailableItems_MouseLeave(object sender, System.EventArgs e)
		{
			Console.WriteLine("cmbAvailableItems_MouseLeave");
			try
			{
				hideComboTimer.Stop();
			}
			catch (InvalidOperationException)
			{}
			hideComboTimer.Start();
		}

		private void lblArticleName_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ShowCombo();
		}

		private void lblArticleDescription_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ShowCombo();
		}

		private void ShowCombo()
		{
			if (hidingCombo || showingCombo)
			{
				return;
			}

			showingCombo = true;
			try
			{
				hideComboTimer.Stop();
			}
			catch (InvalidOperationException)
			{}
			try
			{
				comboTimeoutTimer.Stop();
			}
			catch (InvalidOperationException)
			{}
			// Selects the first item silently when nothing is selected yet.
			if (SelectedItem == null && OrderableItems.Count > 0)
			{ 
				selectingItem = true;
				SelectedItem = (OrderableListItem)OrderableItems[0];
				selectingItem = false;
			}
			if (OrderableItems.Count > 1) 
			{							// Nothing more to do if only 1 item to display.

				comboTimeoutTimer.Start();
				selectingItem = true;
				// Reapplies the selection after the combo becomes visible, with events muted, so
				// the shown choice matches the one in use.
				OrderableListItem savedSelection = (OrderableListItem)cmbAvailableItems.SelectedItem;
				cmbAvailableItems.Visible = true;
				cmbAvailableItems.SelectedItem = savedSelection;
				selectingItem = false;
				lblArticleDescription.Visible = false;
				lblArticleName.Visible = false;
				lblDropDownIndicator.Visible = false;
				rtbPrettyDescription.Visible = false;
			}
			// Lets pending paint and input run; the two flags stop nested calls from doing the
			// work twice.
			Application.DoEvents();
			showingCombo = false;
		}

		/// <summary>
		/// Stretches the combo from the name label to the right edge of the indicator. With the
		/// name at 32 and the indicator at 280 and 40 wide, the width is 280 + 40 − 32 = 288. The
		/// null check skips this while the combo does not exist yet.
		/// </summary>
		protected override void LayoutText()
		{
			base.LayoutText();
			if (cmbAvailableItems != null)
			{
				cmbAvailableItems.Left = lblArticleName.Left;
				cmbAvailableItems.Width = lblDropDownIndicator.Left + lblDropDownIndicator.Width - cmbAvailableItems.Left;
			}
		}

		/// <summary>
		/// Stops both timers first, so neither can fire again after the row has collapsed.
		/// </summary>
		private void HideCombo()
		{
			hidingCombo = true;
			try
			{
				comboTimeoutTimer.Stop();
			}
			catch (InvalidOperationException)
			{}
			try
			{
				hideComboTimer.Stop();
			}
			catch (InvalidOperationException)
			{}
			cmbAvailableItems.Visible = false;
			LayoutRTB();
			lblArticleName.Visible = true;
			// The indicator appears only when there is a choice to make: two or more items.
			if (OrderableItems.Count > 1)
			{
				lblDropDownIndicator.Visible = true;
			}
			else
			{
				lblDropDownIndicator.Visible = false;
			}
			Application.DoEvents();
			hidingCombo = false;
		}

		private void pnlContents_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ShowCombo();
		}

		/// <summary>
		/// Moving the pointer onto a child control also ends the panel's hover. This test starts
		/// the hide timer only when the pointer is outside the control's client rectangle, mapped
		/// to screen coordinates through the panel.
		/// </summary>
		private void pnlContents_MouseLeave(object sender, EventArgs e)
		{
			if (!this.pnlContents.RectangleToScreen(this.ClientRectangle).Contains(Control.MousePosition))
			{
				try
				{
					hideComboTimer.Stop();
				}
				catch (InvalidOperationException)
				{}
				hideComboTimer.Start();
			}
		}

		private void txtNote_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ShowCombo();
		}

		/// <summary>
		/// Reads the combo directly, so it is null before any item is bound. The setter raises
		/// AutomaticallyModifying and then restores the caller's value; it does not set
		/// selectingItem, so callers that need silence set it themselves.
		/// </summary>
		public OrderableListItem SelectedItem 
		{
			get 
			{
				if (cmbAvailableItems != null)
				{
					return (OrderableListItem)cmbAvailableItems.SelectedItem;
				}
				return null;
			}
			set 
			{
				bool prevAutomaticallyModifying = AutomaticallyModifying;
				AutomaticallyModifying = true;
				cmbAvailableItems.SelectedItem = value;
				AutomaticallyModifying = prevAutomaticallyModifying;
			}
		}

		/// <summary>
		/// An empty string when nothing is selected; the same holds for DescriptionText,
		/// PrettyDescription and Key.
		/// </summary>
		public override string Text
		{
			get
			{
				if (SelectedItem != null)
				{
					return SelectedItem.Name;
				}
				else
				{
					return "";
				}
			}
		}

		public override string DescriptionText
		{
			get
			{
				if (SelectedItem != null)
				{
					return SelectedItem.Description;
				}
				else
				{
					return "";
				}
			}
		}

		public override string PrettyDescription
		{
			get
			{
				if (SelectedItem != null)
				{
					return SelectedItem.PrettyDescription;
				}
				else
				{
					return "";
				}
			}
		}

		public ArrayList OrderableItems 
		{
			get {return orderableItems;}
			set {orderableItems = value;}
		}

		/// <summary>
		/// The setter writes into the selected item itself and is ignored when nothing is selected;
		/// AssociatedData works the same way.
		/// </summary>
		public override string Key
		{
			get
			{
				if (SelectedItem != null)
				{
					return SelectedItem.Key;
				}
				else
				{
					return "";
				}
			}
			set 
			{
				if (SelectedItem != null)
				{
					SelectedItem.Key = value;
				}
			}
		}

		public override Object AssociatedData
		{
			get
			{
				if (SelectedItem != null)
				{
					return SelectedItem.AssociatedData;
				}
				else
				{
					return null;
				}
			}
			set
			{
				if (SelectedItem != null)
				{
					SelectedItem.AssociatedData = value;
				}
			}
		}
		public int Count
		{
			get
			{
				return orderableItems.Count;
			}
		}

		/// <summary>
		/// Both timers end in HideCombo, which stops both of them.
		/// </summary>
		private void hideComboTimer_Tick(object sender, System.EventArgs e)
		{
			Debug.WriteLine("hideComboTimer_Tick");
			HideCombo();
		}

		private void comboTimeoutTimer_Tick(object sender, System.EventArgs e)
		{
			Debug.WriteLine("comboTimeoutTimer_Tick");
			HideCombo();
		}

		private void lblDropDownIndicator_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ShowCombo();
		}

		private void cmbAvailableItems_SelectedValueChanged(object sender, System.EventArgs e)
		{
			selectedItem = (OrderableListItem)cmbAvailableItems.SelectedItem;
		}

		private void cmbAvailableItems_VisibleChanged(object sender, System.EventArgs e)
		{
			bool wasSelecting = this.selectingItem;
			selectingItem = true;
			cmbAvailableItems.SelectedItem = selectedItem;
			selectingItem = wasSelecting;
		}

	}


	/// <summary>
	/// Data for one choice in the drop-down. The parameterless form uses empty strings and null
	/// associated data.
	/// </summary>
	public class OrderableListItem
	{
		private string name;
		private string description;
		private object associatedData;
		private string key;
		private string prettyDescription;

		public OrderableListItem() : this("", "", null, "", "")
		{
		}

		public OrderableListItem(string name, string description, object associatedData, string prettyDescription, 
			string key)
		{
			this.name = name;
			this.description = description;
			this.associatedData = associatedData;
			this.prettyDescription = prettyDescription;
			this.key = key;
		}

		public string Name
		{
			get {return name;}
			set {name = value;}
		}

		public string Description
		{
			get {return description;}
			set {description = value;}
		}

		public object AssociatedData
		{
			get {return associatedData;}
			set {associatedData = value;}
		}

		public string Key
		{
			get {return key;}
			set {key = value;}
		}

		/// <summary>
		/// Text shown in the combo: name, a space, then description. For example, "A" and "B" give
		/// "A B".
		/// </summary>
		public string VerboseDescription
		{
			get {return name + " " + description;}
		}

		public string PrettyDescription
		{
			get {return prettyDescription;}
			set {prettyDescription = value;}
		}
	}
}
