using System;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Summary description for Vec2D.
	/// </summary>
	public class Vec2D
	{
		private double x,y;

		public Vec2D()
		{
			this.x=0;this.y=0;
		}

		public Vec2D(double X, double Y)
		{
			this.x=X;this.y=Y;
		}

		public double X
		{
			get { return x; }
			set { x=value; }
		}

		public double Y
		{
			get { return y; }
			set { y=value; }
		}
	
		//Static functions

		/// <summary>
		/// Returns a vector that is the sum of 'v' and 'w'.
		/// </summary>
		public static Vec2D Add(Vec2D v, Vec2D w)
		{
			return new Vec2D(v.X+w.X,v.Y+w.Y);
		}

		/// <summary>
		/// Returns a vector that is the result of subtracting 'v' from 'u'.
		/// </summary>
		public static Vec2D Subtract (Vec2D u, Vec2D v)
		{
			return new Vec2D(u.X-v.X,u.Y-v.Y);
		}

		/// <summary>
		/// Returns a vector that is the product of 'u' with a scalar.
		/// </summary>
		public static Vec2D Multiply(Vec2D u, double scalar)
		{
			return new Vec2D(u.X*scalar,u.Y*scalar);
		}
	
		/// <summary>
		/// Returns the length of this vector.
		/// </summary>
		public double Length()
		{
			return Math.Sqrt(this.x*this.x+this.y*this.y);
		}
	
		/// <summary>
		/// Makes a unit vector out of this.
		/// </summary>
		public void Normalize()
		{
			// A zero vector gives a length of 0, so both components become NaN.
			double length = this.Length();
			this.x = (this.x/length);
			this.y = (this.y/length);
		}

		/// <summary>
		/// Returns a double that is the dot product of 'u' and 'v'.
		/// </summary>
		public static double DotProduct (Vec2D u, Vec2D v)
		{
			return (u.X*v.X+u.Y*v.Y);
		}

		/// <summary>
		/// Returns a double that is the angle, in radians, between 'u' and 'v'.
		/// </summary>
		public static double Angle(Vec2D u, Vec2D v, bool normalise)
		{
			// Normalising works on copies, so the caller's vectors keep their length.
			if(normalise)
			{
				u = new Vec2D(u.X, u.Y);
				v = new Vec2D(v.X, v.Y);
				u.Normalize();
				v.Normalize();
			}

			// The dot product only equals the cosine when both vectors have unit length; with
			// normalise false, non-unit inputs give a wrong angle or a clamped 0 or pi.
			double cosTheta = DotProduct(u,v);

			//Fix any rounding errors that put us out of the range of Acos (-1,1).
			if (cosTheta < -1.0) cosTheta = -1.0;
			else if (cosTheta > 1.0) cosTheta = 1.0;
	
			// The result lies between 0 and pi and does not depend on the order of u and v, so it
			// carries no turning direction.
			double angle = Math.Acos(cosTheta);
			return angle;
		}
	}
}
