/*
 * Keeps all behaviour of CosmeticWDLimbBuild and only reports "CosmeticWDExo" as its amputation
 * level string.
 */
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    public class CosmeticWDExoLimbBuild : CosmeticWDLimbBuild {

        public CosmeticWDExoLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

        public override string AmputationLevel {
            get { return "CosmeticWDExo"; }
        }
    }
}
