/*
 * Declares a six-position picture box placement enum and the delegate signature for region click
 * events.
 */
namespace MELTAZA.ELNOREN.Forms.Controls
{
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;

    public enum PictureBoxPosition
    {
        Top,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Bottom
    }

    public delegate void RegionClickEventHandler(object sender, RegionClickEventArgs e);
}
