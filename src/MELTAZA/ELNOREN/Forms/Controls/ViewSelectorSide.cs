/*
 * Distinguishes a selector's left side from its right side; Left is 0 and Right is 1.
 */
namespace MELTAZA.ELNOREN.Forms.Controls
{
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;

    public enum ViewSelectorSide
    {
        Left,
        Right
    }
}
