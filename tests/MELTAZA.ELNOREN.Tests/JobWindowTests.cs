/*
 * Defines probe editors for a job type "Probe" that log every lifecycle call into one static list,
 * then checks the order in which JobWindow calls them. Only the two classes marked
 * LoadableEditor(true) are expected as editors, in declaration order. The tests cover a new job,
 * tab switches, saving and reopening, refusing to save while invalid, and rebuilding the tabs. The
 * log and the reported status are static and shared by every probe instance. The test class
 * constructor resets them before each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// Editors of a job type "Probe" that write down each call the window makes.
	/// </summary>
	public class ProbeEditor : Editors.Editor2
	{
		/// <summary>
		/// Static, so calls from whatever instances the window creates land in one list. Entries
		/// look like "ESSpecificationProbe.Initialise".
		/// </summary>
		public static List<string> Calls = new List<string>();
		/// <summary>
		/// Every probe returns this same status from ControlValuesValid.
		/// </summary>
		public static ValidStatus StatusToReport = ValidStatus.Valid;

		private void Log(string call)
		{
			Calls.Add(MyName + "." + call);
		}

		/// <summary>
		/// These three overrides log and then keep the base behaviour. The overrides below only
		/// log, so base work such as reading controls is skipped.
		/// </summary>
		public override bool SetDataBlob(IDataAccessible whichDataBlob) { Log("SetDataBlob"); return base.SetDataBlob(whichDataBlob); }
		public override bool Initialise() { Log("Initialise"); return base.Initialise(); }
		public override bool CompleteJobInitialisation() { Log("CompleteJobInitialisation"); return base.CompleteJobInitialisation(); }
		public override bool JobDataToControlValues() { Log("JobDataToControlValues"); return true; }
		public override void BecomeActive() { Log("BecomeActive"); }
		public override void BecomeInactive() { Log("BecomeInactive"); }
		public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
		{
			Log("ControlValuesValid");
			if (StatusToReport != ValidStatus.Valid)
			{
				// Adds one invalid element named after the editor whenever the status is anything
				// but Valid.
				controls.AddInvalidElement(MyName + " is wrong");
				// The probe reports its problems itself, so the window shows no dialog.
				controls.PreventWarningDialog = true;
			}
			return StatusToReport;
		}
		/// <summary>
		/// Writes "saved" under the editor's own name. The save-and-open test reads this back to
		/// prove the values went through the file.
		/// </summary>
		public override bool ControlValuesToJobData() { Log("ControlValuesToJobData"); return SetJobValue(MyName, "saved"); }
		public override void PrepareForSave() { Log("PrepareForSave"); }
		public override bool PrepareForClose() { Log("PrepareForClose"); return true; }

		/// <summary>
		/// Raises the tab switch event the way a user's request would, so tests can switch tabs
		/// without clicking.
		/// </summary>
		public void RequestTab(string tabName)
		{
			OnTabSwitchRequest(new TabSwitchRequestedEventArgs(tabName));
		}
	}

	[LoadableEditor(true)]
	public class ESSpecificationProbe : ProbeEditor
	{
	}

	[LoadableEditor(true)]
	public class ProbeComponentSelectionEditor : ProbeEditor
	{
	}

	/// <summary>Not loadable: the window must leave it out.</summary>
	[LoadableEditor(false)]
	public class ProbeOrderEditor : ProbeEditor
	{
	}

	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so each test has its
	/// own window.
	/// </summary>
	public class JobWindowTests : IDisposable
	{
		private JobWindow window = new JobWindow();

		/// <summary>
		/// The static log and status outlive each test, so they are reset here.
		/// </summary>
		public JobWindowTests()
		{
			ProbeEditor.Calls.Clear();
			ProbeEditor.StatusToReport = ValidStatus.Valid;
		}

		public void Dispose()
		{
			window.Dispose();
		}

		[Fact]
		public void NewJob_DrivesEachLoadableEditorThroughItsLifecycleInOrder()
		{
			window.NewJob("Probe");

			Assert.Equal(new string[] { "ESSpecificationProbe", "ProbeComponentSelectionEditor" }, window.Editors.Select(e => e.MyName));
			// Every editor gets Initialise then SetDataBlob, one editor after the other. Only then
			// does CompleteJobInitialisation run for all of them, then JobDataToControlValues for
			// all. Only the first editor becomes active.
			Assert.Equal(new string[] {
				"ESSpecificationProbe.Initialise", "ESSpecificationProbe.SetDataBlob",
				"ProbeComponentSelectionEditor.Initialise", "ProbeComponentSelectionEditor.SetDataBlob",
				"ESSpecificationProbe.CompleteJobInitialisation", "ProbeComponentSelectionEditor.CompleteJobInitialisation",
				"ESSpecificationProbe.JobDataToControlValues", "ProbeComponentSelectionEditor.JobDataToControlValues",
				"ESSpecificationProbe.BecomeActive" }, ProbeEditor.Calls);
			Assert.Equal("Probe", window.JobBlob.GetJobValue("JobType"));
		}

		[Fact]
		public void TabSwitch_LeavesTheOldEditorBeforeTheNewOneBecomesActive()
		{
			window.NewJob("Probe");
			// Cleared so only the calls made by the tab switches are compared.
			ProbeEditor.Calls.Clear();

			((ProbeEditor)window.Editors[0]).RequestTab("Components");
			((ProbeEditor)window.Editors[1]).RequestTab("Specification");

			// The tab left takes its values into the job, the tab reached reads the job again.
			Assert.Equal(new string[] {
				"ESSpecificationProbe.ControlValuesToJobData", "ESSpecificationProbe.BecomeInactive",
				"ProbeComponentSelectionEditor.JobDataToControlValues", "ProbeComponentSelectionEditor.BecomeActive",
				"ProbeComponentSelectionEditor.ControlValuesToJobData", "ProbeComponentSelectionEditor.BecomeInactive",
				"ESSpecificationProbe.JobDataToControlValues", "ESSpecificationProbe.BecomeActive" }, ProbeEditor.Calls);
			Assert.Same(window.Editors[0], window.ActiveEditor);
		}

		[Fact]
		public void SaveJob_ValidatesThenTakesTheValuesThenPrepares_AndOpenBringsThemBack()
		{
			window.NewJob("Probe");
			ProbeEditor.Calls.Clear();
			// GetTempFileName creates an empty file, which SaveJob then overwrites.
			string file = Path.GetTempFileName();

			Assert.True(window.SaveJob(file));
			// Validation runs for all editors before any values are taken, so one invalid editor
			// stops the save before any job data changes.
			Assert.Equal(new string[] {
				"ESSpecificationProbe.ControlValuesValid", "ProbeComponentSelectionEditor.ControlValuesValid",
				"ESSpecificationProbe.ControlValuesToJobData", "ProbeComponentSelectionEditor.ControlValuesToJobData",
				"ESSpecificationProbe.PrepareForSave", "ProbeComponentSelectionEditor.PrepareForSave" }, ProbeEditor.Calls);

			ProbeEditor.Calls.Clear();
			window.OpenJob(file);
			File.Delete(file);

			// Opening over a job already shown first asks the active editor to close.
			Assert.Equal("ESSpecificationProbe.PrepareForClose", ProbeEditor.Calls[0]);
			Assert.Equal("saved", window.JobBlob.GetJobValue("ESSpecificationProbe"));
			Assert.Equal("Probe", window.JobBlob.GetJobValue("jobtype"));
			Assert.Equal(2, window.Editors.Count);
		}

		[Fact]
		public void SaveJob_WritesNothingWhileAnEditorReportsAnInvalidValue()
		{
			window.NewJob("Probe");
			ProbeEditor.StatusToReport = ValidStatus.Invalid;
			// A fresh name that does not exist yet, so File.Exists afterwards proves the refused
			// save wrote nothing.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".job");
			ProbeEditor.Calls.Clear();

			// The probe sets PreventWarningDialog, so no modal dialog blocks the test here.
			Assert.False(window.SaveJob(file));

			Assert.False(File.Exists(file));
			Assert.DoesNotContain("ESSpecificationProbe.ControlValuesToJobData", ProbeEditor.Calls);
		}

		[Fact]
		public void NewJob_ReplacesTheTabsOfTheJobShown_WhileTheFocusIsInOne()
		{
			// The window is shown so that Focus can really place the focus in the text box inside
			// the first tab.
			window.Show();
			window.NewJob("Probe");
			TextBox box = new TextBox();
			((Control)window.Editors[0]).Controls.Add(box);
			box.Focus();

			window.NewJob("Probe");

			// The single TabControl must hold one page per new editor, in order, with each page's
			// Tag set to its editor. The first page is selected.
			TabControl tabs = window.Controls.OfType<TabControl>().Single();
			Assert.Equal(window.Editors, tabs.TabPages.Cast<TabPage>().Select(page => page.Tag));
			Assert.Same(window.Editors[0], tabs.SelectedTab.Tag);
		}

		[Fact]
		public void GetCombinedStatus_KeepsTheWorseStatus()
		{
			// The two cases checked: Invalid outranks Valid, and ValidWithWarning outranks Valid.
			Assert.Equal(ValidStatus.Invalid, Editors.Editor2.GetCombinedStatus(ValidStatus.Invalid, ValidStatus.Valid));
			Assert.Equal(ValidStatus.ValidWithWarning, Editors.Editor2.GetCombinedStatus(ValidStatus.Valid, ValidStatus.ValidWithWarning));
		}
	}
}
