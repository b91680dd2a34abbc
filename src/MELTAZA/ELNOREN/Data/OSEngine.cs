using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MELTAZA.ELNOREN.Tools;
using Mono.Data.Sqlite;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// The catalogue ("option selector") engine over an SQLite database. The database name names the
	/// file &lt;data folder&gt;/&lt;name&gt;.db, which is made at first use from the script
	/// &lt;name&gt;.sql shipped beside it. Articles belong to a component of a product, assemblies to
	/// an assembly category; both carry properties, several values each, typed by the catalogue's
	/// PropertyType table (double, int, bool, bytes, else string). Criteria compare a property (left)
	/// with the criterion's values (right): a criterion with several values is met by any of them, a
	/// multi-valued property by any of its values (notEqualTo: by none), numbers compare as numbers
	/// and text without regard to case; criteria sharing a group name are OR'ed, the rest AND'ed; an
	/// element without the property fails, except for integerOrLessOrNull. Property names are found
	/// without regard to case.
	/// </summary>
	public class OSEngine : IOptionSelectorQueryable
	{
		#region Catalogue elements
		/// <summary>
		/// An article or assembly as read from the catalogue, with typed values. Not changed once read,
		/// so it may be kept in the cache and shared.
		/// </summary>
		private class CatalogueElement
		{
			public int Id;
			public string Name;
			public bool Obsolete;
			/// <summary>The component of an article; null for an assembly.</summary>
			public string ComponentName;
			public Dictionary<string, List<object>> Properties = new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);
			/// <summary>Property names in the order the catalogue holds them.</summary>
			public List<string> PropertyNames = new List<string>();
		}

		/// <summary>
		/// One entry of an assembly's contents: an article or a nested assembly.
		/// </summary>
		private class CatalogueContent
		{
			public CatalogueElement Article;
			public CatalogueAssembly SubAssembly;
			public bool IsOptionalContent;
			public bool IsPlaceholder;
			public bool SuppressInShortName;
		}

		private class CatalogueAssembly
		{
			public CatalogueElement Element;
			public string CategoryName;
			public List<CatalogueContent> Contents = new List<CatalogueContent>();
		}

		/// <summary>
		/// An assembly query: criteria, the assemblies' required properties and those of their articles.
		/// </summary>
		private class AssemblyQueryBuilder : IAssemblyQueryBuilder
		{
			private PropertyValueCollection criteria;
			private PropertyValueCollection requiredProperties;
			private PropertyValueCollection defaultComponentRequiredProperties;

			public AssemblyQueryBuilder(PropertyValueCollection criteria, PropertyValueCollection requiredProperties)
			{
				this.criteria = criteria;
				this.requiredProperties = requiredProperties ?? new PropertyValueCollection();
			}

			public PropertyValueCollection Criteria
			{
				get { return criteria; }
			}

			public PropertyValueCollection RequiredProperties
			{
				get { return requiredProperties; }
			}

			public PropertyValueCollection DefaultComponentRequiredProperties
			{
				get { return defaultComponentRequiredProperties; }
				set { defaultComponentRequiredProperties = value; }
			}
		}
		#endregion

		#region Fields
		/// <summary>Nested assemblies deeper than this are not followed (a guard against cycles).</summary>
		private const int MaximumNesting = 8;
		private const string IdKey = "id";
		private const string NameKey = "name";
		private const string ObsoleteKey = "obsolete";
		private const string ComponentTypeNameKey = "componentTypeName";

		private string serverName;
		private string dbName;
		private string databasePath;
		private string scriptPath;
		private bool includeObsolete;
		private bool useCache;
		private Hashtable cache = new Hashtable();
		private readonly object cacheLock = new object();
		private Dictionary<string, string> propertyTypes;
		private HashSet<string> unqueryableProperties;
		/// <summary>Whether the database file has been made or found up to date.</summary>
		private bool databaseChecked;
		private volatile bool stopPreloading;
		private Thread preloadThread;
		#endregion

		#region Construction
		/// <summary>
		/// An engine on the catalogue named dbName. A database file needs no user or password, so
		/// those are not used. Throws <see cref="DatabaseNotFoundException"/> when neither
		/// the database file nor its script is in the data folder.
		/// </summary>
		public OSEngine(string serverName, string dbName, string userName, string password)
		{
			this.serverName = serverName;
			this.dbName = dbName;
			if (String.IsNullOrEmpty(dbName) || dbName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				throw new DatabaseNotFoundException(serverName, dbName);
			databasePath = Path.Combine(ApplicationSettings.DataPath, dbName + ".db");
			scriptPath = Path.Combine(ApplicationSettings.DataPath, dbName + ".sql");
			if (!File.Exists(databasePath) && !File.Exists(scriptPath))
				throw new DatabaseNotFoundException(serverName, dbName);
		}
		#endregion

		#region Database
		public string ServerName
		{
			get { return serverName; }
		}

		public string DBName
		{
			get { return dbName; }
		}

		/// <summary>
		/// The release version held in the DBConfig table ("NNNN.NNNN"), or "" when it holds none.
		/// </summary>
		public string GetDBReleaseVersion()
		{
			object version = ExecuteScalar("SELECT releaseVersion FROM DBConfig LIMIT 1");
			return version == null || version is DBNull ? "" : Convert.ToString(version, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The release date held in the DBConfig table, or <see cref="DBUtilities.MinDate"/>.
		/// </summary>
		public DateTime GetDBReleaseDate()
		{
			return DBUtilities.ConvertToDateTime(ExecuteScalar("SELECT releaseDate FROM DBConfig LIMIT 1"));
		}

		public bool IncludeObsolete
		{
			get { return includeObsolete; }
			set { includeObsolete = value; }
		}

		/// <summary>
		/// Whether what is read from the catalogue is kept to answer later queries. Off at first;
		/// turning it off empties the cache.
		/// </summary>
		public bool cacheEnabled
		{
			get { return useCache; }
			set
			{
				useCache = value;
				if (!value)
				{
					lock (cacheLock)
						cache.Clear();
				}
			}
		}

		/// <summary>
		/// Turns the cache on and reads every component and assembly category into it on a
		/// background thread, until <see cref="StopPreloadingCaches"/>.
		/// </summary>
		public void BeginPreloadingCaches()
		{
			cacheEnabled = true;
			if (preloadThread != null && preloadThread.IsAlive)
				return;
			stopPreloading = false;
			preloadThread = new Thread(PreloadCaches);
			preloadThread.IsBackground = true;
			preloadThread.Name = "Catalogue preloading";
			preloadThread.Start();
		}

		public void StopPreloadingCaches()
		{
			stopPreloading = true;
		}

		private void PreloadCaches()
		{
			try
			{
				List<string[]> components = new List<string[]>();
				List<string> categories = new List<string>();
				using (SqliteConnection connection = OpenConnection())
				{
					using (SqliteCommand command = new SqliteCommand("SELECT p.name, c.name FROM Component c JOIN Product p ON p.id = c.productId ORDER BY p.id, c.position, c.id", connection))
					using (SqliteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							components.Add(new string[] { reader.GetString(0), reader.GetString(1) });
					}
					using (SqliteCommand command = new SqliteCommand("SELECT DISTINCT category FROM Assembly ORDER BY category", connection))
					using (SqliteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							categories.Add(reader.GetString(0));
					}
				}
				foreach (string[] component in components)
				{
					if (stopPreloading || !useCache)
						return;
					GetArticles(component[0], component[1]);
				}
				foreach (string category in categories)
				{
					if (stopPreloading || !useCache)
						return;
					GetAssemblies(category);
				}
			}
			catch (Exception exception)
			{
				// Preloading only saves time later; a failure shows again in the query that needs the data.
				Console.WriteLine("Catalogue preloading stopped: " + exception.Message);
			}
		}

		/// <summary>
		/// A connection to the database file, made from its script first when it does not exist yet.
		/// </summary>
		private SqliteConnection OpenConnection()
		{
			if (!databaseChecked)
			{
				if (!File.Exists(databasePath) || ScriptDatabase.NeedsBuilding(databasePath, scriptPath))
					CreateDatabase();
				databaseChecked = true;
			}
			SqliteConnection connection = new SqliteConnection("Data Source=" + databasePath + ";Version=3");
			try
			{
				connection.Open();
			}
			catch (Exception exception)
			{
				connection.Dispose();
				throw new DatabaseNotFoundException(serverName, dbName, exception);
			}
			return connection;
		}

		/// <summary>
		/// Makes the database file from the shipped script; without a script there is no database.
		/// </summary>
		private void CreateDatabase()
		{
			if (!File.Exists(scriptPath))
				throw new DatabaseNotFoundException(serverName, dbName);
			try
			{
				ScriptDatabase.Build(databasePath, scriptPath);
			}
			catch (Exception exception)
			{
				throw new DatabaseNotFoundException(serverName, dbName, exception);
			}
		}

		private object ExecuteScalar(string sql, params SqliteParameter[] parameters)
		{
			using (SqliteConnection connection = OpenConnection())
			using (SqliteCommand command = new SqliteCommand(sql, connection))
			{
				command.Parameters.AddRange(parameters);
				return command.ExecuteScalar();
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Whether the catalogue declares a property of this name, or an element holds one, whatever
		/// its case; "id", "name", "obsolete" and "componentTypeName" always exist.
		/// </summary>
		public bool CheckPropertyExists(string propertyName)
		{
			if (String.IsNullOrEmpty(propertyName))
				return false;
			if (IsBuiltInProperty(propertyName) || PropertyTypes.ContainsKey(propertyName))
				return true;
			object found = ExecuteScalar("SELECT 1 WHERE EXISTS (SELECT 1 FROM ArticleProperty WHERE property = @name) OR EXISTS (SELECT 1 FROM AssemblyProperty WHERE property = @name)",
				new SqliteParameter("@name", propertyName));
			return found != null && !(found is DBNull);
		}

		/// <summary>
		/// Removes the pairs whose property the catalogue marks unqueryable (pictures) or does not
		/// know at all (such as the flags a program adds to its results).
		/// </summary>
		public void RemoveUnqueryableProperties(PropertyValueCollection properties)
		{
			if (properties == null)
				return;
			List<string> keysToRemove = new List<string>();
			foreach (DictionaryEntry entry in properties)
			{
				PropertyValuePair pair = (PropertyValuePair)entry.Value;
				if (UnqueryableProperties.Contains(pair.name) || !CheckPropertyExists(pair.name))
					keysToRemove.Add((string)entry.Key);
			}
			foreach (string key in keysToRemove)
				properties.Remove(key);
		}

		/// <summary>
		/// The names of the product's components in catalogue order; empty for an unknown product.
		/// </summary>
		public List<string> GetComponentsBelongingToProduct(string productName)
		{
			List<string> components = new List<string>();
			using (SqliteConnection connection = OpenConnection())
			using (SqliteCommand command = new SqliteCommand("SELECT c.name FROM Component c JOIN Product p ON p.id = c.productId WHERE p.name = @product ORDER BY c.position, c.id", connection))
			{
				command.Parameters.Add(new SqliteParameter("@product", productName));
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
						components.Add(reader.GetString(0));
				}
			}
			return components;
		}

		/// <summary>
		/// The display levels (the values of the displayLevel property) as strings, in the order
		/// their rows are shown.
		/// </summary>
		public ArrayList QueryDisplayLevels()
		{
			ArrayList levels = new ArrayList();
			using (SqliteConnection connection = OpenConnection())
			using (SqliteCommand command = new SqliteCommand("SELECT name FROM DisplayLevel ORDER BY position, name", connection))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
					levels.Add(reader.GetString(0));
			}
			return levels;
		}

		private static bool IsBuiltInProperty(string propertyName)
		{
			return String.Equals(propertyName, IdKey, StringComparison.OrdinalIgnoreCase)
				|| String.Equals(propertyName, NameKey, StringComparison.OrdinalIgnoreCase)
				|| String.Equals(propertyName, ObsoleteKey, StringComparison.OrdinalIgnoreCase)
				|| String.Equals(propertyName, ComponentTypeNameKey, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The declared CLR type of each typed property ("double", "int", "bool", "bytes", "string").
		/// </summary>
		private Dictionary<string, string> PropertyTypes
		{
			get
			{
				if (propertyTypes == null)
					ReadPropertyTypes();
				return propertyTypes;
			}
		}

		private HashSet<string> UnqueryableProperties
		{
			get
			{
				if (unqueryableProperties == null)
					ReadPropertyTypes();
				return unqueryableProperties;
			}
		}

		private void ReadPropertyTypes()
		{
			Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			HashSet<string> unqueryable = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			using (SqliteConnection connection = OpenConnection())
			using (SqliteCommand command = new SqliteCommand("SELECT name, clrType, queryable FROM PropertyType", connection))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					string name = reader.GetString(0);
					types[name] = reader.IsDBNull(1) ? "string" : reader.GetString(1).ToLowerInvariant();
					if (!reader.IsDBNull(2) && Convert.ToInt64(reader.GetValue(2)) == 0)
						unqueryable.Add(name);
				}
			}
			unqueryableProperties = unqueryable;
			propertyTypes = types;
		}

		/// <summary>
		/// A stored value converted to the declared type of its property; null for no value.
		/// </summary>
		private object ConvertValue(string propertyName, object stored)
		{
			if (stored == null || stored is DBNull)
				return null;
			string type;
			if (!PropertyTypes.TryGetValue(propertyName, out type))
				type = "string";
			string text = stored as string;
			switch (type)
			{
				case "double":
					return text != null ? Double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) : Convert.ToDouble(stored, CultureInfo.InvariantCulture);
				case "int":
					return text != null ? (int)Math.Round(Double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture)) : Convert.ToInt32(stored, CultureInfo.InvariantCulture);
				case "bool":
					bool flag;
					if (text != null)
						return Boolean.TryParse(text, out flag) ? flag : text.Trim() != "0" && text.Trim() != "";
					return Convert.ToDouble(stored, CultureInfo.InvariantCulture) != 0.0;
				case "bytes":
					return stored is byte[] ? stored : (text != null ? Convert.FromBase64String(text) : null);
				default:
					return Convert.ToString(stored, CultureInfo.InvariantCulture);
			}
		}
		#endregion

		#region Reading the catalogue
		/// <summary>
		/// The articles of a component, in catalogue order, from the cache when it holds them.
		/// </summary>
		private List<CatalogueElement> GetArticles(string productName, string componentName)
		{
			string cacheKey = "art\u001f" + (productName ?? "").ToLowerInvariant() + "\u001f" + (componentName ?? "").ToLowerInvariant();
			List<CatalogueElement> articles = (List<CatalogueElement>)FromCache(cacheKey);
			if (articles != null)
				return articles;
			using (SqliteConnection connection = OpenConnection())
			{
				articles = new List<CatalogueElement>(ReadArticles(connection,
					"a.componentId IN (SELECT c.id FROM Component c JOIN Product p ON p.id = c.productId WHERE p.name = @product AND c.name = @component)",
					new SqliteParameter("@product", productName), new SqliteParameter("@component", componentName)).Values);
			}
			articles.Sort(delegate(CatalogueElement x, CatalogueElement y) { return x.Id.CompareTo(y.Id); });
			ToCache(cacheKey, articles);
			return articles;
		}

		/// <summary>
		/// The assemblies of a category with their contents, in catalogue order.
		/// </summary>
		private List<CatalogueAssembly> GetAssemblies(string categoryName)
		{
			string cacheKey = "asm\u001f" + (categoryName ?? "").ToLowerInvariant();
			List<CatalogueAssembly> assemblies = (List<CatalogueAssembly>)FromCache(cacheKey);
			if (assemblies != null)
				return assemblies;
			using (SqliteConnection connection = OpenConnection())
			{
				assemblies = ReadAssemblies(connection, "s.category = @value", categoryName, 0);
			}
			ToCache(cacheKey, assemblies);
			return assemblies;
		}

		private object FromCache(string key)
		{
			if (!useCache)
				return null;
			lock (cacheLock)
				return cache[key];
		}

		private void ToCache(string key, object value)
		{
			if (!useCache)
				return;
			lock (cacheLock)
				cache[key] = value;
		}

		/// <summary>
		/// Reads the articles meeting an SQL condition on "a" (Article); the values of the condition
		/// come in as parameters.
		/// </summary>
		private Dictionary<int, CatalogueElement> ReadArticles(SqliteConnection connection, string condition, params SqliteParameter[] parameters)
		{
			Dictionary<int, CatalogueElement> articles = new Dictionary<int, CatalogueElement>();
			using (SqliteCommand command = new SqliteCommand("SELECT a.id, a.name, a.obsolete, c.name FROM Article a JOIN Component c ON c.id = a.componentId WHERE " + condition, connection))
			{
				foreach (SqliteParameter parameter in parameters)
					command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value));
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						CatalogueElement article = new CatalogueElement();
						article.Id = Convert.ToInt32(reader.GetValue(0));
						article.Name = reader.GetString(1);
						article.Obsolete = !reader.IsDBNull(2) && Convert.ToInt64(reader.GetValue(2)) != 0;
						article.ComponentName = reader.GetString(3);
						articles[article.Id] = article;
					}
				}
			}
			ReadProperties(connection, "SELECT p.articleId, p.property, p.value FROM ArticleProperty p JOIN Article a ON a.id = p.articleId WHERE " + condition + " ORDER BY p.rowid", articles, parameters);
			return articles;
		}

		/// <summary>
		/// Reads the assemblies meeting an SQL condition on "s" (Assembly) with one parameter @value,
		/// their properties and their contents, nested assemblies included.
		/// </summary>
		private List<CatalogueAssembly> ReadAssemblies(SqliteConnection connection, string condition, object value, int depth)
		{
			List<CatalogueAssembly> assemblies = new List<CatalogueAssembly>();
			Dictionary<int, CatalogueElement> elements = new Dictionary<int, CatalogueElement>();
			Dictionary<int, CatalogueAssembly> byId = new Dictionary<int, CatalogueAssembly>();
			using (SqliteCommand command = new SqliteCommand("SELECT s.id, s.name, s.obsolete, s.category FROM Assembly s WHERE " + condition + " ORDER BY s.id", connection))
			{
				command.Parameters.Add(new SqliteParameter("@value", value));
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						CatalogueAssembly assembly = new CatalogueAssembly();
						assembly.Element = new CatalogueElement();
						assembly.Element.Id = Convert.ToInt32(reader.GetValue(0));
						assembly.Element.Name = reader.GetString(1);
						assembly.Element.Obsolete = !reader.IsDBNull(2) && Convert.ToInt64(reader.GetValue(2)) != 0;
						assembly.CategoryName = reader.GetString(3);
						assemblies.Add(assembly);
						elements[assembly.Element.Id] = assembly.Element;
						byId[assembly.Element.Id] = assembly;
					}
				}
			}
			if (assemblies.Count == 0)
				return assemblies;
			ReadProperties(connection, "SELECT p.assemblyId, p.property, p.value FROM AssemblyProperty p JOIN Assembly s ON s.id = p.assemblyId WHERE " + condition + " ORDER BY p.rowid",
				elements, new SqliteParameter("@value", value));

			Dictionary<int, CatalogueElement> articles = ReadArticles(connection,
				"a.id IN (SELECT ac.articleId FROM AssemblyContent ac JOIN Assembly s ON s.id = ac.assemblyId WHERE " + condition + ")",
				new SqliteParameter("@value", value));
			using (SqliteCommand command = new SqliteCommand("SELECT ac.assemblyId, ac.articleId, ac.subAssemblyId, ac.isOptionalContent, ac.isPlaceholder, ac.suppressInShortName "
				+ "FROM AssemblyContent ac JOIN Assembly s ON s.id = ac.assemblyId WHERE " + condition + " ORDER BY ac.assemblyId, ac.position", connection))
			{
				command.Parameters.Add(new SqliteParameter("@value", value));
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						CatalogueContent content = new CatalogueContent();
						if (!reader.IsDBNull(1))
						{
							if (!articles.TryGetValue(Convert.ToInt32(reader.GetValue(1)), out content.Article))
								continue;
						}
						else if (!reader.IsDBNull(2))
						{
							if (depth >= MaximumNesting)
								continue;
							List<CatalogueAssembly> nested = ReadAssemblies(connection, "s.id = @value", Convert.ToInt32(reader.GetValue(2)), depth + 1);
							if (nested.Count == 0)
								continue;
							content.SubAssembly = nested[0];
						}
						else
						{
							continue;
						}
						content.IsOptionalContent = ReadFlag(reader, 3);
						content.IsPlaceholder = ReadFlag(reader, 4);
						content.SuppressInShortName = ReadFlag(reader, 5);
						byId[Convert.ToInt32(reader.GetValue(0))].Contents.Add(content);
					}
				}
			}
			return assemblies;
		}

		private static bool ReadFlag(SqliteDataReader reader, int column)
		{
			return !reader.IsDBNull(column) && Convert.ToInt64(reader.GetValue(column)) != 0;
		}

		/// <summary>
		/// Reads rows of (element id, property, value) into the elements, typed, in row order.
		/// </summary>
		private void ReadProperties(SqliteConnection connection, string sql, Dictionary<int, CatalogueElement> elements, params SqliteParameter[] parameters)
		{
			using (SqliteCommand command = new SqliteCommand(sql, connection))
			{
				foreach (SqliteParameter parameter in parameters)
					command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value));
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						CatalogueElement element;
						if (!elements.TryGetValue(Convert.ToInt32(reader.GetValue(0)), out element))
							continue;
						string property = reader.GetString(1);
						List<object> values;
						if (!element.Properties.TryGetValue(property, out values))
						{
							values = new List<object>();
							element.Properties.Add(property, values);
							element.PropertyNames.Add(property);
						}
						object typed = ConvertValue(property, reader.IsDBNull(2) ? null : reader.GetValue(2));
						if (typed != null)
							values.Add(typed);
					}
				}
			}
		}
		#endregion

		#region Articles
		public OSArticleQueryResultSet performQuery(PropertyValueCollection criteria, PropertyValueCollection requiredProperties, string productName, string componentName)
		{
			return new OSArticleQueryResultSet(QueryArticles(criteria, requiredProperties, productName, componentName, false));
		}

		/// <summary>
		/// As the query without the flag. The required properties marked distinct decide whether the
		/// results are distinct, with or without the flag.
		/// </summary>
		public OSArticleQueryResultSet performQuery(PropertyValueCollection criteria, PropertyValueCollection requiredProperties, string productName, string componentName, bool distinct)
		{
			return new OSArticleQueryResultSet(QueryArticles(criteria, requiredProperties, productName, componentName, false));
		}

		public OSArticleQueryResultSet performQuery(PropertyValueCollection criteria, string productName, string componentName)
		{
			return new OSArticleQueryResultSet(QueryArticles(criteria, null, productName, componentName, true));
		}

		public OSArticleQueryResultSet performQuery(string productName, string componentName, string articleName, PropertyValueCollection requiredProperties)
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			criteria.Add(NameKey, articleName);
			return new OSArticleQueryResultSet(QueryArticles(criteria, requiredProperties, productName, componentName, false));
		}

		private ArrayList QueryArticles(PropertyValueCollection criteria, PropertyValueCollection requiredProperties, string productName, string componentName, bool allProperties)
		{
			List<CatalogueElement> found = new List<CatalogueElement>();
			foreach (CatalogueElement article in GetArticles(productName, componentName))
			{
				if ((includeObsolete || !article.Obsolete) && Matches(article, criteria))
					found.Add(article);
			}
			found = SortAndMakeDistinct(found, requiredProperties);
			ArrayList results = new ArrayList();
			foreach (CatalogueElement article in found)
				results.Add(BuildArticle(article, requiredProperties, allProperties));
			return results;
		}

		/// <summary>
		/// The article's result: id, name and componentTypeName, then every required property under
		/// its key (a pair without values when the article has none), or all its properties.
		/// </summary>
		private PropertyValueCollection BuildArticle(CatalogueElement article, PropertyValueCollection requiredProperties, bool allProperties)
		{
			PropertyValueCollection result = NewElementResult(article);
			result.Add(ComponentTypeNameKey, GetValues(article, ComponentTypeNameKey)[0]);
			if (allProperties)
			{
				foreach (string property in article.PropertyNames)
				{
					if (!result.propertyExists(property))
						result.Add(MakePair(article, property, property));
				}
			}
			AddRequired(result, article, requiredProperties);
			return result;
		}

		private static PropertyValueCollection NewElementResult(CatalogueElement element)
		{
			PropertyValueCollection result = new PropertyValueCollection();
			result.ElementID = element.Id;
			result.ElementName = element.Name;
			result.Add(IdKey, element.Id);
			result.Add(NameKey, element.Name);
			return result;
		}

		private void AddRequired(PropertyValueCollection result, CatalogueElement element, PropertyValueCollection requiredProperties)
		{
			if (requiredProperties == null)
				return;
			foreach (DictionaryEntry entry in requiredProperties)
			{
				PropertyValuePair required = (PropertyValuePair)entry.Value;
				if (String.IsNullOrEmpty(required.name) || result.propertyExists(required.key))
					continue;
				result.Add(MakePair(element, required.name, required.key));
			}
		}

		private static PropertyValuePair MakePair(CatalogueElement element, string property, string key)
		{
			PropertyValuePair pair = new PropertyValuePair(property, key);
			foreach (object value in GetValues(element, property))
				pair.addValue(value is byte[] ? ((byte[])value).Clone() : value);
			return pair;
		}

		/// <summary>
		/// The element's values of a property; the built-in id, name, obsolete and (for articles)
		/// componentTypeName come from the element itself.
		/// </summary>
		private static List<object> GetValues(CatalogueElement element, string property)
		{
			if (String.Equals(property, IdKey, StringComparison.OrdinalIgnoreCase))
				return new List<object> { element.Id };
			if (String.Equals(property, NameKey, StringComparison.OrdinalIgnoreCase))
				return new List<object> { element.Name };
			if (String.Equals(property, ObsoleteKey, StringComparison.OrdinalIgnoreCase))
				return new List<object> { element.Obsolete };
			List<object> values;
			if (element.Properties.TryGetValue(property, out values))
				return values;
			if (element.ComponentName != null && String.Equals(property, ComponentTypeNameKey, StringComparison.OrdinalIgnoreCase))
				return new List<object> { element.ComponentName };
			return new List<object>();
		}
		#endregion

		#region Criteria
		/// <summary>
		/// Whether the element meets the criteria: every criterion without a group, and at least one
		/// criterion of each group.
		/// </summary>
		private bool Matches(CatalogueElement element, PropertyValueCollection criteria)
		{
			if (criteria == null)
				return true;
			Dictionary<string, bool> groups = new Dictionary<string, bool>(StringComparer.Ordinal);
			foreach (DictionaryEntry entry in criteria)
			{
				PropertyValuePair criterion = (PropertyValuePair)entry.Value;
				bool met = MeetsCriterion(element, criterion);
				if (String.IsNullOrEmpty(criterion.groupName))
				{
					if (!met)
						return false;
				}
				else
				{
					bool groupMet;
					groups.TryGetValue(criterion.groupName, out groupMet);
					groups[criterion.groupName] = groupMet || met;
				}
			}
			foreach (bool groupMet in groups.Values)
			{
				if (!groupMet)
					return false;
			}
			return true;
		}

		private static bool MeetsCriterion(CatalogueElement element, PropertyValuePair criterion)
		{
			List<object> values = GetValues(element, criterion.name);
			if (values.Count == 0)
				return criterion.comparisonType == osComparisonType.integerOrLessOrNull;
			if (criterion.values.Count == 0)
				return true;
			foreach (ValueItem item in criterion.values)
			{
				object wanted = item.Value;
				if (wanted == null || wanted is DBNull)
					continue;
				if (criterion.comparisonType == osComparisonType.notEqualTo)
				{
					if (!values.Exists(delegate(object value) { return AreEqual(value, wanted); }))
						return true;
				}
				else if (values.Exists(delegate(object value) { return Compare(value, wanted, criterion.comparisonType); }))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Property value (left) against criterion value (right).
		/// </summary>
		private static bool Compare(object value, object wanted, osComparisonType comparison)
		{
			switch (comparison)
			{
				case osComparisonType.Equal:
					return AreEqual(value, wanted);
				case osComparisonType.Like:
					return IsLike(Convert.ToString(value, CultureInfo.InvariantCulture), Convert.ToString(wanted, CultureInfo.InvariantCulture));
				case osComparisonType.integerOrMore:
					return CompareWhole(value, wanted, delegate(long property, long given) { return given >= property; });
				case osComparisonType.integerOrLess:
				case osComparisonType.integerOrLessOrNull:
					return CompareWhole(value, wanted, delegate(long property, long given) { return given <= property; });
			}
			int order = CompareOrdered(value, wanted);
			if (order == Incomparable)
				return false;
			switch (comparison)
			{
				case osComparisonType.lessThan:
					return order < 0;
				case osComparisonType.greaterThan:
					return order > 0;
				case osComparisonType.LessThanOrEqualsTo:
					return order <= 0;
				case osComparisonType.GreaterThanOrEqual:
					return order >= 0;
				default:
					return false;
			}
		}

		/// <summary>What <see cref="CompareOrdered"/> answers for values that have no order.</summary>
		private const int Incomparable = Int32.MaxValue;

		/// <summary>
		/// Numbers numerically, anything else as text without regard to case; a number against a
		/// value that is not one gives <see cref="Incomparable"/>.
		/// </summary>
		private static int CompareOrdered(object value, object wanted)
		{
			double left, right;
			bool leftNumber = TryGetNumber(value, out left);
			bool rightNumber = TryGetNumber(wanted, out right);
			if (leftNumber && rightNumber)
				return left.CompareTo(right);
			if (leftNumber || rightNumber)
				return Incomparable;
			return String.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), Convert.ToString(wanted, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
		}

		private static bool CompareWhole(object value, object wanted, Func<long, long, bool> test)
		{
			double left, right;
			if (!TryGetNumber(value, out left) || !TryGetNumber(wanted, out right))
				return false;
			return test((long)Math.Round(left), (long)Math.Round(right));
		}

		private static bool AreEqual(object value, object wanted)
		{
			if (value is bool || wanted is bool)
			{
				bool left, right;
				return TryGetBool(value, out left) && TryGetBool(wanted, out right) && left == right;
			}
			double leftNumber, rightNumber;
			if (TryGetNumber(value, out leftNumber) && TryGetNumber(wanted, out rightNumber))
				return leftNumber == rightNumber;
			return String.Equals(Convert.ToString(value, CultureInfo.InvariantCulture), Convert.ToString(wanted, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
		}

		private static bool TryGetNumber(object value, out double number)
		{
			number = 0.0;
			if (value == null || value is bool || value is DBNull || value is byte[])
				return false;
			if (value is string)
				return Double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			if (value is IConvertible)
			{
				try
				{
					number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		private static bool TryGetBool(object value, out bool flag)
		{
			flag = false;
			if (value is bool)
			{
				flag = (bool)value;
				return true;
			}
			if (value is string)
			{
				string text = ((string)value).Trim();
				if (Boolean.TryParse(text, out flag))
					return true;
				if (text == "1" || text == "0")
				{
					flag = text == "1";
					return true;
				}
				return false;
			}
			double number;
			if (TryGetNumber(value, out number))
			{
				flag = number != 0.0;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Text against a pattern whose % stands for any text and _ for one character, without regard
		/// to case.
		/// </summary>
		private static bool IsLike(string text, string pattern)
		{
			if (text == null || pattern == null)
				return false;
			StringBuilder expression = new StringBuilder("^");
			foreach (char c in pattern)
			{
				if (c == '%')
					expression.Append(".*");
				else if (c == '_')
					expression.Append('.');
				else
					expression.Append(Regex.Escape(c.ToString()));
			}
			expression.Append('$');
			return Regex.IsMatch(text, expression.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
		}
		#endregion

		#region Sorting and distinct results
		/// <summary>
		/// Sorts on the required properties that ask for it, lowest sortPriority first (equal
		/// priorities in the order they were added), on each property's first value, elements
		/// without a value last; otherwise the catalogue order stays. Then, when required properties
		/// are marked distinct, keeps the first element of each combination of their values.
		/// </summary>
		private static List<CatalogueElement> SortAndMakeDistinct(List<CatalogueElement> elements, PropertyValueCollection requiredProperties)
		{
			if (requiredProperties == null || elements.Count == 0)
				return elements;
			List<PropertyValuePair> sortPairs = new List<PropertyValuePair>();
			List<PropertyValuePair> distinctPairs = new List<PropertyValuePair>();
			foreach (DictionaryEntry entry in requiredProperties)
			{
				PropertyValuePair pair = (PropertyValuePair)entry.Value;
				if (pair.sortType != sortOrder.none)
					sortPairs.Add(pair);
				if (pair.distinct)
					distinctPairs.Add(pair);
			}
			List<CatalogueElement> result = elements;
			if (sortPairs.Count > 0)
			{
				List<KeyValuePair<PropertyValuePair, int>> ordered = new List<KeyValuePair<PropertyValuePair, int>>();
				for (int i = 0; i < sortPairs.Count; i++)
					ordered.Add(new KeyValuePair<PropertyValuePair, int>(sortPairs[i], i));
				ordered.Sort(delegate(KeyValuePair<PropertyValuePair, int> x, KeyValuePair<PropertyValuePair, int> y)
				{
					int byPriority = x.Key.sortPriority.CompareTo(y.Key.sortPriority);
					return byPriority != 0 ? byPriority : x.Value.CompareTo(y.Value);
				});
				List<KeyValuePair<CatalogueElement, int>> indexed = new List<KeyValuePair<CatalogueElement, int>>();
				for (int i = 0; i < elements.Count; i++)
					indexed.Add(new KeyValuePair<CatalogueElement, int>(elements[i], i));
				indexed.Sort(delegate(KeyValuePair<CatalogueElement, int> x, KeyValuePair<CatalogueElement, int> y)
				{
					foreach (KeyValuePair<PropertyValuePair, int> sortPair in ordered)
					{
						int order = CompareForSort(FirstValue(x.Key, sortPair.Key.name), FirstValue(y.Key, sortPair.Key.name));
						if (order != 0)
							return sortPair.Key.sortType == sortOrder.descending ? -order : order;
					}
					return x.Value.CompareTo(y.Value);
				});
				result = new List<CatalogueElement>();
				foreach (KeyValuePair<CatalogueElement, int> item in indexed)
					result.Add(item.Key);
			}
			if (distinctPairs.Count > 0)
			{
				HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				List<CatalogueElement> distinct = new List<CatalogueElement>();
				foreach (CatalogueElement element in result)
				{
					StringBuilder signature = new StringBuilder();
					foreach (PropertyValuePair pair in distinctPairs)
					{
						foreach (object value in GetValues(element, pair.name))
							signature.Append(Convert.ToString(value, CultureInfo.InvariantCulture)).Append('\u001e');
						signature.Append('\u001f');
					}
					if (seen.Add(signature.ToString()))
						distinct.Add(element);
				}
				result = distinct;
			}
			return result;
		}

		private static object FirstValue(CatalogueElement element, string property)
		{
			List<object> values = GetValues(element, property);
			return values.Count > 0 ? values[0] : null;
		}

		private static int CompareForSort(object x, object y)
		{
			if (x == null || y == null)
				return x == null ? (y == null ? 0 : 1) : -1;
			int order = CompareOrdered(x, y);
			if (order == Incomparable)
			{
				double number;
				return TryGetNumber(x, out number) ? -1 : 1;
			}
			return order;
		}
		#endregion

		#region Assemblies
		public IAssemblyQueryBuilder createAssemblyQuery(PropertyValueCollection criteria, PropertyValueCollection requiredProperties)
		{
			return new AssemblyQueryBuilder(criteria, requiredProperties);
		}

		public OSAssemblyQueryResultSet performAssemblyQuery(IAssemblyQueryBuilder query, string assemblyCategoryName)
		{
			return performAssemblyQuery(query, assemblyCategoryName, false);
		}

		/// <summary>
		/// The assemblies of the category meeting the query's criteria, each with name, obsolete and
		/// the required properties, and its contents: the articles with the default component
		/// properties (and isOptionalContent, isPlaceholder, SuppressArticleInShortAssemblyName and
		/// the displayLevel the material dialog sorts them by),
		/// nested assemblies likewise. As for articles, the required properties marked distinct
		/// decide whether the results are distinct, with or without the flag.
		/// </summary>
		public OSAssemblyQueryResultSet performAssemblyQuery(IAssemblyQueryBuilder query, string assemblyCategoryName, bool distinct)
		{
			AssemblyQueryBuilder builder = query as AssemblyQueryBuilder;
			PropertyValueCollection criteria = builder != null ? builder.Criteria : null;
			List<CatalogueAssembly> all = GetAssemblies(assemblyCategoryName);
			Dictionary<CatalogueElement, CatalogueAssembly> byElement = new Dictionary<CatalogueElement, CatalogueAssembly>();
			List<CatalogueElement> found = new List<CatalogueElement>();
			foreach (CatalogueAssembly assembly in all)
			{
				if ((includeObsolete || !assembly.Element.Obsolete) && Matches(assembly.Element, criteria))
				{
					found.Add(assembly.Element);
					byElement[assembly.Element] = assembly;
				}
			}
			found = SortAndMakeDistinct(found, query.RequiredProperties);
			ArrayList results = new ArrayList();
			foreach (CatalogueElement element in found)
				results.Add(BuildAssembly(byElement[element], query.RequiredProperties, query.DefaultComponentRequiredProperties));
			return new OSAssemblyQueryResultSet(results);
		}

		/// <summary>
		/// The first assembly of the category (in catalogue order) holding every article named, null
		/// entries skipped; when it must match exactly, holding no other article. Null when none does.
		/// </summary>
		public OBAssembly FindFirstAssemblyContainingArticles(string assemblyCategoryName, string[] articleNames, bool mustMatchExactly)
		{
			HashSet<string> wanted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			if (articleNames != null)
			{
				foreach (string name in articleNames)
				{
					if (name != null)
						wanted.Add(name);
				}
			}
			if (wanted.Count == 0)
				return null;
			foreach (CatalogueAssembly assembly in GetAssemblies(assemblyCategoryName))
			{
				if (!includeObsolete && assembly.Element.Obsolete)
					continue;
				HashSet<string> contained = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				CollectArticleNames(assembly, contained);
				if (contained.IsSupersetOf(wanted) && (!mustMatchExactly || contained.SetEquals(wanted)))
					return BuildAssembly(assembly, null, null);
			}
			return null;
		}

		private static void CollectArticleNames(CatalogueAssembly assembly, HashSet<string> names)
		{
			foreach (CatalogueContent content in assembly.Contents)
			{
				if (content.Article != null)
					names.Add(content.Article.Name);
				else
					CollectArticleNames(content.SubAssembly, names);
			}
		}

		private OBAssembly BuildAssembly(CatalogueAssembly assembly, PropertyValueCollection requiredProperties, PropertyValueCollection componentRequiredProperties)
		{
			OBAssembly result = new OBAssembly();
			result.ID = assembly.Element.Id;
			result.AssemblyCategoryName = assembly.CategoryName;
			PropertyValueCollection properties = new PropertyValueCollection();
			properties.ElementID = assembly.Element.Id;
			properties.ElementName = assembly.Element.Name;
			properties.Add(NameKey, assembly.Element.Name);
			properties.Add(ObsoleteKey, assembly.Element.Obsolete);
			AddRequired(properties, assembly.Element, requiredProperties);
			result.AssemblyProperties = properties;
			foreach (CatalogueContent content in assembly.Contents)
			{
				if (content.SubAssembly != null)
				{
					result.Contents.Add(BuildAssembly(content.SubAssembly, requiredProperties, componentRequiredProperties));
					continue;
				}
				PropertyValueCollection article = BuildArticle(content.Article, componentRequiredProperties, false);
				if (!article.propertyExists("isOptionalContent"))
					article.Add("isOptionalContent", content.IsOptionalContent);
				if (!article.propertyExists("isPlaceholder"))
					article.Add("isPlaceholder", content.IsPlaceholder);
				if (!article.propertyExists("SuppressArticleInShortAssemblyName"))
					article.Add("SuppressArticleInShortAssemblyName", content.SuppressInShortName);
				if (!article.propertyExists("displayLevel"))
					article.Add(MakePair(content.Article, "displayLevel", "displayLevel"));
				result.Contents.Add(article);
			}
			return result;
		}
		#endregion
	}
}
