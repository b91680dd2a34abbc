namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// The side of the amputation as the editors read and write it at job root
	/// ("AmputationSide", stored as an int). The numbers are those of MELTAZA.ELNOREN.Side: the TT
	/// print job ticks L for 1 and R for 2.
	/// </summary>
	public enum AmpSide
	{
		/// <summary>No side chosen yet.</summary>
		Unknown = 0,
		Left = 1,
		Right = 2
	}
}
