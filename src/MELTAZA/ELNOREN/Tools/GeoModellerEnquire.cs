using System;
using ML = System.Math;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;


namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Description of OGModellerEnquire.
	/// </summary>
	public class GeoModellerEnquire
    {
		#region Constructor and Destructor

		public GeoModellerEnquire() {}	// Constructor

		#endregion Constructor and Destructor

		#region RawMeasures

		/// <summary>
		/// Exposes the Active GeoModeller objetc.
		/// </summary>
		public GeoModeller GM;

		/// <summary>
		/// Exposes the Active GeoModeller objetc.
		/// </summary>
		public GeoModeller GeoModeller
		{
			get
			{
				return GM;
			}
			set
			{
				GM = value;
			}
		}

		/// <summary>
		/// Gets the anteroposterior and mediolateral sizes at a give z level
		/// </summary>
		/// <param name="z">Level at which to take height above the distal end (mm)</param>
		/// <param name="AP">Found AP extent</param>
		/// <param name="ML">Found ML extent</param>
		public void APML(double z, out double AP, out double ML)
		{
			string old = GM.Active;
			SectionMeasurements sm;
			PAMLExtent ext = GM.EnquireLandmarkExtents(z);
			// 10001 is the value this code treats as "not found". If any of the four extents is
			// missing, the section silhouette is measured at the same z instead.
			if(!(ext.p == 10001 || ext.a == 10001 || ext.m == 10001 || ext.l == 10001))
			{
				AP = System.Math.Abs(ext.p - ext.a);
				ML = System.Math.Abs(ext.m - ext.l);
			}
			else
			{
				sm = GM.EnquireDimensionsAtZ(z);
				AP = System.Math.Abs(sm.sil.p - sm.sil.a);
				ML = System.Math.Abs(sm.sil.m - sm.sil.l);
			}
			// Active is put back in case the enquiry changed it.
			GM.Active = old;
		}


		//
		// Extent Queries
		//

		/// <summary>
		/// Measure a z gap between landmarks
		/// </summary>
		/// <param name="lmType1">Landmark 1</param>
		/// <param name="lmType2">Landmark 2</param>
		public double ZGapBetweenLandmarks(Landmark lmType1, Landmark lmType2)
		{
			Vec3D one = GM.LandmarkEnquireXYZ(lmType1);
			Vec3D two = GM.LandmarkEnquireXYZ(lmType2);
			// The result has no sign, so the order of the landmarks does not matter.
			return ML.Abs(one.z - two.z);
		}

		#endregion RawMeasures


	}
}
