/*
 * Moves the settings and component selections shared by lower-limb builds between a data blob and
 * a LowerLimbBuild. Loading runs the base loader first and then reads patient and fit values from
 * ComponentConfigPackage. It then registers obsolete items for each component row and selects the
 * stored components by name from ComponentSelectionPackage. Saving writes the same keys as
 * user-category entries and then saves each component status.
 */
using System;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors {
    public class LowerLimbBuildLoader : LimbBuildLoader {

        public LowerLimbBuildLoader(IDataAccessible targetDataBlob, LowerLimbBuild targetLimbBuild)
            : base(targetDataBlob, targetLimbBuild) {

        }

        /// <summary>
        /// Hides the base property with a cast; the constructor only accepts a LowerLimbBuild.
        /// </summary>
        public LowerLimbBuild TargetLimbBuild {
            get { return (LowerLimbBuild)base.TargetLimbBuild; }
        }

        #region Load Methods

        public override bool LoadLimbBuildFromBlob() {
            bool success = base.LoadLimbBuildFromBlob();
            // The second arguments are the defaults passed to GetJobValue: -1 for heel height and
            // foot size, 0 for mobility, weight and the circumferences, and l for the side. A
            // mobility or weight of zero leaves that term out of the HD hip criteria.
            TargetLimbBuild.HeelHeight = (int)TargetDataBlob.GetJobValue("HeelHeight", -1, ComponentConfigPackage);
            TargetLimbBuild.FootSize = (int)TargetDataBlob.GetJobValue("FootSize", -1, ComponentConfigPackage);
            TargetLimbBuild.PatientMobility = (int)TargetDataBlob.GetJobValue("PatientMobility", 0, ComponentConfigPackage);
            TargetLimbBuild.PatientWeight = (double)TargetDataBlob.GetJobValue("PatientWeight", 0.0, ComponentConfigPackage);
            TargetLimbBuild.Side = (string)TargetDataBlob.GetJobValue("AmputationSide", "l", ComponentConfigPackage);
            TargetLimbBuild.PatientCalfCirc = (int)TargetDataBlob.GetJobValue("PatientCalfCirc", 0, ComponentConfigPackage);
            TargetLimbBuild.PatientDistalCirc = (int)TargetDataBlob.GetJobValue("PatientDistalCirc", 0, ComponentConfigPackage);
            // Obsolete items are registered for every row before any component is selected by name
            // below.
            AddObsoleteItems("Foot", TargetLimbBuild.FootComponentStatus);
            AddObsoleteItems("Knee", TargetLimbBuild.KneeComponentStatus);
            AddObsoleteItems("StructuralAK", TargetLimbBuild.StructuralAKComponentStatus);
            AddObsoleteItems("StructuralBK", TargetLimbBuild.StructuralBKComponentStatus);
            AddObsoleteItems("SocketAdapter", TargetLimbBuild.SocketAdapterComponentStatus);
            // For bool, &= evaluates both sides, so every selection is attempted even after one
            // fails, and the result is false if any fails. The socket adapter is selected first
            // and structural BK last.
            success &= TargetLimbBuild.SelectSocketAdapter((String)TargetDataBlob.GetJobValue("SocketAdapter", "", ComponentSelectionPackage));
            success &= TargetLimbBuild.SelectFoot((String)TargetDataBlob.GetJobValue("Foot", "", ComponentSelectionPackage));
            success &= TargetLimbBuild.SelectKnee((String)TargetDataBlob.GetJobValue("Knee", "", ComponentSelectionPackage));
            success &= TargetLimbBuild.SelectStructuralAK((String)TargetDataBlob.GetJobValue("StructuralAK", "", ComponentSelectionPackage));
            success &= TargetLimbBuild.SelectStructuralBK((String)TargetDataBlob.GetJobValue("StructuralBK", "", ComponentSelectionPackage));
            return success;
        }

        /// <summary>
        /// Writes the keys that the loader reads, each as catUser with an empty fourth argument,
        /// into ComponentConfigPackage.
        /// </summary>
        public override bool SaveLimbBuildToBlob() {
            bool success = base.SaveLimbBuildToBlob();
            TargetDataBlob.SetJobValue("HeelHeight", TargetLimbBuild.HeelHeight, Category.catUser, "", ComponentConfigPackage);
            TargetDataBlob.SetJobValue("FootSize", TargetLimbBuild.FootSize, Category.catUser, "", ComponentConfigPackage);
            TargetDataBlob.SetJobValue("PatientMobility", TargetLimbBuild.PatientMobility, Category.catUser, "", ComponentConfigPackage);
            TargetDataBlob.SetJobValue("PatientWeight", TargetLimbBuild.PatientWeight, Category.catUser, "", ComponentConfigPackage);
            TargetDataBlob.SetJobValue("AmputationSide", TargetLimbBuild.Side, Category.catUser, "", ComponentConfigPackage);
            TargetDataBlob.SetJobValue("PatientDistalCirc", TargetLimbBuild.PatientDistalCirc, Category.catUser, "", ComponentConfigPackage);
            TargetDataBlob.SetJobValue("PatientCalfCirc", TargetLimbBuild.PatientCalfCirc, Category.catUser, "", ComponentConfigPackage);
            // As in loading, every component save runs, and any failure makes the result false.
            success &= SaveComponentToBlob(TargetLimbBuild.FootComponentStatus, "Foot");
            success &= SaveComponentToBlob(TargetLimbBuild.KneeComponentStatus, "Knee");
            success &= SaveComponentToBlob(TargetLimbBuild.SocketAdapterComponentStatus, "SocketAdapter");
            success &= SaveComponentToBlob(TargetLimbBuild.StructuralAKComponentStatus, "StructuralAK");
            success &= SaveComponentToBlob(TargetLimbBuild.StructuralBKComponentStatus, "StructuralBK");
            return success;
        }

        #endregion
    }
}
