using System;
using System.Drawing;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Raised by an <see cref="Interrogator"/> when the user clicks the help icon of a control.
	/// </summary>
	public delegate void WhatsThisActionOccurredEventHandler(object sender, WhatsThisActionOccurredEventArgs e);

	/// <summary>
	/// The control whose help was asked for, with its "what's this" title, text and image.
	/// </summary>
	public class WhatsThisActionOccurredEventArgs : EventArgs
	{
		#region Fields
		private readonly InterrogatorControl targetControl;
		#endregion

		#region Construction
		public WhatsThisActionOccurredEventArgs(InterrogatorControl targetControl)
		{
			this.targetControl = targetControl;
		}
		#endregion

		#region Properties
		public InterrogatorControl TargetControl { get { return targetControl; } }
		public string WhatsThisTitle { get { return targetControl.WhatsThisTitle; } }
		public string WhatsThisText { get { return targetControl.WhatsThisText; } }
		public Image WhatsThisImage { get { return targetControl.WhatsThisImage; } }
		#endregion
	}
}
