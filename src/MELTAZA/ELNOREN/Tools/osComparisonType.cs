namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// How a catalogue query compares a property with the value of a criterion: the property
	/// stands on the left, the criterion's value on the right ("MaxWeight" GreaterThanOrEqual
	/// the patient's weight).
	/// </summary>
	public enum osComparisonType
	{
		Equal,
		notEqualTo,
		lessThan,
		greaterThan,
		LessThanOrEqualsTo,
		GreaterThanOrEqual,
		/// <summary>Text pattern with % wildcards.</summary>
		Like,
		/// <summary>
		/// Whole numbers, read from the value's side: the value is the property or more
		/// ("minLimbLength" integerOrMore the limb length).
		/// </summary>
		integerOrMore,
		/// <summary>Whole numbers: the value is the property or less ("maxCircDist" integerOrLess the circumference).</summary>
		integerOrLess,
		/// <summary>As integerOrLess, and an article without the property passes too.</summary>
		integerOrLessOrNull
	}
}
