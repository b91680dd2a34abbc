/*
 * Collects article entries and turns them into one joined display string, merging entries that
 * share an ID. Each ArticleListItem holds an ID, name, display text, property collection and a
 * quantity that starts at 1. ArticleDisplayTextConcatenator keeps the items in insertion order.
 * Adding an item whose ID is already listed adds its quantity to the listed item instead of
 * storing it. GetConcatenatedDisplayText then walks the list, skipping blank or non-positive
 * entries and optionally prefixing counts. The item's comparison and equality members are not used
 * by the concatenator.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Serialize;
using MELTAZA.ELNOREN.Data.Articles.Calculation;
using MELTAZA.ELNOREN.Data.Articles;
using MELTAZA.ELNOREN.Data.Articles.Rule;
using COMOBCommon;


namespace MELTAZA.ELNOREN.Data
{
    //------------------ The reason for this class is that we would like to gather "article concatenated display texts" 
    //------------- into one "identical entry", when trying to concatenate the texts for multiple similar articles.
    //------------- EXAMPLE:   1 window x 5, 1 window x 3,  becomes "2 windows".  
    //------------- EXAMPLE 2: 9S 0.5 x 5, 9S 0.5 x 2  becomes  "9S 0.5 x 7" 
    public class ArticleListItem : IComparable
    {
        int id;
        string name;
        string displayText;
        PropertyValueCollection article;
        /// <summary>
        /// Starts at 1 in both constructors. AddArticle raises it when items with the same ID are
        /// merged, and GetConcatenatedDisplayText drops the item when it is zero or below.
        /// </summary>
        int quantity;

        public ArticleListItem()
        {
            this.id = 0;
            this.name = "";
            this.displayText = "";
            this.article = null;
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
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        public int Quantity
        {
            get
            {
                return this.quantity;
            }
            set
            {
                this.quantity = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public string DisplayText
        {
            get
            {
                return displayText;
            }
            set
            {
                displayText = value;
            }
        }
        public PropertyValueCollection Article
        {
            get
            {
                return article;
            }
            set
            {
                article = value;
            }
        }

        /// <summary>
        /// Orders by display text, then name, then ID, so items with the same text sort next to
        /// each other. The check needs the exact type, so a subclass instance also throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;

            if (obj.GetType() == typeof(ArticleListItem))
            {
                ArticleListItem item = (ArticleListItem)obj;

                result = this.displayText.CompareTo(item.DisplayText);

                // Compare name or id for unique identification if display text is similar
                if (result == 0)
                {
                    result = this.name.CompareTo(item.name);
                    if (result == 0)
                    {
                        result = this.id.CompareTo(item.ID);
                    }
                }
            }
            else
            {
                throw (new ArgumentException("The comparison object is of the wrong type - it should be of type 'ArticleListItem'", "obj"));
            }

            return result;
        }

        /// <summary>
        /// XORs the ID hash with the hashes of whichever text fields and article are non-null.
        /// Quantity is left out, matching Equals, so merging quantities never changes an item's
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = this.id.GetHashCode();

            if (this.displayText != null)
            {
                hashCode = hashCode ^ this.displayText.GetHashCode();
            }
            if (this.name != null)
            {
                hashCode = hashCode ^ this.name.GetHashCode();
            }
            if (this.article != null)
            {
                hashCode = hashCode ^ this.article.GetHashCode();
            }
            return hashCode;
        }

        public override bool Equals(Object obj)
        {
            bool result = true;

            // A null argument, or one of any other type, including a subclass, is not equal.
            if (obj != null && obj.GetType() == typeof(ArticleListItem))
            {
                ArticleListItem item = (ArticleListItem)obj;

                result = (this.displayText == item.DisplayText);

                // Compare name or id for unique identification if display text is similar
                if (result == true)
                {
                    result = (this.name == item.name);
                    if (result == true)
                    {
                        result = (this.id == item.ID);

                        if (result == true)
                        {
                            // Casting to object forces a reference comparison, so two distinct
                            // collections with equal contents still make the items unequal.
                            result = ((object)this.article == (object)item.Article);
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


    }


    public class ArticleDisplayTextConcatenator
    {
        List<ArticleListItem> articleItems;

        public ArticleDisplayTextConcatenator()
        {
            this.articleItems = new List<ArticleListItem>();
        }

        /// <summary>
        /// Matching is by ID only, not by text. On a match the passed item is discarded after its
        /// quantity is added, and the earlier item's name and text stay. Example: adding ID 7
        /// "window" with quantity 1, then ID 7 "door" with quantity 2, leaves one entry "window"
        /// with quantity 3.
        /// </summary>
        public ArticleListItem AddArticle(ArticleListItem item)
        {
            ArticleListItem matchedArticleItem;

            matchedArticleItem = GetArticleMatchingID(item);
            if (matchedArticleItem != null)
            {
                matchedArticleItem.Quantity += item.Quantity;
                return matchedArticleItem;
            }
            else
            {
                this.articleItems.Add(item);
                return item;
            }
        }

        public ArticleListItem AddArticle(int id, string name, string displayName, PropertyValueCollection article)
        {
            // The new item has quantity 1, so each call through this overload counts one unit
            // toward a merged entry.
            ArticleListItem item = new ArticleListItem(id, name, displayName, article);

            return this.AddArticle(item);
        }

        /// <summary>
        /// This is a linear scan that returns the first hit. Because AddArticle never stores a
        /// second item with a listed ID, at most one can match.
        /// </summary>
        private ArticleListItem GetArticleMatchingID(ArticleListItem itemToMatch)
        {
            ArticleListItem matchedItem = null;

            foreach (ArticleListItem item in articleItems)
            {
                if (item.ID == itemToMatch.ID)
                {
                    matchedItem = item;
                    break;
                }
            }

            return matchedItem;
        }

        public string GetConcatenatedDisplayText()
        {
            // Uses a comma and space between entries and prefixes counts above 1.
            return GetConcatenatedDisplayText(", ", true);
        }

        // Why do we need this quantity stuff:  Because we want to display the 3 axels from one close wagon in the display texts
        // There might not be 3 identical articles  - but the quantity variale with then be 3, thus we can display 3 times the displaytext
        public string GetConcatenatedDisplayText(string delimiter, bool prependQuantitiesForDuplicates)
        {
            string displayText = "";
            string subText;

            foreach (ArticleListItem item in this.articleItems)
            {
                subText = "";
                // Entries with null or empty text contribute nothing even when their quantity is
                // high. Skipping them here also keeps stray delimiters out of the result.
                if (item.DisplayText != null && item.DisplayText != "")
                {
                    if (item.Quantity > 0)
                    {
                        // Example: "window" with quantity 2 and "9S 0.5" with quantity 1 give "2x
                        // window, 9S 0.5". With the flag false they give "window, 9S 0.5".
                        if (item.Quantity > 1 && prependQuantitiesForDuplicates != false)
                        {
                            subText = item.Quantity.ToString() + "x " + item.DisplayText;
                        }
                        else
                        {
                            subText = item.DisplayText;
                        }
                    }
                    // subText stays empty when quantity is zero or negative, so such items are
                    // skipped.
                    if (subText != "")
                    {
                        // The delimiter is only placed between parts, so the result never starts
                        // or ends with one. An empty list, or all skipped items, yields "".
                        if (displayText == "")
                        {
                            displayText = subText;
                        }
                        else
                        {
                            displayText = displayText + delimiter + subText;
                        }
                    }
                }
            }
            return displayText;
        }

    }



}
