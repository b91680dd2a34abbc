/*
 * A variant of the OrderItem row control that sits further in: its actual indent adds 49 to
 * Indent, and its designer layout places the name and description labels to the right.
 */
namespace MELTAZA.ELNOREN.Forms.Controls
{
	public class OrderItemIncluded : OrderItem
	{
		private System.ComponentModel.IContainer components;

		public OrderItemIncluded()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public OrderItemIncluded(string key, string articleName, string description)
			: base(key, articleName, description)
		{
		}

		protected override int IndentActual
		{
			// Example: an Indent of 10 gives an actual indent of 59.
			get { return Indent + 49; }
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
			this.pnlContents.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlContents
			// 
			this.pnlContents.Location = new System.Drawing.Point(0, 0);
			this.pnlContents.Size = new System.Drawing.Size(328, 24);
			// 
			// lblArticleDescription
			// 
			this.lblArticleDescription.Location = new System.Drawing.Point(151, 4);
			// 
			// lblArticleName
			// 
			this.lblArticleName.Location = new System.Drawing.Point(103, 4);
			// 
			// OrderItemIncluded
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Name = "OrderItemIncluded";
			this.pnlContents.ResumeLayout(false);
			this.pnlContents.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
