namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// How an <see cref="OBBorderedControl"/> draws its border. The border colour is the
	/// control's BorderColor, or a dark grey when that is empty.
	/// </summary>
	public enum OBBorderStyle
	{
		/// <summary>A single dark line around the control.</summary>
		FixedSingle,
		/// <summary>A single line in the border colour around the control.</summary>
		Flat,
		/// <summary>A small dotted line around the control.</summary>
		DottedSmall,
		/// <summary>A raised three-dimensional edge, light above and left, dark below and right.</summary>
		Raised3D,
		/// <summary>A raised edge drawn in the border colour only.</summary>
		RaisedOneTone,
		/// <summary>A line with rounded corners (BorderCornerRadius); the control is clipped to it.</summary>
		Rounded,
		/// <summary>A sunken edge one pixel deep.</summary>
		SlightlyInset,
		/// <summary>A line along the bottom edge only.</summary>
		Bottom,
		/// <summary>A line in the border colour along all four edges, two pixels wide.</summary>
		All,
		/// <summary>No line: the control is filled with rounded corners (BorderCornerRadius) and clipped to them.</summary>
		Filled
	}
}
