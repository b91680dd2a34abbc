/*
 * Tailors the lower-limb build to the "TT" level, which has three groups: socket adapter,
 * structural BK and foot, all held in BKComponents. With no knee or AK section, the AK clearance
 * adjustments and the knee displacement are zero. SetDirtyFlags compares the saved state with the
 * current socket length, liner, adapter, foot and socket style to decide which groups need a new
 * query or a re-filter. The structural BK criteria depend on whether the socket article is
 * definitive. Feet and adapters are limited to harmony-capable parts when
 * CheckHarmonyComponentsRequired says so.
 */
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Enums;
using MELTAZA.ELNOREN.Tools;
using System;
using System.Collections.Generic;

namespace MELTAZA.ELNOREN.Editors
{
	public class TTLimbBuild : LowerLimbBuild
	{
		public TTLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language)
		{
		}
		
		/// <summary>
		/// Every group starts with SetAll(true), and only the structural BK group gets a separate
		/// status for clearance. Unlike the knee-based build, no group is marked
		/// RequiredForCompleteBuild here.
		/// </summary>
		protected override void InitComponentStatus()
		{
            base.InitComponentStatus();

            SocketAdapterComponentStatus = new ComponentStatus();
            FootComponentStatus = new ComponentStatus();
            StructuralBKComponentStatus = new ComponentStatus();

            SocketAdapterComponentStatus.SetAll(true);
            FootComponentStatus.SetAll(true);
            StructuralBKComponentStatus.SetAll(true);

            StructuralBKComponentsForClearance = new ComponentStatus();
            StructuralBKComponentsForClearance.SetAll(true);

            AllComponentsStatus.Add(SocketAdapterComponentStatus);
            AllComponentsStatus.Add(StructuralBKComponentStatus);
            AllComponentsStatus.Add(FootComponentStatus);

            BKComponents.Add(SocketAdapterComponentStatus);
            BKComponents.Add(StructuralBKComponentStatus);
            BKComponents.Add(FootComponentStatus);
		}

        /// <summary>
        /// The structural BK group sits between the socket adapter and the foot, so parts must be
        /// available proximally and must connect to both.
        /// </summary>
        protected override PropertyValueCollection GetStructuralBKCriteria()
        {
            PropertyValueCollection criteria = base.GetStructuralBKCriteria();
            criteria.Add("availableProximally", true);
            criteria = AddCriteriaForConnections(criteria, this.SocketAdapterComponentStatus, this.FootComponentStatus);
            
            // The socket counts as definitive when there is no socket article or no isDefinitive
            // value. In that case interim-only parts are excluded, and an interim socket
            // (isDefinitive false) admits them as well.
            Boolean socketIsDefinitive = true;

            if ((SocketArticle != null) && (SocketArticle.propertyExists("isDefinitive")))
            {
                socketIsDefinitive = (Boolean) SocketArticle["isDefinitive"].getFirstValueOrDefault(true);
            }

            if (socketIsDefinitive)
            {
                criteria.Add("interimOnlyTT", (Boolean)false);
            }

            return criteria;
        }

        protected override PropertyValueCollection GetStructuralBKCriteriaMinimal()
        {
            PropertyValueCollection criteria = base.GetStructuralBKCriteriaMinimal();
            criteria.Add("availableProximally", true);

            return criteria;
        }

        /// <summary>
        /// A change in socket length sets BKClearanceChanged, which makes the adapter list
        /// re-filter. A liner change or an adapter change re-queries the structural BK group. The
        /// foot and adapter lists re-filter each other when either one changes.
        /// </summary>
        protected override void SetDirtyFlags()
        {
            base.SetDirtyFlags();

            if (QueriedSocketLength != DesignedSocketLength)
            {
                BKClearanceChanged = true;
            }

            if (BKClearanceChanged && (SocketAdapterComponentStatus != null))
            {
                SocketAdapterComponentStatus.FilterRequired = true;
            }

            if (QueriedLinerName != LinerName)
            {
                StructuralBKComponentStatus.QueryRequired = true;
            }

            if (StructuralBKComponentStatus.UserFilterChanged)
            {
                StructuralBKComponentStatus.FilterRequired = true;
            }

            if ((QueriedSocketAdapter != null) || (SocketAdapterComponentStatus.CurrentAssembly != null))
            {
                if ((QueriedSocketAdapter == null) || (SocketAdapterComponentStatus.CurrentAssembly == null) || (QueriedSocketAdapter != SocketAdapterComponentStatus.CurrentAssembly))
                {
                    StructuralBKComponentStatus.QueryRequired = true;
                    FootComponentStatus.FilterRequired = true;
                }
            }

            if ((QueriedFoot != null) || (FootComponentStatus.CurrentAssembly != null))
            {
                if ((QueriedFoot == null) || (FootComponentStatus.CurrentAssembly == null) || (QueriedFoot != FootComponentStatus.CurrentAssembly))
                {
                    SocketAdapterComponentStatus.FilterRequired = true;
                }
            }

            // A change of socket style reloads its article so that later criteria and procedures
            // read the new style's properties.
            if (QueriedSocketStyleName != SocketStyleName)
            {
                UpdateSocketStyleArticle();
            }
        }

        /// <summary>
        /// Only the structural BK user-filter flag is cleared here, so that the next SetDirtyFlags
        /// does not act on the same filter change again.
        /// </summary>
        protected override void SaveQueriedState()
        {
            base.SaveQueriedState();
            StructuralBKComponentStatus.UserFilterChanged = false;
        }

        /// <summary>
        /// The four refresh methods of this level are appended after any from the base, in this
        /// order: clearance, adapters, feet, structural BK.
        /// </summary>
        protected override List<RefreshComponent> GetRefreshMethods()
        {
            List<RefreshComponent> refreshComponent = base.GetRefreshMethods();

            refreshComponent.Add(RefreshStructuralBKForClearance);
            refreshComponent.Add(RefreshSocketAdapters);
            refreshComponent.Add(RefreshFeet);
            refreshComponent.Add(RefreshStructuralBK);

            return refreshComponent;
        }

        protected override void PopulateComponentsDisplay()
        {
            base.PopulateComponentsDisplay();

            OnPopulateSocketAdapters(new PopulateComponentRowEventArgs(this.SocketAdapterComponentStatus.Filtered));
            OnPopulateStructuralBK(new PopulateComponentRowEventArgs(this.StructuralBKComponentStatus.Filtered));
            OnPopulateFeet(new PopulateComponentRowEventArgs(this.FootComponentStatus.Filtered));
        }

        /// <summary>
        /// Uses the same availability and definitive-socket rules as GetStructuralBKCriteria, but
        /// without the connection constraints.
        /// </summary>
        public override PropertyValueCollection GetStructuralBKFilterCriteria()
        {
            PropertyValueCollection criteria = base.GetStructuralBKFilterCriteria();
            criteria.Add("availableProximally", (Boolean)true);

            Boolean socketIsDefinitive = true;

            if ((SocketArticle != null) && (SocketArticle.propertyExists("isDefinitive")))
            {
                socketIsDefinitive = (Boolean)SocketArticle["isDefinitive"].getFirstValueOrDefault(true);
            }

            if (socketIsDefinitive)
            {
                criteria.Add("interimOnlyTT", (Boolean)false);
            }

            return criteria;
        }

        /// <summary>
        /// Harmony-capable feet are required only when CheckHarmonyComponentsRequired returns true;
        /// otherwise the base criteria stand.
        /// </summary>
        protected override PropertyValueCollection GetFeetCriteria()
        {
            PropertyValueCollection criteria = base.GetFeetCriteria();

            bool queryHarmonyFeet = false;

            queryHarmonyFeet = CheckHarmonyComponentsRequired();

            if (queryHarmonyFeet)
            {
                criteria.Add("allowsHarmony",true);
            }


            return criteria;
        }

        /// <summary>
        /// Uses the same harmony rule as the feet, so adapters and feet stay consistent with each
        /// other.
        /// </summary>
        protected override PropertyValueCollection GetSocketAdapterCriteria()
        {
            PropertyValueCollection criteria = base.GetSocketAdapterCriteria();

            bool querySocketAdapters = false;

            querySocketAdapters = CheckHarmonyComponentsRequired();


            if (querySocketAdapters)
            {
                criteria.Add("allowsHarmony", true);
            }

            return criteria;
        }

        


        /// <summary>
        /// When ESMode is PowerNone, nothing happens and MiscellaneousProcedures keeps its earlier
        /// value. Otherwise the socket style article is reloaded to decide whether the patella
        /// options apply.
        /// </summary>
        protected override void UpdateMiscellaneousProcedures()
        {
            if (ESMode != Enums.ESMode.PowerNone)
            {
                UpdateSocketStyleArticle();

                bool showPatellaGroup = true;

                // The patella choice defaults to shown, and only the style's
                // allowsCoveredPatellaChoice value can hide it.
                if ((this.SocketStyleArticle != null) && (this.SocketStyleArticle.propertyExists("allowsCoveredPatellaChoice")))
                {
                    showPatellaGroup = (Boolean)this.SocketStyleArticle["allowsCoveredPatellaChoice"].getFirstValueOrDefault(true);
                }

                PropertyValueCollection criteria = new PropertyValueCollection();

                criteria.Add("validFor", this.AmputationLevel);

                bool queryProcedures = false;

                if (ESMode != Enums.ESMode.PowerNone)
                {
                    if ((ValveName != null)&&(ValveName !=""))
                    {
                        criteria.Add("type", "valvePosition", "valvePositionType").groupName = "miscellaneousType";
                        queryProcedures = true;
                    }
                }

                if (showPatellaGroup)
                {
                    criteria.Add("type", "socketPatella", "socketPatellaType").groupName = "miscellaneousType";
                    queryProcedures = true;

                    // Liner patella options are offered only together with the socket patella
                    // group, and only when an outer liner name is set.
                    if ((OuterLinerName != null) && (OuterLinerName != ""))
                    {
                        criteria.Add("type", "linerPatella", "linerPatellaType").groupName = "miscellaneousType";
                        queryProcedures = true;
                    }
                }

                // The query runs only if some type was added. For example, with no valve name and
                // a style that disallows the patella choice, it is skipped and the result is null.
                if (queryProcedures)
                {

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
                else
                {
                    MiscellaneousProcedures = null;
                }
            }
        }

        public override string AmputationLevel
        {
            get { return "TT"; }
        }

        /// <summary>
        /// There is no section above the knee at this level, so nothing is added to the AK
        /// clearance.
        /// </summary>
        protected override double GetAKClearanceAdjustments(bool includeKneeRotationCentre)
        {
            return 0;
        }

        protected override double KneeDisplacement
        {
            get
            {
                return 0;
            }
        }

        public override bool AllowsHarmony
        {
            get { return true; }
        }

        /// <summary>
        /// Adds the socket comfort system height to the base BK adjustments, which reduces the
        /// usable BK space by that amount.
        /// </summary>
        protected override double GetBKClearanceAdjustments(bool includeKneeRotationCentre)
        {
            return base.GetBKClearanceAdjustments(includeKneeRotationCentre) + this.GetSocketComfortSystemHeight();
        }

        /// <summary>
        /// Only the BK clearance is checked, because no AK section takes part at this level.
        /// </summary>
        public override bool AllowClearanceChecks
        {
            get
            {
                return (this.BKAvailableClearance > 0);
            }
        }   
	}
}
