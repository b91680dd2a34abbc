using System;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Marks a job upgrade that the host runs on the jobs it opens.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class LoadableCompatibilityAttribute : Attribute
	{
		private bool loadable;

		public LoadableCompatibilityAttribute(bool loadable)
		{
			this.loadable = loadable;
		}

		public bool Loadable { get { return loadable; } }
	}
}
