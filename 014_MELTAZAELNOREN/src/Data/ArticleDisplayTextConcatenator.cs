using System;
using System.Collections.Generic;


namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Sort order is display text, then name, then id. Quantity is not part of the order or of
	/// equality.
	/// </summary>
	public class ArticleListItem : IComparable
	{
		private int id;
		private string name;
		private string displayText;
		private PropertyValueCollection article;
		private int quantity;
		
		
		public ArticleListItem()
		{
			this.id = 0;
			this.name = "";
			this.displayText = "";
			this.article = null;
			// Each item starts as one copy, so AddArticle sums to the number of times an id was
			// added.
			this.quantity = 1;
		}


		public ArticleListItem(int id, string name, string displayText, PropertyValueCollection article)
		{
			this.id = id;
			this.name = name;
			this.displayText = displayText;
			this.article = article;
			this.quantity = 1;
		}
		
		public int ID
		{
			get{return id;}
			set{id = value;}
		}
		
		public int Quantity
		{
			get{return quantity;}
			set{quantity = value;}
		}

		public string Name
		{
			get{return name;}
			set{name = value;}
		}
		
		public string DisplayText
		{
			get{return displayText;}
			set{displayText = value;}
		}
		
		public PropertyValueCollection Article
		{
			get{return article;}
			set{article = value;}
		}

		#region IComparable Members

		/// <summary>
		/// Article is not compared here. Two items with the same display text, name and id return 0
		/// even if their Article differs.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = 0;

			// Only an exact ArticleListItem is accepted. Subclasses and other types throw
			// ArgumentException.
			if(obj.GetType() == typeof(ArticleListItem))
			{
				ArticleListItem obj2 = (ArticleListItem)obj;
				result = (displayText.CompareTo(obj2.DisplayText));
				if (result == 0)
				{
					result = (name.CompareTo(obj2.name));
					if (result == 0)
					{
						result = (id.CompareTo(obj2.ID));
					}
				}
			}
			else
			{
				throw new System.ArgumentException("The comparison object is of the wrong type - it should be of type 'ArticleListItem'", "obj");
			}

			return result;
		}

		#endregion

		#region base methods
		/// <summary>
		/// Null fields are skipped rather than hashed, so items with null text or article still get
		/// a hash.
		/// </summary>
		public override int GetHashCode()
		{
			int hashCode = id.GetHashCode();

			if (displayText != null) hashCode = hashCode ^ displayText.GetHashCode();
			if (name != null) hashCode = hashCode ^ name.GetHashCode();
			if (article != null) hashCode = hashCode ^ article.GetHashCode();

			return hashCode;
		}

		/// <summary>
		/// Unlike CompareTo, this also requires the same Article, compared with ==.
		/// </summary>
		public override bool Equals(Object obj)
		{
			bool result = true;

			if(obj != null && obj.GetType() == typeof(ArticleListItem))
			{
				ArticleListItem obj2 = (ArticleListItem)obj;
				result = (displayText == obj2.DisplayText);
				if (result)
				{
					result = (name == obj2.name);
					if (result)
					{
						result = (id == obj2.ID);
						if (result)
						{
							result = (article == obj2.Article);
						}
					}
				}
			}
			else
			{
				result = false;
			}
			return result;
		}
		#endregion
	}

	/// <summary>
	/// This class combines the display text of all articles in the input 
	/// list.
	/// 
	/// Items with the same id are treated as duplicates: only the first one is kept
	/// and the quantities are added up.
	/// </summary>
	public class ArticleDisplayTextConcatenator
	{
		/// <summary>
		/// Keeps insertion order and at most one item per id. The concatenated text follows this
		/// order.
		/// </summary>
		private List<ArticleListItem> articleItems;

		public ArticleDisplayTextConcatenator()
		{
			articleItems = new List<ArticleListItem>();
		}

		/// <summary>
		/// Adds an article to the collection of articles, provided that it has a different key to all of the articles
		/// already in the list.
		/// If the article has the same key as an item in the collection, it is not added.
		/// </summary>
		/// <param name="item"></param>
		/// <returns>the matching article listitem or the added one if no match is found</returns>
		public ArticleListItem AddArticle(ArticleListItem item)
		{
			//get the list item that matches by ID
			ArticleListItem matchingItem = GetArticleMatchingID(item);

			//a matching list item was found
			if (matchingItem != null)
			{
				//increment the quantity of the matching one
				matchingItem.Quantity += item.Quantity;

				//return the matching one
				return matchingItem;	
			}

			//no match, so add this to the collection
			articleItems.Add(item);
			
			//return this one
			return item;
		}

		public ArticleListItem AddArticle(int id, string name, string displayName, PropertyValueCollection article)
		{
			return AddArticle(new ArticleListItem(id, name, displayName, article));
		}

		/// <summary>
		/// Returns article that has the same key as the provided article, otherwise returns null.
		/// </summary>
		/// <param name="itemToMatch"></param>
		/// <returns>article with same key or Null</returns>
		private ArticleListItem GetArticleMatchingID(ArticleListItem itemToMatch)
		{
			ArticleListItem matchingItem = null;

			//loop through the articles
			foreach (ArticleListItem currentItem in articleItems)
			{
				//see if this article has the same ID
				if (currentItem.ID == itemToMatch.ID)
				{
					// The first match is enough because AddArticle never stores two items with the
					// same id.
					matchingItem = currentItem;
					break;
				}
			}

			return matchingItem;
		}

		/// <summary>
		/// Concatenates the display text fields of the Article items and returns it as a string.
		/// </summary>
		/// <returns></returns>
		public string GetConcatenatedDisplayText()
		{
			// Uses ", " and the "Nx " prefix, e.g. "2x Matte, Gloss".
			return GetConcatenatedDisplayText(", ", true);
		}

		/// <summary>
		/// Concatenates the display text fields of the Article items and returns it as a string.
		/// </summary>
		/// <param name="delimiter"></param>
		/// <returns></returns>
		public string GetConcatenatedDisplayText(string delimiter, bool prependQuantitiesForDuplicates)
		{
			string resultString = "";
			string temp = "";

			//loop through the articles
			foreach (ArticleListItem currentItem in articleItems)
			{
				temp = "";

				// Items with null or empty display text contribute nothing and add no delimiter.
				if (currentItem.DisplayText != null && currentItem.DisplayText != "")
				{
					//append the quantity
					if (currentItem.Quantity > 0)
					{
						//check if we should only prepend quantities if there are, more than one copy of something
						if (currentItem.Quantity > 1 && prependQuantitiesForDuplicates != false)
						{
							// Example: quantity 3 and "Matte" give "3x Matte".
							temp = currentItem.Quantity.ToString() + "x " + currentItem.DisplayText;
						}
						else
						{
							// Quantity 1, or prefixing switched off, gives the bare text. Quantity
							// 0 or below leaves temp empty, so the item is dropped.
							temp = currentItem.DisplayText;
						}
					}

					//if this was added, then concatenate the display text.
					if (temp != "")
					{
						//if there's nothing got yet, then make the result equal to this instead of concatenating
						if (resultString == "")
						{
							// The first piece is taken as is, so the result never starts with a
							// delimiter.
							resultString = temp;
						}
						//concatenate with delimiter
						else
						{
							resultString = resultString + delimiter + temp;		
						}
					}
				}
			}

			// An empty list, or one with only blank or zero-quantity items, returns "".
			return resultString;
		}
	}
}
