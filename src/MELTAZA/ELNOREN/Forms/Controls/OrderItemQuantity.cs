using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Row with a tick box and a quantity box; a quantity above zero ticks the box and zero clears
	/// it.
	/// </summary>
	public class OrderItemQuantity : OrderItemCheck
	{
		protected System.Windows.Forms.NumericUpDown udQuantity;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// -1 is the default for the three per-parent limits; this class only stores them and never
		/// reads them.
		/// </summary>
		private int minQuantityPerParent = -1;
		private int maxQuantityPerParent = -1;
		private int defaultQuantityPerParent = -1;
		private bool showQuantity = true;
		private bool refreshingQuantity;
		private int previousQuantity;

		#region "Constructors"

		public OrderItemQuantity()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Mono docks the box's text over its spinner (its first control), which hides the
			// right-aligned quantity; the spinner sent back is docked first and the text fills the rest.
			udQuantity.Controls[0].SendToBack();

			// Default properties
			Expanded = true;
			IsSelected = false;
			Indent = 0;
			IsOptional = true;
			IsAvailable = true;
			Checked = true;
			refreshingQuantity = false;
			previousQuantity = 0;

			InitCI();
		}

		public OrderItemQuantity(string key, string articleName, string description) : this()
		{
			Text = articleName;
			DescriptionText = description;
			Key = key;
		}

		#endregion

		#region "Events"
		public event EventHandler QuantityChanged; 		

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
			this.udQuantity = new QuantityBox();
			this.pnlContents.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udQuantity)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlContents
			// 
			this.pnlContents.Controls.Add(this.udQuantity);
			this.pnlContents.Controls.SetChildIndex(this.chkItemSelected, 0);
			this.pnlContents.Controls.SetChildIndex(this.lblArticleName, 0);
			this.pnlContents.Controls.SetChildIndex(this.lblArticleDescription, 0);
			this.pnlContents.Controls.SetChildIndex(this.udQuantity, 0);
			// 
			// lblArticleDescription
			// 
			this.lblArticleDescription.Location = new System.Drawing.Point(128, 4);
			// 
			// lblArticleName
			// 
			this.lblArticleName.Location = new System.Drawing.Point(80, 4);
			// 
			// udQuantity
			// 
			this.udQuantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.udQuantity.InterceptArrowKeys = false;
			this.udQuantity.Location = new System.Drawing.Point(32, 0);
			this.udQuantity.Maximum = new System.Decimal(new int[] {
																	   999,
																	   0,
																	   0,
																	   0});
			this.udQuantity.Name = "udQuantity";
			this.udQuantity.Size = new System.Drawing.Size(40, 20);
			this.udQuantity.TabIndex = 2;
			this.udQuantity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.udQuantity.Value = new System.Decimal(new int[] {
																	 1,
																	 0,
																	 0,
																	 0});
			this.udQuantity.Click += new System.EventHandler(this.udQuantity_Click);
			this.udQuantity.ValueChanged += new System.EventHandler(this.udQuantity_ValueChanged);
			this.udQuantity.Validated += new System.EventHandler(this.udQuantity_Validated);
			this.udQuantity.KeyDown += new KeyEventHandler(this.udQuantity_KeyDown);
			// 
			// OrderItemQuantity
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "OrderItemQuantity";
			this.pnlContents.ResumeLayout(false);
			this.pnlContents.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.udQuantity)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		protected override void LayoutText()
		{
			if (!ShowQuantity)
			{
				lblArticleName.Left = udQuantity.Left;
			}
			base.LayoutText();
			udQuantity.Enabled = IsAvailable;

			// Set checkbox accordingly
			bool prevAutomaticallyModifying = AutomaticallyModifying;
			decimal quantity = udQuantity.Value;
			// Mark this tick as automatic so the base class can tell it from a user tick, then
			// restore the caller's flag so nested calls keep theirs.
			AutomaticallyModifying = true;
			if (quantity > 0)
				chkItemSelected.Checked = true;
			else
				chkItemSelected.Checked = false;
			AutomaticallyModifying = prevAutomaticallyModifying;

			udQuantity.Visible = this.ShowQuantity;
			udQuantity.Enabled = this.QuantityModifiable;

			// Detach the quantity box from the system preference-changed event by binding a
			// delegate to its "UserPreferenceChanged" method by name, where there is one.
			this.RemoveUpDownEventHandler(this.udQuantity);
		}
		

		private void RemoveUpDownEventHandler(UpDownBase obj)
		{
			// Mono's UpDownBase has no such handler (it never attaches one), so there is nothing to detach there.
			Delegate handler = Delegate.CreateDelegate(typeof(Microsoft.Win32.UserPreferenceChangedEventHandler), obj, "UserPreferenceChanged", false, false);
			if (handler != null)
				Microsoft.Win32.SystemEvents.UserPreferenceChanged -= (Microsoft.Win32.UserPreferenceChangedEventHandler)handler;
		}

		protected override void SetFocusItem()
		{
			udQuantity.Focus();
		}

		#endregion

		#region "Functions, Subs and Properties"

		protected virtual void OnQuantityChanged()
		{
			if (QuantityChanged != null)
			{
				QuantityChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnCheckedChanged()
		{
			// Setting Quantity below raises ValueChanged; the flag stops that handler from calling
			// LayoutText, which would set the tick again from a half-updated value.
			refreshingQuantity = true;
			if (this.Checked && this.Quantity == 0)
			{
				// Ticking an empty row brings back the last quantity above zero, or 1 if there was
				// none.
				if (previousQuantity > 0)
				{
					Quantity = previousQuantity;
				}
				else
				{
					Quantity = 1;
				}
			}
			else if (!this.Checked)
			{
				if (Quantity > 0)
				{
					// Remember the quantity before zeroing so ticking again restores it, e.g. 5 ->
					// untick -> 0 -> tick -> 5.
					previousQuantity = Quantity;
				}
				Quantity = 0;
			}
			refreshingQuantity = false;
			base.OnCheckedChanged();
		}

		protected override bool CheckBoxEnabled
		{
			get
			{
				bool checkBoxEnabled = base.CheckBoxEnabled;
				// With a minimum above zero the row can never drop to zero, so the tick box is
				// locked.
				if (Minimum > 0)
				{
					checkBoxEnabled = false;
				}
				return checkBoxEnabled;
			}
		}


		[DefaultValue(1)]
		public int Quantity
		{
			get 
			{
				// The cast drops any fraction; the box has no decimal places set here, so values
				// stay whole.
				return (int)udQuantity.Value;
			}
			set
			{
				bool prevAutomaticallyModifying = AutomaticallyModifying;
				AutomaticallyModifying = true;
				udQuantity.Value = value;
				AutomaticallyModifying = prevAutomaticallyModifying;
			}
		}

		[DefaultValue(true)]
		public bool ShowQuantity
		{
			get {return showQuantity;}
			set {showQuantity = value;}
		}

		[DefaultValue(0)]
		public int Minimum
		{
			get {return (int)udQuantity.Minimum;}
			set 
			{
				// Raise the quantity before the minimum, e.g. quantity 0 with minimum set to 2
				// becomes 2. The box itself would also clamp, but this keeps the change flagged as
				// automatic.
				if (Quantity < value)
				{
					Quantity = value;
				}
				udQuantity.Minimum = System.Convert.ToDecimal(value);
				// Refresh so the tick and tick-box lock follow the new minimum.
				LayoutText();
			}
		}

		[DefaultValue(999)]
		public int Maximum
		{
			get {return (int)udQuantity.Maximum;}
			set
			{
				// Lower the quantity first, e.g. 10 with maximum set to 5 becomes 5.
				if (Quantity > value)
				{
					Quantity = value;
				}
				udQuantity.Maximum = System.Convert.ToDecimal(value);
			}
		}

		[DefaultValue(-1)]
		public int MinQuantityPerParent
		{
			get {return minQuantityPerParent;}
			set {minQuantityPerParent = value;}
		}

		[DefaultValue(-1)]
		public int MaxQuantityPerParent
		{
			get {return maxQuantityPerParent;}
			set {maxQuantityPerParent = value;}
		}

		[DefaultValue(-1)]
		public int DefaultQuantityPerParent
		{
			get {return defaultQuantityPerParent;}
			set {defaultQuantityPerParent = value;}
		}


		/// <summary>
		/// Mono's box marks its own rewrite of its text so the text-changed event does not count it
		/// as typed, and only that event clears the mark; a rewrite to the same text raises none, so
		/// the next text the user types is taken for the box's own and never read. The mark is
		/// cleared once the rewrite is done, as the Windows box clears it.
		/// </summary>
		private class QuantityBox : NumericUpDown
		{
			protected override void UpdateEditText()
			{
				base.UpdateEditText();
				ChangingText = false;
			}
		}

		#endregion

		#region "Misc Control Event Handlers"

		private void udQuantity_Click(object sender, EventArgs e)
		{
			OnItemSelected();
		}

		private void udQuantity_ValueChanged(object sender, EventArgs e)
		{
			// Every value change counts as user edited, including ones made by code.
			SetUserModified();
			if (!refreshingQuantity)
			{
				LayoutText();
			}

			OnQuantityChanged();
		}

		private void udQuantity_Validated(object sender, EventArgs e)
		{
			if (!refreshingQuantity)
			{
				LayoutText();
			}
		}

		#endregion

		private void udQuantity_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Space toggles the tick instead of typing into the box; the tick handler then sets
			// the quantity.
			if (e.KeyCode == System.Windows.Forms.Keys.Space)
			{	
				chkItemSelected.Checked = !chkItemSelected.Checked;
				e.SuppressKeyPress = true;
			}
			// The box has arrow-key handling turned off, so Up and Down are handled here, one step
			// at a time within Minimum and Maximum.
			if (e.KeyCode == System.Windows.Forms.Keys.Up)
			{
				if (udQuantity.Value < udQuantity.Maximum)
				{
					udQuantity.Value++;
				}
			}
			else if (e.KeyCode == System.Windows.Forms.Keys.Down)
			{
				if (udQuantity.Value > udQuantity.Minimum)
				{
					udQuantity.Value--;
				}
			}
		}
	}
}
