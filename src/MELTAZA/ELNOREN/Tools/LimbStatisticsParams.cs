/*
 * Holds the settings and inputs for a limb statistics view as plain mutable property bags, plus an
 * event argument that carries a data object to a print handler. LimbStatisticsDisplayInfo creates
 * one settings object each for the limb image, the level lines, the per-level statistics and the
 * volume readout, and hands them out through read-only properties. LimbStatisticsParams gathers
 * the statistics collector, level spacing limits and the two landmarks with their offsets. No
 * setter checks or changes its value, so every range or consistency rule is left to the code that
 * fills and reads these objects.
 */
using System;
using MELTAZA.CI;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Event data for a print request: it carries the data object to be printed from the sender to
	/// the handler.
	/// </summary>
	public class LimbStatistics_PrintEventArgs : System.EventArgs
	{
		private Data.IDataAccessible dataBlob;

		/// <summary>
		/// The blob is stored as given, with no null check, and no setter exists, so handlers see
		/// exactly the reference passed here.
		/// </summary>
		public LimbStatistics_PrintEventArgs( Data.IDataAccessible blob )
		{
			dataBlob = blob;
		}
		public Data.IDataAccessible DataBlob
		{ 
			get 
			{
				return dataBlob; 
			} 
		}
	}

//========================
// LimbStatisticsparameters
//========================

	internal class LimbStatisticsDisplayInfo
	{
		private LimbDisplayInfo			limbDisplaySettings;
		private LevelLineDisplayInfo	levelLineDisplaySettings;
		private LevelStatsDisplayInfo	levelStatsDisplaySettings;
		private VolumeDisplayInfo		volumeDisplaySettings;

		/// <summary>
		/// All four settings objects are created here and their fields are never assigned again, so
		/// the getters always return the same instances. Callers change settings by mutating those
		/// instances, not by replacing them.
		/// </summary>
		public LimbStatisticsDisplayInfo()
		{
			limbDisplaySettings = new LimbDisplayInfo();
			levelLineDisplaySettings = new LevelLineDisplayInfo();
			levelStatsDisplaySettings = new LevelStatsDisplayInfo();
			volumeDisplaySettings = new VolumeDisplayInfo();
		}
		public LimbDisplayInfo LimbDisplaySettings { get { return limbDisplaySettings; } }
		public LevelLineDisplayInfo LevelLineDisplaySettings { get { return levelLineDisplaySettings; } }
		/// <summary>
		/// The property name drops the "Level" prefix that the field and type carry.
		/// </summary>
		public LevelStatsDisplayInfo StatsDisplaySettings { get { return levelStatsDisplaySettings; } }
		public VolumeDisplayInfo VolumeDisplaySettings { get { return volumeDisplaySettings; } }
	}

	/// <summary>
	/// Geometry for drawing the limb image. Apart from the 300 default display height, every value
	/// starts at zero or null until a caller sets it.
	/// </summary>
	internal class LimbDisplayInfo
	{
		private System.Drawing.Image limbImage;
		private System.Drawing.Rectangle boundingBox = new System.Drawing.Rectangle( 0, 0, 0, 0 );
		/// <summary>
		/// ZeroPos reads and writes xeroPos; zeroSpan and maxLenPos are reached only through their
		/// matching properties.
		/// </summary>
		private int xeroPos, zeroSpan, maxLenPos;
		private int limbAxis;
		/// <summary>
		/// Default height used until a caller assigns DisplayHeight; no lower or upper bound is
		/// enforced.
		/// </summary>
		private int displayHeight = 300;
		
		public LimbDisplayInfo()
		{
		}
		public System.Drawing.Image LimbImage { get { return limbImage; } set { limbImage = value; } }
		public int ZeroPos { get { return xeroPos; } set { xeroPos = value; } }
		public int ZeroSpan { get { return zeroSpan; } set { zeroSpan = value; } }
		public int MaxLenPos { get { return maxLenPos; } set { maxLenPos = value; } }
		public int LimbAxis { get { return limbAxis; } set { limbAxis = value; } }
		public int DisplayHeight { get { return displayHeight; } set { displayHeight = value; } }
	}

	/// <summary>
	/// Drawing styles for level lines, each with a default variant and a selected variant for
	/// color, text color and line width.
	/// </summary>
	internal class LevelLineDisplayInfo
	{
		private System.Drawing.Color defColor = OBColor.White;
		private System.Drawing.Color selColor = OBColor.OrangeDark;
		private System.Drawing.Font statsTextFont = OBFont.Standard;
		private System.Drawing.Font levelTextFont = OBFont.Standard;
		private System.Drawing.Color defTextColor = OBColor.White;
		private System.Drawing.Color selTextColor = OBColor.OrangeDark;
		/// <summary>
		/// A selected line is drawn 2 wide against 1 for an unselected one, unless a caller changes
		/// either value.
		/// </summary>
		private int defLineWidth = 1;
		private int selLineWidth = 2;
		/// <summary>
		/// The three gaps are exposed as LineStatsGap, LineEdgeGap and LineLabelGap; the property
		/// names differ from the field names.
		/// </summary>
		private int statsGap = 4;
		private int edgeGap = 2;
		private int labelGap = 10;

		public LevelLineDisplayInfo()
		{
		}

		public System.Drawing.Color DefColor { get { return defColor; } set { defColor = value; } }
		public System.Drawing.Color SelColor { get { return selColor; } set { selColor = value; } }
		public System.Drawing.Font LevelTextFont { get { return levelTextFont; } set { levelTextFont = value; } }
		public System.Drawing.Font StatsTextFont { get { return statsTextFont; } set { statsTextFont = value; } }
		public System.Drawing.Color DefTextColor { get { return defTextColor; } set { defTextColor = value; } }
		public System.Drawing.Color SelTextColor { get { return selTextColor; } set { selTextColor = value; } }
		public int DefLineWidth { get { return defLineWidth; } set { defLineWidth = value; } }
		public int SelLineWidth { get { return selLineWidth; } set { selLineWidth = value; } }
		public int LineStatsGap { get { return statsGap; } set { statsGap = value; } }
		public int LineEdgeGap { get { return edgeGap; } set { edgeGap = value; } }
		public int LineLabelGap { get { return labelGap; } set { labelGap = value; } }
	}

	/// <summary>
	/// Layout and labels for the per-level statistics columns and the length input control. The AP,
	/// ML and circumference columns share the same default color.
	/// </summary>
	internal class LevelStatsDisplayInfo
	{
		/// <summary>
		/// Top and left position of the length control start at zero and are meant to be set by a
		/// caller, while its width and height have defaults below.
		/// </summary>
		private int			lengthControlTop;
		private int			lengthControlLeft;

		private System.Drawing.Font labelFont = OBFont.Standard;
		private System.Drawing.Color apColumnColor = OBColor.SilverGray75;
		private System.Drawing.Color mlColumnColor = OBColor.SilverGray75;
		private System.Drawing.Color circColumnColor = OBColor.SilverGray75;
		private System.Drawing.Color labelColor = OBColor.Black;
		private System.Drawing.Color disabledLabelColor = OBColor.SilverGreyDark;
		/// <summary>
		/// Label texts are settable, so the displayed wording can be replaced at run time.
		/// </summary>
		private string apText = "AP", mlText = "ML", lengthText = "Length", originalText = "Original";
		private string mmText = "mm";
		/// <summary>
		/// Column size defaults: radius 10, width 30 and 5 between columns, all in the same
		/// unspecified units as the offsets.
		/// </summary>
		private int columnRadius = 10, columnWidth = 30, columnDistance = 5;
		/// <summary>
		/// Both offsets default to -60; they are signed, so negative values are expected here.
		/// </summary>
		private int topOffset = -60, bottomOffset = -60;
		private int lengthControlWidth = 38, lengthControlHeight = 18;
		
		public LevelStatsDisplayInfo()
		{
		}

		public System.Drawing.Font LabelFont { get { return labelFont; } set { labelFont = value; } }
		public System.Drawing.Color APColumnColor { get { return apColumnColor; } set { apColumnColor = value; } }
		public System.Drawing.Color MLColumnColor { get { return mlColumnColor; } set { mlColumnColor = value; } }
		public System.Drawing.Color CircColumnColor { get { return circColumnColor; } set { circColumnColor = value; } }
		public System.Drawing.Color LabelColor { get { return labelColor; } set { labelColor = value; } }
		public System.Drawing.Color DisabledLabelColor { get { return disabledLabelColor; } set { disabledLabelColor = value; } }
		public int ColumnWidth { get { return columnWidth; } set { columnWidth = value; } }
		public int ColumnRadius { get { return columnRadius; } set { columnRadius = value; } }
		public int ColumnDistance { get { return columnDistance; } set { columnDistance = value; } }
		public int TopOffset { get { return topOffset; } set { topOffset = value; } }
		public int BottomOffset { get { return bottomOffset; } set { bottomOffset = value; } }
		public string APText { get { return apText; } set { apText = value; } }
		public string MLText { get { return mlText; } set { mlText = value; } }
		public string LengthText { get { return lengthText; } set { lengthText = value; } }
		public string OriginalText { get { return originalText; } set { originalText = value; } }
		/// <summary>
		/// The unit text has only a getter, so "mm" cannot be changed, unlike the other label
		/// texts.
		/// </summary>
		public string MMText { get { return mmText; } }

		public int LengthControlTop { get { return lengthControlTop; } set { lengthControlTop = value; } }
		public int LengthControlLeft { get { return lengthControlLeft; } set { lengthControlLeft = value; } }
		public int LengthControlWidth { get { return lengthControlWidth; } set { lengthControlWidth = value; } }
		public int LengthControlHeight { get { return lengthControlHeight; } set { lengthControlHeight = value; } }
	}

	/// <summary>
	/// Settings for the volume readout, with separate colors for the label, a disabled label and
	/// the value text.
	/// </summary>
	internal class VolumeDisplayInfo
	{
		private System.Drawing.Font labelFont = OBFont.Standard;
		private System.Drawing.Color labelFontColor = OBColor.Black;
		private System.Drawing.Color disabledFontColor = OBColor.SilverGreyDark;
		private System.Drawing.Font valueFont = OBFont.Standard;
		private System.Drawing.Color valueFontColor = OBColor.White;
		private System.Drawing.Color volColor = OBColor.SilverGray75;
		/// <summary>
		/// Default height of the volume area, 48, exposed through VolumeHeight.
		/// </summary>
		private int volHeight = 48;

		private string volumeText = "Volume";

		public VolumeDisplayInfo()
		{
		}

		public System.Drawing.Font LabelFont { get { return labelFont; } set { labelFont = value; } }
		public System.Drawing.Color LabelFontColor { get { return labelFontColor; } set { labelFontColor = value; } }
		public System.Drawing.Color DisabledFontColor { get { return disabledFontColor; } set { disabledFontColor = value; } }
		public System.Drawing.Font ValueFont { get { return valueFont; } set { valueFont = value; } }
		public System.Drawing.Color ValueFontColor { get { return valueFontColor; } set { valueFontColor = value; } }
		public System.Drawing.Color VolumeColor { get { return volColor; } set { volColor = value; } }
		public int VolumeHeight { get { return volHeight; } set { volHeight = value; } }
		public string VolumeText { get { return volumeText; } set { volumeText = value; } }
	}

	/// <summary>
	/// Inputs for the statistics run. The empty constructor leaves the collector and both landmarks
	/// null and every number at zero, so callers must assign them before use.
	/// </summary>
	internal class LimbStatisticsParams
	{
		private LimbStatsCollector limbStatsCollector;
		/// <summary>
		/// No code here keeps LevelFrequencyInMM between LevelFrequencyInMMMin and
		/// LevelFrequencyInMMMax, nor checks that the minimum is not above the maximum.
		/// </summary>
		private double levelFrequencyInMM;
		private double levelFrequencyInMMMin;
		private double levelFrequencyInMMMax;
		/// <summary>
		/// Stored as given, with no check against zero or negative values.
		/// </summary>
		private int maximumNumberOfLevels;

		private Landmark distalLandmark;
		private Landmark proximalLandmark;
		/// <summary>
		/// Each offset pairs with its landmark of the same name, and the two are set independently
		/// of one another.
		/// </summary>
		private double distalLandmarkOffset;
		private double proximalLandmarkOffset;

		public LimbStatsCollector StatsCollector { get { return limbStatsCollector; } set { limbStatsCollector = value; } }
		public double LevelFrequencyInMM { get { return levelFrequencyInMM; } set { levelFrequencyInMM = value; } }
		public double LevelFrequencyInMMMin { get { return levelFrequencyInMMMin; } set { levelFrequencyInMMMin = value; } }
		public double LevelFrequencyInMMMax { get { return levelFrequencyInMMMax; } set { levelFrequencyInMMMax = value; } }
		public int MaximumNumberOfLevels { get { return maximumNumberOfLevels; } set { maximumNumberOfLevels = value; } }
		public double DistalLandmarkOffset { get { return distalLandmarkOffset; } set { distalLandmarkOffset = value; } }
		public double ProximalLandmarkOffset { get { return proximalLandmarkOffset; } set { proximalLandmarkOffset = value; } }

		public Landmark DistalLandmark { get { return distalLandmark; } set { distalLandmark = value; } }
		public Landmark ProximalLandmark { get { return proximalLandmark; } set { proximalLandmark = value; } }

		/// <summary>
		/// Values are filled in only through the property setters.
		/// </summary>
		public LimbStatisticsParams()
		{
		}
	}
}
