namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// One order of a job.
	/// </summary>
	public interface IDataBlobOrderSection
	{
		int OrderID { get; }
	}
}
