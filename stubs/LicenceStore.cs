// Stand-in for the licence store and licence server, which are outside this program. No licence
// can be had here: every look-up finds none.
namespace MELTAZA.ELNOREN.Applications
{
	/// <summary>
	/// Finds the licence of a module of the program. It always finds none.
	/// </summary>
	public static class LicenceStore
	{
		/// <summary>
		/// The licence text of a module, or null when there is none.
		/// </summary>
		public static string FindLicence(string moduleName)
		{
			return null;
		}
	}
}
