namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes
{
	/// <summary>
	/// A point or vector in the 3-D modeller's space (mm). A class, as the modeller's: callers
	/// test it against null and the modeller fills it in place.
	/// </summary>
	public class Vec3D
	{
		#region Fields
		public double x;
		public double y;
		public double z;
		#endregion

		#region Construction
		/// <summary>The origin.</summary>
		public Vec3D()
		{
		}

		public Vec3D(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		#endregion
	}
}
