/*
 * Sets up a cosmetic upper limb build that adds shoulder, elbow, wrist and terminal device
 * components to those the base class creates. InitComponentStatus registers each new status in the
 * shared tracking lists. GetRefreshMethods and PopulateComponentsDisplay then handle the four
 * components in shoulder, elbow, wrist, terminal device order, always after the inherited steps.
 * SaveQueriedState snapshots the current elbow and shoulder, and SetDirtyFlags compares the live
 * selections with these snapshots to decide which neighbours must be filtered again. The build
 * reports IsAE as true and uses a default harness quantity of zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    public class CosmeticSDLimbBuild : CosmeticUpperLimbBuild {

        public CosmeticSDLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }


        protected override void InitComponentStatus() {
            base.InitComponentStatus();

            // These statuses are created only after the base call, so the base components are
            // already registered when the four new ones are added. Each new status is subscribed
            // to AssemblyChanged and marked for default selection.
            ShoulderComponentStatus = new ComponentStatus();
            ElbowComponentStatus = new ComponentStatus();
            WristComponentStatus = new ComponentStatus();
            TerminalDeviceComponentStatus = new ComponentStatus();

            ShoulderComponentStatus.AssemblyChanged += shoulderComponentStatus_AssemblyChanged;
            ElbowComponentStatus.AssemblyChanged += elbowComponentStatus_AssemblyChanged;
            WristComponentStatus.AssemblyChanged += wristComponentStatus_AssemblyChanged;
            TerminalDeviceComponentStatus.AssemblyChanged += terminalDeviceComponentStatus_AssemblyChanged;

            ShoulderComponentStatus.MakeDefaultSelection = true;
            ElbowComponentStatus.MakeDefaultSelection = true;
            WristComponentStatus.MakeDefaultSelection = true;
            TerminalDeviceComponentStatus.MakeDefaultSelection = true;

            // some powered components with a natural defaut, such as elbows, have this property
            // set to true. Otherwise, constraints for RequiredForCompleteBuilD
            // will inevitably fail, and system will refuse complete build, when there is no elbow
            // selected, as is allowed for elbow disarticulation
            ElbowComponentStatus.RequiredForCompleteBuild = true;

            // Every new status goes into AllComponentsStatus. Only the shoulder joins
            // AEComponents, while the elbow, wrist and terminal device join BEComponents.
            AllComponentsStatus.Add(ShoulderComponentStatus);
            AllComponentsStatus.Add(ElbowComponentStatus);
            AllComponentsStatus.Add(WristComponentStatus);
            AllComponentsStatus.Add(TerminalDeviceComponentStatus);

            // Default selection order differs from display order. The elbow and terminal device
            // are chosen before the shoulder and wrist, so the wrist is picked after both
            // components whose changes mark it for refiltering.
            AllComponentsDefaultSelectionOrder.Add(ElbowComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(TerminalDeviceComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(ShoulderComponentStatus);
            AllComponentsDefaultSelectionOrder.Add(WristComponentStatus);

            AEComponents.Add(ShoulderComponentStatus);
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
            refreshMethods.Add(new RefreshComponent(this.RefreshShoulders));
            // The four refresh steps run after all inherited steps, in the order listed.
            refreshMethods.Add(new RefreshComponent(this.RefreshElbows));
            refreshMethods.Add(new RefreshComponent(this.RefreshWrists));
            refreshMethods.Add(new RefreshComponent(this.RefreshTerminalDevices));
            return refreshMethods;
        }

        protected override void PopulateComponentsDisplay() {
            base.PopulateComponentsDisplay();
            OnPopulateShoulders(new PopulateComponentRowEventArgs(this.ShoulderComponentStatus.Filtered));
            OnPopulateElbows(new PopulateComponentRowEventArgs(this.ElbowComponentStatus.Filtered));
            OnPopulateWrists(new PopulateComponentRowEventArgs(this.WristComponentStatus.Filtered));
            OnPopulateTerminalDevices(new PopulateComponentRowEventArgs(this.TerminalDeviceComponentStatus.Filtered));
        }
        protected override void SaveQueriedState() {
            base.SaveQueriedState();
            // Stores the elbow and shoulder chosen at query time. SetDirtyFlags later compares the
            // live elbow with this value, and it compares the terminal device and wrist with their
            // own stored values.
            QueriedElbow = ElbowComponentStatus.CurrentAssembly;
            QueriedShoulder = ShoulderComponentStatus.CurrentAssembly;
        }

        /// <summary>
        /// This method checks for various conditions, for which some filtering should be repeated 
        /// </summary>
        protected override void SetDirtyFlags() {

            base.SetDirtyFlags();

            // Worked case: the user swaps elbow A for elbow B, so CurrentAssembly is B while
            // QueriedElbow is still A, and only the wrist is flagged. A wrist swap instead flags
            // both the elbow and the terminal device.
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
            get { return "CosmeticSD"; }
        }
        public override bool IsAE {
            get { return true; }
        }
        protected override int HarnessDefaultQuantity {
            // No harness units are added by default for this build.
            get { return 0; }
        }

        private void terminalDeviceComponentStatus_AssemblyChanged(object sender, EventArgs e) {

        }

        private void wristComponentStatus_AssemblyChanged(object sender, EventArgs e) {
        }

        private void elbowComponentStatus_AssemblyChanged(object sender, EventArgs e) {

        }
        private void shoulderComponentStatus_AssemblyChanged(object sender, EventArgs e) {
        }
    }
}
