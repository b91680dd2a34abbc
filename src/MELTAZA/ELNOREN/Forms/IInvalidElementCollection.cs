using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms
{
	/// <summary>
	/// Collects the values an editor finds invalid, for the host to show.
	/// </summary>
	public interface IInvalidElementCollection
	{
		void AddInvalidElement(Control control, string message, ValidStatus status);
		void AddInvalidElement(Control control, string message);
		void AddInvalidElement(string message);
		/// <summary>Set by an editor that reports its problems itself.</summary>
		bool PreventWarningDialog { get; set; }
	}
}
