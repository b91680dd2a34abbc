using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Myo upper-limb build that adds a wrist and a terminal device to the base components, each
    /// with its own status, dirty rules and default selection.
    /// </summary>
    public class MyoTRLimbBuild : MyoUpperLimbBuild
    {
        public MyoTRLimbBuild(OptionSelectorHandler osHandler, string language)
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
            WristComponentStatus = new ComponentStatus();
            TerminalDeviceComponentStatus = new ComponentStatus();

            // Show them in the list of components to be selected
            WristComponentStatus.MakeDefaultSelection = true;
            TerminalDeviceComponentStatus.MakeDefaultSelection = true;

            // Make sure if member component status changes anything
            // else can respond appropriately
            WristComponentStatus.AssemblyChanged += new AssemblyChangedEventHandler(wristComponentStatus_AssemblyChanged);
            TerminalDeviceComponentStatus.AssemblyChanged += new AssemblyChangedEventHandler(terminalDeviceComponentStatus_AssemblyChanged);

            // Add components to the correct status lists so they are populated
            // appropriately and so the entire set are reset when a primary component
            // changes.
            AllComponentsStatus.Add(WristComponentStatus);
            AllComponentsStatus.Add(TerminalDeviceComponentStatus);

            // Defaults follow this order: input first, then terminal device, then wrist, then
            // battery. Adding the wrist before the terminal device reverses the middle two.
            AllComponentsDefaultSelectionOrder.Add(InputComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(TerminalDeviceComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(WristComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(BatteryComponentStatus);

            // The wrist and terminal device are listed with the BE components, matching the BE
            // property names used below.
            BEComponents.Add(WristComponentStatus);
            BEComponents.Add(TerminalDeviceComponentStatus);
        }

        void terminalDeviceComponentStatus_AssemblyChanged(object sender, EventArgs e)
        {
        }

        void wristComponentStatus_AssemblyChanged(object sender, EventArgs e)
        {
        }

        void structuralComponentStatus_AssemblyChanged(object sender, EventArgs e)
        {
        }

        #endregion ComponentStatus Setup

        /// <summary>
        /// The base refresh methods run first, then wrists, terminal devices and cables.
        /// </summary>
        protected override List<LimbBuild.RefreshComponent> GetRefreshMethods()
        {
            List<LimbBuild.RefreshComponent> refreshMethods = base.GetRefreshMethods();
            refreshMethods.Add(RefreshWrists);
            refreshMethods.Add(RefreshTerminalDevices);
            refreshMethods.Add(RefreshCables);

            return refreshMethods;
        }

        protected override void PopulateComponentsDisplay()
        {
            base.PopulateComponentsDisplay();

            OnPopulateWrists(new PopulateComponentRowEventArgs(WristComponentStatus.Filtered));
        }

        /// <summary>
        /// Base flags are set first. This override only adds more flags and never clears one the
        /// base set.
        /// </summary>
        protected override void SetDirtyFlags()
        {
            base.SetDirtyFlags();

            // 1. Valid otherwise means all input/motor combos.  The only issue
            //    you can really run up against with terminal devices is strength
            //    (and there are no co-contraction issues so there are always 
            //    choices despite what we might choose for co-contraction)
            if (!ShowAll)
            {
                // Any change in valuesignal strength means that the terminal device
                // must be completely rebuilt (re-queried) and refiltered
                if (Channel1Strength != QueriedChannel1Strength ||
                    Channel2Strength != QueriedChannel2Strength)
                {
                    // While DebugRestrictByInput is on, strength and co-contraction changes do not
                    // force a re-query here. The input check below forces it instead.
                    if (!DebugRestrictByInput)
                    {
                        TerminalDeviceComponentStatus.QueryRequired = true;
                        WristComponentStatus.QueryRequired = true;
                    }
                }

                // Any change in coco does the same thing
                if (CoContractionCapability != QueriedCoContraction)
                {
                    if (!DebugRestrictByInput)
                    {
                        TerminalDeviceComponentStatus.QueryRequired = true;
                        WristComponentStatus.QueryRequired = true;
                    }
                }

                // Each input test is true when exactly one side is null, or when both are set and
                // differ. Both null counts as no change.
                if (DebugRestrictByInput)
                {
                    // Any change to the input means that the terminal device and
                    // the wrist must be re-queried.
                    // Note this obscure/less restricted case.  Normally
                    // you won't have limb selection and this check won't matter.
                    if ((QueriedInput == null && InputComponentStatus.CurrentAssembly != null) ||
                        (QueriedInput != null && InputComponentStatus.CurrentAssembly == null) ||
                        (QueriedInput != null && InputComponentStatus.CurrentAssembly != null &&
                        QueriedInput != InputComponentStatus.CurrentAssembly))
                    {
                        // With DebugRestrictByInput on, a new input re-queries both lists. Without
                        // it, the input only narrows the lists already queried, so a refilter is
                        // enough.
                        TerminalDeviceComponentStatus.QueryRequired = true;
                        WristComponentStatus.QueryRequired = true;
                    }
                }
                else
                {
                    // Any change to the input means that the entire list of components
                    // need to be refiltered based off of the new input selection
                    //
                    // Note this obscure/less restricted case.  Normally
                    // you won't have limb selection and this check won't matter 
                    // (you will already have query dirty)
                    if ((QueriedInput == null && InputComponentStatus.CurrentAssembly != null) ||
                        (QueriedInput != null && InputComponentStatus.CurrentAssembly == null) ||
                        (QueriedInput != null && InputComponentStatus.CurrentAssembly != null &&
                        QueriedInput != InputComponentStatus.CurrentAssembly))
                    {
                        TerminalDeviceComponentStatus.FilterRequired = true;
                        WristComponentStatus.FilterRequired = true;
                    }
                }
            }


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

                // The wrist list depends on the chosen terminal device, so it is refiltered
                // whenever the device changes, even in the PhysicalTherapistVersion.
                WristComponentStatus.FilterRequired = true;
            }


            // 5. The wrist changing means that everything upstream of
            //    it must be refiltered.
            if ((QueriedWrist == null && WristComponentStatus.CurrentAssembly != null) ||
                (QueriedWrist != null && WristComponentStatus.CurrentAssembly == null) ||
                ((QueriedWrist != null && WristComponentStatus.CurrentAssembly != null &&
                QueriedWrist != WristComponentStatus.CurrentAssembly) ||
                ((QueriedWrist == null && WristComponentStatus.CurrentAssembly == null) &&
                    QueriedWristItemNone != WristComponentStatus.ItemNoneSelected)))
            {
                // Note this obscure/less restricted case.  Normally
                // you won't have limb selection and this check won't matter 
                if (!PhysicalTherapistVersion)
                    InputComponentStatus.FilterRequired = true;

                // The last clause treats both wrists null as a change when the ItemNone flag
                // differs. Moving between no choice and an explicit "none" still refilters.
                TerminalDeviceComponentStatus.FilterRequired = true;
            }


        }

        protected override void SaveQueriedState()
        {
            base.SaveQueriedState();
            // The clause above compares against this value, so it has to be saved along with the
            // other queried state.
            QueriedWristItemNone = WristComponentStatus.ItemNoneSelected;
        }

        #region Public Interface

        #region Component properties

        public override string AmputationLevel
        {
            // This string is the amputation level key and differs in case from the MyoWD level.
            get { return "myoTR"; }
        }

        protected override string ValidSignalStrengthPropertyName
        {
            get { return "validSignalStrengthsBE"; }
        }

        protected override string InputsPropertyName
        {
            get { return "inputsBE"; }
        }

        protected override double BEClearanceAdjustments
        {
            // Socket comfort system height is added on top of the base clearance. For example, a
            // base of 12.0 and a height of 3.5 give 15.5.
            get { return base.BEClearanceAdjustments + GetSocketComfortSystemHeight(); }
        }

        protected override double BEClearanceAdjustmentsMax
        {
            // Same sum with the maximum values, so the max stays at or above the plain adjustment
            // when the max height is at least the height.
            get { return base.BEClearanceAdjustmentsMax + GetSocketComfortSystemHeightMax(); }
        }
        #endregion

        #endregion Public Interface
    }
}
