/*
 * Keeps all behaviour of CosmeticTCLimbBuild and only reports "CosmeticTCExo" as its amputation
 * level string.
 */
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
   public class CosmeticTCExoLimbBuild : CosmeticTCLimbBuild {

        public CosmeticTCExoLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }
        public override string AmputationLevel {
            get { return "CosmeticTCExo"; }
        }
    }
}
