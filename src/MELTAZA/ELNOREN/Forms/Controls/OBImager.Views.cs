using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// The rest of the OBImager control (OBImager.cs holds its first half): the named views, the photo
	/// in each, and the overlay on it (markers, contour, alignment tool, edge patch, patches), all
	/// kept and computed by the imaging engine OBImagerLib. The engine starts only with a licence
	/// password (Start); until then the control shows the refusal and keeps no views.
	/// </summary>
	public partial class OBImager
	{
		#region Enums
		public enum ImageType
		{
			Bitmap = 0
		}

		public enum ImageFormat
		{
			JPEG = 0
		}
		#endregion

		#region Fields
		/// <summary>The engine's image comment numbers that are read, and the EXIF tags that hold them.</summary>
		private static readonly Dictionary<int, int> commentTags = new Dictionary<int, int>
		{
			{ 6, 0x0110 },		// camera model
			{ 29, 0x9206 },		// subject distance
			{ 33, 0x920A },		// focal length
			{ 167, 0xA20E }		// focal plane x resolution
		};
		/// <summary>The answer of the last Start; PasswordIncorrect until a password is accepted.</summary>
		private int startError = (int)OBImagerError.PasswordIncorrect;
		private string activeName = string.Empty;
		private ObjectFilter drawFilter = (ObjectFilter)0x3FF;
		private bool alignmentToolSidePieces;
		private double refPieceLength = 10001;
		#endregion

		#region Construction
		public OBImager()
		{
			components = new System.ComponentModel.Container();
			Screenshots = new Hashtable();
			paintState.notchRemovalLine = new Vec2D[] { new Vec2D(), new Vec2D() };
			mouseMode = Mouse.MouseNone;
			drawBackground = true;
			contourFilterAngleDegrees = 130;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			InitializeComponent();
		}

		/// <summary>
		/// Starts the engine with the licence password. Answers 0 when it is accepted, else the
		/// error (PasswordIncorrect), which the control then shows; nothing else is refused by an
		/// exception, so the program goes on.
		/// </summary>
		public unsafe int Start(string password)
		{
			OBImagerLib.DeleteString(this.password);
			this.password = OBImagerLib.NewString(password);
			startError = OBImagerLib.CheckPassword(this.password);
			passwordOK = startError == (int)OBImagerError.OK;
			if (passwordOK)
			{
				StartEngine();
			}
			Invalidate();
			return startError;
		}

		/// <summary>Makes the engine's array of views; called once the licence is accepted.</summary>
		private unsafe void StartEngine()
		{
			if (!started)
			{
				obImageArray = OBImagerLib.NewArray(new Dictionary<string, IntPtr>());
				started = true;
				startError = (int)OBImagerError.OK;
			}
		}

		protected override unsafe void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (started)
				{
					foreach (IntPtr view in Views.Values)
					{
						OBImagerLib.COBImage_Delete((COBImage*)view);
					}
					OBImagerLib.DeleteArray(obImageArray);
					obImageArray = null;
					obImageActive = null;
					started = false;
				}
				OBImagerLib.DeleteString(password);
				password = null;
				if (disposing)
				{
					if (components != null)
					{
						components.Dispose();
					}
					if (backBuffer != null)
					{
						backBuffer.Dispose();
					}
					foreach (object shot in Screenshots.Values)
					{
						if (shot != null)
						{
							((Bitmap)shot).Dispose();
						}
					}
				}
				disposed = true;
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Views
		private unsafe Dictionary<string, IntPtr> Views
		{
			get { return (Dictionary<string, IntPtr>)OBImagerLib.ArrayList(obImageArray) ?? new Dictionary<string, IntPtr>(); }
		}

		/// <summary>The active view of the engine; an OBImagerException when there is none.</summary>
		private unsafe OBImageView View
		{
			get
			{
				OBImageView view = OBImagerLib.View(obImageActive);
				if (view == null)
				{
					throw new OBImagerException(IntToString(started ? (int)OBImagerError.MissingOBImage : startError));
				}
				view.ClientSize = new Size(Math.Max(1, ClientSize.Width), Math.Max(1, ClientSize.Height));
				return view;
			}
		}

		private unsafe OBImageView NamedView(string name)
		{
			IntPtr view;
			return name != null && Views.TryGetValue(name, out view) ? OBImagerLib.View((COBImage*)view) : null;
		}

		/// <summary>Adds an empty view under the name; a running engine only.</summary>
		public unsafe void Create(string name)
		{
			if (started && !Views.ContainsKey(name))
			{
				COBImage* view = OBImagerLib.COBImage_New(name);
				OBImagerLib.View(view).RefPieceLength = refPieceLength;
				Views[name] = (IntPtr)view;
				Screenshots[name] = null;
			}
		}

		public bool Exists(string name)
		{
			return NamedView(name) != null;
		}

		/// <summary>The name of the active view; empty for none. A name that is no view makes none active.</summary>
		public unsafe string Active
		{
			get { return activeName; }
			set
			{
				IntPtr view;
				if (value != null && Views.TryGetValue(value, out view))
				{
					obImageActive = (COBImage*)view;
					activeName = value;
				}
				else
				{
					obImageActive = null;
					activeName = string.Empty;
				}
			}
		}

		/// <summary>The length of the calibration piece in mm, which gives the active view's pixels per mm.</summary>
		public double RefPieceLength
		{
			get { return refPieceLength; }
			set
			{
				refPieceLength = value;
				unsafe
				{
					OBImageView view = OBImagerLib.View(obImageActive);
					if (view != null)
					{
						view.RefPieceLength = value;
					}
				}
			}
		}
		#endregion

		#region Photo
		public bool BitmapAllocated(string name)
		{
			OBImageView view = NamedView(name);
			return view != null && view.Photo != null;
		}

		public bool BitmapSizeKnown(string name)
		{
			return BitmapAllocated(name);
		}

		public void BitmapGetSize(ref int width, ref int height)
		{
			OBImageView view = View;
			width = view.Photo != null ? view.Photo.Width : 0;
			height = view.Photo != null ? view.Photo.Height : 0;
		}

		/// <summary>Loads a photo (any format GDI+ reads, EXIF kept) into the active view.</summary>
		public void LoadFromMemory(byte[] imageBytes)
		{
			OBImageView view = View;
			try
			{
				view.SetPhoto(new Bitmap(new MemoryStream(imageBytes)));
			}
			catch (ArgumentException)
			{
				throw new OBImagerException(IntToString((int)OBImagerError.NotSupportedFiletype));
			}
		}

		private byte[] Encode(int imageType, int bitsPerPixel, int format)
		{
			OBImageView view = View;
			if (view.Photo == null)
			{
				throw new OBImagerException(IntToString((int)OBImagerError.LeadbitmapIsEmpty));
			}
			using (MemoryStream stream = new MemoryStream())
			{
				view.Photo.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
				return stream.ToArray();
			}
		}

		/// <summary>The length of the active view's photo encoded as asked (JPEG).</summary>
		public void GetBitmapByteLength(int imageType, int bitsPerPixel, int format, out int length)
		{
			length = Encode(imageType, bitsPerPixel, format).Length;
		}

		/// <summary>Encodes the active view's photo (JPEG) into buffer and gives the length written.</summary>
		public void SaveToMemory(int imageType, int bitsPerPixel, int format, byte[] buffer, out int length)
		{
			byte[] encoded = Encode(imageType, bitsPerPixel, format);
			if (encoded.Length > buffer.Length)
			{
				throw new OBImagerException(IntToString((int)OBImagerError.WriteToMemory));
			}
			Array.Copy(encoded, buffer, encoded.Length);
			length = encoded.Length;
		}

		/// <summary>A text comment of the active view's photo; empty when it has none.</summary>
		public string get_StringComment(int index)
		{
			int tag;
			object value = commentTags.TryGetValue(index, out tag) ? View.ExifValue(tag) : null;
			return value as string ?? string.Empty;
		}

		/// <summary>A rational comment of the active view's photo; 0 when it has none.</summary>
		public RationalNumber get_RationalComment(int index)
		{
			int tag;
			object value = commentTags.TryGetValue(index, out tag) ? View.ExifValue(tag) : null;
			RationalNumber number = new RationalNumber();
			number.Value = value is double ? (double)value : 0;
			return number;
		}
		#endregion

		#region Coordinates
		/// <summary>Fills controlPoint with where bitmapPoint of the active view lies on the control.</summary>
		public void BitmapToControl(Vec2D bitmapPoint, Vec2D controlPoint)
		{
			PointF point = View.ToControl(new PointF((float)bitmapPoint.x, (float)bitmapPoint.y));
			controlPoint.x = point.X;
			controlPoint.y = point.Y;
		}

		private static void Fill(Vec2D target, PointF point)
		{
			target.x = point.X;
			target.y = point.Y;
		}

		private static PointF Point(Vec2D vector)
		{
			return new PointF((float)vector.x, (float)vector.y);
		}
		#endregion

		#region Overlay
		/// <summary>The active view's overlay as text (see OBImageView.Save).</summary>
		public void SaveContourToString(ref string overlay, double calibratedPixelsPerMMAt1000MM)
		{
			overlay = View.Save(calibratedPixelsPerMMAt1000MM);
		}

		/// <summary>Replaces the active view's overlay; pixelsPerMM other than 10001 overrides the saved value.</summary>
		public void LoadOverlayFromString(LoadContourFileOption option, string overlay, string fixedDataPath, double pixelsPerMM)
		{
			View.Load(overlay ?? string.Empty, fixedDataPath, pixelsPerMM);
		}

		public void DeleteSelective(string name, ObjectFilter filter)
		{
			OBImageView view = NamedView(name);
			if (view != null)
			{
				view.DeleteSelective(filter);
			}
		}

		public void SetDrawFilter(ObjectFilter filter)
		{
			drawFilter = filter;
		}

		public int GetDrawFilter()
		{
			return (int)drawFilter;
		}
		#endregion

		#region Markers
		public bool MarkerExists(Landmark marker)
		{
			unsafe
			{
				OBImageView view = OBImagerLib.View(obImageActive);
				return view != null && view.Markers.ContainsKey(marker);
			}
		}

		private ImageMarker Marker(Landmark marker)
		{
			ImageMarker found;
			if (!View.Markers.TryGetValue(marker, out found))
			{
				throw new OBImagerException(IntToString((int)OBImagerError.MissingMarker));
			}
			return found;
		}

		public void SetMarkerVisible(Landmark marker, bool visible)
		{
			Marker(marker).Visible = visible;
		}

		public void SetMarkerInitials(Landmark marker, string initials)
		{
			Marker(marker).Initials = initials ?? string.Empty;
		}

		/// <summary>Fills position with the marker's place on the bitmap.</summary>
		public void EnquireMarkerCoordinates(Landmark marker, Vec2D position)
		{
			Fill(position, Marker(marker).Position);
		}

		/// <summary>Fills position with the marker's place on the control.</summary>
		public void EnquireMarkerCoordinatesControlSpace(Landmark marker, Vec2D position)
		{
			Fill(position, View.ToControl(Marker(marker).Position));
		}

		/// <summary>
		/// Moves the marker to the centre of the dark spot under it: the centre of the pixels
		/// darker than triggerLevel (percent) in a square of totalWidth bitmap pixels round it.
		/// </summary>
		public void LocateMarkerCentre(FindContourOption option, Landmark marker, int totalWidth, double tolerance, int minPixels, int step, int topLimit, int triggerLevel)
		{
			OBImageView view = View;
			ImageMarker found = Marker(marker);
			if (view.Photo == null)
			{
				throw new OBImagerException(IntToString((int)OBImagerError.MisingLeadbitmap));
			}
			byte[] grey = view.Grey();
			int width = view.Photo.Width, height = view.Photo.Height, level = OBImageView.GreyLevel(triggerLevel);
			double sumX = 0, sumY = 0;
			int count = 0;
			for (int y = Math.Max(0, (int)found.Position.Y - totalWidth / 2); y < Math.Min(height, (int)found.Position.Y + totalWidth / 2); y++)
			{
				for (int x = Math.Max(0, (int)found.Position.X - totalWidth / 2); x < Math.Min(width, (int)found.Position.X + totalWidth / 2); x++)
				{
					if (grey[y * width + x] < level)
					{
						sumX += x;
						sumY += y;
						count++;
					}
				}
			}
			if (count < Math.Max(1, minPixels))
			{
				throw new OBImagerException(IntToString((int)OBImagerError.FindingMarker));
			}
			view.SetMarker(marker, new PointF((float)(sumX / count), (float)(sumY / count)));
		}
		#endregion

		#region Contour
		/// <summary>The number of points of the active view's contour; 0 without one.</summary>
		public int ContourSize
		{
			get
			{
				unsafe
				{
					OBImageView view = OBImagerLib.View(obImageActive);
					return view == null ? 0 : view.Contour.Count;
				}
			}
		}

		/// <summary>
		/// Finds the active view's contour by threshold: the outline of the region darker than
		/// triggerLevel (percent of full brightness) that holds the seed marker, or of the largest
		/// one. minPoints and maxPoints bound its number of points. Answers the error (0 for OK);
		/// error is not written, as it is passed by value.
		/// </summary>
		public int FindContour(FindContourOption option, Landmark seed, short triggerLevel, double tolerance, int smoothing, int passes, int minPoints, int maxPoints, int error)
		{
			return View.FindContour(seed, triggerLevel, minPoints, maxPoints);
		}

		public void BackupContour()
		{
			OBImageView view = View;
			view.BackupContour = new List<PointF>(view.Contour);
		}

		public bool BackupContourExists()
		{
			unsafe
			{
				OBImageView view = OBImagerLib.View(obImageActive);
				return view != null && view.BackupContour != null;
			}
		}

		public void RestoreContour()
		{
			OBImageView view = View;
			if (view.BackupContour != null)
			{
				view.Contour = new List<PointF>(view.BackupContour);
				view.SelectedContourPoint = -1;
			}
		}

		public void DeleteBackupContour()
		{
			unsafe
			{
				OBImageView view = OBImagerLib.View(obImageActive);
				if (view != null)
				{
					view.BackupContour = null;
				}
			}
		}

		/// <summary>Thins the contour at ContourFilterAngle; repeat runs passes until none removes a point.</summary>
		public void FilterContour(bool repeat)
		{
			View.Filter(contourFilterAngleDegrees, repeat);
		}

		/// <summary>Cuts the contour along the line through a and b, keeping the distal side.</summary>
		public void ChopContour(Vec2D a, Vec2D b)
		{
			View.Chop(Point(a), Point(b));
		}

		/// <summary>
		/// Where the line through a in the direction b crosses the contour: resultPos ahead of a
		/// along b, resultNeg behind it. FindFirstAndLastPoints gives the crossings nearest a,
		/// FindExtremePoints the farthest.
		/// </summary>
		public void EnquireContourIntersect(ContourIntersectOption option, Vec2D a, Vec2D b, Vec2D resultPos, Vec2D resultNeg)
		{
			List<KeyValuePair<double, PointF>> crossings = View.Crossings(Point(a), Point(a + b));
			List<KeyValuePair<double, PointF>> positive = crossings.FindAll(c => c.Key >= 0);
			List<KeyValuePair<double, PointF>> negative = crossings.FindAll(c => c.Key < 0);
			if (positive.Count == 0 || negative.Count == 0)
			{
				throw new OBImagerException(IntToString((int)OBImagerError.MissingIntersection));
			}
			bool extreme = option == ContourIntersectOption.FindExtremePoints;
			Fill(resultPos, (extreme ? positive[positive.Count - 1] : positive[0]).Value);
			Fill(resultNeg, (extreme ? negative[0] : negative[negative.Count - 1]).Value);
		}

		/// <summary>Fills point with the contour point of least x (axis 0) or y (axis 1).</summary>
		public void GetContourMinPoint(int axis, Vec2D point)
		{
			Fill(point, View.Extreme(axis, false));
		}

		public void GetContourMaxPoint(int axis, Vec2D point)
		{
			Fill(point, View.Extreme(axis, true));
		}

		public void GetContourDistalEnd(Vec2D point)
		{
			Fill(point, View.DistalEnd());
		}
		#endregion

		#region Alignment tool
		public string ActiveAlignmentTool
		{
			get
			{
				unsafe
				{
					OBImageView view = OBImagerLib.View(obImageActive);
					return view == null ? string.Empty : view.ActiveAlignmentTool;
				}
			}
			set
			{
				unsafe
				{
					OBImageView view = OBImagerLib.View(obImageActive);
					if (view != null)
					{
						view.ActiveAlignmentTool = value ?? string.Empty;
					}
				}
			}
		}

		/// <summary>Whether alignment tools are drawn with their side pieces.</summary>
		public bool AlignmentToolSidePieces
		{
			get { return alignmentToolSidePieces; }
			set { alignmentToolSidePieces = value; }
		}

		public bool AlignmentToolExists(string name)
		{
			unsafe
			{
				OBImageView view = OBImagerLib.View(obImageActive);
				return view != null && name != null && view.AlignmentTools.ContainsKey(name);
			}
		}

		private ImageAlignmentTool ActiveTool
		{
			get
			{
				ImageAlignmentTool tool;
				if (!View.AlignmentTools.TryGetValue(View.ActiveAlignmentTool, out tool))
				{
					throw new OBImagerException(IntToString((int)OBImagerError.MissingAlignmentTool));
				}
				return tool;
			}
		}

		public void AlignmentToolGetAHi(Vec2D point)
		{
			Fill(point, ActiveTool.AHi);
		}

		public void AlignmentToolGetALo(Vec2D point)
		{
			Fill(point, ActiveTool.ALo);
		}

		public void DeleteAlignmentTool(string name)
		{
			OBImageView view = View;
			view.AlignmentTools.Remove(name);
			if (view.ActiveAlignmentTool == name)
			{
				view.ActiveAlignmentTool = string.Empty;
			}
			view.Changed = true;
		}

		/// <summary>Makes the "Proximal" tool from referencePoint (AHi) to electrodePosition (ALo), and makes it active.</summary>
		public void ProximalAlignmentCreate(Vec2D referencePoint, Vec2D electrodePosition, double thickness)
		{
			OBImageView view = View;
			ImageAlignmentTool tool = new ImageAlignmentTool();
			tool.AHi = Point(referencePoint);
			tool.ALo = Point(electrodePosition);
			tool.Thickness = thickness;
			view.AlignmentTools["Proximal"] = tool;
			view.ActiveAlignmentTool = "Proximal";
			view.Changed = true;
		}
		#endregion

		#region Edge patch and patches
		public double GetEdgePatchRadialHeight()
		{
			OBImageView view = View;
			if (view.EdgePatch == null)
			{
				throw new OBImagerException(IntToString((int)OBImagerError.MissingPatch));
			}
			return view.EdgePatch.RadialHeight;
		}

		/// <summary>The edge patch's height in mm; an edge patch is made when there is none.</summary>
		public void SetEdgePatchRadialHeight(double height)
		{
			OBImageView view = View;
			if (view.EdgePatch == null)
			{
				view.EdgePatch = new ImageEdgePatch();
				view.EdgePatch.Centre = view.Centre();
			}
			view.EdgePatch.RadialHeight = height;
			view.Changed = true;
		}

		/// <summary>Places the edge patch's centre (bitmap pixels); an edge patch is made when there is none.</summary>
		public void SetEdgePatchCentre(Vec2D centre)
		{
			OBImageView view = View;
			if (view.EdgePatch == null)
			{
				view.EdgePatch = new ImageEdgePatch();
			}
			view.EdgePatch.Centre = Point(centre);
			view.UpdateEdgePatch();
		}

		public int PatchCount
		{
			get
			{
				unsafe
				{
					OBImageView view = OBImagerLib.View(obImageActive);
					return view == null ? 0 : view.Patches.Count;
				}
			}
		}

		/// <summary>The name of the active view's active patch; empty for none.</summary>
		public string ActivePatch
		{
			get
			{
				unsafe
				{
					OBImageView view = OBImagerLib.View(obImageActive);
					return view == null ? string.Empty : view.ActivePatch;
				}
			}
			set
			{
				unsafe
				{
					// As ActiveAlignmentTool: with no active view (the designer sets it first) there is nothing to set.
					OBImageView view = OBImagerLib.View(obImageActive);
					if (view != null)
					{
						view.ActivePatch = value != null && view.FindPatch(value) != null ? value : string.Empty;
					}
				}
			}
		}

		public bool PatchExists(string name)
		{
			unsafe
			{
				OBImageView view = OBImagerLib.View(obImageActive);
				return view != null && view.FindPatch(name) != null;
			}
		}

		/// <summary>
		/// Adds a patch of the .pat shape in fileName under name, at the contour's centre, one mm
		/// long until PatchLength is set, mirrored for XAxisMirror.
		/// </summary>
		public void CreatePatch(CreatePatchOption option, string name, string fileName)
		{
			OBImageView view = View;
			if (view.FindPatch(name) != null)
			{
				throw new OBImagerException(IntToString((int)OBImagerError.BadPatch));
			}
			ImagePatch patch = new ImagePatch();
			patch.Name = name;
			patch.FileName = fileName;
			try
			{
				patch.Shape = PatchShape.Read(name, fileName);
			}
			catch (IOException)
			{
				throw new OBImagerException(IntToString((int)OBImagerError.FileNotFound));
			}
			patch.MirrorInX = (option & CreatePatchOption.XAxisMirror) != 0;
			patch.Centre = view.Centre();
			patch.Length = view.PixelsPerMM != 10001 ? view.PixelsPerMM : 1;
			patch.Height = patch.Shape.DefaultHeight;
			view.Patches.Add(patch);
			view.Changed = true;
		}

		public double GetPatchDefaultRadialHeight(string name)
		{
			ImagePatch patch = View.FindPatch(name);
			if (patch == null)
			{
				throw new OBImagerException(IntToString((int)OBImagerError.MissingPatch));
			}
			return patch.Shape.DefaultHeight;
		}

		/// <summary>The active view's patches one by one: first starts again; empty after the last.</summary>
		public string GetNextPatch(bool first)
		{
			OBImageView view = View;
			if (first)
			{
				view.NextPatchIndex = 0;
			}
			return view.NextPatchIndex < view.Patches.Count ? view.Patches[view.NextPatchIndex++].Name : string.Empty;
		}
		#endregion

		#region Active entity
		public void GetActiveEntity(out Entity entity)
		{
			unsafe
			{
				OBImageView view = OBImagerLib.View(obImageActive);
				entity = view == null ? Entity.NoEntity : view.ActiveEntity;
			}
		}

		/// <summary>Makes a patch, the edge patch or an alignment tool, by name, the object that editing acts on.</summary>
		public void SetActiveEntity(Entity entity, string name)
		{
			OBImageView view = View;
			view.ActiveEntity = entity;
			view.ActiveEntityName = name ?? string.Empty;
			if (entity == Entity.Patch)
			{
				ActivePatch = name;
			}
			else if (entity == Entity.AlignmentToolTranslate || entity == Entity.AlignmentToolRotate)
			{
				view.ActiveAlignmentTool = name ?? string.Empty;
			}
		}

		public void UnsetActiveEntity()
		{
			unsafe
			{
				OBImageView view = OBImagerLib.View(obImageActive);
				if (view != null)
				{
					view.ActiveEntity = Entity.NoEntity;
					view.ActiveEntityName = string.Empty;
				}
			}
		}

		/// <summary>Deletes the active entity (a patch, the edge patch or an alignment tool).</summary>
		public void DeleteActiveEntity()
		{
			OBImageView view = View;
			switch (view.ActiveEntity)
			{
				case Entity.Patch:
					view.Patches.RemoveAll(p => p.Name == view.ActiveEntityName);
					if (view.ActivePatch == view.ActiveEntityName)
					{
						view.ActivePatch = string.Empty;
					}
					break;
				case Entity.EdgePatchCentre:
				case Entity.EdgePatchHigh:
				case Entity.EdgePatchLow:
				case Entity.EdgePatchPolyLine:
					view.EdgePatch = null;
					break;
				case Entity.AlignmentToolTranslate:
				case Entity.AlignmentToolRotate:
					DeleteAlignmentTool(view.ActiveEntityName);
					break;
			}
			view.ActiveEntity = Entity.NoEntity;
			view.ActiveEntityName = string.Empty;
			view.Changed = true;
		}
		#endregion

		#region Drawing and mouse
		/// <summary>The text of an engine error code.</summary>
		public string IntToString(int errorCode)
		{
			return Enum.IsDefined(typeof(OBImagerError), errorCode) ? ((OBImagerError)errorCode).ToString() : "Unknown error " + errorCode;
		}

		/// <summary>
		/// Draws the active view into the back buffer, the size of the control: the photo and
		/// overlay through the draw filter, and the highlight and notch line of the paint state.
		/// Without a running engine it shows why.
		/// </summary>
		public unsafe void DrawBackBuffer()
		{
			int width = Math.Max(1, ClientSize.Width), height = Math.Max(1, ClientSize.Height);
			if (backBuffer == null || backBuffer.Width != width || backBuffer.Height != height)
			{
				if (backBuffer != null)
				{
					backBuffer.Dispose();
				}
				backBuffer = new Bitmap(width, height);
			}
			using (Graphics g = Graphics.FromImage(backBuffer))
			{
				g.Clear(BackColor);
				if (!started)
				{
					using (Brush brush = new SolidBrush(ForeColor))
					{
						g.DrawString(IntToString(startError), Font, brush, 4, 4);
					}
					return;
				}
				OBImageView view = OBImagerLib.View(obImageActive);
				if (view != null)
				{
					view.ClientSize = new Size(width, height);
					view.Draw(g, drawFilter, drawBackground, alignmentToolSidePieces);
				}
				if (paintState.drawHighlight)
				{
					using (Pen pen = new Pen(Color.White) { DashStyle = DashStyle.Dot })
					{
						DrawRoundedRectangle(g, pen, paintState.highlight, 8);
					}
				}
				if (paintState.drawNotchRemovalLine)
				{
					DrawNotchRemovalTool(g, Pens.White, paintState.notchRemovalLine[0], paintState.notchRemovalLine[1]);
				}
			}
		}

		/// <summary>
		/// A press selects the nearest contour point within 6 pixels (for DeleteSelectedContourPoint)
		/// and activates the patch under it, which is reported by PatchClickActivatedEvent.
		/// </summary>
		protected override unsafe void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			OBImageView view = OBImagerLib.View(obImageActive);
			if (view == null)
			{
				return;
			}
			view.ClientSize = new Size(Math.Max(1, ClientSize.Width), Math.Max(1, ClientSize.Height));
			view.SelectedContourPoint = -1;
			double nearest = 6;
			for (int i = 0; i < view.Contour.Count; i++)
			{
				double distance = OBImagerLib.Distance(view.ToControl(view.Contour[i]), e.Location);
				if (distance <= nearest)
				{
					nearest = distance;
					view.SelectedContourPoint = i;
				}
			}
			foreach (ImagePatch patch in view.Patches)
			{
				using (GraphicsPath path = new GraphicsPath())
				{
					path.AddPolygon(Array.ConvertAll(patch.Outline(), p => view.ToControl(p)));
					if (path.IsVisible(e.Location))
					{
						view.ActivePatch = patch.Name;
						FirePatchClickActivated(true, patch.Name);
						Invalidate();
						return;
					}
				}
			}
		}
		#endregion
	}

	#region Paint state, exception and event arguments
	/// <summary>What the next paint draws over the view: a highlight frame and the notch removal line.</summary>
	public struct OBImagerPaintState
	{
		public bool drawHighlight;
		public Rectangle highlight;
		public bool drawNotchRemovalLine;
		public Vec2D[] notchRemovalLine;
	}

	/// <summary>An error of the imaging engine; the message is the error's name.</summary>
	public class OBImagerException : ApplicationException
	{
		public OBImagerException(string message) : base(message)
		{
		}
	}

	/// <summary>The colour under the tracking point, as RGB and HSV values and lightness.</summary>
	public class TrackingDataChangedEventArgs : EventArgs
	{
		public Vec2D trackPoint;
		public double r, g, b, h, s, v, l;

		public TrackingDataChangedEventArgs(Vec2D trackPoint, double r, double g, double b, double h, double s, double v, double l)
		{
			this.trackPoint = trackPoint;
			this.r = r;
			this.g = g;
			this.b = b;
			this.h = h;
			this.s = s;
			this.v = v;
			this.l = l;
		}
	}

	/// <summary>A marker (its Landmark number) placed at x, y.</summary>
	public class NewMarkerLocationEventArgs : EventArgs
	{
		public ushort type;
		public double x, y;

		public NewMarkerLocationEventArgs(ushort type, double x, double y)
		{
			this.type = type;
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>A patch (or the edge patch) activated or deactivated by a click.</summary>
	public class PatchClickActivatedEventArgs : EventArgs
	{
		public bool activated;
		public string name;

		public PatchClickActivatedEventArgs(bool activated, string name)
		{
			this.activated = activated;
			this.name = name;
		}
	}

	/// <summary>The mouse mode before and after a change, as OBImager.Mouse numbers.</summary>
	public class MouseModeChangedEventArgs : EventArgs
	{
		public int oldMouseMode;
		public int newMouseMode;

		public MouseModeChangedEventArgs(int oldMouseMode, int newMouseMode)
		{
			this.oldMouseMode = oldMouseMode;
			this.newMouseMode = newMouseMode;
		}
	}
	#endregion
}
