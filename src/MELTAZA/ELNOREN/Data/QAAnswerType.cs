namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Represents the type of answers accepted for the parent Question.
	/// </summary>
	public enum QAAnswerType : short
	{
		/// <summary>
		/// Yes/No type question
		/// </summary>
		YesNo = 1,

		/// <summary>
		/// List selection
		/// </summary>
		List = 2,

		/// <summary>
		/// List with multiple selections possible
		/// </summary>
		MultipleSelections = 3,

		/// <summary>
		/// List selection controlled by Article Options 
		/// </summary>
		OptionList = 4,

		/// <summary>
		/// Freeform Text
		/// </summary>
		FreeformText = 5
	}
}
