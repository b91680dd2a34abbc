using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;
using MELTAZA.ELNOREN.Tools;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The limb statistics dialogs: the statistics taken from a model whose answers are known, the
	/// choice of an earlier job with the invalid ones greyed, the print values, and the job
	/// window's Tools entry that sets a dialog up. The modeller is started behind its licence
	/// check, as only a test may.
	/// </summary>
	public class LimbStatisticsTests
	{
		#region Helpers
		private static GeoModeller Started()
		{
			GeoModeller gm = new GeoModeller();
			typeof(GeoModeller).GetMethod("StartUnlicensedForTestsOnly", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gm, null);
			return gm;
		}

		/// <summary>
		/// Adds a round model: radius r0 at z 0 widening evenly to r1 at z 200 (360 points a
		/// section), with DISTAL_POINT at 0 and MPT at mpt.
		/// </summary>
		private static void AddRoundModel(GeoModeller gm, string name, double r0, double r1, double mpt)
		{
			StringBuilder sb = new StringBuilder("side Right\nlandmark DISTAL_POINT 0 0 0\nlandmark MPT 0 0 " + mpt.ToString(CultureInfo.InvariantCulture) + "\n");
			foreach (double[] zr in new double[][] { new double[] { 0, r0 }, new double[] { 200, r1 } })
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
			string file = Path.Combine(Path.GetTempPath(), "LimbStatisticsTests-" + Guid.NewGuid().ToString("N") + ".ob3");
			File.WriteAllText(file, sb.ToString());
			gm.Create(name);
			string active = gm.Active;
			gm.Active = name;
			gm.OpenFile(FileOption.LoadNative, file);
			gm.Active = active;
			File.Delete(file);
		}

		private static DataBlob Job(string patient, string jobType, DateTime created)
		{
			DataBlob blob = new DataBlob();
			// Saved by a release past every upgrade: opening it runs none.
			blob.SetJobValue("DataVersion", 99.0, Category.Job, "test");
			blob.SetJobValue("JobType", jobType, Category.Job, "test");
			blob.SetJobValue("SocketDesignEnabled", true, Category.Job, "test");
			blob.SetParentValue(ParentDataLevel.Patient, "PatientName", patient);
			blob.SetParentValue(ParentDataLevel.Array, "DateCreated", created);
			return blob;
		}

		private static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		/// <summary>Shows the dialog, as its Load takes the statistics, and presses Print.</summary>
		private static LimbStatistics_PrintEventArgs ShowAndPrint(LimbStatisticsDialog dialog)
		{
			LimbStatistics_PrintEventArgs printed = null;
			dialog.PrintLimbStatistics += delegate(object sender, LimbStatistics_PrintEventArgs e) { printed = e; };
			dialog.Show();
			Application.DoEvents();
			Find<Button>(dialog, "btnPrint").PerformClick();
			return printed;
		}

		/// <summary>How many pixels of an item drawn by the chooser are mostly red.</summary>
		private static int RedPixels(BlobChooserComboBox chooser, int index)
		{
			using (Bitmap bitmap = new Bitmap(200, 20))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				DrawItemEventArgs e = new DrawItemEventArgs(g, new Font("Arial", 12F), new Rectangle(0, 0, 200, 20), index, DrawItemState.None, Color.Black, Color.White);
				typeof(BlobChooserComboBox).GetMethod("OnDrawItem", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(chooser, new object[] { e });
				int red = 0;
				for (int x = 0; x < bitmap.Width; x++)
					for (int y = 0; y < bitmap.Height; y++)
					{
						Color c = bitmap.GetPixel(x, y);
						if (c.R > 150 && c.G < 100 && c.B < 100)
							red++;
					}
				return red;
			}
		}
		#endregion

		#region Statistics
		[Fact]
		public void TTDialog_TakesLengthVolumeAndLevelsFromTheModel_AndWritesThemAsPrintValues()
		{
			using (GeoModeller gm = Started())
			{
				// A cone of radius 30 + z/10 with the MPT at 150: the limb is 150 long.
				AddRoundModel(gm, "Cone", 30, 50, 150);
				DataBlob current = Job("Ann", "TT", new DateTime(2021, 3, 1));
				using (TTLimbStatisticsDialog dialog = new TTLimbStatisticsDialog(current))
				{
					dialog.GM = gm;
					dialog.CurrentModelName = "Cone";
					dialog.ModelNamesList = new Hashtable();
					LimbStatistics_PrintEventArgs printed = ShowAndPrint(dialog);

					Assert.Same(current, printed.DataBlob);
					Assert.Equal(true, current.GetPrintValue("PrintLimbStatisticsOnly"));
					Assert.Equal("tt", current.GetPrintValue("JobType"));
					Assert.Equal(150.0, current.GetPrintValue("CurrentStumpLength"));
					// The volume below the MPT: a frustum of radii 30 and 45, 150 high (cm³).
					double volume = Math.PI * 150 * (30 * 30 + 30 * 45 + 45 * 45) / 3 / 1000;
					Assert.InRange((double)current.GetPrintValue("CurrentStumpVolume"), volume - 1, volume + 1);

					// The levels run down from the MPT, 50 mm apart, and stop 49 mm above the distal point.
					int[,] levels = (int[,])current.GetPrintValue("CurrentStumpMeasurements");
					Assert.Equal(3, levels.GetLength(0));
					for (int i = 0; i < levels.GetLength(0); i++)
					{
						Assert.Equal(50 * i, levels[i, 0]);
						double r = 30 + (150 - levels[i, 0]) / 10.0;
						Assert.Equal((int)Math.Round(2 * r), levels[i, 1]);
						Assert.Equal((int)Math.Round(2 * r), levels[i, 2]);
						Assert.InRange(levels[i, 3], 2 * Math.PI * r - 1, 2 * Math.PI * r + 1);
					}
					// Without a translator the window still has its title; the modeller is left as it was.
					Assert.StartsWith("Limb Statistics - Ann - TT", dialog.Text);
					Assert.Equal("", gm.Active);
					Assert.False(current.PrintValueExists("HistoricalStumpLength"));
				}
			}
		}
		#endregion

		#region Earlier jobs
		[Fact]
		public void HistoricalChoice_OffersEarlierJobsWithAModel_GreysTheInvalidOnes_AndComparesTheChosenOne()
		{
			using (GeoModeller gm = Started())
			{
				AddRoundModel(gm, "Now", 30, 50, 150);
				AddRoundModel(gm, "Then", 40, 40, 100);
				DataBlob current = Job("Ann", "TT", new DateTime(2021, 3, 1));
				DataBlob valid = Job("Ann", "TT", new DateTime(2019, 1, 1));
				DataBlob invalid = Job("Ann", "TT", new DateTime(2020, 1, 1));
				DataBlob noDesign = Job("Ann", "TT", new DateTime(2020, 6, 1));
				DataBlob noModel = Job("Ann", "TT", new DateTime(2020, 9, 1));
				// A socket circumference without its stump circumference makes a job's limb data invalid.
				invalid.SetJobValue("SocketCirc1", 300, Category.Job, "test");
				noDesign.SetJobValue("SocketDesignEnabled", false, Category.Job, "test");
				foreach (DataBlob blob in new DataBlob[] { valid, invalid })
					blob.SetJobValue("ISCtoDistalEnd", 300, Category.Job, "test");
				current.SetHistoricalJobBlobs(new ArrayList(new DataBlob[] { valid, invalid, noDesign, noModel }));
				Hashtable models = new Hashtable();
				models[valid] = "Then";
				models[invalid] = "Then";
				models[noDesign] = "Then";
				using (TTLimbStatisticsDialog dialog = new TTLimbStatisticsDialog(current))
				{
					dialog.GM = gm;
					dialog.CurrentModelName = "Now";
					dialog.ModelNamesList = models;
					ShowAndPrint(dialog);

					BlobChooserComboBox chooser = Find<BlobChooserComboBox>(dialog, "cboLimbData");
					Assert.Equal(2, chooser.Items.Count);
					Assert.Same(valid, chooser.SelectedItem);
					Assert.Equal(100.0, current.GetPrintValue("HistoricalStumpLength"));
					Assert.InRange((double)current.GetPrintValue("HistoricalStumpVolume"), Math.PI * 1600 * 100 / 1000 - 1, Math.PI * 1600 * 100 / 1000 + 1);
					// The earlier limb, 100 long, at the same spacing: 2 levels of a round 80.
					int[,] then = (int[,])current.GetPrintValue("HistoricalStumpMeasurements");
					Assert.Equal(2, then.GetLength(0));
					Assert.Equal(80, then[0, 1]);

					chooser.DisabledItemColour = Color.Red;
					Assert.Equal(0, RedPixels(chooser, 0));
					Assert.True(RedPixels(chooser, 1) > 0);

					// The invalid job can be chosen, but gives no statistics to compare.
					chooser.SelectedIndex = 1;
					Find<Button>(dialog, "btnPrint").PerformClick();
					Assert.False(current.PrintValueExists("HistoricalStumpLength"));
					Assert.Equal(150.0, current.GetPrintValue("CurrentStumpLength"));
				}
			}
		}
		#endregion

		#region Job window
		[Fact]
		public void JobWindow_FindsThePatientsEarlierJobs_AndSetsUpTheTTDialogOnTheirStumpModels()
		{
			string folder = Path.Combine(Path.GetTempPath(), "LimbStatisticsTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				DataBlob current = Job("Ann", "TT", new DateTime(2021, 3, 1));
				current.SetJobValue("MTPtoDistalEnd", 140, Category.Job, "test");
				current.SetJobValue("DistCirc", 250, Category.Job, "test");
				current.SetJobValue("KneeCirc", 330, Category.Job, "test");
				current.SetJobValue("AmputationSide", AmpSide.Left, Category.Job, "test");
				current.Save(Path.Combine(folder, "c.job"));
				DataBlob earliest = Job("Ann", "TT", new DateTime(2019, 1, 1));
				earliest.SetJobValue("MTPtoDistalEnd", 120, Category.Job, "test");
				earliest.Save(Path.Combine(folder, "b.job"));
				// Without a stump length an earlier job has no model to compare.
				Job("Ann", "TT", new DateTime(2020, 1, 1)).Save(Path.Combine(folder, "a.job"));
				Job("Bob", "TT", new DateTime(2018, 1, 1)).Save(Path.Combine(folder, "d.job"));
				File.WriteAllText(Path.Combine(folder, "e.job"), "not a job");

				using (JobWindow window = new JobWindow())
				using (GeoModeller refusing = new GeoModeller())
				using (GeoModeller gm = Started())
				{
					window.OpenJob(Path.Combine(folder, "c.job"));
					ArrayList earlier = new ArrayList(window.JobBlob.HistoricalJobBlobs);
					Assert.Equal(2, earlier.Count);
					Assert.Equal(new DateTime(2019, 1, 1), ((IDataAccessible)earlier[0]).GetParentValue(ParentDataLevel.Array, "DateCreated"));
					Assert.Equal(new DateTime(2020, 1, 1), ((IDataAccessible)earlier[1]).GetParentValue(ParentDataLevel.Array, "DateCreated"));

					// Without a licence the modeller refuses, and the window says so.
					Assert.Contains("PASSWORD_INCORRECT", JobWindow.StartModeller(refusing));

					using (LimbStatisticsDialog dialog = window.CreateLimbStatisticsDialog(gm))
					{
						Assert.IsType<TTLimbStatisticsDialog>(dialog);
						Assert.Equal(JobWindow.LimbModelName, dialog.CurrentModelName);
						Assert.Single(dialog.ModelNamesList.Keys);
						Assert.Equal(JobWindow.HistoricalLimbModelName + "1", dialog.ModelNamesList[earlier[0]]);

						// The job's stump: the reference stump on the left side, as long and as
						// round as the job's measurements say.
						gm.Active = dialog.CurrentModelName;
						Assert.Equal(Side.Left, gm.ShapeSide);
						Assert.Equal(140, gm.LandmarkEnquireXYZ(Landmark.MPT).z - gm.LandmarkEnquireXYZ(Landmark.DISTAL_POINT).z, 6);
						Assert.Equal(250, gm.EnquireDimensionsAtZ(gm.LandmarkEnquireXYZ(Landmark.DISTAL_POINT).z + 40).circ, 0);
						Assert.Equal(330, gm.EnquireDimensionsAtZ(gm.LandmarkEnquireXYZ(Landmark.MPT).z + 10).circ, 0);
						gm.Active = "";

						ShowAndPrint(dialog);
						Assert.Equal("Limb statistics", dialog.Text.Substring(0, "Limb statistics".Length));
						Assert.Equal(140.0, window.JobBlob.GetPrintValue("CurrentStumpLength"));
						Assert.Equal(120.0, window.JobBlob.GetPrintValue("HistoricalStumpLength"));
					}
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void JobWindow_OpensTheTFDialogForATFJob_WithNoModelToTakeStatisticsFrom()
		{
			using (JobWindow window = new JobWindow())
			using (GeoModeller gm = Started())
			{
				window.NewJob("TF");
				using (LimbStatisticsDialog dialog = window.CreateLimbStatisticsDialog(gm))
				{
					Assert.IsType<TFLimbStatisticsDialog>(dialog);
					Assert.Null(dialog.CurrentModelName);
				}
			}
		}
		#endregion
	}
}
