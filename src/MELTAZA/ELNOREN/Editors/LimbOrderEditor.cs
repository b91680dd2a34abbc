/*
 * Specialises the general order editor for lower-limb prosthesis orders. It connects to an
 * option-selector database, keeps a LimbBuild in the data blob's state, and builds order-form rows
 * from queries on that database. JobDataToControlValues is the entry path: on first use it creates
 * OSHandler, then it restores or creates the LimbBuild and a loader for it before the base fills
 * the controls. ShowOrderFormAlternatives, AddSectionItem, AddAssemblyChoiceSubSection and
 * GroupMiscellaneousProcedures each query OSHandler.Engine and set display names before adding
 * rows to an OrderSection. Saving writes database release details and per-item product and
 * component names into the blob, and the review summary reads the same value names from
 * OrderedItemsForReview packages.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Most protected virtual members here return neutral defaults (empty, false, null, or their
	/// input unchanged), so derived editors can supply product-specific query criteria, default
	/// selections and dependency handling without touching the query code.
	/// </summary>
	public class LimbOrderEditor : OrderEditor
	{
		#region Fields

		/// <summary>
		/// Handler for the option-selector database, null until JobDataToControlValues creates it.
		/// Every query in this class goes through its Engine, so the query methods rely on that
		/// call having run first.
		/// </summary>
		private OptionSelectorHandler osHandler = null;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Created again on every JobDataToControlValues call and bound to CurrentLimbBuild.
		/// LoadComponentInfoFromBlob and FillBlobWithComponentInfo use it directly, so they need
		/// that call to have happened.
		/// </summary>
		private LimbBuildLoader limbBuildLoader;
        /// <summary>
        /// The build stored in the blob's state under LimbBuildPropertyName. Once it is set,
        /// InitLimbBuild leaves it alone, so later data loads reuse the same instance.
        /// </summary>
        private LimbBuild currentLimbBuild;
		#endregion Fields

		public LimbOrderEditor ()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent ();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// Designer-owned components are disposed only on explicit disposal, while the base
			// disposal runs in both cases.
			if (disposing && components != null)
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			// Layout is suspended on the inherited panels and the editor while names and child
			// order are set, then resumed together at the end.
			this.obhpProductDetails.SuspendLayout();
			this.obhpItemList.SuspendLayout();
			this.SuspendLayout();
			// 
			// rtbSummary
			// 
			this.rtbSummary.Name = "rtbSummary";
			// 
			// lblSummaryHeader
			// 
			this.lblSummaryHeader.Name = "lblSummaryHeader";
			// 
			// picPreview
			// 
			this.picPreview.Name = "picPreview";
			// 
			// obhpProductDetails
			// 
			this.obhpProductDetails.Name = "obhpProductDetails";
			// SetChildIndex with 0 moves a control to the front of the z-order. Called in this
			// order, picPreview ends in front of the catalogue text panel.
			this.obhpProductDetails.Controls.SetChildIndex(this.pnlCatalogueInfoText, 0);
			this.obhpProductDetails.Controls.SetChildIndex(this.picPreview, 0);
			// 
			// obhpItemList
			// 
			this.obhpItemList.Name = "obhpItemList";
			// Brings the item list control to the front inside its panel.
			this.obhpItemList.Controls.SetChildIndex(this.obolItems, 0);
			// 
			// obolItems
			// 
			this.obolItems.BackColor = System.Drawing.SystemColors.Window;
			this.obolItems.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.obolItems.Name = "obolItems";
			// 
			// rtbNotes
			// 
			this.rtbNotes.Name = "rtbNotes";
			// 
			// lblNotesHeader
			// 
			this.lblNotesHeader.Name = "lblNotesHeader";
			// 
			// LimbOrderEditor
			// 
			this.Name = "LimbOrderEditor";
			// Passing false resumes layout without forcing an immediate layout pass.
			this.obhpProductDetails.ResumeLayout(false);
			this.obhpItemList.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Adds nothing to the base conversion and returns the base result unchanged.
		/// </summary>
		public override bool ControlValuesToJobData()
		{
			bool retVal = base.ControlValuesToJobData ();

			return retVal;
		}

		/// <summary>
		/// Records which option-selector database the order was built against, after the base has
		/// done its own save preparation.
		/// </summary>
		public override void PrepareForSave ()
		{
			base.PrepareForSave ();

			// Failures here are only written to the console, so a database problem during this
			// step does not stop the save.
			try
			{
				// Skipped when no handler exists yet, for example when JobDataToControlValues has
				// not run on this editor.
				if (OSHandler != null && OSHandler.Engine != null)
				{
					string versionNo = OSHandler.Engine.GetDBReleaseVersion ();
					DateTime releaseDate = OSHandler.Engine.GetDBReleaseDate ();
					// All four values go into the DBConfig package under the current order ID.
					IPackage DBinfoPackage = MyDataBlob.GetPackage ("DBConfig", "DBConfig");
					MyDataBlob.SetOrderValue ("OSDBVersion", CurrentOrderID, versionNo, DBinfoPackage);
					MyDataBlob.SetOrderValue ("OSDBReleaseDate", CurrentOrderID, releaseDate, DBinfoPackage);
					MyDataBlob.SetOrderValue ("OSDBServer", CurrentOrderID, OSHandler.Engine.ServerName, DBinfoPackage);
					MyDataBlob.SetOrderValue ("OSDBName", CurrentOrderID, OSHandler.Engine.DBName, DBinfoPackage);
				}
			}
			catch(Exception e)
			{
				Console.WriteLine("Error putting db info into blob: " + e.ToString());
			}
		}

		protected override void RefreshJobLogic()
		{
			base.RefreshJobLogic();
		}

		
		/// <summary>
		/// Makes sure the database handler and limb build exist before the base copies job data
		/// into the controls.
		/// </summary>
		public override bool JobDataToControlValues()
		{
			// The handler is built once per editor. Later calls skip straight to the limb-build
			// setup.
			if (OSHandler == null)
			{
				// Connection settings are resolved in layers. Editor defaults come first, then the
				// common machine settings, then this application's machine settings. Each lookup
				// passes the value found so far as its default.
				string serverName = CommonAppSettings.GetMachineSetting ("OSServer", this.DBDefaultServerName);
				string dbName = CommonAppSettings.GetMachineSetting ("OSDBName", this.ESConfigDBName);
				string userName = CommonAppSettings.GetMachineSetting ("OSDBUserName", this.DBDefaultUserName);
				string userPassword = this.DBDefaultUserPassword;
				// For the password, a non-empty encrypted setting is decrypted and replaces the
				// current value. The plain setting is then looked up with that result as its
				// default. The same pair is checked again at application level.
				string encryptedPwdStr = CommonAppSettings.GetMachineSetting( "OSDBUserPasswordEnc", "" );
				if ( !String.IsNullOrEmpty( encryptedPwdStr ) )
				{
					userPassword = Crypto.DecryptStr( encryptedPwdStr );
				}
				userPassword = CommonAppSettings.GetMachineSetting ("OSDBUserPassword", userPassword);

				serverName = AppSettings.GetMachineSetting ("OSServer", serverName);
				dbName = AppSettings.GetMachineSetting ("OSDBName", dbName);
				userName = AppSettings.GetMachineSetting ("OSDBUserName", userName);
				encryptedPwdStr = AppSettings.GetMachineSetting( "OSDBUserPasswordEnc", "" );
				if ( !String.IsNullOrEmpty( encryptedPwdStr ) )
				{
					userPassword = Crypto.DecryptStr( encryptedPwdStr );
				}
				userPassword = AppSettings.GetMachineSetting ("OSDBUserPassword", userPassword);

				try
				{
					// A missing database is rethrown as OBException, carrying advice for the user
					// and the original exception as the inner one. Any other failure propagates
					// unchanged.
					OSHandler = DBInitialiser.InitOSHandlerFromBlob (MyDataBlob, serverName, dbName, userName, userPassword);
				}
				catch (DatabaseNotFoundException dnfe)
				{
					throw new OBException ("Error connecting to EasySelect databases", " - If you access the EasySelect component " +
						"databases over a network, ensure that your computer is correctly connected." + Environment.NewLine +
						" - If you do not access the databases across a network, " +
						"reinstalling the software may solve this problem.", dnfe.Message, dnfe);
				}
				// The display language is selected before the display-name columns are retrieved.
				OSHandler.SelectTextDisplayLanguage (this.Language);
				OSHandler.RetrieveAllDisplayNames (OSHandler.DisplayName, OSHandler.PrettyDisplayName);
			}

			bool retVal;
			// This is checked before InitLimbBuild, which stores a newly created build in state. A
			// fresh build therefore still gets its component info loaded from the blob below.
			bool limbBuildAlreadyLoaded = MyDataBlob.StateValueExists (this.LimbBuildPropertyName);
			InitLimbBuild ();
			// The loader is recreated each time and bound to whichever build InitLimbBuild left
			// current.
			InitLimbBuildLoader();

			// Component info is read from the blob only when no build was in state at the start of
			// this call.
			if (!limbBuildAlreadyLoaded)
				LoadComponentInfoFromBlob ();

			retVal = base.JobDataToControlValues ();
			return retVal;
		}
		
		/// <summary>
		/// Returns a 4x1 array holding server, database name, release version, and release date as
		/// a short date string, in rows 0 to 3. Machine settings of the executing assembly override
		/// the passed server, user name and password. This method opens its own OSEngine,
		/// independent of any editor instance.
		/// </summary>
		public static string[,] GetDBInfo (string dsServer, string dsUsername, string dsPassword)
		{
			string[,] DBInfo = new string[4,1];
			ApplicationSettings thisAppSettings = new ApplicationSettings ( Assembly.GetExecutingAssembly().GetName());

			DBInfo [0,0] = thisAppSettings.GetMachineSetting ("OSServer", dsServer);
			// Because the method is static, it uses this literal name, and an overridden
			// ESConfigDBName does not apply here.
			DBInfo [1,0] = thisAppSettings.GetMachineSetting ("OSDBName", "LLProstheticsConfig");
			string username = thisAppSettings.GetMachineSetting ("OSDBUserName", dsUsername);
			string password = thisAppSettings.GetMachineSetting ("OSDBUserPassword", dsPassword);
			OSEngine engine = new OSEngine (DBInfo [0,0], DBInfo [1,0], username, password);
			DBInfo [2,0] = engine.GetDBReleaseVersion ();
			// ToShortDateString follows the current culture, so the format of this row varies
			// between machines.
			DBInfo [3,0] = engine.GetDBReleaseDate ().ToShortDateString ();
			return DBInfo;
		}

		/// <summary>
		/// Does nothing once CurrentLimbBuild is set. Otherwise it restores the build from state,
		/// or creates a new one with the country stamped, stores it in state, and initialises its
		/// article-name extender and mode. InitBasedOnLimbBuildInstance runs after either path.
		/// </summary>
		protected virtual void InitLimbBuild()
        {
			if (CurrentLimbBuild == null)
			{
                if (MyDataBlob.StateValueExists(LimbBuildPropertyName))
                {
                    CurrentLimbBuild = (LimbBuild)GetStateValue(LimbBuildPropertyName);
                }
                else
                {
					CreateNewLimbBuildInstance();
					CurrentLimbBuild.CountryID = CountryID;
					// The build is stored in state before its extender and mode are set.
					this.SetStateValue(LimbBuildPropertyName, CurrentLimbBuild);
					CurrentLimbBuild.InitArticleNameExtender(MyDataBlob);

					// When socket design is enabled the mode is ESSocket. Otherwise it is
					// ESMeasure, including when the job value is absent and defaults to false.
					if ((bool)GetJobValue("SocketDesignEnabled", false))
					{
						if ((bool)GetJobValue("ComponentSelectionEnabled", false))
						{
							CurrentLimbBuild.ESMode = Enums.ESMode.ESSocket;
						}
						else
						{
							CurrentLimbBuild.ESMode = Enums.ESMode.ESSocket;
						}
					}
					else
					{                            
						CurrentLimbBuild.ESMode = Enums.ESMode.ESMeasure;
					}
				}
				InitBasedOnLimbBuildInstance();
			}
		}

		/// <summary>
		/// Hook that runs once the build has been restored or created. The base version does
		/// nothing.
		/// </summary>
		protected virtual void InitBasedOnLimbBuildInstance () { }

		protected virtual void InitLimbBuildLoader ()
		{
			limbBuildLoader = new LimbBuildLoader ( MyDataBlob, CurrentLimbBuild );
		}

		/// <summary>
		/// Overridable so a subclass can create a LimbBuild subtype. It is called only when no
		/// build is in state, and it must set CurrentLimbBuild, because InitLimbBuild uses it
		/// straight afterwards.
		/// </summary>
		protected virtual void CreateNewLimbBuildInstance ()
		{
			// Needs OSHandler, which JobDataToControlValues creates before InitLimbBuild runs.
			CurrentLimbBuild = new LimbBuild(OSHandler, this.Language); 
		}


		/// <summary>
		/// Runs only when the base returns true. A Specification editor whose status is Missing is
		/// raised to Invalid, with translation 30202 as its message.
		/// </summary>
		protected override bool GetJobValidityWarningsForEditor(string editorName, ref ValidStatus editorStatus, ref string warningMessage)
		{
			bool retVal = base.GetJobValidityWarningsForEditor (editorName, ref editorStatus, ref warningMessage);
			if (retVal)
			{
                if (editorName == "Specification" && editorStatus == ValidStatus.Missing)
				{
					warningMessage = GetTranslation(30202, "Specification");
					editorStatus = ValidStatus.Invalid;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Builds a drop-down of alternative articles for an article that has a componentTypeName.
		/// It queries articles that share its orderFormAlternativesBase and are available in this
		/// country or in all. Returns the drop-down when it has entries, or a dummy row holding the
		/// original article when it has none. Returns null, adding nothing, when the article has no
		/// component type name.
		/// </summary>
		protected override OrderItemQuantity ShowOrderFormAlternatives (OrderSection targetSection, PropertyValueCollection article,
			bool addAsHeader)
		{
			OrderItemDropDownOS itemDropDown = null;

			string componentName = "";
			if (article.propertyExists ("componentTypeName"))
			{
				componentName = (string) article ["componentTypeName"].getFirstValueOrDefault ("");
			}

			if (componentName.Length > 0)
			{
				PropertyValueCollection criteria = new PropertyValueCollection();
				criteria.Add ("orderFormAlternativesBase", article ["orderFormAlternativesBase"].getFirstValueOrDefault (""));
				// Both availableIn criteria carry the group name country, one matching this
				// CountryID and one matching all.
				criteria.Add ("availableIn", CountryID, "availableInSpecific").groupName = "country";
				criteria.Add ("availableIn", "all", "availableInGeneral").groupName = "country";

				// The fallback copy is taken before the hook adds criteria, so that hook changes
				// only the primary query. The fallback criteria have their own hook.
				PropertyValueCollection fallbackCriteria = criteria.Clone ();
				
				criteria = GetAdditionalCriteriaForAlternatives (article, criteria);
				fallbackCriteria = GetAdditionalFallbackCriteriaForAlternatives (article, fallbackCriteria);

				PropertyValueCollection requiredProperties = new PropertyValueCollection ();
				// Only articleNumber carries a sort order (descending). The other properties are
				// just fetched.
				requiredProperties.Add ("articleNumber", sortOrder.descending);
				requiredProperties.Add ("catalogueCode");
				requiredProperties.Add ("isServiceFab");
				requiredProperties.Add ("orderFormAlternativesBase");
				requiredProperties.Add ("extraQueryCode");
                requiredProperties.Add("extensibleArticleNumber");
                requiredProperties.Add("excludeFromOrderForm");
				
				requiredProperties = GetAdditionalRequiredPropertiesForAlternatives (article, requiredProperties);

				// With an article-name extender, the drop-down is given extendedArticleNumber and
				// the extender. Otherwise it uses only the plain article number and display name.
				if (CurrentLimbBuild.ArticleNameExtender != null)
					itemDropDown = new OrderItemDropDownOS (OSHandler, OSProductName, componentName, criteria, requiredProperties, "articleNumber", "extendedArticleNumber", CurrentLimbBuild.ArticleNameExtender, "displayName", "name");
				else
					itemDropDown = new OrderItemDropDownOS (OSHandler, OSProductName, componentName, criteria, requiredProperties, "articleNumber", "displayName", "name");

				itemDropDown.FallbackCriteria = fallbackCriteria;
				itemDropDown.FallbackNote = this.GetFallbackNoteForAlternatives (article);
				itemDropDown.PrettyDescriptionKey = "prettyDisplayName";
				// The query runs first. Colour suffixes are then added to the returned articles,
				// and descriptions are refreshed afterwards so the suffixed names show.
				itemDropDown.RefreshQuery ();

				AddColoursToOrderableItemDescriptions (itemDropDown.OrderableItems);
				
				itemDropDown.RefreshDescriptions ();

				// Only articles that CheckForDependencies reports get the change handler. The base
				// version reports none.
				if (this.CheckForDependencies (article))
					itemDropDown.DropDownItemChanged += new EventHandler (itemWithDependencies_DropDownItemChanged);

				// When the list is empty, the drop-down is disposed and replaced by a dummy row.
				// The dummy keeps the article and its Quantity, defaulting to 1, so the article
				// still appears on the form.
				if (itemDropDown.Count > 0)
				{
					if (addAsHeader)
						targetSection.Header = itemDropDown;
					else
						targetSection.AddItem (itemDropDown);
                    // The default choice is made after the drop-down has been placed in the
                    // section.
                    SelectDefaultAlternative(itemDropDown);
				}
				else 	// We didn't get any hits for the alternatives
				{
					itemDropDown.Dispose ();
					OrderItemDummy dummyItem = new OrderItemDummy (article);
					if (article.propertyExists ("Quantity"))
						dummyItem.Quantity = (int) article ["Quantity"].getFirstValueOrDefault (1);
					targetSection.AddItem (dummyItem);
					return dummyItem;
				}
			}

			return itemDropDown;
		}

        private void SelectDefaultAlternative(OrderItemDropDownOS item)
        {
            if (item != null)
            {
                // FindDefaultAlternative's answer is used when it gives one.
                OrderableListItem orderItem = this.FindDefaultAlternative(item);
                if (orderItem != null)
                {
                    item.SelectedItem = orderItem;
                }
                else
                {
                    // We need to make a selection, for cases where the list is still locked (just loaded) and on OK button click we can't 
                    // find the item (therefore there is no selected item in the list) we get an exception.
                    item.SelectFirstItem();
                }
            }
        }

        /// <summary>
        /// The base version returns null, so SelectDefaultAlternative selects the first item unless
        /// a subclass overrides this.
        /// </summary>
        protected virtual OrderableListItem FindDefaultAlternative(OrderItemDropDownOS orderItemdropDown)
        {
            OrderableListItem defaultItem = null;
            return defaultItem;
        }

		/// <summary>
		/// Collects only entries whose AssociatedData is a PropertyValueCollection. Other entries
		/// keep their descriptions.
		/// </summary>
		private void AddColoursToOrderableItemDescriptions (ArrayList orderableItems)
		{
			ArrayList articles = new ArrayList ();
			foreach (OrderableListItem item in orderableItems)
			{
				if (item.AssociatedData != null && item.AssociatedData is PropertyValueCollection)
					articles.Add (item.AssociatedData);
			}
			AddColoursToDescriptions (articles);
		}

		private void AddColoursToDescriptions (ArrayList articles)
		{
			if (articles != null)
			{
				foreach (PropertyValueCollection article in articles)
				{
					// The colourAddedToDisplayName flag stops the colour being appended twice on
					// repeated refreshes. For example, displayName Foot with actualColour Beige
					// becomes "Foot (label: Beige)", where the label is translation 30003.
					if (!article.propertyExists ("colourAddedToDisplayName") || 
						!(bool)article ["colourAddedToDisplayName"].getFirstValueOrDefault (false))
					{
						if (article.propertyExists ("actualColour"))
						{
							string displayName = (article ["displayName"].getFirstValueOrDefault ("")).ToString ();

							string colour = (article ["actualColour"].getFirstValueOrDefault ("")).ToString ();
							// An empty colour adds no suffix, but the article is still flagged
							// below.
							if (colour != "")
								colour = " (" +	this.GetTranslation (30003, "Colour") + ": " + colour + ")";

							displayName += colour;
							article ["displayName"].value = displayName;

							article.Add ("colourAddedToDisplayName", true);
						}
					}
				}
			}
		}

		protected override IOrderLineCollection PrepareOrderSummary()
		{
			// A review copy recorded in state selects the review summary. Otherwise the summary is
			// built from the current list.
			if ((bool)this.GetStateValue ("OrderCopyForReviewExists", false))
				return PrepareOrderSummaryReview();
			else
				return PrepareOrderSummaryFromList();
		}
		
		/// <summary>
		/// Builds summary lines from the "OrderedItemsForReview" packages. Freeform items are
		/// prefixed with "Non EvvoDor: ", and catalogue items take their display name from the
		/// database.
		/// </summary>
		private IOrderLineCollection PrepareOrderSummaryReview()
		{
			OrderLineCollection orderLineCollection = new OrderLineCollection();
			ArrayList orderedItems = MyDataBlob.QueryStatePackages( "OrderedItemsForReview" );
			foreach ( IPackage itemPackage in orderedItems )
			{
				string description = "";
				string freeformEntry = "";
				string osComponentName = "";
				string osProductName = "";
				string orderNumber = "";
				int quantity = 0;
				bool isFreeform = false;
				bool isIncorporated = false;
				
				osProductName = ( string ) MyDataBlob.GetStateValue( "OSProductName", "", itemPackage );
				osComponentName = ( string ) MyDataBlob.GetStateValue( "OSComponentType", "", itemPackage );
				description = ( string ) MyDataBlob.GetStateValue( "Name", "", itemPackage );
				orderNumber = ( string ) MyDataBlob.GetStateValue( "ArticleNumber", "", itemPackage );
				// Missing values default to empty or zero, so a package without Quantity produces
				// no summary line.
				quantity = ( int ) MyDataBlob.GetStateValue( "Quantity", 0, itemPackage );
				isFreeform = ( bool ) MyDataBlob.GetStateValue( "IsFreeform", false, itemPackage );
				isIncorporated = ( bool ) MyDataBlob.GetStateValue ("IsIncorporated", false, itemPackage);

				// Only the freeform text becomes a freeform line's description. For catalogue
				// items, the stored Name is used solely as the query key.
				if ( isFreeform )
				{
					freeformEntry = ( string ) MyDataBlob.GetStateValue( "FreeformEntry", "", itemPackage );
					if ( freeformEntry != "" )
					{
						freeformEntry = "Non EvvoDor: " + freeformEntry;
					}
				}
				else if ( osProductName != "" && osComponentName != "" && description != "" )
				{
                    PropertyValueCollection requiredProperties = new PropertyValueCollection();
                    requiredProperties.Add("catalogueCode");
                    requiredProperties.Add("articleNumber");
					// The query uses this editor's OSProductName rather than the product name
					// stored in the package. The stored value only decides whether the lookup
					// runs.
					OSArticleQueryResultSet orderedItem = 
                        OSHandler.Engine.performQuery( OSProductName, osComponentName, description, requiredProperties );
				
					// Only a single exact match is used. Zero or several matches leave the text
					// empty and the stored article number as it was.
					if ( orderedItem.ResultCount == 1 )
					{
						OSHandler.SetArticleDisplayNames( orderedItem.ResultingElements );
						OptionSelectorHandler.SetArticleExtendedNames (OSProductName, CurrentLimbBuild.ArticleNameExtender, orderedItem.ResultingElements);
                        if ( orderedItem [ 0 ].propertyExists( "displayName" ) )
                        {
                            freeformEntry = ( string ) orderedItem [ 0 ] [ "displayName" ].getFirstValueOrDefault( "" );
                        }
						// The stored article number wins. The database value fills in only when
						// the stored one is empty.
						if ( orderNumber == "" && orderedItem [ 0 ].propertyExists( "articleNumber" ) )
						{
							orderNumber = ( string ) orderedItem [ 0 ] [ "articleNumber" ].getFirstValueOrDefault( "" );
						}
					}
				}
				// Incorporated items and items with zero quantity are left out of the summary.
				if ( quantity > 0 && !isIncorporated )
				{
					orderLineCollection.AddLine( quantity, orderNumber, freeformEntry );
				}
			}
			return orderLineCollection;
		}

		/// <summary>
		/// Adds a subsection whose header is a drop-down of alternative assemblies. These are
		/// either all assemblies already queried for the component, or the result of a fresh
		/// assembly query on the assembly's orderFormAlternativesBase. Null arguments, an empty
		/// base, or no results add nothing.
		/// </summary>
		protected virtual void AddAssemblyChoiceSubSection (OrderSection targetSection,
			ComponentStatus whichComponent, OBAssembly assembly,
			bool offerAllRetrievedComponents)
		{
			if (targetSection == null || whichComponent == null || assembly == null)
				return;

			string criterionList = "";
			ArrayList alternatives = null;

			if (offerAllRetrievedComponents)
				alternatives = whichComponent.Queried;

			else
			{
				if (assembly.AssemblyProperties.propertyExists ("orderFormAlternativesBase"))
					criterionList = (string) assembly.AssemblyProperties ["orderFormAlternativesBase"].getFirstValueOrDefault ("");

				if (criterionList != "")
				{
					PropertyValueCollection critColl = new PropertyValueCollection ();
					critColl.Add ("orderFormAlternativesBase", criterionList);

					// The criteria hook gets the assembly's own properties in place of an article.
					critColl = GetAdditionalCriteriaForAlternatives (assembly.AssemblyProperties, critColl);

					PropertyValueCollection requiredProperties = new PropertyValueCollection ();
					// Unlike in ShowOrderFormAlternatives, the hook receives an empty collection
					// here, and the fixed properties are appended after it.
					requiredProperties = GetAdditionalRequiredPropertiesForAlternatives(assembly.AssemblyProperties, requiredProperties);

					requiredProperties.Add ("articleNumber");
					requiredProperties.Add ("priority", sortOrder.descending);
					// Priority is sorted descending, and the handler's display-name column,
					// aliased to displayName, is sorted ascending.
					requiredProperties.Add (OSHandler.DisplayName, "displayName", sortOrder.ascending);

					PropertyValueCollection constituentProperties = new PropertyValueCollection ();
					constituentProperties.Add ("articleNumber");
					constituentProperties.Add ("catalogueCode");
					constituentProperties.Add ("isServiceFab");
					constituentProperties.Add ("orderFormAlternativesBase");
					constituentProperties.Add ("extraQueryCode");
					constituentProperties.Add ("excludeFromOrderForm");
					// The orderableDefault column is returned under the name InitialQuantity for
					// the constituents.
					constituentProperties.Add ("orderableDefault", "InitialQuantity", sortOrder.ascending);
					constituentProperties.Add ("orderableMin");
					constituentProperties.Add ("orderableMax");

					IAssemblyQueryBuilder queryBuilder = 
						OSHandler.Engine.createAssemblyQuery (critColl, requiredProperties);
					// These properties apply to the constituent articles of each assembly, not to
					// the assemblies themselves.
					queryBuilder.DefaultComponentRequiredProperties = constituentProperties;
					OSAssemblyQueryResultSet results = OSHandler.Engine.performAssemblyQuery (queryBuilder, whichComponent.AssemblyCategoryName);
					// Display names are set on the assemblies before their properties are read
					// below.
					OSHandler.SetArticleDisplayNames(results.QueriedAssemblies);

					if (results.ResultCount > 0)
					{
						alternatives = results.QueriedAssemblies;
					}
				}
			}

			if (alternatives != null && alternatives.Count > 0)
			{
				OrderItemDropDown altListHeader = new OrderItemDropDown ();
				altListHeader.DropDownItemChanged += new EventHandler (assemblyHeaderItem_DropDownItemChanged);

				// Make sure that the entire assembly is not thought of as a order item
				altListHeader.IncludeInOrder = false;
				
				foreach (OBAssembly assem in alternatives)
				{
					string altDisplayName = "";
					string altArticleNumber = 	(string) assem.AssemblyProperties ["articleNumber"].getFirstValueOrDefault ("");
						
					// Assemblies flagged displayNamesAreConcatenated do not use their own
					// displayName, so their name comes from the first constituent instead.
					if (!assem.AssemblyProperties.propertyExists ("displayNamesAreConcatenated") || 
						!(bool) assem.AssemblyProperties ["displayNamesAreConcatenated"].getFirstValueOrDefault (""))
					{
						altDisplayName = (string) assem.AssemblyProperties ["displayName"].getFirstValueOrDefault ("");
					}
					
					// A missing article number or display name is taken from the first contained
					// article.
					if (assem.Contents != null)
					{
						ArrayList constituents = assem.AllContainedArticles;
						PropertyValueCollection constituent = (PropertyValueCollection) constituents[0];

						if (String.IsNullOrEmpty (altArticleNumber) && constituent.propertyExists ("articleNumber"))
							altArticleNumber = (string) constituent ["articleNumber"].getFirstValueOrDefault ("");

						if (String.IsNullOrEmpty (altDisplayName) && constituent.propertyExists ("displayName"))
							altDisplayName = (string) constituent ["displayName"].getFirstValueOrDefault ("");
					}
					// Each entry keeps its OBAssembly as associated data, which
					// PopulateAssemblyChoiceSubSection reads back.
					altListHeader.AddOrderableListItem (altArticleNumber, altDisplayName, assem, "", assem.AssemblyProperties.ElementName);;
				}

				// The header is attached after the new section has been added to the target
				// section.
				OrderSection altList = targetSection.AddItem (new OrderSection ());
				altList.Header = altListHeader;
				altListHeader.ShowQuantity = false;

				// The section is filled once now for the initial choice.
				// assemblyHeaderItem_DropDownItemChanged refills it on every later change.
				PopulateAssemblyChoiceSubSection (altList);
			}
		}

		/// <summary>
		/// Clears the section and rebuilds it from the OBAssembly in the header's associated data.
		/// Sections whose header data is not an OBAssembly are left untouched.
		/// </summary>
		protected virtual void PopulateAssemblyChoiceSubSection (OrderSection section)
		{
			if (section != null && section.Header != null && 
				section.Header.AssociatedData != null &&
				section.Header.AssociatedData is OBAssembly)
			{
				section.ClearSectionContents ();

				OBAssembly assembly = (OBAssembly) section.Header.AssociatedData;

				// Get the constituents as an ArrayList
                ArrayList constituentsList = new ArrayList();

                constituentsList = ConsolidateAssemblyItems(assembly, constituentsList);

				// Constituents are added with an indent of 25, using the extended article number
				// and pretty display name properties.
				AddQuantityItemsToSection (constituentsList, section, "articleNumber", "extendedArticleNumber", "displayName", "prettyDisplayName", 25);
			}
		}

        /// <summary>
        /// The base version returns the criteria unchanged.
        /// </summary>
        protected virtual PropertyValueCollection GetAdditionalCriteriaForAlternatives 
            (PropertyValueCollection article, PropertyValueCollection criteria)
		{
            return criteria;
		}

        /// <summary>
        /// The base version returns an empty note.
        /// </summary>
        protected virtual string GetFallbackNoteForAlternatives(PropertyValueCollection article)
        {
            string note = "";

            return note;
        }

        /// <summary>
        /// The base version returns null, which replaces the clone built in
        /// ShowOrderFormAlternatives. FallbackCriteria is therefore null unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual PropertyValueCollection GetAdditionalFallbackCriteriaForAlternatives
            (PropertyValueCollection article, PropertyValueCollection fallbackCriteria)
		{
            return null;
		}

        /// <summary>
        /// The base version returns the properties unchanged.
        /// </summary>
        protected virtual PropertyValueCollection GetAdditionalRequiredPropertiesForAlternatives
            (PropertyValueCollection article, PropertyValueCollection requiredProperties)
        {
            return requiredProperties;
        }
		
		/// <summary>
		/// The base version returns an empty list, so ItemWithDependenciesChanged refreshes
		/// nothing.
		/// </summary>
		protected virtual ArrayList FindOrderItemsRequiringRefresh(IOrderListable changedItem)
		{
			ArrayList itemsToRefresh = new ArrayList ();

			return itemsToRefresh;
		}

		/// <summary>
		/// The base version returns false, so no drop-down gets the dependency handler.
		/// </summary>
		protected virtual bool CheckForDependencies (PropertyValueCollection article)
		{
			return false;
		}
		
		/// <summary>
		/// Needs InitLimbBuildLoader to have run, otherwise limbBuildLoader is null.
		/// </summary>
		protected virtual bool LoadComponentInfoFromBlob()		
		{
			return limbBuildLoader.LoadLimbBuildFromBlob();
		}

		/// <summary>
		/// Loads catalogue description, note, optional L-codes, image and the big-picture flag onto
		/// an item. This happens only when the item has no description and no image yet and its
		/// article has a catalogueCode. The values are stored on the item, so an item that already
		/// has a description or image skips the query. The base then shows the item in every case.
		/// </summary>
		protected override void ShowSelectedItemDetails(IOrderListable selectedItem)
		{
			string catalogueCode = "";

			if (selectedItem != null && selectedItem.CatalogueDescription == "" && 
				selectedItem.CatalogueImage == null &&
				selectedItem.AssociatedData != null && selectedItem.AssociatedData is PropertyValueCollection &&
				((PropertyValueCollection) selectedItem.AssociatedData).propertyExists ("catalogueCode"))
			{
				catalogueCode = (string)((PropertyValueCollection) selectedItem.AssociatedData) ["catalogueCode"].getFirstValueOrDefault ("");

				if (catalogueCode != null && catalogueCode != "")
				{
					PropertyValueCollection catalogueRequiredProperties = new PropertyValueCollection ();
					// Description and note come from the handler's language-specific columns and
					// are aliased to fixed keys.
					catalogueRequiredProperties.Add (new PropertyValuePair (OSHandler.CatalogueDescription, "catalogueDescription"));
					catalogueRequiredProperties.Add (new PropertyValuePair (OSHandler.CatalogueNote, "catalogueNote"));
					if (this.ShowLCodes)
						catalogueRequiredProperties.Add ("lcode");
					catalogueRequiredProperties.Add ("image");
					catalogueRequiredProperties.Add ("showBigPicture");
								
					PropertyValueCollection selectionCriteria = new PropertyValueCollection ();
					selectionCriteria.Add ("catalogueCode", catalogueCode);
				
					OSArticleQueryResultSet result = OSHandler.Engine.performQuery (selectionCriteria, catalogueRequiredProperties, "Catalogue", "Info");
					// Exactly one match is required. Otherwise the item is left as it was.
					if (result.ResultCount == 1)
					{
						PropertyValueCollection theItem = result [0];

						if (theItem.propertyExists ("showBigPicture") && (bool)theItem ["showBigPicture"].getFirstValueOrDefault (false))
							selectedItem.ShowBigPicture = true;
						else
							selectedItem.ShowBigPicture = false;

						if (theItem.propertyExists ("catalogueDescription"))
							selectedItem.CatalogueDescription = (string) theItem ["catalogueDescription"].getFirstValueOrDefault ("");
						else
							selectedItem.CatalogueDescription = "";

						if (theItem.propertyExists ("catalogueNote"))
							selectedItem.CatalogueNotes = (string) theItem ["catalogueNote"].getFirstValueOrDefault ("");
						else
							selectedItem.CatalogueNotes = "";

						if (this.ShowLCodes && theItem.propertyExists ("lcode"))
						{
							string lCodes = (string) theItem ["lcode"].getFirstValueOrDefault ("");
							if (lCodes != "")
							{
								// L-codes are appended after a blank line when notes exist. For
								// example, a note "Fits size 5" and lcode L5000 give the note, a
								// blank line, then "LCodes: L5000".
								if (selectedItem.CatalogueNotes.Length > 0)
									selectedItem.CatalogueNotes += Environment.NewLine + Environment.NewLine;
								selectedItem.CatalogueNotes += "LCodes: " + lCodes;
							}
						}

						selectedItem.CatalogueImage = ConvertByteArrayToImage ((byte[]) theItem ["image"].getFirstValueOrDefault (null));
					}
				}
			}
			base.ShowSelectedItemDetails(selectedItem);
		}

		/// <summary>
		/// L-codes are off by default. When this is false they are neither queried nor shown.
		/// </summary>
		protected virtual bool ShowLCodes
		{
			get {return false;}
		}
		
		/// <summary>
		/// Numbers items from 1 in list order, skipping dummy rows; the package names "Item1",
		/// "Item2" and so on must match those used by the base save.
		/// </summary>
		protected override bool SaveOrderQuantitiesToBlob(IDataAccessible blob)
		{
			bool retVal = base.SaveOrderQuantitiesToBlob(blob);
			int itemCount = 0;
			// Numbered as the base save numbers them: dummy rows take no number, every other
			// item does, with or without article data.
			foreach(OrderItem theItem in obolItems)
			{
				if (theItem is OrderItemDummy)
				{
					continue;
				}
				itemCount++;
				IPackage thePackage = blob.GetPackage("OrderedItems", "Item" + itemCount);
				if(theItem.AssociatedData != null && theItem.AssociatedData is PropertyValueCollection)
				{
					PropertyValueCollection articleProperties = (PropertyValueCollection) theItem.AssociatedData;
					// Only articles with associated data get product and component type values in
					// their numbered package.
					string componentType = (string) articleProperties["componentTypeName"].getFirstValueOrDefault("");

					string itemType = articleProperties.ElementName;

					// retVal is AND-ed, so any failed write, or a failed base save, makes the
					// result false. The loop still runs through all items.
					retVal &= blob.SetOrderValue("OSProductName", CurrentOrderID, this.OSProductName, thePackage);
					retVal &= blob.SetOrderValue("OSComponentType", CurrentOrderID, componentType, thePackage);
				}
			}
			return retVal;
		}

		protected override string GetAdditionalOrderNoteForPrinting ()
		{
			// Adds a translated "Socket Style: name" line when the build has a socket style that
			// has a display name.
			string additionalNote = base.GetAdditionalOrderNoteForPrinting ();

			if (this.CurrentLimbBuild != null)
			{
				string socketStyle = GetSocketStyleDisplayName ();

				if (!string.IsNullOrEmpty (socketStyle))
					additionalNote += this.GetTranslation (20200, "Socket Style") + ": " + socketStyle + Environment.NewLine;
			}

			return additionalNote;
		}

		private string GetSocketStyleDisplayName ()
		{
			string socketStyleDisplayName = "";
			if (this.CurrentLimbBuild != null)
			{
				string socketStyleName = this.CurrentLimbBuild.SocketStyleName;
				if (socketStyleName != "")
				{
					// The column choice falls back from language with country, to language alone,
					// to English, depending on which columns exist. For example, German with
					// country DE tries displayName_German_DE, then displayName_German, then
					// displayName_English.
					string country = (string) MyDataBlob.GetParentValue (ParentDataLevel.Session, "CountryID", "");
					PropertyValueCollection requiredProperties = new PropertyValueCollection ();
					string columnName = "displayName_" + Language + "_" + country;
					if (!OSHandler.Engine.CheckPropertyExists (columnName))
					{
						columnName = "displayName_" + this.Language;
						if (!OSHandler.Engine.CheckPropertyExists (columnName))
							columnName = "displayName_English";
					}
					requiredProperties.Add (new PropertyValuePair(columnName, "displayName"));

					// This lookup uses the literal product name, not OSProductName.
					OSArticleQueryResultSet result = OSHandler.Engine.performQuery ("Lower Limb Prosthesis", "Socket Style", socketStyleName, requiredProperties);
					// Zero or several matches leave the display name empty, and then no note line
					// is added.
					if (result.ResultCount == 1)
					{
						PropertyValueCollection theItem = result [0];
						socketStyleDisplayName = (theItem ["displayName"].getFirstValueOrDefault ("")).ToString ();
					}
				}
			}

			return socketStyleDisplayName;
		}

		public override bool PreparePrintableReport (PrintableReportDetails reportDetails)
		{
			bool retVal = base.PreparePrintableReport (reportDetails);

			// Only the Order report gets the additional note.
			if (reportDetails.ReportID == "Order")
				MyDataBlob.SetPrintValue ("AdditionalOrderNotesForPrinting", this.GetAdditionalOrderNoteForPrinting ());

			return retVal;
		}
		
		/// <summary>
		/// Returns null for a null code, for no match, or for a row without image bytes. When there
		/// are several matches, the first is used.
		/// </summary>
		protected virtual Image GetCatalogueImage(string catalogueImageCode)
		{
			Image result = null;
			if(catalogueImageCode != null)
			{
				PropertyValueCollection requiredProperties = new PropertyValueCollection();
				requiredProperties.Add("image");

				PropertyValueCollection selectionCriteria = new PropertyValueCollection ();
				selectionCriteria.Add ("imageCode", catalogueImageCode);

				OSArticleQueryResultSet imageResult = osHandler.Engine.performQuery(selectionCriteria, requiredProperties, "Images", "Catalogue");

				if(imageResult.ResultCount > 0)
				{
					byte[] imageByte = (byte[])imageResult[0]["image"].getFirstValueOrDefault(null);
					if(imageByte != null)
                    {
                        result = ConvertByteArrayToImage(imageByte);
                    }
					else
						result = null;
				}
			}
			
			return result;
		}

		protected override void AddQuantityItemsToSection (ArrayList articles, OrderSection targetSection, 
			string nameProperty, string extendedArticleNameProperty, string descriptionProperty, string prettyDisplayNameProperty, int indent)
		{
			// Display names and extended names are set on the articles before the base builds rows
			// from them.
			OSHandler.SetArticleDisplayNames (articles);
			OptionSelectorHandler.SetArticleExtendedNames (OSProductName, CurrentLimbBuild.ArticleNameExtender, articles);
			
			base.AddQuantityItemsToSection (articles, targetSection, nameProperty, extendedArticleNameProperty, descriptionProperty,
				prettyDisplayNameProperty, indent);
		}

		/// <summary>
		/// Defaults to a quantity row, not an option button.
		/// </summary>
		protected virtual IOrderListable AddSectionItem (OrderSection targetSection, string osComponentName, string articleName)
		{
			return AddSectionItem (targetSection, osComponentName, articleName, true, false);
		}
		
		/// <summary>
		/// Defaults to no option button.
		/// </summary>
		protected virtual IOrderListable AddSectionItem (OrderSection targetSection, string osComponentName, string articleName,
			bool allowQuantityChoice)
		{
			return AddSectionItem (targetSection, osComponentName, articleName, allowQuantityChoice, false);
		}
		
		/// <summary>
		/// Looks up one article by component type and name. It adds the article as an option
		/// button, else as a quantity row through QueryItemForSection, else as a check item.
		/// Returns null and adds nothing for an empty name, no match, or an article excluded by the
		/// manufacturer rule.
		/// </summary>
		protected virtual IOrderListable AddSectionItem (OrderSection targetSection, string osComponentName, string articleName,
			bool allowQuantityChoice, bool addAsOptionButton)
		{
			IOrderListable newOrderLine = null;
			if (articleName != null && articleName.Length > 0)
			{
				PropertyValueCollection requiredProperties = new PropertyValueCollection ();
				requiredProperties.Add ("articleNumber");
				requiredProperties.Add ("catalogueCode");
				requiredProperties.Add ("isServiceFab");
				requiredProperties.Add ("manufacturer");
				requiredProperties.Add ("orderableDefault", "InitialQuantity", sortOrder.ascending);
				requiredProperties.Add ("orderFormAlternativesBase");
				requiredProperties.Add ("extraQueryCode");
				requiredProperties.Add ("extensibleArticleNumber");	
			
				OSArticleQueryResultSet selectedItems = OSHandler.Engine.performQuery ( OSProductName, osComponentName, articleName, requiredProperties);

				if (selectedItems.ResultCount > 0)
				{
					// We need to get the displayNames of anything we retrieved and add it back into the results
					OSHandler.SetArticleDisplayNames (selectedItems.QueriedArticles);
					OptionSelectorHandler.SetArticleExtendedNames(OSProductName, this.currentLimbBuild.ArticleNameExtender, selectedItems.QueriedArticles);

					PropertyValueCollection returnedData = selectedItems [0];
					// The article is used only when it has no manufacturer, its manufacturer is OB
					// (also the default for an empty value), or CountryID is US.
					if (!returnedData.propertyExists("manufacturer") || 
                    	(returnedData["manufacturer"].getFirstValueOrDefault("OB")).ToString() == "OB" || CountryID == "US")
					{
						// Records the component type the article was found under, when the result
						// lacks it.
						if (!returnedData.propertyExists ("componentTypeName"))
							returnedData.Add ("componentTypeName", osComponentName);

						if (addAsOptionButton)
						{
							newOrderLine = new OrderItemOption ((string)returnedData ["name"].getFirstValueOrDefault (""),
								(string)returnedData ["articleNumber"].getFirstValueOrDefault (""),
								(string)returnedData ["displayName"].getFirstValueOrDefault (""));
							// The option starts checked only when InitialQuantity is exactly 1.
							if (returnedData.propertyExists ("InitialQuantity") && (int)returnedData ["InitialQuantity"].getFirstValueOrDefault (0) == 1)
							{
								((OrderItemOption)newOrderLine).Checked = true;
							}
							newOrderLine.AssociatedData = returnedData;
							targetSection.AddItem (newOrderLine);
						}
						else if (allowQuantityChoice)
						{
							bool headerItemAdded = false;
							// headerItemAdded is required by the signature but is not read
							// afterwards.
							newOrderLine = QueryItemForSection (null, targetSection, returnedData,
								"articleNumber", "extendedArticleNumber", "displayName", "prettyDisplayName", ref headerItemAdded);
						}
						else
						{
							newOrderLine = new OrderItemCheck ((string)returnedData ["name"].getFirstValueOrDefault (""),
								(string)returnedData ["articleNumber"].getFirstValueOrDefault (""),
								(string)returnedData ["displayName"].getFirstValueOrDefault (""));
							newOrderLine.AssociatedData = returnedData;
							targetSection.AddItem (newOrderLine);
						}
					}
				}
			}	
			return newOrderLine;
		}

		/// <summary>
		/// Procedures without an orderFormAlternativesBase are added at once as check items. The
		/// rest are grouped by that value. After the loop, a group of one becomes a single check
		/// item, and a larger group becomes a nested section of option buttons. For example, bases
		/// A, A, B and none give the none item first, then one option section holding both A items
		/// and one check item for B. The groups come in Hashtable order, which is unspecified.
		/// </summary>
		protected virtual void GroupMiscellaneousProcedures (ArrayList procedures, OrderSection targetSection)
		{
            Hashtable procGroups = new Hashtable ();
            
            if (procedures != null)
            {
                string orderFormAlternativesBase;
                ArrayList currGroup;
                foreach (PropertyValueCollection proc in procedures) 
                {
                    orderFormAlternativesBase = "";
                    if (proc.propertyExists("orderFormAlternativesBase"))
                    {
                        orderFormAlternativesBase = (string)proc["orderFormAlternativesBase"].getFirstValueOrDefault("");
                    }
                    if (orderFormAlternativesBase != "")
                    {
                        if (procGroups.ContainsKey(orderFormAlternativesBase))
                        {
                            currGroup = (ArrayList)procGroups[orderFormAlternativesBase];
                        }
                        else
                        {
                            currGroup = new ArrayList();
                            procGroups.Add(orderFormAlternativesBase, currGroup);
                        }
                        currGroup.Add(proc);
                    }
                    else
                    {
                        AddSectionItem(targetSection, "General Procedures", proc.ElementName, false);
                    }
                }
            }

            PropertyValueCollection procedure;
            OrderSection groupOrderSection;
            foreach (ArrayList group in procGroups.Values)
            {
                if (group.Count == 1)
                {
                    procedure = (PropertyValueCollection)group[0];
                    AddSectionItem(targetSection, "General Procedures", procedure.ElementName, false);
                }
                else
                {
                    groupOrderSection = new OrderSection();
                    targetSection.AddItem(groupOrderSection);

                    foreach (PropertyValueCollection groupProcedure in group)
                    {
                        AddSectionItem(groupOrderSection, "General Procedures", groupProcedure.ElementName, false, true);
                    }
                }
            }
        }

		/// <summary>
		/// Counterpart to LoadComponentInfoFromBlob, and it also needs the loader to exist.
		/// </summary>
		protected virtual bool FillBlobWithComponentInfo()
		{
			return limbBuildLoader.SaveLimbBuildToBlob();
		}

        /// <summary>
        /// Product name used by the article queries and extended-name lookups. The socket-style
        /// lookup uses the literal name instead.
        /// </summary>
        protected virtual string OSProductName
        {
            get { return "Lower Limb Prosthesis"; }
        }

		/// <summary>
		/// Every row built through this override also triggers ItemWithDependenciesChanged. The
		/// limb build and dependent rows therefore update when items are first added, not only when
		/// a drop-down changes.
		/// </summary>
		protected override IOrderListable QueryItemForSection (OrderItem existingItem, OrderSection targetSection,
			PropertyValueCollection article, string nameProperty, string extendedArticleNameProperty, string descriptionProperty,
			string prettyDisplayNameProperty, ref bool headItemAdded)
		{
			IOrderListable newOrderLine = base.QueryItemForSection (existingItem, targetSection, article, 
				nameProperty, extendedArticleNameProperty, descriptionProperty, prettyDisplayNameProperty, ref headItemAdded);
			this.ItemWithDependenciesChanged (newOrderLine);
			return newOrderLine;
		}

		/// <summary>
		/// The base version does nothing with the changed item.
		/// </summary>
		protected virtual void UpdateLimbBuildFromChangedItem (IOrderListable changedItem)
		{}

		#region Properties

		public override string MyName 
		{
			get { return "LimbOrderEditor"; }
		}

        public override string MyDisplayName
        {
            get { return GetTranslation(10000); }
        }

        protected LimbBuild CurrentLimbBuild
        {
            get { return currentLimbBuild; }
            set { currentLimbBuild = value; }
        }

		protected OptionSelectorHandler OSHandler
		{
			get {return this.osHandler;}
			set {this.osHandler = value;}
		}

		/// <summary>
		/// Key under which the build is kept in the blob's state. InitLimbBuild and
		/// JobDataToControlValues both use it.
		/// </summary>
		protected virtual string LimbBuildPropertyName
		{
			get {return "LimbBuild";}
		}

		/// <summary>
		/// Default database name, used when no machine setting names one in JobDataToControlValues.
		/// </summary>
		protected virtual string ESConfigDBName
		{
			get {return "LLProstheticsConfig";}
		}
		
		protected virtual string QADBName
		{
			get {return "LLProstheticsQA";}
		}

		protected LimbBuildLoader CurrentLimbBuildLoader
		{
			get {return this.limbBuildLoader;}
			set {this.limbBuildLoader = value;}
		}

		#endregion Properties

		private void itemWithDependencies_DropDownItemChanged(object sender, EventArgs e)
		{
			// Updates the build and the dependent rows first, then redraws the list.
			ItemWithDependenciesChanged ((IOrderListable) sender);
			this.RefreshList();
		}

		private void ItemWithDependenciesChanged (IOrderListable changedItem)
		{
			// The limb build is updated before FindOrderItemsRequiringRefresh runs, so that hook
			// sees the updated build.
			UpdateLimbBuildFromChangedItem (changedItem);

			ArrayList itemsToRefresh = FindOrderItemsRequiringRefresh (changedItem);
			RefreshQuantityItemsInSection (itemsToRefresh, "articleNumber", "extendedArticleNumber", "displayName", "prettyDisplayName");
		}

		private void assemblyHeaderItem_DropDownItemChanged(object sender, EventArgs e)
		{
			OrderItemDropDown orderItemDropDown = (OrderItemDropDown) sender;
			// Finds the section whose header raised the event and rebuilds its constituents for
			// the new choice before redrawing.
			OrderSection section = this.obolItems.GetSectionForHeader (orderItemDropDown);
			PopulateAssemblyChoiceSubSection (section);
			this.RefreshList ();
		}
	}
}
