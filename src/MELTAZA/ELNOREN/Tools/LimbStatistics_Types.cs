using System;
using System.Drawing.Printing;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;

// LimbStatistics namespace
namespace MELTAZA.ELNOREN.Tools
{
	using DataTable = System.Data.DataTable;

	/// <summary>
	/// Event handler for sending update notifications
	/// that data has changed.
	/// </summary>
	internal delegate void DataChangedEvent();

	/// <summary>
	/// The handler receives the LimbStatistics instance that invokes it and returns a bool result.
	/// </summary>
	internal delegate bool LimbStatsCollector(LimbStatistics sender);

	/// <summary>
	/// Enum to discern whether the display is in Historical or Current mode
	/// </summary>
	internal enum LimbStatsType
	{
		/// <summary>
		/// Current and Historical are the two display modes; None stands for neither.
		/// </summary>
		Current,
		Historical,
		None
	}
}
