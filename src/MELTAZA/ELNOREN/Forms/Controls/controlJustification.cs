namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Where an <see cref="InterrogatorControl"/> starts in its row. A control given no
	/// justification starts at the interrogator's indent, beside the description column.
	/// </summary>
	public enum controlJustification
	{
		/// <summary>Starts at the left border, across the description column.</summary>
		Left
	}
}
