namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// The side of the amputation, kept at job root as "AmputationSide". The numbers are fixed:
	/// the value is stored as an int, and the TT print job ticks L for 1 and R for 2.
	/// </summary>
	public enum Side
	{
		/// <summary>No side known yet.</summary>
		None = 0,
		Left = 1,
		Right = 2
	}
}
