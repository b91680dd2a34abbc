/*
 * Drives the socket specification editors in two ways: through JobWindow.NewJob, whose first
 * editor is the specification, or through NewEditor, which sets one up the way a host does but
 * lets the test choose the ESMode. The helpers find controls by name across all nesting levels and
 * reach the protected questionnaire handler by reflection. They stand in for a user's click or Tab
 * by invoking the protected OnClick and OnValidating methods. Tests then check the messages
 * gathered by ControlValuesValid, or call ControlValuesToJobData and read what reached the blob.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The socket specification tabs (ESSpecification*) over the shipped catalogue
	/// (data/LLProstheticsConfig.sql) and questionnaire (data/LLProstheticsQA.sql): through the job
	/// window's lifecycle for the types it opens them for, and set up as a host does for TT and for
	/// the B1 mode.
	/// </summary>
	public class ESSpecificationTests
	{
		#region Helpers
		/// <summary>The patient mobility and weight controls of a specification editor.</summary>
		private static NumericUpDown Mobility(Control editor)
		{
			// Find searches nested controls too; Single throws when the name is missing or occurs
			// twice, so a renamed control fails the test here.
			return (NumericUpDown)editor.Controls.Find("udPatientMobility", true).Single();
		}

		private static TextBox Weight(Control editor)
		{
			return (TextBox)editor.Controls.Find("txtPatientWeight", true).Single();
		}

		/// <summary>The editor's questionnaire handler (a protected property of ESSpecification).</summary>
		private static ESSpecificationHandler Handler(ESSpecification editor)
		{
			// NonPublic is needed because the property is protected; without it GetProperty
			// returns null and GetValue throws.
			PropertyInfo property = typeof(ESSpecification).GetProperty("ESSpecificationHandler", BindingFlags.Instance | BindingFlags.NonPublic);
			return (ESSpecificationHandler)property.GetValue(editor, null);
		}

		/// <summary>
		/// A specification editor set up as the job window sets one up, but initialised in a mode
		/// of the host's choosing, as the spec containers do.
		/// </summary>
		private static T NewEditor<T>(ESMode mode, DataBlob blob) where T : ESSpecification, new()
		{
			// The order follows the job window's setup: settings and database defaults first, then
			// Initialise in the chosen mode, then the blob, then completing initialisation, and
			// finally loading the blob's values into the controls.
			T editor = new T();
			ApplicationSettings settings = new ApplicationSettings(typeof(JobWindow).Assembly.GetName());
			editor.Language = "en";
			editor.CountryID = "DE";
			editor.CommonAppSettings = settings;
			editor.SetDatabaseDefaults("localhost", String.Empty, String.Empty);
			Assert.True(editor.Initialise(mode));
			editor.SetDataBlob(blob);
			editor.CompleteJobInitialisation();
			editor.JobDataToControlValues();
			return editor;
		}

		/// <summary>
		/// Clicks what a user clicking the middle of the control would hit: the control found
		/// from the window down through each level's topmost visible child at that point.
		/// </summary>
		private static Control ClickAt(Form window, Control target)
		{
			Control hit = window;
			// The centre of the target is mapped through screen coordinates into the window's
			// client coordinates.
			Point point = window.PointToClient(target.PointToScreen(new Point(target.Width / 2, target.Height / 2)));
			// Each pass moves one level down, converts the point into the child's coordinates, and
			// stops when no child lies under the point, so hit ends as the deepest control there.
			for (Control child = hit.GetChildAtPoint(point); child != null; child = hit.GetChildAtPoint(point))
			{
				point = child.PointToClient(hit.PointToScreen(point));
				hit = child;
			}
			// OnClick is protected, so it is called by reflection; the click goes to whatever
			// covers the target, which the KD test checks by comparing the result with the target.
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hit, new object[] { EventArgs.Empty });
			return hit;
		}

		private static DataBlob NewBlob(string jobType)
		{
			DataBlob blob = new DataBlob();
			blob.SetJobValue("JobType", jobType, Category.Job, "test");
			return blob;
		}
		#endregion

		[Theory]
		[InlineData("TF")]
		[InlineData("KD")]
		[InlineData("HD")]
		[InlineData("Symes")]
		[InlineData("Chopart")]
		public void NewJob_ShowsTheSpecificationTab_AndTakesMobilityAndWeightIntoTheJob(string jobType)
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob(jobType);

				// NewJob puts the specification editor first in Editors, and its MyName is
				// "ESSpecification" followed by the job type.
				ESSpecification editor = (ESSpecification)window.Editors[0];
				Assert.Equal("ESSpecification" + jobType, editor.MyName);
				Assert.NotNull(Handler(editor).SocketQuestioner);

				Mobility(editor).Value = 3;
				Weight(editor).Text = "80";
				InvalidElementCollection invalid = new InvalidElementCollection();
				editor.ControlValuesValid(invalid);
				// Only messages about mobility or weight are checked, since a new job leaves other
				// fields the editor still reports.
				Assert.DoesNotContain(invalid.Messages, m => m.Contains("mobility") || m.Contains("weight"));
				editor.ControlValuesToJobData();

				Assert.Equal(3, Convert.ToInt32(window.JobBlob.GetJobValue("PatientMobility")));
				Assert.Equal(80.0, Convert.ToDouble(window.JobBlob.GetJobValue("PatientWeight")));
			}
		}

		[Theory]
		[InlineData(0, "")]
		[InlineData(2, "")]
		[InlineData(2, "29")]
		[InlineData(2, "151")]
		[InlineData(0, "80")]
		public void ControlValuesValid_ReportsAnEmptyOrOutOfRangeMobilityOrWeight(int mobility, string weight)
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("TF");
				ESSpecification editor = (ESSpecification)window.Editors[0];
				if (mobility > 0)
					Mobility(editor).Value = mobility;
				Weight(editor).Text = weight;

				InvalidElementCollection invalid = new InvalidElementCollection();
				ValidStatus status = editor.ControlValuesValid(invalid);

				Assert.True(status >= ValidStatus.Error);
				Assert.Equal(mobility == 0, invalid.Messages.Contains("Please select a MOBIS mobility value between 1 and 4"));
				bool weightValid = weight.Length > 0 && Convert.ToDouble(weight) >= 30 && Convert.ToDouble(weight) <= 150;
				Assert.Equal(!weightValid, invalid.Messages.Contains("Please specify a valid patient weight"));
			}
		}

		[Fact]
		public void TT_HasAQuestionerForEveryFitting_AndIndividualModeLeavesOutTheDistalCup()
		{
			using (ESSpecificationTT editor = NewEditor<ESSpecificationTT>(ESMode.LEFT, NewBlob("TT")))
			{
				ESSpecificationHandler handler = Handler(editor);
				Assert.NotNull(handler.SocketQuestioner);
				Assert.NotNull(handler.SocketStyleQuestioner);
				Assert.NotNull(handler.LinerQuestioner);
				Assert.NotNull(handler.SockQuestioner);
				Assert.NotNull(handler.DistalCupQuestioner);
				Assert.NotNull(handler.OuterLinerQuestioner);
				Assert.NotNull(handler.SleeveQuestioner);
				Assert.NotNull(handler.ValveQuestioner);
			}
			// In Individual mode the distal cup questioner is not made, but the sock questioner
			// still is.
			using (ESSpecificationTT editor = NewEditor<ESSpecificationTT>(ESMode.Individual, NewBlob("TT")))
			{
				ESSpecificationHandler handler = Handler(editor);
				Assert.Null(handler.DistalCupQuestioner);
				Assert.NotNull(handler.SockQuestioner);
			}
		}

		[Fact]
		public void TF_HasLinerAndValveQuestioners_AndTheLinerAnswersGoIntoTheJob()
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("TF");
				ESSpecification editor = (ESSpecification)window.Editors[0];
				ESSpecificationHandler handler = Handler(editor);

				Assert.NotNull(handler.LinerQuestioner);
				Assert.NotNull(handler.ValveQuestioner);
				// TF makes no sock or distal cup questioner, unlike TT in the LEFT mode.
				Assert.Null(handler.SockQuestioner);
				Assert.Null(handler.DistalCupQuestioner);

				// The user asks for a liner and picks its material, as on the liner handle.
				Interrogator interrogator = ((InterrogatorHandleDialog)editor.Controls.Find("ihLiner", true).Single()).Interrogator;
				// The questioner is refreshed before the answers are set, and the resulting
				// article is read from it before anything reaches the job.
				handler.LinerQuestioner.RefreshForUserSelection();
				interrogator.SetControlValue("requiredByUser", true);
				interrogator.SetControlValue("linerMaterial:0:tpe", true);
				Assert.Equal("LINER_TPE", handler.LinerQuestioner.ResultingArticle["name"].firstValue);

				editor.ControlValuesToJobData();

				// The property answers go to their own package under Component Selection, and the
				// chosen article goes to the Components package.
				Assert.Equal("tpe", window.JobBlob.GetJobValue("linerMaterial", "", "Component Selection", "innerLinerPropertySelections"));
				Assert.Equal("LINER_TPE", window.JobBlob.GetJobValue("innerLiner", "", "Component Selection", "Components"));
			}
		}

		[Fact]
		public void B1Mode_MakesNoStyleQuestioner_AndTheSocketHandleStillOpens()
		{
			using (ESSpecificationTF editor = NewEditor<ESSpecificationTF>(ESMode.B1, NewBlob("TF")))
			{
				ESSpecificationHandler handler = Handler(editor);
				Assert.Null(handler.SocketStyleQuestioner);
				Assert.NotNull(handler.SocketQuestioner);

				SelectionHandleDialog socketHandle = (SelectionHandleDialog)editor.Controls.Find("shDevice", true).Single();
				// Collapsing and then expanding opens the socket handle in B1 mode, where no style
				// questioner exists; the test expects this to run without an exception.
				socketHandle.IsExpanded = false;
				socketHandle.IsExpanded = true;

				Mobility(editor).Value = 2;
				Weight(editor).Text = "70";
				editor.ControlValuesToJobData();
				Assert.Equal(70.0, Convert.ToDouble(editor.MyDataBlob.GetJobValue("PatientWeight")));
			}
		}

		[Fact]
		public void KD_TheDevicePanelsQuestionsAreAnswered_AndItsSocketAndStyleGoIntoTheJob()
		{
			using (JobWindow window = new JobWindow())
			{
				// The window is shown so that its controls have real bounds and screen positions
				// for ClickAt. DoEvents lets the expanded panel be laid out before the clicks.
				window.Show();
				window.NewJob("KD");
				ESSpecification editor = (ESSpecification)window.Editors[0];
				SelectionHandleDialog device = (SelectionHandleDialog)editor.Controls.Find("shDevice", true).Single();
				device.IsExpanded = true;
				Application.DoEvents();

				RadioButton laminate = (RadioButton)device.Controls.Find("socketMaterial:0:laminate", true).Single();
				Assert.Same(laminate, ClickAt(window, laminate));
				// Clicking OK must reach the button itself and collapse the device panel.
				Assert.Equal("OK", ClickAt(window, device.Controls.OfType<Button>().Single(b => b.Text == "OK")).Text);
				Assert.False(device.IsExpanded);

				InvalidElementCollection invalid = new InvalidElementCollection();
				editor.ControlValuesValid(invalid);
				Assert.DoesNotContain("Please select a valid socket style", invalid.Messages);
				Assert.DoesNotContain("Please select a valid socket material", invalid.Messages);
				editor.ControlValuesToJobData();
				// Both the socket chosen by the laminate answer and the default style reach the
				// Components package.
				Assert.Equal("SOCKET_LL_LAMINATE", window.JobBlob.GetJobValue("socket", "", "Component Selection", "Components"));
				Assert.Equal("STYLE_STANDARD", window.JobBlob.GetJobValue("socketStyle", "", "Component Selection", "Components"));
			}
		}

		[Fact]
		public void AMobilityGradeTypedIntoItsBox_CountsWhenTheBoxIsLeft()
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("HD");
				ESSpecification editor = (ESSpecification)window.Editors[0];
				NumericUpDown mobility = Mobility(editor);
				// The user replaces the box's text with a 3 and leaves it with Tab.
				mobility.Controls.OfType<TextBox>().Single().Text = "3";
				// Setting the inner text box alone does not count; the later assertions show the
				// typed 3 is taken once Validating is raised, as leaving the box with Tab does.
				typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mobility, new object[] { new CancelEventArgs() });

				InvalidElementCollection invalid = new InvalidElementCollection();
				editor.ControlValuesValid(invalid);
				Assert.DoesNotContain("Please select a MOBIS mobility value between 1 and 4", invalid.Messages);
				editor.ControlValuesToJobData();
				Assert.Equal(3, Convert.ToInt32(window.JobBlob.GetJobValue("PatientMobility")));
			}
		}
	}
}
