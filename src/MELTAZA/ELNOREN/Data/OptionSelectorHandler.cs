using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// OptionSelectorHandler provides an (optional) abstraction
	/// layer for the GUI developer to expedite integration
	/// of the OptionSelector into their project. This class is not
	/// necessary to use the OptionSelector, but is provided as
	/// a time saving device to perform common and complicated
	/// tasks. This class provides the GUI developer with support
	/// for the following 
	///		<list type="bullet|number|table">
	///			<item>
	///				<term>Querying the Engine and populating OptionSelector combo
	///					  boxes. This class eliminates almost all the COM handling
	///					  normally required for querying the engine and parsing of
	///					  the responses, since the engine returns a non standard
	///					  Variant.
	///				</term>
	///			</item>
	///			<item>
	///				<term>Setting country ID.</term>
	///			</item>						
	///			<item>
	///				<term>Selecting text display language.</term>
	///			</item>
	///			<item>
	///				<term>Removing unqueryable properties.</term>
	///			</item>
	///			<item>
	///				<term>Retrieving article information.
	///				</term>
	///			</item>
	///		</list>
	/// 
	///	</summary>
	public class OptionSelectorHandler
	{
        /// <summary>
        /// Every query goes through this engine; it is given in the constructor and can be replaced
        /// through Engine.
        /// </summary>
        private IOptionSelectorQueryable osEngine;
        /// <summary>
        /// The three caches are keyed by catalogue code and are rebuilt by each
        /// RetrieveAllDisplayNames call; they stay null until the first call.
        /// </summary>
        private Hashtable displayNameCache;
        private Hashtable prettyDisplayNameCache;
        private Hashtable umbrellaArticleNumberCache;
        // OptionSelectorHandler supports only English, but can be inherited to provide support for other languages
        private string language = "English";

		#region Constructors and Destructors

		/// <summary>
		/// Creates an OptionSelectorHandler to provide facilities to drive the
		/// OptionSelector engine.
		/// </summary>
		/// <param name="osEngine">Pointer to an effective engine.</param>
        public OptionSelectorHandler(IOptionSelectorQueryable osEngine)
        {
            this.osEngine = osEngine;
        }

        #endregion

        /// <summary>
        /// Populates a combo box with the contents of an array of articles that return results from a query.
        /// This method is designed to populate an OptionSelector GUI static combo (in contrast to a dynamic combo). The list of articles in articles is filtered the minimum
        /// required to provide the correct article for the set of options the end-user has selected.
        /// </summary>
        /// <param name="whichCombo">Reference to the GUI static combo to populate.</param>
        /// <param name="articles">ArrayList of articles that results from the last query.</param>
        /// <param name="displayKey">Property to use for combo item's display text, normally "briefDisplayName".</param>
        public static void PopulateCombo(ComboBox whichCombo, ArrayList articles, string displayKey)
        {
            // The combo shows ArticleListItem.DisplayText and uses ID as the value.
            whichCombo.DisplayMember = "DisplayText";
            whichCombo.ValueMember = "ID";
            PropertyValueCollection collection;
            ArticleListItem listItem;
            // Items are appended and the combo is not cleared here; the instance PopulateCombo
            // clears it first.
            foreach (object article in articles)
            {
                // Every article must hold id, name and displayKey; a missing property stops the
                // loop partway, leaving the combo partly filled.
                collection = (PropertyValueCollection)article;
                listItem = new ArticleListItem();
                // Iterate through the article's attributes and populate
                // the corresponding values
                listItem.ID = Convert.ToInt32(collection["id"].firstValue);
                listItem.Name = collection["name"].firstValue.ToString();
                listItem.DisplayText = collection[displayKey].firstValue.ToString().TrimEnd();
                listItem.Article = collection;
                
                // Add the populated combo list item to the combo
                whichCombo.Items.Add(listItem);
            }
        }

        /// <summary>
        /// Selects the first ArticleListItem whose Name equals articleName, comparing
        /// case-sensitively; returns false and leaves the selection unchanged if none matches.
        /// </summary>
        public static bool SelectArticleInCombo(ComboBox whichCombo, string articleName)
        {
            ArticleListItem article;
            foreach (object listItem in whichCombo.Items)
            {
                // Uses an exact type match, so subclasses of ArticleListItem are skipped.
                if (listItem.GetType().Equals(typeof(ArticleListItem)))
                {
                    article = (ArticleListItem)listItem;
                    if (articleName == article.Name)
                    {
                        // Overwrite any existing selection
                        whichCombo.SelectedItem = article;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same as the name overload, but matches on ID.
        /// </summary>
        public static bool SelectArticleInCombo(ComboBox whichCombo, int articleID)
        {
            ArticleListItem article;
            foreach (object listItem in whichCombo.Items)
            {
                if (listItem.GetType().Equals(typeof(ArticleListItem)))
                {
                    article = (ArticleListItem)listItem;
                    if (articleID == article.ID)
                    {
                        // Overwrite any existing selection
                        whichCombo.SelectedItem = article;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Set displayed language to preferred language. If the
        /// preferred language is not supported, defalt to English.
        /// </summary>
        /// <param name="language">
        /// Preferred display language to use for catalogue description, tool tip, etc.
        /// </param>
        public void SelectTextDisplayLanguage(string language)
        {            
            SelectTextDisplayLanguage(language, "English");
        }

        /// <summary>
        /// Set displayed language to preferred language. If the
        /// preferred language is not supported, defalt to specified
        /// fallback language.
        /// </summary>
        /// <param name="displayLanguage">
        /// Preferred display language to use for catalogue description, tool tip, etc.
        /// </param>
        /// <param name="fallbackLanguage">
        /// Fallback display language to use for catalogue description, tool tip, etc.
        /// </param>
        public void SelectTextDisplayLanguage ( string displayLanguage, string fallbackLanguage )
        {
            // A language counts as supported only if the engine has a displayName_<language>
            // property.
            if ( osEngine.CheckPropertyExists("displayName_" + displayLanguage ) )
            {
                language = displayLanguage;
            }
            else
            {
                language = fallbackLanguage;
            }
        }

        /// <summary>
        /// Remove unqueryable properties of a supplied PropertyValueCollection. This is useful to do when the contents
        /// of a run-time edited assembly are passed into a query as criteria. The source META-INF.xml from a catalogue package
        /// specifies properties that are unqueryable. This method invokes the corresponding method of the engine.
        /// </summary>
        /// <param name="properties">
        /// A reference to a valid PropertyValueCollection. By the end of this method, the PropertyValueCollection
        /// will not contain any unqueryable properies.
        /// </param>
        public void RemoveUnqueryableProperties(PropertyValueCollection properties)
        {
            // Goes through the Engine property, so a replaced engine is used.
            Engine.RemoveUnqueryableProperties(properties);
        }

        /// <summary>
        /// Get currently selected option in a combo. Combo items must be of type ArticleListItem.
        /// </summary>
        /// <param name="whichCombo">Combo to read the selection from.</param>
        public static ArticleListItem GetSelectedArticleInCombo(ComboBox whichCombo)
        {
            // A null selection, or an item that is not an ArticleListItem, gives null.
            if (whichCombo.SelectedItem != null)
            {
                if (whichCombo.SelectedItem.GetType().Equals(typeof(ArticleListItem)))
                {
                    return (ArticleListItem)whichCombo.SelectedItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Get ID of selected combo item in a combo. Combo items must be of type ArticleListItem.
        /// </summary>
        public static int GetSelectedArticleID(ComboBox whichCombo)
        {
            ArticleListItem selectedArticle = GetSelectedArticleInCombo(whichCombo);
            if (selectedArticle != null)
            {
                return selectedArticle.ID;
            }
            // 0 means there is no selection, so an article whose ID is 0 cannot be told apart from
            // no selection.
            return (int)0;
        }

        /// <summary>
        /// Get name of selected combo item in a combo. Combo items must be of type ArticleListItem.
        /// </summary>
        public static string GetSelectedArticleName(ComboBox whichCombo)
        {
            ArticleListItem selectedArticle = GetSelectedArticleInCombo(whichCombo);
            if ( selectedArticle != null )
            {
                return selectedArticle.Name;
            }
            // An empty string means there is no selection.
            return "";
        }

        /// <summary>
        /// Clears the combo and queries with displayKey as a distinct, sorted property, so each
        /// display text appears once; returns false when nothing matched, leaving the combo empty.
        /// </summary>
        public bool PopulateCombo(ComboBox whichCombo, PropertyValueCollection criteria, PropertyValueCollection requiredProperties,
                                  string displayKey, string productName, string componentName, sortOrder order)
        {
            ArrayList articleArray;
            PropertyValueCollection requiredPropertiesList;
            // A null requiredProperties is replaced with an empty collection so displayKey can
            // still be added.
            if (requiredProperties == null)
            {
                requiredPropertiesList = new PropertyValueCollection();
            }
            else
            {
                requiredPropertiesList = requiredProperties;
            }

            // Clear the combo contents first
            whichCombo.Items.Clear ( );

            // Ensure that the required properties includes displayKey - if not, add it.
            if ( requiredPropertiesList.propertyExists ( displayKey ) )
            {
                PropertyValuePair existingDisplayKey = requiredPropertiesList[ displayKey ];
                // The caller's own collection is changed here: its displayKey entry becomes
                // distinct and takes this sort order.
                existingDisplayKey.distinct = true;
                existingDisplayKey.sortType = order;
            }
            else
            {
                PropertyValuePair newDisplayKey = requiredPropertiesList.Add ( displayKey, order );
                // Only unique entries are allowed
                newDisplayKey.distinct = true;
            }

            OSArticleQueryResultSet queryResult = osEngine.performQuery(criteria, requiredPropertiesList, productName, componentName, true);
            if (queryResult.ResultCount > 0)
            {
                articleArray = queryResult.QueriedArticles;
                PopulateCombo ( whichCombo, articleArray, displayKey );
                return true;
            } 
            return false;
        }

        /// <summary>
        /// True only if the SupportedCountries query finds at least one entry available in
        /// countryID; any query failure counts as not valid.
        /// </summary>
        public bool CheckCountryIDValid(string countryID)
        {
            bool ret = false;
            PropertyValueCollection criteria = new PropertyValueCollection();
            criteria.Add("availableIn", countryID);
            int lCount = 0;
            try
            {
                OSArticleQueryResultSet queryResult = (OSArticleQueryResultSet)Engine.performQuery(criteria, null, "Config", "SupportedCountries");
                lCount = queryResult.ResultCount;
            }
            catch
            {
                // If the query fails, the supportedcountries component
                // has not been included in catalogue
            }
            if (lCount > 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// The fallback is returned without being checked.
        /// </summary>
        public string FindValidCountryID(string preferredCountryID, string fallbackCountryID)
        {
            if (CheckCountryIDValid(preferredCountryID))
            {
                return preferredCountryID;
            }
            System.Console.WriteLine("Falling back to default countryID: " + fallbackCountryID + " (" + preferredCountryID + " not supported)");
            return fallbackCountryID;
        }

        public bool PopulateCombo(ComboBox whichCombo, PropertyValueCollection criteria, 
                                          string displayKey, string productName, string componentName, sortOrder order)
        {
            return PopulateCombo(whichCombo, criteria, null, displayKey, productName, componentName, order);
        }

        


        #region Property Access Methods
        /// <summary>
        /// Returns a string reference to the appropriate language property.
        /// </summary>
        public string CatalogueDescription
        {
            get
            {
                // These properties return only the language-qualified property name, such as
                // "catalogueDescription_English", and not a value.
                return "catalogueDescription_" + language;
            }
        }

        /// <summary>
        /// Returns a string reference to the appropriate language property.
        /// </summary>
        public string CatalogueNote
        {
            get
            {
                return "catalogueNote_" + language;
            }
        }

        /// <summary>
        /// Returns a string reference to the appropriate language property.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return "displayName_" + language;
            }
        }

        /// <summary>
        /// Returns a string reference to the appropriate language property.
        /// </summary>
        public string TooltipDescription
        {
            get
            {
                return "tooltipDescription_" + language;
            }
        }

        /// <summary>
        /// Returns a string reference to the appropriate language property.
        /// </summary>
        public string TooltipNote
        {
            get
            {
                return "tooltipNote_" + language;
            }
        }

        /// <summary>
        /// Returns a string reference to the appropriate language property.
        /// </summary>
        public string BriefDisplayName
        {	
            get
            {
                return "briefDisplayName_" + language;
            }
        }

        /// <summary>
        /// Returns a string reference to the appropriate language property.
        /// </summary>
        public string PrettyDisplayName
        {	
            get
            {
                return "prettyDisplayName_" + language;
            }
        }

        /// <summary>
        /// Pointer to effective engine implementation.
        /// </summary>
        public IOptionSelectorQueryable Engine
        {
            get
            {
                return this.osEngine;
            }
            set
            {
                this.osEngine = value;
            }
        }
        #endregion

        /// <summary>
        /// This method performs a query to gather the displayName of all top level assemblies
        /// (those that have parentPropertyName set to 'contents') in the catalogue. The results
        /// of this query are stored in an internal cache, ready for subsequent use in the
        /// SetArticleDisplayNames() method.
        /// </summary>
        /// <param name="displayNameKey">
        /// Refer to the appropriate members defined within this class (e.g. OptionSelectorHandler.BriefDisplayName).
        /// </param>
        public void RetrieveAllDisplayNames(string displayNameKey)
        {
            // An empty pretty key means the pretty-name cache stays empty.
            RetrieveAllDisplayNames(displayNameKey, "");
        }
        
        /// <summary>
        /// This method performs a query to gather the displayName and potentially prettyDisplayName of all top level assemblies
        /// (those that have parentPropertyName set to 'contents') in the catalogue. The results
        /// of this query are stored in an internal cache, ready for subsequent use in the
        /// SetArticleDisplayNames() method.
        /// </summary>
        /// <param name="displayNameKey">
        /// Refer to the appropriate members defined within this class (e.g. OptionSelectorHandler.BriefDisplayName).
        /// </param>
        /// <param name="prettyDisplayNameKey">
        /// Refer to the appropriate members defined within this class (e.g. OptionSelectorHandler.PrettyDisplayName).
        /// </param>
        public void RetrieveAllDisplayNames(string displayNameKey, string prettyDisplayNameKey)
        {
            // Declare in advance so that a length property can be checked on the PropertyValueCollection below
            OSArticleQueryResultSet queryResultSet = null;
            // Get display names in all languages, as we only read one from the cache at any time
            displayNameCache = new Hashtable();
            // The caches are replaced at the start, so a failed query leaves them empty rather
            // than holding the previous results.
            prettyDisplayNameCache = new Hashtable();
            umbrellaArticleNumberCache = new Hashtable();
            PropertyValueCollection requiredProperties = new PropertyValueCollection();
            requiredProperties.Add("catalogueCode");

            requiredProperties.Add(displayNameKey);

            if (!String.IsNullOrEmpty(prettyDisplayNameKey))
            {
                requiredProperties.Add(prettyDisplayNameKey);
            }
            requiredProperties.Add("umbrellaArticleNumber");

            int articlesFound = 0;
            try
            {
                // Null criteria queries every Catalogue/Info entry.
                queryResultSet = (OSArticleQueryResultSet)Engine.performQuery(null, requiredProperties, "Catalogue", "Info");
                articlesFound = queryResultSet.ResultCount;
            }
            catch
            {
                // No catalogue info found
            }
            if (articlesFound > 0)
            {
                int counter = 0;
                foreach (PropertyValueCollection article in queryResultSet.QueriedArticles)
                {
                    // Articles with no CatalogueCode get a placeholder key of "k" plus the row
                    // index, such as "k0" or "k1", so they do not collide with each other.
                    string catalogueCode = article["catalogueCode"].getFirstValueOrDefault("k" + counter++).ToString();

                    try
                    {
                        // Hashtable.Add throws on a duplicate key, so the first article with a
                        // given code wins and later ones are ignored.
                        displayNameCache.Add(
                            catalogueCode, article[displayNameKey].getFirstValueOrDefault(""));
                    }
                    catch (ArgumentException) 
                    {
                        // just ignore for some reason Add throws an exception when adding same key rather than overwriting
                    }

                    try
                    {
                        umbrellaArticleNumberCache.Add(
                            catalogueCode, article["umbrellaArticleNumber"].getFirstValueOrDefault(""));
                    }
                    catch (ArgumentException) 
                    {
                        // just ignore for some reason Add throws an exception when adding same key rather than overwriting
                    }

                    try
                    {
                        if (!String.IsNullOrEmpty(prettyDisplayNameKey))
                        {
                            prettyDisplayNameCache.Add(
                                catalogueCode, article[prettyDisplayNameKey].getFirstValueOrDefault(""));
                        }
                    }
                    catch (ArgumentException) 
                    {
                        // just ignore for some reason Add throws an exception when adding same key rather than overwriting
                    }
                }
            }
            
        }

        /// <summary>
        /// Gets an article's displayName for the current display language as selected by this.DisplayName, from an internal cache.
        /// The cache is populated from a call to RetrieveAllDisplayNames()
        /// </summary>
        /// <param name="catalogueCode">The catalogueCode of the article about which to get information.</param>
        /// <returns>The displayName for the specified article, or an empty string if not found.</returns>
        private string GetArticleDisplayName(string catalogueCode)
        {
            string displayName = "";
            if ((displayNameCache != null) && displayNameCache.ContainsKey(catalogueCode))
            {
                displayName = displayNameCache[catalogueCode].ToString();
            }
            return displayName;
        }

        /// <summary>
        /// Gets an article's prettyDisplayName for the current display language as selected by this.PrettyDisplayName, from an internal cache.
        /// The cache is populated from a call to RetrieveAllDisplayNames()
        /// </summary>
        /// <param name="catalogueCode">The catalogueCode of the article about which to get information.</param>
        /// <returns>The prettyDisplayName for the specified article, or an empty string if not found.</returns>
        private string GetArticlePrettyDisplayName(string catalogueCode)
        {
            string prettyDisplayName = "";
            if ((prettyDisplayNameCache != null) && prettyDisplayNameCache.ContainsKey(catalogueCode))
            {
                prettyDisplayName = prettyDisplayNameCache[catalogueCode].ToString();
            }
            return prettyDisplayName;
        }

        /// <summary>
        /// Gets an article's umbrellaArticleNumber from an internal cache.
        /// The cache is populated from a call to RetrieveAllDisplayNames()
        /// </summary>
        /// <param name="catalogueCode">The catalogueCode of the article about which to get information.</param>
        /// <returns>The umbrellaArticleNumber for the specified article, or an empty string if not found.</returns>
        private string GetUmbrellaArticleNumber(string catalogueCode)
        {
            string umbrellaArticleNumber = "";
            if ( (umbrellaArticleNumberCache != null) && umbrellaArticleNumberCache.ContainsKey(catalogueCode))
            {
                umbrellaArticleNumber = umbrellaArticleNumberCache[catalogueCode].ToString();
            }
            return umbrellaArticleNumber;
        }

        /// <summary>
        /// Sets (or adds if it didn't already exist) the 'displayName', 'prettyDisplayName' and 'umbrellaArticleNumber'
        /// properties in the supplied articles. The values for these properties are taken from an internal cache.
        /// Nested lists and assemblies are traversed recursively.
        /// <para>
        /// Note that the (string) type for the displayName value is simply replaced. To retrieve this value in another language
        /// use this.DisplayName, this.BriefDisplayName etc on the adjacent level. This method is optimised for when the GUI
        /// only supports one language at a time.
        /// </para>
        /// </summary>
        /// <param name="elements">The lists, assemblies and articles to update. All sub assemblies are also traversed.</param>
        public virtual void SetArticleDisplayNames( IEnumerable elements )
        {
            // Lists are traversed recursively; any other element is cast to
            // PropertyValueCollection and throws if it is some other type.
            if ( elements != null )
            {
                foreach ( object element in elements )
                {
                    if ( element is ArrayList)
                    {
                        SetArticleDisplayNames((ArrayList)element);
                    }
                    else if ( element is OBAssembly )
                    {
                        SetArticleDisplayNames((OBAssembly)element);
                    } 
                    else
                    {
                        SetArticleDisplayName((PropertyValueCollection)element);
                    }
                }
            }
            return;
        }
    
        /// <summary>
        /// Descends through nested assemblies; non-assembly contents must be
        /// PropertyValueCollections.
        /// </summary>
        private void SetArticleDisplayNames(OBAssembly assembly)
        {
            if (assembly != null)
            {
                foreach (object element in assembly.Contents)
                {
                    if (element is OBAssembly)
                    {
                        SetArticleDisplayNames((OBAssembly)element);
                    }
                    else
                    {
                        PropertyValueCollection article = (PropertyValueCollection)element;
                        SetArticleDisplayName(article);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Existing non-empty names are kept and only missing or empty ones are filled from the
        /// cache; umbrellaArticleNumber is only added, never overwritten. The lookup is
        /// "catalogueCode" with a lower-case c, while the cache was keyed from "CatalogueCode".
        /// </summary>
        private void SetArticleDisplayName(PropertyValueCollection article)
        {
            if (article.propertyExists("catalogueCode"))
            {
                if (!article.propertyExists("displayName"))
                {
                    article.Add("displayName", GetArticleDisplayName(article["catalogueCode"].getFirstValueOrDefault("").ToString()));
                }
                else if ((string)article["displayName"].getFirstValueOrDefault("") == "")
                {
                    article["displayName"].firstValue = GetArticleDisplayName(article["catalogueCode"].getFirstValueOrDefault("").ToString());
                }
                if (!article.propertyExists("prettyDisplayName"))
                {
                    article.Add("prettyDisplayName", GetArticlePrettyDisplayName(article["catalogueCode"].getFirstValueOrDefault("").ToString()));
                }
                else if ((string)article["prettyDisplayName"].getFirstValueOrDefault("") == "")
                {
                    article["prettyDisplayName"].firstValue = GetArticlePrettyDisplayName(article["catalogueCode"].getFirstValueOrDefault("").ToString());
                }
                if (!article.propertyExists("umbrellaArticleNumber"))
                {
                    article.Add("umbrellaArticleNumber", GetUmbrellaArticleNumber(article["catalogueCode"].getFirstValueOrDefault("").ToString()));
                }
            }
        }

        private static void SetArticleExtendedNames(
            string osProductName, IArticleNameExtender articleNameExtender, OBAssembly assembly )
        {
            if ( articleNameExtender != null )
            {
                foreach ( object element in assembly.Contents )
                {
                    if ( element is OBAssembly )
                    {
                        SetArticleExtendedNames( osProductName, articleNameExtender, (OBAssembly)element);
                    }
                    else
                    {
                        PropertyValueCollection article = (PropertyValueCollection)element;
                        SetArticleExtendedName( osProductName, articleNameExtender, article);
                    }
                }
            }
        }

        /// <summary>
        /// Sets extendedArticleNumber only when the extender returns a non-empty value that differs
        /// from articleNumber; otherwise any stale extendedArticleNumber is removed.
        /// </summary>
        private static void SetArticleExtendedName(
            string osProductName, IArticleNameExtender articleNameExtender, PropertyValueCollection article )
        {
            if ( articleNameExtender != null )
            {
                bool isExtensibleArticle = false;
                if ( article.propertyExists("extensibleArticleNumber"))
                {
                    isExtensibleArticle = (bool)article["extensibleArticleNumber"].getFirstValueOrDefault(false);
                }
                // Non-extensible articles, and those missing the required properties, are left
                // untouched.
                if (   ( isExtensibleArticle )
                    && ( article.propertyExists("articleNumber") )
                    && ( article.propertyExists("componentTypeName") ) )
                {
                    string productArticleName = article.ElementName;
                    string articleNumber = (string)article["articleNumber"].getFirstValueOrDefault("");
                    string componentTypeName = (string)article["componentTypeName"].getFirstValueOrDefault("");
                    string extendedArticleNumber = "";
                    if ( ( productArticleName != "" )
                        && ( articleNumber != "" ) 
                        && ( componentTypeName != "" ) )
                    {
                        extendedArticleNumber = articleNameExtender.ExtendArticleName( osProductName, componentTypeName, productArticleName, articleNumber );
                    }
                    if ( ( extendedArticleNumber != "" ) && ( extendedArticleNumber != articleNumber ) )
                    {
                        if ( article.propertyExists("extendedArticleNumber") )
                        {
                            article["extendedArticleNumber"].value = extendedArticleNumber;
                        }
                        else
                        {
                            article.Add ( "extendedArticleNumber", extendedArticleNumber );
                        }
                    }
                    else if ( article.propertyExists("extendedArticleNumber") )
                    {
                        article.Remove("extendedArticleNumber");
                    }
                }
            }
        }

        /// <summary>
        /// Elements of other types are silently skipped here, unlike in SetArticleDisplayNames.
        /// </summary>
        public static void SetArticleExtendedNames( string osProductName, IArticleNameExtender articleNameExtender, ArrayList assembliesAndArticles )
        {
            if ( ( articleNameExtender != null ) && ( assembliesAndArticles != null ) )
            {
                foreach ( object element in assembliesAndArticles )
                {
                    if ( element is OBAssembly )
                    {
                        SetArticleExtendedNames( osProductName, articleNameExtender, (OBAssembly)element);
                    }
                    else if ( element is PropertyValueCollection )
                    {
                        SetArticleExtendedName( osProductName, articleNameExtender, (PropertyValueCollection)element);
                    }
                    else if ( element is ArrayList )
                    {
                        SetArticleExtendedNames( osProductName, articleNameExtender, (ArrayList)element);
                    }
                }
            }
        }

        public static void SetArticleExtendedNames( string osProductName, IArticleNameExtender articleNameExtender, List<OBAssembly> assemblies )
        {
            if ( ( articleNameExtender != null ) && ( assemblies != null ) )
            {
                foreach ( OBAssembly assembly in assemblies )
                {
                    SetArticleExtendedNames( osProductName, articleNameExtender, assembly );
                }
            }
        }

        public static void SetArticleExtendedNames( string osProductName, IArticleNameExtender articleNameExtender, List<PropertyValueCollection> articles )
        {
            if ( ( articleNameExtender != null ) && ( articles != null ) )
            {
                foreach ( PropertyValueCollection article in articles )
                {
                    SetArticleExtendedName( osProductName, articleNameExtender, article );
                }
            }
        }
        
        /// <summary>
        /// Runs one query per component of the product and joins the results; an exception from any
        /// query propagates and discards the partial list.
        /// </summary>
        public List<PropertyValueCollection> QueryAllArticlesForProduct ( string productName, PropertyValueCollection criteria, PropertyValueCollection requiredProperties )
        {
            List<string> componentNames = Engine.GetComponentsBelongingToProduct( productName );
            List<PropertyValueCollection> ret = new List<PropertyValueCollection>();
            foreach ( string componentName in componentNames )
            {
                OSArticleQueryResultSet queryResult = Engine.performQuery ( criteria, requiredProperties, productName, componentName );
                foreach ( PropertyValueCollection article in queryResult.QueriedArticles )
                {
                    ret.Add( article );
                }
            }
            return ret;
        }

	}

}
