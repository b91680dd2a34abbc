/*
 * Reuses CosmeticTHLimbBuild as it is, apart from reporting "cosmeticTHExo" as its amputation
 * level string.
 */
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    public class CosmeticTHExoLimbBuild : CosmeticTHLimbBuild {

        public CosmeticTHExoLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

        public override string AmputationLevel {
            get { return "cosmeticTHExo"; }
        }
    }
}
