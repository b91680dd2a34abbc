/*
 * Extends the Myo upper-limb loader for MyoTH builds. After the base load, it selects the inputs
 * again, then the terminal device, wrist and elbow stored under the ConfiguredMyo keys. On save it
 * writes those three names under the same keys.
 */
using System;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	public class MyoTHLimbBuildLoader : MyoUpperLimbBuildLoader
	{
		public MyoTHLimbBuildLoader(IDataAccessible targetDataBlob, MyoTHLimbBuild targetLimbBuild) : base (targetDataBlob, targetLimbBuild)
		{}

		public override Boolean LoadLimbBuildFromBlob()
		{
			Boolean loadOk = base.LoadLimbBuildFromBlob();

			// These selections run after the base ones, so they are the last applied, and their
			// results do not change loadOk.
			TargetLimbBuild.SelectInputs((String)TargetDataBlob.GetJobValue("Inputs", String.Empty, ComponentSelectionPackage));

			TargetLimbBuild.SelectTerminalDevice((String)TargetDataBlob.GetJobValue("ConfiguredMyoTerminalDevice", String.Empty, ComponentSelectionPackage));
			TargetLimbBuild.SelectWrist((String)TargetDataBlob.GetJobValue("ConfiguredMyoWrist", String.Empty, ComponentSelectionPackage));
			TargetLimbBuild.SelectElbow((String)TargetDataBlob.GetJobValue("ConfiguredMyoElbow", String.Empty, ComponentSelectionPackage));

			return loadOk;
		}

		public override Boolean SaveLimbBuildToBlob()
		{
			Boolean saveOk = base.SaveLimbBuildToBlob();

			// Each name is saved under the key read back in LoadLimbBuildFromBlob above; "Inputs" is
			// saved once, by MyoUpperLimbBuildLoader.
			saveOk &= SaveAssemblyNameToBlob(TargetLimbBuild.TerminalDeviceComponentStatus, "ConfiguredMyoTerminalDevice");
			saveOk &= SaveAssemblyNameToBlob(TargetLimbBuild.WristComponentStatus, "ConfiguredMyoWrist");
			saveOk &= SaveAssemblyNameToBlob(TargetLimbBuild.ElbowComponentStatus, "ConfiguredMyoElbow");

			return saveOk;
		}

		/// <summary>
		/// The constructor takes a MyoTHLimbBuild, so this cast holds for the object passed in.
		/// </summary>
		public MyoTHLimbBuild TargetLimbBuild
		{
			get { return (MyoTHLimbBuild)base.TargetLimbBuild; }
		}
	}
}
