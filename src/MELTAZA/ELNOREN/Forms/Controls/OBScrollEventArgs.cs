using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Handles the Scroll event of an OBHeadedPanel.
	/// </summary>
	public delegate void OBScrollEventHandler(object sender, OBScrollEventArgs e);

	/// <summary>
	/// The scroll of an OBHeadedPanel's contents: the scroll of the panel.
	/// </summary>
	public class OBScrollEventArgs : ScrollEventArgs
	{
		public OBScrollEventArgs(ScrollEventArgs e)
			: base(e.Type, e.OldValue, e.NewValue, e.ScrollOrientation)
		{
		}
	}
}
