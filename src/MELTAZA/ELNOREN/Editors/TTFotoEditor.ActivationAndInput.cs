using System;
using System.IO;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// This editor displays a wizard that takes the user through the photo marking and click measuring process.
	/// </summary>
	public partial class TTFotoEditor : Editor2, IWizardEventProvider
	{
		/// <summary>
		/// This method gets called when this editor is activated.
		/// </summary>
		public override void BecomeActive ()
		{
			// The base activation always runs, even when the required job data is missing; only
			// the menu and GC work is skipped then.
			base.BecomeActive();

			// Without a licence the imaging engine refuses to start; the user sees its answer.
			if (!ImagingStarted)
			{
				OnStatusStringUpdate(obImager.IntToString(licenceAnswer));
				return;
			}

			/// This check ensures that all needed parent data is available before the BecomeActive logic is executed.
			if(true == this.RequiredJobDataAvailableWhenArrivedAtTab)
			{
				// Make sure that the View menu option is enabled for this editor.
				this.mnuView.Enabled = true;

				// Check which orientation is displayed within the OBImager to determine which of the
				// View menu options to enable.
				// Check whether the OBImager's active orientation is anterior.
				if (this.obImager.Active == "Anterior")
				{
					// Anterior is displayed within the OBImager, so enable the View/Anterior option.
					this.mnuViewAnterior.Enabled = true;

					// Disable the View/Lateral option.
					this.mnuViewLateral.Enabled = false;
				}
					// Check whether the OBImager's active orientation is lateral.
				else if (this.obImager.Active == "Lateral")
				{
					// Disable the View/Anterior option.
					this.mnuViewAnterior.Enabled = false;

					// Lateral is displayed within the OBImager, so enable the View/Lateral option.
					this.mnuViewLateral.Enabled = true;
				}

				// Check whether the wizard is on the finish step.
				if (this.wizard.CurrentStepID == "WizardFinish")
				{
					// Enable the View/Anterior and View/Lateral options for viewing anterior and lateral
					// sides, respectively, of the limb.
					this.mnuViewAnterior.Enabled = true;
					// The finish step overrides the orientation check above, so both views are
					// enabled whichever side is active.
					this.mnuViewLateral.Enabled = true;
				}
					// Check whether the wizard is on a photo or side selection step.
				else if (
					this.wizard.CurrentStepID == "WizardStepSelectPhotos" ||
					this.wizard.CurrentStepID == "WizardStepSelectSide")
				{
					// Disable the View/Anterior and View/Lateral options.
					this.mnuViewAnterior.Enabled = false;
					// The selection steps also override it, so neither view can be picked before
					// photos and a side are chosen.
					this.mnuViewLateral.Enabled = false;
				}
				
				// Initiate garbage collection and wait until it has completed before continuing.
				GC.Collect();
				// Waiting for finalizers makes sure image resources from the previous editor are
				// released before this one continues.
				GC.WaitForPendingFinalizers();
			}
		}

		/// <summary>
		/// This method gets called when this editor is deactivated.
		/// </summary>
		public override void BecomeInactive ()
		{
			// The base deactivation always runs; the menu is disabled only when the data check
			// passed.
			base.BecomeInactive();
			if (!ImagingStarted)
				return;

			/// This check ensures that all needed parent data is available before the BecomeInactive logic is executed.
			if(true == this.RequiredJobDataAvailableWhenArrivedAtTab)
			{
				// Make sure that the View menu is disabled when this editor becomes inactive.
				this.mnuView.Enabled = false;

				// Disable the View/Anterior menu option.
				this.mnuViewAnterior.Enabled = false;

				// Disable the View/Lateral menu option.
				this.mnuViewLateral.Enabled = false;

				// Check whether the photo selector still exists.
				if(this.obPhotoSelector != null)
				{
					// This allows the next edit session to automatically include the same photos the
					// use selected.
					this.SetUserSetting("LastViewedJpgDirectory", this.obPhotoSelector.JpgDirectory, false);
					// The setting is saved to disk right away, so the folder is still remembered
					// if the application exits without another save.
					this.AppSettings.WriteSettings();
				}

				// Initiate garbage collection and wait until it has completed before continuing.
				GC.Collect();
				// The same forced collection runs on leaving, releasing the imager's resources
				// before the next editor starts.
				GC.WaitForPendingFinalizers();
			}
		}

		/// <summary>
		/// This method gets called when the size of this editor changes.
		/// </summary>
		private void TTFotoEditor_Resize (object sender, EventArgs e)
		{
			// Resize the OBImager.
			this.obImagerSetSize();

			// Refresh the background and foreground.
			this.obImager.RefreshAll();
		}

		/// <summary>
		/// Handles key presses on this editor.
		/// </summary>
		private void TTFotoEditor_KeyDown (object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// Handles key releases on this editor.
		/// </summary>
		private void TTFotoEditor_KeyUp (object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// This method gets called when the size of the OBImager changes.
		/// </summary>
		private void obImager_Resize (object sender, System.EventArgs e)
		{
			// Refresh the OBImager to use its new size.
			this.obImager.Refresh();
		}

		/// <summary>
		/// This method gets called when the user moves the mouse while inside the OBImager.
		/// </summary>
		private void obImager_MouseMove (object sender, MouseEventArgs e)
		{
			// These locals only take real values inside the add-patch branch. A mouse move with no
			// selected patch only gives the imager focus.
			string patch = string.Empty;
			// This is filled with a name the imager does not yet hold for this patch and side.
			string patchName = string.Empty;
			// The prefix is "P" for anterior or "L" for lateral, and it goes between the base name
			// and the counter.
			string sidePrefix = string.Empty;
			// i is reset again just before the name search, so this starting value is not relied
			// on.
			int i = 0;
			// Default the patch's 3D radial height and length.
			double radialHeightDefault = 10001;
			// This default stands until a matching entry in patchInfoList supplies the size.
			double sizeLength = 10001;
			// When Active is neither "Anterior" nor "Lateral", direction keeps this cast value and
			// sidePrefix stays empty, so the generated name has no side letter.
			Direction direction = (Direction) (-1);

			// Check whether a patch is selected.
			if (this.patchSelected != string.Empty && this.editingMode == EditingMode.AddPatch)
			{
				// When several entries share the selected name, the last match wins. With no
				// match, sizeLength keeps its default.
				foreach (PatchInfo patchInfo in this.data.patchInfoList)
				{
					// Check whether we're on the current patch being worked on.
					if (patchInfo.name ==
						this.patchSelected)
					{
						// Size is in millimetres; it is turned into pixels below by multiplying by
						// PixelsPerMM. For example, 40 mm at 3 pixels per mm gives a length of
						// 120.
						sizeLength = patchInfo.size;
					}
				}
				
				// Build the file name of the patch that we need to open.
				patch = Path.Combine(this.FixedDataPath, this.patchSelected + ".pat");

				// Check whether the OBImager's active orientation is anterior.
				if (this.obImager.Active == "Anterior")
				{
					// Set the orientation to anterior.
					direction = Direction.Anterior;

					// Prefix for a patch placed on the anterior side.
					sidePrefix = "P";
				}
					// Check whether the OBImager's active orientation is lateral.
				else if (this.obImager.Active == "Lateral")
				{
					// Set the orientation to lateral.
					direction = Direction.Lateral;

					// Prefix for a patch placed on the lateral side.
					sidePrefix = "L";
				}

				// The suffix counts up from 0 until a free name is found. If "X_P_0" and "X_P_1"
				// exist, the new patch becomes "X_P_2", so names stay unique per base name and
				// side.
				i = 0;
				
				// A patch with this name already exist, so keep incrementing i.
				while (obImager.PatchExists (this.patchSelected + "_" + sidePrefix + "_" + i))
				{
					// Increment the patch name.
					i++;
				}
				
				// A patch with this name does not already exist, so use it.
				patchName = this.patchSelected + "_" + sidePrefix + "_" + i;
		
				// Refresh the background and foreground.
				this.obImager.RefreshAll();

				// Load the new patch and use its unique patch Id to reference it with.
				// Check whether the side selection is left.
				if (this.data.AmputationSide == MELTAZA.ELNOREN.Side.Left)
				{
					// Specify left leg style options for creating the patch.
					obImager.CreatePatch (OBImager.CreatePatchOption.NoMirror,
						patchName, patch);
				}
					// Check whether the side selection is right.
				else
				{
					// Specify right leg style options for creating the patch.
					obImager.CreatePatch (OBImager.CreatePatchOption.XAxisMirror,
						patchName, patch);
				}

				// Prevent the active entity from still having focus.
				this.obImager.UnsetActiveEntity();

				// Make the related entity the active one.
				this.obImager.ActivePatch = patchName;

				// Get the default radial height of this patch.
				radialHeightDefault = (int) this.obImager.GetPatchDefaultRadialHeight (patchName);
				// The radial height was cast to int above, so any fraction from
				// GetPatchDefaultRadialHeight is dropped before it is stored and shown.
				this.obImager.Patch3DRadialHeight = radialHeightDefault;

				// Set the length of the new patch from the size of the selected patch.
				this.obImager.PatchLength = sizeLength * obImager.PixelsPerMM;

				// Find the next available patch height control and reference the patch on it.
				foreach (PatchHeightSelectionHandle patchHeightHandle in this.patchHeightHandles)
				{
					// Check whether this is the currently selected patch height control for the direction
					// of the patch and that even exists.
					if ((patchHeightHandle.Direction == direction) &&
						patchHeightHandle != this.handleMedialFlarePatchHeight &&
						patchHeightHandle != this.handlePoplitealPatchHeight &&
						patchHeightHandle.Patch == string.Empty)
					{
						// Reference this patch on the corresponding patch on.
						patchHeightHandle.Patch = patchName;
						// The handle's default is rounded separately from the truncated value
						// above, so both come from the same radial height.
						patchHeightHandle.DefaultValue = (int) Math.Round(radialHeightDefault);
						// A newly placed patch starts at its default, so resetting it later brings
						// it back to this same value.
						patchHeightHandle.Value = patchHeightHandle.DefaultValue;
	
						// Make sure the we've found a matching patch height control and don't continue
						// previously selected controls that don't have a patch reference on them.
						break;
					}
				}

				// Determine the min and max vertical ranges for each edge patch, based on the height
				// of the contour within the overlay.
				this.SetupEdgePatchHandles();

				// Determine the min and max radial heights for patch height controls, based on the
				// size of the volume.
				this.SetupPatchHandles (false);

				// Highlight the patch height control in red corresponding to the patch for the current
				// orientation within the OBImager, without unhighlighting any of the patch height
				// controls in the opposite orientation.
				this.HighlightPatchHandles (true, false);

				// Position the patch height controls along the side of the overlay.
				this.PositionPatchHandles ();

				// Editing anatomical landmarks mode.
				this.obImager.MouseMode = OBImager.Mouse.MouseDragPatch;

				// Reset the tool selected.
				this.patchSelected = string.Empty;
			}
				// There is a patch that needs to be added and reset, but the type currently isn't correct.
			else if (this.patchSelected != string.Empty && this.editingMode != EditingMode.AddPatch)
			{
				// Since the mouse has already been released by here, simply reset the patch being
				// selected.
				this.patchSelected = string.Empty;
			}

			// Give the OBImager focus.
			this.obImager.Focus();
		}

		/// <summary>
		/// This function gets called when a user clicks on the OBImager to select a location for their
		/// Marker photo.
		/// </summary>
		private void obImager_MouseDown (object sender, MouseEventArgs e)
		{
			// Check whether the wizard is running, whether the mouse mode is for setting a marker and
			// whether the click is away from an existing marker.
			if (this.wizard.Visible && this.obImager.MouseMode == OBImager.Mouse.SetMarker &&
				!this.MouseHitNearMarker (e.X, e.Y))
			{
				// Report the selected marker location.
				this.FireActionOccurred ("MarkerLocationSelected", e.X, e.Y);
			}

			// Give the OBImager focus.
			this.obImager.Focus();
		}

		/// <summary>
		/// This function gets called when a user releases the mouse after clicking on the OBImager.
		/// </summary>
		private void obImager_MouseUp (object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// This event gets called when a key is pressed while the OBImager has focus.  Only specific
		/// hot keys are captured.
		/// </summary>
		/// <param name="sender">The entity sending the activation.</param>
		/// <param name="e">KeyEventArgs. Contains data on the key being pressed.</param>
		private void obImager_KeyDown (object sender, KeyEventArgs e)
		{
			// Check for delete key down.
			if (e.KeyCode == Keys.Delete)
			{
				// We are in editing edit contour mode.
				if (this.editingMode == EditingMode.EditContour)
				{
					// Delete the selected contour point.
					this.obImager.DeleteSelectedContourPoint();

					// Refresh the foreground only.
					this.obImager.RefreshForeground();

					// Check whether the OBImager's active orientation is anterior.
					if (this.obImager.Active == "Anterior")
					{
						// Deleting a point changes the contour, so the smoothing options for this
						// side are turned off and must be chosen again.
						this.anteriorContourEditingSettings.SmoothingEnabled = false;
						// The unsmoothing option for this side is turned off for the same reason.
						this.anteriorContourEditingSettings.UnSmoothingEnabled = false;
					}
						// Check whether the OBImager's active orientation is lateral.
					else if (this.obImager.Active == "Lateral")
					{
						// The lateral settings are changed only when the lateral view is active,
						// so the other side keeps its state.
						this.lateralContourEditingSettings.SmoothingEnabled = false;
						// The lateral unsmoothing option is turned off for the same reason.
						this.lateralContourEditingSettings.UnSmoothingEnabled = false;
					}

					// The handle's active flags are cleared whichever side is shown, because one
					// shared contour-editing handle serves both sides.
					this.handleContourEditing.ContourSmoothingActive = false;
					// Clearing both flags keeps the shared handle from showing smoothing or
					// unsmoothing as applied after the point was deleted.
					this.handleContourEditing.ContourUnSmoothingActive = false;
				}
					// We are in adding a patch mode.
				else if (this.editingMode == EditingMode.AddPatch)

				{
					// Delete only acts when the active entity is a patch; other entity kinds are
					// left untouched in this mode.
					OBImager.Entity activeEntity;
					this.obImager.GetActiveEntity (out activeEntity);
					
					// Check whether the active entity is a patch.
					if (activeEntity == OBImager.Entity.Patch)
					{
						// Delete the selected patch.
						this.obImager.DeleteActiveEntity();

						// The side and active patch are saved here because the re-link passes
						// below switch Active and ActivePatch while they walk each side.
						string initialActiveSide = this.obImager.Active;
						// The saved patch is restored below only briefly; the active patch is then
						// cleared again.
						string initialActivePatch = this.obImager.ActivePatch;

						// Reset all the patch height controls to defaults on any patch that still
						// exists.
						foreach (PatchHeightSelectionHandle patchHeightHandle in this.patchHeightHandles)
						{
							// All handle links are dropped because the deleted patch may sit on
							// any handle. Rebuilding from the surviving patches avoids leaving a
							// handle pointing at a patch that is gone.
							patchHeightHandle.Patch = string.Empty;
						}

						// Switch to anterior.
						this.obImager.Active = "Anterior";

						// Anterior patches are re-linked first, so the anterior handles fill in
						// the order GetNextPatch returns them. Every handle was cleared above, so
						// each patch still present takes the next free anterior handle.
						string tempPatchName = this.obImager.GetNextPatch (true);
						// GetNextPatch(true) starts the walk and GetNextPatch(false) continues it.
						// An empty name ends the loop, so a side with no patches leaves its
						// handles unlinked.
						while (tempPatchName != string.Empty)
						{
							// Making each patch active before the handle loop is what makes
							// Patch3DRadialHeight return this patch's height.
							this.obImager.ActivePatch = tempPatchName;

							// Loop through each patch height control.
							foreach (PatchHeightSelectionHandle patchHeightHandle in this.patchHeightHandles)
							{
								// Look for the anterior controls and not the medial flare one, and one
								// that has no patch reference associated with them.
								if ((patchHeightHandle.Direction == Direction.Anterior) &&
									(patchHeightHandle != this.handleMedialFlarePatchHeight) &&
									patchHeightHandle.Patch == string.Empty)
								{
									// Reference the patch on this control.
									patchHeightHandle.Patch = tempPatchName;

									// Update the display on the control to reflect the radial
									// height of the new patch.
									patchHeightHandle.Value =
										(int) Math.Round(this.obImager.Patch3DRadialHeight);

									// Since this value is part of the loaded data, make it the default
									// value that is displayed when we're doing a data reset on the
									// current volume.
									patchHeightHandle.DefaultValue =
										(int) Math.Round(this.obImager.GetPatchDefaultRadialHeight (patchHeightHandle.Patch));

									// Set the tooltip text for the reset button for this control.
									patchHeightHandle.ResetButtonText =
										patchHeightHandle.DefaultValue + " mm";

									// The correct patch height handle has been found so break
									// out of this inner loop.
									break;
								}
							}

							// Get the next patch.
							tempPatchName = this.obImager.GetNextPatch (false);
						}

						// Prevent the active entity from still having focus.
						this.obImager.UnsetActiveEntity();

						// Set this to empty since there is no patch currently within the
						// active side view of the OBImager since we just nulled out the
						// patch references
						this.obImager.ActivePatch = string.Empty;

						// Ensure that none of the patch height controls are highlighted.
						this.HighlightPatchHandles (false, false);

						// Switch to lateral.
						this.obImager.Active = "Lateral";

						// The lateral pass reuses the cleared handle list. It skips the popliteal
						// handle just as the anterior pass skips the medial flare handle.
						tempPatchName = this.obImager.GetNextPatch (true);
						// An empty name ends the walk; with no lateral patches the lateral handles
						// stay unlinked.
						while (tempPatchName != string.Empty)
						{
							// Patch3DRadialHeight reads from the active patch, so the patch must
							// be made active before its handle value is read below.
							this.obImager.ActivePatch = tempPatchName;

							// Only the first free lateral handle is taken for each patch. If there
							// are more patches than free handles, the extra ones get no handle.
							foreach (PatchHeightSelectionHandle patchHeightHandle in this.patchHeightHandles)
							{
								// Look for the lateral controls and not the popliteal depression one,
								// and one that has no patch reference associated with them.
								if ((patchHeightHandle.Direction == Direction.Lateral) &&
									(patchHeightHandle != this.handlePoplitealPatchHeight) &&
									patchHeightHandle.Patch == string.Empty)
								{
									// Reference the patch on this control.
									patchHeightHandle.Patch = tempPatchName;

									// Update the display on the control to reflect the radial
									// height of the new patch.
									patchHeightHandle.Value =
										(int) Math.Round(this.obImager.Patch3DRadialHeight);

									// Since this value is part of the loaded data, make it the default
									// value that is displayed when we're doing a data reset on the
									// current volume.
									patchHeightHandle.DefaultValue = 
										(int) Math.Round(this.obImager.GetPatchDefaultRadialHeight (patchHeightHandle.Patch));

									// Set the tooltip text for the reset button for this control.
									patchHeightHandle.ResetButtonText =
										patchHeightHandle.DefaultValue + " mm";

									// The correct patch height handle has been found so break
									// out of this inner loop.
									break;
								}
							}

							// Get the next patch.
							tempPatchName = this.obImager.GetNextPatch (false);
						}
							
						// Set this back to the active patch that we started with.
						this.obImager.ActivePatch = initialActivePatch;

						// Prevent the active entity from still having focus.
						this.obImager.UnsetActiveEntity();

						// Set this to empty since there is no patch currently within the
						// active side view of the OBImager since we just nulled out the
						// patch references
						this.obImager.ActivePatch = string.Empty;

						// Ensure that none of the patch height controls are highlighted.
						this.HighlightPatchHandles (false, false);

						// Reset the orientation to what it was before we looked for patches.
						this.obImager.Active = initialActiveSide;

						// Update the edge patches using the new patch density settings.
						this.SetupEdgePatchHandles();

						// Set the max ranges for the patch slider handles.
						this.SetupPatchHandles (false);

						// Place the patch height controls in the correct positions on the side of the
						// overlay.
						this.PositionPatchHandles ();

						// Refresh the foreground only.
						this.obImager.RefreshForeground();
					}
				}
			}
			// Check for z key down.
			else if (e.KeyCode == Keys.Z)
			{
				// Since this the "zoom in" mode doesn't toggle, make sure that we're not in the middle of
				// another mouse mode.
				if (this.previousMouseMode == OBImager.Mouse.MouseNone)
				{
					// Remember what the previous mouse mode was.
					this.previousMouseMode = this.obImager.MouseMode;

					// Go into "zoom in" mode.
					this.obImager.MouseMode = OBImager.Mouse.MouseZoom;

					// Refresh the background and foreground.
					this.obImager.RefreshAll();
				}
			}
			// Check for r key down.
			else if (e.KeyCode == Keys.R)
			{
				// Since this the "zoom to fit" mode doesn't toggle, make sure that we're not in the
				// middle of another mouse mode.
				if (this.previousMouseMode == OBImager.Mouse.MouseNone)
				{
					// Remember what the previous mouse mode was.
					this.previousMouseMode = this.obImager.MouseMode;

					// Zoom to fit.
					this.obImager.Zoom (1);

					// Refresh the background and foreground.
					this.obImager.RefreshAll();
				}
			}
			// Check for s key down.
			else if (e.KeyCode == Keys.S)
			{
				// Since this mode doesn't toggle, make sure that we're not in the middle of another
				// mouse mode.
				if (this.previousMouseMode == OBImager.Mouse.MouseNone)
				{
					// Remember what the previous mouse mode was.
					this.previousMouseMode = this.obImager.MouseMode;

					// Check whether the mouse is in edit contour mode.
					if (this.editingMode == EditingMode.EditContour)
					{
						// Go into "Edit contour" mode.
						this.obImager.MouseMode = OBImager.Mouse.MouseDragPoint;
					}
					else
					{
						// Go into "Set marker" mode.
						this.obImager.MouseMode = OBImager.Mouse.SetMarker;
					}

					// Refresh the background and foreground.
					this.obImager.RefreshAll();
				}
			}
			// Check for space key down.
			else if (e.KeyCode == Keys.Space)
			{
				// Since this the "pan" mode doesn't toggle, make sure that we're not in the
				// middle of another mouse mode.
				if (this.previousMouseMode == OBImager.Mouse.MouseNone)
				{
					// Remember what the previous mouse mode was.
					this.previousMouseMode = this.obImager.MouseMode;

					// Go into "pan" mode.
					this.obImager.MouseMode = OBImager.Mouse.MouseDragImage;

					// Refresh the background and foreground.
					this.obImager.RefreshAll();
				}
			}
		}

		/// <summary>
		/// This event gets called when a key is released while the OBImager has focus.  Only
		/// specific hot keys are captured.
		/// </summary>
		/// <param name="sender">The entity sending the activation.</param>
		/// <param name="e">KeyEventArgs. Contains data on the key being released.</param>
		private void obImager_KeyUp (object sender, KeyEventArgs e)
		{
			// Check for z, s, r or space key up.
			if (e.KeyCode == Keys.Z || e.KeyCode == Keys.S ||
				e.KeyCode == Keys.R || e.KeyCode == Keys.Space)
			{
				// Check whether the internal mouse mode was set.
				if (this.previousMouseMode != OBImager.Mouse.MouseNone)
				{
					// Restore mouse mode to what it was before..
					this.obImager.MouseMode = this.previousMouseMode;
				}
				else
				{
					// Place into default mouse mode.
					this.obImager.MouseMode = OBImager.Mouse.SetMarker;
				}

				// Refresh the background and foreground.
				this.obImager.RefreshAll();

				// Put focus back on the OBImager.
				this.obImager.Focus();

				// Reset the mouse mode tracking variable.
				this.previousMouseMode = OBImager.Mouse.MouseNone;
			}
		}

		/// <summary>
		/// This method gets called when the user has moved a point on the contour.
		/// </summary>
		/// <param name="sender">The entity sending the contour point dragged event.</param>
		private void obImager_ContourPointDraggedEvent (object sender)
		{
			// Check whether the OBImager's active orientation is anterior.
			if (this.obImager.Active == "Anterior")
			{
				// Dragging a point changes the contour by hand, so smoothing for the active side
				// is turned off, as it is when a point is deleted.
				this.anteriorContourEditingSettings.SmoothingEnabled = false;
				// Unsmoothing for the active side is turned off along with smoothing.
				this.anteriorContourEditingSettings.UnSmoothingEnabled = false;
			}
				// Check whether the OBImager's active orientation is lateral.
			else if (this.obImager.Active == "Lateral")
			{
				// Only the active side's settings change.
				this.lateralContourEditingSettings.SmoothingEnabled = false;
				// The lateral unsmoothing option is turned off with the smoothing option.
				this.lateralContourEditingSettings.UnSmoothingEnabled = false;
			}

			// The shared handle's flags are cleared whichever side is active.
			this.handleContourEditing.ContourSmoothingActive = false;
			// The unsmoothing flag is cleared with the smoothing flag.
			this.handleContourEditing.ContourUnSmoothingActive = false;

			// If the edge patches exist, update them.
			if (this.obImager.EdgePatchExists())
			{
				// Edge patches follow the contour, so they are rebuilt after each drag. The check
				// avoids updating edge patches that do not exist.
				this.obImager.UpdateEdgePatch();
			}
		}

		/// <summary>
		/// This method gets called when the user has remove a notch on the contour.
		/// </summary>
		/// <param name="sender">The entity sending the contour notch removed event.</param>
		private void obImager_ContourNotchRemovedEvent (object sender)
		{
			// Check whether the OBImager's active orientation is anterior.
			if (this.obImager.Active == "Anterior")
			{
				// Removing a notch is treated like dragging a point, so smoothing state is reset
				// in the same way.
				this.anteriorContourEditingSettings.SmoothingEnabled = false;
				// Unsmoothing for the active side is turned off along with smoothing.
				this.anteriorContourEditingSettings.UnSmoothingEnabled = false;
			}
				// Check whether the OBImager's active orientation is lateral.
			else if (this.obImager.Active == "Lateral")
			{
				// Only the active side's settings change.
				this.lateralContourEditingSettings.SmoothingEnabled = false;
				// The lateral unsmoothing option is turned off with the smoothing option.
				this.lateralContourEditingSettings.UnSmoothingEnabled = false;
			}

			// The shared handle's flags are cleared whichever side is active.
			this.handleContourEditing.ContourSmoothingActive = false;
			// The unsmoothing flag is cleared with the smoothing flag.
			this.handleContourEditing.ContourUnSmoothingActive = false;

			// If the edge patches exist, update them.
			if (this.obImager.EdgePatchExists())
			{
				// Edge patches are rebuilt to match the changed contour.
				this.obImager.UpdateEdgePatch();
			}
		}

		/// <summary>
		/// This method gets called when the user changes the mouse mode in the OBImager.
		/// </summary>
		/// <param name="sender">The entity sending the mouse mode changed event.</param>
		/// <param name="args">Contains data on what the new mouse mode is.</param>
		private void obImager_MouseModeChangedEvent (object sender,
			MELTAZA.ELNOREN.Forms.Controls.MouseModeChangedEventArgs args)
		{
			// Check whether mouse mode changed to any mouse mode that doesn't have a button on the
			// toolbar.
			// Check for Mode.SetMarker || Mode.EditContour || Mode.EditPatch mode.
			if ((int) args.newMouseMode == (int) OBImager.Mouse.SetMarker ||
				(int) args.newMouseMode == (int) OBImager.Mouse.MouseDragPoint ||
				(int) args.newMouseMode == (int) OBImager.Mouse.MouseDragPatch)
			{
				// Check whether it's not already set to Mode.None mode.
				if (this.viewToolBar.Mode != ViewToolBarButton.ViewToolBarSelect)
				{
					// Change the toolbar button to reflect that there isn't a button corresponding
					// to the mouse mode anymore.
					this.viewToolBar.Mode = ViewToolBarButton.ViewToolBarSelect;
				}
			}
			// Check for Mode.Pan mode.
			else if ((int) args.newMouseMode == (int) OBImager.Mouse.MouseDragImage)
			{
				// Check whether it's not already set to Mode.Pan mode.
				if (this.viewToolBar.Mode != ViewToolBarButton.ViewToolBarDrag)
				{
					// Change the toolbar button to reflect pan mode.
					this.viewToolBar.Mode = ViewToolBarButton.ViewToolBarDrag;
				}
			}
			// Check for Mode.ZoomIn || Mode.ZoomOut mode.
			else if ((int) args.newMouseMode == (int) OBImager.Mouse.MouseZoom ||
				(int) args.newMouseMode == (int) OBImager.Mouse.MouseZoomOut)
			{
				// Check whether it's not already set to zoom mode.
				if (this.viewToolBar.Mode != ViewToolBarButton.ViewToolBarZoomIn)
				{
					// Change the toolbar button to reflect zoom mode.
					this.viewToolBar.Mode = ViewToolBarButton.ViewToolBarZoomIn;
				}
			}
			// Check for Mode.ZoomToFit mode.
			else if ((int) args.newMouseMode == (int) OBImager.Mouse.ZoomToFit)
			{
				// Check whether it's not already set to ZoomToFit mode.
				if (this.viewToolBar.Mode != ViewToolBarButton.ViewToolBarZoomFit)
				{
					// Change the toolbar button to reflect ZoomToFit mode.
					this.viewToolBar.Mode = ViewToolBarButton.ViewToolBarZoomFit;
				}
			}
		}

		/// <summary>
		/// This method gets called when the user activates an edge patch.
		/// </summary>
		/// <param name="sender">The entity sending the patch activated event.</param>
		/// <param name="args">Contains data on whether the patch is activated.</param>
		private void obImager_EdgePatchClickActivatedEvent (object sender,
			MELTAZA.ELNOREN.Forms.Controls.PatchClickActivatedEventArgs args)
		{
			// Check whether the patch has been activated.
			if (args.activated)
			{
				// Highlight the patch handles corresponding to the active patch.
				this.HighlightPatchHandles (true, true);
			}
				// The patch has been deactivated.
			else
			{
				// Highlight the patch handles corresponding to the active patch.
				this.HighlightPatchHandles (true, false);
			}
		}

		/// <summary>
		/// This method gets called when the user activates a patch.
		/// </summary>
		/// <param name="sender">The entity sending the patch activated event.</param>
		/// <param name="args">Contains data on whether the patch is activated.</param>
		private void obImager_PatchClickActivatedEvent (object sender,
			MELTAZA.ELNOREN.Forms.Controls.PatchClickActivatedEventArgs args)
		{
			// Check whether the patch has been activated.
			if (args.activated)
			{
				// Highlight the patch handles corresponding to the active patch.
				this.HighlightPatchHandles (true, true);
			}
				// The patch has been deactivated.
			else
			{
				// Highlight the patch handles corresponding to the active patch.
				this.HighlightPatchHandles (true, false);
			}
		}
	}
}
