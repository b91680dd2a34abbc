/*
 * Tailors the lower-limb build to the "TF" level, which has five component groups: socket adapter,
 * structural AK, knee, structural BK and foot. InitComponentStatus creates a ComponentStatus for
 * each group and registers it in the shared lists that the base class works through. SetDirtyFlags
 * compares the values saved by SaveQueriedState with the current selections and marks groups for a
 * new query or only a new filter. The criteria overrides add constraints for this level and link
 * each structural group to its neighbours. Separate engine queries supply general procedures and
 * donning-assist accessories, and the knee centre height feeds the clearance check.
 */
using System;
using System.Collections;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
    public class TFLimbBuild : LowerLimbBuild
    {
        /// <summary>
        /// Starts at zero until a caller sets it; it is read by ShowWorking and by the AK side of
        /// AllowClearanceChecks.
        /// </summary>
        private int kneeCentreHeightAboveMtp;

        public TFLimbBuild(OptionSelectorHandler osHandler, string language)
            : base(osHandler, language)
        {
        }

        /// <summary>
        /// Runs after the base flags and adds flags for the groups of this level. QueryRequired
        /// asks the engine for a fresh candidate list, while FilterRequired only re-filters the
        /// list already held, so each change sets the lightest flag that covers its neighbours.
        /// </summary>
        protected override void SetDirtyFlags()
        {
            base.SetDirtyFlags();

            // A change to a user filter alters only which of the existing results are shown, so
            // only a re-filter of that same group is needed.
            if (StructuralAKComponentStatus.UserFilterChanged )
            {
                StructuralAKComponentStatus.FilterRequired = true;
            }

            if (KneeComponentStatus.UserFilterChanged)
            {
                KneeComponentStatus.FilterRequired = true;
            }

            if (StructuralBKComponentStatus.UserFilterChanged)
            {
                StructuralBKComponentStatus.FilterRequired = true;
            }

            if (QueriedPatientMobility != PatientMobility )
            {
                KneeComponentStatus.QueryRequired = true;
            }

            // Weight affects the choice of knee and of structural AK parts, while mobility (above)
            // affects only the knee.
            if (QueriedPatientWeight != PatientWeight )
            {
                KneeComponentStatus.QueryRequired = true;
                StructuralAKComponentStatus.QueryRequired = true;
            }

            // The outer test skips the work when nothing was ever chosen. The inner test catches
            // every change, including a part that was added or removed since the last query.
            if ((QueriedSocketAdapter != null) || (SocketAdapterComponentStatus.CurrentAssembly != null))
            {
                if ((QueriedSocketAdapter == null) || (SocketAdapterComponentStatus.CurrentAssembly == null) || (QueriedSocketAdapter != SocketAdapterComponentStatus.CurrentAssembly))
                {
                    StructuralAKComponentStatus.QueryRequired = true;
                    KneeComponentStatus.FilterRequired = true;
                }
            }

            // Both branches set the same flag: the foot going to or from nothing, or one foot
            // swapped for another, each make the knee list re-filter.
            if ((QueriedFoot != null) || (FootComponentStatus.CurrentAssembly != null))
            {
                if ((QueriedFoot == null) || (FootComponentStatus.CurrentAssembly == null) )
                {
                    KneeComponentStatus.FilterRequired = true;
                }
                else if (QueriedFoot != FootComponentStatus.CurrentAssembly)
                {
                    KneeComponentStatus.FilterRequired = true;
                }
            }

            // A knee change reaches both sides of the knee: the foot and socket adapter lists
            // re-filter, and both structural groups re-query because their connection criteria
            // depend on the knee.
            if ((QueriedKnee != null) || (KneeComponentStatus.CurrentProperties != null))
            {
                if ((QueriedKnee == null) || (KneeComponentStatus.CurrentProperties == null))
                {
                    FootComponentStatus.FilterRequired = true;
                    SocketAdapterComponentStatus.FilterRequired = true;
                    StructuralAKComponentStatus.QueryRequired = true;
                    StructuralBKComponentStatus.QueryRequired = true;
                }
                else if (QueriedKnee != KneeComponentStatus.CurrentAssembly)
                {
                    FootComponentStatus.FilterRequired = true;
                    SocketAdapterComponentStatus.FilterRequired = true;
                    StructuralAKComponentStatus.QueryRequired = true; 
                    StructuralBKComponentStatus.QueryRequired = true;
                }
            }
        }

        /// <summary>
        /// Records the knee and structural AK as the baseline for the next SetDirtyFlags
        /// comparison, and clears the user-filter flags so that the same filter change does not
        /// trigger again.
        /// </summary>
        protected override void SaveQueriedState()
        {
            base.SaveQueriedState();
            QueriedKnee = KneeComponentStatus.CurrentAssembly;
            QueriedStructuralAK = StructuralAKComponentStatus.CurrentAssembly;

            StructuralAKComponentStatus.UserFilterChanged = false;
            KneeComponentStatus.UserFilterChanged = false;
            StructuralBKComponentStatus.UserFilterChanged = false;
        }

        /// <summary>
        /// Every group starts with SetAll(true), and the knee is the only group marked
        /// RequiredForCompleteBuild. The two clearance statuses are kept apart from
        /// AllComponentsStatus. AKComponents holds the socket adapter and structural AK, and
        /// BKComponents holds the knee, structural BK and foot.
        /// </summary>
        protected override void InitComponentStatus()
        {
            base.InitComponentStatus();

            this.SocketAdapterComponentStatus = new ComponentStatus();
            this.KneeComponentStatus = new ComponentStatus();
            this.FootComponentStatus = new ComponentStatus();
            this.StructuralBKComponentStatus = new ComponentStatus();
            this.StructuralAKComponentStatus = new ComponentStatus();

            this.StructuralBKComponentsForClearance = new ComponentStatus();
            this.StructuralAKComponentsForClearance = new ComponentStatus();

            this.SocketAdapterComponentStatus.SetAll(true);
            this.KneeComponentStatus.SetAll(true);
            this.FootComponentStatus.SetAll(true);
            this.StructuralAKComponentStatus.SetAll(true);
            this.StructuralBKComponentStatus.SetAll(true);
            this.KneeComponentStatus.RequiredForCompleteBuild = true;
            this.StructuralBKComponentsForClearance.SetAll(true);
            this.StructuralAKComponentsForClearance.SetAll(true);

            AllComponentsStatus.Add(this.SocketAdapterComponentStatus);
            AllComponentsStatus.Add(this.StructuralAKComponentStatus);
            AllComponentsStatus.Add(this.KneeComponentStatus);
            AllComponentsStatus.Add(this.StructuralBKComponentStatus);
            AllComponentsStatus.Add(this.FootComponentStatus);

            AKComponents.Add(this.SocketAdapterComponentStatus);
            AKComponents.Add(this.StructuralAKComponentStatus);
            BKComponents.Add(this.KneeComponentStatus);
            BKComponents.Add(this.StructuralBKComponentStatus);
            BKComponents.Add(this.FootComponentStatus);
        }

        /// <summary>
        /// Raises one populate event per group, each carrying that group's Filtered list, in the
        /// same order the groups were registered.
        /// </summary>
        protected override void PopulateComponentsDisplay()
        {
            base.PopulateComponentsDisplay();

            OnPopulateSocketAdapters(new PopulateComponentRowEventArgs(this.SocketAdapterComponentStatus.Filtered));
            OnPopulateStructuralAK(new PopulateComponentRowEventArgs(this.StructuralAKComponentStatus.Filtered));
            OnPopulateKnees(new PopulateComponentRowEventArgs(this.KneeComponentStatus.Filtered));
            OnPopulateStructuralBK(new PopulateComponentRowEventArgs(this.StructuralBKComponentStatus.Filtered));
            OnPopulateFeet(new PopulateComponentRowEventArgs(this.FootComponentStatus.Filtered));
        }

        /// <summary>
        /// Here the structural BK group sits between the knee and the foot, so parts must be
        /// available distally and must connect to both of those selections.
        /// </summary>
        protected override PropertyValueCollection GetStructuralBKCriteria()
        {
            PropertyValueCollection criteria = base.GetStructuralBKCriteria();
            criteria.Add("availableDistally", true);
            criteria = AddCriteriaForConnections(criteria, KneeComponentStatus, FootComponentStatus);
            return criteria;
        }

        /// <summary>
        /// Keeps the distal availability flag but drops the connection criteria used by the full
        /// version.
        /// </summary>
        protected override PropertyValueCollection GetStructuralBKCriteriaMinimal()
        {
            PropertyValueCollection criteria = base.GetStructuralBKCriteriaMinimal();
            criteria.Add("availableDistally", true);
            return criteria;
        }

        /// <summary>
        /// The structural AK group joins the socket adapter to the knee, so both selections
        /// constrain its connections.
        /// </summary>
        protected override PropertyValueCollection GetStructuralAKCriteria()
        {
            PropertyValueCollection criteria = base.GetStructuralAKCriteria();
            criteria = AddCriteriaForConnections(criteria, this.SocketAdapterComponentStatus, this.KneeComponentStatus);
            return criteria;
        }

        /// <summary>
        /// Puts the knee line before the base text; with a height of 450 the output starts "Knee
        /// centre distance above MTP: 450", then a new line, then the base working.
        /// </summary>
        public override string ShowWorking()
        {
            string line = "Knee centre distance above MTP: " + this.KneeCentreHeightAboveMTP;
            line = line + Environment.NewLine + base.ShowWorking();

            return line;
        }

        public override PropertyValueCollection GetStructuralBKFilterCriteria()
        {
            PropertyValueCollection criteria = base.GetStructuralBKFilterCriteria();
            criteria.Add("availableDistally", (Boolean)true);
            return criteria;
        }

        /// <summary>
        /// The "any" type is always requested. The valve-position type is added only when ESMode is
        /// not PowerNone and a valve name is set. The result replaces MiscellaneousProcedures,
        /// which becomes null when nothing matches.
        /// </summary>
        protected override void UpdateMiscellaneousProcedures()
        {
            PropertyValueCollection criteria = new PropertyValueCollection();

            criteria.Add("type", "any", "anyTypes").groupName = "miscellaneousType";

            if (ESMode != Enums.ESMode.PowerNone)
            {
                if ((ValveName != null) && (ValveName != ""))
                {
                    criteria.Add("type", "valvePosition", "valvePositionType").groupName = "miscellaneousType";
                }
            }

            criteria.Add("validFor", AmputationLevel);

            PropertyValueCollection returnStructure = new PropertyValueCollection();
            returnStructure.Add("articleNumber");
            returnStructure.Add("orderFormAlternativesBase");

            OSArticleQueryResultSet results = OSHandler.Engine.performQuery(criteria, returnStructure, "Lower Limb Prosthesis","General Procedures");
            if (results.ResultCount > 0)
            {
                MiscellaneousProcedures = results.QueriedArticles;
            }
            else
            {
                MiscellaneousProcedures = null;
            }
        }

        /// <summary>
        /// Adds donning-assist articles to the base accessories only when no liner article is
        /// found. LinerArticle is refreshed first so that the test uses the current selection. When
        /// a liner exists, the base list is returned unchanged.
        /// </summary>
        public override ArrayList GetSocketAccessories()
        {
            ArrayList socketAccessories = base.GetSocketAccessories();

            bool queryAdditionalComponents = false;
            
            PropertyValueCollection criteria = new PropertyValueCollection();
            PropertyValueCollection returnStructure = new PropertyValueCollection();

            UpdateLinerArticle();

            if (LinerArticle == null)
            {
                queryAdditionalComponents = true;

                criteria.Add("type", "donningAssist", "typeForDonningAssist").groupName = "miscGroup";
                returnStructure.Add("size", sortOrder.ascending);
            }
            
            if (queryAdditionalComponents)
            {
                returnStructure.Add("articleNumber");
                returnStructure.Add("orderFormAlternativesBase");
                returnStructure.Add("extraQueryCode");
                returnStructure.Add("catalogueCode");
                returnStructure.Add("isServiceFab");
                returnStructure.Add("orderableDefault", "InitialQuantity", sortOrder.none);

                OSArticleQueryResultSet results = OSHandler.Engine.performQuery(criteria, returnStructure, this.OSProductName, "Additional");
                
                if (results.ResultCount > 0)
                {
                    // Each result without a componentTypeName gets "Additional", and a value that
                    // is already present is left alone.
                    foreach (PropertyValueCollection item in results.QueriedArticles)
                    {
                        if (!item.propertyExists("componentTypeName"))
                        {
                            item.Add("componentTypeName", "Additional");
                        }
                        socketAccessories.Add(item);
                    }
                }
            }

            return socketAccessories;
        }

        public override string AmputationLevel
        {
            get { return "TF"; }
        }

        public override bool AllowsHarmony
        {
            get { return true; }
        }

        public override bool AllowClearanceChecks
        {
            get
            {
                // The BK clearance must be positive, and the AK clearance may be negative by up to
                // the knee height. With a height of 40, an AK clearance of -30 passes and -50
                // fails.
                return ((this.BKAvailableClearance > 0) && (AKAvailableClearance > (-KneeCentreHeightAboveMTP)));
            }
        }

        /// <summary>
        /// A plain stored value with no range check; negative values only make the AK test in
        /// AllowClearanceChecks stricter.
        /// </summary>
        public int KneeCentreHeightAboveMTP
        {
            get { return this.kneeCentreHeightAboveMtp; }
            set { this.kneeCentreHeightAboveMtp = value; }
        }
    }
}
