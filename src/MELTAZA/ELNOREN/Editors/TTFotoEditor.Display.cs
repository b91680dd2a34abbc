/*
 * Handles the display side of the photo editor: choosing between the "Anterior" and "Lateral"
 * imager modules, draw filters, imager sizing, which controls each wizard step shows, enables and
 * expands, and the layout and highlighting of the patch height handles. obImager.Active is shared
 * state that selects the module that most imager calls act on. Several methods switch it to reach
 * the other module and set it back before they return. ChangeView and the SetupGUI family both
 * call into the patch handle helpers, which follow a fixed order: decide visibility, then
 * highlight, then position. GetPrintableReportDetails captures fresh screenshots into the
 * anteriorScreenshot and lateralScreenshot fields, and PreparePrintableReport later hands those
 * same fields to the data blob.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;
using OBImagerTypes = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes;
using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Editors
{
  public partial class TTFotoEditor : Editor2, IWizardEventProvider
  {
    /// <summary>
    /// Asks the imager to locate the centre of the given landmark using the squarise contour option
    /// and fixed arguments. An exception of any type is caught and shown as a translated warning
    /// box, so callers carry on as if the call had returned.
    /// </summary>
    private void LocateAccurateReferenceMarkers(OBImagerTypes.Landmark landmark)
    {
      // The amount of the marker image to include in search
      int totalWidth = 240;
      // The band centre offset
      int topLimit = 10;
      try
      {
        obImager.LocateMarkerCentre(OBImager.FindContourOption.OBIM_SQUARISE_CONTOUR,
          landmark,
          // use sensible defaults for these parameters
          totalWidth,
          0.07,
          10, 2,
          topLimit,
          60);
      }
      catch // if the method for some reason fails...
      {
        // Both strings come from the translation table by key, so the message follows the user's
        // language.
        MessageBox.Show(GetTranslation("CalibrationMarkersNotCentred"), GetTranslation("Warning"),
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
    }

    // sets the draw filter of the active object, and also its counterpart in another module if one is active
    private void SetDrawFiltersForBothViews(OBImager.ObjectFilter objectFilter, bool includeEdgePatch)
    {
      // The original module is saved so it can be restored. Any module other than "Anterior",
      // including an empty one, makes "Anterior" the other module. Example: from "Lateral", the
      // filter goes to Anterior first, then Active returns to Lateral and Lateral gets it. The
      // original module is applied last, so it ends both active and filtered.
      string originalModule = obImager.Active;
      if (obImager.Active == "Anterior")
      {
        obImager.Active = "Lateral";
      }
      else
      {
        obImager.Active = "Anterior";
      }
      // The edge-patch path adds the Patches flag per module, because each module has its own edge
      // patch setting.
      if (includeEdgePatch)
      {
        SetDrawFilterAccountingForEdgePatch(objectFilter);
        obImager.Active = originalModule;
        SetDrawFilterAccountingForEdgePatch(objectFilter);
      }
      else
      {
        // An empty Active means no module is selected, so no filter is set. Starting from an empty
        // module, only Anterior receives the filter.
        if (obImager.Active != string.Empty)
        {
          obImager.SetDrawFilter(objectFilter);
        }
        obImager.Active = originalModule;
        if (obImager.Active != string.Empty)
        {
          obImager.SetDrawFilter(objectFilter);
        }
      }
    }


    /// <summary>
    /// Adds the Patches flag when the active module uses its edge patch: the medial flare patch for
    /// "Anterior" and the popliteal patch for "Lateral". objectFilter is a value parameter, so the
    /// added flag affects only this call. Example: Contour passed while Anterior is active and
    /// usingMedialFlarePatch is true gives Contour|Patches.
    /// </summary>
    private void SetDrawFilterAccountingForEdgePatch(OBImager.ObjectFilter objectFilter)
    {
      if (obImager.Active == "Anterior" && usingMedialFlarePatch)
      {
        objectFilter |= OBImager.ObjectFilter.Patches;
      }
      else if (obImager.Active == "Lateral" && usingPoplitealPatch)
      {
        objectFilter |= OBImager.ObjectFilter.Patches;
      }
      if (obImager.Active != string.Empty)
      {
        obImager.SetDrawFilter(objectFilter);
      }
    }

    /// <summary> Method for detecting whether the mouse is near a reference marker </summary>
    private bool MouseHitNearMarker(int x, int y)
    {
      // One vector is reused for every marker. EnquireMarkerCoordinatesControlSpace fills it with
      // the marker's position in the control's own coordinates, the same space as x and y.
      OBImagerTypes.Vec2D markerVector = new OBImagerTypes.Vec2D();
      // A hit needs a Euclidean distance strictly below 6. Example: marker (100,100), mouse
      // (104,104) gives sqrt(32) ≈ 5.66, a hit; mouse (105,104) gives sqrt(41) ≈ 6.40, a miss.
      int allowedError = 6;

      // Markers are checked in a fixed order and the first hit returns. Markers that do not exist
      // are skipped, so they can never be hit.
      if (obImager.MarkerExists(OBImagerTypes.Landmark.FMM_HEIGHT_BOTTOM))  // the bottom of the foam part of footmold marker
      {
        obImager.EnquireMarkerCoordinatesControlSpace(OBImagerTypes.Landmark.FMM_HEIGHT_BOTTOM, markerVector);
        if (Math.Sqrt(Math.Pow((markerVector.x - x), 2) + Math.Pow((markerVector.y - y), 2)) < allowedError)
        {
          return true;
        }
      }
      if (obImager.MarkerExists(OBImagerTypes.Landmark.FMM_HEIGHT_TOP))  // the top of the ink area of footmold marker
      {
        obImager.EnquireMarkerCoordinatesControlSpace(OBImagerTypes.Landmark.FMM_HEIGHT_TOP, markerVector);
        if (Math.Sqrt(Math.Pow((markerVector.x - x), 2) + Math.Pow((markerVector.y - y), 2)) < allowedError)
        {
          return true;
        }
      }
      if (obImager.MarkerExists(OBImagerTypes.Landmark.BFM)) // Bony femoral marker: BFM
      {
        obImager.EnquireMarkerCoordinatesControlSpace(OBImagerTypes.Landmark.BFM, markerVector);
        if (Math.Sqrt(Math.Pow((markerVector.x - x), 2) + Math.Pow((markerVector.y - y), 2)) < allowedError)
        {
          return true;
        }
      }
      if (obImager.MarkerExists(OBImagerTypes.Landmark.H)) // Heel
      {
        obImager.EnquireMarkerCoordinatesControlSpace(OBImagerTypes.Landmark.H, markerVector);
        if (Math.Sqrt(Math.Pow((markerVector.x - x), 2) + Math.Pow((markerVector.y - y), 2)) < allowedError)
        {
          return true;
        }
      }
      if (obImager.MarkerExists(OBImagerTypes.Landmark.HR)) // Heel ray
      {
        obImager.EnquireMarkerCoordinatesControlSpace(OBImagerTypes.Landmark.HR, markerVector);
        if (Math.Sqrt(Math.Pow((markerVector.x - x), 2) + Math.Pow((markerVector.y - y), 2)) < allowedError)
        {
          return true;
        }
      }

      // Reached when no existing marker lies within the radius, including when none of the five
      // markers exists.
      return false;
    }

    // Always call this method to change view.
    private void ChangeView(MELTAZA.ELNOREN.Direction direction)
    {
      // A direction that is neither Anterior nor Lateral leaves Active unchanged, but the
      // settings, handles and size below are still refreshed for the current module.
      if (direction == Direction.Anterior)
      {
        obImager.Active = "Anterior";
      }
      else if (direction == Direction.Lateral)
      {
        obImager.Active = "Lateral";
      }
      // Each view keeps its own contour editing settings. Copying them into the shared contour
      // editing handle and contourTriggerLevelCurrent makes later editing use the newly shown
      // view's smoothing, unsmoothing and trigger level.
      if (obImager.Active == "Anterior")
      {
        handleContourEditing.ContourSmoothingActive = anteriorContourEditingSettings.SmoothingEnabled;
        handleContourEditing.ContourUnSmoothingActive = anteriorContourEditingSettings.UnSmoothingEnabled;
        contourTriggerLevelCurrent = anteriorContourEditingSettings.TriggerLevel;
      }
      else if (obImager.Active == "Lateral")
      {
        handleContourEditing.ContourSmoothingActive = lateralContourEditingSettings.SmoothingEnabled;
        handleContourEditing.ContourUnSmoothingActive = lateralContourEditingSettings.UnSmoothingEnabled;
        contourTriggerLevelCurrent = lateralContourEditingSettings.TriggerLevel;
      }

      // The patch browser is rebuilt for the new module. The active entity and active patch are
      // then cleared so that nothing selected in the previous view stays selected in this one.
      SetupPatchBrowser();
      obImager.UnsetActiveEntity();
      obImager.ActivePatch = string.Empty;

      // While the contour editing panel is expanded, patch handles are not set up and every patch
      // height handle is hidden. Otherwise they are set up, highlighted without expanding, and
      // stacked.
      if (!handleContourEditing.IsExpanded)
      {
        SetupEdgePatchHandles();
        SetupPatchHandles(false);

        // HighlightPatchHandles also calls PositionPatchHandles, so the explicit call that follows
        // positions the handles a second time.
        HighlightPatchHandles(true, false);

        PositionPatchHandles();
      }
      else
      {
        foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
        {
          handle.Visible = false;
        }
      }

      // The imager is resized to the newly active module's bitmap before the full refresh draws
      // it.
      obImagerSetSize();

      obImager.RefreshAll();
      // Forces a full garbage collection and waits for pending finalizers, so the view change does
      // not return until they have run.
      GC.Collect();
      GC.WaitForPendingFinalizers();
    }

    // screen shots are taken to allow printing of a PDF version of the patient report.
    private void TakePhotoScreenShot()
    {
      // With no imager, the method returns at once and the previous screenshots stay as they were.
      string originalModule = string.Empty;
      OBImager.ObjectFilter originalDrawFilter = OBImager.ObjectFilter.None;
      if (obImager == null)
      {
        return;
      }
      originalModule = obImager.Active;

      // The old screenshot is disposed and cleared every time. If the module's bitmap is not
      // allocated, the field stays null and GetPrintableReportDetails offers no report for that
      // view.
      if (anteriorScreenshot != null)
      {
        // As we are making a new bitmap, we need to destroy the old one first.
        anteriorScreenshot.Dispose();
        anteriorScreenshot = null;
      }
      if (obImager.BitmapAllocated("Anterior"))
      {
        // If the Anterior bitmap is allocated, we take a screenshot of that.
        obImager.Active = "Anterior";
        // The current filter is saved, as the enum, so it can be put back after capture. The
        // module is left active until the end, where the original module is restored.
        originalDrawFilter = (OBImager.ObjectFilter)obImager.GetDrawFilter();
        // Sets the draw filter to display the contour, medial and lateral
        // edges as well as contour markers.
        obImager.SetDrawFilter(OBImager.ObjectFilter.EdgePatch |
          OBImager.ObjectFilter.EdgePatch |
          OBImager.ObjectFilter.Contour |
          OBImager.ObjectFilter.Markers |
          OBImager.ObjectFilter.Patches |
          OBImager.ObjectFilter.ThisTimeTexts |
          OBImager.ObjectFilter.ContourMarkerText);
        // possibly if the control has changed size, the bitmaps are reset
        // at the wrong size, so we reset the bitmap size again here.
        obImagerSetSize();
        // Takes photos of the clean and augmented views.
        anteriorScreenshot = (Image)obImager.CaptureScreenshot("Anterior").Clone();
        // sets the draw-filter back to normal in this module.
        obImager.SetDrawFilter(originalDrawFilter);
      }
      // Same steps as for the anterior view. The lateral capture runs second and leaves Lateral
      // active until the original module is restored.
      if (lateralScreenshot != null)
      {
        lateralScreenshot.Dispose();
        lateralScreenshot = null;
      }
      if (obImager.BitmapAllocated("Lateral"))
      {
        obImager.Active = "Lateral";
        originalDrawFilter = (OBImager.ObjectFilter)obImager.GetDrawFilter();
        obImager.SetDrawFilter(OBImager.ObjectFilter.EdgePatch |
          OBImager.ObjectFilter.EdgePatch |
          OBImager.ObjectFilter.Contour |
          OBImager.ObjectFilter.Markers |
          OBImager.ObjectFilter.Patches |
          OBImager.ObjectFilter.ThisTimeTexts |
          OBImager.ObjectFilter.ContourMarkerText);
        obImagerSetSize();
        // Clone gives the field its own Image instance, separate from the object the imager
        // returned.
        lateralScreenshot = (Image)obImager.CaptureScreenshot("Lateral").Clone();
        obImager.SetDrawFilter(originalDrawFilter);
      }
      // Each capture resized the imager for the module it captured, so the original module is
      // restored and the imager sized for it again. If no module was active, Active becomes empty
      // again and obImagerSetSize changes nothing.
      obImager.Active = originalModule;
      // sets the size of obimager to suitable displaying size.
      obImagerSetSize();
    }

    /// <summary>
    /// Called to provide a string that identifies
    /// all the available printable reports for this jobee
    /// </summary>
    /// <returns>An array of strings</returns>
    public override PrintableReportDetails[] GetPrintableReportDetails()
    {
      // Collects the reports that are offered; it can end with zero, one or two entries.
      ArrayList reportDetails = new ArrayList();
      // Screenshots are retaken on every call, so the reports always reflect the current drawing.
      if (obImager != null)
      {
        // take screenshots for later printing
        TakePhotoScreenShot();
      }
      // A view's report is offered only when its screenshot exists, which requires that view's
      // bitmap to have been allocated during capture.
      if (anteriorScreenshot != null)
      {
        PrintableReportDetails details =
          new PrintableReportDetails(
          this, "PhotoViewAnterior", "Anterior Photo View");
        // The anterior report gets display order 8000 and the lateral report 9000.
        details.SelectionDisplayOrder = 8000;
        reportDetails.Add(details);
      }

      if (lateralScreenshot != null)
      {
        PrintableReportDetails details =
          new PrintableReportDetails(
          this, "PhotoViewLateral", "Lateral Photo View");
        details.SelectionDisplayOrder = 9000;
        reportDetails.Add(details);
      }

      // The entries are copied into a typed array in insertion order, anterior before lateral.
      // When neither screenshot exists, the array is empty.
      PrintableReportDetails[] orderedArrayList = new PrintableReportDetails[reportDetails.Count];
      for (int pos = 0; pos < reportDetails.Count; pos++)
      {
        orderedArrayList[pos] = ((PrintableReportDetails)reportDetails[pos]);
      }
      return orderedArrayList;
    }

    /// <summary>
    /// Prepare for the printing to commence
    /// </summary>
    /// <param name="reportDetails">the details of the of report</param>
    /// <returns>True = ready to print</returns>
    public override bool PreparePrintableReport(PrintableReportDetails reportDetails)
    {
      // The base preparation runs before this editor's own values are set.
      base.PreparePrintableReport(reportDetails);
      bool ready = false;

      // The IDs must match those given in GetPrintableReportDetails. The screenshot stored in the
      // field at this moment is what gets printed.
      if (reportDetails.ReportID == "PhotoViewAnterior")
      {
        MyDataBlob.SetPrintValue("AnteriorPhotoData", anteriorScreenshot);
        ready = true;
      }

      if (reportDetails.ReportID == "PhotoViewLateral")
      {
        MyDataBlob.SetPrintValue("LateralPhotoData", lateralScreenshot);
        ready = true;
      }
      // Any other report ID returns false without setting a print value.
      return ready;
    }

    /// <summary>
    /// Compares guiID against known layouts, ignoring case, and applies three sets of 13 flags.
    /// Each set follows the fixed parameter order of the three methods called. Visibility is
    /// applied first because EnableGUIComponents reads obImager.Visible to decide the view menu
    /// items. An unknown ID changes nothing.
    /// </summary>
    private void SetupGUI(string guiID)
    {
      if (string.Compare(guiID, "PhotoSelectorGUI", true) == 0)
      {
        // visible                  enabled            expanded
        SetVisibilityToGUIComponents(true, true, false, false, false, false, false, false, false, true, false, false, false);
        EnableGUIComponents(true, true, true, false, false, true, true, true, true, true, true, true, true);
        ExpandGUIComponents(true, true, false, true, true, false, false, false, false, true, true, false, false);
      }
      else if (string.Compare(guiID, "SelectSideGUI", true) == 0)
      {
        SetVisibilityToGUIComponents(true, true, false, false, false, false, false, false, false, true, false, false, false);
        EnableGUIComponents(true, true, true, false, false, true, true, true, true, true, true, true, true);
        ExpandGUIComponents(true, true, false, true, true, false, false, false, false, true, true, false, false);
      }
      else if (string.Compare(guiID, "PlaceMarkerGUI", true) == 0)
      {
        // From this step on the photo selector is hidden and the imager, view selector and toolbar
        // are shown.
        SetVisibilityToGUIComponents(true, false, true, true, true, false, false, false, false, true, false, false, false);
        EnableGUIComponents(true, true, true, false, true, true, true, true, true, true, true, true, true);
        ExpandGUIComponents(true, false, true, true, true, false, false, false, false, true, true, false, false);
      }
      else if (string.Compare(guiID, "AlignmentToolGUI", true) == 0)
      {
        SetVisibilityToGUIComponents(true, false, true, true, true, false, false, false, false, true, false, false, false);
        EnableGUIComponents(true, true, true, false, true, true, true, true, true, true, true, true, true);
        ExpandGUIComponents(true, false, true, true, true, false, false, false, false, true, true, false, false);
      }
      else if (string.Compare(guiID, "EditContourGUI", true) == 0)
      {
        // Among the wizard layouts, only this one shows contour editing; otherwise only
        // "AdvancedGUI" does.
        SetVisibilityToGUIComponents(true, false, true, true, true, false, false, false, true, true, false, false, false);
        EnableGUIComponents(true, true, true, false, true, true, true, true, true, true, true, true, true);
        ExpandGUIComponents(true, false, true, true, true, false, false, false, true, true, true, false, false);
      }
      else if (string.Compare(guiID, "PatchesGUI", true) == 0)
      {
        // Apart from "AdvancedGUI", this is the only layout that shows the patch browser, both
        // edge handles and both directions' patch handles.
        SetVisibilityToGUIComponents(true, false, true, true, true, true, true, true, false, true, false, true, true);
        EnableGUIComponents(true, true, true, false, true, true, true, true, true, true, true, true, true);
        ExpandGUIComponents(true, false, true, true, true, true, false, false, false, true, true, false, false);
      }
      else if (string.Compare(guiID, "FinishGUI", true) == 0)
      {
        SetVisibilityToGUIComponents(true, false, true, true, true, false, false, false, false, true, false, false, false);
        EnableGUIComponents(true, true, true, true, true, true, true, true, true, true, true, true, true);
        ExpandGUIComponents(true, false, true, true, true, false, false, false, false, true, true, false, false);
      }
      else if (string.Compare(guiID, "AdvancedGUI", true) == 0)
      {
        SetVisibilityToGUIComponents(false, false, true, true, true, true, true, true, true, true, false, true, true);
        EnableGUIComponents(true, true, true, true, true, true, true, true, true, true, true, true, true);
        ExpandGUIComponents(true, false, true, true, true, false, false, false, false, true, true, false, false);
      }
      else if (string.Compare(guiID, "ClearGUI", true) == 0)
      {
        // Turns every flag off, but the imager panel still ends up visible and enabled, because
        // the visibility and enabling methods always set it that way.
        SetVisibilityToGUIComponents(false, false, false, false, false, false, false, false, false, false, false, false, false);
        EnableGUIComponents(false, false, false, false, false, false, false, false, false, false, false, false, false);
        ExpandGUIComponents(false, false, false, false, false, false, false, false, false, false, false, false, false);
      }
    }

    // Sets which components of the GUI are visible on the Footscan Classic form.
    private void SetVisibilityToGUIComponents(bool wizardVisible, bool photoSelectorVisible,
                                              bool obImagerVisible, bool viewSelectorVisible, bool viewToolBarVisible,
                                              bool handlePatchBrowserVisible, bool handleMedialFlarePatchHeightVisible,
                                              bool handlePoplitealPatchHeightVisible, bool handleContourEditingVisible,
                                              bool buttonRestartWizardVisible, bool buttonResumeWizardVisible,
                                              bool anteriorPatchesVisible, bool lateralPatchesVisible)
    {
      // The panel that bounds the imager is always made visible, whatever the flags say.
      panelOBImagerMaxSize.Visible = true;
      wizard.Visible = wizardVisible;
      obPhotoSelector.Visible = photoSelectorVisible;
      obImager.Visible = obImagerVisible;
      viewSelector.Visible = viewSelectorVisible;
      viewToolBar.Visible = viewToolBarVisible;


      handlePatchBrowser.Visible = handlePatchBrowserVisible;
      // The two edge-patch handles get their visibility from SetupEdgePatchHandles, based on the
      // wizard step, the active module and the expanded state of the browser and contour editing
      // panels.
      SetupEdgePatchHandles();

      handleContourEditing.Visible = handleContourEditingVisible;
      buttonRestartWizard.Visible = buttonRestartWizardVisible;
      buttonResumeWizard.Visible = buttonResumeWizardVisible;
      // A false flag hides that direction's ordinary handles, meaning every handle except the two
      // edge handles. A true flag does not show them here; showing is left to SetupPatchHandles
      // below.
      if (!anteriorPatchesVisible)
      {
        foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
        {
          if (!handle.Equals(this.handleMedialFlarePatchHeight) &&
            !handle.Equals(this.handlePoplitealPatchHeight) &&
            handle.Direction == Direction.Anterior)
          {
            handle.Visible = anteriorPatchesVisible;
          }
        }
      }
      if (!lateralPatchesVisible)
      {
        foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
        {
          if (!handle.Equals(this.handleMedialFlarePatchHeight) &&
            !handle.Equals(this.handlePoplitealPatchHeight) &&
            handle.Direction == Direction.Lateral)
          {
            handle.Visible = lateralPatchesVisible;
          }
        }
      }
      // SetupPatchHandles shows only handles that have a patch and match the active module, and
      // PositionPatchHandles then stacks them.
      if (anteriorPatchesVisible || lateralPatchesVisible)
      {
        SetupPatchHandles(false);
        PositionPatchHandles();
      }
    }

    // Sets which components of the GUI are enabled on the Footscan Classic form.
    private void EnableGUIComponents(bool wizardEnabled, bool photoSelectorEnabled, bool obImagerEnabled,
                                     bool viewSelectorEnabled, bool viewToolBarEnabled,
                                     bool handlePatchBrowserEnabled, bool handleMedialFlarePatchHeightEnabled,
                                     bool handlePoplitealPatchHeightEnabled, bool handleContourEditingEnabled,
                                     bool buttonRestartWizardEnabled, bool buttonResumeWizardEnabled,
                                     bool anteriorPatchesEnabled, bool lateralPatchesEnabled)
    {
      // The imager panel is always enabled, whatever the flags say.
      panelOBImagerMaxSize.Enabled = true;
      wizard.Enabled = wizardEnabled;
      obPhotoSelector.Enabled = photoSelectorEnabled;
      obImager.Enabled = obImagerEnabled;
      viewSelector.Enabled = viewSelectorEnabled;
      viewToolBar.Enabled = viewToolBarEnabled;
      handlePatchBrowser.Enabled = handlePatchBrowserEnabled;
      handleMedialFlarePatchHeight.Enabled = handleMedialFlarePatchHeightEnabled;
      handlePoplitealPatchHeight.Enabled = handlePoplitealPatchHeightEnabled;
      handleContourEditing.Enabled = handleContourEditingEnabled;
      buttonRestartWizard.Enabled = buttonRestartWizardEnabled;
      buttonResumeWizard.Enabled = buttonResumeWizardEnabled;
      // During the wizard's steps only the active view's menu item is enabled, as the view selector
      // is off then, so the user keeps to the step's view. On the finish step both are enabled,
      // and both are off while the imager is hidden.
      if (obImager.Visible)
      {
        if (obImager.Active == "Anterior")
        {
          mnuViewAnterior.Enabled = true;
          mnuViewLateral.Enabled = false;
        }
        else if (obImager.Active == "Lateral")
        {
          mnuViewAnterior.Enabled = false;
          mnuViewLateral.Enabled = true;
        }
        if (wizard.CurrentStepID == "WizardFinish")
        {
          mnuViewAnterior.Enabled = true;
          mnuViewLateral.Enabled = true;
        }
      }
      else
      {
        mnuViewAnterior.Enabled = false;
        mnuViewLateral.Enabled = false;
      }
      // When the imager is visible, the view selector's mode follows the active module. With no
      // module active, the mode is left unchanged.
      if (obImager.Visible)
      {
        if (obImager.Active == "Anterior")
        {
          viewSelector.Mode = Direction.Anterior;
        }
        else if (obImager.Active == "Lateral")
        {
          viewSelector.Mode = Direction.Lateral;
        }
      }

      // Ordinary handles take their direction's flag. The medial flare handle is left out of the
      // anterior branch and the popliteal handle out of the lateral branch, because those are
      // enabled by their own flags above.
      foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
      {
        if (handle.Direction == Direction.Anterior && !handle.Equals(handleMedialFlarePatchHeight))
        {
          handle.Enabled = anteriorPatchesEnabled;
        }
        else if (handle.Direction == Direction.Lateral && !handle.Equals(handlePoplitealPatchHeight))
        {
          handle.Enabled = lateralPatchesEnabled;
        }
      }
    }

    // Sets which components of the GUI are expanded on the Footscan Classic form.
    private void ExpandGUIComponents(bool wizardExpanded, bool photoSelectorExpanded, bool obImagerExpanded,
                                     bool viewSelectorExpanded, bool viewToolBarExpanded,
                                     bool handlePatchBrowserExpanded, bool handleMedialFlarePatchHeightExpanded,
                                     bool handlePoplitealPatchHeightExpanded, bool handleContourEditingExpanded,
                                     bool buttonRestartWizardExpanded, bool buttonResumeWizardExpanded,
                                     bool anteriorPatchesExpanded, bool lateralPatchesExpanded)
    {
      wizard.IsExpanded = wizardExpanded;
      handlePatchBrowser.IsExpanded = handlePatchBrowserExpanded;
      handleMedialFlarePatchHeight.IsExpanded = handleMedialFlarePatchHeightExpanded;
      handlePoplitealPatchHeight.IsExpanded = handlePoplitealPatchHeightExpanded;
      handleContourEditing.IsExpanded = handleContourEditingExpanded;
      // Applies the same per-direction rule as in EnableGUIComponents, but to the expanded state.
      foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
      {
        if (handle.Direction == Direction.Anterior && !handle.Equals(handleMedialFlarePatchHeight))
        {
          handle.IsExpanded = anteriorPatchesExpanded;
        }
        else if (handle.Direction == Direction.Lateral && !handle.Equals(handlePoplitealPatchHeight))
        {
          handle.IsExpanded = lateralPatchesExpanded;
        }
      }
    }

    /// <summary> method to set obimager to an appropriate size </summary>
    private void obImagerSetSize()
    {
      // Acts only when a module is active and its bitmap size is known. Otherwise the imager's
      // size and visibility are left as they are.
      int width = 0, height = 0;
      // Check that there is a bitmap at all before calculating the size.
      if (obImager.Active != string.Empty && obImager.BitmapSizeKnown(obImager.Active))
      {
        
        obImager.BitmapGetSize(ref width, ref height);
        double ratio, wratio, hratio;
        // Dividing by the larger ratio makes both sides fit the panel while keeping the aspect
        // ratio. Example: a 1200x900 bitmap in a 600x600 panel gives ratios 2 and 1.5, so the
        // imager becomes 600x450. A smaller bitmap is scaled up: 300x200 gives ratio 0.5 and a
        // size of 600x400.
        wratio = (double)width / (double)panelOBImagerMaxSize.Width;
        hratio = (double)height / (double)panelOBImagerMaxSize.Height;
        ratio = Math.Max(wratio, hratio);
        
        // The imager is hidden while it is resized. It is shown again only outside the photo
        // selection and side selection steps, so on those steps it stays hidden.
        obImager.Visible = false;
        // sets the size of obimager to a displaying size which is not too large to fit on the screen
        if (wratio > hratio)
        {
          obImager.Width = panelOBImagerMaxSize.Width;
          obImager.Height = (int)Math.Round((double)height / ratio);
        }
        else
        {
          obImager.Width = (int)Math.Round((double)width / ratio);
          obImager.Height = panelOBImagerMaxSize.Height;
        }
        if (wizard.CurrentStepID != "WizardStepSelectPhotos" &&
          wizard.CurrentStepID != "WizardStepSelectSide")
        {
          obImager.Visible = true;
        }
      }
    }

    // handles which patch handles are visible in AdvancedView
    private void SetupPatchHandles(bool resetDefault)
    {
      // Ordinary patch handles can appear only on the two patch wizard steps or in advanced view.
      // Otherwise all of them are hidden.
      if (wizard.CurrentStepID == "WizardStepPatchesAnterior" ||
        wizard.CurrentStepID == "WizardStepPatchesLateral" ||
        advancedView)
      {
        // Handles are shown only while the patch browser is expanded and contour editing is
        // collapsed. The reset to DefaultValue and the collapse are applied to every handle in the
        // list, edge handles included.
        if (handlePatchBrowser.IsExpanded && !handleContourEditing.IsExpanded)
        {
          foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
          {
            if (resetDefault)
            {
              handle.Value = handle.DefaultValue;
            }
            handle.CollapseView();
            // The empty branch leaves the edge handles' visibility to SetupEdgePatchHandles.
            if (handle.Equals(handleMedialFlarePatchHeight) ||
              handle.Equals(handlePoplitealPatchHeight))
            {
            }
            else if (handle.Direction == Direction.Anterior)
            {
              // A handle shows only if its direction matches the active module and it has a patch
              // assigned. Handles with an empty Patch stay hidden.
              handle.Visible = (obImager.Active == "Anterior" &&
                handle.Patch != string.Empty);
            }
            else if (handle.Direction == Direction.Lateral)
            {
              handle.Visible = obImager.Active == "Lateral" && handle.Patch != string.Empty;
            }
          }
        }
        else
        {
          foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
          {
            if (!handle.Equals(handleMedialFlarePatchHeight) &&
              !handle.Equals(handlePoplitealPatchHeight))
            {
              handle.Visible = false;
            }
          }
        }
      }
      else
      {
        foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
        {
          if (!handle.Equals(handleMedialFlarePatchHeight) &&
            !handle.Equals(handlePoplitealPatchHeight))
          {
            handle.Visible = false;
          }
        }
      }
    }


    private void SetupEdgePatchHandles()
    {
      // Uses the same gate as SetupPatchHandles: the patch browser must be expanded and contour
      // editing collapsed, or else both edge handles are hidden and collapsed.
      if (handlePatchBrowser.IsExpanded && !handleContourEditing.IsExpanded)
      {
        // On the wizard's patch steps, the step decides which edge handle may show; in advanced
        // view, the active module decides. A handle is shown only when its edge patch exists in
        // the imager. If its usingMedialFlarePatch or usingPoplitealPatch flag is false, its
        // visibility is left as it was.
        if (wizard.CurrentStepID == "WizardStepPatchesAnterior")
        {
          if (usingMedialFlarePatch)
          {
            handleMedialFlarePatchHeight.Visible = obImager.EdgePatchExists();
          }
          this.handlePoplitealPatchHeight.Visible = false;
        }
        else if (wizard.CurrentStepID == "WizardStepPatchesLateral")
        {
          if (usingPoplitealPatch)
          {
            handlePoplitealPatchHeight.Visible = obImager.EdgePatchExists();
          }
          handleMedialFlarePatchHeight.Visible = false;
        }
        else if (advancedView)
        {
          if (obImager.Active == "Anterior")
          {
            if (usingMedialFlarePatch)
            {
              handleMedialFlarePatchHeight.Visible = obImager.EdgePatchExists();
            }
            handlePoplitealPatchHeight.Visible = false;
          }
          else if (obImager.Active == "Lateral")
          {
            handleMedialFlarePatchHeight.Visible = false;
            if (usingPoplitealPatch)
            {
              handlePoplitealPatchHeight.Visible = obImager.EdgePatchExists();
            }
          }
        }
        else
        {
          handleMedialFlarePatchHeight.Visible = false;
          handlePoplitealPatchHeight.Visible = false;
        }
        // Both edge handles are collapsed every time they are set up this way.
        handleMedialFlarePatchHeight.IsExpanded = false;
        handlePoplitealPatchHeight.IsExpanded = false;
      }
      else
      {
        handleMedialFlarePatchHeight.Visible = false;
        handleMedialFlarePatchHeight.IsExpanded = false;
        handlePoplitealPatchHeight.Visible = false;
        handlePoplitealPatchHeight.IsExpanded = false;
      }
    }

    /// <summary> sets appropriate locations on the screen for the patch handles </summary>
    private void PositionPatchHandles()
    {
      // Borders are spaces between headers
      int interBorder = 10;
      int anteriorCurrentTopInterBorder = 0;
      int lateralCurrentTopInterBorder = 0;

      // Each direction's ordinary handles start just below that direction's edge handle: its Top
      // plus 10 plus its expanded or header height. Example: with the medial flare handle at Top
      // 50 and collapsed to a header of 20, the first anterior handle goes at 80.
      anteriorCurrentTopInterBorder = this.handleMedialFlarePatchHeight.Top + interBorder +
        ((this.handleMedialFlarePatchHeight.IsExpanded ?
        this.handleMedialFlarePatchHeight.ExpandedHeight :
        this.handleMedialFlarePatchHeight.HeaderHeight));
      lateralCurrentTopInterBorder = this.handlePoplitealPatchHeight.Top + interBorder +
        (this.handlePoplitealPatchHeight.IsExpanded ? this.handlePoplitealPatchHeight.ExpandedHeight :
         this.handlePoplitealPatchHeight.HeaderHeight);

      // Handles without a patch are skipped and take no space in the stack.
      PatchHeightSelectionHandle previousHandle = null;
      foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
      {
        if (!handle.Equals(handleMedialFlarePatchHeight) &&
          !handle.Equals(handlePoplitealPatchHeight) &&
          handle.Patch != string.Empty)
        {
          // When the direction changes, stacking restarts at that direction's base. Handles of one
          // direction must therefore be next to each other in patchHeightHandles; otherwise a
          // later run would start at the base again and overlap the earlier one.
          if (previousHandle == null || handle.Direction != previousHandle.Direction)
          {
            if (handle.Direction == Direction.Anterior)
            {
              handle.Top = anteriorCurrentTopInterBorder;
            }
            else if (handle.Direction == Direction.Lateral)
            {
              handle.Top = lateralCurrentTopInterBorder;
            }
          }
          else
          {
            // Each later handle sits 10 below the previous one's current height. Example: a
            // previous handle at 80 with a header of 20 puts this one at 110.
            handle.Top = previousHandle.Top + interBorder + (previousHandle.IsExpanded ?
              previousHandle.ExpandedHeight : previousHandle.HeaderHeight);
          }
          previousHandle = handle;
        }
      }
    }

    /// <summary> method to highlight a patch handle </summary>
     private void HighlightPatchHandles(bool highlightActive, bool expandActive)
    {
      // The orange colour marks the active handle; grey marks the others.
      Color activeColour = OBColor.OrangeDark;
      Color nonActiveColour = OBColor.SilverGray;
      OBImager.Entity activeEntity;

      // There are three cases: the two edge handles, the ordinary handle whose patch is the active
      // patch, and the other ordinary handles of the active view. Handles of the other view that
      // match none of these cases are left unchanged.
      foreach (PatchHeightSelectionHandle patchHandle in patchHeightHandles)
      {
        if (patchHandle.Equals(handleMedialFlarePatchHeight) ||
          patchHandle.Equals(handlePoplitealPatchHeight))
        {
          if (highlightActive)
          {
            // The entity starts at zero and is queried only when a module is active.
            activeEntity = 0;
            if (obImager.Active != string.Empty)
            {
              obImager.GetActiveEntity(out activeEntity);
            }
            // Any of the four flare or wastage height entities counts as an edge-patch selection.
            // Only the edge handle belonging to the active module is highlighted.
            if (activeEntity == OBImager.Entity.PatchMedialFlareHeight ||
              activeEntity == OBImager.Entity.PatchLateralFlareHeight ||
              activeEntity == OBImager.Entity.PatchMedialWastageHeight ||
              activeEntity == OBImager.Entity.PatchLateralWastageHeight)
            {
              if ((obImager.Active == "Anterior" && patchHandle.Equals(handleMedialFlarePatchHeight)) ||
                (obImager.Active == "Lateral" && patchHandle.Equals(handlePoplitealPatchHeight)))
              {
                patchHandle.CollapsedHeaderBackColor = activeColour;
                if (expandActive)
                {
                  patchHandle.ExpandView();
                }
                // Clearing ActivePatch means that ordinary handles examined later in this loop no
                // longer match as active, so only the edge handle stays highlighted.
                obImager.ActivePatch = string.Empty;
              }
              else
              {
                patchHandle.CollapsedHeaderBackColor = nonActiveColour;
                patchHandle.CollapseView();
              }
            }
            else
            {
              patchHandle.CollapsedHeaderBackColor = nonActiveColour;
              patchHandle.CollapseView();
            }
          }
          else
          {
            patchHandle.CollapsedHeaderBackColor = nonActiveColour;
            patchHandle.CollapseView();
          }
        }
        else if ((highlightActive && patchHandle.Patch != string.Empty &&
          patchHandle.Patch == obImager.ActivePatch))
        {
          if ((patchHandle.Direction == Direction.Anterior && obImager.Active == "Anterior") ||
            (patchHandle.Direction == Direction.Lateral && obImager.Active == "Lateral"))
          {
            patchHandle.CollapsedHeaderBackColor = activeColour;
            if (expandActive)
            {
              patchHandle.ExpandView();
            }
          }
        }
        else if ((patchHandle.Direction == Direction.Anterior &&
          obImager.Active == "Anterior") ||
          (patchHandle.Direction == Direction.Lateral && obImager.Active == "Lateral"))
        {
          patchHandle.CollapsedHeaderBackColor = nonActiveColour;
          patchHandle.CollapseView();
        }
      }
      // Expanding or collapsing changes handle heights, so the stack is recomputed.
      PositionPatchHandles();
    }

    // This method removes the remaining patches that are not listed in the FTA, e.g. set to default
    private void ValidatePatchHandles()
    {
      // The active module and active patch are saved before switching modules and are restored at
      // the end.
      string originalModule = obImager.Active;
      string originalPatch = obImager.ActivePatch;
      string patchName = string.Empty;
      bool validate = false;

      // For each anterior handle, the module's patch list is scanned from the start:
      // GetNextPatch(true) restarts it, GetNextPatch(false) moves on, and an empty name ends it.
      // The medial flare handle is left out.
      obImager.Active = "Anterior";

      foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
      {

        if (handle.Direction == Direction.Anterior && !handle.Equals(handleMedialFlarePatchHeight))
        {
          validate = false;
          patchName = obImager.GetNextPatch(true);
          while (patchName != string.Empty)
          {
            if (patchName == handle.Patch)
            {
              validate = true;
              break;
            }
            else
            {
              validate = false;
              patchName = obImager.GetNextPatch(false);
            }
          }
          if (!validate)
          {
            // A handle whose patch is not in the module's list gets an empty Patch.
            // SetupPatchHandles then keeps it hidden and PositionPatchHandles skips it. A handle
            // whose Patch is already empty can never match and stays empty.
            handle.Patch = string.Empty;
          }
        }
      }

      // The same check is repeated for the lateral handles, leaving out the popliteal handle.
      obImager.Active = "Lateral";

      foreach (PatchHeightSelectionHandle handle in patchHeightHandles)
      {
        if (handle.Direction == Direction.Lateral && !handle.Equals(handlePoplitealPatchHeight))
        {
          validate = false;
          patchName = obImager.GetNextPatch(true);
          while (patchName != string.Empty)
          {
            if (patchName == handle.Patch)
            {
              validate = true;
              break;
            }
            else
            {
              validate = false;
              patchName = obImager.GetNextPatch(false);
            }
          }
          if (!validate)
          {
            handle.Patch = string.Empty;
          }
        }
      }

      obImager.ActivePatch = originalPatch;
      obImager.Active = originalModule;
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      // Initialises the Editor when becoming visibile
      // Always make sure the base method is called first
      base.OnVisibleChanged(e);
      // Nothing is done unless the job data this tab needs was available when the user arrived at
      // it.
      if (RequiredJobDataAvailableWhenArrivedAtTab == true)
      {
        // When the imager panel is visible and the editor is active, the selector is reinitialised
        // and both photos are reloaded, each with its image and path under its key. Otherwise
        // KillThreadCreateThumbnails is set on the selector.
        if (panelOBImagerMaxSize.Visible == true && this.IsActive == true)
        {
          InitPhotoSelector();
          obPhotoSelector.SetPhoto("CoronalFoto", data.CoronalFoto, data.CoronalFotoPath);
          obPhotoSelector.SetPhoto("SagittalFoto", data.SagittalFoto, data.SagittalFotoPath);
        }
        else
        {
          obPhotoSelector.KillThreadCreateThumbnails = true;
        }
      }
    }   // OnVisibleChanged
  }
}
