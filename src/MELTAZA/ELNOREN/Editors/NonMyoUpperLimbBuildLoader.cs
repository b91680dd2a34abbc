/*
 * Reads and writes a non-myo upper limb build through a data blob, running the base loader's steps
 * first and then handling the additional terminal device selection.
 */
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	public class NonMyoUpperLimbBuildLoader : UpperLimbBuildLoader
	{

		public NonMyoUpperLimbBuildLoader(IDataAccessible targetDataBlob, UpperLimbBuild targetLimbBuild)
			: base(targetDataBlob, targetLimbBuild)
		{
		}

		public override bool LoadLimbBuildFromBlob()
		{
            // The &= keeps later steps running after a failure, so the additional terminal device
            // is still selected or saved, yet any failed step makes the result false.
            bool bOK = base.LoadLimbBuildFromBlob();
		
			// AdditionalTerminalDevice
            bOK &= TargetLimbBuild.SelectAdditionalTerminalDevice((string)TargetDataBlob.GetJobValue("AdditionalTerminalDevice", "", ComponentSelectionPackage));
			
            return bOK;
        }

        public override bool SaveLimbBuildToBlob()
        {
            bool bOK = base.SaveLimbBuildToBlob();

            // AdditionalTerminalDevice
            bOK &= SaveComponentToBlob(TargetLimbBuild.AdditionalTerminalDeviceComponentStatus, "AdditionalTerminalDevice");
            return bOK;
        }

		#region Public Interface

		public NonMyoUpperLimbBuild TargetLimbBuild
		{
			// The constructor's build must be a NonMyoUpperLimbBuild, or this cast throws
			// InvalidCastException.
			get { return (NonMyoUpperLimbBuild) base.TargetLimbBuild; }
		}

		#endregion Public Interface

	}
}
