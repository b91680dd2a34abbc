using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The component selection tabs (*ComponentSelectionEditor) in the job window over the
	/// shipped catalogue (data/LLProstheticsConfig.sql) and filter questions
	/// (data/LLProstheticsQA.sql): reached from the specification tab as the user reaches them,
	/// their rows, the marks on the rows' items, the material dialog and the job saved and opened.
	/// </summary>
	public class ComponentEditorTests
	{
		#region Helpers
		/// <summary>
		/// Opens a new job of a type and enters the patient data as the user does: on the
		/// specification tab, which hands it on when it is left for the components tab. The data
		/// (mobility 3, 80 kg, foot size 26, heel height 10, and the heights given as "key=value"
		/// that the clearances come from) is put into the job while the components tab is shown,
		/// so that the specification tab shows it when it is reached again.
		/// </summary>
		private static LLComponentEditor OpenComponents(JobWindow window, string jobType, params string[] heights)
		{
			window.NewJob(jobType);
			IEditor specification = window.Editors[0];
			LLComponentEditor editor = (LLComponentEditor)window.Editors.Single(e => e is LLComponentEditor);
			Assert.NotSame(specification, editor);
			window.ActivateEditor(editor);
			DataBlob blob = window.JobBlob;
			blob.SetJobValue("PatientMobility", 3, Category.Job, "test");
			blob.SetJobValue("PatientWeight", 80.0, Category.Job, "test");
			blob.SetJobValue("FootSize", 26, Category.Job, "test");
			blob.SetJobValue("HeelHeight", 10, Category.Job, "test");
			foreach (string height in heights)
				blob.SetJobValue(height.Split('=')[0], Convert.ToInt32(height.Split('=')[1]), Category.Job, "test");
			window.ActivateEditor(specification);
			window.ActivateEditor(editor);
			return editor;
		}

		private static OBRowSelector Row(Control editor, string name)
		{
			return (OBRowSelector)editor.Controls.Find(name, true).Single();
		}

		private static OBRowSelectorItem Item(OBRowSelector row, string key)
		{
			return row.Single(i => key.Equals(i.Key));
		}

		/// <summary>The keys of a row's items, groups followed by their members.</summary>
		private static string Keys(OBRowSelector row)
		{
			return String.Join(",", row.Select(i => Convert.ToString(i.Key)).ToArray());
		}

		/// <summary>The keys of the status icons on an item (kept internal to the row).</summary>
		private static List<string> Icons(OBRowSelectorItem item)
		{
			PropertyInfo property = typeof(OBRowSelectorItem).GetProperty("StatusIcons", BindingFlags.Instance | BindingFlags.NonPublic);
			List<string> keys = new List<string>();
			foreach (object icon in (IEnumerable)property.GetValue(item, null))
				keys.Add((string)icon.GetType().GetField("Key").GetValue(icon));
			return keys;
		}

		private static IEnumerable<Control> AllControls(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in AllControls(child))
					yield return grandChild;
			}
		}

		/// <summary>The user's click on an item of a row.</summary>
		private static void Choose(Control editor, string rowName, string key)
		{
			Assert.NotNull(Row(editor, rowName).SelectItem(key));
		}

		/// <summary>The rows of a type from hip to foot, and the item the user picks in each, in the order picked.</summary>
		/// The heights are those the clearances come from, chosen so that the picks fit: TT 400 - 150
		/// below the socket; TF 400 below the knee (MTP 380 + 20) and 150 above it; KD 400; HD 400
		/// below the knee and 105 above it for the hip (100) and the knee centre (10); Symes and
		/// Chopart 100 from the distal end to the floor.
		public static IEnumerable<object[]> Builds()
		{
			yield return new object[] { "TT", "obRowSocketAdapter=SA_STD;obRowFoot=F_STD;obRowBKStructural=S_TUBE", "MTPHeight=400;MTPToDistalEnd=150" };
			yield return new object[] { "TF", "obRowSocketAdapter=SA_STD;obRowKnee=K_STD;obRowFoot=F_STD;obRowAKStructural=S_AK;obRowBKStructural=S_TUBE", "IschiiHeight=550;MTPHeight=380" };
			yield return new object[] { "KD", "obRowKnee=K_STD;obRowFoot=F_STD;obRowBKStructural=S_TUBE", "IschiiHeight=400" };
			yield return new object[] { "HD", "obRowHip=H_STD;obRowKnee=K_STD;obRowFoot=F_STD;obRowBKStructural=S_TUBE", "IschiiHeight=505;MTPHeight=380" };
			yield return new object[] { "Symes", "obRowSocketAdapter=SA_STD;obRowFoot=F_STD", "DEtoFloor=100" };
			yield return new object[] { "Chopart", "obRowFoot=F_STD", "DEtoFloor=100" };
		}

		private static string[] Heights(string heights)
		{
			return heights.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static string[][] Picks(string picks)
		{
			return picks.Split(';').Select(p => p.Split('=')).ToArray();
		}
		#endregion

		#region Through the job window
		/// <summary>
		/// The components tab of each type reads the specification's mobility and weight, fills
		/// its rows from the catalogue, and keeps its build in the state value the order tab reads.
		/// Choosing an item in each row completes the build.
		/// </summary>
		[Theory]
		[MemberData(nameof(Builds))]
		public void ComponentsTab_FillsItsRowsFromTheCatalogue_AndTheChoicesCompleteTheBuild(string jobType, string picks, string heights)
		{
			using (JobWindow window = new JobWindow())
			{
				LLComponentEditor editor = OpenComponents(window, jobType, Heights(heights));

				Assert.Equal(jobType + "ComponentSelectionEditor", editor.GetType().Name);
				Assert.Equal(80.0, Convert.ToDouble(window.JobBlob.GetJobValue("PatientWeight")));
				// Mobility 3 and 80 kg leave out the light knee and foot (MaxWeight 75).
				Assert.Equal("F_STD,F_MISMATCH", Keys(Row(editor, "obRowFoot")));
				// TF sorts the stainless steel knee before the aluminium one; KD keeps the catalogue's
				// order, and HD's lie either side of its separator.
				if (jobType == "TF" || jobType == "KD" || jobType == "HD")
					Assert.Equal(jobType == "TF" ? "K_MISMATCH,K_STD" : "K_STD,K_MISMATCH", Keys(Row(editor, "obRowKnee")));
				Assert.True(window.JobBlob.StateValueExists(jobType + "LimbBuild"));

				foreach (string[] pick in Picks(picks))
					Choose(editor, pick[0], pick[1]);
				foreach (string[] pick in Picks(picks))
					Assert.Equal(pick[1], Row(editor, pick[0]).SelectedItem.Key);
				Assert.Equal(ValidStatus.Valid, editor.ControlValuesValid(new InvalidElementCollection()));
				Assert.Equal(ValidStatus.Valid, editor.JobDataValid(new InvalidElementCollection()));
			}
		}

		/// <summary>
		/// The choices go into the job (ControlValuesToJobData through the loader), and come back
		/// into the rows when the job is written and opened in the window again. (The window's
		/// own save also asks the specification tab, which wants more than these tests enter.)
		/// </summary>
		[Theory]
		[MemberData(nameof(Builds))]
		public void SaveAndOpen_BringsTheSameSelectionsBackIntoTheRows(string jobType, string picks, string heights)
		{
			using (JobWindow window = new JobWindow())
			{
				LLComponentEditor editor = OpenComponents(window, jobType, Heights(heights));
				foreach (string[] pick in Picks(picks))
					Choose(editor, pick[0], pick[1]);

				Assert.True(editor.ControlValuesToJobData());
				string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".job");
				window.JobBlob.Save(file);
				window.OpenJob(file);
				File.Delete(file);

				Assert.Equal("F_STD", window.JobBlob.GetJobValue("Foot", "", "Component Selection", "Components"));
				LLComponentEditor opened = (LLComponentEditor)window.Editors.Single(e => e is LLComponentEditor);
				Assert.NotSame(editor, opened);
				window.ActivateEditor(opened);
				foreach (string[] pick in Picks(picks))
					Assert.Equal(pick[1], Row(opened, pick[0]).SelectedItem == null ? null : Row(opened, pick[0]).SelectedItem.Key);
				Assert.Equal(80.0, Convert.ToDouble(window.JobBlob.GetJobValue("PatientWeight")));
			}
		}

		[Fact]
		public void SpecificationTab_HandsItsQAEngineToTheComponentsTab()
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("TF");
				Assert.True(window.JobBlob.StateValueExists("qaEngine"));
				OpenComponents(window, "TF");
				Assert.NotNull(window.JobBlob.GetStateValue("qaEngine") as QAEngine);
			}
		}

		/// <summary>
		/// Reached without the patient's mobility and weight, the tab covers its rows with a warning;
		/// given them, the tab shows its rows again when it is reached next.
		/// </summary>
		[Fact]
		public void PatientDataWarning_GoesOnceTheMobilityAndWeightAreGiven()
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("TF");
				LLComponentEditor editor = (LLComponentEditor)window.Editors.Single(e => e is LLComponentEditor);
				window.ActivateEditor(editor);
				Assert.Single(AllControls(editor).OfType<TabModalWarning>());

				window.JobBlob.SetJobValue("PatientMobility", 3, Category.Job, "test");
				window.JobBlob.SetJobValue("PatientWeight", 80.0, Category.Job, "test");
				window.ActivateEditor(window.Editors[0]);
				window.ActivateEditor(editor);

				Assert.Empty(AllControls(editor).OfType<TabModalWarning>());
			}
		}
		#endregion

		#region Marks on the rows
		/// <summary>
		/// The row populators grey what the other rows' choices rule out: after the hydraulic knee
		/// the titanium foot, whose alignment does not suit it, with the reason in its tooltip.
		/// </summary>
		[Fact]
		public void Rows_GreyWhatTheOtherChoicesRuleOut()
		{
			using (JobWindow window = new JobWindow())
			{
				LLComponentEditor editor = OpenComponents(window, "KD");
				OBRowSelector feet = Row(editor, "obRowFoot");
				Assert.False(Item(feet, "F_MISMATCH").Greyed);

				Choose(editor, "obRowKnee", "K_STD");

				Assert.True(Item(feet, "F_MISMATCH").Greyed);
				Assert.Contains("functionallyIncompatible", Icons(Item(feet, "F_MISMATCH")));
				Assert.NotEqual("", Item(feet, "F_MISMATCH").TooltipWarning);
				Assert.False(Item(feet, "F_STD").Greyed);
			}
		}

		/// <summary>
		/// TT with 60 mm between the MTP height and the distal end (400 - 340): after the socket
		/// adapter (20) the standard foot (70) no longer fits and carries the clearance mark.
		/// </summary>
		[Fact]
		public void Clearance_MarksTheItemsThatDoNotFit()
		{
			using (JobWindow window = new JobWindow())
			{
				LLComponentEditor editor = OpenComponents(window, "TT", "MTPHeight=400", "MTPToDistalEnd=340");

				Choose(editor, "obRowSocketAdapter", "SA_STD");

				OBRowSelectorItem foot = Item(Row(editor, "obRowFoot"), "F_STD");
				Assert.Contains("clearanceRestricted", Icons(foot));
				Assert.True(foot.Greyed);
			}
			using (JobWindow window = new JobWindow())
			{
				LLComponentEditor editor = OpenComponents(window, "TT", "MTPHeight=400", "MTPToDistalEnd=150");
				Choose(editor, "obRowSocketAdapter", "SA_STD");
				Assert.DoesNotContain("clearanceRestricted", Icons(Item(Row(editor, "obRowFoot"), "F_STD")));
			}
		}

		/// <summary>
		/// Ticking titanium in the foot filter greys the carbon foot and ticks the titanium one;
		/// the filter's answers go into the job with it.
		/// </summary>
		[Fact]
		public void UserFilter_GreysWhatItLeavesOut_AndTicksWhatItKeeps()
		{
			using (JobWindow window = new JobWindow())
			{
				LLComponentEditor editor = OpenComponents(window, "TF");
				Interrogator filter = (Interrogator)editor.Controls.Find("itrFootFilter", true).Single();

				filter.SetControlValue("footMaterial:0:titan", true);

				OBRowSelector feet = Row(editor, "obRowFoot");
				Assert.True(Item(feet, "F_STD").Greyed);
				Assert.False(Item(feet, "F_MISMATCH").Greyed);
				Assert.Contains("filteredInByUser", Icons(Item(feet, "F_MISMATCH")));
				// Greying by the user's filter alone leaves the tab complete once the build connects.
				Assert.True(editor.ControlValuesToJobData());
			}
		}
		#endregion

		#region Material preferences
		/// <summary>
		/// Tools, Material Preferences in the window's menu, with the TF tab shown, puts the knee
		/// of the preferred material first: titanium, stainless steel and aluminium come in that
		/// order until aluminium is preferred.
		/// </summary>
		[Fact]
		public void MaterialPreferences_PutThePreferredMaterialFirstInTheRows()
		{
			using (JobWindow window = new JobWindow())
			using (Timer user = new Timer())
			{
				LLComponentEditor editor = OpenComponents(window, "TF");
				Choose(editor, "obRowSocketAdapter", "SA_STD");
				OBRowSelector knees = Row(editor, "obRowKnee");
				Assert.Equal("K_MISMATCH,K_STD", Keys(knees));

				user.Interval = 100;
				user.Tick += delegate
				{
					InterrogatorDialog dialog = Application.OpenForms.OfType<InterrogatorDialog>().SingleOrDefault();
					if (dialog == null || !dialog.Visible)
						return;
					user.Stop();
					dialog.MainInterrogator.SetControlValue("alu", true);
					dialog.AcceptButton.PerformClick();
				};
				user.Start();
				ToolStripMenuItem tools = (ToolStripMenuItem)window.MainMenuStrip.Items["extras"];
				tools.DropDownItems["mnuToolsMaterialPrefs"].PerformClick();

				Assert.Equal("K_STD,K_MISMATCH", Keys(knees));
			}
		}
		#endregion

		#region Material dialog
		/// <summary>
		/// A click on the TT socket adapter of mixed material opens the material dialog over the
		/// adapters sharing its base article 4R8, as the editor opens it; the dialog lists their
		/// articles by display level, and picking the aluminium adapter and OK sets its assembly in
		/// the row and the build.
		/// </summary>
		[Fact]
		public void MaterialDialog_ListsTheAlternatives_AndOKSetsThePickedOne()
		{
			using (JobWindow window = new JobWindow())
			using (Timer user = new Timer())
			{
				LLComponentEditor editor = OpenComponents(window, "TT");
				OBRowSelector adapters = Row(editor, "obRowSocketAdapter");
				string listed = null;
				bool shownWhole = false;
				user.Interval = 100;
				user.Tick += delegate
				{
					AssemblyMaterialDialog dialog = Application.OpenForms.OfType<AssemblyMaterialDialog>().SingleOrDefault();
					if (dialog == null || !dialog.Visible)
						return;
					user.Stop();
					// Each row lies wholly within the panel that holds it, so the user sees it.
					shownWhole = AllControls(dialog).OfType<OBRowSelector>().All(r => r.Parent.ClientRectangle.Contains(r.Bounds));
					listed = String.Join(";", AllControls(dialog).OfType<OBRowSelector>().Select(r => String.Join(",", r.Select(i => (string)i.Key).OrderBy(k => k).ToArray())).ToArray());
					OBRowSelector articles = AllControls(dialog).OfType<OBRowSelector>().FirstOrDefault(r => r.Any(i => "4R82".Equals(i.Key)));
					if (articles != null)
						articles.SelectItem("4R82");
					((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
				};
				user.Start();
				typeof(OBRowSelector).GetMethod("HandleItemClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(adapters, new object[] { Item(adapters, "SA_MIX_TI") });

				Assert.Equal("4R81,4R82;4R85", listed);
				Assert.True(shownWhole);
				Assert.Equal("SA_MIX_AL", adapters.SelectedItem.Key);
				Assert.Equal("SA_MIX_AL", ((LowerLimbBuild)window.JobBlob.GetStateValue("TTLimbBuild")).SocketAdapterComponentStatus.CurrentAssembly.AssemblyProperties["name"].firstValue);
			}
		}
		#endregion
	}
}
