/*
 * Reads and writes the Myo-specific part of an upper-limb build in the data blob, on top of
 * UpperLimbBuildLoader. Channel strengths and co-contraction go in the component config package,
 * input and battery in the selection package, and cables in packages of their own. On save it also
 * writes the myoTestCode and program of the chosen elbow, terminal device and wrist as technical
 * values, and deletes them when nothing is chosen. The selection and save steps AND their results
 * into the returned flag, so one failure makes the call return false.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Structure;

namespace MELTAZA.ELNOREN.Editors
{
	public class MyoUpperLimbBuildLoader : UpperLimbBuildLoader
	{
		public MyoUpperLimbBuildLoader(IDataAccessible targetDataBlob, MyoUpperLimbBuild targetLimbBuild) : base (targetDataBlob, targetLimbBuild)
		{

		}

		public override bool LoadLimbBuildFromBlob()
		{
			System.Boolean loadOk = base.LoadLimbBuildFromBlob();

			// Channel strengths default to an empty string, and co-contraction to false, when the
			// blob lacks them.
			TargetLimbBuild.Channel1Strength			= (String)TargetDataBlob.GetJobValue("Channel1Strength", String.Empty, ComponentConfigPackage);
			TargetLimbBuild.Channel2Strength			= (String)TargetDataBlob.GetJobValue("Channel2Strength", String.Empty, ComponentConfigPackage);
			TargetLimbBuild.CoContractionCapability		= (Boolean)TargetDataBlob.GetJobValue("CoContractionCapability", false, ComponentConfigPackage);

			loadOk &= TargetLimbBuild.SelectInputs((String)TargetDataBlob.GetJobValue("Inputs", String.Empty, ComponentSelectionPackage));
			loadOk &= TargetLimbBuild.SelectBattery((String)TargetDataBlob.GetJobValue("Battery", String.Empty, ComponentSelectionPackage));
			// Cable names come from GetCableArticleNamesFromBlob, which yields an empty list when
			// no cable packages exist.
			loadOk &= TargetLimbBuild.SetSelectedCablesFromArticleNames(GetCableArticleNamesFromBlob());

			return loadOk;
		}

		/// <summary>
		/// Collects the CableArticleName of each package under Cables, in the order QueryPackages
		/// returns them. A null result gives an empty list, and empty names are skipped.
		/// </summary>
		private List<String> GetCableArticleNamesFromBlob()
		{
			List<String> cableArticleNames = new List<String>();

			ArrayList cables = TargetDataBlob.QueryPackages("Cables");

			if (cables != null)
			{
				String cableArticleName;
				foreach (IPackage cable in cables)
				{
					cableArticleName = (String)TargetDataBlob.GetJobValue("CableArticleName", String.Empty, cable);

					if (!String.IsNullOrEmpty(cableArticleName))
					{
						cableArticleNames.Add(cableArticleName);
					}
				}
			}

			return cableArticleNames;
		}

		public override bool SaveLimbBuildToBlob()
		{
			System.Boolean saveOk = base.SaveLimbBuildToBlob();

			saveOk &= TargetDataBlob.SetJobValue("Channel1Strength", TargetLimbBuild.Channel1Strength, Category.Clinical, "", ComponentConfigPackage);
			saveOk &= TargetDataBlob.SetJobValue("Channel2Strength", TargetLimbBuild.Channel2Strength, Category.Clinical, "", ComponentConfigPackage);
			saveOk &= TargetDataBlob.SetJobValue("CoContractionCapability", TargetLimbBuild.CoContractionCapability, Category.Clinical, "", ComponentConfigPackage);

            // The slot or its assembly may be null; either way the Active values are deleted so
            // the blob does not keep a previous component's codes. These values are written as
            // Category.Technical and with no package argument.
            if (TargetLimbBuild.ElbowComponentStatus != null && TargetLimbBuild.ElbowComponentStatus.CurrentAssembly != null)
            {
                saveOk &= TargetDataBlob.SetJobValue("ActiveElbow", TargetLimbBuild.ElbowComponentStatus.CurrentAssembly.AssemblyProperties["myoTestCode"].getFirstValueOrDefault(String.Empty).ToString(), Category.Technical, "");
                saveOk &= TargetDataBlob.SetJobValue("ActiveElbowProgram", TargetLimbBuild.ElbowComponentStatus.CurrentAssembly.AssemblyProperties["program"].getFirstValueOrDefault(String.Empty).ToString(), Category.Technical, "");
            }
            else
            {
                saveOk &= TargetDataBlob.DeleteJobValue("ActiveElbow");
                saveOk &= TargetDataBlob.DeleteJobValue("ActiveElbowProgram");
            }

            if (TargetLimbBuild.TerminalDeviceComponentStatus != null && TargetLimbBuild.TerminalDeviceComponentStatus.CurrentAssembly != null)
            {
                saveOk &= TargetDataBlob.SetJobValue("ActiveTerminalDevice", TargetLimbBuild.TerminalDeviceComponentStatus.CurrentAssembly.AssemblyProperties["myoTestCode"].getFirstValueOrDefault(String.Empty).ToString(), Category.Technical, "");
                saveOk &= TargetDataBlob.SetJobValue("ActiveTerminalDeviceProgram", TargetLimbBuild.TerminalDeviceComponentStatus.CurrentAssembly.AssemblyProperties["program"].getFirstValueOrDefault(String.Empty).ToString(), Category.Technical, "");
            }
            else
            {
                saveOk &= TargetDataBlob.DeleteJobValue("ActiveTerminalDevice");
                saveOk &= TargetDataBlob.DeleteJobValue("ActiveTerminalDeviceProgram");
            }

            if (TargetLimbBuild.WristComponentStatus != null && TargetLimbBuild.WristComponentStatus.CurrentAssembly != null)
            {
                saveOk &= TargetDataBlob.SetJobValue("ActiveWrist", TargetLimbBuild.WristComponentStatus.CurrentAssembly.AssemblyProperties["myoTestCode"].getFirstValueOrDefault(String.Empty).ToString(), Category.Technical, "");

                // The wrist program is shortened before saving: for example, "Rotation
                // Proportional" becomes "RotationP" and "Rotation Digital" becomes "RotationD".
                String wristProgram = TargetLimbBuild.WristComponentStatus.CurrentAssembly.AssemblyProperties["program"].getFirstValueOrDefault(String.Empty).ToString();
                wristProgram = wristProgram.Replace(" Proportional", "P");
                wristProgram = wristProgram.Replace(" Digital", "D");

                saveOk &= TargetDataBlob.SetJobValue("ActiveWristProgram", wristProgram, Category.Technical, "");
            }
            else
            {
                saveOk &= TargetDataBlob.DeleteJobValue("ActiveWrist");
                saveOk &= TargetDataBlob.DeleteJobValue("ActiveWristProgram");
            }

			saveOk &= SaveComponentToBlob(TargetLimbBuild.InputComponentStatus, "Inputs");
			saveOk &= SaveComponentToBlob(TargetLimbBuild.BatteryComponentStatus, "Battery");

            saveOk &= SaveSelectedCablesToBlob(TargetLimbBuild.GetSelectedCableArticleNames());

			return saveOk;
		}

		/// <summary>
		/// Clears each existing cable package, then writes each non-empty name to SelectedCable0,
		/// SelectedCable1 and so on. The index grows only for written names, so A, empty, B yields
		/// SelectedCable0 = A and SelectedCable1 = B. A null list leaves the stored cables
		/// untouched, and saveOk is never set to false here.
		/// </summary>
		private Boolean SaveSelectedCablesToBlob(List<String> cableArticleNames)
		{
			Boolean saveOk = true;

			if (cableArticleNames != null)
			{
				ArrayList cables = TargetDataBlob.QueryPackages("Cables");

				foreach (IPackage cable in cables)  // Clear out old stuff - saving and loading is sort of order indpendent
				{
					TargetDataBlob.ClearJobValuesForPackage(cable);
				}

				IPackage selectedCable;
				Int32 cableIndex = 0;

				foreach (String cableArticleName in cableArticleNames)
				{
					if (!String.IsNullOrEmpty(cableArticleName))
					{
						selectedCable = TargetDataBlob.GetPackage("Cables", "SelectedCable" + cableIndex.ToString());
						TargetDataBlob.SetJobValue("CableArticleName", cableArticleName, Category.Clinical, "LimbBuild", selectedCable);
						cableIndex++;
					}
				}
			}
			
			return saveOk;
		}

		/// <summary>
		/// The constructor takes a MyoUpperLimbBuild, so this cast matches what was passed in.
		/// </summary>
		public MyoUpperLimbBuild TargetLimbBuild
		{
			get { return (MyoUpperLimbBuild)base.TargetLimbBuild; }
		}
	}
}
