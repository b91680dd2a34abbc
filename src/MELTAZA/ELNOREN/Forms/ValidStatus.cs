namespace MELTAZA.ELNOREN.Forms
{
	/// <summary>
	/// How valid an editor's values are, from the best to the worst; combining two statuses keeps
	/// the worse.
	/// </summary>
	public enum ValidStatus
	{
		Empty,
		Valid,
		NoProblems,
		ValidAndChanged,
		ValidWithWarning,
		Warning,
		ValidWithStrongWarning,
		Incomplete,
		RequiresUserEntry,
		Missing,
		ProblemAndEditable,
		Invalid,
		InvalidUser,
		Error,
		NotValidAndNotEditable,
		CriticalFault
	}
}
