/*
 * Drives lower-limb builds of every amputation level against the sample catalogue, making choices
 * and refreshes the way the component editors do. The tests check what each component offers,
 * greys, clears and reports. Helpers create a configured build, read item names and grey flags,
 * simulate a user's click, and list components in display order or in choice order. Tests cover
 * the first unflagged items forming a complete build and refusals by weight, mobility, connection
 * and clearance. They also cover user-filter greying and restoring a build through
 * LowerLimbBuildLoader, both from a DataBlob and from a file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The lower-limb builds on the shipped sample catalogue (data/LLProstheticsConfig.sql), driven
	/// as the component editors drive them.
	/// </summary>
	public class LimbBuildTests
	{
		#region Helpers
		/// <summary>
		/// A build as ComponentEditor.InitLimbBuild and LLComponentEditor set it up: country, name
		/// extender, the filter descriptions (with their causes), then the patient data.
		/// </summary>
		private static LowerLimbBuild NewBuild(string level, double weight, int mobility)
		{
			// The engine reads a catalogue named LLProstheticsConfig on localhost. The assertions
			// need that catalogue to hold the sample items they name, such as K_STD and
			// F_MISMATCH.
			OptionSelectorHandler handler = new OptionSelectorHandler(new OSEngine("localhost", "LLProstheticsConfig", "", ""));
			LowerLimbBuild build;
			// Any level not listed, including "Chopart", gives a ChopartLimbBuild.
			switch (level)
			{
				case "TT": build = new TTLimbBuild(handler, "English"); break;
				case "TF": build = new TFLimbBuild(handler, "English"); break;
				case "KD": build = new KDLimbBuild(handler, "English"); break;
				case "HD": build = new HDLimbBuild(handler, "English"); break;
				case "Symes": build = new SymesLimbBuild(handler, "English"); break;
				default: build = new ChopartLimbBuild(handler, "English"); break;
			}
			build.CountryID = "DE";
			build.InitArticleNameExtender(new DataBlob());
			// Each description pairs a grey-flag property name with its cause. Greyed reads the
			// flag by that same name on each offered assembly.
			build.AddFilterDescription(new FilterDescription("esGreyed-physical", IncompatibilityCause.Physical));
			build.AddFilterDescription(new FilterDescription("esGreyed-clearance", IncompatibilityCause.Clearance));
			build.AddFilterDescription(new FilterDescription("esGreyed-userFilter", IncompatibilityCause.UserFilter));
			build.AddFilterDescription(new FilterDescription("esGreyed-physicalKnee", IncompatibilityCause.Physical));
			build.AddFilterDescription(new FilterDescription("esGreyed-physicalFoot", IncompatibilityCause.Physical));
			build.PatientMobility = mobility;
			build.PatientWeight = weight;
			build.HeelHeight = 10;
			build.FootSize = 26;
			build.Side = "l";
			// Hips are always fitted into the space above the knee: hip 100 + knee centre 10.
			if (level == "HD")
				build.AKAvailableClearance = 105;
			return build;
		}

		private static string NameOf(OBAssembly assembly)
		{
			// An empty selection gives null. String.Join writes null as an empty field, which is
			// why an unchosen build reads as bare commas.
			return assembly == null ? null : (string)assembly.AssemblyProperties["name"].firstValue;
		}

		private static List<string> Offered(ComponentStatus component)
		{
			List<string> names = new List<string>();
			// Filtered is the list shown to the user, and it includes greyed items. Its order is
			// the order the tests compare.
			foreach (OBAssembly assembly in component.Filtered)
				names.Add(NameOf(assembly));
			return names;
		}

		private static bool Greyed(ComponentStatus component, string name, string filter)
		{
			foreach (OBAssembly assembly in component.Filtered)
			{
				if (NameOf(assembly) == name)
					return assembly.AssemblyProperties.propertyExists(filter) && (bool)assembly.AssemblyProperties[filter].getFirstValueOrDefault(false);
			}
			// Throws so that a name not offered fails the test instead of reading as not greyed.
			throw new ArgumentException(name + " is not offered");
		}

		/// <summary>The user's click on an offered item, as ComponentEditor passes it on.</summary>
		private static void Choose(LowerLimbBuild build, ComponentStatus component, string name)
		{
			// IndexOf gives -1 for a name not offered, and the indexer then throws.
			OBAssembly chosen = (OBAssembly)component.Filtered[Offered(component).IndexOf(name)];
			// The build is told which item is newest before RefreshAll runs. In the KD test, this
			// decides which of two clashing choices survives.
			build.MostRecentlySelectedItem = chosen;
			component.CurrentAssembly = chosen;
			component.UserMadeChoice = true;
			build.RefreshAll();
		}

		/// <summary>Components from hip down to foot, the ones the build lacks left out.</summary>
		private static ComponentStatus[] Components(LowerLimbBuild build)
		{
			List<ComponentStatus> components = new List<ComponentStatus>();
			// Order is hip, socket adapter, AK structural, knee, BK structural, foot. A TT build
			// has only the socket adapter, BK structural and foot, giving "SA_STD,S_TUBE,F_STD".
			foreach (ComponentStatus component in new ComponentStatus[] { build.HipComponentStatus, build.SocketAdapterComponentStatus,
				build.StructuralAKComponentStatus, build.KneeComponentStatus, build.StructuralBKComponentStatus, build.FootComponentStatus })
			{
				if (component != null)
					components.Add(component);
			}
			return components.ToArray();
		}

		/// <summary>
		/// The order a user chooses in: the editors show a structural row only once its neighbours are
		/// chosen, and the build clears a structural choice made before them.
		/// </summary>
		private static ComponentStatus[] ChoiceOrder(LowerLimbBuild build)
		{
			List<ComponentStatus> components = new List<ComponentStatus>(Components(build));
			foreach (ComponentStatus structural in new ComponentStatus[] { build.StructuralAKComponentStatus, build.StructuralBKComponentStatus })
			{
				// Remove returns false for a structural row the build lacks, so nothing is
				// appended for it. For TF the order becomes socket adapter, knee, foot, AK
				// structural, BK structural.
				if (components.Remove(structural))
					components.Add(structural);
			}
			return components.ToArray();
		}

		private static string Selected(LowerLimbBuild build)
		{
			List<string> names = new List<string>();
			foreach (ComponentStatus component in Components(build))
				names.Add(NameOf(component.CurrentAssembly));
			// Joined in Components order, with empty fields for components that have no selection.
			return String.Join(",", names.ToArray());
		}
		#endregion

		#region Defaults
		/// <summary>
		/// Lower-limb builds pick no defaults themselves (LowerLimbBuild.AllowSelectionOfDefaults is
		/// false and no component makes a default selection): the default of a component is its first
		/// offered item without a grey flag. Choosing them gives a complete build.
		/// </summary>
		[Theory]
		[InlineData("TT", "SA_STD,S_TUBE,F_STD")]
		[InlineData("TF", "SA_STD,S_AK,K_STD,S_TUBE,F_STD")]
		[InlineData("KD", "K_STD,S_TUBE,F_STD")]
		[InlineData("HD", "H_STD,K_STD,S_TUBE,F_STD")]
		[InlineData("Symes", "SA_STD,F_STD")]
		[InlineData("Chopart", "F_STD")]
		public void Defaults_MakeACompleteBuild(string level, string defaults)
		{
			LowerLimbBuild build = NewBuild(level, 80.0, 3);
			build.RefreshAll();
			// SelectDefaults(false) is expected to select nothing at all.
			build.SelectDefaults(false);
			// Takes one comma fewer than the number of components. For TT, with 3 components, that
			// is ",,", meaning three empty names. The five commas cover up to six components.
			Assert.Equal(",,,,,".Substring(0, Components(build).Length - 1), Selected(build));

			foreach (ComponentStatus component in ChoiceOrder(build))
			{
				// The first offered item must carry no grey flag of any filter before it is
				// chosen. That is the default this test asserts.
				string first = NameOf((OBAssembly)component.Filtered[0]);
				foreach (FilterDescription filter in build.FilterDescriptions.Values)
					Assert.False(Greyed(component, first, filter.FilterName), first + " " + filter.FilterName);
				Choose(build, component, first);
			}

			Assert.Equal(defaults, Selected(build));
			// None means no cause remains. BuildConnectsCompletely also requires the whole chain
			// to connect.
			Assert.Equal(IncompatibilityCause.None, build.CheckComponentIncompatibilities());
			Assert.True(build.BuildConnectsCompletely);
		}
		#endregion

		#region Refusals
		[Fact]
		public void Weight_AboveMaxWeight_IsNotOffered_AndDropsTheChoice()
		{
			LowerLimbBuild light = NewBuild("KD", 70.0, 2);
			// At 70 kg and mobility 2, both light items are offered. At 80 kg both vanish, and the
			// chosen K_LIGHT is cleared, leaving the build Incomplete.
			light.RefreshAll();
			Assert.Contains("K_LIGHT", Offered(light.KneeComponentStatus));
			Assert.Contains("F_LIGHT", Offered(light.FootComponentStatus));
			Choose(light, light.KneeComponentStatus, "K_LIGHT");

			light.PatientWeight = 80.0;
			light.RefreshAll();
			Assert.DoesNotContain("K_LIGHT", Offered(light.KneeComponentStatus));
			Assert.DoesNotContain("F_LIGHT", Offered(light.FootComponentStatus));
			Assert.Null(light.KneeComponentStatus.CurrentAssembly);
			Assert.Equal(IncompatibilityCause.Incomplete, light.CheckComponentIncompatibilities());
		}

		[Fact]
		public void Mobility_OutOfRange_IsNotOffered()
		{
			LowerLimbBuild build = NewBuild("TF", 70.0, 2);
			build.RefreshAll();
			// At mobility 2 three knees are offered. At mobility 3 K_LIGHT drops out, and the
			// others keep their order.
			Assert.Equal(new[] { "K_STD", "K_LIGHT", "K_MISMATCH" }, Offered(build.KneeComponentStatus));

			build.PatientMobility = 3;
			build.RefreshAll();
			Assert.Equal(new[] { "K_STD", "K_MISMATCH" }, Offered(build.KneeComponentStatus));
		}

		[Fact]
		public void ConnectionMismatch_DropsTheEarlierChoice_OrIsReportedAndShownInTheWorking()
		{
			// KD: the foot's alignment does not suit the knee; the later choice wins.
			LowerLimbBuild kd = NewBuild("KD", 80.0, 3);
			kd.RefreshAll();
			Choose(kd, kd.KneeComponentStatus, "K_STD");
			// F_MISMATCH stays on offer but carries the physicalKnee grey flag. Choosing it anyway
			// clears the knee, because incompatible items are deselected by default.
			Assert.Equal(new[] { "F_STD", "F_MISMATCH" }, Offered(kd.FootComponentStatus));
			Assert.True(Greyed(kd.FootComponentStatus, "F_MISMATCH", "esGreyed-physicalKnee"));
			Choose(kd, kd.FootComponentStatus, "F_MISMATCH");
			Assert.Null(kd.KneeComponentStatus.CurrentAssembly);
			Assert.Equal(IncompatibilityCause.Incomplete, kd.CheckComponentIncompatibilities());

			// Kept together, the pair reports its cause.
			kd.DeselectIncompatibleItems = false;
			// With deselection off, choosing the knee again keeps the foot. The clash is then
			// reported as Physical, and ShowWorking names the foot and its connector.
			Choose(kd, kd.KneeComponentStatus, "K_STD");
			Assert.Equal(IncompatibilityCause.Physical, kd.CheckComponentIncompatibilities());
			Assert.Contains("FootAssemblies\t[F_MISMATCH]", kd.ShowWorking());
			Assert.Contains("Up: incompatible_y", kd.ShowWorking());

			// HD: the knee's up connector does not mate with the hip's down connector.
			LowerLimbBuild hd = NewBuild("HD", 80.0, 3);
			// Deselection is turned off before any choice, so the greyed knee can stay beside the
			// hip.
			hd.DeselectIncompatibleItems = false;
			hd.RefreshAll();
			Choose(hd, hd.HipComponentStatus, "H_STD");
			// Here the knee's own flag is the general esGreyed-physical, not the knee-specific
			// one.
			Assert.True(Greyed(hd.KneeComponentStatus, "K_MISMATCH", "esGreyed-physical"));
			Choose(hd, hd.KneeComponentStatus, "K_MISMATCH");
			Assert.Equal(IncompatibilityCause.Physical, hd.CheckComponentIncompatibilities());
			Assert.Contains("Up: incompatible_y\tDown: pyramid_m", hd.ShowWorking());

			// TT has no alignment filter: the chain itself breaks.
			LowerLimbBuild tt = NewBuild("TT", 80.0, 3);
			tt.RefreshAll();
			Choose(tt, tt.SocketAdapterComponentStatus, "SA_STD");
			// F_MISMATCH is accepted without greying. The result is Incomplete rather than
			// Physical, and the chain does not connect.
			Choose(tt, tt.FootComponentStatus, "F_MISMATCH");
			Assert.Equal(IncompatibilityCause.Incomplete, tt.CheckComponentIncompatibilities());
			Assert.False(tt.BuildConnectsCompletely);
		}

		[Fact]
		public void OutOfClearance_GreysTheFoot_AndOffersNoTube()
		{
			// Socket adapter 20 + foot 70 need 90 mm; 60 mm (+15 tolerance) are available.
			LowerLimbBuild build = NewBuild("TT", 80.0, 3);
			build.BKAvailableClearance = 60;
			// Deselection is off, so the greyed foot can still be chosen and the clearance cause
			// reported.
			build.DeselectIncompatibleItems = false;
			build.RefreshAll();
			Choose(build, build.SocketAdapterComponentStatus, "SA_STD");
			Assert.True(Greyed(build.FootComponentStatus, "F_STD", "esGreyed-clearance"));

			Choose(build, build.FootComponentStatus, "F_STD");
			// Once the foot fills more than the room available, no tube length fits, so none is
			// offered.
			Assert.Empty(build.StructuralBKComponentStatus.Filtered);
			Assert.Equal(IncompatibilityCause.Clearance, build.CheckComponentIncompatibilities());

			// With room for the tube (90 + 50..300) it is offered and nothing is greyed.
			build.BKAvailableClearance = 200;
			build.RefreshAll();
			// Raising the clearance alone needs only a refresh to clear the grey flag and offer
			// the tube.
			Assert.False(Greyed(build.FootComponentStatus, "F_STD", "esGreyed-clearance"));
			Assert.Equal(new[] { "S_TUBE" }, Offered(build.StructuralBKComponentStatus));
			Assert.Equal(IncompatibilityCause.None, build.CheckComponentIncompatibilities());
		}

		[Fact]
		public void UserFilter_GreysWhatItLeavesOut_WithoutRefusingTheBuild()
		{
			LowerLimbBuild build = NewBuild("TT", 80.0, 3);
			build.RefreshAll();
			Choose(build, build.SocketAdapterComponentStatus, "SA_STD");
			Choose(build, build.FootComponentStatus, "F_STD");

			PropertyValueCollection criteria = new PropertyValueCollection();
			// The criterion material "titan", in group "material", is marked required for the
			// foot.
			criteria.Add("material", "titan").groupName = "material";
			PropertyValueCollection required = new PropertyValueCollection();
			required.Add("material");
			build.FootComponentStatus.UserFilterRequiredProperties = required;
			build.FootComponentStatus.UserFilterCriteria = criteria;
			build.RefreshAll();

			// The item left out by the filter is still offered but greyed, now listed after
			// F_MISMATCH. The current choice stays, and the build still reports None.
			Assert.Equal(new[] { "F_MISMATCH", "F_STD" }, Offered(build.FootComponentStatus));
			Assert.True(Greyed(build.FootComponentStatus, "F_STD", "esGreyed-userFilter"));
			Assert.False(Greyed(build.FootComponentStatus, "F_MISMATCH", "esGreyed-userFilter"));
			Assert.Equal("F_STD", NameOf(build.FootComponentStatus.CurrentAssembly));
			Assert.Equal(IncompatibilityCause.None, build.CheckComponentIncompatibilities());
		}
		#endregion

		#region Loader
		[Theory]
		[InlineData("TF", "SA_STD,S_AK,K_STD,S_TUBE,F_STD")]
		[InlineData("HD", "H_STD,K_STD,S_TUBE,F_STD")]
		public void Loader_RestoresTheSelections_AlsoThroughAFile(string level, string selections)
		{
			LowerLimbBuild build = NewBuild(level, 80.0, 3);
			build.RefreshAll();
			// Chooses the first offered item of each component in choice order, as in the defaults
			// test.
			foreach (ComponentStatus component in ChoiceOrder(build))
				Choose(build, component, NameOf((OBAssembly)component.Filtered[0]));
			Assert.Equal(selections, Selected(build));

			DataBlob blob = new DataBlob();
			Assert.True(NewLoader(blob, build).SaveLimbBuildToBlob());
			// A fixed name per level, deleted only after both restores have run.
			string file = Path.Combine(Path.GetTempPath(), "LimbBuildTests-" + level + ".xml");
			blob.Save(file);

			// Restores twice: once from the blob in memory and once from the blob read back from
			// the file.
			foreach (DataBlob saved in new DataBlob[] { blob, DataBlob.Open(file) })
			{
				// Created with weight 0 and mobility 0, so reading back 80 and 3 shows that the
				// loader restored them.
				LowerLimbBuild restored = NewBuild(level, 0.0, 0);
				NewLoader(saved, restored).LoadLimbBuildFromBlob();
				// A refresh after loading rebuilds the offered lists with the restored patient
				// data before the selections are compared.
				restored.RefreshAll();
				Assert.Equal(80.0, restored.PatientWeight);
				Assert.Equal(3, restored.PatientMobility);
				Assert.Equal(26, restored.FootSize);
				Assert.Equal(selections, Selected(restored));
				Assert.True(restored.BuildConnectsCompletely);
			}
			File.Delete(file);
		}

		private static LowerLimbBuildLoader NewLoader(DataBlob blob, LowerLimbBuild build)
		{
			// An HD build needs its own loader. Every other level uses the base loader.
			if (build is HDLimbBuild)
				return new HDLimbBuildLoader(blob, (HDLimbBuild)build);
			return new LowerLimbBuildLoader(blob, build);
		}
		#endregion
	}
}
