/*
 * Specializes the limb statistics dialog with a tt image, display layout and level settings, plus
 * a THMode switch. The constructor runs after the base constructor and calls InitTranslationMap,
 * InitializeComponent, the AmputationType assignment, SetupDisplay, SetupLimbSettingsParams and
 * InitCI, in that order. Each override calls its base version first and then writes its own
 * values. Setting THMode later reruns only SetupLimbSettingsParams, so the level settings change
 * while the display setup stays as it was.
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
	/// Displays TT limb statistics
	/// </summary>
	public class TTLimbStatisticsDialog : LimbStatisticsDialog
	{
		#region Private Fields (1)

		/// <summary>
		/// Chooses the distal offset that SetupLimbSettingsParams writes: 19 when true and 49 when
		/// false, which is the starting state.
		/// </summary>
		private bool thMode = false;

		#endregion Private Fields 

		#region Constructors (1) 

		/// <summary>
		/// Default constructor for the designer
		/// </summary>
		public TTLimbStatisticsDialog() : this(null) {}
		/// <summary>
		/// Constructs a form directly from a blob object
		/// </summary>
		/// <param name="blob"> Data blob that stores calibration information</param>
		public TTLimbStatisticsDialog(MELTAZA.ELNOREN.Data.IDataAccessible blob) : base(blob)
		{
			InitTranslationMap();
			InitializeComponent();
            AmputationType = "tt";
			SetupDisplay();
			SetupLimbSettingsParams();
			InitCI();
		}
		#endregion Constructors 

		#region Properties (1) 

        public bool THMode
        {
            get
            {
                return thMode;
            }
            // Reapplying the settings right away means the distal offset follows the new mode
            // without rebuilding the dialog. The base settings step also runs again, so any
            // earlier manual edits to LimbStatsSettings are overwritten.
            set
            {
                thMode = value;
                SetupLimbSettingsParams();
            }
        }
		#endregion Properties 

		#region Functions (9) 

		#region protected override void InitTranslationMap ()
		protected override void InitTranslationMap()
		{
			base.InitTranslationMap();
			// Reflection lists the public fields reported for the nested TextFields type, and each
			// field name becomes a translationMap key with the value 0.
			Type fieldsType = typeof(TTLimbStatisticsDialog.TextFields);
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
				// name; an assembly named MyApp would give MyApp.tt_limb.png.
				Stream imgStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".tt_limb.png");

				Image img = new Bitmap(imgStream);
				DisplaySettings.LimbDisplaySettings.LimbImage = img;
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
				LimbStatsSettings.LevelFrequencyInMM = 50;
				// With THMode set to true the offset becomes 19; with it false it becomes 49, the
				// same value the tf dialog uses.
				if (thMode)
					LimbStatsSettings.DistalLandmarkOffset = 19;
				else
					LimbStatsSettings.DistalLandmarkOffset = 49;
				// The proximal offset is 0 here, while the tf and tr dialogs use 30.
				LimbStatsSettings.ProximalLandmarkOffset = 0;

                LimbStatsSettings.DistalLandmark = Landmark.DISTAL_POINT;
                LimbStatsSettings.ProximalLandmark = Landmark.MPT;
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

			this.Name = "TTLimbStatisticsDialog";
			this.Text = "TT Limb Statistics";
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
