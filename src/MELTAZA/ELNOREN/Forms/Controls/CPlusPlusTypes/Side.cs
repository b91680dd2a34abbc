namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes
{
	/// <summary>
	/// Which half of a split limb picture a limb statistics panel shows (the native S_LEFT,
	/// S_RIGHT): the left panel shows the picture up to its axis, the right panel the rest. This
	/// is not MELTAZA.ELNOREN.Side, the amputation side.
	/// </summary>
	public enum Side
	{
		/// <summary>Neither half: a panel draws nothing until its side is set.</summary>
		otherSide,
		left,
		right
	}
}
