using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// The text box of the editors: a plain TextBox with the editors' single border.
	/// </summary>
	public class OBTextBox : TextBox
	{
		public OBTextBox()
		{
			BorderStyle = BorderStyle.FixedSingle;
		}
	}
}
