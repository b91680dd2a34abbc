namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// The unit an editor shows its measurements in; written to the reports as an int (print value
	/// "Unit").
	/// </summary>
	public enum MeasurementUnit
	{
		/// <summary>Millimetres and centimetres.</summary>
		Metric = 0
	}
}
