namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// How a job upgrade went: nothing needed, an older job found that needs upgrading, the job
	/// changed by the upgrade, or upgraded with something the user must look at (obsolete
	/// components flagged).
	/// </summary>
	public enum CompatibilityStatus
	{
		Successful,
		FoundNeedToUpdate,
		JobUpdated,
		Warning
	}
}
