/*
 * Configures the HD level of a lower-limb build by adding a hip row on top of the knee, foot and
 * structural BK rows it creates itself. The status objects built in InitComponentStatus are shared
 * by the other methods. SetDirtyFlags compares the selections and patient values recorded by
 * SaveQueriedState with the current ones and marks rows for a new query or a new filter. The
 * refresh list runs the hip query and FilterHips, and PopulateComponentsDisplay raises one event
 * per row with that row's filtered list. Hips are matched against the selected knee's alignment
 * type, and their clearance criteria come from the AK clearance and the AK system height bounds.
 */
using System;
using System.Collections;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;




namespace MELTAZA.ELNOREN.Editors
{
	
	public class HDLimbBuild : LowerLimbBuild
	{
		/// <summary>
		/// Hip assembly that was current when SaveQueriedState last ran; SetDirtyFlags compares it
		/// with the current hip to decide whether the knee and foot rows must be refiltered.
		/// </summary>
		OBAssembly queriedHip;
		/// <summary>
		/// Raised by OnPopulateHips with the filtered hip list, so a listener can fill the hip row.
		/// </summary>
		public event MELTAZA.ELNOREN.Editors.PopulateComponentRow HipPopulationRequired;
		
		#region Component Status Init\Config
		
		/// <summary>
		/// Creates fresh status objects for all four rows with every flag set, so the first refresh
		/// queries, filters and populates each of them. Only the knee is marked required for a
		/// complete build. The hip is grouped with the AK components and the other three rows with
		/// the BK components.
		/// </summary>
		protected override void InitComponentStatus() 
		{
			base.InitComponentStatus();
			
			HipComponentStatus = new ComponentStatus();
			KneeComponentStatus = new ComponentStatus();
			FootComponentStatus = new ComponentStatus();
			StructuralBKComponentStatus = new ComponentStatus();
		
			HipComponentStatus.SetAll(true);
			KneeComponentStatus.SetAll(true);
			FootComponentStatus.SetAll(true);
			StructuralBKComponentStatus.SetAll(true);
		
			StructuralBKComponentsForClearance = new ComponentStatus();
			StructuralBKComponentsForClearance.SetAll(true);
			
			KneeComponentStatus.RequiredForCompleteBuild = true;
			
			AllComponentsStatus.Add(HipComponentStatus);
			AllComponentsStatus.Add(KneeComponentStatus);
			AllComponentsStatus.Add(StructuralBKComponentStatus);
			AllComponentsStatus.Add(FootComponentStatus);
			
			AKComponents.Add(HipComponentStatus);
			BKComponents.Add(KneeComponentStatus);
			BKComponents.Add(StructuralBKComponentStatus);
			BKComponents.Add(FootComponentStatus);
			
		}
		
		#endregion
		
		#region Limb Build Configuration
	
		public HDLimbBuild(OptionSelectorHandler osHandler, string language) : 
				base (osHandler, language)
		{
			
		}

		/// <summary>
		/// Only ever sets flags to true and never clears them. A user filter change refilters its
		/// own row. A change in mobility, side, AK clearance or weight since the last query marks
		/// the hip for requery, and a change in mobility or weight also marks the knee.
		/// </summary>
		protected override void SetDirtyFlags() 
		{
			base.SetDirtyFlags();
			if (HipComponentStatus.UserFilterChanged) 
			{
				HipComponentStatus.FilterRequired = true;
			}
			
			if (KneeComponentStatus.UserFilterChanged) 
			{
				KneeComponentStatus.FilterRequired = true;
			}
			
			if (StructuralBKComponentStatus.UserFilterChanged) 
			{
				StructuralBKComponentStatus.FilterRequired = true;
			}
			
			if (QueriedPatientMobility != PatientMobility) 
			{
				KneeComponentStatus.QueryRequired = true;
				HipComponentStatus.QueryRequired = true;
			}
			
			if (QueriedSide != Side) 
			{
				HipComponentStatus.QueryRequired = true;
			}
			
			if (AKClearanceChanged) 
			{
				HipComponentStatus.QueryRequired = true;
			}	
			
			if (QueriedPatientWeight != PatientWeight) 
			{
				HipComponentStatus.QueryRequired = true;
				KneeComponentStatus.QueryRequired = true;
			}		

            //Red color code
	        if (queriedHip != null || HipComponentStatus.CurrentAssembly != null)
	        {
		        // Reached when at least one of the saved and current hips exists. A hip that was
		        // added, removed or swapped refilters the knee and foot rows; for example, a saved
		        // null with a current hip set passes both conditions.
		        if (queriedHip == null || HipComponentStatus.CurrentAssembly == null || queriedHip != HipComponentStatus.CurrentAssembly )
		        {
                    KneeComponentStatus.FilterRequired = true;
                    FootComponentStatus.FilterRequired = true;
		        }
	        }

            // Same comparison for the foot against QueriedFoot, which is not assigned in this
            // class; any change refilters the knee and hip rows.
            if (QueriedFoot != null || FootComponentStatus.CurrentAssembly != null)
	        {
                if (QueriedFoot == null || FootComponentStatus.CurrentAssembly == null)
                {
                    KneeComponentStatus.FilterRequired = true;
                    HipComponentStatus.FilterRequired = true;
                }
                else if (QueriedFoot != FootComponentStatus.CurrentAssembly)
                {
                    KneeComponentStatus.FilterRequired = true;                    
                    HipComponentStatus.FilterRequired = true;
                }
	        }

            //Orange color code
            if (QueriedKnee != null || KneeComponentStatus.CurrentProperties != null)
            {
                // A knee that appears, vanishes or differs from the saved one refilters the foot
                // and hip rows and requeries structural BK, whose criteria take connections from
                // the knee and foot rows.
                if (QueriedKnee == null || KneeComponentStatus.CurrentProperties == null)
                {
                    FootComponentStatus.FilterRequired = true;
                    HipComponentStatus.FilterRequired = true;
                    StructuralBKComponentStatus.QueryRequired = true;
                }
                else if (QueriedKnee != KneeComponentStatus.CurrentAssembly)
                {
                    FootComponentStatus.FilterRequired = true;
                    HipComponentStatus.FilterRequired = true;
                    StructuralBKComponentStatus.QueryRequired = true;
                }
            }
		}

		/// <summary>
		/// Records the hip and knee that the last query ran with and clears the user filter flags,
		/// so the next SetDirtyFlags call sees only later changes.
		/// </summary>
		protected override void SaveQueriedState()
		{
			base.SaveQueriedState();
			queriedHip = HipComponentStatus.CurrentAssembly;
			QueriedKnee = KneeComponentStatus.CurrentAssembly;
			//Reset FilterChanged indicator since all filtering is already applied in the queries
			HipComponentStatus.UserFilterChanged = false;
			KneeComponentStatus.UserFilterChanged = false;
			StructuralBKComponentStatus.UserFilterChanged = false;
		}
		
		#endregion
		
		#region Refresh\Query\Filter
		
		#region Queries
		
        private ArrayList QueryHips()
        {
            return PerformAssemblyQuery(HipComponentStatus, GetHipAssemblyQuery, "HipAssemblies", false);
        }
		
		protected virtual IAssemblyQueryBuilder GetHipAssemblyQuery() 
		{
			return OSHandler.Engine.createAssemblyQuery(GetHipCriteria(), GetHipRequiredProperties());
		}
		
		/// <summary>
		/// Builds the hip query criteria in this order: the side, mobility and weight only when
		/// above zero (weight as a lower bound on MaxWeight), the HD level as validFor, and then
		/// the clearance bounds.
		/// </summary>
		protected PropertyValueCollection GetHipCriteria()
		{
			PropertyValueCollection pvc = new PropertyValueCollection();
			// Start with lowest level
			pvc.Add("side", Side);
			// Add mobility constraint if a mobility level has been selected
			if (PatientMobility > 0) 
			{
				pvc.Add("mobility", PatientMobility);
			}

            pvc.Add("validFor", AmputationLevel);
            if (PatientWeight > 0) 
			{
				pvc.Add("MaxWeight", PatientWeight, osComparisonType.GreaterThanOrEqual);
			}
			// The bounds are the AK clearance minus the AK height maximum and minus the AK height
			// minimum; for example, clearance 500 with heights from 200 to 300 passes 200 and 300.
			pvc = AddCriteriaForClearance(pvc, HipComponentStatus, AKAvailableClearance - AKSystemHeightMax, AKAvailableClearance - AKSystemHeightMin, true);
			return pvc;
		}
		
		/// <summary>
		/// Lists the hip properties to fetch, sorted by displayOrder first and articleNumber
		/// second. It also adds alignmentType, which FilterHips reads, and any properties the user
		/// filter needs.
		/// </summary>
		protected PropertyValueCollection GetHipRequiredProperties()
		{
			PropertyValueCollection pvc = new PropertyValueCollection();

			pvc.Add("displayOrder", sortOrder.ascending).sortPriority = 0;
			pvc.Add("articleNumber", sortOrder.ascending).sortPriority = 1;
			pvc.Add(new PropertyValuePair(DisplayNameKey, "displayName"));
			pvc.Add("imageCode");
			pvc.Add("alignmentType");
			pvc.Add("downConnector");
			pvc.Add("baseArticle");
			pvc.Add("material");
			pvc.Add("mobility");
			pvc.Add("systemHeight");
			pvc.Add("systemHeightMax");
			pvc = AddRequiredPropertiesForUserFilter(HipComponentStatus, pvc);
			return pvc;
		}
		
		#endregion
		
		/// <summary>
		/// Appends this level's steps after the base ones. Hips follow the structural BK clearance
		/// step and come before knees, feet and structural BK.
		/// </summary>
		protected override System.Collections.Generic.List<RefreshComponent> GetRefreshMethods()
		{
			System.Collections.Generic.List<RefreshComponent> refreshComponents = base.GetRefreshMethods();
			refreshComponents.Add(RefreshStructuralBKForClearance);
			refreshComponents.Add(RefreshHips);
			refreshComponents.Add(RefreshKnees);
			refreshComponents.Add(RefreshFeet);
			refreshComponents.Add(RefreshStructuralBK);
			
			return refreshComponents;
		}
		
		#region Filters
		protected override void SelectComponents() 
		{
			base.SelectComponents();
            // Reapplies the hip selection after the base has reselected its rows.
            ReSelectComponent(HipComponentStatus);
		}

		protected virtual void RefreshHips() 
		{
            // The query always runs, but FilterHips keeps the stored list when no filter is
            // required. Its return value is ignored here because FilterHips also stores the list
            // in HipComponentStatus.Filtered.
            ArrayList hips = QueryHips();
			FilterHips(hips);

		}
		#endregion		
		
		#region Populate
		/// <summary>
		/// Raises one populate event per row, in the order hip, knee, structural BK, foot, each
		/// carrying that row's filtered list.
		/// </summary>
		protected override void PopulateComponentsDisplay()
		{
			base.PopulateComponentsDisplay();
			OnPopulateHips(new PopulateComponentRowEventArgs(HipComponentStatus.Filtered));
			OnPopulateKnees(new PopulateComponentRowEventArgs(KneeComponentStatus.Filtered));
			OnPopulateStructuralBK(new PopulateComponentRowEventArgs(StructuralBKComponentStatus.Filtered));
			OnPopulateFeet(new PopulateComponentRowEventArgs(FootComponentStatus.Filtered));
		}
		#endregion
		
		#endregion

        #region Component Criteria    
        protected override PropertyValueCollection GetStructuralBKCriteria()
        {
            PropertyValueCollection pvc = base.GetStructuralBKCriteria();

            // Structural BK parts must be available distally, and they get connection criteria
            // from the knee and foot rows.
            pvc.Add("availableDistally", true);
            pvc = AddCriteriaForConnections(pvc, KneeComponentStatus, FootComponentStatus);
            return pvc;
        }
        protected override PropertyValueCollection GetStructuralBKCriteriaMinimal()
        {
            PropertyValueCollection pvc = base.GetStructuralBKCriteriaMinimal();

            pvc.Add("availableDistally", true);

            return pvc;
        }

		/// <summary>
		/// Raises HipPopulationRequired only when a handler is attached.
		/// </summary>
		protected virtual void OnPopulateHips(PopulateComponentRowEventArgs e)
		{
            if (HipPopulationRequired != null)
			{
                HipPopulationRequired(this, e);
			}
		}
		#endregion

		#region FilterHips
		// Filters Hips based on potential connections to Knees
        private ArrayList FilterHips(ArrayList queriedAssemblies)
        {
            PropertyValuePair kneeAlignmentPVP = null;
            ArrayList filteredAssemblies = new ArrayList();
            ArrayList compatibleAssemblies = new ArrayList();
            // Unless the hip filter flag is set, this returns the stored list and discards the
            // queried one.
            if (!HipComponentStatus.FilterRequired)
            {
                return HipComponentStatus.Filtered;
            }
            if (KneeComponentStatus.CurrentProperties != null)
            {
                kneeAlignmentPVP = KneeComponentStatus.CurrentProperties["alignmentType"];
            }
            // With a knee selected, each hip gets esGreyed-physical set to true when none of its
            // alignmentType values occurs in the knee's alignmentType. Matching hips go first and
            // non-matching ones, collected in compatibleAssemblies, go after; each group keeps its
            // query order.
            if (kneeAlignmentPVP != null)
            { //Check there is a Knee selected.
                foreach (OBAssembly assemblyToCheck in queriedAssemblies)
                {
                    bool compatible = false;
                    // One value found in the knee's alignmentType is enough to mark the hip as
                    // matching.
                    ArrayList propValues = assemblyToCheck.AssemblyProperties["alignmentType"].values;
                    foreach (ValueItem value in propValues)
                    {
                        if (kneeAlignmentPVP.ContainsValue(value.Value))
                        {
                            compatible = true;
                            break;
                        }
                    }
                    // Overwrites an existing flag instead of adding a second one.
                    if (assemblyToCheck.AssemblyProperties.propertyExists("esGreyed-physical"))
                    {
                        assemblyToCheck.AssemblyProperties["esGreyed-physical"].value = !compatible;
                    }
                    else
                    {
                        assemblyToCheck.AssemblyProperties.Add("esGreyed-physical", !compatible);
                    }

                    if (compatible)
                    {
                        filteredAssemblies.Add(assemblyToCheck);
                    }
                    else
                    {
                        compatibleAssemblies.Add(assemblyToCheck);
                    }
                }

                foreach (OBAssembly currentAssembly in compatibleAssemblies)
                {
                    filteredAssemblies.Add(currentAssembly);
                }
            }
            else
            {
                // With no knee selected, nothing is greyed: a hip that already has the flag gets
                // it reset to false, and the list is sorted by mobility instead.
                foreach (OBAssembly assemblyToCheck in queriedAssemblies)
                {
                    if (assemblyToCheck.AssemblyProperties.propertyExists("esGreyed-physical"))
                    {
                        assemblyToCheck.AssemblyProperties["esGreyed-physical"].value = false;
                    }
                    filteredAssemblies.Add(assemblyToCheck);
                }
                filteredAssemblies = PerformMobilitySortOnAssemblies(filteredAssemblies);
            }

            // Both branches then pass through the user filter, the connection filter against the
            // knee row and the final sort. The recommended count is taken from the resulting list.
            filteredAssemblies = PerformUserFilterForAssemblies(HipComponentStatus, filteredAssemblies, false);
            filteredAssemblies = FilterByConnections(null, KneeComponentStatus, filteredAssemblies);
            filteredAssemblies = SortFilteredAssemblies(filteredAssemblies);

            HipComponentStatus.RecommendedCount = GetRecommendedAssembliesCount(filteredAssemblies);
            // Clears the filter flag and requests repopulation, so later refreshes reuse this list
            // until SetDirtyFlags raises the flag again.
            HipComponentStatus.FilterRequired = false;
            HipComponentStatus.PopulationRequired = true;
            HipComponentStatus.Filtered = filteredAssemblies;
            return filteredAssemblies;
        }
		#endregion
		
		#region Filter Criteria
		
		/// <summary>
		/// Adds availableDistally = true to the base structural BK filter criteria.
		/// </summary>
		public override PropertyValueCollection GetStructuralBKFilterCriteria() 
		{
			PropertyValueCollection pvc = base.GetStructuralBKFilterCriteria();

			pvc.Add("availableDistally", true);
	
			return pvc;
		}
	
		/// <summary>
		/// Adds mobility and weight only when above zero, plus validFor set to this level. Unlike
		/// GetHipCriteria, there are no side or clearance terms.
		/// </summary>
		public virtual PropertyValueCollection GetHipFilterCriteria() 
		{
			PropertyValueCollection pvc = 
				new PropertyValueCollection();
			if (PatientMobility > 0) 
			{
				pvc.Add("mobility", PatientMobility);
			}

			if (PatientWeight > 0) 
			{
				pvc.Add("maxWeight", PatientWeight, osComparisonType.GreaterThanOrEqual);
			}
            pvc.Add("validFor", AmputationLevel);
            return pvc;
		}
		#endregion
		
		#region Select		

        // Set a Hip from it's articlenumber
		public bool SelectHip(System.String assemblyName)
        {
            // Looks up the hip by name in HipAssemblies with the same property list as the hip
            // query, and returns the bool from SelectAssemblyWithName.
            return SelectAssemblyWithName(HipComponentStatus, "HipAssemblies", assemblyName, GetHipRequiredProperties, true);
		}

		#endregion
		
		
		/// <summary>
		/// Fixed level code that also feeds validFor in both hip criteria builders.
		/// </summary>
		public override String AmputationLevel
		{
			get
			{
				return "HD";
			}
		}

		#region Clearance

	    /// <summary>
	    /// Clearance checks need both the AK and the BK available clearance to be positive; zero or
	    /// a negative value in either turns them off.
	    /// </summary>
	    public override bool AllowClearanceChecks 
		{
	        get 
	        {
	            return (AKAvailableClearance > 0 && BKAvailableClearance > 0);
	        }
	    }

	    #endregion
    }
}
