namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes
{
	/// <summary>
	/// A point in the modeller's cylindrical co-ordinates: radius r (mm) from the centroid of the
	/// section at height z, and angle t in degrees from the anterior (+x) direction towards +y.
	/// </summary>
	public class Polar3D
	{
		#region Fields
		public double r;
		public double t;
		public double z;
		#endregion

		#region Construction
		public Polar3D()
		{
		}

		public Polar3D(double r, double t, double z)
		{
			this.r = r;
			this.t = t;
			this.z = z;
		}
		#endregion
	}
}
