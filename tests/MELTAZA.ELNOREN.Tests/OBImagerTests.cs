/*
 * Tests the OBImager control, the PatchBrowser and the OBPhotoSelector without showing a form. The
 * public Start with a password is refused. Every other imager test calls the non-public
 * StartForTest through reflection, creates and activates one view, and loads a PNG from memory.
 * Patches come from the .pat files in DataPath. Clicks reach the controls by invoking their
 * protected On... handlers through reflection.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes;
using ApplicationSettings = MELTAZA.ELNOREN.Tools.ApplicationSettings;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The OBImager control on its stand-in engine, and the PatchBrowser. The program's start is
	/// refused without a licence; the other tests start the engine by the test-only entry.
	/// </summary>
	public class OBImagerTests
	{
		#region Helpers
		/// <summary>An OBImager of 400 x 300 pixels started by the test's own entry, with one view "Anterior" active.</summary>
		private static OBImager StartedImager()
		{
			// The size is set before starting because the loaded photo is fitted to it. The
			// coordinate test depends on 400 x 300 giving a scale of 2 and a 50 pixel offset.
			OBImager imager = new OBImager();
			imager.Size = new Size(400, 300);
			typeof(OBImager).GetMethod("StartForTest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(imager, null);
			// The view is made active only after it has been created. In the refused licence test,
			// the same two calls leave Active empty.
			imager.Create("Anterior");
			imager.Active = "Anterior";
			return imager;
		}

		/// <summary>A white 200 x 100 photo, as PNG bytes, with a black rectangle from (60,20) to (139,79).</summary>
		private static byte[] PhotoWithDarkShape()
		{
			// The black rectangle covers x 60 to 139 and y 20 to 79. Its outline is about 2 × (80
			// + 60) = 280 pixels, which is what the contour tests expect.
			using (Bitmap photo = new Bitmap(200, 100))
			using (MemoryStream stream = new MemoryStream())
			{
				using (Graphics g = Graphics.FromImage(photo))
				{
					g.Clear(Color.White);
					g.FillRectangle(Brushes.Black, 60, 20, 80, 60);
				}
				photo.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Vec2D is filled through its fields, since the tests use no constructor with values.
		/// </summary>
		private static Vec2D Point(double x, double y)
		{
			Vec2D point = new Vec2D();
			point.x = x;
			point.y = y;
			return point;
		}
		#endregion

		#region Licence
		/// <summary>
		/// After the refused Start, Create and Active have no effect. Every call that needs the
		/// engine throws an OBImagerException whose message names the error. The same variable is
		/// passed for both ref arguments only to satisfy the signature.
		/// </summary>
		[Fact]
		public void Start_WithTheProgramsPassword_IsRefusedAndKeepsNoViews()
		{
			using (OBImager imager = new OBImager())
			{
				int answer = imager.Start("any password");
				imager.Create("Anterior");
				imager.Active = "Anterior";

				Assert.Equal((int)OBImager.OBImagerError.PasswordIncorrect, answer);
				Assert.False(imager.Exists("Anterior"));
				Assert.Equal(string.Empty, imager.Active);
				Assert.Equal("PasswordIncorrect", Assert.Throws<OBImagerException>(() => imager.BitmapGetSize(ref answer, ref answer)).Message);
			}
		}
		#endregion

		#region Behind the licence check
		/// <summary>
		/// A marker placed in bitmap coordinates reads back at the same bitmap point. A landmark
		/// that was never placed reports that it does not exist.
		/// </summary>
		[Fact]
		public void Markers_PlacedOnTheBitmap_AreReadBack()
		{
			using (OBImager imager = StartedImager())
			{
				imager.LoadFromMemory(PhotoWithDarkShape());
				imager.AddMarker(OBImager.CoordinateSystem.LeadBitmapCoords, Landmark.DCP, 30, 40);
				imager.SetMarkerInitials(Landmark.DCP, "DCP");
				Vec2D read = new Vec2D();
				imager.EnquireMarkerCoordinates(Landmark.DCP, read);

				Assert.True(imager.MarkerExists(Landmark.DCP));
				Assert.False(imager.MarkerExists(Landmark.PCP));
				Assert.Equal(30, read.x, 3);
				Assert.Equal(40, read.y, 3);
			}
		}

		/// <summary>
		/// The contour of the 80 x 60 rectangle is about 280 points long, hence the range 270 to
		/// 290. Its least x lies at the left edge near 60 and its greatest y at the bottom edge
		/// near 79. The distal end lies on that bottom edge.
		/// </summary>
		[Fact]
		public void FindContour_ByThreshold_OutlinesTheDarkShape()
		{
			using (OBImager imager = StartedImager())
			{
				imager.LoadFromMemory(PhotoWithDarkShape());
				int error = imager.FindContour(OBImager.FindContourOption.BasicContourDetection, Landmark.GrossAreaRestrictionCentre, 50, 0.3, 20, 2, 10, 5000, 0);
				Vec2D min = new Vec2D(), max = new Vec2D(), distal = new Vec2D();
				imager.GetContourMinPoint(0, min);
				imager.GetContourMaxPoint(1, max);
				imager.GetContourDistalEnd(distal);

				Assert.Equal((int)OBImager.OBImagerError.OK, error);
				Assert.InRange(imager.ContourSize, 270, 290);
				Assert.InRange(min.x, 59, 61);
				Assert.InRange(max.y, 78, 80);
				Assert.Equal(max.y, distal.y);
			}
		}

		/// <summary>
		/// A photo with no dark area returns the FindingContour error and leaves the contour empty.
		/// </summary>
		[Fact]
		public void FindContour_OnAWhitePhoto_FindsNothing()
		{
			using (OBImager imager = StartedImager())
			using (Bitmap white = new Bitmap(50, 50))
			using (MemoryStream stream = new MemoryStream())
			{
				using (Graphics g = Graphics.FromImage(white))
				{
					g.Clear(Color.White);
				}
				white.Save(stream, ImageFormat.Png);
				imager.LoadFromMemory(stream.ToArray());

				Assert.Equal((int)OBImager.OBImagerError.FindingContour, imager.FindContour(OBImager.FindContourOption.BasicContourDetection, Landmark.GrossAreaRestrictionCentre, 50, 0.3, 20, 2, 10, 5000, 0));
				Assert.Equal(0, imager.ContourSize);
			}
		}

		[Fact]
		public void Coordinates_ControlAndBitmap_ConvertBothWays()
		{
			using (OBImager imager = StartedImager())
			{
				// The 200 x 100 photo is fitted to 400 x 300: twice its size, 50 pixels down.
				imager.LoadFromMemory(PhotoWithDarkShape());
				// Traced: the control point (100, 150) maps to bitmap ((100 − 0) / 2, (150 − 50) /
				// 2) = (50, 50). Going the other way, the bitmap corner (200, 100) maps to (400,
				// 100 × 2 + 50) = (400, 250).
				imager.AddMarker(OBImager.CoordinateSystem.ControlCoords, Landmark.TDE, 100, 150);
				Vec2D onBitmap = new Vec2D(), onControl = new Vec2D();
				imager.EnquireMarkerCoordinates(Landmark.TDE, onBitmap);
				imager.BitmapToControl(Point(200, 100), onControl);

				Assert.Equal(50, onBitmap.x, 3);
				Assert.Equal(50, onBitmap.y, 3);
				Assert.Equal(400, onControl.x, 3);
				Assert.Equal(250, onControl.y, 3);
			}
		}

		/// <summary>
		/// GetNextPatch(true) starts again from the first patch and false moves on; after the last
		/// patch it returns an empty string. PTB's default radial height of -3 is also the active
		/// patch's 3D radial height. Creating a second patch under an existing name throws.
		/// </summary>
		[Fact]
		public void Patches_AddedFromTheShippedShapes_AreListedWithTheirHeights()
		{
			using (OBImager imager = StartedImager())
			{
				imager.LoadFromMemory(PhotoWithDarkShape());
				imager.CreatePatch(OBImager.CreatePatchOption.NoMirror, "Round_P_0", Path.Combine(ApplicationSettings.DataPath, "Round.pat"));
				imager.CreatePatch(OBImager.CreatePatchOption.XAxisMirror, "PTB_P_0", Path.Combine(ApplicationSettings.DataPath, "PTB.pat"));
				imager.ActivePatch = "PTB_P_0";
				imager.PatchLength = 30;

				Assert.Equal(2, imager.PatchCount);
				Assert.True(imager.PatchExists("Round_P_0"));
				Assert.Equal("Round_P_0", imager.GetNextPatch(true));
				Assert.Equal("PTB_P_0", imager.GetNextPatch(false));
				Assert.Equal(string.Empty, imager.GetNextPatch(false));
				Assert.Equal(-3, imager.GetPatchDefaultRadialHeight("PTB_P_0"));
				Assert.Equal(-3, imager.Patch3DRadialHeight);
				Assert.Throws<OBImagerException>(() => imager.CreatePatch(OBImager.CreatePatchOption.NoMirror, "Round_P_0", Path.Combine(ApplicationSettings.DataPath, "Round.pat")));
			}
		}
		#endregion

		#region PatchBrowser
		/// <summary>
		/// A create that returns 0 adds the patch, and a non-zero result adds nothing, so only two
		/// thumbnails are listed. A click at x 25 selects Tibia. A click at x 150 falls past the
		/// thumbnails and raises no event.
		/// </summary>
		[Fact]
		public void PatchBrowser_ClickOnAThumbnail_RaisesPatchSelectedWithItsName()
		{
			using (PatchBrowser browser = new PatchBrowser())
			{
				browser.Size = new Size(200, 32);
				browser.patchSize = 20;
				Assert.Equal(0, browser.CreatePatch("ET", Path.Combine(ApplicationSettings.DataPath, "ET.pat")));
				Assert.Equal(0, browser.CreatePatch("Tibia", Path.Combine(ApplicationSettings.DataPath, "Tibia.pat")));
				Assert.NotEqual(0, browser.CreatePatch("None", Path.Combine(ApplicationSettings.DataPath, "None.pat")));
				string selected = null;
				browser.PatchSelectedEvent += delegate(object sender, EntitySelectedEventArgs e) { selected = e.name; };

				typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(browser, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 25, 10, 0) });
				Assert.Equal("Tibia", selected);

				selected = null;
				typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(browser, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 150, 10, 0) });
				Assert.Null(selected);
				Assert.Equal(new[] { "ET", "Tibia" }, browser.PatchNames);
			}
		}
		#endregion

		#region OBPhotoSelector
		/// <summary>
		/// The 40 x 30 JPEG is the only photo in the folder, so it is the first item in the list.
		/// The child controls are found by type and by name. CreateControl runs before the list
		/// item is selected. Selecting the item highlights the photo, and clicking the sagittal
		/// slot reports the slot's name, the file's path and the loaded photo at its own size.
		/// </summary>
		[Fact]
		public void PhotoSelector_HighlightedPhoto_GoesIntoTheClickedSlot()
		{
			string folder = Path.Combine(Path.GetTempPath(), "OBPhotoSelectorTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				string file = Path.Combine(folder, "anterior.jpg");
				using (Bitmap photo = new Bitmap(40, 30))
				{
					photo.Save(file, ImageFormat.Jpeg);
				}
				using (OBPhotoSelector selector = new OBPhotoSelector())
				{
					selector.Size = new Size(300, 400);
					selector.Initialize(new string[] { "CoronalFoto", "SagittalFoto" }, new int[] { 1, 2 }, 1, 20, 20, 0.5);
					selector.JpgDirectory = folder;
					string highlighted = null;
					PhotoSelectedEventArgs selected = null;
					selector.PhotoHighlighted += delegate(PhotoHighlightedEventArgs e) { highlighted = e.photoPath; };
					selector.PhotoSelected += delegate(PhotoSelectedEventArgs e) { selected = e; };

					ListView list = null;
					PictureBox sagittal = null;
					foreach (Control control in selector.Controls)
					{
						if (control is ListView) list = (ListView)control;
						if (control.Name == "SagittalFoto") sagittal = (PictureBox)control;
					}
					selector.CreateControl();
					list.Items[0].Selected = true;
					typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sagittal, new object[] { EventArgs.Empty });

					Assert.Equal(file, highlighted);
					Assert.Equal("SagittalFoto", selected.photoName);
					Assert.Equal(file, selected.photoPath);
					Assert.Equal(new Size(40, 30), selected.photo.Size);
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
		#endregion
	}
}
