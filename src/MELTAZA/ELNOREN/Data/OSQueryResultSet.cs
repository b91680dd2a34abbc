using System.Collections;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// The elements a catalogue query found, in the order the query sorted them.
	/// </summary>
	public class OSQueryResultSet
	{
		#region Fields
		private ArrayList resultingElements;
		#endregion

		#region Construction
		public OSQueryResultSet(ArrayList resultingElements)
		{
			this.resultingElements = resultingElements ?? new ArrayList();
		}
		#endregion

		#region Properties
		public ArrayList ResultingElements
		{
			get { return resultingElements; }
		}

		public int ResultCount
		{
			get { return resultingElements.Count; }
		}
		#endregion
	}
}
