using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
    /// <summary>
    /// A fake order item control, used to create strongly typed hidden orderables with the ability to contain
    /// order dependencies.
    /// </summary>
    public class OrderItemDummy : OrderItemQuantity
    {
        public OrderItemDummy(object associatedData)
            : base()
        {
            // Zero height and hidden, so the item takes no space in the list but still carries its
            // associated data.
            this.Height = 0;
            pnlContents.Height = 0;
            this.Visible = false;
            this.AssociatedData = associatedData;
        }
    }
}
