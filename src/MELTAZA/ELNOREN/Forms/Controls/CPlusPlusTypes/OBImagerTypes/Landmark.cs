namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes
{
	/// <summary>
	/// The markers an OBImager view can hold. The number is the marker type the engine keeps and
	/// that NewMarkerLocationEventArgs reports.
	/// </summary>
	public enum Landmark
	{
		/// <summary>The distal and proximal ends of the calibration (scale) piece, which give the pixels per mm.</summary>
		DCP = 2,
		PCP = 3,
		TDE = 4,
		MPT = 5,
		LFC = 6,
		/// <summary>Top of contour.</summary>
		TOC = 7,
		AlignmentToolCenterMarker = 8,
		ContourChopMarker = 9,
		GrossAreaRestrictionCentre = 10,
		ALCZero = 11,
		ALCOne = 12,
		BFM = 13,
		DistalMiddleCapfitter = 14,
		TDCapfitter = 15,
		FlareControl = 16,
		FMM_HEIGHT_BOTTOM = 17,
		FMM_HEIGHT_TOP = 18,
		H = 19,
		HR = 20
	}
}
