using System.Collections;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// The articles an article query found, each a PropertyValueCollection.
	/// </summary>
	public class OSArticleQueryResultSet : OSQueryResultSet
	{
		#region Construction
		public OSArticleQueryResultSet(ArrayList articles) : base(articles)
		{
		}
		#endregion

		#region Properties
		public ArrayList QueriedArticles
		{
			get { return ResultingElements; }
		}

		public PropertyValueCollection this[int index]
		{
			get { return (PropertyValueCollection)ResultingElements[index]; }
		}
		#endregion
	}
}
