/*
 * Collects article items, merging repeats by ID, and joins their display texts into one line.
 * AddArticle searches the list for an item with the same ID. On a match it adds the new quantity
 * to the stored item and returns that item, so the caller's object is not kept.
 * GetConcatenatedDisplayText walks the list in insertion order, skips items with empty text or a
 * quantity below one, and puts "Nx " before the text when the quantity is above one.
 */
using System.Collections.Generic;

namespace MELTAZA.ELNOREN.Data
{
    public class ArticleDisplayTextConcatenator
    {
        /// <summary>
        /// Holds at most one item per ID, because AddArticle merges repeats. The order of insertion
        /// is also the order of the output.
        /// </summary>
        private List<ArticleListItem> articleItems;

        public ArticleDisplayTextConcatenator()
        {
            this.articleItems = new List<ArticleListItem>();
        }

        /// <summary>
        /// Returns the object the list actually holds: the earlier item when the ID repeats,
        /// otherwise the argument itself. For example, adding two items with ID 5 and quantity 1
        /// leaves a single item with quantity 2.
        /// </summary>
        public ArticleListItem AddArticle(ArticleListItem item)
        {
            ArticleListItem match = GetArticleMatchingID(item);
            if (match != null)
            {
                match.Quantity += item.Quantity;
                return match;
            }
            else
            {
                this.articleItems.Add(item);
            }
            return item;
        }

        public ArticleListItem AddArticle(int id, string name, string displayName, PropertyValueCollection article)
        {
            ArticleListItem item = new ArticleListItem(id, name, displayName, article);
            return AddArticle(item);
        }

        /// <summary>
        /// Scans the list in order and returns the first item with the same ID, or null when none
        /// matches.
        /// </summary>
        private ArticleListItem GetArticleMatchingID(ArticleListItem itemToMatch)
        {
            ArticleListItem ret = null;
            foreach (ArticleListItem item in this.articleItems)
            {
                if (item.ID == itemToMatch.ID)
                {
                    ret = item;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Uses ", " between parts and prefixes quantities. For example, "Foot" with quantity 2 and
        /// "Knee" with quantity 1 give "2x Foot, Knee".
        /// </summary>
        public string GetConcatenatedDisplayText()
        {
            return GetConcatenatedDisplayText(", ", true);
        }
        
        public string GetConcatenatedDisplayText(string delimiter, bool prependQuantitiesForDuplicates)
        {
            string ret = "";
            string thisOneText;
            foreach (ArticleListItem item in this.articleItems)
            {
                thisOneText = "";
                if (item.DisplayText != null && item.DisplayText != "")
                {
                    // Items with a quantity of zero or less add nothing, and they do not produce a
                    // stray delimiter.
                    if (item.Quantity > 0)
                    {
                        if (item.Quantity > 1 && prependQuantitiesForDuplicates != false)
                        {
                            thisOneText = item.Quantity.ToString() + "x " + item.DisplayText;
                        }
                        else
                        {
                            thisOneText = item.DisplayText;
                        }
                    }
                    if(thisOneText != "")
                    {
                        // The delimiter goes only between non-empty parts, so the result never
                        // starts or ends with one. An empty list gives "".
                        if (ret == "")
                        {
                            ret = thisOneText;
                        }
                        else
                        {
                            ret = ret + delimiter + thisOneText;
                        }
                    }
                }
            }

            return ret;
        }
    }
}
