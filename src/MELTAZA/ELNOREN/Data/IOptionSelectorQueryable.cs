using System;
using System.Collections;
using System.Collections.Generic;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// The catalogue ("option selector") engine: articles are found by product and component
	/// (category), assemblies by assembly category. Criteria say what the results must meet,
	/// required properties what they hold (a null collection asks for none beyond the element).
	/// </summary>
	public interface IOptionSelectorQueryable
	{
		#region Database
		string ServerName { get; }
		string DBName { get; }
		string GetDBReleaseVersion();
		DateTime GetDBReleaseDate();

		/// <summary>
		/// Whether queries also find obsolete articles and assemblies.
		/// </summary>
		bool IncludeObsolete { get; set; }

		/// <summary>
		/// Whether the engine keeps query results to answer the same query again.
		/// </summary>
		bool cacheEnabled { get; set; }

		void StopPreloadingCaches();
		#endregion

		#region Properties
		/// <summary>
		/// Whether the catalogue knows a property of this name.
		/// </summary>
		bool CheckPropertyExists(string propertyName);

		/// <summary>
		/// Removes from the collection the properties the catalogue does not let a query use.
		/// </summary>
		void RemoveUnqueryableProperties(PropertyValueCollection properties);

		List<string> GetComponentsBelongingToProduct(string productName);

		ArrayList QueryDisplayLevels();
		#endregion

		#region Articles
		OSArticleQueryResultSet performQuery(PropertyValueCollection criteria, PropertyValueCollection requiredProperties, string productName, string componentName);

		/// <summary>
		/// As the query without the flag; callers pass true when the required properties ask for
		/// distinct values.
		/// </summary>
		OSArticleQueryResultSet performQuery(PropertyValueCollection criteria, PropertyValueCollection requiredProperties, string productName, string componentName, bool distinct);

		/// <summary>
		/// The articles meeting the criteria, with all their properties.
		/// </summary>
		OSArticleQueryResultSet performQuery(PropertyValueCollection criteria, string productName, string componentName);

		/// <summary>
		/// The article of this name.
		/// </summary>
		OSArticleQueryResultSet performQuery(string productName, string componentName, string articleName, PropertyValueCollection requiredProperties);
		#endregion

		#region Assemblies
		IAssemblyQueryBuilder createAssemblyQuery(PropertyValueCollection criteria, PropertyValueCollection requiredProperties);

		OSAssemblyQueryResultSet performAssemblyQuery(IAssemblyQueryBuilder query, string assemblyCategoryName);

		/// <summary>
		/// As the query without the flag; callers pass true when the required properties ask for
		/// distinct values.
		/// </summary>
		OSAssemblyQueryResultSet performAssemblyQuery(IAssemblyQueryBuilder query, string assemblyCategoryName, bool distinct);

		/// <summary>
		/// The first assembly of the category that contains the articles named (null entries are
		/// skipped), or null.
		/// </summary>
		OBAssembly FindFirstAssemblyContainingArticles(string assemblyCategoryName, string[] articleNames, bool mustMatchExactly);
		#endregion
	}
}
