/*
 * Sets up the MyoTC build with a terminal device as its only added slot, counted as below-elbow,
 * and links it with the input. SetDirtyFlags refilters the input after a terminal device change,
 * unless this is the PhysicalTherapistVersion, and refilters terminal devices after an input
 * change. Inputs and valid signal strengths are read through the property names inputsBE and
 * validSignalStrengthsBE.
 */
using System;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	public class MyoTCLimbBuild : MyoUpperLimbBuild
	{
		public MyoTCLimbBuild(OptionSelectorHandler osHandler, System.String language) : base (osHandler, language)
		{

		}

		protected override void InitComponentStatus()
		{
			base.InitComponentStatus();

			TerminalDeviceComponentStatus			= new ComponentStatus();
			TerminalDeviceComponentStatus.MakeDefaultSelection	= true;

			AllComponentsStatus.Add(TerminalDeviceComponentStatus);

			AllComponentsDefaultSelectionOrder.Add(InputComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(TerminalDeviceComponentStatus);
			AllComponentsDefaultSelectionOrder.Add(BatteryComponentStatus);

			BEComponents.Add(TerminalDeviceComponentStatus);
		}

		protected override List<RefreshComponent> GetRefreshMethods()
		{
			List<RefreshComponent> refreshMethods = base.GetRefreshMethods();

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
			base.PopulateComponentsDisplay();
			OnPopulateTerminalDevices(new PopulateComponentRowEventArgs(TerminalDeviceComponentStatus.Filtered));
		}

		/// <summary>
		/// The base selection is not called. Only the terminal device is reselected, and the socket
		/// adapter is given its default.
		/// </summary>
		protected override void SelectComponents()
		{
			ReSelectComponent(TerminalDeviceComponentStatus);
			SelectDefaultForComponent(SocketAdapterComponentStatus);
		}

		protected override void SetDirtyFlags()
		{
			base.SetDirtyFlags();

			// Both null counts as unchanged; any other difference in reference, such as null to an
			// assembly, counts as a change.
			if ((this.QueriedTerminalDevice == null && this.TerminalDeviceComponentStatus.CurrentAssembly != null) ||
				(this.QueriedTerminalDevice != null && this.TerminalDeviceComponentStatus.CurrentAssembly == null) ||
				(this.QueriedTerminalDevice != null && this.TerminalDeviceComponentStatus.CurrentAssembly != null && this.QueriedTerminalDevice != this.TerminalDeviceComponentStatus.CurrentAssembly))
			{
                if (!PhysicalTherapistVersion)
                {
					InputComponentStatus.FilterRequired = true;
                }
			}

			// The same change test is applied to the input, and a different input refilters the
			// terminal devices.
			if ((this.QueriedInput == null && this.InputComponentStatus.CurrentAssembly != null) ||
				(QueriedInput != null && this.InputComponentStatus.CurrentAssembly == null) ||
				(this.QueriedInput != null && this.InputComponentStatus.CurrentAssembly != null && this.QueriedInput != this.InputComponentStatus.CurrentAssembly))
			{
				TerminalDeviceComponentStatus.FilterRequired = true;
			}
		}
		public override String AmputationLevel
		{
			get { return "MyoTC"; }
		}

        /// <summary>
        /// These names pick the BE variants of the properties used to read valid signal strengths
        /// and inputs.
        /// </summary>
        protected override string ValidSignalStrengthPropertyName
        {
            get
            {
                return 
                    "validSignalStrengthsBE";
            }
        }

        protected override string InputsPropertyName
        {
            get
            {
                return "inputsBE";
            }
        }
	}
}
