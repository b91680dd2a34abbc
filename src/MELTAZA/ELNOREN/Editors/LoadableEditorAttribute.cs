using System;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Marks an editor (or an editor launcher) that the host may create as a tab of a job.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class LoadableEditorAttribute : Attribute
	{
		private bool loadable;

		public LoadableEditorAttribute(bool loadable)
		{
			this.loadable = loadable;
		}

		public bool Loadable { get { return loadable; } }
	}
}
