namespace MELTAZA.ELNOREN.Editors
{
	using System;

	/// <summary>
	/// Raised when there is an exception within the wizard
	/// </summary>
	public class WizardException : ApplicationException
	{
		/// <summary>
		/// Thrown by GotoStep when no step has the requested ID.
		/// </summary>
		public WizardException(string str) : base(str)
		{
		}
	}
}
