using System;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Delegate for the printing event
	/// </summary>
	public delegate void LimbStatistics_PrintEventHandler(object sender, LimbStatistics_PrintEventArgs e);
}
