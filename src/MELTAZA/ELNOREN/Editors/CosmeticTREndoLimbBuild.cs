/*
 * Reuses CosmeticTRLimbBuild as it is, except that it reports "cosmeticTREndo" as its amputation
 * level and answers true to IsEndo.
 */
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    public class CosmeticTREndoLimbBuild : CosmeticTRLimbBuild {

        public CosmeticTREndoLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

        public override string AmputationLevel {
            get { return "cosmeticTREndo"; }
        }
        public override bool IsEndo {
            get { return true; }
        }
    }
}
