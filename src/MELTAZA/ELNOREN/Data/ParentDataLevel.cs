namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// The level above the job that a parent value belongs to.
	/// </summary>
	public enum ParentDataLevel
	{
		Club,
		Patient,
		Session,
		Job,
		Array
	}
}
