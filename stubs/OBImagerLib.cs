// Stand-in for OBImagerLib, the native (C++/MFC) imaging engine behind OBImager, and for
// the native reading of the .pat patch shapes that OBImager and PatchBrowser share. The
// engine cannot be had here. This stand-in keeps, per named view, the photo, its markers, a contour
// found by threshold, alignment tools, an edge patch and .pat patches; it computes from them and draws
// them. It holds no licence key: CheckPassword refuses every password, as the engine does for a wrong
// one (PasswordIncorrect). Only OBImager.StartForTest, below, starts an OBImager behind that check;
// the program never calls it, only tests do (by reflection).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes;
using Axis2D = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Axis2D;
using ModellerLandmark = MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark;

#region Native types
/// <summary>The engine's array of objects; here it carries the number under which the stand-in keeps the managed list.</summary>
public struct CObArray { public int handle; }
/// <summary>One view of the engine (photo and overlay); carries the number of the managed OBImageView.</summary>
public struct COBImage { public int handle; }
/// <summary>A native string object, such as the licence password.</summary>
public struct NativeObject { public int handle; }
public struct HICON__ { public int unused; }
public struct CRect { public int left, top, right, bottom; }
public struct CMarkerArr { public int handle; }
public struct NativeSplineSet { public int handle; }
#endregion

namespace MELTAZA.ELNOREN.Forms.Controls
{
	#region Test-only start
	public partial class OBImager
	{
		/// <summary>
		/// Test only: starts this OBImager without the licence check, so that tests can try what
		/// lies behind it. The program never calls this; it starts through Start, which is refused.
		/// </summary>
		internal void StartForTest()
		{
			StartEngine();
		}
	}
	#endregion

	/// <summary>
	/// The engine's entry points, called by the managed half of OBImager with native pointers.
	/// </summary>
	internal static unsafe class OBImagerLib
	{
		#region Handles
		private static readonly Dictionary<int, object> objects = new Dictionary<int, object>();
		private static int nextHandle = 1;

		private static int Register(object managed)
		{
			lock (objects)
			{
				int handle = nextHandle++;
				objects[handle] = managed;
				return handle;
			}
		}

		private static object Find(int handle)
		{
			lock (objects)
			{
				object managed;
				objects.TryGetValue(handle, out managed);
				return managed;
			}
		}

		private static void Release(int handle)
		{
			lock (objects)
			{
				objects.Remove(handle);
			}
		}

		/// <summary>A new native array holding a managed list.</summary>
		internal static CObArray* NewArray(object list)
		{
			CObArray* array = (CObArray*)Marshal.AllocHGlobal(sizeof(CObArray));
			array->handle = Register(list);
			return array;
		}

		/// <summary>Makes a block of native memory an array holding a managed list (the CObArray constructor).</summary>
		internal static CObArray* ConstructArray(CObArray* memory, object list)
		{
			memory->handle = Register(list);
			return memory;
		}

		internal static object ArrayList(CObArray* array)
		{
			return array == null ? null : Find(array->handle);
		}

		internal static void DeleteArray(CObArray* array)
		{
			if (array != null)
			{
				Release(array->handle);
				Marshal.FreeHGlobal((IntPtr)array);
			}
		}

		internal static NativeObject* NewString(string text)
		{
			NativeObject* native = (NativeObject*)Marshal.AllocHGlobal(sizeof(NativeObject));
			native->handle = Register(text);
			return native;
		}

		internal static void DeleteString(NativeObject* native)
		{
			if (native != null)
			{
				Release(native->handle);
				Marshal.FreeHGlobal((IntPtr)native);
			}
		}

		/// <summary>A new, empty view under the given name.</summary>
		internal static COBImage* COBImage_New(string name)
		{
			COBImage* image = (COBImage*)Marshal.AllocHGlobal(sizeof(COBImage));
			image->handle = Register(new OBImageView(name));
			return image;
		}

		internal static void COBImage_Delete(COBImage* image)
		{
			if (image != null)
			{
				OBImageView view = View(image);
				if (view != null)
				{
					view.DeletePhoto();
				}
				Release(image->handle);
				Marshal.FreeHGlobal((IntPtr)image);
			}
		}

		/// <summary>The managed view behind a native view pointer, or null.</summary>
		internal static OBImageView View(COBImage* image)
		{
			return image == null ? null : Find(image->handle) as OBImageView;
		}
		#endregion

		#region Licence
		/// <summary>
		/// Checks the licence password. No key is held here, so every password is refused.
		/// </summary>
		internal static int CheckPassword(NativeObject* password)
		{
			return (int)OBImager.OBImagerError.PasswordIncorrect;
		}
		#endregion

		#region Calls of the managed half
		internal static void COBImage_Set_DrawStyle(COBImage* image, int style)
		{
			View(image).DrawStyle = style;
		}

		internal static double COBImage_Get_Radial3DPatchHeight(COBImage* image)
		{
			ImagePatch patch = View(image).ActivePatchObject;
			return patch == null ? 10001 : patch.Height;
		}

		internal static void COBImage_Set_Radial3DPatchHeight(COBImage* image, double height)
		{
			ImagePatch patch = View(image).ActivePatchObject;
			if (patch != null)
			{
				patch.Height = height;
				View(image).Changed = true;
			}
		}

		internal static double COBImage_Get_PixPerMM(COBImage* image)
		{
			return View(image).PixelsPerMM;
		}

		internal static void COBImage_Set_PatchLength(COBImage* image, double length)
		{
			ImagePatch patch = View(image).ActivePatchObject;
			if (patch != null)
			{
				patch.Length = length;
				View(image).Changed = true;
			}
		}

		internal static int COBImage_AddMarkerToMarkerArray(COBImage* image, int coordinateSystem, int markerType, double x, double y)
		{
			OBImageView view = View(image);
			if (view == null)
			{
				return (int)OBImager.OBImagerError.MissingOBImage;
			}
			PointF point = view.ToBitmap(coordinateSystem, x, y);
			view.SetMarker((Landmark)markerType, point);
			return 0;
		}

		/// <summary>
		/// Records where a marker goes by default; the marker is placed there unless one lies
		/// within the tolerance (bitmap pixels) already.
		/// </summary>
		internal static int COBImage_SetMarkerDefaultPos(COBImage* image, int coordinateSystem, int markerType, double x, double y, double tolerance)
		{
			OBImageView view = View(image);
			if (view == null)
			{
				return (int)OBImager.OBImagerError.MissingOBImage;
			}
			PointF point = view.ToBitmap(coordinateSystem, x, y);
			ImageMarker marker;
			if (!view.Markers.TryGetValue((Landmark)markerType, out marker) || Distance(marker.Position, point) > tolerance)
			{
				view.SetMarker((Landmark)markerType, point);
			}
			return 0;
		}

		/// <summary>The share of the photo's pixels darker than the trigger level, in percent.</summary>
		internal static double COBImage_GetPixelBelowThreshold(COBImage* image, short threshold)
		{
			OBImageView view = View(image);
			if (view.Photo == null)
			{
				return 0;
			}
			byte[] grey = view.Grey();
			int level = OBImageView.GreyLevel(threshold);
			int below = 0;
			foreach (byte value in grey)
			{
				if (value < level)
				{
					below++;
				}
			}
			return 100.0 * below / grey.Length;
		}

		/// <summary>
		/// Adds two lines across the calibration piece (DCP to PCP), at the given
		/// distances along it from DCP, moved sideways by offsetPerp; all in mm.
		/// </summary>
		internal static int COBImage_CalibrationPieceAddLines(COBImage* image, double offset1MM, double offset2MM, double offsetPerpMM, double lineLengthMM, short pixelWidth, byte r, byte g, byte b)
		{
			OBImageView view = View(image);
			ImageMarker m1, m2;
			if (!view.Markers.TryGetValue(Landmark.DCP, out m1) || !view.Markers.TryGetValue(Landmark.PCP, out m2))
			{
				return (int)OBImager.OBImagerError.MissingMarker;
			}
			double ppmm = view.PixelsPerMM;
			if (ppmm == 10001)
			{
				return (int)OBImager.OBImagerError.NoRefPieceLength;
			}
			double dx = m2.Position.X - m1.Position.X, dy = m2.Position.Y - m1.Position.Y;
			double length = Math.Sqrt(dx * dx + dy * dy);
			double ux = dx / length, uy = dy / length;
			foreach (double along in new double[] { offset1MM, offset2MM })
			{
				double cx = m1.Position.X + ux * along * ppmm - uy * offsetPerpMM * ppmm;
				double cy = m1.Position.Y + uy * along * ppmm + ux * offsetPerpMM * ppmm;
				double half = lineLengthMM * ppmm / 2;
				view.Lines.Add(new ImageLine(new PointF((float)(cx + uy * half), (float)(cy - ux * half)), new PointF((float)(cx - uy * half), (float)(cy + ux * half)), pixelWidth, Color.FromArgb(r, g, b)));
			}
			view.Changed = true;
			return 0;
		}

		internal static int COBImage_Mirror(COBImage* image, int axis)
		{
			View(image).Mirror((Axis2D)axis);
			return 0;
		}

		internal static int COBImage_OverlayChangedSinceLoad(COBImage* image)
		{
			return View(image).Changed ? 1 : 0;
		}

		internal static int COBImage_Get_EdgePatchExists(COBImage* image)
		{
			return View(image).EdgePatch != null ? 1 : 0;
		}

		internal static void CBase_Zoom(COBImage* image, double scale)
		{
			OBImageView view = View(image);
			if (view != null && scale > 0)
			{
				view.Zoom *= scale;
			}
		}

		internal static int CBase_Rotate(COBImage* image, int clockwiseAngleCode)
		{
			OBImageView view = View(image);
			if (view.Photo == null)
			{
				return (int)OBImager.OBImagerError.MisingLeadbitmap;
			}
			for (int turn = 0; turn < clockwiseAngleCode; turn++)
			{
				view.RotateClockwise90();
			}
			return 0;
		}

		internal static void CContour_Delete_Selected(COBImage* image)
		{
			OBImageView view = View(image);
			if (view != null && view.SelectedContourPoint >= 0 && view.SelectedContourPoint < view.Contour.Count)
			{
				view.Contour.RemoveAt(view.SelectedContourPoint);
				view.SelectedContourPoint = -1;
				view.Changed = true;
			}
		}

		internal static int CEdgePatch_Set_ZLengthBelow(COBImage* image, double length)
		{
			OBImageView view = View(image);
			if (view == null || view.EdgePatch == null)
			{
				return (int)OBImager.OBImagerError.MissingPatch;
			}
			view.EdgePatch.Below = length;
			view.Changed = true;
			return 0;
		}

		internal static int CEdgePatch_Set_ZLengthAbove(COBImage* image, double length)
		{
			OBImageView view = View(image);
			if (view == null || view.EdgePatch == null)
			{
				return (int)OBImager.OBImagerError.MissingPatch;
			}
			view.EdgePatch.Above = length;
			view.Changed = true;
			return 0;
		}

		internal static void CEdgePatch_Update_Shape(COBImage* image)
		{
			OBImageView view = View(image);
			if (view != null)
			{
				view.UpdateEdgePatch();
			}
		}
		#endregion

		#region Helpers
		internal static double Distance(PointF a, PointF b)
		{
			double dx = a.X - b.X, dy = a.Y - b.Y;
			return Math.Sqrt(dx * dx + dy * dy);
		}
		#endregion
	}

	#region Overlay objects
	/// <summary>A marker on a view, in bitmap coordinates.</summary>
	internal class ImageMarker
	{
		public PointF Position;
		public bool Visible = true;
		public string Initials = string.Empty;
	}

	/// <summary>A straight line drawn on a view, in bitmap coordinates.</summary>
	internal class ImageLine
	{
		public PointF Start, End;
		public int Width;
		public Color Colour;

		public ImageLine(PointF start, PointF end, int width, Color colour)
		{
			Start = start;
			End = end;
			Width = width;
			Colour = colour;
		}
	}

	/// <summary>An alignment tool: its high and low points and its line thickness, in bitmap pixels.</summary>
	internal class ImageAlignmentTool
	{
		public PointF AHi, ALo;
		public double Thickness;
	}

	/// <summary>
	/// The edge patch: a stretch of the contour around its centre, Below and Above pixels long
	/// along the contour, raised by RadialHeight mm.
	/// </summary>
	internal class ImageEdgePatch
	{
		public PointF Centre;
		public double Below, Above;
		public double RadialHeight;
		public List<PointF> Shape = new List<PointF>();
	}

	/// <summary>A .pat patch placed on a view: its shape, centre and length in bitmap pixels, height in mm.</summary>
	internal class ImagePatch
	{
		public string Name;
		public string FileName;
		public PatchShape Shape;
		public bool MirrorInX;
		public PointF Centre;
		public double Length;
		public double Height;

		/// <summary>The outline on the bitmap: the shape scaled to Length, mirrored if asked, moved to Centre.</summary>
		public PointF[] Outline()
		{
			PointF[] outline = new PointF[Shape.Points.Count];
			for (int i = 0; i < outline.Length; i++)
			{
				float x = Shape.Points[i].X * (float)Length;
				outline[i] = new PointF(Centre.X + (MirrorInX ? -x : x), Centre.Y + Shape.Points[i].Y * (float)Length);
			}
			return outline;
		}
	}
	#endregion

	#region Patch shapes
	/// <summary>
	/// A patch shape read from a .pat file: plain text, one item a line, '#' starts a comment.
	/// "height h" gives the default radial height in mm; every other line is an outline point
	/// "x y". The outline is stored as read and then scaled so that its extent along y is 1 and
	/// centred on the origin, so that a patch's length scales it.
	/// </summary>
	public class PatchShape
	{
		#region Fields
		public string Name;
		public double DefaultHeight;
		public List<PointF> Points = new List<PointF>();
		#endregion

		#region Reading
		public static PatchShape Read(string name, string fileName)
		{
			PatchShape shape = new PatchShape();
			shape.Name = name;
			foreach (string rawLine in File.ReadAllLines(fileName))
			{
				string line = rawLine;
				int comment = line.IndexOf('#');
				if (comment >= 0)
				{
					line = line.Substring(0, comment);
				}
				string[] fields = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length == 0)
				{
					continue;
				}
				if (fields[0].Equals("height", StringComparison.OrdinalIgnoreCase) && fields.Length == 2)
				{
					shape.DefaultHeight = double.Parse(fields[1], CultureInfo.InvariantCulture);
				}
				else if (fields.Length == 2)
				{
					shape.Points.Add(new PointF(float.Parse(fields[0], CultureInfo.InvariantCulture), float.Parse(fields[1], CultureInfo.InvariantCulture)));
				}
				else
				{
					throw new FormatException(fileName + ": not a patch line: " + rawLine);
				}
			}
			if (shape.Points.Count < 3)
			{
				throw new FormatException(fileName + ": a patch needs at least three outline points");
			}
			shape.Normalise();
			return shape;
		}

		private void Normalise()
		{
			float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
			foreach (PointF p in Points)
			{
				minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
				minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
			}
			float extent = maxY - minY > 0 ? maxY - minY : 1;
			float cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
			for (int i = 0; i < Points.Count; i++)
			{
				Points[i] = new PointF((Points[i].X - cx) / extent, (Points[i].Y - cy) / extent);
			}
		}
		#endregion

		#region Drawing
		/// <summary>The outline fitted, with a small margin, into the given square cell.</summary>
		public PointF[] FitInto(RectangleF cell, bool mirrorInX)
		{
			float width = 0;
			foreach (PointF p in Points)
			{
				width = Math.Max(width, Math.Abs(p.X) * 2);
			}
			float scale = (Math.Min(cell.Width, cell.Height) - 4) / Math.Max(1f, width);
			PointF[] fitted = new PointF[Points.Count];
			for (int i = 0; i < fitted.Length; i++)
			{
				float x = mirrorInX ? -Points[i].X : Points[i].X;
				fitted[i] = new PointF(cell.X + cell.Width / 2 + x * scale, cell.Y + cell.Height / 2 + Points[i].Y * scale);
			}
			return fitted;
		}
		#endregion
	}
	#endregion

	/// <summary>
	/// One named view of the engine: the photo, its overlay and how it is shown on the control.
	/// Overlay coordinates are bitmap pixels; the control shows the photo fitted to its client
	/// area, times Zoom, moved by Pan.
	/// </summary>
	internal class OBImageView
	{
		#region Fields
		public string Name;
		public Bitmap Photo;
		public int DrawStyle;
		public Size ClientSize = new Size(1, 1);
		public double Zoom = 1;
		public PointF Pan;
		public double RefPieceLength = 10001;
		public double PixelsPerMMOverride = 10001;
		public bool Changed;
		public Dictionary<Landmark, ImageMarker> Markers = new Dictionary<Landmark, ImageMarker>();
		public List<PointF> Contour = new List<PointF>();
		public List<PointF> BackupContour;
		public int SelectedContourPoint = -1;
		public List<ImageLine> Lines = new List<ImageLine>();
		public Dictionary<string, ImageAlignmentTool> AlignmentTools = new Dictionary<string, ImageAlignmentTool>();
		public string ActiveAlignmentTool = string.Empty;
		public ImageEdgePatch EdgePatch;
		public List<ImagePatch> Patches = new List<ImagePatch>();
		public string ActivePatch = string.Empty;
		public int NextPatchIndex;
		public OBImager.Entity ActiveEntity = OBImager.Entity.NoEntity;
		public string ActiveEntityName = string.Empty;
		private byte[] grey;
		#endregion

		public OBImageView(string name)
		{
			Name = name;
		}

		#region Photo
		public Size BitmapSize
		{
			get { return Photo != null ? Photo.Size : ClientSize; }
		}

		public void SetPhoto(Bitmap photo)
		{
			DeletePhoto();
			Photo = photo;
			Zoom = 1;
			Pan = PointF.Empty;
		}

		public void DeletePhoto()
		{
			if (Photo != null)
			{
				Photo.Dispose();
			}
			Photo = null;
			grey = null;
		}

		/// <summary>The photo's grey levels (0-255), row by row.</summary>
		public byte[] Grey()
		{
			if (grey == null && Photo != null)
			{
				int width = Photo.Width, height = Photo.Height;
				grey = new byte[width * height];
				using (Bitmap copy = new Bitmap(width, height, PixelFormat.Format32bppArgb))
				{
					using (Graphics g = Graphics.FromImage(copy))
					{
						g.DrawImage(Photo, 0, 0, width, height);
					}
					BitmapData data = copy.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
					int[] pixels = new int[width * height];
					for (int row = 0; row < height; row++)
					{
						Marshal.Copy(data.Scan0 + row * data.Stride, pixels, row * width, width);
					}
					copy.UnlockBits(data);
					for (int i = 0; i < pixels.Length; i++)
					{
						int p = pixels[i];
						grey[i] = (byte)((((p >> 16) & 255) * 299 + ((p >> 8) & 255) * 587 + (p & 255) * 114) / 1000);
					}
				}
			}
			return grey;
		}

		/// <summary>The grey level of a trigger level, given in percent of full brightness.</summary>
		public static int GreyLevel(int triggerLevel)
		{
			return Math.Max(0, Math.Min(255, triggerLevel * 255 / 100));
		}

		/// <summary>The value of an EXIF tag of the photo: a rational as a double, ASCII as a string; null when absent.</summary>
		public object ExifValue(int tag)
		{
			if (Photo == null || Array.IndexOf(Photo.PropertyIdList, tag) < 0)
			{
				return null;
			}
			PropertyItem item = Photo.GetPropertyItem(tag);
			if (item.Type == 2)
			{
				return Encoding.ASCII.GetString(item.Value).TrimEnd('\0', ' ');
			}
			if ((item.Type == 5 || item.Type == 10) && item.Value.Length >= 8)
			{
				double numerator = item.Type == 5 ? BitConverter.ToUInt32(item.Value, 0) : BitConverter.ToInt32(item.Value, 0);
				double denominator = item.Type == 5 ? BitConverter.ToUInt32(item.Value, 4) : BitConverter.ToInt32(item.Value, 4);
				return denominator == 0 ? 0.0 : numerator / denominator;
			}
			return null;
		}
		#endregion

		#region Coordinates
		private double Scale
		{
			get
			{
				Size bitmap = BitmapSize;
				double fit = Math.Min((double)ClientSize.Width / Math.Max(1, bitmap.Width), (double)ClientSize.Height / Math.Max(1, bitmap.Height));
				return fit * Zoom;
			}
		}

		private PointF Offset
		{
			get
			{
				Size bitmap = BitmapSize;
				double scale = Scale;
				return new PointF((float)((ClientSize.Width - bitmap.Width * scale) / 2 + Pan.X), (float)((ClientSize.Height - bitmap.Height * scale) / 2 + Pan.Y));
			}
		}

		public PointF ToControl(PointF bitmapPoint)
		{
			double scale = Scale;
			PointF offset = Offset;
			return new PointF((float)(offset.X + bitmapPoint.X * scale), (float)(offset.Y + bitmapPoint.Y * scale));
		}

		public PointF ToBitmap(PointF controlPoint)
		{
			double scale = Scale;
			PointF offset = Offset;
			return new PointF((float)((controlPoint.X - offset.X) / scale), (float)((controlPoint.Y - offset.Y) / scale));
		}

		/// <summary>A point given in one of OBImager's coordinate systems, in bitmap pixels.</summary>
		public PointF ToBitmap(int coordinateSystem, double x, double y)
		{
			switch ((OBImager.CoordinateSystem)coordinateSystem)
			{
				case OBImager.CoordinateSystem.ControlCoords:
					return ToBitmap(new PointF((float)x, (float)y));
				case OBImager.CoordinateSystem.NormalisedLeadBitmapCoords:
					return new PointF((float)(x * BitmapSize.Width), (float)(y * BitmapSize.Height));
				case OBImager.CoordinateSystem.NormalisedControlCoords:
					return ToBitmap(new PointF((float)(x * ClientSize.Width), (float)(y * ClientSize.Height)));
				default:
					return new PointF((float)x, (float)y);
			}
		}
		#endregion

		#region Markers
		public void SetMarker(Landmark type, PointF position)
		{
			ImageMarker marker;
			if (!Markers.TryGetValue(type, out marker))
			{
				marker = new ImageMarker();
				Markers[type] = marker;
			}
			marker.Position = position;
			Changed = true;
		}

		/// <summary>
		/// Pixels per mm from the calibration piece: the distance between DCP and PCP
		/// over RefPieceLength; a loaded overlay's value when it has one; otherwise 10001.
		/// </summary>
		public double PixelsPerMM
		{
			get
			{
				ImageMarker m1, m2;
				if (RefPieceLength != 10001 && RefPieceLength > 0 && Markers.TryGetValue(Landmark.DCP, out m1) && Markers.TryGetValue(Landmark.PCP, out m2))
				{
					return OBImagerLib.Distance(m1.Position, m2.Position) / RefPieceLength;
				}
				return PixelsPerMMOverride;
			}
		}
		#endregion

		#region Contour
		/// <summary>
		/// Finds the contour of the region darker than the trigger level (percent of full
		/// brightness) that holds the seed marker, or the largest such region when the seed marker
		/// is missing or lies outside every region. The outline is traced pixel by pixel; a contour
		/// of fewer than minPoints points is refused (ContourTooSmall), and one of more than
		/// maxPoints is thinned evenly to maxPoints.
		/// </summary>
		public int FindContour(Landmark seed, int triggerLevel, int minPoints, int maxPoints)
		{
			if (Photo == null)
			{
				return (int)OBImager.OBImagerError.MisingLeadbitmap;
			}
			byte[] levels = Grey();
			int width = Photo.Width, height = Photo.Height;
			int level = GreyLevel(triggerLevel);
			int[] label = new int[levels.Length];
			int regions = 0, bestRegion = 0, bestArea = 0, seedRegion = 0;
			int seedIndex = -1;
			ImageMarker seedMarker;
			if (Markers.TryGetValue(seed, out seedMarker))
			{
				int sx = (int)seedMarker.Position.X, sy = (int)seedMarker.Position.Y;
				if (sx >= 0 && sy >= 0 && sx < width && sy < height)
				{
					seedIndex = sy * width + sx;
				}
			}
			Stack<int> stack = new Stack<int>();
			for (int start = 0; start < levels.Length; start++)
			{
				if (levels[start] >= level || label[start] != 0)
				{
					continue;
				}
				regions++;
				int area = 0;
				label[start] = regions;
				stack.Push(start);
				while (stack.Count > 0)
				{
					int i = stack.Pop();
					area++;
					int x = i % width, y = i / width;
					if (x > 0) Visit(i - 1, levels, level, label, regions, stack);
					if (x < width - 1) Visit(i + 1, levels, level, label, regions, stack);
					if (y > 0) Visit(i - width, levels, level, label, regions, stack);
					if (y < height - 1) Visit(i + width, levels, level, label, regions, stack);
				}
				if (area > bestArea)
				{
					bestArea = area;
					bestRegion = regions;
				}
			}
			if (seedIndex >= 0 && label[seedIndex] != 0)
			{
				seedRegion = label[seedIndex];
			}
			int region = seedRegion != 0 ? seedRegion : bestRegion;
			if (region == 0)
			{
				return (int)OBImager.OBImagerError.FindingContour;
			}
			List<PointF> traced = Trace(label, width, height, region);
			if (traced.Count < minPoints)
			{
				return (int)OBImager.OBImagerError.ContourTooSmall;
			}
			if (maxPoints > 0 && traced.Count > maxPoints)
			{
				List<PointF> thinned = new List<PointF>(maxPoints);
				for (int i = 0; i < maxPoints; i++)
				{
					thinned.Add(traced[(int)((long)i * traced.Count / maxPoints)]);
				}
				traced = thinned;
			}
			Contour = traced;
			SelectedContourPoint = -1;
			Changed = true;
			return 0;
		}

		private static void Visit(int i, byte[] levels, int level, int[] label, int region, Stack<int> stack)
		{
			if (label[i] == 0 && levels[i] < level)
			{
				label[i] = region;
				stack.Push(i);
			}
		}

		private static readonly int[] stepX = { -1, -1, 0, 1, 1, 1, 0, -1 };
		private static readonly int[] stepY = { 0, -1, -1, -1, 0, 1, 1, 1 };

		/// <summary>Moore-neighbour tracing of a labelled region's outer boundary, clockwise on screen.</summary>
		private static List<PointF> Trace(int[] label, int width, int height, int region)
		{
			List<PointF> boundary = new List<PointF>();
			int start = Array.IndexOf(label, region);
			int sx = start % width, sy = start / width;
			int px = sx, py = sy, back = 0;
			boundary.Add(new PointF(px, py));
			int limit = 4 * label.Length + 8;
			while (limit-- > 0)
			{
				int found = -1;
				for (int k = 1; k <= 8; k++)
				{
					int d = (back + k) % 8;
					int qx = px + stepX[d], qy = py + stepY[d];
					if (qx >= 0 && qy >= 0 && qx < width && qy < height && label[qy * width + qx] == region)
					{
						found = d;
						break;
					}
				}
				if (found < 0)
				{
					break;
				}
				int bx = px + stepX[(found + 7) % 8], by = py + stepY[(found + 7) % 8];
				px += stepX[found];
				py += stepY[found];
				back = Direction(bx - px, by - py);
				if (px == sx && py == sy)
				{
					break;
				}
				boundary.Add(new PointF(px, py));
			}
			return boundary;
		}

		private static int Direction(int dx, int dy)
		{
			for (int d = 0; d < 8; d++)
			{
				if (stepX[d] == dx && stepY[d] == dy)
				{
					return d;
				}
			}
			return 0;
		}

		/// <summary>
		/// Removes, in one pass round the contour, each point where the contour turns at an
		/// inside angle sharper than angleDegrees (180 is straight), so a larger angle leaves
		/// fewer points. With repeat, passes run until no point goes.
		/// </summary>
		public void Filter(int angleDegrees, bool repeat)
		{
			bool removed;
			do
			{
				removed = false;
				for (int i = 0; Contour.Count > 3 && i < Contour.Count; i++)
				{
					PointF previous = Contour[(i + Contour.Count - 1) % Contour.Count];
					PointF next = Contour[(i + 1) % Contour.Count];
					PointF point = Contour[i];
					double ax = previous.X - point.X, ay = previous.Y - point.Y, bx = next.X - point.X, by = next.Y - point.Y;
					double lengths = Math.Sqrt(ax * ax + ay * ay) * Math.Sqrt(bx * bx + by * by);
					double angle = lengths == 0 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, (ax * bx + ay * by) / lengths))) * 180 / Math.PI;
					if (angle < angleDegrees)
					{
						Contour.RemoveAt(i);
						i--;
						removed = true;
					}
				}
			}
			while (repeat && removed);
			SelectedContourPoint = -1;
			Changed = true;
		}

		/// <summary>The contour's distal end: its lowest point on the photo (largest y).</summary>
		public PointF DistalEnd()
		{
			return Extreme(1, true);
		}

		/// <summary>The contour point with the smallest (or largest) x (axis 0) or y (axis 1).</summary>
		public PointF Extreme(int axis, bool largest)
		{
			if (Contour.Count == 0)
			{
				throw new OBImagerException("MissingContour");
			}
			PointF best = Contour[0];
			foreach (PointF p in Contour)
			{
				float value = axis == 0 ? p.X : p.Y, bestValue = axis == 0 ? best.X : best.Y;
				if (largest ? value > bestValue : value < bestValue)
				{
					best = p;
				}
			}
			return best;
		}

		/// <summary>
		/// Where the line through a and b crosses the contour, as distances t along b - a from a
		/// (a + t(b - a)), with the crossing points.
		/// </summary>
		public List<KeyValuePair<double, PointF>> Crossings(PointF a, PointF b)
		{
			List<KeyValuePair<double, PointF>> crossings = new List<KeyValuePair<double, PointF>>();
			double dx = b.X - a.X, dy = b.Y - a.Y;
			for (int i = 0; i < Contour.Count; i++)
			{
				PointF p = Contour[i], q = Contour[(i + 1) % Contour.Count];
				double ex = q.X - p.X, ey = q.Y - p.Y;
				double denominator = dx * ey - dy * ex;
				if (Math.Abs(denominator) < 1e-12)
				{
					continue;
				}
				double t = ((p.X - a.X) * ey - (p.Y - a.Y) * ex) / denominator;
				double s = ((p.X - a.X) * dy - (p.Y - a.Y) * dx) / denominator;
				if (s >= 0 && s < 1)
				{
					crossings.Add(new KeyValuePair<double, PointF>(t, new PointF((float)(a.X + t * dx), (float)(a.Y + t * dy))));
				}
			}
			crossings.Sort((left, right) => left.Key.CompareTo(right.Key));
			return crossings;
		}

		/// <summary>
		/// Cuts the contour along the line through a and b and keeps the side that holds the
		/// distal end, closed along the cut.
		/// </summary>
		public void Chop(PointF a, PointF b)
		{
			if (Crossings(a, b).Count < 2)
			{
				throw new OBImagerException("MissingIntersection");
			}
			PointF distal = DistalEnd();
			double keepSign = Side(a, b, distal);
			List<PointF> kept = new List<PointF>();
			for (int i = 0; i < Contour.Count; i++)
			{
				PointF p = Contour[i], q = Contour[(i + 1) % Contour.Count];
				double sp = Side(a, b, p) * keepSign, sq = Side(a, b, q) * keepSign;
				if (sp >= 0)
				{
					kept.Add(p);
				}
				if ((sp >= 0) != (sq >= 0) && sp != sq)
				{
					double t = sp / (sp - sq);
					kept.Add(new PointF((float)(p.X + t * (q.X - p.X)), (float)(p.Y + t * (q.Y - p.Y))));
				}
			}
			Contour = kept;
			SelectedContourPoint = -1;
			Changed = true;
		}

		private static double Side(PointF a, PointF b, PointF p)
		{
			return (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);
		}

		/// <summary>The centre of the contour's points, or of the photo when there is no contour.</summary>
		public PointF Centre()
		{
			if (Contour.Count == 0)
			{
				return new PointF(BitmapSize.Width / 2f, BitmapSize.Height / 2f);
			}
			double x = 0, y = 0;
			foreach (PointF p in Contour)
			{
				x += p.X;
				y += p.Y;
			}
			return new PointF((float)(x / Contour.Count), (float)(y / Contour.Count));
		}
		#endregion

		#region Edge patch
		/// <summary>
		/// The edge patch's shape: the contour from Below pixels before to Above pixels after the
		/// contour point nearest its centre, measured along the contour.
		/// </summary>
		public void UpdateEdgePatch()
		{
			if (EdgePatch == null)
			{
				return;
			}
			EdgePatch.Shape.Clear();
			if (Contour.Count < 2)
			{
				return;
			}
			int nearest = 0;
			for (int i = 1; i < Contour.Count; i++)
			{
				if (OBImagerLib.Distance(Contour[i], EdgePatch.Centre) < OBImagerLib.Distance(Contour[nearest], EdgePatch.Centre))
				{
					nearest = i;
				}
			}
			List<PointF> before = new List<PointF>();
			double walked = 0;
			for (int i = nearest; walked < EdgePatch.Below && before.Count < Contour.Count / 2; )
			{
				int previous = (i + Contour.Count - 1) % Contour.Count;
				walked += OBImagerLib.Distance(Contour[i], Contour[previous]);
				before.Insert(0, Contour[previous]);
				i = previous;
			}
			EdgePatch.Shape.AddRange(before);
			EdgePatch.Shape.Add(Contour[nearest]);
			walked = 0;
			for (int i = nearest, count = 0; walked < EdgePatch.Above && count < Contour.Count / 2; count++)
			{
				int next = (i + 1) % Contour.Count;
				walked += OBImagerLib.Distance(Contour[i], Contour[next]);
				EdgePatch.Shape.Add(Contour[next]);
				i = next;
			}
			Changed = true;
		}
		#endregion

		#region Patches
		public ImagePatch FindPatch(string name)
		{
			return Patches.Find(p => p.Name == name);
		}

		public ImagePatch ActivePatchObject
		{
			get { return FindPatch(ActivePatch); }
		}
		#endregion

		#region Whole overlay
		/// <summary>Mirrors the overlay in the photo's centre line across the axis (X: left and right change places).</summary>
		public void Mirror(Axis2D axis)
		{
			Size size = BitmapSize;
			Func<PointF, PointF> mirror = p => axis == Axis2D.X ? new PointF(size.Width - p.X, p.Y) : new PointF(p.X, size.Height - p.Y);
			Transform(mirror);
			foreach (ImagePatch patch in Patches)
			{
				if (axis == Axis2D.X)
				{
					patch.MirrorInX = !patch.MirrorInX;
				}
			}
		}

		/// <summary>Turns the photo and the overlay 90 degrees clockwise.</summary>
		public void RotateClockwise90()
		{
			int oldHeight = Photo.Height;
			Photo.RotateFlip(RotateFlipType.Rotate90FlipNone);
			grey = null;
			Transform(p => new PointF(oldHeight - p.Y, p.X));
		}

		private void Transform(Func<PointF, PointF> move)
		{
			foreach (ImageMarker marker in Markers.Values)
			{
				marker.Position = move(marker.Position);
			}
			Contour = Contour.ConvertAll(p => move(p));
			if (BackupContour != null)
			{
				BackupContour = BackupContour.ConvertAll(p => move(p));
			}
			foreach (ImageLine line in Lines)
			{
				line.Start = move(line.Start);
				line.End = move(line.End);
			}
			foreach (ImageAlignmentTool tool in AlignmentTools.Values)
			{
				tool.AHi = move(tool.AHi);
				tool.ALo = move(tool.ALo);
			}
			if (EdgePatch != null)
			{
				EdgePatch.Centre = move(EdgePatch.Centre);
				EdgePatch.Shape = EdgePatch.Shape.ConvertAll(p => move(p));
			}
			foreach (ImagePatch patch in Patches)
			{
				patch.Centre = move(patch.Centre);
			}
			Changed = true;
		}

		/// <summary>Deletes the kinds of overlay object named in the filter, and the photo for LeadBitmap.</summary>
		public void DeleteSelective(OBImager.ObjectFilter filter)
		{
			if ((filter & OBImager.ObjectFilter.LeadBitmap) != 0) DeletePhoto();
			if ((filter & OBImager.ObjectFilter.Markers) != 0) Markers.Clear();
			if ((filter & OBImager.ObjectFilter.Contour) != 0) { Contour.Clear(); SelectedContourPoint = -1; }
			if ((filter & OBImager.ObjectFilter.Patches) != 0) { Patches.Clear(); ActivePatch = string.Empty; }
			if ((filter & OBImager.ObjectFilter.EdgePatch) != 0) EdgePatch = null;
			if ((filter & OBImager.ObjectFilter.AlignmentTool) != 0) { AlignmentTools.Clear(); ActiveAlignmentTool = string.Empty; }
			if ((filter & OBImager.ObjectFilter.Lines) != 0) Lines.Clear();
			Changed = true;
		}

		/// <summary>
		/// The modeller landmark a photo marker stands for when the socket builder reads the overlay
		/// (GeoModeller.OVReadString): the true distal end is the model's DISTAL_POINT, the
		/// mid patella tendon its MPT, and the lateral photo's femoral condyle marker its FLARE_TOP
		/// (the proximal landmark the builder asks the sagittal photo for). Other markers (the scale
		/// beads, the tools' markers) have none and are written as NotApplicable, which the modeller
		/// passes over.
		/// </summary>
		internal static readonly Dictionary<Landmark, ModellerLandmark> ModellerLandmarks = new Dictionary<Landmark, ModellerLandmark>
		{
			{ Landmark.TDE, ModellerLandmark.DISTAL_POINT },
			{ Landmark.MPT, ModellerLandmark.MPT },
			{ Landmark.LFC, ModellerLandmark.FLARE_TOP },
		};

		/// <summary>
		/// The overlay as text in the form the modeller's OVReadString reads (see there), one item a
		/// line, numbers in the invariant culture, picture pixels with y downwards:
		/// "pixelsPerMM v", "calibratedPixelsPerMMAt1000MM v" (when given),
		/// "marker &lt;modeller landmark&gt; x y &lt;marker type&gt; &lt;visible 0/1&gt; &lt;initials&gt;",
		/// "contour x1 y1 ...", "edgepatch &lt;radial height mm&gt; cx cy below above",
		/// "patch &lt;name&gt; &lt;file&gt; &lt;height mm&gt; &lt;landmark&gt; cx cy length mirror 0/1".
		/// The modeller reads the leading fields and passes over the rest and over the imaging-only
		/// lines "line x1 y1 x2 y2 width argb" and "tool hix hiy lox loy thickness name".
		/// </summary>
		public string Save(double calibratedPixelsPerMMAt1000MM = 10001)
		{
			StringBuilder text = new StringBuilder();
			text.Append("pixelsPerMM ").Append(Number(PixelsPerMM)).Append('\n');
			if (calibratedPixelsPerMMAt1000MM != 10001)
			{
				text.Append("calibratedPixelsPerMMAt1000MM ").Append(Number(calibratedPixelsPerMMAt1000MM)).Append('\n');
			}
			foreach (KeyValuePair<Landmark, ImageMarker> marker in Markers)
			{
				ModellerLandmark landmark;
				if (!ModellerLandmarks.TryGetValue(marker.Key, out landmark))
				{
					landmark = ModellerLandmark.NotApplicable;
				}
				text.Append("marker " + landmark + " " + Number(marker.Value.Position.X) + " " + Number(marker.Value.Position.Y) + " " + (int)marker.Key + " " + (marker.Value.Visible ? 1 : 0) + " " + marker.Value.Initials).Append('\n');
			}
			StringBuilder contour = new StringBuilder("contour");
			foreach (PointF p in Contour)
			{
				contour.Append(" " + Number(p.X) + " " + Number(p.Y));
			}
			text.Append(contour).Append('\n');
			foreach (ImageLine line in Lines)
			{
				text.Append("line " + Number(line.Start.X) + " " + Number(line.Start.Y) + " " + Number(line.End.X) + " " + Number(line.End.Y) + " " + line.Width + " " + line.Colour.ToArgb()).Append('\n');
			}
			foreach (KeyValuePair<string, ImageAlignmentTool> tool in AlignmentTools)
			{
				text.Append("tool " + Number(tool.Value.AHi.X) + " " + Number(tool.Value.AHi.Y) + " " + Number(tool.Value.ALo.X) + " " + Number(tool.Value.ALo.Y) + " " + Number(tool.Value.Thickness) + " " + tool.Key).Append('\n');
			}
			if (EdgePatch != null)
			{
				text.Append("edgepatch " + Number(EdgePatch.RadialHeight) + " " + Number(EdgePatch.Centre.X) + " " + Number(EdgePatch.Centre.Y) + " " + Number(EdgePatch.Below) + " " + Number(EdgePatch.Above)).Append('\n');
			}
			foreach (ImagePatch patch in Patches)
			{
				text.Append("patch " + patch.Name + " " + Path.GetFileName(patch.FileName) + " " + Number(patch.Height) + " " + ModellerLandmark.NotApplicable + " " + Number(patch.Centre.X) + " " + Number(patch.Centre.Y) + " " + Number(patch.Length) + " " + (patch.MirrorInX ? 1 : 0)).Append('\n');
			}
			return text.ToString();
		}

		/// <summary>
		/// Replaces the overlay with one in the form Save writes; patch files are found in
		/// fixedDataPath. A marker line without the marker type (as the modeller's own strings
		/// have) is placed by its modeller landmark when one of ModellerLandmarks stands for it.
		/// </summary>
		public void Load(string overlay, string fixedDataPath, double pixelsPerMM)
		{
			Markers.Clear(); Contour.Clear(); Lines.Clear(); AlignmentTools.Clear(); Patches.Clear();
			EdgePatch = null; BackupContour = null;
			PixelsPerMMOverride = 10001;
			foreach (string line in overlay.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] f = line.Split(' ');
				switch (f[0].ToLowerInvariant())
				{
					case "pixelspermm":
						PixelsPerMMOverride = Parse(f[1]);
						break;
					case "marker":
						ImageMarker marker = new ImageMarker();
						marker.Position = new PointF((float)Parse(f[2]), (float)Parse(f[3]));
						Landmark type;
						if (f.Length > 4)
						{
							type = (Landmark)int.Parse(f[4], CultureInfo.InvariantCulture);
							marker.Visible = f.Length <= 5 || f[5] == "1";
							marker.Initials = f.Length > 6 ? string.Join(" ", f, 6, f.Length - 6) : string.Empty;
						}
						else if (!ModellerLandmarkToMarker(f[1], out type))
						{
							break;
						}
						Markers[type] = marker;
						break;
					case "contour":
						for (int i = 1; i + 1 < f.Length; i += 2)
						{
							Contour.Add(new PointF((float)Parse(f[i]), (float)Parse(f[i + 1])));
						}
						break;
					case "line":
						Lines.Add(new ImageLine(new PointF((float)Parse(f[1]), (float)Parse(f[2])), new PointF((float)Parse(f[3]), (float)Parse(f[4])), int.Parse(f[5], CultureInfo.InvariantCulture), Color.FromArgb(int.Parse(f[6], CultureInfo.InvariantCulture))));
						break;
					case "tool":
						ImageAlignmentTool tool = new ImageAlignmentTool();
						tool.AHi = new PointF((float)Parse(f[1]), (float)Parse(f[2]));
						tool.ALo = new PointF((float)Parse(f[3]), (float)Parse(f[4]));
						tool.Thickness = Parse(f[5]);
						ActiveAlignmentTool = string.Join(" ", f, 6, f.Length - 6);	// active, as a tool is when it is made
						AlignmentTools[ActiveAlignmentTool] = tool;
						break;
					case "edgepatch":
						if (f.Length < 6)
						{
							break;	// a modeller-only edge patch line, without its place on the photo
						}
						EdgePatch = new ImageEdgePatch();
						EdgePatch.RadialHeight = Parse(f[1]);
						EdgePatch.Centre = new PointF((float)Parse(f[2]), (float)Parse(f[3]));
						EdgePatch.Below = Parse(f[4]);
						EdgePatch.Above = Parse(f[5]);
						break;
					case "patch":
						if (f.Length < 9)
						{
							break;	// a modeller-only patch line, without its place on the photo
						}
						ImagePatch patch = new ImagePatch();
						patch.Name = f[1];
						patch.FileName = Path.Combine(fixedDataPath ?? string.Empty, f[2]);
						patch.Height = Parse(f[3]);
						patch.Centre = new PointF((float)Parse(f[5]), (float)Parse(f[6]));
						patch.Length = Parse(f[7]);
						patch.MirrorInX = f[8] == "1";
						patch.Shape = PatchShape.Read(patch.Name, patch.FileName);
						Patches.Add(patch);
						break;
				}
			}
			if (pixelsPerMM != 10001)
			{
				PixelsPerMMOverride = pixelsPerMM;
			}
			UpdateEdgePatch();
			Changed = false;
		}

		/// <summary>The photo marker that stands for a modeller landmark named (or numbered) in an overlay string.</summary>
		private static bool ModellerLandmarkToMarker(string name, out Landmark type)
		{
			foreach (KeyValuePair<Landmark, ModellerLandmark> e in ModellerLandmarks)
			{
				if (e.Value.ToString().Equals(name, StringComparison.OrdinalIgnoreCase) || ((int)e.Value).ToString(CultureInfo.InvariantCulture) == name)
				{
					type = e.Key;
					return true;
				}
			}
			type = Landmark.DCP;
			return false;
		}

		private static string Number(double value)
		{
			return value.ToString("R", CultureInfo.InvariantCulture);
		}

		private static double Parse(string text)
		{
			return double.Parse(text, CultureInfo.InvariantCulture);
		}
		#endregion

		#region Drawing
		/// <summary>Draws the view as the control shows it: the photo, then the overlay objects the filter lets through.</summary>
		public void Draw(Graphics g, OBImager.ObjectFilter filter, bool drawBackground, bool sidePieces)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			if (drawBackground && Photo != null && (filter & OBImager.ObjectFilter.LeadBitmap) != 0)
			{
				PointF topLeft = ToControl(PointF.Empty);
				PointF bottomRight = ToControl(new PointF(Photo.Width, Photo.Height));
				g.DrawImage(Photo, topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
			}
			float penWidth = DrawStyle == (int)OBImager.Style.Style2 ? 3 : 1.5f;
			foreach (ImageLine line in Lines)
			{
				using (Pen pen = new Pen(line.Colour, line.Width))
				{
					g.DrawLine(pen, ToControl(line.Start), ToControl(line.End));
				}
			}
			if ((filter & OBImager.ObjectFilter.Contour) != 0 && Contour.Count > 1)
			{
				using (Pen pen = new Pen(Color.Yellow, penWidth))
				{
					g.DrawPolygon(pen, Contour.ConvertAll(p => ToControl(p)).ToArray());
				}
			}
			if ((filter & OBImager.ObjectFilter.EdgePatch) != 0 && EdgePatch != null && EdgePatch.Shape.Count > 1)
			{
				using (Pen pen = new Pen(Color.Orange, penWidth * 2))
				{
					g.DrawLines(pen, EdgePatch.Shape.ConvertAll(p => ToControl(p)).ToArray());
				}
			}
			if ((filter & OBImager.ObjectFilter.Patches) != 0)
			{
				foreach (ImagePatch patch in Patches)
				{
					PointF[] outline = Array.ConvertAll(patch.Outline(), p => ToControl(p));
					using (Pen pen = new Pen(patch.Name == ActivePatch ? Color.Red : Color.Orange, penWidth))
					{
						g.DrawPolygon(pen, outline);
					}
				}
			}
			if ((filter & OBImager.ObjectFilter.AlignmentTool) != 0)
			{
				foreach (ImageAlignmentTool tool in AlignmentTools.Values)
				{
					PointF hi = ToControl(tool.AHi), lo = ToControl(tool.ALo);
					using (Pen pen = new Pen(Color.Cyan, penWidth))
					{
						g.DrawLine(pen, hi, lo);
						if (sidePieces)
						{
							double dx = lo.X - hi.X, dy = lo.Y - hi.Y, length = Math.Max(1e-6, Math.Sqrt(dx * dx + dy * dy));
							float half = (float)(tool.Thickness * Scale / 2);
							float nx = (float)(-dy / length) * half, ny = (float)(dx / length) * half;
							g.DrawLine(pen, hi.X - nx, hi.Y - ny, hi.X + nx, hi.Y + ny);
							g.DrawLine(pen, lo.X - nx, lo.Y - ny, lo.X + nx, lo.Y + ny);
						}
					}
				}
			}
			if ((filter & OBImager.ObjectFilter.Markers) != 0)
			{
				using (Pen pen = new Pen(Color.Red, 1.5f))
				using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
				{
					foreach (ImageMarker marker in Markers.Values)
					{
						if (!marker.Visible)
						{
							continue;
						}
						PointF p = ToControl(marker.Position);
						g.DrawLine(pen, p.X - 6, p.Y, p.X + 6, p.Y);
						g.DrawLine(pen, p.X, p.Y - 6, p.X, p.Y + 6);
						if (marker.Initials.Length > 0)
						{
							g.DrawString(marker.Initials, font, Brushes.Red, p.X + 7, p.Y - 14);
						}
					}
				}
			}
		}
		#endregion
	}
}
