namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// One value of a catalogue property. A property may hold several (the values of
	/// <see cref="PropertyValuePair.values"/>); a value read from the catalogue may be DBNull.
	/// </summary>
	public class ValueItem
	{
		#region Fields
		private object itemValue;
		#endregion

		#region Construction
		public ValueItem(object value)
		{
			itemValue = value;
		}
		#endregion

		#region Properties
		public object Value
		{
			get { return itemValue; }
		}
		#endregion
	}
}
