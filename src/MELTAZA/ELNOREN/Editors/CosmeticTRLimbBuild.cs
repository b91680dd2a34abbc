/*
 * Sets up a cosmetic upper limb build that adds structural BE, wrist and terminal device
 * components to those the base class creates. The three components are refreshed and displayed in
 * structural BE, wrist, terminal device order, after the inherited steps. SelectComponents
 * reselects each of them and gives the socket adapter a default. SetDirtyFlags flags neighbours
 * for refiltering whenever a live selection differs from its stored query value. The default
 * harness quantity is zero.
 */
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    public class CosmeticTRLimbBuild : CosmeticUpperLimbBuild {

        public CosmeticTRLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

        protected override void InitComponentStatus() {
            base.InitComponentStatus();

            StructuralBEComponentStatus = new ComponentStatus();
            WristComponentStatus = new ComponentStatus();
            TerminalDeviceComponentStatus = new ComponentStatus();

            StructuralBEComponentStatus.MakeDefaultSelection = true;
            WristComponentStatus.MakeDefaultSelection = true;
            TerminalDeviceComponentStatus.MakeDefaultSelection = true;

            // All three statuses go into AllComponentsStatus and also into BEComponents.
            AllComponentsStatus.Add(StructuralBEComponentStatus);
            AllComponentsStatus.Add(WristComponentStatus);
            AllComponentsStatus.Add(TerminalDeviceComponentStatus);

            // Default selection runs terminal device, then wrist, then structural BE, the reverse
            // of the display order.
            AllComponentsDefaultSelectionOrder.Add(TerminalDeviceComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(WristComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(StructuralBEComponentStatus);

            BEComponents.Add(StructuralBEComponentStatus);
            BEComponents.Add(WristComponentStatus);
            BEComponents.Add(TerminalDeviceComponentStatus);
        }
        //additional refresh methods, not all overrides have to refresh all components

        protected override List<RefreshComponent> GetRefreshMethods() {
            List<RefreshComponent> refreshMethods = base.GetRefreshMethods();
            //here I added them in the logical order, socket, wrist could be added before
            //the objects are sufficiently filtered
            refreshMethods.Add(new RefreshComponent(this.RefreshStructuralBE));
            // The three refresh steps run after all inherited steps, in the order listed.
            refreshMethods.Add(new RefreshComponent(this.RefreshWrists));
            refreshMethods.Add(new RefreshComponent(this.RefreshTerminalDevices));
            return refreshMethods;
        }

        protected override void PopulateComponentsDisplay() {
            base.PopulateComponentsDisplay();
            OnPopulateStructuralBE(new PopulateComponentRowEventArgs(this.StructuralBEComponentStatus.Filtered));
            OnPopulateWrists(new PopulateComponentRowEventArgs(this.WristComponentStatus.Filtered));
            OnPopulateTerminalDevices(new PopulateComponentRowEventArgs(this.TerminalDeviceComponentStatus.Filtered));
        }
        protected override void SelectComponents() {

            // This override replaces base selection without calling it. Only these three
            // components are reselected, and the socket adapter gets a default pick.
            ReSelectComponent(StructuralBEComponentStatus);
            ReSelectComponent(WristComponentStatus);
            ReSelectComponent(TerminalDeviceComponentStatus);
            SelectDefaultForComponent(SocketAdapterComponentStatus);
            // do not perform default selection for embedded components, as those have not been selected yet
        }
        /// <summary>
        /// This method checks for various conditions, for which some filtering should be repeated 
        /// </summary>
        protected override void SetDirtyFlags() {

            base.SetDirtyFlags();

            // Worked case: a new structural BE or terminal device flags only the wrist. A new
            // wrist flags both the structural BE and the terminal device.
            if (StructuralBEComponentStatus.CurrentAssembly != QueriedStructuralBE) {
                WristComponentStatus.FilterRequired = true;
            }

            if (TerminalDeviceComponentStatus.CurrentAssembly != QueriedTerminalDevice) {
                WristComponentStatus.FilterRequired = true;
            }

            if (WristComponentStatus.CurrentAssembly != QueriedWrist) {
                StructuralBEComponentStatus.FilterRequired = true;
                TerminalDeviceComponentStatus.FilterRequired = true;
            }
        }
        public override string AmputationLevel {
            get { return "cosmeticTR"; }
        }
        protected override int HarnessDefaultQuantity {
            // No harness units are added by default for this build.
            get { return 0; }
        }
    }
}
