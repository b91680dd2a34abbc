using System.Collections;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// A catalogue assembly: its own properties and its contents, which are articles
	/// (PropertyValueCollection) and nested assemblies, in catalogue order.
	/// </summary>
	public class OBAssembly
	{
		#region Fields
		private int id;
		private string assemblyCategoryName;
		private PropertyValueCollection assemblyProperties = new PropertyValueCollection();
		private ArrayList contents = new ArrayList();
		private PropertyValueCollection headItem;
		#endregion

		#region Properties
		/// <summary>
		/// The catalogue's id of the assembly.
		/// </summary>
		public int ID
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// The catalogue category the assembly was queried from.
		/// </summary>
		public string AssemblyCategoryName
		{
			get { return assemblyCategoryName; }
			set { assemblyCategoryName = value; }
		}

		public PropertyValueCollection AssemblyProperties
		{
			get { return assemblyProperties; }
			set { assemblyProperties = value; }
		}

		/// <summary>
		/// Articles and nested assemblies.
		/// </summary>
		public ArrayList Contents
		{
			get { return contents; }
		}

		/// <summary>
		/// The article that stands for the assembly as a whole in an order, or null when the
		/// assembly has none.
		/// </summary>
		public PropertyValueCollection HeadItem
		{
			get { return headItem; }
			set { headItem = value; }
		}
		#endregion

		#region Contained articles
		/// <summary>
		/// The articles of this assembly and of all nested ones, in catalogue order, in a new list.
		/// </summary>
		public ArrayList AllContainedArticles
		{
			get
			{
				ArrayList articles = new ArrayList();
				CollectArticles(articles);
				return articles;
			}
		}

		private void CollectArticles(ArrayList articles)
		{
			foreach (object content in contents)
			{
				if (content is OBAssembly)
					((OBAssembly)content).CollectArticles(articles);
				else if (content is PropertyValueCollection)
					articles.Add(content);
			}
		}

		public int GetTotalContainedArticleCount()
		{
			return AllContainedArticles.Count;
		}

		/// <summary>
		/// Whether the assembly holds the article, looking into nested assemblies when asked, and
		/// comparing by names and values (<see cref="PropertyValueCollection.Equals(object)"/>)
		/// when asked, otherwise by reference.
		/// </summary>
		public bool ContainsArticle(PropertyValueCollection article, bool includeNestedAssemblies, bool compareValues)
		{
			foreach (object content in contents)
			{
				if (content is OBAssembly)
				{
					if (includeNestedAssemblies && ((OBAssembly)content).ContainsArticle(article, true, compareValues))
						return true;
				}
				else if (compareValues ? article.Equals(content) : ReferenceEquals(article, content))
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Copying
		/// <summary>
		/// A copy whose properties and contents, nested assemblies included, can be changed
		/// without changing this assembly.
		/// </summary>
		public OBAssembly Clone()
		{
			OBAssembly copy = new OBAssembly();
			copy.id = id;
			copy.assemblyCategoryName = assemblyCategoryName;
			copy.assemblyProperties = assemblyProperties == null ? null : assemblyProperties.Clone();
			foreach (object content in contents)
			{
				object contentCopy;
				if (content is OBAssembly)
					contentCopy = ((OBAssembly)content).Clone();
				else if (content is PropertyValueCollection)
					contentCopy = ((PropertyValueCollection)content).Clone();
				else
					contentCopy = content;
				copy.contents.Add(contentCopy);
				if (ReferenceEquals(content, headItem))
					copy.headItem = (PropertyValueCollection)contentCopy;
			}
			if (headItem != null && copy.headItem == null)
				copy.headItem = headItem.Clone();
			return copy;
		}
		#endregion
	}
}
