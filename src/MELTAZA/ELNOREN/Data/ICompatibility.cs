using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// A job upgrade as its host drives it: hand it the job, the program folder, the settings and
	/// the database defaults, then upgrade.
	/// </summary>
	public interface ICompatibility
	{
		IDataAccessible JobBlob { get; set; }
		string OBRootPath { get; set; }
		ApplicationSettings CommonAppSettings { get; set; }
		void SetDatabaseDefaults(string defaultServerName, string userName, string userPassword);
		CompatibilityStatus UpdateBlob();
	}
}
