/*
 * Most tests run a real JobWindow with a new TT job and take its first editor as the spec
 * container. They then search the container's control tree for its two child editors and for their
 * named boxes. Values move into the job with ControlValuesToJobData and back into the boxes with
 * JobDataToControlValues, and range and missing-value checks come back as messages in an
 * InvalidElementCollection. The save-and-open tests write to a uniquely named temp file, read it
 * in a second window, and delete it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using TTSpecEditor;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The TT specification tab: the launcher's choice of spec container, the
	/// container with its two children (ESSpecificationTT and a TT measurement editor) in the
	/// job window, the measurements typed into the measurement editor, their range checks, and a
	/// saved and opened job.
	/// </summary>
	public class TTSpecTests
	{
		#region Helpers
		/// <summary>Every control below a control, depth first.</summary>
		private static IEnumerable<Control> Descendants(Control control)
		{
			// Pre-order walk: each child is yielded before its own descendants, and the tree is
			// walked again every time the sequence is enumerated.
			foreach (Control child in control.Controls)
			{
				yield return child;
				foreach (Control grandChild in Descendants(child))
					yield return grandChild;
			}
		}

		/// <summary>The container's two children: the ES specification and the measurement editor.</summary>
		private static ESSpecificationTT Spec(Control container)
		{
			// Single throws when there is no match or more than one, so a container without
			// exactly one ESSpecificationTT fails the test.
			return Descendants(container).OfType<ESSpecificationTT>().Single();
		}

		private static TTSpecEditorBase Measurements(Control container)
		{
			// Matches any subclass of TTSpecEditorBase, such as TTSocketDesignCompoSel.
			return Descendants(container).OfType<TTSpecEditorBase>().Single();
		}

		private static T Find<T>(Control editor, string name) where T : Control
		{
			// The search includes nested controls; the cast throws if the named control is of
			// another type, and Single throws if the name is missing or repeated.
			return (T)editor.Controls.Find(name, true).Single();
		}

		/// <summary>Types the measurements the combined socket design and component editor shows.</summary>
		private static void TypeMeasurements(TTSpecEditorBase editor, string kneeSplitToFloor, string footSize, string heelHeight)
		{
			// Every caller gets the right side, so the jobs these tests write hold AmpSide.Right.
			Find<RadioButton>(editor, "rbtnRight").Checked = true;
			Find<NumericTextBoxShaped>(editor, "textKneeSplitToFloor").Text = kneeSplitToFloor;
			Find<NumericTextBoxShaped>(editor, "txtFootSize").Text = footSize;
			Find<NumericTextBoxShaped>(editor, "txtHeelHeight").Text = heelHeight;
		}

		private static string[] Messages(IEditor editor)
		{
			// A fresh collection on each call keeps messages from an earlier check out of the
			// result.
			InvalidElementCollection invalid = new InvalidElementCollection();
			editor.ControlValuesValid(invalid);
			return invalid.Messages.ToArray();
		}

		/// <summary>
		/// Messages are matched as whole strings, so this text must equal the editor's message
		/// exactly.
		/// </summary>
		private const string KneeSplitRange = "Please enter a value between 300 and 700.";
		#endregion

		#region The launcher
		/// <summary>
		/// In these rows the design container comes only from the View Editor owner on its own;
		/// both owners, component selection alone, or no owners at all give the components
		/// container.
		/// </summary>
		[Theory]
		[InlineData(new string[] { "TT View Editor", "TT Component Selection" }, typeof(SpecContainerTTSocketComponents))]
		[InlineData(new string[] { "TT View Editor" }, typeof(SpecContainerTTSocketDesign))]
		[InlineData(new string[] { "TT Component Selection" }, typeof(SpecContainerTTSocketComponents))]
		[InlineData(new string[0], typeof(SpecContainerTTSocketComponents))]
		public void Launcher_ChoosesTheContainerByTheJobsOwners(string[] owners, Type container)
		{
			DataBlob blob = new DataBlob();
			foreach (string owner in owners)
				blob.AddOwner(owner, "", Guid.Empty);

			IEditor editor = new TTSpecLauncher().LaunchEditor(blob);

			// IsType checks the exact type, so a subclass of the expected container would fail.
			Assert.IsType(container, editor);
			Assert.Equal("Specification", editor.MyName);
			// The measurement editor's JobType follows the container: sockDesign under the design
			// container, sockDesignCompSel under the components container.
			Assert.Equal(container == typeof(SpecContainerTTSocketDesign) ? MyJobType.sockDesign : MyJobType.sockDesignCompSel, Measurements((Control)editor).JobType);
			((IDisposable)editor).Dispose();
		}

		[Fact]
		public void NewTTJob_GetsTheContainerFromTheLauncher_WithBothChildrenTakenThroughTheLifecycle()
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("TT");

				// For a new TT job the spec container is the window's first editor.
				SpecContainer container = Assert.IsType<SpecContainerTTSocketComponents>(window.Editors[0]);
				Editors.Editor2[] children = { Spec(container), Measurements(container) };
				Assert.IsType<TTSocketDesignCompoSel>(children[1]);
				foreach (Editors.Editor2 child in children)
				{
					Assert.True(child.IsInitialised);
					// Same checks identity: each child holds the window's own blob, not a copy.
					Assert.Same(window.JobBlob, child.MyDataBlob);
					Assert.Equal(container.Language, child.Language);
					Assert.True(child.IsActive);
				}
				Assert.Equal("TT Design", window.JobBlob.GetJobValue("ApplicationName"));

				// Deactivating the container must also deactivate both children.
				container.BecomeInactive("Order");
				Assert.All(children, child => Assert.False(child.IsActive));
			}
		}

		[Fact]
		public void Container_MarksAJobThatDeliversMeasurements_AsADynamicSpecification()
		{
			DataBlob blob = new DataBlob();
			// Measurements is set before SetDataBlob, so the switch to Dynamic_Spec happens while
			// the blob is attached.
			blob.SetParentValue(ParentDataLevel.Job, "Deliverables", DeliverablesType.Measurements);
			using (SpecContainerTTSocketDesign container = new SpecContainerTTSocketDesign())
			{
				// Set up as the window sets up an editor: a country, or the specification asks for one.
				container.CountryID = "DE";
				container.Initialise();
				container.SetDataBlob(blob);

				Assert.Equal(DeliverablesType.Dynamic_Spec, blob.GetParentValue(ParentDataLevel.Job, "Deliverables"));
			}
		}
		#endregion

		#region Measurements through the window
		[Fact]
		public void TypedMeasurements_GoIntoTheJob_AndComeBackIntoTheBoxes()
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("TT");
				IEditor container = window.Editors[0];
				TTSpecEditorBase editor = Measurements((Control)container);
				TypeMeasurements(editor, "450", "26", "10");
				// The weight belongs to the spec child, yet one ControlValuesToJobData call on the
				// container writes the values of both children.
				Find<TextBox>(Spec((Control)container), "txtPatientWeight").Text = "80";

				container.ControlValuesToJobData();

				DataBlob job = window.JobBlob;
				Assert.Equal(450, job.GetJobValue("MTPHeight"));
				Assert.Equal(26, job.GetJobValue("FootSize"));
				Assert.Equal(10, job.GetJobValue("HeelHeight"));
				Assert.Equal(80.0, Convert.ToDouble(job.GetJobValue("PatientWeight")));
				// The side is written as AmpSide's number, which the limb builds read back as a Side.
				Assert.Equal((int)AmpSide.Right, job.GetJobValue("AmputationSide"));
				// Side.None is returned only when the value is missing; here the stored int is
				// cast back to Side.
				Assert.Equal(Side.Right, (Side)job.GetJobValue("AmputationSide", Side.None));
				// The template's {size} takes foot size 26 and {side} takes R, so
				// "1E-{size}{side}" becomes "1E-26R".
				Assert.Equal("1E-26R", new LLArticleNameExtender(job).ExtendArticleName("", "Feet", "1E56", "1E-{size}{side}"));

				// These values are written straight into the job, and the next call must overwrite
				// the typed 450 and the right side.
				job.SetJobValue("MTPHeight", 520, Category.Job, "test");
				job.SetJobValue("AmputationSide", (int)AmpSide.Left, Category.Job, "test");
				container.JobDataToControlValues();

				Assert.Equal("520", Find<NumericTextBoxShaped>(editor, "textKneeSplitToFloor").Text);
				Assert.True(Find<RadioButton>(editor, "rbtnLeft").Checked);
				Assert.False(Find<RadioButton>(editor, "rbtnRight").Checked);
				// Foot size was not changed in the job, so its box keeps 26.
				Assert.Equal("26", Find<NumericTextBoxShaped>(editor, "txtFootSize").Text);
			}
		}

		[Fact]
		public void EmptiedBoxes_TakeTheirValuesOutOfTheJob()
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("TT");
				IEditor container = window.Editors[0];
				TTSpecEditorBase editor = Measurements((Control)container);
				TypeMeasurements(editor, "450", "26", "10");
				container.ControlValuesToJobData();

				// Clearing the box and writing again must remove MTPHeight from the job rather
				// than store an empty value or zero; the other values stay.
				Find<NumericTextBoxShaped>(editor, "textKneeSplitToFloor").Text = "";
				container.ControlValuesToJobData();

				Assert.False(window.JobBlob.JobValueExists("MTPHeight"));
				Assert.Equal(26, window.JobBlob.GetJobValue("FootSize"));
			}
		}

		[Fact]
		public void SaveThenOpen_ShowsTheSameMeasurements()
		{
			// A Guid name keeps parallel or leftover runs from sharing a file.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".job");
			try
			{
				using (JobWindow window = new JobWindow())
				{
					window.NewJob("TT");
					TypeMeasurements(Measurements((Control)window.Editors[0]), "450", "26", "10");
					// The typed values are pushed into the job first, because the save writes the
					// blob.
					window.Editors[0].ControlValuesToJobData();
					window.JobBlob.Save(file);
				}
				using (JobWindow window = new JobWindow())
				{
					// A second window starts with nothing typed, so every box here must be filled
					// from the file.
					window.OpenJob(file);

					TTSpecEditorBase editor = Measurements((Control)window.Editors[0]);
					Assert.Equal("450", Find<NumericTextBoxShaped>(editor, "textKneeSplitToFloor").Text);
					Assert.Equal("26", Find<NumericTextBoxShaped>(editor, "txtFootSize").Text);
					Assert.Equal("10", Find<NumericTextBoxShaped>(editor, "txtHeelHeight").Text);
					Assert.True(Find<RadioButton>(editor, "rbtnRight").Checked);
				}
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void ClickOnRight_StaysChecked_AndAJobSavedAfterATabSwitchReopensAsRight()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".job");
			try
			{
				using (JobWindow window = new JobWindow())
				{
					window.NewJob("TT");
					RadioButton right = Find<RadioButton>(Measurements((Control)window.Editors[0]), "rbtnRight");
					// A click as the window system delivers it: left button down, then up over the button.
					foreach (int msg in new int[] { 0x201, 0x202 })
						typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
							.Invoke(right, new object[] { Message.Create(right.Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), (IntPtr)((5 << 16) | 5)) });
					Assert.True(right.Checked);

					// No ControlValuesToJobData call follows, so the side reaches the saved file
					// only by way of the tab switch.
					window.ActivateEditor(window.Editors[1]);
					window.JobBlob.Save(file);
				}
				using (JobWindow window = new JobWindow())
				{
					window.OpenJob(file);

					Assert.Equal((int)AmpSide.Right, window.JobBlob.GetJobValue("AmputationSide"));
					Assert.True(Find<RadioButton>(Measurements((Control)window.Editors[0]), "rbtnRight").Checked);
				}
			}
			finally
			{
				File.Delete(file);
			}
		}
		#endregion

		#region Range checks
		/// <summary>
		/// 300 and 700 pass and 299 and 701 are reported, so both ends of the range are inclusive.
		/// </summary>
		[Theory]
		[InlineData("299", true)]
		[InlineData("701", true)]
		[InlineData("300", false)]
		[InlineData("700", false)]
		public void KneeSplitToFloor_OutsideItsRange_IsReportedByTheContainer(string kneeSplitToFloor, bool reported)
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("TT");
				IEditor container = window.Editors[0];
				TTSpecEditorBase editor = Measurements((Control)container);
				TypeMeasurements(editor, kneeSplitToFloor, "26", "10");

				InvalidElementCollection invalid = new InvalidElementCollection();
				// The editor's own verdict; the container's messages are checked as well, so the
				// container must collect its children's messages.
				ValidStatus measurements = editor.ControlValuesValid(invalid);

				Assert.Equal(reported, invalid.Messages.Contains(KneeSplitRange));
				Assert.Equal(reported ? ValidStatus.Invalid : ValidStatus.Valid, measurements);
				Assert.Equal(reported, Messages(container).Contains(KneeSplitRange));
			}
		}

		[Fact]
		public void MissingMeasurements_AreReported()
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("TT");

				// Nothing has been typed in a new job, so all three measurements are reported
				// missing.
				string[] messages = Messages(window.Editors[0]);

				Assert.Contains("Please enter a distance for kneesplit to floor.", messages);
				Assert.Contains("Please enter a valid foot size.", messages);
				Assert.Contains("Please enter a valid heel height.", messages);
			}
		}

		[Fact]
		public void TheRangeToolTip_ShowsTheKneeSplitRange()
		{
			using (JobWindow window = new JobWindow())
			{
				window.NewJob("TT");
				TTSpecEditorBase editor = Measurements((Control)window.Editors[0]);

				// The tooltip field is private and read through reflection; if the field is
				// renamed, GetField returns null and the test fails here.
				ValidRangeToolTip toolTip = (ValidRangeToolTip)typeof(TTSpecEditorBase).GetField("validRangeTooltip", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(editor);
				Assert.Equal("300 - 700", toolTip.GetToolTip(Find<NumericTextBoxShaped>(editor, "textKneeSplitToFloor")));
				// Foot size has no range, so its tooltip is null or empty.
				Assert.True(String.IsNullOrEmpty(toolTip.GetToolTip(Find<NumericTextBoxShaped>(editor, "txtFootSize"))));
			}
		}
		#endregion

		#region The component selection editor
		[Fact]
		public void TTCompSel_TakesTheStumpMeasurementsIntoTheJob_AndNeedsASide()
		{
			using (TTCompSel editor = new TTCompSel())
			{
				DataBlob blob = new DataBlob();
				// Initialise, SetDataBlob and JobDataToControlValues follow the order the window
				// uses; the empty blob holds no side, so a side message is expected.
				editor.Initialise();
				editor.SetDataBlob(blob);
				editor.JobDataToControlValues();
				Assert.Contains("Please select amputation side.", Messages(editor));

				editor.textCircKnee.Text = "380";
				editor.txtCircDistalEnd.Text = "300";
				editor.txtStumpLength.Text = "150";
				// TTCompSel is a TTSpecEditorBase, so the shared helper fills in its side and
				// measurements.
				TypeMeasurements(editor, "450", "26", "10");
				Assert.Empty(Messages(editor));
				Assert.True(editor.ControlValuesToJobData());

				// The stump boxes are stored under the job names KneeCirc, DistCirc and
				// MTPtoDistalEnd.
				Assert.Equal(380, blob.GetJobValue("KneeCirc"));
				Assert.Equal(300, blob.GetJobValue("DistCirc"));
				Assert.Equal(150, blob.GetJobValue("MTPtoDistalEnd"));
			}
		}
		#endregion
	}
}
