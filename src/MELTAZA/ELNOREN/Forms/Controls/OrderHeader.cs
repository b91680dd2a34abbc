/*
 * Builds a group header row on top of the order item row, adding a checkbox and an open/close
 * picture. Clicking the picture toggles Expanded, and layout then shows one of two icons. OnLayout
 * still calls LayoutText, but this override skips the rich-text description and inline notes, so
 * the header keeps the panel's height. Programmatic check changes go through Checked or
 * CheckState, which raise AutomaticallyModifying around the checkbox write so the base
 * OnCheckedChanged does not flag the header as modified by the user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	public class OrderHeader : OrderItem
	{
		protected System.Windows.Forms.CheckBox chkItemSelected;
		private System.Windows.Forms.PictureBox picOpenClose;
		private System.Windows.Forms.ImageList ilOpenCloseIcons;
		private System.ComponentModel.IContainer components;
		private bool showCheck = false;

		public OrderHeader()
		{
			InitializeComponent();
			// Starts checked through the Checked setter, which marks the change as automatic, so
			// the resulting CheckedChanged does not set IsModifiedByUser.
			Checked = true;
			InitCI();
		}
		public OrderHeader(string articleName, string description) : this()
		{
			this.Text = articleName;
			this.DescriptionText = description;
		}
		protected override void InitCI()
		{
			this.BackColor = OBColor.OrderHeaderBack;
			this.ForeColor = OBColor.OrderHeaderFore;
			this.pnlContents.BackColor = OBColor.OrderHeaderBack;
			this.pnlContents.ForeColor = OBColor.OrderHeaderFore;
		}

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrderHeader));
			this.chkItemSelected = new System.Windows.Forms.CheckBox();
			this.picOpenClose = new System.Windows.Forms.PictureBox();
			this.ilOpenCloseIcons = new System.Windows.Forms.ImageList(this.components);
			this.pnlContents.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picOpenClose)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlContents
			// 
			this.pnlContents.Controls.Add(this.picOpenClose);
			this.pnlContents.Controls.Add(this.chkItemSelected);
			this.pnlContents.Controls.SetChildIndex(this.chkItemSelected, 0);
			this.pnlContents.Controls.SetChildIndex(this.picOpenClose, 0);
			this.pnlContents.Controls.SetChildIndex(this.lblArticleName, 0);
			this.pnlContents.Controls.SetChildIndex(this.lblArticleDescription, 0);
			// 
			// chkItemSelected
			// 
			this.chkItemSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkItemSelected.Location = new System.Drawing.Point(8, 0);
			this.chkItemSelected.Name = "chkItemSelected";
			this.chkItemSelected.Size = new System.Drawing.Size(16, 24);
			this.chkItemSelected.TabIndex = 7;
			this.chkItemSelected.Click += new System.EventHandler(this.chkItemSelected_Click);
			this.chkItemSelected.CheckedChanged += new System.EventHandler(this.chkItemSelected_CheckedChanged);
			// 
			// picOpenClose
			// 
			this.picOpenClose.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.picOpenClose.Image = ((System.Drawing.Image)(resources.GetObject("picOpenClose.Image")));
			this.picOpenClose.Location = new System.Drawing.Point(280, 0);
			this.picOpenClose.Name = "picOpenClose";
			this.picOpenClose.Size = new System.Drawing.Size(40, 24);
			this.picOpenClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picOpenClose.TabIndex = 8;
			this.picOpenClose.TabStop = false;
			this.picOpenClose.Click += new System.EventHandler(this.picOpenClose_Click);
			// 
			// ilOpenCloseIcons
			// 
			this.ilOpenCloseIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilOpenCloseIcons.ImageStream")));
			this.ilOpenCloseIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.ilOpenCloseIcons.Images.SetKeyName(0, "");
			this.ilOpenCloseIcons.Images.SetKeyName(1, "");
			// 
			// OrderHeader
			// 
			this.Name = "OrderHeader";
			this.pnlContents.ResumeLayout(false);
			this.pnlContents.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picOpenClose)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutText();
		}
		protected override void SetFocusItem()
		{
			chkItemSelected.Focus();
		}

		/// <summary>
		/// Title and description are laid out independently.
		/// </summary>
		protected override void LayoutText()
		{
			pnlContents.Left = this.Indent;
			pnlContents.Width = this.ClientSize.Width - pnlContents.Left;
			this.lblArticleDescription.Left = this.lblArticleName.Left + this.lblArticleName.Width + 5;
			if(chkItemSelected != null)
			{
				// The checkbox shows only for optional headers with ShowCheck on, and ShowCheck
				// defaults to false, so a new header hides it; non-optional headers are forced
				// checked.
				chkItemSelected.Visible = (IsOptional)&&(ShowCheck);
				if(!IsOptional)
				{
					chkItemSelected.Checked = true;
				}
				chkItemSelected.Enabled = this.CheckBoxEnabled;
			}
			// Index 0 is the expanded icon and index 1 the collapsed one; the guard keeps the
			// current image when the list holds no images.
			if(ilOpenCloseIcons != null && ilOpenCloseIcons.Images != null && ilOpenCloseIcons.Images.Count > 0)
			{
				if(this.Expanded)
					picOpenClose.Image = ilOpenCloseIcons.Images[0];
				else
					picOpenClose.Image = ilOpenCloseIcons.Images[1];
			}

			lblArticleName.Font = new Font(this.Font, FontStyle.Bold);
			// Centres each label vertically with integer division, e.g. a 24-pixel panel and a
			// 13-pixel label give a top of 5.
			lblArticleName.Top = (pnlContents.Height - lblArticleName.Height)/2;
			lblArticleDescription.Top = (pnlContents.Height - lblArticleDescription.Height)/2;
		}
		protected override void ShowSelected()
		{
			if (this.IsSelected == true)
			{
				// set to selected
				this.BackColor = OBColor.OrderHeaderSelectedBack;
				this.ForeColor = OBColor.OrderHeaderSelectedFore;
				this.pnlContents.BackColor = OBColor.OrderHeaderSelectedBack;
				this.pnlContents.ForeColor = OBColor.OrderHeaderSelectedFore;
			}
			else
			{
				// set to unselected
				this.BackColor = OBColor.OrderHeaderBack;
				this.ForeColor = OBColor.OrderHeaderFore;
				this.pnlContents.BackColor = OBColor.OrderHeaderBack;
				this.pnlContents.ForeColor = OBColor.OrderHeaderFore;
			}
			//Show state
			this.ShowStateIndicator();
		}

		#region EventHandlers
		private void chkItemSelected_Click(object sender, System.EventArgs e)
		{
			OnItemSelected();
		}
		private void chkItemSelected_CheckedChanged(object sender, System.EventArgs e)
		{
			OnCheckedChanged();
		}
		private void picOpenClose_Click(object sender, System.EventArgs e)
		{
			// Selects the header first, then toggles Expanded, whose setter raises ItemExpanded or
			// ItemCollapsed and relays out, which swaps the icon; focus then moves to the
			// checkbox.
			this.OnItemSelected();
			this.Expanded = !this.Expanded;
			this.SetFocusItem();
		}
		#endregion
		public override int GetMinWidth()
		{
			// Adds the picture's width to the name-plus-description span, e.g. 32 + 43 + 5 + 58 +
			// 40 = 178 with the designer sizes; the rich-text width is not used here.
			return lblArticleName.Left + lblArticleName.Width + 5 + lblArticleDescription.Width + picOpenClose.Width;
		}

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
				// Saves and restores the previous flag rather than clearing it, so a set made
				// inside another automatic change leaves the flag true for the outer caller.
				bool wasAukk = AutomaticallyModifying;
				AutomaticallyModifying = true;
				chkItemSelected.Checked = value;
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
				// Stored only; checkbox visibility changes at the next LayoutText.
				this.showCheck = value;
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
		#endregion
	}
	public class CheckedChangedEventArgs
	{
		private bool checkValue;
		private bool isAutomaticallyModified;
		/// <summary>
		/// Leaves IsAutomaticallyModified false.
		/// </summary>
		public CheckedChangedEventArgs(bool checkValue)
		{
			this.checkValue = checkValue; 
		}
		public CheckedChangedEventArgs(bool checkValue, bool isAutomaticallyModified)
		{
			this.checkValue = checkValue; 
			this.isAutomaticallyModified = isAutomaticallyModified;
		}
		public bool CheckValue{get{return checkValue;}}
		public bool IsAutomaticallyModified{get{return isAutomaticallyModified;}}
	}
}
