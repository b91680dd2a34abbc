using System;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Thrown by <see cref="PropertyValueCollection.Add(PropertyValuePair)"/> when the collection
	/// already holds a property under the same key.
	/// </summary>
	public class PropertyAlreadyExistsException : Exception
	{
		public PropertyAlreadyExistsException(string key) : base("The property " + key + " already exists in the collection.")
		{
		}
	}
}
