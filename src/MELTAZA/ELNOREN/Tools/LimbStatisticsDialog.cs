/*
 * Shows an abstract Windows Forms dialog that compares limb measurements of the current job with
 * one chosen historical job, drawn side by side in two LimbStatisticsDisplay controls. Initialize
 * runs on Load. It binds the current blob and a filtered list of historical blobs, then asks both
 * LimbStatistics objects to update. CollectLimbStatistics switches the GeoModeller to the matching
 * model and measures length, volume and per-level AP, ML and circumference. Both statistics share
 * one LimbStatisticsParams and both displays share one LimbStatisticsDisplayInfo, so a frequency
 * or text change reaches both sides. Each DataChanged reruns SetupUI; Copy fills the clipboard,
 * and Print stores values on the current blob before raising PrintLimbStatistics.
 */
using System;

namespace MELTAZA.ELNOREN.Tools
{
//------------ LimbStatisticsDialog ------------
	public abstract class LimbStatisticsDialog : System.Windows.Forms.Form
	{	

		// Defines the IDs of all texts needed for the dialog
		public class TextFields 
		{
			/// <summary>
			/// Each constant's value equals its field name, and InitTranslationMap reads these
			/// field names by reflection as translation-map keys, so a new constant here becomes a
			/// key automatically.
			/// </summary>
			public const string Close = "Close";
			public const string Copy = "Copy";
			public const string Print = "Print";
			public const string Current = "Current";
			public const string LimbStatistics = "LimbStatistics";
			public const string Length = "Length";
			public const string Select = "Select";
			public const string Original = "Original";
			public const string Volume = "Volume";
			public const string NoHistoricalJobs = "NoHistoricalJobs";
			public const string AP = "AP";
			public const string ML = "ML";

			/// <summary>
			/// The internal constructor keeps code outside the assembly from creating instances;
			/// the class is only a holder for constants.
			/// </summary>
			internal TextFields(){}
		}

		// The translator object
		protected MELTAZA.ELNOREN.Data.IOBTranslation translator = null;
		/// <summary>
		/// Shared model engine. CollectLimbStatistics switches its active model per side and
		/// restores the previous one before it returns.
		/// </summary>
		private MELTAZA.ELNOREN.Forms.Controls.GeoModeller geoModeller = null;
		// Translation Mapping
		protected System.Collections.Hashtable translationMap = new System.Collections.Hashtable();
		/// <summary>
		/// GeoModeller model name used for the current side; historical sides look their name up in
		/// ModelNamesList instead.
		/// </summary>
		private string currentModelName = null;
		private MELTAZA.ELNOREN.Data.IDataAccessible currentDataBlob = null;
		/// <summary>
		/// Holds only historical blobs that pass the filter in Initialize, and is bound as the
		/// combo box DataSource, so its order is the drop-down order.
		/// </summary>
		private System.Collections.ArrayList historicalDataBlobs = new System.Collections.ArrayList();

		// For printing
		private LimbStatistics_PrintEventHandler printLimbStatisticsHandler = null;

		/// <summary>
		/// Handlers are combined under a lock on the dialog, so concurrent subscribe and
		/// unsubscribe calls do not lose each other's delegates.
		/// </summary>
		public event LimbStatistics_PrintEventHandler PrintLimbStatistics
		{
			add
			{
				lock(this)
				{
					printLimbStatisticsHandler += value;
				}
			}
			remove
			{
				lock(this)
				{
					printLimbStatisticsHandler -= value;
				}
			}
		}


		/// <summary>
		/// Designer component container, released in Dispose.
		/// </summary>
		private System.ComponentModel.Container components = null;
		// UI objects
		protected System.Windows.Forms.Panel displayPanel;
		protected System.Windows.Forms.Panel separator;
		protected System.Windows.Forms.Label lblCurrentData;
		protected System.Windows.Forms.Button btnClose;
		protected System.Windows.Forms.Button btnCopy;
		protected System.Windows.Forms.Button btnPrint;
		protected MELTAZA.ELNOREN.Forms.Controls.BlobChooserComboBox cboLimbData;
		/// <summary>
		/// Maps a historical data blob to its GeoModeller model name. A blob without an entry is
		/// left out of the historical list.
		/// </summary>
		private System.Collections.Hashtable modelNamesList = null;
		/// <summary>
		/// Created lazily by SetSocketDataToolTip on first use.
		/// </summary>
		private System.Windows.Forms.ToolTip tooltipSocketData;
		private LimbStatisticsDisplay currLimbStatsDisplay, histLimbStatsDisplay;
		/// <summary>
		/// Compared length for the historical side. Its bounds are reset by CollectLimbStatistics,
		/// and its value is written back to HistoricalLimbStats.LimbLength.
		/// </summary>
		private System.Windows.Forms.NumericUpDown nudHistLength;
		/// <summary>
		/// Its text shows the rounded measured historical length; clicking it puts that length back
		/// into nudHistLength.
		/// </summary>
		private System.Windows.Forms.Button btnOriginalHistLength;
		// Level Frequency calculation
		private System.Windows.Forms.NumericUpDown nudLevelFrequencyChooser;
		// Data doings
		private LimbStatistics currentLimbStats = null;
		/// <summary>
		/// Both LimbStatistics objects are built with the same LimbStatisticsParams instance, so
		/// settings such as LevelFrequencyInMM apply to both.
		/// </summary>
		private LimbStatistics historicalLimbStats = null;
		// Display settings and manager
		private LimbStatisticsDisplayInfo displaySettings = null;
		private LimbStatisticsParams limbStatsSettings = null;
		// Amputation Types
		private string amputationType = string.Empty;

		#region Properties ----------------------

		public MELTAZA.ELNOREN.Data.IDataAccessible CurrentDataBlob
		{
			get{ return currentDataBlob; }
			set{ currentDataBlob = value; }
		}
		public MELTAZA.ELNOREN.Forms.Controls.GeoModeller GM
		{
			get{ return geoModeller; }
			set{ geoModeller = value; }
		}
		public string CurrentModelName
		{
			get{ return currentModelName; }
			set{ currentModelName = value; }
		}
		/// <summary>
		/// Read-only reference to the same list the combo box is bound to; Initialize clears and
		/// refills it in place.
		/// </summary>
		internal System.Collections.ArrayList HistoricalDataBlobs
		{
			get{ return historicalDataBlobs; }
		}
		public System.Collections.Hashtable ModelNamesList
		{
			get{ return modelNamesList; }
			set{ modelNamesList = value; }
		}
		internal LimbStatisticsDisplay CurrLimbStatsDisplay
		{
			get{ return currLimbStatsDisplay; }
		}
		internal LimbStatisticsDisplay HistLimbStatsDisplay
		{
			get{ return histLimbStatsDisplay; }
		}
		internal LimbStatistics CurrentLimbStats
		{
			get{ return currentLimbStats; }
		}
		internal LimbStatistics HistoricalLimbStats
		{
			get{ return historicalLimbStats; }
		}
		internal LimbStatisticsDisplayInfo DisplaySettings
		{
			get{ return displaySettings; }
		}
		internal LimbStatisticsParams LimbStatsSettings
		{
			get{ return limbStatsSettings; }
		}
		public string AmputationType
		{
			get{ return amputationType; }
			set{ amputationType = value; }
		}

		#endregion

		#region Methods -------------------------

		/// <summary>
		/// InitializeComponent must run first because the display controls and numeric controls it
		/// creates are used by the following lines.
		/// </summary>
		protected LimbStatisticsDialog()
		{
			//
			// required for Windows Form Designer support
			//
			InitializeComponent();

			// One display settings object is shared by both displays, so TranslateUI and
			// SetupDisplay change the current and historical sides together.
			displaySettings = new LimbStatisticsDisplayInfo();
			CurrLimbStatsDisplay.DisplaySettings = DisplaySettings;
			HistLimbStatsDisplay.DisplaySettings = DisplaySettings;

			limbStatsSettings = new LimbStatisticsParams();
			currentLimbStats = new LimbStatistics(LimbStatsType.Current, limbStatsSettings);
			historicalLimbStats = new LimbStatistics(LimbStatsType.Historical, limbStatsSettings);
			// Both statistics report changes to the same handler, which reruns SetupUI for either
			// side.
			currentLimbStats.DataChanged += new DataChangedEvent(this.limbStats_DataChanged);
			historicalLimbStats.DataChanged += new DataChangedEvent(this.limbStats_DataChanged);
			CurrLimbStatsDisplay.LimbStats = CurrentLimbStats;
			HistLimbStatsDisplay.LimbStats = historicalLimbStats;

			// Starts the frequency chooser at the configured maximum. Setting Value raises
			// ValueChanged when the value changes, and that handler writes the value back into
			// LevelFrequencyInMM.
			nudLevelFrequencyChooser.Value = (decimal)LimbStatsSettings.LevelFrequencyInMMMax;
		}
		public LimbStatisticsDialog(MELTAZA.ELNOREN.Data.IDataAccessible datablob) : this()
		{
			CurrentDataBlob = datablob;
		}
		
		/// <summary>
		/// A null translator is stored but leaves the UI texts unchanged.
		/// </summary>
		public void SetTranslator(MELTAZA.ELNOREN.Data.IOBTranslation aTranslator)
		{	
			translator = aTranslator;
			if(translator != null)
				TranslateUI();
		}

		/// <summary>
		/// Adds every public field of TextFields as a key with translation ID 0. Hashtable.Add
		/// throws on an existing key, and the empty catch makes a repeated call leave existing IDs
		/// untouched.
		/// </summary>
		protected virtual void InitTranslationMap()
		{
			System.Type textfieldsType = typeof(TextFields);
			System.Reflection.FieldInfo[] textFieldsConstants = textfieldsType.GetFields();
			foreach(System.Reflection.FieldInfo field in textFieldsConstants)
			{
				try
				{
					translationMap.Add(field.Name, 0);
				}
				catch{}
			}
		}
		/// <summary>
		/// Assigns IDs only to keys already in the map. AP and ML get no ID here and keep 0 from
		/// InitTranslationMap.
		/// </summary>
		protected virtual void PresetTranslationMap()
		{
			SetTranslationID("Close", 60001);
			SetTranslationID("Copy", 60002);
			SetTranslationID("Print", 60003);
			SetTranslationID("Current", 60004);
			SetTranslationID("LimbStatistics", 60005);
			SetTranslationID("Length", 60006);
			SetTranslationID("Select", 60007);
			SetTranslationID("Original", 60008);
			SetTranslationID("Volume", 60009);
			SetTranslationID("NoHistoricalJobs", 60010);
		}
		/// <summary>
		/// Returns false and changes nothing for a text ID not in the map, so unknown IDs cannot be
		/// added through this method.
		/// </summary>
		public bool SetTranslationID(string textID, int translationID)
		{
			if(translationMap.ContainsKey(textID))
			{
				translationMap[textID] = translationID;
				return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Returns 0 both for unknown keys and for keys that never received an ID.
		/// </summary>
		public int GetTranslationID(string textID)
		{
			if(translationMap.ContainsKey(textID))
				return (int) translationMap[textID];
			else
				return 0;
		}
		/// <summary>
		/// Returns an empty string when there is no translator or the key is unknown; callers such
		/// as LimbStatisticsTitle treat an empty result as untranslated.
		/// </summary>
		public string GetTranslation(string textID)
		{
			if((translator != null) && translationMap.ContainsKey(textID))
				return translator.GetTranslation((int)(translationMap[textID]));
			else
				return string.Empty;
		}
		/// <summary>
		/// The window title: its translation, or without a translator the designer's English title.
		/// </summary>
		private string LimbStatisticsTitle
		{
			get
			{
				string title = GetTranslation(TextFields.LimbStatistics);
				return title.Length > 0 ? title : "Limb Statistics";
			}
		}
		/// <summary>
		/// Writes translated texts into the shared display settings and buttons, then redraws both
		/// displays so the new labels are painted. The window title is built separately in
		/// Initialize.
		/// </summary>
		public virtual void TranslateUI()
		{
			if(translator != null)
			{
				DisplaySettings.StatsDisplaySettings.LengthText = GetTranslation(TextFields.Length);
				DisplaySettings.StatsDisplaySettings.OriginalText = GetTranslation(TextFields.Original);
				DisplaySettings.VolumeDisplaySettings.VolumeText = GetTranslation(TextFields.Volume);

				btnPrint.Text = GetTranslation(TextFields.Print);
				btnCopy.Text = GetTranslation(TextFields.Copy);
				btnClose.Text = GetTranslation(TextFields.Close);

				CurrLimbStatsDisplay.UpdateDisplay();
				HistLimbStatsDisplay.UpdateDisplay();
			}
		}
		/// <summary>
		/// Applies the shared background color and standard font to the form and its main controls.
		/// </summary>
		protected virtual void InitCI()
		{
			this.BackColor = MELTAZA.CI.OBColor.SilverGray50;
			lblCurrentData.Font = MELTAZA.CI.OBFont.Standard;
			cboLimbData.Font = MELTAZA.CI.OBFont.Standard;
			btnClose.Font = MELTAZA.CI.OBFont.Standard;
			btnCopy.Font = MELTAZA.CI.OBFont.Standard;
			btnPrint.Font = MELTAZA.CI.OBFont.Standard;
		}

		/// <summary>
		/// Resets both sides and rebuilds them from CurrentDataBlob. ModelNamesList must be
		/// assigned before this runs whenever the current blob has historical jobs, because each
		/// one is looked up there.
		/// </summary>
		public virtual void Initialize()
		{
			cboLimbData.Items.Clear();
			cboLimbData.Text = string.Empty;
			CurrentLimbStats.Clear();
			HistoricalLimbStats.Clear();

			//Update the drop downs with current date
			if(CurrentDataBlob!=null)
			{
				// Only the current statistics get a blob here; the historical one is set after the
				// filtered list is built.
				currentLimbStats.DataBlob = CurrentDataBlob;

				// add the text of the currently open data blob
				System.DateTime currentJobDate = (System.DateTime)CurrentDataBlob.GetParentValue( MELTAZA.ELNOREN.Data.ParentDataLevel.Array, "DateCreated", DBUtilities.MinDate);
				// A creation date at or below DBUtilities.MinDate counts as absent: the label is
				// emptied and the title carries no blob summary.
				if(currentJobDate > DBUtilities.MinDate)
				{
					lblCurrentData.Text = currentJobDate.ToShortDateString() + " " +
										  currentJobDate.ToShortTimeString();
					this.Text = LimbStatisticsTitle + " - " + CurrentDataBlob.SummaryString;
				}
				else
				{
					lblCurrentData.Text = "";
					this.Text = LimbStatisticsTitle;
				}
			}

			// Cleared in place, since the combo box may still be bound to this list from an
			// earlier call.
			HistoricalDataBlobs.Clear();
			if(CurrentDataBlob != null && CurrentDataBlob.HistoricalJobBlobs != null && CurrentDataBlob.HistoricalJobBlobs.Count > 0)
			{
				// Get all the data blobs that have socket design enabled
				foreach(MELTAZA.ELNOREN.Data.IDataAccessible histDB in CurrentDataBlob.HistoricalJobBlobs)
				{
					// Only add datablobs that also have a model associated with them.
					if(modelNamesList[histDB]!=null && 
						((bool)histDB.GetJobValue("SocketDesignEnabled", false)))
					{
						// A blob is kept only when it has a model name and its job value
						// SocketDesignEnabled is true, with false as the default when missing.
						HistoricalDataBlobs.Add(histDB);
					}
				}
			}

			// With no usable history, the combo shows the translated NoHistoricalJobs text and is
			// disabled, and the historical side gets no blob.
			if(HistoricalDataBlobs.Count == 0)
			{
				cboLimbData.Text = GetTranslation("NoHistoricalJobs");
				cboLimbData.Enabled = false;
				historicalLimbStats.DataBlob = null;
			}
			else
			{
				// DisplayMember must be set before DataSource so items are listed by their
				// SummaryString.
				cboLimbData.DisplayMember = "SummaryString";
				cboLimbData.DataSource = HistoricalDataBlobs;
				// Binding a non-empty list selects its first item, so the historical side starts
				// with the first filtered blob.
				HistoricalLimbStats.DataBlob = (MELTAZA.ELNOREN.Data.IDataAccessible)cboLimbData.SelectedItem;
			}

			// Both sides are updated last, after their blobs are set; each update can raise
			// DataChanged and so rerun SetupUI.
			CurrentLimbStats.UpdateData();
			HistoricalLimbStats.UpdateData();
		}

		/// <summary>
		/// Fills the shared display settings with fixed pixel sizes, colors and fonts. The negative
		/// offsets place the statistics columns above and below a reference point in the display.
		/// </summary>
		protected virtual void SetupDisplay()
		{
			if(DisplaySettings != null)
			{
				// Limb Display Settings
				DisplaySettings.LimbDisplaySettings.DisplayHeight = 300;

				// Level Line Display Settings
				DisplaySettings.LevelLineDisplaySettings.DefColor = MELTAZA.CI.OBColor.White;
				DisplaySettings.LevelLineDisplaySettings.SelColor = MELTAZA.CI.OBColor.OrangeDark;
				DisplaySettings.LevelLineDisplaySettings.DefTextColor = MELTAZA.CI.OBColor.White;
				DisplaySettings.LevelLineDisplaySettings.SelTextColor = MELTAZA.CI.OBColor.OrangeDark;
				DisplaySettings.LevelLineDisplaySettings.StatsTextFont = MELTAZA.CI.OBFont.Standard;
				DisplaySettings.LevelLineDisplaySettings.LevelTextFont = MELTAZA.CI.OBFont.Standard;
				DisplaySettings.LevelLineDisplaySettings.DefLineWidth = 1;
				DisplaySettings.LevelLineDisplaySettings.SelLineWidth = 2;
				DisplaySettings.LevelLineDisplaySettings.LineStatsGap = 4;
				DisplaySettings.LevelLineDisplaySettings.LineEdgeGap = 1;
				DisplaySettings.LevelLineDisplaySettings.LineLabelGap = 10;

				// Statistics Display Settings
				DisplaySettings.StatsDisplaySettings.LabelFont = MELTAZA.CI.OBFont.Standard;
				DisplaySettings.StatsDisplaySettings.APColumnColor = MELTAZA.CI.OBColor.SilverGray75;
				DisplaySettings.StatsDisplaySettings.MLColumnColor = MELTAZA.CI.OBColor.SilverGray75;
				DisplaySettings.StatsDisplaySettings.CircColumnColor = MELTAZA.CI.OBColor.SilverGray75;
				DisplaySettings.StatsDisplaySettings.LabelColor = MELTAZA.CI.OBColor.Black;
				DisplaySettings.StatsDisplaySettings.DisabledLabelColor = MELTAZA.CI.OBColor.SilverGreyDark;
				DisplaySettings.StatsDisplaySettings.ColumnWidth = 34;
				DisplaySettings.StatsDisplaySettings.ColumnRadius = 12;
				DisplaySettings.StatsDisplaySettings.ColumnDistance = 6;
				DisplaySettings.StatsDisplaySettings.TopOffset = -64;
				DisplaySettings.StatsDisplaySettings.BottomOffset = -50;
				DisplaySettings.StatsDisplaySettings.LengthControlWidth = 38;
				DisplaySettings.StatsDisplaySettings.LengthControlHeight = 18;

				// Volume Display Settings
				DisplaySettings.VolumeDisplaySettings.LabelFont = MELTAZA.CI.OBFont.Standard;
				DisplaySettings.VolumeDisplaySettings.LabelFontColor = MELTAZA.CI.OBColor.Black;
				DisplaySettings.VolumeDisplaySettings.DisabledFontColor = MELTAZA.CI.OBColor.SilverGreyDark;
				DisplaySettings.VolumeDisplaySettings.ValueFont = MELTAZA.CI.OBFont.StandardBold;
				DisplaySettings.VolumeDisplaySettings.ValueFontColor = MELTAZA.CI.OBColor.White;
				DisplaySettings.VolumeDisplaySettings.VolumeColor = MELTAZA.CI.OBColor.SilverGray75;
				DisplaySettings.VolumeDisplaySettings.VolumeHeight = 48;
			}
		}
		// Collect the various values for the Limb Statistics that we require
		protected virtual void SetupLimbSettingsParams()
		{
			if(LimbStatsSettings != null)
			{
				// Points the shared params' collector at CollectLimbStatistics, so both statistics
				// objects gather their data through this dialog and its GeoModeller.
				LimbStatsSettings.StatsCollector = new LimbStatsCollector(this.CollectLimbStatistics);
				// Frequency starts at 50 mm inside the 15 to 50 mm range used by the frequency
				// chooser.
				LimbStatsSettings.LevelFrequencyInMM = 50;
				LimbStatsSettings.LevelFrequencyInMMMin = 15;
				LimbStatsSettings.LevelFrequencyInMMMax = 50;
				// DisplayValidLevelFrequencies uses this to raise the minimum frequency so the
				// longest limb needs no more levels than this count.
				LimbStatsSettings.MaximumNumberOfLevels = 10;
				LimbStatsSettings.DistalLandmarkOffset = 0;
				LimbStatsSettings.ProximalLandmarkOffset = 0;
				LimbStatsSettings.DistalLandmark = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark.MostDistalPoint;
			}
		}
		/// <summary>
		/// Returns false, with GM.Active untouched, for a null or invalid input. Otherwise it
		/// selects the side's model, measures, and restores the previously active model before
		/// returning true. GM must be set before any call.
		/// </summary>
		internal virtual bool CollectLimbStatistics(LimbStatistics limbStats)
		{
			string currentActiveModel = GM.Active;
			if(limbStats == null || limbStats.DataBlob == null)
				return false;
			// Check if the limb data is valid
			if(!LimbStatisticsTools.CheckLimbDataValidity(limbStats.DataBlob))
				return false;
			// Set up the GeoModeller model
			if(limbStats.Type == LimbStatsType.Historical)
				GM.Active = (string) ModelNamesList[limbStats.DataBlob];
			else
				GM.Active = CurrentModelName;
			// Determine the distal and proximal landmark points if unset
			if(limbStats.DistalLandmarkPoint == null && limbStats.ProximalLandmarkPoint == null)
			{
				// Landmarks are queried only when both points are null, which makes the first
				// measurement also set LimbLength to the measured length; later calls keep a
				// length the user changed.
				limbStats.DistalLandmarkPoint = GM.LandmarkEnquireXYZ(LimbStatsSettings.DistalLandmark);
				limbStats.ProximalLandmarkPoint = GM.LandmarkEnquireXYZ(LimbStatsSettings.ProximalLandmark);
				limbStats.LimbLength = limbStats.MeasuredLimbLength;
			}
			// Set Reference Length
			if(limbStats.Type == LimbStatsType.Current)
			{
				// The current side's length becomes the reference length for both sides, so the
				// historical bounds below are relative to the current limb.
				CurrentLimbStats.RefLength = limbStats.LimbLength;
				HistoricalLimbStats.RefLength = limbStats.LimbLength;
			}
			// Change the bounds of stump scaling control
			if(limbStats.Type == LimbStatsType.Historical)
			{
				// Bounds always include the measured length ±20 mm and the reference length.
				// Example: measured 250 and reference 230 give a range of 230 to 270.
				nudHistLength.Minimum = (decimal)(Math.Min(limbStats.MeasuredLimbLength - 20.0, limbStats.RefLength));
				nudHistLength.Maximum = (decimal)(Math.Max(limbStats.RefLength, limbStats.MeasuredLimbLength + 20.0));
			}
			double vol = 0;
			// Volume is taken distally from the z of the distal landmark plus LimbLength, so a
			// changed compared length changes the volume.
			GM.VolumeDistally(limbStats.DistalLandmarkPoint.z + limbStats.LimbLength, ref vol);
			limbStats.LimbVolume = vol;
			// Gather the rest of the limb statistical data
			int stepCount = (int)(Math.Ceiling((limbStats.LimbLength - LimbStatsSettings.DistalLandmarkOffset
										- LimbStatsSettings.ProximalLandmarkOffset) / LimbStatsSettings.LevelFrequencyInMM));
			// Old levels are dropped first so a recomputation never appends to stale rows.
			limbStats.LimbLevelStats.Clear();
			for(int i = 0; i < stepCount; i++)
			{
				LevelStatistics levelStats = new LevelStatistics();
				// Levels step down from the proximal end. In the example above they lie at distal
				// z plus 230, 180, 130, 80 and 30.
				double lev = limbStats.DistalLandmarkPoint.z + limbStats.LimbLength- 
											LimbStatsSettings.ProximalLandmarkOffset - (double)i*(double)LimbStatsSettings.LevelFrequencyInMM;
				// A level closer to the distal landmark than DistalLandmarkOffset is still added,
				// but as a LevelStatistics left with its default values.
				if((lev - limbStats.DistalLandmarkPoint.z) >= LimbStatsSettings.DistalLandmarkOffset)
				{
					MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.SectionMeasurements dim = GM.EnquireDimensionsAtZ(lev);
					levelStats.Level = lev;
					// AP and ML are absolute differences of the section's opposite extents, and
					// circumference is used as given; all three are rounded with Math.Round's
					// default round-half-to-even.
					levelStats.APStatistic = Math.Round(Math.Abs(dim.sil.a - dim.sil.p));
					levelStats.MLStatistic = Math.Round(Math.Abs(dim.sil.m - dim.sil.l));
					levelStats.CircStatistic = Math.Round(dim.circ);
				}
				limbStats.LimbLevelStats.Add(levelStats);
			}
			GM.Active = currentActiveModel;
			return true;
		}
		/// <summary>
		/// Writes every value the printout needs into the current blob's print values, after
		/// clearing old ones. CurrentDataBlob must be non-null.
		/// </summary>
		protected virtual void PrepareForPrinting()
		{
			int[,] hl = null, cl = null;

			// Clear previous print information
			CurrentDataBlob.ClearPrintValues();
			
			CurrentDataBlob.SetPrintValue("PrintLimbStatisticsOnly", true);
			CurrentDataBlob.SetPrintValue("JobType", AmputationType);
			CurrentDataBlob.SetPrintValue("CurrentJobReferenceAndDate", null);
			CurrentDataBlob.SetPrintValue("HistoricalJobReferenceAndDate", null);
			CurrentDataBlob.SetPrintValue("HistoricalBlobSummaryString", 
					HistoricalLimbStats.DataBlob != null ? HistoricalLimbStats.DataBlob.SummaryString : string.Empty);

			// Current job statistics
			if(CurrentLimbStats.Valid && CurrentLimbStats.LimbLevelStats.Count > 0)
			{
				// One row per level with columns: distance, AP, ML, circumference. The measurement
				// arrays are stored only for a valid side with levels, so after ClearPrintValues
				// an invalid side has no array.
				cl = new int[CurrentLimbStats.LimbLevelStats.Count, 4];
				int index = 0;
				foreach(LevelStatistics currLevel in CurrentLimbStats.LimbLevelStats)
				{
					// Distance is LimbLength minus the level z. With the distal landmark at z 0
					// and a length of 230, levels 230, 180 and 130 become 0, 50 and 100.
					cl[index, 0] = Convert.ToInt32(CurrentLimbStats.LimbLength - currLevel.Level);
					cl[index, 1] = Convert.ToInt32(currLevel.APStatistic);
					cl[index, 2] = Convert.ToInt32(currLevel.MLStatistic);
					cl[index, 3] = Convert.ToInt32(currLevel.CircStatistic);
					index++;
				}
				CurrentDataBlob.SetPrintValue("CurrentStumpMeasurements", cl);
			}
			// Historical job statistics
			if(HistoricalLimbStats.Valid && HistoricalLimbStats.LimbLevelStats.Count > 0)
			{
				hl = new int[HistoricalLimbStats.LimbLevelStats.Count, 4];
				int index = 0;
				foreach(LevelStatistics histLevel in HistoricalLimbStats.LimbLevelStats)
				{
					hl[index, 0] = Convert.ToInt32(HistoricalLimbStats.LimbLength - histLevel.Level);
					hl[index, 1] = Convert.ToInt32(histLevel.APStatistic);
					hl[index, 2] = Convert.ToInt32(histLevel.MLStatistic);
					hl[index, 3] = Convert.ToInt32(histLevel.CircStatistic);
					index++;
				}
				CurrentDataBlob.SetPrintValue("HistoricalStumpMeasurements", hl);
			}

			// Prepare the printable limb statistics data
			CurrentDataBlob.SetPrintValue("CurrentStumpLength", 
											(double)CurrentLimbStats.MeasuredLimbLength);
			CurrentDataBlob.SetPrintValue("CurrentStumpVolume", 
											Math.Round((double)CurrentLimbStats.LimbVolume));
			if(HistoricalLimbStats.Valid)
			{
				CurrentDataBlob.SetPrintValue("HistoricalStumpLength", 
												(double)HistoricalLimbStats.MeasuredLimbLength);
				// LimbLength can differ from MeasuredLimbLength after the user changes
				// nudHistLength, so both are printed.
				CurrentDataBlob.SetPrintValue("HistoricalComparedStumpLength", 
												(double)HistoricalLimbStats.LimbLength);
				CurrentDataBlob.SetPrintValue("HistoricalStumpVolume", 
												Math.Round((double)HistoricalLimbStats.LimbVolume));
			}
		}
		/// <summary>
		/// Sets the smallest allowed frequency so the longest limb gets at most
		/// MaximumNumberOfLevels levels. Above LevelFrequencyInMMMin it is moved to a multiple of 5
		/// plus 5: IEEERemainder subtracts the distance to the nearest multiple. Example: 400 mm
		/// over 9 gaps is 44.4, nearest multiple 45, result 50. For 200 mm, 22.2 becomes 25.
		/// </summary>
		protected virtual void DisplayValidLevelFrequencies()
		{
			// Level Frequency Chooser
			double lvl_freq = 0;
			double longest_limb_length = Math.Max(currentLimbStats.LimbLength, historicalLimbStats.LimbLength);
			if(longest_limb_length > 0)
			{
				lvl_freq = (longest_limb_length - LimbStatsSettings.ProximalLandmarkOffset - 
					LimbStatsSettings.DistalLandmarkOffset) / (LimbStatsSettings.MaximumNumberOfLevels - 1);
				if(lvl_freq < LimbStatsSettings.LevelFrequencyInMMMin)
					lvl_freq = LimbStatsSettings.LevelFrequencyInMMMin;
				else
					lvl_freq = lvl_freq - Math.IEEERemainder(lvl_freq, 5.0) + 5.0;
			}
			else// defaults to the maximum
				lvl_freq = LimbStatsSettings.LevelFrequencyInMMMax;
			// Set the bounds for the frequency chooser
			if(nudLevelFrequencyChooser.Value < (decimal)lvl_freq)
				nudLevelFrequencyChooser.Value = (decimal)lvl_freq;
			nudLevelFrequencyChooser.Maximum = (decimal)LimbStatsSettings.LevelFrequencyInMMMax;
			nudLevelFrequencyChooser.Minimum = (decimal)lvl_freq;
			nudLevelFrequencyChooser.DecimalPlaces = 0;
			// Scale 1 makes this 5.0, a step of 5 mm that matches the multiples of 5 computed
			// above.
			nudLevelFrequencyChooser.Increment = new decimal(50, 0, 0, false, 1);
		}
		private void SetSocketDataToolTip()
		{
			if(tooltipSocketData == null)
			{
				tooltipSocketData = new System.Windows.Forms.ToolTip();
				tooltipSocketData.AutoPopDelay = 5000;
				tooltipSocketData.InitialDelay = 100;
				tooltipSocketData.ReshowDelay = 500;
				tooltipSocketData.ShowAlways = true;
			}
			// The tooltip repeats the combo text, so a summary too long for the 140-pixel box can
			// still be read.
			tooltipSocketData.SetToolTip(cboLimbData, cboLimbData.Text);
		}
		/// <summary>
		/// Places the historical length controls relative to the historical display and syncs their
		/// state with HistoricalLimbStats. It then recomputes the frequency bounds, and it runs
		/// after every DataChanged.
		/// </summary>
		protected virtual void SetupUI()
		{
			// Stump length scaling
			if(HistoricalLimbStats != null)
			{
				if(DisplaySettings != null)
				{
					// Setup the scaling controls
					nudHistLength.Top = HistLimbStatsDisplay.Top + 
						DisplaySettings.StatsDisplaySettings.LengthControlTop;
					nudHistLength.Left = HistLimbStatsDisplay.Left + 
						DisplaySettings.StatsDisplaySettings.LengthControlLeft;
					nudHistLength.Width = DisplaySettings.StatsDisplaySettings.LengthControlWidth;
					nudHistLength.Height = DisplaySettings.StatsDisplaySettings.LengthControlHeight;
					btnOriginalHistLength.Top = nudHistLength.Top + nudHistLength.Height + 4;
					btnOriginalHistLength.Left = nudHistLength.Left; 
					btnOriginalHistLength.Width = nudHistLength.Width;
					btnOriginalHistLength.Height = 20;
					if(HistoricalLimbStats.Valid)
					{
						nudHistLength.Enabled = true;
						// Stays within the bounds set in CollectLimbStatistics, which always
						// include the measured and reference lengths; a changed value raises
						// ValueChanged and recomputes the historical side.
						nudHistLength.Value = (decimal)HistoricalLimbStats.LimbLength;
						btnOriginalHistLength.Text = Convert.ToInt32(HistoricalLimbStats.MeasuredLimbLength).ToString();
					}
					else
					{
						nudHistLength.Enabled = false;
						btnOriginalHistLength.Text = "0";
					}
					nudHistLength.Visible = btnOriginalHistLength.Visible = true;
					// Enabled state is set once more for both controls together, so the button
					// follows validity as the numeric box does.
					nudHistLength.Enabled = btnOriginalHistLength.Enabled = HistoricalLimbStats.Valid;
				}
				else
				{
					nudHistLength.Visible = false;
					btnOriginalHistLength.Visible = false;
				}
			}
			else
			{
				nudHistLength.Visible = false;
				btnOriginalHistLength.Visible = false;
			}
			// Display valid frequency ranges
			DisplayValidLevelFrequencies();
		}
		protected virtual void LimbStatisticsDialog_Load(object sender, System.EventArgs e)
		{
			Initialize();
		}
		/// <summary>
		/// Builds a plain-text summary: title, current summary, length and volume, then the
		/// historical summary and, if valid, its length and volume. CurrentDataBlob must be
		/// non-null. Lengths and volumes are rounded by Convert.ToInt32.
		/// </summary>
		private void btnCopy_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.DataObject copiedData = new System.Windows.Forms.DataObject();
			string copiedText = GetTranslation("LimbStatistics") + "\n";
			copiedText += "-------------------------------" + "\n";
			
			System.DateTime currentJobDate = (System.DateTime)CurrentDataBlob.GetParentValue( MELTAZA.ELNOREN.Data.ParentDataLevel.Array, "DateCreated", DBUtilities.MinDate);
			// The same MinDate test as Initialize decides whether the current summary line is
			// written or left blank.
			if(currentJobDate > DBUtilities.MinDate)
				copiedText += CurrentLimbStats.DataBlob.SummaryString + "\n";
			else
				copiedText += "\n";
			copiedText += GetTranslation("Length") + " : " + Convert.ToInt32(CurrentLimbStats.LimbLength).ToString() + "\n";
			copiedText += GetTranslation("Volume") + " : " + Convert.ToInt32(CurrentLimbStats.LimbVolume).ToString() + "\n";
			copiedText += "-------------------------------" + "\n";
			copiedText += ((HistoricalLimbStats.DataBlob != null) ? HistoricalLimbStats.DataBlob.SummaryString : string.Empty) + "\n";
			if(HistoricalLimbStats.Valid)
			{
				copiedText += GetTranslation("Length") + " : " + Convert.ToInt32(HistoricalLimbStats.LimbLength).ToString() + "\n";
				copiedText += GetTranslation("Volume") + " : " + Convert.ToInt32(HistoricalLimbStats.LimbVolume).ToString() + "\n";
				copiedText += "-------------------------------" + "\n";
			}

			// With autoConvert true, the text can be read back in other compatible text formats as
			// well.
			copiedData.SetData(System.Windows.Forms.DataFormats.Text, true, copiedText);    
			System.Windows.Forms.Clipboard.SetDataObject(copiedData);
		}

		/// <summary>
		/// Print values must be written before the event is raised, because handlers receive the
		/// same blob and read them from it.
		/// </summary>
		private void btnPrint_Click(object sender, System.EventArgs e)
		{
			SuspendLayout();
			PrepareForPrinting();
			OnPrintLimbStatistics();
			ResumeLayout();
		}
		protected virtual void OnPrintLimbStatistics()
		{
			if(printLimbStatisticsHandler != null)
				printLimbStatisticsHandler(this, new LimbStatistics_PrintEventArgs(CurrentDataBlob));
		}

		/// <summary>
		/// Clears the historical side and assigns the chosen blob. A valid blob is recomputed, and
		/// an invalid one only refreshes the UI so the length controls show the cleared state.
		/// </summary>
		protected virtual void cboLimbData_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Cursor = System.Windows.Forms.Cursors.WaitCursor;
			MELTAZA.ELNOREN.Forms.Controls.BlobChooserComboBox c = (MELTAZA.ELNOREN.Forms.Controls.BlobChooserComboBox) sender;
			if(c.SelectedItem != null)
			{
				HistoricalLimbStats.Clear();
				HistoricalLimbStats.DataBlob = (MELTAZA.ELNOREN.Data.IDataAccessible) c.SelectedItem;

				if(LimbStatisticsTools.CheckLimbDataValidity(HistoricalLimbStats.DataBlob))
					HistoricalLimbStats.UpdateData();
				else
					SetupUI();
			}
			SetSocketDataToolTip();
			Cursor = System.Windows.Forms.Cursors.Default;
		}
		private void limbStats_DataChanged()
		{
			SetupUI();
		}
		/// <summary>
		/// Any change, by the user or by code such as SetupUI and btnOriginalHistLength_Click,
		/// recomputes the historical side with the new compared length.
		/// </summary>
		private void nudHistLength_ValueChanged(object sender, System.EventArgs e)
		{
			HistoricalLimbStats.LimbLength = Convert.ToDouble(nudHistLength.Value);
			HistoricalLimbStats.UpdateData();
		}
		/// <summary>
		/// Writes the frequency into the shared params and recomputes the current side, and the
		/// historical side only when its blob passes the validity check.
		/// </summary>
		private void nudLevelFrequencyChooser_ValueChanged(object sender, System.EventArgs e)
		{
			LimbStatsSettings.LevelFrequencyInMM = (double)((System.Windows.Forms.NumericUpDown)sender).Value;
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			CurrentLimbStats.UpdateData();
			if(LimbStatisticsTools.CheckLimbDataValidity(HistoricalLimbStats.DataBlob))
				HistoricalLimbStats.UpdateData();
			Cursor = System.Windows.Forms.Cursors.Default;
		}
		private void btnOriginalHistLength_Click(object sender, System.EventArgs e)
		{
			SuspendLayout();
			if(HistoricalLimbStats != null)
				nudHistLength.Value = (decimal)Convert.ToInt32(HistoricalLimbStats.MeasuredLimbLength);
			ResumeLayout();
		}
		private void cboLimbData_MouseEnter(object sender, System.EventArgs e)
		{
			SetSocketDataToolTip();
		}
		private void LimbStatisticsDialog_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so the form sees Escape before the focused control does.
			if(e.KeyData == System.Windows.Forms.Keys.Escape)
				Close();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the controls. The two displays share displayPanel side by side, and the length
		/// controls start at 0,0 until SetupUI moves them. Close returns DialogResult.OK and is
		/// also the AcceptButton, so Enter closes the dialog.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnCopy = new System.Windows.Forms.Button();
			this.btnPrint = new System.Windows.Forms.Button();
			this.lblCurrentData = new System.Windows.Forms.Label();
			this.cboLimbData = new MELTAZA.ELNOREN.Forms.Controls.BlobChooserComboBox();
			this.btnOriginalHistLength = new System.Windows.Forms.Button();
			this.nudHistLength = new System.Windows.Forms.NumericUpDown();
			this.nudLevelFrequencyChooser = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.nudHistLength)).BeginInit();
			this.separator = new System.Windows.Forms.Panel();
			this.displayPanel = new System.Windows.Forms.Panel();
			this.currLimbStatsDisplay = new LimbStatisticsDisplay();
			this.histLimbStatsDisplay = new LimbStatisticsDisplay();
			this.SuspendLayout();
			// 
			// separator
			// 
			this.separator.Name = "separator";
			this.separator.Location = new System.Drawing.Point(10, 424);
			this.separator.Size = new System.Drawing.Size(444, 1);
			this.separator.BackColor = System.Drawing.Color.White;
			this.separator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.separator.Visible = true;
			// 
			// btnClose
			// 
			this.btnClose.Name = "btnClose";
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnClose.Location = new System.Drawing.Point(358, 438);
			this.btnClose.Size = new System.Drawing.Size(96, 24);
			this.btnClose.Text = "Close";
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Visible = true;
			// 
			// btnCopy
			// 
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCopy.Location = new System.Drawing.Point(230, 438);
			this.btnCopy.Size = new System.Drawing.Size(96, 24);
			this.btnCopy.Text = "Copy";
			this.btnCopy.Visible = true;
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnPrint.Location = new System.Drawing.Point(128, 438);
			this.btnPrint.Size = new System.Drawing.Size(96, 24);
			this.btnPrint.Text = "Print";
			this.btnPrint.Visible = true;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// lblCurrentData
			// 
			this.lblCurrentData.Name = "lblCurrentData";
			this.lblCurrentData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCurrentData.Location = new System.Drawing.Point(10, 10);
			this.lblCurrentData.Size = new System.Drawing.Size(140, 23);
			this.lblCurrentData.Text = "";
			this.lblCurrentData.Visible = true;
			// 
			// cboLimbData
			// 
			this.cboLimbData.Name = "cboLimbData";
			this.cboLimbData.Location = new System.Drawing.Point(314, 10);
			this.cboLimbData.Size = new System.Drawing.Size(140, 23);
			this.cboLimbData.Visible = true;
			this.cboLimbData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLimbData.MouseEnter += new System.EventHandler(this.cboLimbData_MouseEnter);
			this.cboLimbData.SelectedIndexChanged += new System.EventHandler(this.cboLimbData_SelectedIndexChanged);
			// 
			// nudHistLength
			// 
			this.nudHistLength.Name = "nudHistLength";
			this.nudHistLength.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.nudHistLength.Font = new System.Drawing.Font("Arial", 8F);
			this.nudHistLength.Location = new System.Drawing.Point(0, 0);
			this.nudHistLength.Size = new System.Drawing.Size(38, 18);
			this.nudHistLength.Maximum = new decimal(new int[] {999, 0, 0, 0});
			this.nudHistLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudHistLength.Visible = true;
			this.nudHistLength.ValueChanged += new System.EventHandler(this.nudHistLength_ValueChanged);
			// 
			// nudLevelFrequencyChooser
			// 
			this.nudLevelFrequencyChooser.Name = "nudLevelFrequencyChooser";
			this.nudLevelFrequencyChooser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.nudLevelFrequencyChooser.Font = new System.Drawing.Font("Arial", 8F);
			this.nudLevelFrequencyChooser.Location = new System.Drawing.Point(210, 338);
			this.nudLevelFrequencyChooser.Size = new System.Drawing.Size(38, 18);
			this.nudLevelFrequencyChooser.Maximum = new decimal(new int[] {999, 0, 0, 0});
			this.nudLevelFrequencyChooser.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudLevelFrequencyChooser.Visible = true;
			this.nudLevelFrequencyChooser.ValueChanged += new System.EventHandler(this.nudLevelFrequencyChooser_ValueChanged);
			// 
			// btnOriginalHistLength
			// 
			this.btnOriginalHistLength.Name = "btnOriginalHistLength";
			this.btnOriginalHistLength.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOriginalHistLength.Font = new System.Drawing.Font("Arial", 8F);
			this.btnOriginalHistLength.Location = new System.Drawing.Point(0, 0);
			this.btnOriginalHistLength.Size = new System.Drawing.Size(38, 20);
			this.btnOriginalHistLength.Text = "0";
			this.btnOriginalHistLength.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnOriginalHistLength.Visible = true;
			this.btnOriginalHistLength.Click += new System.EventHandler(this.btnOriginalHistLength_Click);
			// 
			// currLimbStatsDisplay
			// 
			this.currLimbStatsDisplay.Name = "currLimbStatsDisplay";
			this.currLimbStatsDisplay.Location = new System.Drawing.Point(0, 0);
			this.currLimbStatsDisplay.Size = new System.Drawing.Size(222, 400);
			this.currLimbStatsDisplay.Visible = true;
			this.currLimbStatsDisplay.Position = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left;
			// 
			// histLimbStatsDisplay
			// 
			this.histLimbStatsDisplay.Name = "histLimbStatsDisplay";
			this.histLimbStatsDisplay.Location = new System.Drawing.Point(222, 0);
			this.histLimbStatsDisplay.Size = new System.Drawing.Size(222, 400);
			this.histLimbStatsDisplay.Visible = true;
			this.histLimbStatsDisplay.Position = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.right;
			// 
			// displayPanel
			// 
			this.displayPanel.Name = "displayPanel";
			this.displayPanel.Location = new System.Drawing.Point(10, 10);
			this.displayPanel.Size = new System.Drawing.Size(444, 400);
			this.displayPanel.Visible = true;
			this.displayPanel.Controls.Add(this.currLimbStatsDisplay);
			this.displayPanel.Controls.Add(this.histLimbStatsDisplay);
			this.displayPanel.Controls.Add(this.nudHistLength);
			this.displayPanel.Controls.Add(this.btnOriginalHistLength);
			this.currLimbStatsDisplay.SendToBack();
			this.histLimbStatsDisplay.SendToBack();
			// 
			// LimbStatisticsDialog
			// 
			this.Name = "LimbStatisticsDialog";
			this.Text = "Limb Statistics";
			this.ClientSize = new System.Drawing.Size(464, 474);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.KeyPreview = true;
			this.Load += new System.EventHandler(this.LimbStatisticsDialog_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(LimbStatisticsDialog_KeyDown);
			this.Controls.Add(this.displayPanel);
			this.Controls.Add(this.separator);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnCopy);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.lblCurrentData);
			this.Controls.Add(this.cboLimbData);
			this.Controls.Add(this.nudLevelFrequencyChooser);
			this.AcceptButton = this.btnClose;
			this.displayPanel.SendToBack();
			((System.ComponentModel.ISupportInitialize)(this.nudHistLength)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
	}
}
