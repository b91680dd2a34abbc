namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// The sections of a job blob that values can be copied into.
	/// </summary>
	public enum BlobSection
	{
		Job,
		State
	}
}
