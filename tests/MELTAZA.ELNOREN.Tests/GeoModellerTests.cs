using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;
using MELTAZA.ELNOREN.Tools;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The 3-D modeller stand-in: refused without a licence, and behind that check (started by the
	/// test-only entry) its answers on models whose answers are known, and a socket builder step.
	/// </summary>
	public class GeoModellerTests
	{
		#region Helpers
		private static string Code(GMError e)
		{
			return ((int)e).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>A modeller started behind the licence check, as only a test may.</summary>
		private static GeoModeller Started()
		{
			GeoModeller gm = new GeoModeller();
			typeof(GeoModeller).GetMethod("StartUnlicensedForTestsOnly", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gm, null);
			return gm;
		}

		/// <summary>
		/// Loads, as the active model "M", a round model of radius r0 at z 0 narrowing evenly to r1
		/// at z 100 (two sections of 360 points), with DISTAL_POINT at 0 and MPT at 80.
		/// </summary>
		private static GeoModeller RoundModel(double r0, double r1)
		{
			StringBuilder sb = new StringBuilder("# test model\nside Right\nlandmark DISTAL_POINT 0 0 0\nlandmark MPT 0 0 80\n");
			foreach (double[] zr in new double[][] { new double[] { 0, r0 }, new double[] { 100, r1 } })
			{
				sb.Append("section ").Append(zr[0].ToString(CultureInfo.InvariantCulture));
				for (int i = 0; i < 360; i++)
				{
					double t = i * Math.PI / 180;
					sb.Append(' ').Append((zr[1] * Math.Cos(t)).ToString("R", CultureInfo.InvariantCulture))
						.Append(' ').Append((zr[1] * Math.Sin(t)).ToString("R", CultureInfo.InvariantCulture));
				}
				sb.Append('\n');
			}
			string file = Path.Combine(Path.GetTempPath(), "GeoModellerTests-" + Guid.NewGuid().ToString("N") + ".ob3");
			File.WriteAllText(file, sb.ToString());
			GeoModeller gm = Started();
			gm.Create("M");
			gm.Active = "M";
			gm.OpenFile(FileOption.LoadNative, file);
			File.Delete(file);
			return gm;
		}
		#endregion

		#region Licence
		[Fact]
		public void Start_IsRefusedWithoutALicence_AndNothingWorksAfter()
		{
			GeoModeller gm = new GeoModeller();
			GeoModellerException e = Assert.Throws<GeoModellerException>(() => gm.Start(false, "MODELLER_PASSWORD"));
			Assert.Equal(Code(GMError.PASSWORD_INCORRECT), e.Message);
			Assert.Throws<GeoModellerException>(() => gm.Create("M"));

			// The program's own path: DeviceBuilder passes its password, and the refusal comes back
			// as a GeoModellerException whose message is the error code, as TTCompatibility reads it.
			TTSocketBuilder builder = new TTSocketBuilder();
			builder.GM = gm;
			e = Assert.Throws<GeoModellerException>(() => builder.StartGeoModeller(false));
			Assert.Equal(GMError.PASSWORD_INCORRECT, (GMError)Convert.ToInt32(e.Message));
		}
		#endregion

		#region Enquiries
		[Fact]
		public void Cylinder_LengthDimensionsVolumeAndBounds_AreComputedFromItsSections()
		{
			GeoModeller gm = RoundModel(50, 50);
			GeoModellerEnquire enquire = new GeoModellerEnquire();
			enquire.GeoModeller = gm;

			Assert.Equal(80, enquire.ZGapBetweenLandmarks(Landmark.MPT, Landmark.DISTAL_POINT), 6);

			SectionMeasurements sm = gm.EnquireDimensionsAtZ(30);
			Assert.Equal(2 * Math.PI * 50, sm.circ, 0.01);
			Assert.Equal(-50, sm.sil.p, 6);
			Assert.Equal(50, sm.sil.a, 6);
			Assert.Equal(50, sm.maxRadius, 6);
			double ap, ml;
			enquire.APML(30, out ap, out ml);
			Assert.Equal(100, ap, 6);
			Assert.Equal(100, ml, 6);
			Assert.Equal(0, gm.EnquireDimensionsAtZ(120).circ);

			// Volume below a height, in cm³: π r² h.
			double volume = 0;
			gm.VolumeDistally(40, ref volume);
			Assert.Equal(Math.PI * 50 * 50 * 40 / 1000, volume, 0.1);
			gm.VolumeDistally(500, ref volume);
			Assert.Equal(Math.PI * 50 * 50 * 100 / 1000, volume, 0.1);

			Vec3D min = new Vec3D(), max = new Vec3D();
			gm.EnquireModelBounds(min, max, false);
			Assert.Equal(new double[] { -50, -50, 0, 50, 50, 100 }, new double[] { min.x, min.y, min.z, max.x, max.y, max.z }, new Tolerance());

			GeoModellerException e = Assert.Throws<GeoModellerException>(() => gm.LandmarkEnquireXYZ(Landmark.EMPTY_PGDP));
			Assert.Equal(Code(GMError.RGM_ERR_GEOMODELLER_LANDMARK_MISSING), e.Message);
		}

		[Fact]
		public void Frustum_IsInterpolatedBetweenSections_AndChangesWithStretchAndScaling()
		{
			GeoModeller gm = RoundModel(50, 30);

			// Halfway up, the radius is 40; the volume below is π h (R² + R r + r²) / 3.
			Assert.Equal(2 * Math.PI * 40, gm.EnquireDimensionsAtZ(50).circ, 0.01);
			double volume = 0;
			gm.VolumeDistally(50, ref volume);
			Assert.Equal(Math.PI * 50 * (2500 + 2000 + 1600) / 3 / 1000, volume, 0.1);

			// Stretching DISTAL_POINT to MPT from 80 to 100 moves MPT and the top up by 20.
			gm.Stretch(StretchOption.ZSCALE_LMK_TO_LMK, BlendingOption.None, Landmark.DISTAL_POINT, Landmark.MPT, Landmark.Landmark0, Landmark.Landmark0, 100);
			Assert.Equal(100, gm.LandmarkEnquireXYZ(Landmark.MPT).z, 6);
			Vec3D min = new Vec3D(), max = new Vec3D();
			gm.EnquireModelBounds(min, max, false);
			Assert.Equal(120, max.z, 6);

			// A new circumference set at a level is met there.
			gm.ScaleAtLevelsClear();
			gm.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustViaNewCircum, 200, 0, Landmark.DISTAL_POINT);
			gm.ScaleAtLevelsDo(BlendingOption.LinearInterpolate);
			Assert.Equal(200, gm.EnquireDimensionsAtZ(0).circ, 6);
		}
		#endregion

		#region Socket builder
		[Fact]
		public void BodyPartAndDeviceCreate_LoadTheShippedModels_MirroredToTheAmputationSide()
		{
			GeoModeller gm = Started();
			TTSocketBuilderData data = new TTSocketBuilderData();
			data.amputationSide = Side.Left;
			data.referenceFile = "ptb.pkd";
			TTSocketBuilder builder = new TTSocketBuilder();
			builder.GM = gm;
			builder.Data = data;
			builder.FixedDataPath = ApplicationSettings.DataPath;
			builder.Initialise();

			builder.BodyPartReferenceAndWorkingCreate("TTReferenceStump.ob3");
			builder.DeviceReferenceAndWorkingCreate(false, 10, 10);
			Assert.Equal("", gm.Active);

			builder.WorkingBodyPartSetActive();
			Assert.Equal(Side.Left, gm.ShapeSide);
			GeoModellerEnquire enquire = new GeoModellerEnquire();
			enquire.GeoModeller = gm;
			Assert.Equal(130, enquire.ZGapBetweenLandmarks(Landmark.DISTAL_POINT, Landmark.MPT), 6);
			// On a left limb the medial side is +y: the flare top lies on the medial extreme.
			Vec3D flareTop = gm.LandmarkEnquireXYZ(Landmark.FLARE_TOP);
			Assert.True(flareTop.y > 0);
			Assert.Equal(flareTop.y, gm.EnquireDimensionsAtZ(flareTop.z).sil.m, 0.01);

			builder.WorkingDeviceSetActive();
			Assert.Equal(Side.Left, gm.ShapeSide);
			Assert.True(gm.EnquireDimensionsAtZ(100).circ > 0);

			// The modeller's own answer for a model file that is not there.
			gm.Active = DeviceBuilder.WorkingBodyPartName;
			GeoModellerException e = Assert.Throws<GeoModellerException>(() => gm.OpenFile(FileOption.LoadNative, Path.Combine(ApplicationSettings.DataPath, "None.ob3")));
			Assert.Equal(Code(GMError.NO_SUCH_FILE), e.Message);
		}
		#endregion

		[Fact]
		public void Overlay_SavedByThePhotoEditor_IsReadByTheModeller()
		{
			string overlay = null;
			using (OBImager imager = new OBImager())
			using (System.Drawing.Bitmap photo = new System.Drawing.Bitmap(200, 100))
			using (MemoryStream stream = new MemoryStream())
			{
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(photo))
				{
					g.Clear(System.Drawing.Color.White);
					g.FillRectangle(System.Drawing.Brushes.Black, 60, 20, 80, 60);
				}
				photo.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
				imager.Size = new System.Drawing.Size(400, 300);
				typeof(OBImager).GetMethod("StartForTest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(imager, null);
				imager.Create("Lateral");
				imager.Active = "Lateral";
				imager.LoadFromMemory(stream.ToArray());
				imager.FindContour(OBImager.FindContourOption.BasicContourDetection, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes.Landmark.GrossAreaRestrictionCentre, 50, 0.3, 20, 2, 10, 5000, 0);
				imager.SaveContourToString(ref overlay, 12.5);
			}
			using (GeoModeller gm = Started())
			{
				gm.OVCreate("Lateral");
				gm.OVActive = "Lateral";
				gm.OVReadString(OVReadStringOption.OVReadOneString, overlay, Landmark.NotApplicable, Landmark.NotApplicable, Landmark.NotApplicable, Landmark.NotApplicable, Landmark.NotApplicable);

				Assert.Equal(12.5, gm.OVGetCalibratedPixelsPerMMAt1000MM(), 6);
				Assert.InRange(gm.OVEnquireContourMin(Axis2D.X), 59, 61);
				Assert.InRange(gm.OVEnquireContourMin(Axis2D.Y), 19, 21);
			}
		}

		private class Tolerance : System.Collections.Generic.IEqualityComparer<double>
		{
			public bool Equals(double a, double b) { return Math.Abs(a - b) < 1e-6; }
			public int GetHashCode(double a) { return 0; }
		}
	}
}
