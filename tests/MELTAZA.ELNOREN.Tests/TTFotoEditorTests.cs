using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms.Controls;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The TT photo tab (014 TTFotoEditor with the 018 wizard) inside the job window.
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
	}
}
