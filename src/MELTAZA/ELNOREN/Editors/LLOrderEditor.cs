/*
 * Builds the order list for lower-limb prostheses. ListItems lets the base fill the list, then
 * appends the socket, component, procedure and NonOB sections in that order. Each section reads
 * job values from "Component Selection" packages in MyDataBlob and from the current limb build's
 * accessory and component lists. The override hooks shape catalogue queries for alternative
 * articles, keyed on each article's extraQueryCode. They also tie the generated stocking item to
 * the chosen cosmetic cover, so changing the cover refreshes it. Subclasses swap the build type
 * through CreateNewLimbBuildInstance and can extend GetComponentSectionItems or fill
 * AddDropDownItems.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
	public class LLOrderEditor : LimbOrderEditor
	{
        /// <summary>
        /// Designer container. It stays null in this class, so Dispose only disposes it if
        /// something assigns it.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Constructors and Destructors

        public LLOrderEditor()
        {
            // This call is required by the Win Form Designer.
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Layout is suspended on both panels and the editor while names and child order are set,
        /// then resumed with false so no immediate layout pass is forced. SetChildIndex(…, 0) moves
        /// a control to the front of its panel's z-order. pnlCatalogueInfoText is moved first and
        /// picPreview second, so picPreview ends in front of it.
        /// </summary>
        private void InitializeComponent()
        {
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
            this.obhpProductDetails.Controls.SetChildIndex(this.pnlCatalogueInfoText, 0);
            this.obhpProductDetails.Controls.SetChildIndex(this.picPreview, 0);
            // 
            // obhpItemList
            // 
            this.obhpItemList.Name = "obhpItemList";
            this.obhpItemList.Controls.SetChildIndex(this.obolItems, 0);
            // 
            // obolItems
            // 
            this.obolItems.BackColor = System.Drawing.SystemColors.Window;
            this.obolItems.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.obolItems.Name = "obolItems";
            // 
            // LLOrderEditor
            // 
            this.Name = "LLOrderEditor";
            this.obhpProductDetails.ResumeLayout(false);
            this.obhpItemList.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

		#region Properties

        protected override string TextDBFilename
        {
            get { return "LLOrderEditorText.dat"; }
        }

        /// <summary>
        /// True marks the text database named by TextDBFilename as XML.
        /// </summary>
        protected override bool TextDBXML
        {
            get { return true; }
        }

        /// <summary>
        /// Hides the base property with a LowerLimbBuild-typed view of the same stored build. A
        /// build that is not a LowerLimbBuild makes the getter throw; a null build is returned as
        /// null.
        /// </summary>
        protected new LowerLimbBuild CurrentLimbBuild
        {
            get { return (LowerLimbBuild)base.CurrentLimbBuild; }
            set { base.CurrentLimbBuild = value; }
        }

        /// <summary>
        /// Same casting view for the loader, which InitLimbBuildLoader sets to a
        /// LowerLimbBuildLoader.
        /// </summary>
        protected new LowerLimbBuildLoader CurrentLimbBuildLoader
        {
            get { return (LowerLimbBuildLoader)base.CurrentLimbBuildLoader; }
            set { base.CurrentLimbBuildLoader = value; }
        }

        protected override string LimbBuildPropertyName
        {
            get { return "LowerLimbBuild"; }
        }

        #endregion

        #region IEditor Members

        public override string MyName
        {
            get
            {
                return "LLOrderEditor";
            }
        }

        public override string MyDisplayName
        {
            get
            {
                // The display name is translation entry 10000 from this editor's text database.
                return GetTranslation(10000);
            }
        }
        #endregion

		#region Methods

        /// <summary>
        /// The loader is handed the build object CurrentLimbBuild holds at this moment. Assigning a
        /// new build afterwards does not change the object this loader was given.
        /// </summary>
        protected override void InitLimbBuildLoader()
        {
            CurrentLimbBuildLoader = new LowerLimbBuildLoader(MyDataBlob, CurrentLimbBuild);
        }

        protected override void CreateNewLimbBuildInstance()
        {
            // Subclasses override this to store their own build type. The CurrentLimbBuild getters
            // of this class and its subclasses cast to the type created here.
            CurrentLimbBuild = new LowerLimbBuild(OSHandler, Language);
        }

        /// <summary>
        /// The base entries come first, then the four sections in fixed order. The component
        /// section's stocking item relies on a Cosmetic Covers item already being in the list when
        /// its criteria are built.
        /// </summary>
        protected override void ListItems()
        {
            base.ListItems();
            AddSocketSection();
            AddComponentSection();
            AddProceduresSection();
            AddNonOBSection();
        }

        /// <summary>
        /// The section is added to obolItems before its header is set. Its entries are an optional
        /// general-procedures line followed by the build's miscellaneous procedures.
        /// </summary>
        protected virtual void AddProceduresSection()
        {
            OrderSection procedureSection = new OrderSection();
            obolItems.AddItem(procedureSection);
            procedureSection.Header = new OrderHeader(GetTranslation(20003), "");

            IPackage socketPackage = MyDataBlob.GetPackage("Component Selection", "Procedures");
            string jobValue;

            // Without socket design no general-procedures line is added. The compatibility flag
            // then selects which bench-alignment key of the Procedures package is read.
            if ((bool)GetJobValue("SocketDesignEnabled", false))
            {
                if ((bool)GetJobValue("CompatibilityModeForComponents", false))
                {
                    jobValue = (string)MyDataBlob.GetJobValue("BenchAlignmentCompatibility", "", socketPackage);
                }
                else
                {
                    jobValue = (string)MyDataBlob.GetJobValue("BenchAlignment", "", socketPackage);
                }

                AddSectionItem(procedureSection, "General Procedures", jobValue, false);
            }

            // The cast goes through LimbBuild to reach GetMiscellaneousProcedures;
            // GroupMiscellaneousProcedures then adds the results to this section.
            ArrayList miscProcedures = ((LimbBuild)CurrentLimbBuild).GetMiscellaneousProcedures();
            GroupMiscellaneousProcedures(miscProcedures, procedureSection);
        }

        #region Sockets / Components

        /// <summary>
        /// Lines are added in this order: socket (only with socket design), socket accessories,
        /// inner liners with their accessories (conditional), socks, distal cups, outer liners,
        /// valves, sleeves, and finally any drop-down items. Values come from the Components
        /// package and default to an empty string.
        /// </summary>
        protected virtual void AddSocketSection()
        {
            OrderSection socketSection = new OrderSection();
            obolItems.AddItem(socketSection);

            socketSection.Header = new OrderHeader(GetTranslation(20001), "");

            IPackage socketPackage = MyDataBlob.GetPackage("Component Selection","Components");
            string jobValue;
            // This becomes true exactly when the socket line has been added. Only then are the
            // socket accessories added through the overload that takes the extra 25.
            bool mergeSocketAccessories = false;

            if ((bool)GetJobValue("SocketDesignEnabled", false))
            {

                jobValue = (string)MyDataBlob.GetJobValue("socket", "", socketPackage);
                AddSectionItem(socketSection, "Sockets", jobValue);
                mergeSocketAccessories = true;
            }

            ArrayList socketAccessories = ((LimbBuild)CurrentLimbBuild).GetSocketAccessories();
            if (mergeSocketAccessories)
            {
                AddQuantityItemsToSection(socketAccessories, socketSection, "articleNumber", "extendedArticleNumber", "displayName", "prettyDisplayName", 25);
            }
            else
            {
                AddQuantityItemsToSection(socketAccessories, socketSection, "articleNumber", "extendedArticleNumber", "displayName", "prettyDisplayName");
            }

            // Inner liners are listed when socket design is on, or when the liner is not
            // individual. For example, socket design off with InnerLinerIsIndividual true skips
            // both the liner line and the liner accessories.
            if ((bool)GetJobValue("SocketDesignEnabled", false) || !((bool)GetJobValue("InnerLinerIsIndividual", false)))
            {
                jobValue = (string)MyDataBlob.GetJobValue("innerLiner", "", socketPackage);
                AddSectionItem(socketSection, "Inner Liners", jobValue);

                ArrayList linerAccessories = ((LimbBuild)CurrentLimbBuild).GetLinerAccessories();
                AddQuantityItemsToSection(linerAccessories, socketSection, "articleNumber", "extendedArticleNumber", "displayName", "prettyDisplayName", 25);
            }

            // Socks, distal cups, outer liners, valves and sleeves are added whatever the
            // socket-design and liner flags are.
            jobValue = (string)MyDataBlob.GetJobValue("sock", "", socketPackage);
            AddSectionItem(socketSection, "Socks", jobValue);

            jobValue = (string)MyDataBlob.GetJobValue("distalCup", "", socketPackage);
            AddSectionItem(socketSection, "Distal Cups", jobValue);

            jobValue = (string) MyDataBlob.GetJobValue("outerLiner", "", socketPackage);
            AddSectionItem(socketSection, "Outer Liners", jobValue);

            jobValue = (string) MyDataBlob.GetJobValue("valve", "", socketPackage);
            AddSectionItem(socketSection, "Valves", jobValue);

            jobValue = (string)MyDataBlob.GetJobValue("sleeve", "", socketPackage);
            AddSectionItem(socketSection, "Sleeves", jobValue);

            AddDropDownItems(socketSection);
        }

        /// <summary>
        /// Empty hook. It is called last in AddSocketSection, so anything a subclass adds here
        /// appears after the sleeves.
        /// </summary>
        protected virtual void AddDropDownItems(OrderSection socketSection)
        {
        }

        /// <summary>
        /// The base check always runs first. A Cosmetic Covers article then forces true whatever
        /// the base said; any other or null article returns the base result.
        /// </summary>
        protected override bool CheckForDependencies(PropertyValueCollection article)
        {
            bool retVal = base.CheckForDependencies(article);
            bool dependencyFound = false;
            if ((article != null) && article.propertyExists("componentTypeName"))
            {
                string comptype = (string)article["componentTypeName"].getFirstValueOrDefault("");
                if (comptype == "Cosmetic Covers")
                {
                    dependencyFound = true;
                }
            }

            if (dependencyFound)
            {
                return true;
            }
            return retVal;
        }

        /// <summary>
        /// When the changed item is a Cosmetic Covers article, every order item of type Additional
        /// is added to the refresh set. This includes the stocking item from
        /// GetComponentSectionItems, whose criteria read the cover's data.
        /// </summary>
        protected override ArrayList FindOrderItemsRequiringRefresh(IOrderListable changedItem)
        {
            ArrayList resultSet = base.FindOrderItemsRequiringRefresh(changedItem);

            if ((changedItem != null) && (changedItem.AssociatedData!=null) && ((PropertyValueCollection)changedItem.AssociatedData).propertyExists("componentTypeName"))
            {
                string comptype = (string)((PropertyValueCollection)changedItem.AssociatedData)["componentTypeName"].getFirstValueOrDefault("");
                if (comptype == "Cosmetic Covers")
                {
                    System.Collections.Generic.List<OrderItem> itemsToRefresh = this.FindOrderItemsForComponentType("Additional");
                    resultSet.AddRange(itemsToRefresh);
                }
            }
            return resultSet;
        }

        /// <summary>
        /// Extends the properties requested for alternative articles according to the article's
        /// extraQueryCode. A null article or one without extraQueryCode gets only the base result.
        /// </summary>
        protected override PropertyValueCollection GetAdditionalRequiredPropertiesForAlternatives(PropertyValueCollection article, PropertyValueCollection requiredProperties)
        {
            requiredProperties = base.GetAdditionalRequiredPropertiesForAlternatives(article, requiredProperties);

            if (article != null && article.propertyExists("extraQueryCode"))
            {
                string extraCode = (string)article["extraQueryCode"].getFirstValueOrDefault("");

                // Knee and TT cosmeses request isFlexible. The stocking criteria below read
                // isFlexible from the Cosmetic Covers item's data.
                if (extraCode == "kneeCosmesis" || extraCode == "ttCosmesis")
                {
                    requiredProperties.Add("isFlexible");
                }

                // Valve and selectDefault alternatives are sorted by defaultValue, descending,
                // with sortPriority 0. articleNumber, if already requested, gets sortPriority 1.
                if (extraCode == "valve" || extraCode == "selectDefault")
                {
                    if (requiredProperties.propertyExists("articleNumber"))
                    {
                        requiredProperties["articleNumber"].sortPriority = 1;
                    }
                    PropertyValuePair pv = requiredProperties.Add("defaultValue", sortOrder.descending);
                    pv.sortPriority = 0;
                }

                // Donning assists follow the same scheme, with size descending at sortPriority 0
                // and articleNumber at 1.
                if (extraCode == "donningAssist")
                {
                    if (requiredProperties.propertyExists("articleNumber"))
                    {
                        requiredProperties["articleNumber"].sortPriority = 1;
                    }
                    PropertyValuePair pv = requiredProperties.Add("size", sortOrder.descending);
                    pv.sortPriority = 0;
                }

            }

            return requiredProperties;
        }

        /// <summary>
        /// Adds search criteria for alternative articles from the current build, keyed on
        /// extraQueryCode. article must not be null here, because propertyExists is called on it
        /// without a check.
        /// </summary>
        protected override PropertyValueCollection GetAdditionalCriteriaForAlternatives(PropertyValueCollection article, PropertyValueCollection criteria)
        {
            PropertyValueCollection retVal = base.GetAdditionalCriteriaForAlternatives(article, criteria);

            if (article.propertyExists("extraQueryCode"))
            {
                string extraCode = (string)article["extraQueryCode"].getFirstValueOrDefault("");

                // Foot cosmeses are matched on side. footSize is added only when the build has a
                // positive foot size, so 0 means unknown and does not restrict the search.
                if (extraCode == "footCosmesis")
                {
                    retVal.Add("side", CurrentLimbBuild.Side);
                    
                        if (CurrentLimbBuild.FootSize > 0)
                        {
                            retVal.Add("footSize", CurrentLimbBuild.FootSize);
                        }
                }

                if (extraCode == "kneeCosmesis" || extraCode == "indKneeCosmesis")
                {
                    retVal.Add("side", CurrentLimbBuild.Side);

                    // -99 stands for no cosmesis type. An int value is used directly and a text
                    // value is parsed: "3" gives 3, while "" or non-numeric text fails to parse
                    // and leaves -99, in which case no cosmesisType criterion is added.
                    int cosmesisType = -99;
                    if (CurrentLimbBuild.KneeComponentStatus != null && CurrentLimbBuild.KneeComponentStatus.CurrentProperties != null)
                    {
                        // The catalogue may give the knee's cosmesisType as text, empty for none.
                        object cosmesisValue = CurrentLimbBuild.KneeComponentStatus.CurrentProperties["cosmesisType"].getFirstValueOrDefault(-99);
                        int parsedCosmesisType;
                        cosmesisType = cosmesisValue is int ? (int)cosmesisValue
                            : (Int32.TryParse(Convert.ToString(cosmesisValue), out parsedCosmesisType) ? parsedCosmesisType : -99);
                        if (cosmesisType > -99)
                        {
                            retVal.Add("cosmesisType", cosmesisType);
                        }
                    }

                    // Stock knee cosmeses must not be individual. When a calf circumference is
                    // known, for example 38, circDistal is compared with 38 using lessThan.
                    if (extraCode == "kneeCosmesis")
                    {
                        retVal.Add("isIndividual", false);
                        if (CurrentLimbBuild.PatientCalfCirc > 0)
                        {
                            retVal.Add("circDistal", CurrentLimbBuild.PatientCalfCirc, osComparisonType.lessThan);
                        }
                    }
                    else if (extraCode == "indKneeCosmesis")
                    {
                        retVal.Add("isIndividual", true);
                    }
                }

                if (extraCode == "ttCosmesis")
                {
                    // TT cosmeses are matched on the BK structural component's diameter, read as
                    // an int. A diameter of 0 or a missing status adds nothing.
                    int diameter = 0;
                    if (CurrentLimbBuild.StructuralBKComponentStatus != null && CurrentLimbBuild.StructuralBKComponentStatus.CurrentProperties != null)
                    {
                        diameter = (int)CurrentLimbBuild.StructuralBKComponentStatus.CurrentProperties["diameter"].getFirstValueOrDefault(0);
                        if (diameter > 0)
                        {
                            retVal.Add("diameter", diameter);
                        }
                    }
                }

                // Valves are limited to the chosen socket article's socketType when it has a
                // non-empty one.
                if (extraCode == "valve" && CurrentLimbBuild.SocketArticle != null && CurrentLimbBuild.SocketArticle.propertyExists("socketType"))
                {

                    string socketType = (string)CurrentLimbBuild.SocketArticle["socketType"].getFirstValueOrDefault("");
                    if (socketType != "")
                    {
                        criteria.Add("socketType", socketType);
                    }
                }

                // Stocking alternatives depend on the Cosmetic Covers order item. Without one,
                // validFor is set to "notValid". With one, validFor is the amputation level and
                // validForFlexible is the cover's isFlexible, which is false when its data lacks
                // that property. A positive foot size is added too.
                if (extraCode == "stocking")
                {
                    OrderItem item = FindOrderItemForComponentType("Cosmetic Covers");
                    if (item == null)
                    {
                        retVal.Add("validFor", "notValid");
                    }
                    else
                    {
                        retVal.Add("validFor", CurrentLimbBuild.AmputationLevel);
                        
                        bool isFlexible = false;
                        if (item.AssociatedData != null && ((PropertyValueCollection)item.AssociatedData).propertyExists("isFlexible"))
                        {
                             isFlexible = (bool)((PropertyValueCollection)item.AssociatedData)["isFlexible"].getFirstValueOrDefault(false);
                                
                        }
                        retVal.Add("validForFlexible",  isFlexible);
                        if (CurrentLimbBuild.FootSize > 0)
                        {
                            retVal.Add("footSize", CurrentLimbBuild.FootSize);
                        }
                    }
                }
            }

            return retVal;
        }

        #endregion

        /// <summary>
        /// Copies patient and component selections from the job into the build after the base has
        /// prepared its part. These values feed the criteria above, such as PatientCalfCirc and
        /// Side.
        /// </summary>
        protected override void PrepareLimbBuildPatientData()
        {
            base.PrepareLimbBuildPatientData();

            // Convert.ToInt32 accepts numbers and numeric text, so "38" becomes 38. Text that is
            // not numeric throws FormatException.
            CurrentLimbBuild.PatientCalfCirc = Convert.ToInt32(GetJobValue("CalfCirc"
                                                        , 0));

            CurrentLimbBuild.SocketName = (string) MyDataBlob.GetJobValue("Socket"
                                                        ,"", "Component Selection","Components");
            CurrentLimbBuild.SocketStyleName = (string) MyDataBlob.GetJobValue("SocketStyle"
                                                                     ,"", "Component Selection","Components");
            CurrentLimbBuild.LinerName = (string) MyDataBlob.GetJobValue("innerLiner"
                                                                     ,"", "Component Selection","Components");
            CurrentLimbBuild.OuterLinerName = (string) MyDataBlob.GetJobValue("outerLiner"
                                                                     ,"", "Component Selection","Components");
            CurrentLimbBuild.ValveName = (string) MyDataBlob.GetJobValue("Valve"
                                                                     ,"", "Component Selection","Components");
            // The build's ESMode follows the socket-design flag: ESSocket when it is on, ESMeasure
            // otherwise.
            if ((bool)GetJobValue("SocketDesignEnabled", false))
            {
                CurrentLimbBuild.ESMode = Enums.ESMode.ESSocket;
            }
            else
            {
                CurrentLimbBuild.ESMode = Enums.ESMode.ESMeasure;
            }
            
            // Any side other than Right, including a missing value that defaults to Left, maps to
            // "l".
            // Stored as the number of AmpSide (1 left, 2 right), so it is read as that number.
            int ampSide = Convert.ToInt32(GetJobValue("AmputationSide", (int)AmpSide.Left));
            if (ampSide == (int)AmpSide.Right)
            {
                CurrentLimbBuild.Side = "r";
            }
            else
            {
                CurrentLimbBuild.Side = "l";
            }
        }

        public override bool JobDataToControlValues()
        {
            bool rVal;
            // Returns the base result unchanged.
            rVal = base.JobDataToControlValues();
            return rVal;
        }

        #region Components Section

        /// <summary>
        /// Based on selected components and prescription, list components to be ordered, and add to historyDataSet
        /// </summary>
        protected override OrderSection AddComponentSection()
        {
            // The base creates the section. Its items then come either from the
            // CompatibleComponents packages or from the build's components, depending on
            // CompatibilityModeForComponents.
            OrderSection componentSection = base.AddComponentSection();

            ArrayList compatibilityCollection;

            if ((bool)GetJobValue("CompatibilityModeForComponents", false))
            {
                compatibilityCollection = GetComponentSectionItemsFromCompatibility();
            }
            else
            {
                compatibilityCollection = GetComponentSectionItems();
            }
            
                AddQuantityItemsToSection(compatibilityCollection, componentSection, "articleNumber", "extendedArticleNumber", "displayName", "prettyDisplayName");

            return componentSection;
        }

        /// <summary>
        /// For each CompatibleComponents package with a non-empty ArticleName and
        /// ComponentTypeName, the catalogue is queried for that article. Only an exact single hit
        /// is consolidated into the result; zero or several hits are ignored. A null package list
        /// yields an empty list.
        /// </summary>
        protected virtual ArrayList GetComponentSectionItemsFromCompatibility()
        {
            ArrayList compatibilityCollection = new ArrayList();

            ArrayList packages = MyDataBlob.QueryPackages("CompatibleComponents");

            // Obsolete articles are included while querying. The finally block sets the flag back
            // to false even if a query throws, but it does not restore any value the flag held
            // before.
            OSHandler.Engine.IncludeObsolete = true;
            try
            {
                if (packages != null)
                {
                    foreach (IPackage pkg in packages)
                    {
                        string artNumber = (string)MyDataBlob.GetJobValue("ArticleName", "", pkg);
                        string compType = (string)MyDataBlob.GetJobValue("ComponentTypeName", "", pkg);

                        if (artNumber != "" && compType != "")
                        {
                            PropertyValueCollection props = new PropertyValueCollection();
                            props.Add("catalogueCode"); props.Add("articleNumber");
                            OSArticleQueryResultSet resultSet = OSHandler.Engine.performQuery(OSProductName, compType, artNumber, props);
                            if (resultSet.ResultCount == 1)
                            {
                                PropertyValueCollection artInfo = resultSet[0];
                                ConsolidateItems(artInfo, compatibilityCollection);
                            }
                        }
                    }
                }
            }
            finally
            {
                OSHandler.Engine.IncludeObsolete = false;
            }
            return compatibilityCollection;
        }

        /// <summary>
        /// Starts from the build's miscellaneous articles, then consolidates each component status
        /// in the order hip, socket adapter, AK structural, knee, BK structural, foot. It finishes
        /// with a stocking placeholder.
        /// </summary>
        protected virtual ArrayList GetComponentSectionItems()
        {
            ArrayList compatibilityCollection = new ArrayList();
            compatibilityCollection = ((LimbBuild)CurrentLimbBuild).GetMiscellaneousArticles();
            compatibilityCollection = ConsolidateAssemblyItems(CurrentLimbBuild.HipComponentStatus, compatibilityCollection);
            compatibilityCollection = ConsolidateAssemblyItems(CurrentLimbBuild.SocketAdapterComponentStatus, compatibilityCollection);
            compatibilityCollection = ConsolidateAssemblyItems(CurrentLimbBuild.StructuralAKComponentStatus, compatibilityCollection);
            compatibilityCollection = ConsolidateAssemblyItems(CurrentLimbBuild.KneeComponentStatus, compatibilityCollection);
            compatibilityCollection = ConsolidateAssemblyItems(CurrentLimbBuild.StructuralBKComponentStatus, compatibilityCollection);
            compatibilityCollection = ConsolidateAssemblyItems(CurrentLimbBuild.FootComponentStatus, compatibilityCollection);

            // Stocking is not a component, but in Component section / category only available from Catalogue....
            PropertyValueCollection stockingItem = new PropertyValueCollection();
            // extraQueryCode "stocking" selects the stocking criteria above, and componentTypeName
            // "Additional" makes the item refresh when a cosmetic cover changes. It starts with
            // quantity 0.
            stockingItem.Add("extraQueryCode", "stocking");
            stockingItem.Add("orderFormAlternativesBase", "stocking");
            stockingItem.Add("componentTypeName", "Additional");
            stockingItem.Add("InitialQuantity", 0);
            ConsolidateItems(stockingItem, compatibilityCollection);

            return compatibilityCollection;
        }

        #endregion

        #endregion
    }
}
