using System.Collections.Generic;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Myo upper-limb build with a terminal device but no wrist, so no wrist flags or refresh step
    /// exist here.
    /// </summary>
    public class MyoWDLimbBuild : MyoUpperLimbBuild
    {
        public MyoWDLimbBuild(OptionSelectorHandler osHandler, string language)
            : base(osHandler, language)
        {
        }

        #region ComponentStatus Setup

        // Persistent status objects that contain their filtered lists
        protected override void InitComponentStatus()
        {
            // Initialize base class
            base.InitComponentStatus();

            // Create any other ComponentStatus objects that are members
            TerminalDeviceComponentStatus = new ComponentStatus();

            // Show them in the list of components to be selected
            TerminalDeviceComponentStatus.MakeDefaultSelection = true;

            // Add components to the correct status lists so they are populated
            // appropriately and so the entire set are reset when a primary component
            // changes.
            AllComponentsStatus.Add(TerminalDeviceComponentStatus);

            // Defaults go input, then terminal device, then battery.
            AllComponentsDefaultSelectionOrder.Add(InputComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(TerminalDeviceComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(BatteryComponentStatus);

            BEComponents.Add(TerminalDeviceComponentStatus);
        }

        #endregion ComponentStatus Setup

        protected override List<LimbBuild.RefreshComponent> GetRefreshMethods()
        {
            List<LimbBuild.RefreshComponent> refreshMethods = base.GetRefreshMethods();
            // Terminal devices refresh after the base methods, with cables last.
            refreshMethods.Add(RefreshTerminalDevices);
            refreshMethods.Add(RefreshCables);

            return refreshMethods;
        }

        protected override void PopulateComponentsDisplay()
        {
            base.PopulateComponentsDisplay();

            OnPopulateTerminalDevices(new PopulateComponentRowEventArgs(TerminalDeviceComponentStatus.Filtered));
        }

        /// <summary>
        /// The base is not called, so only these two are selected. The terminal device keeps or
        /// reselects its choice, and then the socket adapter takes its default.
        /// </summary>
        protected override void SelectComponents()
        {
            ReSelectComponent( TerminalDeviceComponentStatus );
            SelectDefaultForComponent(SocketAdapterComponentStatus);
        }

        protected override void SetDirtyFlags()
        {
            // Base flags are set first and only added to here.
            base.SetDirtyFlags();

            // 4. The Terminal Device changing means that everything
            //    upstream of it must be refiltered
            if ((QueriedTerminalDevice == null && TerminalDeviceComponentStatus.CurrentAssembly != null) ||
                (QueriedTerminalDevice != null && TerminalDeviceComponentStatus.CurrentAssembly == null) ||
                (QueriedTerminalDevice != null && TerminalDeviceComponentStatus.CurrentAssembly != null &&
                QueriedTerminalDevice != TerminalDeviceComponentStatus.CurrentAssembly))
            {
                // Note this obscure/less restricted case.  Normally
                // you won't have limb selection and this check won't matter 
                if (!PhysicalTherapistVersion)
                    InputComponentStatus.FilterRequired = true;
            }

            // Any change to the input means that the terminal device
            // needs to be refiltered based off of the new input selection
            if ((QueriedInput == null && InputComponentStatus.CurrentAssembly != null) ||
                (QueriedInput != null && InputComponentStatus.CurrentAssembly == null) ||
                (QueriedInput != null && InputComponentStatus.CurrentAssembly != null &&
                QueriedInput != InputComponentStatus.CurrentAssembly))
            {
                // Unlike the other build, this check runs whatever ShowAll is and never forces a
                // re-query. An input change only narrows the current terminal device list.
                TerminalDeviceComponentStatus.FilterRequired = true;
            }

        }


        #region Public Interface

        #region Component properties

        public override string AmputationLevel
        {
            get { return "MyoWD"; }
        }

        protected override string ValidSignalStrengthPropertyName
        {
            // Uses the same BE property names as the other myo build.
            get { return "validSignalStrengthsBE"; }
        }

        protected override string InputsPropertyName
        {
            get { return "inputsBE"; }
        }

        #endregion

        #endregion Public Interface
    }
}
