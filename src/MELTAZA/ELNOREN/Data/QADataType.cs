using System;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Reprsents the data types of answer values.
	/// </summary>
	public enum QADataType : short
	{
		/// <summary>
		/// Represents a string value.
		/// </summary>
		Text = 1,

		/// <summary>
		/// Indicates a boolean choice (Yes/No).
		/// </summary>
		Bool = 2,

		/// <summary>
		/// Indicates the parent choice has a numeric (integer) value.
		/// </summary>
		Int = 3,

		/// <summary>
		/// Indicates the parent choice has a numeric (floating point) value.
		/// </summary>
		Double = 4
	}
}
