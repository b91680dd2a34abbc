using System;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Structure;
using MELTAZA.ELNOREN.Tools;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The upper-limb builds on the shipped sample catalogue (the Upper Limb Prosthesis block at the
	/// end of data/LLProstheticsConfig.sql), set up as ULComponentSelectionEditor sets them up.
	/// </summary>
	public class UpperLimbBuildTests
	{
		#region Helpers
		private static OptionSelectorHandler NewHandler()
		{
			return new OptionSelectorHandler(new OSEngine("localhost", "LLProstheticsConfig", "", ""));
		}

		/// <summary>
		/// The build a job type names, with country, name extender and filter descriptions as
		/// ComponentEditor.InitLimbBuild gives them, for a confirmed left arm with room to spare.
		/// </summary>
		private static UpperLimbBuild NewBuild(string jobType, IDataAccessible blob)
		{
			UpperLimbBuild build = ULComponentSelectionEditor.CreateLimbBuild(jobType, NewHandler(), "English");
			build.CountryID = "DE";
			build.InitArticleNameExtender(blob);
			foreach (string filter in new string[] { "esGreyed-electronic", "esGreyed-prosthesisContents", "esGreyed-physical", "esGreyed-general", "esGreyed-patient" })
				build.AddFilterDescription(new FilterDescription(filter, IncompatibilityCause.Physical));
			build.AddFilterDescription(new FilterDescription("esGreyed-clearance", IncompatibilityCause.Clearance));
			build.AddFilterDescription(new FilterDescription("esGreyed-userFilter", IncompatibilityCause.UserFilter));
			build.Side = "l";
			build.SideConfirmed = true;
			build.BEAvailableClearance = 300;
			build.AEAvailableClearance = 300;
			return build;
		}

		private static string NameOf(OBAssembly assembly)
		{
			return assembly == null ? null : (string)assembly.AssemblyProperties["name"].firstValue;
		}

		private static string Offered(ComponentStatus component)
		{
			List<string> names = new List<string>();
			foreach (OBAssembly assembly in component.Filtered)
				names.Add(NameOf(assembly));
			return String.Join(",", names.ToArray());
		}

		/// <summary>The user's click on an offered item, as ComponentEditor passes it on.</summary>
		private static void Choose(UpperLimbBuild build, ComponentStatus component, string name)
		{
			foreach (OBAssembly assembly in component.Filtered)
			{
				if (NameOf(assembly) != name)
					continue;
				build.MostRecentlySelectedItem = assembly;
				component.CurrentAssembly = assembly;
				component.UserMadeChoice = true;
				build.RefreshAll();
				return;
			}
			throw new ArgumentException(name + " is not offered");
		}

		/// <summary>The assemblies of a category, with the electrical connectors the cables read.</summary>
		private static List<OBAssembly> Assemblies(OSEngine engine, string category)
		{
			PropertyValueCollection required = new PropertyValueCollection();
			required.Add("name");
			required.Add("electricalUpConnector");
			required.Add("electricalDownConnector");
			List<OBAssembly> assemblies = new List<OBAssembly>();
			foreach (OBAssembly assembly in engine.performAssemblyQuery(engine.createAssemblyQuery(new PropertyValueCollection(), required), category, false).QueriedAssemblies)
				assemblies.Add(assembly);
			return assemblies;
		}
		#endregion

		#region Defaults, one build a family
		/// <summary>
		/// Myoelectric trans-radial: wrist, hand and inputs come from the ConfiguredMyo* and
		/// InputAssemblies categories; once the inputs are chosen the build defaults the battery
		/// (BatteryAssemblies, isDefault) by itself.
		/// </summary>
		[Fact]
		public void Myo_OffersTheMyoCategories_AndDefaultsTheBattery()
		{
			MyoUpperLimbBuild build = (MyoUpperLimbBuild)NewBuild("MyoTR", new DataBlob());
			Assert.Equal("myoTR", build.AmputationLevel);
			build.RefreshAll();
			build.SelectDefaults(false);
			build.RefreshAll();

			Assert.Equal("MYO_WRIST", Offered(build.WristComponentStatus));
			Assert.Equal("MYO_HAND", Offered(build.TerminalDeviceComponentStatus));
			Assert.Equal("INPUT_2EL", Offered(build.InputComponentStatus));
			Assert.Equal("BATTERY_STD", Offered(build.BatteryComponentStatus));

			Choose(build, build.InputComponentStatus, "INPUT_2EL");
			Assert.Equal("INPUT_2EL", NameOf(build.InputComponentStatus.CurrentAssembly));
			Assert.Equal("BATTERY_STD", NameOf(build.BatteryComponentStatus.CurrentAssembly));
		}

		/// <summary>
		/// Body-powered trans-humeral: elbow, wrist and the terminal devices whose wrist connection
		/// meets the lamination ring of the queried elbows; the chosen wrist and hand hold.
		/// </summary>
		[Fact]
		public void BodyPowered_OffersElbowWristAndDevices_AndKeepsTheChoices()
		{
			UpperLimbBuild build = NewBuild("BPTH", new DataBlob());
			Assert.IsAssignableFrom<NonMyoUpperLimbBuild>(build);
			build.RefreshAll();
			build.SelectDefaults(false);
			build.RefreshAll();

			Assert.Equal("UL_ELBOW", Offered(build.ElbowComponentStatus));
			Assert.Equal("UL_WRIST", Offered(build.WristComponentStatus));
			Assert.Equal("UL_HAND_PASSIVE,UL_HAND_COSMETIC,UL_HOOK", Offered(build.TerminalDeviceComponentStatus));

			Choose(build, build.WristComponentStatus, "UL_WRIST");
			Choose(build, build.TerminalDeviceComponentStatus, "UL_HOOK");
			Assert.Equal("UL_WRIST", NameOf(build.WristComponentStatus.CurrentAssembly));
			Assert.Equal("UL_HOOK", NameOf(build.TerminalDeviceComponentStatus.CurrentAssembly));
		}

		/// <summary>
		/// Cosmetic trans-radial: no elbow; wrist and terminal devices from the Configured*
		/// categories, narrowed to the patient type (a child's hand is offered to neither adult).
		/// </summary>
		[Fact]
		public void Cosmetic_OffersWristAndDevices_ForThePatientType()
		{
			UpperLimbBuild build = NewBuild("CosmeticTR", new DataBlob());
			Assert.Equal("cosmeticTR", build.AmputationLevel);
			build.RefreshAll();
			build.SelectDefaults(false);
			build.RefreshAll();

			Assert.Equal("UL_WRIST", Offered(build.WristComponentStatus));
			Assert.Equal("UL_HAND_PASSIVE,UL_HAND_COSMETIC,UL_HOOK", Offered(build.TerminalDeviceComponentStatus));
			Choose(build, build.WristComponentStatus, "UL_WRIST");
			Choose(build, build.TerminalDeviceComponentStatus, "UL_HAND_COSMETIC");
			Assert.Equal("UL_HAND_COSMETIC", NameOf(build.TerminalDeviceComponentStatus.CurrentAssembly));
		}
		#endregion

		#region Cables
		/// <summary>
		/// CablesSelector joins each provider's electrical down connector to free consumer up
		/// connectors, taking the smallest cable that fits: battery and electrodes both feed the
		/// electric hand's two sockets.
		/// </summary>
		[Fact]
		public void CablesSelector_ChoosesTheSmallestFittingCableForEachProvider()
		{
			OptionSelectorHandler handler = NewHandler();
			OSEngine engine = (OSEngine)handler.Engine;
			PropertyValueCollection required = new PropertyValueCollection();
			required.Add("electricalUpConnector");
			required.Add("electricalDownConnector");
			required.Add("size", sortOrder.ascending);
			List<ElectronicCable> cables = new List<ElectronicCable>();
			foreach (PropertyValueCollection article in engine.performQuery(null, required, "Upper Limb Prosthesis", "ElectricalCables").QueriedArticles)
				cables.Add(new ElectronicCable(article));
			Assert.Equal(6, cables.Count);

			CablesSelector selector = new CablesSelector(cables, handler, new Hashtable());
			selector.AddProvider(Assemblies(engine, "BatteryAssemblies")[0]);
			selector.AddProvider(Assemblies(engine, "InputAssemblies")[0]);
			selector.AddConsumer(Assemblies(engine, "ConfiguredMyoTerminalDevices")[0]);

			List<string> chosen = new List<string>();
			foreach (ElectronicCable cable in selector.SelectConnectingCables())
				chosen.Add(cable.ProviderConnection.ConnectorType + ">" + cable.ConsumerConnection.ConnectorType);
			Assert.Equal(new string[] { "el_batt>el_hand", "el_electrode>el_hand" }, chosen.ToArray());

			// With the hand's two sockets taken by the elbow chain's cables, the electrodes find none.
			CablesSelector elbow = new CablesSelector(cables, handler, new Hashtable());
			elbow.AddProvider(Assemblies(engine, "BatteryAssemblies")[0]);
			elbow.AddConsumer(Assemblies(engine, "ConfiguredMyoElbows")[0]);
			Assert.Single(elbow.SelectConnectingCables());
		}
		#endregion

		#region Article names
		/// <summary>
		/// Gloves take the job's skin tone as it is (a '#' while none is chosen), electric hands
		/// "8K5=" a banded tone; other components keep their numbers.
		/// </summary>
		[Fact]
		public void ArticleNameExtender_AddsTheSkinToneToGlovesAndElectricHands()
		{
			DataBlob blob = new DataBlob();
			ULArticleNameExtender extender = new ULArticleNameExtender(blob);
			Assert.Equal("8S11#", extender.ExtendArticleName("Upper Limb Prosthesis", "Gloves", "8S11", "8S11"));
			Assert.Equal("8K5=4", extender.ExtendArticleName("Upper Limb Prosthesis", "Terminal Devices", "8K5=7", "8K5="));

			blob.SetJobValue("SkinTone", 9, Category.Clinical, "");
			Assert.Equal("8S119", extender.ExtendArticleName("Upper Limb Prosthesis", "Gloves", "8S11", "8S11"));
			Assert.Equal("8K5=11", extender.ExtendArticleName("Upper Limb Prosthesis", "Terminal Devices", "8K5=7", "8K5="));
			Assert.Equal("10S1", extender.ExtendArticleName("Upper Limb Prosthesis", "Wrists", "10S1", "10S1"));
		}
		#endregion

		#region Loader
		/// <summary>
		/// MyoUpperLimbBuildLoader writes side, patient type, skin tone, signal settings, inputs and
		/// battery into the job, and a new build reads them all back; the skin tone it writes is the
		/// one the article name extender reads.
		/// </summary>
		[Fact]
		public void Loader_RoundTrip_RestoresTheBuild()
		{
			DataBlob blob = new DataBlob();
			MyoUpperLimbBuild saved = (MyoUpperLimbBuild)NewBuild("MyoTR", blob);
			saved.PatientType = PatientType.Female;
			saved.SkinTone = 12;
			saved.Channel1Strength = "";
			saved.Channel2Strength = "";
			saved.RefreshAll();
			Choose(saved, saved.InputComponentStatus, "INPUT_2EL");
			LimbBuildLoader saver = ULComponentSelectionEditor.CreateLimbBuildLoader(blob, saved);
			Assert.IsType<MyoUpperLimbBuildLoader>(saver);
			// The result is false here: without an elbow the loader deletes ActiveElbow, which a new
			// job does not hold yet.
			saver.SaveLimbBuildToBlob();
			Assert.Equal(12, blob.GetJobValue("SkinTone", 0));
			Assert.Equal("8S1112", new ULArticleNameExtender(blob).ExtendArticleName("Upper Limb Prosthesis", "Gloves", "8S11", "8S11"));

			MyoUpperLimbBuild loaded = (MyoUpperLimbBuild)NewBuild("MyoTR", blob);
			loaded.Side = "";
			LimbBuildLoader loader = ULComponentSelectionEditor.CreateLimbBuildLoader(blob, loaded);
			loader.LoadLimbBuildFromBlob();
			Assert.Equal("l", loaded.Side);
			Assert.Equal(PatientType.Female, loaded.PatientType);
			Assert.Equal(12, loaded.SkinTone);
			Assert.Equal("INPUT_2EL", NameOf(loaded.InputComponentStatus.CurrentAssembly));
			Assert.Equal("BATTERY_STD", NameOf(loaded.BatteryComponentStatus.CurrentAssembly));
		}

		/// <summary>The component tab's loaders follow the build's family.</summary>
		[Fact]
		public void Loaders_FollowTheFamily()
		{
			Assert.IsType<MyoTHLimbBuildLoader>(ULComponentSelectionEditor.CreateLimbBuildLoader(new DataBlob(), NewBuild("MyoED", new DataBlob())));
			Assert.IsType<NonMyoUpperLimbBuildLoader>(ULComponentSelectionEditor.CreateLimbBuildLoader(new DataBlob(), NewBuild("BPTH", new DataBlob())));
			Assert.IsType<NonMyoUpperLimbBuildLoader>(ULComponentSelectionEditor.CreateLimbBuildLoader(new DataBlob(), NewBuild("CosmeticSD", new DataBlob())));
			Assert.Equal(new string[] { "ESSpecificationMyoTR", "ULComponentSelectionEditor", "MyoTROrderEditor" }, JobWindow.EditorNames("MyoTR"));
		}
		#endregion
	}
}
