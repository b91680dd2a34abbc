/*
 * An order row with a checkbox in front of the name that records whether the item is included. It
 * reuses the base colours and events, and its LayoutText adds checkbox visibility and enablement
 * and sizes the note box explicitly. The Checked and CheckState setters mark programmatic changes
 * as automatic. A user click raises ItemSelected through the Click handler and OnCheckedChanged
 * through CheckedChanged, which sets IsModifiedByUser.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	public class OrderItemCheck : OrderItem
	{
		protected System.Windows.Forms.CheckBox chkItemSelected;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool showCheck = true;
		#region CTORS
		/// <summary>
		/// The base constructor has already built the panel and labels and applied colours; this
		/// adds the checkbox, left at its default unchecked state.
		/// </summary>
		public OrderItemCheck()
		{
			InitializeComponent();
		}
		public OrderItemCheck(string key, string articleName, string description) : this()
		{
			this.Text = articleName;
			this.DescriptionText = description;
			this.Key = key;
		}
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkItemSelected = new System.Windows.Forms.CheckBox();
			this.pnlContents.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlContents
			// 
			this.pnlContents.Controls.Add(this.chkItemSelected);
			this.pnlContents.Name = "pnlContents";
			this.pnlContents.Controls.SetChildIndex(this.lblArticleName, 0);
			this.pnlContents.Controls.SetChildIndex(this.lblArticleDescription, 0);
			this.pnlContents.Controls.SetChildIndex(this.chkItemSelected, 0);
			// 
			// lblArticleDescription
			// 
			this.lblArticleDescription.Location = new System.Drawing.Point(74, 4);
			this.lblArticleDescription.Name = "lblArticleDescription";
			// 
			// lblArticleName
			// 
			this.lblArticleName.Name = "lblArticleName";
			// 
			// chkItemSelected
			// 
			this.chkItemSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkItemSelected.Location = new System.Drawing.Point(8, 0);
			this.chkItemSelected.Name = "chkItemSelected";
			this.chkItemSelected.Size = new System.Drawing.Size(16, 24);
			this.chkItemSelected.TabIndex = 8;
			this.chkItemSelected.Click += new System.EventHandler(this.chkItemSelected_Click);
			this.chkItemSelected.CheckedChanged += new System.EventHandler(this.chkItemSelected_CheckedChanged);
			// 
			// OrderItemCheck
			// 
			this.Name = "OrderItemCheck";
			this.pnlContents.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Layout/Display
		/// <summary>
		/// Title and description are laid out independently.
		/// </summary>
		protected override void LayoutText()
		{
			pnlContents.Left = Indent;
			pnlContents.Width = this.ClientSize.Width - pnlContents.Left;
			if(lblArticleName.Text != "")
			{
				lblArticleDescription.Left = lblArticleName.Left + lblArticleName.Width + 5;
			}
			else
			{
				lblArticleDescription.Left = lblArticleName.Left;
			}
			LayoutRTB();

			chkItemSelected.Visible = IsOptional;
			if(!IsOptional)
			{
				// Non-optional items are forced checked.
				chkItemSelected.Checked = true;
			}
			if(InlineNotes != null && InlineNotes != "")
			{
				txtNote.Text = InlineNotes;
				this.Height = pnlContents.Height + 48;
				// Sizes the note box to fill the space below its top with a 4-pixel margin, e.g. a
				// client height of 72 and a top of 24 give 44.
				txtNote.Height = this.ClientSize.Height - txtNote.Top - 4;
			}
			else
			{
				txtNote.Text = "";
				this.Height = pnlContents.Height;
			}
			// Visibility follows ShowCheck, which defaults to true.
			chkItemSelected.Visible = this.ShowCheck;
			// The checkbox is enabled only when the quantity is modifiable and the item is
			// available, so an unavailable item shows a greyed checkbox.
			chkItemSelected.Enabled = QuantityModifiable && this.CheckBoxEnabled;
			lblArticleName.Font = new Font(this.Font, FontStyle.Bold);
			lblArticleName.Top = (pnlContents.Height - lblArticleName.Height)/2;
			lblArticleDescription.Top = (pnlContents.Height - lblArticleDescription.Height)/2;
		}
		protected override void OnFontChanged(System.EventArgs e)
		{
			base.OnFontChanged(e);
		}
		protected override void SetFocusItem()
		{
			// Gives the checkbox focus after any click on the row.
			chkItemSelected.Focus();
		}

		protected override void ShowSelected()
		{
			if (this.IsSelected == true)
			{
				// set to selected
				this.BackColor = OBColor.OrderItemSelectedBack;
				this.ForeColor = OBColor.OrderItemSelectedFore;
				this.pnlContents.BackColor = OBColor.OrderItemSelectedBack;
				this.pnlContents.ForeColor = OBColor.OrderItemSelectedFore;
				this.rtbPrettyDescription.BackColor = OBColor.OrderItemSelectedBack;
			}
			else
			{
				// set to unselected
				this.BackColor = OBColor.OrderItemBack;
				this.ForeColor = OBColor.OrderItemFore;
				this.pnlContents.BackColor = OBColor.OrderItemBack;
				this.pnlContents.ForeColor = OBColor.OrderItemFore;
				this.rtbPrettyDescription.BackColor = OBColor.OrderItemBack;
			}
			//Show state
			this.ShowStateIndicator();
		}

		#endregion
		#region Properties
		/// <summary>
		/// Checked indicates whether an item is included in the order.
		/// </summary>
		public override bool Checked
		{
			get
			{
				return chkItemSelected.Checked;
			}
			set
			{
				// Saves and restores the previous flag; the checkbox write raises CheckedChanged
				// with the flag set, so IsModifiedByUser stays unchanged and listeners see
				// IsAutomaticallyModified true.
				bool wasAukk = AutomaticallyModifying;
				AutomaticallyModifying = true;
				chkItemSelected.Checked = value;
				AutomaticallyModifying = wasAukk;
			}
		}
		public override CheckState CheckState
		{
			get
			{
				return chkItemSelected.CheckState;
			}
			set
			{
				bool wasAukk = AutomaticallyModifying;
				AutomaticallyModifying = true;
				chkItemSelected.CheckState = value;
				AutomaticallyModifying = wasAukk;
			}
		}

		public bool ShowCheck
		{
			get
			{
				return this.showCheck;
			}
			set
			{
				this.showCheck = value;
			}
		}
		#endregion
		#region EventHandlers
		private void chkItemSelected_Click(object sender, System.EventArgs e)
		{
			OnItemSelected();
		}
		private void chkItemSelected_CheckedChanged(object sender, System.EventArgs e)
		{
			OnCheckedChanged();
		}
		#endregion
	}
}
