namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// How a catalogue query sorts its results on a required property. The numbers are those the
	/// question database stores (1 ascending, -1 descending, 0 unsorted).
	/// </summary>
	public enum sortOrder
	{
		none = 0,
		ascending = 1,
		descending = -1
	}
}
