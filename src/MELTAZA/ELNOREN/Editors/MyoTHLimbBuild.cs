/*
 * Sets up the MyoTH build with elbow, wrist and terminal device slots, all counted as below-elbow,
 * with the elbow required. SetDirtyFlags decides after each change which slots must be queried
 * again and which are only refiltered, comparing against the baselines saved by SaveQueriedState.
 * The assembly-changed handlers and InputAssemblyChanged raise filter flags between elbow and
 * terminal device at once. MyoEDLimbBuild derives from this class and keeps its component setup.
 */
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	public class MyoTHLimbBuild : MyoUpperLimbBuild
	{
		public MyoTHLimbBuild(OptionSelectorHandler osHandler, System.String language) : base (osHandler, language)
		{

		}

		protected override void InitComponentStatus()
		{
			base.InitComponentStatus();

			ElbowComponentStatus			= new ComponentStatus();
			WristComponentStatus			= new ComponentStatus();
			TerminalDeviceComponentStatus	= new ComponentStatus();

			ElbowComponentStatus.AssemblyChanged			+= new AssemblyChangedEventHandler(elbowComponentStatus_AssemblyChanged);
			WristComponentStatus.AssemblyChanged			+= new AssemblyChangedEventHandler(wristComponentStatus_AssemblyChanged);
			TerminalDeviceComponentStatus.AssemblyChanged	+= new AssemblyChangedEventHandler(terminalDeviceComponentStatus_AssemblyChanged);

			ElbowComponentStatus.MakeDefaultSelection			= true;
			WristComponentStatus.MakeDefaultSelection			= true;
			TerminalDeviceComponentStatus.MakeDefaultSelection	= true;

			ElbowComponentStatus.RequiredForCompleteBuild = true;

			AllComponentsStatus.Add(ElbowComponentStatus);
			AllComponentsStatus.Add(WristComponentStatus);
			AllComponentsStatus.Add(TerminalDeviceComponentStatus);

			AllComponentsDefaultSelectionOrder.Add(InputComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(ElbowComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(TerminalDeviceComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(WristComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(BatteryComponentStatus);

			BEComponents.Add(ElbowComponentStatus);
			BEComponents.Add(WristComponentStatus);
			BEComponents.Add(TerminalDeviceComponentStatus);
		}

		protected override PropertyValueCollection GetWristRequiredProperties()
		{
			PropertyValueCollection wristRequirements = base.GetWristRequiredProperties();

			return wristRequirements;
		}

		protected override void SetDirtyFlags()
		{
			base.SetDirtyFlags();

			// The signal and input checks apply only while ShowAll is off; the component checks
			// below always run.
			if (!ShowAll)
			{
				// A new channel strength re-queries all three slots unless DebugRestrictByInput is
				// set. In that case only an input change triggers re-queries.
				if (this.Channel1Strength != this.QueriedChannel1Strength || this.Channel2Strength != this.QueriedChannel2Strength)
				{
					if (!this.DebugRestrictByInput)
					{
						ElbowComponentStatus.QueryRequired = true;
						TerminalDeviceComponentStatus.QueryRequired = true;
						WristComponentStatus.QueryRequired = true;
					}
				}

				// A co-contraction change always re-queries elbows, even under
				// DebugRestrictByInput; the wrist and terminal device follow only without it.
				if (this.CoContractionCapability != this.QueriedCoContraction)
				{
					ElbowComponentStatus.QueryRequired = true;

					if (!this.DebugRestrictByInput)
					{
						TerminalDeviceComponentStatus.QueryRequired = true;
						WristComponentStatus.QueryRequired = true;
					}
				}

				// Under DebugRestrictByInput, an input change re-queries the three slots;
				// otherwise their lists are only refiltered.
				if (this.DebugRestrictByInput)
				{
					if ((this.QueriedInput == null && this.InputComponentStatus.CurrentAssembly != null) ||
						(this.QueriedInput != null && this.InputComponentStatus.CurrentAssembly == null) ||
						(this.QueriedInput != null && this.InputComponentStatus.CurrentAssembly != null && this.QueriedInput != this.InputComponentStatus.CurrentAssembly))
					{
						ElbowComponentStatus.QueryRequired = true;
						TerminalDeviceComponentStatus.QueryRequired = true;
						WristComponentStatus.QueryRequired = true;
					}
				}
				else
				{
					if ((this.QueriedInput == null && this.InputComponentStatus.CurrentAssembly != null) ||
						(this.QueriedInput != null && this.InputComponentStatus.CurrentAssembly == null) ||
						(this.QueriedInput != null && this.InputComponentStatus.CurrentAssembly != null && this.QueriedInput != this.InputComponentStatus.CurrentAssembly))
					{
						ElbowComponentStatus.FilterRequired = true;
						TerminalDeviceComponentStatus.FilterRequired = true;
						WristComponentStatus.FilterRequired = true;
					}
				}
			}

			// The elbow test treats null to null as unchanged and any other difference in
			// reference as a change. A change refilters the wrist, and also the input unless this
			// is the PhysicalTherapistVersion.
			if ((this.QueriedElbow == null && this.ElbowComponentStatus.CurrentAssembly != null) ||
				(this.QueriedElbow != null && this.ElbowComponentStatus.CurrentAssembly == null) ||
				(this.QueriedElbow != null && this.ElbowComponentStatus.CurrentAssembly != null && this.QueriedElbow != this.ElbowComponentStatus.CurrentAssembly))
			{
				if (!PhysicalTherapistVersion)
				{
					InputComponentStatus.FilterRequired = true;
				}

				WristComponentStatus.FilterRequired = true;
			}

			// A terminal device change has the same effect as an elbow change.
			if ((this.QueriedTerminalDevice == null && this.TerminalDeviceComponentStatus.CurrentAssembly != null) ||
				(this.QueriedTerminalDevice != null && this.TerminalDeviceComponentStatus.CurrentAssembly == null) ||
				(this.QueriedTerminalDevice != null && this.TerminalDeviceComponentStatus.CurrentAssembly != null && this.QueriedTerminalDevice != this.TerminalDeviceComponentStatus.CurrentAssembly))
			{
				if (!PhysicalTherapistVersion)
				{
					InputComponentStatus.FilterRequired = true;
				}

				WristComponentStatus.FilterRequired = true;
			}

			// The last clause catches a wrist change with no assembly on either side. For example,
			// a none-item flag that was false when queried and is true now still refilters the
			// input, elbow and terminal device.
			if ((this.QueriedWrist == null && this.WristComponentStatus.CurrentAssembly != null) ||
				(this.QueriedWrist != null && this.WristComponentStatus.CurrentAssembly == null) ||
				(this.QueriedWrist != null && this.WristComponentStatus.CurrentAssembly != null && this.QueriedWrist != this.WristComponentStatus.CurrentAssembly) ||
				(this.QueriedWrist == null && this.WristComponentStatus.CurrentAssembly == null && this.QueriedWristItemNone != this.WristComponentStatus.ItemNoneSelected))
			{
				if (!PhysicalTherapistVersion)
				{
					InputComponentStatus.FilterRequired = true;
				}

				ElbowComponentStatus.FilterRequired = true;
				TerminalDeviceComponentStatus.FilterRequired = true;
			}
		}

		protected override void PopulateComponentsDisplay()
		{
			base.PopulateComponentsDisplay();

			OnPopulateElbows(new PopulateComponentRowEventArgs(ElbowComponentStatus.Filtered));
			OnPopulateWrists(new PopulateComponentRowEventArgs(WristComponentStatus.Filtered));
		}

		/// <summary>
		/// After the base steps, refresh order is elbows, wrists, terminal devices, cables.
		/// </summary>
		protected override List<RefreshComponent> GetRefreshMethods()
		{
			List<RefreshComponent> refreshMethods = base.GetRefreshMethods();

			refreshMethods.Add(new RefreshComponent(RefreshElbows));
			refreshMethods.Add(new RefreshComponent(RefreshWrists));
			refreshMethods.Add(new RefreshComponent(RefreshTerminalDevices));
			refreshMethods.Add(new RefreshComponent(RefreshCables));

			return refreshMethods;
		}

		protected override void SaveQueriedState()
		{
			base.SaveQueriedState();

			QueriedElbow			= ElbowComponentStatus.CurrentAssembly;
			// The none-item flag is saved beside the elbow so that SetDirtyFlags can see a switch
			// in which no assembly is involved.
			QueriedWristItemNone	= WristComponentStatus.ItemNoneSelected;
		}

		/// <summary>
		/// Returns false, so a MyoTH build may not leave the wrist empty.
		/// </summary>
		protected override bool AllowNoWrist
		{
			get { return false; }
		}

		public override bool IsAE
		{
			get { return true; }
		}

		public override string AmputationLevel
		{
			get { return "myoTH"; }
		}

		/// <summary>
		/// After the base handling, an input change refilters elbows and terminal devices at once.
		/// </summary>
		protected override void InputAssemblyChanged()
		{
			base.InputAssemblyChanged();

			ElbowComponentStatus.FilterRequired = true;
			TerminalDeviceComponentStatus.FilterRequired = true;
		}

		/// <summary>
		/// The elbow and terminal device handlers refilter each other as soon as either changes;
		/// the wrist handler does nothing.
		/// </summary>
		private void terminalDeviceComponentStatus_AssemblyChanged(System.Object sender, System.EventArgs e)
		{
			ElbowComponentStatus.FilterRequired = true;
		}

		private void wristComponentStatus_AssemblyChanged(System.Object sender, System.EventArgs e)
		{
		}

		private void elbowComponentStatus_AssemblyChanged(System.Object sender, System.EventArgs e)
		{
			TerminalDeviceComponentStatus.FilterRequired = true;
		}
	}
}
