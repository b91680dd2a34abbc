/*
 * Defines one limb-build class per amputation level on top of the shared BPTHLimbBuild and
 * BPUpperLimbBuild bases, and each class reports its level through an AmputationLevel string. The
 * larger builds create ComponentStatus objects for their joints and devices in
 * InitComponentStatus. They then register those objects in shared lists that drive default
 * selection, refreshing, display population and the AE/BE grouping. SetDirtyFlags compares each
 * current assembly with the one saved when the last query ran and flags neighbouring components
 * for refiltering. The Exo and Endo subclasses mostly change only the level string, but some also
 * set IsEndo, add a required terminal device property or replace terminal device filtering.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	#region BE Build Classes

	/// <summary>
	/// Build for the BPED level, which keeps the BPTHLimbBuild component set but treats the whole
	/// system as a single BE section: AE heights and AE net clearance are forced to zero and BE
	/// heights take the total system values.
	/// </summary>
	public class BPEDLimbBuild : BPTHLimbBuild
	{
		#region Constructor
		public BPEDLimbBuild( OptionSelectorHandler osHandler ) : base( osHandler ) { }
		public BPEDLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Properties
		#region Public
		/// <summary>
		/// True only when BEAvailableClearance is above zero, so a clearance of 0 or a negative
		/// value turns clearance checks off for this build.
		/// </summary>
		public override bool AllowClearanceChecks
		{
			get
			{
				bool allow = true;

				allow = BEAvailableClearance > 0;

				return allow;
			}
		}

		public override string AmputationLevel
		{
			get { return "BPED"; }
		}

		public override bool IsAE
		{
			get { return true; }
		}

		/// <summary>
		/// The BE range is the full system range because this build has no AE height of its own, as
		/// the zero AE overrides below show.
		/// </summary>
		public override double BESystemHeightMax
		{
			get { return TotalSystemHeightMax; }
		}

		public override double BESystemHeightMin
		{
			get { return TotalSystemHeightMin; }
		}

		public override double AESystemHeightMax
		{
			get { return 0; }
		}

		public override double AESystemHeightMin
		{
			get { return 0; }
		}
		#endregion Public

		#region Protected
		protected override double AEAvailableClearanceNet
		{
			get { return 0; }
		}

		/// <summary>
		/// Both BE and AE adjustments are taken from the BE clearance, since no AE clearance is
		/// reported separately. For example, a BEAvailableClearance of 120 with BE adjustments of
		/// 10 and AE adjustments of 5 gives 105.
		/// </summary>
		protected override double BEAvailableClearanceNet
		{
			get { return BEAvailableClearance - BEClearanceAdjustments - AEClearanceAdjustments; }
		}
		#endregion Protected
		#endregion Properties
	}

	#endregion BE Build Classes

	#region BPED Exo Limb Build
	/// <summary>
	/// 2017/01/10 - added for new CAA enum BPED Exo
	/// </summary>
	public class BPEDExoLimbBuild : BPEDLimbBuild
	{
		#region Constructor
		/// <summary>
		/// Both constructors pass straight to BPEDLimbBuild, so this class differs from it only in
		/// the AmputationLevel string.
		/// </summary>
		public BPEDExoLimbBuild( OptionSelectorHandler osHandler ) : base( osHandler ) { }
		public BPEDExoLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			//override BPED amp level to get back all the all assemblies
			get { return "BPEDExo"; }
		}
		#endregion
		#endregion
	}
	#endregion  BPED Exo Limb Build

	#region AE Build Classes

	#region SD
	/// <summary>
	/// Upper-limb build with four components: shoulder, elbow, wrist and terminal device. Only the
	/// shoulder counts as AE; the other three are BE.
	/// </summary>
	public class BPSDLimbBuild : BPUpperLimbBuild
	{
		#region Constructor
		/// <summary>
		/// The one-argument constructor chains to the two-argument one with "English" as the
		/// language.
		/// </summary>
		public BPSDLimbBuild( OptionSelectorHandler osHandler ) : this( osHandler, "English" ) { }
		public BPSDLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Internal Logic
		#region Components
		/// <summary>
		/// The base runs first, so anything it adds to the shared lists comes before these four
		/// entries. Each status is created, given its AssemblyChanged handler and set to take a
		/// default selection. The elbow is the only one marked as required for a complete build.
		/// </summary>
		protected override void InitComponentStatus()
		{
			base.InitComponentStatus();

			ShoulderComponentStatus = new ComponentStatus();
			ElbowComponentStatus = new ComponentStatus();
			WristComponentStatus = new ComponentStatus();
			TerminalDeviceComponentStatus = new ComponentStatus();

			ShoulderComponentStatus.AssemblyChanged += new AssemblyChangedEventHandler( shoulderComponentStatus_AssemblyChanged );
			ElbowComponentStatus.AssemblyChanged += new AssemblyChangedEventHandler( elbowComponentStatus_AssemblyChanged );
			WristComponentStatus.AssemblyChanged += new AssemblyChangedEventHandler( wristComponentStatus_AssemblyChanged );
			TerminalDeviceComponentStatus.AssemblyChanged += new AssemblyChangedEventHandler( terminalDeviceComponentStatus_AssemblyChanged );

			ShoulderComponentStatus.MakeDefaultSelection = true;
			ElbowComponentStatus.MakeDefaultSelection = true;
			WristComponentStatus.MakeDefaultSelection = true;
			TerminalDeviceComponentStatus.MakeDefaultSelection = true;

			ElbowComponentStatus.RequiredForCompleteBuild = true;

			AllComponentsStatus.Add( ShoulderComponentStatus );
			AllComponentsStatus.Add( ElbowComponentStatus );
			AllComponentsStatus.Add( WristComponentStatus );
			AllComponentsStatus.Add( TerminalDeviceComponentStatus );

			// The default selection order is elbow, terminal device, shoulder, wrist, which
			// differs from the order in AllComponentsStatus above. Keep the two lists separate
			// when reordering either one.
			AllComponentsDefaultSelectionOrder.Add( ElbowComponentStatus );
			AllComponentsDefaultSelectionOrder.Add( TerminalDeviceComponentStatus );
			AllComponentsDefaultSelectionOrder.Add( ShoulderComponentStatus );
			AllComponentsDefaultSelectionOrder.Add( WristComponentStatus );

			// The AE and BE groups decide which components are weighed against each clearance
			// section; the shoulder is the only AE member here.
			AEComponents.Add( ShoulderComponentStatus );

			BEComponents.Add( ElbowComponentStatus );
			BEComponents.Add( WristComponentStatus );
			BEComponents.Add( TerminalDeviceComponentStatus );
		}
		#endregion Components

		#region Query Prep
		/// <summary>
		/// Returns the base criteria collection with no changes; this is the place to add elbow
		/// query criteria for this level.
		/// </summary>
		protected override PropertyValueCollection GetElbowCriteria()
		{
			PropertyValueCollection criteria = base.GetElbowCriteria();

			return criteria;
		}

		protected override PropertyValueCollection GetElbowRequiredProperties()
		{
			PropertyValueCollection requiredProperties = base.GetElbowRequiredProperties();

			return requiredProperties;
		}
		#endregion

		#region Queries & Filters
		/// <summary>
		/// Hands the elbow status and the GetElbowAssemblyQuery builder, wrapped as a delegate, to
		/// the shared PerformAssemblyQuery routine together with the "ConfiguredElbows" name and a
		/// false flag. The routine builds and runs the query itself.
		/// </summary>
		protected override ArrayList QueryElbows()
		{
			ArrayList elbows = PerformAssemblyQuery( ElbowComponentStatus, new GetAssemblyQuery( GetElbowAssemblyQuery ), "ConfiguredElbows", false );

			return elbows;
		}
		#endregion Queries & Filters

		#region Refreshing
		/// <summary>
		/// Appends this build's four refresh delegates after the ones from the base, in the order
		/// shoulder, elbow, wrist, terminal device, and returns the same list.
		/// </summary>
		protected override List<RefreshComponent> GetRefreshMethods()
		{
			List<RefreshComponent> refreshMethods = base.GetRefreshMethods();

			refreshMethods.Add( new RefreshComponent( RefreshShoulders ) );
			refreshMethods.Add( new RefreshComponent( RefreshElbows ) );
			refreshMethods.Add( new RefreshComponent( RefreshWrists ) );
			refreshMethods.Add( new RefreshComponent( RefreshTerminalDevices ) );

			return refreshMethods;
		}
		#endregion Refreshing

		#region Populating
		/// <summary>
		/// After the base populates its rows, this raises one populate event per component, each
		/// carrying that component's current Filtered list.
		/// </summary>
		protected override void PopulateComponentsDisplay()
		{
			base.PopulateComponentsDisplay();

			OnPopulateShoulders( new PopulateComponentRowEventArgs( ShoulderComponentStatus.Filtered ) );
			OnPopulateElbows( new PopulateComponentRowEventArgs( ElbowComponentStatus.Filtered ) );
			OnPopulateWrists( new PopulateComponentRowEventArgs( WristComponentStatus.Filtered ) );
			OnPopulateTerminalDevices( new PopulateComponentRowEventArgs( TerminalDeviceComponentStatus.Filtered ) );
		}
		#endregion Populating

		#region Dirty Flags
		/// <summary>
		/// Records the elbow and shoulder assemblies that were current when the query ran;
		/// SetDirtyFlags compares against these values. QueriedWrist and QueriedTerminalDevice are
		/// read there but not assigned in this class.
		/// </summary>
		protected override void SaveQueriedState()
		{
			base.SaveQueriedState();

			QueriedElbow = ElbowComponentStatus.CurrentAssembly;
			QueriedShoulder = ShoulderComponentStatus.CurrentAssembly;
		}

		/// <summary>
		/// Marks neighbours for refiltering when a selection differs from its queried value. A
		/// changed elbow or terminal device flags the wrist, and a changed wrist flags both the
		/// elbow and the terminal device. For example, picking a new wrist sets FilterRequired on
		/// the elbow and terminal device but not on the wrist itself. A shoulder change flags
		/// nothing in this override.
		/// </summary>
		protected override void SetDirtyFlags()
		{
			base.SetDirtyFlags();

			if ( ElbowComponentStatus.CurrentAssembly != QueriedElbow )
			{
				WristComponentStatus.FilterRequired = true;
			}

			if ( TerminalDeviceComponentStatus.CurrentAssembly != QueriedTerminalDevice )
			{
				WristComponentStatus.FilterRequired = true;
			}

			if ( WristComponentStatus.CurrentAssembly != QueriedWrist )
			{
				ElbowComponentStatus.FilterRequired = true;
				TerminalDeviceComponentStatus.FilterRequired = true;
			}
		}
		#endregion Dirty Flags
		#endregion Internal Logic

		#region Events
		/// <summary>
		/// The four AssemblyChanged handlers have empty bodies, so subscribing them in
		/// InitComponentStatus has no effect beyond the subscription itself.
		/// </summary>
		void shoulderComponentStatus_AssemblyChanged( object sender, EventArgs e )
		{

		}

		void elbowComponentStatus_AssemblyChanged( object sender, EventArgs e )
		{

		}

		void wristComponentStatus_AssemblyChanged( object sender, EventArgs e )
		{

		}

		void terminalDeviceComponentStatus_AssemblyChanged( object sender, EventArgs e )
		{

		}
		#endregion Events

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			get { return "BPSD"; }
		}

		/// <summary>
		/// Reports the build as AE, the same as BPEDLimbBuild.
		/// </summary>
		public override bool IsAE
		{
			get { return true; }
		}
		#endregion Public
		#endregion Properties
	}
	#endregion SD

	#region BPSD Exo Limb Build
	/// <summary>
	/// Differs from BPSDLimbBuild only in its level string; the component setup and dirty-flag
	/// rules are inherited unchanged.
	/// </summary>
	public class BPSDExoLimbBuild : BPSDLimbBuild
	{
		#region Constructor
		public BPSDExoLimbBuild( OptionSelectorHandler osHandler ) : base( osHandler ) { }
		public BPSDExoLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			//override BPSD amp level to get back all the all assemblies
			get { return "BPSDExo"; }
		}
		#endregion
		#endregion
	}
	#endregion  BPSD Exo Limb Build

	#region TC

	/// <summary>
	/// Upper-limb build whose only component of its own is the terminal device, which is registered
	/// as a BE component and takes a default selection.
	/// </summary>
	public class BPTCLimbBuild : BPUpperLimbBuild
	{
		#region Constructor
		public BPTCLimbBuild( OptionSelectorHandler osHandler ) : this( osHandler, "English" ) { }
		public BPTCLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Internal Logic
		#region Components
		/// <summary>
		/// Adds the terminal device status to the all-components list, the default selection order
		/// and the BE group, after the base's own setup.
		/// </summary>
		protected override void InitComponentStatus()
		{
			base.InitComponentStatus();

			TerminalDeviceComponentStatus = new ComponentStatus();

			TerminalDeviceComponentStatus.MakeDefaultSelection = true;

			AllComponentsStatus.Add( TerminalDeviceComponentStatus );

			AllComponentsDefaultSelectionOrder.Add( TerminalDeviceComponentStatus );

			BEComponents.Add( TerminalDeviceComponentStatus );
		}
		#endregion Components

		#region Queries & Filters
		#endregion Queries & Filters

		#region Refreshing
		/// <summary>
		/// Adds the terminal device refresh after the base's refresh delegates.
		/// </summary>
		protected override List<RefreshComponent> GetRefreshMethods()
		{
			List<RefreshComponent> refreshMethods = base.GetRefreshMethods();

			refreshMethods.Add( new RefreshComponent( RefreshTerminalDevices ) );

			return refreshMethods;
		}
		#endregion Refreshing

		#region Populating
		protected override void PopulateComponentsDisplay()
		{
			base.PopulateComponentsDisplay();

			OnPopulateTerminalDevices( new PopulateComponentRowEventArgs( TerminalDeviceComponentStatus.Filtered ) );
		}
		#endregion Populating

		#region Selecting
		/// <summary>
		/// Does not call base.SelectComponents, so these two steps are the whole selection pass for
		/// this level. The current terminal device is reselected first, then a default is chosen
		/// for the socket adapter created by the base.
		/// </summary>
		protected override void SelectComponents()
		{
			ReSelectComponent( TerminalDeviceComponentStatus );

			SelectDefaultForComponent( SocketAdapterComponentStatus );
		}
		#endregion Selecting

		#region Dirty Flags
		/// <summary>
		/// Adds no dependencies of its own, because the terminal device has no sibling component at
		/// this level.
		/// </summary>
		protected override void SetDirtyFlags()
		{
			base.SetDirtyFlags();
		}
		#endregion Dirty Flags
		#endregion Internal Logic

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			get { return "BPTC"; }
		}
		#endregion Public
		#endregion Properties
	}
	#endregion TC

	#region BPTC EXO
	/// <summary>
	/// 2014/06/02 - added for new CAA enum BPTC EXO
	/// </summary>
	public class BPTCExoLimbBuild : BPTCLimbBuild
	{
		#region Constructor
		/// <summary>
		/// Both constructors go to the one-argument BPTCLimbBuild constructor, which fills in
		/// "English", or to the two-argument one.
		/// </summary>
		public BPTCExoLimbBuild( OptionSelectorHandler osHandler ) : base( osHandler ) { }
		public BPTCExoLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Queries & Filters
		#region Required Properties
		/// <summary>
		/// Extends the base list of terminal device required properties with
		/// "shortHandRequiresNewChassis", so queries for this level also request that property.
		/// </summary>
		protected override PropertyValueCollection GetTerminalDeviceRequiredProperties()
		{
			PropertyValueCollection requiredProperties = base.GetTerminalDeviceRequiredProperties();

			requiredProperties.Add( "shortHandRequiresNewChassis" );

			return requiredProperties;
		}
		#endregion Required Properties
		#endregion Queries & Filters

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			get { return "BPTCExo"; }
		}
		#endregion Public
		#endregion Properties
		#region Page Logic

		/// <summary>
		/// Calls only the base implementation, so the miscellaneous articles are the same as for
		/// BPTCLimbBuild.
		/// </summary>
		protected override void UpdateMiscellaneousArticles()
		{
			base.UpdateMiscellaneousArticles();
		}
		#endregion Page Logic

	}
	#endregion BPTC EXO

	#region TH Endo Limb Build
	/// <summary>
	/// 2014/09/24 - added for new CAA enum TH Endo
	/// </summary>
	public class BPTHEndoLimbBuild : BPTHLimbBuild
	{
		#region Constructor
		public BPTHEndoLimbBuild( OptionSelectorHandler osHandler ) : base( osHandler ) { }
		public BPTHEndoLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			get { return "BPTHEndo"; }
		}
        public override bool IsEndo //added to allow for additional connection types
        {
            get { return true; }
        }
		#endregion Public
		#endregion Properties
	}
	#endregion TH Endo Limb Build

	#region TH Exo Limb Build
	/// <summary>
	/// 2014/06/24 - added for new CAA enum TH Exo
	/// </summary>
	public class BPTHExoLimbBuild : BPTHLimbBuild
	{
		#region Constructor
		public BPTHExoLimbBuild( OptionSelectorHandler osHandler ) : base( osHandler ) { }
		public BPTHExoLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			get { return "BPTHExo"; }
		}
		#endregion Public
		#endregion Properties
	}
	#endregion TH Exo Limb Build

	#region TR

	/// <summary>
	/// Upper-limb build with a structural BE component, a wrist and a terminal device, all of them
	/// BE and all taking a default selection.
	/// </summary>
	public class BPTRLimbBuild : BPUpperLimbBuild
	{
		#region Constructor
		public BPTRLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		public BPTRLimbBuild( OptionSelectorHandler osHandler ) : this( osHandler, "English" ) { }
		#endregion Constructor
		#region Internal Logic
		#region Components
		/// <summary>
		/// Default selection runs from the far end inward: terminal device, then wrist, then
		/// structural BE, which is the reverse of the registration order in AllComponentsStatus.
		/// </summary>
		protected override void InitComponentStatus()
		{
			base.InitComponentStatus();

			StructuralBEComponentStatus = new ComponentStatus();
			WristComponentStatus = new ComponentStatus();
			TerminalDeviceComponentStatus = new ComponentStatus();

			StructuralBEComponentStatus.MakeDefaultSelection = true;
			WristComponentStatus.MakeDefaultSelection = true;
			TerminalDeviceComponentStatus.MakeDefaultSelection = true;

			AllComponentsStatus.Add( StructuralBEComponentStatus );
			AllComponentsStatus.Add( WristComponentStatus );
			AllComponentsStatus.Add( TerminalDeviceComponentStatus );

			AllComponentsDefaultSelectionOrder.Add( TerminalDeviceComponentStatus );
			AllComponentsDefaultSelectionOrder.Add( WristComponentStatus );
			AllComponentsDefaultSelectionOrder.Add( StructuralBEComponentStatus );

			BEComponents.Add( StructuralBEComponentStatus );
			BEComponents.Add( WristComponentStatus );
			BEComponents.Add( TerminalDeviceComponentStatus );
		}
		#endregion Components

		#region Refreshing
		/// <summary>
		/// Appends the structural BE, wrist and terminal device refreshes after the base's
		/// delegates.
		/// </summary>
		protected override List<RefreshComponent> GetRefreshMethods()
		{
			List<RefreshComponent> refreshMethods = base.GetRefreshMethods();

			refreshMethods.Add( new RefreshComponent( RefreshStructuralBE ) );
			refreshMethods.Add( new RefreshComponent( RefreshWrists ) );
			refreshMethods.Add( new RefreshComponent( RefreshTerminalDevices ) );

			return refreshMethods;
		}
		#endregion Refreshing

		#region Populating
		protected override void PopulateComponentsDisplay()
		{
			base.PopulateComponentsDisplay();

			OnPopulateStructuralBE( new PopulateComponentRowEventArgs( StructuralBEComponentStatus.Filtered ) );
			OnPopulateWrists( new PopulateComponentRowEventArgs( WristComponentStatus.Filtered ) );
			OnPopulateTerminalDevices( new PopulateComponentRowEventArgs( TerminalDeviceComponentStatus.Filtered ) );
		}
		#endregion Populating

		#region Selecting
		/// <summary>
		/// Reselects the three components in the same order they were registered and then picks a
		/// default socket adapter. The base selection is not called.
		/// </summary>
		protected override void SelectComponents()
		{
			ReSelectComponent( StructuralBEComponentStatus );
			ReSelectComponent( WristComponentStatus );
			ReSelectComponent( TerminalDeviceComponentStatus );

			SelectDefaultForComponent( SocketAdapterComponentStatus );
		}
		#endregion Selecting

		#region Dirty Flags
		/// <summary>
		/// Works like the BPSD rule, with structural BE in the elbow's place: a changed structural
		/// BE or terminal device flags the wrist, and a changed wrist flags both of the others.
		/// QueriedStructuralBE is not assigned in this class.
		/// </summary>
		protected override void SetDirtyFlags()
		{
			base.SetDirtyFlags();

			if ( StructuralBEComponentStatus.CurrentAssembly != QueriedStructuralBE )
			{
				WristComponentStatus.FilterRequired = true;
			}

			if ( TerminalDeviceComponentStatus.CurrentAssembly != QueriedTerminalDevice )
			{
				WristComponentStatus.FilterRequired = true;
			}

			if ( WristComponentStatus.CurrentAssembly != QueriedWrist )
			{
				StructuralBEComponentStatus.FilterRequired = true;
				TerminalDeviceComponentStatus.FilterRequired = true;
			}
		}
		#endregion Dirty Flags
		#endregion Internal Logic

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			get { return "BPTR"; }
		}
		#endregion Public
		#endregion Properties
	}

	#endregion BPTR

	#region TR Endo Limb Build
	/// <summary>
	/// New class supports new CAA enum value of TR Endo
	/// </summary>
	public class BPTREndoLimbBuild : BPTRLimbBuild
	{
		#region Constructor
		public BPTREndoLimbBuild( OptionSelectorHandler osHandler ) : base( osHandler ) { }
		public BPTREndoLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			get { return "BPTREndo"; }
		}
        public override bool IsEndo //added to allow for additional connection types
        {
            get { return true; }
        }
		#endregion Public
		#endregion Properties
	}
	#endregion TR Endo Limb Build

	#region TR Exo Limb Build
	/// <summary>
	/// New class supports new CAA enum value of TR Exo
	/// </summary>
	public class BPTRExoLimbBuild : BPTRLimbBuild
	{
		#region Constructor
		public BPTRExoLimbBuild( OptionSelectorHandler osHandler ) : base( osHandler ) { }
		public BPTRExoLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			get { return "BPTRExo"; }
		}
		#endregion Public
		#endregion Properties
	}
	#endregion TR Exo Limb Build

	#region WD

	/// <summary>
	/// Upper-limb build with a wrist and a terminal device. The wrist may be left as "none", which
	/// BPWDExoLimbBuild's terminal device filter relies on.
	/// </summary>
	public class BPWDLimbBuild : BPUpperLimbBuild
	{
		#region Constructor
		public BPWDLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		public BPWDLimbBuild( OptionSelectorHandler osHandler ) : this( osHandler, "English" ) { }
		#endregion Constructor

		#region Internal Logic
		#region Components
		protected override void InitComponentStatus()
		{
			base.InitComponentStatus();

			WristComponentStatus = new ComponentStatus();
			TerminalDeviceComponentStatus = new ComponentStatus();

			WristComponentStatus.MakeDefaultSelection = true;
			// AllowNone lets the wrist slot stay empty, so the terminal device has to connect
			// through something else when no wrist is chosen.
			WristComponentStatus.AllowNone = true;
			TerminalDeviceComponentStatus.MakeDefaultSelection = true;

			AllComponentsStatus.Add( WristComponentStatus );
			AllComponentsStatus.Add( TerminalDeviceComponentStatus );

			// The terminal device is selected by default before the wrist.
			AllComponentsDefaultSelectionOrder.Add( TerminalDeviceComponentStatus );
			AllComponentsDefaultSelectionOrder.Add( WristComponentStatus );

			BEComponents.Add( WristComponentStatus );
			BEComponents.Add( TerminalDeviceComponentStatus );
		}
		#endregion Components

		#region Queries & Filters
		#endregion Queries & Filters

		#region Refreshing
		protected override List<RefreshComponent> GetRefreshMethods()
		{
			List<RefreshComponent> refreshMethods = base.GetRefreshMethods();

			refreshMethods.Add( new RefreshComponent( RefreshWrists ) );
			refreshMethods.Add( new RefreshComponent( RefreshTerminalDevices ) );

			return refreshMethods;
		}
		#endregion Refreshing

		#region Populating
		protected override void PopulateComponentsDisplay()
		{
			base.PopulateComponentsDisplay();

			OnPopulateWrists( new PopulateComponentRowEventArgs( WristComponentStatus.Filtered ) );
			OnPopulateTerminalDevices( new PopulateComponentRowEventArgs( TerminalDeviceComponentStatus.Filtered ) );
		}
		#endregion Populating

		#region Selecting
		/// <summary>
		/// Reselects the wrist and then the terminal device, then picks a default socket adapter,
		/// without calling the base selection.
		/// </summary>
		protected override void SelectComponents()
		{
			ReSelectComponent( WristComponentStatus );
			ReSelectComponent( TerminalDeviceComponentStatus );

			SelectDefaultForComponent( SocketAdapterComponentStatus );
		}
		#endregion Selecting

		#region Dirty Flags
		/// <summary>
		/// The wrist and terminal device depend on each other: a change to either one flags the
		/// other for refiltering.
		/// </summary>
		protected override void SetDirtyFlags()
		{
			base.SetDirtyFlags();

			if ( TerminalDeviceComponentStatus.CurrentAssembly != QueriedTerminalDevice )
			{
				WristComponentStatus.FilterRequired = true;
			}

			if ( WristComponentStatus.CurrentAssembly != QueriedWrist )
			{
				TerminalDeviceComponentStatus.FilterRequired = true;
			}
		}
		#endregion Dirty Flags
		#endregion Internal Logic

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			get { return "BPWD"; }
		}
		#endregion Public
		#endregion Properties
	}
	#endregion WD

	#region BPWD Exo Limb Build
	/// <summary>
	/// 2014/09/17 - added for new CAA enum WD Exo
	/// </summary>
	public class BPWDExoLimbBuild : BPWDLimbBuild
	{
		#region Constructor
		public BPWDExoLimbBuild( OptionSelectorHandler osHandler ) : base( osHandler ) { }
		public BPWDExoLimbBuild( OptionSelectorHandler osHandler, string language ) : base( osHandler, language ) { }
		#endregion Constructor

		#region Queries & Filters
		#region Required Properties
		/// <summary>
		/// Adds "shortHandRequiresNewChassis" to the terminal device properties requested from the
		/// query, the same as BPTCExoLimbBuild does.
		/// </summary>
		protected override PropertyValueCollection GetTerminalDeviceRequiredProperties()
		{
			PropertyValueCollection requiredProperties = base.GetTerminalDeviceRequiredProperties();

			requiredProperties.Add( "shortHandRequiresNewChassis" );

			return requiredProperties;
		}
		#endregion Required Properties

		#region Filters
		/// <summary>
		/// Replaces the inherited terminal device filter. When no refilter is flagged it returns
		/// the cached Filtered list unchanged. Otherwise it filters the queried list by
		/// connections, optionally by clearance, then sorts, counts recommended items and stores
		/// the result back on the status.
		/// </summary>
		protected override ArrayList FilterTerminalDevices( ArrayList queriedTerminalDevices )
		{
			if ( !TerminalDeviceComponentStatus.FilterRequired )
			{
				return TerminalDeviceComponentStatus.Filtered;
			}

			ArrayList filteredTerminalDevices;

			// With no wrist chosen, the terminal device has to match whatever sits above it: the
			// socket adapter if one has a current assembly, otherwise the initial down connector.
			// The null arguments are cast to ComponentStatus or PropertyValuePair so the compiler
			// picks the right FilterByConnections overload.
			if ( WristComponentStatus.ItemNoneSelected )
			{
				if ( SocketAdapterComponentStatus != null && SocketAdapterComponentStatus.CurrentAssembly != null )
				{
					filteredTerminalDevices = FilterByConnections( SocketAdapterComponentStatus, (ComponentStatus)null, queriedTerminalDevices );
				}
				else
				{
					filteredTerminalDevices = FilterByConnections( GetInitialDownConnector(), (PropertyValuePair)null, queriedTerminalDevices );
				}
			}
			else
			{
				// When a wrist is chosen, only terminal devices whose connections fit that wrist
				// are kept.
				filteredTerminalDevices = FilterByConnections( WristComponentStatus, (ComponentStatus)null, queriedTerminalDevices );
			}

			// Clearance filtering uses the BE clearance and the BE height range, checked against
			// the BEComponents group that includes the wrist and terminal device. It is skipped
			// whenever AllowClearanceChecks is false.
			if ( AllowClearanceChecks )
			{
				filteredTerminalDevices = PerformDirectClearanceFilterForAssemblies( TerminalDeviceComponentStatus, filteredTerminalDevices, false,
					BEAvailableClearance, BESystemHeightMin, BESystemHeightMax, BEComponents, false );
			}

			filteredTerminalDevices = SortFilteredAssemblies( filteredTerminalDevices );

			// The status is updated after sorting, so RecommendedCount and Filtered describe the
			// sorted list. Clearing FilterRequired makes the next call return this cached list,
			// and PopulationRequired marks the display row for repopulation.
			TerminalDeviceComponentStatus.RecommendedCount = GetRecommendedAssembliesCount( filteredTerminalDevices );
			TerminalDeviceComponentStatus.FilterRequired = false;
			TerminalDeviceComponentStatus.PopulationRequired = true;
			TerminalDeviceComponentStatus.Filtered = filteredTerminalDevices;

			return filteredTerminalDevices;
		}
		#endregion Filters
		#endregion Queries & Filters

		#region Properties
		#region Public
		public override string AmputationLevel
		{
			get { return "BPWDExo"; }
		}
		#endregion Public
		#endregion Properties

		#region Page Logic
		/// <summary>
		/// Calls only the base implementation, so the miscellaneous articles are the same as for
		/// BPWDLimbBuild.
		/// </summary>
		protected override void UpdateMiscellaneousArticles()
		{
			base.UpdateMiscellaneousArticles();
		}
		#endregion Page Logic
	}
	#endregion BPWD Exo Limb Build

	#endregion AE Build Classes
}
