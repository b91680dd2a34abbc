namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes
{
	/// <summary>
	/// A rational image comment (an EXIF rational) as OBImager reads it from a photo.
	/// </summary>
	public struct RationalNumber
	{
		/// <summary>The numerator divided by the denominator; 0 when the photo lacks the comment.</summary>
		public double Value;
	}
}
