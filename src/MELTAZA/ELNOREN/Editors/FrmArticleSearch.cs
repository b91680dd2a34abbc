/*
 * Shows a search dialog over the articles of one product. On load it fetches all of the product's
 * articles once through the OptionSelectorHandler, rewrites size and side placeholders in their
 * numbers to "*", and caches them in allArticles. Typing restarts a 500 ms timer. When it fires,
 * the cache is filtered by article number or display name, the list view is refilled and sorted,
 * and rows with repeated numbers are collapsed. Selecting a row queries the catalogue for
 * description, note and image and fills the right-hand pane and the mobility indicator. OSHandler
 * and OSProductName must be assigned before the form is shown, because OnLoad uses both.
 */
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;

namespace MELTAZA.ELNOREN.Editors
{
    public class FrmArticleSearch : System.Windows.Forms.Form
    {
        private MELTAZA.ELNOREN.Data.OptionSelectorHandler osHandler;
        private string osProductName;
        /// <summary>
        /// Cache filled once by QueryAllArticles. QueryArticles returns this same list when the
        /// search box is empty. Later steps change the cached objects in place: article numbers are
        /// rewritten, and a hasDuplicates flag is added that stays on the object for later
        /// searches.
        /// </summary>
        private List<PropertyValueCollection> allArticles;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.ListView lvArticles;
        private MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel obhpSearch;
        private MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel obhpCatalogueInfo;
        /// <summary>
        /// Only the timer instance is created here; its Tick handler and interval are set in
        /// InitTimer from OnLoad.
        /// </summary>
        private System.Windows.Forms.Timer timerSearch = new System.Windows.Forms.Timer();
        private System.Windows.Forms.Label lblResultCount;
        private System.Windows.Forms.Label lblArticleNumber;
        protected System.Windows.Forms.RichTextBox rtbNote;
        protected System.Windows.Forms.RichTextBox rtbSummary;
        protected System.Windows.Forms.Label lblNotesHeader;
        protected System.Windows.Forms.RichTextBox rtbDisplayName;
        private System.Windows.Forms.PictureBox picCatalogueImage;
        private System.Windows.Forms.Panel pnlPicture;
        private System.Windows.Forms.Panel pnlInfo;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Splitter splitter1;
        private MobisIndicatorSmall mobisIndicator;
        private string translationNotes = "Notes";
        private string translationSearch = "Search";
        private string translationProductDescription = "Product Description";
        /// <summary>
        /// UpdateResultCount replaces %results% with the row count, so 3 rows give "3 result(s)
        /// found".
        /// </summary>
        private string translationResultsFound = "%results% result(s) found";
        
        private string translationSearching = "Searching...";
        /// <summary>
        /// QueryArticlesMatchingThroughDisplayName replaces %current% and %total% for each
        /// catalogue it processes, for example "2/5 articles searched...".
        /// </summary>
        private string translationSearchProgress = "%current%/%total% articles searched...";

        public FrmArticleSearch()
        {
            InitializeComponent();
        }

        public OptionSelectorHandler OSHandler
        {
            get { return osHandler; }
            set { osHandler = value; }
        }
        public string OSProductName
        {
            get { return osProductName; }
            set { osProductName = value; }
        }
        
        public string TranslationNotes
        {
            get { return translationNotes; }
            set { translationNotes = value; }
        }
        public string TranslationSearch
        {
            get { return translationSearch; }
            set { translationSearch = value; }
        }
        public string TranslationProductDescription
        {
            get { return translationProductDescription; }
            set { translationProductDescription = value; }
        }
        public string TranslationResultsFound
        {
            get { return translationResultsFound; }
            set { translationResultsFound = value; }
        }
        public string TranslationSearching
        {
            get { return translationSearching; }
            set { translationSearching = value; }
        }
        public string TranslationSearchProgress
        {
            get { return translationSearchProgress; }
            set { translationSearchProgress = value; }
        }
        /// <summary>
        /// The order matters. QueryAllArticles must fill allArticles before UpdateArticleList
        /// filters it. InitListView must create the columns before rows with a sub-item are added.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            TranslateUI();
            InitTimer();
            InitCI();
            InitListView();
            QueryAllArticles();
            UpdateArticleList();            
        }


        private void InitTimer()
        {
            this.timerSearch.Tick += new EventHandler(this.timerSearch_Tick);
            // This is a debounce: txtSearch_TextChanged restarts the timer, so filtering runs 500
            // ms after the last keystroke rather than once per character.
            this.timerSearch.Interval = 500;
        }
        private void InitListView()
        {
            // Clear removes columns as well as items, so the two columns below are built from
            // scratch each time this runs.
            lvArticles.Clear();
            lvArticles.HideSelection = false;
            ColumnHeader articleNumberHeader = lvArticles.Columns.Add("Article Number");
            articleNumberHeader.Width = 120;
            ColumnHeader displayNameHeader = lvArticles.Columns.Add("Description");
            displayNameHeader.Width = 400;
        }
        private void InitCI()
        {
            obhpSearch.BackColor = MELTAZA.CI.OBColor.EditorBackColor;
            obhpSearch.ForeColor = MELTAZA.CI.OBColor.EditorTextColor;
            obhpCatalogueInfo.BackColor = MELTAZA.CI.OBColor.EditorBackColor;
            obhpCatalogueInfo.ForeColor = MELTAZA.CI.OBColor.EditorTextColor;
            obhpSearch.HeaderBackColor = MELTAZA.CI.OBColor.HeaderPanelBack;
            obhpSearch.HeaderTextColor = MELTAZA.CI.OBColor.HeaderPanelFore;
            obhpCatalogueInfo.HeaderBackColor = MELTAZA.CI.OBColor.HeaderPanelBack;
            obhpCatalogueInfo.HeaderTextColor = MELTAZA.CI.OBColor.HeaderPanelFore;
            rtbSummary.BackColor = MELTAZA.CI.OBColor.EditorBackColor;
            rtbDisplayName.BackColor = MELTAZA.CI.OBColor.EditorBackColor;
            rtbNote.BackColor = MELTAZA.CI.OBColor.EditorBackColor;
        }
        
        /// <summary>
        /// Rebuilds the list from QueryArticles. Rows are sorted by their text, which is the
        /// article number, so equal numbers become adjacent before
        /// RemoveDuplicateArticleNumbersFromListView runs. The first row is then selected.
        /// </summary>
        private void UpdateArticleList()
        {
            lblResultCount.Text = this.TranslationSearching;
            // Filtering runs on the UI thread, so the label is repainted immediately or the
            // "Searching" text would never appear.
            lblResultCount.Refresh();
            
            Cursor.Current = Cursors.WaitCursor;
            lvArticles.SuspendLayout();
                        
            lvArticles.Items.Clear();
            // Sorting is switched off while rows are appended and switched back on below with an
            // explicit Sort, so the list is ordered once after filling.
            lvArticles.Sorting = SortOrder.None;

            List<PropertyValueCollection> queriedArticles = QueryArticles();
            ListViewItem articleItem;

            foreach (PropertyValueCollection article in queriedArticles)
            {
                // The article number serves as both the item key and the visible text. The empty
                // string is the image key.
                articleItem = lvArticles.Items.Add(article["articleNumber"].getFirstValueOrDefault("") as string, article["articleNumber"].getFirstValueOrDefault("") as string, "");
                articleItem.SubItems.Add(article["displayName"].getFirstValueOrDefault("") as string);
                // The source collection travels in Tag so that ShowCatalogueInfoForSelection can
                // recover the article from the selected row.
                articleItem.Tag = article;
            }

            lvArticles.Sorting = SortOrder.Ascending;
            lvArticles.Sort();

            RemoveDuplicateArticleNumbersFromListView();

            lvArticles.ResumeLayout();
            UpdateResultCount();

            if (lvArticles.Items.Count > 0)
            {
                // Selecting the row raises SelectedIndexChanged, which fills the detail pane. An
                // empty list selects nothing, so the pane is cleared directly in the other branch.
                this.lvArticles.Items[0].Selected = true;
            }
            else
            {
                ShowCatalogueInfoForSelection();
            }
            Cursor.Current = Cursors.Default;
        }
        private void UpdateResultCount()
        {
            int resultCount = lvArticles.Items.Count;
            lblResultCount.Text = TranslationResultsFound.Replace("%results%", resultCount.ToString());
        }
        
        private void TranslateUI()
        {
            obhpSearch.HeaderText = this.TranslationSearch;
            obhpCatalogueInfo.HeaderText = this.TranslationProductDescription;
            lblNotesHeader.Text = this.TranslationNotes;
        }
        /// <summary>
        /// Needs the list already sorted, because it only compares each row with the start of the
        /// current run. Example: sorted rows A1, A1, A2 remove the second A1 and add
        /// hasDuplicates=true to the first A1's article, and A2 starts a new run. Rows with empty
        /// text equal the initial comparison string and are removed without flagging anything.
        /// </summary>
        private void RemoveDuplicateArticleNumbersFromListView()
        {
            string comparisonString = "";
            List<ListViewItem> listViewItemsToRemove = new List<ListViewItem>();

            PropertyValueCollection articleOfFirstDuplicate = null;

            string currentNumber;

            foreach (ListViewItem item in lvArticles.Items)
            {
                currentNumber = item.Text;
                if (currentNumber == comparisonString)
                {
                    listViewItemsToRemove.Add(item);

                    if (articleOfFirstDuplicate != null && 
                        ! articleOfFirstDuplicate.propertyExists("hasDuplicates"))
                    {
                        articleOfFirstDuplicate.Add("hasDuplicates", true);
                    }
                }
                else
                {
                    comparisonString = currentNumber;
                    articleOfFirstDuplicate = item.Tag as PropertyValueCollection;
                }
            }

            // Removal is deferred to this second loop because removing items while enumerating
            // lvArticles.Items inside the first loop would break that enumeration.
            foreach (ListViewItem itemToRemove in listViewItemsToRemove)
            {
                lvArticles.Items.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Builds the field list for the product query. mobility, maxWeight and minWeight are
        /// requested only when the engine reports the property exists. Otherwise ShowMobisInfo
        /// finds no mobility on the article.
        /// </summary>
        private void QueryAllArticles()
        {
            PropertyValueCollection queryArticle = new PropertyValueCollection();
            queryArticle.Add("catalogueCode");
            queryArticle.Add("articleNumber");
            if (OSHandler.Engine.CheckPropertyExists("mobility"))
            { queryArticle.Add("mobility"); }
            if (OSHandler.Engine.CheckPropertyExists("maxWeight"))
            { queryArticle.Add("maxWeight"); }
            if (OSHandler.Engine.CheckPropertyExists("minWeight"))
            { queryArticle.Add("minWeight"); }

            List<PropertyValueCollection> queriedArticles = OSHandler.QueryAllArticlesForProduct(OSProductName, null, queryArticle);

            OSHandler.SetArticleDisplayNames(queriedArticles);

            RemoveExpandableSectionsFromArticleNumbers(queriedArticles);

            this.allArticles = queriedArticles;
        }
        /// <summary>
        /// Replaces placeholder tokens in each article number with "*". For example,
        /// "AB{size}{side}-1" becomes "AB*-1". The combined token is replaced first so it yields
        /// one "*" rather than "**". Variants that differ only in these tokens end up with the same
        /// number and are later collapsed into one flagged row.
        /// </summary>
        private void RemoveExpandableSectionsFromArticleNumbers(List<PropertyValueCollection> articles)
        {
            if (articles != null)
            {
                string oldNumber;
                StringBuilder newNumber;
                foreach (PropertyValueCollection article in articles)
                {
                    oldNumber = article["articleNumber"].getFirstValueOrDefault("") as string;
                    newNumber = new StringBuilder(oldNumber);

                    newNumber.Replace("{size}{side}", "*");
                    newNumber.Replace("{side}", "*");
                    newNumber.Replace("{size}", "*");

                    // Writes back only when a token was actually replaced; other articles keep
                    // their original value.
                    if (oldNumber != newNumber.ToString())
                    {
                        article["articleNumber"].firstValue = newNumber.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Filters the cache by a case-insensitive substring match, first on articleNumber and then
        /// on displayName. The display name is checked only in the else branch, so each article is
        /// added at most once. For example, "ab" matches "XAB*". An empty search returns
        /// allArticles itself rather than a copy.
        /// </summary>
        private List<PropertyValueCollection> QueryArticles()
        {
            List<PropertyValueCollection> queriedArticles = new List<PropertyValueCollection>();

            if (! string.IsNullOrEmpty(txtSearch.Text))
            {
                string articleNumber;
                string prettyDisplayName;
                foreach (PropertyValueCollection article in allArticles)
                {
                    articleNumber = article["articleNumber"].getFirstValueOrDefault("") as string;
                    if (!string.IsNullOrEmpty(articleNumber) &&
                        articleNumber.IndexOf(txtSearch.Text, StringComparison.InvariantCultureIgnoreCase) > -1)
                    {
                        queriedArticles.Add(article);
                    }
                    else
                    {
                        prettyDisplayName = article["displayName"].getFirstValueOrDefault("") as string;
                        if (!string.IsNullOrEmpty(prettyDisplayName) &&
                            prettyDisplayName.IndexOf(txtSearch.Text, StringComparison.InvariantCultureIgnoreCase) > -1)
                        {
                            queriedArticles.Add(article);
                        }
                    }
                }
            }
            else
            {
                queriedArticles = allArticles;
            }

            return queriedArticles;
        }

        /// <summary>
        /// Finds Catalogue/Info rows whose display name is LIKE %text%, then loads every article of
        /// the product in each matching catalogue. The progress label is updated and repainted per
        /// catalogue row. It returns an empty list when the search text is empty or nothing
        /// matches.
        /// </summary>
        private List<PropertyValueCollection> QueryArticlesMatchingThroughDisplayName()
        {
            List<PropertyValueCollection> queriedArticles = new List<PropertyValueCollection>();

            if (!String.IsNullOrEmpty(txtSearch.Text))
            {
                PropertyValueCollection conditions = new PropertyValueCollection();
                // The search text is wrapped in % wildcards so the LIKE condition matches it
                // anywhere in the display name.
                conditions.Add(OSHandler.DisplayName, "%" + txtSearch.Text + "%", osComparisonType.Like, "displayName");

                PropertyValueCollection fieldsToGet = new PropertyValueCollection();
                fieldsToGet.Add("catalogueCode");

                OSArticleQueryResultSet result = OSHandler.Engine.performQuery(conditions, fieldsToGet, "Catalogue", "Info");
                if (result.ResultCount > 0)
                {
                    int workIterator = 0;

                    foreach (PropertyValueCollection catalogue in result.QueriedArticles)
                    {
                        workIterator++;
                        lblResultCount.Text = TranslationSearchProgress.Replace("%current%", workIterator.ToString()).Replace("%total%", result.ResultCount.ToString());
                        lblResultCount.Refresh();

                        string catalogueCode = catalogue["catalogueCode"].getFirstValueOrDefault("") as string;
                        if (!string.IsNullOrEmpty(catalogueCode))
                        {
                            PropertyValueCollection catalogueConditions = new PropertyValueCollection();
                            catalogueConditions.Add("catalogueCode", catalogueCode);

                            PropertyValueCollection catalogueFieldsToGet = new PropertyValueCollection();
                            catalogueFieldsToGet.Add("catalogueCode");
                            catalogueFieldsToGet.Add("articleNumber");

                            List<PropertyValueCollection> articlesInCatalogue = OSHandler.QueryAllArticlesForProduct(
                                OSProductName,
                                catalogueConditions,
                                catalogueFieldsToGet);
                            queriedArticles.AddRange(articlesInCatalogue);
                        }
                    }
                }
            }

            return queriedArticles;
        }

        private void txtSearch_TextChanged(object sender, System.EventArgs e)
        {
            // Stop followed by Start restarts the full interval, so each keystroke pushes the
            // search back another 500 ms.
            timerSearch.Stop();
            timerSearch.Start();
        }
        private void timerSearch_Tick(object sender, System.EventArgs e)
        {
            // Stopped first so that one pause in typing triggers exactly one list update.
            timerSearch.Stop();
            UpdateArticleList();
        }

        private void lvArticles_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ShowCatalogueInfoForSelection();
        }

        /// <summary>
        /// Passes the first selected row's article on, or null when nothing is selected or the row
        /// has no Tag. Null clears the pane.
        /// </summary>
        private void ShowCatalogueInfoForSelection()
        {
            ListViewItem item = null;

            if (lvArticles.SelectedItems.Count > 0)
            {
                item = lvArticles.SelectedItems[0];
            }

            if (item != null && item.Tag != null)
            {
                PropertyValueCollection article = (PropertyValueCollection)item.Tag;
                ShowCatalogueInfoForArticle(article);
            }
            else
            {
                ShowCatalogueInfoForArticle(null);
            }
            
        }
        /// <summary>
        /// Looks up the catalogue row for the article's catalogueCode and delegates to the
        /// two-argument overload. A missing row is passed as null, so the article fields still
        /// show. With no article or an empty catalogue code, every field, the image and the notes
        /// header are cleared. ShowMobisInfo is still called so the indicator is reset.
        /// </summary>
        private void ShowCatalogueInfoForArticle(PropertyValueCollection article)
        {
            bool viewSuccess = false;

            if (article != null)
            {
                string catalogueCode = article["catalogueCode"].getFirstValueOrDefault("") as string;
                if (!string.IsNullOrEmpty(catalogueCode))
                {
                    PropertyValueCollection conditions = new PropertyValueCollection();
                    conditions.Add("catalogueCode", catalogueCode);

                    PropertyValueCollection fieldsToGet = new PropertyValueCollection();
                    // The handler's column names are aliased to catalogueDescription and
                    // catalogueNote, which are the names the two-argument overload reads back.
                    fieldsToGet.Add(OSHandler.CatalogueDescription, "catalogueDescription", sortOrder.none);
                    fieldsToGet.Add(OSHandler.CatalogueNote, "catalogueNote", sortOrder.none);
                    fieldsToGet.Add("image");

                    OSArticleQueryResultSet result = OSHandler.Engine.performQuery(conditions, fieldsToGet, "Catalogue", "Info");

                    if (result.ResultCount > 0)
                    {
                        ShowCatalogueInfoForArticle(article, result[0]);
                    }
                    else
                    {
                        ShowCatalogueInfoForArticle(article, null);
                    }

                    lblNotesHeader.Visible = true;
                    viewSuccess = true;
                }
            }

            if (! viewSuccess)
            {
                rtbDisplayName.Text = "";
                rtbSummary.Text = "";
                rtbNote.Text = "";
                lblArticleNumber.Text = "";
                lblNotesHeader.Visible = false;
                picCatalogueImage.Image = null;
                ShowMobisInfo(article);
            }
        }
        /// <summary>
        /// Expects a non-null article. prettyDisplayName is shown when present, otherwise
        /// displayName. Each text is assigned as RTF when DBUtilities.IsRtfString accepts it;
        /// otherwise Rtf is reset and the value goes to Text. With catalogueInfo null, description
        /// and note stay empty and the picture is cleared.
        /// </summary>
        private void ShowCatalogueInfoForArticle(PropertyValueCollection article, PropertyValueCollection catalogueInfo)
        {
            string articleNumber = article["articleNumber"].getFirstValueOrDefault("") as string;
            string displayName = article["displayName"].getFirstValueOrDefault("") as string;
            string prettyDisplayName = article["prettyDisplayName"].getFirstValueOrDefault("") as string;
            string description = "";
            string note = "";
            byte[] image = null;

            if (catalogueInfo != null)
            {
                description = catalogueInfo["catalogueDescription"].getFirstValueOrDefault("") as string;
                note = catalogueInfo["catalogueNote"].getFirstValueOrDefault("") as string;
                // The image is read as raw bytes with a null default and converted only when
                // present.
                image = catalogueInfo["image"].getFirstValueOrDefault(null) as byte[];
            }

            lblArticleNumber.Text = articleNumber;

            if (! string.IsNullOrEmpty(prettyDisplayName))
            {
                if (MELTAZA.ELNOREN.Tools.DBUtilities.IsRtfString(prettyDisplayName))
                {
                    rtbDisplayName.Rtf = prettyDisplayName;
                }
                else
                {
                    rtbDisplayName.Rtf = null;
                    rtbDisplayName.Text = prettyDisplayName;
                }
            }
            else
            {
                if (MELTAZA.ELNOREN.Tools.DBUtilities.IsRtfString(displayName))
                {
                    rtbDisplayName.Rtf = displayName;
                }
                else
                {
                    rtbDisplayName.Rtf = null;
                    rtbDisplayName.Text = displayName;
                }
            }

            if (MELTAZA.ELNOREN.Tools.DBUtilities.IsRtfString(description))
            {
                rtbSummary.Rtf = description;
            }
            else
            {
                rtbSummary.Rtf = null;
                rtbSummary.Text = description;
            }

            if (MELTAZA.ELNOREN.Tools.DBUtilities.IsRtfString(note))
            {
                rtbNote.Rtf = note;
            }
            else
            {
                rtbNote.Rtf = null;
                rtbNote.Text = note;
            }

            if (image != null)
            {
                picCatalogueImage.Image = MELTAZA.ELNOREN.Tools.GraphicUtilities.ConvertByteArrayToImage(image);
            }
            else
            {
                picCatalogueImage.Image = null;
            }

            ShowMobisInfo(article);
        }

        /// <summary>
        /// Fills the indicator from the article's mobility values and weight range. Nothing is
        /// taken from articles flagged hasDuplicates, because that row stands for several collapsed
        /// variants. The weight range is also read only inside the mobility condition.
        /// </summary>
        private void ShowMobisInfo(PropertyValueCollection article)
        {
            mobisIndicator.Clear();

            bool success = false;
            bool weightSuccess = false;

            if (article != null)
            {
                if (article.propertyExists("mobility") && (!article.propertyExists("hasDuplicates") || !(bool)article["hasDuplicates"].getFirstValueOrDefault(false)))
                {
                    foreach (ValueItem mobility in article["mobility"].values)
                    {
                        // Null and DBNull entries are skipped, so a mobility property holding only
                        // such values still counts as failure.
                        if (mobility.Value != null && mobility.Value != System.DBNull.Value)
                        {
                            mobisIndicator.MobilityGrades.Add(Convert.ToInt32(mobility.Value));
                            success = true;
                        }
                    }
                    // Missing weights default to 0.0. A range is set only when max exceeds min, so
                    // min 50 and max 120 set a range, while both missing give 0 > 0 and set none.
                    double maxWeight = Convert.ToDouble(article["maxWeight"].getFirstValueOrDefault(0.0));
                    double minWeight = Convert.ToDouble(article["minWeight"].getFirstValueOrDefault(0.0));
                    if (maxWeight > minWeight)
                    {
                        mobisIndicator.SetWeightRange(minWeight, maxWeight);
                        weightSuccess = true;
                    }
                }
            }

            if (!success)
            {
                // Without real grades, all four grades are shown greyed out.
                mobisIndicator.MobilityGrades.Add(1);
                mobisIndicator.MobilityGrades.Add(2);
                mobisIndicator.MobilityGrades.Add(3);
                mobisIndicator.MobilityGrades.Add(4);
                mobisIndicator.GreyOutMobility = true;
            }
            else
            {
                mobisIndicator.GreyOutMobility = false;
            }

            // The indicator is visible only when real grades or a weight range were found. The
            // greyed defaults alone therefore stay hidden.
            mobisIndicator.Visible = success || weightSuccess ? true : false;
        }


        /// <summary>
        /// Releases the components container, if one was created, before the base form disposes its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. The TextChanged and SelectedIndexChanged handlers are
        /// wired here, while the timer is wired in InitTimer. The header texts and colours set here
        /// are overwritten by TranslateUI and InitCI in OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmArticleSearch));
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.lvArticles = new System.Windows.Forms.ListView();
            this.obhpSearch = new MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel();
            this.lblResultCount = new System.Windows.Forms.Label();
            this.obhpCatalogueInfo = new MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pnlPicture = new System.Windows.Forms.Panel();
            this.mobisIndicator = new MELTAZA.ELNOREN.Forms.Controls.MobisIndicatorSmall();
            this.picCatalogueImage = new System.Windows.Forms.PictureBox();
            this.pnlInfo = new System.Windows.Forms.Panel();
            this.lblArticleNumber = new System.Windows.Forms.Label();
            this.rtbDisplayName = new System.Windows.Forms.RichTextBox();
            this.rtbSummary = new System.Windows.Forms.RichTextBox();
            this.rtbNote = new System.Windows.Forms.RichTextBox();
            this.lblNotesHeader = new System.Windows.Forms.Label();
            this.obhpSearch.SuspendLayout();
            this.obhpCatalogueInfo.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlPicture.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCatalogueImage)).BeginInit();
            this.pnlInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearch.Location = new System.Drawing.Point(12, 21);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(328, 20);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // lvArticles
            // 
            this.lvArticles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvArticles.FullRowSelect = true;
            this.lvArticles.Location = new System.Drawing.Point(12, 47);
            this.lvArticles.Name = "lvArticles";
            this.lvArticles.Size = new System.Drawing.Size(328, 610);
            this.lvArticles.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvArticles.TabIndex = 1;
            this.lvArticles.UseCompatibleStateImageBehavior = false;
            this.lvArticles.View = System.Windows.Forms.View.Details;
            this.lvArticles.SelectedIndexChanged += new System.EventHandler(this.lvArticles_SelectedIndexChanged);
            // 
            // obhpSearch
            // 
            this.obhpSearch.Controls.Add(this.txtSearch);
            this.obhpSearch.Controls.Add(this.lvArticles);
            this.obhpSearch.Controls.Add(this.lblResultCount);
            this.obhpSearch.Dock = System.Windows.Forms.DockStyle.Left;
            this.obhpSearch.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.obhpSearch.HeaderText = "Search";
            this.obhpSearch.HeaderTextColor = System.Drawing.Color.White;
            this.obhpSearch.Location = new System.Drawing.Point(0, 0);
            this.obhpSearch.Name = "obhpSearch";
            this.obhpSearch.Size = new System.Drawing.Size(354, 688);
            this.obhpSearch.TabIndex = 2;
            // 
            // lblResultCount
            // 
            this.lblResultCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblResultCount.Location = new System.Drawing.Point(9, 665);
            this.lblResultCount.Name = "lblResultCount";
            this.lblResultCount.Size = new System.Drawing.Size(331, 14);
            this.lblResultCount.TabIndex = 3;
            // 
            // obhpCatalogueInfo
            // 
            this.obhpCatalogueInfo.AllowResize = false;
            this.obhpCatalogueInfo.Controls.Add(this.panel2);
            this.obhpCatalogueInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.obhpCatalogueInfo.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.obhpCatalogueInfo.HeaderText = "Information";
            this.obhpCatalogueInfo.HeaderTextColor = System.Drawing.Color.White;
            this.obhpCatalogueInfo.Location = new System.Drawing.Point(354, 0);
            this.obhpCatalogueInfo.Name = "obhpCatalogueInfo";
            this.obhpCatalogueInfo.ShowSeparatorBar = false;
            this.obhpCatalogueInfo.Size = new System.Drawing.Size(533, 688);
            this.obhpCatalogueInfo.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.splitter1);
            this.panel2.Controls.Add(this.pnlPicture);
            this.panel2.Controls.Add(this.pnlInfo);
            this.panel2.Location = new System.Drawing.Point(6, 21);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(524, 664);
            this.panel2.TabIndex = 4;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 248);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(524, 10);
            this.splitter1.TabIndex = 9;
            this.splitter1.TabStop = false;
            // 
            // pnlPicture
            // 
            this.pnlPicture.Controls.Add(this.mobisIndicator);
            this.pnlPicture.Controls.Add(this.picCatalogueImage);
            this.pnlPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPicture.Location = new System.Drawing.Point(0, 0);
            this.pnlPicture.Name = "pnlPicture";
            this.pnlPicture.Size = new System.Drawing.Size(524, 258);
            this.pnlPicture.TabIndex = 8;
            // 
            // mobisIndicator
            // 
            this.mobisIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mobisIndicator.AutoGenerateNoteText = true;
            this.mobisIndicator.BackColor = System.Drawing.Color.Transparent;
            this.mobisIndicator.Location = new System.Drawing.Point(440, 3);
            this.mobisIndicator.MobilityGrades = ((System.Collections.Generic.List<int>)(resources.GetObject("mobisIndicator.MobilityGrades")));
            this.mobisIndicator.Name = "mobisIndicator";
            this.mobisIndicator.NoteText = "";
            this.mobisIndicator.Size = new System.Drawing.Size(84, 73);
            this.mobisIndicator.TabIndex = 7;
            this.mobisIndicator.Visible = false;
            this.mobisIndicator.WeightGrades = ((System.Collections.Generic.List<int>)(resources.GetObject("mobisIndicator.WeightGrades")));
            // 
            // picCatalogueImage
            // 
            this.picCatalogueImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.picCatalogueImage.Location = new System.Drawing.Point(3, 3);
            this.picCatalogueImage.Name = "picCatalogueImage";
            this.picCatalogueImage.Size = new System.Drawing.Size(518, 249);
            this.picCatalogueImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picCatalogueImage.TabIndex = 7;
            this.picCatalogueImage.TabStop = false;
            // 
            // pnlInfo
            // 
            this.pnlInfo.Controls.Add(this.lblArticleNumber);
            this.pnlInfo.Controls.Add(this.rtbDisplayName);
            this.pnlInfo.Controls.Add(this.rtbSummary);
            this.pnlInfo.Controls.Add(this.rtbNote);
            this.pnlInfo.Controls.Add(this.lblNotesHeader);
            this.pnlInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlInfo.Location = new System.Drawing.Point(0, 258);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new System.Drawing.Size(524, 406);
            this.pnlInfo.TabIndex = 9;
            // 
            // lblArticleNumber
            // 
            this.lblArticleNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblArticleNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblArticleNumber.Location = new System.Drawing.Point(3, 3);
            this.lblArticleNumber.Name = "lblArticleNumber";
            this.lblArticleNumber.Size = new System.Drawing.Size(518, 23);
            this.lblArticleNumber.TabIndex = 3;
            // 
            // rtbDisplayName
            // 
            this.rtbDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rtbDisplayName.BackColor = System.Drawing.SystemColors.Control;
            this.rtbDisplayName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbDisplayName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbDisplayName.Location = new System.Drawing.Point(3, 35);
            this.rtbDisplayName.Name = "rtbDisplayName";
            this.rtbDisplayName.ReadOnly = true;
            this.rtbDisplayName.Size = new System.Drawing.Size(518, 32);
            this.rtbDisplayName.TabIndex = 4;
            this.rtbDisplayName.Text = "";
            // 
            // rtbSummary
            // 
            this.rtbSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rtbSummary.BackColor = System.Drawing.SystemColors.Control;
            this.rtbSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbSummary.Location = new System.Drawing.Point(4, 73);
            this.rtbSummary.Name = "rtbSummary";
            this.rtbSummary.ReadOnly = true;
            this.rtbSummary.Size = new System.Drawing.Size(518, 159);
            this.rtbSummary.TabIndex = 4;
            this.rtbSummary.Text = "";
            // 
            // rtbNote
            // 
            this.rtbNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rtbNote.BackColor = System.Drawing.SystemColors.Control;
            this.rtbNote.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbNote.Location = new System.Drawing.Point(3, 261);
            this.rtbNote.Name = "rtbNote";
            this.rtbNote.ReadOnly = true;
            this.rtbNote.Size = new System.Drawing.Size(518, 140);
            this.rtbNote.TabIndex = 4;
            this.rtbNote.Text = "";
            // 
            // lblNotesHeader
            // 
            this.lblNotesHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNotesHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNotesHeader.Location = new System.Drawing.Point(3, 235);
            this.lblNotesHeader.Name = "lblNotesHeader";
            this.lblNotesHeader.Size = new System.Drawing.Size(518, 23);
            this.lblNotesHeader.TabIndex = 6;
            this.lblNotesHeader.Text = "Notes";
            // 
            // FrmArticleSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(887, 688);
            this.Controls.Add(this.obhpCatalogueInfo);
            this.Controls.Add(this.obhpSearch);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmArticleSearch";
            this.Text = "Article Search";
            this.obhpSearch.ResumeLayout(false);
            this.obhpSearch.PerformLayout();
            this.obhpCatalogueInfo.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlPicture.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picCatalogueImage)).EndInit();
            this.pnlInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
