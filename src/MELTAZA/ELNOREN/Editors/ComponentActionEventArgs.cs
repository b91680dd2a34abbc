/*
 * Event data that carries one ComponentStatus, given once at construction and read through the
 * Component property.
 */
using MELTAZA.ELNOREN.Editors;

namespace MELTAZA.ELNOREN.Editors
{
	public class ComponentActionEventArgs
	{
		private readonly ComponentStatus component;

		public ComponentActionEventArgs(ComponentStatus component)
		{
			this.component = component;
		}

		public ComponentStatus Component
		{
			get
			{
				return this.component;
			}
		}
	}
}
