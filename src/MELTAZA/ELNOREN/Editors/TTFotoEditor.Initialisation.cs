/*
 * Builds and resets the photo-based socket editor: it fills the wizard with its ordered steps,
 * clears both photo canvases on restart, loads patch templates for the active view, applies
 * corporate colours, fills and applies the text-to-translation-ID map, toggles contour editing,
 * creates the medial flare and popliteal edge patches, validates the photo data, and moves images
 * in and out of the imager. RestartWizard is the main entry point that ties these together. It
 * resets editor state, calls WizardAddSteps between the wizard's Initialise and Start, and relies
 * on the same "Anterior"/"Lateral" canvas names used throughout. Most imager helpers switch
 * obImager.Active to a named canvas, work on it, and then put the previous value back, so callers
 * keep their current view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using MELTAZA.CI;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
     //Main Editor for the Transtibial Socket Editor
     //This Editor is specialised, using contour editing and wizards
    public partial class TTFotoEditor : Editor2, IWizardEventProvider
    {
        #region Internal Methods

        #region Wizard Step Initialiser

        /// <summary>
        /// Builds the full step list from scratch on each call. The wizard gets 18 steps when
        /// patches are enabled and 16 when SuppressPatchesInWizard is true. In that case the step
        /// numbers in the comments below shift down for every step after a skipped patch step.
        /// </summary>
        private void WizardAddSteps()
        {
            // One variable is reused for every step; each new instance is added to the wizard
            // before the variable is overwritten.
            WizardStep wizardStep = null;

            //We have a number of steps within the Wizard - each step models a specific task that needs to be carried out.
            //they need to be added to the wizard in the correct order.

            //Step 0:  add 'select photos' step
            wizardStep = new WizardStepSelectPhotos(wizard, Translator);
            // These calls go to the step's own SetTranslationID, not the editor's map. They bind
            // control names to translation IDs, and TranslateUI then applies the texts before the
            // step is added.
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21008);
            wizardStep.SetTranslationID("labelAdditionalInstructions", 21009);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 1: Select the amputation side
            wizardStep = new WizardStepSelectSide(wizard, Translator);
            // The side step needs two extra IDs for its left and right radio buttons; otherwise it
            // follows the same pattern as the photo step.
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21010);
            wizardStep.SetTranslationID("labelAdditionalInstructions", 21009);
            wizardStep.SetTranslationID("radioButtonLeft", 10004);
            wizardStep.SetTranslationID("radioButtonRight", 10005);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 2: add 'place marker - Distal condylar point (DCP)' step
            wizardStep = new WizardStepPlaceMarker(wizard, Translator, "WizardStepPlaceMarkerAnteriorDCP", "DCP", Direction.Anterior);
            // Marker steps share one class and differ only in step name, landmark code and view
            // direction. The step name string must be unique, because it is the identifier the
            // wizard reports, as with "WizardFinish" in the validation below.
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21000);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 3: add 'place marker - Proximal condylar point (PCP)' step
            wizardStep = new WizardStepPlaceMarker(wizard, Translator, "WizardStepPlaceMarkerAnteriorPCP", "PCP", Direction.Anterior);
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21001);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 4: add 'place marker - Tibial Determination End (TDE)' step
            wizardStep = new WizardStepPlaceMarker(wizard, Translator, "WizardStepPlaceMarkerAnteriorTDE", "TDE", Direction.Anterior);
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21002);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 5: add 'place marker - Medial Proximal Tibial (MPT)' step
            wizardStep = new WizardStepPlaceMarker(wizard, Translator, "WizardStepPlaceMarkerAnteriorMPT", "MPT", Direction.Anterior);
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21003);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 6: add 'alignment tool' step
            wizardStep = new WizardStepAlignmentTool(wizard, Translator, "WizardStepAlignmentAnterior", Direction.Anterior);
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21005);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 7: add 'edit contour' step
            wizardStep = new WizardStepEditContour(wizard, Translator, "WizardStepEditContourAnterior", Direction.Anterior);
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21006);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 8: add 'place patches' step
            if (this.SuppressPatchesInWizard == false)
            {
                // When patches are suppressed, the anterior alignment and contour steps lead
                // straight into the first lateral marker step.
                wizardStep = new WizardStepPatches(wizard, Translator, "WizardStepPatchesAnterior", Direction.Anterior);
                wizardStep.SetTranslationID("buttonNext", 21011);
                wizardStep.SetTranslationID("buttonBack", 21012);
                wizardStep.SetTranslationID("labelInstructions", 21007);
                wizardStep.TranslateUI();
                this.wizard.AddStep(wizardStep);
            }
            //Step 9: add 'place marker - Distal condylar point (DCP)' lateral step
            wizardStep = new WizardStepPlaceMarker(wizard, Translator, "WizardStepPlaceMarkerLateralDCP", "DCP", Direction.Lateral);
            // The lateral marker steps reuse the same instruction IDs as their anterior
            // counterparts; only the direction argument differs.
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21000);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 10: add 'place marker - Proximal condylar point (PCP)' lateral step
            wizardStep = new WizardStepPlaceMarker(wizard, Translator, "WizardStepPlaceMarkerLateralPCP", "PCP", Direction.Lateral);
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21001);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 11: add 'place marker - Tibial Determination Edge (TDE)' lateral step
            wizardStep = new WizardStepPlaceMarker(wizard, Translator, "WizardStepPlaceMarkerLateralTDE", "TDE", Direction.Lateral);
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21002);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);
            //Step12: add 'place marker - Medial Proximal Tibial (MPT)' lateral step
            wizardStep = new WizardStepPlaceMarker(wizard, Translator, "WizardStepPlaceMarkerLateralMPT", "MPT", Direction.Lateral);
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21003);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 13: add 'place marker - Lateral Fibula Center (LFC)' lateral step
            wizardStep = new WizardStepPlaceMarker(wizard, Translator, "WizardStepPlaceMarkerLateralLFC", "LFC", Direction.Lateral);
            // LFC has no anterior counterpart, so the lateral side has five marker steps against
            // four anterior ones.
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21004);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 14: add 'alignment tool' lateral step
            wizardStep = new WizardStepAlignmentTool(wizard, Translator, "WizardStepAlignmentLateral", Direction.Lateral);
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21005);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step 15: add 'edit contour' lateral step
            wizardStep = new WizardStepEditContour(wizard, Translator, "WizardStepEditContourLateral", Direction.Lateral);
            wizardStep.SetTranslationID("buttonNext", 21011);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21006);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);

            //Step16: add 'place patch lateral' step
            if (this.SuppressPatchesInWizard == false)
            {
                wizardStep = new WizardStepPatches(wizard, Translator, "WizardStepPatchesLateral", Direction.Lateral);
                wizardStep.SetTranslationID("buttonNext", 21011);
                wizardStep.SetTranslationID("buttonBack", 21012);
                wizardStep.SetTranslationID("labelInstructions", 21007);
                wizardStep.TranslateUI();
                this.wizard.AddStep(wizardStep);
            }

            // Read here, before the finish step is built, because the finish step receives the
            // flag in its constructor. The default is true when no user setting exists.
            goToSocketView = this.GetUserSettingBoolean("SocketViewOnFinishWizard", true);

            //Step 17: add 'finish' step
            wizardStep = new WizardFinish(this.wizard, this.Translator, this.goToSocketView);
            // The finish step uses a different ID for its Next button than every other step, and
            // it adds a checkbox ID.
            wizardStep.SetTranslationID("buttonNext", 21013);
            wizardStep.SetTranslationID("buttonBack", 21012);
            wizardStep.SetTranslationID("labelInstructions", 21014);
            wizardStep.SetTranslationID("checkBoxGoToSocketView", 21015);
            wizardStep.TranslateUI();
            this.wizard.AddStep(wizardStep);
        }

        #endregion

        #region Restart Wizard

        /// <summary>
        /// Returns the editor to a clean state and rebuilds the wizard. It clears drawn objects on
        /// both canvases, resets the patch handles and contour settings, reloads the photo selector
        /// and starts again at the first step. The call order at the end matters: steps can only be
        /// added after OpenView and Initialise, and Start must come after all steps are present.
        /// </summary>
        public void RestartWizard()
        {
            //First Ensure that neither anterior nor lateral views are in advanced mode
            this.advancedView = false;
            // The side comes from the stored job value, with 0 as the fallback, which is then cast
            // to the Side enum.
            data.AmputationSide = (Side)this.GetJobValue("AmputationSide", 0);

            this.updateState.Reset();
            obImager.UnsetActiveEntity();

            //reset the texts in the handle headers
            foreach (PatchHeightSelectionHandle handle in this.patchHeightHandles)
            {
                // Clears the patch name shown in each handle header so that no patch from a
                // previous run stays labelled.
                handle.Patch = string.Empty;
            }

            //do the delete and backup all within the active canvas
            string oldImagerActiveCanvas = obImager.Active;
            // Each canvas is handled only if it exists. The active canvas is switched to it first
            // because DeleteBackupContour takes no canvas name and so works on whichever canvas is
            // active.
            if (obImager.Exists("Anterior"))
            {
                obImager.Active = "Anterior";
                //Attempt to delete all landmarks and edge patches form the initial bitmap
                obImager.DeleteSelective("Anterior",
                    OBImager.ObjectFilter.Patches | OBImager.ObjectFilter.Contour | OBImager.ObjectFilter.Markers);
                obImager.DeleteBackupContour();
            }
            if (obImager.Exists("Lateral"))
            {
                obImager.Active = "Lateral";
                //Attempt to delete all landmarks and edge patches form the initial bitmap
                obImager.DeleteSelective("Lateral",
                    OBImager.ObjectFilter.Patches | OBImager.ObjectFilter.Contour | OBImager.ObjectFilter.Markers);
                obImager.DeleteBackupContour();
            }
            // Restores the caller's active canvas after the per-canvas cleanup; it is set to empty
            // again further down.
            obImager.Active = oldImagerActiveCanvas;

            //Set the default medial flare patch height and pop patch height
            this.handleMedialFlarePatchHeight.DefaultValue = -3;
            this.handleMedialFlarePatchHeight.Value = this.handleMedialFlarePatchHeight.DefaultValue;
            this.handleMedialFlarePatchHeight.Visible = false;
            this.handlePoplitealPatchHeight.DefaultValue = 0;
            this.handlePoplitealPatchHeight.Value = this.handlePoplitealPatchHeight.DefaultValue;
            this.handlePoplitealPatchHeight.Visible = false;

            // An empty Active value means no canvas is selected; TranslateUI and the contour
            // toggles check for this before touching markers or mouse modes.
            obImager.Active = string.Empty;
            obImager.MouseMode = OBImager.Mouse.SelectPan;
            this.editingMode = EditingMode.Default;
            // The starting trigger level of 65 is written to both views' contour settings and to
            // the shared current value that ContourEditingOn and ContourEditingOff save and
            // restore.
            this.contourTriggerLevelCurrent = 65;
            this.anteriorContourEditingSettings.TriggerLevel = this.contourTriggerLevelCurrent;
            this.lateralContourEditingSettings.TriggerLevel = this.contourTriggerLevelCurrent;
            this.anteriorContourEditingSettings.SmoothingEnabled = true;
            this.anteriorContourEditingSettings.UnSmoothingEnabled = true;
            this.lateralContourEditingSettings.SmoothingEnabled = true;
            this.lateralContourEditingSettings.UnSmoothingEnabled = true;

            //Reset the Photo Selector
            obPhotoSelector.SetPhoto("CoronalFoto", data.CoronalFoto, data.CoronalFotoPath);
            obPhotoSelector.SetPhoto("SagittalFoto", data.SagittalFoto, data.SagittalFotoPath);

            viewSelector.Mode = Direction.Anterior;

            this.viewToolBar.Mode = ViewToolBarButton.ViewToolBarSelect;

            // OpenView and Initialise run before WizardAddSteps so the new steps are added to a
            // freshly initialised wizard rather than appended to the previous run's list.
            wizard.OpenView();
            wizard.Initialise();

            WizardAddSteps();

            wizard.Start();
            wizard.Refresh();
        }

        #endregion

        #region Setup Patch Browser
        /// <summary>
        /// Fills the patch browser with templates for the currently active view only. If Active is
        /// neither "Anterior" nor "Lateral", for example empty, no patches are created, but the
        /// browser is still initialised, coloured and refreshed.
        /// </summary>
        private void SetupPatchBrowser()
        {
            // Runs before the mirror flag and patch creation so that the browser starts from its
            // initial patch set.
            handlePatchBrowser.InitialisePatches();

            //mirror patches for left
            if (data.AmputationSide == Side.Left) handlePatchBrowser.MirrorInX = true;
            else handlePatchBrowser.MirrorInX = false;

            //CI color
            handlePatchBrowser.ForeColor = OBColor.DialogHandleExpandedFore;
            handlePatchBrowser.BackColor = OBColor.DialogHandleExpandedBack;
            //size in %
            handlePatchBrowser.PatchSize = 20;

            // An exception from any patch stops the loop and is swallowed, so the patches after
            // the failing one are skipped, while earlier ones stay in the browser. Refresh still
            // runs afterwards.
            try
            {
                foreach (PatchInfo pi in data.patchInfoList)
                {
                    // A patch is included only when its direction matches the active canvas name,
                    // so an anterior patch is never offered on the lateral view.
                    if ((obImager.Active == "Anterior" && pi.direction == Direction.Anterior) ||
                        (obImager.Active == "Lateral" && pi.direction == Direction.Lateral))
                    {
                        // The template file name is the patch name plus ".pat" inside
                        // FixedDataPath; for example, a patch named "X" is read from "X.pat" in
                        // that folder.
                        handlePatchBrowser.CreatePatch(pi.name, Path.Combine(FixedDataPath, pi.name + ".pat"));
                    }
                }

            }
            catch { }

            handlePatchBrowser.Refresh();
        }

        #endregion

        #region Initialise Photo Selector

        /// <summary>
        /// Registers the two photo slots together with their caption translation IDs. The photo
        /// selector opens in the folder last used, taken from the user setting with an empty string
        /// as fallback.
        /// </summary>
        private void InitPhotoSelector()
        {
            //Initialise images (Photo selector to manage anterior and lateral, not each individually)
            //Set the location to the last JPG Folder used
            obPhotoSelector.JpgDirectory = this.GetUserSetting("LastViewedJpgDirectory", String.Empty);
            // The caption IDs come from the editor's translation map, so InitTranslationMap must
            // already have run. Otherwise GetTranslationID returns 0 for both captions.
            obPhotoSelector.Initialize(new string[] { "CoronalFoto", "SagittalFoto" },
                new int[] { this.GetTranslationID("AnteriorPhoto"), this.GetTranslationID("LateralPhoto") },
                1, 20, 20, 0.5);
        }

        #endregion

        #region Initialise CI (Corporate Identity) Colors

        /// <summary>
        /// Applies the fixed colour scheme to the editor background, the two wizard buttons, and
        /// every selection handle, including each patch height handle. The patchHeightHandles
        /// collection must already be filled.
        /// </summary>
        private void InitCI()
        {
            //general
            this.BackColor = OBColor.EditorBackColor;

            //buttons
            buttonRestartWizard.BackColor = OBColor.DialogHandleCollapsedBack;
            buttonRestartWizard.ForeColor = OBColor.DialogHandleCollapsedFore;
            buttonResumeWizard.BackColor = OBColor.DialogHandleCollapsedBack;
            buttonResumeWizard.ForeColor = OBColor.DialogHandleCollapsedFore;

            InitHandleCI(wizard);
            InitHandleCI(handleContourEditing);
            InitHandleCI(handlePatchBrowser);

            foreach (PatchHeightSelectionHandle handle in this.patchHeightHandles)
            {
                InitHandleCI(handle);
            }
        }

        #region Initialise Handle CI (Corporate Identity) Colors

        /// <summary>
        /// Sets the header, body and border colours for both collapsed and expanded states of a
        /// single handle, using the same border colour in both states.
        /// </summary>
        private void InitHandleCI(SelectionHandle whichHandle)
        {
            whichHandle.CollapsedHeaderBackColor = MELTAZA.CI.OBColor.DialogHandleCollapsedBack;
            whichHandle.CollapsedHeaderForeColor = MELTAZA.CI.OBColor.DialogHandleCollapsedFore;
            whichHandle.ExpandedHeaderBackColor = MELTAZA.CI.OBColor.DialogHandleHeaderExpandedBack;
            whichHandle.ExpandedHeaderForeColor = MELTAZA.CI.OBColor.DialogHandleHeaderExpandedFore;
            whichHandle.ExpandedBackColor = MELTAZA.CI.OBColor.DialogHandleExpandedBack;
            whichHandle.ExpandedForeColor = MELTAZA.CI.OBColor.DialogHandleExpandedFore;
            whichHandle.CollapsedBorderColor = MELTAZA.CI.OBColor.DialogHandleBorder;
            whichHandle.ExpandedBorderColor = MELTAZA.CI.OBColor.DialogHandleBorder;
        }

        #endregion

        #endregion

        #region Initialise Translation

        /// <summary>
        /// Adds one entry with ID 0 for each public field name of TTFotoEditorText, then applies
        /// the preset IDs. The preset must come second, because SetTranslationID only updates keys
        /// that already exist.
        /// </summary>
        protected void InitTranslationMap()
        {
            //Add entries in the translationMap (0 = Translation not found)
            Type TTFotoEditorTextType = typeof(TTFotoEditorText);
            //obtain all the fields - static constants
            FieldInfo[] fieldInfo = TTFotoEditorTextType.GetFields();

            foreach (FieldInfo info in fieldInfo)
            {
                // Any exception from Add is swallowed, so a name that is already present keeps its
                // current value and does not stop the loop.
                try
                {
                    this.translationMap.Add(info.Name, 0);
                }
                catch { }
            }
            //preset a few translations which do not follow the normal naming convention
            this.PresetTranslationMap();
        }

        /// <summary>
        /// Assigns IDs to text names that the map does not fill in automatically. Each call here
        /// only takes effect if InitTranslationMap has already added that name from
        /// TTFotoEditorText. A name missing from the map is silently ignored, because
        /// SetTranslationID returns false.
        /// </summary>
        private void PresetTranslationMap()
        {
            this.SetTranslationID("Reset", 10037);
            this.SetTranslationID("DisplayName", 10001);

            this.SetTranslationID("Warning", 31013);
            this.SetTranslationID("InvalidImage", 31014);
            this.SetTranslationID("IncompletePhotoData", 30001);
            this.SetTranslationID("ValidContourNotFound", 32008);
            this.SetTranslationID("NotValidImage_ReSelect", 32012);
            this.SetTranslationID("AlignmentToolFailed", 32013);
            this.SetTranslationID("PoplitealPatchFailed", 32015);
            this.SetTranslationID("MedialFlarePatchFailed", 32016);
            this.SetTranslationID("MoveMPTorChangeTriggerLevel", 32014);
            this.SetTranslationID("InsufficientContourProximallyOfMPT", 32001);
            this.SetTranslationID("LegVeryCloseToPhotoEdge", 31002);
            this.SetTranslationID("CalibrationMarkersNotCentred", 31001);
            this.SetTranslationID("AllContoursWillBeLost", 30002);
            this.SetTranslationID("RecalculateContourQuestion", 10023);
            this.SetTranslationID("IncorrectAmputationSide", 31019);

            this.SetTranslationID("View01", 100);
            this.SetTranslationID("Anterior", 10027);
            this.SetTranslationID("Anterior01", 102);
            this.SetTranslationID("Lateral", 10028);
            this.SetTranslationID("Lateral01", 101);

            this.SetTranslationID("AnteriorPhoto", 10002);
            this.SetTranslationID("LateralPhoto", 10003);
            this.SetTranslationID("BrowseForPhotos", 10034);

            this.SetTranslationID("MarkerDCP", 20002);
            this.SetTranslationID("MarkerPCP", 20003);
            this.SetTranslationID("MarkerTDE", 20001);
            this.SetTranslationID("MarkerMPT", 20004);
            this.SetTranslationID("MarkerLFC", 20005);

            this.SetTranslationID("Patches", 10006);
            this.SetTranslationID("AnteriorPatch", 10032);
            this.SetTranslationID("LateralPatch", 10033);
            this.SetTranslationID("PoplitealPatch", 10029);
            this.SetTranslationID("MedialFlarePatch", 10030);
            this.SetTranslationID("MaximumOf5Patches", 30003);

            this.SetTranslationID("Contour", 10007);
            this.SetTranslationID("MovePoint", 10008);
            this.SetTranslationID("ClickAndDragPoint", 10009);
            this.SetTranslationID("DeletePoint", 10010);
            this.SetTranslationID("SelectPointAndDelete", 10011);
            this.SetTranslationID("RemoveNotch", 10012);
            this.SetTranslationID("SelectPointAndShiftDelete", 10013);
            this.SetTranslationID("Advanced01", 10031);
            this.SetTranslationID("Smooth", 10025);
            this.SetTranslationID("UnSmooth", 10026);

            this.SetTranslationID("RestartWizard", 10014);
            this.SetTranslationID("ResumeWizard", 10024);
        }

        /// <summary>
        /// Updates only existing keys and never adds new ones. It returns true when the ID was
        /// stored and false when the text name is unknown.
        /// </summary>
        public bool SetTranslationID(String textID, int translationID)
        {
            if (this.translationMap.ContainsKey(textID))
            {
                this.translationMap[textID] = translationID;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// An unknown name yields 0, which the map uses to mean that no translation was found. A
        /// known name whose ID was never preset also yields 0, because InitTranslationMap stores 0
        /// for every entry.
        /// </summary>
        public int GetTranslationID(String textID)
        {
            if (this.translationMap.ContainsKey(textID))
            {
                return (int)this.translationMap[textID];
            }
            else
            {
                return 0; //0 = Translation not found
            }
        }

        /// <summary>
        /// Looks up the mapped ID and passes it to the integer GetTranslation overload. An unknown
        /// name returns an empty string directly, without calling that overload.
        /// </summary>
        public string GetTranslation(String textID)
        {
            if (this.translationMap.ContainsKey(textID))
            {
                return this.GetTranslation(((int)this.translationMap[textID]));
            }
            else
            {
                return String.Empty;
            }
        }


        //Required properties overrides

        protected override void TranslateUI()
        {
            // The base class is translated first; the editor's own menu items, buttons, marker
            // initials, handle headers and child controls follow.
            base.TranslateUI();

            this.mnuView.Text = GetTranslation("View01");
            this.mnuViewAnterior.Text = GetTranslation("Anterior01");
            this.mnuViewLateral.Text = GetTranslation("Lateral01");
            this.buttonRestartWizard.Text = GetTranslation("RestartWizard");
            this.buttonResumeWizard.Text = GetTranslation("ResumeWizard");

            // Marker initials are only updated when a canvas is active. Each landmark is checked
            // with MarkerExists first, so landmarks that have not been placed yet are skipped.
            if (obImager.Active != String.Empty)
            {
                if (obImager.MarkerExists(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.DCP))
                {
                    obImager.SetMarkerInitials(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.DCP, GetTranslation("MarkerDCP"));
                }
                if (obImager.MarkerExists(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.PCP))
                {
                    obImager.SetMarkerInitials(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.PCP, GetTranslation("MarkerPCP"));
                }
                if (obImager.MarkerExists(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TDE))
                {
                    obImager.SetMarkerInitials(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TDE, GetTranslation("MarkerTDE"));
                }
                if (obImager.MarkerExists(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.MPT))
                {
                    obImager.SetMarkerInitials(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.MPT, GetTranslation("MarkerMPT"));
                }
                if (obImager.MarkerExists(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.LFC))
                {
                    obImager.SetMarkerInitials(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.LFC, GetTranslation("MarkerLFC"));
                }
            }

            this.handlePatchBrowser.HeaderText = GetTranslation("Patches");
            this.handleContourEditing.HeaderText = GetTranslation("Contour");
            this.handleContourEditing.SmoothLabelText = GetTranslation("Smooth");
            this.handleContourEditing.UnSmoothLabelText = GetTranslation("UnSmooth");
            this.handleContourEditing.MovePointLabelText = GetTranslation("MovePoint");
            this.handleContourEditing.MovePointInstructionsLabelText = GetTranslation("ClickAndDragPoint");
            this.handleContourEditing.DeletePointLabelText = GetTranslation("DeletePoint");
            this.handleContourEditing.DeletePointInstructionsLabelText = GetTranslation("SelectPointAndDelete");
            this.handleContourEditing.RemoveNotchLabelText = GetTranslation("RemoveNotch");
            this.handleContourEditing.RemoveNotchInstructionsLabelText = GetTranslation("SelectPointAndShiftDelete");
            this.handleContourEditing.AdvancedButtonText = GetTranslation("Advanced01");

            // Each handle header combines translated text, an ID where one applies, and the
            // handle's default value. For example, the medial flare handle after RestartWizard
            // reads "<MedialFlarePatch text> : -3 mm", and anterior handle 2 with default 0 reads
            // "<AnteriorPatch text> 2 : 0 mm".
            foreach (PatchHeightSelectionHandle handle in this.patchHeightHandles)
            {
                // The two special handles are matched by reference before the direction checks, so
                // their own headers are used even though they also belong to a direction.
                if (handle == this.handleMedialFlarePatchHeight)
                {
                    handle.HeaderText = GetTranslation("MedialFlarePatch") + " : " + handle.DefaultValue.ToString() + " mm";
                }
                else if (handle == this.handlePoplitealPatchHeight)
                {
                    handle.HeaderText = GetTranslation("PoplitealPatch") + " : " + handle.DefaultValue.ToString() + " mm";
                }
                else if (handle.Direction == Direction.Anterior)
                {
                    handle.HeaderText = GetTranslation("AnteriorPatch") + " " + handle.ID.ToString() + " : " + handle.DefaultValue.ToString() + " mm";
                }
                else if (handle.Direction == Direction.Lateral)
                {
                    handle.HeaderText = GetTranslation("LateralPatch") + " " + handle.ID.ToString() + " : " + handle.DefaultValue.ToString() + " mm";
                }
                // Every handle gets the Reset label, including one whose direction matches none of
                // the branches above and so keeps its old header.
                handle.ResetLabelText = GetTranslation("Reset");
            }

            this.obPhotoSelector.TranslateUI();

            this.wizard.TranslateUI();

            // The contour editing options may not have been created yet, so they are only
            // translated when they exist.
            if (this.contourEditingOptions != null)
            {
                this.contourEditingOptions.TranslateUI();
            }
        }

        #endregion

        #region ContourEditingCombinedSettingsMethods

        /// <summary>
        /// Switches the editor into contour editing. It records the active view's trigger level in
        /// contourTriggerLevelCurrent so that ContourEditingOff can write it back. In advanced
        /// view, the other canvas is also switched to draw only the bitmap and contour as curves.
        /// </summary>
        private void ContourEditingOn()
        {
            String imagerViewOld = string.Empty;

            //save the current trigger level
            if (obImager.Active == "Anterior")
            {
                // When no canvas is active, contourTriggerLevelCurrent keeps its previous value.
                this.contourTriggerLevelCurrent = this.anteriorContourEditingSettings.TriggerLevel;
            }
            else if (obImager.Active == "Lateral")
            {
                this.contourTriggerLevelCurrent = this.lateralContourEditingSettings.TriggerLevel;
            }

            if (this.advancedView)
            {
                // Any active value other than "Anterior", including empty, makes "Anterior" the
                // other canvas. The original active value is put back afterwards, so the later
                // settings apply to the active canvas.
                imagerViewOld = obImager.Active;
                if (obImager.Active == "Anterior")
                {
                    obImager.Active = "Lateral";
                }
                else
                {
                    obImager.Active = "Anterior";
                }

                //show contour only one contour editing
                obImager.SetDrawFilter(OBImager.ObjectFilter.LeadBitmap | OBImager.ObjectFilter.Contour);
                obImager.DrawStyle = OBImager.Style.Curves;
                obImager.Active = imagerViewOld;
            }

            this.editingMode = EditingMode.EditContour;
            // The editing mode changes even when no canvas is active. Only the mouse mode and
            // drawing settings depend on a selected canvas.
            if (obImager.Active != String.Empty)
            {
                obImager.MouseMode = OBImager.Mouse.MouseDragPoint;
                obImager.SetDrawFilter(OBImager.ObjectFilter.LeadBitmap | OBImager.ObjectFilter.Contour);
                obImager.DrawStyle = OBImager.Style.Curves;
            }
            obImager.RefreshForeground();
        }

        /// <summary>
        /// Leaves contour editing. It draws patches and markers again in halo style, returns the
        /// mouse to select-and-pan, and writes the trigger level saved by ContourEditingOn back to
        /// the active view's settings. In advanced view, the other canvas is switched back to the
        /// full drawing set as well.
        /// </summary>
        private void ContourEditingOff()
        {
            String imagerViewOld = string.Empty;

            if (this.advancedView)
            {
                imagerViewOld = obImager.Active;
                if (obImager.Active == "Anterior")
                {
                    obImager.Active = "Lateral";
                }
                else
                {
                    obImager.Active = "Anterior";
                }

                //show all contours disable contour interaction
                obImager.SetDrawFilter(OBImager.ObjectFilter.LeadBitmap | OBImager.ObjectFilter.Contour |
                    OBImager.ObjectFilter.Patches | OBImager.ObjectFilter.Markers);
                obImager.DrawStyle = OBImager.Style.Halo;
                obImager.Active = imagerViewOld;
            }

            this.editingMode = EditingMode.Default;
            if (obImager.Active != String.Empty)
            {
                obImager.SetDrawFilter(OBImager.ObjectFilter.LeadBitmap | OBImager.ObjectFilter.Contour |
                    OBImager.ObjectFilter.Patches | OBImager.ObjectFilter.Markers);
                //we'll want the bitmap being dragged
                obImager.MouseMode = OBImager.Mouse.SelectPan;
                obImager.DrawStyle = OBImager.Style.Halo;
            }
            obImager.RefreshForeground();

            // This restore must follow ContourEditingOn for the same view. Otherwise the value
            // written is whatever contourTriggerLevelCurrent last held, for example the 65 set by
            // RestartWizard.
            if (obImager.Active == "Anterior")
            {
                this.anteriorContourEditingSettings.TriggerLevel = this.contourTriggerLevelCurrent;
            }
            else if (obImager.Active == "Lateral")
            {
                this.lateralContourEditingSettings.TriggerLevel = this.contourTriggerLevelCurrent;
            }
        }

        #endregion

        #region Patch Creation Methods

        #region MedialFlarePatchCreate

        /// <summary>
        /// Creates a MedialFlarePatch and shows the associated handle in case it was successful
        /// handle defaults have to be defined beforehand
        /// </summary>
        private void MedialFlarePatchCreate()
        {
            // The start of the anterior patch is derived from the measured socket length and an
            // interpolated patch length. For example, a length of 160 gives a patch length of 82.5
            // and a start of 77.5. A length of 60 gives a patch length of 70, which is greater
            // than 60, so the start is set to 10.
            double dpcptDistance = 0.0;
            double startAnteriorPatchAtDistance = 0.0;
            double patchLength = 00.0;
            // The socket length is measured on the active canvas from the MPT, DCP and PCP
            // landmarks, so those markers must already be placed.
            dpcptDistance = OBImagerTools.CalculateSocketLength(obImager, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.MPT,
                MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.DCP, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.PCP);
            patchLength = MedialFlarePatchLengthCalculate(dpcptDistance);
            if (patchLength > dpcptDistance) startAnteriorPatchAtDistance = 10;
            else startAnteriorPatchAtDistance = dpcptDistance - patchLength;
            try
            {
                // Creates an anterior edge patch between the MPT and TDE landmarks, using the
                // handle's adjustment name and current height value. That is why the handle
                // defaults must be set beforehand.
                OBImagerTools.PatchEdgeCreate(obImager, data.AmputationSide, Direction.Anterior, -1,
                    handleMedialFlarePatchHeight.AdjustmentName, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.MPT, 25,
                    MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TDE,
                    startAnteriorPatchAtDistance, handleMedialFlarePatchHeight.Value, 15);
                // The handle is shown, collapsed, only if a patch now exists. When the call
                // returns without creating one, the handle's visibility stays as it was.
                if (obImager.EdgePatchExists())
                {
                    this.handleMedialFlarePatchHeight.Visible = true;
                    this.handleMedialFlarePatchHeight.IsExpanded = false;
                }
            }
            catch
            {
                // On any exception the handle is hidden and collapsed, and a translated warning is
                // shown instead of letting the error propagate.
                this.handleMedialFlarePatchHeight.Visible = false;
                this.handleMedialFlarePatchHeight.IsExpanded = false;
                MessageBox.Show(GetTranslation("MedialFlarePatchFailed"), GetTranslation("Warning"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Maps the estimated limb length to a patch length by linear interpolation between 70 at
        /// 130 and 95 at 190, and clamps outside that range. For example, 160 gives (160 - 130) ×
        /// 25 / 60 + 70 = 82.5; 100 gives 70; 250 gives 95.
        /// </summary>
        private double MedialFlarePatchLengthCalculate(double estimatedLimbLength)
        {
            //all values measured in mm
            double limbLength = 0;
            if (estimatedLimbLength <= 130) limbLength = 70;
            else if (estimatedLimbLength >= 190) limbLength = 95;
            else limbLength = ((estimatedLimbLength - 130) * ((95.0 - 70.0) / (190.0 - 130.0))) + 70;
            return limbLength;
        }

        #endregion

        #region PoplitealPatchCreate

        /// <summary>
        /// Creates aPoplitealPatch and shows the associated handle in case it was successful
        /// handle defaults have to be defined beforehand
        /// </summary>
        private void PoplitealPatchCreate()
        {
            // Same pattern as the medial flare patch, but on the lateral view with a fixed start
            // distance of 35 instead of a computed one, using the popliteal handle's adjustment
            // name and value.
            try
            {
                OBImagerTools.PatchEdgeCreate(obImager, data.AmputationSide, Direction.Lateral, -1,
                    handlePoplitealPatchHeight.AdjustmentName, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.MPT, 25,
                    MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.TDE, 35, handlePoplitealPatchHeight.Value, 15);
                // The handle only becomes visible when a patch exists after the call. An exception
                // hides it and shows the popliteal warning.
                if (obImager.EdgePatchExists())
                {
                    this.handlePoplitealPatchHeight.Visible = true;
                    this.handlePoplitealPatchHeight.IsExpanded = false;
                }
            }
            catch
            {
                this.handlePoplitealPatchHeight.Visible = false;
                this.handlePoplitealPatchHeight.IsExpanded = false;
                MessageBox.Show(GetTranslation("PoplitealPatchFailed"), GetTranslation("Warning"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #endregion

        #region Validation

        //Check if all user editable controls have been validated correctly
        public override MELTAZA.ELNOREN.Forms.ValidStatus ControlValuesValid(IInvalidElementCollection controls)
        {
            // The checks below run in order, and each adds to the base result. An early return
            // skips the later checks.
            MELTAZA.ELNOREN.Forms.ValidStatus returnValue = base.ControlValuesValid(controls);
            // Without the imaging engine (no licence) the photos cannot be checked; the job keeps
            // what it holds.
            if (!ImagingStarted)
                return returnValue;

            //Check if all required photos from the jobData are loaded (if arriving at the editor tab)
            if (!base.RequiredJobDataAvailableWhenArrivedAtTab)
            {
                // Missing job data counts as an error, and the warning dialog is suppressed before
                // returning, so the bitmap checks do not run.
                controls.AddInvalidElement(null, GetTranslation("IncompletePhotoData"), MELTAZA.ELNOREN.Forms.ValidStatus.Error);
                returnValue = Editor2.GetCombinedStatus(returnValue, MELTAZA.ELNOREN.Forms.ValidStatus.Error);
                controls.PreventWarningDialog = true;
                return returnValue;
            }

            // With both bitmaps loaded, the only remaining issue is an unfinished wizard, which is
            // a warning while any step other than "WizardFinish" is current. Once the finish step
            // is reached, no element is added.
            if ((this.obImager.BitmapAllocated("Anterior")) &&
                (this.obImager.BitmapAllocated("Lateral")))
            {
                if (this.wizard.CurrentStepID != "WizardFinish")
                {
                    controls.AddInvalidElement(null, GetTranslation("IncompletePhotoData"), MELTAZA.ELNOREN.Forms.ValidStatus.Warning);
                    returnValue = Editor2.GetCombinedStatus(returnValue, MELTAZA.ELNOREN.Forms.ValidStatus.Warning);
                }
            }
            else
            {
                // A missing anterior or lateral bitmap is an error. The warning dialog is
                // suppressed only when the tab is being switched automatically.
                controls.AddInvalidElement(null, GetTranslation("IncompletePhotoData"), MELTAZA.ELNOREN.Forms.ValidStatus.Error);
                returnValue = Editor2.GetCombinedStatus(returnValue, MELTAZA.ELNOREN.Forms.ValidStatus.Error);
                if (this.switchingTabAutomatically)
                {
                    controls.PreventWarningDialog = true;
                }
            }
            return returnValue;
        }

        #endregion

        #region SetImageInOBImager

        /// <summary>
        /// gets the image for the specified view direction from the specified parameter and saves it to the instance of obImager.
        /// </summary>
        /// <param name="viewDirection">the view direction of the specified Image</param>
        /// <param name="image">the initial image that we need to save to the obImager for processing to the scale of 30 cm.</param>
        private void SetImageInOBImager(Direction viewDirection, System.Drawing.Image image)
        {
            //First convert the image back into a byte array where it will be resized and reconsistency ration adjusted
            byte[] stackedImageByteArray = GraphicUtilities.ConvertImageToByteArray(image, 30);
            // Converts the image to a byte array with the scale argument 30 and passes it to the
            // byte-array overload, which loads it into the matching canvas.
            SetImageInOBImager(viewDirection, stackedImageByteArray);
        }

        /// <summary>
        /// gets the image for the specified view direction from the specified parameter and saves it to the instance of obImager.
        /// </summary>
        /// <param name="viewDirection">the view direction of the specified Image</param>
        /// <param name="imageByteArray">the initial image in the form of a byte array that we need to save to the obImager for processing to the scale of 30 cm.</param>
        private void SetImageInOBImager(Direction viewDirection, byte[] imageByteArray)
        {
            string viewName;
            String obImagerActiveOld = string.Empty;

            // A null or empty array is ignored, so the canvas keeps whatever image it had.
            if ((imageByteArray != null) && (imageByteArray.Length > 0))
            {
                obImagerActiveOld = obImager.Active;
                // Only Anterior selects the anterior canvas; every other direction loads into
                // "Lateral".
                if (viewDirection == Direction.Anterior)
                {
                    viewName = "Anterior";
                }
                else
                {
                    viewName = "Lateral";
                }
                // The target canvas is made active only for the load, and the previous active
                // value is restored at once so the visible view does not change.
                obImager.Active = viewName;
                obImager.LoadFromMemory(imageByteArray);
                obImager.Active = obImagerActiveOld;
            }
        }

        /// <summary>
        /// processes obImager from current state to an Image and returns the 2D Image
        /// </summary>
        /// <param name="viewDirection">View Direction for the obImager</param>
        /// <returns>2D Image of the altered current state of an instance of obImager</returns>
        private System.Drawing.Image GetImageFromOBImager(Direction viewDirection)
        {
            // Returns null when the imager yields no bytes; otherwise it decodes the JPEG bytes
            // into an Image.
            byte[] byteArrayImage = null;

            System.Drawing.Image returnImageValue = null;
            //Get the image byte array from OBImager
            byteArrayImage = GetImageByteArrayFromOBImager(viewDirection);

            if ((byteArrayImage != null) && (byteArrayImage.Length > 0))
            {
                //Convert the byte array back into an image
                returnImageValue = GraphicUtilities.ConvertByteArrayToImage(byteArrayImage);
            }

            return returnImageValue;
        }

        /// <summary>
        /// processes obImager from current state to an Image and returns the 2D Image
        /// </summary>
        /// <param name="viewDirection">View Direction for the obImager</param>
        /// <returns>2D Image of the altered current state of an instance of obImager</returns>
        private byte[] GetImageByteArrayFromOBImager(Direction viewDirection)
        {
            // Exports the given view's canvas as a 24-bit JPEG and returns a byte array trimmed to
            // the size actually written. The active canvas is switched for the export and restored
            // before returning.
            byte[] initialImageByteArray = null;
            byte[] returnByeArrayValue = null;

            int imageByteArrayLength;

            String viewName;
            String obImagerActiveOld = obImager.Active;

            if (viewDirection == Direction.Anterior)
            {
                viewName = "Anterior";
            }
            else
            {
                viewName = "Lateral";
            }

            obImager.Active = viewName;
            // Asks the imager for the expected byte length of a 24-bit JPEG export of the now
            // active canvas.
            obImager.GetBitmapByteLength((int)OBImager.ImageType.Bitmap, 24, (int)OBImager.ImageFormat.JPEG, out imageByteArrayLength);

            //this may need tinkering if strange stuff happens with the image text but appears to be ok here.
            imageByteArrayLength = (int)(imageByteArrayLength * 1.2);

            // The buffer is 1.2 times the reported length, so an estimate of 100000 bytes
            // allocates 120000.
            initialImageByteArray = new byte[imageByteArrayLength];

            //Convert the bitmap to a jpeg
            obImager.SaveToMemory((int)(OBImager.ImageType.Bitmap), 24, (int)OBImager.ImageFormat.JPEG,
                initialImageByteArray, out imageByteArrayLength);

            // SaveToMemory reports through the out argument how many bytes it actually wrote. The
            // result array is sized to that count, and only those bytes are copied, so the unused
            // tail of the larger buffer is dropped.
            returnByeArrayValue = new byte[imageByteArrayLength];

            for (int number = 0; number < imageByteArrayLength; number++)
            {
                returnByeArrayValue[number] = initialImageByteArray[number];
            }

            // Restores the caller's active canvas so that exporting one view does not change which
            // view is shown.
            obImager.Active = obImagerActiveOld;

            return returnByeArrayValue;
        }

        #endregion

        #endregion
    }
}
