/*
 * Holds one article's ID, name, display text, property collection and quantity. Both constructors
 * set the quantity to 1. CompareTo orders items by display text, then name, then ID. Equals
 * compares display text, name, ID and the article reference, and GetHashCode XORs the hashes of
 * those same four fields. Quantity takes no part in ordering, equality or hashing, so two items
 * that differ only in count compare and hash alike.
 */
using System;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Data
{
    /// <summary>
    /// For use in by ObjectListView, which uses summary information via external formatting routines and thus cannot
    /// be shown in a simple data grid
    /// </summary>
    public class ArticleListItem : IComparable
    {
        private int id;
        private string name;
        private string displayText;
        private PropertyValueCollection article;
        /// <summary>
        /// Starts at 1 so that a new item counts once. ArticleDisplayTextConcatenator adds to this
        /// value when an ID repeats.
        /// </summary>
        private int quantity;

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
            get { return id; }
            set { id = value; }
        }
        
        public int Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string DisplayText
        {
            get { return displayText; }
            set { displayText = value; }
        }

        public PropertyValueCollection Article
        {
            get { return article; }
            set { article = value; }
        }

        #region IComparable Members

        /// <summary>
        /// Sorts by display text first, then name, then ID. For example, two items with display
        /// text "A" and names "x" and "y" compare by name and give a negative result. The type
        /// check is exact, so an object of any other type, including a subclass, throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            int ret = 0;
            if (obj.GetType() == typeof(ArticleListItem))
            {
                ArticleListItem li = (ArticleListItem)obj;
                ret = displayText.CompareTo(li.DisplayText);
                if (ret == 0)
                {
                    ret = name.CompareTo(li.name);
                    if (ret == 0)
                    {
                        ret = id.CompareTo(li.ID);
                    }
                }
            }
            else
                { throw new ArgumentException("The comparison object is of the wrong type - it should be of type 'ArticleListItem'", "obj"); }
            return ret;
        }

        #endregion

        /// <summary>
        /// A null display text, name or article is skipped rather than hashed. Because Equals
        /// checks the same fields, items that are equal produce the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            int ret = id.GetHashCode();
            if (displayText != null)
            {
                ret ^= displayText.GetHashCode();
            }
            if (name != null)
            {
                ret ^= name.GetHashCode();
            }
            if (article != null)
            {
                ret ^= article.GetHashCode();
            }
            return ret;
        }

        /// <summary>
        /// Article is compared by reference with ==, so two separately built collections with the
        /// same values count as different. A null obj or one of another type is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool ret = true;
            if (obj != null && obj.GetType() == typeof(ArticleListItem))
            {
                ArticleListItem li = (ArticleListItem)obj;
                ret = displayText == li.DisplayText;
                if (ret)
                {
                    ret = name == li.name;
                    if (ret)
                    {
                        ret = id == li.ID;
                        if (ret)
                        {
                            ret = article == li.Article;
                        }
                    }
                }
            }
            else
                { ret = false; }
            return ret;
        }
    }
}
