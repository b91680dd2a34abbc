/*
 * Keeps only the message of each report, in the order reported, whichever overload is used; the
 * control and status are not stored. PreventWarningDialog is held for the host to read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms
{
	/// <summary>
	/// The host's list of the invalid values the editors report before a save.
	/// </summary>
	public class InvalidElementCollection : IInvalidElementCollection
	{
		private List<string> messages = new List<string>();
		private bool preventWarningDialog;

		public void AddInvalidElement(Control control, string message, ValidStatus status)
		{
			messages.Add(message);
		}

		public void AddInvalidElement(Control control, string message)
		{
			messages.Add(message);
		}

		public void AddInvalidElement(string message)
		{
			messages.Add(message);
		}

		public bool PreventWarningDialog
		{
			get { return preventWarningDialog; }
			set { preventWarningDialog = value; }
		}

		/// <summary>
		/// Returns the list itself, so the host reads or changes the same messages.
		/// </summary>
		public List<string> Messages
		{
			get { return messages; }
		}
	}
}
