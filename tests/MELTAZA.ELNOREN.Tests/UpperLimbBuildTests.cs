using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Structure;
using MELTAZA.ELNOREN.Tools;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The upper-limb jobs in the job window, whose components tab (ULComponentSelectionEditor)
	/// drives the level's build over the shipped sample catalogue (the Upper Limb Prosthesis block
	/// at the end of data/LLProstheticsConfig.sql): defaults, the user's choices, the job saved and
	/// opened; and the cables, glove numbers and loaders the builds use.
	/// </summary>
	public class UpperLimbBuildTests
	{
		#region Helpers
		private static readonly string[] RowNames = new string[] { "obRowShoulder", "obRowElbow", "obRowWrist", "obRowTerminalDevice", "obRowInputs" };

		/// <summary>A new job of a type, on its components tab.</summary>
		private static ULComponentSelectionEditor OpenComponents(JobWindow window, string jobType)
		{
			window.NewJob(jobType);
			ULComponentSelectionEditor editor = (ULComponentSelectionEditor)window.Editors.Single(e => e is ULComponentSelectionEditor);
			window.ActivateEditor(editor);
			return editor;
		}

		/// <summary>File, Save job and File, Open job; the components tab of the job opened.</summary>
		private static ULComponentSelectionEditor SaveAndOpen(JobWindow window)
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".job");
			Assert.True(window.SaveJob(file));
			window.OpenJob(file);
			File.Delete(file);
			return (ULComponentSelectionEditor)window.Editors.Single(e => e is ULComponentSelectionEditor);
		}

		private static OBRowSelector Row(Control editor, string name)
		{
			return (OBRowSelector)editor.Controls.Find(name, true).Single();
		}

		/// <summary>The item selected in each row ("-" for none), shoulder to inputs.</summary>
		private static string Selections(Control editor)
		{
			return String.Join(",", RowNames.Select(r => Row(editor, r).SelectedItem == null ? "-" : Convert.ToString(Row(editor, r).SelectedItem.Key)).ToArray());
		}

		/// <summary>The user's click on an item of a row.</summary>
		private static void Choose(Control editor, string rowName, string key)
		{
			Assert.NotNull(Row(editor, rowName).SelectItem(key));
		}

		/// <summary>The build the components tab keeps in the job's state.</summary>
		private static MyoUpperLimbBuild MyoBuild(JobWindow window)
		{
			return (MyoUpperLimbBuild)window.JobBlob.GetStateValue("UpperLimbBuild");
		}

		private static object NameOf(ComponentStatus component)
		{
			return component.CurrentAssembly == null ? null : component.CurrentAssembly.AssemblyProperties["name"].firstValue;
		}

		/// <summary>The components tab's verdict on the build.</summary>
		private static ValidStatus Status(ULComponentSelectionEditor editor)
		{
			return editor.ControlValuesValid(new InvalidElementCollection());
		}

		private static List<OBAssembly> Assemblies(OSEngine engine, string category)
		{
			PropertyValueCollection required = new PropertyValueCollection();
			required.Add("electricalUpConnector");
			required.Add("electricalDownConnector");
			return engine.performAssemblyQuery(engine.createAssemblyQuery(new PropertyValueCollection(), required), category, false).QueriedAssemblies.Cast<OBAssembly>().ToList();
		}
		#endregion

		#region One job a family, through the window
		/// <summary>
		/// Myoelectric trans-radial: the tab selects the defaults (wrist rotator, electric hand, the
		/// two electrodes and the battery), which complete the limb, and the build joins the
		/// electrodes to the hand with the smallest fitting cable. All of it comes back from the file.
		/// </summary>
		[Fact]
		public void MyoTR_DefaultsCompleteTheLimb_WithItsCable_AndComeBackFromTheFile()
		{
			using (JobWindow window = new JobWindow())
			{
				ULComponentSelectionEditor editor = OpenComponents(window, "MyoTR");
				Assert.Equal("Components", editor.MyDisplayName);
				Assert.Equal("-,-,MYO_WRIST,MYO_HAND,INPUT_2EL", Selections(editor));
				Assert.Equal("BATTERY_STD", NameOf(MyoBuild(window).BatteryComponentStatus));
				Assert.Equal(new string[] { "13E129=IH" }, MyoBuild(window).GetSelectedCableArticleNames());
				Assert.Equal(ValidStatus.Valid, Status(editor));

				ULComponentSelectionEditor opened = SaveAndOpen(window);
				Assert.Equal("13E129=IH", window.JobBlob.GetJobValue("CableArticleName", "", "Cables", "SelectedCable0"));
				Assert.Equal("-,-,MYO_WRIST,MYO_HAND,INPUT_2EL", Selections(opened));
				Assert.Equal("BATTERY_STD", NameOf(MyoBuild(window).BatteryComponentStatus));
				Assert.Equal(new string[] { "13E129=IH" }, MyoBuild(window).GetSelectedCableArticleNames());
				Assert.Equal(ValidStatus.Valid, Status(opened));
			}
		}

		/// <summary>
		/// Body-powered trans-humeral: elbow, wrist and passive hand by default; the hook the user
		/// takes instead stays through the refreshes and comes back from the file.
		/// </summary>
		[Fact]
		public void BPTH_KeepsTheUsersHookInsteadOfTheDefaultHand_ThroughTheFile()
		{
			using (JobWindow window = new JobWindow())
			{
				ULComponentSelectionEditor editor = OpenComponents(window, "BPTH");
				Assert.Equal("-,UL_ELBOW,UL_WRIST,UL_HAND_PASSIVE,-", Selections(editor));

				Choose(editor, "obRowTerminalDevice", "UL_HOOK");
				Assert.Equal("-,UL_ELBOW,UL_WRIST,UL_HOOK,-", Selections(editor));
				Assert.Equal(ValidStatus.Valid, Status(editor));

				ULComponentSelectionEditor opened = SaveAndOpen(window);
				Assert.Equal("UL_HOOK", window.JobBlob.GetJobValue("TerminalDevice", "", "Component Selection", "Components"));
				Assert.Equal("-,UL_ELBOW,UL_WRIST,UL_HOOK,-", Selections(opened));
				Assert.Equal(ValidStatus.Valid, Status(opened));
			}
		}

		/// <summary>
		/// Cosmetic shoulder disarticulation: shoulder, elbow, wrist and hand by default; without
		/// the wrist the user leaves out the hand sits on the elbow, and the limb stays complete,
		/// also once opened from the file.
		/// </summary>
		[Fact]
		public void CosmeticSD_DefaultsFromTheShoulderDown_AndANoneWristHolds()
		{
			using (JobWindow window = new JobWindow())
			{
				ULComponentSelectionEditor editor = OpenComponents(window, "CosmeticSD");
				Assert.Equal("UL_SHOULDER,UL_ELBOW,UL_WRIST,UL_HAND_PASSIVE,-", Selections(editor));

				Choose(editor, "obRowWrist", "explicitlyNone");
				Assert.Equal("UL_SHOULDER,UL_ELBOW,explicitlyNone,UL_HAND_PASSIVE,-", Selections(editor));
				Assert.Equal(ValidStatus.Valid, Status(editor));

				ULComponentSelectionEditor opened = SaveAndOpen(window);
				Assert.Equal("UL_SHOULDER,UL_ELBOW,explicitlyNone,UL_HAND_PASSIVE,-", Selections(opened));
				Assert.Equal(ValidStatus.Valid, Status(opened));
			}
		}
		#endregion

		#region Cables
		/// <summary>
		/// CablesSelector joins each provider's electrical down connector to a free consumer up
		/// connector, with the first (smallest) cable that fits: battery and electrodes take the
		/// electric hand's two sockets, and a second pair of electrodes finds none left.
		/// </summary>
		[Fact]
		public void CablesSelector_GivesEachProviderTheSmallestCableToAFreeSocket()
		{
			OptionSelectorHandler handler = new OptionSelectorHandler(new OSEngine("localhost", "LLProstheticsConfig", "", ""));
			OSEngine engine = (OSEngine)handler.Engine;
			PropertyValueCollection required = new PropertyValueCollection();
			required.Add("electricalUpConnector");
			required.Add("electricalDownConnector");
			required.Add("size", sortOrder.ascending);
			List<ElectronicCable> cables = new List<ElectronicCable>();
			foreach (PropertyValueCollection article in engine.performQuery(null, required, "Upper Limb Prosthesis", "ElectricalCables").QueriedArticles)
				cables.Add(new ElectronicCable(article));

			CablesSelector selector = new CablesSelector(cables, handler, new Hashtable());
			selector.AddProvider(Assemblies(engine, "BatteryAssemblies")[0]);
			selector.AddProvider(Assemblies(engine, "InputAssemblies")[0]);
			selector.AddProvider(Assemblies(engine, "InputAssemblies")[0]);
			selector.AddConsumer(Assemblies(engine, "ConfiguredMyoTerminalDevices")[0]);
			Assert.Equal(new string[] { "13E129=BH", "13E129=IH" }, selector.SelectConnectingCables().Select(c => c.CableArticle.ElementName).ToArray());
		}
		#endregion

		#region Article names
		/// <summary>
		/// The hand's glove takes the job's skin tone into its article number ("8S11" and tone 9
		/// give "8S119"); a new job, which holds none yet, shows the placeholder "#".
		/// </summary>
		[Fact]
		public void Glove_TakesTheJobsSkinToneIntoItsArticleNumber()
		{
			using (JobWindow window = new JobWindow())
			{
				Assert.Equal("8S11#", GloveNumber(OpenComponents(window, "MyoTR")));

				DataBlob job = new DataBlob();
				job.SetJobValue("JobType", "MyoTR", Category.Job, "test");
				job.SetJobValue("SkinTone", 9, Category.Clinical, "test");
				string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".job");
				job.Save(file);
				window.OpenJob(file);
				File.Delete(file);
				Assert.Equal("8S119", GloveNumber((ULComponentSelectionEditor)window.Editors.Single(e => e is ULComponentSelectionEditor)));
			}
		}

		/// <summary>The extended article number of the glove in the hand selected on the tab.</summary>
		private static string GloveNumber(ULComponentSelectionEditor editor)
		{
			OBAssembly hand = (OBAssembly)Row(editor, "obRowTerminalDevice").SelectedItem.AssociatedData;
			PropertyValueCollection glove = hand.AllContainedArticles.Cast<PropertyValueCollection>().Single(a => (string)a["componentTypeName"].firstValue == "Gloves");
			return (string)glove["extendedArticleNumber"].firstValue;
		}
		#endregion

		#region Loader
		/// <summary>
		/// The loader keeps what the window's jobs leave at their defaults: a right arm, a woman and
		/// skin tone 12 go into the job, where the article name extender reads the tone, and a new
		/// build reads them all back.
		/// </summary>
		[Fact]
		public void Loader_RoundTrip_RestoresTheBuild()
		{
			DataBlob blob = new DataBlob();
			MyoUpperLimbBuild saved = (MyoUpperLimbBuild)NewBuild(blob);
			saved.Side = "r";
			saved.PatientType = PatientType.Female;
			saved.SkinTone = 12;
			saved.RefreshAll();
			// The result is false here: without an elbow the loader deletes ActiveElbow, which a new
			// job does not hold yet.
			ULComponentSelectionEditor.CreateLimbBuildLoader(blob, saved).SaveLimbBuildToBlob();
			Assert.Equal("8S1112", new ULArticleNameExtender(blob).ExtendArticleName("Upper Limb Prosthesis", "Gloves", "8S11", "8S11"));

			MyoUpperLimbBuild loaded = (MyoUpperLimbBuild)NewBuild(blob);
			ULComponentSelectionEditor.CreateLimbBuildLoader(blob, loaded).LoadLimbBuildFromBlob();
			Assert.Equal("r", loaded.Side);
			Assert.Equal(PatientType.Female, loaded.PatientType);
			Assert.Equal(12, loaded.SkinTone);
		}

		/// <summary>
		/// A myoelectric trans-radial build with the filter descriptions ComponentEditor gives it.
		/// </summary>
		private static UpperLimbBuild NewBuild(IDataAccessible blob)
		{
			UpperLimbBuild build = ULComponentSelectionEditor.CreateLimbBuild("MyoTR", new OptionSelectorHandler(new OSEngine("localhost", "LLProstheticsConfig", "", "")), "English");
			build.CountryID = "DE";
			build.InitArticleNameExtender(blob);
			foreach (string filter in new string[] { "esGreyed-electronic", "esGreyed-prosthesisContents", "esGreyed-physical", "esGreyed-general", "esGreyed-patient" })
				build.AddFilterDescription(new FilterDescription(filter, IncompatibilityCause.Physical));
			build.AddFilterDescription(new FilterDescription("esGreyed-clearance", IncompatibilityCause.Clearance));
			build.AddFilterDescription(new FilterDescription("esGreyed-userFilter", IncompatibilityCause.UserFilter));
			return build;
		}
		#endregion
	}
}
