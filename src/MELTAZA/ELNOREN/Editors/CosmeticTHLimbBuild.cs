/*
 * Sets up a cosmetic upper limb build that adds elbow, wrist and terminal device components to
 * those the base class creates. InitComponentStatus registers the new statuses. Refresh and
 * display then handle them in elbow, wrist, terminal device order, after the inherited steps.
 * SaveQueriedState snapshots the current elbow so that SetDirtyFlags can see which selections
 * moved and flag their neighbours for another filtering pass. The build reports IsAE as true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    public class CosmeticTHLimbBuild : CosmeticUpperLimbBuild {

        public CosmeticTHLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

        protected override void InitComponentStatus() {
            base.InitComponentStatus();

            // The new statuses are created after the base call, then each is subscribed to
            // AssemblyChanged and marked for default selection.
            ElbowComponentStatus = new ComponentStatus();
            WristComponentStatus = new ComponentStatus();
            TerminalDeviceComponentStatus = new ComponentStatus();

            ElbowComponentStatus.AssemblyChanged += elbowComponentStatus_AssemblyChanged;
            WristComponentStatus.AssemblyChanged += wristComponentStatus_AssemblyChanged;
            TerminalDeviceComponentStatus.AssemblyChanged += terminalDeviceComponentStatus_AssemblyChanged;

            ElbowComponentStatus.MakeDefaultSelection = true;
            WristComponentStatus.MakeDefaultSelection = true;
            TerminalDeviceComponentStatus.MakeDefaultSelection = true;

            // some powered components with a natural defaut, such as elbows, have this property
            // set to true. Otherwise, constraints for RequiredForCompleteBuilD
            // will inevitably fail, and system will refuse complete build, when there is no elbow
            // selected, as is allowed for elbow disarticulation
            ElbowComponentStatus.RequiredForCompleteBuild = true;

            // All three statuses go into AllComponentsStatus and also into BEComponents.
            // AEComponents gets nothing from this class.
            AllComponentsStatus.Add(ElbowComponentStatus);
            AllComponentsStatus.Add(WristComponentStatus);
            AllComponentsStatus.Add(TerminalDeviceComponentStatus);

            // Default selection picks the elbow, then the terminal device, and last the wrist. The
            // wrist is the component that SetDirtyFlags refilters when either of the other two
            // changes.
            AllComponentsDefaultSelectionOrder.Add(ElbowComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(TerminalDeviceComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(WristComponentStatus);

            BEComponents.Add(ElbowComponentStatus);
            BEComponents.Add(WristComponentStatus);
            BEComponents.Add(TerminalDeviceComponentStatus);
        }

        protected override PropertyValueCollection GetElbowCriteria() {
            // Returns the base elbow criteria with nothing added.
            PropertyValueCollection criteria = base.GetElbowCriteria();

            return criteria;
        }

        protected override PropertyValueCollection GetElbowRequiredProperties() {
            PropertyValueCollection requiredProperties = base.GetElbowRequiredProperties();
            return requiredProperties;
        }
        protected override ArrayList QueryElbows() {
            // Elbows are fetched with GetElbowAssemblyQuery under the name "ConfiguredElbows",
            // passing false as the last argument.
            return PerformAssemblyQuery(ElbowComponentStatus, GetElbowAssemblyQuery, "ConfiguredElbows", false);
        }
        //additional refresh methods, not all overrides have to refresh all components

        protected override List<RefreshComponent> GetRefreshMethods() {
            List<RefreshComponent> refreshMethods = base.GetRefreshMethods();
            //here I added them in the logical order, ElbowWrist, wrist could be added before
            //the objects are sufficiently filtered
            refreshMethods.Add(new RefreshComponent(this.RefreshElbows));
            // The three refresh steps run after all inherited steps, in the order listed.
            refreshMethods.Add(new RefreshComponent(this.RefreshWrists));
            refreshMethods.Add(new RefreshComponent(this.RefreshTerminalDevices));
            return refreshMethods;
        }

        protected override void PopulateComponentsDisplay() {
            base.PopulateComponentsDisplay();
            OnPopulateElbows(new PopulateComponentRowEventArgs(this.ElbowComponentStatus.Filtered));
            OnPopulateWrists(new PopulateComponentRowEventArgs(this.WristComponentStatus.Filtered));
            OnPopulateTerminalDevices(new PopulateComponentRowEventArgs(this.TerminalDeviceComponentStatus.Filtered));
        }
        protected override void SaveQueriedState() {
            base.SaveQueriedState();
            // Only the elbow is stored here. The terminal device and wrist values that
            // SetDirtyFlags compares against are kept by the base class.
            QueriedElbow = ElbowComponentStatus.CurrentAssembly;
        }

        /// <summary>
        /// This method checks for various conditions, for which some filtering should be repeated 
        /// </summary>
        protected override void SetDirtyFlags() {

            base.SetDirtyFlags();

            // Worked case: the elbow moves from A to B while QueriedElbow still holds A, so the
            // wrist is flagged. Changing the wrist instead flags both the elbow and the terminal
            // device.
            if (ElbowComponentStatus.CurrentAssembly != QueriedElbow) {
                WristComponentStatus.FilterRequired = true;
            }

            if (TerminalDeviceComponentStatus.CurrentAssembly != QueriedTerminalDevice) {
                WristComponentStatus.FilterRequired = true;
            }

            if (WristComponentStatus.CurrentAssembly != QueriedWrist) {
                ElbowComponentStatus.FilterRequired = true;
                TerminalDeviceComponentStatus.FilterRequired = true;
            }
        }
        public override string AmputationLevel {
            get { return "cosmeticTH"; }
        }
        public override bool IsAE {
            // This build always answers true to IsAE.
            get { return true; }
        }

        private void terminalDeviceComponentStatus_AssemblyChanged(object sender, EventArgs e) {

        }

        private void wristComponentStatus_AssemblyChanged(object sender, EventArgs e) {
        }

        private void elbowComponentStatus_AssemblyChanged(object sender, EventArgs e) {

        }
    }
}
