namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// The outline a shaped control draws around itself.
	/// </summary>
	public enum OBControlShape
	{
		/// <summary>The system's sunken border.</summary>
		Standard,
		/// <summary>A flat square frame in the control's border colour.</summary>
		Square
	}
}
