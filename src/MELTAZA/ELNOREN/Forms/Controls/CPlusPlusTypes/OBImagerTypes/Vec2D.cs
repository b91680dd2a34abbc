using System;

namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes
{
	/// <summary>
	/// A point or vector on an OBImager view. It is a class because OBImager fills the callers'
	/// instances in place (EnquireMarkerCoordinates, BitmapToControl and the like).
	/// </summary>
	public class Vec2D
	{
		#region Fields
		public double x;
		public double y;
		#endregion

		#region Operators
		public static Vec2D operator +(Vec2D a, Vec2D b)
		{
			Vec2D sum = new Vec2D();
			sum.x = a.x + b.x;
			sum.y = a.y + b.y;
			return sum;
		}

		public static Vec2D operator -(Vec2D a, Vec2D b)
		{
			return a.Subtract(b);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Makes this vector one unit long, in place. A zero vector stays zero.
		/// </summary>
		public void Normalize()
		{
			double length = Math.Sqrt(x * x + y * y);
			if (length > 0)
			{
				x /= length;
				y /= length;
			}
		}

		/// <summary>
		/// A new vector, this one times factor.
		/// </summary>
		public Vec2D Scale(double factor)
		{
			Vec2D scaled = new Vec2D();
			scaled.x = x * factor;
			scaled.y = y * factor;
			return scaled;
		}

		/// <summary>
		/// A new vector, this one minus other.
		/// </summary>
		public Vec2D Subtract(Vec2D other)
		{
			Vec2D difference = new Vec2D();
			difference.x = x - other.x;
			difference.y = y - other.y;
			return difference;
		}

		public double Dot(Vec2D other)
		{
			return x * other.x + y * other.y;
		}

		public double DistanceToPoint(Vec2D other)
		{
			double dx = other.x - x;
			double dy = other.y - y;
			return Math.Sqrt(dx * dx + dy * dy);
		}
		#endregion
	}
}
