/*
 * Runs the lower-limb component-selection tab of a prosthesis editor. JobDataToControlValues
 * copies patient and socket data from the job into the LowerLimbBuild. Mobility and impact-level
 * controls then feed the build and trigger a refresh of the component rows. RefreshRows pushes the
 * foot and socket-adapter question-filter criteria into the build and recalculates it. It then
 * updates material labels and sort order, incompatibility icons, clearance and warnings. The flags
 * populatingFromBlob and layingOutComboBoxes stop control events from starting refreshes while the
 * code itself is filling the controls.
 */
namespace MELTAZA.ELNOREN.Editors
{
    using MELTAZA.ELNOREN;
    using MELTAZA.ELNOREN.Applications;
    using MELTAZA.ELNOREN.Data;
    using MELTAZA.ELNOREN.Forms;
    using MELTAZA.ELNOREN.Forms.Controls;
    using MELTAZA.ELNOREN.Tools;
    using MELTAZA.CI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Tab editor that adds lower-limb patient fields, material ordering, foot and socket-adapter
    /// filters, and foot and structural-row warnings to the ComponentEditor base behaviour.
    /// </summary>
    public class LLComponentEditor : ComponentEditor
    {
        /// <summary>
        /// Container that owns the context menu strip; Dispose releases it after the two filters.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Created on first call to PopulateSocketAdapterFilter; until then it is null, and the
        /// update and indication steps check for that.
        /// </summary>
        private QuestionFilter filterSocketAdapter;
        /// <summary>
        /// Created on first call to PopulateFootFilter; UpdateFootFilter checks for null before
        /// use.
        /// </summary>
        private QuestionFilter filterFoot;
        /// <summary>
        /// Material code that GetMaterialSortIndex ranks first (index 1); set only from the
        /// material preferences dialog.
        /// </summary>
        private string preferredMaterial;
        /// <summary>
        /// Set true by the constructor and after a preference change; UpdateMaterialIndicators
        /// clears it after relabelling every row.
        /// </summary>
        private bool materialViewDirty;
        private ContextMenuStrip mnuStripLLComponentEditor;
        private OBMenuStripItem mnuTools;
        private OBMenuStripSeparator obMenuStripSeparator1;
        private OBMenuStripItem mnuToolsMaterialPrefs;
        protected Label lblKG;
        protected Label lblPatientMobility;
        protected Label lblPatientWeight;
        protected NumericUpDown udPatientMobility;
        protected OBTextBox txtPatientWeight;
        protected Panel pnlSpecificationFields;
        private ComponentBuildPictureLevel socketBuildPictureLevel;
        protected Label lblFlexibility;
        private ComboBox cbFlexibility;
        private ComboBox cbImpactLevel;
        protected Label lblImpactLevel;
        /// <summary>
        /// True for the whole of JobDataToControlValues, so control change events neither write
        /// back into the build nor trigger a row refresh.
        /// </summary>
        private bool populatingFromBlob;
        /// <summary>
        /// Mobility grade the impact-level combo was last built for; it starts at 0, so
        /// LayoutComboxBoxes skips the rebuild while the build's mobility is also 0.
        /// </summary>
        private int mobilityUsedToPopulateCombos;
        /// <summary>
        /// True while LayoutComboxBoxes refills the combos, so cbImpactLevel_SelectedIndexChanged
        /// does not refresh the rows for each selection change that the layout causes.
        /// </summary>
        private bool layingOutComboBoxes;
        private OBTooltip obttImpactLevel;
        /// <summary>
        /// Sequence number written to the timing log; it starts at 1 and goes up by one per logged
        /// refresh.
        /// </summary>
        private int refreshRowsCount = 1;
        protected const int KneeCentreHeightAboveMTP = 20;
        /// <summary>
        /// Pounds per kilogram, e.g. 150 lbs / 2.205 ≈ 68.03 kg.
        /// </summary>
        private const double PoundsPerKG = 2.205;

        public LLComponentEditor()
        {
            // Builds the controls before any field is touched, because later steps read those
            // controls.
            this.InitializeComponent();
            this.preferredMaterial = "";
            // Starts dirty so the first refresh applies material labels and sort order.
            this.materialViewDirty = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on an explicit dispose.
            if (disposing)
            {
                try
                {
                    // The filters are disposed before the component container.
                    if (this.FilterFoot != null)
                    {
                        this.FilterFoot.Dispose();
                    }
                    if (this.FilterSocketAdapter != null)
                    {
                        this.FilterSocketAdapter.Dispose();
                    }
                    if (this.components != null)
                    {
                        this.components.Dispose();
                    }
                }
                finally
                {
                    // In a finally block, so the base class still releases its resources if
                    // disposing a filter throws.
                    base.Dispose(true);
                }
            }
        }

        protected override void TranslateUI()
        {
            base.TranslateUI();
            // Reapplies every visible caption from the translation table; it must run again after
            // a language change.
            this.mnuToolsMaterialPrefs.Text = base.GetTranslation(0x3eaL);
            this.lblPatientMobility.Text = base.GetTranslation(0xbb8L, "Mobility Grade");
            this.lblPatientWeight.Text = base.GetTranslation(0xbb9L, "Weight");
            this.lblKG.Text = base.GetTranslation(0xbbaL, "kg");
            // The unit label follows the country: US users see pounds, everyone else kilograms.
            if (base.CountryID == "US")
            {
                this.lblKG.Text = base.GetTranslation(0xbbbL, "lbs");
            }
            else
            {
                this.lblKG.Text = base.GetTranslation(0xbbaL, "kg");
            }
            this.lblFlexibility.Text = base.GetTranslation(0xbc2L, "Foot Flexibility");
            this.lblImpactLevel.Text = base.GetTranslation(0xbcc, "Impact Level");
            // A new tooltip is made on each translation pass so its title and text follow the
            // current language.
            this.obttImpactLevel = new OBTooltip(this.cbImpactLevel, base.GetTranslation(0xbcc, "Impact Level"), base.GetTranslation(0x2874L, "Impact level - used only to determine the correct Springlite feet to offer"));
            this.obttImpactLevel.Delay = 0x3e8;
        }

        protected override void TranslateRowPopulators()
        {
            base.TranslateRowPopulators();
            // Only US installs may offer components from other manufacturers; the flag is set on
            // every row populator.
            foreach (RowPopulator populator in this.RowPopulators)
            {
                if (base.CountryID == "US")
                {
                    populator.AllowOtherManufacturer = true;
                }
                else
                {
                    populator.AllowOtherManufacturer = false;
                }
            }
        }

        public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
        {
            // Keeps an Invalid result from the base. Otherwise, when the build is neither in
            // show-all mode nor able to run clearance checks, it downgrades the result to Empty
            // and records why.
            ValidStatus valid = base.ControlValuesValid(controls);
            if ((valid != ValidStatus.Invalid) && (!this.CurrentLimbBuild.ShowAll && !this.CurrentLimbBuild.AllowClearanceChecks))
            {
                valid = ValidStatus.Empty;
                controls.AddInvalidElement(base.GetTranslation(0x15f93L, "Not enough information to validate clearance."));
            }
            return valid;
        }

        private double GetPatientWeightInKG()
        {
            double num = 0.0;
            try
            {
                double num2 = Convert.ToDouble(this.txtPatientWeight.Text);
                if (base.CountryID == "US")
                {
                    return (num2 / 2.205);
                }
                return num2;
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        public override bool ControlValuesToJobData()
        {
            // Saves the base values first, then the impact level. The result is true only if both
            // saves succeed.
            bool flag = base.ControlValuesToJobData();
            int num = 0;
            if (this.cbImpactLevel.SelectedItem != null)
            {
                // Combo items are key/label pairs, so the stored value is the numeric level (e.g.
                // 3). With no selection, 0 is stored.
                num = ((KeyValuePair<int, string>) this.cbImpactLevel.SelectedItem).Key;
            }
            flag &= base.SetJobValue("ImpactLevel", num);
            return flag;
        }

        protected override bool CheckRequiredJobDataAvailable()
        {
            bool flag = base.CheckRequiredJobDataAvailable();
            return flag;
        }

        protected override void SetLocalValuesRequiredBeforeJobDataAvailabilityCheck()
        {
            base.SetLocalValuesRequiredBeforeJobDataAvailabilityCheck();
        }

        public override bool JobDataToControlValues()
        {
            // Suppresses control-driven refreshes while values are loaded; reset at the end of
            // this method.
            this.populatingFromBlob = true;
            // Jobs created from a fax run in show-all mode, which also decides whether rows show
            // their active-status marker.
            bool showAll = Convert.ToBoolean(base.GetJobValue("JobCreatedFromFax", false));
            this.UpdateRowActiveStatusVisibility(showAll);
            // The base populates the controls before the build properties below are set, so the
            // build sees the job values last.
            bool flag3 = base.JobDataToControlValues();
            this.CurrentLimbBuild.OSHandler = base.OSHandler;
            // Fallbacks when the job lacks a value: mobility 1, weight 0, flexibility and impact
            // 0, heel height and foot size -1.
            this.CurrentLimbBuild.PatientMobility = Convert.ToInt32(base.GetJobValue("PatientMobility", 1));
            this.CurrentLimbBuild.PatientWeight = Convert.ToDouble(base.GetJobValue("PatientWeight", 0.0));
            this.CurrentLimbBuild.FootFlexibility = Convert.ToInt32(base.GetJobValue("FootFlexibility", 0));
            this.CurrentLimbBuild.ImpactLevel = Convert.ToInt32(base.GetJobValue("ImpactLevel", 0));
            this.CurrentLimbBuild.HeelHeight = Convert.ToInt32(base.GetJobValue("HeelHeight", -1));
            this.CurrentLimbBuild.FootSize = Convert.ToInt32(base.GetJobValue("FootSize", -1));
            // Socket, socket style, liner and valve names are read from the component-selection
            // section of the job data, not from this tab's own values.
            this.CurrentLimbBuild.SocketName = Convert.ToString(base.MyDataBlob.GetJobValue("Socket", "", "Component Selection", "Components"));
            this.CurrentLimbBuild.SocketStyleName = Convert.ToString(base.MyDataBlob.GetJobValue("SocketStyle", "", "Component Selection", "Components"));
            this.CurrentLimbBuild.LinerName = Convert.ToString(base.MyDataBlob.GetJobValue("innerLiner", "", "Component Selection", "Components"));
            this.CurrentLimbBuild.ValveName = Convert.ToString(base.MyDataBlob.GetJobValue("Valve", "", "Component Selection", "Components"));
            this.CurrentLimbBuild.PatientDistalCirc = Convert.ToInt32(base.GetJobValue("DistCirc", 0));
            this.CurrentLimbBuild.PatientCalfCirc = Convert.ToInt32(base.GetJobValue("CalfCirc", 0));
            // The build is changed only when the mode differs. Row default values are reset only
            // when switching into show-all mode.
            if (this.CurrentLimbBuild.ShowAll != showAll)
            {
                this.CurrentLimbBuild.ShowAll = showAll;
                if (showAll)
                {
                    this.UpdateRowActiveStatusDefaultValue();
                }
            }
            // Runs after PatientMobility and ImpactLevel are loaded, so the combo is built for the
            // stored grade and can select the stored level.
            this.LayoutComboxBoxes();
            // Any side other than Right, including a missing value (default Left), maps to "l".
            if (((AmpSide) base.GetJobValue("AmputationSide", AmpSide.Left)) == AmpSide.Right)
            {
                this.CurrentLimbBuild.Side = "r";
            }
            else
            {
                this.CurrentLimbBuild.Side = "l";
            }
            this.populatingFromBlob = false;
            return flag3;
        }

        /// <summary>
        /// Applies the current impact-level selection to the build and reloads filters and rows. It
        /// does nothing while job data is being loaded.
        /// </summary>
        private void RefreshBuildImmediatelyFromControls()
        {
            if (!this.populatingFromBlob)
            {
                if (this.cbImpactLevel.SelectedItem != null)
                {
                    this.CurrentLimbBuild.ImpactLevel = ((KeyValuePair<int, string>) this.cbImpactLevel.SelectedItem).Key;
                }
                else
                {
                    // With no selection, the build gets impact level 0.
                    this.CurrentLimbBuild.ImpactLevel = 0;
                }
                // The component panel is hidden during the reload and shown again in finally, so
                // it reappears even if the refresh throws.
                this.obhpComponents.Visible = false;
                try
                {
                    this.LoadFilterSelections();
                    this.RefreshRows();
                }
                finally
                {
                    this.obhpComponents.Visible = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the mobility-dependent combos only when the grade has changed since the last
        /// build. Example: after grade 3 sets it up, another call with grade 3 is a no-op; a change
        /// to 2 rebuilds.
        /// </summary>
        private void LayoutComboxBoxes()
        {
            this.layingOutComboBoxes = true;
            if (this.CurrentLimbBuild.PatientMobility != this.mobilityUsedToPopulateCombos)
            {
                this.LayoutFlexibilityCombo();
                this.LayoutImpactLevelCombo();
                // Stored after the layout so the next call with the same grade is skipped.
                this.mobilityUsedToPopulateCombos = this.CurrentLimbBuild.PatientMobility;
            }
            this.layingOutComboBoxes = false;
        }

        /// <summary>
        /// Maps impact levels 1 to 4 to translated labels. Any other value yields an empty label.
        /// </summary>
        private string GetImpactTranslation(int impact)
        {
            string translation = "";
            switch (impact)
            {
                case 1:
                    return base.GetTranslation(0xbcdL, "Low");

                case 2:
                    return base.GetTranslation(0xbceL, "Medium");

                case 3:
                    return base.GetTranslation(0xbcfL, "High");

                case 4:
                    return base.GetTranslation(0xbd0L, "Very High");
            }
            return translation;
        }

        private string GetFlexibilityTranslation(int impact)
        {
            string translation = "";
            switch (impact)
            {
                case 1:
                    return base.GetTranslation(0xbc3L, "Soft");

                case 2:
                    return base.GetTranslation(0xbc4L, "Medium");

                case 3:
                    return base.GetTranslation(0xbc5L, "Hard");
            }
            return translation;
        }

        private void LayoutImpactLevelCombo()
        {
            // Valid levels and the fallback level both come from the build and depend only on the
            // patient's mobility grade.
            List<int> validImpactLevelsForMobility = this.CurrentLimbBuild.GetValidImpactLevelsForMobility(this.CurrentLimbBuild.PatientMobility);
            int defaultImpactLevelForMobility = this.CurrentLimbBuild.GetDefaultImpactLevelForMobility(this.CurrentLimbBuild.PatientMobility);
            // No valid levels for this grade: the label and combo are hidden, and the combo is
            // emptied so it has no selection.
            if (validImpactLevelsForMobility.Count == 0)
            {
                this.lblImpactLevel.Visible = false;
                this.cbImpactLevel.Visible = false;
                this.cbImpactLevel.Items.Clear();
            }
            else
            {
                this.cbImpactLevel.Items.Clear();
                foreach (int num2 in validImpactLevelsForMobility)
                {
                    // Each item pairs the level (combo ValueMember "Key") with its translated
                    // label (DisplayMember "Value").
                    this.cbImpactLevel.Items.Add(new KeyValuePair<int, string>(num2, this.GetImpactTranslation(num2)));
                }
                this.lblImpactLevel.Visible = true;
                this.cbImpactLevel.Visible = true;
                // Tries the build's current level first, then the default. Example: valid levels 2
                // and 3, current 4, default 3 selects 3. If neither is listed, the freshly cleared
                // combo is left with no selection.
                this.SelectValueInCombo(this.cbImpactLevel, this.CurrentLimbBuild.ImpactLevel, defaultImpactLevelForMobility);
            }
        }

        private void LayoutFlexibilityCombo()
        {
        }

        /// <summary>
        /// Returns true if either the target value or, failing that, the default value was found
        /// and selected.
        /// </summary>
        private bool SelectValueInCombo(ComboBox targetCombo, int targetValue, int defaultValue)
        {
            bool flag = this.SelectValueInCombo(targetCombo, targetValue);
            if (!flag)
            {
                flag = this.SelectValueInCombo(targetCombo, defaultValue);
            }
            return flag;
        }

        /// <summary>
        /// Selects the first item whose key equals targetValue and returns true, or returns false
        /// and leaves the selection unchanged.
        /// </summary>
        private bool SelectValueInCombo(ComboBox targetCombo, int targetValue)
        {
            bool flag = false;
            // Each item is cast to KeyValuePair<int, string>, so the combo must hold only such
            // pairs or the loop throws.
            foreach (KeyValuePair<int, string> pair in targetCombo.Items)
            {
                if (pair.Key == targetValue)
                {
                    targetCombo.SelectedItem = pair;
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        protected override void HandleTabModalButtonClick(string buttonKey)
        {
            base.HandleTabModalButtonClick(buttonKey);
            // "GoSpecification" is the button key added by the mobility/weight warning dialog in
            // DisplayLimbBuildWarning; it asks to switch to the Specification tab.
            if (buttonKey == "GoSpecification")
            {
                base.OnTabSwitchRequest(new TabSwitchRequestedEventArgs("Specification", true));
            }
        }

        /// <summary>
        /// Empty here; subclasses may override it. It is called from JobDataToControlValues only
        /// when the build switches into show-all mode.
        /// </summary>
        protected virtual void UpdateRowActiveStatusDefaultValue()
        {
        }

        /// <summary>
        /// Shows or hides the active-status marker on every row; called with the fax-job flag
        /// before the base fills the rows.
        /// </summary>
        private void UpdateRowActiveStatusVisibility(bool showActiveStatus)
        {
            foreach (OBRowSelector selector in this.Rows)
            {
                selector.ShowRowActiveStatus = showActiveStatus;
            }
        }

        public override void BecomeActive(string previousActiveTabName)
        {
            base.BecomeActive(previousActiveTabName);
            // Sizing and connector positions are redone on every activation, before any
            // data-driven refresh.
            this.ResizeRows();
            this.PositionConnectors();
            // Filters are reloaded and rows re-queried only if the required job data was available
            // when the tab was entered.
            if (base.RequiredJobDataAvailableWhenArrivedAtTab)
            {
                this.LoadFilterSelections();
                this.RefreshRows();
            }
        }

        /// <summary>
        /// Recalculates the build and redraws every row-related indicator. In compatibility mode it
        /// shows only the summary.
        /// </summary>
        protected override void RefreshRows()
        {
            Stopwatch stopwatch = null;
            // A timer runs only while timing logging is on. The log write at the end checks both
            // the flag and the timer.
            if (OBFileUtilities.SDTSLoggingActive)
            {
                stopwatch = new Stopwatch();
                stopwatch.Start();
            }
            if (base.CompatibilityMode)
            {
                this.ShowCompatibilitySummary();
            }
            else
            {
                // No queries run without a build or while queries are suppressed. The socket
                // picture below is updated either way, outside compatibility mode.
                if ((this.CurrentLimbBuild != null) && !base.SuppressQueries)
                {
                    Cursor cursor = this.Cursor;
                    this.Cursor = Cursors.WaitCursor;
                    // Filter criteria are copied into the build's component statuses before
                    // RefreshAll, so the recalculation uses the current user filters.
                    this.UpdateFilters();
                    SplashScreenManager.Reset();
                    SplashScreenManager.ShowSmallSplashScreen = true;
                    SplashScreenManager.OwnerControl = this;
                    try
                    {
                        // Warnings from earlier refreshes are cleared before this refresh can
                        // queue new ones.
                        base.ClearTabModalWarningQueue();
                        if (this.CheckRequiredJobDataAvailable())
                        {
                            // Everything after RefreshAll reads its results, so this order must be
                            // kept. Material labels and sort come first, then icons, visibility,
                            // clearance, filter marks, connectors, scrolling and messages, and
                            // warnings last.
                            this.CurrentLimbBuild.RefreshAll();
                            this.UpdateMaterialIndicators();
                            this.UpdateStatusIcons();
                            this.UpdateRowVisibility();
                            this.UpdateClearance();
                            this.UpdateFilterIndications();
                            this.PositionConnectors();
                            this.ScrollSelectedItemsIntoView();
                            this.ShowRowMessages();
                            this.DisplayLimbBuildWarnings();
                        }
                        // Runs even when the required data is missing, so any warning queued
                        // during this refresh is shown.
                        this.ShowFirstQueuedTabModalWarning();
                    }
                    finally
                    {
                        // The caller's cursor is restored and the splash screen reset even if a
                        // step throws.
                        this.Cursor = cursor;
                        SplashScreenManager.Reset();
                    }
                }
                if (this.socketBuildPictureLevel != null)
                {
                    // Keeps the socket picture on the build's current socket article.
                    this.socketBuildPictureLevel.Article = this.CurrentLimbBuild.SocketArticle;
                }
            }
            if (OBFileUtilities.SDTSLoggingActive && (stopwatch != null))
            {
                stopwatch.Stop();
                // The count is post-incremented, so the first logged refresh reads "Refresh #1".
                OBFileUtilities.WriteSDTSLog("RefreshRows", string.Concat(new object[] { "Refresh #", this.refreshRowsCount++, " Duration: ", stopwatch.ElapsedMilliseconds, "ms." }));
            }
        }

        protected override void ClearLimbBuildWarnings()
        {
            base.ClearLimbBuildWarnings();
            // Removes the three foot-row warning keys that DisplayLimbBuildWarning can add. This
            // does nothing while FootComponentRow is null.
            if (this.FootComponentRow != null)
            {
                this.FootComponentRow.RemoveWarningTextItem("FootSizeHeelHeight");
                this.FootComponentRow.RemoveWarningTextItem("FootSize");
                this.FootComponentRow.RemoveWarningTextItem("HeelHeight");
            }
        }

        protected override void DisplayLimbBuildWarning(string warningKey)
        {
            if (!string.IsNullOrEmpty(warningKey))
            {
                // Keys match regardless of case, e.g. "FootSize" and "FOOTSIZE" both match.
                // Unknown keys are ignored.
                switch (warningKey.ToUpperInvariant())
                {
                    case "FOOTSIZEHEELHEIGHT":
                        // Foot warnings need a foot row. FootComponentRow returns null here, so
                        // they appear only in subclasses that supply one.
                        if (this.FootComponentRow != null)
                        {
                            this.FootComponentRow.AddWarningTextItem("FootSizeHeelHeight", base.GetTranslation(0x160bfL, "Foot size and heel height must be specified before feet can be selected"));
                        }
                        break;

                    case "FOOTSIZE":
                        if (this.FootComponentRow != null)
                        {
                            this.FootComponentRow.AddWarningTextItem("FootSize", base.GetTranslation(0x160c0L, "Foot size must be specified before feet can be selected"));
                        }
                        break;

                    case "HEELHEIGHT":
                        if (this.FootComponentRow != null)
                        {
                            this.FootComponentRow.AddWarningTextItem("HeelHeight", base.GetTranslation(0x160c1L, "Heel height must be specified before feet can be selected"));
                        }
                        break;

                    case "MOBILITYPATIENTWEIGHT":
                        // Missing mobility or weight opens a tab-modal dialog over the component
                        // panel instead of a row warning. Its button key "GoSpecification" is
                        // handled in HandleTabModalButtonClick.
                        if (base.CreateTabModalWarningDialog(true))
                        {
                            base.DlgTabModalWarning.HeaderText = base.GetTranslation(0x160bcL, "Required Patient Information Not Complete");
                            base.DlgTabModalWarning.MessageText = base.GetTranslation(0x160bdL, "The patient mobility grade and weight must be provided before components can be selected.");
                            base.DlgTabModalWarning.AddButton(base.GetTranslation(0x160beL, "Go to Specification"), "GoSpecification", false, true);
                            base.DlgTabModalWarning.TargetContainer = this.obhpComponents;
                            base.DlgTabModalWarning.Show(this);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Hook for per-row messages after a refresh. The base shows only the structural-row
        /// message, and subclasses may add more.
        /// </summary>
        protected virtual void ShowRowMessages()
        {
            this.ShowStructuralBKRowMessage();
        }

        protected void ShowStructuralBKRowMessage()
        {
            // Skipped when there is no structural row (null here). The warning text is cleared
            // when standard assemblies are available again.
            if (this.BKStructuralRow != null)
            {
                if (!this.CurrentLimbBuild.StandardBKAssembliesAvailable)
                {
                    this.BKStructuralRow.WarningText = base.GetTranslation(0x55f3L, "No standard tubes are available for the remaining clearance");
                }
                else
                {
                    this.BKStructuralRow.WarningText = "";
                }
            }
        }

        protected override void InitRowPopulators()
        {
            base.InitRowPopulators();
            // The socket level is added after the base populators are set up. RefreshRows later
            // keeps its article in step with the build.
            this.socketBuildPictureLevel = this.buildPicture.AddItem(this.CurrentLimbBuild.SocketArticle, "Sockets", 0);
            this.socketBuildPictureLevel.AmputationLevel = this.CurrentLimbBuild.AmputationLevel;
        }

        protected override void InitFilterDescriptions()
        {
            base.InitFilterDescriptions();
            // Registers two physical-incompatibility descriptions under fixed keys, with
            // translated text, in the build.
            this.CurrentLimbBuild.AddFilterDescription(new FilterDescription("esGreyed-physicalKnee", IncompatibilityCause.Physical, base.GetTranslation(0x16058L)));
            this.CurrentLimbBuild.AddFilterDescription(new FilterDescription("esGreyed-physicalFoot", IncompatibilityCause.Physical, base.GetTranslation(0x16059L)));
        }

        /// <summary>
        /// Sets each item's side text and sort position from its material, then re-sorts the row. A
        /// null row is ignored.
        /// </summary>
        private void UpdateMaterialIndicators(OBRowSelector whichRow)
        {
            if (whichRow != null)
            {
                foreach (OBRowSelectorItem item in whichRow)
                {
                    PropertyValueCollection assemblyProperties;
                    // An item's data is either an assembly, whose property collection is used, or
                    // a property collection itself. Any other type makes the cast throw. Null data
                    // ends up null and the item is skipped.
                    if (item.AssociatedData is OBAssembly)
                    {
                        assemblyProperties = ((OBAssembly) item.AssociatedData).AssemblyProperties;
                    }
                    else
                    {
                        assemblyProperties = (PropertyValueCollection) item.AssociatedData;
                    }
                    if (assemblyProperties != null)
                    {
                        bool flag = false;
                        if (assemblyProperties.propertyExists("alternativesKey"))
                        {
                            string str7 = (string) assemblyProperties["alternativesKey"].getFirstValueOrDefault("");
                            // Size-choice items in the Professional edition show their size
                            // instead of a material, and the material step below is skipped for
                            // them.
                            if ((str7 == "sizeChoiceProduction") && (OBedv.ValidSoftwareEdition == SoftwareEdition.Professional))
                            {
                                flag = true;
                                item.MoreInfoRequired = false;
                                string str8 = (base.GetTranslation(0x526cL, "Size") + ": ") + assemblyProperties["size"].getFirstValueOrDefault("");
                                item.MiscText = str8;
                            }
                        }
                        if (!flag && assemblyProperties.propertyExists("material"))
                        {
                            // Only the first material value is used.
                            string str = assemblyProperties["material"].firstValue.ToString();
                            item.MoreInfoRequired = false;
                            // Example with preferred "alu": alu gets 1, titan 10, ssteel 20, so
                            // aluminium items sort first. An unknown material returns -1 and keeps
                            // its existing sort index.
                            int materialSortIndex = this.GetMaterialSortIndex(str);
                            if (materialSortIndex > -1)
                            {
                                item.SortIndex = materialSortIndex;
                            }
                            switch (str)
                            {
                                case "alu":
                                    item.MiscText = base.GetTranslation(0x520fL);
                                    break;

                                case "titan":
                                    item.MiscText = base.GetTranslation(0x5209L);
                                    break;

                                case "ssteel":
                                    item.MiscText = base.GetTranslation(0x520aL);
                                    break;

                                // Mixed material is the one case that marks the item as needing
                                // more information.
                                case "mixed":
                                    item.MiscText = base.GetTranslation(0x520bL);
                                    item.MoreInfoRequired = true;
                                    break;

                                case "other":
                                    item.MiscText = base.GetTranslation(0x520dL);
                                    break;

                                case "metal":
                                    item.MiscText = base.GetTranslation(0x520eL);
                                    break;

                                case "plastic":
                                    item.MiscText = base.GetTranslation(0x520cL);
                                    break;

                                default:
                                    // Unrecognised material codes are shown as they are.
                                    item.MiscText = str;
                                    break;
                            }
                        }
                    }
                }
                // Sorting runs once after all items have new indices.
                whichRow.SortItems();
            }
        }

        private void UpdateMaterialIndicators()
        {
            // Translations for all rows are requested inside one batch.
            base.BatchTranslationBegin();
            foreach (OBRowSelector selector in this.Rows)
            {
                this.UpdateMaterialIndicators(selector);
            }
            base.BatchTranslationEnd();
            // Cleared only after every row has been relabelled and re-sorted.
            this.MaterialViewDirty = false;
        }

        /// <summary>
        /// Returns 1 for the preferred material. Otherwise it returns the fixed rank titan 10,
        /// ssteel 20, alu 30, other 40, metal 50, plastic 60, mixed 99, or -1 for anything else.
        /// </summary>
        private int GetMaterialSortIndex(string materialName)
        {
            int num = -1;
            if (materialName == this.preferredMaterial)
            {
                return 1;
            }
            switch (materialName)
            {
                case "alu":
                    num = 30;
                    break;

                case "titan":
                    num = 10;
                    break;

                case "ssteel":
                    num = 20;
                    break;

                case "mixed":
                    num = 99;
                    break;

                case "other":
                    num = 40;
                    break;

                case "metal":
                    num = 50;
                    break;

                case "plastic":
                    num = 60;
                    break;
            }
            return num;
        }

        protected override void UpdateFilters()
        {
            // The base filters are applied first, then the socket adapter, then the foot.
            base.UpdateFilters();
            this.UpdateSocketAdapterFilter();
            this.UpdateFootFilter();
        }

        protected override string GetClearanceSummaryTooltipText()
        {
            // Negative remaining clearance means the build is too long, positive means length is
            // left over.
            double clearanceRemaining = this.CurrentLimbBuild.ClearanceRemaining;
            string str = "";
            if (this.CurrentLimbBuild.AllowClearanceChecks)
            {
                if (this.CurrentLimbBuild.BuildConnectsCompletely)
                {
                    if (clearanceRemaining < 0.0)
                    {
                        // The length is made positive and rounded by Convert.ToInt32, which rounds
                        // halves to even. For example, -12.6 gives "13" and -12.5 gives "12".
                        str = base.GetTranslation(0x27d8L).Replace("%length%", Convert.ToInt32(-clearanceRemaining).ToString());
                    }
                    else if (clearanceRemaining > 0.0)
                    {
                        str = base.GetTranslation(0x27d9L).Replace("%length%", Convert.ToInt32(clearanceRemaining).ToString());
                    }
                    else
                    {
                        str = base.GetTranslation(0x27daL);
                    }
                }
                // If clearance checks are allowed but the build is not fully connected, the
                // tooltip is empty.
                return str;
            }
            // Same message that ControlValuesValid records when clearance cannot be checked.
            return base.GetTranslation(0x15f93L, "Not enough information to validate clearance.");
        }

        protected override void UpdateFilterIndications()
        {
            base.UpdateFilterIndications();
            if (this.FilterSocketAdapter != null)
            {
                // Each filter marks the options that match the currently selected component.
                this.FilterSocketAdapter.IndicateCurrentComponentProperties();
            }
            this.FilterFoot.IndicateCurrentComponentProperties();
        }

        protected override bool SaveFilterSelections()
        {
            // The &= operator does not short-circuit, so all three saves run even after one fails.
            // The result is true only if all succeed.
            bool flag = base.SaveFilterSelections();
            flag &= base.SaveFilterSelections(this.FilterSocketAdapter);
            return (flag & base.SaveFilterSelections(this.FilterFoot));
        }

        protected override void LoadFilterSelections()
        {
            // Loads base, socket-adapter and foot filter selections, in the same order they are
            // saved.
            base.LoadFilterSelections();
            base.LoadFilterSelections(this.FilterSocketAdapter);
            base.LoadFilterSelections(this.FilterFoot);
        }

        /// <summary>
        /// Creates the foot filter once and re-applies the build's current criteria on every call.
        /// The FilterChanged handler is attached only at creation, so repeated calls do not stack
        /// handlers.
        /// </summary>
        protected virtual QuestionFilter PopulateFootFilter(Interrogator interrogator)
        {
            if (this.FilterFoot == null)
            {
                this.FilterFoot = base.QAHandler.CreateFilter("foot", interrogator);
                this.FilterFoot.FilterChanged += new EventHandler(this.filter_FilterChanged);
            }
            // Base criteria and mobility are set before Refresh so the question filter is rebuilt
            // from them.
            this.FilterFoot.BaseCriteria = this.CurrentLimbBuild.GetFootFilterCriteria();
            this.FilterFoot.PatientMobility = this.CurrentLimbBuild.PatientMobility;
            this.FilterFoot.Refresh();
            this.FilterFoot.TargetComponent = this.CurrentLimbBuild.FootComponentStatus;
            // Tells the foot component status which properties the user filter needs, after the
            // filter is linked to that component.
            this.CurrentLimbBuild.FootComponentStatus.UserFilterRequiredProperties = this.FilterFoot.GetFilteringRequiredProperties();
            return this.FilterFoot;
        }

        /// <summary>
        /// Same pattern as the foot filter, for the socket adapter under the key "socketAdapter".
        /// </summary>
        protected virtual QuestionFilter PopulateSocketAdapterFilter(Interrogator interrogator)
        {
            if (this.FilterSocketAdapter == null)
            {
                this.FilterSocketAdapter = base.QAHandler.CreateFilter("socketAdapter", interrogator);
                this.FilterSocketAdapter.FilterChanged += new EventHandler(this.filter_FilterChanged);
            }
            this.FilterSocketAdapter.BaseCriteria = this.CurrentLimbBuild.GetSocketAdapterFilterCriteria();
            this.FilterSocketAdapter.PatientMobility = this.CurrentLimbBuild.PatientMobility;
            this.FilterSocketAdapter.Refresh();
            this.FilterSocketAdapter.TargetComponent = this.CurrentLimbBuild.SocketAdapterComponentStatus;
            this.CurrentLimbBuild.SocketAdapterComponentStatus.UserFilterRequiredProperties = this.FilterSocketAdapter.GetFilteringRequiredProperties();
            return this.FilterSocketAdapter;
        }

        protected virtual void UpdateSocketAdapterFilter()
        {
            // User criteria are copied into the component status only once the filter exists.
            // Before that, the status keeps its previous criteria.
            if (this.FilterSocketAdapter != null)
            {
                this.CurrentLimbBuild.SocketAdapterComponentStatus.UserFilterCriteria = this.FilterSocketAdapter.GetFilteringCriteria();
            }
        }

        protected virtual void UpdateFootFilter()
        {
            if (this.FilterFoot != null)
            {
                this.CurrentLimbBuild.FootComponentStatus.UserFilterCriteria = this.FilterFoot.GetFilteringCriteria();
            }
        }

        protected override void UpdateStatusIcons()
        {
            base.SuspendLayout();
            base.UpdateStatusIcons();
            // A copy of the old incompatibilities is kept before clearing, so icons that are no
            // longer valid can be removed afterwards.
            FunctionalIncompatibilityCollection FunctionalIncompatibilities = (FunctionalIncompatibilityCollection) this.FunctionalIncompatibilities.Clone();
            this.ClearFunctionalIncompatibilityTooltipWarnings();
            this.FunctionalIncompatibilities.Clear();
            this.PopulateIncompatibleIcons();
            this.UpdateFunctionalIncompatibilityIcons();
            // Runs last, comparing the rebuilt set with the old copy; layout is resumed only after
            // all icon changes.
            this.RemoveInvalidIncompatibilityIcons(FunctionalIncompatibilities);
            base.ResumeLayout();
        }

        /// <summary>
        /// Collects every alignment-type value from the selected item of each given row. Rows with
        /// no selection, or whose first alignment value is DBNull, add nothing. No rows means an
        /// empty list.
        /// </summary>
        protected ArrayList GetMatrixAlignment(OBRowSelector[] queryRows)
        {
            ArrayList alignments = new ArrayList();
            foreach (OBRowSelector selector in queryRows)
            {
                if (selector.SelectedItem != null)
                {
                    PropertyValueCollection propertys;
                    if (selector.SelectedItem.AssociatedData is OBAssembly)
                    {
                        propertys = ((OBAssembly) selector.SelectedItem.AssociatedData).AssemblyProperties;
                    }
                    else
                    {
                        propertys = (PropertyValueCollection) selector.SelectedItem.AssociatedData;
                    }
                    if (propertys.propertyExists("alignmentType") && !(propertys["alignmentType"].firstValue is DBNull))
                    {
                        alignments.AddRange(propertys["alignmentType"].values);
                    }
                }
            }
            return alignments;
        }

        /// <summary>
        /// Marks each item in targetRow as physically incompatible when its alignment type fails
        /// the build's mutual-exclusivity check against the alignments selected in comparisonRows.
        /// </summary>
        protected void UpdateAlignmentMatrixIcons(OBRowSelector targetRow, params OBRowSelector[] comparisonRows)
        {
            ArrayList matrixAlignment = this.GetMatrixAlignment(comparisonRows);
            foreach (OBRowSelectorItem item in targetRow)
            {
                PropertyValueCollection propertys;
                if (item.AssociatedData is OBAssembly)
                {
                    propertys = ((OBAssembly) item.AssociatedData).AssemblyProperties;
                }
                else
                {
                    propertys = (PropertyValueCollection) item.AssociatedData;
                }
                // Items with no alignment type, or a DBNull first value, are never marked.
                if (propertys.propertyExists("alignmentType") && (!(propertys["alignmentType"].firstValue is DBNull) && !this.CurrentLimbBuild.CheckForMutualExclusivity(propertys, matrixAlignment, "alignmentType")))
                {
                    this.FunctionalIncompatibilities.AddIncompatibility(item, IncompatibilityCause.Physical);
                }
            }
        }

        protected override void InitialiseTranslator()
        {
            base.InitialiseTranslator();
            // Turns on caching of translated text once the base translator exists.
            base.Translator.CacheText = true;
        }

        /// <summary>
        /// Builds the menu and the specification panel. Most patient fields start hidden, and the
        /// impact-level label and combo start visible until LayoutImpactLevelCombo decides. The
        /// combos list key/label pairs, with DisplayMember "Value" and ValueMember "Key", and the
        /// mobility spinner is capped at 4.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(LLComponentEditor));
            this.mnuStripLLComponentEditor = new ContextMenuStrip(this.components);
            this.mnuTools = new OBMenuStripItem();
            this.obMenuStripSeparator1 = new OBMenuStripSeparator();
            this.mnuToolsMaterialPrefs = new OBMenuStripItem();
            this.lblKG = new Label();
            this.lblPatientMobility = new Label();
            this.lblPatientWeight = new Label();
            this.udPatientMobility = new NumericUpDown();
            this.txtPatientWeight = new OBTextBox();
            this.pnlSpecificationFields = new Panel();
            this.cbImpactLevel = new ComboBox();
            this.cbFlexibility = new ComboBox();
            this.lblImpactLevel = new Label();
            this.lblFlexibility = new Label();
            this.obhpProsthesis.SuspendLayout();
            this.obhpComponents.SuspendLayout();
            this.mnuStripLLComponentEditor.SuspendLayout();
            this.udPatientMobility.BeginInit();
            this.pnlSpecificationFields.SuspendLayout();
            base.SuspendLayout();
            this.obhpProsthesis.Controls.Add(this.pnlSpecificationFields);
            this.obhpProsthesis.Controls.SetChildIndex(this.pnlSpecificationFields, 0);
            this.obhpProsthesis.Controls.SetChildIndex(this.buildPicture, 0);
            this.obhpComponents.Controls.SetChildIndex(this.txtGeneralWarnings, 0);
            this.buildPicture.Size = new Size(0xc0, 0x228);
            this.ilSideIconsLeft.ImageStream = (ImageListStreamer) manager.GetObject("ilSideIconsLeft.ImageStream");
            this.ilSideIconsLeft.Images.SetKeyName(0, "english");
            this.ilSideIconsLeft.Images.SetKeyName(1, "deutsch");
            this.ilSideIconsLeft.Images.SetKeyName(2, "français");
            this.ilSideIconsLeft.Images.SetKeyName(3, "español");
            this.ilSideIconsLeft.Images.SetKeyName(4, "svenska");
            this.ilSideIconsLeft.Images.SetKeyName(5, "italiano");
            this.ilSideIconsLeft.Images.SetKeyName(6, "türkçe");
            this.ilSideIconsLeft.Images.SetKeyName(7, "nederlands");
            this.ilSideIconsRight.ImageStream = (ImageListStreamer) manager.GetObject("ilSideIconsRight.ImageStream");
            this.ilSideIconsRight.Images.SetKeyName(0, "english");
            this.ilSideIconsRight.Images.SetKeyName(1, "deutsch");
            this.ilSideIconsRight.Images.SetKeyName(2, "italiano");
            this.ilSideIconsRight.Images.SetKeyName(3, "français");
            this.ilSideIconsRight.Images.SetKeyName(4, "español");
            this.ilSideIconsRight.Images.SetKeyName(5, "svenska");
            this.ilSideIconsRight.Images.SetKeyName(6, "türkçe");
            this.ilSideIconsRight.Images.SetKeyName(7, "nederlands");
            this.mnuStripLLComponentEditor.Items.AddRange(new ToolStripItem[] { this.mnuTools });
            this.mnuStripLLComponentEditor.Name = "mnuStripLLComponentEditor";
            this.mnuStripLLComponentEditor.Size = new Size(0x6f, 0x1a);
            this.mnuTools.DirectlyAccessible = true;
            this.mnuTools.DropDownItems.AddRange(new ToolStripItem[] { this.obMenuStripSeparator1, this.mnuToolsMaterialPrefs });
            this.mnuTools.GlobalMenuName = "extras";
            this.mnuTools.IsPermanent = false;
            this.mnuTools.Name = "mnuTools";
            this.mnuTools.Size = new Size(110, 0x16);
            this.mnuTools.Text = "&Tools";
            this.obMenuStripSeparator1.DirectlyAccessible = true;
            this.obMenuStripSeparator1.GlobalMenuName = "";
            this.obMenuStripSeparator1.IsPermanent = false;
            this.obMenuStripSeparator1.MergeIndex = 0x5dc;
            this.obMenuStripSeparator1.Name = "obMenuStripSeparator1";
            this.obMenuStripSeparator1.OwnerName = "";
            this.obMenuStripSeparator1.Size = new Size(0xb5, 6);
            this.mnuToolsMaterialPrefs.DirectlyAccessible = true;
            this.mnuToolsMaterialPrefs.GlobalMenuName = "ToolsMaterialPrefs";
            this.mnuToolsMaterialPrefs.IsPermanent = false;
            this.mnuToolsMaterialPrefs.MergeIndex = 0x5dd;
            this.mnuToolsMaterialPrefs.Name = "mnuToolsMaterialPrefs";
            this.mnuToolsMaterialPrefs.Size = new Size(0xb8, 0x16);
            this.mnuToolsMaterialPrefs.Text = "Material Preferences";
            this.mnuToolsMaterialPrefs.Click += new EventHandler(this.mnuToolsMaterialPrefs_Click);
            this.lblKG.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblKG.Location = new Point(0x9a, 0x16);
            this.lblKG.Name = "lblKG";
            this.lblKG.Size = new Size(0x26, 0x18);
            this.lblKG.TabIndex = 0x6d;
            this.lblKG.Text = "kg";
            this.lblKG.TextAlign = ContentAlignment.MiddleLeft;
            this.lblKG.Visible = false;
            this.lblPatientMobility.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblPatientMobility.Location = new Point(0, 0);
            this.lblPatientMobility.Name = "lblPatientMobility";
            this.lblPatientMobility.Size = new Size(0x66, 0x18);
            this.lblPatientMobility.TabIndex = 0x69;
            this.lblPatientMobility.Text = "Mobilitätsgrad:";
            this.lblPatientMobility.TextAlign = ContentAlignment.MiddleRight;
            this.lblPatientMobility.Visible = false;
            this.lblPatientWeight.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblPatientWeight.Location = new Point(-2, 0x16);
            this.lblPatientWeight.Name = "lblPatientWeight";
            this.lblPatientWeight.Size = new Size(0x68, 0x18);
            this.lblPatientWeight.TabIndex = 0x6b;
            this.lblPatientWeight.Text = "Gewicht:";
            this.lblPatientWeight.TextAlign = ContentAlignment.MiddleRight;
            this.lblPatientWeight.Visible = false;
            this.udPatientMobility.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.udPatientMobility.Location = new Point(0x6c, 2);
            this.udPatientMobility.Maximum = 4M;
            this.udPatientMobility.Name = "udPatientMobility";
            this.udPatientMobility.Size = new Size(40, 0x15);
            this.udPatientMobility.TabIndex = 0x6a;
            this.udPatientMobility.Visible = false;
            this.udPatientMobility.ValueChanged += new EventHandler(this.udPatientMobility_ValueChanged);
            this.txtPatientWeight.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txtPatientWeight.Location = new Point(0x6c, 25);
            this.txtPatientWeight.Name = "txtPatientWeight";
            this.txtPatientWeight.Size = new Size(40, 0x15);
            this.txtPatientWeight.TabIndex = 0x6c;
            this.txtPatientWeight.Visible = false;
            this.txtPatientWeight.Validated += new EventHandler(this.txtPatientWeight_Validated);
            this.txtPatientWeight.KeyDown += new KeyEventHandler(this.txtPatientWeight_KeyDown);
            this.txtPatientWeight.Validating += new CancelEventHandler(this.txtPatientWeight_Validating);
            this.pnlSpecificationFields.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlSpecificationFields.Controls.Add(this.cbImpactLevel);
            this.pnlSpecificationFields.Controls.Add(this.cbFlexibility);
            this.pnlSpecificationFields.Controls.Add(this.lblPatientMobility);
            this.pnlSpecificationFields.Controls.Add(this.txtPatientWeight);
            this.pnlSpecificationFields.Controls.Add(this.udPatientMobility);
            this.pnlSpecificationFields.Controls.Add(this.lblImpactLevel);
            this.pnlSpecificationFields.Controls.Add(this.lblFlexibility);
            this.pnlSpecificationFields.Controls.Add(this.lblPatientWeight);
            this.pnlSpecificationFields.Controls.Add(this.lblKG);
            this.pnlSpecificationFields.Location = new Point(5, 0x1fd);
            this.pnlSpecificationFields.Name = "pnlSpecificationFields";
            this.pnlSpecificationFields.Size = new Size(0xc3, 0x60);
            this.pnlSpecificationFields.TabIndex = 110;
            this.cbImpactLevel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.cbImpactLevel.DisplayMember = "Value";
            this.cbImpactLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbImpactLevel.FormattingEnabled = true;
            this.cbImpactLevel.Location = new Point(0x6c, 0x47);
            this.cbImpactLevel.MaximumSize = new Size(120, 0);
            this.cbImpactLevel.Name = "cbImpactLevel";
            this.cbImpactLevel.Size = new Size(0x54, 0x17);
            this.cbImpactLevel.TabIndex = 110;
            this.cbImpactLevel.ValueMember = "Key";
            this.cbImpactLevel.SelectedIndexChanged += new EventHandler(this.cbImpactLevel_SelectedIndexChanged);
            this.cbFlexibility.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.cbFlexibility.DisplayMember = "Value";
            this.cbFlexibility.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFlexibility.FormattingEnabled = true;
            this.cbFlexibility.Location = new Point(0x6c, 0x2f);
            this.cbFlexibility.MaximumSize = new Size(120, 0);
            this.cbFlexibility.Name = "cbFlexibility";
            this.cbFlexibility.Size = new Size(0x54, 0x17);
            this.cbFlexibility.TabIndex = 110;
            this.cbFlexibility.ValueMember = "Key";
            this.cbFlexibility.Visible = false;
            this.cbFlexibility.SelectedIndexChanged += new EventHandler(this.cbFlexibility_SelectedIndexChanged);
            this.lblImpactLevel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblImpactLevel.Location = new Point(0, 70);
            this.lblImpactLevel.Name = "lblImpactLevel";
            this.lblImpactLevel.Size = new Size(0x66, 0x18);
            this.lblImpactLevel.TabIndex = 0x6b;
            this.lblImpactLevel.Text = "Impact Level:";
            this.lblImpactLevel.TextAlign = ContentAlignment.MiddleRight;
            this.lblFlexibility.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblFlexibility.Location = new Point(0, 0x2e);
            this.lblFlexibility.Name = "lblFlexibility";
            this.lblFlexibility.Size = new Size(0x66, 0x18);
            this.lblFlexibility.TabIndex = 0x6b;
            this.lblFlexibility.Text = "Foot Flexibility:";
            this.lblFlexibility.TextAlign = ContentAlignment.MiddleRight;
            this.lblFlexibility.Visible = false;
            base.EditorMenu = this.mnuStripLLComponentEditor;
            base.Name = "LLComponentEditor";
            base.Controls.SetChildIndex(this.obhpProsthesis, 0);
            base.Controls.SetChildIndex(this.obhpComponents, 0);
            this.obhpProsthesis.ResumeLayout(false);
            this.obhpComponents.ResumeLayout(false);
            this.obhpComponents.PerformLayout();
            this.mnuStripLLComponentEditor.ResumeLayout(false);
            this.udPatientMobility.EndInit();
            this.pnlSpecificationFields.ResumeLayout(false);
            this.pnlSpecificationFields.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Asks for a preferred frame material through a three-checkbox dialog and, on OK, stores
        /// it and refreshes the rows.
        /// </summary>
        private void mnuToolsMaterialPrefs_Click(object sender, EventArgs e)
        {
            InterrogatorDialog dialog = new InterrogatorDialog();
            dialog.Text = base.GetTranslation(0x2774L);
            dialog.CancelText = base.GetTranslation(0x3e9L);
            dialog.OKText = base.GetTranslation(0x3e8L);
            dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
            dialog.MinimizeBox = false;
            dialog.MaximizeBox = false;
            dialog.MainInterrogator.AddInterrogatorControl(controlType.Description, "descLabel", "", "", base.GetTranslation(0x2775L));
            dialog.MainInterrogator.AddInterrogatorControl(controlType.group, "materialFrame", "", "");
            InterrogatorControl control = dialog.MainInterrogator.AddInterrogatorControl(controlType.Checkbox, "titan", base.GetTranslation(0x5209L), "materialFrame");
            // Titanium is pre-checked when it is already preferred or no preference exists.
            if ((this.preferredMaterial == "titan") || (this.preferredMaterial == ""))
            {
                control.ShowValueInControl(true);
            }
            InterrogatorControl control2 = dialog.MainInterrogator.AddInterrogatorControl(controlType.Checkbox, "ssteel", base.GetTranslation(0x520aL), "materialFrame");
            if (this.preferredMaterial == "ssteel")
            {
                control2.ShowValueInControl(true);
            }
            InterrogatorControl control3 = dialog.MainInterrogator.AddInterrogatorControl(controlType.Checkbox, "alu", base.GetTranslation(0x520fL), "materialFrame");
            if (this.preferredMaterial == "alu")
            {
                control3.ShowValueInControl(true);
            }
            dialog.ShowInTaskbar = false;
            dialog.BackColor = OBColor.DialogBackColor;
            dialog.Height = 300;
            dialog.ShowDialog();
            // Cancel leaves the preference unchanged.
            if (dialog.IsOK)
            {
                // Checks are read in the order titan, ssteel, alu, and each checked box overwrites
                // the last. With titan and alu both checked, the result is "alu". With none
                // checked, the old preference stays.
                if (Convert.ToBoolean(control.GetValueFromControl()))
                {
                    this.preferredMaterial = "titan";
                }
                if (Convert.ToBoolean(control2.GetValueFromControl()))
                {
                    this.preferredMaterial = "ssteel";
                }
                if (Convert.ToBoolean(control3.GetValueFromControl()))
                {
                    this.preferredMaterial = "alu";
                }
                // Marked dirty and refreshed so the new ranking is applied at once.
                this.MaterialViewDirty = true;
                this.RefreshRows();
            }
        }

        private void udPatientMobility_ValueChanged(object sender, EventArgs e)
        {
            // Fax-created jobs allow grade 0; all others have a minimum grade of 1.
            bool showAll = Convert.ToBoolean(base.GetJobValue("JobCreatedFromFax", false));
            if (showAll)
            {
                this.udPatientMobility.Minimum = 0M;
            }
            else
            {
                this.udPatientMobility.Minimum = 1M;
            }
            // During a job-data load the build already holds the loaded grade, so it is not
            // overwritten and the combos are not rebuilt here.
            if (!this.populatingFromBlob)
            {
                this.CurrentLimbBuild.PatientMobility = (int) this.udPatientMobility.Value;
                this.LayoutComboxBoxes();
            }
            // Also returns early during a load, so loading does not trigger a refresh.
            this.RefreshBuildImmediatelyFromControls();
        }

        private void txtPatientWeight_Validated(object sender, EventArgs e)
        {
        }

        private void txtPatientWeight_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void ValidatePatientWeight()
        {
        }

        private void txtPatientWeight_Validating(object sender, CancelEventArgs e)
        {
        }

        private void cbFlexibility_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void cbImpactLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The build always takes the new level, including during layout or loading; only the
            // refresh is suppressed then.
            if (this.cbImpactLevel.SelectedItem != null)
            {
                this.CurrentLimbBuild.ImpactLevel = ((KeyValuePair<int, string>) this.cbImpactLevel.SelectedItem).Key;
            }
            else
            {
                this.CurrentLimbBuild.ImpactLevel = 0;
            }
            if (!this.layingOutComboBoxes && !this.populatingFromBlob)
            {
                this.RefreshBuildImmediatelyFromControls();
            }
        }

        /// <summary>
        /// Null here, which turns off the foot warnings; subclasses return their foot row.
        /// </summary>
        protected virtual OBRowSelector FootComponentRow
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Null here, which skips the structural-row message; subclasses return their row.
        /// </summary>
        protected virtual OBRowSelector BKStructuralRow
        {
            get
            {
                return null;
            }
        }

        protected override bool ShowIncompatibilityIcons
        {
            get
            {
                // Incompatibility and clearance icons are hidden in show-all (fax job) mode.
                return !this.CurrentLimbBuild.ShowAll;
            }
        }

        protected override bool ShowClearanceIcons
        {
            get
            {
                return !this.CurrentLimbBuild.ShowAll;
            }
        }

        public override string MyDisplayName
        {
            get
            {
                return base.GetTranslation(0x2712L);
            }
        }

        public override string MyName
        {
            get
            {
                return "LLComponentSelection";
            }
        }

        protected bool MaterialViewDirty
        {
            get
            {
                return this.materialViewDirty;
            }
            set
            {
                this.materialViewDirty = value;
            }
        }

        /// <summary>
        /// Narrows the base build to LowerLimbBuild. The base must hold that type, or the getter
        /// throws InvalidCastException.
        /// </summary>
        protected new LowerLimbBuild CurrentLimbBuild
        {
            get
            {
                return (LowerLimbBuild) base.CurrentLimbBuild;
            }
            set
            {
                base.CurrentLimbBuild = value;
            }
        }

        /// <summary>
        /// Name of the limb-build property this editor uses.
        /// </summary>
        protected override string LimbBuildPropertyName
        {
            get
            {
                return "LowerLimbBuild";
            }
        }

        protected QuestionFilter FilterSocketAdapter
        {
            get
            {
                return this.filterSocketAdapter;
            }
            set
            {
                this.filterSocketAdapter = value;
            }
        }

        protected QuestionFilter FilterFoot
        {
            get
            {
                return this.filterFoot;
            }
            set
            {
                this.filterFoot = value;
            }
        }

        /// <summary>
        /// Translation text for this tab comes from this file, read as XML.
        /// </summary>
        protected override string TextDBFilename
        {
            get
            {
                return "LLComponentEditorText.dat";
            }
        }

        protected override bool TextDBXML
        {
            get
            {
                return true;
            }
        }
    }
}
