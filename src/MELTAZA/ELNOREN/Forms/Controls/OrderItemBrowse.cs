/*
 * Adds a small "..." button to the quantity order item, placed on the contents panel just right of
 * the description label. Clicking it first marks the item selected through the base class, then
 * raises BrowseClicked, and the layout and minimum-width code account for the button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Order list item with a browse button.
	/// </summary>
    public class OrderItemBrowse : OrderItemQuantity
	{
		private System.Windows.Forms.Button btnBrowse;
		private System.ComponentModel.Container components = null;

		public event System.EventHandler BrowseClicked;

		public OrderItemBrowse() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public OrderItemBrowse( string articleName, string description ) : this()
		{
			this.Text = articleName;
			this.DescriptionText = description;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		protected override void LayoutText()
		{
			base.LayoutText();
			if ( this.btnBrowse != null ) 
			{
				// The button's left edge follows the description label's right edge plus a 5-pixel
				// gap, and the null check skips layout passes that run before InitializeComponent
				// has created the button.
				this.btnBrowse.Left = this.lblArticleDescription.Left + this.lblArticleDescription.Width + 5;
			}
		}

		public override int GetMinWidth()
		{
			// Adds the name label's right edge, a 5-pixel gap, the description width, another gap
			// and the button width, so a name ending at 120 with a 60-wide description gives
			// 120+5+60+5+24 = 214.
			return ( this.lblArticleName.Left + this.lblArticleName.Width + 5 + this.lblArticleDescription.Width + 5 + this.btnBrowse.Width );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnBrowse = new System.Windows.Forms.Button();
            this.pnlContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkItemSelected
            // 
            this.chkItemSelected.Name = "chkItemSelected";
            // 
            // pnlContents
            // 
            this.pnlContents.Controls.Add(this.btnBrowse);
            this.pnlContents.Name = "pnlContents";
            this.pnlContents.Controls.SetChildIndex(this.btnBrowse, 0);
            this.pnlContents.Controls.SetChildIndex(this.lblArticleName, 0);
            this.pnlContents.Controls.SetChildIndex(this.lblArticleDescription, 0);
            this.pnlContents.Controls.SetChildIndex(this.chkItemSelected, 0);
            // 
            // lblArticleDescription
            // 
            this.lblArticleDescription.Name = "lblArticleDescription";
            // 
            // lblArticleName
            // 
            this.lblArticleName.Name = "lblArticleName";
            // 
            // btnBrowse
            // 
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBrowse.Location = new System.Drawing.Point(192, 4);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(24, 16);
            this.btnBrowse.TabIndex = 8;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // OrderItemBrowse
            // 
            this.Name = "OrderItemBrowse";
            this.pnlContents.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// Selection is raised before BrowseClicked, so browse handlers run with this item
			// already selected.
			this.OnItemSelected();
			this.OnBrowseClicked();
		}

		private void OnBrowseClicked()
		{
			if ( this.BrowseClicked != null ) 
			{
				this.BrowseClicked( this, new EventArgs() );
			}
		}
	}
}
