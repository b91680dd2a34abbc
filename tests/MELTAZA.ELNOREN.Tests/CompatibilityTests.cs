using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;
using MELTAZA.ELNOREN.Tools;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The TT job upgrades: each step on a job made for it, the chain to 5.2, the join to
	/// the job window, and the socket model built from a job's photos behind the modeller's
	/// licence check.
	/// </summary>
	public class CompatibilityTests : IDisposable
	{
		#region Fixture
		/// <summary>
		/// The upgrades run against a copy of the shipped sample catalogue with the price shifts
		/// these tests need (old article names that newer articles are equivalent to).
		/// </summary>
		private const string PriceShifts = @"
INSERT INTO ArticleProperty VALUES (102, 'equivalentTo', '1E19'), (6101, 'equivalentTo', 'OLD_VACUUM');
";
		private readonly string catalogue = "CompatibilityTests" + Guid.NewGuid().ToString("N");
		private readonly ApplicationSettings settings;
		private readonly List<string> files = new List<string>();

		public CompatibilityTests()
		{
			Directory.CreateDirectory(ApplicationSettings.DataPath);
			Write(catalogue + ".sql", File.ReadAllText(Path.Combine(ApplicationSettings.DataPath, "LLProstheticsConfig.sql")) + PriceShifts);
			Write(catalogue + ".config", "<settings><setting name=\"Language\" value=\"en\" /><setting name=\"OSDBName\" value=\"" + catalogue + "\" /></settings>");
			files.Add(Path.Combine(ApplicationSettings.DataPath, catalogue + ".db"));
			settings = new ApplicationSettings(typeof(Compatibility).Assembly.GetName(), catalogue + ".config");
			// The upgrades read CustomerVersionInfo.xml next to the program's assembly; the test
			// runner loads a shadow copy of it from elsewhere.
			string beside = Path.Combine(Path.GetDirectoryName(typeof(Compatibility).Assembly.Location), "CustomerVersionInfo.xml");
			if (!File.Exists(beside))
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CustomerVersionInfo.xml"), beside);
		}

		public void Dispose()
		{
			foreach (string file in files)
				File.Delete(file);
		}

		private void Write(string name, string text)
		{
			string path = Path.Combine(ApplicationSettings.DataPath, name);
			File.WriteAllText(path, text);
			files.Add(path);
		}

		/// <summary>Runs an upgrade as the host does.</summary>
		private T Upgrade<T>(IDataAccessible blob) where T : Compatibility, new()
		{
			T compatibility = new T();
			compatibility.JobBlob = blob;
			compatibility.OBRootPath = AppDomain.CurrentDomain.BaseDirectory;
			compatibility.CommonAppSettings = settings;
			compatibility.SetDatabaseDefaults("localhost", "", "");
			compatibility.UpdateBlob();
			return compatibility;
		}

		/// <summary>A blob as it comes from a file: no longer a new job.</summary>
		private static DataBlob Saved(DataBlob blob)
		{
			DataBlob saved = new DataBlob();
			saved.SetJobDataSet(blob.GetJobDataSet(SerialiseMode.All));
			return saved;
		}

		private static string Xml(DataBlob blob)
		{
			StringWriter writer = new StringWriter();
			blob.GetJobDataSet(SerialiseMode.All).WriteXml(writer);
			return writer.ToString();
		}

		/// <summary>
		/// A grey JPEG photo of 72 dpi, as a camera's photo says in its JFIF header (libgdiplus
		/// writes none, and the resampling keeps the photo's resolution).
		/// </summary>
		private static byte[] Photo(int width, int height)
		{
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(Color.Gray);
				MemoryStream stream = new MemoryStream();
				bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
				byte[] jpeg = stream.ToArray();
				Assert.Equal("JFIF", Encoding.ASCII.GetString(jpeg, 6, 4));
				jpeg[13] = 1;	// density in dots per inch
				jpeg[15] = 72;
				jpeg[17] = 72;
				return jpeg;
			}
		}

		/// <summary>
		/// An overlay in the pre-5 form: the FILE line, key lines (pixels per mm, the alignment
		/// tool), the contour, the marker groups (61 and 62 the scale beads, 8 TDE, 68 MPT) and an
		/// empty line group.
		/// </summary>
		private static string OldOverlay(int contourPoints, bool markers)
		{
			StringBuilder sb = new StringBuilder("1 FILE 100\n2 PIXELSPERMMAT1000MM 2.5\n3 ALIGNMENTTOOL 50 60 50 100 0\n0\n");
			for (int i = 1; i <= contourPoints; i++)
				sb.Append(i).Append(' ').Append(10 * i).Append(' ').Append(20 * i).Append('\n');
			sb.Append("0\n");
			if (markers)
				sb.Append("1 61 100 200\n2 62 100 475\n3 8 100 500\n4 68 100 300\n");
			return sb.Append("0\n0\n").ToString();
		}

		/// <summary>
		/// A TT job from before the upgrades: no data version, no owners, the side as a bool, the
		/// measurements in one string, the old component keys and two photos of 800×600 pixels.
		/// </summary>
		private static DataBlob LegacyJob()
		{
			DataBlob blob = new DataBlob();
			blob.SetJobValue("JobType", "TT", Category.Job, "Test");
			blob.SetJobValue("AmputationSide", true, Category.Job, "Test");
			blob.SetJobValue("PatientMeasurements", "-Version=1$#CalfCirc=35$.PatientWeight=80.5$#mobilitylevel=3$", Category.Job, "Test");
			blob.SetJobValue("Notes", "Check the fit", Category.Job, "Test");
			blob.SetJobValue("DistalLengthStretchUser", 12, Category.Job, "Test");
			blob.SetJobValue("comp_foot", "1E19", Category.Job, "Test");
			blob.SetJobValue("props_foot", "heel=10", Category.Job, "Test");
			blob.SetJobValue("comp_kneeJoint", "3R60", Category.Job, "Test");
			blob.SetJobValue("SocketStyle", "233", Category.Job, "Test");
			blob.SetJobValue("AnteriorImage", Photo(800, 600), Category.Job, "Test");
			blob.SetJobValue("AnteriorOverlay", OldOverlay(12, true), Category.Job, "Test");
			blob.SetJobValue("LateralImage", Photo(800, 600), Category.Job, "Test");
			blob.SetJobValue("LateralOverlay", OldOverlay(0, false), Category.Job, "Test");
			blob.SetJobValue("ProximalMLAdjustment", 4, Category.Job, "Test");
			return Saved(blob);
		}
		#endregion

		#region The steps
		[Fact]
		public void Upgrade5_0_MigratesALegacyJob()
		{
			DataBlob blob = LegacyJob();

			TTCompatibility5_0 upgrade = Upgrade<TTCompatibility5_0>(blob);

			Assert.Equal(CompatibilityStatus.JobUpdated, upgrade.UpdateStatus);
			Assert.Equal(5.0, blob.GetJobValue("DataVersion"));
			// Owners, side and measurements.
			Assert.Contains("TT Specification", blob.GetOwnersList().ToArray());
			Assert.Contains("TT Component Selection", blob.GetOwnersList().ToArray());
			Assert.Equal((int)Side.Right, blob.GetJobValue("AmputationSide"));
			Assert.Equal(35, blob.GetJobValue("CalfCirc"));
			Assert.Equal(80.5, blob.GetJobValue("PatientWeight"));
			Assert.Equal(3, blob.GetJobValue("PatientMobility"));
			Assert.False(blob.JobValueExists("PatientMeasurements"));
			// Renamed keys.
			Assert.Equal("Check the fit", blob.GetJobValue("JobNote"));
			Assert.False(blob.JobValueExists("Notes"));
			Assert.Equal(12, blob.GetJobValue("DistalLengthStretchAdjustment"));
			// The old foot 1E19 became its equivalent 1E20; each old component is a compatible component.
			IPackage foot = blob.GetPackage("CompatibleComponents", "Component0");
			Assert.Equal("1E20", blob.GetJobValue("ArticleName", null, foot));
			Assert.Equal("Feet", blob.GetJobValue("ComponentTypeName", null, foot));
			Assert.Equal("3R60", blob.GetJobValue("ArticleName", null, blob.GetPackage("CompatibleComponents", "Component1")));
			Assert.False(blob.JobValueExists("comp_foot"));
			Assert.False(blob.JobValueExists("props_foot"));
			// Photos resampled to 1600 pixels and their overlays rescaled (ratio 2), the proximal
			// alignment tool named and made 60 mm long (the scale beads, 110 mm apart, lie 550
			// pixels apart), the FILE line dropped.
			using (Image photo = Image.FromStream(new MemoryStream((byte[])blob.GetJobValue("AnteriorImage"))))
				Assert.Equal(new Size(1600, 1200), photo.Size);
			string overlay = (string)blob.GetJobValue("AnteriorOverlay");
			Assert.StartsWith("1 PIXELSPERMMAT1000MM 5\n2 ALIGNMENTTOOL Proximal 100 120 100 420 0\n", overlay);
			Assert.Contains("1 61 200 400\n", overlay);
			// The wizard resumes at the first marker of the lateral photo, a step the wizard has.
			Assert.Equal("WizardStepPlaceMarkerLateralDCP", blob.GetJobValue("WizardCurrentStepID"));
			Assert.Equal(false, blob.GetJobValue("WizardFinished"));
			Assert.Equal(true, blob.GetJobValue("SocketDesignEnabled"));
			// Carrying over the M/L adjustment needs a socket model; the modeller refuses to
			// start without a licence, so the adjustment is dropped.
			Assert.False(blob.JobValueExists("ProximalMLAdjustment"));
			Assert.False(blob.JobValueExists("ProximalMLRequired"));
		}

		/// <summary>
		/// A legacy job whose anterior photo was not stored and that has no lateral overlay: the
		/// anterior overlay keeps its scale, and the wizard resumes at the first marker missing on
		/// the anterior photo. A photo in an indexed format such as GIF is resampled too, and the
		/// rescaled numbers are written with a point on any machine.
		/// </summary>
		[Fact]
		public void Upgrade5_0_KeepsAnOverlayWithoutPhoto_AndWritesNumbersInvariantly()
		{
			DataBlob blob = LegacyJob();
			blob.DeleteJobValue("AnteriorImage");
			blob.SetJobValue("AnteriorOverlay", "1 FILE 100\n2 PIXELSPERMMAT1000MM 2.5\n3 ALIGNMENTTOOL 50 60 50 100 0\n0\n0\n1 61 100 200\n2 62 100 475\n0\n0\n", Category.Job, "Test");
			blob.DeleteJobValue("LateralOverlay");

			Upgrade<TTCompatibility5_0>(blob);

			Assert.StartsWith("1 PIXELSPERMMAT1000MM 2.5\n2 ALIGNMENTTOOL Proximal 50 60 50 210 0\n", (string)blob.GetJobValue("AnteriorOverlay"));
			Assert.Equal("WizardStepPlaceMarkerAnteriorTDE", blob.GetJobValue("WizardCurrentStepID"));

			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				blob = LegacyJob();
				using (Bitmap gif = new Bitmap(640, 480))
				{
					MemoryStream stream = new MemoryStream();
					gif.Save(stream, System.Drawing.Imaging.ImageFormat.Gif);
					blob.SetJobValue("AnteriorImage", stream.ToArray(), Category.Job, "Test");
				}
				Upgrade<TTCompatibility5_0>(blob);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
			Assert.StartsWith("1 PIXELSPERMMAT1000MM 6.25\n", (string)blob.GetJobValue("AnteriorOverlay"));
		}

		[Fact]
		public void ComponentSteps_MapOldComponentsToAssemblies_AndFlagObsoleteOnes()
		{
			// Old component strings become assemblies of the catalogue when the machine settings
			// ask for it (the program's own settings file).
			string config = Path.Combine(ApplicationSettings.DataPath, "MELTAZA.ELNOREN.config");
			string shipped = File.ReadAllText(config);
			DataBlob legacy = LegacyJob();
			legacy.SetJobValue("comp_foot", "1E10", Category.Job, "Test");
			try
			{
				File.WriteAllText(config, shipped.Replace("</settings>", "<setting name=\"ProcessArticlesIntoAssemblies\" value=\"true\" /></settings>"));
				Upgrade<TTCompatibility5_0>(legacy);
			}
			finally
			{
				File.WriteAllText(config, shipped);
			}
			IPackage components = legacy.GetPackage("Component Selection", "Components");
			Assert.Equal("F_STD", legacy.GetJobValue("Foot", null, components));
			Assert.Equal("K_STD", legacy.GetJobValue("Knee", null, components));
			Assert.False(legacy.JobValueExists("comp_foot"));

			// A 5.0 job saved with an older catalogue: its obsolete foot assembly is flagged, its
			// current knee is not, and the upgrade ends with a warning.
			DataBlob blob = new DataBlob();
			blob.SetJobValue("DataVersion", 5.0, Category.Job, "Test");
			blob.SetJobValue("OSDBVersion", "0001.0001", Category.Info, "Test", "DBConfig", "DBConfig");
			blob.SetJobValue("Foot", "F_OLD", Category.Job, "Test", components);
			blob.SetJobValue("Knee", "K_STD", Category.Job, "Test", components);
			blob = Saved(blob);

			LLComponentCompatibility upgrade = Upgrade<LLComponentCompatibility>(blob);

			Assert.Equal(CompatibilityStatus.Warning, upgrade.UpdateStatus);
			Assert.Equal("F_OLD", blob.GetJobValue("Foot", null, "Obsolete Components", "Obsolete"));
			Assert.Null(blob.GetJobValue("Knee", null, "Obsolete Components", "Obsolete"));
			Assert.Equal("F_OLD", blob.GetJobValue("Foot", null, components));
		}

		[Fact]
		public void Upgrade5_2_ChainsThrough5_0And5_1_AndLeavesA5_2JobAlone()
		{
			DataBlob blob = LegacyJob();

			TTCompatibility5_2 upgrade = Upgrade<TTCompatibility5_2>(blob);

			// 5.0's steps, 5.1's, then 5.2's socket style reductions (style 233: 7 and 9).
			Assert.Equal((int)Side.Right, blob.GetJobValue("AmputationSide"));
			Assert.Equal("1E20", blob.GetJobValue("ArticleName", null, blob.GetPackage("CompatibleComponents", "Component0")));
			Assert.Equal(true, blob.GetJobValue("CompatibilityDisableValveValidation"));
			Assert.Equal(7, blob.GetJobValue("DefaultProximalReductionPercentage"));
			Assert.Equal(9, blob.GetJobValue("DefaultDistalReductionPercentage"));
			Assert.Equal(5.2, blob.GetJobValue("DataVersion"));
			// The job carries no catalogue release, older than the customer's release.
			Assert.True(upgrade.MessageForCustomerGenerated);
			Assert.Contains("A newer version of TT Design is available", upgrade.MessageForCustomer);

			// Once at 5.2, nothing changes.
			DataBlob upgraded = Saved(blob);
			string before = Xml(upgraded);
			Assert.Equal(CompatibilityStatus.Successful, Upgrade<TTCompatibility5_2>(upgraded).UpdateStatus);
			Assert.Equal(before, Xml(upgraded));

			// A new job is only stamped with the version.
			DataBlob newJob = new DataBlob();
			Upgrade<TTCompatibility5_2>(newJob);
			Assert.Equal(5.2, newJob.GetJobValue("DataVersion"));
			Assert.False(newJob.JobValueExists("DefaultProximalReductionPercentage"));
		}
		#endregion

		#region The job window
		[Fact]
		public void NewAndOpenJob_StampANewJob_UpgradeAnOldOneWithTheNotice_ButNotOnceSaved()
		{
			string file = Path.Combine(Path.GetTempPath(), "CompatibilityTests-" + Guid.NewGuid().ToString("N") + ".job");
			try
			{
				// A new job is stamped with the current version, without a notice.
				using (JobWindow window = new JobWindow())
				{
					window.NewJob("TT");

					Assert.Equal(5.2, window.JobBlob.GetJobValue("DataVersion"));
					Assert.Null(window.CustomerNotice);
				}
				LegacyJob().Save(file);
				using (JobWindow window = new JobWindow())
				{
					window.OpenJob(file);

					Assert.Equal(5.2, window.JobBlob.GetJobValue("DataVersion"));
					Assert.Equal((int)Side.Right, window.JobBlob.GetJobValue("AmputationSide"));
					Assert.Contains("A newer version of TT Design is available", window.CustomerNotice);
					// 5.1's mark, to see whether an upgrade runs again.
					window.JobBlob.DeleteJobValue("CompatibilityDisableValveValidation");
					window.JobBlob.Save(file);
				}
				using (JobWindow window = new JobWindow())
				{
					window.OpenJob(file);

					Assert.Null(window.CustomerNotice);
					Assert.False(window.JobBlob.JobValueExists("CompatibilityDisableValveValidation"));
					Assert.Equal(5.2, window.JobBlob.GetJobValue("DataVersion"));
				}
			}
			finally
			{
				File.Delete(file);
			}
		}
		#endregion

		#region The socket model
		/// <summary>
		/// A photo overlay in the modeller's text form, 2 pixels per mm: the outline of a stump
		/// 60 mm wide a side at the top narrowing to 40 mm at the distal end 200 mm below, with
		/// the distal point, the mid patella tendon and the flare top marked.
		/// </summary>
		private static string Overlay()
		{
			StringBuilder contour = new StringBuilder("contour");
			for (int z = 200; z >= 0; z -= 10)
				contour.Append(' ').Append(2 * (100 - (40 + z / 10))).Append(' ').Append(2 * (200 - z));
			for (int z = 0; z <= 200; z += 10)
				contour.Append(' ').Append(2 * (100 + (40 + z / 10))).Append(' ').Append(2 * (200 - z));
			return "pixelsPerMM 2\ncalibratedPixelsPerMMAt1000MM 2\n" + contour + "\nmarker DISTAL_POINT 200 400\nmarker MPT 200 140\nmarker FLARE_TOP 200 90\n";
		}

		[Fact]
		public void SocketBuilder_BuildsTheStumpAndSocketFromTheJobsPhotos_BehindTheLicenceCheck()
		{
			// A 5.2 job with its side, socket style and photo overlays.
			DataBlob blob = new DataBlob();
			blob.SetJobValue("AmputationSide", (int)Side.Left, Category.Job, "Test");
			blob.SetJobValue("SocketStyle", "STYLE_TSWB", Category.Job, "Test");
			blob.SetJobValue("AnteriorOverlay", Overlay(), Category.Job, "Test");
			blob.SetJobValue("LateralOverlay", Overlay(), Category.Job, "Test");
			TTSocketBuilderData data = new TTSocketBuilderData();
			data.amputationSide = (Side)blob.GetJobValue("AmputationSide", Side.None);
			data.socketStyle = (string)blob.GetJobValue("SocketStyle");
			data.anteriorOverlay = (string)blob.GetJobValue("AnteriorOverlay");
			data.lateralOverlay = (string)blob.GetJobValue("LateralOverlay");
			PropertyValueCollection wanted = new PropertyValueCollection();
			wanted.Add("ReferenceFile");
			data.referenceFile = (string)new OSEngine("localhost", catalogue, "", "").performQuery("Lower Limb Prosthesis", "Socket Style", data.socketStyle, wanted)[0]["ReferenceFile"].getFirstValueOrDefault("");
			Assert.Equal("tswb.pkd", data.referenceFile);

			TTSocketBuilder builder = new TTSocketBuilder();
			builder.GM = new GeoModeller();
			builder.Data = data;
			// The program's FixedDataPath setting names the data folder beside it.
			string fixedData = new ApplicationSettings(typeof(Compatibility).Assembly.GetName()).GetMachineSetting("FixedDataPath");
			builder.FixedDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fixedData);
			builder.Initialise();
			// Without a licence the modeller refuses to start.
			GeoModellerException refused = Assert.Throws<GeoModellerException>(() => builder.StartGeoModeller(false));
			Assert.Equal(((int)GMError.PASSWORD_INCORRECT).ToString(), refused.Message);
			typeof(GeoModeller).GetMethod("StartUnlicensedForTestsOnly", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder.GM, null);

			builder.BodyPartReferenceAndWorkingCreate("TTReferenceStump.ob3");
			builder.DeviceReferenceAndWorkingCreate(false, 10, 10);
			builder.OverlaysInitialise();
			builder.StumpModelBuild();
			bool popliteal, medialFlare, medialFemoralCondyle, customPatches, posterior, anterior, medial, lateral;
			builder.SocketModelCreate(out popliteal, out medialFlare, out medialFemoralCondyle, out customPatches, out posterior, out anterior, out medial, out lateral);

			// The stump takes the photos' distal point to mid patella tendon length (130 mm).
			Assert.Equal(130, data.EasySelectStumpCalculatedMPTtoDE);
			Assert.True(data.EasySelectStumpCalculatedDistalCirc > 0);
			Assert.True(builder.GM.Exists(DeviceBuilder.WorkingDeviceName));
		}
		#endregion
	}
}
