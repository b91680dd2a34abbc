namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes
{
	/// <summary>
	/// The posterior, anterior, medial and lateral extremes of a section or photo contour at one
	/// height: p and a are x co-ordinates, m and l are y co-ordinates (mm). 10001 marks a side
	/// that was not found.
	/// </summary>
	public class PAMLExtent
	{
		#region Fields
		public double p;
		public double a;
		public double m;
		public double l;
		#endregion

		#region Construction
		/// <summary>An extent with no side found.</summary>
		public PAMLExtent()
		{
			p = a = m = l = 10001;
		}

		public PAMLExtent(double p, double a, double m, double l)
		{
			this.p = p;
			this.a = a;
			this.m = m;
			this.l = l;
		}
		#endregion
	}
}
