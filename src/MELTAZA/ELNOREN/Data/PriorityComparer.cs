using System;
using System.Collections;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Orders assemblies by a whole-number property of theirs, lowest first; an assembly without
	/// a value for it comes after those with one.
	/// </summary>
	public class PriorityComparer : IComparer
	{
		#region Fields
		private string priorityProperty;
		#endregion

		#region Construction
		public PriorityComparer(string priorityProperty)
		{
			this.priorityProperty = priorityProperty;
		}
		#endregion

		#region IComparer
		public int Compare(object x, object y)
		{
			long priorityX = GetPriority((OBAssembly)x);
			long priorityY = GetPriority((OBAssembly)y);
			return priorityX.CompareTo(priorityY);
		}

		private long GetPriority(OBAssembly assembly)
		{
			if (assembly == null || assembly.AssemblyProperties == null || !assembly.AssemblyProperties.propertyExists(priorityProperty))
				return Int64.MaxValue;
			object priority = assembly.AssemblyProperties[priorityProperty].getFirstValueOrDefault(null);
			if (priority == null)
				return Int64.MaxValue;
			return Convert.ToInt32(priority);
		}
		#endregion
	}
}
