using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;

namespace MELTAZA.ELNOREN.Plugin
{
	/// <summary>
	/// Chooses and creates the editor a job needs, where that depends on the job.
	/// </summary>
	public interface IEditorLauncher
	{
		IEditor LaunchEditor(IDataAccessible datablob);
	}
}
