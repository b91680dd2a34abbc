/*
 * Reuses CosmeticSDLimbBuild as it is, apart from reporting "CosmeticSDExo" as its amputation
 * level string.
 */
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
   public class CosmeticSDExoLimbBuild : CosmeticSDLimbBuild {

        public CosmeticSDExoLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }
        public override string AmputationLevel {
            get { return "CosmeticSDExo"; }
        }
    }
}
