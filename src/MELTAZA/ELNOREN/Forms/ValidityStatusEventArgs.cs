using System;
using System.Collections;

namespace MELTAZA.ELNOREN.Forms
{
	/// <summary>
	/// An editor's validity status has changed.
	/// </summary>
	public class ValidityStatusChangedEventArgs : EventArgs
	{
		private ValidStatus validStatus;
		private string validityMessage;

		public ValidityStatusChangedEventArgs(ValidStatus validStatus) : this(validStatus, String.Empty)
		{
		}

		public ValidityStatusChangedEventArgs(ValidStatus validStatus, string validityMessage)
		{
			this.validStatus = validStatus;
			this.validityMessage = validityMessage;
		}

		public ValidStatus ValidStatus { get { return validStatus; } }
		public string ValidityMessage { get { return validityMessage; } }
	}

	/// <summary>
	/// The validity status of one editor, as the host reports it.
	/// </summary>
	public class ValidityStatusRequestedEventArgs : EventArgs
	{
		private string editorName;
		private ValidStatus validStatus;
		private string validityMessage;

		public ValidityStatusRequestedEventArgs(string editorName, ValidStatus validStatus, string validityMessage)
		{
			this.editorName = editorName;
			this.validStatus = validStatus;
			this.validityMessage = validityMessage;
		}

		public string EditorName { get { return editorName; } }
		public ValidStatus ValidStatus { get { return validStatus; } }
		public string ValidityMessage { get { return validityMessage; } }
	}

	/// <summary>
	/// An editor asks the host for the validity status of every editor of the job.
	/// </summary>
	public class OverallValidityStatusRequestedEventArgs : EventArgs
	{
		private ArrayList validityStatusees;

		/// <summary>The editors' statuses (ValidityStatusRequestedEventArgs), filled by the host.</summary>
		public ArrayList ValidityStatusees
		{
			get { return validityStatusees; }
			set { validityStatusees = value; }
		}
	}
}
