using System.Collections.Generic;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	///   List of current prosthetic device types
	/// </summary>
	public enum DeviceType
	{
		/// <summary>
		/// Explicit values start at 1, so a zero value is not a defined device type.
		/// </summary>
		TTSocket = 1,
		TRSocket = 2
	}
}
