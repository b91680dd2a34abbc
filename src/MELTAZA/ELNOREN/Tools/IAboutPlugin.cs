using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// A module's page in the program's About window.
	/// </summary>
	public interface IAboutPlugin
	{
		string Identifier { get; }
		string Name { get; }
		UserControl ProvidedUserControl { get; }
		void PerformAction(IAboutPluginContext context);
	}

	/// <summary>
	/// What the host asks of an about plug-in (AnyText) and the plug-in's answer (AnyObject).
	/// </summary>
	public interface IAboutPluginContext
	{
		string AnyText { get; }
		object AnyObject { set; }
	}
}
