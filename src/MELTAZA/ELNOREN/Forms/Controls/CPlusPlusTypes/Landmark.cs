namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes
{
	/// <summary>
	/// The modeller's landmarks. LandmarkN is landmark number N; the named ones lie above 100.
	/// Overlay markers use their own numbers (10016 to 10021, 20000 to 21999), reached by casting,
	/// and a custom patch's anchor is followed by its eight transform landmarks (anchor + 1 to + 8).
	/// Model files name a landmark by its name or by its number.
	/// </summary>
	public enum Landmark
	{
		/// <summary>Marks a level or slot with no landmark of its own in the modeller's lists.</summary>
		NotApplicable = -1,
		/// <summary>No landmark: a level given with it is an absolute height.</summary>
		Landmark0 = 0,
		/// <summary>The true distal end of a device or liner.</summary>
		Landmark8 = 8,
		Landmark9 = 9,
		Landmark11 = 11,
		Landmark12 = 12,
		Landmark15 = 15,
		Landmark16 = 16,
		Landmark51 = 51,
		Landmark52 = 52,
		Landmark53 = 53,
		Landmark54 = 54,
		Landmark68 = 68,

		/// <summary>The model's lowest point, computed from its sections; never stored.</summary>
		MostDistalPoint = 100,
		DISTAL_POINT = 101,
		MPT = 102,
		FLARE_TOP = 103,
		MEDIAL_FEMORAL_CONDYLE = 104,
		PFA_CENTRE = 105,
		DISTAL_POPLITEAL = 106,
		VERTICAL_POPLITEAL = 107,
		EMPTY_PGDP = 108,
		BOTTOM_OF_MEASURING_ROD_LANDMARK = 109,
		MEDIAL_FLARE_TOP = 110,
		MEDIAL_FLARE_BOTTOM = 111,
		MEDIAL_FLARE_DHT_PATCH = 112,
		POPLITEAL_TOP = 113,
		POPLITEAL_BOTTOM = 114,
		POPLITEAL_DHT_PATCH = 115,
		MFC_PATCH_TOP = 116,
		MEDIAL_TIBIAL_PLATEAU = 117,
		TIBIAL_TUBERCLE_UPPER = 118,
		/// <summary>The upper anterior point of a trans-femoral limb, the top of its length.</summary>
		kAnteriorUpper = 119,
		/// <summary>The surgical proximal point of a trans-radial limb, the top of its length.</summary>
		kSurgicalProximal = 120,

		AlacSsgLmkSupracondylarSaddle = 200,
		AlacSsgLmkAA = 201,
		AlacSsgLmkTiAAxis = 202,
		AlacSsgLmkPosteriorHeel = 203,
		AlacSsgLmkAnteriorHeel = 204,
		AlacSsgLmkMedialHeel = 205,
		AlacSsgLmkLateralHeel = 206
	}
}
