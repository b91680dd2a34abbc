/*
 * Configures the KD level of a lower-limb build with knee, foot and structural BK rows and no hip
 * row. SetDirtyFlags compares the values recorded by SaveQueriedState with the current ones to
 * mark rows for requery or refilter. The refresh list adds this level's steps, and
 * PopulateComponentsDisplay raises one event per row. The clearance overrides move all system
 * height onto BK: the BK height range is the total range, the AK heights and the net AK clearance
 * are zero, and the net BK clearance subtracts both the AK and the BK adjustments.
 */
using System;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
	public class KDLimbBuild : LowerLimbBuild
	{
		#region Component Status Init\Config
		
		/// <summary>
		/// Same setup as HD without a hip row: each status starts with all flags set, and only the
		/// knee is required for a complete build.
		/// </summary>
		protected override void InitComponentStatus() 
		{
			base.InitComponentStatus();			
			KneeComponentStatus = new ComponentStatus();
			FootComponentStatus = new ComponentStatus();
			StructuralBKComponentStatus = new ComponentStatus();
		
			KneeComponentStatus.SetAll(true);
			FootComponentStatus.SetAll(true);
			StructuralBKComponentStatus.SetAll(true);
		
			StructuralBKComponentsForClearance = new ComponentStatus();
			StructuralBKComponentsForClearance.SetAll(true);
			
			KneeComponentStatus.RequiredForCompleteBuild = true;
			
			AllComponentsStatus.Add(KneeComponentStatus);
			AllComponentsStatus.Add(StructuralBKComponentStatus);
			AllComponentsStatus.Add(FootComponentStatus);

			BKComponents.Add(KneeComponentStatus);
			BKComponents.Add(StructuralBKComponentStatus);
			BKComponents.Add(FootComponentStatus);
		}
		
		#endregion
		
		#region Limb Build Configuration
	
		public KDLimbBuild(OptionSelectorHandler osHandler, string language) : 
				base (osHandler, language)
		{
			
		}

		/// <summary>
		/// Only sets flags. Unlike HD, side and AK clearance are not checked, and a change in
		/// mobility or weight requeries only the knee.
		/// </summary>
		protected override void SetDirtyFlags() 
		{
			base.SetDirtyFlags();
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
			}
				
			if (QueriedPatientWeight != PatientWeight) 
			{
				KneeComponentStatus.QueryRequired = true;
			}		

            // A foot that was added, removed or swapped since the last query refilters the knee;
            // QueriedFoot is not assigned in this class.
            if (QueriedFoot != null || FootComponentStatus.CurrentAssembly != null)
	        {
                if (QueriedFoot == null || FootComponentStatus.CurrentAssembly == null)
                {
                    KneeComponentStatus.FilterRequired = true;
                }
                else if (QueriedFoot != FootComponentStatus.CurrentAssembly)
                {
                    KneeComponentStatus.FilterRequired = true;
                }
	        }
            
            //Orange color code
            if (QueriedKnee != null || KneeComponentStatus.CurrentAssembly != null)
            {
                // A knee change refilters the foot and requeries structural BK, whose criteria
                // take connections from the knee and foot rows.
                if (QueriedKnee == null || KneeComponentStatus.CurrentAssembly == null)
                {
                    FootComponentStatus.FilterRequired = true;
                    StructuralBKComponentStatus.QueryRequired = true;
                }
                else if (QueriedKnee != KneeComponentStatus.CurrentAssembly)
                {
                    FootComponentStatus.FilterRequired = true;                    
                    StructuralBKComponentStatus.QueryRequired = true;
                }
            }
		}

        /// <summary>
        /// Stores the knee that the query ran with and clears the user-filter flags for the knee
        /// and structural BK rows.
        /// </summary>
        protected override void SaveQueriedState()
        {
            base.SaveQueriedState();
            QueriedKnee = KneeComponentStatus.CurrentAssembly;
            //Reset FilterChanged indicator since all filtering is already applied in the queries
            KneeComponentStatus.UserFilterChanged = false;
            StructuralBKComponentStatus.UserFilterChanged = false;
        }
		
		#endregion
		
		#region Refresh\Query\Filter
		
		#region Queries
		#endregion
		
		/// <summary>
		/// Base steps come first, then structural BK clearance, knees, feet and structural BK, in
		/// that order.
		/// </summary>
		protected override System.Collections.Generic.List<RefreshComponent> GetRefreshMethods()
		{
			System.Collections.Generic.List<RefreshComponent> refreshComponents = base.GetRefreshMethods();
			refreshComponents.Add(RefreshStructuralBKForClearance);
			refreshComponents.Add(RefreshKnees);
			refreshComponents.Add(RefreshFeet);
			refreshComponents.Add(RefreshStructuralBK);
			
			return refreshComponents;
		}
		
		#region Filters

		#endregion		
		
		#region Populate
		protected override void PopulateComponentsDisplay()
		{
			base.PopulateComponentsDisplay();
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


        #endregion

		#region Filter Criteria
		
		public override PropertyValueCollection GetStructuralBKFilterCriteria() 
		{
			PropertyValueCollection pvc = base.GetStructuralBKFilterCriteria();

			pvc.Add("availableDistally", true);
	
			return pvc;
		}
		#endregion
		#region Select		
		#endregion
		
		
		public override String AmputationLevel
		{
			get
			{
				return "KD";
			}
		}

		#region Clearance
		/// <summary>
		/// The BK range equals the total range, because the AK heights below are zero.
		/// </summary>
		public override double BKSystemHeightMax
		{
			get { return TotalSystemHeightMax; }
		}

		public override double BKSystemHeightMin
		{
			get { return TotalSystemHeightMin; }
		}
		
		public override double AKSystemHeightMax
		{
			get { return 0; }
		}

		public override double AKSystemHeightMin
		{
			get { return 0; }
		}
		
		
	    protected override double AKAvailableClearanceNet
	    {
	        get 
	        { 
	            //No clearance for prosthetic AK since there is no leg above AK level
	            return 0; 
	        }
	    }
	    
	    /// <summary>
	    /// Subtracts both the BK and the AK adjustments from the available BK clearance; for
	    /// example, 400 with adjustments of 20 and 10 gives 370.
	    /// </summary>
	    protected override double BKAvailableClearanceNet
	    {
	        get 
	        { 
	            return BKAvailableClearance - GetBKClearanceAdjustments(false) 
	                - GetAKClearanceAdjustments(false); 
	        }
	    }
		
	    /// <summary>
	    /// Only the BK clearance must be positive, since the net AK clearance is zero at this
	    /// level.
	    /// </summary>
	    public override bool AllowClearanceChecks 
		{
	        get 
	        {
	            return (BKAvailableClearance > 0);
	        }
	    }

	    #endregion
    }
}
