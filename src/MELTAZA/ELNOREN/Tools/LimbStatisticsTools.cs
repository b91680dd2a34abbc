/*
 * Holds a static validity check for limb data: a null blob fails, and so does any index 1 to 5
 * that has a SocketCirc value without a matching StumpCirc value.
 */
namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// LimbStatistics tools that come handy in multiple situations
	/// </summary>
	internal abstract class LimbStatisticsTools
	{
		#region Functions
		internal static bool CheckLimbDataValidity(MELTAZA.ELNOREN.Data.IDataAccessible dataBlob)
		{
			if (dataBlob == null)
				return false;

			for (uint i = 1; i <= 5; i++)
			{
				if (dataBlob.JobValueExists("SocketCirc" + i.ToString()) && !dataBlob.JobValueExists("StumpCirc" + i.ToString()))
					return false;
			}
			return true;
		}
		#endregion
	}
}
