/*
 * Narrows the terminal device search for cosmetic arms by the user's middle finger length when one
 * is given. All other criteria come from NonMyoUpperLimbBuild.
 */
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors {
    /// <summary>
    /// Additional logic for cosmetic arm types.
    /// </summary>
    public class CosmeticUpperLimbBuild : NonMyoUpperLimbBuild {

        public CosmeticUpperLimbBuild(OptionSelectorHandler osHandler, string language)
            : base(osHandler, language) {
        }

        protected override PropertyValueCollection GetTerminalDeviceCriteria() {
            PropertyValueCollection terminalDeviceCriteria = base.GetTerminalDeviceCriteria();
            // A length of zero or less adds nothing. Otherwise the device's minFingerLength is
            // compared with less-than-or-equal and its maxFingerLength with greater-than against
            // that same length.
            if (MiddleFingerLength > 0) {
                terminalDeviceCriteria.Add("minFingerLength", MiddleFingerLength, osComparisonType.LessThanOrEqualsTo);
                terminalDeviceCriteria.Add("maxFingerLength", MiddleFingerLength, osComparisonType.greaterThan);
            }
            return terminalDeviceCriteria;
        }
    }
}
