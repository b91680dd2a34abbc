/*
 * Names five view and photo selector variants as plain enum values numbered from zero.
 */
namespace MELTAZA.ELNOREN.Forms.Controls
{
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;

    public enum ViewSelectorApplicationType
    {
        TFViewSelector,
        TTViewSelector,
        TTPhotoSelector,
        TRViewSelector,
        TRPhotoSelector
    }
}
