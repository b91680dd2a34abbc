using System.Windows.Forms;

namespace MELTAZA.CI
{
	/// <summary>
	/// Layout helpers of the corporate identity.
	/// </summary>
	public static class OBLayout
	{
		/// <summary>
		/// Gives a control and the button-like controls inside it the system's visual style.
		/// </summary>
		public static void ActivateXPStyle(Control control)
		{
			foreach (Control child in control.Controls)
			{
				if (child is ButtonBase)
					((ButtonBase)child).FlatStyle = FlatStyle.System;
				ActivateXPStyle(child);
			}
		}
	}
}
