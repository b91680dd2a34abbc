/*
 * Shows a B1OrderItemsList as a read-only list inside one docked OBOrderList child. Assigning
 * B1OrderItemsList rebuilds the list: it clears the child, then adds one section headed by
 * HeaderText with one quantity row per orderable item. HeaderText is read only during that
 * rebuild, so set it before assigning the list.
 */
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Summary description for B1OrderItemsListViewer.
	/// </summary>
	public class B1OrderItemsListViewer : System.Windows.Forms.UserControl
	{
		private MELTAZA.ELNOREN.Data.B1OrderItemsList b1OrderItemsList;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private OBOrderList b1OrderList;
        private string headerText = "B1 Ordered Items";


        public B1OrderItemsListViewer()
		{
            // This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        public MELTAZA.ELNOREN.Data.B1OrderItemsList B1OrderItemsList
        {
            get { return b1OrderItemsList; }
            set
            {
                b1OrderItemsList = value;
                // Every assignment rebuilds, even when the same list is assigned again.
                ShowList();
            }
        }
        /// <summary>
        /// Gives callers direct access to the child list.
        /// </summary>
        public OBOrderList OBOrderListControl
        {
            get { return b1OrderList; }
        }

        public string HeaderText
        {
            get { return headerText; }
            // Does not redraw; the new text appears at the next list assignment.
            set { headerText = value; }
        }

        private void ShowList()
        {
            // Clearing comes before the null check, so assigning null leaves the viewer empty.
            b1OrderList.Clear();

            // A null item collection shows nothing, but an empty one still shows a section with
            // only its header.
            if (b1OrderItemsList != null && b1OrderItemsList.B1OrderableItems != null)
            {
                //Create new section.
                OrderSection os = new OrderSection();

                //Create header for section
                os.Header = new OrderHeader(this.HeaderText, "");
                // Together with the per-row lock below, this keeps every quantity in the viewer
                // read-only.
                os.Header.QuantityModifiable = false;

                //Add section to list.
                b1OrderList.AddItem(os);

                //Create and add items to section.
                foreach (B1OrderableItem b1OrderableItem in b1OrderItemsList.B1OrderableItems)
                {
                    //create new
                    OrderItemQuantity item = new OrderItemQuantity(b1OrderableItem.ArticleName, b1OrderableItem.ArticleName, "");
                    // The article name is passed as both of the first two constructor arguments.
                    item.Quantity = b1OrderableItem.Quantity;
                    item.QuantityModifiable = false;

                    //Add to Order List
                    os.AddItem(item);
                }

                //Populate order list.
                b1OrderList.Refresh();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on explicit disposal, not from a finalizer.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.b1OrderList = new MELTAZA.ELNOREN.Forms.Controls.OBOrderList();
            this.SuspendLayout();
            // 
            // b1OrderList
            // 
            this.b1OrderList.AutoScroll = true;
            this.b1OrderList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.b1OrderList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.b1OrderList.Location = new System.Drawing.Point(0, 0);
            this.b1OrderList.Name = "b1OrderList";
            this.b1OrderList.SelectedItem = null;
            this.b1OrderList.Size = new System.Drawing.Size(468, 543);
            this.b1OrderList.TabIndex = 0;
            // 
            // B1OrderItemsListViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.b1OrderList);
            this.Name = "B1OrderItemsListViewer";
            this.Size = new System.Drawing.Size(468, 543);
            this.ResumeLayout(false);

        }
        #endregion
	}
}
