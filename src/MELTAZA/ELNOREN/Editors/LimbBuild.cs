#region ConfigureUsing
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;
#endregion

namespace MELTAZA.ELNOREN.Editors {
	/// <summary>
	/// Handles all the data processing for the non-visual side of a ComponentBuild CBO.
	/// </summary>
	public class LimbBuild{
		#region Constants
		private const double CLEARANCE_TOLERANCE_BELOW = 15.0;
		private double clearanceToleranceBelow = CLEARANCE_TOLERANCE_BELOW;
		private const double CLEARANCE_TOLERANCE_ABOVE = 15.0;
		private double clearanceToleranceAbove = CLEARANCE_TOLERANCE_ABOVE;
		#endregion

		#region Fields

		///<summary>
		/// Controls the pursuit of catalogue information retrieval by a child thread.
		///</summary>
		private bool abortCatalogueRetrieval;
		///<summary>
		/// The thread in which the retrieval of catalogue information is performed.
		/// Since an option selector hits the database many times when built this is a
		/// necessary enhancement for multiple selector boards.
		///</summary>
		private System.Threading.Thread catalogueInfoRetrievalThread;
		
		///<summary>
		/// Handler for iterative queries which considers rules when selecting articles
		/// from a catalogue based upon the pervasive attributes.
		///</summary>
		private OptionSelectorHandler osHandler;
		
		// <summary>
		// Tells the CBO/CBU whether the filters are currently allowing
		// non-valid items.
		// </summary>
		private bool showAll;
		
		///<summary>
		/// Holds the most recently selected item in a selector.
		///</summary>
		private object mostRecentlySelectedItem;

		///<summary>
		/// Holds the current state of all components as ComponentStatus objects.
		///</summary>
        private ArrayList allComponentsStatus;
        private ArrayList allComponentsDefaultSelectionOrder;
		
		///<summary>
		/// Whether the engine should deselect any item that conflicts with
		/// a recent change of other components.
		///</summary>
		///<remarks>A filter that has been deactivated by the user is always
		///included, while the rest are included only if this member is true</remarks>
		private bool deselectIncompatibleItems;

		///<summary>
		/// Whether the engine should deselect a component when the item may
		/// not fit under clearance, even when it is supported by another
		/// selected component.
		///</summary>
		private bool deselectItemsOutOfClearance;
		
		///<summary>
		/// Holds the connection codes for connectors which have already been queried.
		///</summary>
		private System.Collections.Hashtable queriedConnectors;
		
		///<summary>
		/// Holds the catalogue info for articles which have already been queried.
		///</summary>
		private System.Collections.Hashtable catalogueInfoCache;
		
		///<summary>
		/// Collection containing the set of general procedures not specific
		/// to any given component (such as bench alignment, packaging).
		///</summary>
		private ArrayList miscellaneousProcedures;
		
		// <summary>
		// Collection containing the articles which are accessories not specific
		// to any given component (such as accessory straps).
		// </summary>
		private ArrayList miscellaneousArticles;
		
		///<summary>
		/// Append interesting information to article name using
		/// keys found in article queries.
		///</summary>
		private IArticleNameExtender articleNameExtender;
		
		///<summary>
		/// The general procedure representing bench alignment, once queried.
		///</summary>
		private PropertyValueCollection benchAlignmentProcedure;
		
		///<summary>
		/// holds the liner name from the most recent query, used to
		/// determine if the query is still valid (is not valid after an accessory
		/// has been selected, all previously filtered items must be refiltered)
		/// </summary>
		private string queriedLinerName;
		
		///<summary>
		/// The liner which has been specified by the selector.
		///</summary>
		private string linerName;
		
		///<summary>
		/// The liner article which has been specified by the selector.
		///</summary>
		private PropertyValueCollection linerArticle;
		
		///<summary>
		/// holds the socket name from the most recent query, used to
		/// determine if the query is still valid (is not valid after an accessory
		/// has been selected, all previously filtered items must be refiltered)
		/// </summary>
		private string socketStyleName;
		
		///<summary>
		/// The socket which has been specified by the user for this build.
		///</summary>
		private string socketName;

		///<summary>
		/// The socket article which has been specified by the user for this build.
		///</summary>
		private PropertyValueCollection socketArticle;

		///<summary>
		/// The socket style article which has been specified by the user for this build.
		///</summary>
		private PropertyValueCollection socketStyleArticle;
		
		///<summary>
		/// holds the socket name from the most recent query, used to
		/// determine if the query is still valid (is not valid after an accessory
		/// has been selected, all previously filtered items must be refiltered)
		/// </summary>
		private string queriedSocketName;

		///<summary>
		/// holds the socket name from the most recent query, used to
		/// determine if the query is still valid (is not valid after an accessory
		/// has been selected, all previously filtered items must be refiltered)
		/// </summary>
		private string queriedSocketStyleName;
		
		///<summary>
		/// Helps to identify when the user knee should be queried.
		///</summary>
		private string queriedSide;
		
		///<summary>
		/// Whether the engine has expected a complete build from its selections a
		/// far.  Selections must be complete before accessories can be included.
		///</summary>
		private bool buildConnectsCompletely;
		
		///<summary>
		/// Whether to include the system heights in the output, to support later
		/// direct clearance calculations.
		///</summary>
		private bool getArticleSystemHeights;

		///<summary>
		/// Which side (left limb or right limb) should be built.
		///</summary>
		private string side;
		
		///<summary>
		/// Whether the side has been confirmed by the user.
		///</summary>
		private bool sideConfirmed;
		
		///<summary>
		/// The total clearance currently available
		///</summary>
		private double totalAvailableClearance;
		
		///<summary>
		/// Current count of attempts to select defaults from recursive
		/// calls, helps to determine which options to offer.
		///</summary>
		int defaultSelectionAttemptCount;

		///<summary>
		/// Which language to display names in.
		///</summary>
		private string language;

		///<summary>
		/// Key of the display name in the current language.
		///</summary>
		private string displayNameKey;

		///<summary>
		/// Key of the pretty display name in the current language.
		///</summary>
		private string prettyDisplayNameKey;

		///<summary>
		/// The mode the limb build is working in.
		///</summary>
		private Enums.ESMode esMode;

		///<summary>
		/// The countryID of the initial dataset.
		///</summary>
		private string countryID;

		///<summary>
		/// The filters that are used during component queries, by filter name.
		///</summary>
		private System.Collections.Hashtable filterDescriptions = new System.Collections.Hashtable();
		#endregion
		
		#region Constructors
		///<summary>
		/// LimbBuild constructor.
		///</summary>
		///<param name="osHandler">Handler for the option selector, to the database or to synoro, to perform catalogue / article
		/// queries.  Controls modes and catalogues for queries.</param>
		///<param name="language">Which language to display names in.  Must be one of art_configures Version table</param>
		public LimbBuild(
			OptionSelectorHandler osHandler,
			string language) {
			
			this.osHandler = osHandler;
            this.osHandler.SelectTextDisplayLanguage(language);
			this.countryID = "";
			this.showAll = false;
			
			this.allComponentsStatus = new ArrayList();

            this.allComponentsDefaultSelectionOrder = new ArrayList();

			this.queriedConnectors = new System.Collections.Hashtable();
			this.catalogueInfoCache = new System.Collections.Hashtable();
			this.socketName = "";
			this.socketStyleName = "";
			this.linerName = "";
			this.language = language;
			this.displayNameKey = this.osHandler.DisplayName;
			this.prettyDisplayNameKey = this.osHandler.PrettyDisplayName;
			this.deselectIncompatibleItems = true;
			this.deselectItemsOutOfClearance = true;
			this.InitComponentStatus();
			this.InitAdditionalComponentRequirements();
			// Display names are loaded once the component setup above is done.
			this.OSHandler.RetrieveAllDisplayNames(this.DisplayNameKey, this.PrettyDisplayNameKey);
			this.side = "l";
			this.sideConfirmed = true;
		}

		#endregion

		#region Methods

		///<summary>
		/// checks that the country-id is valid and sets it to the first entry in the
		/// list of valid country-ids otherwise
		///</summary>
		private bool CheckCountryIDValid() {
			bool result = false;
			if (this.OSHandler != null) {
				// The fallback code is passed through for the handler to use.
				this.countryID = this.OSHandler.FindValidCountryID(this.countryID, "DE");
				result = true;
			}
			return result;
		}
		
		///<summary>
		/// Inits the names for pervasives to make with the given job blob.
		///</summary>
		///<param name="jobBlob">Job blob to extract names from.</param>
		public virtual void InitArticleNameExtender(IDataAccessible jobBlob) {
			this.ArticleNameExtender = new ArticleNameExtender(jobBlob);
		}

		///<summary>
		/// Retrieves all component status definitions.
		///</summary>
        protected ArrayList AllComponentsStatus
        {
            get { return allComponentsStatus; }
            set { allComponentsStatus = value; }
        }
		
		///<summary>
		/// Retrieves all component status definitions which are first in the default selection order
		/// for components.
		///</summary>
        protected ArrayList AllComponentsDefaultSelectionOrder {
            get { return allComponentsDefaultSelectionOrder; }
            set { allComponentsDefaultSelectionOrder = value; }
        }
		#endregion
		
		#region Query methods

		///<summary>
		/// Performs the standard query of articles, but only if needed.
		///</summary>
		///<param name="whichComponent">ComponentStatus object</param>
		///<param name="criteriaQueryMethod">Method which produces criteria when queried.</param>
		///<param name="requiredPropsQueryMethod">Method which produces properties which are required
		/// from the catalogue when queried.</param>
		///<param name="productName">Which product category the component is part of, i.e. Knee</param>
		///<param name="componentName">Which specific component is being queried, i.e. Knee Articles</param>
		///<returns>An ArrayList of PropertyValueCollections, typically with DataTypeEnum.Articles data types.</returns>
		protected virtual ArrayList PerformArticleQuery(
			ComponentStatus whichComponent,
			LimbBuild.GetPropertyValueCollection criteriaQueryMethod,
			LimbBuild.GetPropertyValueCollection requiredPropsQueryMethod,
			string productName,
			string componentName) {
			
			if (!whichComponent.QueryRequired) {
				return whichComponent.Queried;
			}
			
			PropertyValueCollection criteria = null;
			if (criteriaQueryMethod != null) {
				criteria = criteriaQueryMethod();
			}
			
			PropertyValueCollection requiredProps = null;
			if (requiredPropsQueryMethod != null) {
				requiredProps = requiredPropsQueryMethod();
			}
			
			OSArticleQueryResultSet queryResults = this.OSHandler.Engine.performQuery(
				criteria,
				requiredProps,
				productName,
				componentName,
				false);
			
			whichComponent.QueryRequired = false;
			whichComponent.FilterRequired = true;
			whichComponent.PopulationRequired = true;
			whichComponent.Queried = queryResults.QueriedArticles;
			return queryResults.QueriedArticles;
		}
		
		///<summary>
		/// Performs the standard query of assemblies, including the suppressing of catalogue information.
		/// Will not perform query if it is not required.
		///</summary>
		///<param name="whichComponent">ComponentStatus object of the component which is being queried.</param>
		///<param name="aqb">IAssemblyQueryBuilder object which holds the query.</param>
		///<param name="assemblyCategoryName">Name of the assembly category which is being queried, i.e. KneeAssemblies.</param>
		///<param name="suppressCatalogueInfo">Whether to suppress catalogue information for the returned data set, to shorten
		/// the overall query process.</param>
		protected ArrayList PerformAssemblyQuery(
			ComponentStatus whichComponent,
			IAssemblyQueryBuilder aqb,
			string assemblyCategoryName,
			bool suppressCatalogueInfo) {

			return this.PerformAssemblyQuery(whichComponent, aqb, (CheckWhetherQueryPossible) null, assemblyCategoryName, suppressCatalogueInfo);
		}
		
		///<summary>
		/// Performs the standard query of assemblies, including the suppressing of catalogue information.
		/// Will not perform query if it is not required.
		///</summary>
		///<param name="whichComponent">ComponentStatus object of the component which is being queried.</param>
		///<param name="aqb">IAssemblyQueryBuilder object which holds the query.</param>
		///<param name="checkQueryPossibleMethod">Method which indicates whether the query is possible
		/// in the current state.</param>
		///<param name="assemblyCategoryName">Name of the assembly category which is being queried, i.e. KneeAssemblies.</param>
		///<param name="suppressCatalogueInfo">Whether to suppress catalogue information for the returned data set,
		/// to shorten the overall query process.</param>
		protected virtual ArrayList PerformAssemblyQuery(
			ComponentStatus whichComponent,
			IAssemblyQueryBuilder aqb,
			LimbBuild.CheckWhetherQueryPossible checkQueryPossibleMethod,
			string assemblyCategoryName,
			bool suppressCatalogueInfo) {
			
			if (!whichComponent.QueryRequired) {
				return whichComponent.Queried;
			}

			bool queryPossible = true;
			if (checkQueryPossibleMethod != null) {
				queryPossible = checkQueryPossibleMethod();
			}
			ArrayList queried;
			if (queryPossible)
			{
				OSAssemblyQueryResultSet queryResults = this.OSHandler.Engine.performAssemblyQuery(aqb, assemblyCategoryName, false);
				queried = AddObsoleteComponents(whichComponent, queryResults.QueriedAssemblies, aqb);

				if (!suppressCatalogueInfo) {
					this.OSHandler.SetArticleDisplayNames(queried);
					OptionSelectorHandler.SetArticleExtendedNames(this.OSProductName, this.ArticleNameExtender, queried);
					this.SetAssemblyDisplayNames(queried);
				}
			} else {
				queried = new ArrayList();
			}
			
			whichComponent.QueryRequired = false;
			whichComponent.FilterRequired = true;
			whichComponent.PopulationRequired = true;
			whichComponent.Queried = queried;
			return queried;
		}
		
		///<summary>
		///	Asks the Component's ObsoleteAssemblyNamesToInclude for names of obsolete items to include in current query
		///</summary>
		private ArrayList AddObsoleteComponents(
			ComponentStatus whichComponent,
			ArrayList results,
			IAssemblyQueryBuilder aqbSource)
		{
			ArrayList queried = results;
			if ((results != null)
			    && (whichComponent.ObsoleteAssemblyNamesToInclude != null)
			    && (whichComponent.ObsoleteAssemblyNamesToInclude.Count > 0)) {
				foreach (string obsoleteNameToInclude in whichComponent.ObsoleteAssemblyNamesToInclude) {
					PropertyValueCollection criteria = new PropertyValueCollection();
					criteria.Add("name", obsoleteNameToInclude);
					//use the original query builder. This is because the original query is often filtered
					//and we need to match the engine and properties and watch out for the db vs. optionsynoro cases
					IAssemblyQueryBuilder aqb = osHandler.Engine.createAssemblyQuery(criteria, aqbSource.RequiredProperties);
					aqb.DefaultComponentRequiredProperties = aqbSource.DefaultComponentRequiredProperties;
						
					//set Engine.IncludeObsolete to true because we want at least one obsolete assembly
					//with the name supplied
					bool current = osHandler.Engine.IncludeObsolete;
					osHandler.Engine.IncludeObsolete = true;
					OSAssemblyQueryResultSet aqrs;
					try {
						aqrs = osHandler.Engine.performAssemblyQuery(aqb, whichComponent.AssemblyCategoryName);
					} finally {
						osHandler.Engine.IncludeObsolete = current;
					}
					if ((aqrs != null) && (aqrs.ResultCount > 0)) {
						foreach (OBAssembly a in aqrs.QueriedAssemblies) {
							FullyQueryAssembly(whichComponent, a);
						}
						// The query results are cloned before appending, so the caller's list and
						// the cached Queried list are not changed. The clone is made only once, so
						// the additions for every obsolete name are kept.
						if (queried == results) {
							queried = (ArrayList) results.Clone();
						}
						queried.AddRange(aqrs.QueriedAssemblies);
					}
				}
			}
			
			return queried;
		}
		
		///<summary>
		///	Reorders an assembly ArrayList, in place, putting filtered items below
		///	unfiltered. Items within the two class are sorted with the given comparers,
		///	if a comparer non-null.
		///</summary>
		///<param name="filteredAssemblies">The ArrayList to reorder, along with specialization tests.</param>
		///<returns>The reordered ArrayList, which is identical to filteredAssemblies.</returns>
		protected ArrayList SortFilteredAssemblies(ArrayList filteredAssemblies) {
			return this.SortFilteredAssemblies(filteredAssemblies, null, null);
		}
		
		///<summary>
		///	Reorders an assembly ArrayList, putting filtered items below
		///	unfiltered. Items within the two class are sorted accordingly with
		///	related comparers, if non-null.
		///</summary>
		///<param name="filteredAssemblies">The ArrayList to reorder, along with specialization tests.</param>
		///<param name="sortComparerForFilteredIn">The Comparer to use to sort the
		///	unfiltered items, or null for no sort</param>
		///<param name="sortComparerForFilteredOut">The Comparer to use to sort the
		///	filtered items, or null for no sort</param>
		///<returns>The reordered ArrayList, which is identical to filteredAssemblies.</returns>
		protected ArrayList SortFilteredAssemblies(
			ArrayList filteredAssemblies,
			IComparer sortComparerForFilteredIn,
			IComparer sortComparerForFilteredOut) {
			
			ArrayList filteredIn = new ArrayList();
			ArrayList filteredOut = new ArrayList();
			
			if (filteredAssemblies != null) {
				
				// split the lists
				foreach (OBAssembly oba in filteredAssemblies) {
					// determine whether it is filtered out
					bool isFiltered = false;
					// Any filter flag that is set counts here, including user filters, so greyed
					// items of any kind sort after usable ones.
					foreach (FilterDescription fd in this.FilterDescriptions.Values) {
						if (oba.AssemblyProperties != null
							&& oba.AssemblyProperties.propertyExists(fd.FilterName)
							&& (bool) oba.AssemblyProperties[fd.FilterName].getFirstValueOrDefault(false)) {
							isFiltered = true;
							break;
						}
					}
					
					// put it into the right list
					if (isFiltered) {
						filteredOut.Add(oba);
					} else {
						filteredIn.Add(oba);
					}
				}
				
				// clear the original list
				filteredAssemblies.Clear();

				// sort and add the filtered-in items
				if (sortComparerForFilteredIn != null) {
					filteredIn.Sort(sortComparerForFilteredIn);
				}
				foreach (OBAssembly oba in filteredIn) {
					filteredAssemblies.Add(oba);
				}
				
				// sort and add the filtered-out items
				if (sortComparerForFilteredOut != null) {
					filteredOut.Sort(sortComparerForFilteredOut);
				}
				foreach (OBAssembly oba in filteredOut) {
					filteredAssemblies.Add(oba);
				}
			}
			
			return filteredAssemblies;
		}
		
		
		///<summary>
		///	Sets the display names for the given assemblies, including the concatenation of
		///	contained articles where necessary.
		///</summary>
		protected void SetAssemblyDisplayNames(ArrayList assemblies) {
			if (assemblies != null) {
				foreach (OBAssembly oba in assemblies) {
					this.ConcatenateArticleDescriptions(oba);
				}
			}
		}

		///<summary>
		/// Concatenates the display name, article number and tooltip info
		/// in the provided assembly, if no display name exists.
		/// Modifies the display name, article number and tooltip info in the provided article.
		///</summary>
		///<param name="assembly">The assembly whose name is modified.</param>
		private void ConcatenateArticleDescriptions(OBAssembly assembly) {
			
			if (assembly != null) {

				string displayName = "";
				string articleNumber = "";
				string rowArticleNumber = "";
				ArticleDisplayTextConcatenator concatenator = new ArticleDisplayTextConcatenator();
				ArrayList articles = null;
				
				// update displayName
				if (!assembly.AssemblyProperties.propertyExists("displayName") ||
				    (string) assembly.AssemblyProperties["displayName"].getFirstValueOrDefault("") == "") {
					
					articles = assembly.AllContainedArticles;
					foreach (PropertyValueCollection currentArticle in articles) {
						
						// skip if this is to be ignored
						if (currentArticle.propertyExists("isOptionalContent") &&
						    (bool) currentArticle["isOptionalContent"].getFirstValueOrDefault(false)) {
							continue;
						}
						if (currentArticle.propertyExists("isPlaceholder") &&
						    (bool) currentArticle["isPlaceholder"].getFirstValueOrDefault(false)) {
							continue;
						}

						string currentArticleDisplayName = "";
						string currentArticleNumber = "";

						if (currentArticle.propertyExists("displayName")) {
							currentArticleDisplayName = (string) currentArticle["displayName"].getFirstValueOrDefault("");
						}
						if (currentArticle.propertyExists("umbrellaArticleNumber")) {
							currentArticleNumber = (string) currentArticle["umbrellaArticleNumber"].getFirstValueOrDefault("");
						}
						// The umbrella article number wins over the plain article number.
						if (currentArticleNumber == "" &&
						    currentArticle.propertyExists("articleNumber")) {
							currentArticleNumber = (string) currentArticle["articleNumber"].getFirstValueOrDefault("");
						}
						
						if (currentArticleDisplayName == "") {
							currentArticleDisplayName = currentArticleNumber;
						} else {
							if (currentArticleNumber != "") {
								currentArticleDisplayName = currentArticleNumber + " " + currentArticleDisplayName;
							}
						}
						concatenator.AddArticle(currentArticle.ElementID, currentArticle.ElementName, currentArticleDisplayName, currentArticle);
					}
					
					displayName = concatenator.GetConcatenatedDisplayText();
					if (assembly.AssemblyProperties.propertyExists("displayName")) {
						assembly.AssemblyProperties["displayName"].value = displayName;
					} else {
						assembly.AssemblyProperties.Add("displayName", displayName);
					}
					if (assembly.AssemblyProperties.propertyExists("displayNamesAreConcatenated")) {
						assembly.AssemblyProperties["displayNamesAreConcatenated"].value = true;
					} else {
						assembly.AssemblyProperties.Add("displayNamesAreConcatenated", true);
					}
				}
				
				// update articleNumber
				if (!assembly.AssemblyProperties.propertyExists("articleNumber") ||
				    (string) assembly.AssemblyProperties["articleNumber"].getFirstValueOrDefault("") == "") {
					
					if (articles == null) {
						articles = assembly.AllContainedArticles;
					}
					
					foreach (PropertyValueCollection currentArticle in articles) {

						// skip if this is to be ignored
						if (currentArticle.propertyExists("isOptionalContent") &&
						    (bool) currentArticle["isOptionalContent"].getFirstValueOrDefault(false)) {
							continue;
						}
						if (currentArticle.propertyExists("isPlaceholder") &&
						    (bool) currentArticle["isPlaceholder"].getFirstValueOrDefault(false)) {
							continue;
						}

						string currentArticleNumber = "";

						if (currentArticle.propertyExists("umbrellaArticleNumber")) {
							currentArticleNumber = (string) currentArticle["umbrellaArticleNumber"].getFirstValueOrDefault("");
						}
						if (currentArticleNumber == "" &&
						    currentArticle.propertyExists("articleNumber")) {
							currentArticleNumber = (string) currentArticle["articleNumber"].getFirstValueOrDefault("");
						}
						
						if (currentArticleNumber != "") {
							if (articleNumber == "") {
								articleNumber = currentArticleNumber;
							} else {
								articleNumber = articleNumber + " + " + currentArticleNumber;
							}
							// Articles flagged to be left out still go into the full article
							// number, but not into the short row number.
							if (!currentArticle.propertyExists("SuppressArticleInShortAssemblyName") ||
							    !(bool) currentArticle["SuppressArticleInShortAssemblyName"].getFirstValueOrDefault(false)) {
								if (rowArticleNumber == "") {
									rowArticleNumber = currentArticleNumber;
								} else {
									rowArticleNumber = rowArticleNumber + " " + currentArticleNumber;
								}
							}
						}
					}
					
					if (assembly.AssemblyProperties.propertyExists("articleNumber")) {
						assembly.AssemblyProperties["articleNumber"].value = articleNumber;
					} else {
						assembly.AssemblyProperties.Add("articleNumber", articleNumber);
					}
					if (assembly.AssemblyProperties.propertyExists("articleNumbersAreConcatenated")) {
						assembly.AssemblyProperties["articleNumbersAreConcatenated"].value = true;
					} else {
						assembly.AssemblyProperties.Add("articleNumbersAreConcatenated", true);
					}
					if (assembly.AssemblyProperties.propertyExists("componentRowArticleNumber")) {
						assembly.AssemblyProperties["componentRowArticleNumber"].value = rowArticleNumber;
					} else {
						assembly.AssemblyProperties.Add("componentRowArticleNumber", rowArticleNumber);
					}
                }

			}

		}

		#endregion
		
		#region Sub-query methods

		///<summary>
		///	Performs the query and collects results into a single PropertyValueCollection
		///	for the given assembly, regardless. Forces fully querying of the assembly when
		///	needed.
		///</summary>
		protected virtual PropertyValueCollection RetrieveCatalogueInfo(
			ComponentStatus whichComponent,
			OBAssembly assembly) {
			
			PropertyValueCollection results = null;
			if ((assembly != null) && (whichComponent != null)) {
				
				// make sure the assembly information is completely queried
				this.FullyQueryAssembly(whichComponent, assembly);
				
				string catalogueDescription = "";
				string catalogueNote = "";
				string tooltipDescription = "";
				string tooltipNote = "";
				string lcode = "";

				foreach (object oneContent in assembly.Contents) {
                    PropertyValueCollection oneContentResult = null;
                    PropertyValueCollection oneContentData = null;

					if (oneContent is OBAssembly) {
						// it's an assembly, record the assembly info
						oneContentResult = this.RetrieveCatalogueInfo(whichComponent, (OBAssembly) oneContent);
						oneContentData = ((OBAssembly) oneContent).AssemblyProperties;
					} else if (oneContent is PropertyValueCollection) {
						// it's an article (PropertyValueCollection), record the queried info
						oneContentResult = this.RetrieveCatalogueInfo(whichComponent, (PropertyValueCollection) oneContent);
						oneContentData = (PropertyValueCollection)oneContent;
					}

					if (oneContentResult != null) {
						// Despite its name, isOptional is true for required, non-placeholder
						// content. Only that content adds to the tooltip texts, while every part
						// adds to the catalogue texts.
						bool isOptional = true;
						if (oneContentData != null && oneContentData.propertyExists("isOptionalContent")) {
							isOptional = !(bool) oneContentData["isOptionalContent"].getFirstValueOrDefault(false);
						}
						if (oneContentData != null && oneContentData.propertyExists("isPlaceholder")) {
							isOptional &= !(bool) oneContentData["isPlaceholder"].getFirstValueOrDefault(false);
						}
						
						string strDescription;
						if (isOptional) {
							// only include description if non-blank
							strDescription = (string) oneContentResult["tooltipDescription"].getFirstValueOrDefault("");
							if (strDescription != "") {
								tooltipDescription = tooltipDescription + strDescription + System.Environment.NewLine;
							}
							
							// only include note if non-blank
							strDescription = (string) oneContentResult["tooltipNote"].getFirstValueOrDefault("");
							if (strDescription != "") {
								tooltipNote = tooltipNote + strDescription + System.Environment.NewLine;
							}
						}

						// only include description if non-blank
						strDescription = (string) oneContentResult["catalogueDescription"].getFirstValueOrDefault("");
						if (strDescription != "") {
							catalogueDescription =  catalogueDescription + strDescription + System.Environment.NewLine;
						}
						
						// only include note if non-blank
						strDescription = (string) oneContentResult["catalogueNote"].getFirstValueOrDefault("");
						if (strDescription != "") {
							catalogueNote = catalogueNote + strDescription + System.Environment.NewLine;
						}

						if (this.ShowLCodes && oneContentResult.propertyExists("lcode") && 
							!oneContentResult["lcode"].getFirstValueOrDefault("").Equals("")) {
							if (lcode.Length > 0) {
								lcode += ",";
							}
							lcode += oneContentResult["lcode"].getFirstValueOrDefault("");
						}
					}
				}

				// add the concatenated info to the results and the assembly
				results = new PropertyValueCollection();
				results.Add("catalogueDescription", catalogueDescription);
				results.Add("catalogueNote", catalogueNote);
				results.Add("tooltipDescription", tooltipDescription);
				results.Add("tooltipNote", tooltipNote);

				if (assembly.AssemblyProperties.propertyExists("catalogueDescription")) {
					assembly.AssemblyProperties["catalogueDescription"].value = catalogueDescription;
				} else {
					assembly.AssemblyProperties.Add("catalogueDescription", catalogueDescription);
				}
				if (assembly.AssemblyProperties.propertyExists("catalogueNote")) {
					assembly.AssemblyProperties["catalogueNote"].value = catalogueNote;
				} else {
					assembly.AssemblyProperties.Add("catalogueNote", catalogueNote);
				}
				if (assembly.AssemblyProperties.propertyExists("tooltipDescription")) {
					assembly.AssemblyProperties["tooltipDescription"].value = tooltipDescription;
				} else {
					assembly.AssemblyProperties.Add("tooltipDescription", tooltipDescription);
				}
				if (assembly.AssemblyProperties.propertyExists("tooltipNote")) {
					assembly.AssemblyProperties["tooltipNote"].value = tooltipNote;
				} else {
					assembly.AssemblyProperties.Add("tooltipNote", tooltipNote);
				}

				// only show l-code if it's part of the full assembly information
				if (this.ShowLCodes) {
					results.Add("lcode", lcode);
					if (assembly.AssemblyProperties.propertyExists("lcode")) {
						assembly.AssemblyProperties["lcode"].value = lcode;
					} else {
						assembly.AssemblyProperties.Add("lcode", lcode);
					}
				}

				// ensure this state is retained for the next time this
				// assembly is updated
				if (assembly.AssemblyProperties == null) {
					assembly.AssemblyProperties = new PropertyValueCollection();
				}
				if (assembly.AssemblyProperties.propertyExists("CatalogueInfoQueried")) {
					assembly.AssemblyProperties["CatalogueInfoQueried"].firstValue = true;
				} else {
					assembly.AssemblyProperties.Add("CatalogueInfoQueried", true);
				}
			}
			return results;
		}

		/// <summary>
		/// Is true if the catalogue info should show the l-codes, false if not.
		/// </summary>
		protected virtual bool ShowLCodes {
			get {
				return false;
			}
		}

		/// <summary>
		/// Add a filter description that will be used by default.
		/// </summary>
		/// <param name="filterDescription">A filter description that should be used by default.</param>
		public void AddFilterDescription(FilterDescription filterDescription) {
			if (!this.filterDescriptions.ContainsKey(filterDescription.FilterName)) {
				this.filterDescriptions.Add(filterDescription.FilterName, filterDescription);
			}
		}

		///<summary>
		///	Checks whether the cache of previously loaded catalog info includes a particular article.
		///</summary>
		///<param name="articleID">The ID number of the article to search for.</param>
		private bool CacheContainsCatalogueInfo(int articleID) {
			return this.catalogueInfoCache.ContainsKey(articleID.ToString());
		}
		
		///<summary>
		///	Checks whether the cache of previously loaded catalog info includes a particular assembly.
		///</summary>
		///<param name="assemblyID">The ID number of the assembly to search for.</param>
		private bool CacheContainsAssemblyCatalogueInfo(int assemblyID) {
			return this.catalogueInfoCache.ContainsKey("ass" + assemblyID);
		}
		
		///<summary>
		///	Retrieves catalog information from the cache for a particular article.
		///	Checks first whether the cache contains info; if not, returns null.
		///</summary>
		///<param name="articleID">The ID number of the article whose information to retrieve.</param>
		private PropertyValueCollection RetrieveCatalogueInfoFromCache(int articleID) {
			string key = articleID.ToString();
			PropertyValueCollection result = null;
			if (this.catalogueInfoCache.ContainsKey(key)) {
				result = (PropertyValueCollection) this.catalogueInfoCache[key];
			}
			return result;
		}
		
		///<summary>
		///	Retrieves catalogue info from the cache for the given assembly, or null if the
		///	cache does not contain a matching item.
		///</summary>
		private OBAssembly RetrieveAssemblyCatalogueInfoFromCache(int assemblyID) {
			string key = "ass" + assemblyID;
			OBAssembly result = null;
			if (this.catalogueInfoCache.ContainsKey(key)) {
				result = (OBAssembly) this.catalogueInfoCache[key];
			}
			return result;
		}
		
		///<summary>
		///	Caches catalogue info for a particular assembly.
		///</summary>
		///<param name="assemblyID">The ID number of the assembly to use for the key.</param>
		///<param name="assemblyCatalogueInfo">The property value collection to cache.</param>
		private void CacheAssemblyCatalogueInfo(int assemblyID, OBAssembly assemblyCatalogueInfo) {
			 string key = "ass" + assemblyID;
			 this.catalogueInfoCache.Add(key, assemblyCatalogueInfo);
		}
		
		///<summary>
		///	Caches catalogue info for a particular article, which must already have
		///	been loaded from the database.
		///</summary>
		///<param name="articleID">The ID number of the article to use for the key.</param>
		///<param name="catalogueInfo">The property value collection to cache.</param>
		private void CacheCatalogueInfo(int articleID, PropertyValueCollection catalogueInfo) {
			 string key = articleID.ToString();
			 this.catalogueInfoCache.Add(key, catalogueInfo);
		}

		///<summary>
		/// Forces the catalogue info for an article to be retrieved if it
		/// hasn't already been retrieved.
		///</summary>
		///<param name="whichComponent">The ComponentStatus holding article whose information is to be retrieved</param>
		///<param name="article">The article for which the catalogue information is retrieved</param>
		///<returns>The ArrayList containing the results</returns>
		protected PropertyValueCollection RetrieveCatalogueInfo(
			ComponentStatus whichComponent,
			PropertyValueCollection article) {
			
			PropertyValueCollection results = null;
			if((article != null) && (whichComponent != null)){
				
				bool retrieveInfo = true;
				
				//look for the info in the cache first; if it's there, don't go back to the database for it
				if(this.CacheContainsCatalogueInfo((int) article["id"].value)) {
					results = this.RetrieveCatalogueInfoFromCache((int) article["id"].value);
				}
				
				// Articles already merged are not merged a second time, since Add would duplicate
				// their properties.
				if(article.propertyExists("CatalogueInfoQueried") && ((bool)article["CatalogueInfoQueried"].getFirstValueOrDefault(false))) {
					retrieveInfo = false;
				}
				
				// assume that the article data will always include the catalogueCode
				if (retrieveInfo && article.propertyExists("catalogueCode")) {
					string catalogueCode = (string) article["catalogueCode"].getFirstValueOrDefault("");
					if (!string.IsNullOrEmpty(catalogueCode)) {
						
						PropertyValueCollection requiredProps = new PropertyValueCollection();
						// legacy keys to return
						requiredProps.Add(new PropertyValuePair(this.osHandler.CatalogueDescription, "catalogueDescription"));
						requiredProps.Add(new PropertyValuePair(this.osHandler.CatalogueNote, "catalogueNote"));
						requiredProps.Add(new PropertyValuePair(this.osHandler.TooltipDescription, "tooltipDescription"));
						requiredProps.Add(new PropertyValuePair(this.osHandler.TooltipNote, "tooltipNote"));
						if (!article.propertyExists("displayName")) {
							requiredProps.Add(new PropertyValuePair(this.osHandler.DisplayName, "displayName"));
						}
						if (!article.propertyExists("prettyDisplayName")) {
							requiredProps.Add(new PropertyValuePair(this.osHandler.PrettyDisplayName, "prettyDisplayName"));
						}
						// new keys to return
						if (this.ShowLCodes) {
							requiredProps.Add("lcode");
						}
						requiredProps.Add("image");
						requiredProps.Add("umbrellaArticleNumber");
						
						PropertyValueCollection criteria = new PropertyValueCollection();
						criteria.Add("catalogueCode", catalogueCode);
	
						//do another check for the info in the cache, using the article ID instead of the catalogue code (as above)
						if (!this.CacheContainsCatalogueInfo((int) article["id"].value)) {
							OSArticleQueryResultSet queryResults = this.OSHandler.Engine.performQuery(
								criteria, requiredProps, "Catalogue", "Info");
								
							// the articles will all be mapped to a standardised format
							if (queryResults.ResultCount == 1) {
								results = queryResults[0];
							}
							
							//since the info was not in the cache before, add it now
							this.CacheCatalogueInfo((int) article["id"].value, results);		
						}

						if (results != null) {
							// merge the results
							article.Add(results["catalogueDescription"]);
							article.Add(results["catalogueNote"]);
							article.Add(results["image"]);
							if (!article.propertyExists("displayName")) {
								article.Add(results["displayName"]);
							}
							if (!article.propertyExists("prettyDisplayName")) {
								article.Add(results["prettyDisplayName"]);
							}
							if (!article.propertyExists("umbrellaArticleNumber") &&
							     results.propertyExists("umbrellaArticleNumber")) {
								article.Add(results["umbrellaArticleNumber"]);
							}
							if (this.ShowLCodes && results.propertyExists("lcode")) {
								if (article.propertyExists("lcode")) {
									article.Remove("lcode");
									article.Add(results["lcode"]);
								} else {
									article.Add(results["lcode"]);
								}
							}
							article.Add(results["tooltipDescription"]);
							article.Add(results["tooltipNote"]);
						}
					}

					// ensure this state is retained for the next time this
					// article is updated
					if (article.propertyExists("CatalogueInfoQueried")) {
						article["CatalogueInfoQueried"].firstValue = true;
					} else {
						article.Add("CatalogueInfoQueried", true);
					}
				}
			}
			return results;
		}
		
		///<summary>
		/// RetrieveAllCatalogueInfo()
		///</summary>
		///<remarks>
		/// Forces the catalogue info for all articles in this component to be retrieved if it
		/// hasn't already retrieved.
		///</remarks>
		protected void RetrieveAllCatalogueInfo(ComponentStatus component) {
			if ((component != null) && (component.Filtered != null)) {
				foreach (object oneItem in component.Filtered) {
					// The background thread checks this flag between items, so an abort waits at
					// most for the current item.
					if (this.abortCatalogueRetrieval) {
						// stop pursuing information if requested
						break;
					}
					
					if (oneItem is OBAssembly) {
						this.RetrieveCatalogueInfo(component, (OBAssembly) oneItem);
					} else if (oneItem is PropertyValueCollection) {
						this.RetrieveCatalogueInfo(component, (PropertyValueCollection) oneItem);
					}
				}
			}
			this.OnCatalogueInfoLoaded(new ComponentActionEventArgs(component));
		}

		///<summary>
		///	Performs the standard query of assemblies, including the suppressing of catalogue information.
		///	Will not perform query if it is not required.
		///</summary>
		///<param name="whichComponent">ComponentStatus object of the component which is being queried.</param>
		///<param name="assemblyQueryMethod">Method which creates an IAssemblyQueryBuilder to use in a query.</param>
		///<param name="assemblyCategoryName">Name of the assembly category which is being queried, i.e. KneeAssemblies.</param>
		///<param name="suppressCatalogueInfo">Whether to suppress catalogue information for the returned data set, to shorten
		///	the overall query process.</param>
		protected virtual ArrayList PerformAssemblyQuery(
			ComponentStatus whichComponent,
			LimbBuild.GetAssemblyQuery assemblyQueryMethod,
			string assemblyCategoryName,
			bool suppressCatalogueInfo) {

			return this.PerformAssemblyQuery(whichComponent,
				assemblyQueryMethod,
				(CheckWhetherQueryPossible) null,
				assemblyCategoryName,
				suppressCatalogueInfo);
		}
		
		///<summary>
		///	Performs the standard query of assemblies, including the suppressing of catalogue information.
		///	Will not perform query if it is not required.
		///</summary>
		///<param name="whichComponent">ComponentStatus object of the component which is being queried.</param>
		///<param name="assemblyQueryMethod">Method which creates an IAssemblyQuery to use to query the assemblies.</param>
		///<param name="checkQueryPossibleMethod">Method which indicates whether the query is possible
		/// in the current state.</param>
		///<param name="assemblyCategoryName">Name of the assembly category which is being queried, i.e. KneeAssemblies.</param>
		///<param name="suppressCatalogueInfo">Whether to suppress catalogue information for the returned data set,
		/// to shorten the overall query process.</param>
		protected virtual ArrayList PerformAssemblyQuery(
			ComponentStatus whichComponent,
			LimbBuild.GetAssemblyQuery assemblyQueryMethod,
			LimbBuild.CheckWhetherQueryPossible checkQueryPossibleMethod,
			string assemblyCategoryName,
			bool suppressCatalogueInfo) {
			
			if (!whichComponent.QueryRequired) {
				return whichComponent.Queried;
			}
			
			IAssemblyQueryBuilder aqb = assemblyQueryMethod();
			return this.PerformAssemblyQuery(
				whichComponent, aqb, checkQueryPossibleMethod, assemblyCategoryName, suppressCatalogueInfo);
		}
		
		///<summary>
		///	Performs the standard query of assemblies, including the suppressing of catalogue information.
		///	Will not perform query if it is not required.
		///</summary>
		///<param name="whichComponent">ComponentStatus object of the component which is being queried.</param>
		///<param name="criteriaQueryMethod">Method which obtains criteria to query by.</param>
		///<param name="requiredPropsQueryMethod">Method which obtains required properties in the query results.</param>
		///<param name="assemblyCategoryName">Name of the assembly category which is being queried, i.e. KneeAssemblies.</param>
		///<param name="suppressCatalogueInfo">Whether to suppress catalogue information for the returned data set, to shorten
		///	the overall query process.</param>
		protected virtual ArrayList PerformAssemblyQuery(
			ComponentStatus whichComponent,
			LimbBuild.GetPropertyValueCollection criteriaQueryMethod,
			LimbBuild.GetPropertyValueCollection requiredPropsQueryMethod,
			string assemblyCategoryName,
			bool suppressCatalogueInfo) {
			
			if (!whichComponent.QueryRequired) {
				return whichComponent.Queried;
			}
			
			PropertyValueCollection criteria = null;
			if (criteriaQueryMethod != null) {
				criteria = criteriaQueryMethod();
			}
			
			PropertyValueCollection requiredProps = null;
			if (requiredPropsQueryMethod != null) {
				requiredProps = requiredPropsQueryMethod();
			}
			
			IAssemblyQueryBuilder aqb = this.OSHandler.Engine.createAssemblyQuery(criteria, requiredProps);
			return this.PerformAssemblyQuery(whichComponent, aqb, assemblyCategoryName, suppressCatalogueInfo);
		}
		#endregion
		
		#region Methods to refresh each section
		///<summary>
		/// Initializes all the ComponentStatus DataRows, holding the criteria for all
		/// selectable items.  Must be called for each to be in right state for
		/// setting during initialization or after resetting.
		///</summary>
		protected virtual void InitComponentStatus() {
			// The root component doesn't hold any components, so doesn't need
			// anything done at this level.
			// Child classes should override this method to initialize their
			// components.  Use the tableName to aid in identifying which set
			// of components.
		}
		
		
		///<summary>
		/// Initializes additional criteria to pass to query, to identify other
		/// things like what catalogue to query or what mode to run in.  Should
		/// be used, refreshed if the catalogue or mode changes.
		///</summary>
		protected virtual void InitAdditionalComponentRequirements() {
			// Child classes should override this method to initialize any additional
			// criteria after catalogues or modes are changed.
		}
		
		
		///<summary>
		/// Sets the 'IsDirty', QueryRequired, FilterRequired, and PopulationRequired
		/// flags in the DataRows, to show which components need to be refreshed first.
		///</summary>
		protected virtual void SetDirtyFlags() {
			// This root component doesn't do any queries, filtering,
			// or rendering, so doesn't need anything here.
			// Child classes should override this method to set their own
			// flags when specified.  Use the tableName to aid in identifying
			// which set of components.
		}
		

		///<summary>
		/// Refreshes all components which are dirty.
		///</summary>
		protected virtual void RefreshComponents() {
			List<RefreshComponent> refreshMethods = this.GetRefreshMethods();
			int index = 0;
			int max = refreshMethods.Count;
			foreach (RefreshComponent refreshComponent in refreshMethods) {
				// Progress is reported before each step, with a final report of max out of max
				// once all are done.
				this.OnProgress(new RefreshProgressEventArgs(index++, max));
				refreshComponent();
			}
			
			this.OnProgress(new RefreshProgressEventArgs(max, max));
		}
		
		///<summary>
		///	Returns a collection of methods to use to refresh components.
		///	This method should be overridden in subclasses.
		///	The default implementation returns an empty collection.
		///</summary>
		protected virtual List<RefreshComponent> GetRefreshMethods() {
			List<RefreshComponent> results = new List<RefreshComponent>();
			
			// The root component doesn't contain other components, so
			// doesn't need to do anything here.
			// Child classes should override this method to refresh their
			// own components.
			
			return results;
		}


		///<summary>
		///	Refreshes filters on all components, to help determine which items to suggest
		///	which may will fit into other components.
		///</summary>
		protected virtual void RefreshComponentFilters() {
			// The root component doesn't do any filtering, so doesn't need to
			// do anything here.
			// Child classes should override this method to refresh their
			// own component filters, as needed. Select in reverse order if the
			// selection of one impacts the filtering of another.
		}
		
		///<summary>
		/// Populates the macro / option set with selections from each component.  This method
		/// should be implemented by the child class.
		///</summary>
		protected virtual void PopulateComponentsDisplay() {
			// the root component doesn't do any display rendering, so doesn't need
			// to do anything here.
			// Child classes should override this method to set right idx's
			// of the option selector class, for rendering.
		}
		
		
		///<summary>
		/// Selects which component to act as currently selected for those
		/// which have not yet been selected in components.  This method
		/// should be implemented by the child class.
		///</summary>
		protected virtual void SelectComponents() {
			// the root component doesn't use any selections, so doesn't need
			// to do anything here.
			// Child classes should override this method to set the CurrentProperties
			// and CurrentAssembly rows, right for the current state.  Select in
			// reverse order if the selection of one impacts the filtering of another.
		}
		
		
		///<summary>
		///	Attempts to select an item from a list of data with a certain
		///	known article name.
		///</summary>
		///<param name="whichComponent">The ComponentStatus to update</param>
		///<param name="osProductName">Mode to use to get article properties from</param>
		///<param name="osComponentName">Catalogue to use to get article properties from</param>
		///<param name="articleName">The expected article name</param>
		///<param name="requiredPropsMethod">Method which provides the required properties to query</param>
		///<returns>Whether the process was successful</returns>
		protected virtual bool SelectComponentWithArticleName(
			ComponentStatus whichComponent,
			string osProductName,
			string osComponentName,
			string articleName,
			LimbBuild.GetPropertyValueCollection requiredPropsMethod) {
			
			bool retVal = false;
			// A name that is not empty selects only when the query returns exactly one article.
			if(articleName.Length > 0) {
				
				PropertyValueCollection requiredProps = requiredPropsMethod();
				OSArticleQueryResultSet query = this.OSHandler.Engine.performQuery(
					osProductName, osComponentName, articleName, requiredProps);
				if(query.ResultCount == 1) {
					whichComponent.CurrentProperties = query[0];
					retVal = true;
				}
			}
			return retVal;
		}
		
		///<summary>
		/// The required properties that should be retrieved when selecting an article based on its name.
		///</summary>
		protected virtual PropertyValueCollection GetDefaultArticleRequiredProperties() {
			PropertyValueCollection result = new PropertyValueCollection();
			result.Add("catalogueCode");
			result.Add("isServiceFab");
			return result;
		}
		
		///<summary>
		///	Attempts to select an item from a group of assemblies with a certain
		///	known assembly name.
		///</summary>
		///<param name="whichComponent">The ComponentStatus to update</param>
		///<param name="osAssemblyCategoryName">Catalogue to use to get assembly properties
		/// from</param>
		///<param name="assemblyName">The expected assembly name</param>
		///<param name="requiredPropsMethod">Method which provides the required properties to query</param>
		///<returns>Whether the process was successful</returns>
		protected virtual bool SelectAssemblyWithName(
			ComponentStatus whichComponent,
			string osAssemblyCategoryName,
			string assemblyName,
			LimbBuild.GetPropertyValueCollection requiredPropsMethod) {
			
			return this.SelectAssemblyWithName(whichComponent, osAssemblyCategoryName, assemblyName, requiredPropsMethod, false);
		}
		
		///<summary>
		///	Attempts to select an item from a group of assemblies with a certain
		///	known assembly name.
		///</summary>
		///<param name="whichComponent">The ComponentStatus to update</param>
		///<param name="osAssemblyCategoryName">Catalogue to use to get assembly properties
		/// from</param>
		///<param name="assemblyName">The expected assembly name</param>
		///<param name="requiredPropsMethod">Method which provides the required properties to query</param>
		///<param name="includeObsolete">Should obsolete assemblies be included when selecting the assembly</param>
		///<returns>Whether the process was successful</returns>
		protected virtual bool SelectAssemblyWithName(
			ComponentStatus whichComponent,
			string osAssemblyCategoryName,
			string assemblyName,
			LimbBuild.GetPropertyValueCollection requiredPropsMethod,
			bool includeObsolete) {
			
			bool retVal = false;
			if((whichComponent != null)
				&& (assemblyName.Length > 0)) {
				// special case for returning a 'None' type component
				if(assemblyName == "%na%") {
					whichComponent.IsActive = false;
					whichComponent.CurrentAssembly = null;
					whichComponent.ItemNoneSelected = true;
					whichComponent.ItemOtherManufacturerSelected = false;
				} else if(assemblyName == "%no%") {
					whichComponent.IsActive = true;
					whichComponent.CurrentAssembly = null;
					whichComponent.ItemNoneSelected = true;
					whichComponent.ItemOtherManufacturerSelected = false;
				} else if(assemblyName == "%nob%") {
					whichComponent.IsActive = true;
					whichComponent.CurrentAssembly = null;
					whichComponent.ItemNoneSelected = false;
					whichComponent.ItemOtherManufacturerSelected = true;
				} else {
					PropertyValueCollection requiredProps = requiredPropsMethod();
					
					//to query on the name
					PropertyValueCollection criteria = new PropertyValueCollection();
					
					// primary, only one result
					whichComponent.IsActive = true;
					whichComponent.ItemNoneSelected = false;
					whichComponent.ItemOtherManufacturerSelected = false;
					criteria.Add("name",assemblyName);
					
					IAssemblyQueryBuilder aqb = this.OSHandler.Engine.createAssemblyQuery(criteria, requiredProps);
                    aqb.DefaultComponentRequiredProperties = GetDefaultArticleRequiredProperties();
					// The engine's obsolete setting is put back even when the query throws, so
					// other queries are not affected.
					bool currentIncludeObsolete = this.OSHandler.Engine.IncludeObsolete;
					this.OSHandler.Engine.IncludeObsolete = includeObsolete;
					OSAssemblyQueryResultSet queryResults;
					try {
						queryResults = this.OSHandler.Engine.performAssemblyQuery(
							aqb, osAssemblyCategoryName);
					} finally {
						this.OSHandler.Engine.IncludeObsolete = currentIncludeObsolete;
					}
					
					if (queryResults != null) {
						if (queryResults.ResultCount == 1) {
							this.OSHandler.SetArticleDisplayNames(queryResults.QueriedAssemblies);
							this.SetAssemblyDisplayNames(queryResults.QueriedAssemblies);
							whichComponent.CurrentAssembly = queryResults[0];
							retVal = true;
						}
					}
				}
			}
			return retVal;
		}
		#endregion
		
		#region Selection methods

		///<summary>
		/// Reselects the component if the current selection is no longer valid.
		/// This method should be overwritten in the components class if special
		/// behaviour is necessary.
		///</summary>
		///<param name="component">The ComponentStatus object to verify the selection from.</param>
		protected virtual void ReSelectComponent(
			ComponentStatus component) {
			
			bool isSelectable = false;
			bool changeExistingSelection = false;
			
			// ShowAll leaves every selection in place, because greyed items are allowed then.
			if (component == null || this.ShowAll) {
				// no further work to do if nothing to select,
				// or all items may be selected
				return;

			} else if (component.AllowNone && component.ItemNoneSelected && component.ItemNoneDisabled) {
				//only change items when necessary
				//let the last selection stand, if it was due to manual none
				if(!(this.MostRecentlySelectedItem is string)
					|| !this.MostRecentlySelectedItem.ToString().StartsWith(component.AssemblyCategoryName)
					|| !this.MostRecentlySelectedItem.ToString().EndsWith("explicitlyNone")){
					component.ItemNoneSelected = false;
					changeExistingSelection = true;
				}
				
				// forget the 'none' item being selected, if it's disabled
				
			} else if (component.CurrentAssembly != null || component.CurrentProperties != null) {
				//only change items when necessary
				PropertyValueCollection properties;

				//first check to see if there is mutual exclusivity that
				//can be more easily updated
				
				ArrayList mutexes = this.GetMutexes(component);

				foreach (object assemblyOrProperties in component.Filtered) {
					if (assemblyOrProperties is OBAssembly) {
						properties = ((OBAssembly) assemblyOrProperties).AssemblyProperties;
						// This uses CurrentAssembly for assemblies and CurrentProperties for
						// articles. The branch is reached when either is set, so a list that mixes
						// kinds can dereference null.
						if (((OBAssembly) assemblyOrProperties).ID == component.CurrentAssembly.ID) {
							// it's been selected before, now check for filters
							isSelectable = true;
						}
					} else {
						properties = ((PropertyValueCollection) assemblyOrProperties);
						if((int) properties["id"].firstValue == (int) component.CurrentProperties["id"].firstValue) {
							// it's been selected before, now check for filters
							isSelectable = true;
						}
					}
					
					if(isSelectable) {
						// allowed if the user has just made a choice
						if ((this.MostRecentlySelectedItem != null &&
						     (this.MostRecentlySelectedItem.GetType() == assemblyOrProperties.GetType()) &&
						     ((!(this.MostRecentlySelectedItem is OBAssembly) || ((OBAssembly) this.MostRecentlySelectedItem).ID == ((OBAssembly) assemblyOrProperties).ID) &&
						      (!(this.MostRecentlySelectedItem is PropertyValueCollection) || (int) ((PropertyValueCollection) this.MostRecentlySelectedItem)["id"].firstValue == (int) properties["id"].firstValue)
						    )) || this.ShowAll) {
							break;
						}
						
						if (this.deselectIncompatibleItems && properties.propertyExists("mutex")
							&& !(properties["mutex"].firstValue is System.DBNull)
							&& this.CheckForMutualExclusivity(properties, mutexes)) {
							changeExistingSelection = true;
						}
						
						if (!this.DeselectIncompatibleItems) {
							break;
						}
						
						// check all user filters
						foreach(FilterDescription fd in this.FilterDescriptions.Values) {
							// User filters are skipped here. Only conflict filters from the engine
							// force a change of selection.
							if (fd.IncompatibilityCause != IncompatibilityCause.UserFilter
							    && properties.propertyExists(fd.FilterName)
							    && (bool)properties[fd.FilterName].getFirstValueOrDefault(false)) {
								changeExistingSelection = true;
							}
						}
						break;
					}
				}
			}
			
		    // A selection not found in the filtered list is dropped as well.
		    if (!isSelectable || changeExistingSelection)
		    {
		        if (component.CurrentAssembly == null)
		        {
		            if (component.CurrentProperties != null)
		            {
		                component.CurrentProperties = null;
		                component.PopulationRequired = true;
		            }
		        }
		        else
		        {
		            component.PopulationRequired = true;

		            // if we are provided with a null component.CurrentAssembly,
		            // then the next line will result in a setting of component.UserMadeChoice = false;
		            // to preserve the state of component.UserMadeChoice, we hold the
		            // value prior to setting it to null, and then re-set to the
		            // original value after we set component.CurrentAssembly = null.
		            bool previousChoiceStatus = component.UserMadeChoice;

		            component.CurrentAssembly = null;
		            component.UserMadeChoice = previousChoiceStatus;
		        }
		    }
		}
		
		///<summary>
		///	Identifies all of the mutual exclusivity codes specified for all components
		///	excluding perhaps the target component
		///</summary>
		public virtual ArrayList GetMutexes(ComponentStatus targetComponent) {
			ArrayList mutexes = new ArrayList();
		    
			// check all other components to find current mutexes
			foreach (object d in this.allComponentsStatus) {
				// The target is left out so an item never counts as clashing with its own mutex.
				if (d == null || d == targetComponent) {
					continue;
				}
				ComponentStatus component = (ComponentStatus) d;
				PropertyValueCollection properties;
				if (component.CurrentAssembly != null) {
					properties = component.CurrentAssembly.AssemblyProperties;
				} else {
					properties = component.CurrentProperties;
				}
				if (properties != null && properties.propertyExists("mutex")
					&& !(properties["mutex"].firstValue is System.DBNull)) {
					mutexes.AddRange(properties["mutex"].values);
				}
			}
			return mutexes;
		}
		
		///<summary>
		///	Identifies whether the properties holds off mutual exclusivity
		///	relationship with the mutexes
		///</summary>
		///<param name="properties">The properties to check from.</param>
		///<param name="comparisonMutexes">The comparison ArrayList which holds
		///	ValueItems of the mutexes to check for</param>
		///<returns>True if this item holds a mutex, false if not.</returns>
		public virtual bool CheckForMutualExclusivity(PropertyValueCollection properties, ArrayList comparisonMutexes) {
			return this.CheckForMutualExclusivity(properties, comparisonMutexes, "mutex");
		}
		
		///<summary>
		///	Identifies whether the properties holds off mutual exclusivity
		///	relationship with the mutexes
		///</summary>
		///<param name="properties">The properties to check from.</param>
		///<param name="comparisonMutexes">The comparison ArrayList which holds
		///	ValueItems of the mutexes to check for</param>
		///<param name="mutualExclusivityProperty">The attribute to check for MutualExclusivity</param>
		///<returns>True if this item holds a mutex, false if not.</returns>
		public virtual bool CheckForMutualExclusivity(PropertyValueCollection properties, ArrayList comparisonMutexes, string mutualExclusivityProperty) {
			bool result = false;
			
			if (properties.propertyExists(mutualExclusivityProperty)) {
				foreach (ValueItem vi in properties[mutualExclusivityProperty].values) {
					string propertyMutex = vi.Value.ToString();
					foreach (ValueItem comparisonMutexVI in comparisonMutexes) {
						string comparisonMutex = comparisonMutexVI.Value.ToString();
						// Mutex codes are compared as strings, so values of different types that
						// print the same still match.
						if (propertyMutex == comparisonMutex) {
							result = true;
							break;
						}
					}
					if(result) {
						break;
					}
				}
			}
			return result;
		}
		
		///<summary>
		///	Gets the shortest assembly in the ArrayList meeting the connection boundaries
		///	given, if any are given. If no connection boundaries are given or found,
		///	and assemblies is non-null, returns assemblies(0)
		///</summary>
		///<param name="assemblies">The list of possible assemblies</param>
		///<param name="aboveComponent">Item holding the down connector, for making sure the
		///	above component connects, or null if none.</param>
		///<param name="belowComponent">Item holding the up connector, for making sure the
		///	below component connects, or null if none.</param>
		///<returns>The shortest assembly, or assemblies(0) if no connection boundaries are given
		///	or no compatible assemblies are found</returns>
		protected virtual OBAssembly GetShortestAssembly(
			ArrayList assemblies,
			ComponentStatus aboveComponent,
			ComponentStatus belowComponent) {
			
			PropertyValuePair aboveConnector = null;
 			PropertyValuePair belowConnector = null;

			if (aboveComponent != null
				&& aboveComponent.CurrentProperties != null
				&& aboveComponent.CurrentProperties.propertyExists("downConnector")) {
				aboveConnector = aboveComponent.CurrentProperties["downConnector"];
			}
			if (belowComponent != null
				&& belowComponent.CurrentProperties != null
				&& belowComponent.CurrentProperties.propertyExists("upConnector")) {
				belowConnector = belowComponent.CurrentProperties["upConnector"];
			}
			return this.GetShortestAssembly(assemblies, aboveConnector, belowConnector);
		}

		///<summary>
		///	Gets the shortest assembly in the ComponentStatus meeting the connection boundaries
		///	given, if any are given. If no connection boundaries are given or found,
		///	and assemblies is non-null, returns assemblies(0).
		///</summary>
		///<param name="whichComponent">The item holding the list of possible assemblies</param>
		///<param name="aboveComponent">Item holding the down connector, for making sure the
		///	above component connects, or null if none.</param>
		///<param name="belowComponent">Item holding the up connector, for making sure the
		///	below component connects, or null if none.</param>
		///<returns>The shortest assembly, or assemblies(0) if no connection boundaries are given
		///	or no compatible assemblies are found</returns>
		protected virtual OBAssembly GetShortestAssembly(
			ComponentStatus whichComponent,
			ComponentStatus aboveComponent,
			ComponentStatus belowComponent) {
			if (whichComponent != null) {
				return this.GetShortestAssembly(whichComponent.Filtered, aboveComponent, belowComponent);
			}
			return null;
		}

		///<summary>
		///	Gets the shortest assembly in the ComponentStatus meeting the connection boundaries
		///	given, if any are given. If no connection boundaries are given or found,
		///	and assemblies is non-null, returns assemblies(0).
		///</summary>
		///<param name="whichComponent">The item holding the list of possible assemblies</param>
		///<param name="aboveConnector">Connector to make sure the component connects with
		///	above component, or null if none.</param>
		///<param name="belowConnector">Connector to make sure the component connects with
		///	below component, or null if none.</param>
		///<returns>The shortest assembly, or assemblies(0) if no connection boundaries are given
		///	or no compatible assemblies are found</returns>
		protected virtual OBAssembly GetShortestAssembly(
			ComponentStatus whichComponent,
			PropertyValuePair aboveConnector,
			PropertyValuePair belowConnector) {
			if (whichComponent != null) {
				return this.GetShortestAssembly(whichComponent.Filtered, aboveConnector, belowConnector);
			}
			return null;
		}
		
		///<summary>
		///	Gets the shortest assembly in the ArrayList meeting the connection boundaries
		///	given, if any are given. If no connection boundaries are given or found,
		///	and assemblies is non-null, returns assemblies(0).
		///</summary>
		///<param name="assemblies">The list of possible assemblies</param>
		///<param name="aboveConnector">Connector to make sure the component connects with
		///	above component, or null if none.</param>
		///<param name="belowConnector">Connector to make sure the component connects with
		///	below component, or null if none.</param>
		///<returns>The shortest assembly, or assemblies(0) if no connection boundaries are given
		///	or no compatible assemblies are found</returns>
		protected virtual OBAssembly GetShortestAssembly(
			ArrayList assemblies,
			PropertyValuePair aboveConnector,
			PropertyValuePair belowConnector) {
			
			OBAssembly shortest = null;
			double shortestLength = 0.0;
			
			if (assemblies != null) {
				foreach (OBAssembly assembly in assemblies) {
					
					double systemHeight =
						(double) assembly.AssemblyProperties["systemHeight"].getFirstValueOrDefault(1000d);

					if (shortest == null || (systemHeight < shortestLength)) {
						
						bool valid = true;
						if (aboveConnector != null && assembly.AssemblyProperties.propertyExists("upConnector")) {
							PropertyValuePair connector = assembly.AssemblyProperties["upConnector"];
							valid &= this.CheckConnectionIsValid(aboveConnector, connector);
						}
						if (valid && belowConnector != null && assembly.AssemblyProperties.propertyExists("downConnector")) {
							PropertyValuePair connector = assembly.AssemblyProperties["downConnector"];
							valid &= this.CheckConnectionIsValid(belowConnector, connector);
						}
						
						if (valid) {
							shortest = assembly;
							shortestLength = systemHeight;
						}
					}
				}
			}
			return shortest;
		}

		///<summary>
		///	Checks whether an assembly from the ArrayList given fits within the given bounds, which
		///	typically is the system height max and system height min destinations, so that the
		///	component is guaranteed to fit within the clearance.
		///</summary>
		///<param name="assemblies">The list of assemblies to check</param>
		///<param name="aboveComponent">Component above the ArrayList components, or null if none</param>
		///<param name="belowComponent">Component below the ArrayList components, or null if none</param>
		///<param name="minSystemHeight">The minimum allowable system height for the assembly.</param>
		///<param name="maxSystemHeight">The maximum allowable system height for the assembly.</param>
		///<returns>Whether there is an assembly which fits within these bounds and connects between
		///	completely between any components</returns>
		protected virtual bool CheckAnAssemblyFits(
			ArrayList assemblies,
			ComponentStatus aboveComponent,
			ComponentStatus belowComponent,
			double minSystemHeight,
			double maxSystemHeight) {
			
			PropertyValuePair aboveConnector = null;
 			PropertyValuePair belowConnector = null;

			if (aboveComponent != null
				&& aboveComponent.CurrentProperties != null
				&& aboveComponent.CurrentProperties.propertyExists("downConnector")) {
				aboveConnector = aboveComponent.CurrentProperties["downConnector"];
			}
			if (belowComponent != null
				&& belowComponent.CurrentProperties != null
				&& belowComponent.CurrentProperties.propertyExists("upConnector")) {
				belowConnector = belowComponent.CurrentProperties["upConnector"];
			}
			
			return this.CheckAnAssemblyFits(assemblies, aboveConnector, belowConnector, minSystemHeight, maxSystemHeight);
		}
		
		///<summary>
		///	Checks whether an assembly from the ArrayList given fits within the given bounds, which
		///	typically is the system height max and system height min destinations, so that the
		///	component is guaranteed to fit within the clearance.
		///</summary>
		///<param name="whichComponent">The component holding the ArrayList of assemblies to check</param>
		///<param name="aboveComponent">Component above the ArrayList components, or null if none</param>
		///<param name="belowComponent">Component below the ArrayList components, or null if none</param>
		///<param name="minSystemHeight">The minimum allowable system height for the assembly.</param>
		///<param name="maxSystemHeight">The maximum allowable system height for the assembly.</param>
		///<returns>Whether there is an assembly which fits within these bounds and connects between
		///	completely between any components</returns>
		protected virtual bool CheckAnAssemblyFits(
			ComponentStatus whichComponent,
			ComponentStatus aboveComponent,
			ComponentStatus belowComponent,
			double minSystemHeight,
			double maxSystemHeight) {
			
			if (whichComponent != null) {
				return this.CheckAnAssemblyFits(
					whichComponent.Filtered,
					aboveComponent,
					belowComponent,
					minSystemHeight,
					maxSystemHeight);
			}
			return false;
		}
		
		///<summary>
		///	Checks whether an assembly from the ArrayList given fits within the given bounds, which
		///	typically is the system height max and system height min destinations, so that the
		///	component is guaranteed to fit within the clearance.
		///</summary>
		///<param name="whichComponent">The component holding the ArrayList of assemblies to check</param>
		///<param name="aboveConnector">Connector above the ArrayList components, or null if none</param>
		///<param name="belowConnector">Connector below the ArrayList components, or null if none</param>
		///<param name="minSystemHeight">The minimum allowable system height for the assembly.</param>
		///<param name="maxSystemHeight">The maximum allowable system height for the assembly.</param>
		///<returns>Whether there is an assembly which fits within these bounds and connects between
		///	completely between any components</returns>
		protected virtual bool CheckAnAssemblyFits(
			ComponentStatus whichComponent,
			PropertyValuePair aboveConnector,
			PropertyValuePair belowConnector,
			double minSystemHeight,
			double maxSystemHeight) {
			
			if (whichComponent != null) {
				return this.CheckAnAssemblyFits(
					whichComponent.Filtered,
					aboveConnector,
					belowConnector,
					minSystemHeight,
					maxSystemHeight);
			}
			return false;
		}
		///<summary>
		///	Checks whether an assembly from the ArrayList given fits within the given bounds, which
		///	typically is the system height max and system height min destinations, so that the
		///	component is guaranteed to fit within the clearance.
		///</summary>
		///<param name="assemblies">The list of assemblies to check</param>
		///<param name="aboveConnector">Connector above the ArrayList components, or null if none</param>
		///<param name="belowConnector">Connector below the ArrayList components, or null if none</param>
		///<param name="minSystemHeight">The minimum allowable system height for the assembly.</param>
		///<param name="maxSystemHeight">The maximum allowable system height for the assembly.</param>
		///<returns>Whether there is an assembly which fits within these bounds and connects between
		///	completely between any components</returns>
		protected virtual bool CheckAnAssemblyFits(
			ArrayList assemblies,
			PropertyValuePair aboveConnector,
			PropertyValuePair belowConnector,
			double minSystemHeight,
			double maxSystemHeight) {
			
			bool result = false;
			if (assemblies != null) {
				foreach (OBAssembly assembly in assemblies) {
					
					double systemHeightMax = 0;
					double systemHeightMin =
						(double) assembly.AssemblyProperties["systemHeight"].getFirstValueOrDefault(1000d);
					if (assembly.AssemblyProperties.propertyExists("systemHeightMax")) {
						systemHeightMax = (double) assembly.AssemblyProperties["systemHeightMax"].getFirstValueOrDefault(0d);
					}
					// A max of zero means no range, so the assembly is treated as fixed at its
					// minimum height.
					if (systemHeightMax == 0) {
						systemHeightMax = systemHeightMin; 
					}
				
					// Ranges overlap when the assembly's max reaches the lower bound and its min
					// stays within the upper bound.
					if (systemHeightMax >= minSystemHeight && systemHeightMin <= maxSystemHeight) {
						bool valid = true;
						if (aboveConnector != null && assembly.AssemblyProperties.propertyExists("upConnector")) {
							PropertyValuePair connector = assembly.AssemblyProperties["upConnector"];
							valid &= this.CheckConnectionIsValid(aboveConnector, connector);
						}
						if (valid && belowConnector != null && assembly.AssemblyProperties.propertyExists("downConnector")) {
							PropertyValuePair connector = assembly.AssemblyProperties["downConnector"];
							valid &= this.CheckConnectionIsValid(belowConnector, connector);
						}
						if (valid) {
							result = true; break;
						}
					}
				}
			}
			return result;
		}

		///<summary>
		///	Saves the current state of the limb build section for comparisons in the future.
		///	This should only be called immediately after the build is refreshed.
		///</summary>
		protected virtual void SaveQueriedState() {
			this.queriedSocketName = this.socketName;
			
			this.ResetComponentActiveStatusChanged();
		}
		
		///<summary>
		/// Resets the 'activeChanged' flags for all components
		///</summary>
		private void ResetComponentActiveStatusChanged() {
			
			if (this.allComponentsStatus != null) {

				foreach (ComponentStatus oneComponent in this.allComponentsStatus) {
					oneComponent.ActiveChanged = false;
				}
			}
		}
		#endregion

		#region Query complete methods
		///<summary>
		///	Makes a complete query of the individual assembly given, if the assembly has
		///	not already been queried.  This is intended to be used for one assembly at
		///	a time, typically only the selected one.
		///</summary>
		///<param name="component">The component holding the assembly, to use the assemblyCategory
		///	used for the query.</param>
		///<param name="assembly">The assembly to fully query, if require</param>
		protected virtual void FullyQueryAssembly(ComponentStatus component, OBAssembly assembly) {
			
			if (assembly != null && !string.IsNullOrEmpty(component.AssemblyCategoryName)) {
				// should only query if not already done so - can tell by asking whether
				// the assembly has additional properties for AdditionalAssemblyContentsRequiredProperties
				bool queryRequired = false;
				if (assembly.AssemblyProperties.propertyExists("FullyQueried")) {
					if (!(bool) assembly.AssemblyProperties["FullyQueried"].getFirstValueOrDefault(false)) {
						queryRequired = true;
						assembly.AssemblyProperties["FullyQueried"].value = true;
					}
				} else {
					queryRequired = true;
					assembly.AssemblyProperties.Add("FullyQueried", true);
				}
				
				// perform the query only if the state hasn't already been checked
				if (queryRequired) {
					this.FullyQueryComponent(component, assembly);
				}
			}
		}
		
		///<summary>
		///	Makes a complete query of the selected components, if the components have not already
		///	been queried.
		///</summary>
		protected virtual void FullyQuerySelected() {
			foreach (ComponentStatus statusRow in this.AllComponentsStatus) {
				// tell the catalogue to update all properties of the assembly state, especially mechanical
				this.FullyQueryAssembly(statusRow, statusRow.CurrentAssembly);
			}
		}
		
		///<summary>
		///	Performs the query and collects results into the given OBAssembly.
		///	Should only be called by FullyQueryAssembly().
		///</summary>
		///<param name="component">The component holding the assembly, to use the assemblyCategory
		///	used for the query.</param>
		///<param name="assembly">The assembly to fully query, if require</param>
		protected virtual void FullyQueryComponent(ComponentStatus component, OBAssembly assembly) {
			
			if (!string.IsNullOrEmpty(component.AssemblyCategoryName)
				&& assembly != null
				&& assembly.AssemblyProperties.propertyExists("name")) {
				
				// make a query of the catalogueInfo once this assembly has been made
				PropertyValueCollection assemblyCriteria = new PropertyValueCollection();
				assemblyCriteria.Add("name",assembly.AssemblyProperties["name"].firstValue);
				IAssemblyQueryBuilder aqb = this.OSHandler.Engine.createAssemblyQuery(
					assemblyCriteria, component.AdditionalRequiredProperties);
				aqb.DefaultComponentRequiredProperties = component.AdditionalAssemblyContentsRequiredProperties;
				
				OBAssembly detailedInfo = null;
				// try to find the assembly information in the local cache first; if not, go back to the database
				if (this.CacheContainsAssemblyCatalogueInfo((int) assembly.ID)) {
					detailedInfo = this.RetrieveAssemblyCatalogueInfoFromCache((int) assembly.ID);
				}
				else {
					// Obsolete assemblies are allowed so that a saved selection that is now
					// obsolete can still be fully queried. The previous setting is put back even
					// if the query throws.
					bool current = osHandler.Engine.IncludeObsolete;
					osHandler.Engine.IncludeObsolete = true;
					OSAssemblyQueryResultSet aqrs;
					try {
						aqrs = this.OSHandler.Engine.performAssemblyQuery(aqb, component.AssemblyCategoryName);
					} finally {
						osHandler.Engine.IncludeObsolete = current;
					}
					if ((aqrs != null) && (aqrs.ResultCount == 1)) {
						detailedInfo = aqrs[0];
						this.CacheAssemblyCatalogueInfo((int) assembly.ID, detailedInfo);
					}
				}
				// The cached instance may be this same assembly, and merging it into itself would
				// change the collection it is iterating over.
				if ((detailedInfo != null) && (detailedInfo != assembly)) {
					// merge PropertyValueCollections into assembly
					foreach (System.Collections.DictionaryEntry pair in detailedInfo.AssemblyProperties) {
						PropertyValuePair newPair = (PropertyValuePair) pair.Value;
						if (assembly.AssemblyProperties.propertyExists(newPair.key)) {
							assembly.AssemblyProperties.Remove(newPair.key);
							assembly.AssemblyProperties.Add((PropertyValuePair) newPair.Clone());
						} else {
							assembly.AssemblyProperties.Add((PropertyValuePair) newPair.Clone());
						}
					}
					
					// merge contents of detailedInfo into assembly
					foreach (object content in detailedInfo.Contents) {
						if (content is PropertyValueCollection) {
							
							// DO MERGE ARTICLES
							
							// use ID and ElementID to merge articles from supporting assembly
							PropertyValueCollection newArticle = (PropertyValueCollection) content;
							int indexFound = 0;
							// Articles are merged by id without overwriting properties already
							// present. An article listed as dynamically replaced blocks the merge
							// from its original.
							foreach (object oldContent in assembly.Contents) {
								if (oldContent is PropertyValueCollection) {
									// if a comparison article is found, replace its properties
									PropertyValueCollection oldArticle = (PropertyValueCollection)oldContent;
									if ((int) oldArticle["id"].firstValue == (int) newArticle["id"].firstValue) {
										CopyProperties(newArticle, oldArticle, false);
										break;
									} else if (oldArticle.propertyExists("ArticleDynamicallyReplaced") &&
										oldArticle["ArticleDynamicallyReplaced"].ContainsValue((int)newArticle["id"].firstValue)) {
											break;
									}
								}
								indexFound++;
							}
						} else if (content is OBAssembly) {
							
							// DO MERGE ASSEMBLIES
							
							// delete the article which has ID and ElementID identical
							OBAssembly newAssembly = (OBAssembly) content;
							int indexFound = 0;
							foreach (object oldContent in assembly.Contents) {
								if (oldContent is OBAssembly &&
									((OBAssembly) oldContent).ID == newAssembly.ID) {
									// The loop breaks right after Remove, so removing from the
									// collection being enumerated is not touched again.
									assembly.Contents.Remove(oldContent);
									break;
								}
								indexFound++;
							}
							
							// put the more detailed assembly back, in the right spot
							if (indexFound < assembly.Contents.Count) {
								assembly.Contents.Insert(indexFound, newAssembly.Clone());
							} else {
								assembly.Contents.Add(newAssembly.Clone());
							}
						}
					}
				}
			}
		}
		
		///<summary>
		///	Grabs all propert values from all articles (lvl 3, not Assemblies) of the fromAssembly,
		///	and adds them to the corresponding articles in the toAssembly(s), as based on id match.
		///</summary>
		///<param name="fromArticle">Source article, holding properties of interest.</param>
		///<param name="toArticle">Destination article, where properties of interest are added</param>
		///<param name="overwriteExisting">Whether to overwrite properties of same name when
		///	they exist in the toAssembly already</param>
		protected static void CopyProperties(PropertyValueCollection fromArticle, PropertyValueCollection toArticle, bool overwriteExisting) {
			if ((fromArticle != null) && (toArticle != null)) {
				foreach (System.Collections.DictionaryEntry pair in fromArticle) {
					PropertyValuePair newPair = (PropertyValuePair) pair.Value;
					if (toArticle.propertyExists(newPair.key)) {
						if (overwriteExisting) {
							toArticle.Remove(newPair.key);
							toArticle.Add((PropertyValuePair) newPair.Clone());
						}
					} else {
						toArticle.Add((PropertyValuePair) newPair.Clone());
					}
				}
			}
		}
		
		///<summary>
		///	Makes a complete query of the given components, if the components have not already
		///	been queried.  This is intended to be used for one item at a time, typically only
		///	the selected one.
		///</summary>
		///<param name="component">The component status to fully query, if require</param>
		protected virtual void FullyQueryComponent(ComponentStatus component) {
			this.FullyQueryComponent(component, component.CurrentAssembly);
		}
		
		///<summary>
		/// Forces the catalogue info for all articles in this Limb Build to be retrieved if it
		/// hasn't already retrieved.
		///</summary>
		protected virtual void RetrieveAllCatalogueInfo() {
			foreach (ComponentStatus component in this.AllComponentsStatus) {
				if (this.abortCatalogueRetrieval) {
					break;
				}
				this.RetrieveAllCatalogueInfo(component);
			}
		}

		///<summary>
		/// Aborts catalogue retrieval and all other queries;
		/// blocks until retrieval of information stops.
		///</summary>
		public void AbortOngoingQueries() {
			if (this.catalogueInfoRetrievalThread != null &&
				this.catalogueInfoRetrievalThread.IsAlive) {
				// Join blocks the caller until the worker reaches the next abort check.
				this.abortCatalogueRetrieval = true;
				this.catalogueInfoRetrievalThread.Join();
			}
		}

		/// <summary>
		/// Waits for catalogue retrieval and all other queries to complete.
		/// </summary>
		public void CompleteOngoingQueries() {
			if (catalogueInfoRetrievalThread != null &&
				catalogueInfoRetrievalThread.IsAlive) {
				catalogueInfoRetrievalThread.Join();
			}
		}

		///<summary>
		///	Aborts catalogue retrieval and all other queries; blocks until retrieval of
		///	information stops; then starts retrieving catalogue info for a particular
		///	component.  Used when a particular component has been updated and being
		///	queried is highest priority.
		///</summary>
		///<param name="whichComponent">The component for which to query
		///	the catalogue.</param>
		public void AbortOngoingQueriesExceptComponent(ComponentStatus whichComponent) {
			if (this.catalogueInfoRetrievalThread != null &&
				this.catalogueInfoRetrievalThread.IsAlive) {
				this.abortCatalogueRetrieval = true;
				this.catalogueInfoRetrievalThread.Join();
			}
			// The flag is reset after the join, so the foreground retrieval that follows is not
			// cut short.
			this.abortCatalogueRetrieval = false;
			this.RetrieveAllCatalogueInfo(whichComponent);
		}
		
		///<summary>
		///	Aborts catalogue retrieval and all other queries; blocks until retrieval of
		///	information stops; then starts retrieving catalogue info for a given assembly
		///	only.
		///</summary>
		///<param name="whichComponent">The component holding the assembly
		///	for which to query the catalogue.</param>
		///<param name="assemblies">The assemblys for which to query
		///	the catalogue.</param>
		public void AbortOngoingQueriesExceptAssemblies(
			ComponentStatus whichComponent, ArrayList assemblies) {
			if (this.catalogueInfoRetrievalThread != null &&
				this.catalogueInfoRetrievalThread.IsAlive) {
				this.abortCatalogueRetrieval = true;
				this.catalogueInfoRetrievalThread.Join();
			}
			this.abortCatalogueRetrieval = false;
			foreach (OBAssembly oneAssembly in assemblies) {
				this.RetrieveCatalogueInfo(whichComponent, oneAssembly);
			}
		}
		#endregion
		
		#region Global selection methods
		///<summary>
		///	Prepares to update the Limb Build filters by pre-setting flags that
		///	will result in changes.  This ensures that any changes made to global
		///	options (during the user selections) don't require a second update
		///	after a refresh (since flags are pre-set, the refresh only requires pulling
		///	values that were possibly changed during the user selections).
		///</summary>
		public virtual void PrepareToUpdateFilters() {
			// pre-set flags that will restart the Limb Build refresh cycle
			// before making what may be changes to global options
			this.SetDirtyFlags();
		}
		
		
		///<summary>
		///	Refresh the choices and selections from the macro, away from the components.
		///	This will also query the complete catalogue to get all items included in the righ
		///	mode and catalogue in the same query, for caching.
		///</summary>
		public virtual void RefreshAll() {
			bool appliedDefaults = false;

            // Any running retrieval is stopped first, so the worker never reads components while
            // they are being queried again.
            this.AbortOngoingQueries();
			this.SetDirtyFlags();
			
			this.SaveQueriedState();
			// This repeats while defaults or selections leave components dirty. Defaults are
			// applied at most once per refresh.
			do {
				// FullyQuerySelected selected items before refreshing filters,
				//  to reload user selections
				this.FullyQuerySelected();

				// only update components which are dirty
				this.RefreshComponents();
				
				// perform the selections on anything not yet selected
				this.SelectComponents();

				// apply defaults if necessary
				if (this.AllowSelectionOfDefaults && !appliedDefaults) {
					// make selections reasonable from defaults
					this.SelectDefaults(false);
					appliedDefaults = true;
				}
				
				// do another pass if defaults have created other dirty components
				this.SetDirtyFlags();
				
				
				// save the state of the initial query
				this.SaveQueriedState();
			} while (this.ComponentsDirty);
			
			// do a last pass at rendering to the options
			this.PopulateComponentsDisplay();
			
			// perform query on choices and selections in place, so that all attributes are updated
			// incase they weren't included in the initial query (for caching)
			this.FullyQuerySelected();
			
			// confirm the state of the build from all connections
			this.ConfirmAllConnections();

			//  launch a thread in which catalog info is retrieved
			this.abortCatalogueRetrieval = false;
			this.catalogueInfoRetrievalThread =
				new System.Threading.Thread(new System.Threading.ThreadStart(
				this.RetrieveAllCatalogueInfo));
			this.catalogueInfoRetrievalThread.Name = "CatalogueInfoRetrieval";
			this.catalogueInfoRetrievalThread.Start();
		}
		
		
		///<summary>
		///	Clears all selections before a given component.
		///</summary>
		///<param name="beforeComponent">The component to clear before.</param>
		public void ClearAllSelectionsBeforeComponent(ComponentStatus beforeComponent) {
			
			bool passedComponentOnList = false;
			// Components are cleared in default selection order until the given component is
			// reached. That component and everything after it stay selected.
			foreach (ComponentStatus rowToClear in this.AllComponentsDefaultSelectionOrder) {
				if (rowToClear == beforeComponent) {
					passedComponentOnList = true;
				}
				if (!passedComponentOnList) {
					rowToClear.CurrentAssembly = null;
					rowToClear.ItemNoneSelected = false;
					rowToClear.ItemOtherManufacturerSelected = false;
					rowToClear.UserMadeChoice = false;
				}
			}

			
			this.RefreshComponentFilters();
		}
		
		///<summary>
		///	Clears all selections after a given component.
		///</summary>
		///<param name="afterComponent">The component to clear after.</param>
		public void ClearAllSelectionsAfterComponent(ComponentStatus afterComponent) {
			bool passedComponentOnList = false;
			foreach (ComponentStatus rowToClear in this.AllComponentsDefaultSelectionOrder) {
				// The flag is set after the check, so the given component itself keeps its
				// selection.
				if (passedComponentOnList) {
					rowToClear.CurrentAssembly = null;
					rowToClear.ItemNoneSelected = false;
					rowToClear.ItemOtherManufacturerSelected = false;
					rowToClear.UserMadeChoice = false;
				}
				if (rowToClear == afterComponent) {
					passedComponentOnList = true;
				}
			}

			
			this.RefreshComponentFilters();
		}
		
		///<summary>
		///	Clears all user selections.
		///</summary>
		public void ClearAllSelections() {
			foreach (ComponentStatus rowToClear in this.AllComponentsStatus) {
				rowToClear.CurrentAssembly = null;
				rowToClear.ItemNoneSelected = false;
				rowToClear.ItemOtherManufacturerSelected = false;
				rowToClear.UserMadeChoice = false;
			}

			// refresh the filters, to get the next unselected item activated
			// refilter will clear all bold flags as well, since active will be false
			this.RefreshComponentFilters();
		}
		
        protected virtual bool AllowSelectionOfDefaults {
            get {
                // Defaults are allowed only while no component holds a choice the user made.
                bool deny = false;
                foreach (ComponentStatus component in this.AllComponentsStatus) {
					if (component.UserMadeChoice) {
						deny = true;
						break;
                    }
                }
                return !deny;
            }
        }
		
		///<summary>
		///	Selects all components using the default selection order provided
		///	for each, overriding any which have manually been made by the user.
		///</summary>
		///<param name="componentsSelectionOrder">The selection order to use
		///	to select the defaults on the first try.</param>
		public virtual bool SelectDefaults(bool overrideAllUserSelections, ArrayList componentsSelectionOrder) {
			OBAssembly lastComponent = null;
			// The order list must hold at least one element, or this index throws.
			ComponentStatus nextComponentToSelect = (ComponentStatus)componentsSelectionOrder[0];
			int choiceNumber = 0;

			// by default, we assume that no good combination of items will be found;
			// we will modify this value to true if a good set is found
			bool goodCombinationFound = false;

			// a flag to help us break out of the following while loop;
			// we will leave the loop when two passes in the while loop
			// yield the same component
			bool stopDefaulting = false;

			// This is a depth-first search. The component is given its next unfiltered choice,
			// later components are cleared and chosen recursively, and the loop stops once the
			// last component yields a compatible build.
			while (!stopDefaulting && !goodCombinationFound) {
				OBAssembly currentComponent = this.SelectDefaultForComponent(nextComponentToSelect, choiceNumber++);
				// Later selections are cleared before the recursion, so they are filtered again
				// against the new choice and earlier attempts do not carry over.
				this.ClearAllSelectionsAfterComponent(nextComponentToSelect);
				if(componentsSelectionOrder.Count > 1) {
					// more components which must be selected
					ArrayList nextComponentSelectionOrder = (ArrayList) componentsSelectionOrder.Clone();
					nextComponentSelectionOrder.RemoveAt(0);
					goodCombinationFound = this.SelectDefaults(overrideAllUserSelections, nextComponentSelectionOrder);
				} else {
					// no more components to select, just check current for compatibility
					bool found = false;
					IncompatibilityCause incompat = this.CheckComponentIncompatibilities();
					if (incompat == IncompatibilityCause.None
						|| incompat == IncompatibilityCause.UserFilter) {
						found = true;
					}
					goodCombinationFound = found;
					this.defaultSelectionAttemptCount++;
				}
				// make sure we don't infinitly loop if we cannot find
				// any choice that works for this next component
				// (doing so would lead to an endless loop)
				if (choiceNumber > nextComponentToSelect.Filtered.Count || lastComponent == currentComponent) {
					stopDefaulting = true;
				}
				lastComponent = currentComponent;
			}

			return goodCombinationFound;
		}
		
		///<summary>
		///	Convenience method which uses the class default selection order to
		///	select all the components.
		///</summary>
		///<param name="overrideAllUserSelections">Whether to reset user selection flags on all.
		///	If this is respected, it can also produce end results which are not "reasonable".
		///	Best used after clearing selections.</param>
		public virtual void SelectDefaults(bool overrideAllUserSelections) {
			this.defaultSelectionAttemptCount = 0;
			this.SelectDefaults(overrideAllUserSelections, this.AllComponentsDefaultSelectionOrder);
		}

		///<summary>
		/// Selects a default component for the SDK limb build section.
		///</summary>
		///<returns>The selected component.</returns>
		protected virtual OBAssembly SelectDefaultForComponent(ComponentStatus whichComponent) {
			return this.SelectDefaultForComponent(whichComponent, 0);
		}
		
		///<summary>
		/// Selects a default component using the provided choice number as a pointer to the
		/// choice to be selected.
		///</summary>
		///<param name="whichComponent">The component to select the default for.</param>
		///<param name="takeChoiceNumber">The 0-based index of the choice to select.</param>
		///<returns>The selected component.</returns>
		protected virtual OBAssembly SelectDefaultForComponent(ComponentStatus whichComponent, int takeChoiceNumber) {
			int currentChoiceNumber = 0;
			bool found = false;
			
			if(whichComponent != null
				&& whichComponent.Filtered != null
				&& whichComponent.MakeDefaultSelection) {

				foreach(OBAssembly assembly in whichComponent.Filtered) {
					if (assembly.AssemblyProperties != null) {
						bool isFiltered = false;
						foreach(FilterDescription fd in this.filterDescriptions.Values) {
							if (assembly.AssemblyProperties.propertyExists(fd.FilterName) &&
								(bool) assembly.AssemblyProperties[fd.FilterName].getFirstValueOrDefault(false)) {
								isFiltered = true;
								break;
							}
						}
						if (!isFiltered) {
							// takeChoiceNumber counts only unfiltered items. For example, choice 2
							// picks the third item that passes all filters.
							if (takeChoiceNumber <= currentChoiceNumber) {
								whichComponent.ItemNoneSelected = false;
								whichComponent.CurrentAssembly = assembly;
								whichComponent.UserMadeChoice = false;
								found = true;
								break;
							}
							currentChoiceNumber++;
						}
					}
				}

				// Once the choice number runs past the list, the component is cleared and, where
				// allowed, set to none.
				if (!found && takeChoiceNumber >= whichComponent.Filtered.Count) {
					// assume that none option should always make a choice
					whichComponent.CurrentAssembly = null;
					if (whichComponent.AllowNone && !whichComponent.ItemNoneDisabled) {
						whichComponent.ItemNoneSelected = true;
					}
					whichComponent.UserMadeChoice = false;
				}
				
				return whichComponent.CurrentAssembly;
			}
			return null;
		}

		///<summary>
		///	Gets a list of other connection codes which the given connector
		///	will connect with.
		///</summary>
		protected virtual ArrayList GetValidConnectors(PropertyValuePair sourceConnector) {
			ArrayList resultPairs = new ArrayList();

			if (sourceConnector != null) {

				foreach (ValueItem vi in sourceConnector.values) {
					if (!string.IsNullOrEmpty(vi.Value as string)) {
						// Connection lookups are cached per code, so each code hits the catalogue
						// at most once. A code with no unique match is not cached and is queried
						// again next time.
						if (this.queriedConnectors.ContainsKey(vi.Value.ToString())) {
							//there was already a query for this - just fetch results
							ArrayList results = (ArrayList)this.queriedConnectors[vi.Value.ToString()];
							foreach (string connectorProperty in results) {
								if (!resultPairs.Contains(connectorProperty)) {
									resultPairs.Add(connectorProperty);
								}
							}
						} else {
							//there was no query, go to catalog
							PropertyValueCollection requiredProps = new PropertyValueCollection();
							requiredProps.Add("connectsTo");
							
							OSArticleQueryResultSet queryResults = this.OSHandler.Engine.performQuery(
								this.ConnectorProductName, this.ConnectorComponentName, vi.Value.ToString(), requiredProps);
							
							if (queryResults.ResultCount == 1) {
								// add the first part, since the connection codes are common
								PropertyValueCollection connectorProperties = (PropertyValueCollection) queryResults[0];
								
								// add all the connections possible from this work
								ArrayList resultsList = new ArrayList();
								// Every code this connector connects to is cached, not only those
								// new to this call, so a later cache hit returns the full set.
								foreach (ValueItem newProperty in connectorProperties["connectsTo"].values) {
									if (!(resultPairs.Contains(newProperty.Value.ToString()))) {
										resultPairs.Add(newProperty.Value.ToString());
									}
									resultsList.Add(newProperty.Value.ToString());
								}
								//did not find the query in the cache before, so add it now
								this.queriedConnectors.Add(vi.Value.ToString(), resultsList);
							}
						}
					}
				}
			}
			return resultPairs;
		}
		
		///<summary>
		///	Filters an ArrayList by a model connector, either up or down
		///</summary>
		///<param name="aboveComponent">What connector to check against.</param>
		///<param name="belowComponent">What connector to check against.</param>
		///<param name="assemblies">The assemblies to filter against the
		///	connector family codes.</param>
		///<returns>The ArrayList passed in, for efficiency.</returns>
		protected virtual ArrayList FilterByConnections(
			ComponentStatus aboveComponent,
			ComponentStatus belowComponent,
			ArrayList assemblies) {
			
			return this.FilterByConnections(aboveComponent, belowComponent, assemblies, false, null);
		}

		///<summary>
		///	Used to filter for nipples.
		///	Filters an ArrayList by one model connector and the following below.
		///	It is assumed that one attribute will have an ital attribute, 
		///	one ptc attribute, and one either ital or ptc.
		///</summary>
		///<param name="aboveConnector">What connector to check against.</param>
		///<param name="belowComponent">What connector to check against.</param>
		///<param name="assemblies">The assemblies to filter against the
		///	connector family codes.</param>
		///<param name="allowNoneAsFilter">Whether 'none' is an acceptable response,
		///	depending on what's on both sides.</param>
		///<param name="targetComponent">The ComponentStatus holding the assemblies.</param>
		///<returns>The ArrayList passed in, for efficiency.</returns>
		protected virtual ArrayList FilterByConnections(
			PropertyValuePair aboveConnector,
			ComponentStatus belowComponent,
			ArrayList assemblies,
			bool allowNoneAsFilter,
			ComponentStatus targetComponent){
			
			PropertyValuePair belowConnector = null;

			if (belowComponent != null &&
				belowComponent.CurrentProperties != null) {
				belowConnector = belowComponent.CurrentProperties["upConnector"];
			}
			return this.FilterByConnections(aboveConnector, belowConnector, assemblies, allowNoneAsFilter, targetComponent);
		}
		
		///<summary>
		///	Used to filter for nipples.
		///	Filters an ArrayList by one model connector and the following below.
		///	It is assumed that one attribute will have an ital attribute, 
		///	one ptc attribute, and one either ital or ptc.
		///</summary>
		///<param name="aboveComponent">What connector to check against.</param>
		///<param name="belowComponent">What connector to check against.</param>
		///<param name="assemblies">The assemblies to filter against the
		///	connector family codes.</param>
		///<param name="allowNoneAsFilter">Whether 'none' is an acceptable response,
		///	depending on what's on both sides.</param>
		///<param name="targetComponent">The ComponentStatus holding the assemblies.</param>
		///<returns>The ArrayList passed in, for efficiency.</returns>
		protected virtual ArrayList FilterByConnections(
			ComponentStatus aboveComponent,
			ComponentStatus belowComponent,
			ArrayList assemblies,
			bool allowNoneAsFilter,
			ComponentStatus targetComponent){
			
			PropertyValuePair aboveConnector = null;
			PropertyValuePair belowConnector = null;

			if (aboveComponent != null && aboveComponent.CurrentProperties != null) {
				aboveConnector = aboveComponent.CurrentProperties["downConnector"];
			}
			if (belowComponent != null && belowComponent.CurrentProperties != null) {
				belowConnector = belowComponent.CurrentProperties["upConnector"];
			}
			return this.FilterByConnections(aboveConnector, belowConnector, assemblies, allowNoneAsFilter, targetComponent);
		}

		///<summary>
		/// Gets the count of assemblies (non-filtered ones) in the provided ArrayList.
		///</summary>
		protected int GetRecommendedAssembliesCount(ArrayList filteredAssemblies) {
			// -1 means no list or an empty list, and 0 means every item is filtered.
			int count = -1;
			if (filteredAssemblies != null && filteredAssemblies.Count > 0) {
				count = 0;
				foreach(OBAssembly assembly in filteredAssemblies) {
					bool isFiltered = false;
					foreach(FilterDescription fd in this.FilterDescriptions.Values) {
						if (assembly.AssemblyProperties.propertyExists(fd.FilterName) &&
							(bool) assembly.AssemblyProperties[fd.FilterName].getFirstValueOrDefault(false)) {
							isFiltered = true;
							break;
						}
					}
					if (!isFiltered) {
						count++;
					}
				}
			}
			return count;
		}
		
		///<summary>
		///	Filters item based on whether the properties contain valid items
		///	as indicated by the component's UserFilterCriteria form(OR of AND groups)
		///</summary>
		///<param name="component">The component which holds the item, to judge
		///	whether to filter</param>
		///<param name="itemProperties">Item to check for matching properties.</param>
		///<returns>Whether item is valid, with UserFilterCriteria taken into account</returns>
		protected virtual bool PerformUserFilter(ComponentStatus component, PropertyValueCollection itemProperties) {

			System.Collections.Hashtable validGroups = new System.Collections.Hashtable();

			if (component != null
				&& component.UserFilterCriteria != null
				&& component.UserFilterCriteria.Count > 0
				&& itemProperties != null) {
				foreach (System.Collections.DictionaryEntry de in component.UserFilterCriteria) {
					PropertyValuePair pair = (PropertyValuePair) de.Value;
					if (!(validGroups.ContainsKey(pair.groupName))) {
						validGroups.Add(pair.groupName, false);
					}
					if (!(bool) validGroups[pair.groupName]) {
						foreach (ValueItem vi in pair.values) {
							// see if one valid user filter exists in the provided item
							if (itemProperties.propertyExists(pair.key) && itemProperties[pair.key].ContainsValue(vi.Value)) {
								validGroups[pair.groupName] = true;
								break;
							}
						}
					}
				}
			}
			bool result = true;
			foreach (System.Collections.DictionaryEntry de in validGroups) {
				result &= (bool) de.Value;
			}
			return result;
		}
		
		///<summary>
		///	Adds a filter property into the given properties collection, or resets
		///	its value if exists.
		///</summary>
		///<param name="properties">The properties we want to change the esGreyed-userFilter value</param>
		///<param name="filterName">The esGreyed value we want to add/change</param>
		///<param name="filterItemOut">Value for whether to filter out the item or not.</param>
		///<param name="respectExistingFilter">Whether to respect existing filters or not;
		///	if respected, (filterItemOut) will be or'd with the existing value.</param>
		protected virtual void AddFilterProperty(
			PropertyValueCollection properties,
			string filterName,
			bool filterItemOut,
			bool respectExistingFilter) {
			string propertyExists = filterName;
			if (properties.propertyExists(propertyExists)) {
				if (respectExistingFilter) {
					bool existingFilterValue = (bool) properties[propertyExists].getFirstValueOrDefault(false);
					properties[propertyExists].value = (existingFilterValue || filterItemOut);
				} else {
					properties[propertyExists].value = filterItemOut;
				}
			} else {
				properties.Add(propertyExists, filterItemOut);
			}
		}

		///<summary>
		///	Performs the user filter for an arrayList of articles.
		///	Does not change the position of the items, but identifies the ones
		///	which should be filtered.
		///</summary>
		///<param name="component">The component holding the articles</param>
		///<param name="articles">Array list of articles to filter by UserFilterCriteria (AND|OR)
		///	with the given properties.</param>
		///<param name="respectExistingFilter">Whether to respect existing filters and do an
		///	update, rather than just setting filters</param>
		///<returns>ArrayList.</returns>
		protected virtual ArrayList PerformUserFilterForArticles(
			ComponentStatus component, ArrayList articles, bool respectExistingFilter) {
			ArrayList filteredIn = new ArrayList();
			ArrayList filteredOut = new ArrayList();
			
			// handle filtering in the first case
			foreach (PropertyValueCollection article in articles) {
				
				// An article is filtered in unless the user criteria reject it. Without criteria,
				// any old user-filter flag is removed.
				bool filter = true;
				if (article != null) {
					if (component != null && component.UserFilterCriteria != null
						&& component.UserFilterCriteria.Count > 0) {
						filter = this.PerformUserFilter(component, article);
						
						// filter if necessary
						if (respectExistingFilter) {
							if (article.propertyExists("esGreyed-userFilter")) {
								bool existingFilterValue = (bool) article["esGreyed-userFilter"].getFirstValueOrDefault(false);
								article["esGreyed-userFilter"].value = (existingFilterValue || !filter);

							} else {
								article.Add("esGreyed-userFilter", !filter);
							}

						} else if (article.propertyExists("esGreyed-userFilter")) {
							article["esGreyed-userFilter"].value = !filter;
							
						} else {
							article.Add("esGreyed-userFilter", !filter);
						}
					} else if (article.propertyExists("esGreyed-userFilter")) {
						article.Remove("esGreyed-userFilter");
					}
				}
				
				if (filter) {
					filteredIn.Add(article);
				} else {
					filteredOut.Add(article);
				}
			}

			foreach (object article in filteredOut) {
				filteredIn.Add(article);
			}

			return filteredIn;
		}
		
		///<summary>
		///	Overrides default behaviour.
		///	Calls the PerformClearanceFilterForAssemblies() method with a simpler set
		///	of data, once the basic parameters are established.
		///</summary>
		///<param name="component">The component we are filtering for, to hold
		///	AllowNone flag.</param>
		///<param name="assembliesToFilter">The array list of possible components
		///	to check and filter.</param>
		///<param name="aboveRotationPoint">Whether the rotation point is above the component.</param>
		///<param name="clearanceAvailable">The amount of clearance allocated for the chunk</param>
		///<param name="minSystemHeight">Minimum system height allowed for this component.</param>
		///<param name="maxSystemHeight">Maximum system height allowed for this component.</param>
		///<param name="socketComfortHeightMin">Minimum allowed for the socket hold and comfort height.</param>
		///<param name="socketComfortHeightMax">Maximum allowed for the socket hold and comfort height.</param>
		///<param name="componentsForClearanceCheck">Which components are involved in this clearance check.</param>
		///<param name="respectExistingFilter">Whether to respect the existing filter of a component or to overwrite it.</param>
		protected virtual ArrayList PerformDirectClearanceFilterForAssemblies(
			ComponentStatus component,
			ArrayList assembliesToFilter,
			bool aboveRotationPoint,
			double clearanceAvailable,
			double minSystemHeight,
			double maxSystemHeight,
			double socketComfortHeightMin,
			double socketComfortHeightMax,
			ArrayList componentsForClearanceCheck,
			bool respectExistingFilter) {
			
			// default values
			double absoluteComponentSystemHeightMin = minSystemHeight;
			double absoluteComponentSystemHeightMax = maxSystemHeight;
			bool allOtherComponentsInSectionSpecified = true;
			ArrayList resultList = assembliesToFilter;
			ArrayList deferredArticles = new ArrayList();

			// search the set available and return an AND of all filter values in
			// the properties matching one of the component's filter descriptions.
			if (component != null) {
				resultList = new ArrayList();
				allOtherComponentsInSectionSpecified = this.CheckAllOtherComponentsInSectionSpecified(
					component, componentsForClearanceCheck);

				// The currently selected assembly's own height is taken off the section bounds, so
				// each candidate is measured as if it replaced that assembly and is not counted on
				// top of it.
				if (component.CurrentAssembly != null && assembliesToFilter != null) {
					this.CorrectSystemHeightsForRemovedAssembly(
						component.CurrentAssembly, aboveRotationPoint, 
						ref absoluteComponentSystemHeightMin,
						ref absoluteComponentSystemHeightMax);
				
				} else {
					// ensure the defaults, before applying to the looping below
					absoluteComponentSystemHeightMin = minSystemHeight;
					absoluteComponentSystemHeightMax = maxSystemHeight;
				}
				
				// alter the available clearance to take the socket proportions into account
				double revisedClearanceAvailableMin = clearanceAvailable - absoluteComponentSystemHeightMax
					- socketComfortHeightMax;
				double revisedClearanceAvailableMax = clearanceAvailable - absoluteComponentSystemHeightMin
					- socketComfortHeightMin;

				// loop through each assembly and compare it to the clearance requirements
				foreach (OBAssembly assembly in assembliesToFilter) {
					bool assemblyFitsInClearance =
						CheckAssemblyFitsInClearance(
						assembly,
						aboveRotationPoint,
						revisedClearanceAvailableMin,
						revisedClearanceAvailableMax,
						allOtherComponentsInSectionSpecified);

					if (assemblyFitsInClearance) {
						resultList.Add(assembly);
					} else {
						deferredArticles.Add(assembly);
					}
				}

				// Items that fit are cleared of the clearance flag only when earlier filters are
				// not respected. Otherwise a flag set by an earlier pass stays in place.
				if (!respectExistingFilter) {
					foreach (OBAssembly currentArticle in resultList) {
						this.AddFilterProperty(currentArticle.AssemblyProperties,
							"esGreyed-clearance", false, respectExistingFilter);
					}
				}

				// let the filtered items which don't fit show to the user,
				// along with a filter description for only this category
				foreach (OBAssembly currentArticle in deferredArticles) {
					this.AddFilterProperty(currentArticle.AssemblyProperties,
						"esGreyed-clearance", true, false);
					resultList.Add(currentArticle);
				}
			}

			return resultList;
		}

		///<summary>
		///	Checks whether the userMadeChoice is true for all components apart
		///	from a specified component.
		///</summary>
		///<param name="targetComponent">The component to exclude from the check</param>
		///<returns>Whether all other components in the list have had the UserMadeChoice</returns>
		protected bool CheckAllOtherComponentsInSectionSpecified(ComponentStatus targetComponent, ArrayList componentsInSection) {
			bool allOtherComponentsSpecified = true;
			
			if (componentsInSection != null) {
				foreach (ComponentStatus aComponent in componentsInSection) {
					// skip the components which aren't selected yet
					if (aComponent != targetComponent && aComponent.CurrentAssembly == null) {
						allOtherComponentsSpecified = false;
						break;
					}
				}
			}
			return allOtherComponentsSpecified;
		}
		
		///<summary>
		///	Takes the PropertyValueCollection parameter and extracts the
		///	info necessary to calculate whether it will fit in the
		///	given clearance.
		///	It assumes the assembly reflects the system height max and
		///	system height properties of the assembly given.
		///</summary>
		private bool CheckAssemblyFitsInClearance(OBAssembly currentAssembly,
			bool aboveRotationPoint,
			double availableClearanceMin,
			double availableClearanceMax,
			bool allOtherComponentsInSectionSpecified) {
			
			double systemHeightMin = 0;
			double systemHeightMax = 0;
			//properties for min and max system height attribute
			if (currentAssembly.AssemblyProperties.propertyExists("systemHeight")) {
				systemHeightMin = (double) currentAssembly.AssemblyProperties["systemHeight"].getFirstValueOrDefault(0d);
			}
			if (currentAssembly.AssemblyProperties.propertyExists("systemHeightMax")) {
				// A missing maximum height falls back to the minimum, which makes a fixed-height
				// assembly a range of width zero.
				systemHeightMax = (double) currentAssembly.AssemblyProperties["systemHeightMax"].getFirstValueOrDefault(systemHeightMin); 
			} else {
				systemHeightMax = systemHeightMin;
			}
			
			if (currentAssembly.AssemblyProperties.propertyExists("rotationCentre")) {
				double rotationCentre = (double) currentAssembly.AssemblyProperties["rotationCentre"].getFirstValueOrDefault(systemHeightMin);
				// Above the rotation point only the fixed distance to the rotation centre counts,
				// so the range collapses to one value. Below it, the part above the centre is
				// subtracted from both ends. Example: height 400 to 450 with centre 60 gives 340
				// to 390 below, or 60 above.
				if (aboveRotationPoint) {
					//use the fixed rotation centre point
					systemHeightMin = rotationCentre;
					systemHeightMax = systemHeightMin;
				} else {
					systemHeightMin = systemHeightMin - rotationCentre;
					systemHeightMax = systemHeightMax - rotationCentre;
				}
			}
			
			bool assemblyFitsInClearance =
				this.CheckAssemblyFitsInClearance(
				systemHeightMin,
				systemHeightMax,
				availableClearanceMin,
				availableClearanceMax,
				allOtherComponentsInSectionSpecified);
				
			return assemblyFitsInClearance;
		}
		
		///<summary>
		///	This method calculates whether one item will actually fit within
		///	the given clearance.  An item can't fit if it violates either of the
		///	following conditions:
		///		1.  If the item's min system height is too much
		///		2.  If there are more components remaining, and the item's
		///			max system height is too little
		///</summary>
		protected bool CheckAssemblyFitsInClearance(
			double assemblySystemHeightMin,
			double assemblySystemHeightMax,
			double availableClearanceMin,
			double availableClearanceMax,
			bool allOtherComponentsInSectionSpecified) {
			
			bool assemblyFitsInClearance;
			// An assembly fits when its minimum height is at most the largest usable clearance
			// plus the lower tolerance, and, once every other component in the section is chosen,
			// its maximum height reaches the smallest usable clearance minus the upper tolerance.
			// With the 15mm defaults, clearance 300 to 320 and heights 330 to 340: 330 <= 320+15
			// and 340 >= 300-15, so it fits.
			if ((assemblySystemHeightMin <= availableClearanceMax + this.ClearanceToleranceBelow)
				&& (allOtherComponentsInSectionSpecified == false || assemblySystemHeightMax >= availableClearanceMin - this.ClearanceToleranceAbove)) {
				assemblyFitsInClearance = true;
			} else {
				assemblyFitsInClearance = false;
			}
			return assemblyFitsInClearance;
		}
		
		///<summary>
		///	Corrects the system heights to ensure they don't include the
		///	height of the provided assembly.  This is to more accurately
		///	calculate clearances.
		///</summary>
		///<param name="assemblyForRemoval">The assembly to remove
		///	clearance from the component min and max.</param>
		///<param name="aboveRotationPoint">Whether the rotation point is located
		///	above or below the socket</param>
		///<param name="systemHeightMin">The minimum system height to
		///	correct.</param>
		///<param name="systemHeightMax">The maximum system height to
		///	correct.</param>
		protected void CorrectSystemHeightsForRemovedAssembly(OBAssembly assemblyForRemoval,
			bool aboveRotationPoint,
			ref double systemHeightMin,
			ref double systemHeightMax) {
			
			double sysHeightToRemove = 0.0;
			double sysHeightMaxToRemove = 0.0;
			
			if(assemblyForRemoval != null) {
				
				if (assemblyForRemoval.AssemblyProperties.propertyExists("systemHeight")) {
					sysHeightToRemove = (double) assemblyForRemoval.AssemblyProperties["systemHeight"].getFirstValueOrDefault(0d);
					if (assemblyForRemoval.AssemblyProperties.propertyExists("systemHeightMax")) {
						sysHeightMaxToRemove = (double) assemblyForRemoval.AssemblyProperties["systemHeightMax"].getFirstValueOrDefault(sysHeightToRemove);
					} else {
						sysHeightMaxToRemove = sysHeightToRemove;
					}
				}
				
				if(assemblyForRemoval.AssemblyProperties.propertyExists("rotationCentre")) {
					// The rotation centre is handled the same way as in the clearance check, so
					// the height taken off matches how a candidate is measured.
					double rotationCentre = (double) assemblyForRemoval.AssemblyProperties["rotationCentre"].getFirstValueOrDefault(sysHeightToRemove);
					if (aboveRotationPoint) {
						//use the fixed rotation centre point
						sysHeightToRemove = rotationCentre;
						sysHeightMaxToRemove = sysHeightToRemove;
					} else {
						sysHeightToRemove = sysHeightToRemove - rotationCentre;
						sysHeightMaxToRemove = sysHeightMaxToRemove - rotationCentre;
					}
				}
				
				systemHeightMin = systemHeightMin - sysHeightToRemove;
				systemHeightMax = systemHeightMax - sysHeightMaxToRemove;
			}
		}
		
		///<summary>
		///	Filters by available clearance based on which component is the 'other' key
		///	component, which helps to determine the free space available.
		///	First, an assembly is deferred if any component below the 'other' key in same
		///	chunk has no selection - most specific determining factors are there, so
		///	wait.  Next, a filter is applied using both the 'other' key component and the
		///	current filtering component to see whether the clearance adds up, to put
		///	off the ones which don't fit within the min clearance remaining for the entire
		///	filter.
		///	Filter parameters are provided.
		///</summary>
		///<param name="component">The component we are filtering for, to hold
		///	AllowNone flag.</param>
		///<param name="assemblies">The array list of assemblies to check and
		///	filter.</param>
		///<param name="otherKeyComponent">Should be 'down' (ie. higher in the chunk) or 'up' (lower).</param>
		///<param name="structuralComponent">Structural component being filtered for that doesn't connect.</param>
		///<param name="structuralComponentAssemblies">Structural components that correspond with which articles to filter.</param>
		///<param name="otherKeyComponentIsAbove">Whether the other key component is 'above' the current component (used to
		/// pull the correct alignment for articles)</param>
		///<param name="availableClearance">The amount of clearance allocated for the chunk</param>
		///<param name="respectExistingFilter">Whether to respect the existing filter of a component or to overwrite it.</param>
		protected virtual ArrayList PerformClearanceFilterForAssemblies(
			ComponentStatus component,
			ArrayList assemblies,
			ComponentStatus otherKeyComponent,
			ComponentStatus structuralComponent,
			ArrayList structuralComponentAssemblies,
			bool otherKeyComponentIsAbove,
			double availableClearance,
			bool respectExistingFilter) {
			
			ArrayList resultList = new ArrayList();
			ArrayList deferredAssemblies = new ArrayList();
			
			// make sure it fits by both the component's internal system height
			//	min, and the other methods system height min parameter.
			PropertyValuePair connectorToUse = null;
			bool itemAllowNoneForStructuralComponent = false;
			if (otherKeyComponent != null && otherKeyComponent.CurrentProperties != null) {
				if(otherKeyComponentIsAbove) {
					if(otherKeyComponent.CurrentProperties.propertyExists("downConnector")) {
						connectorToUse = otherKeyComponent.CurrentProperties["downConnector"];
					}
				} else {
					if(otherKeyComponent.CurrentProperties.propertyExists("upConnector")) {
						connectorToUse = otherKeyComponent.CurrentProperties["upConnector"];
					}
				}
			}
			double sysHeightCalculatedMin = 0.0;
			double sysHeightCalculatedMax = 0.0;
			if (otherKeyComponent != null && otherKeyComponent.CurrentProperties != null
				&& otherKeyComponent.CurrentProperties.propertyExists("systemHeight")) {
				if(otherKeyComponent.CurrentProperties.propertyExists("rotationCentre")) {
					double rotationCentre = (double) otherKeyComponent.CurrentProperties["rotationCentre"].getFirstValueOrDefault(0d);
					// For the other key component the rotation centre is applied the opposite way
					// to the candidates. The upper side keeps the part below its centre, and the
					// lower side keeps only the centre distance.
					if (otherKeyComponentIsAbove) {
						//use the fixed rotation centre point
						sysHeightCalculatedMin = (double) otherKeyComponent.CurrentProperties["systemHeight"].getFirstValueOrDefault(0d) - rotationCentre;
						double sysHeightMax = 0d;
						if (otherKeyComponent.CurrentProperties.propertyExists("systemHeightMax")) {
							sysHeightMax = (double) otherKeyComponent.CurrentProperties["systemHeightMax"].getFirstValueOrDefault(0d);
						}
						// A maximum of zero means no range, so the minimum is used instead.
						if (sysHeightMax == 0) {
							sysHeightCalculatedMax = sysHeightCalculatedMin;
						} else {
							sysHeightCalculatedMax = sysHeightMax - rotationCentre;
						} 
					} else {
						sysHeightCalculatedMin = rotationCentre;
						sysHeightCalculatedMax = rotationCentre;
					}
				} else {
					sysHeightCalculatedMin = (double) otherKeyComponent.CurrentProperties["systemHeight"].getFirstValueOrDefault(0d);
					if (otherKeyComponent.CurrentProperties.propertyExists("systemHeightMax")) {
						sysHeightCalculatedMax =
							(double) otherKeyComponent.CurrentProperties["systemHeightMax"].getFirstValueOrDefault(sysHeightCalculatedMin);
					} else {
						sysHeightCalculatedMax = sysHeightCalculatedMin;
					}
				}
			}
			
			foreach (OBAssembly assembly in assemblies) {
				double sysHeightMin = 0.0;
				double sysHeightMax = 0.0;
				
				// double check tolerance level
				if (assembly.AssemblyProperties != null && assembly.AssemblyProperties.propertyExists("systemHeight")) {
					
					if(assembly.AssemblyProperties.propertyExists("rotationCentre")) {
						double rotationCentre = (double) assembly.AssemblyProperties["rotationCentre"].getFirstValueOrDefault(0d);
						if (otherKeyComponentIsAbove) {
							//use the fixed rotation centre point
							sysHeightMin = rotationCentre;
							sysHeightMax = rotationCentre;
						} else {
							sysHeightMin = (double) assembly.AssemblyProperties["systemHeight"].getFirstValueOrDefault(0d) - rotationCentre;
							double sysHeightMaxBasic = 0d;
							if (assembly.AssemblyProperties.propertyExists("systemHeightMax")) {
								sysHeightMaxBasic =
									(double) assembly.AssemblyProperties["systemHeightMax"].getFirstValueOrDefault(0d);
							}
							if (sysHeightMaxBasic == 0) {
								sysHeightMax = sysHeightMin;
							} else {
								sysHeightMax = sysHeightMaxBasic - rotationCentre;
							} 
						}
					} else {
						sysHeightMin = (double) assembly.AssemblyProperties["systemHeight"].getFirstValueOrDefault(0d);
						if (assembly.AssemblyProperties.propertyExists("systemHeightMax")) {
							sysHeightMax =
								(double) assembly.AssemblyProperties["systemHeightMax"].getFirstValueOrDefault(sysHeightMin);
						} else {
							sysHeightMax = sysHeightMin;
						}
					}
				}
				
				// articles which connect will fit within the available range
				bool articleConnects = false;
				double sysHeightAssemblyMin = 0.0;
				double sysHeightAssemblyMax = 0.0;
				
				// find properties for the supporting connector to engage in connection calculations
				PropertyValuePair connectorToCheck = null;
				if(otherKeyComponentIsAbove) {
					if (assembly.AssemblyProperties != null && assembly.AssemblyProperties.propertyExists("upConnector")) {
						connectorToCheck = assembly.AssemblyProperties["upConnector"];
					}
				} else {
					if (assembly.AssemblyProperties != null && assembly.AssemblyProperties.propertyExists("downConnector")) {
						connectorToCheck = assembly.AssemblyProperties["downConnector"];
					}
				}
				// perform the comparison for connection-required components
				if (connectorToUse != null && connectorToCheck != null) {
					articleConnects = this.CheckConnectionIsValid(connectorToCheck, connectorToUse);
				}
				
				// perform the comparison for clearance-sensitive components
				bool itemWillFit = false;
				// The candidate's heights are added to the other key component's heights, so the
				// pair is compared against the chunk clearance as one unit.
				sysHeightAssemblyMin = sysHeightMin + sysHeightCalculatedMin;
				sysHeightAssemblyMax = sysHeightMax + sysHeightCalculatedMax;
				
				// if the other component hasn't been selected, then clearance hasn't been taken yet
				if (otherKeyComponent.CurrentAssembly == null) {
					itemWillFit = (availableClearance + this.ClearanceToleranceBelow >= sysHeightAssemblyMin);
				}
				// if the item fits perfectly, or it connects to the other component, then stop here
				if (!itemWillFit) {
					// Two pieces that connect directly must together fill the clearance within
					// tolerance from both sides. For example, clearance 300 allows a combined
					// height from 285 to 315.
					if (articleConnects) {
						// when there are only two things line up together, just compare
						itemWillFit = (availableClearance + this.ClearanceToleranceBelow >= sysHeightAssemblyMin);
						itemWillFit &= (availableClearance - this.ClearanceToleranceAbove <= sysHeightAssemblyMax);
						// The structural component may be left as none only when the currently
						// selected assembly connects straight to the other key component and fits.
						if (component.CurrentAssembly == assembly) {
							itemAllowNoneForStructuralComponent |= itemWillFit;
						}
					}
				}
				// Otherwise some structural assembly has to bridge the gap. The range left for it
				// is the clearance band minus this pair's heights.
				if (!itemWillFit) {
					// if it doesn't connect, then check whether structural components in combo
					// will still fit along with the allowcance including tolerances
					// calculate if the assembly with the other structural component will fit
					double availableClearanceMax = availableClearance - this.ClearanceToleranceAbove;
					double availableClearanceMin = availableClearance + this.ClearanceToleranceBelow;
					double availableClearanceStructuralComponentMin = availableClearanceMax - sysHeightAssemblyMax;
					double availableClearanceStructuralComponentMax = availableClearanceMin - sysHeightAssemblyMin;
					
					// check whether all structural components can still fit both in height and in connection
					if (otherKeyComponentIsAbove) {
						itemWillFit = this.CheckAnAssemblyFits(
							structuralComponentAssemblies,
							connectorToUse,
							connectorToCheck,
							availableClearanceStructuralComponentMin,
							availableClearanceStructuralComponentMax);
							
					} else {
						itemWillFit = this.CheckAnAssemblyFits(
							structuralComponentAssemblies,
							connectorToCheck,
							connectorToUse,
							availableClearanceStructuralComponentMin,
							availableClearanceStructuralComponentMax);
					}
				}
				// Assign property values
				if (respectExistingFilter) {
					if (assembly.AssemblyProperties.propertyExists("esGreyed-clearance")) {
						bool existingFilterValue = (bool) assembly.AssemblyProperties["esGreyed-clearance"].getFirstValueOrDefault(false);
						assembly.AssemblyProperties["esGreyed-clearance"].value = (existingFilterValue || !itemWillFit);
					} else {
						assembly.AssemblyProperties.Add("esGreyed-clearance", !itemWillFit);
					}
				} else if (assembly.AssemblyProperties.propertyExists("esGreyed-clearance")) {
					assembly.AssemblyProperties["esGreyed-clearance"].value = !itemWillFit;
					
				} else {
					assembly.AssemblyProperties.Add("esGreyed-clearance", !itemWillFit);
				}
				
				if (itemWillFit) {
					resultList.Add(assembly);
				} else {
					deferredAssemblies.Add(assembly);
				}
			}
			foreach(OBAssembly assembly in deferredAssemblies) {
				resultList.Add(assembly);
			}

			// handle the 'none' items if necessary, including sub-assemblies
			if (structuralComponent != null) {
				structuralComponent.AllowNone = itemAllowNoneForStructuralComponent;
			}
			return resultList;
		}
		
		///<summary>
		/// Sets the filter property for all items to the specified filter, for convenience.
		///</summary>
		protected ArrayList SetFilterPropertyForAllAssemblies(
			ArrayList assemblies, string filterPropertyName, bool filterValue) {
			if (assemblies != null) {
				foreach (OBAssembly oneAssembly in assemblies) {
					if (oneAssembly != null && oneAssembly.AssemblyProperties != null) {
						if (oneAssembly.AssemblyProperties.propertyExists(filterPropertyName)) {
							oneAssembly.AssemblyProperties[filterPropertyName].value = filterValue;
						} else {
							oneAssembly.AssemblyProperties.Add(filterPropertyName, filterValue);
						}
					}
				}
			}
			return assemblies;
		}
		
		///<summary>
		///	Sorts the available set of items to the specification for mobility.wt and
		///	mobility.len specified, with ascending precedence.
		///</summary>
		///<param name="assemblies">List of articles to sort.</param>
		///<returns>The sorted ArrayList in the same space as the space passed.</returns>
		protected virtual ArrayList PerformMobilitySortOnAssemblies(ArrayList assemblies) {
			// sort by mobility.wt and mobility.len
			ArrayList preSorted = new ArrayList();
			foreach (OBAssembly newAssembly in assemblies) {
				bool inserted = false;
				PropertyValuePair pvp = newAssembly.AssemblyProperties["mobility"];
				int min = pvp.GetMinimumInt();
				int max = pvp.GetMaximumInt();
				int indexFound = 0;
				foreach (OBAssembly presortedAssembly in preSorted) {
					PropertyValuePair existingPVP = presortedAssembly.AssemblyProperties["mobility"];
					int existingMin = existingPVP.GetMinimumInt();
					int existingMax = existingPVP.GetMaximumInt();
					
					// sort by mobility dimension range minimum
					if (min < existingMin) {
						preSorted.Insert(indexFound, newAssembly);
						inserted = true;
						break;
					}
					if (min == existingMin) {
						// if equal, use smallest point to sort
						if (max < existingMax) {
							preSorted.Insert(indexFound, newAssembly);
							inserted = true;
							break;
						}
					}
					indexFound++;
				}
				if (!inserted) {
					preSorted.Add(newAssembly);
				}
			}
			return preSorted;
		}
		
		///<summary>
		///	Filters item based on whether the properties contain valid items
		///	as indicated by the component's UserFilterCriteria form(OR of AND groups)
		///</summary>
		///<param name="component">The component which holds the item, to judge
		///	whether to filter</param>
		///<param name="assemblies">ArrayList containing assemblies to verify whether they pass filtering.</param>
		///<param name="respectExistingFilter">Whether to respect the filter set earlier.</param>
		///<returns>ArrayList, with UserFilterCriteria taken into account</returns>
		protected virtual ArrayList PerformUserFilterForAssemblies(
			ComponentStatus component, ArrayList assemblies, bool respectExistingFilter) {
			ArrayList filteredIn = new ArrayList();
			ArrayList filteredOut = new ArrayList();
			
			foreach(OBAssembly assembly in assemblies) {
				PropertyValueCollection properties = assembly.AssemblyProperties;
				bool filter = true;
				if (properties != null) {
					if (component != null && component.UserFilterCriteria != null
						&& component.UserFilterCriteria.Count > 0) {
						filter = this.PerformUserFilter(component, assembly.AssemblyProperties);
						
						// filter if necessary
						if (respectExistingFilter) {
							if (properties.propertyExists("esGreyed-userFilter")) {
								bool existingFilterValue = (bool) properties["esGreyed-userFilter"].getFirstValueOrDefault(false);
								properties["esGreyed-userFilter"].value = (existingFilterValue || !filter);
							} else {
								properties.Add("esGreyed-userFilter", !filter);
							}
						} else if (properties.propertyExists("esGreyed-userFilter")) {
							properties["esGreyed-userFilter"].value = !filter;
							
						} else {
							properties.Add("esGreyed-userFilter", !filter);
						}
					} else if (properties.propertyExists("esGreyed-userFilter")) {
						properties.Remove("esGreyed-userFilter");
					}
				}
				if (filter) {
					filteredIn.Add(assembly);
				} else {
					filteredOut.Add(assembly);
				}
			}

			// ensure that all filtered-out items are last in the Array list, since
			// the order of them does not matter
			foreach(OBAssembly assembly in filteredOut) {
				filteredIn.Add(assembly);
			}

			return filteredIn;
		}
				
		
		///<summary>
		///	Adds required sort properties in a non-duplicating way.  Unfortunately, if a
		///	criteria exists twice, the first one in the list takes precedence, so ensure
		///	that all criteria are only included once.
		///</summary>
		///<param name="requiredProperties">The properties to add the required props to,
		///	should consist of an empty PropertyValueCollection if nothing else</param>
		///<param name="component">The component holding the components, used to look up
		///	UserFilterRequiredProperties</param>
		///<returns>The PropertyValueCollection with sorting properties added</returns>
		protected virtual PropertyValueCollection AddRequiredPropertiesForUserFilter(ComponentStatus component, PropertyValueCollection requiredProperties) {
			if (requiredProperties == null) {
				requiredProperties = new PropertyValueCollection();
			}
			
			if (component != null && component.UserFilterCriteria != null) {
				foreach (DictionaryEntry pair in component.UserFilterRequiredProperties) {
					PropertyValuePair newPair = (PropertyValuePair) pair.Value;
					if (!requiredProperties.propertyExists(newPair.key))
						requiredProperties.Add(newPair.name, newPair.key, newPair.sortType);
				}
			}
			return requiredProperties;
		}
		
		///<summary>
		///	Adds criteria considering both the min and max system height for the component,
		///	directly to the criteria.  This calculation takes into account the internal
		///	system height of an assembly.
		///</summary>
		///<param name="criteria">The criteria keys to add the clearance features to</param>
		///<param name="targetComponent">The component holding the usual system height
		///	min and max properties.</param>
		///<param name="minClearanceRemaining">The amount remaining until there isn't
		///	enough;  less than or equal to zero</param>
		///<param name="maxClearanceRemaining">The maximum amount of distance that
		///	can be used before there is too much clearance</param>
		///<param name="allowRanges">Whether to allow ranges to be registered for all properties added.</param>
		///<returns>The PropertyValueCollection</returns>
		protected virtual PropertyValueCollection AddCriteriaForClearance(PropertyValueCollection criteria,
			ComponentStatus targetComponent,
			double minClearanceRemaining,
			double maxClearanceRemaining,
			bool allowRanges) {
			return AddCriteriaForClearance(criteria, targetComponent, minClearanceRemaining, maxClearanceRemaining,
				allowRanges, this.ClearanceToleranceAbove, this.ClearanceToleranceBelow);
		}
		
		///<summary>
		///	Adds criteria considering both the min and max system height for the component,
		///	directly to the criteria.  This calculation takes into account the internal
		///	system height of an assembly.
		///</summary>
		///<param name="criteria">The criteria keys to add the clearance features to</param>
		///<param name="targetComponent">The component holding the usual system height
		///	min and max properties.</param>
		///<param name="minClearanceRemaining">The amount remaining until there isn't
		///	enough;  less than or equal to zero</param>
		///<param name="maxClearanceRemaining">The maximum amount of distance that
		///	can be used before there is too much clearance</param>
		///<param name="allowRanges">Whether to allow ranges to be registered for all properties added.</param>
		///<param name="clearanceToleranceAbove">The tolerance above the required clearance to allow components (recommended around 15mm)</param>
		///<param name="clearanceToleranceBelow">The tolerance below the required clearance to allow components (recommended around 15mm)</param>
		///<returns>The PropertyValueCollection</returns>
		protected virtual PropertyValueCollection AddCriteriaForClearance(PropertyValueCollection criteria,
			ComponentStatus targetComponent,
			double minClearanceRemaining,
			double maxClearanceRemaining,
			bool allowRanges,
			double clearanceToleranceAbove,
			double clearanceToleranceBelow) {
			
			if (targetComponent.CurrentProperties != null) {
				// The target's own current heights are added back, so the query finds replacements
				// for it and does not treat its space as used. Note that the minimum height widens
				// the upper limit and the maximum height widens the lower limit.
				if (targetComponent.CurrentProperties.propertyExists("systemHeight")) {
					// include the minimum for the targetComponent itself, the minimum system height
					maxClearanceRemaining = maxClearanceRemaining + (double) targetComponent.CurrentProperties["systemHeight"].getFirstValueOrDefault(0);
				}
				if (targetComponent.CurrentProperties.propertyExists("systemHeightMax")
					&& targetComponent.CurrentProperties["systemHeightMax"].firstValue != System.DBNull.Value) {
					minClearanceRemaining = minClearanceRemaining + (double) targetComponent.CurrentProperties["systemHeightMax"].getFirstValueOrDefault(0);
				} else {
					// With no maximum height, the minimum is used for the lower limit too.
					minClearanceRemaining = minClearanceRemaining + (double) targetComponent.CurrentProperties["systemHeight"].getFirstValueOrDefault(0);
				}
			}
			// With ranges, a candidate must have a minimum no higher than the top of the space,
			// and either its max or its min must reach the bottom. The shared group name lets
			// either of the two satisfy the lower bound.
			if (allowRanges) {
				// allow item if its min between the ranges
				criteria.Add("systemHeight", maxClearanceRemaining + clearanceToleranceAbove, osComparisonType.LessThanOrEqualsTo, "systemHeight");				
			
				// allow item if its max between the ranges
				PropertyValuePair x = criteria.Add("systemHeightMax", minClearanceRemaining - clearanceToleranceBelow, osComparisonType.GreaterThanOrEqual, "systemHeightMax1");
				x.groupName = "maxHeightAlternative";
				// allow item if its max == 0, since it gets set to the same as min for consistency
				x = criteria.Add("systemHeight", minClearanceRemaining - clearanceToleranceBelow, osComparisonType.GreaterThanOrEqual, "systemHeightMax2");
				x.groupName = "maxHeightAlternative";
			
			} else {
				// don't allow items which would go over max available
				criteria.Add("systemHeight",
					maxClearanceRemaining + clearanceToleranceAbove,
					osComparisonType.LessThanOrEqualsTo,
					"systemHeight");
				
				// don't allow items which don't reach to min available
				criteria.Add("systemHeight",
					minClearanceRemaining - clearanceToleranceBelow,
					osComparisonType.GreaterThanOrEqual,
					"systemHeightMax");
			}
			return criteria;
		}
		
		///<summary>
		///	Adds criteria making sure the system heights are within correct clearances.
		///	Not using this method will take the upper and lower connection codes as
		///	exactly matching, not just being similar and connecting.
		///</summary>
		///<param name="criteria">The criteria keys to add the connection codes</param>
		///<param name="aboveComponent">The component up (above) the current,, to pull the 
		///	down connection code from.</param>
		///<param name="belowComponent">The component below this one, to pull the up
		///	connection code from.</param>
		///<returns>The PropertyValueCollection</returns>
		protected virtual PropertyValueCollection AddCriteriaForConnections(PropertyValueCollection criteria, ComponentStatus aboveComponent, ComponentStatus belowComponent) {
			PropertyValuePair aboveConnector = null;
			PropertyValuePair belowConnector = null;

			if (aboveComponent != null && aboveComponent.CurrentProperties != null) {
				aboveConnector = aboveComponent.CurrentProperties["downConnector"];
			}
			if (belowComponent != null && belowComponent.CurrentProperties != null) {
				belowConnector = belowComponent.CurrentProperties["upConnector"];
			}
			return this.AddCriteriaForConnections(criteria, aboveConnector, belowConnector);
		}

		///<summary>
		///	Adds criteria making sure the system heights are within correct clearances.
		///	Not using this method will take the upper and lower connection codes as
		///	exactly matching, not just being similar and connecting.
		///</summary>
		///<param name="criteria">The criteria keys to add the connection codes</param>
		///<param name="aboveConnector">Connector of the component above or up (above) the current</param>
		///<param name="belowConnector">Connector of the component below the current</param>
		///<returns>The PropertyValueCollection</returns>
		protected virtual PropertyValueCollection AddCriteriaForConnections(PropertyValueCollection criteria, PropertyValuePair aboveConnector, PropertyValuePair belowConnector) {

			PropertyValueCollection result;
			if (criteria == null) {
				result = new PropertyValueCollection();
			} else {
				result = criteria;
			}

			ArrayList upConnectors = this.GetValidConnectors(aboveConnector);

			ArrayList downConnectors = this.GetValidConnectors(belowConnector);
			
			// define allowable connections for above connector
			int prevIdx = 1;
			foreach (string connector in upConnectors) {	
				// The counter carries on from the up codes into the down codes, so every criterion
				// key is unique, for example upConnector1, upConnector2, downConnector3.
				PropertyValuePair criteriaToAdd = result.Add("upConnector", connector, "upConnector" + prevIdx++);
				criteriaToAdd.groupName = "upConnectors";
			}
			// define allowable connections for below connector
			foreach (string connector in downConnectors) {	
				PropertyValuePair criteriaToAdd = result.Add("downConnector", connector, "downConnector" + prevIdx++);
				criteriaToAdd.groupName = "downConnectors";
			}
			return result;
		}
		
		///<summary>
		///	Checks that correct connections exists between components.
		///	Not using this method will take the upper and lower connection codes as
		///	exactly matching, not just being similar and connecting.
		///</summary>
		///<param name="connector1">First, usually 'up' connector, but could be down</param>
		///<param name="connector2">Second, usually 'down' connector, but could be up</param>
		///<returns>Whether a family connection exists</returns>
		protected virtual bool CheckConnectionIsValid(
			PropertyValuePair connector1,
			PropertyValuePair connector2) {
			
			bool foundMatchingPairs = false;
			ArrayList connector1Codes = this.GetValidConnectors(connector1);
			
			// checks the first connector's relationships against the second connector
			foreach (ValueItem vi2 in connector2.values) {
				if (connector1Codes.Contains(vi2.Value.ToString())) {
					foundMatchingPairs = true;
					break;
				}
			}
			return foundMatchingPairs;
		}

		///<summary>
		///	Filters an ArrayList by the model connectors, up and down.  Occurs by comparing
		///	the PropertyValueCollection object's up or down connector to provided connector.
		///</summary>
		///<param name="aboveConnector">What connector to check against.</param>
		///<param name="belowConnector">What connector to check against.</param>
		///<param name="assemblies">The assemblies to filter against the
		///	connector family codes.</param>
		///<returns>The ArrayList passed in, for efficiency.</returns>
		protected virtual ArrayList FilterByConnections(
			PropertyValuePair aboveConnector,
			PropertyValuePair belowConnector,
			ArrayList assemblies) {
			
			return this.FilterByConnections(aboveConnector, belowConnector, assemblies, false, null);
		}
		
		///<summary>
		///	Filters an ArrayList by the model connectors, up and down.  Occurs by comparing
		///	the PropertyValueCollection object's up or down connector to provided connector.
		///</summary>
		///<param name="aboveConnector">What connector to check against.</param>
		///<param name="belowConnector">What connector to check against.</param>
		///<param name="assemblies">The assemblies to filter against the
		///	connector family codes.</param>
		///<param name="allowNoneAsFilter">Whether 'none' is an acceptable response,
		///	depending on what's on both sides.</param>
		///<param name="targetComponent">The ComponentStatus holding the assemblies.</param>
		///<returns>The ArrayList passed in, for efficiency.</returns>
		protected virtual ArrayList FilterByConnections(
			PropertyValuePair aboveConnector,
			PropertyValuePair belowConnector,
			ArrayList assemblies,
			bool allowNoneAsFilter,
			ComponentStatus targetComponent){
			
			ArrayList filteredIn = new ArrayList();
			ArrayList filteredOut = new ArrayList();

			ArrayList upCodes = this.GetValidConnectors(aboveConnector);
			ArrayList downCodes = this.GetValidConnectors(belowConnector);
			
			if (allowNoneAsFilter) {
				targetComponent.AllowNone = true;
			}
			
			PropertyValueCollection properties;
			foreach (object assemblyOrProperties in assemblies) {
				if (assemblyOrProperties is OBAssembly) {
					properties = ((OBAssembly) assemblyOrProperties).AssemblyProperties;
				} else {
					properties = (PropertyValueCollection) assemblyOrProperties;
				}
				bool validUp = false;
				bool validDown = false;
				// An empty code list means no constraint on that side, so every item passes it.
				if (upCodes.Count > 0) {
	
					PropertyValuePair upConnector = properties["upConnector"];
					if (upConnector != null) {
						foreach (ValueItem vi in upConnector.values) {
							if (upCodes.Contains(vi.Value.ToString())) {
								validUp = true;
								break;
							}
						}
					}
				} else {
					validUp = true;
				}
				if (validUp) {
					if (downCodes.Count > 0) {
						PropertyValuePair downConnector = properties["downConnector"];

						if (downConnector != null) {
							foreach (ValueItem vi in downConnector.values) {
								if (downCodes.Contains(vi.Value.ToString())) {
									validDown = true;
									break;
								}
							}
						}
					} else {
						validDown = true;
					}
				}
				if (validUp && validDown != false) {
					filteredIn.Add(assemblyOrProperties);
				} else {
					filteredOut.Add(assemblyOrProperties);
				}
			}
			
			// place in the filter-in items
			PropertyValueCollection filteredInProperties;
			foreach (object assemblyOrProperties in filteredIn) {
				if (assemblyOrProperties is OBAssembly) {
					filteredInProperties = ((OBAssembly) assemblyOrProperties).AssemblyProperties;
				} else {
					filteredInProperties = (PropertyValueCollection) assemblyOrProperties;
				}
				
				if (filteredInProperties.propertyExists("esGreyed-physical")) {
					filteredInProperties["esGreyed-physical"].value = false;
				} else {
					filteredInProperties.Add("esGreyed-physical", false);
				}
			}
			
			// place in the filter-out items
			PropertyValueCollection filterOutProperties;
			foreach (object assemblyOrProperties in filteredOut) {
				if (assemblyOrProperties is OBAssembly) {
					filterOutProperties = ((OBAssembly) assemblyOrProperties).AssemblyProperties;
				} else {
					filterOutProperties = (PropertyValueCollection) assemblyOrProperties;
				}
				
				if (filterOutProperties.propertyExists("esGreyed-physical")) {
					filterOutProperties["esGreyed-physical"].value = true;
				} else {
					filterOutProperties.Add("esGreyed-physical", true);
				}
				// Items that do not connect are appended after those that do and flagged, so
				// nothing is dropped from the list.
				filteredIn.Add(assemblyOrProperties);
			}

			
			/////// add the physical compatibility filters
			//if initial requirements are resolved (so component has to connect),
			//calculate whether it can connect to the selection
			if (allowNoneAsFilter) {
				// None stays enabled unless both neighbours exist and do not connect to each other
				// directly.
				if (aboveConnector != null && belowConnector != null) {
					if (this.CheckConnectionIsValid(aboveConnector, belowConnector)) {
						targetComponent.ItemNoneDisabled = false;
					} else {
						targetComponent.ItemNoneDisabled = true;
					}
				} else {
					targetComponent.ItemNoneDisabled = false;
				}
			}
			return filteredIn;
		}

		///<summary>
		/// Sums a set of component properties to find a final result.
		/// "systemHeight" for this must be flat, i.e. not inside of a chunk.
		///</summary>
		protected double SumComponentProperties(string propertyName, string alternativePropertyName, ArrayList componentsToSum) {
			double componentPropertiesSum = 0;
			if (componentsToSum != null) {
				foreach (ComponentStatus component in componentsToSum) {
					if (component.CurrentProperties != null) {
						bool useAlternativePropertyName = false;
						if (component.CurrentProperties.propertyExists(propertyName)) {
							object propertyValue = component.CurrentProperties[propertyName].getFirstValueOrDefault(null);
							if (propertyValue != null && propertyValue != System.DBNull.Value) {
								componentPropertiesSum += (double) propertyValue;
								useAlternativePropertyName = true;
							}
						}
						if (!useAlternativePropertyName && alternativePropertyName != null
							&& component.CurrentProperties.propertyExists(alternativePropertyName)) {
							object propertyValue = component.CurrentProperties[alternativePropertyName].getFirstValueOrDefault(null);
							if (propertyValue != null && propertyValue != System.DBNull.Value) {
								componentPropertiesSum += (double) propertyValue;
							}
						}
					}
				}
			}
			return componentPropertiesSum;
		}
		
		///<summary>
		///	Shows which items are 'chosen' by the system for the current
		///	assembly, recursively.  For assistance in understanding calculations
		///	for the query engine and user.
		///</summary>
		public virtual string ShowWorkingForAssembly(OBAssembly assembly, int indentLevel) {
			
			string textResult = "";
			foreach (object content in assembly.Contents) {
				string currentLineText = "";
				bool maxSysHeightExists = false;
				double maxSystemHeight = 0.0;
				double systemHeightMin = 0.0;
				for (int i = 0; i < indentLevel; i++) {
					currentLineText += "\t";
				}
				if (content is OBAssembly) {
					OBAssembly currentAssembly = (OBAssembly) content;
					currentLineText = currentLineText + "[" + (string) currentAssembly.AssemblyProperties["name"].getFirstValueOrDefault("???") + "]";
					if (currentAssembly.AssemblyProperties.propertyExists("systemHeight")) {
						object sysHeightMinObj = currentAssembly.AssemblyProperties["systemHeight"].getFirstValueOrDefault(null);
						if (sysHeightMinObj != null && sysHeightMinObj != System.DBNull.Value) {
							systemHeightMin = (double) sysHeightMinObj;
						}
					}
					if (currentAssembly.AssemblyProperties.propertyExists("systemHeightMax")) {
						object sysHeightMaxObj = currentAssembly.AssemblyProperties["systemHeightMax"].getFirstValueOrDefault(null);
						if (sysHeightMaxObj != null && sysHeightMaxObj != System.DBNull.Value) {
							maxSystemHeight = (double) sysHeightMaxObj;
							maxSysHeightExists = true;
						}
					}
					currentLineText = currentLineText + "\t" + systemHeightMin;
					if (maxSysHeightExists) {
						currentLineText = currentLineText + " - " + maxSystemHeight;
					}
					currentLineText = currentLineText
						+ ":" + System.Environment.NewLine
						+ this.ShowWorkingForAssembly(currentAssembly, indentLevel + 1);
					
				} else {
					PropertyValueCollection currentArticle = (PropertyValueCollection)content;
					if (currentArticle.propertyExists("articleNumber")) {
						currentLineText = currentLineText + "\t" + (string) currentArticle["articleNumber"].getFirstValueOrDefault("???"); 
					}
					if (currentArticle.propertyExists("displayName")) {
						currentLineText = currentLineText + "\t" + currentArticle["displayName"].getFirstValueOrDefault("???");
					}
					if (currentArticle.propertyExists("systemHeight")) {
						object sysHeightMinObj = currentArticle["systemHeight"].getFirstValueOrDefault(null);
						if (sysHeightMinObj != null && sysHeightMinObj != System.DBNull.Value) {
							systemHeightMin = (double) sysHeightMinObj;
						}
					}
					if (currentArticle.propertyExists("systemHeightMax")) {
						object sysHeightMaxObj = currentArticle["systemHeightMax"].getFirstValueOrDefault(null);
						if (sysHeightMaxObj != null && sysHeightMaxObj != System.DBNull.Value) {
							maxSystemHeight = (double) sysHeightMaxObj;
							maxSysHeightExists = true;
						}
					}
					if (this.IncludeArticleSystemHeights) {
						currentLineText = currentLineText + "\t" + systemHeightMin;
						if (maxSysHeightExists) {
							currentLineText = currentLineText + " - " + maxSystemHeight;
						}
					}
				}
				textResult += currentLineText + System.Environment.NewLine;
			}
			return textResult;
		}
		
		///<summary>
		///	Shows which items are 'chosen' by the system for the current
		///	assembly.  For assistance in understanding calculations for
		///	the query engine and user.
		///</summary>
		public virtual string ShowWorking() {
			double maxSystemHeightTotal = 0.0;
			double minSystemHeightTotal = 0.0;
			string textResult = "";
			
			foreach (ComponentStatus component in this.AllComponentsStatus) {
				if (component.CurrentProperties != null) {
					bool maxSysHeightExists = false;
					double maxSystemHeight = 0.0;
					double systemHeightMin = 0.0;
					string currentLineText = component.AssemblyCategoryName + "\t[" + (string) component.CurrentProperties["name"].getFirstValueOrDefault("???") + "]";
					if (component.CurrentAssembly != null) {
						// for referral only, the current system height
						if (component.CurrentProperties.propertyExists("systemHeight")) {
							object sysHeightMinObj = component.CurrentProperties["systemHeight"].getFirstValueOrDefault(null);
							if (sysHeightMinObj != null && sysHeightMinObj != System.DBNull.Value) {
								systemHeightMin = (double) sysHeightMinObj;
							}
						}
						if (component.CurrentProperties.propertyExists("systemHeightMax")) {
							object sysHeightMaxObj = component.CurrentProperties["systemHeightMax"].getFirstValueOrDefault(null);
							if (sysHeightMaxObj != null && sysHeightMaxObj != System.DBNull.Value) {
								maxSystemHeight = (double) sysHeightMaxObj;
								maxSysHeightExists = true;
							}
						}
						
						minSystemHeightTotal += systemHeightMin;
						currentLineText = currentLineText + "\t" + systemHeightMin;
						if (maxSysHeightExists) {
							maxSystemHeightTotal += maxSystemHeight;
							currentLineText = currentLineText + " - " + maxSystemHeight;
						} else {
							maxSystemHeight = systemHeightMin;
							maxSystemHeightTotal += systemHeightMin;
						}
						if (component.AssemblyCategoryName == "KneeAssemblies") {
							double rotationCentre = 0;
							if (component.CurrentProperties.propertyExists("rotationCentre")) {
								rotationCentre = (double) component.CurrentProperties["rotationCentre"].getFirstValueOrDefault(0d);
							}
							//knee workings
							double aboveKneeCentreMin = rotationCentre;
							double aboveKneeCentreMax = rotationCentre;
							double belowKneeCentreMin = systemHeightMin - rotationCentre;
							double belowKneeCentreMax = maxSystemHeight - rotationCentre;
							if (aboveKneeCentreMin == aboveKneeCentreMax) {
								currentLineText = currentLineText + " (Above Knee Centre:" + aboveKneeCentreMin;
							} else {
								currentLineText = currentLineText + " (Above Knee Centre:" + aboveKneeCentreMin + " - " + aboveKneeCentreMax;
							}
							if (belowKneeCentreMin == belowKneeCentreMax) {
								currentLineText = currentLineText + " Below Knee Centre: " + belowKneeCentreMin + ")";
							} else {
								currentLineText = currentLineText + " Below Knee Centre: " + belowKneeCentreMin + " - " + belowKneeCentreMax + ")";
							}
						} else if (component.AssemblyCategoryName == "ConfiguredElbows"
							|| component.AssemblyCategoryName == "ConfiguredMyoElbows") {
							//elbow workings
							double rotationCentre = 0;
							if (component.CurrentProperties.propertyExists("rotationCentre")) {
								rotationCentre = (double) component.CurrentProperties["rotationCentre"].getFirstValueOrDefault(0d);
							}
							double aboveElbowCentreMin = rotationCentre;
							double aboveElbowCentreMax = rotationCentre;
							double belowElbowCentreMin = systemHeightMin - rotationCentre;
							double belowElbowCentreMax = maxSystemHeight - rotationCentre;
							if (aboveElbowCentreMin == aboveElbowCentreMax) {
								currentLineText = currentLineText + " (Above Elbow Centre:" + aboveElbowCentreMin;
							} else {
								currentLineText = currentLineText + " (Above Elbow Centre:" + aboveElbowCentreMin + " - " + aboveElbowCentreMax;
							}
							if (belowElbowCentreMin == belowElbowCentreMax) {
								currentLineText = currentLineText + " Below Elbow Centre: " + belowElbowCentreMin + ")";
							} else {
								currentLineText = currentLineText + " Below Elbow Centre: " + belowElbowCentreMin + " - " + belowElbowCentreMax + ")";
							}
						}
						currentLineText = currentLineText
							+ ":" + System.Environment.NewLine
							+ this.ShowWorkingForAssembly(component.CurrentAssembly, 1);
					} else {
						currentLineText = currentLineText + "\t" + (string) component.CurrentProperties["articleNumber"].getFirstValueOrDefault("???"); 
						currentLineText = currentLineText + "\t" + component.CurrentProperties["displayName"].getFirstValueOrDefault("???");
						// for referral only, the current system height
						if (component.CurrentProperties.propertyExists("systemHeight")) {
							object sysHeightMinObj = component.CurrentProperties["systemHeight"].getFirstValueOrDefault(null);
							if (sysHeightMinObj != null && sysHeightMinObj != System.DBNull.Value) {
								systemHeightMin = (double) sysHeightMinObj;
							}
						}
						if (component.CurrentProperties.propertyExists("systemHeightMax")) {
							object sysHeightMaxObj = component.CurrentProperties["systemHeightMax"].getFirstValueOrDefault(null);
							if (sysHeightMaxObj != null && sysHeightMaxObj != System.DBNull.Value) {
								maxSystemHeight = (double) sysHeightMaxObj;
								maxSysHeightExists = true;
							}
						}
						
						minSystemHeightTotal += systemHeightMin;
						currentLineText = currentLineText + "\t" + systemHeightMin;
						if (maxSysHeightExists) {
							maxSystemHeightTotal += maxSystemHeight;
							currentLineText = currentLineText + " - " + maxSystemHeight;
						} else {
							maxSystemHeightTotal += systemHeightMin;
						}
					}
					if (component.CurrentProperties.propertyExists("upConnector") && component.CurrentProperties.propertyExists("downConnector")) {
						currentLineText = currentLineText
							+ System.Environment.NewLine
							+ "\t\tUp: "
							+ component.CurrentProperties["upConnector"].getFirstValueOrDefault(" - ")
							+ "\tDown: "
							+ component.CurrentProperties["downConnector"].getFirstValueOrDefault(" - ")
							+ System.Environment.NewLine;
					} else if (component.CurrentProperties.propertyExists("upConnector")) {
							currentLineText = currentLineText
								+ System.Environment.NewLine
								+ "\t\tUp: "
								+ component.CurrentProperties["upConnector"].getFirstValueOrDefault(" - ")
								+ System.Environment.NewLine;
					} else if (component.CurrentProperties.propertyExists("downConnector")) {
						currentLineText = currentLineText
							+ System.Environment.NewLine
							+ "\t\tDown: "
							+ component.CurrentProperties["downConnector"].getFirstValueOrDefault(" - ")
							+ System.Environment.NewLine;
					}
					textResult = textResult + currentLineText + System.Environment.NewLine;
				}
			}
			return textResult;
		}

		///<summary>
		///	Gets the right initial connection code to allow a connection to an individual
		///	component, generally left or right knee or prosthesis
		///</summary>
		///<returns>The appropriate connector.</returns>
		protected virtual PropertyValuePair GetInitialDownConnector() {
			return null;
		}

		///<summary>
		///	Ensures that properties for which to query the miscellaneous
		///	procedures is managed properly
		///</summary>
		protected virtual void UpdateMiscellaneousProcedures() {
			// the root LimbBuild method doesn't need miscellaneous procedures themselves
		}
		
		///<summary>
		///	Ensures that properties for which to query the miscellaneous
		///	article is managed properly
		///</summary>
		protected virtual void UpdateMiscellaneousArticles() {
			// the root LimbBuild method doesn't need miscellaneous article itself
		}
		
		///<summary>
		///	Sets the refresh required on all filter columns, to ensure that
		///	the 4 methods have their necessities fully re-queried, filtered,
		///	re-populated, and then rendered.  This is necessary in all changes
		///	to the filter state upon manual selections or toggling the 'showAll'
		///	button.
		///</summary>
		///<param name="refreshRequired">What to set the refresh values to
		///	for all components.</param>
		public void SetAllRefreshRequired(bool refreshRequired) {
			foreach (ComponentStatus cs in this.AllComponentsStatus) {
				cs.SetAll(refreshRequired);
			}
		}
		
		///<summary>
		///	Gets the set of other components which must be included if
		///	this limb build is for a liner.  Override to use.
		///</summary>
		///<returns>ArrayList containing the additional accessory component
		/// assembly names and values if it's a liner (or other type component), null if it is not</returns>
		public virtual ArrayList GetLinerAccessories() {
			ArrayList result = new ArrayList();
			return result;
		}
		
		///<summary>
		///	Gets the set of other components which must be included if
		///	this limb build is for a socket.  Override to use.
		///</summary>
		///<returns>ArrayList containing the additional accessory component
		/// assembly names and values if it's a socket, null if it is not</returns>
		public virtual ArrayList GetSocketAccessories() {
			ArrayList result = new ArrayList();
			return result;
		}
		
		///<summary>
		///	Gets the set of other general procedures which must be
		///	included if this build connects.
		///</summary>
		///<returns>ArrayList containing the additional miscellaneous processes
		/// if it's a limb build</returns>
		public ArrayList GetMiscellaneousProcedures() {
			this.UpdateMiscellaneousProcedures();
			return this.MiscellaneousProcedures;
		}
		
		///<summary>
		///	Gets the set of additional general articles which must be
		///	included if this build connects.
		///</summary>
		///<returns>ArrayList containing the additional miscellaneous articles</returns>
		public ArrayList GetMiscellaneousArticles() {
			UpdateMiscellaneousArticles();
			return this.MiscellaneousArticles;
		}
		
		///<summary>
		///	Queries the PropertyValueCollection holding bench alignment properties
		///	if everything connects.
		///</summary>
		protected virtual void UpdateBenchAlignment() {
			// add the bench alignment only if everything connects correctly
			
			// only perform query on bench alignment if it has not been read yet
			if (this.BuildConnectsCompletely && this.benchAlignmentProcedure == null) {
				PropertyValueCollection criteria = new PropertyValueCollection();
				criteria.Add("type", "ba");
				criteria.Add("validFor", this.AmputationLevel);
				PropertyValueCollection requiredProps = new PropertyValueCollection();
				requiredProps.Add("articleNumber");
				requiredProps.Add("isServiceFab");
				OSArticleQueryResultSet queryResults =
					this.OSHandler.Engine.performQuery(criteria, requiredProps, this.OSProductName, "General Procedures");
								
				if(queryResults.ResultCount == 1) {
					this.benchAlignmentProcedure = queryResults[0];
				}
			}
		}
		
		///<summary>
		///	Confirms the connections of all components in the given
		///	ArrayList.
		///</summary>
		///<param name="ensureConnectsAbove">Whether to confirm connections of
		///	the first item in the items list</param>
		///<param name="ensureConnectsBelow">Whether to confirm connections of
		///	the last item in the items list</param>
		///<param name="initialDownConnector">The first Down connector, to
		///	know where to start matching up the chunk</param>
		///<param name="finalUpConnector">The first Up connector, to help make
		///	sure that the chunk meets below connections as well as intermediate</param>
		///<param name="components">The components represented by ComponentStatus
		///	objects by name, to check from top to bottom</param>
		///<returns>Whether the items in the chunk all connect to one another</returns>
		protected virtual bool ConfirmConnections(bool ensureConnectsAbove, bool ensureConnectsBelow, PropertyValuePair initialDownConnector, PropertyValuePair finalUpConnector, ArrayList components) {
			bool allComponentsConnect = true;
			PropertyValuePair previousDownConnector = null;
			
			if (ensureConnectsAbove) {
				previousDownConnector = initialDownConnector;
			}
			foreach (ComponentStatus component in components) {
				if (component.CurrentProperties != null) {
					bool componentCausesFailure = false;

                    foreach (FilterDescription fd in this.filterDescriptions.Values)
                    {
                        // With ShowAll on, clearance and electronic flags do not break the chain.
                        // Every other non-user filter still does.
                        if (!ShowAll || (fd.IncompatibilityCause != IncompatibilityCause.Clearance && fd.IncompatibilityCause != IncompatibilityCause.Electronic))
                        {
                            if (fd.IncompatibilityCause != IncompatibilityCause.UserFilter
                                && component.CurrentProperties.propertyExists(fd.FilterName)
                                && (bool)component.CurrentProperties[fd.FilterName].getFirstValueOrDefault(false))
                            {
                                // a critical value is filtered as incompatible
                                componentCausesFailure = true;
                                break;
                            }
                        }
                    } 

					if (componentCausesFailure) {
						//not a second consideration; it is hard filter, will cause failure to connect
						allComponentsConnect = false;
					} else {
						//only continue to compare connectors if isSelected is true
						//(some sections will not be compared)

						if (component.IncludeInClearanceCalculations) {
							if (previousDownConnector != null) {
								bool connectsToPreviousComponent = false;
								if (component.CurrentProperties.propertyExists("upConnector")) {
									PropertyValuePair upConnector = component.CurrentProperties["upConnector"];
									connectsToPreviousComponent = this.CheckConnectionIsValid(previousDownConnector, upConnector);
								}
								
								//new secondary method for determining connectivity to the 'above' component
								//to support the connectsToPreviousComponent long-term failure test to
								//allow or deny charging of some items (for instance because the foot may be too small
								//to fit to really short ankles, or the shank may be too big to support to really
								//short knees)
								if(component.CurrentProperties.propertyExists("connectsToPreviousComponent")) {
									component.CurrentProperties["connectsToPreviousComponent"].value = connectsToPreviousComponent;
								} else {
									component.CurrentProperties.Add("connectsToPreviousComponent",connectsToPreviousComponent);
								}
								
								allComponentsConnect &= connectsToPreviousComponent;
							}
							// After any component counted for clearance, the chain starts again,
							// so a component left out of clearance never links the one before it
							// to the one after.
							previousDownConnector = null;	// start offering a filter on the upper
						}
						
						// a component which actually has a connector can hold the next connector
						if (component.RequiredForCompleteBuild) {
							if(component.CurrentProperties.propertyExists("downConnector")){
								previousDownConnector = component.CurrentProperties["downConnector"];
							} else {
								allComponentsConnect = false;
							}
						} else {
							if (component.CurrentProperties != null
								&& component.CurrentProperties.propertyExists("downConnector")) {
								previousDownConnector = component.CurrentProperties["downConnector"];
							}
						}
					}
					
				} else {
					// a failure-inducing error occurs when a required component
					// holds no properties
					if (component.RequiredForCompleteBuild) {
						allComponentsConnect = false;
					}
				}
				// don't go any farther if one component doesn't work
				if (!allComponentsConnect) {
					break;
				}
			}
			if (ensureConnectsBelow) {
				// in case the build is complete, confirm the final up connector
				// only do this down below if it made it through the rest of the list
				if (allComponentsConnect) {
					// A trailing down connector with no final up connector, or the other way
					// round, leaves the build incomplete. If neither exists, the check passes.
					if(previousDownConnector != null || finalUpConnector != null) {
						if(previousDownConnector == null || finalUpConnector == null) {
							// not both don't exist, so can't complete
							allComponentsConnect = false;
						} else {
							allComponentsConnect = this.CheckConnectionIsValid(previousDownConnector, finalUpConnector);
						}
					}
				}
			}
			return allComponentsConnect;
		}

		///<summary>
		///	Confirms the connections of all components from top to bottom.
		///</summary>
		///<remarks>
		///	Alters the BuildConnectsCompletely flag with a True or False value
		///	'In Progress' allows the option selector section to determine incompatibilities
		///	only after the user has inserted everything for a complete limb.
		///</remarks>
		public virtual void ConfirmAllConnections() {
			this.buildConnectsCompletely = this.ConfirmConnections(true, true, this.GetInitialDownConnector(), null, this.AllComponentsStatus);
		}
		
		///<summary>
		/// Populates the OBAssemblies into the new MinimumRequiredForOrderForm.
		/// Uses the selected items, plus mandatory miscellaneous
		/// procedures.  Handles anything missing
		/// based on those items in the DataRow.
		///</summary>
		public virtual void PopulateMinimumRequiredForOrderForm() {
		}
		
		///<summary>
		///	Checks whether any components have temporarily invalidate filters
		///	by the logic of the dependencies of the existing component data.
		///</summary>
		///<returns>The cause of the incompatibility, IncompatibilityCause.None if none.</returns>
		public virtual IncompatibilityCause CheckComponentIncompatibilities() {
			IncompatibilityCause result = IncompatibilityCause.None;

			foreach (ComponentStatus component in this.AllComponentsStatus) {
				if (component.CurrentProperties != null) {
					foreach (FilterDescription fd in this.FilterDescriptions.Values) {
						if (fd.IncompatibilityCause != IncompatibilityCause.UserFilter
						    && component.CurrentProperties.propertyExists(fd.FilterName)
						    && (bool)component.CurrentProperties[fd.FilterName].getFirstValueOrDefault(false)) {
							// a critical value is filtered as incompatible
							result = fd.IncompatibilityCause;
							break;
						}
					}
				}
				if (result != IncompatibilityCause.None) {
					break;
				}
			}

			// see if the build connects; if not, non-complete connections
			if (result == IncompatibilityCause.None) {
				this.ConfirmAllConnections();
				if (!this.BuildConnectsCompletely) {
					result = IncompatibilityCause.Incomplete;
				}
			}
			
			return result;
		}
		#endregion
		#region Event handlers
		protected virtual void OnProgress(RefreshProgressEventArgs e) {
			if (this.Progress != null) {
				this.Progress(this, e);
			}
		}

		protected virtual void OnCatalogueInfoLoaded(ComponentActionEventArgs e) {
			if (this.CatalogueInfoLoaded != null) {
				this.CatalogueInfoLoaded(this, e);
			}
		}
		#endregion
		#region Events
		public event RefreshProgressEventHandler Progress;
		public event ComponentActionEventHandler CatalogueInfoLoaded;
		#endregion
		#region Support methods (replace with property iterator when possible)
		private PropertyValueCollection FindFirstAlternativeComponentInAssembly(string componentTypeName, OBAssembly whichAssembly, PropertyValueCollection criteria) {
			PropertyValueCollection alternativeResult = null;
			bool alternativeComponentFound = false;
			foreach (PropertyValueCollection currentPvc in whichAssembly.AllContainedArticles) {
				alternativeComponentFound = false;
				if (currentPvc.propertyExists("componentTypeName") &&
					(string) currentPvc["componentTypeName"].getFirstValueOrDefault("") == componentTypeName) {
					alternativeComponentFound = true;
					if (criteria != null) {
						foreach (DictionaryEntry de in criteria) {
							PropertyValuePair pvp = (PropertyValuePair) de.Value;
							if (currentPvc.propertyExists(pvp.name)) {
								if (((object) currentPvc[pvp.name].value).Equals(pvp.value)) {
									continue;
								} else {
									alternativeComponentFound = false;
									break;
								}
							} else {
								alternativeComponentFound = false;
								break;
							}
						}
					}
				}
				if (alternativeComponentFound) {
					alternativeResult = currentPvc;
					break;
				}
			}
			return alternativeResult;
		}

		protected ArrayList FilterAllowingAlternativeItems(
			ArrayList filteredAssemblies,
			string replacableComponentTypeName,
			PropertyValueCollection replacableComponentCriteriaToMatch,
			LimbBuild.GetAlternativeItems getAlternativeItemsMethod,
			LimbBuild.CheckAlternativeItemValid checkAlternativeItemForPatientMethod,
			LimbBuild.CheckAlternativeItemValidForClearance checkAlternativeItemForClearanceMethod) {
			
			// reorder the list to always keep unfiltered items higher on the list
			ArrayList filteredIn = new ArrayList();
			ArrayList filteredOut = new ArrayList();
			
			foreach (OBAssembly assembly in filteredAssemblies) {
				bool itemStillValid = false;

				// identify the replacable item in the tree of connections
				PropertyValueCollection replacableComponent =
					this.FindFirstAlternativeComponentInAssembly(
						replacableComponentTypeName,
						assembly,
						replacableComponentCriteriaToMatch);
				
				// if the component couldn't be found, instead of filtering it in,
				// include it with results, but don't filter it out
				if (replacableComponent == null) {
					// Assemblies without the replaceable part keep their current clearance result.
					if (!assembly.AssemblyProperties.propertyExists("esGreyed-clearance") ||
						!(bool) assembly.AssemblyProperties["esGreyed-clearance"].getFirstValueOrDefault(false)) {
						itemStillValid = true;
					}

				} else {
				
					// if the assembly wasn't already filtered out and the alternative component is
					// available, check whether the item is valid for the given patient
					if (!assembly.AssemblyProperties.propertyExists("esGreyed-clearance") ||
						!(bool) assembly.AssemblyProperties["esGreyed-clearance"].getFirstValueOrDefault(false)) {
						itemStillValid = checkAlternativeItemForPatientMethod(replacableComponent);
						if(itemStillValid) {
							this.AddFilterProperty(assembly.AssemblyProperties, "esGreyed-patient", false, false);
						} else {
							this.AddFilterProperty(assembly.AssemblyProperties, "esGreyed-patient", true, true);
						}
					}
					
					// check alternatives if patient didn't match for the originally selected item
					// alwys filter if no alt. pieces exist regardless of the patient level, so run if patient doesn't match
					if (!itemStillValid && replacableComponent != null) {
						ArrayList alternativeReplacableComponents = getAlternativeItemsMethod(replacableComponent);
						
						foreach (PropertyValueCollection alternativeItem in alternativeReplacableComponents) {
							itemStillValid = checkAlternativeItemForPatientMethod(alternativeItem);
							if (itemStillValid) {
								this.AddFilterProperty(
									assembly.AssemblyProperties,
									"esGreyed-patient",
									false,
									false);

								// in case alternatives are available, check whether alternative component
								// still results in any matching options with clearance checks
								itemStillValid = checkAlternativeItemForClearanceMethod(replacableComponent, alternativeItem, assembly);
								if (itemStillValid) {
									this.AddFilterProperty(
										assembly.AssemblyProperties,
										"esGreyed-clearance",
										false,
										true);
								} else {
									this.AddFilterProperty(
										assembly.AssemblyProperties,
										"esGreyed-clearance",
										true,
										true);
								}

							} else {
								this.AddFilterProperty(
									assembly.AssemblyProperties,
									"esGreyed-patient",
									true,
									true);
							}
							if (itemStillValid) {
								break;
							}
						}
					}
				}
				
				// sort all assemblies into respective lists
				if (itemStillValid) {
					filteredIn.Add(assembly);
				} else {
					filteredOut.Add(assembly);
				}
			}
			// place items into the source collection
			filteredAssemblies.Clear();
			foreach (OBAssembly assembly in filteredIn) {
				filteredAssemblies.Add(assembly);
			}
			foreach (OBAssembly assembly in filteredOut) {
				filteredAssemblies.Add(assembly);
			}
			return filteredAssemblies;
		}

		///<summary>
		///	Returns the clearance remaining based on the available clearance
		///	and the given min and max system heights.
		///</summary>
		///<param name="clearanceAvailable">The clearance total to compare to.</param>
		///<param name="minSystemHeight">The minimum system height</param>
		///<param name="maxSystemHeight">The maximum system height</param>
		///<returns>Clearance remaining, negative if space available, positive if
		/// too much, and zero if perfect</returns>
		protected double CalculateClearanceRemaining(double clearanceAvailable, double minSystemHeight, double maxSystemHeight) {
			// avoid bad behaviour by returning non-zero, since 'too little' clearance is bigger
			// than a nonzero positive number, and so is worth fewer points.
			// this way means that the width of items make them unpopular even if they are minimum
			// enough - for instance, a socket with minimum enough space is best even if its height
			// size is larger
			double clearanceRemaining;
			// Negative means spare room and positive means too short, so the sign shows which way
			// it misses. Example: available 400 with heights 420 to 450 gives 20; available 500
			// gives -50.
			if (clearanceAvailable < minSystemHeight) {
				clearanceRemaining = minSystemHeight - clearanceAvailable;
				
			} else if (clearanceAvailable > maxSystemHeight) {
				clearanceRemaining = maxSystemHeight - clearanceAvailable;
			
			} else {
				clearanceRemaining = 0;
			}
			return clearanceRemaining;
		}
		
		///<summary>
		/// Sums a corresponding property in the property value collections
		/// of a set of components.
		///</summary>
		private double SumComponentProperties(string propertyName) {
			return this.SumComponentProperties(propertyName, null);
		}
		
		///<summary>
		/// Sums a corresponding property in the property value collections
		/// of a set of components, looking up one property.
		///</summary>
		///<param name="propertyName">The name of the property to look for.</param>
		///<param name="alternativePropertyName">An alternative name in case the propertyName doesn't exist.</param>
		private double SumComponentProperties(string propertyName, string alternativePropertyName) {
			return this.SumComponentProperties(propertyName, alternativePropertyName, this.allComponentsStatus);
		}
		#endregion
		#region Properties
		public string Language {
			get {
				return language;
			}
			set {
				this.language = value;
				// Display name keys depend on the language, so they are read again and the names
				// reloaded.
				this.OSHandler.SelectTextDisplayLanguage(value);
				displayNameKey = this.osHandler.DisplayName;
				prettyDisplayNameKey = this.osHandler.PrettyDisplayName;
				this.OSHandler.RetrieveAllDisplayNames(this.DisplayNameKey, this.PrettyDisplayNameKey);
			}
		}
		protected string DisplayNameKey {
			get {
				return this.displayNameKey;
			}
		}
		protected string PrettyDisplayNameKey {
			get {
				return this.prettyDisplayNameKey;
			}
		}
		
		public bool BuildConnectsCompletely {
			get {
				return this.buildConnectsCompletely;
			}
			set {
				this.buildConnectsCompletely = value;
			}
		}
		
		public bool IncludeArticleSystemHeights {
			get {
				return this.getArticleSystemHeights;
			}
			set {
				this.getArticleSystemHeights = value;
				// Requirements are rebuilt so the next queries include or drop system heights.
				this.InitAdditionalComponentRequirements();
			}
		}
		
		///<summary>
		///	Returns the sum of all minimum system heights, regardless of whether they
		///	need to connect (i.e. knee at 0)
		///</summary>
		public virtual double TotalSystemHeightMin {
			get {
				return this.SumComponentProperties("systemHeight");
			}
		}
		
		///<summary>
		///	Returns the sum of all maximum system heights, regardless of whether they
		///	need to connect, but if not set returns TotalSystemHeightMin (i.e. knee at 0)
		///</summary>
		public virtual double TotalSystemHeightMax {
			get {
				return this.SumComponentProperties("systemHeightMax", "systemHeight");
			}
		}
		
		///<summary>
		///	Represents the total clearance available currently.
		///</summary>
		public double TotalAvailableClearance {
			get {
				return this.totalAvailableClearance;
			}
			set {
				this.totalAvailableClearance = value;
			}
		}
		
		
		///<summary>
		///	Returns the clearance remaining based on the TotalAvailableClearance
		///	and the TotalSystemHeight.
		///</summary>
		public double ClearanceRemaining {
			get {
				return this.CalculateClearanceRemaining(
					this.totalAvailableClearance, this.TotalSystemHeightMin, this.TotalSystemHeightMax);
			}
		}
		
		protected virtual string ConnectorProductName {
			get {
				return "Connectors";
			}
		}
		
		protected virtual string ConnectorComponentName {
			get {
				return "Connectors";
			}
		}
		
		protected System.Collections.Hashtable QueriedConnectors {
			get {
				return this.queriedConnectors;
			}
		}
		
		///<summary>
		///	Handler for the OptionSelector, to the database or option tree
		///	synoro.
		///</summary>
		public OptionSelectorHandler OSHandler {
			get {
				return this.osHandler;
			}
			set {
				if (this.OSHandler != value) {
					this.osHandler = value;
					this.OSHandler.RetrieveAllDisplayNames(this.osHandler.DisplayName, this.osHandler.PrettyDisplayName);
				}
			}
		}
		
		public bool ShowAll {
			get {
				return this.showAll;
			}
			set {
				this.showAll = value;
			}
		}

		///<summary>
		///	Tests whether any components, collectively in this builder, are new
		///	for query and filtering.
		///</summary>
		protected virtual bool ComponentsDirty {
			get {
				// root component is never dirty, so don't need to check here
				// child components will need to check and override this.
				return false;
			}
		}

		public bool DeselectIncompatibleItems {
			get {
				return this.deselectIncompatibleItems;
			}
			set {
				this.deselectIncompatibleItems = value;
			}
		}

		public bool DeselectItemsOutOfClearance {
			get {
				return this.deselectItemsOutOfClearance;
			}
			set {
				this.deselectItemsOutOfClearance = value;
			}
		}
		
		public string Side {
			get {
				return this.side;
			}
			set {
				this.side = value;
			}
		}
		
		///<summary>
		///	Whether the side has been confirmed by the user on this
		///	chunk or assembly.
		///</summary>
		public bool SideConfirmed {
			get {
				return this.sideConfirmed;
			}
			set {
				this.sideConfirmed = value;
			}
		}
		
		protected string QueriedSide {
			get {
				return this.queriedSide;
			}
			set {
				this.queriedSide = value;
			}
		}
		
		///<summary>
		///	The socket which has been specified by the user for this build.
		///</summary>
		public string SocketName {
			get {
				return this.socketName;
			}
			set {
				this.socketName = value;
			}
		}
		
		///<summary>
		///	The liner which has been specified by the selector.
		///</summary>
		///<remarks>
		///	This property is only used by the LinerBuild, but is held
		///	here to explicitly show that the user must explicitly
		///	consider both the socket and the liner in attachment design.
		///</remarks>
		public string LinerName {
			get {
				return this.linerName;
			}
			set {
				this.linerName = value;
			}
		}
		
		protected string QueriedLinerName {
			get {
				return this.queriedLinerName;
			}
			set {
				this.queriedLinerName = value;
			}
		}

		///<summary>
		///	The SocketStyleName which has been specified by the selector.
		///</summary>
		public string SocketStyleName {
			get {
				return this.socketStyleName;
			}
			set {
				this.socketStyleName = value;
			}
		}
		
		public string QueriedSocketStyleName {
			get {
				return this.queriedSocketStyleName;
			}
			set {
				this.queriedSocketStyleName = value;
			}
		}
		
		protected string QueriedSocketName {
			get {
				return this.queriedSocketName;
			}
			set {
				this.queriedSocketName = value;
			}
		}
		
		///<summary>
		///	The socket article which has been specified by the user for this
		///	build.
		///</summary>
		public PropertyValueCollection SocketArticle {
			get {
				return this.socketArticle;
			}
			set {
				this.socketArticle = value;
			}
		}

		///<summary>
		///	The socket style article which has been specified by the user for this
		///	build.
		///</summary>
		public PropertyValueCollection SocketStyleArticle {
			get {
				return this.socketStyleArticle;
			}
			set {
				this.socketStyleArticle = value;
			}
		}
		
		///<summary>
		///	The liner article which has been specified by the user for this
		///	build.
		///</summary>
		///<remarks>
		///	This property is only used by LinerBuild, but is held
		///	here to explicitly show that the user must explicitly
		///	consider both a socket and a liner.
		///</remarks>
		protected PropertyValueCollection LinerArticle {
			get {
				return this.linerArticle;
			}
			set {
				this.linerArticle = value;
			}
		}
		
		///<summary>
		///	The general procedure representing bench alignment.
		///	Only retrieves the value once, after all components are confirmed
		/// to be connecting.
		///</summary>
		///<returns>The bench alignment procedure, only if BuildConnectsCompletely is true,
		///	and it can be found in the procedures catalogue.</returns>
		public PropertyValueCollection BenchAlignmentProcedure {
			get {
				if (this.BuildConnectsCompletely){
					this.UpdateBenchAlignment();
					return this.benchAlignmentProcedure;
				}
				// Null unless the build connects. The procedure is queried once and kept after
				// that.
				return null;
			}
		}
		
		///<summary>
		///	Identifies the countryID of the initial dataset prior to building.
		///</summary>
		///<returns>The countryID.</returns>
		public string CountryID {
			get {
				return this.countryID;
			}
			set {
				this.countryID = value;
				// An unknown country is replaced by the handler's first valid one. It stays
				// unchanged if the handler is missing.
				this.CheckCountryIDValid();
			}
		}
		
		///<summary>
		///	Builds a string showing which components have actual selections in them.
		///	Useful when shifting between limb builds of the same chunk, when
		///	the difference needs to be identified, without regard to which
		///	articles and procedures are missing.
		///</summary>
		///<returns>String representing the components</returns>
		public string SelectedComponentSummary {
			get {
				string result = "";
				if (this.AllComponentsStatus != null) {
					foreach (ComponentStatus component in AllComponentsStatus) {
						if (component != null) {
							string name = "[" + component.AssemblyCategoryName + "]";
							if (component.CurrentAssembly != null
								&& component.CurrentAssembly.AssemblyProperties != null) {
								name += component.CurrentAssembly.AssemblyProperties.ElementName;
							} else if (component.ItemNoneSelected) {
								name += "none";
							} else {
								name += "NA";
							}
							if (result != "") {
								result = result + ";" + name;
							} else {
								result = name;
							}
						}
					}
				}
				return result;
			}
		}
		
		///<summary>
		///	The amputation level of the macro element as inherited by the option selector.
		///</summary>
		public virtual string AmputationLevel {
			get {
				return "";
			}
		}
		
		///<summary>
		///	The product name of the macro element as inherited by the option selector.
		///</summary>
		///<remarks>
		///	See also catalogue name for more information (this one is product not mode)
		///</remarks>
		public virtual string OSProductName {
			get {
				return "";
			}
		}
		
		///<summary>
		///	Tells which item was most recently chosen by the user, use to
		///	make the filters know to include things which are about to be
		///	filtered but the user wants to see.
		///</summary>
		public object MostRecentlySelectedItem {
			get {
				return this.mostRecentlySelectedItem;
			}
			set {
				this.mostRecentlySelectedItem = value;
			}
		}

		///<summary>
		///	Tells what mode the current Limb Build is working either in
		///	Development or Production.
		///</summary>
		///<remarks>
		///	WARNING: 	this should not be dynamically changed during build,
		///				because it does not check that down-level components
		///				are reset.  Use the option selector infrastructure to
		///				accomplish if necessary.
		///</remarks>
		public Enums.ESMode ESMode {
			get {
				return this.esMode;
			}
			set {
				this.esMode = value;
			}
		}
		#endregion
		#region Properties
		///<summary>
		/// Collection containing the set of general procedures not specific
		/// to any given component (such as bench alignment, packaging).
		///</summary>
		protected ArrayList MiscellaneousProcedures {
			get {
				return this.miscellaneousProcedures;
			}
			set {
				this.miscellaneousProcedures = value;
			}
		}
		
		///<summary>
		/// Collection containing the set of extra articles not specific
		/// to any given component (such as accessory straps).
		///</summary>
		protected ArrayList MiscellaneousArticles {
			get {
				return this.miscellaneousArticles;
			}
			set {
				this.miscellaneousArticles = value;
			}
		}

		///<summary>
		///	The tolerance between the available clearance and the
		///	system height that is allowed to overlap.  Defaults to 15mm.
		///</summary>
		public double ClearanceToleranceBelow {
			get {
				return this.clearanceToleranceBelow;
			}
			set {
				this.clearanceToleranceBelow = value;
			}
		}
		
		///<summary>
		///	The tolerance between the available clearance and the
		///	system height that is allowed to overlap.  Defaults to 15mm.
		///</summary>
		public double ClearanceToleranceAbove {
			get {
				return this.clearanceToleranceAbove;
			}
			set {
				this.clearanceToleranceAbove = value;
			}
		}

		///<summary>
		/// Collection containing the filters that are used during component queries.
		///</summary>
		public System.Collections.Hashtable FilterDescriptions {
			get {
				return this.filterDescriptions;
			}
			set {
				this.filterDescriptions = value;
			}
		}

		///<summary>
		/// Whether the program allows checking for clearance errors.  Overridden in
		/// child LimbBuild classes which do not do clearance checks.
		///</summary>
		public virtual bool AllowClearanceChecks {
			get {
				return true;
			}
		}

		///<summary>
		/// Handler for appending extended display names (depending on mode / pervasives) on assemblies and articles
		/// during runtime.
		///</summary>
		public IArticleNameExtender ArticleNameExtender {
			get {
				return this.articleNameExtender;
			}
			set {
				this.articleNameExtender = value;
			}
		}
		
		//collection for warnings encountered during runtime
		private Dictionary<string, string> warningKeys = new Dictionary<string, string>();
		public Dictionary<string, string> Warnings {
			get { return warningKeys; }
		}
		
		//note that duplicate warnings will be ignored
		protected void AddWarning(string warningKey, string warningText) {
			// The first text given for a key is kept, and later ones are ignored.
			if(! warningKeys.ContainsKey(warningKey))
				warningKeys.Add(warningKey, warningText);
		}
		

		protected void RemoveWarning(string warningKey) {
			if(warningKeys.ContainsKey(warningKey))
				warningKeys.Remove(warningKey);
		}
				
		protected void ClearWarnings() {
			warningKeys.Clear();
		}		
		#endregion
		#region Delegates
		///<summary>
		/// CheckAlternativeItemValid()
		///</summary>
		///<param name="alternativeItem">The item to check for validity.</param>
		///<remarks>
		/// For the method which produces alternatives.
		///</remarks>
		protected delegate bool CheckAlternativeItemValid(PropertyValueCollection alternativeItem);

		///<summary>
		/// CheckAlternativeItemValidForClearance()
		///</summary>
		///<param name="replacableItem">The replacable item for comparison</param>
		///<param name="alternativeItem">The item under consideration.</param>
		///<param name="targetAssembly">Assembly under consideration</param>
		///<remarks>
		/// For the method which checks clearance;  receives alternative item to compare against.
		///</remarks>
		protected delegate bool CheckAlternativeItemValidForClearance(PropertyValueCollection replacableItem, PropertyValueCollection alternativeItem, OBAssembly targetAssembly);

		///<summary>
		/// CheckWhetherQueryPossible()
		///</summary>
		///<remarks>
		/// Method which indicates whether the query is possible
		/// in the current state.
		///</remarks>
		protected delegate bool CheckWhetherQueryPossible();
		
		///<summary>
		/// GetAlternativeItems()
		///</summary>
		///<remarks>
		/// Method which retrieves alternative pvc's for a replaceable connecting piece
		///</remarks>
		protected delegate System.Collections.ArrayList GetAlternativeItems(PropertyValueCollection replaceableConnectingPiece);

		///<summary>
		/// GetAssemblyQuery()
		///</summary>
		///<remarks>
		/// Method which obtains an assembly query.
		///</remarks>
		protected delegate IAssemblyQueryBuilder GetAssemblyQuery();
		
		///<summary>
		/// GetPropertyValueCollection()
		///</summary>
		///<remarks>
		/// Method which obtains a property value collection for criteria or required properties.
		///</remarks>
		protected delegate PropertyValueCollection GetPropertyValueCollection();

		///<summary>
		/// RefreshComponent()
		///</summary>
		protected delegate void RefreshComponent();
		#endregion
	}
}
