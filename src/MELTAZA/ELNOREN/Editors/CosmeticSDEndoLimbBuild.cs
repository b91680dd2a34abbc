/*
 * Reuses CosmeticSDLimbBuild as it is, except that it reports "CosmeticSDEndo" as its amputation
 * level and answers true to IsEndo.
 */
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
   public class CosmeticSDEndoLimbBuild : CosmeticSDLimbBuild {

        public CosmeticSDEndoLimbBuild(OptionSelectorHandler osHandler, string language) : base(osHandler, language) { }
        public override string AmputationLevel {
            get { return "CosmeticSDEndo"; }
        }
        public override bool IsEndo {
            get { return true; }
        }
    }
}
