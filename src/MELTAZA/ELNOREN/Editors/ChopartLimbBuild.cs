/*
 * Builds a lower limb at the "Chopart" level by adding one foot component to the inherited
 * components. Feet are filtered against the user's choices, sorted, and shown after every
 * inherited display step. The build has no initial down connector and no AK clearance adjustment.
 */
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;
using System.Collections;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors {
    public class ChopartLimbBuild : LowerLimbBuild {

        public ChopartLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

        protected override void InitComponentStatus() {
            base.InitComponentStatus();

            // The foot status starts with every flag set through SetAll(true). It is then tracked
            // both in the list of all components and among the BK components.
            FootComponentStatus = new ComponentStatus();
            FootComponentStatus.SetAll(true);
            AllComponentsStatus.Add(FootComponentStatus);
            BKComponents.Add(FootComponentStatus);
        }
        protected override PropertyValuePair GetInitialDownConnector() {
            PropertyValuePair initialDownConnector = null;
            return initialDownConnector;
        }
        protected override List<RefreshComponent> GetRefreshMethods() {
            List<RefreshComponent> refreshMethods = base.GetRefreshMethods();
            // The foot refresh is appended after every refresh step the base class returns, so
            // feet are refreshed last.
            refreshMethods.Add(new RefreshComponent(this.RefreshFeet));
            return refreshMethods;
        }
        protected override void PopulateComponentsDisplay() {
            base.PopulateComponentsDisplay();
            OnPopulateFeet(new PopulateComponentRowEventArgs(this.FootComponentStatus.Filtered));
        }

        protected override ArrayList FilterFeet(ArrayList queriedAssemblies) {
            ArrayList filteredFeet = new ArrayList();
            // When no refilter is pending, the cached Filtered list comes back unchanged.
            // Otherwise the fresh result is stored, FilterRequired is cleared so the next call
            // reuses it, and PopulationRequired is raised so the display is rebuilt.
            if (!FootComponentStatus.FilterRequired) return FootComponentStatus.Filtered;
            filteredFeet = PerformUserFilterForAssemblies(FootComponentStatus, queriedAssemblies, false);
            filteredFeet = SortFilteredAssemblies(filteredFeet);
            FootComponentStatus.RecommendedCount = GetRecommendedAssembliesCount(filteredFeet);
            FootComponentStatus.FilterRequired = false;
            FootComponentStatus.PopulationRequired = true;
            FootComponentStatus.Filtered = filteredFeet;
            return filteredFeet;
        }

        protected override double GetAKClearanceAdjustments(bool includeKneeRotationCentre) {
            //ak is of course not included in a chopart
            return 0.0;
        }

        public override string AmputationLevel {
            get { return "Chopart"; }
        }

    }
}
