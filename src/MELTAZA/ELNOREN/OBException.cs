using System;

namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// An error of the program, with the place it happened and what was being done.
	/// </summary>
	public class OBException : Exception
	{
		public OBException(string message) : this(message, null, null, null)
		{
		}

		public OBException(string message, string location) : this(message, location, null, null)
		{
		}

		public OBException(string message, string location, string action) : this(message, location, action, null)
		{
		}

		public OBException(string message, string location, string action, Exception innerException) : base(message, innerException)
		{
			Source = location;
			Data["Action"] = action;
		}
	}
}
