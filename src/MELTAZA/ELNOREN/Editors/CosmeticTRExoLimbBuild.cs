/*
 * Reuses CosmeticTRLimbBuild as it is, apart from reporting "cosmeticTRExo" as its amputation
 * level string.
 */
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    public class CosmeticTRExoLimbBuild : CosmeticTRLimbBuild {

        public CosmeticTRExoLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

        public override string AmputationLevel {
            get { return "cosmeticTRExo"; }
        }
    }
}
