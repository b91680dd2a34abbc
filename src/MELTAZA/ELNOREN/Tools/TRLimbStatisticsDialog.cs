/*
 * Specializes the limb statistics dialog with a tr image, display layout and level settings. The
 * constructor runs after the base constructor and calls InitTranslationMap, InitializeComponent,
 * the AmputationType assignment, SetupDisplay, SetupLimbSettingsParams and InitCI, in that order.
 * Each override calls its base version first and then writes its own values, so anything set here
 * replaces what the base set. The parameterless constructor passes a null blob.
 */
namespace MELTAZA.ELNOREN.Tools
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Reflection;

	using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;
	
	/// <summary>
	/// Displays TR limb statistics
	/// </summary>
	public class TRLimbStatisticsDialog : LimbStatisticsDialog
	{
		#region Constructors (1)
		
		/// <summary>
		/// Default constructor for the designer
		/// </summary>
		public TRLimbStatisticsDialog() : this(null) {}
		/// <summary>
		/// Constructs a form directly from a blob object
		/// </summary>
		/// <param name="blob"> Data blob that stores calibration information</param>
		public TRLimbStatisticsDialog(MELTAZA.ELNOREN.Data.IDataAccessible blob) : base(blob)
		{
			InitTranslationMap();
			InitializeComponent();
            AmputationType = "tr";
			SetupDisplay();
			SetupLimbSettingsParams();
			InitCI();
		}
		#endregion
		
		#region Functions (9) 

		#region protected override void InitTranslationMap ()
		protected override void InitTranslationMap()
		{
			base.InitTranslationMap();
			// Reflection lists the public fields reported for the nested TextFields type, and each
			// field name becomes a translationMap key with the value 0.
			Type fieldsType = typeof(TRLimbStatisticsDialog.TextFields);
			FieldInfo[] fieldsInfo = fieldsType.GetFields();
			foreach (FieldInfo fld in fieldsInfo)
			{
				try
				{
					// Any exception from Add is swallowed, so one name that fails to add does not
					// stop the loop.
					translationMap.Add(fld.Name, 0);
				}
				catch {}
			}
			// Runs only after every field name has been offered to the map.
			PresetTranslationMap();
		}
		#endregion
		
		#region protected override void PresetTranslationMap ()
		protected override void PresetTranslationMap()
		{
			base.PresetTranslationMap ();
		}
		#endregion
	
		#region public override void TranslateUI ()
		public override void TranslateUI()
		{
			// Translation is skipped entirely while no translator is set.
			if (translator != null)
				base.TranslateUI();
		}
		#endregion
		
		#region protected override void InitCI ()
		protected override void InitCI()
		{
			base.InitCI();
		}
		#endregion
		
		#region protected override void SetupDisplay ()
		protected override void SetupDisplay()
		{
			base.SetupDisplay ();
			if (DisplaySettings != null)
			{
				// The image comes from an embedded resource prefixed with the executing assembly's
				// name; an assembly named MyApp would give MyApp.tr_limb.png.
				Stream imgStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".tr_limb.png");

				Image img = new Bitmap(imgStream);
				DisplaySettings.LimbDisplaySettings.LimbImage = img;
				// These four layout values match the ones in the tf and tt dialogs; only the image
				// differs.
				DisplaySettings.LimbDisplaySettings.ZeroPos = 92;
				DisplaySettings.LimbDisplaySettings.ZeroSpan = 40;
				DisplaySettings.LimbDisplaySettings.MaxLenPos = 287;
				DisplaySettings.LimbDisplaySettings.LimbAxis = 55;
			}
		}
		#endregion
		
		#region protected override void SetupLimbSettingsParams ()
		protected override void SetupLimbSettingsParams()
		{
			base.SetupLimbSettingsParams();
			if (LimbStatsSettings != null)
			{
				// Unlike the tf and tt dialogs, this one also sets the frequency bounds:
				// LevelFrequencyInMM starts at 15, at the lower end of the 15 to 30 range.
				LimbStatsSettings.LevelFrequencyInMM = 15;
				LimbStatsSettings.LevelFrequencyInMMMin = 15;
				LimbStatsSettings.LevelFrequencyInMMMax = 30;
				// The distal offset of 19 equals the tt dialog's value when THMode is on, and the
				// proximal landmark is the only one of the three dialogs that uses
				// kSurgicalProximal.
				LimbStatsSettings.DistalLandmarkOffset = 19;
				LimbStatsSettings.ProximalLandmarkOffset = 30;
                LimbStatsSettings.DistalLandmark = Landmark.DISTAL_POINT;
                LimbStatsSettings.ProximalLandmark = Landmark.kSurgicalProximal;
			}
		}
		#endregion
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new  System.ComponentModel.Container();

			this.Name = "TRLimbStatisticsDialog";
			this.Text = "TR Limb Statistics";
		}
		#endregion
		
		#region protected override void Dispose( bool disposing )
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only when disposing is true, before the base
			// releases its own resources.
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#endregion

		#region Components
		IContainer components = null;
		#endregion

		#region Nested Classes (1)
		public class TextFields : LimbStatisticsDialog.TextFields
		{
			#region Private Constructors (1)

			private TextFields() {}
			#endregion

		}
		#endregion
	}
}
