namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// What kind of information a blob value is; kept with the value.
	/// </summary>
	public enum Category
	{
		Job,
		Transient,
		ToolActions,
		Info,
		Product,
		SocketStateObject,
		Methods,
		TreatmentDevice,
		catUser,
		Clinical,
		Technical,
		Persistent,
		Orig,
		Value
	}
}
