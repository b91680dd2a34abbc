using System;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Raised by an <see cref="Interrogator"/> when the value of one of its controls changes.
	/// </summary>
	public delegate void ControlActionOccurred(object sender, ControlActionOccurredEventArgs e);

	/// <summary>
	/// The control whose value changed, and its new value: a bool for check boxes and radio
	/// buttons, the display text and key of the selected entry for lists.
	/// </summary>
	public class ControlActionOccurredEventArgs : EventArgs
	{
		#region Fields
		private readonly InterrogatorControl changedControl;
		private readonly object newValue;
		private readonly object newKey;
		#endregion

		#region Construction
		public ControlActionOccurredEventArgs(InterrogatorControl changedControl, object newValue, object newKey)
		{
			this.changedControl = changedControl;
			this.newValue = newValue;
			this.newKey = newKey;
		}
		#endregion

		#region Properties
		/// <summary>Name of the control that changed.</summary>
		public string ControlName { get { return changedControl.ControlName; } }

		/// <summary>Kind of the control that changed.</summary>
		public controlType ControlType { get { return changedControl.ControlType; } }

		/// <summary>The new value: a bool, or a list entry's display text.</summary>
		public object NewValue { get { return newValue; } }

		/// <summary>Key of the selected list entry; null for controls that are not lists.</summary>
		public object NewKey { get { return newKey; } }

		/// <summary>The control that changed.</summary>
		public InterrogatorControl ChangedInterrogatorControl { get { return changedControl; } }
		#endregion
	}
}
