using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    /// <summary>
    /// Cosmetic build with a terminal device as its only added component.
    /// </summary>
    public class CosmeticTCLimbBuild : CosmeticUpperLimbBuild {

        public CosmeticTCLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

        protected override void InitComponentStatus() {
            base.InitComponentStatus();

            TerminalDeviceComponentStatus = new ComponentStatus();

            TerminalDeviceComponentStatus.MakeDefaultSelection = true;

            AllComponentsStatus.Add(TerminalDeviceComponentStatus);

            AllComponentsDefaultSelectionOrder.Add(TerminalDeviceComponentStatus);


            BEComponents.Add(TerminalDeviceComponentStatus);
        }

        //additional refresh methods, not all overrides have to refresh all components

        protected override List<RefreshComponent> GetRefreshMethods() {
            List<RefreshComponent> refreshMethods = base.GetRefreshMethods();
            //here I added them in the logical order, ElbowWrist, wrist could be added before
            //the objects are sufficiently filtered
            refreshMethods.Add(new RefreshComponent(this.RefreshTerminalDevices));
            return refreshMethods;
        }

        protected override void PopulateComponentsDisplay() {
            base.PopulateComponentsDisplay();
            OnPopulateTerminalDevices(new PopulateComponentRowEventArgs(this.TerminalDeviceComponentStatus.Filtered));
        }
        /// <summary>
        /// This replaces the base selection entirely. It reselects the terminal device and then
        /// gives the socket adapter a default.
        /// </summary>
        protected override void SelectComponents() {

            ReSelectComponent(TerminalDeviceComponentStatus);
            // The socket adapter gets a default after the terminal device, even though it is not
            // created or added in this class.
            SelectDefaultForComponent(SocketAdapterComponentStatus);
            // do not perform default selection for embedded components, as those have not been selected yet
        }
        /// <summary>
        /// This method checks for various conditions, for which some filtering should be repeated 
        /// </summary>
        protected override void SetDirtyFlags() {

            base.SetDirtyFlags();
        }
        public override string AmputationLevel {
            get { return "CosmeticTC"; }
        }
        protected override int HarnessDefaultQuantity {
            // No harness is added by default at this level.
            get { return 0; }
        }
    }
}
