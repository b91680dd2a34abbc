using System.Collections;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// The assemblies an assembly query found, each an OBAssembly.
	/// </summary>
	public class OSAssemblyQueryResultSet : OSQueryResultSet
	{
		#region Construction
		public OSAssemblyQueryResultSet(ArrayList assemblies) : base(assemblies)
		{
		}
		#endregion

		#region Properties
		public ArrayList QueriedAssemblies
		{
			get { return ResultingElements; }
		}

		public OBAssembly this[int index]
		{
			get { return (OBAssembly)ResultingElements[index]; }
		}
		#endregion
	}
}
