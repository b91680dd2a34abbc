/*
 * Builds a lower-limb prosthesis configuration by querying and filtering candidate assemblies for
 * the socket adapter, knee, foot and the structural parts above (AK) and below (BK) the knee, and
 * by tracking the free space (clearance) those parts must fit into. Patient and build inputs are
 * set through plain properties. SetDirtyFlags compares them with the snapshot SaveQueriedState
 * took, and marks each ComponentStatus as needing either a new catalogue query or only a new
 * filter. The steps from GetRefreshMethods then query the engine with criteria built from the
 * current selections and filter the results by alignment, connections, clearance and user filters.
 * They store each result on its status and raise population events. The system-height properties
 * sum component heights with the socket, liner, sock and outer-liner heights, and these sums give
 * the clearance bounds used in the queries and filters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Tools;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Applications;

namespace MELTAZA.ELNOREN.Editors
{
	public class LowerLimbBuild : LimbBuild
	{
		/// <summary>
		/// Product name passed to every sock, liner, socket and socket-style article query in this
		/// class and returned by OSProductName.
		/// </summary>
		private const string			osProductName = "Lower Limb Prosthesis";
		
		/// <summary>
		/// One ComponentStatus per build slot. Any slot may be null when the build type lacks it,
		/// which is why most code checks for null first. The foot status is read without a check in
		/// SetDirtyFlags, SaveQueriedState, RefreshFeet and FilterKnees, so it must always be set.
		/// </summary>
		private ComponentStatus			socketAdapterComponentStatus;
		private ComponentStatus			kneeComponentStatus;
		private ComponentStatus			footComponentStatus;
		private ComponentStatus			structuralAKComponentStatus;
		private ComponentStatus			structuralBKComponentStatus;
		private ComponentStatus			hipComponentStatus;

		private ComponentStatus			structuralBKComponentsForClearance;			// the structural bk components to use when checking clearances
		private ComponentStatus			structuralAKComponentsForClearance;			// the structural ak components to use when checking clearances
		
		/// <summary>
		/// Backing delegates for the public events below. The custom add/remove accessors combine
		/// handlers into these fields so the OnPopulate methods can test them for null and invoke
		/// them.
		/// </summary>
		private PopulateComponentRow	socketAdapterPopulationRequired;
		private PopulateComponentRow	kneePopulationRequired;
		private PopulateComponentRow	footPopulationRequired;
		private PopulateComponentRow	structuralAKPopulationRequired;
		private PopulateComponentRow	structuralBKPopulationRequired;
		
		// have these build parameters been queried yet?
		private OBAssembly				queriedKnee;
		private OBAssembly				queriedFoot;
		private OBAssembly				queriedSocketAdapter;
		private OBAssembly				queriedStructuralAK;
		private OBAssembly				queriedStructuralBK;
		
		/// <summary>
		/// Values of the build inputs as they stood at the last SaveQueriedState. SetDirtyFlags
		/// compares each with its live counterpart to decide which statuses need requerying or
		/// refiltering.
		/// </summary>
		private int						queriedImpactLevel;
		private int						queriedFootFlexibility;
		private int						queriedPatientMobility;
		private double					queriedPatientWeight;
		private int						queriedFootSize;
		private int						queriedHeelHeight;
		private string					queriedOuterLinerName;
		private string					queriedSockName;
		private string					queriedValveName;
		private int						queriedPatientDistalCirc;
		private double					queriedSocketLength;
		
		private bool					buildConnectsAK;			// does the build (ak only components) cover the stump completely?
		private bool					buildConnectsBK;			// does the build (bk only components) cover the stump completely?

		/// <summary>
		/// Live patient inputs. A value of zero or less counts as not entered: the criteria
		/// builders then omit the mobility, weight or impact condition, and CheckMobilityAndWeight
		/// blocks assembly queries unless ShowAll is set.
		/// </summary>
		private int						patientMobility;
		private double					patientWeight;
		private int						impactLevel;
		private int						footFlexibility;
		
		/// <summary>
		/// Foot size and heel height feed the foot query. A heelHeight of -1 (the constructor
		/// default) means none was given, so GetFeetCriteria adds no heel range and
		/// CheckFootQueryPossible reports it missing unless ShowAll is set.
		/// </summary>
		private int						footSize;
		private int						heelHeight;
		
		private int						patientDistalCirc;
		private int						patientCalfCirc;
		private double					patientLimbLength;
		/// <summary>
		/// A positive designedSocketLength changes the height sums: GetSocketSystemHeight adds its
		/// difference from patientLimbLength, and the liner and sock heights then count as zero.
		/// </summary>
		private double					designedSocketLength;
		private string					sockName;
		private string					outerLinerName;
		
		private string					valveName;
		
		/// <summary>
		/// Catalogue records looked up by name in UpdateSockArticle and UpdateOuterLinerArticle.
		/// They are null when the name is empty or the lookup does not return exactly one record,
		/// and then they add no system height.
		/// </summary>
		private PropertyValueCollection		sockArticle;
		private PropertyValueCollection		outerLinerArticle;


		/// <summary>
		/// Both lists are recreated empty in InitComponentStatus and are the inputs to the AK and
		/// BK system-height sums and to ConfirmAllConnections.
		/// </summary>
		private ArrayList				bkComponents;				// the components building to the BK of the designed socket
		private ArrayList				akComponents;				// the components building to the AK of the designed socket
		
		/// <summary>
		/// Space above and below the stump, set from outside (see the property summaries).
		/// SetDirtyFlags compares these with the queried copies to raise the clearance-changed
		/// flags.
		/// </summary>
		private double					bkAvailableClearance;
		private double					akAvailableClearance;
		
		private double					queriedBKAvailableClearance;
		private double					queriedAKAvailableClearance;
		private double					queriedKneeDisplacement;

		/// <summary>
		/// Set by RefreshStructuralBK from CheckAssembliesStandard over the filtered structural BK
		/// list.
		/// </summary>
		private bool					standardBKAssembliesAvailable;

		/// <summary>
		/// Set to true in SetDirtyFlags and cleared only in SaveQueriedState. A clearance change
		/// therefore stays flagged until the next snapshot, even if the value is set back before
		/// then.
		/// </summary>
		private bool					akClearanceChanged;
		private bool					bkClearanceChanged;
		
		/// <summary>
		/// Each event stores its handlers in the matching private delegate field, which the
		/// OnPopulate method for that slot raises.
		/// </summary>
		public event PopulateComponentRow SocketAdapterPopulationRequired {
			add {
				socketAdapterPopulationRequired += value;
			}
			remove {
				socketAdapterPopulationRequired -= value;
			}
		}
		
		public event PopulateComponentRow KneePopulationRequired {
			add {
				kneePopulationRequired += value;
			}
			remove {
				kneePopulationRequired -= value;
			}
		}
		
		public event PopulateComponentRow FootPopulationRequired {
			add {
				footPopulationRequired += value;
			}
			remove {
				footPopulationRequired -= value;
			}
		}

		public event PopulateComponentRow StructuralAKPopulationRequired {
			add {
				structuralAKPopulationRequired += value;
			}
			remove {
				structuralAKPopulationRequired -= value;
			}
		}
		
		public event PopulateComponentRow StructuralBKPopulationRequired {
			add {
				structuralBKPopulationRequired += value;
			}
			remove {
				structuralBKPopulationRequired -= value;
			}
		}
		
		// The mobility dependencies are cached here by mobility to avoid having to make a database
		// query every time the recommended flexibility or impact has to be obtained
		private Dictionary<int, PropertyValueCollection>		_mobilityDependencyPropertiesList = new Dictionary<int, PropertyValueCollection>();
		
		/// <summary>
		/// Sets defaults before any query: mobility 1, foot size 28, heel height -1 (unset), an
		/// empty valve name, and zero socket length, distal circumference and limb length. With
		/// these, GetSocketSystemHeight starts from the socket article height alone and the adapter
		/// query has no size range.
		/// </summary>
		public LowerLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language )
		{
			PatientMobility = 1;	//default
			
			FootSize = 28;
			
			heelHeight = -1;		// default
			valveName = "";
			designedSocketLength = 0;
			PatientDistalCirc = 0;
			patientLimbLength = 0;
			
			AllComponentsDefaultSelectionOrder = AllComponentsStatus;
		}
		
		/// <summary>
		/// Gives this build a lower-limb article name extender over the supplied job data.
		/// </summary>
		public override void InitArticleNameExtender( IDataAccessible jobBlob )
		{
			ArticleNameExtender = new LLArticleNameExtender( jobBlob );
		}
		
		/// <summary>
		/// Runs the base initialisation, then forgets the queried assemblies and empties the AK and
		/// BK lists. Because queriedFoot is null, the next SetDirtyFlags treats any selected foot
		/// as a change and requeries the structural BK.
		/// </summary>
		protected override void InitComponentStatus()
		{
			// initialise component status
			base.InitComponentStatus();

			// final variables that tracks what was passed into the query engine so we can tell whether the build parameters have changed
			queriedFoot = null;
			queriedKnee = null;
			queriedSocketAdapter = null;
			queriedStructuralAK = null;
			queriedStructuralBK = null;
			
			akComponents = new ArrayList();
			bkComponents = new ArrayList();
		}
		
		/// <summary>
		/// Each Select method picks an assembly by name through the base SelectAssemblyWithName,
		/// passing its status, its assembly category and its required-properties builder. Both
		/// structural selectors use the StructuralAssemblies category and differ only in status and
		/// properties.
		/// </summary>
		public bool SelectFoot( string assemblyName )
		{
			return SelectAssemblyWithName( footComponentStatus, "FootAssemblies", assemblyName, new GetPropertyValueCollection( GetFeetRequiredProperties ), true );
		}
		
		public bool SelectKnee( string assemblyName )
		{
			return SelectAssemblyWithName( kneeComponentStatus, "KneeAssemblies", assemblyName, new GetPropertyValueCollection( GetKneeRequiredProperties ), true );
		}
		
		public bool SelectSocketAdapter( string assemblyName )
		{
			return SelectAssemblyWithName( socketAdapterComponentStatus, "SocketAdapterAssemblies", assemblyName, new GetPropertyValueCollection( GetSocketAdapterRequiredProperties ), true );
		}
		
		public bool SelectStructuralAK( string assemblyName )
		{
			return SelectAssemblyWithName( structuralAKComponentStatus, "StructuralAssemblies", assemblyName, new GetPropertyValueCollection( GetStructuralAKRequiredProperties ), true );
		}
		
		public bool SelectStructuralBK( string assemblyName )
		{
			return SelectAssemblyWithName( structuralBKComponentStatus, "StructuralAssemblies", assemblyName, new GetPropertyValueCollection( GetStructuralBKRequiredProperties ), true );
		}

		/// <summary>
		/// Builds one list of extra assembly-contents fields and gives each existing status its own
		/// Clone. Adding forHarmony to the structural BK copy therefore leaves the other statuses'
		/// lists unchanged. The two system-height fields are included only when
		/// IncludeArticleSystemHeights is set, and statuses that are null at this point get
		/// nothing.
		/// </summary>
		protected override void InitAdditionalComponentRequirements()
		{
			base.InitAdditionalComponentRequirements();
			
			// add additional fields to be retrieved from assembly contents records in the query - e.g. articleNumber
			PropertyValueCollection pvc = new PropertyValueCollection();
			pvc.Add( "articleNumber" );
			pvc.Add( "catalogueCode" );
			pvc.Add( "imageCode" );
			pvc.Add( "material" );
			pvc.Add( "orderFormAlternativesBase" );
			pvc.Add( "extraQueryCode" );
			pvc.Add( "excludeFromOrderForm" );
			pvc.Add( "isServiceFab" );
			pvc.Add( "extensibleArticleNumber" );
			
			if ( IncludeArticleSystemHeights )
			{
				pvc.Add( "systemHeight" );
				pvc.Add( "systemHeightMax" );
			}
			
			if ( HipComponentStatus != null )
			{
				HipComponentStatus.AssemblyCategoryName = "HipAssemblies";
				HipComponentStatus.AdditionalAssemblyContentsRequiredProperties = pvc.Clone();
			}
			
			if ( socketAdapterComponentStatus != null )
			{
				socketAdapterComponentStatus.AssemblyCategoryName = "SocketAdapterAssemblies";
				socketAdapterComponentStatus.AdditionalAssemblyContentsRequiredProperties = pvc.Clone();
			}
			
			if ( kneeComponentStatus != null )
			{
				kneeComponentStatus.AssemblyCategoryName = "KneeAssemblies";
				kneeComponentStatus.AdditionalAssemblyContentsRequiredProperties = pvc.Clone();
			}
			
			if ( structuralAKComponentStatus != null )
			{
				structuralAKComponentStatus.AssemblyCategoryName = "StructuralAssemblies";
				structuralAKComponentStatus.AdditionalAssemblyContentsRequiredProperties = pvc.Clone();
			}
			
			if ( structuralBKComponentStatus != null )
			{
				structuralBKComponentStatus.AssemblyCategoryName = "StructuralAssemblies";
				structuralBKComponentStatus.AdditionalAssemblyContentsRequiredProperties = pvc.Clone();
				structuralBKComponentStatus.AdditionalAssemblyContentsRequiredProperties.Add( "forHarmony" );
			}
			
			if ( footComponentStatus != null )
			{
				footComponentStatus.AssemblyCategoryName = "FootAssemblies";
				footComponentStatus.AdditionalAssemblyContentsRequiredProperties = pvc.Clone();
			}
		}
		
		/// <summary>
		/// Compares live inputs with the snapshot from SaveQueriedState. QueryRequired means a
		/// status must run a new catalogue query; FilterRequired means only its existing results
		/// must be refiltered and reselected. Flags are only set here, never cleared. For example,
		/// changing the weight from 80 to 90 requeries socket adapters, structural BK, both
		/// clearance sets and feet, and refilters knees and feet.
		/// </summary>
		protected override void SetDirtyFlags()
		{
			base.SetDirtyFlags();
			
			// AK clearance also counts as changed when the designed socket length differs, because
			// GetSocketSystemHeight, and through it the AK system heights and net space, depend on
			// that length.
			if ( AKAvailableClearance != QueriedAKAvailableClearance || queriedSocketLength != DesignedSocketLength )
			{
				AKClearanceChanged = true;
			}
			
			if ( BKAvailableClearance != QueriedBKAvailableClearance )
			{
				BKClearanceChanged = true;
			}
			
			// the foot is user selectable, so need to check the user filter
			if ( footComponentStatus.UserFilterChanged )
			{
				footComponentStatus.FilterRequired = true;
			}
			
			// The socket adapter is the other status whose user filter is checked. A user filter
			// change only refilters and never requeries.
			if ( socketAdapterComponentStatus != null )
			{
				if ( socketAdapterComponentStatus.UserFilterChanged )
				{
					socketAdapterComponentStatus.FilterRequired = true;
				}
			}

			// query feet if foot size or heel height changed
			if ( queriedFootSize != footSize
				|| queriedHeelHeight != heelHeight )
			{
				footComponentStatus.QueryRequired = true;
			}
			
			// requery clearance structures and feet, filter knees if activity level changed
			if ( queriedPatientMobility != patientMobility )
			{
				if ( structuralBKComponentsForClearance != null )
				{
					structuralBKComponentsForClearance.QueryRequired = true;
				}
				
				if ( structuralAKComponentsForClearance != null )
				{
					structuralAKComponentsForClearance.QueryRequired = true;
				}
				
				if ( kneeComponentStatus != null )
				{
					kneeComponentStatus.FilterRequired = true;
				}
				
				if ( footComponentStatus != null )
				{
					footComponentStatus.QueryRequired = true;
					footComponentStatus.FilterRequired = true;	// need to reselect
				}
			}

			// query feet and filter if flexibility or impact changed
			if ( queriedFootFlexibility != FootFlexibility 
				|| queriedImpactLevel != ImpactLevel )
			{
				if ( footComponentStatus != null )
				{
					footComponentStatus.QueryRequired = true;
					footComponentStatus.FilterRequired = true;
				}
			}

			if ( queriedPatientWeight != patientWeight )
			{
				if ( socketAdapterComponentStatus != null )
				{
					socketAdapterComponentStatus.QueryRequired = true;
				}
				
				if ( structuralBKComponentStatus != null )
				{
					structuralBKComponentStatus.QueryRequired = true;
				}
				
				if ( structuralBKComponentsForClearance != null )
				{
					structuralBKComponentsForClearance.QueryRequired = true;
				}
				
				if ( structuralAKComponentsForClearance != null )
				{
					structuralAKComponentsForClearance.QueryRequired = true;
				}
				
				if ( kneeComponentStatus != null )
				{
					kneeComponentStatus.FilterRequired = true;
				}
				
				if ( footComponentStatus != null )
				{
					footComponentStatus.QueryRequired = true;
					footComponentStatus.FilterRequired = true;	// need to reselect
				}
			}

			// update the sock and outer liner articles if they changed
			if ( queriedSockName != SockName )
			{
				// The article is reloaded at once rather than flagged, so the sock height used by
				// the clearance sums matches the new name straight away.
				UpdateSockArticle();
			}

			if ( queriedOuterLinerName != OuterLinerName )
			{
				UpdateOuterLinerArticle();
			}
			
			// A socket change requeries the structural BK and its clearance set and reloads the
			// socket article. That article's socketType, forHarmony and harmonyType drive the
			// socket adapter and harmony criteria.
			if ( QueriedSocketName != SocketName )
			{
				if ( structuralBKComponentStatus != null )
				{
					structuralBKComponentStatus.QueryRequired = true;
				}
				
				if ( structuralBKComponentsForClearance != null )
				{
					structuralBKComponentsForClearance.QueryRequired = true;
				}
				
				UpdateSocketArticle();
			}
		
			// Liner has changed so update the liner article
			if ( QueriedLinerName != LinerName )
			{
				UpdateLinerArticle();
			}

			// Socket adapters depend on the liner's downConnector and size, on the socket type
			// and, when no liner size is known, on the distal circumference. A change in any of
			// these requeries them.
			if ( socketAdapterComponentStatus != null )
			{
				if ( QueriedLinerName != LinerName
					|| QueriedSocketName != SocketName
					|| queriedPatientDistalCirc != patientDistalCirc )
				{
					socketAdapterComponentStatus.QueryRequired = true;
				}
			}
			
			// could be different foot for different side
			if ( QueriedSide != this.Side )
			{
				footComponentStatus.QueryRequired = true;
			}
			
			// check whether clearance has changed
			if ( AKClearanceChanged )
			{
				if ( structuralAKComponentStatus != null )
				{
					structuralAKComponentStatus.QueryRequired = true;
				}
					
				if ( kneeComponentStatus != null )
				{
					kneeComponentStatus.FilterRequired = true;
				}
				
				// socket adapter avail clearance needs to be updated too
				if ( socketAdapterComponentStatus != null )
				{
					socketAdapterComponentStatus.FilterRequired = true;
				}
					
			}
			
			// KneeDisplacement is computed from the AK clearance remaining, so it can shift
			// without any input of its own changing. The structural BK clearance bounds and the
			// foot clearance margin subtract it.
			if ( KneeDisplacement != QueriedKneeDisplacement )
			{
				if ( structuralBKComponentStatus != null )
				{
					structuralBKComponentStatus.QueryRequired = true;
				}
					
				footComponentStatus.FilterRequired = true;
			}
			
			// A BK clearance change refilters the foot and knee and requeries the structural BK,
			// whose clearance bounds are built from BKAvailableClearance.
			if ( BKClearanceChanged )
			{
				footComponentStatus.FilterRequired = true;
					
				if ( structuralBKComponentStatus != null )
				{
					structuralBKComponentStatus.QueryRequired = true;
				}
				
				if ( kneeComponentStatus != null )
				{
					kneeComponentStatus.FilterRequired = true;
				}
			}
			
			// if foot has changed, need to check foot/structural bk compatibility
			if ( queriedFoot != null || footComponentStatus.CurrentAssembly != null )
			{
				// Exactly one of the two being null means a foot was added or removed; when both
				// exist they are compared with !=. The structural BK query reads the foot's moment
				// properties through AddMomentCriteria, so a different foot needs new structural
				// BK results.
				if ( queriedFoot == null || footComponentStatus.CurrentAssembly == null )
				{
					if ( structuralBKComponentStatus != null )
					{
						structuralBKComponentStatus.QueryRequired = true;
					}
				}
				else if ( queriedFoot != footComponentStatus.CurrentAssembly ) 
				{     
					if ( structuralBKComponentStatus != null )
					{
						structuralBKComponentStatus.QueryRequired = true;		// need to rebuild everything from there if foot changes
					}
				}
			}
		}

		/// <summary>
		/// Records the live inputs as the new baseline for SetDirtyFlags, then clears the
		/// clearance-changed and user-filter-changed flags. Any change made after this snapshot is
		/// detected against it at the next SetDirtyFlags.
		/// </summary>
		protected override void SaveQueriedState()
		{
			base.SaveQueriedState();
			
			queriedFootSize = FootSize;
			queriedHeelHeight = HeelHeight;
			queriedPatientWeight = PatientWeight;
			queriedPatientMobility = PatientMobility;
			queriedPatientDistalCirc = PatientDistalCirc;
			queriedFootFlexibility = FootFlexibility;
			queriedImpactLevel = ImpactLevel;
			queriedValveName = valveName;
			QueriedLinerName = LinerName;
			
			QueriedSide = this.Side;
			
			queriedFoot = FootComponentStatus.CurrentAssembly;
			
			queriedSocketLength = DesignedSocketLength;
			queriedOuterLinerName = outerLinerName;
			queriedSockName = sockName;
			
			if ( structuralBKComponentStatus != null )
			{
				QueriedStructuralBK = structuralBKComponentStatus.CurrentAssembly;
			}
			
			// KneeDisplacement is recomputed from the AK components on every read, so this stored
			// copy is the value the next SetDirtyFlags compares against.
			QueriedAKAvailableClearance = AKAvailableClearance;
			QueriedBKAvailableClearance = BKAvailableClearance;
			QueriedKneeDisplacement = KneeDisplacement;

			AKClearanceChanged = false;
			BKClearanceChanged = false;
			
			if ( socketAdapterComponentStatus != null )
			{
				QueriedSocketAdapter = socketAdapterComponentStatus.CurrentAssembly;
			}
			
			footComponentStatus.UserFilterChanged = false;
			
			if ( socketAdapterComponentStatus != null )
			{
				socketAdapterComponentStatus.UserFilterChanged = false;
			}
		}
		
		/// <summary>
		/// Appends this build's steps after the base steps. The two clearance queries are listed
		/// first because FilterSocketAdapters, FilterKnees and FilterFeet read their Queried lists.
		/// Structural AK and BK come after socket adapters, knees and feet because their criteria
		/// and default selection read the current knee, foot and adapter.
		/// </summary>
		protected override List<RefreshComponent> GetRefreshMethods()
		{
			List<RefreshComponent> methods = base.GetRefreshMethods();
			
			methods.Add(  new RefreshComponent( RefreshStructuralAKForClearance ) );
			methods.Add(  new RefreshComponent( RefreshStructuralBKForClearance ) );
			methods.Add( new RefreshComponent( RefreshSocketAdapters ) );
			methods.Add( new RefreshComponent( RefreshKnees ) );
			methods.Add( new RefreshComponent( RefreshFeet ) );
			methods.Add( new RefreshComponent( RefreshStructuralAK ) );
			methods.Add( new RefreshComponent( RefreshStructuralBK ) );
			
			return methods;
		}
		
		/// <summary>
		/// Reselect the current assembly of each component.
		/// </summary>
		protected override void SelectComponents()
		{
			base.SelectComponents();
			ReSelectComponent( socketAdapterComponentStatus );
			ReSelectComponent( kneeComponentStatus );
			ReSelectComponent( footComponentStatus );
			ReSelectComponent( structuralAKComponentStatus );
			ReSelectComponent( structuralBKComponentStatus );
		}
		
		/// <summary>
		/// Queries the AK clearance set only when that set exists and at least one of structural
		/// AK, socket adapter or knee is active. structuralAKComponentStatus is read without a null
		/// check, so it must exist whenever the AK clearance set does.
		/// </summary>
		protected virtual void RefreshStructuralAKForClearance()
		{
			if ( structuralAKComponentsForClearance != null )
			{
				if (  structuralAKComponentStatus.IsActive || ( socketAdapterComponentStatus != null && socketAdapterComponentStatus.IsActive ) 
						|| ( kneeComponentStatus != null && kneeComponentStatus.IsActive ) )
				{
					QueryStructuralAKForClearance();
				}
			}
		}
		
		/// <summary>
		/// Same rule for the BK side: the set must exist and structural BK, knee or foot must be
		/// active. structuralBKComponentStatus is read unchecked, so it must exist along with the
		/// BK clearance set.
		/// </summary>
		protected virtual void RefreshStructuralBKForClearance()
			{
				if ( structuralBKComponentsForClearance != null )
				{
					if ( structuralBKComponentStatus.IsActive || ( kneeComponentStatus != null && kneeComponentStatus.IsActive ) 
							|| ( footComponentStatus != null && footComponentStatus.IsActive ) )
					{
						QueryStructuralBKForClearance();
					}
				}
		}
		
		/// <summary>
		/// Absent or inactive slots are skipped entirely, which leaves their previous Filtered list
		/// in place.
		/// </summary>
		protected virtual void RefreshSocketAdapters()
		{
			if ( socketAdapterComponentStatus != null && socketAdapterComponentStatus.IsActive )
			{
				ArrayList queriedComponents = QuerySocketAdapters();
				FilterSocketAdapters( queriedComponents );
			}
		}
		
		protected virtual void RefreshKnees()
		{
			if ( kneeComponentStatus != null && kneeComponentStatus.IsActive )
			{
				ArrayList queriedComponents = QueryKnees();
				FilterKnees( queriedComponents );
			}
		}
		
		/// <summary>
		/// The foot status is read without a null check here, so it must exist.
		/// </summary>
		protected virtual void RefreshFeet()
		{
			if ( footComponentStatus.IsActive )
			{
				ArrayList queriedComponents = QueryFeet();
				FilterFeet( queriedComponents );
			}
		}
		
		/// <summary>
		/// After query and filter, records whether any filtered assembly is standard, then applies
		/// the knee-driven default selection.
		/// </summary>
		protected virtual void RefreshStructuralBK()
		{
			if ( structuralBKComponentStatus != null && structuralBKComponentStatus.IsActive )
			{
				ArrayList queriedComponents = QueryStructuralBK();
				ArrayList filteredComponents = FilterStructuralBK( queriedComponents );
				
				standardBKAssembliesAvailable = CheckAssembliesStandard( filteredComponents );
				
				SelectDefaultStructuralBK();
			}
		}
		
		/// <summary>
		/// When the chosen knee includes a tube, keeps the current structural BK if an assembly
		/// with the same ID is still in Filtered. Otherwise it selects the first filtered assembly
		/// whose includedTube is true; if none qualifies, the selection is left as it was.
		/// Afterwards, when a knee slot exists but has no knee chosen, any structural BK selection
		/// is cleared. Without a knee slot the selection is not touched.
		/// </summary>
		private void SelectDefaultStructuralBK()
		{
			if ( kneeComponentStatus != null && kneeComponentStatus.CurrentAssembly != null )
			{
				if ( structuralBKComponentStatus != null && structuralBKComponentStatus.Filtered != null )
				{
					// select tube to match knee
					if ( kneeComponentStatus.CurrentAssembly.AssemblyProperties.propertyExists( "includesTube" ) && (bool)kneeComponentStatus.CurrentAssembly.AssemblyProperties["includesTube"].getFirstValueOrDefault( false ) )
					{
						bool assemblyAvailable = false;
						
						// if current assembly exists and is available, don't change the selection
						if ( structuralBKComponentStatus.CurrentAssembly != null )
						{
							// Matching is by ID, so an equal assembly returned by a new query
							// still counts as available.
							long currentAssemblyID = structuralBKComponentStatus.CurrentAssembly.ID;
							
							foreach ( OBAssembly assembly in structuralBKComponentStatus.Filtered )
							{
								if ( assembly.ID == currentAssemblyID )
								{
									assemblyAvailable = true;
									break;
								}
							}
						}
						
						// otherwise, find one that matches knee properties - use first one that includes a tube
						if ( ! assemblyAvailable )
						{
							foreach ( OBAssembly assembly in structuralBKComponentStatus.Filtered )
							{
								if ( assembly.AssemblyProperties.propertyExists( "includedTube" ) && (bool)assembly.AssemblyProperties["includedTube"].getFirstValueOrDefault( false ) == true )
								{
									structuralBKComponentStatus.CurrentAssembly = assembly;
									break;
								}
							}
						}
					}
				}
			}
			
			if ( kneeComponentStatus != null && kneeComponentStatus.CurrentAssembly == null
				&& structuralBKComponentStatus != null && structuralBKComponentStatus.CurrentAssembly != null )
			{
				// if no knee chosen, clear overall selection - user must select knee first
				structuralBKComponentStatus.CurrentAssembly = null;
			}
		}
		
		/// <summary>
		/// An absent (null) knee or adapter slot does not block the structural AK selection; only
		/// an existing slot with nothing chosen clears it.
		/// </summary>
		protected virtual void RefreshStructuralAK()
		{
			if ( structuralAKComponentStatus != null && structuralAKComponentStatus.IsActive )
			{
				ArrayList queriedComponents = QueryStructuralAK();
				FilterStructuralAK( queriedComponents );
				
				// if no knee or sa chosen, clear overall selection - user must select knee first
				if ( ( kneeComponentStatus != null && kneeComponentStatus.CurrentAssembly == null ) || ( socketAdapterComponentStatus != null && socketAdapterComponentStatus.CurrentAssembly == null ) )
				{
					if ( structuralAKComponentStatus != null && structuralAKComponentStatus.CurrentAssembly != null )
					{
						structuralAKComponentStatus.CurrentAssembly = null;
					}
				}
			}
		}
		
		/// <summary>
		/// Starts the AK connection chain from the liner's downConnector. Returns null when there
		/// is no liner article or it lacks that property; ConfirmAllConnections passes the result
		/// on as is.
		/// </summary>
		protected override PropertyValuePair GetInitialDownConnector()
		{
			PropertyValuePair downConnector = null;
			
			if ( LinerArticle != null && LinerArticle.propertyExists( "downConnector" ) )
				downConnector = LinerArticle["downConnector"];
				
			return downConnector;
		}
		
		/// <summary>
		/// Knee queries run only when CheckMobilityAndWeight passes, and that check also keeps the
		/// mobility and weight warning up to date.
		/// </summary>
		private ArrayList QueryKnees()
		{
			return PerformAssemblyQuery( kneeComponentStatus, new GetAssemblyQuery( GetKneeAssemblyQuery ), new CheckWhetherQueryPossible( CheckMobilityAndWeight ), "KneeAssemblies", false );
		}

		/// <summary>
		/// Clears the article first, so a failed or ambiguous lookup leaves null rather than the
		/// previous sock. Only an exact single match is kept. sockName.Length is read directly, so
		/// the name must not be null. systemHeight is fetched for GetSockSystemHeight.
		/// </summary>
		private void UpdateSockArticle()
		{
			SockArticle = null;
			if ( sockName.Length > 0 )
			{
				// retrieve additional properties
				PropertyValueCollection pvc = new PropertyValueCollection();
				pvc.Add( "systemHeight" );
				pvc.Add( "isServiceFab" );
				OSArticleQueryResultSet results = OSHandler.Engine.performQuery( osProductName, "Socks", SockName, pvc );

				if ( results.ResultCount == 1 )
				{
					SockArticle = results[ 0 ];
				}
			}
		}
		
		/// <summary>
		/// Same single-match lookup for the outer liner, whose systemHeight feeds
		/// GetOuterLinerSystemHeight; OuterLinerName must not be null here.
		/// </summary>
		private void UpdateOuterLinerArticle()
		{
			OuterLinerArticle = null;
			if ( OuterLinerName.Length > 0 )
			{
				// retrieve additional properties
				PropertyValueCollection pvc = new PropertyValueCollection();
				pvc.Add( "systemHeight" );
				pvc.Add( "isServiceFab" );
				OSArticleQueryResultSet results = OSHandler.Engine.performQuery( osProductName, "Outer Liners", OuterLinerName, pvc );

				if ( results.ResultCount == 1 )
				{
					OuterLinerArticle = results[ 0 ];
				}
			}
		}

		/// <summary>
		/// Same single-match lookup for the socket style, fetching only allowsCoveredPatellaChoice.
		/// </summary>
		protected virtual void UpdateSocketStyleArticle()
		{
			SocketStyleArticle = null;
			if ( SocketStyleName.Length > 0 )
			{
				// retrieve additional properties
				PropertyValueCollection pvc = new PropertyValueCollection();
				pvc.Add( "allowsCoveredPatellaChoice" );
				OSArticleQueryResultSet results = OSHandler.Engine.performQuery( osProductName, "Socket Style", SocketStyleName, pvc );

				if ( results.ResultCount == 1 )
				{
					SocketStyleArticle = results[ 0 ];
				}
			}
		}

		/// <summary>
		/// The fetched fields include those this class reads: socketType for the adapter criteria,
		/// forHarmony and harmonyType for the Harmony checks, and systemHeight for the socket
		/// height. The article stays null unless exactly one socket matches.
		/// </summary>
		protected virtual void UpdateSocketArticle()
		{
			SocketArticle = null;
			if ( SocketName.Length > 0 )
			{
				// retrieve additional properties
				PropertyValueCollection pvc = new PropertyValueCollection();
				pvc.Add( "socketType" );
				pvc.Add( "isServiceFab" );
				pvc.Add( "vacuumSocket" );
				pvc.Add( "forHarmony" );
				pvc.Add( "harmonyType" );
				pvc.Add( "isDefinitive" );
				pvc.Add( "systemHeight" );
				pvc.Add( "imageCode" );
				OSArticleQueryResultSet results = OSHandler.Engine.performQuery( osProductName, "Sockets", SocketName, pvc );
				if ( results.ResultCount == 1 )
				{
					SocketArticle = results[ 0 ];
				}

			}
		}
		
		/// <summary>
		/// Creates a collection when given null. It adds providesHarmony, true or false, only when
		/// AllowsHarmony is set. AllowsHarmony returns false in this class, so the condition is
		/// added only when a subclass overrides it.
		/// </summary>
		protected PropertyValueCollection AddHarmonyCriteria( PropertyValueCollection criteria )
		{
			if ( criteria == null )
				criteria = new PropertyValueCollection();
			
			// harmony support
			if ( AllowsHarmony )
			{
				bool isHarmonyRequired = CheckHarmonyComponentsRequired();
				criteria.Add( "providesHarmony", isHarmonyRequired );
			}
			
			return criteria;
		}
		
		/// <summary>
		/// This checks whether Harmony components are required, based on the cosmesis socket the client has selected, and whether Harmony is allowed for
		/// the build.
		/// </summary>
		/// <returns></returns>
		public bool CheckHarmonyComponentsRequired()
		{
			bool isRequired = false;
			
			if ( SocketArticle != null && SocketArticle.propertyExists( "forHarmony" ) )
			{
				bool forHarmony = (bool)SocketArticle["forHarmony"].getFirstValueOrDefault( false );
				
				if ( forHarmony && SocketArticle.propertyExists( "harmonyType" ) )
				{
					string harmonyType = (string)SocketArticle["harmonyType"].getFirstValueOrDefault( "" );
					
					// only check for mechanical Harmony - if cosmesis not mechanical, we expect people to use a KC and LMC, so there is no need to return anyway
					if ( harmonyType == "mechanical" )
					{
						isRequired = true;
					}
				}
			}
			
			return isRequired;
		}
		
		/// <summary>
		/// Fetches downConnector and linerSize for socket adapter matching, systemHeight for the
		/// liner height, and forHarmony for the fit-kit accessories. The article is cleared first,
		/// and only a single match is kept.
		/// </summary>
		protected void UpdateLinerArticle()
		{
			LinerArticle = null;
			
			if ( LinerName.Length > 0 )
			{
				// retrieve additional properties
				PropertyValueCollection pvc = new PropertyValueCollection();
				pvc.Add( "downConnector" );
				pvc.Add( "isServiceFab" );
				pvc.Add( "linerSize" );
				pvc.Add( "systemHeight" );
				pvc.Add( "forHarmony" );
				OSArticleQueryResultSet results = OSHandler.Engine.performQuery( osProductName, "Inner Liners", LinerName, pvc );
	
				if ( results.ResultCount == 1 )
				{
					LinerArticle = results[ 0 ];
				}
			}
		}
		
		/// <summary>
		/// Reloads the socket and liner articles first because the harmonyType test reads the
		/// socket article. Only an electrical harmonyType triggers a query of Additional articles
		/// of type electricHarmony. MiscellaneousArticles stays null when no query runs or nothing
		/// is found, and each result without componentTypeName is tagged Additional.
		/// </summary>
		protected override void UpdateMiscellaneousArticles()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			
			bool queryRequired = false;
			MiscellaneousArticles = null;
			
			UpdateSocketArticle();
			UpdateLinerArticle();
			
			if ( SocketArticle != null && SocketArticle.propertyExists( "harmonyType" ) )
			{
				string harmonyType = (string)SocketArticle["harmonyType"].getFirstValueOrDefault( "" );
				
				if ( harmonyType == "electrical" )
				{
					queryRequired = true;
					criteria.Add( "type", "electricHarmony" ).groupName = "miscGroup";
				}
			}
			
			if ( queryRequired )
			{
				PropertyValueCollection requiredFields = new PropertyValueCollection();
				requiredFields.Add( "articleNumber" );
				requiredFields.Add( "orderFormAlternativesBase" );
				requiredFields.Add( "extraQueryCode" );
				requiredFields.Add( "catalogueCode" );
				requiredFields.Add( "isServiceFab" );
			
				OSArticleQueryResultSet results = OSHandler.Engine.performQuery( criteria, requiredFields, OSProductName, "Additional" );
				
				if ( results.ResultCount > 0 )
				{
					MiscellaneousArticles = new ArrayList();
					
					foreach ( PropertyValueCollection pvc in results.QueriedArticles )
					{
						if ( ! pvc.propertyExists( "componentTypeName" ) )
						{
							pvc.Add( "componentTypeName", "Additional" );
						}
						
						MiscellaneousArticles.Add( pvc );
					}
				}
			}
		}
		
		/// <summary>
		/// Reloads the liner article, then appends fit-kit Additional articles to the base
		/// accessories only when the liner's forHarmony is true. The fit-kit type condition is
		/// named typeForFitKit and grouped under miscGroup.
		/// </summary>
		public override ArrayList GetLinerAccessories()
		{
			ArrayList liners = base.GetLinerAccessories();
			
			bool queryRequired = false;
		
			// define liner accessories
			PropertyValueCollection criteria = new PropertyValueCollection();
		
			// Only query for liner accessories if some are actually defined - else the database query will result in 
			// an invalid query error.
			UpdateLinerArticle();
			if ( LinerArticle != null && LinerArticle.propertyExists( "forHarmony" ) )
			{
				if ( (bool)LinerArticle["forHarmony"].getFirstValueOrDefault( false ) == true )
				{
					queryRequired = true;
					criteria.Add( "type", "fitKit", "typeForFitKit" ).groupName = "miscGroup";
				}
			}

			if ( queryRequired )
			{
				PropertyValueCollection requiredFields = new PropertyValueCollection();
				requiredFields.Add( "articleNumber" );
				requiredFields.Add( "orderFormAlternativesBase" );
				requiredFields.Add( "extraQueryCode" );
				requiredFields.Add( "catalogueCode" );
				requiredFields.Add( "isServiceFab" );
			
				OSArticleQueryResultSet results = OSHandler.Engine.performQuery( criteria, requiredFields, OSProductName, "Additional" );
				
				if ( results.ResultCount > 0 )
				{
					foreach ( PropertyValueCollection pvc in results.QueriedArticles )
					{
						if ( ! pvc.propertyExists( "componentTypeName" ) )
						{
							pvc.Add( "componentTypeName", "Additional" );
						}
						
						liners.Add( pvc );
					}
				}				
			}

			return liners;
		}
		
		/// <summary>
		/// Edition, ES mode, amputation level, country and weight conditions always apply; socket
		/// type, size range and connection conditions are skipped under ShowAll. Example: a liner
		/// size of 0 with patientDistalCirc 250 gives diameter 250, so only adapters with
		/// MinCircDist ≤ 250 ≤ MaxCircDist match. If both are 0, no size condition is added.
		/// </summary>
		protected virtual PropertyValueCollection GetSocketAdapterCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();

			// Outside the OccuBuilder edition, productionModeOnly must be false.
			if ( OBedv.ValidSoftwareEdition != SoftwareEdition.OccuBuilder )
			{
				criteria.Add( "productionModeOnly", false );
			}
			
			// In ES measure mode adapters must be valid standalone, and in ES socket mode valid
			// for socket design; other modes add neither condition.
			if ( ESMode == Enums.ESMode.ESMeasure )
			{
				criteria.Add( "validForESStandalone", true );
			}
			else if ( ESMode == Enums.ESMode.ESSocket )
			{
				criteria.Add( "validForSocketDesign", true );
			}
			
			criteria.Add( "validFor", AmputationLevel );
			
			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general

			if ( patientWeight > 0 )
			{
				criteria.Add( "MaxWeight", patientWeight, osComparisonType.GreaterThanOrEqual );
			}

			// skip these additional checks when all components are shown
			if ( ! ShowAll )
			{
				// specify socket type to match any already chosen
				if ( SocketArticle != null )
				{
					// The socket type is matched with the amputation level appended, so stored
					// adapter socketType values must carry that suffix.
					string socketType = (string)SocketArticle["socketType"].getFirstValueOrDefault( "" );
					if ( socketType.Length > 0 )
					{
						criteria.Add( "socketType", socketType + AmputationLevel );
					}
				}
				
				// search for adapters to match liner downConnector, and diameter of either the liner, or the estimated distal diameter if not
				// determined yet
				PropertyValuePair downConnector;
				int diameter = 0;
				
				if ( LinerArticle != null )
				{
					downConnector = LinerArticle["downConnector"];
					diameter = (int)LinerArticle["linerSize"].getFirstValueOrDefault( 0 );
				}
				else
				{
					// Without a liner article, the connection criteria start from the
					// downConnector value liner_no_locking_m.
					downConnector = new PropertyValuePair( "downConnector", "liner_no_locking_m", "downConnector" );
				}
				
				if ( diameter == 0 )
				{
					diameter = patientDistalCirc;
				}
				
				if ( diameter > 0 )
				{
					criteria.Add( "MaxCircDist", diameter, osComparisonType.GreaterThanOrEqual );
					criteria.Add( "MinCircDist", diameter, osComparisonType.LessThanOrEqualsTo );
				}
				
				criteria = AddCriteriaForConnections( criteria, downConnector, null );
			}
			
			return criteria;
		}
		
		/// <summary>
		/// Side is always a condition; mobility and foot size are added only when positive.
		/// </summary>
		protected virtual PropertyValueCollection GetFeetCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
		
			criteria.Add( "side", Side );

			if ( patientMobility > 0 )
				criteria.Add("mobility", patientMobility );

			if ( footSize > 0 )
				criteria.Add( "FootSize", footSize );
			
			// A heel height of 0 is a valid request; only the -1 unset marker skips it. Example:
			// heelHeight 10 gives 5 ≤ heelHeight < 15.
			if ( heelHeight >= 0 )
			{
				// Use a range centred on the requested heel height rather than >= to the requested heel height.
				criteria.Add( "heelHeight", heelHeight + 5, osComparisonType.lessThan, "heelHeightMax" );
				criteria.Add( "heelHeight", heelHeight - 5, osComparisonType.GreaterThanOrEqual, "heelHeightMin" );
			}
			
			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general
			
			criteria.Add( "validFor", AmputationLevel );
			
			// The weight window depends on FootFlexibility: 1 uses the shift-left limits, 3 uses
			// the shift-right limits, and any other value (including 2) uses plain MinWeight and
			// MaxWeight. In each case the weight must lie between the chosen minimum and maximum.
			if ( patientWeight > 0 )
			{
				// support shiftRight and shiftLeft
				if ( this.FootFlexibility == 1 )		// shift left
				{
					criteria.Add( "shiftLeftMaxWeight", patientWeight, osComparisonType.GreaterThanOrEqual );
					criteria.Add( "shiftLeftMinWeight", patientWeight, osComparisonType.LessThanOrEqualsTo );
				}
				else if ( this.FootFlexibility == 3 )	// shift right
				{
					criteria.Add( "shiftRightMaxWeight", patientWeight, osComparisonType.GreaterThanOrEqual );
					criteria.Add( "shiftRightMinWeight", patientWeight, osComparisonType.LessThanOrEqualsTo );
				}
				else
				{
					criteria.Add( "MaxWeight", patientWeight, osComparisonType.GreaterThanOrEqual );
					criteria.Add( "MinWeight", patientWeight, osComparisonType.LessThanOrEqualsTo );
				}
			}
			
			// The specific impact level and impact 0 share the impactLevel group, the same
			// specific-then-general grouping used for the country pair.
			if ( ImpactLevel > 0 )
			{
				criteria.Add( "impact", ImpactLevel, "impactSpecific" ).groupName = "impactLevel";
				criteria.Add( "impact", 0, "impactGeneral" ).groupName = "impactLevel";
			}
			
			return criteria;
		}
		
		// define the properties required in the result, as well as those required for the final provisional article
		protected virtual PropertyValueCollection GetSocketAdapterRequiredProperties()
		{
			PropertyValueCollection properties = new PropertyValueCollection();
			properties.Add( "articleNumber" );
			properties.Add( new PropertyValuePair( DisplayNameKey, "displayName" ) );
			properties.Add( "imageCode" );
			properties.Add( "upConnector" );
			properties.Add( "downConnector");
			properties.Add( "material" );
			properties.Add( "baseArticle", MELTAZA.ELNOREN.Tools.sortOrder.ascending );
			properties.Add( "systemHeight" );
			properties.Add( "systemHeightMax" );
			properties.Add( "alternativesKey" );
			properties.Add( "size" );
			
			PropertyValueCollection additionalProperties = new PropertyValueCollection();
			
			// Replaces the status's additional properties with an empty collection on every call,
			// so the status must be set. AddRequiredPropertiesForUserFilter then extends the list
			// based on that status.
			socketAdapterComponentStatus.AdditionalRequiredProperties = additionalProperties;
			
			properties = AddRequiredPropertiesForUserFilter( socketAdapterComponentStatus, properties );
			
			return properties;
		}
		
		// define the properties required in the result, as well as those required for the final provisional article
		protected virtual PropertyValueCollection GetFeetRequiredProperties()
		{
			PropertyValueCollection properties = new PropertyValueCollection();
			properties.Add( "displayOrder", MELTAZA.ELNOREN.Tools.sortOrder.ascending ).sortPriority = 0;			// some items may have extra additional components - sort pri allows us to sort articles first, then assemblies
			properties.Add( "articleNumber", MELTAZA.ELNOREN.Tools.sortOrder.ascending ).sortPriority = 1;
			properties.Add( new PropertyValuePair( DisplayNameKey, "displayName" ) );
			properties.Add( "imageCode" );
			properties.Add( "alignmentType" );				// for checking compatibility with knee etc
			properties.Add( "upConnector" );				// for checking compatibility with structural bk
			properties.Add( "baseArticle" );
			properties.Add( "material" );
			properties.Add( "systemHeight" );
			properties.Add( "systemHeightMax" );
			properties.Add( "allowsHarmony" );							// for checking assemblies against harmony compatibility
			
			// These two fields are stored on the foot status. AddMomentCriteria later reads them
			// from the current foot to set the structural BK moment requirement.
			PropertyValueCollection additionalProperties = new PropertyValueCollection();
			additionalProperties.Add( "adapterMomentFactor" );
			additionalProperties.Add( "adapterMomentOffset" );
			
			footComponentStatus.AdditionalRequiredProperties = additionalProperties;
			
			// Attach additional requirements for user selection, specifically dependent on whether active (to avoid unnecessarily retrieving properties) and
			// if a hierarchy is defined (to determine which properties to add) .
			properties = AddRequiredPropertiesForUserFilter( footComponentStatus, properties );
			
			return properties;
		}
		
		/// <summary>
		/// Knees are matched on mobility and on a MaxWeight of at least the patient weight, with no
		/// lower weight limit, unlike feet.
		/// </summary>
		protected PropertyValueCollection GetKneeCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();

			if ( patientMobility > 0 )
				criteria.Add("mobility", patientMobility );
			
			if ( patientWeight > 0 )
			{
				criteria.Add( "MaxWeight", patientWeight, osComparisonType.GreaterThanOrEqual );
			}
			
			criteria.Add( "validFor", AmputationLevel );
			
			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general
   
			return criteria;
		}
		
		/// <summary>
		/// Fetches the knee fields that other code here reads from the current knee: alignmentType
		/// for foot and hip matching, includesTube and allowNoToleranceForTubes for the structural
		/// BK query, and rotationCentre for the height adjustments.
		/// </summary>
		protected PropertyValueCollection GetKneeRequiredProperties()
		{
			PropertyValueCollection properties = new PropertyValueCollection();
						
			properties.Add( "displayOrder", MELTAZA.ELNOREN.Tools.sortOrder.ascending ).sortPriority = 0;	// some items may have extra additional components - sort pri allows us to sort articles first, then assemblies
			properties.Add( "articleNumber", MELTAZA.ELNOREN.Tools.sortOrder.ascending ).sortPriority = 1;			
			properties.Add( new PropertyValuePair( DisplayNameKey, "displayName" ) );
			properties.Add( "imageCode" );
			properties.Add( "alignmentType" );
			properties.Add( "upConnector" );
			properties.Add( "downConnector");
			properties.Add( "baseArticle" );
			properties.Add( "material" );
			properties.Add( "systemHeight" );
			properties.Add( "rotationCentre" );
			properties.Add( "systemHeightMax" );
			properties.Add( "includesTube" );
			properties.Add( "cosmesisType" );
			properties.Add( "allowNoToleranceForTubes" );
			
			PropertyValueCollection additionalProperties = new PropertyValueCollection();
			
			kneeComponentStatus.AdditionalRequiredProperties = additionalProperties;
			properties = AddRequiredPropertiesForUserFilter( kneeComponentStatus, properties );
			
			return properties;
		}
		
		/// <summary>
		/// Extends the base fields. lcode is added only for CountryID US, and the two system
		/// heights only when IncludeArticleSystemHeights is set.
		/// </summary>
		protected override PropertyValueCollection GetDefaultArticleRequiredProperties()
		{
			PropertyValueCollection defaultRequired = base.GetDefaultArticleRequiredProperties();
			
			defaultRequired.Add( "articleNumber" );
			defaultRequired.Add( "orderFormAlternativesBase" );
			defaultRequired.Add( "extraQueryCode" );
			defaultRequired.Add( "excludeFromOrderForm" );
			defaultRequired.Add( "extensibleArticleNumber" );
			
			if ( CountryID == "US" )
			{
				defaultRequired.Add( "lcode" );
			}
			
			if ( IncludeArticleSystemHeights )
			{
				defaultRequired.Add( "systemHeight" );
				defaultRequired.Add( "systemHeightMax" );
			}
			
			return defaultRequired;
		}
		
		/// <summary>
		/// Unlike knee, foot and structural BK queries, socket adapter and structural AK queries
		/// pass no CheckWhetherQueryPossible delegate.
		/// </summary>
		private ArrayList QuerySocketAdapters()
		{
			return PerformAssemblyQuery( socketAdapterComponentStatus, new GetAssemblyQuery( GetSocketAdapterAssemblyQuery ), "SocketAdapterAssemblies", false );
		}
		
		private ArrayList QueryFeet()
		{
			return PerformAssemblyQuery( footComponentStatus, new GetAssemblyQuery( GetFootAssemblyQuery ), new CheckWhetherQueryPossible( CheckFootQueryPossible ), "FootAssemblies", false );
		}
		
		/// <summary>
		/// Note activity level, foot size and heel height are required for this query, so returns false if they are not set.
		/// </summary>
		private bool CheckFootQueryPossible()
		{
			// footSizeSet and heelHeightSet are true when the value is missing. Foot size is
			// required even under ShowAll; heel height is required only outside it. When both are
			// missing, one combined warning replaces the two single ones; otherwise each single
			// warning is added or removed to match.
			bool queryPossible = true;
			bool footSizeSet = false, heelHeightSet = false;
			
			if ( FootSize <= 0 )
			{
				footSizeSet = true;
				queryPossible = false;
			}
			
			if ( HeelHeight < 0 && ! ShowAll )
			{
				heelHeightSet = true;
				queryPossible = false;
			}
			
			if ( footSizeSet && heelHeightSet )
			{
				AddWarning( "FootsizeHeelheight", "Foot size and heel height must be specified before feet can be queried." );
				RemoveWarning( "Footsize" );
				RemoveWarning( "Heelheight" );
			}
			else
			{
				RemoveWarning( "FootsizeHeelheight" );
				
				if ( footSizeSet )
				{
					AddWarning( "Footsize", "Foot size  must be specified before feet can be queried." );
				}
				else
				{
					RemoveWarning( "Footsize" );
				}
				
				if ( heelHeightSet )
				{
					AddWarning( "Heelheight", "Heel height  must be specified before feet can be queried." );
				}
				else
				{
					RemoveWarning( "Heelheight" );
				}
			}
			
			// The call sits on the left of &&, so it always runs and keeps its own warning
			// current, even when the foot checks already failed.
			queryPossible = CheckMobilityAndWeight() && queryPossible;
			
			return queryPossible;
		}
		
		/// <summary>
		/// ShowAll bypasses both requirements and removes the warning.
		/// </summary>
		private bool CheckMobilityAndWeight()
		{
			bool queryPossible;
			
			// activity, and patient weight, both needed for all assemblies queries (foot, knee, structural bk, sa, structural ak...)
			if ( ShowAll || ( PatientMobility > 0 && PatientWeight > 0 ) )
			{
				queryPossible = true;
				RemoveWarning( "MobilityPatientWeight" );
			}
			else
			{
				queryPossible = false;
				AddWarning( "MobilityPatientWeight", "Patient mobility and weight must be specified before any components can be selected" );
			}
			
			return queryPossible;
		}
		
		private ArrayList QueryStructuralBK()
		{
			return PerformAssemblyQuery( structuralBKComponentStatus, new GetAssemblyQuery( GetStructuralBKAssemblyQuery ), new CheckWhetherQueryPossible( CheckMobilityAndWeight ), "StructuralAssemblies", false );
		}
		
		private ArrayList QueryStructuralAK()
		{
			return PerformAssemblyQuery( structuralAKComponentStatus, new GetAssemblyQuery( GetStructuralAKAssemblyQuery ), "StructuralAssemblies", false );
		}
		
		/// <summary>
		/// Each query builder pairs its criteria with its required properties and sets the default
		/// article fields. The criteria methods run at this point, so they see the selections
		/// current when the query is built.
		/// </summary>
		protected virtual IAssemblyQueryBuilder GetStructuralAKAssemblyQuery()
		{
			IAssemblyQueryBuilder query = this.OSHandler.Engine.createAssemblyQuery( GetStructuralAKCriteria(), GetStructuralAKRequiredProperties() );
			query.DefaultComponentRequiredProperties = GetDefaultArticleRequiredProperties();
			return query;
		}
		
		protected virtual IAssemblyQueryBuilder GetStructuralBKAssemblyQuery()
		{
			IAssemblyQueryBuilder query = this.OSHandler.Engine.createAssemblyQuery( GetStructuralBKCriteria(), GetStructuralBKRequiredProperties() );
			query.DefaultComponentRequiredProperties = GetDefaultArticleRequiredProperties();
			return query;
		}
		
		protected virtual IAssemblyQueryBuilder GetFootAssemblyQuery()
		{
			IAssemblyQueryBuilder query = this.OSHandler.Engine.createAssemblyQuery( GetFeetCriteria(), GetFeetRequiredProperties() );
			query.DefaultComponentRequiredProperties = GetDefaultArticleRequiredProperties();
			return query;
		}
		
		protected virtual IAssemblyQueryBuilder GetKneeAssemblyQuery()
		{
			IAssemblyQueryBuilder query = this.OSHandler.Engine.createAssemblyQuery( GetKneeCriteria(), GetKneeRequiredProperties() );
			query.DefaultComponentRequiredProperties = GetDefaultArticleRequiredProperties();
			return query;
		}
		
		protected virtual IAssemblyQueryBuilder GetSocketAdapterAssemblyQuery()
		{
			IAssemblyQueryBuilder query = this.OSHandler.Engine.createAssemblyQuery( GetSocketAdapterCriteria(), GetSocketAdapterRequiredProperties() );
			query.DefaultComponentRequiredProperties = GetDefaultArticleRequiredProperties();
			return query;
		}
		
		/// <summary>
		/// With a tube-including knee, structural BK assemblies must either include a tube or be an
		/// alternative to one; otherwise they must not include a tube. Moment criteria from the
		/// current foot come next and may already add MaxWeight, in which case the plain
		/// patient-weight MaxWeight is skipped.
		/// </summary>
		protected virtual PropertyValueCollection GetStructuralBKCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			
			bool hasTube = false;
			bool withinTolerance = false;
		
			if ( kneeComponentStatus != null && kneeComponentStatus.CurrentProperties != null )
			{
				// CurrentProperties is indexed directly, so the knee's properties must hold
				// includesTube and allowNoToleranceForTubes; GetKneeRequiredProperties requests
				// both.
				if ( (bool)kneeComponentStatus.CurrentProperties[ "includesTube" ].getFirstValueOrDefault( false ) == true )
				{
					hasTube = true;
				}

				if ( (bool)kneeComponentStatus.CurrentProperties[ "allowNoToleranceForTubes" ].getFirstValueOrDefault( false ) == true )
				{
					withinTolerance = true;
				}
			}
			
			if ( hasTube )
			{
				criteria.Add( "alternativeToIncludedTube", true ).groupName = "incTubeOrAlternative";	// query may match results on one or other of these,
				criteria.Add( "includedTube", true ).groupName = "incTubeOrAlternative";					// depending on how the query is built
			}
			else
			{
				criteria.Add( "includedTube", false );
			}
			
			// add moment criteria based on the current foot
			criteria = AddMomentCriteria( criteria );

			if ( ! criteria.propertyExists( "MaxWeight" ) && patientWeight > 0 )
			{
				criteria.Add( "MaxWeight", patientWeight, osComparisonType.GreaterThanOrEqual );
			}
			
			criteria.Add( "validFor", AmputationLevel );
			
			if ( PatientMobility > 0 )
				criteria.Add("mobility", patientMobility );

			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general
			
			// Both bounds are the BK space less a BK system height (maximum, then minimum) less
			// the knee displacement. Example: clearance 400, system heights 230–250 and
			// displacement 3 give 147 and 167. A knee allowing no tolerance for tubes adds two
			// zero arguments to the call.
			if ( AllowClearanceChecks )
			{
				if ( withinTolerance )
				{
					criteria = AddCriteriaForClearance( criteria, structuralBKComponentStatus, BKAvailableClearance - BKSystemHeightMax - KneeDisplacement,
											BKAvailableClearance - BKSystemHeightMin - KneeDisplacement, true, 0, 0 );
				}
				else
				{
					criteria = AddCriteriaForClearance( criteria, structuralBKComponentStatus, BKAvailableClearance - BKSystemHeightMax - KneeDisplacement,
											BKAvailableClearance - BKSystemHeightMin - KneeDisplacement, true );
					
				}
			}
			
			criteria = AddHarmonyCriteria( criteria );
			
			return criteria;
		}
		
		/// <summary>
		/// Example: weight 80, factor 0.5 and offset 10 give moment 50, so structural BK parts need
		/// a moment of at least 50. A foot without these properties gives 0 and falls through to
		/// the weight bands. A current foot and a positive weight are required; otherwise the
		/// criteria come back unchanged.
		/// </summary>
		protected PropertyValueCollection AddMomentCriteria( PropertyValueCollection criteria )
		{
			if ( criteria == null )
				criteria = new PropertyValueCollection();
				
			if ( footComponentStatus != null && footComponentStatus.CurrentProperties != null && PatientWeight > 0 )
			{
				double factor = (double)footComponentStatus.CurrentProperties[ "adapterMomentFactor" ].getFirstValueOrDefault( 0d );
				double offset = (double)footComponentStatus.CurrentProperties[ "adapterMomentOffset" ].getFirstValueOrDefault( 0d );
				
				double moment = PatientWeight * factor + offset;
				
				if ( moment > 0 )
				{
					criteria.Add( "moment", moment, osComparisonType.GreaterThanOrEqual );
				}
				else
				{
					double weightMin;
					// Fallback when there is no positive moment: up to 75 needs MaxWeight ≥ 100,
					// up to 100 needs 125, and heavier needs 150. Because of the weightMin >
					// PatientWeight test, weights of 150 or more add nothing here, and
					// GetStructuralBKCriteria then adds the plain patient-weight MaxWeight.
					// Example: 140 gives ≥ 150, while 160 gives ≥ 160.
					if ( PatientWeight <= 75 )
					{
						weightMin = 100;
					}
					else if ( PatientWeight <= 100 )
					{
						weightMin = 125;
					}
					else
					{
						weightMin = 150;
					}
					
					if ( weightMin > PatientWeight )
					{
						criteria.Add( "MaxWeight", weightMin, osComparisonType.GreaterThanOrEqual );
					}
				}
			}
			
			return criteria;
		}
		
		/// <summary>
		/// AK structural parts must be available proximally and AK. The clearance bounds are the AK
		/// space less the maximum and minimum AK system heights, with no knee displacement term.
		/// </summary>
		protected virtual PropertyValueCollection GetStructuralAKCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			
			if ( patientWeight > 0 )
				criteria.Add( "MaxWeight", patientWeight, osComparisonType.GreaterThanOrEqual );
			
			criteria.Add( "availableProximally", true );
			criteria.Add( "availableAK", true );
				
			criteria.Add( "validFor", AmputationLevel );
			
			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general
			
			if ( AllowClearanceChecks )
			{
				criteria = AddCriteriaForClearance( criteria, structuralAKComponentStatus, AKAvailableClearance - AKSystemHeightMax, AKAvailableClearance - AKSystemHeightMin, true );
			}

			return criteria;
		}
		
		/// <summary>
		/// isStandard feeds CheckAssembliesStandard, and includedTube feeds the tube matching in
		/// SelectDefaultStructuralBK.
		/// </summary>
		protected virtual PropertyValueCollection GetStructuralBKRequiredProperties()
		{
			PropertyValueCollection properties = new PropertyValueCollection();
			
			properties.Add( "articleNumber", MELTAZA.ELNOREN.Tools.sortOrder.ascending );
			properties.Add( "baseArticle" );
			properties.Add( new PropertyValuePair( DisplayNameKey, "displayName" ) );
			properties.Add( "imageCode" );
			properties.Add( "material" );
			properties.Add( "upConnector" );
			properties.Add( "downConnector" );
			properties.Add( "systemHeight" );
			properties.Add( "systemHeightMax" );
			properties.Add( "diameter" );
			properties.Add( "includedTube" );
			properties.Add( "isStandard" );
			
			properties = AddRequiredPropertiesForUserFilter( structuralBKComponentStatus, properties );
			
			return properties;
		}
		
		protected virtual PropertyValueCollection GetStructuralAKRequiredProperties()
		{
			PropertyValueCollection properties = new PropertyValueCollection();
			
			properties.Add( "articleNumber", MELTAZA.ELNOREN.Tools.sortOrder.ascending );
			properties.Add( "baseArticle" );
			properties.Add( new PropertyValuePair( DisplayNameKey, "displayName" ) );
			properties.Add( "imageCode" );
			properties.Add( "material" );
			
			properties.Add( "upConnector" );
			properties.Add( "downConnector" );
			properties.Add( "systemHeight" );
			properties.Add( "systemHeightMax" );
			
			properties = AddRequiredPropertiesForUserFilter( structuralAKComponentStatus, properties );

			return properties;
		}
		
		/// <summary>
		/// Clearance sets use the minimal criteria and properties and no query-possible check. The
		/// clearance filters only need connectors and heights, so tube, moment and clearance
		/// conditions are left out.
		/// </summary>
		protected virtual ArrayList QueryStructuralAKForClearance()
		{
			return PerformAssemblyQuery( structuralAKComponentsForClearance, new GetPropertyValueCollection( GetStructuralAKCriteriaMinimal ), new GetPropertyValueCollection( GetStructuralAKRequiredPropertiesMinimal ), "StructuralAssemblies", true );
		}
		
		protected virtual ArrayList QueryStructuralBKForClearance()
		{
			return PerformAssemblyQuery( structuralBKComponentsForClearance, new GetPropertyValueCollection( GetStructuralBKCriteriaMinimal ), new GetPropertyValueCollection( GetStructuralBKRequiredPropertiesMinimal ), "StructuralAssemblies", true );
		}
		
		// only used for clearance checks - can be overridden to supply additional parameters
		protected virtual PropertyValueCollection GetStructuralBKRequiredPropertiesMinimal()
		{
			PropertyValueCollection properties = new PropertyValueCollection();
			properties.Add( "upConnector" );
			properties.Add( "downConnector" );
			properties.Add( "systemHeight" );
			properties.Add( "systemHeightMax" );
			
			return properties;
		}
		
		// only used for clearance checks - can be overridden to supply additional parameters
		protected virtual PropertyValueCollection GetStructuralAKRequiredPropertiesMinimal()
		{
			PropertyValueCollection properties = new PropertyValueCollection();
			properties.Add( "upConnector" );
			properties.Add( "downConnector" );
			properties.Add( "systemHeight" );
			properties.Add( "systemHeightMax" );
			
			return properties;
		}
		
		/// <summary>
		/// Builds a readable breakdown in this order: tolerances, available spaces, the four
		/// comfort heights, the base report, heel height, and finally the AK and BK system-height
		/// ranges written as min-max.
		/// </summary>
		public override string ShowWorking()
		{
			string str;
			
			str = "Tolerance for overlength: " + ClearanceToleranceAbove + "\t" + "Tolerance for underlength: " + ClearanceToleranceBelow;
			
			str = str + Environment.NewLine + Environment.NewLine;
			
			str = str + "AK Space Available: " + AKAvailableClearance + "\t" + "BK Space Available: " + BKAvailableClearance;
			
			str = str + Environment.NewLine;
			
			str = str + "Socket System Height: " + GetSocketSystemHeight();
			
			str = str + Environment.NewLine;
			
			str = str + "Liner System Height: " + GetLinerSystemHeight();

			str = str + Environment.NewLine;
			
			str = str + "Sock System Height: " + GetSockSystemHeight();

			str = str + Environment.NewLine;
			
			str = str + "Outer Liner System Height: " + GetOuterLinerSystemHeight();

			str = str + Environment.NewLine + Environment.NewLine;
						
			str = str + base.ShowWorking();
			
			str = str + Environment.NewLine + "Heel Height: " + HeelHeight + " (Note: this is not included in clearance calculations)";
			
			str = str + Environment.NewLine + Environment.NewLine;
			str = str + "AK System Height: " + AKSystemHeightMin + "-" + AKSystemHeightMax + "\t" + "BK System Height: " + BKSystemHeightMin + "-" + BKSystemHeightMax;
			
			return str;
		}
		
		/// <summary>
		/// Like GetStructuralBKCriteria but without tube, moment and clearance conditions, so the
		/// clearance set covers every structural BK part that is suitable for weight, mobility,
		/// country and Harmony.
		/// </summary>
		protected virtual PropertyValueCollection GetStructuralBKCriteriaMinimal()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();

			if ( patientWeight > 0 )
				criteria.Add( "MaxWeight", patientWeight, osComparisonType.GreaterThanOrEqual );
			
			criteria.Add( "validFor", AmputationLevel );
			
			if ( PatientMobility > 0 )
				criteria.Add("mobility", patientMobility );

			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general
			
			criteria = AddHarmonyCriteria( criteria );
			
			return criteria;
		}
		
		/// <summary>
		/// Weight, AK availability and amputation level only.
		/// </summary>
		protected virtual PropertyValueCollection GetStructuralAKCriteriaMinimal()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			
			if ( patientWeight > 0 )
				criteria.Add( "MaxWeight", patientWeight, osComparisonType.GreaterThanOrEqual );
			
			criteria.Add( "availableProximally", true );
			criteria.Add( "availableAK", true );
				
			criteria.Add( "validFor", AmputationLevel );
			return criteria;
		}
		
		/// <summary>
		/// When the base reports the whole build connected, both sides count as connected without
		/// further checks. Otherwise the AK chain is checked from the liner's downConnector through
		/// akComponents, and the BK chain through bkComponents with no starting connector.
		/// BuildConnectsAK then decides whether KneeDisplacement is computed.
		/// </summary>
		public override void ConfirmAllConnections()
		{
			base.ConfirmAllConnections();
			
			if ( BuildConnectsCompletely )
			{
				buildConnectsAK = true;
				buildConnectsBK = true;
			}
			else
			{
				buildConnectsAK = ConfirmConnections( true, false, GetInitialDownConnector(), null, akComponents );
				buildConnectsBK = ConfirmConnections( false, true, null, null, bkComponents );
			}
		}
		
		/// <summary>
		/// Chooses the clearance check by which slots exist. With a knee slot, the AK space is
		/// checked against knee and structural AK. Without a knee but with structural BK, the BK
		/// space is checked against foot and structural BK. With neither, adapters are first
		/// reduced to those connecting to the foot and then checked against the BK space alone.
		/// Returns the cached Filtered list when FilterRequired is clear.
		/// </summary>
		protected virtual ArrayList FilterSocketAdapters( ArrayList queriedAssemblies )
		{
			if ( ! socketAdapterComponentStatus.FilterRequired )
			{
				return socketAdapterComponentStatus.Filtered;
			}
			
			ArrayList filtered;
			
			if ( kneeComponentStatus != null )
			{
				if ( AllowClearanceChecks )
				{
					filtered = PerformClearanceFilterForAssemblies( socketAdapterComponentStatus, queriedAssemblies, kneeComponentStatus, structuralAKComponentStatus, structuralAKComponentsForClearance.Queried, false, AKAvailableClearanceNet, false );
				}
				else
				{
					// update existing properties to reflect greyed out status
					filtered = SetFilterPropertyForAllAssemblies( (ArrayList)queriedAssemblies.Clone(), "esGreyed-clearance", false );
				}
			}
			else if ( structuralBKComponentStatus != null )
			{
				if ( AllowClearanceChecks )
				{
					filtered = PerformClearanceFilterForAssemblies( socketAdapterComponentStatus, queriedAssemblies, footComponentStatus, structuralBKComponentStatus, structuralBKComponentsForClearance.Queried, false, BKAvailableClearanceNet, false );
				}
				else
				{
					// update existing properties to reflect greyed out status
					filtered = SetFilterPropertyForAllAssemblies( (ArrayList)queriedAssemblies.Clone(), "esGreyed-clearance", false );
				}
			}
			else
			{
				filtered = FilterByConnections( null, footComponentStatus, queriedAssemblies );
				
				if ( AllowClearanceChecks )
				{
					filtered = PerformClearanceFilterForAssemblies( socketAdapterComponentStatus, filtered, footComponentStatus, null, null, false, BKAvailableClearanceNet, false );
				}
				else
				{
					// update existing properties to reflect greyed out status
					filtered = SetFilterPropertyForAllAssemblies( filtered, "esGreyed-clearance", false );
				}
			}
			
			// Shared tail of every Filter method: user filter, sort, recommended count, then
			// FilterRequired is cleared, PopulationRequired is set and the result is stored as
			// Filtered.
			filtered = PerformUserFilterForAssemblies( socketAdapterComponentStatus, filtered, false );
			
			filtered = SortFilteredAssemblies( filtered );
			
			socketAdapterComponentStatus.RecommendedCount = GetRecommendedAssembliesCount( filtered );
			socketAdapterComponentStatus.FilterRequired = false;
			socketAdapterComponentStatus.PopulationRequired = true;
			socketAdapterComponentStatus.Filtered = filtered;
			
			return filtered;
		}
		
		/// <summary>
		/// Ranks knees by alignment against the chosen hip and foot: a knee is recommended when its
		/// alignmentType values match each side that has a selection. Then BK clearance is applied
		/// against foot and structural BK, plus AK clearance when a socket adapter slot exists.
		/// User filter, hip connections and sort follow. Returns the cached list when
		/// FilterRequired is clear.
		/// </summary>
		private ArrayList FilterKnees( ArrayList queriedAssemblies )
		{
			PropertyValuePair hipAlignmentType = null;
			PropertyValuePair footAlignmentType = null;
			
			ArrayList filtered = new ArrayList();
			ArrayList unrecommended = new ArrayList();
		
			if ( ! kneeComponentStatus.FilterRequired )
			{
				return kneeComponentStatus.Filtered;
			}

			// Filter knees by foot 
			if ( HipComponentStatus != null )
			{
				if ( hipComponentStatus.CurrentProperties != null )
				{
					hipAlignmentType = hipComponentStatus.CurrentProperties[ "alignmentType" ];
				}
			}

			if ( footComponentStatus.CurrentProperties != null )
			{
				footAlignmentType = footComponentStatus.CurrentProperties[ "alignmentType" ];
			}
					
			if ( hipAlignmentType != null || footAlignmentType != null )
			{				
				foreach ( OBAssembly assembly in queriedAssemblies )
				{
					bool recommended = false;
					bool hipPassed = false;
					bool footPassed = false;
					ArrayList alignmentTypes;

					alignmentTypes = assembly.AssemblyProperties[ "alignmentType" ].values;

					// A value counts toward the foot first, and toward the hip only when it did
					// not match the foot. The loop stops once every side with a selection is
					// matched. Example: foot {A}, hip {B}, knee [A, B]: A passes the foot, B
					// passes the hip, so the knee is recommended.
					foreach ( ValueItem item in alignmentTypes )
					{
						if ( footAlignmentType != null && footAlignmentType.ContainsValue( item.Value ) )
						{
							footPassed = true;
						}
						else if ( hipAlignmentType != null && hipAlignmentType.ContainsValue( item.Value ) )
						{
							hipPassed = true;
						}
						
						if ( ( hipAlignmentType == null || hipPassed ) && ( footAlignmentType == null || footPassed ) )
						{
							recommended = true;
							break;
						}
					}
					
					// The grey flag is updated in place when present and added otherwise; it is
					// always the inverse of recommended.
					if ( assembly.AssemblyProperties.propertyExists( "esGreyed-physicalFoot" ) )
					{
						assembly.AssemblyProperties[ "esGreyed-physicalFoot" ].value = ! recommended;
					}
					else
					{
						assembly.AssemblyProperties.Add( "esGreyed-physicalFoot", ! recommended );
					}
					
					if ( recommended )
					{
						filtered.Add( assembly );
					}
					else
					{
						unrecommended.Add( assembly );
					}
				}
				
				// Knees that are not recommended are appended after the recommended ones; they
				// stay in the list and are only marked greyed.
				foreach ( OBAssembly unrecommendedAssembly in unrecommended )
				{
					filtered.Add( unrecommendedAssembly );
				}
				
				if ( AllowClearanceChecks )
				{
					filtered = PerformClearanceFilterForAssemblies( kneeComponentStatus, filtered, footComponentStatus, structuralBKComponentStatus, structuralBKComponentsForClearance.Queried, false, BKAvailableClearanceNet, false );
				
					if ( socketAdapterComponentStatus != null )
					{
						filtered = PerformClearanceFilterForAssemblies( kneeComponentStatus, filtered, socketAdapterComponentStatus, structuralAKComponentStatus, structuralAKComponentsForClearance.Queried, true, AKAvailableClearanceNet, true );
					}
				}
				else
				{
					// update existing properties to reflect greyed out status
					filtered = SetFilterPropertyForAllAssemblies( filtered, "esGreyed-clearance", false );
				}

				filtered = PerformUserFilterForAssemblies( kneeComponentStatus, filtered, false );
			}
			else
			{
				// With no hip or foot alignment to match, existing esGreyed-physicalFoot flags are
				// reset to false (none are added) and all knees are kept.
				foreach ( OBAssembly assembly in queriedAssemblies )
				{
					if ( assembly.AssemblyProperties.propertyExists( "esGreyed-physicalFoot" ) )
					{
						assembly.AssemblyProperties[ "esGreyed-physicalFoot" ].value = false;
					}
					
					filtered.Add( assembly );
				}
				
				if ( AllowClearanceChecks )
				{
					filtered = PerformClearanceFilterForAssemblies( kneeComponentStatus, filtered, footComponentStatus, structuralBKComponentStatus, structuralBKComponentsForClearance.Queried, false, BKAvailableClearanceNet, false );
				
					if ( socketAdapterComponentStatus != null )
					{
						filtered = PerformClearanceFilterForAssemblies( kneeComponentStatus, filtered, socketAdapterComponentStatus, structuralAKComponentStatus, structuralAKComponentsForClearance.Queried, true, AKAvailableClearanceNet, true );
					}
				}
				else
				{
					// update existing properties to reflect greyed out status
					filtered = SetFilterPropertyForAllAssemblies( filtered, "esGreyed-clearance", false );
				}
				
				filtered = PerformUserFilterForAssemblies( kneeComponentStatus, filtered, false );
			}
			
			// With a hip slot, knees are finally reduced to those whose connections fit the hip
			// status.
			if ( HipComponentStatus != null )
			{
				filtered = FilterByConnections( HipComponentStatus, null, filtered );
			}
			
			filtered = SortFilteredAssemblies( filtered );
			
			kneeComponentStatus.RecommendedCount = GetRecommendedAssembliesCount( filtered );
			kneeComponentStatus.FilterRequired = false;
			kneeComponentStatus.PopulationRequired = true;
			kneeComponentStatus.Filtered = filtered;
			
			return filtered;
		}
		
		/// <summary>
		/// Mirrors FilterKnees using the current knee's alignmentType alone, and marks mismatches
		/// esGreyed-physicalKnee. Without a chosen knee, the clearance check uses the knee slot if
		/// it exists, or else socket adapter with structural BK. With only a socket adapter slot,
		/// feet are first reduced to those connecting to it.
		/// </summary>
		protected virtual ArrayList FilterFeet( ArrayList queriedAssemblies )
		{
			PropertyValuePair kneeAlignmentType;
			
			ArrayList filtered = new ArrayList( );
			ArrayList unrecommended = new ArrayList();
		
			// if no filtering required, no action necessary, no update to population necessary
			if ( ! footComponentStatus.FilterRequired )
			{
				return footComponentStatus.Filtered;
			}
			
			// Filter feet by knee
			if ( kneeComponentStatus != null && kneeComponentStatus.CurrentProperties != null )
			{
				// filter feet by mobility and knee, then knee for specific cases
				kneeAlignmentType = kneeComponentStatus.CurrentProperties[ "alignmentType" ];
				
				foreach ( OBAssembly assembly in queriedAssemblies )
				{
					bool recommended = false;
					
					ArrayList alignmentTypes = assembly.AssemblyProperties[ "alignmentType" ].values;

					foreach ( ValueItem item in alignmentTypes )
					{
						if ( kneeAlignmentType.ContainsValue( item.Value ) )
						{
							recommended = true;
							break;
						}
					}
					
					if ( assembly.AssemblyProperties.propertyExists( "esGreyed-physicalKnee" ) )
					{
						assembly.AssemblyProperties[ "esGreyed-physicalKnee" ].value = ! recommended;
					}
					else
					{
						assembly.AssemblyProperties.Add( "esGreyed-physicalKnee", ! recommended );
					}
					
					if ( recommended )
					{
						filtered.Add( assembly );
					}
					else
					{
						unrecommended.Add( assembly );
					}
				}
				
				foreach ( OBAssembly unrecommendedAssembly in unrecommended )
				{
					filtered.Add( unrecommendedAssembly );
				}
				
				// Filter assemblies to collect those that pass the clearance,
				if ( AllowClearanceChecks )
				{
					if ( kneeComponentStatus != null )
					{
						// The foot uses the net BK space less the knee displacement. Example: net
						// 400 with displacement 3 leaves 397.
						filtered = PerformClearanceFilterForAssemblies( footComponentStatus, filtered, kneeComponentStatus, structuralBKComponentStatus, structuralBKComponentsForClearance.Queried, true, BKAvailableClearanceNet - KneeDisplacement, false );
					}
					else if ( socketAdapterComponentStatus != null && structuralBKComponentStatus != null )
					{
						filtered = PerformClearanceFilterForAssemblies( footComponentStatus, filtered, socketAdapterComponentStatus, structuralBKComponentStatus, structuralBKComponentsForClearance.Queried, true, BKAvailableClearanceNet - KneeDisplacement, false );
					}
				}
				else
				{
					// update existing properties to reflect greyed out status
					filtered = SetFilterPropertyForAllAssemblies( filtered, "esGreyed-clearance", false );
				}
				
				filtered = PerformUserFilterForAssemblies( footComponentStatus, filtered, false );
			}
			else
			{
				foreach ( OBAssembly assembly in queriedAssemblies )
				{
					if ( assembly.AssemblyProperties.propertyExists( "esGreyed-physicalKnee" ) )
					{
						assembly.AssemblyProperties[ "esGreyed-physicalKnee" ].value = false;
					}
					
					filtered.Add( assembly );
				}
				
				if ( kneeComponentStatus != null )
				{
					if ( AllowClearanceChecks )
					{
						filtered = PerformClearanceFilterForAssemblies( footComponentStatus, filtered, kneeComponentStatus, structuralBKComponentStatus, structuralBKComponentsForClearance.Queried, true, BKAvailableClearanceNet - KneeDisplacement, false );
					}
					else
					{
						// update existing properties to reflect greyed out status
						filtered = SetFilterPropertyForAllAssemblies( filtered, "esGreyed-clearance", false );
					}
				}
				else if ( socketAdapterComponentStatus != null && structuralBKComponentStatus != null )
				{
					if ( AllowClearanceChecks )
					{
						filtered = PerformClearanceFilterForAssemblies( footComponentStatus, filtered, socketAdapterComponentStatus, structuralBKComponentStatus, structuralBKComponentsForClearance.Queried, true, BKAvailableClearanceNet - KneeDisplacement, false );
					}
					else
					{
						// update existing properties to reflect greyed out status
						filtered = SetFilterPropertyForAllAssemblies( filtered, "esGreyed-clearance", false );
					}
				}
				else if ( socketAdapterComponentStatus != null )
				{
					// The connection filter takes the original queried list, so feet are reduced
					// to those that connect to the socket adapter before the clearance check.
					filtered = FilterByConnections( socketAdapterComponentStatus, null, queriedAssemblies );
					
					if ( AllowClearanceChecks )
					{
						filtered = PerformClearanceFilterForAssemblies( footComponentStatus, filtered, socketAdapterComponentStatus, null, null, true, BKAvailableClearanceNet - KneeDisplacement, false );
					}
					else
					{
						// update existing properties to reflect greyed out status
						filtered = SetFilterPropertyForAllAssemblies( filtered, "esGreyed-clearance", false );
					}
				}
				
				filtered = PerformUserFilterForAssemblies( footComponentStatus, filtered, false );
			}
			
			filtered = SortFilteredAssemblies( filtered );
			
			footComponentStatus.RecommendedCount = GetRecommendedAssembliesCount( filtered );
			footComponentStatus.FilterRequired = false;
			footComponentStatus.PopulationRequired = true;
			footComponentStatus.Filtered = filtered;
			
			return filtered;
		}
		
		/// <summary>
		/// Structural AK and BK apply only the user filter and sort; their weight, tube and
		/// clearance limits are already part of the query criteria.
		/// </summary>
		private ArrayList FilterStructuralAK( ArrayList queriedAssemblies )
		{
			if ( ! structuralAKComponentStatus.FilterRequired )
			{
				return structuralAKComponentStatus.Filtered;
			}
			
			ArrayList filtered = PerformUserFilterForAssemblies( structuralAKComponentStatus, queriedAssemblies, false );
		
			filtered = SortFilteredAssemblies( filtered );
			
			structuralAKComponentStatus.RecommendedCount = GetRecommendedAssembliesCount( filtered );
			structuralAKComponentStatus.FilterRequired = false;
			structuralAKComponentStatus.PopulationRequired = true;
			structuralAKComponentStatus.Filtered = filtered;
			
			return filtered;
		}

		private ArrayList FilterStructuralBK( ArrayList queriedAssemblies )
		{
			if ( ! structuralBKComponentStatus.FilterRequired )
			{
				return structuralBKComponentStatus.Filtered;
			}
			
			ArrayList filtered = PerformUserFilterForAssemblies( structuralBKComponentStatus, queriedAssemblies, false );
		
			filtered = SortFilteredAssemblies( filtered );
			
			structuralBKComponentStatus.RecommendedCount = GetRecommendedAssembliesCount( filtered );
			structuralBKComponentStatus.FilterRequired = false;
			structuralBKComponentStatus.PopulationRequired = true;
			structuralBKComponentStatus.Filtered = filtered;
			
			return filtered;
		}

		/// <summary>
		/// A null list yields true. An empty list, or one where no assembly has isStandard, yields
		/// false. Assemblies without the property are skipped. One with the property but no value
		/// counts as standard through the true default, and the first standard assembly ends the
		/// search.
		/// </summary>
		protected virtual bool CheckAssembliesStandard( ArrayList filteredAssemblies)
		{
			bool standardAssembly = true;
			if ( filteredAssemblies != null )
			{
				// true as soon as any assembly is standard
				standardAssembly = false;
				foreach ( OBAssembly item in filteredAssemblies )
				{
					if ( item != null && item.AssemblyProperties != null && item.AssemblyProperties.propertyExists( "isStandard" ) )
					{
						standardAssembly = (bool) item.AssemblyProperties[ "isStandard" ].getFirstValueOrDefault( true );
						if ( standardAssembly )
							break;
					}
				}
			}
			return standardAssembly;
		}
		
		/// <summary>
		/// Each OnPopulate method raises its event with this build as sender, and only when at
		/// least one handler is attached.
		/// </summary>
		protected virtual void OnPopulateKnees( PopulateComponentRowEventArgs e )
		{
			if ( kneePopulationRequired != null )
			{
				kneePopulationRequired( this, e );
			}
		}
		
		protected virtual void OnPopulateFeet( PopulateComponentRowEventArgs e )
		{
			if ( footPopulationRequired != null )
			{
				footPopulationRequired( this, e );
			}
		}
		
		protected virtual void OnPopulateStructuralAK( PopulateComponentRowEventArgs e )
		{
			if ( structuralAKPopulationRequired != null )
			{
				structuralAKPopulationRequired( this, e );
			}
		}

		protected virtual void OnPopulateStructuralBK( PopulateComponentRowEventArgs e )
		{
			if ( structuralBKPopulationRequired != null )
			{
				structuralBKPopulationRequired( this, e );
			}
		}

		protected virtual void OnPopulateSocketAdapters( PopulateComponentRowEventArgs e )
		{
			if ( socketAdapterPopulationRequired != null )
			{
				socketAdapterPopulationRequired( this, e );
			}
		}
		
		#region Default filter criteria retrieval
		/// <summary>
		/// Public criteria sets without clearance, tube or moment conditions. This one reloads the
		/// socket and liner articles only while the adapter status has QueryRequired set, and
		/// otherwise uses the articles already loaded; that status must therefore exist.
		/// </summary>
		public virtual PropertyValueCollection GetSocketAdapterFilterCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			
			criteria.Add( "validFor", AmputationLevel );
			
			if ( SocketAdapterComponentStatus.QueryRequired )
			{
				UpdateSocketArticle();
				UpdateLinerArticle();
			}

			// specify socket type to match any already chosen
			if ( SocketArticle != null )
			{
				string socketType = (string)SocketArticle["socketType"].getFirstValueOrDefault( "" );
				if ( socketType.Length > 0 )
				{
					criteria.Add( "socketType", socketType + AmputationLevel );
				}
			}

			// search for adapters to match liner downConnector
			PropertyValuePair downConnector;
			
			if ( LinerArticle != null )
			{
				downConnector = LinerArticle["downConnector"];
			}
			else
			{
				downConnector = new PropertyValuePair( "downConnector", "liner_no_locking_m", "downConnector" );
			}

			criteria = AddCriteriaForConnections( criteria, downConnector, null );
				 
			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general
			
			return criteria;
		}
		
		public virtual PropertyValueCollection GetStructuralAKFilterCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			
			if ( PatientWeight > 0 )
				criteria.Add( "maxWeight", PatientWeight, osComparisonType.GreaterThanOrEqual );
			
			criteria.Add( "availableProximally", true );
			criteria.Add( "availableAK", true );
				
			criteria.Add( "validFor", AmputationLevel );
			
			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general
			
			return criteria;
		}
		
		public virtual PropertyValueCollection GetKneeFilterCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			
			if ( PatientMobility > 0 )
				criteria.Add( "mobility", PatientMobility );
			
			if ( PatientWeight > 0 )
			{
				criteria.Add( "maxWeight", PatientWeight, osComparisonType.GreaterThanOrEqual );
			}
			
			criteria.Add( "validFor", AmputationLevel );
			
			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general

			return criteria;
		}
		
		
		
		/// <summary>
		/// Adds providesHarmony under the same AllowsHarmony rule as the query criteria.
		/// </summary>
		public virtual PropertyValueCollection GetStructuralBKFilterCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();

			if ( PatientWeight > 0 )
				criteria.Add( "maxWeight", PatientWeight, osComparisonType.GreaterThanOrEqual );
			
			criteria.Add( "validFor", AmputationLevel );
			
			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general
				
			criteria = AddHarmonyCriteria( criteria );
			
			return criteria;
		}
		
		public virtual PropertyValueCollection GetFootFilterCriteria()
		{
			PropertyValueCollection criteria = new PropertyValueCollection();
			
			if ( PatientMobility > 0 )
				criteria.Add( "mobility", PatientMobility );

			if ( PatientWeight > 0 )
				criteria.Add( "maxWeight", PatientWeight, osComparisonType.GreaterThanOrEqual );
			
			criteria.Add( "validFor", AmputationLevel );
			
			criteria.Add( "availableIn", CountryID, "availableInSpecific" ).groupName = "country";		// supports country specific search, then general
			criteria.Add( "availableIn", "all", "availableInGeneral" ).groupName = "country";		// supports country specific search, then general
			
			return criteria;
		}
		
		#endregion
		
		#region BuildContext component status objects
		/// <summary>
		/// Plain field accessors. Statuses must be assigned before
		/// InitAdditionalComponentRequirements runs, because that method configures only those
		/// already set.
		/// </summary>
		public ComponentStatus SocketAdapterComponentStatus
		{
			get
			{
				return socketAdapterComponentStatus;
			}
			
			set
			{
				socketAdapterComponentStatus = value;
			}
		}

		public ComponentStatus KneeComponentStatus
		{
			get
			{
				return kneeComponentStatus;
			}
			
			set
			{
				kneeComponentStatus = value;
			}
		}
		
		public ComponentStatus FootComponentStatus
		{
			get
			{
				return footComponentStatus;
			}
			
			set
			{
				footComponentStatus = value;
			}
		}

		public ComponentStatus StructuralAKComponentStatus
		{
			get
			{
				return structuralAKComponentStatus;
			}
			
			set
			{
				structuralAKComponentStatus = value;
			}
		}
		
		public ComponentStatus StructuralBKComponentStatus
		{
			get
			{
				return structuralBKComponentStatus;
			}
			
			set
			{
				structuralBKComponentStatus = value;
			}
		}
		
		public ComponentStatus HipComponentStatus
		{
			get
			{
				return hipComponentStatus;
			}
			
			set
			{
				hipComponentStatus = value;
			}
		}
		#endregion
		
		#region BuildContext component lists
		protected ArrayList AKComponents
		{
			get
			{
				return akComponents;
			}
			
			set
			{
				akComponents = value;
			}
		}
		
		protected ArrayList BKComponents
		{
			get
			{
				return bkComponents;
			}
			
			set
			{
				bkComponents = value;
			}
		}
		#endregion
		
		#region BuildContext articles or partial articles
		protected PropertyValueCollection SockArticle
		{
			get
			{
				return sockArticle;
			}
			
			set
			{
				sockArticle = value;
			}
		}
		
		protected PropertyValueCollection OuterLinerArticle
		{
			get
			{
				return outerLinerArticle;
			}
			
			set
			{
				outerLinerArticle = value;
			}
		}
		#endregion
		
		#region BuildContext available clearance
		/// <summary>
		/// This is the amount of free space available above the stump, when the clearance tolerances are not being considered.
		/// This is determined by subtracting any fixed socket system heights, such as knee or toe boss adjustments.
		/// It includes socket comfort adjustments.
		/// </summary>
		public double AKAvailableClearance
		{
			get
			{
				return akAvailableClearance;
			}
			
			set
			{
				akAvailableClearance = value;
			}
		}
		
		/// <summary>
		/// Net AK space is the available clearance less the socket, liner, sock and outer-liner
		/// heights, without the knee rotation centre. Example: 300 available with comfort heights
		/// summing to 40 gives 260.
		/// </summary>
		protected virtual double AKAvailableClearanceNet
		{
			get
			{
				return AKAvailableClearance - GetAKClearanceAdjustments( false );
			}
		}
		
		/// <summary>
		/// Net BK space is the available clearance less the BK adjustments without the
		/// rotation-centre term.
		/// </summary>
		protected virtual double BKAvailableClearanceNet
		{
			get
			{
				return BKAvailableClearance - GetBKClearanceAdjustments( false );
			}
		}
		
		/// <summary>
		/// This is the amount of free space available below the stump, when the clearance tolerances are not being considered.
		/// This is determined by subtracting any fixed socket system heights, such as knee or toe boss adjustments.
		/// It includes socket comfort adjustments.
		/// This is stored as a positive number in OccuBuilder.
		/// </summary>
		public double BKAvailableClearance
		{
			get
			{
				return bkAvailableClearance;
			}
			
			set
			{
				bkAvailableClearance = value;
			}
		}
		
		/// <summary>
		/// Snapshot copies written by SaveQueriedState and compared in SetDirtyFlags.
		/// </summary>
		protected double QueriedAKAvailableClearance
		{
			get
			{
				return queriedAKAvailableClearance;
			}
			
			set
			{
				queriedAKAvailableClearance = value;
			}
		}
		
		protected double QueriedKneeDisplacement
		{
			get
			{
				return queriedKneeDisplacement;
			}
			
			set
			{
				queriedKneeDisplacement = value;
			}
		}
		
		protected double QueriedBKAvailableClearance
		{
			get
			{
				return queriedBKAvailableClearance;
			}
			
			set
			{
				queriedBKAvailableClearance = value;
			}
		}
		#endregion
		
		protected bool AKClearanceChanged
		{
			get
			{
				return akClearanceChanged;
			}
			
			set
			{
				akClearanceChanged = value;
			}
		}
		
		protected bool BKClearanceChanged
		{
			get
			{
				return bkClearanceChanged;
			}
			
			set
			{
				bkClearanceChanged = value;
			}
		}
		
		/// <summary>
		/// Recomputed on each structural BK refresh, so a value set through this setter lasts only
		/// until the next refresh.
		/// </summary>
		public bool StandardBKAssembliesAvailable
		{
			get
			{
				return standardBKAssembliesAvailable;
			}
			
			set
			{
				standardBKAssembliesAvailable = value;
			}
		}
		
		#region ReadOnly clearance system height properties - combine knee, leg and foot system heights
		/// <summary>
		/// Both pass the available space with the minimum and maximum system heights to the base
		/// CalculateClearanceRemaining. KneeDisplacement reads the AK result.
		/// </summary>
		public double AKClearanceRemaining
		{
			get
			{
				return CalculateClearanceRemaining( AKAvailableClearance, AKSystemHeightMin, AKSystemHeightMax );
			}
		}
		
		public double BKClearanceRemaining
		{
			get
			{
				return CalculateClearanceRemaining( BKAvailableClearance, BKSystemHeightMin, BKSystemHeightMax );
			}
		}
		
		/// <summary>
		/// Returns 0 when there is no knee slot or no knee is selected; otherwise the knee's
		/// rotationCentre, which must be a double when present.
		/// </summary>
		private double GetKneeRotationCentre()
		{
			double rotationCentre = 0;
			
			if ( kneeComponentStatus != null && kneeComponentStatus.CurrentProperties != null )
			{
				rotationCentre = (double)kneeComponentStatus.CurrentProperties[ "rotationCentre" ].getFirstValueOrDefault( 0d );
			}
			
			return rotationCentre;
		}
		
		/// <summary>
		/// Example: article systemHeight 20, designed length 300 and limb length 280 give 20 + (300
		/// − 280) = 40. With no designed length (0), only the article's 20 counts. A limb longer
		/// than the design makes the added term negative.
		/// </summary>
		public virtual double GetSocketSystemHeight()
		{
			double socketSystemHeight = 0;
			
			if ( SocketArticle != null && SocketArticle.propertyExists( "systemHeight" ) )
			{
				socketSystemHeight = (double)SocketArticle["systemHeight"].getFirstValueOrDefault( 0d );
			}
			
			if ( DesignedSocketLength > 0 )
			{
				socketSystemHeight += DesignedSocketLength - PatientLimbLength;
			}
			
			return socketSystemHeight;
		}
		
		/// <summary>
		/// Sum of the socket, liner, sock and outer-liner heights. It forms the AK adjustment, so
		/// it reduces the net AK space and raises the AK system heights.
		/// </summary>
		public virtual double GetSocketComfortSystemHeight()
		{
			double height = 0;
			
 			height += GetSocketSystemHeight();
			height += GetLinerSystemHeight();
			height += GetSockSystemHeight();
			height += GetOuterLinerSystemHeight();

			return height;
		}
		
		/// <summary>
		/// Only valid for SideBK and HipDisarticulation builds, this says whether Harmony knees and adapters are appropriate for this build
		/// type.
		/// </summary>
		public virtual bool AllowsHarmony
		{
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// Collects every non-null, non-DBNull flexibility value from the mobility's dependency
		/// record and sorts them ascending. Returns an empty list when no single record exists.
		/// Values are cast to int, so the stored values must be integers.
		/// </summary>
		public List<int> GetValidFlexibilitiesForMobility( int mobility )
		{
			List<int> flexibilities = new List<int>();
			PropertyValueCollection properties = GetMobilityDependencyProperties( mobility );
			
			if ( properties != null && properties.propertyExists( "flexibility" ) )
			{
				foreach ( ValueItem item in properties[ "flexibility" ].values )
				{
					if ( item.Value != null && item.Value != DBNull.Value )
					{
						flexibilities.Add( (int)item.Value );
					}
				}
			}

			flexibilities.Sort();
			return flexibilities;
		}
		
		/// <summary>
		/// Returns 2 when there is no record or no defaultFlexibility property. When the property
		/// exists but has no value, getFirstValueOrDefault gives 1.
		/// </summary>
		public int GetDefaultFlexibilityForMobility( int mobility )
		{
			int flexibility = 2;		// no shift
			PropertyValueCollection properties = GetMobilityDependencyProperties( mobility );
			
			if ( properties != null && properties.propertyExists( "defaultFlexibility" ) )
			{
				flexibility = (int)properties[ "defaultFlexibility" ].getFirstValueOrDefault( 1 );
			}
			
			return flexibility;
		}
		
		/// <summary>
		/// Same collection and sort as for flexibilities, for the impact values.
		/// </summary>
		public List<int> GetValidImpactLevelsForMobility( int mobility )
		{
			List<int> impactLevels = new List<int>();
			PropertyValueCollection properties = GetMobilityDependencyProperties( mobility );
			
			if ( properties != null && properties.propertyExists( "impact" ) )
			{
				foreach ( ValueItem item in properties[ "impact" ].values )
				{
					if ( item.Value != null && item.Value != DBNull.Value )
					{
						impactLevels.Add( (int)item.Value );
					}
				}
			}
			
			impactLevels.Sort();
			
			return impactLevels;
		}
		
		/// <summary>
		/// Returns 1 when there is no record, no property, or a property with no value.
		/// </summary>
		public int GetDefaultImpactLevelForMobility( int mobility )
		{
			int impactLevel = 1;		// low impact
			PropertyValueCollection properties = GetMobilityDependencyProperties( mobility );
			
			if ( properties != null && properties.propertyExists( "defaultImpact" ) )
			{
				impactLevel = (int)properties[ "defaultImpact" ].getFirstValueOrDefault( 1 );
			}
			
			return impactLevel;
		}
		
		/// <summary>
		/// Caches only successful lookups (exactly one record); a mobility with no record or
		/// several records is queried again on each call. Example: the first call for mobility 3
		/// queries Config / Mobility Dependencies and stores the record, and later calls for 3 read
		/// the dictionary.
		/// </summary>
		private PropertyValueCollection GetMobilityDependencyProperties( int mobility )
		{
			PropertyValueCollection properties = null;
			
			if ( _mobilityDependencyPropertiesList.ContainsKey( mobility ) )
			{
				properties = _mobilityDependencyPropertiesList[ mobility ];
			}
			else
			{
				PropertyValueCollection criteria = new PropertyValueCollection();
				
				criteria.Add( "mobility", mobility );
				
				PropertyValueCollection requiredProperties = new PropertyValueCollection();
				requiredProperties.Add( "impact" );
				requiredProperties.Add( "defaultImpact" );
				requiredProperties.Add( "flexibility" );
				requiredProperties.Add( "defaultFlexibility" );
				
				OSArticleQueryResultSet results = OSHandler.Engine.performQuery( criteria, requiredProperties, "Config", "Mobility Dependencies" );
				
				if ( results.ResultCount == 1 )
				{
					_mobilityDependencyPropertiesList.Add( mobility, results[0] );
					properties = results[ 0 ];
				}
			}
			
			return properties;
		}
		
		/// <summary>
		/// Liner and sock heights count only when DesignedSocketLength is zero or less. With a
		/// positive design length, GetSocketSystemHeight adds its length term instead and these
		/// return 0.
		/// </summary>
		public virtual double GetLinerSystemHeight()
		{
			double linerSystemHeight = 0;
			
			if ( DesignedSocketLength <= 0 && LinerArticle != null && LinerArticle.propertyExists( "systemHeight" ) )
			{
				linerSystemHeight = (double)LinerArticle["systemHeight"].getFirstValueOrDefault( 0d );
			}
			
			return linerSystemHeight;
		}
		
		public virtual double GetSockSystemHeight()
		{
			double sockSystemHeight = 0;
			
			if ( DesignedSocketLength <= 0 && SockArticle != null && SockArticle.propertyExists( "systemHeight" ) )
			{
				sockSystemHeight = (double)SockArticle["systemHeight"].getFirstValueOrDefault( 0d );
			}
			
			return sockSystemHeight;
		}
		
		/// <summary>
		/// The outer-liner height counts whether or not a socket length is designed.
		/// </summary>
		public virtual double GetOuterLinerSystemHeight()
		{
			double outerLinerSystemHeight = 0;
			
			if ( OuterLinerArticle != null && OuterLinerArticle.propertyExists( "systemHeight" ) )
			{
				outerLinerSystemHeight = (double)OuterLinerArticle["systemHeight"].getFirstValueOrDefault( 0d );
			}
			
			return outerLinerSystemHeight;
		}
		
		private double GetHeelHeightAdjustment()
		{
			double heelHeightAdjustment = 0;
			
			return heelHeightAdjustment;
		}

		/// <summary>
		/// Example: AK component heights summing to 120, comfort height 40 and rotation centre 15
		/// give 175.
		/// </summary>
		public virtual double AKSystemHeightMin
		{
			get
			{
				double akSystemHeight = SumComponentProperties( "systemHeight", null, AKComponents );
				akSystemHeight += GetAKClearanceAdjustments( true );
				
				return akSystemHeight;
			}
		}
		
		public virtual double AKSystemHeightMax
		{
			get
			{
				// don't include default properties, as using full nominal system height of assembly - just check max properties that exist, then default to nom height.
				double akSystemHeight = SumComponentProperties( "systemHeightMax", "systemHeight", AKComponents );
				akSystemHeight += GetAKClearanceAdjustments( true );
				
				return akSystemHeight;
			}
		}
		
		/// <summary>
		/// Used only when the AK side connects. Example with tolerances of 10 above and 5 below: a
		/// remaining 3 passes both tests (−3 &lt; 10 and 3 &lt; 5) and is returned. A remaining 8
		/// fails 8 &lt; 5 and a remaining −12 fails 12 &lt; 10, so both give 0.
		/// </summary>
		protected virtual double KneeDisplacement
		{
			get
			{
				if ( BuildConnectsAK )
				{
					double sysHeightDiff = AKClearanceRemaining;
					
					if ( sysHeightDiff * -1 < ClearanceToleranceAbove && sysHeightDiff < ClearanceToleranceBelow )
						return sysHeightDiff;
					else
						return 0;				// no knee displacement
				}
				else
				{
					return 0;	// no option but to assume n.k.d - this value is ignored as there is no sa/bk link.
				}
			}
		}
		
		/// <summary>
		/// BK sums subtract the knee rotation centre that the AK sums add. Example: BK component
		/// heights of 230 with rotation centre 15 give 215 when the heel-height adjustment adds
		/// nothing.
		/// </summary>
		public virtual double BKSystemHeightMin
		{
			get
			{
				// don't include default properties, as using full nominal system height of assembly
				double bkSystemHeight = SumComponentProperties( "systemHeight", null, BKComponents );
				bkSystemHeight += GetBKClearanceAdjustments( true );
				
				return bkSystemHeight;
			}
		}
		
		public virtual double BKSystemHeightMax
		{
			get
			{
				// don't include default properties, as using the full nominal system height of assembly - just check max properties that exist, then default to nom height.
				double bkSystemHeight = SumComponentProperties( "systemHeightMax", "systemHeight", BKComponents );
				bkSystemHeight += GetBKClearanceAdjustments( true );
				
				return bkSystemHeight;
			}
		}
		
		/// <summary>
		/// The rotation centre added on the AK side and subtracted on the BK side cancels out, so
		/// each total grows by the socket comfort height plus the heel-height adjustment.
		/// </summary>
		public override double TotalSystemHeightMax
		{
			get
			{
				return base.TotalSystemHeightMax + GetAKClearanceAdjustments( true ) + GetBKClearanceAdjustments( true );
			}
		}
		
		public override double TotalSystemHeightMin
		{
			get
			{
				return base.TotalSystemHeightMin + GetAKClearanceAdjustments( true ) + GetBKClearanceAdjustments( true );
			}
		}
		
		protected virtual double GetBKClearanceAdjustments( bool includeKneeRotationCentre )
		{
			double height = GetHeelHeightAdjustment();

			if ( includeKneeRotationCentre )
			{
				height -= GetKneeRotationCentre();
			}
			
			return height;
		}
		
		/// <summary>
		/// AK adjustments are the socket comfort height, plus the knee rotation centre when
		/// requested. The Net properties request it without the rotation centre, and the
		/// system-height sums with it.
		/// </summary>
		protected virtual double GetAKClearanceAdjustments( bool includeKneeRotationCentre )
		{
			double height = GetSocketComfortSystemHeight();
			
			if ( includeKneeRotationCentre )
			{
				height += GetKneeRotationCentre();
			}
			
			return height;
		}
		#endregion
		
		#region Extra properties required for clearance spaces
		/// <summary>
		/// True as soon as one active status needs work, checked in chain order. The socket adapter
		/// is tested by IsDirty and the others by FilterRequired.
		/// </summary>
		protected override bool ComponentsDirty
		{
			get
			{
				bool dirty = false;
				
				// Note - sa doesn't set filterRequired flag anyway.
				if ( socketAdapterComponentStatus != null && socketAdapterComponentStatus.IsActive && socketAdapterComponentStatus.IsDirty )
				{
					dirty = true;
				}
				else if ( structuralAKComponentStatus != null && structuralAKComponentStatus.IsActive && structuralAKComponentStatus.FilterRequired )
				{
					dirty = true;
				}
				else if ( kneeComponentStatus != null && kneeComponentStatus.IsActive && kneeComponentStatus.FilterRequired )
				{
					dirty = true;
				}
				else if ( structuralBKComponentStatus != null && structuralBKComponentStatus.IsActive && structuralBKComponentStatus.FilterRequired )
				{
					dirty = true;
				}
				else if ( footComponentStatus != null && footComponentStatus.IsActive && footComponentStatus.FilterRequired )
				{
					dirty = true;
				}
				
				return dirty;
			}
		}
		
		/// <summary>
		/// Plain setters: a change takes effect only when SetDirtyFlags compares it with the
		/// queried copy.
		/// </summary>
		public int PatientMobility
		{
			get
			{
				return patientMobility;
			}
			
			set
			{
				patientMobility = value;
			}
		}
		
		public int PatientDistalCirc
		{
			get
			{
				return patientDistalCirc;
			}
			
			set
			{
				patientDistalCirc = value;
			}
		}
		
		public double PatientWeight
		{
			get
			{
				return patientWeight;
			}
			
			set
			{
				patientWeight = value;
			}
		}
		
		public int PatientCalfCirc
		{
			get
			{
				return patientCalfCirc;
			}
			
			set
			{
				patientCalfCirc = value;
			}
		}
		
		public string ValveName
		{
			get
			{
				return valveName;
			}
			
			set
			{
				valveName = value;
			}
		}
		
		public string OuterLinerName
		{
			get
			{
				return outerLinerName;
			}
			
			set
			{
				outerLinerName = value;
			}
		}
		
		public string SockName
		{
			get
			{
				return sockName;
			}
			
			set
			{
				sockName = value;
			}
		}
		#endregion

		protected override bool AllowSelectionOfDefaults
		{
			get
			{
				return false; // structural components may not be selectable, so don't do this for build.
			}
		}
		
		#region Extra properties required for filter dependencies
		/// <summary>
		/// -1 means unset; 0 and above are real heel heights used by the foot query.
		/// </summary>
		public int HeelHeight
		{
			get
			{
				return heelHeight;
			}
			
			set
			{
				heelHeight = value;
			}
		}
		
		public int FootSize
		{
			get
			{
				return footSize;
			}
			
			set
			{
				footSize = value;
			}
		}
		
		public double DesignedSocketLength
		{
			get
			{
				return designedSocketLength;
			}
			
			set
			{
				designedSocketLength = value;
			}
		}
		
		protected double QueriedSocketLength
		{
			get
			{
				return queriedSocketLength;
			}
			
			set
			{
				queriedSocketLength = value;
			}
		}
		
		public double PatientLimbLength
		{
			get
			{
				return patientLimbLength;
			}
			
			set
			{
				patientLimbLength = value;
			}
		}
		
		protected OBAssembly QueriedSocketAdapter
		{
			get
			{
				return queriedSocketAdapter;
			}
			
			set
			{
				queriedSocketAdapter = value;
			}
		}
		
		protected OBAssembly QueriedStructuralAK
		{
			get
			{
				return queriedStructuralAK;
			}
			
			set
			{
				queriedStructuralAK = value;
			}
		}

		public override string OSProductName
		{
			get
			{
				return LowerLimbBuild.osProductName;
			}
		}
		
		protected OBAssembly QueriedKnee
		{
			get
			{
				return queriedKnee;
			}
			
			set
			{
				queriedKnee = value;
			}
		}
		
		protected OBAssembly QueriedStructuralBK
		{
			get
			{
				return queriedStructuralBK;
			}
			
			set
			{
				queriedStructuralBK = value;
			}
		}
		
		protected OBAssembly QueriedFoot
		{
			get
			{
				return queriedFoot;
			}
			
			set
			{
				queriedFoot = value;
			}
		}
		
		protected double QueriedPatientWeight
		{
			get
			{
				return queriedPatientWeight;
			}
			
			set
			{
				queriedPatientWeight = value;
			}
		}
		
		protected int QueriedPatientMobility
		{
			get
			{
				return queriedPatientMobility;
			}
			
			set
			{
				queriedPatientMobility = value;
			}
		}
		
		protected int QueriedFootSize
		{
			get
			{
				return queriedFootSize;
			}
			
			set
			{
				queriedFootSize = value;
			}
		}
		
		public string QueriedValveName
		{
			get
			{
				return queriedValveName;
			}
			
			set
			{
				queriedValveName = value;
			}
		}

		protected int QueriedHeelHeight
		{
			get
			{
				return queriedHeelHeight;
			}
			
			set
			{
				queriedHeelHeight = value;
			}
		}
		#endregion

		/// <summary>
		/// Being protected, these clearance statuses can be set only from this class or a subclass.
		/// While they are null, the clearance refresh steps do nothing.
		/// </summary>
		protected ComponentStatus StructuralBKComponentsForClearance
		{
			get
			{
				return structuralBKComponentsForClearance;
			}
			
			set
			{
				structuralBKComponentsForClearance = value;
			}
		}
		
		protected ComponentStatus StructuralAKComponentsForClearance
		{
			get
			{
				return structuralAKComponentsForClearance;
			}
			
			set
			{
				structuralAKComponentsForClearance = value;
			}
		}
		
		/// <summary>
		/// True if the build connects the socket adapters to the bk structure.
		/// </summary>
		protected bool BuildConnectsAK
		{
			get
			{
				return buildConnectsAK;
			}
			
			set
			{
				buildConnectsAK = value;
			}
		}
		
		/// <summary>
		/// True if the build connects the structural bk to the foot and bk knees.
		/// </summary>
		protected bool BuildConnectsBK
		{
			get
			{
				return buildConnectsBK;
			}
			
			set
			{
				buildConnectsBK = value;
			}
		}

		/// <summary>
		/// An ImpactLevel of 0 leaves impact out of the foot criteria. A FootFlexibility of 1 or 3
		/// selects the shifted weight limits in GetFeetCriteria.
		/// </summary>
		public int ImpactLevel
		{
			get
			{
				return impactLevel;
			}
			
			set
			{
				impactLevel = value;
			}
		}
		
		public int FootFlexibility
		{
			get
			{
				return footFlexibility;
			}
			
			set
			{
				footFlexibility = value;
			}
		}
	}
}
