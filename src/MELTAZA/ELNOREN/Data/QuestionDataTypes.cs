using System;

namespace MELTAZA.ELNOREN.Data
{
	#region Internal Enums

	/// <summary>
	/// Different answer types in a CAFS question
	/// </summary>
	public enum QAAnswerType : short
	{
		YesNo			= 1,
		List			= 2,
		MultipleSelections = 3,
		OptionList		= 4,
		FreeformText	= 5		
	}

	public enum QADataType : short
	{
		Text		= 1,
		Bool		= 2,
		Int			= 3,
		Double		= 4,
	}

	public enum QAListSelection : short
	{
		/// <summary>
		/// None is zero, so it is the value of an uninitialised QAListSelection.
		/// </summary>
		None			= 0,
		First			= 1,
		Last			= 2,
		Middle			= 3
	}
	#endregion
}
