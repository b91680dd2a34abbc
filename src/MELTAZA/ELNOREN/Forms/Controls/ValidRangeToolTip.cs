using System;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Tool tips that show each numeric box's valid range ("300 - 700"), preceded by the box's
	/// display name where it has one. A box without a range gets no tool tip.
	/// </summary>
	public class ValidRangeToolTip : ToolTip
	{
		public ValidRangeToolTip()
		{
			AutomaticDelay = 50;
			AutoPopDelay = 6000;
			InitialDelay = 500;
			ReshowDelay = 100;
		}

		/// <summary>
		/// Sets the tool tips of the numeric boxes among the controls and the controls they hold,
		/// from the ranges set now.
		/// </summary>
		public void SetToolTips(Control.ControlCollection controls)
		{
			foreach (Control control in controls)
			{
				NumericTextBoxShaped box = control as NumericTextBoxShaped;
				if (box != null)
					SetToolTip(box, box.MaxValue > box.MinValue ? Caption(box) : null);
				if (control.HasChildren)
					SetToolTips(control.Controls);
			}
		}

		private static string Caption(NumericTextBoxShaped box)
		{
			string range = box.MinValue + " - " + box.MaxValue;
			return String.IsNullOrEmpty(box.DisplayName) ? range : box.DisplayName + ": " + range;
		}
	}
}
