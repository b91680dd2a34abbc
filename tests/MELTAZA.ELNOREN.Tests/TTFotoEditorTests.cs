using System;
using System.Collections;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The TT photo tab (TTFotoEditor with its wizard) inside the job window.
	/// </summary>
	public class TTFotoEditorTests : IDisposable
	{
		#region Fixture
		/// <summary>The wizard's steps in the order the photo wizard takes them.</summary>
		private static readonly string[] StepOrder = new string[] {
			"WizardStepSelectPhotos", "WizardStepSelectSide",
			"WizardStepPlaceMarkerAnteriorDCP", "WizardStepPlaceMarkerAnteriorPCP", "WizardStepPlaceMarkerAnteriorTDE", "WizardStepPlaceMarkerAnteriorMPT",
			"WizardStepAlignmentAnterior", "WizardStepEditContourAnterior", "WizardStepPatchesAnterior",
			"WizardStepPlaceMarkerLateralDCP", "WizardStepPlaceMarkerLateralPCP", "WizardStepPlaceMarkerLateralTDE", "WizardStepPlaceMarkerLateralMPT", "WizardStepPlaceMarkerLateralLFC",
			"WizardStepAlignmentLateral", "WizardStepEditContourLateral", "WizardStepPatchesLateral",
			"WizardFinish" };

		private JobWindow window = new JobWindow();

		public void Dispose()
		{
			window.Dispose();
			foreach (string folder in folders)
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
		}

		private TTFotoEditor NewTTJob()
		{
			window.NewJob("TT");
			return window.Editors.OfType<TTFotoEditor>().Single();
		}

		private static object Field(object owner, string name)
		{
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
					return field.GetValue(owner);
			}
			throw new MissingFieldException(owner.GetType().Name, name);
		}

		private static Wizard WizardOf(TTFotoEditor editor)
		{
			return (Wizard)Field(editor, "wizard");
		}

		private static string[] StepIDs(Wizard wizard)
		{
			return ((ArrayList)Field(wizard, "steps")).Cast<WizardStep>().Select(s => s.stepID).ToArray();
		}
		#endregion

		#region Joined to the job window
		[Fact]
		public void TTJob_OpensThePhotosTab_WhichShowsTheEnginesLicenceAnswer()
		{
			TTFotoEditor editor = NewTTJob();

			window.ActivateEditor(editor);

			Assert.Same(editor, window.ActiveEditor);
			// No licence: the engine refuses to start, and the tab says so and goes on.
			Assert.Contains("PasswordIncorrect", editor.StatusString);
			Assert.Equal(StepOrder, StepIDs(WizardOf(editor)));
		}
		#endregion

		#region Wizard
		[Fact]
		public void Wizard_ResumesAtASavedStep_AndGoesOnInOrderFromThere()
		{
			Wizard wizard = WizardOf(NewTTJob());

			// The editor resumes an interrupted job by setting the step saved as WizardCurrentStepID.
			wizard.CurrentStepID = "WizardStepAlignmentLateral";
			Assert.Equal("WizardStepAlignmentLateral", wizard.CurrentStepID);

			wizard.CurrentStepID = "WizardStepEditContourLateral";
			Assert.Equal("WizardStepEditContourLateral", wizard.CurrentStepID);
			Assert.Throws<WizardException>(() => wizard.CurrentStepID = "WizardStepPlaceMarkerLateralScaleFoto1");
		}
		#endregion

		#region Behind the licence check
		/// <summary>
		/// Starts the editor's own OBImager by the test-only entry and sets what the editor sets after a
		/// successful Start: the engine's answer (0) in licenceAnswer, and the two views its constructor creates.
		/// The patch shapes are found in the data folder beside the program (the FixedDataPath setting names
		/// it relative to the working folder, which is not the program's in the tests).
		/// </summary>
		private static void StartImaging(TTFotoEditor editor)
		{
			OBImager imager = ImagerOf(editor);
			editor.FixedDataPath = MELTAZA.ELNOREN.Tools.ApplicationSettings.DataPath;
			typeof(OBImager).GetMethod("StartForTest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(imager, null);
			SetField(editor, "licenceAnswer", 0);
			foreach (string view in new string[] { "Anterior", "Lateral" })
			{
				imager.Create(view);
				imager.Active = view;
				imager.RefPieceLength = 110.0;
			}
			imager.Active = string.Empty;
		}

		private static OBImager ImagerOf(TTFotoEditor editor)
		{
			return (OBImager)Field(editor, "obImager");
		}

		private static void SetField(object owner, string name, object value)
		{
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
				{
					field.SetValue(owner, value);
					return;
				}
			}
			throw new MissingFieldException(owner.GetType().Name, name);
		}

		private static object Call(object owner, string name, params object[] args)
		{
			return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
		}

		/// <summary>
		/// Where the user clicks the anterior markers (bitmap pixels): DCP near the distal calibration dot, PCP near the
		/// proximal one, TDE at the limb's distal end. (MPT would be (400,200).)
		/// </summary>
		private static readonly Point[] AnteriorMarkers = new Point[] { new Point(78, 448), new Point(82, 152), new Point(400, 515) };

		/// <summary>
		/// A white 800 x 600 photo with a dark limb (a tapering shape with a rounded distal end, x 330-470, y 60-530)
		/// and two dark calibration dots 300 pixels apart at x 80.
		/// </summary>
		private static string WriteLimbPhoto(string folder, string name, ImageFormat format)
		{
			string file = Path.Combine(folder, name);
			using (Bitmap photo = new Bitmap(800, 600))
			{
				using (Graphics g = Graphics.FromImage(photo))
				{
					g.Clear(Color.White);
					g.FillPolygon(Brushes.Black, new Point[] { new Point(330, 60), new Point(470, 60), new Point(450, 480), new Point(350, 480) });
					g.FillEllipse(Brushes.Black, 350, 440, 100, 90);
					g.FillEllipse(Brushes.Black, 72, 142, 16, 16);
					g.FillEllipse(Brushes.Black, 72, 442, 16, 16);
				}
				photo.Save(file, format);
			}
			return file;
		}

		/// <summary>A TT job with a socket style, whose photo tab is active with the imaging engine started.</summary>
		private TTFotoEditor StartedTTJob()
		{
			window.NewJob("TT");
			TTFotoEditor editor = window.Editors.OfType<TTFotoEditor>().Single();
			StartImaging(editor);
			ArriveAtTab(editor);
			return editor;
		}

		/// <summary>The job written to a file and opened again, on its photo tab with the imaging engine started.</summary>
		private TTFotoEditor SavedAndOpened()
		{
			string file = Path.Combine(folders[0], "job.xml");
			window.JobBlob.Save(file);
			window.OpenJob(file);
			TTFotoEditor reopened = window.Editors.OfType<TTFotoEditor>().Single();
			StartImaging(reopened);
			ArriveAtTab(reopened);
			return reopened;
		}

		/// <summary>Opens another tab and then the photo tab, so the photo tab reads the job as on a tab switch.</summary>
		private void ArriveAtTab(TTFotoEditor editor)
		{
			// The form is not shown in the tests (showing it waits on the display): the photo tab gets the room it would have.
			editor.Parent.Size = new Size(1200, 900);
			editor.Size = new Size(1200, 900);
			// Through the tab before the photo tab (the specification tab writes its values, the socket style
			// among them, when it is left), then the photo tab, which needs a socket style.
			window.ActivateEditor(window.Editors[window.Editors.IndexOf(editor) - 1]);
			if ((string)window.JobBlob.GetJobValue("SocketStyle", string.Empty) == string.Empty)
				window.JobBlob.SetJobValue("SocketStyle", "STYLE_TSWB", Category.Job, "Test");
			window.ActivateEditor(editor);
			Assert.True(editor.RequiredJobDataAvailableWhenArrivedAtTab);
		}

		/// <summary>The photo selector's PhotoSelected event for a slot, as a click on the slot raises it with the picked file.</summary>
		private static void PickPhoto(TTFotoEditor editor, string slotName, string file)
		{
			Image photo = Image.FromStream(new MemoryStream(File.ReadAllBytes(file)));
			Call(editor, "obPhotoSelector_PhotoSelected", new PhotoSelectedEventArgs(slotName, photo, file));
		}

		private static void ClickNext(Wizard wizard)
		{
			Button next = (Button)Field(wizard.CurrentStep, "buttonNext");
			Assert.True(next.Enabled, wizard.CurrentStepID + ": Next is disabled");
			// The click as the button raises it (PerformClick does nothing on a form that is not shown).
			typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(next, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// A click on the photo where a bitmap point shows: what the editor's OBImager MouseDown handler reports
		/// in the marker mode (the form is not shown in the tests, so the handler's visibility check is passed over).
		/// </summary>
		private static void ClickOnPhoto(TTFotoEditor editor, Point bitmapPoint)
		{
			OBImager imager = ImagerOf(editor);
			Assert.Equal(OBImager.Mouse.SetMarker, imager.MouseMode);
			Vec2D bitmap = new Vec2D(), control = new Vec2D();
			bitmap.x = bitmapPoint.X;
			bitmap.y = bitmapPoint.Y;
			imager.BitmapToControl(bitmap, control);
			editor.FireActionOccurred("MarkerLocationSelected", (int)Math.Round(control.x), (int)Math.Round(control.y));
		}

		/// <summary>
		/// Takes the two test photos through the wizard as the user does, as far as the anterior MPT marker step:
		/// picks both photos and clicks Next, chooses the side and clicks Next, and clicks the DCP, PCP and TDE
		/// markers on the anterior photo. Returns the steps passed, in order.
		/// </summary>
		private string[] RunWizardToAnteriorMPT(TTFotoEditor editor, bool rightSide)
		{
			string folder = Path.Combine(Path.GetTempPath(), "ttfoto-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			folders.Add(folder);
			string anterior = WriteLimbPhoto(folder, "anterior.jpg", ImageFormat.Jpeg);
			string lateral = WriteLimbPhoto(folder, "lateral.png", ImageFormat.Png);
			Wizard wizard = WizardOf(editor);
			var passed = new System.Collections.Generic.List<string>();

			passed.Add(wizard.CurrentStepID);
			PickPhoto(editor, "CoronalFoto", anterior);
			PickPhoto(editor, "SagittalFoto", lateral);
			ClickNext(wizard);

			passed.Add(wizard.CurrentStepID);
			((RadioButton)Field(wizard.CurrentStep, rightSide ? "radioButtonRight" : "radioButtonLeft")).Checked = true;
			ClickNext(wizard);

			for (int marker = 0; marker < 3; marker++)	// DCP, PCP, TDE
			{
				passed.Add(wizard.CurrentStepID);
				ClickOnPhoto(editor, AnteriorMarkers[marker]);
			}
			passed.Add(wizard.CurrentStepID);
			return passed.ToArray();
		}

		private readonly System.Collections.Generic.List<string> folders = new System.Collections.Generic.List<string>();

		private static Vec2D MarkerAt(OBImager imager, Landmark marker)
		{
			Vec2D read = new Vec2D();
			imager.EnquireMarkerCoordinates(marker, read);
			return read;
		}

		[Fact]
		public void Wizard_PhotosSideAndMarkers_AreTakenInOrder_AndTheMarkersLandOnThePhoto()
		{
			TTFotoEditor editor = StartedTTJob();

			string[] passed = RunWizardToAnteriorMPT(editor, true);

			Assert.Equal(StepOrder.Take(6).ToArray(), passed);
			OBImager imager = ImagerOf(editor);
			Assert.Equal("Anterior", imager.Active);
			Assert.True(imager.BitmapAllocated("Anterior"));
			Assert.True(imager.BitmapAllocated("Lateral"));
			// DCP and PCP are centred on the calibration dots (80,450) and (80,150); TDE stays where it was clicked.
			Assert.Equal(80, MarkerAt(imager, Landmark.DCP).x, 0);
			Assert.Equal(450, MarkerAt(imager, Landmark.DCP).y, 0);
			Assert.Equal(150, MarkerAt(imager, Landmark.PCP).y, 0);
			Assert.InRange(MarkerAt(imager, Landmark.TDE).y, 510, 520);
			Assert.False(imager.MarkerExists(Landmark.MPT));
		}

		[Fact]
		public void SelectSide_MapsToTheViewSelectorAndTheJob_AndTheViewSelectorSwitchesTheView()
		{
			TTFotoEditor editor = StartedTTJob();
			RunWizardToAnteriorMPT(editor, false);
			Forms.Controls.ViewSelector selector = (Forms.Controls.ViewSelector)Field(editor, "viewSelector");
			OBImager imager = ImagerOf(editor);

			Assert.Equal(Forms.Controls.ViewSelectorSide.Left, selector.WhichSide);
			editor.ControlValuesToJobData();
			Assert.Equal((int)Side.Left, window.JobBlob.GetJobValue("AmputationSide"));

			// A click on the selector's lateral region shows the lateral photo, the anterior one the anterior photo.
			Call(editor, "viewSelector_RegionClick", selector, new Forms.Controls.RegionClickEventArgs(Direction.Lateral, EventArgs.Empty));
			Assert.Equal("Lateral", imager.Active);
			Call(editor, "viewSelector_RegionClick", selector, new Forms.Controls.RegionClickEventArgs(Direction.Anterior, EventArgs.Empty));
			Assert.Equal("Anterior", imager.Active);

			// The toolbar's Pan button lets the mouse drag the image.
			Control pan = ((Control)Field(editor, "viewToolBar")).Controls["ViewToolBarDrag"];
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pan, new object[] { EventArgs.Empty });
			Assert.Equal(OBImager.Mouse.MouseDragImage, imager.MouseMode);
		}

		[Fact]
		public void Job_SavedAndOpened_RestoresThePhotosMarkersAndTheWizardStep()
		{
			TTFotoEditor editor = StartedTTJob();
			RunWizardToAnteriorMPT(editor, true);
			editor.ControlValuesToJobData();
			Assert.IsType<byte[]>(window.JobBlob.GetJobValue("AnteriorImage"));
			Assert.IsType<byte[]>(window.JobBlob.GetJobValue("LateralImage"));
			Assert.NotEqual(string.Empty, window.JobBlob.GetJobValue("AnteriorOverlay"));
			Assert.Equal("WizardStepPlaceMarkerAnteriorMPT", window.JobBlob.GetJobValue("WizardCurrentStepID"));
			Assert.Equal(false, window.JobBlob.GetJobValue("WizardFinished"));
			TTFotoEditor reopened = SavedAndOpened();

			OBImager imager = ImagerOf(reopened);
			Assert.Equal("WizardStepPlaceMarkerAnteriorMPT", WizardOf(reopened).CurrentStepID);
			Assert.True(imager.BitmapAllocated("Anterior"));
			Assert.True(imager.BitmapAllocated("Lateral"));
			imager.Active = "Anterior";
			Assert.Equal(450, MarkerAt(imager, Landmark.DCP).y, 0);
			Assert.InRange(MarkerAt(imager, Landmark.TDE).y, 510, 520);
			Assert.Equal(Forms.Controls.ViewSelectorSide.Right, ((Forms.Controls.ViewSelector)Field(reopened, "viewSelector")).WhichSide);
		}

		[Fact]
		public void PrintableReports_ListBothPhotoViews_AndPutTheirPicturesWherePrintTTReadsThem()
		{
			TTFotoEditor editor = StartedTTJob();
			RunWizardToAnteriorMPT(editor, true);

			PrintableReportDetails[] reports = editor.GetPrintableReportDetails();

			Assert.Equal(new string[] { "PhotoViewAnterior", "PhotoViewLateral" }, reports.Select(r => r.ReportID).ToArray());
			Assert.True(reports[0].SelectionDisplayOrder < reports[1].SelectionDisplayOrder);
			foreach (PrintableReportDetails report in reports)
				Assert.True(editor.PreparePrintableReport(report));
			// PrintTT prints "AnteriorPhotoData" for PhotoViewAnterior and "LateralPhotoData" for PhotoViewLateral.
			Assert.IsAssignableFrom<Image>(window.JobBlob.GetPrintValue("AnteriorPhotoData"));
			Assert.IsAssignableFrom<Image>(window.JobBlob.GetPrintValue("LateralPhotoData"));
		}
		#endregion

		#region Alignment, contour, patches and finish
		/// <summary>Where the user clicks the lateral markers DCP, PCP, TDE, MPT and LFC (the lateral photo is the same picture).</summary>
		private static readonly Point[] LateralMarkers = AnteriorMarkers.Concat(new Point[] { new Point(400, 200), new Point(400, 120) }).ToArray();

		/// <summary>
		/// Goes on from the anterior MPT step as the user does: clicks MPT at (400,200), Next through the anterior
		/// alignment and contour steps, adds a patch when asked to on the anterior patches step, Next, and clicks the
		/// five lateral markers. The wizard is then on the lateral alignment step.
		/// </summary>
		private void RunWizardToLateralAlignment(TTFotoEditor editor, bool rightSide, bool addPatch)
		{
			Wizard wizard = WizardOf(editor);
			RunWizardToAnteriorMPT(editor, rightSide);
			ClickOnPhoto(editor, new Point(400, 200));
			ClickNext(wizard);
			ClickNext(wizard);
			Assert.Equal("WizardStepPatchesAnterior", wizard.CurrentStepID);
			if (addPatch)
				AddFirstPatch(editor);
			ClickNext(wizard);
			foreach (Point marker in LateralMarkers)
				ClickOnPhoto(editor, marker);
			Assert.Equal("WizardStepAlignmentLateral", wizard.CurrentStepID);
		}

		/// <summary>A click on the patch browser's first shape, then the drag onto the photo (the OBImager's MouseMove handler).</summary>
		private static void AddFirstPatch(TTFotoEditor editor)
		{
			PatchBrowser browser = (PatchBrowser)Field(Field(editor, "handlePatchBrowser"), "patchBrowser");
			Rectangle cell = browser.PatchCell(0);
			typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(browser,
				new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0) });
			Call(editor, "obImager_MouseMove", ImagerOf(editor), new MouseEventArgs(MouseButtons.None, 0, 300, 300, 0));
		}

		/// <summary>Runs the action, clicking away the message boxes it shows as the user does; answers how many it showed.</summary>
		private static int MessagesWhile(Action action)
		{
			int messages = 0;
			using (Timer closer = new Timer())
			{
				closer.Interval = 100;
				closer.Tick += delegate
				{
					foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
					{
						messages++;
						box.Close();
					}
				};
				closer.Start();
				action();
			}
			return messages;
		}

		/// <summary>The active view's alignment tool runs from the limb's middle at MPT (400,200) down the limb.</summary>
		private static void AssertToolAlongTheLimb(OBImager imager)
		{
			Vec2D high = new Vec2D(), low = new Vec2D();
			imager.AlignmentToolGetAHi(high);
			imager.AlignmentToolGetALo(low);
			Assert.InRange(high.x, 398, 402);
			Assert.InRange(high.y, 198, 202);
			Assert.InRange(low.y, 440, 600);
			Assert.InRange(low.x, 360, 440);
		}

		[Fact]
		public void Wizard_TakesBothPhotosToTheFinish_AndTheJobOpensWithTheirOverlays()
		{
			TTFotoEditor editor = StartedTTJob();
			Wizard wizard = WizardOf(editor);
			OBImager imager = ImagerOf(editor);
			int contourSize = 0;
			ToolStripStatusLabel status = (ToolStripStatusLabel)Field(window, "lblStatus");

			int messages = MessagesWhile(delegate
			{
				RunWizardToLateralAlignment(editor, false, true);
				AssertToolAlongTheLimb(imager);
				contourSize = imager.ContourSize;
				ClickNext(wizard);
				ClickNext(wizard);
				ClickNext(wizard);
				Assert.Equal("WizardFinish", wizard.CurrentStepID);
				((CheckBox)Field(wizard.CurrentStep, "checkBoxGoToSocketView")).Checked = true;
				ClickNext(wizard);
			});

			// No warning on the way; Finish asks the window for the socket view tab, which a job of this program lacks.
			Assert.Equal(0, messages);
			Assert.Equal("There is no TTViewEditor tab in this job.", status.Text);
			Assert.Same(editor, window.ActiveEditor);
			editor.ControlValuesToJobData();
			Assert.Equal(true, window.JobBlob.GetJobValue("WizardFinished"));
			Assert.Equal((int)Side.Left, window.JobBlob.GetJobValue("AmputationSide"));
			TTFotoEditor reopened = SavedAndOpened();

			imager = ImagerOf(reopened);
			Assert.Equal("WizardFinish", WizardOf(reopened).CurrentStepID);
			foreach (string view in new string[] { "Anterior", "Lateral" })
			{
				imager.Active = view;
				Assert.Equal(contourSize, imager.ContourSize);	// both photos are the same picture
				Assert.True(imager.EdgePatchExists(), view + " edge patch");
				Assert.True(imager.MarkerExists(Landmark.MPT), view + " MPT");
				// The alignment tool stays after its step, for the contour's proximal chop and the later recalculations.
				AssertToolAlongTheLimb(imager);
			}
			Assert.True(imager.MarkerExists(Landmark.LFC));
			imager.Active = "Anterior";
			Assert.True(imager.PatchExists("ET_P_0"));
			Assert.Equal("ET_P_0", ((PatchHeightSelectionHandle)Field(reopened, "handleAnteriorPatchHeight1")).Patch);
		}

		[Fact]
		public void LateralAlignment_WarnsWhenTheChosenSideDisagreesWithThePhoto()
		{
			// The test photos go with a left limb: in the lateral photo the calibration piece lies left of the limb.
			TTFotoEditor editor = StartedTTJob();

			int messages = MessagesWhile(() => RunWizardToLateralAlignment(editor, true, false));

			// The one warning comes from the lateral alignment check; the step goes on with its tool.
			Assert.Equal(1, messages);
			Assert.True(ImagerOf(editor).AlignmentToolExists("Proximal"));
		}
		#endregion
	}
}
