namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.OBImagerTypes
{
	/// <summary>
	/// An axis of a view's plane: X across, Y down the photo. OBImager.OverlayMirror mirrors in it.
	/// </summary>
	public enum Axis2D
	{
		X = 0,
		Y = 1
	}
}
