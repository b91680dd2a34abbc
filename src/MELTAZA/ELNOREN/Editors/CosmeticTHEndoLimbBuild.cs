/*
 * Reuses CosmeticTHLimbBuild as it is, except that it reports "cosmeticTHEndo" as its amputation
 * level and answers true to IsEndo.
 */
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    public class CosmeticTHEndoLimbBuild : CosmeticTHLimbBuild {

        public CosmeticTHEndoLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }

        public override string AmputationLevel {
            get { return "cosmeticTHEndo"; }
        }
        public override bool IsEndo {
            get { return true; }
        }
    }
}
