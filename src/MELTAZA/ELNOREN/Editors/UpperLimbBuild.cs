/*
 * Selects upper limb prosthesis components (socket adapter, shoulder, elbow, structural BE, wrist,
 * terminal device) through the option selector engine and keeps each component's ComponentStatus
 * in step with the patient data and the current build. SetDirtyFlags compares the current side,
 * patient type, hand size, liner, socket, clearances and selections with the snapshot that
 * SaveQueriedState records. On any difference it raises QueryRequired or FilterRequired on the
 * affected rows. Each refresh method then queries and filters one component. Queries build
 * criteria and required-property collections and pass them to PerformAssemblyQuery. Filters either
 * pass results through or grey assemblies in place through esGreyed-* properties. The clearance
 * properties sum system heights over the AE and BE component lists and use adjustment values to
 * move the socket and elbow rotation centre heights between the two sections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Tools;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Structure;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// This is the base class for editing upper limb builds. This build will always go from socket down to terminal device.
	/// </summary>
    public class UpperLimbBuild : LimbBuild
    {
        /// <summary>
        /// Each event is raised only through its OnPopulate* method below, which calls it with this
        /// editor as the sender and only when a handler is attached.
        /// </summary>
        public event PopulateComponentRow PopulateShoulders;
		public event PopulateComponentRow PopulateElbows;
		public event PopulateComponentRow PopulateWrists;
		public event PopulateComponentRow PopulateTerminalDevices;
		public event PopulateComponentRow PopulateStructuralBE;

        protected const string NONE_SELECTED_KEY = "explicitlyNone";

        /// <summary>
        /// Each component row has one status object. InitComponentStatus creates only the socket
        /// adapter status; the others are assigned through the public properties, and most uses
        /// below test them for null first.
        /// </summary>
        private ComponentStatus shoulderComponentStatus;
        private ComponentStatus elbowComponentStatus;
        private ComponentStatus wristComponentStatus;
        private ComponentStatus terminalDeviceComponentStatus;
        private ComponentStatus structuralBEComponentStatus;
        private ComponentStatus socketAdapterComponentStatus;

        #region criteria/assembly placeholders

        /// <summary>
        /// Starts as an empty string and is read and written only through
        /// QueriedProsthesisContaining.
        /// </summary>
        string queriedProsthesisContaining = "";


        /// <summary>
        /// Turns grey out of filtered out items into a pink fill, instead.
        /// </summary>
        bool debugGreyOutFiltered = true;

        public bool DebugGreyOutFiltered
        {
            get { return debugGreyOutFiltered; }
            set { debugGreyOutFiltered = value; }
        }

        /// <summary>
        /// These hold the assemblies that were current for each component when SaveQueriedState
        /// last ran. SetDirtyFlags compares the live selections with them to decide which
        /// neighbouring rows must be refiltered.
        /// </summary>
        OBAssembly queriedTerminalDevice;
        OBAssembly queriedWrist;
        OBAssembly queriedStructuralBE;
        OBAssembly queriedShoulder;
        OBAssembly queriedElbow;

        PatientType patientType;
        /// <summary>
        /// Snapshot of SideConfirmed. A change in either direction forces terminal device, shoulder
        /// and elbow queries again, because their side criterion is only added once the side is
        /// confirmed.
        /// </summary>
        bool queriedSideConfirmed = false;

        /// <summary>
        /// Patient's middle finger length. Users sometimes use this
        /// when selecting terminal devices. Value in mm.
        /// </summary>
        int middleFingerLength; 

        /// <summary>
        /// Patient's hand circumference. Users use this
        /// when selecting terminal devices. Value in mm.
        /// </summary>
        int handCirc; 

        /// <summary>
        /// Used for determining if active behaviour a code needs updating.
        /// </summary>
        int queriedMiddleFingerLength;

        /// <summary>
        /// Used for determining if active behaviour a code needs updating.
        /// </summary>
        int queriedHandCirc;

        PatientType queriedPatientType;

        protected bool QueriedSideConfirmed
        {
            get { return queriedSideConfirmed; }
            set { queriedSideConfirmed = value; }
        }

        protected string QueriedProsthesisContaining
        {
            get { return queriedProsthesisContaining; }
            set { queriedProsthesisContaining = value; }
        }
        #endregion

        /// <summary>
        /// Read only by ElbowDisplacement in this class; while false, the displacement is 0.
        /// </summary>
        bool buildConnectsAE;
        bool buildConnectsBE;

        /// <summary>
        /// Component lists whose system heights are summed for the BE and AE sections.
        /// InitComponentStatus replaces both with new empty lists, and
        /// CheckAlternativeHandValidForClearance reads the BE list.
        /// </summary>
        ArrayList beComponents;
        ArrayList aeComponents;

        /// <summary>
        /// Entered clearances and their snapshots. When a live value differs from its snapshot,
        /// SetDirtyFlags sets AEClearanceChanged or BEClearanceChanged.
        /// </summary>
        double beAvailableClearance;
        double aeAvailableClearance;
        double queriedBEAvailableClearance;
        double queriedAEAvailableClearance;
        double queriedElbowDisplacement = 0;

        /// <summary>
        /// The final selected hand size displayed to the user.
        /// </summary>
        double finalSelectedHandSize;
        /// <summary>
        /// Raised by SetDirtyFlags and, within this class, cleared only by SaveQueriedState. A
        /// changed clearance therefore keeps forcing refilters until the next snapshot is taken.
        /// </summary>
        bool aeClearanceChanged;
        bool beClearanceChanged;
        int skinTone;
        int queriedSkinTone;

        //constructors

        public UpperLimbBuild(OptionSelectorHandler osHandler) : this(osHandler, "English")
        {
        }
        /// <summary>
        /// The single-argument constructor forwards here with "English"; the language goes straight
        /// to the base constructor.
        /// </summary>
        public UpperLimbBuild(OptionSelectorHandler osHandler, string language)
            : base(osHandler, language)
        {
        }

        /// <summary>
        /// Installs a ULArticleNameExtender built from the job data, replacing any extender that
        /// was set earlier.
        /// </summary>
        public override void InitArticleNameExtender(IDataAccessible jobBlob)
        {
            this.ArticleNameExtender = new ULArticleNameExtender(jobBlob);
        }

        /// <summary>
        /// Provides the component status runner with the correct ordering for populating and querying.
        /// The current protected access of this method leads to the problem that any overriden upper limb classes
        /// need to call this method at the end of their pass-ins.
        /// </summary>
        protected override void InitComponentStatus()
        {
            // The socket adapter is set up as optional: it counts towards clearance, a complete
            // build does not need it, "none" is allowed, and it is flagged for a default
            // selection.
            this.socketAdapterComponentStatus = new ComponentStatus();
            this.socketAdapterComponentStatus.IncludeInClearanceCalculations = true;
            this.socketAdapterComponentStatus.RequiredForCompleteBuild = false;
            this.socketAdapterComponentStatus.AllowNone = true;
            this.socketAdapterComponentStatus.MakeDefaultSelection = true;
            this.socketAdapterComponentStatus.AssemblyCategoryName = "SocketAdapters";
            this.AllComponentsStatus.Add(this.socketAdapterComponentStatus);

            base.InitComponentStatus();  // these wont show up in this list if they arent first...

            // Both section lists are recreated after the base call, so any earlier entries are
            // dropped and the AE and BE height sums start from empty lists.
            this.aeComponents = new ArrayList();
            this.beComponents = new ArrayList();
        }

        protected override void InitAdditionalComponentRequirements()
        {
                // The base requirements run first. The category names below are assigned after
                // that call, so they replace any value set earlier, including the one
                // InitComponentStatus gave the socket adapter.
                base.InitAdditionalComponentRequirements();

                // One shared list of article properties is built here. Each existing status then
                // gets its own Clone, so the extra names added later for elbows and terminal
                // devices do not leak into the other rows.
                PropertyValueCollection extras = new PropertyValueCollection();
                extras.Add("articleNumber");
                extras.Add("catalogueCode");
                extras.Add("imageCode");
                extras.Add("orderFormAlternativesBase");
                extras.Add("extraQueryCode");

                // System height names are requested only when IncludeArticleSystemHeights is on.
                // That is why the terminal device branch adds systemHeight itself when it is
                // missing.
                if (this.IncludeArticleSystemHeights)
                {
                    extras.Add("systemHeight");
                    extras.Add("systemHeightMax");
                }

                if (this.ShoulderComponentStatus != null)
                {
                    this.ShoulderComponentStatus.AssemblyCategoryName = "ConfiguredShoulders";
                    this.ShoulderComponentStatus.AdditionalAssemblyContentsRequiredProperties = extras.Clone();
                }
                if (this.ElbowComponentStatus != null)
                {
                    this.ElbowComponentStatus.AssemblyCategoryName = "ConfiguredElbows";
                    this.ElbowComponentStatus.AdditionalAssemblyContentsRequiredProperties = extras.Clone();
                    // Elbow contents also need lamination ring and colour data. These names go
                    // into the elbow's own clone only.
                    this.ElbowComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("laminationRingDiameter");
                    this.ElbowComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("influencesLaminationRingSize");
                    this.ElbowComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("actualColour");
                    this.ElbowComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("colourID");
                }
                if (this.StructuralBEComponentStatus != null)
                {
                    // This category string contains a space, unlike the Configured* names;
                    // QueryStructuralBE and SelectStructuralBE use exactly the same string.
                    this.StructuralBEComponentStatus.AssemblyCategoryName = "Structural BE";
                    this.StructuralBEComponentStatus.AdditionalAssemblyContentsRequiredProperties = extras.Clone();
                }
                if (this.WristComponentStatus != null)
                {
                    this.WristComponentStatus.AssemblyCategoryName = "ConfiguredWrists";
                    this.WristComponentStatus.AdditionalAssemblyContentsRequiredProperties = extras.Clone();
                }
                if (this.SocketAdapterComponentStatus != null)
                {
                    // Repeats the category already given in InitComponentStatus and attaches the
                    // shared property list to the adapter.
                    this.SocketAdapterComponentStatus.AssemblyCategoryName = "SocketAdapters";
                    this.SocketAdapterComponentStatus.AdditionalAssemblyContentsRequiredProperties = extras.Clone();
                }
                if (this.TerminalDeviceComponentStatus != null)
                {
                    this.TerminalDeviceComponentStatus.AssemblyCategoryName = "ConfiguredTerminalDevices";
                    this.TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties = extras.Clone();
                    this.TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("laminationRingDiameter");
                    this.TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("handType");
                    this.TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("minHandCirc");
                    this.TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("maxHandCirc");
                    this.TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("dependantOnSkinTone");
                    // This check keeps systemHeight from appearing twice when
                    // IncludeArticleSystemHeights has already put it in the shared list.
                    if (!this.TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.propertyExists("systemHeight"))
						this.TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add("systemHeight");
				}
        }

        /// <summary>
        /// Checks the queried articles or assemblies against what is currently contained within our prosthesis.
        /// This includes the liner, socket, structural b.e, shoulder and elbow.
        /// Not guaranteed to be the final method name as it is currently specific to only segregating the list.
        /// </summary>
        /// <param name="sourceComponent">The prosthesis component that was the source of the unfilteredAssemblies (e.g. the terminal device) - if any</param>
        /// <param name="unfilteredAssemblies"></param>
        /// <param name="filteredAssemblies">The list to populate with the passed assemblies, sorted according to how much of the prosthesis either matches, abstains or conflicts according to the Behaviour Definition</param>
        /// <param name="filteredOutAssemblies"></param>
        /// <param name="doppelgangerKeys"></param>
        protected virtual void CheckAssembliesAgainstProsthesisContents(ComponentStatus sourceComponent, ArrayList unfilteredAssemblies, ArrayList filteredAssemblies, ArrayList filteredOutAssemblies, Hashtable doppelgangerKeys)
        {
        }

        protected override PropertyValuePair GetInitialDownConnector()
        {
            // The liner's downConnector is tried first, then the socket's, and a "lamFree" pair is
            // built as the last resort, so the result is never null. Example: with no liner and a
            // socket that lacks downConnector, the result is "lamFree"; a liner that has one wins
            // even when the socket also has one.
            PropertyValuePair retVal = null;
            if (this.LinerArticle != null && this.LinerArticle.propertyExists("downConnector"))
            {
                retVal = this.LinerArticle["downConnector"];
            }
            if (retVal == null && this.SocketArticle != null && this.SocketArticle.propertyExists("downConnector"))
            {
                retVal = this.SocketArticle["downConnector"];
            }
            if (retVal == null)
            {
                retVal = new PropertyValuePair("downConnector", "lamFree", "downConnector");
            }
            return retVal;
        }

        /// <summary>
        /// Checks for dirty values and sets them, if found.
        /// </summary>
        protected override void SetDirtyFlags()
        {
            // The base dirty checks run first. Everything below only raises flags (and reloads the
            // liner and socket articles) and never lowers them, so flags set earlier survive.
            base.SetDirtyFlags();

            if (this.QueriedSocketName != this.SocketName) //can't do a query base on the "queried" value, because there are already other things operating on that property.
            {
                // SocketArticle is reloaded at once, so GetInitialDownConnector and the socket
                // height methods read the new socket.
                this.UpdateSocketArticle();
            }
            if (this.QueriedLinerName != this.LinerName)
            {
                this.UpdateLinerArticle();

                // Socket adapter criteria take their downConnector from the liner article (see
                // GetSocketAdapterCriteria), so a new liner forces the adapter query to run again.
                if (this.SocketAdapterComponentStatus != null)
                {
                    this.socketAdapterComponentStatus.QueryRequired = true;
                }
            }

            if (this.AEAvailableClearance != this.QueriedAEAvailableClearance)
            {
                this.AEClearanceChanged = true;
            }
            if (this.BEAvailableClearance != this.QueriedBEAvailableClearance)
            {
                this.BEClearanceChanged = true;
            }

            // Side, side confirmation and patient type feed the side and patient-type criteria of
            // terminal devices and elbows, and side feeds the shoulder criteria, so any change
            // forces those queries again. Example: confirming a side that was already set adds a
            // "side" criterion that was absent before.
            if (this.QueriedSide != this.Side || this.QueriedPatientType != this.PatientType || QueriedSideConfirmed != this.SideConfirmed)
            {
                this.TerminalDeviceComponentStatus.QueryRequired = true;

                if (this.ShoulderComponentStatus != null)
                {
                    this.ShoulderComponentStatus.QueryRequired = true;
                }
                if (this.ElbowComponentStatus != null)
                {
                    this.ElbowComponentStatus.QueryRequired = true;
                }
            }

            // Wrist criteria include patient type but no side, so only a patient type change makes
            // wrists query again.
            if (this.QueriedPatientType != this.PatientType && this.WristComponentStatus != null) //patient gender
            {
                this.WristComponentStatus.QueryRequired = true;
            }

            // Hand circumference feeds the terminal device minHandCirc/maxHandCirc criteria. A
            // change in middle finger length also forces a new terminal device query.
            if (this.QueriedHandCirc != this.HandCirc || this.QueriedMiddleFingerLength != this.MiddleFingerLength)
            {
                this.TerminalDeviceComponentStatus.QueryRequired = true;
            }

            // These are cross-refilters. A new shoulder refilters elbows and a new elbow refilters
            // shoulders, because FilterShouldersForElbow greys shoulders by the current elbow's
            // cableActivated value. A new terminal device or wrist refilters elbows. Each
            // comparison is against the assembly recorded by SaveQueriedState.
            if (this.ShoulderComponentStatus != null && this.ShoulderComponentStatus.CurrentAssembly != this.QueriedShoulder && this.ElbowComponentStatus != null)
            {
                this.ElbowComponentStatus.FilterRequired = true; //filtering the shoulder will filter the elbow
            }
            if (this.ElbowComponentStatus != null && this.ElbowComponentStatus.CurrentAssembly != this.QueriedElbow && this.ShoulderComponentStatus != null)
            {
                this.ShoulderComponentStatus.FilterRequired = true;
            }
            if (this.TerminalDeviceComponentStatus!=null && this.TerminalDeviceComponentStatus.CurrentAssembly != this.QueriedTerminalDevice && this.ElbowComponentStatus != null)
            {
                this.ElbowComponentStatus.FilterRequired = true;
            }
            if (this.WristComponentStatus != null && this.WristComponentStatus.CurrentAssembly != this.QueriedWrist && this.ElbowComponentStatus != null)
            {
                this.ElbowComponentStatus.FilterRequired = true;
            }
            // A changed AE clearance refilters elbows and shoulders. A changed BE clearance
            // refilters elbow, wrist, structural BE and terminal device.
            if (this.AEClearanceChanged)
            {
                if (this.ElbowComponentStatus != null)
                {
                    this.ElbowComponentStatus.FilterRequired = true;
                }
                if (this.ShoulderComponentStatus != null)
                {
                    this.ShoulderComponentStatus.FilterRequired = true;
                }
            }
            if (this.BEClearanceChanged)
            {
                if (this.ElbowComponentStatus != null)
                {
                    this.ElbowComponentStatus.FilterRequired = true;
                }
                if (this.WristComponentStatus != null)
                {
                    this.WristComponentStatus.FilterRequired = true;
                }
                if (this.StructuralBEComponentStatus != null)
                {
                    this.StructuralBEComponentStatus.FilterRequired = true;
                }
                if (this.TerminalDeviceComponentStatus != null)
                {
                    this.TerminalDeviceComponentStatus.FilterRequired = true;
                }
            }
        }

        private void UpdateLinerArticle()
        {
            // LinerArticle is cleared first, so an empty name, no match or several matches all
            // leave it null; only a single result is accepted. Unlike the socket lookup, the
            // product name comes from OSProductName, so a subclass that overrides it changes where
            // liners are looked up.
            this.LinerArticle = null;
            if (this.LinerName.Length > 0)
            {
                // downConnector is the property that GetInitialDownConnector and
                // GetSocketAdapterCriteria read from the liner.
                PropertyValueCollection minimumRequiredForLiner = new PropertyValueCollection();
                minimumRequiredForLiner.Add("isServiceFab");
                minimumRequiredForLiner.Add("systemHeight");
                minimumRequiredForLiner.Add("distalAttachment");
                minimumRequiredForLiner.Add("downConnector");
                OSArticleQueryResultSet queriedLinerArticle = this.OSHandler.Engine.performQuery(this.OSProductName, "Inner Liners", this.LinerName, minimumRequiredForLiner);
                if (queriedLinerArticle.ResultCount == 1)
                {
                    this.LinerArticle = queriedLinerArticle[0];
                }
            }

        }

        protected void UpdateSocketArticle()
        {
            // Same pattern as the liner: the article is cleared, queried only for a non-empty
            // name, and kept only when there is exactly one result. Here the product name is a
            // fixed string, independent of OSProductName.
            this.SocketArticle = null;
            if (this.SocketName.Length > 0)
            {
                // These names cover what GetSocketSystemHeight, GetSocketSystemHeightMax and
                // GetInitialDownConnector read from the socket.
                PropertyValueCollection minimumRequiredForSocket = new PropertyValueCollection();
                minimumRequiredForSocket.Add("socketType");
                minimumRequiredForSocket.Add("vacuumType");
                minimumRequiredForSocket.Add("isDefinitive");
                minimumRequiredForSocket.Add("downConnector");
                minimumRequiredForSocket.Add("systemHeight");
                minimumRequiredForSocket.Add("systemHeightMax");
                minimumRequiredForSocket.Add("imageCode"); // Used when creating "no hand" build
                OSArticleQueryResultSet queriedSocketArticle = this.OSHandler.Engine.performQuery("Upper Limb Prosthesis", "Sockets", this.SocketName, minimumRequiredForSocket);
                if (queriedSocketArticle.ResultCount == 1)
                {
                    this.SocketArticle = queriedSocketArticle[0];
                }
            }
        }

        /// <summary>
        /// Default query result is a bare article, but can be overriden by subclasses i.e. UL.convert to OrderFormAlternatives
        /// </summary>
        /// <returns></returns>
        protected override PropertyValueCollection GetDefaultArticleRequiredProperties()
        {
            // Extends the base list with article number, alternatives and order form fields. Every
            // assembly builder in this class uses the result as its
            // DefaultComponentRequiredProperties.
            PropertyValueCollection retVal = base.GetDefaultArticleRequiredProperties();

            retVal.Add("articleNumber");
            retVal.Add("orderFormAlternativesBase");
            retVal.Add("extraQueryCode");
            retVal.Add("extensibleArticleNumber");
            retVal.Add("excludeFromOrderForm");

            return retVal;
        }

        protected virtual PropertyValueCollection GetTerminalDeviceCriteria()
        {
            PropertyValueCollection retVal = new PropertyValueCollection();
            retVal.Add("validFor", this.AmputationLevel);
            retVal.Add("availableIn", this.CountryID, "availableInSpecific").groupName = "country";
            retVal.Add("availableIn", "all", "availableInGeneral").groupName = "country";
            // Side narrows the results only once it is both non-empty and confirmed; an
            // unconfirmed side adds no side criterion at all.
            if (!String.IsNullOrEmpty(this.Side) && this.SideConfirmed)
            {
                retVal.Add("side", this.Side);
            }
            // ShowAll drops the hand size criteria here and the patient type criteria in
            // AddPatientTypeCriteria, leaving only level, country and side.
            if (!this.ShowAll)
            {
                // Example: HandCirc 190 adds minHandCirc 190 compared with LessThanOrEqualsTo and
                // maxHandCirc 190 compared with GreaterThanOrEqual. This is the same inclusive
                // range test that CheckAlternativeHandValidForSize applies in code.
                if (this.HandCirc > 0)
                {
                    retVal.Add("minHandCirc", this.HandCirc, osComparisonType.LessThanOrEqualsTo);
                    retVal.Add("maxHandCirc", this.HandCirc, osComparisonType.GreaterThanOrEqual);
                }
                else
                {
                    // With no circumference given (0 or negative), the only criterion added is
                    // includeWhenNoHandCircumferenceSpecified set to true.
                    retVal.Add("includeWhenNoHandCircumferenceSpecified", true);
                }
            }

            retVal = AddPatientTypeCriteria(retVal);

            return retVal;
        }



        public virtual PropertyValueCollection AddPatientTypeCriteria(PropertyValueCollection criteria)
        {
            // Adds to the passed collection and returns that same collection. When ShowAll is on
            // or the input is null, the input is returned unchanged.
            if (!this.ShowAll && criteria != null)
            {
                // Child, Male and Female map to "c", "m" and "w". Any other value adds both "m"
                // and "w" under the group "patientType". Example: PatientType.Female adds a single
                // ValidForPatientType entry, "w".
                switch (this.PatientType)
                {
                    case PatientType.Child: criteria.Add("ValidForPatientType", "c"); break;
                    case PatientType.Male: criteria.Add("ValidForPatientType", "m"); break;
                    case PatientType.Female: criteria.Add("ValidForPatientType", "w"); break;
                    default: criteria.Add("ValidForPatientType", "m", "patientType1").groupName = "patientType"; criteria.Add("ValidForPatientType", "w", "patientType2").groupName = "patientType"; break;
                }
            }
            return criteria;
        }

        #region assembly queries

        protected virtual IAssemblyQueryBuilder GetElbowAssemblyQuery()
        {
            // Elbow contents also request the lamination ring and colour fields, matching the
            // names that InitAdditionalComponentRequirements gives the elbow status.
            IAssemblyQueryBuilder retVal = this.OSHandler.Engine.createAssemblyQuery(this.GetElbowCriteria(), this.GetElbowRequiredProperties());
            retVal.DefaultComponentRequiredProperties = this.GetDefaultArticleRequiredProperties();
            retVal.DefaultComponentRequiredProperties.Add("laminationRingDiameter");
            retVal.DefaultComponentRequiredProperties.Add("influencesLaminationRingSize");
			retVal.DefaultComponentRequiredProperties.Add("actualColour");
			retVal.DefaultComponentRequiredProperties.Add("colourID");

            return retVal;
        }
        protected virtual ArrayList QueryElbows()
        {
            // Every component query follows this pattern: its status, a builder factory delegate
            // and a category name are passed to PerformAssemblyQuery.
            return this.PerformAssemblyQuery(this.ElbowComponentStatus, new GetAssemblyQuery(this.GetElbowAssemblyQuery), "ConfiguredElbows", false);
        }
        protected virtual PropertyValueCollection GetElbowCriteria()
        {
            PropertyValueCollection retVal = new PropertyValueCollection();
            // Elbows get the same confirmed-side rule as terminal devices, plus level, country and
            // patient type, but no hand size criteria.
            if (!String.IsNullOrEmpty(this.Side) && this.SideConfirmed)
            {
                retVal.Add("side", this.Side);
            }

            retVal.Add("validFor", this.AmputationLevel);
            retVal.Add("availableIn", this.CountryID, "availableInSpecific").groupName = "country";
            retVal.Add("availableIn", "all", "availableInGeneral").groupName = "country";
            retVal = AddPatientTypeCriteria(retVal);
            return retVal;
        }

        protected virtual IAssemblyQueryBuilder GetSocketAdapterQuery()
        {
            // The socket adapter, wrist, structural BE and shoulder builders add nothing to the
            // default component properties, unlike the elbow and terminal device builders.
            IAssemblyQueryBuilder retVal = this.OSHandler.Engine.createAssemblyQuery(this.GetSocketAdapterCriteria(), this.GetSocketAdapterRequiredProperties());
            retVal.DefaultComponentRequiredProperties = this.GetDefaultArticleRequiredProperties();

            return retVal;
        }

        protected virtual IAssemblyQueryBuilder GetWristAssemblyQuery()
        {
            IAssemblyQueryBuilder retVal = this.OSHandler.Engine.createAssemblyQuery(this.GetWristCriteria(), this.GetWristRequiredProperties());
            retVal.DefaultComponentRequiredProperties = this.GetDefaultArticleRequiredProperties();

            return retVal;
        }

        protected virtual IAssemblyQueryBuilder GetStructuralBEAssemblyQuery()
        {
            IAssemblyQueryBuilder retVal = this.OSHandler.Engine.createAssemblyQuery(this.GetStructuralBECriteria(), this.GetStructuralBERequiredProperties());
            retVal.DefaultComponentRequiredProperties = this.GetDefaultArticleRequiredProperties();
            return retVal;
        }

        protected virtual PropertyValueCollection GetSocketAdapterCriteria()
        {
            PropertyValueCollection retVal = new PropertyValueCollection();

            retVal.Add("validFor", this.AmputationLevel);
            retVal.Add("availableIn", this.CountryID, "availableInSpecific").groupName = "country";
            retVal.Add("availableIn", "all", "availableInGeneral").groupName = "country";

            // Adapters are matched to the liner's downConnector. With no liner loaded, the fixed
            // "liner_no_locking_m" connector is used, which differs from the "lamFree" fallback in
            // GetInitialDownConnector.
            PropertyValuePair downConnector;
            if (this.LinerArticle != null)
            {
                downConnector = this.LinerArticle["downConnector"];
            }
            else
            {
				downConnector = new PropertyValuePair("downConnector", "liner_no_locking_m", "downConnector");
            }

            retVal = AddCriteriaForConnections(retVal, downConnector, null);

            return retVal;
        }

        protected virtual PropertyValueCollection GetWristCriteria()
        {
            PropertyValueCollection retVal = new PropertyValueCollection();
            retVal.Add("validFor", this.AmputationLevel);
            retVal.Add("availableIn", this.CountryID, "availableInSpecific").groupName = "country";
            retVal.Add("availableIn", "all", "availableInGeneral").groupName = "country";
            
            retVal = AddPatientTypeCriteria(retVal);
            
            return retVal;
        }

        protected virtual PropertyValueCollection GetStructuralBECriteria()
        {
            // Structural BE parts are restricted only by amputation level: there are no country,
            // side or patient type criteria.
            PropertyValueCollection retVal = new PropertyValueCollection();
            retVal.Add("validFor", this.AmputationLevel);
            return retVal;
        }

        protected virtual IAssemblyQueryBuilder GetTerminalDeviceAssemblyQuery()
        {
            // Terminal device contents also request glove, hand type, lamination ring, height,
            // hand circumference and skin tone fields, the same names that
            // InitAdditionalComponentRequirements adds to the terminal device status.
            IAssemblyQueryBuilder retVal = this.OSHandler.Engine.createAssemblyQuery(this.GetTerminalDeviceCriteria(), this.GetTerminalDeviceRequiredProperties());
            retVal.DefaultComponentRequiredProperties = this.GetDefaultArticleRequiredProperties();
            retVal.DefaultComponentRequiredProperties.Add("gloveCode");
            retVal.DefaultComponentRequiredProperties.Add("handType");
            retVal.DefaultComponentRequiredProperties.Add("laminationRingDiameter");
            retVal.DefaultComponentRequiredProperties.Add("systemHeight");
            retVal.DefaultComponentRequiredProperties.Add("minHandCirc");
            retVal.DefaultComponentRequiredProperties.Add("maxHandCirc");
            retVal.DefaultComponentRequiredProperties.Add("dependantOnSkinTone");
            return retVal;

        }
        protected virtual PropertyValueCollection GetTerminalDeviceRequiredProperties()
        {
            // Unlike elbows, wrists, shoulders and adapters, terminal device results request no
            // priority ordering.
            PropertyValueCollection retVal = new PropertyValueCollection();
            retVal.Add("imageCode");
            retVal.Add(new PropertyValuePair(this.DisplayNameKey, "displayName"));
            retVal.Add("baseArticle");
            retVal.Add("upConnector");
            retVal.Add("articleNumber");
            retVal.Add("mutex");
            retVal.Add("systemHeight");
            retVal.Add("systemHeightMax");
            retVal.Add("type");
            retVal.Add("side");
            retVal.Add("trademarkName");

            return retVal;
        }

        protected virtual PropertyValueCollection GetStructuralBERequiredProperties()
        {
            PropertyValueCollection retVal = new PropertyValueCollection();

            retVal.Add("baseArticle");
            retVal.Add("articleNumber");
            retVal.Add("imageCode");
            retVal.Add("systemHeight");
            retVal.Add("systemHeightMax");

            return retVal;
        }

        protected virtual PropertyValueCollection GetElbowRequiredProperties()
        {
            PropertyValueCollection retVal = new PropertyValueCollection();
            // Requesting priority with sortOrder.ascending orders the results by that value;
            // adapters, wrists and shoulders do the same.
            retVal.Add("priority", sortOrder.ascending);
            retVal.Add("imageCode");
            retVal.Add(new PropertyValuePair(this.DisplayNameKey, "displayName"));
            retVal.Add("mutex");
            retVal.Add("articleNumber");
            retVal.Add("downConnector");
            retVal.Add("upConnector");
            retVal.Add("systemHeight");
            retVal.Add("systemHeightMax");
            // rotationCentre is read by GetElbowRotationCentre, and cableActivated is what
            // FilterShouldersForElbow and FilterElbowsForShoulder test.
            retVal.Add("rotationCentre");
            retVal.Add("cableActivated");
            return retVal;
        }

        protected virtual PropertyValueCollection GetSocketAdapterRequiredProperties()
        {
            PropertyValueCollection retVal = new PropertyValueCollection();
            retVal.Add("priority", sortOrder.ascending);
            retVal.Add("imageCode");
            retVal.Add(new PropertyValuePair(this.DisplayNameKey, "displayName"));
            retVal.Add("articleNumber");
            retVal.Add("downConnector");
            retVal.Add("upConnector");
            retVal.Add("systemHeight");
            retVal.Add("systemHeightMax");
            return retVal;
        }

        protected virtual PropertyValueCollection GetWristRequiredProperties()
        {
            PropertyValueCollection retVal = new PropertyValueCollection();
            retVal.Add("priority", sortOrder.ascending);
            retVal.Add("imageCode");
            retVal.Add(new PropertyValuePair(this.DisplayNameKey, "displayName"));
            retVal.Add("mutex");
            retVal.Add("articleNumber");
            retVal.Add("downConnector");
            retVal.Add("upConnector");
            retVal.Add("systemHeight");
            retVal.Add("systemHeightMax");
            retVal.Add("includesLaminationRing");

            return retVal;
        }


        protected virtual IAssemblyQueryBuilder GetShoulderAssemblyQuery()
        {
            IAssemblyQueryBuilder retVal = this.OSHandler.Engine.createAssemblyQuery(this.GetShoulderCriteria(), this.GetShoulderRequiredProperties());
            retVal.DefaultComponentRequiredProperties = this.GetDefaultArticleRequiredProperties();
            return retVal;
        }


        protected virtual PropertyValueCollection GetShoulderRequiredProperties()
        {

            PropertyValueCollection retVal = new PropertyValueCollection();
            retVal.Add("priority", sortOrder.ascending);
            retVal.Add("imageCode");
            retVal.Add(new PropertyValuePair(this.DisplayNameKey, "displayName"));
            retVal.Add("baseArticle");
            retVal.Add("articleNumber");
            retVal.Add("mutex");
            retVal.Add("upConnector");
            retVal.Add("downConnector");
            retVal.Add("systemHeight");
            retVal.Add("systemHeightMax");
            // Shoulders report compatibleWithCableActivation, which is checked against the elbow's
            // cableActivated when either row is filtered.
            retVal.Add("compatibleWithCableActivation");
            return retVal;
        }

        protected virtual PropertyValueCollection GetShoulderCriteria()
        {
            // Shoulder criteria cover level, country and a confirmed side; unlike the other
            // components, no patient type is added.
            PropertyValueCollection retVal = new PropertyValueCollection();
            retVal.Add("validFor", this.AmputationLevel);
            retVal.Add("availableIn", this.CountryID, "availableInSpecific").groupName = "country";
            retVal.Add("availableIn", "all", "availableInGeneral").groupName = "country";
            if (!String.IsNullOrEmpty(this.Side) && this.SideConfirmed)
            {
                retVal.Add("side", this.Side);
            }
            return retVal;
        }
        #endregion

        #region helper methods

        protected ArrayList FindCommonStringValues(ArrayList stringValues, PropertyValuePair property)
        {
            // Collects the raw values of the pair and intersects them with the list through the
            // list overload, so that overload's null rules apply to the list. The pair itself must
            // not be null.
            ArrayList compare = new ArrayList();
            foreach (ValueItem item in property.values)
            {
                compare.Add(item.Value);
            }
            return this.FindCommonStringValues(stringValues, compare);
        }

        protected ArrayList FindCommonStringValues(PropertyValuePair property1, PropertyValuePair property2)
        {
            ArrayList compare1 = new ArrayList();
            ArrayList compare2 = new ArrayList();
            foreach (ValueItem item in property1.values)
            {
                compare1.Add(item.Value);
            }
            foreach (ValueItem item in property2.values)
            {
                compare2.Add(item.Value);
            }
            return this.FindCommonStringValues(compare1, compare2);
        }

        protected ArrayList FindCommonValues(ArrayList values, PropertyValuePair property)
        {
            ArrayList compare = new ArrayList();
            foreach (ValueItem item in property.values)
            {
                compare.Add(item.Value);
            }
            return this.FindCommonValues(values, compare);
        }

        /// <summary>
        /// The only pair overload that accepts null: a null pair becomes a null list. So one null
        /// pair returns the other pair's values, and two null pairs return null.
        /// </summary>
        protected ArrayList FindCommonValues(PropertyValuePair property1, PropertyValuePair property2)
        {
            ArrayList compare1 = null;
            ArrayList compare2 = null;
            if (property1 != null)
            {
                compare1 = new ArrayList();
                foreach (ValueItem item in property1.values)
                {
                    compare1.Add(item.Value);
                }
            }
            if (property2 != null)
            {
                compare2 = new ArrayList();
                foreach (ValueItem item in property2.values)
                {
                    compare2.Add(item.Value);
                }
            }
            return this.FindCommonValues(compare1, compare2);
        }

        protected ArrayList FindCommonValues(ArrayList values1, ArrayList values2)
        {
            // The intersection keeps the order of values1 and tests membership with
            // ArrayList.Contains, which uses Equals. A null side returns the other list instance
            // itself; both null gives null. Duplicates in values1 survive: [a, b, b] with [b, c]
            // gives [b, b].
            ArrayList retVal = new ArrayList();
            if (values1 == null && values2 == null)
            {
                return null;
            }
            if (values1 == null && values2 != null)
            {
                return values2;
            }
            if (values2 == null && values1 != null)
            {
                return values1;
            }
            foreach (object item in values1)
            {
                if (values2.Contains(item))
                {
                    retVal.Add(item);
                }
            }
            return retVal;
        }

        protected ArrayList FindCommonStringValues(ArrayList stringValues1, ArrayList stringValues2)
        {
            // Same algorithm and null rules as FindCommonValues(ArrayList, ArrayList); nothing
            // here restricts the items to strings.
            ArrayList retVal = new ArrayList();
            if (stringValues1 == null && stringValues2 == null)
            {
                return null;
            }
            if (stringValues1 == null && stringValues2 != null)
            {
                return stringValues2;
            }
            if (stringValues2 == null && stringValues1 != null)
            {
                return stringValues1;
            }
            foreach (object item in stringValues1)
            {
                if (stringValues2.Contains(item))
                {
                    retVal.Add(item);
                }
            }
            return retVal;
        }

        #endregion

        #region query methods

        protected virtual ArrayList QuerySocketAdapters()
        {
            return this.PerformAssemblyQuery(this.SocketAdapterComponentStatus, new GetAssemblyQuery(this.GetSocketAdapterQuery), "SocketAdapters", false);
        }

        protected virtual ArrayList QueryTerminalDevices()
        {
            // Only terminal devices pass a CheckWhetherQueryPossible delegate to
            // PerformAssemblyQuery, here CheckTerminalDeviceQueryPossible.
            return this.PerformAssemblyQuery(this.TerminalDeviceComponentStatus, new GetAssemblyQuery(this.GetTerminalDeviceAssemblyQuery), new CheckWhetherQueryPossible(this.CheckTerminalDeviceQueryPossible), "ConfiguredTerminalDevices", false);
        }

        /// <summary>
        /// Method for ensuring that the query parameters of a terminal device query are suitable.
        /// If not, throw an engine warning.
        /// Virtually all upper-limb subclasses will require this, as it prevents the query from pulling
        /// back unwanted terminal devices (i.e. all of them).
        /// </summary>
        /// <returns></returns>
        private bool CheckTerminalDeviceQueryPossible()
        {
            bool retVal;
            // ShowAll always allows the query and clears the "Side" warning. Otherwise an empty
            // Side blocks the query and sets the warning, while any non-empty side, confirmed or
            // not, allows it and clears the warning.
            if (this.ShowAll)
            {
                retVal = true;
                this.RemoveWarning("Side");
            }
            else
            {
                retVal = true;
                if (String.IsNullOrEmpty(this.Side))
                {
                    retVal = false;
                    this.AddWarning("Side", "Amputation side must be specified before terminal devices can be selected.");
                }
                else
                {
                    this.RemoveWarning("Side");
                }
            }
            return retVal;
        }

        protected virtual ArrayList FilterSocketAdapters(ArrayList queriedSocketAdapters)
        {
            // Socket adapters, wrists, elbows, terminal devices and structural BE parts do no
            // filtering of their own in this class. PassThroughFilter only records the count and
            // caches the list.
            return this.PassThroughFilter(this.SocketAdapterComponentStatus, queriedSocketAdapters);
        }

        protected virtual ArrayList FilterWrists(ArrayList queriedWrists)
        {
            return this.PassThroughFilter(this.WristComponentStatus, queriedWrists);
        }

        protected virtual ArrayList FilterElbows(ArrayList queriedElbows)
        {
            return this.PassThroughFilter(this.ElbowComponentStatus, queriedElbows);
        }

        protected virtual ArrayList FilterTerminalDevices(ArrayList queriedTerminalDevices)
        {
            return this.PassThroughFilter(this.TerminalDeviceComponentStatus, queriedTerminalDevices);
        }

        /// <summary>
        ///  <remarks>
        ///  This filter handles two cases:
        ///     1) No AE components are connected, just the BE components
        ///     2) AE components are connected (i.e. prosthesis crosses Elbow) so total AE clearance (material) is the same as the AE clearance specified by user
        ///  </remarks>
        /// </summary>
        /// <param name="queriedStructuralBE"></param>
        /// <returns></returns>
        protected virtual ArrayList FilterStructuralBE(ArrayList queriedStructuralBE)
        {
            return this.PassThroughFilter(this.StructuralBEComponentStatus, queriedStructuralBE);
        }

        protected virtual ArrayList FilterShoulders(ArrayList queriedShoulders)
        {
            // When no refilter is pending, the list cached by the last pass is returned and the
            // new query result is ignored. ShoulderComponentStatus must be set before this runs.
            if (!this.ShoulderComponentStatus.FilterRequired)
            {
                return this.ShoulderComponentStatus.Filtered;
            }
            // The connection filter runs against the elbow status with null as the first argument,
            // then cable-activation greying, then sorting; the recommended count is taken from the
            // sorted list.
            ArrayList retVal = this.FilterByConnections(null, this.ElbowComponentStatus, queriedShoulders);
            retVal = this.FilterShouldersForElbow(retVal);
            retVal = this.SortFilteredAssemblies(retVal);
            this.ShoulderComponentStatus.RecommendedCount = this.GetRecommendedAssembliesCount(retVal);
            // Clearing FilterRequired lets later passes reuse Filtered, and PopulationRequired
            // marks the shoulder row for population.
            this.ShoulderComponentStatus.FilterRequired = false;
            this.ShoulderComponentStatus.PopulationRequired = true;
            this.ShoulderComponentStatus.Filtered = retVal;
            return retVal;
        }
        protected virtual ArrayList FilterShouldersForElbow(ArrayList assemblies)
        {
            // Does nothing unless an elbow is selected and that elbow's cableActivated is true.
            // Shoulders are never removed: incompatible ones get esGreyed-physical set to true in
            // place. A shoulder without compatibleWithCableActivation counts as compatible.
            if (assemblies != null && this.ElbowComponentStatus != null && this.ElbowComponentStatus.CurrentAssembly != null)
            {
                bool elbowIsCableActivated = false;
                if (this.ElbowComponentStatus.CurrentAssembly.AssemblyProperties.propertyExists("cableActivated"))
                {
                    elbowIsCableActivated = (bool)this.ElbowComponentStatus.CurrentAssembly.AssemblyProperties["cableActivated"].getFirstValueOrDefault(false);
                }
                if (elbowIsCableActivated)
                {
                    bool compatible;
                    foreach (OBAssembly oba in assemblies)
                    {
                        compatible = true;
                        if (oba.AssemblyProperties.propertyExists("compatibleWithCableActivation"))
                        {
                            compatible = (bool)oba.AssemblyProperties["compatibleWithCableActivation"].getFirstValueOrDefault(false);
                        }
                        if (!compatible)
                        {
                            if (oba.AssemblyProperties.propertyExists("esGreyed-physical"))
                            {
                                oba.AssemblyProperties["esGreyed-physical"].value = true;
                            }
                            else
                            {
                                oba.AssemblyProperties.Add("esGreyed-physical", true);
                            }
                        }
                    }
                }
            }
            return assemblies;
        }

        protected virtual ArrayList FilterElbowsForShoulder(ArrayList assemblies)
        {
            // Mirrors FilterShouldersForElbow. It acts only when the current shoulder reports
            // compatibleWithCableActivation as false (a missing property counts as true). Every
            // cable-activated elbow is then marked esGreyed-physical and left in the list.
            if (assemblies != null && this.ShoulderComponentStatus != null && this.ShoulderComponentStatus.CurrentAssembly != null)
            {
                bool shoulderIsCableCompatible = true;
                if (this.ShoulderComponentStatus.CurrentAssembly.AssemblyProperties.propertyExists("compatibleWithCableActivation"))
                {
                    shoulderIsCableCompatible = (bool)this.ShoulderComponentStatus.CurrentAssembly.AssemblyProperties["compatibleWithCableActivation"].getFirstValueOrDefault(true);
                }
                if (!shoulderIsCableCompatible)
                {
                    bool elbowIsCableActivated;
                    foreach (OBAssembly oba in assemblies)
                    {
                        elbowIsCableActivated = false;
                        if (oba.AssemblyProperties.propertyExists("cableActivated"))
                        {
                            elbowIsCableActivated = (bool)oba.AssemblyProperties["cableActivated"].getFirstValueOrDefault(false);
                        }
                        if (elbowIsCableActivated)
                        {
                            if (oba.AssemblyProperties.propertyExists("esGreyed-physical"))
                            {
                                oba.AssemblyProperties["esGreyed-physical"].value = true;
                            }
                            else
                            {
                                oba.AssemblyProperties.Add("esGreyed-physical", true);
                            }
                        }
                    }
                }
            }
            return assemblies;
        }

        protected virtual ArrayList PerformDirectClearanceFilterForAssemblies(ComponentStatus component, ArrayList assembliesToFilter, bool aboveRotationPoint, double clearanceAvailable, double minSystemHeight, double maxSystemHeight, ArrayList componentsForClearanceCheck, bool respectExistingFilter)
        {
            double socketComfortSysHeights = 0;
            double socketComfortSysHeightsMax = 0;
            // Socket comfort heights are counted only when aboveRotationPoint matches IsAE, that
            // is above the rotation point on an AE build or below it otherwise. Example: IsAE
            // false with aboveRotationPoint true passes zeros to the overload.
            if ((aboveRotationPoint && this.IsAE) || (!aboveRotationPoint && !this.IsAE))
            {
                socketComfortSysHeights = this.GetSocketComfortSystemHeight();
                socketComfortSysHeightsMax = this.GetSocketComfortSystemHeightMax();
            }
            return this.PerformDirectClearanceFilterForAssemblies(component, assembliesToFilter, aboveRotationPoint, clearanceAvailable, minSystemHeight, maxSystemHeight, socketComfortSysHeights, socketComfortSysHeightsMax, componentsForClearanceCheck, respectExistingFilter);
        }

        /// <summary>
        /// Returns true when clearance checks are off, when the two articles are the same object,
        /// when either lacks systemHeight, or when any height is not above -999. Otherwise the
        /// terminal device height is recomputed with the alternative hand and tested against the BE
        /// clearance. On success the assembly is changed in place, so this is not a read-only
        /// check.
        /// </summary>
        protected bool CheckAlternativeHandValidForClearance(PropertyValueCollection replaceableHandArticle, PropertyValueCollection alternativeHandArticle, OBAssembly terminalDeviceAssembly) // returns whether alternative hand is valid for the line of clearance
        {
            bool retVal = true;
            if (this.AllowClearanceChecks)
            {
                if (replaceableHandArticle != alternativeHandArticle && replaceableHandArticle.propertyExists("systemHeight") && alternativeHandArticle.propertyExists("systemHeight"))
                {
                    // starting typical behaviour
                    double initialTDSysHeight = (double)terminalDeviceAssembly.AssemblyProperties["systemHeight"].getFirstValueOrDefault(-999.0);
                    double replaceableTDSysHeight = (double)replaceableHandArticle["systemHeight"].getFirstValueOrDefault(-999.0);
                    double alternativeTDSysHeight = (double)alternativeHandArticle["systemHeight"].getFirstValueOrDefault(-999.0);
                    if (initialTDSysHeight > -999 && replaceableTDSysHeight > -999 && alternativeTDSysHeight > -999)
                    {
                        // Example: an assembly of 150, a replaced hand of 90 and an alternative of
                        // 100 give a new height of 160.
                        double newSysHeight = (initialTDSysHeight - replaceableTDSysHeight) + alternativeTDSysHeight;

                        //below is the same check as performed on terminal device
                        bool aboveRotationPoint = this.CheckAllOtherComponentsInSectionSpecified(this.TerminalDeviceComponentStatus, this.BEComponents);
                        double beSysHeightsMin = this.BESystemHeightMin;
                        double beSysHeightsMax = this.BESystemHeightMax;
                        // The BE sums are passed by reference to
                        // CorrectSystemHeightsForRemovedAssembly together with the current
                        // terminal device, so the values used below are whatever that call leaves
                        // in them.
                        this.CorrectSystemHeightsForRemovedAssembly(terminalDeviceAssembly, false, ref beSysHeightsMin, ref beSysHeightsMax);
                        double comfortSysHeight = 0;
                        double comfortSysHeightMax = 0;
                        // Socket comfort heights belong in this check only on a non-AE build.
                        if (!this.IsAE)
                        {
                            comfortSysHeight = this.GetSocketComfortSystemHeight();
                            comfortSysHeightMax = this.GetSocketComfortSystemHeightMax();
                        }
                        // Example: BE clearance 300, BE sums 200 to 220 and comfort 0 give a
                        // clearance of 80 and a roomToSpare of 100. The new height is passed as
                        // both the minimum and the maximum.
                        double clearance = this.BEAvailableClearance - beSysHeightsMax - comfortSysHeightMax;
                        double roomToSpare = this.BEAvailableClearance - beSysHeightsMin - comfortSysHeight;
                        retVal = this.CheckAssemblyFitsInClearance(newSysHeight, newSysHeight, clearance, roomToSpare, aboveRotationPoint);

                        // if valid replace hand in terminal device
                        if (retVal && replaceableHandArticle != null && alternativeHandArticle != null) //only do following if doing "typical behaviour" and not when only checking for suitable hands i.e. when no TD is in build
                        {
                            // The alternative takes the replaced hand's position in Contents, so
                            // component order is kept. It is tagged with the replaced element's ID
                            // under ArticleDynamicallyReplaced and given a componentTypeName if it
                            // has none.
                            int index = terminalDeviceAssembly.Contents.IndexOf(replaceableHandArticle);
                            terminalDeviceAssembly.Contents.Remove(replaceableHandArticle);
                            terminalDeviceAssembly.Contents.Insert(index, alternativeHandArticle);
                            if (alternativeHandArticle.propertyExists("ArticleDynamicallyReplaced"))
                            {
                                alternativeHandArticle["ArticleDynamicallyReplaced"].firstValue = replaceableHandArticle.ElementID;
                            }
                            else
                            {
                                alternativeHandArticle.Add("ArticleDynamicallyReplaced", replaceableHandArticle.ElementID);
                            }
                            if (!alternativeHandArticle.propertyExists("componentTypeName"))
                            {
                                alternativeHandArticle.Add("componentTypeName", "Terminal Devices");
                            }
                            // The assembly's own systemHeight is updated, so later clearance sums
                            // use the new hand's height.
                            if (terminalDeviceAssembly.AssemblyProperties.propertyExists("systemHeight"))
                            {
                                terminalDeviceAssembly.AssemblyProperties["systemHeight"].firstValue = newSysHeight;
                            }
                        }
                    }
                }
            }
            else   // clearance checks not possible
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Detects whether there are superceeds this patient qualifies for
        /// If so, returns those superceeds otherwise returns an empty list
        /// </summary>
        /// <returns></returns>
        protected ArrayList GetAlternativeHands(PropertyValueCollection replaceableHand)
        {
            // Looks up every terminal device article that shares the replaceable hand's
            // orderFormAlternativesBase value, fetching the properties the terminal device status
            // requires of its contents. A null hand, a hand without that property, or no matches
            // give an empty list.
            ArrayList retVal = new ArrayList();
            PropertyValueCollection orderFormAlternativesbaseSearchCriteria = new PropertyValueCollection();
            PropertyValueCollection rerequiredProperties = new PropertyValueCollection();
            if (replaceableHand != null && replaceableHand.propertyExists("orderFormAlternativesBase"))
            {
                orderFormAlternativesbaseSearchCriteria.Add("orderFormAlternativesBase", replaceableHand["orderFormAlternativesBase"].getFirstValueOrDefault(""));
                rerequiredProperties = this.TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Clone();
                OSArticleQueryResultSet orderFormAlternativesQuery = this.OSHandler.Engine.performQuery(orderFormAlternativesbaseSearchCriteria, rerequiredProperties, "Upper Limb Prosthesis", "Terminal Devices");
                if (orderFormAlternativesQuery.ResultCount > 0)
                {
                    retVal = orderFormAlternativesQuery.QueriedArticles;
                }
            }
            return retVal;
        }

        protected bool CheckAlternativeHandValidForSize(PropertyValueCollection alternativeHandArticle)
        {
            // With checks on, a null article fails and an article missing either bound passes;
            // otherwise HandCirc 0 passes, or HandCirc must lie within the inclusive range. With
            // checks off, every article passes. Example: min 170 and max 200 accept 170 and 200
            // but reject 201; 0 and 600 are the defaults passed to getFirstValueOrDefault.
            bool retVal = false;
            if (this.AllowClearanceChecks)
            {
                if (alternativeHandArticle != null)
                {
                    if (alternativeHandArticle.propertyExists("minHandCirc") && alternativeHandArticle.propertyExists("maxHandCirc"))
                    {
                        int min = (int)alternativeHandArticle["minHandCirc"].getFirstValueOrDefault(0);
                        int max = (int)alternativeHandArticle["maxHandCirc"].getFirstValueOrDefault(600);
                        if (this.HandCirc == 0 || (this.HandCirc >= min && this.HandCirc <= max))
                        {
                            retVal = true;
                        }
                    }
                    else
                    {
                        retVal = true;
                    }
                }
            }
            else   // clearance checks not possible
            {
                retVal = true;
            }
            return retVal;
        }

        protected ArrayList PassThroughFilter(ComponentStatus whichComponent, ArrayList queriedItems)
        {
            // A null status gets the list straight back. If no refilter is pending, the cached
            // Filtered list is returned instead of queriedItems. Otherwise the list is cached
            // unchanged, its recommended count stored, the filter flag cleared and the row marked
            // for population.
            if (whichComponent == null)
            {
                return queriedItems;
            }
            if (!whichComponent.FilterRequired)
            {
                return whichComponent.Filtered;
            }
            ArrayList retVal = queriedItems;
            whichComponent.RecommendedCount = this.GetRecommendedAssembliesCount(retVal);
            whichComponent.FilterRequired = false;
            whichComponent.PopulationRequired = true;
            whichComponent.Filtered = queriedItems;
            return retVal;

        }

        protected ArrayList GetAlternativeConnectingPieces(PropertyValueCollection replaceableConnectingPiece)
        {
            // Same lookup as GetAlternativeHands but in the "Connecting Pieces" category; the
            // required properties are still cloned from the terminal device status.
            ArrayList retVal = new ArrayList();
            PropertyValueCollection orderFormAlternativesbaseSearchCriteria = new PropertyValueCollection();
            PropertyValueCollection rerequiredProperties = new PropertyValueCollection();
            if (replaceableConnectingPiece != null && replaceableConnectingPiece.propertyExists("orderFormAlternativesBase"))
            {
                orderFormAlternativesbaseSearchCriteria.Add("orderFormAlternativesBase", replaceableConnectingPiece["orderFormAlternativesBase"].getFirstValueOrDefault(""));
                rerequiredProperties = this.TerminalDeviceComponentStatus.AdditionalAssemblyContentsRequiredProperties.Clone();
                OSArticleQueryResultSet orderFormAlternativesQuery = this.OSHandler.Engine.performQuery(orderFormAlternativesbaseSearchCriteria, rerequiredProperties, "Upper Limb Prosthesis", "Connecting Pieces");
                if (orderFormAlternativesQuery.ResultCount > 0)
                {
                    retVal = orderFormAlternativesQuery.QueriedArticles;
                }
            }
            return retVal;
        }

        protected virtual ArrayList FilterOutMutuallyExclusive(ComponentStatus sourceComponent, ArrayList assemblies)
        {
            ArrayList retVal = new ArrayList();
            ArrayList filtered = new ArrayList();
            foreach (OBAssembly assembly in assemblies)
            {
                bool foundMutex = false;
                if (assembly.AssemblyProperties.propertyExists("mutex"))
                {
                    // Null and DBNull mutex values are skipped. Each remaining value is compared
                    // with the mutex values of every other component's current assembly, and the
                    // first hit ends both loops.
                    foreach (ValueItem mutexInformation in assembly.AssemblyProperties["mutex"].values)
                    {
                        if (mutexInformation.Value != null && mutexInformation.Value != DBNull.Value)
                        {
                            string mutexToCheck = (string)mutexInformation.Value;
                            foreach (ComponentStatus comparisonStatus in this.AllComponentsStatus)
                            {
                                // Skipping the source component keeps an option from conflicting
                                // with the current selection of its own row.
                                if (comparisonStatus != sourceComponent)
                                {
                                    OBAssembly comparison = comparisonStatus.CurrentAssembly;
                                    if (comparison != null && comparison.AssemblyProperties != null && comparison.AssemblyProperties.propertyExists("mutex") && comparison.AssemblyProperties["mutex"].ContainsValue(mutexToCheck))
                                    {
                                        foundMutex = true;
                                        break;
                                    }
                                }
                            }
                            if (foundMutex)
                            {
                                break;
                            }
                        }
                    }
                }
                // Example: a wrist with mutex "X", while the selected elbow also carries "X", is
                // moved after all non-conflicting wrists and greyed.
                if (foundMutex)
                {
                    filtered.Add(assembly);
                }
                else
                {
                    this.AddFilterProperty(assembly.AssemblyProperties, "esGreyed-general", false, false);
                    retVal.Add(assembly);
                }
            }
            // Conflicting assemblies are appended after the clear ones, each group keeping its
            // original order, so nothing is dropped.
            foreach (OBAssembly assembly in filtered)
            {
                this.AddFilterProperty(assembly.AssemblyProperties, "esGreyed-general", true, false);
                retVal.Add(assembly);
            }
            return retVal;
        }

        protected virtual ArrayList FilterByProsthesisContents(ComponentStatus sourceComponent, ArrayList assemblies)
        {
            ArrayList retVal = new ArrayList();
            ArrayList filteredOutAssemblies = new ArrayList();
            Hashtable doppelgangerKeys = new Hashtable();
            // The hook sorts the input into passing assemblies (retVal) and filtered-out ones. In
            // this class the hook adds nothing to either list, so the result is empty unless a
            // subclass fills them.
            this.CheckAssembliesAgainstProsthesisContents(sourceComponent, assemblies, retVal, filteredOutAssemblies, doppelgangerKeys);
            foreach (OBAssembly assembly in retVal)
            {
                // Passing assemblies get esGreyed-prosthesisContents set to false, and each
                // non-empty doppelgangerKey they carry is recorded once in the table.
                if (assembly.AssemblyProperties.propertyExists("esGreyed-prosthesisContents"))
                {
                    assembly.AssemblyProperties["esGreyed-prosthesisContents"].value = false;
                }
                else
                {
                    assembly.AssemblyProperties.Add("esGreyed-prosthesisContents", false);
                }

                if (assembly.AssemblyProperties.propertyExists("doppelgangerKey"))
                {
                    string key = (string)assembly.AssemblyProperties["doppelgangerKey"].getFirstValueOrDefault("");
                    if (key.Length > 0 && !doppelgangerKeys.ContainsKey(key))
                    {
                        doppelgangerKeys.Add(key, key);
                    }
                }
            }
            //Add in the filtered out items. This is done after the supplied items are added in - after the currently
            //unused doppelganger management - to make sure that any doppelgangers are being managed empropoperly.
            foreach (Object item in filteredOutAssemblies)
            {
                // Filtered-out assemblies are greyed and appended after the passing ones. Any
                // whose non-empty doppelgangerKey is already in the table, whether from a passing
                // assembly or from the hook, is left out. Example: a greyed item keyed "k" is
                // dropped when a passing item also has "k".
                OBAssembly assembly = (OBAssembly)item;
                if (assembly.AssemblyProperties.propertyExists("esGreyed-prosthesisContents"))
                {
                    assembly.AssemblyProperties["esGreyed-prosthesisContents"].value = true;
                }
                else
                {
                    assembly.AssemblyProperties.Add("esGreyed-prosthesisContents", true);
                }
                if (assembly.AssemblyProperties.propertyExists("doppelgangerKey"))
                {
                    string key = (string)assembly.AssemblyProperties["doppelgangerKey"].getFirstValueOrDefault("");
                    if (key.Length > 0)
                    {
                        if (!doppelgangerKeys.ContainsKey(key))
                        {
                            retVal.Add(item); //add if we don't currently have a doppelganger, otherwise we should omit
                        }
                    }
                    else
                    {
                        retVal.Add(item);
                    }
                }
                else
                {
                    retVal.Add(item);
                }
            }
            return retVal;
        }

        protected override List<RefreshComponent> GetRefreshMethods()
        {
            // The socket adapter refresh is placed after the base entries in the returned list.
            List<RefreshComponent> retVal = base.GetRefreshMethods();
            retVal.Add(this.RefreshSocketAdapters);
            return retVal;
        }

        protected override void RefreshComponentFilters()
        {
            // After the base runs, every existing upper limb row is forced to refilter from its
            // cached Queried list without a new query, in the order terminal device, wrist,
            // structural BE, elbow, shoulder. Socket adapters are not refiltered here.
            base.RefreshComponentFilters();


            if (this.TerminalDeviceComponentStatus != null)
            {
                this.TerminalDeviceComponentStatus.FilterRequired = true;
                this.FilterTerminalDevices(this.TerminalDeviceComponentStatus.Queried);
            }
            if (this.WristComponentStatus != null)
            {
                this.WristComponentStatus.FilterRequired = true;
                this.FilterWrists(this.WristComponentStatus.Queried);
            }
            if (this.StructuralBEComponentStatus != null)
            {
                this.StructuralBEComponentStatus.FilterRequired = true;
                this.FilterStructuralBE(this.StructuralBEComponentStatus.Queried);
            }
            if (this.ElbowComponentStatus != null)
            {
                this.ElbowComponentStatus.FilterRequired = true;
                this.FilterElbows(this.ElbowComponentStatus.Queried);
            }
            if (this.ShoulderComponentStatus != null)
            {
                this.ShoulderComponentStatus.FilterRequired = true;
                this.FilterShoulders(this.ShoulderComponentStatus.Queried);
            }
        }

        protected override void UpdateMiscellaneousArticles()
        {
            PropertyValueCollection criteria = new PropertyValueCollection();
            // MiscellaneousArticles is rebuilt from scratch each time and stays null if neither a
            // harness nor a vacuum tube is found.
            this.MiscellaneousArticles = null;
            criteria.Add("type", "harness");
            criteria.Add("validFor", this.AmputationLevel);
            PropertyValueCollection requiredProperties = new PropertyValueCollection();
            requiredProperties.Add("articleNumber");
            requiredProperties.Add("orderFormAlternativesBase");
            requiredProperties.Add("extraQueryCode");
            requiredProperties.Add("catalogueCode");
            requiredProperties.Add("type");
            OSArticleQueryResultSet queriedHarnesses = this.OSHandler.Engine.performQuery(criteria, requiredProperties, "Upper Limb Prosthesis", "Connecting Pieces");
            if (queriedHarnesses.ResultCount > 0)
            {
                this.MiscellaneousArticles = new ArrayList();
                // Only the first harness result is used. Its InitialQuantity is set from
                // HarnessDefaultQuantity, overwriting any value it already had.
                PropertyValueCollection harness = (PropertyValueCollection)queriedHarnesses.QueriedArticles[0];
                if (!harness.propertyExists("componentTypeName"))
                {
                    harness.Add("componentTypeName", "Connecting Pieces");
                }
                if (harness.propertyExists("InitialQuantity"))
                {
                    harness["InitialQuantity"].firstValue = this.HarnessDefaultQuantity;
                }
                else
                {
                    harness.Add("InitialQuantity", this.HarnessDefaultQuantity);
                }

                this.MiscellaneousArticles.Add(harness);
            }

            //vacuum tube currently left to existing methods through refreshsocketadapters
            this.UpdateSocketArticle();
            // A vacuum tube is looked up only when no liner is named. The same requiredProperties
            // collection is reused with "size" added.
            if (String.IsNullOrEmpty(this.LinerName))
            {
                requiredProperties.Add("size");
                criteria = new PropertyValueCollection();
                criteria.Add("type", "vacuumTube");
                criteria.Add("validFor", this.AmputationLevel);
                queriedHarnesses = this.OSHandler.Engine.performQuery(criteria, requiredProperties, "Upper Limb Prosthesis", "Connecting Pieces");
                if (queriedHarnesses.ResultCount > 0)
                {
                    if (this.MiscellaneousArticles == null)
                    {
                        this.MiscellaneousArticles = new ArrayList();
                    }
                    // The first vacuum tube found is added after the harness, with its quantity
                    // taken from VacuumTubeDefaultQuantity.
                    PropertyValueCollection harness = (PropertyValueCollection)queriedHarnesses.QueriedArticles[0];
                    if (!harness.propertyExists("componentTypeName"))
                    {
                        harness.Add("componentTypeName", "Connecting Pieces");
                    }
                    if (harness.propertyExists("InitialQuantity"))
                    {
                        harness["InitialQuantity"].firstValue = this.VacuumTubeDefaultQuantity;
                    }
                    else
                    {
                        harness.Add("InitialQuantity", this.VacuumTubeDefaultQuantity);
                    }

                    this.MiscellaneousArticles.Add(harness);
                }
            }
        }

        protected virtual int HarnessDefaultQuantity
        {
            get
            {
                // Children get no harness by default (quantity 0); everyone else gets 1.
                if (this.PatientType == PatientType.Child)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }

        protected virtual int VacuumTubeDefaultQuantity
        {
            get
            {
                // Vacuum tubes default to a quantity of 0 in this class.
                return 0;
            }
        }

        protected virtual void RefreshSocketAdapters()
        {
            // Each refresh method queries and then filters. The filter stores its result in the
            // component status, so the returned list is discarded.
            ArrayList queriedSocketAdapters = this.QuerySocketAdapters();
            this.FilterSocketAdapters(queriedSocketAdapters);
        }

        protected virtual void RefreshWrists()
        {
            ArrayList queriedWrists = this.QueryWrists();
            this.FilterWrists(queriedWrists);
            if (this.WristComponentStatus != null)
            {
                // AllowNone is set after filtering, from AllowNoWrist, which is true in this
                // class.
                this.WristComponentStatus.AllowNone = this.AllowNoWrist;
            }
        }

        protected virtual bool AllowNoWrist
        {
            get { return true; }
        }

        protected virtual void RefreshTerminalDevices()
        {
            ArrayList queriedTerminalDevices = this.QueryTerminalDevices();
            this.FilterTerminalDevices(queriedTerminalDevices);
        }

        protected virtual void RefreshElbows()
        {
            ArrayList queriedElbows = this.QueryElbows();
            this.FilterElbows(queriedElbows);
        }

        protected virtual void RefreshStructuralBE()
        {
            ArrayList queriedStructuralBE = this.QueryStructuralBE();
            this.FilterStructuralBE(queriedStructuralBE);
        }

        protected virtual void RefreshShoulders()
        {
            ArrayList queriedShoulders = this.QueryShoulders();
            this.FilterShoulders(queriedShoulders);
        }

        protected virtual ArrayList QueryStructuralBE()
        {
            return this.PerformAssemblyQuery(this.StructuralBEComponentStatus, new GetAssemblyQuery(this.GetStructuralBEAssemblyQuery), "Structural BE", false);
        }

        protected virtual ArrayList QueryWrists()
        {
            return this.PerformAssemblyQuery(this.WristComponentStatus, new GetAssemblyQuery(this.GetWristAssemblyQuery), "ConfiguredWrists", false);
        }

        protected virtual ArrayList QueryShoulders()
        {
            return this.PerformAssemblyQuery(this.ShoulderComponentStatus, new GetAssemblyQuery(this.GetShoulderAssemblyQuery), "ConfiguredShoulders", false);
        }

        /// <summary>
        /// Selects previously selected components that may now be invalid based on build constraints
        /// </summary>
        protected override void SelectComponents()
        {
            // After the base, elbow, wrist, terminal device and shoulder are re-selected in that
            // order, while the socket adapter gets a default selection instead of a re-selection.
            base.SelectComponents();

            this.ReSelectComponent(this.ElbowComponentStatus);
            this.ReSelectComponent(this.WristComponentStatus);
            this.ReSelectComponent(this.TerminalDeviceComponentStatus);
            this.ReSelectComponent(this.ShoulderComponentStatus);
            this.SelectDefaultForComponent(this.SocketAdapterComponentStatus);
        }

        /// <summary>
        /// Automatically selects default components, where defaults have been defined
        /// </summary>
        public override void SelectDefaults(bool overrideAllUserSelections)
        {
            // Without a confirmed side, nothing is selected at all, not even the base defaults.
            // With one, the socket adapter default is chosen before the base defaults, and
            // overrideAllUserSelections is forwarded only to the base.
            if (this.SideConfirmed)
            {
                this.SelectDefaultForComponent(this.SocketAdapterComponentStatus);
                base.SelectDefaults(overrideAllUserSelections);
            }
        }

        #endregion

        protected override void SaveQueriedState()
        {
            // Records the values that SetDirtyFlags compares against on its next pass, then clears
            // both clearance-changed flags. A null status leaves its previous snapshot untouched.
            base.SaveQueriedState();
            if (this.WristComponentStatus != null)
            {
                this.QueriedWrist = this.WristComponentStatus.CurrentAssembly;
            }
            if (this.TerminalDeviceComponentStatus != null)
            {
                this.QueriedTerminalDevice = this.TerminalDeviceComponentStatus.CurrentAssembly;
            }
            this.QueriedHandCirc = this.HandCirc;
            this.QueriedMiddleFingerLength = this.MiddleFingerLength;
            this.QueriedSide = this.Side;
            this.QueriedSideConfirmed = this.SideConfirmed;
            this.QueriedPatientType = this.PatientType;
            this.QueriedSkinTone = this.SkinTone;
            if (this.StructuralBEComponentStatus != null)
            {
                this.QueriedStructuralBE = this.StructuralBEComponentStatus.CurrentAssembly;
            }
            if (this.ShoulderComponentStatus != null)
            {
                this.queriedShoulder = this.ShoulderComponentStatus.CurrentAssembly;
            }
            if (this.ElbowComponentStatus != null)
            {
                this.QueriedElbow = this.ElbowComponentStatus.CurrentAssembly;
            }
            this.QueriedBEAvailableClearance = this.BEAvailableClearance;
            this.QueriedAEAvailableClearance = this.AEAvailableClearance;
            this.BEClearanceChanged = false;
            this.AEClearanceChanged = false;
        }
        protected int QueriedSkinTone
        {
            get { return queriedSkinTone; }
            set { queriedSkinTone = value; }
        }

        protected virtual void OnPopulateElbows(PopulateComponentRowEventArgs e)
        {
            if (PopulateElbows != null)
            {
				this.PopulateElbows(this, e);
			}
		}
        protected virtual void OnPopulateWrists(PopulateComponentRowEventArgs e)
        {
            if (PopulateWrists != null)
            {
				this.PopulateWrists(this, e);
			}
		}
        protected virtual void OnPopulateTerminalDevices(PopulateComponentRowEventArgs e)
        {
            if (PopulateTerminalDevices != null)
            {
				this.PopulateTerminalDevices(this, e);
			}
		}
        protected virtual void OnPopulateStructuralBE(PopulateComponentRowEventArgs e)
        {
            if (PopulateStructuralBE != null)
            {
                this.PopulateStructuralBE(this, e);
			}
		}
        protected virtual void OnPopulateShoulders(PopulateComponentRowEventArgs e)
        {
            if (PopulateShoulders != null)
            {
				this.PopulateShoulders(this, e);
			}
		}

        public virtual PropertyValueCollection GetTerminalDeviceFilterCriteria()
        {
            // Returns a new empty collection on each call.
            PropertyValueCollection retVal = new PropertyValueCollection();
            return retVal;
        }

        public virtual bool SelectShoulder(string assemblyName)
        {
            // Each selector passes the same category string and required-properties method that
            // the matching query uses.
            return this.SelectAssemblyWithName(this.ShoulderComponentStatus, "ConfiguredShoulders", assemblyName, new GetPropertyValueCollection(this.GetShoulderRequiredProperties), true);
        }
        public virtual bool SelectElbow(string assemblyName)
        {
            return this.SelectAssemblyWithName(this.ElbowComponentStatus, "ConfiguredElbows", assemblyName, new GetPropertyValueCollection(this.GetElbowRequiredProperties), true);
        }
        public virtual bool SelectStructuralBE(string assemblyName)
        {
            return this.SelectAssemblyWithName(this.StructuralBEComponentStatus, "Structural BE", assemblyName, new GetPropertyValueCollection(this.GetStructuralBERequiredProperties), true);
        }
        public virtual bool SelectWrist(string assemblyName)
        {
            return this.SelectAssemblyWithName(this.WristComponentStatus, "ConfiguredWrists", assemblyName, new GetPropertyValueCollection(this.GetWristRequiredProperties), true);
        }
        public virtual bool SelectTerminalDevice(string assemblyName)
        {
            return this.SelectAssemblyWithName(this.TerminalDeviceComponentStatus, "ConfiguredTerminalDevices", assemblyName, new GetPropertyValueCollection(this.GetTerminalDeviceRequiredProperties), true);
        }
        public virtual bool SelectSocketAdapter(string assemblyName)
        {
            return this.SelectAssemblyWithName(this.SocketAdapterComponentStatus, "SocketAdapters", assemblyName, new GetPropertyValueCollection(this.GetSocketAdapterRequiredProperties), true);
        }

        public override string ShowWorking()
        {
            // Lists the AE and BE clearances, the base working text, the AE and BE system height
            // ranges and the initial down connector, in that order.
            String workingStr = "";
            workingStr = "AE Space Available: " + this.AEAvailableClearance + "\tBE Space Available: " + this.BEAvailableClearance;
            workingStr += Environment.NewLine + Environment.NewLine;
            workingStr += base.ShowWorking();
            workingStr += Environment.NewLine + Environment.NewLine;

            workingStr += "AE System Height: " + this.AESystemHeightMin + "-" + this.AESystemHeightMax +
                "\tBE System Height: " + this.BESystemHeightMin + "-" + this.BESystemHeightMax;

            PropertyValuePair initialDownConnector = this.GetInitialDownConnector();
            if (initialDownConnector == null)
            {
                workingStr += "\nInitial Down Connector: <null>";
            }
            else
            {
                workingStr += "\nInitial Down Connector: " + initialDownConnector.getFirstValueOrDefault("");
            }
            return workingStr;
        }

        #region properties

        public ComponentStatus SocketAdapterComponentStatus
        {
            get { return socketAdapterComponentStatus; }
            set { socketAdapterComponentStatus = value; }
        }

        public ComponentStatus ElbowComponentStatus
        {
            get { return elbowComponentStatus; }
            set { elbowComponentStatus = value; }
        }

        public ComponentStatus ShoulderComponentStatus
        {
            get { return shoulderComponentStatus; }
            set { shoulderComponentStatus = value; }
        }

        public ComponentStatus WristComponentStatus
        {
            get { return wristComponentStatus; }
            set { wristComponentStatus = value; }
        }

        public ComponentStatus TerminalDeviceComponentStatus
        {
            get { return terminalDeviceComponentStatus; }
            set { terminalDeviceComponentStatus = value; }
        }

        public ComponentStatus StructuralBEComponentStatus
        {
            get { return structuralBEComponentStatus; }
            set { structuralBEComponentStatus = value; }
        }

        public int MiddleFingerLength
        {
            get { return this.middleFingerLength; }
            set { this.middleFingerLength = value; }
        }

        public int HandCirc
        {
            get { return this.handCirc; }
            set { this.handCirc = value; }
        }
        public int SkinTone
        {
            get { return skinTone; }
            set { skinTone = value; }
        }

        public PatientType PatientType
        {
            get { return this.patientType; }
            set { this.patientType = value; }
        }

        public double FinalSelectedHandSize
        {
            get { return finalSelectedHandSize; }
            set { finalSelectedHandSize = value; }
        }

        public override bool AllowClearanceChecks
        {
            get
            {
                bool retVal = true;
                //General checks:
                retVal = (this.BEAvailableClearance > 0) && (!this.IsAE || this.AEAvailableClearance > 0);
                return retVal;
            }
        }

        #endregion

        #region variables for remembering state

        protected int QueriedMiddleFingerLength
        {
            get { return queriedMiddleFingerLength; }
            set { queriedMiddleFingerLength = value; }
        }

        protected int QueriedHandCirc
        {
            get { return queriedHandCirc; }
            set { queriedHandCirc = value; }
        }

        protected PatientType QueriedPatientType
        {
            get { return queriedPatientType; }
            set { queriedPatientType = value; }
        }

        #endregion

        #region required implementations

        public override string OSProductName
        {
            get { return "Upper Limb Prosthesis"; }
        }

        protected override bool ComponentsDirty
        {
            get
            {
                // Only the elbow, wrist, terminal device and structural BE statuses are consulted;
                // shoulder and socket adapter dirtiness never make this true.
                return (this.ElbowComponentStatus != null && this.ElbowComponentStatus.IsDirty)
                    || (this.WristComponentStatus != null && this.WristComponentStatus.IsDirty)
                    || (this.TerminalDeviceComponentStatus != null && this.TerminalDeviceComponentStatus.IsDirty)
                    || (this.StructuralBEComponentStatus != null && this.StructuralBEComponentStatus.IsDirty);
            }
        }
        #endregion

        #region property accessors

        protected OBAssembly QueriedTerminalDevice
        {
            get { return queriedTerminalDevice; }
            set { queriedTerminalDevice = value; }
        }
        protected OBAssembly QueriedShoulder
        {
            get { return queriedShoulder; }
            set { queriedShoulder = value; }
        }
        protected OBAssembly QueriedWrist
        {
            get { return queriedWrist; }
            set { queriedWrist = value; }
        }
        protected OBAssembly QueriedStructuralBE
        {
            get { return queriedStructuralBE; }
            set { queriedStructuralBE = value; }
        }
        protected OBAssembly QueriedElbow
        {
            get { return queriedElbow; }
            set { queriedElbow = value; }
        }
        protected ArrayList AEComponents
        {
            get { return this.aeComponents; }
            set { this.aeComponents = value; }
        }
        protected ArrayList BEComponents
        {
            get { return this.beComponents; }
            set { this.beComponents = value; }
        }
        protected bool BuildConnectsAE
        {
            get { return this.buildConnectsAE; }
            set { this.buildConnectsAE = value; }
        }
        protected bool BuildConnectsBE
        {
            get { return this.buildConnectsBE; }
            set { this.buildConnectsBE = value; }
        }

        public double AEAvailableClearance
        {
            get { return this.aeAvailableClearance; }
            set { this.aeAvailableClearance = value; }
        }
        protected virtual double AEAvailableClearanceNet
        {
            // The net values subtract the same adjustments that the system height sums add.
            // Example: an AE clearance of 300 with adjustments of 65 leaves 235.
            get { return this.AEAvailableClearance - this.AEClearanceAdjustments; }
        }
        protected virtual double BEAvailableClearanceNet
        {
            get { return this.BEAvailableClearance - this.BEClearanceAdjustments; }
        }
        public double BEAvailableClearance
        {
            get { return this.beAvailableClearance; }
            set { this.beAvailableClearance = value; }
        }

        protected double QueriedAEAvailableClearance
        {
            get { return queriedAEAvailableClearance; }
            set { queriedAEAvailableClearance = value; }
        }
        protected double QueriedElbowDisplacement
        {
            get { return queriedElbowDisplacement; }
            set { queriedElbowDisplacement = value; }
        }
        protected double QueriedBEAvailableClearance
        {
            get { return queriedBEAvailableClearance; }
            set { queriedBEAvailableClearance = value; }
        }
        protected bool AEClearanceChanged
        {
            get { return this.aeClearanceChanged; }
            set { this.aeClearanceChanged = value; }
        }
        protected bool BEClearanceChanged
        {
            get { return this.beClearanceChanged; }
            set { this.beClearanceChanged = value; }
        }

        public double AEClearanceRemaining
        {
            // Both remaining-clearance values pass the entered clearance and the section's min and
            // max sums to CalculateClearanceRemaining.
            get { return this.CalculateClearanceRemaining(this.AEAvailableClearance, this.AESystemHeightMin, this.AESystemHeightMax); }
        }

        public double BEClearanceRemaining
        {
            get { return this.CalculateClearanceRemaining(this.BEAvailableClearance, this.BESystemHeightMin, this.BESystemHeightMax); }
        }

        private double GetElbowRotationCentre()
        {
            // Reads rotationCentre from the current elbow's properties. The result is 0 when there
            // is no elbow status, no current properties or no such property.
            double elbowRotCentre = 0;
            if (elbowComponentStatus != null && elbowComponentStatus.CurrentProperties != null && elbowComponentStatus.CurrentProperties.propertyExists("rotationCentre"))
            {
                elbowRotCentre = (double)elbowComponentStatus.CurrentProperties["rotationCentre"].getFirstValueOrDefault(0.0);
            }
            return elbowRotCentre;
        }

        public virtual double AESystemHeightMin
        {
            get
            {
                // Sum of systemHeight over AEComponents plus AEClearanceAdjustments, which carries
                // the socket height and the elbow rotation centre.
                double retVal = this.SumComponentProperties("systemHeight", null, this.AEComponents);
                retVal += this.AEClearanceAdjustments;
                return retVal;
            }
        }

        public virtual double AESystemHeightMax
        {
            get
            {
                // The max sum passes "systemHeight" as the second property name and adds the max
                // adjustments, which use the socket's maximum height.
                double retVal = this.SumComponentProperties("systemHeightMax", "systemHeight", this.AEComponents);
                retVal += this.AEClearanceAdjustmentsMax;
                return retVal;
            }
        }

        protected virtual double ElbowDisplacement
        {
            get
            {
                // Non-zero only when the build connects AE and the remaining AE clearance lies
                // strictly between minus ClearanceToleranceAbove and ClearanceToleranceBelow.
                // Example: with both tolerances at 5, a remainder of 3 or -3 is returned, while 6
                // or -6 gives 0.
                if (this.BuildConnectsAE)
                {
                    double residual = this.AEClearanceRemaining;
                    if (((residual * -1) < ClearanceToleranceAbove) && (residual < ClearanceToleranceBelow))
                    {
                        return residual;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }

        public virtual double BESystemHeightMin
        {
            get
            {
                double retVal = this.SumComponentProperties("systemHeight", null, this.BEComponents);
                retVal += this.BEClearanceAdjustments;
                return retVal;

            }
        }

        public virtual double BESystemHeightMax
        {
            get
            {
                double retVal = this.SumComponentProperties("systemHeightMax", "systemHeight", this.BEComponents);
                retVal += this.BEClearanceAdjustmentsMax;
                return retVal;
            }
        }

        public override double TotalSystemHeightMax
        {
            get
            {
                // When an AE build's AE maximum exceeds the AE clearance by more than
                // ClearanceToleranceBelow, the AE part is capped at the clearance and only the BE
                // max sum plus BEClearanceAdjustments is added. Example: AE clearance 250,
                // tolerance 5, AE max 270 gives 250 plus the BE part. IsAE is false in this class,
                // so only the base path runs unless a subclass overrides it.
                if (this.IsAE && this.AESystemHeightMax > this.AEAvailableClearance + ClearanceToleranceBelow)
                {
                    return this.AEAvailableClearance + this.SumComponentProperties("systemHeightMax", "systemHeight", this.BEComponents) + this.BEClearanceAdjustments;
                }
                return base.TotalSystemHeightMax + this.AEClearanceAdjustmentsMax + this.BEClearanceAdjustmentsMax;
            }
        }

        public override double TotalSystemHeightMin
        {
            get
            {
                // For AE builds whose AE minimum is below the AE clearance, the clearance itself
                // becomes the AE part. Example: AE clearance 250 and AE min 230 give 250 plus the
                // BE systemHeight sum plus BEClearanceAdjustments.
                if (this.IsAE && this.AESystemHeightMin < this.AEAvailableClearance)
                {
                    return this.AEAvailableClearance + this.SumComponentProperties("systemHeight", "", this.BEComponents) + this.BEClearanceAdjustments;
                }
                return base.TotalSystemHeightMin + this.AEClearanceAdjustments + this.BEClearanceAdjustments;
            }
        }

        /// <summary>
        /// Returns the amount of system height that needs to be subtracted when the BE Section clearance is calculated.
        /// </summary>
        protected virtual double BEClearanceAdjustments
        {
            get
            {
                // The elbow rotation centre is taken from the BE section and added to the AE
                // section, so it moves between sections without changing their combined total.
                // Example: socket 40 and rotation centre 25 give an AE adjustment of 65 and a BE
                // adjustment of -25, together 40.
                double adjustments =  - this.GetElbowRotationCentre();
                return adjustments;
            }
        }

        /// <summary>
        /// Returns the amount of system height that needs to be subtracted when the BE Section max sysheight clearance is calculated.
        /// </summary>
        protected virtual double BEClearanceAdjustmentsMax
        {
            get
            {
                double adjustments = -this.GetElbowRotationCentre();
                return adjustments;
            }
        }

        /// <summary>
        /// Returns the amount of system height that needs to be subtracted when the AE Section clearance is calculated.
        /// </summary>
        protected virtual double AEClearanceAdjustments
        {
            get
            {
                double adjustments = this.GetSocketComfortSystemHeight();
                adjustments += this.GetElbowRotationCentre();
                return adjustments;
            }
        }

        /// <summary>
        /// Returns the amount of system height that needs to be subtracted when the AE Section max sysheight clearance is calculated.
        /// </summary>
        protected virtual double AEClearanceAdjustmentsMax
        {
            get
            {
                // The max variant uses the socket's maximum height but the same rotation centre as
                // AEClearanceAdjustments.
                double adjustments = this.GetSocketComfortSystemHeightMax();
                adjustments += this.GetElbowRotationCentre();
                return adjustments;
            }
        }

        public virtual bool IsAE
        {
            get
            {
                // Always false here. Because it is virtual, subclasses can switch on the AE
                // branches of the total heights, AllowClearanceChecks and the comfort height
                // choices.
                return false;
            }
        }

        protected virtual double GetSocketSystemHeight()
        {
            double retVal = 0;
            if (this.SocketArticle != null && this.SocketArticle.propertyExists("systemHeight"))
            {
                retVal = (double)this.SocketArticle["systemHeight"].getFirstValueOrDefault(0.0);
            }
            return retVal;
        }

        protected virtual double GetSocketSystemHeightMax()
        {
            // Prefers the socket's systemHeightMax, falls back to systemHeight, and returns 0 when
            // there is no socket or neither property exists.
            double retVal = 0;
            if (this.SocketArticle != null)
            {
                if (this.SocketArticle.propertyExists("systemHeightMax"))
                {
                    retVal = (double)this.SocketArticle["systemHeightMax"].getFirstValueOrDefault(0.0);
                }
                else if (this.SocketArticle.propertyExists("systemHeight"))
                {
                    retVal = (double)this.SocketArticle["systemHeight"].getFirstValueOrDefault(0.0);
                }
            }
            return retVal;
        }

        protected virtual double GetSocketComfortSystemHeight()
        {
            // In this class the comfort height is just the socket system height; both comfort
            // methods are virtual.
            double retVal = 0;
            retVal += this.GetSocketSystemHeight();
            return retVal;
        }

        protected virtual double GetSocketComfortSystemHeightMax()
        {
            double retVal = 0;
            retVal += this.GetSocketSystemHeightMax();
            return retVal;
        }
        #endregion
    }
}
