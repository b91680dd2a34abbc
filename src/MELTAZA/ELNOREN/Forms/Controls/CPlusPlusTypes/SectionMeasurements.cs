namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes
{
	/// <summary>
	/// What the modeller measures on the section of a model at one height. An empty section
	/// (outside the model) has circ 0 and a silhouette with no side found.
	/// </summary>
	public class SectionMeasurements
	{
		#region Fields
		/// <summary>Circumference (mm).</summary>
		public double circ;
		/// <summary>Silhouette: the section's posterior, anterior, medial and lateral extremes.</summary>
		public PAMLExtent sil = new PAMLExtent();
		/// <summary>Centroid of the section's area; its z is the height of the section.</summary>
		public Vec3D centroid = new Vec3D();
		/// <summary>Smallest and largest distance of the contour from the centroid (mm).</summary>
		public double minRadius;
		public double maxRadius;
		#endregion
	}
}
