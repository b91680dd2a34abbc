using System;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Tools;

namespace LimbStatisticsForm
{
	/// <summary>
	/// Delegate for notifying when a new stump length has been computed or changed.
	/// </summary>
	public delegate void OnStumpLengthChanged(object sender, double length);
}
