/*
 * Turns an OrderItem row into a radio-button choice. A RadioButton on the contents panel holds the
 * Checked state, and its Click and CheckedChanged events are passed to the base OnItemSelected and
 * OnCheckedChanged. The key-taking constructor runs the designer setup first, then sets Text,
 * DescriptionText and Key. Selection repaints the control and its panel in OBColor's selected or
 * normal colors.
 */
using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	public class OrderItemOption : OrderItem
	{
		private System.Windows.Forms.RadioButton optItemSelected;
		private System.ComponentModel.Container components = null;

		public OrderItemOption()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public OrderItemOption(string key, string articleName, string description) : this()
		{
			// We need to set this after we have done all the 
			// initialize component code.. so it is here.. later
			this.Text = articleName;
			this.DescriptionText = description;
			this.Key = key;
		}

		#region Component Designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			this.optItemSelected = new System.Windows.Forms.RadioButton();
			this.pnlContents.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblArticleDescription
			// 
			this.lblArticleDescription.Location = new System.Drawing.Point(74, 5);
			this.lblArticleDescription.Name = "lblArticleDescription";
			// 
			// lblArticleName
			// 
			this.lblArticleName.Name = "lblArticleName";
			// 
			// pnlContents
			// 
			this.pnlContents.BackColor = System.Drawing.SystemColors.Window;
			this.pnlContents.Controls.Add(this.optItemSelected);
			this.pnlContents.Name = "pnlContents";
			this.pnlContents.Controls.SetChildIndex(this.optItemSelected, 0);
			this.pnlContents.Controls.SetChildIndex(this.lblArticleName, 0);
			this.pnlContents.Controls.SetChildIndex(this.lblArticleDescription, 0);
			// 
			// optItemSelected
			// 
			this.optItemSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.optItemSelected.Location = new System.Drawing.Point(8, 0);
			this.optItemSelected.Name = "optItemSelected";
			this.optItemSelected.Size = new System.Drawing.Size(16, 24);
			this.optItemSelected.TabIndex = 5;
			this.optItemSelected.Click += new System.EventHandler(this.optItemSelected_Click);
			this.optItemSelected.CheckedChanged += new System.EventHandler(this.optItemSelected_CheckedChanged);
			// 
			// OrderItemOption
			// 
			this.Name = "OrderItemOption";
			this.pnlContents.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		protected override void LayoutText()
		{
			base.LayoutText();
			// The radio button's enabled state is updated from CheckBoxEnabled after each base
			// text layout.
			optItemSelected.Enabled = this.CheckBoxEnabled;
		}
		

		protected override void ShowSelected()
		{
			if (IsSelected)
			{
				// Colors for selected item
				this.BackColor = OBColor.OrderItemSelectedBack;
				this.ForeColor = OBColor.OrderItemSelectedFore;
				pnlContents.BackColor = OBColor.OrderItemSelectedBack;
				pnlContents.ForeColor = OBColor.OrderItemSelectedFore;
			}
			else
			{
				this.BackColor = OBColor.OrderItemBack;
				this.ForeColor = OBColor.OrderItemFore;
				pnlContents.BackColor = OBColor.OrderItemBack;
				pnlContents.ForeColor = OBColor.OrderItemFore;
			}
			// Runs after both branches, so the state indicator is refreshed whichever colors were
			// applied.
			ShowStateIndicator();
		}
		
		private void optItemSelected_Click(object sender, System.EventArgs e)
		{
			OnItemSelected();
		}
		private void optItemSelected_CheckedChanged(object sender, System.EventArgs e)
		{
			OnCheckedChanged();
		}

		/// <summary>
		/// The state lives in the radio button, so setting a new value raises CheckedChanged and,
		/// through it, OnCheckedChanged.
		/// </summary>
		public override bool Checked
		{
			get { return optItemSelected.Checked; }
			set { optItemSelected.Checked = value; }
		}
	}
}
