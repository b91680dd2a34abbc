/*
 * Keeps all behaviour of CosmeticEDLimbBuild and only reports "CosmeticEDExo" as its amputation
 * level string.
 */
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
   public class CosmeticEDExoLimbBuild : CosmeticEDLimbBuild {

        public CosmeticEDExoLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }
        public override string AmputationLevel {
            get { return "CosmeticEDExo"; }
        }
    }
}
