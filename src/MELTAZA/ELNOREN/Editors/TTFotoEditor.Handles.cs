using System;
using System.Windows.Forms;
using System.Security.Permissions;

using MELTAZA.ELNOREN;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;
using OBImagerTypes = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes;

namespace MELTAZA.ELNOREN.Editors
{
	public partial class TTFotoEditor : Editor2, IWizardEventProvider
	{
		#region Event Handlers
		private void handleContourEditing_AdvancedClick(object sender, EventArgs e)
		{
			// Reuse the options dialog while its window still exists; a dialog that was closed or
			// never shown is built again with the current translator.
			if (contourEditingOptions == null || !contourEditingOptions.Created)
				contourEditingOptions = new ContourEditingOptions(Translator);

			// read in trigger level from orientation mode settings
			if (obImager.Active == "Anterior")
				contourTriggerLevelCurrent = anteriorContourEditingSettings.TriggerLevel;
			else if (obImager.Active == "Lateral")
				contourTriggerLevelCurrent = lateralContourEditingSettings.TriggerLevel;

			// The dialog starts from the trigger level saved for the active view, so anterior and
			// lateral each keep their own level between recalculations.
			contourEditingOptions.ContourTriggerLevel = contourTriggerLevelCurrent;
			contourEditingOptions.DefaultTriggerLevel = 65;
			contourEditingOptions.ShowDialog(this);

			// Cancelling the dialog, or answering No to the question below, leaves the contour,
			// patches and stored trigger level unchanged.
			if (contourEditingOptions.DialogResult == DialogResult.OK)
			{
				DialogResult result = MessageBox.Show(GetTranslation("RecalculateContourQuestion"), String.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if (result == DialogResult.Yes)
				{
					// read in new trigger level setting and recalculate contour
					contourTriggerLevelCurrent = contourEditingOptions.ContourTriggerLevel;
					// FindContour answers its error code, which the check below tests.
					int error = Convert.ToInt32(OBImager.OBImagerError.OK);
					error = obImager.FindContour(OBImager.FindContourOption.AutoPhoto, OBImagerTypes.Landmark.TOC, (short) contourTriggerLevelCurrent, 0.3, 20, 2, 300, 5000, error);

					// Refresh the view before throwing so the image is redrawn at its axis size
					// and does not stay half updated behind the error message.
					if (error != Convert.ToInt32(OBImager.OBImagerError.OK))
					{
						// readjust the size of the image according to the axis selected
						obImagerSetSize();
						obImager.RefreshForeground();

						throw new OBException(GetTranslation("ValidContourNotFound"));
					}

					// recalculate Euclid
					if (obImager.Active == "Anterior")
					{
						// determine the heel height at the medial flare...
						OBImagerTools.AlignmentToolCreate(obImager, data.AmputationSide, Direction.Anterior, -1, 
							OBImagerTypes.Landmark.MPT, OBImagerTools.AlignmentToolAngleOption.currentAngle, 60.0, 5.0);
					}
					else if (obImager.Active == "Lateral")
					{
						OBImagerTools.AlignmentToolCreate(obImager, data.AmputationSide, Direction.Lateral, -1, 
							OBImagerTypes.Landmark.MPT, OBImagerTools.AlignmentToolAngleOption.currentAngle, 20.0, 5.0);
					}

					string message = String.Empty;
					// The proximal chop uses the high level marker distance to the top of contour,
					// so it has to run after the new contour and alignment tool exist.
					OBImagerTools.ContourChopProximal(obImager, data.HighLevelMarkerToTOC, out message);

					switch (message)
					{
						// Too little contour above the marker is fatal: the user must either move
						// the marker or choose another trigger level.
						case "ContourNotChopped":
							// readjust the size of the image according to the axis selected
							obImager.RefreshForeground();

							throw new OBException(GetTranslation("InsufficientContourProximallyOfMPT"),
								GetTranslation("MoveMPTorChangeTriggerLevel"));
						// The contour was still chopped here, so this is only a warning and
						// processing goes on.
						case "HeightReductionNotNull":
							// show leg too close to photo edge warning
							MessageBox.Show(GetTranslation("LegVeryCloseToPhotoEdge"), GetTranslation("Warning"),
							   MessageBoxButtons.OK, MessageBoxIcon.Warning);
							break;
						default:
							break;
					}

					// In the advanced view an existing edge patch is deleted and built again for
					// the active view; otherwise it is only updated to follow the new contour.
					if (obImager.EdgePatchExists())
					{
						if (advancedView)
						{
							obImager.DeleteSelective(obImager.Active, OBImager.ObjectFilter.EdgePatch);

							if (obImager.Active == "Anterior")
								MedialFlarePatchCreate();
							else if (obImager.Active == "Lateral")
								PoplitealPatchCreate();
						}
						else
							obImager.UpdateEdgePatch();
					}
					else
					{
						// With no edge patch yet, one is created only in the advanced view; the
						// simple view stays without one.
						if (advancedView)
						{
							if (obImager.Active == "Anterior")
								MedialFlarePatchCreate();
							else if (obImager.Active == "Lateral")
								PoplitealPatchCreate();
						}
					}

					// Handles are placed before contour editing is turned on, because editing must
					// start after the patches exist.
					SetupEdgePatchHandles();

					// turn contour editing on after patches have been created
					ContourEditingOn();

					obImager.RefreshForeground();

					// store new trigger level to orientation mode settings
					if (obImager.Active == "Anterior")
						anteriorContourEditingSettings.TriggerLevel = contourTriggerLevelCurrent;
					else if (obImager.Active == "Lateral")
						lateralContourEditingSettings.TriggerLevel = contourTriggerLevelCurrent;

					// always allow manual contour editing after a recalculation since the automatic method shouldn't be perfect...
					if (obImager.Active == "Anterior")
					{
						// After a recalculation smoothing and unsmoothing are both enabled for the
						// active view, and the handle is set to match below.
						anteriorContourEditingSettings.SmoothingEnabled = true;
						anteriorContourEditingSettings.UnSmoothingEnabled = true;
					}
					else if (obImager.Active == "Lateral")
					{
						lateralContourEditingSettings.SmoothingEnabled = true;
						lateralContourEditingSettings.UnSmoothingEnabled = true;
					}

                    handleContourEditing.ContourSmoothingActive = true;
                    handleContourEditing.ContourUnSmoothingActive = true;
				}
			}
		}

		private void handlePatchBrowser_Expanded(object sender, EventArgs e)
		{
			// Mouse input goes to patching while the browser is open; collapsing sets the editing
			// mode back to Default.
			obImager.MouseMode = OBImager.Mouse.MouseDragPatch;

			// collapse edit contour
			handleContourEditing.IsExpanded = false;
			// The patch browser drops down into this space, so the contour editing handle moves
			// from 288 to 346 and goes back to 288 on collapse.
			handleContourEditing.Top = 346;

			// move edge patch handles upwards depending upon set orientation
			SetupEdgePatchHandles();

			// place custom patch selection handles
			SetupPatchHandles(false);

			// highlight patch handles according to entity and maintain entity state
			HighlightPatchHandles(true, false);

            // reposition patch handles to the right location relative to the expanded patch selection handle objects
            PositionPatchHandles();

            // view patches
            SetDrawFiltersForBothViews(OBImager.ObjectFilter.EdgePatch | OBImager.ObjectFilter.InterpolatedPatches, true);

			// switch to add patch editing mode
			editingMode = EditingMode.AddPatch;
			obImager.RefreshForeground();
		}

		/// <summary>
		/// Uses the same order of handle setup, highlighting and positioning as the expanded
		/// handler, but turns patch drawing off, including the 3D patches.
		/// </summary>
		private void handlePatchBrowser_Collapsed(object sender, EventArgs e)
		{
			// reset back to original position
			handleContourEditing.Top = 288;

			// set medial and lateral patch selection handles to foreground position
			SetupEdgePatchHandles();

			// set patch selection handles to foreground position
			SetupPatchHandles(false);

			// highlight patch handles according to entity and maintain entity state
			HighlightPatchHandles(true, false);

			// reposition patch handles to the right location relative to the expanded patch selection handle objects
			PositionPatchHandles();

            // view patches
            SetDrawFiltersForBothViews(OBImager.ObjectFilter.EdgePatch | OBImager.ObjectFilter.Patches | OBImager.ObjectFilter.InterpolatedPatches, false);

			// switch back to default editing mode
			editingMode = EditingMode.Default;
			obImager.RefreshForeground();
		}

		/// <summary>
		/// Once five patches exist the selection is refused and patchSelected keeps its earlier
		/// value.
		/// </summary>
		private void ProcessSelectedPatch(object sender, EntitySelectedEventArgs es)
		{
			// limit to 5 patches no more, image sizes are too large...
			if (obImager.PatchCount >= 5)
			{
				MessageBox.Show(GetTranslation("MaximumOf5Patches"), String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Stop);

				return;
			}

			// store patch name selected
			patchSelected = es.name;
		}

		/// <summary>
		/// Switching only happens when the view changes, so choosing the active view again does not
		/// rebuild anything; the selector is updated to match the menu.
		/// </summary>
		private void mnuViewAnterior_Click(object sender, EventArgs e)
		{
			if (obImager.Active != "Anterior")
			{
				ChangeView(Direction.Anterior);
				viewSelector.Mode = Direction.Anterior;
			}
				
		}

		private void mnuViewLateral_Click(object sender, EventArgs e)
		{
			if (obImager.Active != "Lateral")
			{
				ChangeView(Direction.Lateral);
				viewSelector.Mode = Direction.Lateral;
			}
		}

		private void handlePatchHeight_KeyDown(object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// Selection follows the mouse only while no handle is expanded, so hovering cannot take
		/// the active entity away from the handle being edited.
		/// </summary>
		private void handlePatchHeight_MouseEnter(object sender, EventArgs e)
		{
			bool expanded = false;
			PatchHeightSelectionHandle handle = (PatchHeightSelectionHandle) sender;

			handle.SuspendLayout();

			foreach (PatchHeightSelectionHandle handlePatchHeight in patchHeightHandles)
			{
				if (handlePatchHeight.IsExpanded)
					expanded = true;
			}

			if (!expanded) // if none of the patch handles are expanded
			{
				// The two edge patch handles select an edge patch by adjustment name; other
				// handles select their named patch, and a handle with an empty Patch selects
				// nothing.
				if (handle == handleMedialFlarePatchHeight ||
					handle == handlePoplitealPatchHeight)
					obImager.SetActiveEntity(OBImager.Entity.EdgePatchCentre, handle.AdjustmentName);
				else if (handle.Patch != String.Empty)
					obImager.SetActiveEntity(OBImager.Entity.Patch, handle.Patch);

				HighlightPatchHandles(true, false);
			}

			handle.ResumeLayout(false);
			obImager.RefreshForeground();
			obImager.Focus();
		}

		private void handlePatchHeight_MouseLeave(object sender, EventArgs e)
		{
			PatchHeightSelectionHandle handle = (PatchHeightSelectionHandle) sender;
			handle.SuspendLayout();

			handle.ResumeLayout(false);
			obImager.Focus();
		}

		private void handlePatchHeight_MouseDown(object sender, MouseEventArgs e)
		{
			PatchHeightSelectionHandle handle = (PatchHeightSelectionHandle) sender;
			obImager.Focus();
		}
		private void handlePatchHeight_TrackBarMouseDown(object sender, MouseEventArgs e)
		{
			PatchHeightSelectionHandle handle = (PatchHeightSelectionHandle) sender;
			handle.SuspendLayout();

			handle.ResumeLayout(false);
			obImager.Focus();
		}

		private void handlePatchHeight_TrackBarMouseUp(object sender, MouseEventArgs e)
		{
			PatchHeightSelectionHandle handle = (PatchHeightSelectionHandle) sender;
			handle.SuspendLayout();

			handle.ResumeLayout(false);
			obImager.Focus();
		}

		private void handlePatchHeight_TrackBarScroll(object sender, EventArgs e)
		{
			PatchHeightSelectionHandle handle = (PatchHeightSelectionHandle) sender;
			handle.SuspendLayout();


			handle.ResumeLayout(false);
			obImager.Focus();
		}
		/// <summary>
		/// Numbered patch handles set the 3D radial height and show their ID in the header; the
		/// edge handle follows whichever view is active.
		/// </summary>
		private void handlePatchHeight_ValueChanged(object sender, EventArgs e)
		{
			PatchHeightSelectionHandle handle = (PatchHeightSelectionHandle) sender;
			handle.SuspendLayout();

			if (handle != handleMedialFlarePatchHeight &&
				handle != handlePoplitealPatchHeight)
			{
				// adjust the patch by its corresponding top of contour height
				if (handle.Direction == Direction.Anterior)
					handle.HeaderText = GetTranslation("AnteriorPatch") + " " + handle.ID.ToString() + " : " + handle.Value.ToString() + " mm";
				else if (handle.Direction == Direction.Lateral)
					handle.HeaderText = GetTranslation("LateralPatch") + " " + handle.ID.ToString() + " : " + handle.Value.ToString() + " mm";

				handle.ResetButtonText = handle.DefaultValue.ToString() + " mm";

				obImager.Patch3DRadialHeight = (double) handle.Value;
			}
			else
			{
				if (obImager.Active == "Anterior")
				{
					handle.HeaderText = GetTranslation("MedialFlarePatch") + " : " + handle.Value.ToString() + " mm";
					handle.ResetButtonText = handle.DefaultValue.ToString() + " mm";

					// update edge patch without deleting contour editing chops
					if (obImager.EdgePatchExists())
					{
						// The existing edge patch is updated in place instead of being rebuilt,
						// which keeps the chops made during contour editing.
						obImager.SetEdgePatchRadialHeight((double) handleMedialFlarePatchHeight.Value);
						obImager.UpdateEdgePatch();
					}
				}
				else if (obImager.Active == "Lateral")
				{
					handle.HeaderText = GetTranslation("PoplitealPatch") + " : " + handle.Value.ToString() + " mm";
					handle.ResetButtonText = handle.DefaultValue.ToString() + " mm";

					// update edge patch without deleting contour editing chops
					if (obImager.EdgePatchExists())
					{
						obImager.SetEdgePatchRadialHeight((double) handlePoplitealPatchHeight.Value);
						obImager.UpdateEdgePatch();
					}
				}
			}

			handle.ResumeLayout(false);

			obImager.RefreshForeground();
			obImager.Focus();
		}

		/// <summary>
		/// Setting Value raises ValueChanged, which updates the header, reset button text and patch
		/// height.
		/// </summary>
		private void handlePatchHeight_ResetAdjustmentClick(object sender, EventArgs e)
		{
			PatchHeightSelectionHandle handle = (PatchHeightSelectionHandle) sender;
			handle.SuspendLayout();

			handle.Value = handle.DefaultValue;

			handle.ResumeLayout(false);
			obImager.Focus();
		}

		/// <summary>
		/// Only one handle can be expanded at a time: all the others collapse before highlighting
		/// and positioning run.
		/// </summary>
		private void handlePatchHeight_Expanded(object sender, EventArgs e)
		{
			PatchHeightSelectionHandle handle = (PatchHeightSelectionHandle) sender;

			if (handle == handleMedialFlarePatchHeight ||
				handle == handlePoplitealPatchHeight)
				obImager.SetActiveEntity(OBImager.Entity.EdgePatchCentre, handle.AdjustmentName);
			else if (handle.Patch != String.Empty)
				obImager.SetActiveEntity(OBImager.Entity.Patch, handle.Patch);

			// collapse all patch height handles except for the one expanded
			foreach(PatchHeightSelectionHandle handlePatchHeightOthers in patchHeightHandles)
			{
				if (handlePatchHeightOthers != handle)
				{
					handlePatchHeightOthers.CollapseView();
				}
			}

			// highlight patch handles according to entity and maintain entity state
			HighlightPatchHandles(true, false);

			// reposition patch handles to the right location relative to the expanded patch selection handle objects
			PositionPatchHandles();

			obImager.RefreshForeground();
			obImager.Focus();
		}

		/// <summary>
		/// Collapsing frees space, so the other handles are repositioned.
		/// </summary>
		private void handlePatchHeight_Collapsed(object sender, EventArgs e)
		{
			PatchHeightSelectionHandle handle = (PatchHeightSelectionHandle) sender;

			// reposition patch handles to the right location relative to the expanded patch selection handle objects
			PositionPatchHandles();

			obImager.Focus();
		}
		#endregion
	}	
}
