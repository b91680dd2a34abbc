/*
 * Loads and saves the upper-limb part of a build: side, patient type and skin tone, then the
 * shoulder, elbow, structural BE, wrist, terminal device and socket adapter selections, each under
 * its own key. Loading selects the components first and only then adds obsolete items for the same
 * keys.
 */
using System;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Structure;

namespace MELTAZA.ELNOREN.Editors
{
    public class UpperLimbBuildLoader : LimbBuildLoader
    {
        public UpperLimbBuildLoader(IDataAccessible targetDataBlob, UpperLimbBuild targetLimbBuild) : base (targetDataBlob, targetLimbBuild)
        {

        }

        public override bool LoadLimbBuildFromBlob()
        { 
			System.Boolean loadOk = base.LoadLimbBuildFromBlob();

            // Side defaults to "l". Patient type is kept in the blob as an integer and cast back
            // to PatientType, with Adult as the default when absent.
            TargetLimbBuild.Side		= (String)TargetDataBlob.GetJobValue("AmputationSide", "l", ComponentConfigPackage);
            TargetLimbBuild.PatientType = (PatientType)Convert.ToInt32(TargetDataBlob.GetJobValue("PatientType", PatientType.Adult, ComponentConfigPackage));
            // The skin tone is a job value outside the packages, where ULArticleNameExtender
            // reads it; it is set before the selections, which query gloves by it.
            TargetLimbBuild.SkinTone = Convert.ToInt32(TargetDataBlob.GetJobValue("SkinTone", 0));

            // Selections run from shoulder down to socket adapter, and each result is ANDed into
            // loadOk.
            loadOk &= TargetLimbBuild.SelectShoulder((String)TargetDataBlob.GetJobValue("Shoulder", String.Empty, ComponentSelectionPackage));
            loadOk &= TargetLimbBuild.SelectElbow((String)TargetDataBlob.GetJobValue("Elbow", String.Empty, ComponentSelectionPackage));
            loadOk &= TargetLimbBuild.SelectStructuralBE((String)TargetDataBlob.GetJobValue("StructuralBE", String.Empty, ComponentSelectionPackage));
			loadOk &= TargetLimbBuild.SelectWrist((String)TargetDataBlob.GetJobValue("Wrist", String.Empty, ComponentSelectionPackage));
            loadOk &= TargetLimbBuild.SelectTerminalDevice((String)TargetDataBlob.GetJobValue("TerminalDevice", String.Empty, ComponentSelectionPackage));
            loadOk &= TargetLimbBuild.SelectSocketAdapter((String)TargetDataBlob.GetJobValue("SocketAdapter", String.Empty, ComponentSelectionPackage));

			// Obsolete items are added only after every selection has run, keyed by the same names
			// used for saving.
			AddObsoleteItems("Shoulder",		TargetLimbBuild.ShoulderComponentStatus);
			AddObsoleteItems("Elbow",			TargetLimbBuild.ElbowComponentStatus);
			AddObsoleteItems("StructuralBE",	TargetLimbBuild.StructuralBEComponentStatus);
			AddObsoleteItems("Wrist",			TargetLimbBuild.WristComponentStatus);
			AddObsoleteItems("TerminalDevice",	TargetLimbBuild.TerminalDeviceComponentStatus);
			AddObsoleteItems("SocketAdapter",	TargetLimbBuild.SocketAdapterComponentStatus);

			return loadOk;
        }

        public override bool SaveLimbBuildToBlob()
        {
            System.Boolean saveOk = base.SaveLimbBuildToBlob();

            // Component names are saved under the same keys the load reads them from.
            saveOk &= SaveComponentToBlob(TargetLimbBuild.ShoulderComponentStatus,		"Shoulder");
            saveOk &= SaveComponentToBlob(TargetLimbBuild.ElbowComponentStatus,			"Elbow");
            saveOk &= SaveComponentToBlob(TargetLimbBuild.StructuralBEComponentStatus,	"StructuralBE");
            saveOk &= SaveComponentToBlob(TargetLimbBuild.WristComponentStatus,			"Wrist");
            saveOk &= SaveComponentToBlob(TargetLimbBuild.TerminalDeviceComponentStatus,"TerminalDevice");
            saveOk &= SaveComponentToBlob(TargetLimbBuild.SocketAdapterComponentStatus, "SocketAdapter");

            // These three writes do not affect saveOk, and the patient type is stored as its
            // integer value.
            TargetDataBlob.SetJobValue("PatientType", (Int32)TargetLimbBuild.PatientType, Category.Clinical, "", ComponentConfigPackage);
			TargetDataBlob.SetJobValue("AmputationSide", TargetLimbBuild.Side, Category.Clinical, "", ComponentConfigPackage);
			TargetDataBlob.SetJobValue("SkinTone", TargetLimbBuild.SkinTone, Category.Clinical, "");

            return saveOk;
        }

        /// <summary>
        /// The constructor takes an UpperLimbBuild, so this cast matches what was passed in.
        /// </summary>
        public UpperLimbBuild TargetLimbBuild
        {
			get { return (UpperLimbBuild)base.TargetLimbBuild; }
        }
    }
}
