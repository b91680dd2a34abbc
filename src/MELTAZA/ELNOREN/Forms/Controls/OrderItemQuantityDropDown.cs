using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Order list drop-down item with a quantity.
	/// </summary>
	public class OrderItemQuantityDropDown : OrderItemDropDown
	{
		private System.ComponentModel.Container components = null;

		public OrderItemQuantityDropDown() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// This constructor does not chain to the parameterless one, so it calls
		/// InitializeComponent itself. Any new constructor must do the same to get the visible
		/// quantity picker and these positions.
		/// </summary>
		public OrderItemQuantityDropDown( string articleName, string description ) : base( articleName, description )
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            (( ISupportInitialize )( this.udQuantity)).BeginInit();
            this.pnlContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbAvailableItems
            // 
            this.cmbAvailableItems.Location = new System.Drawing.Point(80, 0);
            this.cmbAvailableItems.Name = "cmbAvailableItems";
            this.cmbAvailableItems.Size = new System.Drawing.Size(232, 21);
            // 
            // lblDropDownIndicator
            // 
            this.lblDropDownIndicator.Name = "lblDropDownIndicator";
            // 
            // udQuantity
            // 
            this.udQuantity.Name = "udQuantity";
            this.udQuantity.Visible = true;
            // 
            // chkItemSelected
            // 
            this.chkItemSelected.Name = "chkItemSelected";
            // 
            // pnlContents
            // 
            this.pnlContents.Name = "pnlContents";
            // 
            // lblArticleDescription
            // 
            this.lblArticleDescription.Location = new System.Drawing.Point(128, 4);
            this.lblArticleDescription.Name = "lblArticleDescription";
            // 
            // lblArticleName
            // 
            this.lblArticleName.Location = new System.Drawing.Point(80, 4);
            this.lblArticleName.Name = "lblArticleName";
            // 
            // OrderItemQuantityDropDown
            // 
            this.Name = "OrderItemQuantityDropDown";
            (( ISupportInitialize )( this.udQuantity)).EndInit();
            this.pnlContents.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
