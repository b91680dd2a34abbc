/*
 * Answers the wizard's step-by-step action requests for this editor and drives the imager to match
 * each step. A single handler first picks the active view from the current step's direction, then
 * dispatches on the action string to do one of four things: set up or close a step's GUI, read or
 * write the photos, side, overlay and image bytes in data, or place landmark markers.
 * Alignment-tool and edge-patch creation is gated by updateState flags, which are cleared once the
 * object is built, so later visits reuse or update it. The FireActionOccurred overloads carry
 * events the other way, from photo selection to WizardActionOccurred subscribers. The remaining
 * handlers pause, resume or restart the wizard, switch views, map toolbar buttons to mouse modes,
 * and step the contour filter angle by 7 within 130 to 180 to smooth or unsmooth.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using CAFS = MELTAZA.ELNOREN;
using CAFSData = MELTAZA.ELNOREN.Data;
using CAFSForms = MELTAZA.ELNOREN.Forms;
using CAFSControls = MELTAZA.ELNOREN.Forms.Controls;

namespace MELTAZA.ELNOREN.Editors
{
	public partial class TTFotoEditor : Editor2, IWizardEventProvider
	{		
		#region Wizard related methods
		/// <summary>
		/// Queries return their answer by setting actionRequired.returnVal, which the raising code
		/// reads after the event returns. Action strings are matched exactly by the switch, and an
		/// unknown action does nothing beyond the view selection below.
		/// </summary>
		private void wizard_ActionRequiredEvent(object sender, ActionRequiredEventArgs actionRequired)
        {
            // Filled only by the GetOverlay case, through the ref argument of SaveContourToString.
            string contour = null;
           
            // Steps with a direction other than Anterior or Lateral keep the current view, falling
            // back to "Lateral" only when no view is active. With no current step the handler
            // returns before the switch, so a Get action then leaves returnVal unchanged.
            if (wizard.CurrentStep != null)     //selects the view depending on the step..
            {
                if (wizard.CurrentStep.Direction == MELTAZA.ELNOREN.Direction.Anterior)
                {
                    this.obImager.Active = "Anterior";
                }
                else if (wizard.CurrentStep.Direction == MELTAZA.ELNOREN.Direction.Lateral)
                {
                    this.obImager.Active = "Lateral";
                }
                else if (this.obImager.Active == string.Empty)
                {
                    this.obImager.Active = "Lateral";
                }
            }
            else
                return;
            switch (actionRequired.action)
            {
                #region Photo Selection step
                case "SetupPhotoSelectorGUI":
                    this.SetupGUI("PhotoSelectorGUI");
                    this.Refresh();
                    break;
                // Pushes whichever photos were chosen into their views; photosChanged is set if at
                // least one photo is present and left alone if neither is.
                case "ClosePhotoSelectorGUI":                    
                    if (data.CoronalFoto != null)                        
                    {
                        this.SetImageInOBImager(MELTAZA.ELNOREN.Direction.Anterior, data.CoronalFoto);
                        photosChanged = true;
                    }
                    if (data.SagittalFoto != null)
                    {
                        this.SetImageInOBImager(MELTAZA.ELNOREN.Direction.Lateral, data.SagittalFoto);
                        photosChanged = true;
                    }
                    // The last browsed directory is saved to user settings and written out at
                    // once, so it survives even if the editor is not saved.
                    if (this.obPhotoSelector != null)
                    {
                        this.SetUserSetting("LastViewedJpgDirectory", obPhotoSelector.JpgDirectory, false);
                        AppSettings.WriteSettings();
                    }
                    // Resized after the images are loaded so the imager fits the new pictures.
                    this.obImagerSetSize();
                    break;

                // The photo name arrives in val and is compared ignoring case, so "coronalfoto"
                // also matches. A non-string val becomes null through the as cast, which matches
                // neither name and returns null.
                case "GetImage":
                    {
                        Image retimg = null;
                        if (string.Compare(actionRequired.val as string, "CoronalFoto", true) == 0)
                        {
                            retimg = data.CoronalFoto;
                        }
                        else if (string.Compare(actionRequired.val as string, "SagittalFoto", true) == 0)
                        {
                            retimg = data.SagittalFoto;
                        }
                        else
                            retimg = null;
                        actionRequired.returnVal = retimg;
                    }
                    break;
                // Unlike GetImage, the photo name comes from tag, the image from val and the file
                // path from data. If val is not an Image, the as cast stores null and clears that
                // photo. Names other than the two known ones are ignored.
                case "SetImage":
                    {
                        if (string.Compare(actionRequired.tag, "CoronalFoto", true) == 0)                        
                        {
                            data.CoronalFoto = actionRequired.val as Image;
                            data.CoronalFotoPath = actionRequired.data as String;
                        }
                        else if (string.Compare(actionRequired.tag, "SagittalFoto", true) == 0)
                        {
                            data.SagittalFoto = actionRequired.val as Image;
                            data.SagittalFotoPath = actionRequired.data as String;
                        }
                    }
                    break;
                #endregion
                #region Select Side step
                case "SetupSelectSideGUI":
                    this.SetupGUI("SelectSideGUI");
                    this.Refresh();
                    break;
                // Repeats the photo push from ClosePhotoSelectorGUI before recording the chosen
                // side.
                case "CloseSelectSideGUI":                    
                    if (data.CoronalFoto != null)                        
                    {
                        this.SetImageInOBImager(MELTAZA.ELNOREN.Direction.Anterior, data.CoronalFoto);
                        photosChanged = true;
                    }
                    if (data.SagittalFoto != null)
                    {
                        this.SetImageInOBImager(MELTAZA.ELNOREN.Direction.Lateral, data.SagittalFoto);
                        photosChanged = true;
                    }                 
                    // val must hold a boxed Side, or the cast throws. Any value other than Right
                    // is treated as Left, and data.AmputationSide and the view selector's side are
                    // always set together.
                    if ((MELTAZA.ELNOREN.Side)actionRequired.val == MELTAZA.ELNOREN.Side.Right)
                    {
                        data.AmputationSide = MELTAZA.ELNOREN.Side.Right;
                        viewSelector.WhichSide = CAFSControls.ViewSelectorSide.Right;
                    }
                    else            //left side
                    {
                        data.AmputationSide = MELTAZA.ELNOREN.Side.Left;
                        viewSelector.WhichSide = CAFSControls.ViewSelectorSide.Left;
                    }                    
                    break;
                case "GetAmputationSide":
                    actionRequired.returnVal = data.AmputationSide;
                    break;
                // The entry side is kept in an editor field, separate from data.AmputationSide,
                // and val must again be a boxed Side.
                case "SetWizardEntrySide":
                    this.wizardEntrySide = (MELTAZA.ELNOREN.Side)actionRequired.val;
                    break;
                case "GetWizardEntrySide":
                    actionRequired.returnVal = this.wizardEntrySide;
                    break;
                #endregion
                #region MPT Marker Placement step
                // Mouse clicks now place markers, and only the lead bitmap and markers are drawn,
                // through the edge-patch-aware filter helper.
                case "SetupPlaceMarkerGUI":
                    this.SetupGUI("PlaceMarkerGUI");
                    this.obImager.MouseMode = CAFSControls.OBImager.Mouse.SetMarker;
                    SetDrawFilterAccountingForEdgePatch(CAFSControls.OBImager.ObjectFilter.LeadBitmap | CAFSControls.OBImager.ObjectFilter.Markers);                    
                    this.obImagerSetSize();
                    this.obImager.RefreshAll();                   
                    this.Refresh();
                    break;
                case "ClosePlaceMarkerGUI":
                    break;
                #endregion
                #region Alignment step
                // Only the mouse mode and GUI change when no view is active; the tool setup below
                // needs an active view.
                case "SetupAlignmentToolGUI":
                    this.SetupGUI("AlignmentToolGUI");
                    this.obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseDragImage;
                    if (this.obImager.Active != string.Empty)
                    {
                        // A hidden centre marker is placed at normalised control coordinates (0.5,
                        // 0.5), the middle of the control, and the proximal translate entity is
                        // made active for dragging.
                        this.obImager.AddMarker(CAFSControls.OBImager.CoordinateSystem.NormalisedControlCoords, CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.AlignmentToolCenterMarker, 0.5, 0.5);
                        this.obImager.SetMarkerVisible(CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.AlignmentToolCenterMarker, false);
                        this.obImager.SetActiveEntity(CAFSControls.OBImager.Entity.AlignmentToolTranslate, "Proximal");
                        this.obImager.SetDrawFilter(CAFSControls.OBImager.ObjectFilter.LeadBitmap | CAFSControls.OBImager.ObjectFilter.Markers);
                        this.obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseDragImage;

                        // Keeps its initial 0 when neither branch builds a tool, and that value is
                        // what the error checks below compare against OK.
                        int err = 0;
                        if (obImager.Active == "Anterior")
                        {
                            // The tool is rebuilt when the create flag is set or no "Proximal"
                            // tool exists. The flag is cleared after one build, so a revisit
                            // reuses the existing tool. The anterior and lateral calls differ only
                            // in the direction and in the third numeric argument (60 versus 20).
                            if (updateState.CoronalAlignmentToolCreate || !this.obImager.AlignmentToolExists("Proximal"))
                            {
                                OBImagerTools.ShowAlignmentTool(this.obImager, data.AmputationSide, Direction.Anterior,
                                   -1, CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.MPT,
                                   65, 110, 60, 5, out err);
                                updateState.CoronalAlignmentToolCreate = false;
                            }
                        }
                        else if (obImager.Active == "Lateral")
                        {
                            if (updateState.SagittalAlignmentToolCreate || !this.obImager.AlignmentToolExists("Proximal"))
                            {
                                OBImagerTools.ShowAlignmentTool(this.obImager, data.AmputationSide, Direction.Lateral,
                                            -1, CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.MPT,
                                            65, 110, 20, 5, out err);
                                updateState.SagittalAlignmentToolCreate = false;
                            }
                        }
                        this.obImagerSetSize();
                        this.obImager.RefreshAll();
                        // The imager is resized and refreshed before either exception, so the user
                        // sees the current state behind the message. ContourTooSmall gets its own
                        // message; any other non-OK code reports a missing contour and suggests
                        // moving the MPT marker or changing the trigger level. The create flag is
                        // already cleared at this point, so a later visit rebuilds only if no tool
                        // exists.
                        if (err == (int)CAFSControls.OBImager.OBImagerError.ContourTooSmall)
                            throw new OBException(GetTranslation("AlignmentToolFailed"), string.Empty, string.Empty);
                        else if (err != (int)CAFSControls.OBImager.OBImagerError.OK)
                        {
                            this.obImagerSetSize();
                            this.obImager.RefreshForeground();
                            throw new OBException(GetTranslation("ValidContourNotFound"), GetTranslation("MoveMPTorChangeTriggerLevel"), string.Empty);
                        }

                        // The side check runs only for the lateral view; the anterior view counts
                        // as correct. A wrong side only warns and does not stop the step.
                        bool amputationSideCorrect = true;
                        if (this.obImager.Active == "Lateral")
                            amputationSideCorrect = OBImagerTools.IsAmputationSideCorrect(this.obImager, Direction.Lateral, -1);
                        if (!amputationSideCorrect)
                            MessageBox.Show(GetTranslation("IncorrectAmputationSide"), GetTranslation("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    
                    this.Refresh();    
                    break;
                
                // Lines are first added to the draw filter and then deleted from the active view
                // only, leaving other object types in place.
                case "CloseAlignmentToolGUI":
                    if (this.obImager.Active != string.Empty)
                    {
                        this.obImager.SetDrawFilter(CAFSControls.OBImager.ObjectFilter.LeadBitmap | CAFSControls.OBImager.ObjectFilter.Lines);
                        this.obImager.DeleteSelective(this.obImager.Active, CAFSControls.OBImager.ObjectFilter.Lines);
                    }
                    break;
                #endregion
                #region Edit Contour step
                case "SetupEditContourGUI":
                    this.SetupGUI("EditContourGUI");
                    this.obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseDragImage;
                    // val must be a boxed bool. The contour is recomputed only when val is false,
                    // a view is active, and the current contour has at most 10 points: a size of 8
                    // is recomputed, while 11 is kept as is.
                    if(!(bool)actionRequired.val && this.obImager.Active!=string.Empty
						&& this.obImager.ContourSize <= 10)         //If the contour exists but is bad from the connection, recalculate it
                    {
                        int err = (int)CAFSControls.OBImager.OBImagerError.OK;
                        SetDrawFilterAccountingForEdgePatch(CAFSControls.OBImager.ObjectFilter.LeadBitmap
															| CAFSControls.OBImager.ObjectFilter.AlignmentTool | CAFSControls.OBImager.ObjectFilter.Patches | CAFSControls.OBImager.ObjectFilter.Markers);
						// Uses the current trigger level, narrowed to short, and the TDE landmark.
						// err goes in as OK and is replaced by the returned code.
						err = this.obImager.FindContour(CAFSControls.OBImager.FindContourOption.ImageObjectColour | CAFSControls.OBImager.FindContourOption.WhiteObjectOnBlackBackground |
					                              CAFSControls.OBImager.FindContourOption.ConnectedWithProximalAreaThresholdCenterMarker, CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.TDE, (short)this.contourTriggerLevelCurrent,
                                        0.3, 20, 2, 300, 5000, err);
                        if (err != (int)CAFSControls.OBImager.OBImagerError.OK)
                        {
                            this.obImagerSetSize();
                            this.obImager.RefreshForeground();
                            throw new OBException(GetTranslation("ValidContourNotFound"), string.Empty, string.Empty);
                        }

                        // The chop reports through retmessage. "ContourNotChopped" aborts the step
                        // with an exception, while "HeightReductionNotNull" only warns and lets
                        // the step continue.
                        string retmessage = string.Empty;
                        OBImagerTools.ContourChopProximal(this.obImager, data.HighLevelMarkerToTOC, out retmessage);
                        if (retmessage == "ContourNotChopped")
                        {
                            this.obImager.RefreshForeground();
                            throw new OBException(GetTranslation("InsufficientContourProximallyOfMPT"), GetTranslation("MoveMPTorChangeTriggerLevel"), string.Empty);
                        }
                        else if (retmessage == "HeightReductionNotNull")
                        {
                            System.Windows.Forms.MessageBox.Show(GetTranslation("LegVeryCloseToPhotoEdge"), GetTranslation("Warning"),
                                                                      System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        // The bounds 130 and 180, ratio 0.1 and step 7 match the limits used by
                        // the smooth and unsmooth buttons below.
                        OBImagerTools.ContourFilterToLimit(this.obImager, 130, 180, 0.1, 7);
                    }

                    // Entering the step re-enables both smoothing directions for the active view's
                    // settings and for the panel, before editing is switched on.
                    if (obImager.Active == "Anterior")
                    {
                        anteriorContourEditingSettings.SmoothingEnabled = true;
                        anteriorContourEditingSettings.UnSmoothingEnabled = true;
                    }
                    else if (obImager.Active == "Lateral")
                    {
                        lateralContourEditingSettings.SmoothingEnabled = true;
                        lateralContourEditingSettings.UnSmoothingEnabled = true;
                    }
                    this.handleContourEditing.ContourSmoothingActive = true;
                    this.handleContourEditing.ContourUnSmoothingActive = true;
                    ContourEditingOn();
                    this.obImagerSetSize();
                    this.obImager.RefreshAll();
                    this.Refresh();
                    break;
                // Patch work after editing runs only when SuppressPatchesInWizard is true;
                // otherwise the case ends right after editing is turned off. The create-or-update
                // logic is the same as in SetupPatchesGUI.
                case "CloseEditContourGUI":
                    ContourEditingOff();
                    //begin code to create or update patches
                    if (!SuppressPatchesInWizard)
                        break;
                    if (this.obImager.Active == "Anterior")
                    {
                        // A patch is created when none exists or the view's create flag is set.
                        // The else branch is reached only when a patch exists, and it just
                        // reapplies the height from the handle and recomputes the patch against
                        // the edited contour.
                        if (!this.obImager.EdgePatchExists() || updateState.CoronalEdgePatchCreate)
                        {
                            MedialFlarePatchCreate();
                            updateState.CoronalEdgePatchCreate = false;
                        }
                        else if (this.obImager.EdgePatchExists())
                        {
                            this.obImager.SetEdgePatchRadialHeight(handleMedialFlarePatchHeight.Value);
                            this.obImager.UpdateEdgePatch();
                        }
                    }
                    else if (this.obImager.Active == "Lateral")
                    {
                        // Lateral counterpart: uses the popliteal patch and its height handle
                        // instead of the medial flare ones.
                        if (!this.obImager.EdgePatchExists() || updateState.SagittalEdgePatchCreate)
                        {
                            PoplitealPatchCreate();
                            updateState.SagittalEdgePatchCreate = false;
                        }
                        else if (this.obImager.EdgePatchExists())
                        {
                            this.obImager.SetEdgePatchRadialHeight(handlePoplitealPatchHeight.Value);
                            this.obImager.UpdateEdgePatch();
                        }
                    }
                    break;
                #endregion
                #region Patches step
                // Clears any active entity, active patch and handle highlight before the GUI
                // switch, so no selection from an earlier step carries over.
                case "SetupPatchesGUI":
                    ValidatePatchHandles();
                    this.obImager.UnsetActiveEntity();
					this.obImager.ActivePatch = string.Empty;
                    HighlightPatchHandles(false, false);
                    this.SetupGUI("PatchesGUI");
                    //begin get patches, create patches dialog code                    
                    if (this.obImager.Active != string.Empty)
                    {
                        if (this.obImager.Active == "Anterior")
                        {
                            if (!this.obImager.EdgePatchExists() || updateState.CoronalEdgePatchCreate)
                            {
                                MedialFlarePatchCreate();
                                updateState.CoronalEdgePatchCreate = false;
                            }
                            else if (this.obImager.EdgePatchExists())
                            {
                                this.obImager.SetEdgePatchRadialHeight(handleMedialFlarePatchHeight.Value);
                                this.obImager.UpdateEdgePatch();
                            }
                        }
                        else if (this.obImager.Active == "Lateral")
                        {
                            if (!this.obImager.EdgePatchExists() || updateState.SagittalEdgePatchCreate)
                            {
                                PoplitealPatchCreate();
                                updateState.SagittalEdgePatchCreate = false;
                            }
                            else if (this.obImager.EdgePatchExists())
                            {
                                this.obImager.SetEdgePatchRadialHeight(handlePoplitealPatchHeight.Value);
                                this.obImager.UpdateEdgePatch();                                
                            }
                        }

                        // Handles and the browser are set up after the edge patch exists, so they
                        // reflect the patch that was just created or updated.
                        SetDrawFilterAccountingForEdgePatch(CAFSControls.OBImager.ObjectFilter.LeadBitmap |
				                         			     		CAFSControls.OBImager.ObjectFilter.Patches);
                        SetupEdgePatchHandles();
                        SetupPatchBrowser();
                        
						// AddPatch mode holds until ClosePatchesGUI resets it to Default.
						this.editingMode=EditingMode.AddPatch;
                    }
                    //end get patches
                    this.obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseDragImage;
                    this.obImagerSetSize();
                    this.obImager.RefreshAll();                                        
                    this.Refresh();
                    break;
                case "ClosePatchesGUI":
                    this.editingMode=EditingMode.Default;
                    break;
                #endregion
                #region Finish and Advanced View step
                // Mouse input is disabled, the selection is cleared, and the final draw filter is
                // applied to both views, not just the active one.
                case "SetupFinishGUI":
                    this.SetupGUI("FinishGUI");
                    this.obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseNone;
                    if (this.obImager.Active != string.Empty)
                    {
                        this.obImager.UnsetActiveEntity();
                        this.obImager.ActivePatch = string.Empty;
                    }
                    HighlightPatchHandles(false, false);
                    if (this.obImager.Active != string.Empty)
                    {
                        SetDrawFiltersForBothViews(CAFSControls.OBImager.ObjectFilter.LeadBitmap |
                                                   CAFSControls.OBImager.ObjectFilter.AlignmentTool | CAFSControls.OBImager.ObjectFilter.Patches |
                                                   CAFSControls.OBImager.ObjectFilter.Markers, true);
                        this.editingMode = EditingMode.Default;
                        SetupPatchBrowser();
                    }
                    
                    this.obImagerSetSize();
                    this.obImager.RefreshAll();                    
                    this.Refresh();
                    break;
                case "CloseFinishGUI":
                    break;
                // Uses goToSocketView, which SetGotoSocketView stores and persists.
                case "SetupAdvancedGUI":
                    this.SetupAdvancedView(goToSocketView);
                    this.Refresh();
                    break;
                case "CloseAdvancedGUI":
                    break;
                // val must be a boxed bool; the choice is saved to user settings and written out
                // at once.
                case "SetGotoSocketView":
                    goToSocketView = (bool)actionRequired.val;
                    this.SetUserSetting("SocketViewOnFinishWizard", goToSocketView, false);
                    AppSettings.WriteSettings();
                    break;
                #endregion
                #region Reference Marker step
                // val names the landmark, and x and y are control coordinates from the click. Each
                // marker gets translated initials. Only DCP and PCP are then refined by
                // LocateAccurateReferenceMarkers. An unknown name or no active view places
                // nothing, but the form is still refreshed.
                case "AddMarker":
                    {
                        switch ((string)actionRequired.val)
                        {
                            case "DCP":
                                if (this.obImager.Active != string.Empty)
                                {
                                    this.obImager.AddMarker(CAFS.Forms.Controls.OBImager.CoordinateSystem.ControlCoords,
                                                            CAFS.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.DCP, actionRequired.x, actionRequired.y);
                                    this.obImager.SetMarkerInitials(CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.DCP, GetTranslation("MarkerDCP"));
                                    LocateAccurateReferenceMarkers(CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.DCP);
                                }
                                break;
                            case "PCP":
                                if (this.obImager.Active != string.Empty)
                                {
                                    this.obImager.AddMarker(CAFS.Forms.Controls.OBImager.CoordinateSystem.ControlCoords,
                                                            CAFS.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.PCP, actionRequired.x, actionRequired.y);
                                    this.obImager.SetMarkerInitials(CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.PCP, GetTranslation("MarkerPCP"));
                                    LocateAccurateReferenceMarkers(CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.PCP);
                                }
                                break;
                            case "TDE":
                                if (this.obImager.Active != string.Empty)
                                {
                                    this.obImager.AddMarker(CAFS.Forms.Controls.OBImager.CoordinateSystem.ControlCoords,
                                                            CAFS.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TDE, actionRequired.x, actionRequired.y);
                                    this.obImager.SetMarkerInitials(CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.TDE, GetTranslation("MarkerTDE"));
                                }
                                break;
                            case "MPT":
                                if (this.obImager.Active != string.Empty)
                                {
                                    this.obImager.AddMarker(CAFS.Forms.Controls.OBImager.CoordinateSystem.ControlCoords,
                                                            CAFS.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.MPT, actionRequired.x, actionRequired.y);
                                    this.obImager.SetMarkerInitials(CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.MPT, GetTranslation("MarkerMPT"));
                                }
                                break;
                            case "LFC":
                                if (this.obImager.Active != string.Empty)
                                {
                                    this.obImager.AddMarker(CAFS.Forms.Controls.OBImager.CoordinateSystem.ControlCoords,
                                                            CAFS.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.LFC, actionRequired.x, actionRequired.y);
                                    this.obImager.SetMarkerInitials(CAFSControls.CPlusPlusTypes.OBImagerTypes.Landmark.LFC, GetTranslation("MarkerLFC"));
                                }
                                break;
                        }

                        this.Refresh();
                    }
                    break;
                #endregion
                #region Overlay and Foto methods
                // Serialises the contour using the camera calibration's pixels per mm at 1000 mm
                // and returns the string through returnVal.
                case "GetOverlay":
                    this.obImager.SaveContourToString(ref contour, this.cameraCalibration.CalibratedPixelsPerMMAt1000MM);
                    actionRequired.returnVal = contour;
                    break;
                // val must be the overlay string; it is unpacked and loaded with FixedDataPath,
                // then only the foreground is redrawn.
                case "SetOverlay":
                    this.obImager.LoadOverlayFromString(CAFSControls.OBImager.LoadContourFileOption.UnPackageAndLoad, (string)actionRequired.val, this.FixedDataPath, 10001.0);
                    this.obImager.RefreshForeground();
                    break;
                case "GetImageByteArray":
                    actionRequired.returnVal = this.GetImageByteArrayFromOBImager(actionRequired.direction);
                    break;
                // val must be a byte array for the direction given in the event arguments, and the
                // imager is resized and fully redrawn afterwards.
                case "SetImageByteArray":
                    this.SetImageInOBImager(actionRequired.direction, (byte[])actionRequired.val);
                    this.obImagerSetSize();
                    this.obImager.RefreshAll();
                    break;
                #endregion
            }
        }     
        /// <summary>
        /// Closing the wizard pauses it rather than ending it, and shows both buttons so the user
        /// can restart or resume later.
        /// </summary>
        private void wizard_Closed(object sender, System.EventArgs e)
        {
            wizard.Pause();
            this.buttonRestartWizard.Visible = true;
            this.buttonResumeWizard.Visible = true;
        }       
        /// <summary>
        /// The restart runs only after the user confirms with Yes, because the warning says all
        /// contours will be lost.
        /// </summary>
        private void buttonRestartWizard_Click(object sender, System.EventArgs e)
        {
            DialogResult resultYesNo = MessageBox.Show(GetTranslation("AllContoursWillBeLost"), "Warning",
                                                                 System.Windows.Forms.MessageBoxButtons.YesNo,
                                                                 MessageBoxIcon.Warning);
			if (resultYesNo == DialogResult.Yes)
                this.RestartWizard();
        }
		/// <summary>
		/// Only the resume button is hidden; the restart button stays visible after resuming.
		/// </summary>
		private void buttonResumeWizard_Click(object sender, System.EventArgs e)
		{
			this.wizard.OpenView();
			this.wizard.Continue();
			this.buttonResumeWizard.Visible=false;
		}
		#endregion
		#region Advanced View method
		/// <summary>
		/// advancedView is set in both branches. With gotoSocketView true, only a tab switch to
		/// "TTViewEditor" is requested and none of the view setup below runs.
		/// </summary>
		private void SetupAdvancedView(bool gotoSocketView)
        {
            advancedView = true;
            if (gotoSocketView==true)
            {
                this.OnTabSwitchRequest(new TabSwitchRequestedEventArgs("TTViewEditor"));
            }
            else
            { 
                ContourEditingOff();
                SetupGUI("AdvancedGUI");
                this.mnuViewAnterior.Enabled = true;
                this.mnuViewLateral.Enabled = true;
                obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseDragImage;
                // Both views' edge patches are brought up to date by temporarily switching the
                // active view to each in turn, and the original view is restored afterwards.
                // priorActive may be empty, which restores no active view.
                string priorActive = obImager.Active;
                obImager.Active = "Anterior";
                // Unlike the wizard steps, a patch is created here only when the create flag is
                // set; an existing patch is updated, and a missing one without the flag stays
                // missing.
                if (updateState.CoronalEdgePatchCreate)
                {
                    MedialFlarePatchCreate();
                    updateState.CoronalEdgePatchCreate = false;
                }
                else if (this.obImager.EdgePatchExists())
                {
                    this.obImager.SetEdgePatchRadialHeight(handleMedialFlarePatchHeight.Value);
                    this.obImager.UpdateEdgePatch();
                }
                obImager.Active = "Lateral";
                if (updateState.SagittalEdgePatchCreate)
                {
                    PoplitealPatchCreate();
                    updateState.SagittalEdgePatchCreate = false;
                }
                else if (this.obImager.EdgePatchExists())
                {
                    this.obImager.SetEdgePatchRadialHeight(handlePoplitealPatchHeight.Value);
                    this.obImager.UpdateEdgePatch();                                
                }
                obImager.Active = priorActive;

                // Handles are validated and rebuilt after both patches are settled, then any
                // selection is cleared and the highlight removed.
                ValidatePatchHandles();
                SetupEdgePatchHandles();
                SetupPatchHandles(false);
                if (this.obImager.Active != string.Empty)
                {
                    this.obImager.UnsetActiveEntity();
                    this.obImager.ActivePatch = string.Empty;
                }
                HighlightPatchHandles(false, false);
                // Restores the active view's smoothing state and trigger level from that view's
                // saved settings. With no active view, the panel and trigger level keep their
                // previous values.
                if (obImager.Active == "Anterior")
                {
                    this.handleContourEditing.ContourSmoothingActive = anteriorContourEditingSettings.SmoothingEnabled;
                    this.handleContourEditing.ContourUnSmoothingActive = anteriorContourEditingSettings.UnSmoothingEnabled;
                    contourTriggerLevelCurrent = anteriorContourEditingSettings.TriggerLevel;
                }
                else if (obImager.Active == "Lateral")
                {
                    this.handleContourEditing.ContourSmoothingActive = lateralContourEditingSettings.SmoothingEnabled;
                    this.handleContourEditing.ContourUnSmoothingActive = lateralContourEditingSettings.UnSmoothingEnabled; 
                    contourTriggerLevelCurrent = lateralContourEditingSettings.TriggerLevel;
                }

                if (this.obImager.Active != string.Empty)
                {
                    // The plain overlay filter and drag mode are applied only when neither the
                    // contour-editing nor the patch-browser panel is expanded, so an open panel
                    // keeps its own display.
                    if (this.handleContourEditing.IsExpanded == false && this.handlePatchBrowser.IsExpanded == false)
                    {
                        SetDrawFiltersForBothViews(CAFSControls.OBImager.ObjectFilter.LeadBitmap |
                                                    CAFSControls.OBImager.ObjectFilter.AlignmentTool | CAFSControls.OBImager.ObjectFilter.Markers, false);
                        obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseDragImage;
                    }
                    this.editingMode = EditingMode.Default;
                    SetupPatchBrowser();
                }
                this.obImagerSetSize();
                this.obImager.RefreshAll();
            }            
        }

		#endregion

        #region Obim related methods
        //allows Orthotist Toolkit to perform callbacks through event subscription
		public void FireActionOccurred(string action)
		{
			// Every overload raises WizardActionOccurred with the matching event-args constructor.
			WizardActionOccurred?.Invoke(this, new ActionOccurredEventArgs(action));
		}
		public void FireActionOccurred( string action, Object val)
		{
			WizardActionOccurred?.Invoke(this, new ActionOccurredEventArgs(action,val));
		}
		public void FireActionOccurred(string action, Object val, String tag)
		{
			WizardActionOccurred?.Invoke(this, new ActionOccurredEventArgs(action,val,tag));
		}
		public void FireActionOccurred( string action, Object val, Object data, String tag)
		{
            WizardActionOccurred?.Invoke(this, new ActionOccurredEventArgs(action, val, data, tag));
		}
		/// <summary>
		/// Carries click coordinates instead of a value, for actions tied to a point on the image.
		/// </summary>
		public void FireActionOccurred( string action, int x, int y)
		{
			WizardActionOccurred?.Invoke(this, new ActionOccurredEventArgs(action,x,y));
		}
		//allows the Orthotist Toolkit to load an image from the foto view
		private void obPhotoSelector_PhotoSelected(PhotoSelectedEventArgs e)
		{
           // The photo's name becomes the action string, with the image as val and the file path
           // as tag, through the three-argument overload.
           FireActionOccurred(e.photoName,e.photo, e.photoPath);
		}
		
		private void obPhotoSelector_PhotoHighlighted(PhotoHighlightedEventArgs e)
		{
			// A highlight, not a selection, raises the "PhotoSelected" action, with the path as
			// the only value.
			this.FireActionOccurred("PhotoSelected",e.photoPath);
		}
		//Option to change between Coronal and Sagittal view through SellectViewBox
		private void viewSelector_RegionClick(object sender, CAFSControls.RegionClickEventArgs e)
        {
            if (e.RegionDirection == CAFS.Direction.Anterior)
            {
                ChangeView(CAFS.Direction.Anterior);
            }
            else if (e.RegionDirection == CAFS.Direction.Lateral)
            {
                ChangeView(CAFS.Direction.Lateral);
            }
					
		}
		/// <summary>
		/// Each button changes the imager's mouse mode or its geometry. The Select button restores
		/// contour viewing only in EditContour mode and dragging otherwise.
		/// </summary>
		private void viewToolBar_ButtonClick(object sender, CAFSControls.ButtonClickEventArgs e)
        {            
            if (e.ButtonType == CAFSControls.ViewToolBarButton.ViewToolBarSelect)
            {
				if(editingMode==EditingMode.EditContour)
                    this.obImager.MouseMode = CAFSControls.OBImager.Mouse.ViewContour;                    
                else
                    this.obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseDragImage;
                    
                this.obImager.RefreshForeground();
            }            
            else if (e.ButtonType == CAFSControls.ViewToolBarButton.ViewToolBarRotate)
            {
                // Rotates by 90 degrees clockwise, then resizes, because a rotation swaps the
                // image's width and height.
                this.obImager.Rotate(MELTAZA.ELNOREN.Forms.Controls.OBImager.ClockwiseAngleCode.Rotate90Degrees);
				this.obImagerSetSize();
				this.obImager.RefreshAll();
            }
			else if (e.ButtonType == CAFSControls.ViewToolBarButton.ViewToolBarZoomIn)
			{
                this.obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseZoom;                
			}
			else if (e.ButtonType == CAFSControls.ViewToolBarButton.ViewToolBarZoomOut)
			{
                this.obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseZoomOut;                
			}
			else if (e.ButtonType == CAFSControls.ViewToolBarButton.ViewToolBarDrag)
			{
                // The Pan button lets the user drag the image.
                this.obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseDragImage;
			}
			else if (e.ButtonType == CAFSControls.ViewToolBarButton.ViewToolBarZoomFit)
			{
                // Zoom fit resets the zoom factor to 1.0 and redraws with Refresh instead of
                // RefreshAll.
                this.obImager.Zoom(1.0);
				this.obImager.Refresh();
			}            
			// Set after every button, including mode-only buttons and unknown button types.
			photosChanged = true;
        }
		#endregion
		#region handlePatchBrowser/handleContourEditing methods
		/// <summary>
		/// Only one panel stays open: expanding contour editing collapses the patch browser and
		/// moves this panel to a top of 288 (8 + 280). Handles are rebuilt and highlighted before
		/// editing is switched on last.
		/// </summary>
		private void handleContourEditing_Expanded(object sender, System.EventArgs e)
		{
            this.obImager.MouseMode = CAFSControls.OBImager.Mouse.MouseDragImage;
            this.handlePatchBrowser.IsExpanded = false;
            this.handleContourEditing.Top = 8 + 280;
            SetupEdgePatchHandles();
            SetupPatchHandles(false);
            HighlightPatchHandles(true, false);
            PositionPatchHandles();
            ContourEditingOn();
		}
        /// <summary>
        /// Rebuilds the handles the same way as on expand, but switches contour editing off at the
        /// end.
        /// </summary>
        private void handleContourEditing_Collapsed(object sender, System.EventArgs e)
        {
            SetupEdgePatchHandles();
            SetupPatchHandles(false);
            HighlightPatchHandles(true, false);
            PositionPatchHandles();
            ContourEditingOff();
        }
    
		/// <summary>
		/// Each click restores the backup contour and filters it again at an angle raised by 7, so
		/// the result depends on the angle, not on earlier clicks. The contour size before
		/// restoring is the baseline for the collapse check below.
		/// </summary>
		private void handleContourEditing_SmoothClick(object sender, System.EventArgs e)
        {
            if (this.obImager.BackupContourExists())
            {
                int oldContourSize = this.obImager.ContourSize;
                this.obImager.RestoreContour();
                this.obImager.ContourFilterAngle += 7;
                this.obImager.FilterContour(false);                
                // A step is undone if the contour shrinks below 10% of its previous size or the
                // angle reaches 180. For example, 200 points dropping to 15 gives 0.075 and is
                // undone; an angle of 179 rising to 186 is undone back to 179. Either case
                // disables further smoothing for this view.
                if ((double)this.obImager.ContourSize / (double)oldContourSize < 0.1 || this.obImager.ContourFilterAngle >= 180)
                {
                    this.obImager.RestoreContour();
                    this.obImager.ContourFilterAngle -= 7;
                    this.obImager.FilterContour(false);

                    if (obImager.Active == "Anterior")
                        anteriorContourEditingSettings.SmoothingEnabled = false;
                    else if (obImager.Active == "Lateral")
                        lateralContourEditingSettings.SmoothingEnabled = false;
                    this.handleContourEditing.ContourSmoothingActive = false;
                }
				// Any smoothing attempt leaves room to unsmooth, so unsmoothing is re-enabled
				// whether or not the step was undone.
				if (obImager.Active == "Anterior")
					anteriorContourEditingSettings.UnSmoothingEnabled = true;
				else if (obImager.Active == "Lateral")
					lateralContourEditingSettings.UnSmoothingEnabled = true;
				this.handleContourEditing.ContourUnSmoothingActive = true;

                // The edge patch is recomputed so it follows the refiltered contour.
                if (this.obImager.EdgePatchExists())
                {
                    this.obImager.UpdateEdgePatch();
                }
            }
            else
                this.handleContourEditing.ContourSmoothingActive = false;            
            this.obImager.RefreshForeground();            
        }

        /// <summary>
        /// Lowers the filter angle by 7 from the backup contour, with no size check. Reaching 130
        /// or less disables further unsmoothing, so 137 going to 130 is the last step; smoothing is
        /// always re-enabled afterwards.
        /// </summary>
        private void handleContourEditing_UnSmoothClick(object sender, System.EventArgs e)
        {
            if (this.obImager.BackupContourExists())
            {
                this.obImager.RestoreContour();
                this.obImager.ContourFilterAngle -= 7;
                this.obImager.FilterContour(false);                
                if (this.obImager.ContourFilterAngle <= 130)
                {
                    if (obImager.Active == "Anterior")
                        anteriorContourEditingSettings.UnSmoothingEnabled = false;
                    else if (obImager.Active == "Lateral")
                        lateralContourEditingSettings.UnSmoothingEnabled = false;
                    this.handleContourEditing.ContourUnSmoothingActive = false;
                }
				if (obImager.Active == "Anterior")
					anteriorContourEditingSettings.SmoothingEnabled = true;
				else if (obImager.Active == "Lateral")
					lateralContourEditingSettings.SmoothingEnabled = true;
				this.handleContourEditing.ContourSmoothingActive = true;

                if (this.obImager.EdgePatchExists())
                {
                    this.obImager.UpdateEdgePatch();
                }
            }
            else
                this.handleContourEditing.ContourUnSmoothingActive = false;
            this.obImager.RefreshForeground();            
        }
		#endregion
    }
}
