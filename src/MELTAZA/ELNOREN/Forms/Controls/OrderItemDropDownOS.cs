using System.Windows.Forms;
using System.ComponentModel;

namespace MELTAZA.ELNOREN.Forms.Controls
{
    /// <summary>
    /// An Option Selector OrderItem that will create multiple items
    /// based on the result of a query put to OptionSelector.
    /// </summary>
    public class OrderItemDropDownOS : OrderItemQuantityDropDown
    {
        private Data.OptionSelectorHandler osHandler;
        private Data.PropertyValueCollection criteria;
        private Data.PropertyValueCollection fallbackCriteria;
        private Data.PropertyValueCollection requiredProperties;
        private string osProductName;
        private string osComponentName;
        private string nameKey;
        private string descriptionKey;
        private string prettyDescriptionKey = "";
        private string orderItemKey;
        private string extendedNameKey;
        private System.ComponentModel.Container components;
        private Data.IArticleNameExtender articleNameExtender;
        private string fallbackNote = "";
        /// <summary>
        /// The designer expects to be able to instantiate this control
        /// with only a default (no parameter) constructor.
        /// This will be used only to show an example in the designer window.
        /// </summary>
        public OrderItemDropDownOS()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Convenience overload with no name extension: the extended name key is empty and the
        /// extender is null, so GetArticleDetails always keeps the plain article name.
        /// </summary>
        public OrderItemDropDownOS(
            Data.OptionSelectorHandler osHandler,
            string osProductName,
            string osComponentName,
            Data.PropertyValueCollection criteria,
            Data.PropertyValueCollection requiredProperties,
            string nameKeyProperty,
            string descriptionKeyProperty,
            string orderItemKeyProperty)
            :this(
                osHandler,
                osProductName,
                osComponentName,
                criteria,
                requiredProperties,
                nameKeyProperty,
                "",
                null,
                descriptionKeyProperty,
                orderItemKeyProperty)
        {

        }

        /// <summary>
        /// The actual constructor used to create an instance of this control
        /// with all control behavior parameters passed into the constructor.
        /// This allows the control to be used for any arbitrary query.
        /// </summary>
        /// <param name="osHandler">The OptionSelectorHandler that will be used for OS queries</param>
        /// <param name="osProductName">The OptionSelector Product Context that the query will be run against</param>
        /// <param name="osComponentName">The OptionSelector Component Context that the query will be run against</param>
        /// <param name="criteria">The query to send to OptionSelector.</param>
        /// <param name="extendedNameKeyProperty">
        /// the property name from the query results that will be used to extend the name retrieved with nameKeyProperty
        /// </param>
        /// <param name="articleNameExtender">
        /// The object used to extend the article names in the results of the query. Will be called each time the
        /// results are parsed.
        /// </param>
        /// <param name="nameKeyProperty">The property name from the query results that will be used in the DropDown as the name to display for the result set</param>
        /// <param name="descriptionKeyProperty">The property name from the query results that will be used in the DropDown as the descript to display for the result set</param>
        /// <param name="orderItemKeyProperty">The property name from the query results that will be used in the DropDown as the order key to display for the result set</param>
        public OrderItemDropDownOS(
            Data.OptionSelectorHandler osHandler, 
            string osProductName, 
            string osComponentName, 
            Data.PropertyValueCollection criteria,
            Data.PropertyValueCollection requiredProperties, 
            string nameKeyProperty, 
            string extendedNameKeyProperty, 
            Data.IArticleNameExtender articleNameExtender, 
            string descriptionKeyProperty,
            string orderItemKeyProperty)
            : base("", "")
        {
            // The base is built with empty strings; the real key, name and description come from
            // each query result when the list is populated.
            InitializeComponent();
            this.osHandler = osHandler;
            this.criteria = criteria;
            this.requiredProperties = requiredProperties;
            this.osProductName = osProductName;
            this.osComponentName = osComponentName;
            this.nameKey = nameKeyProperty;
            this.extendedNameKey = extendedNameKeyProperty;
            this.articleNameExtender = articleNameExtender;
            this.descriptionKey = descriptionKeyProperty;
            this.orderItemKey = orderItemKeyProperty;
        }

        /// <summary>
        /// Designer generated code
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The extender is only released, not disposed, because it was supplied by the caller.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (articleNameExtender != null)
                {
                    articleNameExtender = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Designer generated InitializeComponent
        private void InitializeComponent()
        {
            this.Name = "OrderItemDropDownOS";
        }
        #endregion

        /// <summary>
        /// Runs OptionSelector.performQuery using the criteria, requiredProperties sent on control creation.
        /// </summary>
        /// <returns>The number of results returned from OptionSelector</returns>
        public int RefreshQuery()
        {
            // Add the Article names to the DropDown
            PopulateItems();


            // The count covers fallback results too, so a caller cannot tell from it which query
            // supplied the items.
            return OrderableItems.Count;
        }

        /// <summary>
        /// The OptionSelector query will be performed and the list of results will be
        /// added to the drop down list. Extended article names will be used to describe each entry.
        /// If there are no results, and a fallback query was specified (see FallbackCriteria) the
        /// fallback query will also be performed with the results appended to the dropdown option list.
        /// </summary>
        private void PopulateItems()
        {
            // Empty out everything that is in the list
            ClearOrderableItems();

            //perform the quersy against OptionSelector
            Data.OSArticleQueryResultSet queryResults = osHandler.Engine.performQuery(criteria, requiredProperties, osProductName, osComponentName);

            //clear any notes that may be in he control
            InlineNotes = "";
            //if there were no results from the query, check if there is a fallback query
            //to run, if so run it and append those results.
            if (queryResults.ResultCount == 0)
            {
                // With no fallback criteria the empty result set is kept, so the list stays empty
                // but the fallback note is still shown.
                if (fallbackCriteria != null)
                {
                    //performa fallback query
                    queryResults = osHandler.Engine.performQuery(fallbackCriteria, requiredProperties, osProductName, osComponentName);
                }
                // The note is set whenever the first query found nothing, whether or not the
                // fallback query returns results.
                InlineNotes = FallbackNote;
            }
            
            // Checked again because queryResults may now hold the fallback results; an empty
            // fallback leaves the list empty.
            if (queryResults.ResultCount > 0)
            {
                //tell the engine to decode the article names for the results
                osHandler.SetArticleDisplayNames(queryResults.QueriedArticles);
                //go through each result and grab the details from the results
                foreach (Data.PropertyValueCollection article in queryResults.QueriedArticles)
                {
                    // Each result collection is kept on the item as its associated data, which
                    // lets RefreshDescriptions recompute the text later without a new query.
                    string articleName, articleDescription, articleKey,prettyDescription;
                    GetArticleDetails(article, out articleName, out articleDescription, out prettyDescription, out articleKey);

                    //add the article to the list of products available for ordering.
                    AddOrderableListItem(articleName, articleDescription, article, prettyDescription, articleKey);
                }
            }
            // Called even when nothing was added, so the cleared list and the new note are laid
            // out.
            LayoutText();
        }

        /// <summary>
        /// This will perform a repopulation of each of its option lists.
        /// </summary>
        public void RefreshDescriptions()
        {
            // Only items whose associated data is a PropertyValueCollection are updated; any other
            // items keep their current text.
            foreach (OrderableListItem orderableListItem in OrderableItems)
            {
                if (orderableListItem.AssociatedData != null && orderableListItem.AssociatedData is Data.PropertyValueCollection)
                {
                    Data.PropertyValueCollection results = (Data.PropertyValueCollection)orderableListItem.AssociatedData;
                    string articleName, articleDescription, articleKey, prettyDescription;
                    GetArticleDetails(results, out articleName, out articleDescription, out prettyDescription, out articleKey);

                    //Make sure the order properties are correct.
                    orderableListItem.Key = articleKey;
                    orderableListItem.Description = articleDescription;
                    orderableListItem.Name = articleName;
                    orderableListItem.PrettyDescription = prettyDescription;
                }
            }
            // The labels depend on the item text just changed, so layout must follow the updates.
            LayoutText();
        }

        /// <summary>
        /// Extracts the name of the article, a description of the article, and the article number from an article property collection.
        /// Uses the article name extender and nameKey to determine the article name values.
        /// </summary>
        /// <param name="article">The results to extract data from</param>
        /// <param name="articleName">The value of the articleName key or the extended article name</param>
        /// <param name="articleDescription">The value of the description key</param>
        /// <param name="articleKey">The value of the orderItem key</param>
        private void GetArticleDetails(Data.PropertyValueCollection article, out string articleName, out string articleDescription, out string prettyDescription, out string articleKey)
        {
            //get some details about this product from its attributes
            articleName = (string)article[NameKey].getFirstValueOrDefault("");
            // The description and key lookups are not guarded by propertyExists, unlike the pretty
            // description, so these properties are expected in every result.
            articleDescription = (string)article[descriptionKey].getFirstValueOrDefault("");
            articleKey = (string)article[OrderItemKeyProperty].getFirstValueOrDefault("");
            // An empty key or a property missing from this article gives an empty pretty
            // description.
            if (!string.IsNullOrEmpty(PrettyDescriptionKey) && article.propertyExists(PrettyDescriptionKey))
            {
                prettyDescription = (string)article[PrettyDescriptionKey].getFirstValueOrDefault("");
            }
            else
            {
                prettyDescription = "";
            }

            // Stays empty unless the article is marked extensible and an extender is set, in which
            // case the plain name is kept below.
            string extendedArticleName = "";
            if(article.propertyExists("extensibleArticleNumber")
                && (bool)article["extensibleArticleNumber"].getFirstValueOrDefault(false)
                && articleNameExtender != null)
            {
                // The extender receives the plain name read above, so it works on the unextended
                // value.
                extendedArticleName = articleNameExtender.ExtendArticleName(OSProductName,
                    OSComponentName,
                    article.ElementName,
                    articleName);
            }

            //add a marker for what component this article is for
            if (!article.propertyExists("componentTypeName"))
            {
                // Writes into the result collection itself; because that collection is the item's
                // associated data, the marker stays on it for later readers.
                article.Add("componentTypeName", osComponentName);
            }

            


            //if the articleName has not been extended then use the normally found article name.
            if (extendedArticleName != null && extendedArticleName != "")
            {
                // A null or empty result from the extender falls back to the plain article name.
                articleName = extendedArticleName;
            }
        }

#region Properties

        /// <summary>
        /// The query used to retrieve query results from OptionSelector
        /// </summary>
        public Data.PropertyValueCollection Criteria
        {
            get { return criteria; }
            set { criteria = value; }
        }

        /// <summary>
        /// The required properties list used to OptionSelector
        /// </summary>
        public Data.PropertyValueCollection RequiredProperties
        {
            get { return requiredProperties; }
            set { requiredProperties = value; }
        }

        /// <summary>
        /// The OptionSelectorHandler used to retrieve query results from OptionSelector
        /// </summary>
        public Data.OptionSelectorHandler OSHandler
        {
            get { return osHandler; }
            set { osHandler = value; }
        }

        /// <summary>
        /// The OptionSelectore Product Group name
        /// </summary>
        public string OSProductName
        {
            get { return osProductName; }
            set { osProductName = value; }
        }

        /// <summary>
        /// The OptionSelector Component Group name
        /// </summary>
        public string OSComponentName
        {
            get { return osComponentName; }
            set { osComponentName = value; }
        }

        /// <summary>
        /// The property name that should be used to name an item of this drop down DropDownOS
        /// </summary>
        public string NameKey
        {
            get { return nameKey; }
            set { nameKey = value; }
        }

        /// <summary>
        /// The property name to use to get the orderItem key for the chosen entry in this DropDownOS
        /// </summary>
        public string OrderItemKeyProperty
        {
            get { return orderItemKey; }
            set { orderItemKey = value; }
        }

        /// <summary>
        /// The string to display under the control when the query results are empty and a fallback note exists.
        /// </summary>
        public string FallbackNote
        {
            get { return fallbackNote; }
            set { fallbackNote = value; }
        }

        /// <summary>
        /// The query to execute on OptionSelector if the original query returns zero results.
        /// </summary>
        public Data.PropertyValueCollection FallbackCriteria
        {
            get { return fallbackCriteria; }
            set { fallbackCriteria = value; }
        }

        /// <summary>
        /// The value or key of the value used to extract a longer description of the 
        /// component type (ie. color names etc...)
        /// </summary>
        public string PrettyDescriptionKey
        {
            get { return prettyDescriptionKey; }
            set { prettyDescriptionKey = value; }
        }

#endregion
    }
}
