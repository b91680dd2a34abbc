using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
   public class CosmeticEDLimbBuild : CosmeticTHLimbBuild {

        public CosmeticEDLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

        public override string AmputationLevel {
            get { return "CosmeticED"; }
        }
        public override bool AllowClearanceChecks {
            get {
                bool toReturn = true;
                // Clearance checks are allowed only when the below-elbow clearance is greater than
                // zero, so a zero or negative value turns them off.
                toReturn = BEAvailableClearance > 0;
                return toReturn;
            }
        }
        
        
        // For CosmeticED and CosmeticEDExo, this should actually return true as elbow disarticulation is considered a AE config
        public override bool IsAE {
            get { return true; }
        }

        /// <summary>
        /// Always returns BE total system height calc for UpperLevelArms
        /// </summary>
        public override double BESystemHeightMax {
            get {
                // Below-elbow height limits are the whole system limits, since this level has no
                // separate above-elbow section.
                return TotalSystemHeightMax;
            }
        }

        /// <summary>
        /// Always returns BE total system height calc for UpperLevelArms
        /// </summary>
        public override double BESystemHeightMin {
            get {
                return TotalSystemHeightMin;
            }
        }

        /// <summary>
        /// Always returns 0 as the arm is completely removed
        /// </summary>
        public override double AESystemHeightMax {
            get {
                return 0;
            }
        }

        /// <summary>
        /// Always returns 0 as the arm is completely removed
        /// </summary>
        public override double AESystemHeightMin {
            get {
                return 0;
            }
        }

        /// <summary>
        /// Always returns 0 as the arm is completely removed
        /// </summary>
        protected override double AEAvailableClearanceNet {
            get {
                return 0;
            }
        }

        protected override double BEAvailableClearanceNet {
            get {
             // Above-elbow adjustments are taken from the below-elbow clearance. For example, 300
             // - 20 - 15 gives 265. The above-elbow net is fixed at 0.
             return BEAvailableClearance - BEClearanceAdjustments - AEClearanceAdjustments;
            }
        }
    }
}
