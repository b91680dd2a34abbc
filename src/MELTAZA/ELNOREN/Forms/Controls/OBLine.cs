using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A straight line one pixel wide from Point1 to Point2, both in the parent's coordinates,
	/// drawn in BackColor. The control covers the box between the two points; a slanted line
	/// clips the control to a thin strip along the line, so the controls beneath show through.
	/// </summary>
	public class OBLine : Control
	{
		#region Fields
		/// <summary>Half the thickness of a slanted line's strip, in pixels.</summary>
		private const float HalfThickness = 0.75f;
		private Point point1;
		private Point point2;
		#endregion

		#region Construction
		public OBLine()
		{
			TabStop = false;
			SetStyle(ControlStyles.Selectable, false);
			UpdateLineBounds();
		}
		#endregion

		#region Properties
		/// <summary>The start of the line, in the parent's coordinates.</summary>
		public Point Point1
		{
			get { return point1; }
			set
			{
				point1 = value;
				UpdateLineBounds();
			}
		}

		/// <summary>The end of the line, in the parent's coordinates.</summary>
		public Point Point2
		{
			get { return point2; }
			set
			{
				point2 = value;
				UpdateLineBounds();
			}
		}
		#endregion

		#region Layout
		/// <summary>
		/// Places the control on the box between the points (at least one pixel each way) and, for
		/// a slanted line, clips it to the strip along the line.
		/// </summary>
		private void UpdateLineBounds()
		{
			int left = Math.Min(point1.X, point2.X);
			int top = Math.Min(point1.Y, point2.Y);
			int width = Math.Abs(point2.X - point1.X) + 1;
			int height = Math.Abs(point2.Y - point1.Y) + 1;
			SetBounds(left, top, width, height);

			Region oldRegion = Region;
			if (width > 1 && height > 1)
			{
				PointF start = new PointF(point1.X - left + 0.5f, point1.Y - top + 0.5f);
				PointF end = new PointF(point2.X - left + 0.5f, point2.Y - top + 0.5f);
				float dx = end.X - start.X;
				float dy = end.Y - start.Y;
				float length = (float)Math.Sqrt(dx * dx + dy * dy);
				// The normal to the line, scaled to half the strip's thickness.
				float nx = -dy / length * HalfThickness;
				float ny = dx / length * HalfThickness;
				using (GraphicsPath path = new GraphicsPath())
				{
					path.AddPolygon(new PointF[]
					{
						new PointF(start.X + nx, start.Y + ny),
						new PointF(end.X + nx, end.Y + ny),
						new PointF(end.X - nx, end.Y - ny),
						new PointF(start.X - nx, start.Y - ny)
					});
					Region = new Region(path);
				}
			}
			else
			{
				Region = null;
			}
			if (oldRegion != null)
			{
				oldRegion.Dispose();
			}
		}
		#endregion
	}
}
