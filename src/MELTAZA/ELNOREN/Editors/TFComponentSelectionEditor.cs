/*
 * Drives a five-row component picker for a limb build, with rows top to bottom for socket adapter,
 * AK structural, knee, BK structural and foot. Each row is paired with a filter box, a connector
 * line, an AssemblyRowPopulator and a component status object on the current limb build. The limb
 * build raises population events, and their handlers pass the supplied assembly lists to the
 * matching populator and then clear that status's PopulationRequired flag. Job data sets the
 * build's clearance figures, and UpdateClearance copies the remaining above- and below-knee
 * clearance into two indicators on the build picture. The AK structural, knee and BK structural
 * filters are created here on first use, are saved and loaded under their own keys, and write
 * their criteria back onto the status objects.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Specialises the base component editor; the base keeps the shared Rows, FilterBoxes,
    /// FilterLineConnectors and RowPopulators collections, and the overrides below fill or extend
    /// them for this five-row layout.
    /// </summary>
    [LoadableEditorAttribute(true)]
    public class TFComponentSelectionEditor : LLComponentEditor
    {
        // BO Components
        private MELTAZA.ELNOREN.Forms.Controls.OBRowSelector obRowSocketAdapter;
        /// <summary>
        /// The row selectors are created in InitializeComponent. The AK and BK structural rows
        /// start hidden there, and only UpdateRowVisibility shows them.
        /// </summary>
        private MELTAZA.ELNOREN.Forms.Controls.OBRowSelector obRowAKStructural;
        private MELTAZA.ELNOREN.Forms.Controls.OBRowSelector obRowBKStructural;
        private MELTAZA.ELNOREN.Forms.Controls.OBRowSelector obRowKnee;
        private MELTAZA.ELNOREN.Forms.Controls.OBRowSelector obRowFoot;
        /// <summary>
        /// Each filter box sits to the right of its row. The knee box and both structural boxes are
        /// wrapped by QuestionFilter objects that the Populate*Filter methods create on first call.
        /// </summary>
        private MELTAZA.ELNOREN.Forms.Controls.Interrogator itrSocketAdapterFilter;
        private MELTAZA.ELNOREN.Forms.Controls.Interrogator itrKneeFilter;
        private MELTAZA.ELNOREN.Forms.Controls.Interrogator itrStructuralAKFilter;
        private MELTAZA.ELNOREN.Forms.Controls.Interrogator itrStructuralBKFilter;
        private MELTAZA.ELNOREN.Forms.Controls.Interrogator itrFootFilter;

        /// <summary>
        /// Associates with populating the knee row
        /// </summary>
        private AssemblyRowPopulator rpKnee;
        /// <summary>
        /// Associates with populating the foot row
        /// </summary>
        private AssemblyRowPopulator rpFoot;
        /// <summary>
        /// Associates with populating the socket adapter row
        /// </summary>
        private AssemblyRowPopulator rpSocketAdapter;
        /// <summary>
        /// Associates with populating the structural AK row
        /// </summary>
        private AssemblyRowPopulator rpAKStructural;
        /// <summary>
        /// Associates with populating the structural BK row
        /// </summary>
        private AssemblyRowPopulator rpBKStructural;

        // Clearance indicators
        ClearanceIndicator socketToKneeClearanceIndicator;
        /// <summary>
        /// Both indicators are assigned in InitRowPopulators, so UpdateClearance dereferences null
        /// if it runs before that method.
        /// </summary>
        ClearanceIndicator kneeToFootClearanceIndicator;

        // Filters
        private QuestionFilter filterStructuralAK;
        /// <summary>
        /// These stay null until PopulateFilters first runs. UpdateRowVisibility,
        /// SaveFilterSelections, LoadFilterSelections, UpdateFilters and UpdateFilterIndications
        /// all dereference them, so PopulateFilters has to come first.
        /// </summary>
        private QuestionFilter filterKnee;
        private QuestionFilter filterStructuralBK;

        // Designer Items
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Rows, filter boxes and connectors are added in the same socket adapter, AK, knee, BK,
        /// foot order, so the three collections line up position by position; keep that order if a
        /// row is added.
        /// </summary>
        public TFComponentSelectionEditor()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Add the rows required to the template row array.
            Rows.Add(obRowSocketAdapter);
            Rows.Add(obRowAKStructural);
            Rows.Add(obRowKnee);
            Rows.Add(obRowBKStructural);
            Rows.Add(obRowFoot);

            // Add the filters required to the template filter array
            FilterBoxes.Add(itrSocketAdapterFilter);
            FilterBoxes.Add(itrStructuralAKFilter);
            FilterBoxes.Add(itrKneeFilter);
            FilterBoxes.Add(itrStructuralBKFilter);
            FilterBoxes.Add(itrFootFilter);

            // Add the filter connectors
            FilterLineConnectors.Add(new AnchoredLine(obRowSocketAdapter, itrSocketAdapterFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            FilterLineConnectors.Add(new AnchoredLine(obRowAKStructural, itrStructuralAKFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            FilterLineConnectors.Add(new AnchoredLine(obRowKnee, itrKneeFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            FilterLineConnectors.Add(new AnchoredLine(obRowBKStructural, itrStructuralBKFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));
            FilterLineConnectors.Add(new AnchoredLine(obRowFoot, itrFootFilter, ContentAlignment.MiddleRight, ContentAlignment.MiddleLeft, Color.White));

            InitCI();
        }

        /// <summary>
        /// The designer container is disposed only when disposing is true, and base.Dispose sits in
        /// finally so it still runs if that disposal throws. When disposing is false, nothing here
        /// runs, the base call included.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                try
                {
                    if( components != null )
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose( true );
                }
            }
        }

        #region Initialisation

        /// <summary>
        /// Builds one populator per row and binds each to its status object on CurrentLimbBuild, so
        /// the limb build instance must already exist when this runs.
        /// </summary>
        protected override void InitRowPopulators()
        {
            base.InitRowPopulators();

            // After the row, the status and the image cache come the article-number, display-name
            // and image-code keys and the assembly group name; the AK and BK rows both read the
            // StructuralComponentAssemblies group.
            rpAKStructural = new AssemblyRowPopulator(obRowAKStructural, CurrentLimbBuild.StructuralAKComponentStatus, ImageCache, "articleNumber", "displayName", "StructuralComponentAssemblies", "imageCode");
            rpBKStructural = new AssemblyRowPopulator(obRowBKStructural, CurrentLimbBuild.StructuralBKComponentStatus, ImageCache, "articleNumber", "displayName", "StructuralComponentAssemblies", "imageCode");
            rpSocketAdapter = new AssemblyRowPopulator(obRowSocketAdapter, CurrentLimbBuild.SocketAdapterComponentStatus, ImageCache, "articleNumber", "displayName", "SocketAdapterAssemblies", "imageCode");
            rpKnee = new AssemblyRowPopulator(obRowKnee, CurrentLimbBuild.KneeComponentStatus, ImageCache, "articleNumber", "displayName", "Knee Joints", "imageCode");
            rpFoot = new AssemblyRowPopulator(obRowFoot, CurrentLimbBuild.FootComponentStatus, ImageCache, "articleNumber", "displayName", "Feet", "imageCode");

            rpAKStructural.SeparateFilteredItems = true;
            rpBKStructural.SeparateFilteredItems = true;
            rpSocketAdapter.SeparateFilteredItems = true;
            rpKnee.SeparateFilteredItems = true;
            rpFoot.SeparateFilteredItems = true;

            // Knee and BK should have tilted images by default
            rpKnee.DefaultImageTilt = 5;
            rpBKStructural.DefaultImageTilt = 5;

            // Define the key string for which to check for equivalent item availability
            rpBKStructural.BaseKeyForEquivalents = "baseArticle";
            rpAKStructural.BaseKeyForEquivalents = "baseArticle";
            rpSocketAdapter.BaseKeyForEquivalents = "baseArticle";
            rpFoot.BaseKeyForEquivalents = "baseArticle";

            // Set the no image any generic image for filling gaps
            rpKnee.ImageNoneAvailable = ResNoImageAvailable;
            rpBKStructural.ImageNoneAvailable = ResNoImageAvailable;
            rpAKStructural.ImageNoneAvailable = ResNoImageAvailable;
            rpFoot.ImageNoneAvailable = ResNoImageAvailable;
            rpSocketAdapter.ImageNoneAvailable = ResNoImageAvailable;

            // string == is an ordinal, case-sensitive comparison, so only the exact value "US"
            // lets all five rows accept other manufacturers; any other value leaves the
            // populators' default.
            if (CountryID == "US")
            {
                rpSocketAdapter.AllowOtherManufacturer = true;
                rpAKStructural.AllowOtherManufacturer = true;
                rpKnee.AllowOtherManufacturer = true;
                rpBKStructural.AllowOtherManufacturer = true;
                rpFoot.AllowOtherManufacturer = true;
            }

            // The top and bottom structurals are two assemblies
            rpAKStructural.IndividuallyShowAssemblyItems = true;
            rpBKStructural.IndividuallyShowAssemblyItems = true;
            rpFoot.IndividuallyShowAssemblyItems = true;

            // The populators are added in the same order as Rows and FilterBoxes in the
            // constructor.
            RowPopulators.Add(rpSocketAdapter);
            RowPopulators.Add(rpAKStructural);
            RowPopulators.Add(rpKnee);
            RowPopulators.Add(rpBKStructural);
            RowPopulators.Add(rpFoot);

            // Adds the five picture levels top to bottom. The third argument is 5 for the knee and
            // BK levels and 0 for the rest. The BK level's result is not kept because no indicator
            // is anchored to it.
            ComponentBuildPictureLevel TopItem = buildPicture.AddItem(CurrentLimbBuild.SocketAdapterComponentStatus, "SocketAdapterAssemblies", 0);
            ComponentBuildPictureLevel MidTopItem = buildPicture.AddItem(CurrentLimbBuild.StructuralAKComponentStatus, "StructuralComponentAssemblies", 0);
            ComponentBuildPictureLevel MidBottomItem = buildPicture.AddItem(CurrentLimbBuild.KneeComponentStatus, "Knee Joints", 5);
            buildPicture.AddItem(CurrentLimbBuild.StructuralBKComponentStatus, "StructuralComponentAssemblies", 5);
            ComponentBuildPictureLevel BottomItem = buildPicture.AddItem(CurrentLimbBuild.FootComponentStatus, "Feet", 0);

            // The above-knee indicator spans the socket adapter level to the AK structural level,
            // and the below-knee one spans the knee level to the foot level. Only the upper
            // indicator draws its text above its bottom line.
            socketToKneeClearanceIndicator = buildPicture.AddClearanceIndicator(TopItem, MidTopItem, "Above Knee");
            kneeToFootClearanceIndicator = buildPicture.AddClearanceIndicator(MidBottomItem, BottomItem, "Below Knee");
            socketToKneeClearanceIndicator.ShowTextAboveBottomLine = true;
        }
        #endregion

        #region Initialisation (UI)
        /// <summary>
        /// Replaces the designer's built-in row captions with translated text looked up by numeric
        /// key, after the base has translated its own parts.
        /// </summary>
        protected override void TranslateUI()
        {
            base.TranslateUI();

            // Row captions
            obRowSocketAdapter.RowTitle = GetTranslation(20001L);
            obRowAKStructural.RowTitle = GetTranslation(20002L);
            obRowKnee.RowTitle = GetTranslation(20003L);
            obRowBKStructural.RowTitle = GetTranslation(20004L);
            obRowFoot.RowTitle = GetTranslation(20005L);
        }

        /// <summary>
        /// Restores the default state, in which only the socket adapter row is active.
        /// ChangingActiveStatusOfRows is raised for the five assignments and lowered afterwards, so
        /// new assignments belong between the two.
        /// </summary>
        protected override void UpdateRowActiveStatusDefaultValue()
        {
            base.UpdateRowActiveStatusDefaultValue();

            ChangingActiveStatusOfRows = true;
            obRowSocketAdapter.RowActive = true;
            obRowAKStructural.RowActive = false;
            obRowBKStructural.RowActive = false;
            obRowKnee.RowActive = false;
            obRowFoot.RowActive = false;
            ChangingActiveStatusOfRows = false;
        }
        #endregion

        #region Diameters / Clearance

        /// <summary>
        /// Derives the build's clearance split from three job heights and the designed socket
        /// length from a fourth. Each read passes 0 as its second argument.
        /// </summary>
        public override bool JobDataToControlValues()
        {
            bool succeeded = base.JobDataToControlValues();

            int ISCtoDistalEnd = Convert.ToInt32(GetJobValue("ISCtoDistalEnd", 0));
            int MTPHeight = Convert.ToInt32(GetJobValue("MTPHeight", 0));

            // Total Clearance is kept as made to accomodate the amputation site
            CurrentLimbBuild.TotalAvailableClearance = Convert.ToInt32(GetJobValue("IschiiHeight", 0)) - ISCtoDistalEnd;

            // This is always 20mm
            CurrentLimbBuild.KneeCentreHeightAboveMTP = 20;

            // The 20 mm knee-centre offset moves from the AK share to the BK share only when
            // MTPHeight is positive, and in both branches AK plus BK equals the total. Example:
            // IschiiHeight 800 and ISCtoDistalEnd 300 give a total of 500; MTPHeight 400 then
            // gives AK 80 and BK 420, while MTPHeight 0 gives AK 500 and BK 0.
            if (MTPHeight > 0)
            {
                CurrentLimbBuild.AKAvailableClearance = CurrentLimbBuild.TotalAvailableClearance - MTPHeight - 20;
                CurrentLimbBuild.BKAvailableClearance = MTPHeight + 20;
            }
            else
            {
                CurrentLimbBuild.AKAvailableClearance = CurrentLimbBuild.TotalAvailableClearance - MTPHeight;
                CurrentLimbBuild.BKAvailableClearance = MTPHeight;
            }

            // The patient limb length is the same ISCtoDistalEnd value that was subtracted from
            // the total above.
            CurrentLimbBuild.PatientLimbLength = ISCtoDistalEnd;
            CurrentLimbBuild.DesignedSocketLength = Convert.ToInt32(GetJobValue("TFSocketLength", 0));

            // Only the base result is returned; none of the values set here affect it.
            return succeeded;
        }
        #endregion

        #region LimbBuild instance handling methods

        /// <summary>
        /// Initialise the LimbBuild loader instance
        /// </summary>
        protected override void InitLimbBuildLoader()
        {
            // Passes CurrentLimbBuild as it stands at call time, so CreateNewLimbBuildInstance has
            // to have run first.
            LimbBuildLoader = new LowerLimbBuildLoader(MyDataBlob, CurrentLimbBuild);
        }

        protected override void CreateNewLimbBuildInstance()
        {
            // The typed CurrentLimbBuild property below casts the base's build to TFLimbBuild, so
            // a build set through any other path must also be a TFLimbBuild or the getter throws
            // InvalidCastException.
            CurrentLimbBuild = new TFLimbBuild(OSHandler, Language);
        }

        protected override void InitBasedOnLimbBuildInstance()
        {
            // Every call adds another subscription to the build's events. The PopulationRequired
            // checks in the Populate methods make a repeated handler for an already populated row
            // return without work.
            base.InitBasedOnLimbBuildInstance();

            // Links the LimbBuild events with HCEditor methods
            CurrentLimbBuild.SocketAdapterPopulationRequired += CurrentLimbBuild_SocketAdapterPopulationRequired;
            CurrentLimbBuild.KneePopulationRequired += currentLimbBuild_KneePopulationRequired;
            CurrentLimbBuild.FootPopulationRequired += currentLimbBuild_FootPopulationRequired;
            CurrentLimbBuild.StructuralAKPopulationRequired += CurrentLimbBuild_StructuralAKPopulationRequired;
            CurrentLimbBuild.StructuralBKPopulationRequired += CurrentLimbBuild_StructuralBKPopulationRequired;

            // Links the component rows to the LimbBuild for add's events
            obRowSocketAdapter.Tag = CurrentLimbBuild.SocketAdapterComponentStatus;
            obRowKnee.Tag = CurrentLimbBuild.KneeComponentStatus;
            obRowFoot.Tag = CurrentLimbBuild.FootComponentStatus;
            obRowAKStructural.Tag = CurrentLimbBuild.StructuralAKComponentStatus;
            obRowBKStructural.Tag = CurrentLimbBuild.StructuralBKComponentStatus;
        }
        #endregion

        protected override void UpdateRowVisibility()
        {
            bool visibleStructuralAK;
            bool visibleStructuralBK;

            // Need a socket adapter at least to display stuff
            visibleStructuralAK = true;

            // BK Structural is only visible if the knee has been selected
            visibleStructuralBK = true;

            // The AK structural row shows only when a socket adapter assembly and knee properties
            // are both present, and the BK structural row shows only when knee properties and a
            // foot assembly are both present. Example: socket adapter and knee chosen with no foot
            // gives AK shown and BK hidden.
            if (CurrentLimbBuild.SocketAdapterComponentStatus.CurrentAssembly == null)
            {
                visibleStructuralAK = false;
            }

            if (CurrentLimbBuild.KneeComponentStatus.CurrentProperties == null)
            {
                visibleStructuralAK = false;
                visibleStructuralBK = false;
            }

            if (CurrentLimbBuild.FootComponentStatus.CurrentAssembly == null)
            {
                visibleStructuralBK = false;
            }

            // FilterSocketAdapter and FilterFoot come from the base, while the other three are
            // this class's lazily created filters.
            FilterSocketAdapter.SetHighlight();
            filterStructuralAK.SetHighlight();
            filterKnee.SetHighlight();
            filterStructuralBK.SetHighlight();
            FilterFoot.SetHighlight();

            // Each structural filter box follows its row's visibility; the socket adapter, knee
            // and foot rows are not changed here.
            obRowAKStructural.Visible = visibleStructuralAK;
            itrStructuralAKFilter.Visible = visibleStructuralAK;

            obRowBKStructural.Visible = visibleStructuralBK;
            itrStructuralBKFilter.Visible = visibleStructuralBK;
        }

        /// <summary>
        /// The int casts truncate toward zero, so 12.7 shows as 12 and -3.9 as -3. The AK figure is
        /// both the bottom of the upper indicator and the top of the lower one, so the two agree at
        /// the knee, and the lower bottom shows the overall ClearanceRemaining.
        /// </summary>
        protected override void UpdateClearance()
        {
            base.UpdateClearance();

            socketToKneeClearanceIndicator.BottomDifference = (int)CurrentLimbBuild.AKClearanceRemaining;
            kneeToFootClearanceIndicator.TopDifference = socketToKneeClearanceIndicator.BottomDifference;
            kneeToFootClearanceIndicator.BottomDifference = (int)CurrentLimbBuild.ClearanceRemaining;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        protected override String GetClearanceSummaryTooltipText()
        {
            string summaryText = base.GetClearanceSummaryTooltipText();

            // The above-knee line is prepended only when the build connects completely and
            // clearance checks are allowed; otherwise the base text is returned unchanged.
            if (CurrentLimbBuild.BuildConnectsCompletely && CurrentLimbBuild.AllowClearanceChecks)
            {
                string aboveBelowKneeText = "";
                double undersize = CurrentLimbBuild.AKClearanceRemaining;

                // The sign selects the text: negative uses 10203 with the magnitude, positive uses
                // 10204, and exactly 0 uses 10205 with no length. Convert.ToInt32 rounds half to
                // even, so -2.5 shows 2, 3.5 shows 4, and 0.3 picks 10204 yet shows 0. A
                // translation without %length% is used as is.
                if (undersize < 0)
                {
                    aboveBelowKneeText = GetTranslation(10203L).Replace("%length%", Convert.ToInt32(-undersize).ToString());
                }
                else if (undersize > 0)
                {
                    aboveBelowKneeText = GetTranslation(10204L).Replace("%length%", Convert.ToInt32(undersize).ToString());
                }
                else // If the aboveKnee undersize is exactly 0mm
                {
                    aboveBelowKneeText = GetTranslation(10205L);
                }

                summaryText = aboveBelowKneeText + Environment.NewLine + summaryText;
            }

            return summaryText;
        }

        #region Filters

        /// <summary>
        /// Fills the filters top to bottom. The socket adapter and foot boxes go to inherited
        /// helpers, and the three middle ones use this class's methods, which also create their
        /// QuestionFilter objects.
        /// </summary>
        protected override void PopulateFilters()
        {
            PopulateSocketAdapterFilter(itrSocketAdapterFilter);

            PopulateStructuralAKFilter();
            PopulateKneeFilter();
            PopulateStructuralBKFilter();

            PopulateFootFilter(itrFootFilter);
        }

        /// <summary>
        /// &amp;= does not short-circuit, so every save runs even after one fails, and the result
        /// is true only if all of them succeed. The two structural filters come from the same
        /// "structural" definition, so they are saved under different keys.
        /// </summary>
        protected override bool SaveFilterSelections()
        {
            bool succeeded = base.SaveFilterSelections();

            succeeded &= SaveFilterSelections(filterStructuralAK, "structuralAK");
            succeeded &= SaveFilterSelections(filterKnee);
            succeeded &= SaveFilterSelections(filterStructuralBK, "structuralBK");

            return succeeded;
        }

        /// <summary>
        /// The keys must match the ones SaveFilterSelections uses, or saved choices will not be
        /// found on load.
        /// </summary>
        protected override void LoadFilterSelections()
        {
            base.LoadFilterSelections();

            LoadFilterSelections(filterStructuralAK, "structuralAK");
            LoadFilterSelections(filterKnee);
            LoadFilterSelections(filterStructuralBK, "structuralBK");
        }

        /// <summary>
        /// Copies each filter's current criteria onto its component status after the base updates
        /// its own filters.
        /// </summary>
        protected override void UpdateFilters()
        {
            base.UpdateFilters();

            UpdateStructuralAKFilter();
            UpdateKneeFilter();
            UpdateStructuralBKFilter();
        }

        /// <summary>
        /// Marks the currently selected component's properties in each of the three filters this
        /// class owns.
        /// </summary>
        protected override void UpdateFilterIndications()
        {
            base.UpdateFilterIndications();

            filterStructuralAK.IndicateCurrentComponentProperties();
            filterKnee.IndicateCurrentComponentProperties();
            filterStructuralBK.IndicateCurrentComponentProperties();
        }

        /// <summary>
        /// Shows / Hides component selection rows messages
        /// </summary>
        protected override void ShowRowMessages()
        {
            // The Harmony check runs after the base messages, so its warning is added or removed
            // on every refresh.
            base.ShowRowMessages();

            ShowHarmonyRowMessage();
        }

        /// <summary>
        /// Shows / Hides the Harmony Component Rows Messages
        /// </summary>
        protected void ShowHarmonyRowMessage()
        {
            // Show a message to tell the user that only knees and feet available in combination with H+ are in the list
            bool hasSocketAdapter = false;
            // The test reads SocketArticle. Because && stops at false, the null check on
            // CurrentLimbBuild also keeps CheckHarmonyComponentsRequired from running on a missing
            // build.
            if (CurrentLimbBuild != null &&
                CurrentLimbBuild.SocketArticle != null)
            {
                hasSocketAdapter = true;
            }

            bool isHarmonyRowMessageRequired = false;
            if (hasSocketAdapter &&
                CurrentLimbBuild.CheckHarmonyComponentsRequired())
            {
                isHarmonyRowMessageRequired = true;
            }

            // The knee and foot rows get or lose the same warning under the key "HarmonyOnly", and
            // add and remove must use the same key.
            if (isHarmonyRowMessageRequired == true)
            {
                obRowKnee.AddWarningTextItem("HarmonyOnly", GetTranslation(22004L, "Only components available in combination with the Harmony system are listed."));
                obRowFoot.AddWarningTextItem("HarmonyOnly", GetTranslation(22004L, "Only components available in combination with the Harmony system are listed."));
            }
            else
            {
                obRowKnee.RemoveWarningTextItem("HarmonyOnly");
                obRowFoot.RemoveWarningTextItem("HarmonyOnly");
            }
        }

        /// <summary>
        /// Each of these three methods replaces a status's user criteria with whatever its filter
        /// currently reports.
        /// </summary>
        private void UpdateStructuralAKFilter()
        {
            CurrentLimbBuild.StructuralAKComponentStatus.UserFilterCriteria = filterStructuralAK.GetFilteringCriteria();;
        }

        private void UpdateKneeFilter()
        {
            CurrentLimbBuild.KneeComponentStatus.UserFilterCriteria = filterKnee.GetFilteringCriteria();
        }

        private void UpdateStructuralBKFilter()
        {
            CurrentLimbBuild.StructuralBKComponentStatus.UserFilterCriteria = filterStructuralBK.GetFilteringCriteria();
        }

        /// <summary>
        /// The filter is created only once, around its interrogator box and the "structural"
        /// question definition, and filter_FilterChanged is subscribed only at creation, so
        /// repeated calls add no handlers. Every call refreshes the base criteria and mobility from
        /// the current build.
        /// </summary>
        private void PopulateStructuralAKFilter()
        {
            if (filterStructuralAK == null)
            {
                filterStructuralAK = QAHandler.CreateFilter("structural", itrStructuralAKFilter);
                filterStructuralAK.FilterChanged += new EventHandler(filter_FilterChanged);
			}

            // Special filter requirements
            filterStructuralAK.BaseCriteria = CurrentLimbBuild.GetStructuralAKFilterCriteria();
            filterStructuralAK.PatientMobility = CurrentLimbBuild.PatientMobility;

            filterStructuralAK.Refresh();

            // Store the target component, this is how results will be passed back to the component status instance
            filterStructuralAK.TargetComponent = CurrentLimbBuild.StructuralAKComponentStatus;
            
            // Store the required properties for the component.
            CurrentLimbBuild.StructuralAKComponentStatus.UserFilterRequiredProperties = 
                filterStructuralAK.GetFilteringRequiredProperties();
        }

        /// <summary>
        /// Same pattern as the AK filter, built from the "kneeJoint" definition and the knee box.
        /// </summary>
        private void PopulateKneeFilter()
        {
            if (filterKnee == null)
            {
                filterKnee = QAHandler.CreateFilter("kneeJoint", itrKneeFilter);
                filterKnee.FilterChanged += new EventHandler(filter_FilterChanged);
            }

            // Special filter requirements
            filterKnee.BaseCriteria = CurrentLimbBuild.GetKneeFilterCriteria();
            filterKnee.PatientMobility = CurrentLimbBuild.PatientMobility;

            filterKnee.Refresh();

            // Store the target component, this is how results will be passed back to the component status instance
            filterKnee.TargetComponent = CurrentLimbBuild.KneeComponentStatus;
            
            // Store the required properties for the component.
            CurrentLimbBuild.KneeComponentStatus.UserFilterRequiredProperties = 
                filterKnee.GetFilteringRequiredProperties();
        }

        /// <summary>
        /// Uses the same "structural" definition as the AK filter, but with its own box, its own BK
        /// criteria and its own target status.
        /// </summary>
        private void PopulateStructuralBKFilter()
        {
            if (filterStructuralBK == null)
            {
                filterStructuralBK = QAHandler.CreateFilter("structural", itrStructuralBKFilter);

                filterStructuralBK.FilterChanged += new EventHandler(filter_FilterChanged);
            }

            // Special filter requirements
            filterStructuralBK.BaseCriteria = CurrentLimbBuild.GetStructuralBKFilterCriteria();
            filterStructuralBK.PatientMobility = CurrentLimbBuild.PatientMobility;

            filterStructuralBK.Refresh();

            // Store the target component, this is how results will be passed back to the component status instance
            filterStructuralBK.TargetComponent = CurrentLimbBuild.StructuralBKComponentStatus;
            
            // Store the required properties for the component.
            CurrentLimbBuild.StructuralBKComponentStatus.UserFilterRequiredProperties = 
                filterStructuralBK.GetFilteringRequiredProperties();
        }

        #endregion

        #region RowPopulation Event Methods

        /// <summary>
        /// When PopulationRequired is false, the incoming list is ignored. Otherwise the row is
        /// rebuilt from the list together with the current assembly, the material view is marked
        /// dirty, and the flag is cleared so a repeat event does nothing until the flag is set
        /// again.
        /// </summary>
        private void PopulateKnees(System.Collections.ArrayList assemblies)
        {
            if (CurrentLimbBuild.KneeComponentStatus.PopulationRequired == false)
            {
                return;
            }

            rpKnee.PopulateRow(assemblies, CurrentLimbBuild.KneeComponentStatus.CurrentAssembly);

            MaterialViewDirty = true;
            CurrentLimbBuild.KneeComponentStatus.PopulationRequired = false;
        }

        /// <summary>
        /// Same guard and flag handling as PopulateKnees, applied to the foot row.
        /// </summary>
        private void PopulateFeet(System.Collections.ArrayList assemblies)
        {
            if (CurrentLimbBuild.FootComponentStatus.PopulationRequired == false)
            {
                return;
            }

            rpFoot.PopulateRow(assemblies, CurrentLimbBuild.FootComponentStatus.CurrentAssembly);

            MaterialViewDirty = true;
            CurrentLimbBuild.FootComponentStatus.PopulationRequired = false;
        }

        /// <summary>
        /// Unlike the knee and foot methods, this one is virtual, so a derived editor can override
        /// it; the event handler calls through the virtual method.
        /// </summary>
        protected virtual void PopulateSocketAdapters(System.Collections.ArrayList assemblies)
        {
            if (CurrentLimbBuild.SocketAdapterComponentStatus.PopulationRequired == false)
            {
                return;
            }

            rpSocketAdapter.PopulateRow(assemblies, CurrentLimbBuild.SocketAdapterComponentStatus.CurrentAssembly);

            MaterialViewDirty = true;
            CurrentLimbBuild.SocketAdapterComponentStatus.PopulationRequired = false;
        }

        /// <summary>
        /// Same guard and flag handling, applied to the AK structural row and its status.
        /// </summary>
        protected virtual void PopulateStructuralAK(System.Collections.ArrayList assemblies)
        {
            if (CurrentLimbBuild.StructuralAKComponentStatus.PopulationRequired ==
                false)
            {
                return;
            }

            rpAKStructural.PopulateRow(assemblies,
                CurrentLimbBuild.StructuralAKComponentStatus.CurrentAssembly);

            MaterialViewDirty = true;
            CurrentLimbBuild.StructuralAKComponentStatus.PopulationRequired =
                false;
        }

        /// <summary>
        /// Same guard and flag handling, applied to the BK structural row and its status.
        /// </summary>
        protected virtual void PopulateStructuralBK(System.Collections.ArrayList assemblies)
        {
            if (CurrentLimbBuild.StructuralBKComponentStatus.PopulationRequired ==
                false)
            {
                return;
            }

            rpBKStructural.PopulateRow(assemblies,
                CurrentLimbBuild.StructuralBKComponentStatus.CurrentAssembly);

            MaterialViewDirty = true;
            CurrentLimbBuild.StructuralBKComponentStatus.PopulationRequired =
                false;
        }

        #endregion

        private void UpdateHipKneeFootMatrixIcons()
        {
            UpdateAlignmentMatrixIcons(obRowKnee, obRowFoot);
            UpdateAlignmentMatrixIcons(obRowFoot, obRowKnee);
        }

        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TFComponentSelectionEditor));
            // BO Components
            this.obRowSocketAdapter = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.obRowAKStructural = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.obRowBKStructural = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.obRowKnee = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.obRowFoot = new MELTAZA.ELNOREN.Forms.Controls.OBRowSelector();
            this.itrSocketAdapterFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.itrKneeFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.itrStructuralAKFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.itrStructuralBKFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.itrFootFilter = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).BeginInit();
            this.pnlSpecificationFields.SuspendLayout();
            this.obhpProsthesis.SuspendLayout();
            this.obhpComponents.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSpecificationFields
            // 
            this.pnlSpecificationFields.Location = new System.Drawing.Point(5, 553);
            // 
            // obhpProsthesis
            // 
            this.obhpProsthesis.HeaderText = "Prothese";
            this.obhpProsthesis.Size = new System.Drawing.Size(208, 656);
            this.obhpProsthesis.TabIndex = 1;
            this.obhpProsthesis.Controls.SetChildIndex(this.pnlSpecificationFields, 0);
            this.obhpProsthesis.Controls.SetChildIndex(this.buildPicture, 0);
            // 
            // obhpComponents
            // 
            this.obhpComponents.AutoScrollMinSize = new System.Drawing.Size(744, 610);
            this.obhpComponents.Controls.Add(this.itrFootFilter);
            this.obhpComponents.Controls.Add(this.itrStructuralBKFilter);
            this.obhpComponents.Controls.Add(this.itrStructuralAKFilter);
            this.obhpComponents.Controls.Add(this.obRowAKStructural);
            this.obhpComponents.Controls.Add(this.obRowFoot);
            this.obhpComponents.Controls.Add(this.itrSocketAdapterFilter);
            this.obhpComponents.Controls.Add(this.itrKneeFilter);
            this.obhpComponents.Controls.Add(this.obRowSocketAdapter);
            this.obhpComponents.Controls.Add(this.obRowBKStructural);
            this.obhpComponents.Controls.Add(this.obRowKnee);
            this.obhpComponents.HeaderText = "Passteile";
            this.obhpComponents.Size = new System.Drawing.Size(744, 656);
            this.obhpComponents.TabIndex = 0;
            this.obhpComponents.Controls.SetChildIndex(this.obRowKnee, 0);
            this.obhpComponents.Controls.SetChildIndex(this.obRowBKStructural, 0);
            this.obhpComponents.Controls.SetChildIndex(this.obRowSocketAdapter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrKneeFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrSocketAdapterFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.obRowFoot, 0);
            this.obhpComponents.Controls.SetChildIndex(this.obRowAKStructural, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrStructuralAKFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrStructuralBKFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.itrFootFilter, 0);
            this.obhpComponents.Controls.SetChildIndex(this.txtGeneralWarnings, 0);
            // 
            // buildPicture
            // 
            this.buildPicture.Size = new System.Drawing.Size(192, 596);
            // 
            // ilSideIconsLeft
            // 
            this.ilSideIconsLeft.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSideIconsLeft.ImageStream")));
            this.ilSideIconsLeft.Images.SetKeyName(0, "english");
            this.ilSideIconsLeft.Images.SetKeyName(1, "deutsch");
            this.ilSideIconsLeft.Images.SetKeyName(2, "français");
            this.ilSideIconsLeft.Images.SetKeyName(3, "español");
            this.ilSideIconsLeft.Images.SetKeyName(4, "svenska");
            this.ilSideIconsLeft.Images.SetKeyName(5, "italiano");
            this.ilSideIconsLeft.Images.SetKeyName(6, "türkçe");
            this.ilSideIconsLeft.Images.SetKeyName(7, "nederlands");
            // 
            // ilSideIconsRight
            // 
            this.ilSideIconsRight.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSideIconsRight.ImageStream")));
            this.ilSideIconsRight.Images.SetKeyName(0, "english");
            this.ilSideIconsRight.Images.SetKeyName(1, "deutsch");
            this.ilSideIconsRight.Images.SetKeyName(2, "italiano");
            this.ilSideIconsRight.Images.SetKeyName(3, "français");
            this.ilSideIconsRight.Images.SetKeyName(4, "español");
            this.ilSideIconsRight.Images.SetKeyName(5, "svenska");
            this.ilSideIconsRight.Images.SetKeyName(6, "türkçe");
            this.ilSideIconsRight.Images.SetKeyName(7, "nederlands");
            // 
            // obRowSocketAdapter
            // 
            this.obRowSocketAdapter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.obRowSocketAdapter.AutoSizeItems = true;
            this.obRowSocketAdapter.CollapsedViewInDropDowns = true;
            this.obRowSocketAdapter.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.Bottom;
            this.obRowSocketAdapter.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowSocketAdapter.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowSocketAdapter.ItemMaxProportionOfOriginal = 1.5;
            this.obRowSocketAdapter.ItemMaxWidth = 120;
            this.obRowSocketAdapter.ItemMinWidth = 90;
            this.obRowSocketAdapter.Location = new System.Drawing.Point(16, 24);
            this.obRowSocketAdapter.Name = "obRowSocketAdapter";
            this.obRowSocketAdapter.NoneAvailableText = "";
            this.obRowSocketAdapter.RowTitle = "Schaftadapter";
            this.obRowSocketAdapter.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowSocketAdapter.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowSocketAdapter.SelectedItem = null;
            this.obRowSocketAdapter.Size = new System.Drawing.Size(440, 96);
            this.obRowSocketAdapter.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.DisplayName;
            this.obRowSocketAdapter.TabIndex = 0;
            this.obRowSocketAdapter.WarningText = "";
            // 
            // obRowAKStructural
            // 
            this.obRowAKStructural.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.obRowAKStructural.AutoSizeItems = true;
            this.obRowAKStructural.CollapsedViewInDropDowns = true;
            this.obRowAKStructural.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.Bottom;
            this.obRowAKStructural.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowAKStructural.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowAKStructural.ItemMaxProportionOfOriginal = 1.5;
            this.obRowAKStructural.ItemMaxWidth = 95;
            this.obRowAKStructural.ItemMinWidth = 90;
            this.obRowAKStructural.Location = new System.Drawing.Point(16, 128);
            this.obRowAKStructural.Name = "obRowAKStructural";
            this.obRowAKStructural.NoneAvailableText = "";
            this.obRowAKStructural.RowTitle = "Obere Bauteilgruppe";
            this.obRowAKStructural.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowAKStructural.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowAKStructural.SelectedItem = null;
            this.obRowAKStructural.ShowNames = false;
            this.obRowAKStructural.Size = new System.Drawing.Size(440, 128);
            this.obRowAKStructural.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.DisplayName;
            this.obRowAKStructural.TabIndex = 2;
            this.obRowAKStructural.Visible = false;
            this.obRowAKStructural.WarningText = "";
            // 
            // obRowBKStructural
            // 
            this.obRowBKStructural.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.obRowBKStructural.AutoSizeItems = true;
            this.obRowBKStructural.CollapsedViewInDropDowns = true;
            this.obRowBKStructural.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.Bottom;
            this.obRowBKStructural.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowBKStructural.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowBKStructural.ItemMaxProportionOfOriginal = 1.5;
            this.obRowBKStructural.ItemMaxWidth = 105;
            this.obRowBKStructural.ItemMinWidth = 90;
            this.obRowBKStructural.Location = new System.Drawing.Point(16, 408);
            this.obRowBKStructural.Name = "obRowBKStructural";
            this.obRowBKStructural.NoneAvailableText = "";
            this.obRowBKStructural.RowTitle = "Untere Bauteilgruppe";
            this.obRowBKStructural.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowBKStructural.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowBKStructural.SelectedItem = null;
            this.obRowBKStructural.ShowNames = false;
            this.obRowBKStructural.Size = new System.Drawing.Size(440, 128);
            this.obRowBKStructural.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.DisplayName;
            this.obRowBKStructural.TabIndex = 6;
            this.obRowBKStructural.Visible = false;
            this.obRowBKStructural.WarningText = "";
            // 
            // obRowKnee
            // 
            this.obRowKnee.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.obRowKnee.AutoSizeItems = true;
            this.obRowKnee.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowKnee.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowKnee.ItemMaxProportionOfOriginal = 1.5;
            this.obRowKnee.ItemMaxWidth = 120;
            this.obRowKnee.ItemMinWidth = 90;
            this.obRowKnee.Location = new System.Drawing.Point(16, 264);
            this.obRowKnee.Name = "obRowKnee";
            this.obRowKnee.NoneAvailableText = "";
            this.obRowKnee.RowTitle = "Knie";
            this.obRowKnee.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowKnee.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowKnee.SelectedItem = null;
            this.obRowKnee.Size = new System.Drawing.Size(440, 136);
            this.obRowKnee.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.DisplayName;
            this.obRowKnee.TabIndex = 4;
            this.obRowKnee.WarningText = "";
            // 
            // obRowFoot
            // 
            this.obRowFoot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.obRowFoot.AutoSizeItems = true;
            this.obRowFoot.CollapsedViewInDropDowns = true;
            this.obRowFoot.DropDownButtonPosition = MELTAZA.ELNOREN.Forms.Controls.RowItemDropDownButtonPosition.Bottom;
            this.obRowFoot.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold);
            this.obRowFoot.HoverHighlightColor = System.Drawing.Color.LightGray;
            this.obRowFoot.ItemMaxProportionOfOriginal = 1.5;
            this.obRowFoot.ItemMaxWidth = 120;
            this.obRowFoot.ItemMinWidth = 90;
            this.obRowFoot.Location = new System.Drawing.Point(16, 544);
            this.obRowFoot.Name = "obRowFoot";
            this.obRowFoot.NoneAvailableText = "";
            this.obRowFoot.RowTitle = "Fuß";
            this.obRowFoot.SelectedBackColor = System.Drawing.SystemColors.Highlight;
            this.obRowFoot.SelectedForeColor = System.Drawing.SystemColors.HighlightText;
            this.obRowFoot.SelectedItem = null;
            this.obRowFoot.Size = new System.Drawing.Size(440, 104);
            this.obRowFoot.SortType = MELTAZA.ELNOREN.Forms.Controls.RowItemDisplayOrderSortType.DisplayName;
            this.obRowFoot.TabIndex = 8;
            this.obRowFoot.WarningText = "";
            // 
            // itrSocketAdapterFilter
            // 
            this.itrSocketAdapterFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrSocketAdapterFilter.AutoScroll = true;
            this.itrSocketAdapterFilter.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(128)));
            this.itrSocketAdapterFilter.BorderColor = System.Drawing.Color.White;
            this.itrSocketAdapterFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Bottom;
            this.itrSocketAdapterFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrSocketAdapterFilter.ImgIconHelp")));
            this.itrSocketAdapterFilter.Location = new System.Drawing.Point(464, 24);
            this.itrSocketAdapterFilter.MinimumIndent = 0;
            this.itrSocketAdapterFilter.Name = "itrSocketAdapterFilter";
            this.itrSocketAdapterFilter.ShowHelpIcons = false;
            this.itrSocketAdapterFilter.Size = new System.Drawing.Size(272, 112);
            this.itrSocketAdapterFilter.TabIndex = 1;
            this.itrSocketAdapterFilter.WhitespaceBorderLeftRight = 8;
            this.itrSocketAdapterFilter.WhitespaceBorderTopBottom = 6;
            this.itrSocketAdapterFilter.WhitespaceHorizontalGap = 3;
            this.itrSocketAdapterFilter.WhitespaceVerticalGap = 5;
            // 
            // itrKneeFilter
            // 
            this.itrKneeFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrKneeFilter.AutoScroll = true;
            this.itrKneeFilter.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(128)));
            this.itrKneeFilter.BorderColor = System.Drawing.Color.White;
            this.itrKneeFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Bottom;
            this.itrKneeFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrKneeFilter.ImgIconHelp")));
            this.itrKneeFilter.Location = new System.Drawing.Point(464, 232);
            this.itrKneeFilter.MinimumIndent = 0;
            this.itrKneeFilter.Name = "itrKneeFilter";
            this.itrKneeFilter.ShowHelpIcons = false;
            this.itrKneeFilter.Size = new System.Drawing.Size(272, 184);
            this.itrKneeFilter.TabIndex = 5;
            this.itrKneeFilter.WhitespaceBorderLeftRight = 8;
            this.itrKneeFilter.WhitespaceBorderTopBottom = 6;
            this.itrKneeFilter.WhitespaceHorizontalGap = 3;
            this.itrKneeFilter.WhitespaceVerticalGap = 5;
            // 
            // itrStructuralAKFilter
            // 
            this.itrStructuralAKFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrStructuralAKFilter.AutoScroll = true;
            this.itrStructuralAKFilter.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(128)));
            this.itrStructuralAKFilter.BorderColor = System.Drawing.Color.White;
            this.itrStructuralAKFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Bottom;
            this.itrStructuralAKFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrStructuralAKFilter.ImgIconHelp")));
            this.itrStructuralAKFilter.Location = new System.Drawing.Point(464, 144);
            this.itrStructuralAKFilter.MinimumIndent = 0;
            this.itrStructuralAKFilter.Name = "itrStructuralAKFilter";
            this.itrStructuralAKFilter.ShowHelpIcons = false;
            this.itrStructuralAKFilter.Size = new System.Drawing.Size(272, 80);
            this.itrStructuralAKFilter.TabIndex = 3;
            this.itrStructuralAKFilter.WhitespaceBorderLeftRight = 8;
            this.itrStructuralAKFilter.WhitespaceBorderTopBottom = 6;
            this.itrStructuralAKFilter.WhitespaceHorizontalGap = 3;
            this.itrStructuralAKFilter.WhitespaceVerticalGap = 5;
            // 
            // itrStructuralBKFilter
            // 
            this.itrStructuralBKFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrStructuralBKFilter.AutoScroll = true;
            this.itrStructuralBKFilter.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(128)));
            this.itrStructuralBKFilter.BorderColor = System.Drawing.Color.White;
            this.itrStructuralBKFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Bottom;
            this.itrStructuralBKFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrStructuralBKFilter.ImgIconHelp")));
            this.itrStructuralBKFilter.Location = new System.Drawing.Point(464, 424);
            this.itrStructuralBKFilter.MinimumIndent = 0;
            this.itrStructuralBKFilter.Name = "itrStructuralBKFilter";
            this.itrStructuralBKFilter.ShowHelpIcons = false;
            this.itrStructuralBKFilter.Size = new System.Drawing.Size(272, 80);
            this.itrStructuralBKFilter.TabIndex = 7;
            this.itrStructuralBKFilter.WhitespaceBorderLeftRight = 8;
            this.itrStructuralBKFilter.WhitespaceBorderTopBottom = 6;
            this.itrStructuralBKFilter.WhitespaceHorizontalGap = 3;
            this.itrStructuralBKFilter.WhitespaceVerticalGap = 5;
            // 
            // itrFootFilter
            // 
            this.itrFootFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itrFootFilter.AutoScroll = true;
            this.itrFootFilter.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(128)));
            this.itrFootFilter.BorderColor = System.Drawing.Color.White;
            this.itrFootFilter.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.Bottom;
            this.itrFootFilter.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("itrFootFilter.ImgIconHelp")));
            this.itrFootFilter.Location = new System.Drawing.Point(464, 512);
            this.itrFootFilter.MinimumIndent = 0;
            this.itrFootFilter.Name = "itrFootFilter";
            this.itrFootFilter.ShowHelpIcons = false;
            this.itrFootFilter.Size = new System.Drawing.Size(272, 136);
            this.itrFootFilter.TabIndex = 9;
            this.itrFootFilter.WhitespaceBorderLeftRight = 8;
            this.itrFootFilter.WhitespaceBorderTopBottom = 6;
            this.itrFootFilter.WhitespaceHorizontalGap = 3;
            this.itrFootFilter.WhitespaceVerticalGap = 5;
            // 
            // TFComponentSelectionEditor
            // 
            this.AutoScroll = true;
            this.Name = "TFComponentSelectionEditor";
            this.Size = new System.Drawing.Size(952, 656);
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
            this.pnlSpecificationFields.ResumeLayout(false);
            this.pnlSpecificationFields.PerformLayout();
            this.obhpProsthesis.ResumeLayout(false);
            this.obhpComponents.ResumeLayout(false);
            this.obhpComponents.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Returns a fixed identifier for this editor.
        /// </summary>
        public override string MyName
        {
            get
            {
                return "TFComponentSelection";
            }
        }

        /// <summary>
        /// Exposes the BK structural row to the base class.
        /// </summary>
        protected override OBRowSelector BKStructuralRow
        {
            get
            {
                return this.obRowBKStructural;
            }
        }

        /// <summary>
        /// Hides the base property with a typed view, and the getter casts on every read; null
        /// passes through the cast. Code in the base class still uses the base property, not this
        /// one.
        /// </summary>
        protected new TFLimbBuild CurrentLimbBuild
        {
            get
            {
                return (TFLimbBuild)base.CurrentLimbBuild;
            }
            set
            {
                base.CurrentLimbBuild = value;
            }
        }

        /// <summary>
        /// Returns the fixed name "TFLimbBuild" for the base class to use.
        /// </summary>
        protected override string LimbBuildPropertyName
        {
            get
            {
                return "TFLimbBuild";
            }
        }

        /// <summary>
        /// Exposes the foot row to the base class.
        /// </summary>
        protected override OBRowSelector FootComponentRow
        {
            get
            {
                return this.obRowFoot;
            }
        }

        #region LimbBuild Event Handlers

        /// <summary>
        /// Each handler below forwards the event's RowContents list to its Populate method. The
        /// subscriptions are made in InitBasedOnLimbBuildInstance.
        /// </summary>
        private void currentLimbBuild_KneePopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            PopulateKnees(e.RowContents);
        }

        private void currentLimbBuild_FootPopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            PopulateFeet(e.RowContents);
        }

        private void CurrentLimbBuild_StructuralAKPopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            PopulateStructuralAK(e.RowContents);
        }

        private void CurrentLimbBuild_StructuralBKPopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            PopulateStructuralBK(e.RowContents);
        }

        private void CurrentLimbBuild_SocketAdapterPopulationRequired(object sender, PopulateComponentRowEventArgs e)
        {
            PopulateSocketAdapters(e.RowContents);
        }
        #endregion
    }
}
