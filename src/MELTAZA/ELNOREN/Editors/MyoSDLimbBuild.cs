/*
 * Sets up the MyoSD build with shoulder, elbow, wrist and terminal device slots on top of
 * MyoUpperLimbBuild, and shows each slot's filtered list. Elbows come from the query named
 * ConfiguredMyoElbows. SaveQueriedState records the elbow and shoulder chosen when a query ran.
 * SetDirtyFlags compares the current choices against the recorded ones to mark which other slots
 * must be refiltered or re-queried. InitComponentStatus has to run before the other members, since
 * they use the statuses it creates.
 */
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	public class MyoSDLimbBuild : MyoUpperLimbBuild
	{
		public MyoSDLimbBuild(OptionSelectorHandler osHandler, System.String language)
			: base (osHandler, language)
		{

		}

		/// <summary>
		/// The base call runs first. The input and battery statuses are not created here but are
		/// placed in the default selection order, so they must already exist when this runs.
		/// </summary>
		protected override void InitComponentStatus()
		{
			base.InitComponentStatus();

			ShoulderComponentStatus			= new ComponentStatus();
			ElbowComponentStatus			= new ComponentStatus();
			WristComponentStatus			= new ComponentStatus();
			TerminalDeviceComponentStatus	= new ComponentStatus();

			// Each handler subscribed here has an empty body, so this class raises no extra flags
			// when an assembly changes; dependencies are handled in SetDirtyFlags.
			ShoulderComponentStatus.AssemblyChanged			+= new AssemblyChangedEventHandler(shoulderComponentStatus_AssemblyChanged);
			ElbowComponentStatus.AssemblyChanged			+= new AssemblyChangedEventHandler(elbowComponentStatus_AssemblyChanged);
			WristComponentStatus.AssemblyChanged			+= new AssemblyChangedEventHandler(wristComponentStatus_AssemblyChanged);
			TerminalDeviceComponentStatus.AssemblyChanged	+= new AssemblyChangedEventHandler(terminalDeviceComponentStatus_AssemblyChanged);

			ShoulderComponentStatus.MakeDefaultSelection		= true;
			ElbowComponentStatus.MakeDefaultSelection			= true;
			WristComponentStatus.MakeDefaultSelection			= true;
			TerminalDeviceComponentStatus.MakeDefaultSelection	= true;

			// Of the four new slots, only the elbow must be chosen for the build to count as
			// complete.
			ElbowComponentStatus.RequiredForCompleteBuild = true;

			AllComponentsStatus.Add(ShoulderComponentStatus);
			AllComponentsStatus.Add(ElbowComponentStatus);
			AllComponentsStatus.Add(WristComponentStatus);
			AllComponentsStatus.Add(TerminalDeviceComponentStatus);

			// Defaults are picked in this order, which differs from AllComponentsStatus. The
			// terminal device comes before the wrist, and input and battery are placed between and
			// after the new slots.
			AllComponentsDefaultSelectionOrder.Add(ShoulderComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(InputComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(ElbowComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(TerminalDeviceComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(WristComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(BatteryComponentStatus);

			// The shoulder is the only above-elbow component added here; elbow, wrist and terminal
			// device count as below-elbow.
			AEComponents.Add(ShoulderComponentStatus);
			BEComponents.Add(ElbowComponentStatus);
			BEComponents.Add(WristComponentStatus);
			BEComponents.Add(TerminalDeviceComponentStatus);
		}

		protected override PropertyValueCollection GetElbowCriteria()
		{
			PropertyValueCollection elbowCriteria = base.GetElbowCriteria();

			return elbowCriteria;
		}

		protected override PropertyValueCollection GetElbowRequiredProperties()
		{
			PropertyValueCollection elbowRequirements = base.GetElbowRequiredProperties();

			return elbowRequirements;
		}

		protected override System.Collections.ArrayList QueryElbows()
		{
			return PerformAssemblyQuery(ElbowComponentStatus, GetElbowAssemblyQuery, "ConfiguredMyoElbows", false);
		}

		/// <summary>
		/// Base refresh steps stay first. The new slots then refresh in the order shoulder, elbow,
		/// wrist, terminal device, followed by cables.
		/// </summary>
		protected override List<RefreshComponent> GetRefreshMethods()
		{
			List<RefreshComponent> refreshMethods = base.GetRefreshMethods();

			refreshMethods.Add(new RefreshComponent(RefreshShoulders));
			refreshMethods.Add(new RefreshComponent(RefreshElbows));
			refreshMethods.Add(new RefreshComponent(RefreshWrists));
			refreshMethods.Add(new RefreshComponent(RefreshTerminalDevices));
			refreshMethods.Add(new RefreshComponent(RefreshCables));

			return refreshMethods;
		}

		/// <summary>
		/// The populate method should display the component.  This is generally done by sorting the displayed
		/// lists by name.  If the list is the same order as specified by the database query (or really the same
		/// as what is in the ComponentStatus.Filtered arraylist.
		/// </summary>
		protected override void PopulateComponentsDisplay()
		{
			// Base rows are populated first. Each slot then receives its Filtered list, so it
			// shows only what survived its last filter.
			base.PopulateComponentsDisplay();

			OnPopulateShoulders(new PopulateComponentRowEventArgs(ShoulderComponentStatus.Filtered));
			OnPopulateElbows(new PopulateComponentRowEventArgs(ElbowComponentStatus.Filtered));
			OnPopulateWrists(new PopulateComponentRowEventArgs(WristComponentStatus.Filtered));
			OnPopulateTerminalDevices(new PopulateComponentRowEventArgs(TerminalDeviceComponentStatus.Filtered));
		}

		/// <summary>
		/// Stores the current elbow and shoulder as the baselines that SetDirtyFlags compares later
		/// choices against.
		/// </summary>
		protected override void SaveQueriedState()
		{
			base.SaveQueriedState();

			QueriedElbow	= ElbowComponentStatus.CurrentAssembly;
			QueriedShoulder = ShoulderComponentStatus.CurrentAssembly;
		}

		protected override void SetDirtyFlags()
		{
			base.SetDirtyFlags();

			// A changed elbow or terminal device refilters the wrist, and also the input unless
			// this is the PhysicalTherapistVersion.
			if (this.ElbowComponentStatus.CurrentAssembly != this.QueriedElbow)
			{
				WristComponentStatus.FilterRequired = true;

                if (!PhysicalTherapistVersion)
                {
					InputComponentStatus.FilterRequired	= true;
                }
			}

			if (this.TerminalDeviceComponentStatus.CurrentAssembly != this.QueriedTerminalDevice)
			{
				WristComponentStatus.FilterRequired = true;

                if (!PhysicalTherapistVersion)
                {
					InputComponentStatus.FilterRequired = true;
                }
			}

			// A changed wrist flags both its neighbours, elbow and terminal device, plus the input
			// outside the PhysicalTherapistVersion.
			if (this.WristComponentStatus.CurrentAssembly != this.QueriedWrist)
			{
				ElbowComponentStatus.FilterRequired			= true;
				TerminalDeviceComponentStatus.FilterRequired= true;

                if (!PhysicalTherapistVersion)
                {
					InputComponentStatus.FilterRequired     = true;
                }
			}

            // With DebugRestrictByInput, a changed input forces the three slots to be queried
            // again; otherwise their existing results are only refiltered.
            if (this.DebugRestrictByInput)
            {
                // Together, the three clauses mean the input differs by reference. For example,
                // null to an assembly, or back, counts as a change, while null to null does not.
                if ((this.QueriedInput == null && this.InputComponentStatus.CurrentAssembly != null) ||
                    (QueriedInput != null && this.InputComponentStatus.CurrentAssembly == null) ||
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
                    (QueriedInput != null && this.InputComponentStatus.CurrentAssembly == null) ||
                    (this.QueriedInput != null && this.InputComponentStatus.CurrentAssembly != null && this.QueriedInput != this.InputComponentStatus.CurrentAssembly))
                {
                    ElbowComponentStatus.FilterRequired = true;
                    TerminalDeviceComponentStatus.FilterRequired = true;
                    WristComponentStatus.FilterRequired = true;
                }
            }
		}

		/// <summary>
		/// Returns false, so a MyoSD build may not leave the wrist empty.
		/// </summary>
		protected override bool AllowNoWrist
		{
			get { return false; }
		}

        public override string AmputationLevel
        {
            get
            {
                return "MyoSD";
            }
        }

        public override bool IsAE
        {
            get { return true; }
        }

		private void terminalDeviceComponentStatus_AssemblyChanged(System.Object sender, System.EventArgs e)
		{
		}

		private void wristComponentStatus_AssemblyChanged(System.Object sender, System.EventArgs e)
		{
		}

		private void elbowComponentStatus_AssemblyChanged(System.Object sender, System.EventArgs e)
		{
		}

		private void shoulderComponentStatus_AssemblyChanged(System.Object sender, System.EventArgs e)
		{
		}

	}
}
