using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    /// <summary>
    /// Additional logic for cosmetic arm types.
    /// </summary>
    public class CosmeticWDLimbBuild : CosmeticUpperLimbBuild {

        public CosmeticWDLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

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
            //here I added them in the logical order, Terminal -> Components connected to terminal are filtered
            //the objects are sufficiently filtered
            refreshMethods.Add(new RefreshComponent(this.RefreshTerminalDevices));
            return refreshMethods;
        }

        protected override void PopulateComponentsDisplay() {
            base.PopulateComponentsDisplay();
            OnPopulateTerminalDevices(new PopulateComponentRowEventArgs(this.TerminalDeviceComponentStatus.Filtered));
        }
        protected override void SelectComponents() {

            // This replaces the base selection. It reselects the terminal device, then gives the
            // socket adapter a default.
            ReSelectComponent(TerminalDeviceComponentStatus);
            SelectDefaultForComponent(SocketAdapterComponentStatus);
            // do not perform default selection for embedded components, as those have not been selected yet
        }
        /// <summary>
        /// This method checks for various conditions, for which some filtering should be repeated 
        /// For example a proper functional level will affect some components
        /// </summary>
        protected override void SetDirtyFlags() {

            base.SetDirtyFlags();
        }
        public override string AmputationLevel {
            get { return "CosmeticWD"; }
        }
        protected override int HarnessDefaultQuantity {
            // No harness is added by default at this level.
            get { return 0; }
        }
    }
}
