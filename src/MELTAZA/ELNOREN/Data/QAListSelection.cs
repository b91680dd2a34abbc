namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// QAListSelection describes which answer in a list of answers
	/// ordered by display order shall be default.
	/// </summary>
	public enum QAListSelection : short
	{
		/// <summary>
		/// No answer is default.
		/// </summary>
		None = 0,

		/// <summary>
		/// The first answer is default.
		/// </summary>
		First = 1,
        
		/// <summary>
		/// The last answer is default.
		/// </summary>
		Last = 2,

		/// <summary>
		/// The middle answer is chosen as the default.
		/// </summary>
		Middle = 3
	}
}
