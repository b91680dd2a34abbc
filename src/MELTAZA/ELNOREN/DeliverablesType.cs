namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// What a job delivers, kept at job level as "Deliverables": the patient's measurements only,
	/// or a specification the socket is designed from.
	/// </summary>
	public enum DeliverablesType
	{
		Measurements,
		Dynamic_Spec
	}
}
