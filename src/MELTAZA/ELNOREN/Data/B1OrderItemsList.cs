/*
 * Builds a list of article-name and quantity pairs from the rows of a DataTable, and rebuilds it
 * whenever a table is given to the constructor or to SourceTable. A table that is null or lacks
 * either expected column leaves the list as it was, which is null if no valid table was ever
 * given.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;


namespace MELTAZA.ELNOREN.Data
{
    public class B1OrderableItem
    {
        private string articleName;
        private int quantity;

        public string ArticleName
        {
            get { return articleName; }
            set { articleName = value; }
        }
        public int Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }
    }

    public class B1OrderItemsList
    {
        private DataTable sourceTable;
        private List<B1OrderableItem> b1OrderableItems;

        public B1OrderItemsList(DataTable sourceTable)
        {
            this.sourceTable = sourceTable;
            GenerateOrderableItemList();
        }

        public DataTable SourceTable
        {
            get { return sourceTable; }
            set
            {
                sourceTable = value;
                GenerateOrderableItemList();
            }
        }
        public List<B1OrderableItem> B1OrderableItems
        {
            get { return b1OrderableItems; }
            // A list assigned here is replaced on the next SourceTable assignment that holds both
            // columns.
            set { b1OrderableItems = value; }
        }

        private void GenerateOrderableItemList()
        {
            if (sourceTable != null &&
                sourceTable.Columns.Contains("ItemArticleNumber") &&
                sourceTable.Columns.Contains("ItemDefaultQuantity"))
            {
                b1OrderableItems = new List<B1OrderableItem>();

                B1OrderableItem b1OrderableItem;
                foreach (DataRow dataRow in sourceTable.Rows)
                {
                    b1OrderableItem = new B1OrderableItem();
                    // A DBNull or non-string cell gives a null ArticleName rather than an error.
                    b1OrderableItem.ArticleName = dataRow["ItemArticleNumber"] as string;
                    // Unboxing throws InvalidCastException for DBNull or any non-int column type,
                    // such as long or decimal.
                    b1OrderableItem.Quantity = (int)dataRow["ItemDefaultQuantity"];

                    b1OrderableItems.Add(b1OrderableItem);
                }
            }
        }
    }
}
