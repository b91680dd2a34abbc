using System;
using System.IO;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// The program's log files, in the user's temporary folder: OB.log for errors and SDTS.log for
	/// the tracing that the SDTSLogging machine setting switches on.
	/// </summary>
	public static class OBFileUtilities
	{
		public static bool SDTSLoggingActive = new ApplicationSettings(typeof(OBFileUtilities).Assembly.GetName()).getMachineSettingBoolean("SDTSLogging", false);

		public static void WriteOBLog(string title, string message)
		{
			WriteLog("OB.log", title, message);
		}

		public static void WriteSDTSLog(string title, string message)
		{
			WriteLog("SDTS.log", title, message);
		}

		private static void WriteLog(string fileName, string title, string message)
		{
			File.AppendAllText(Path.Combine(Path.GetTempPath(), fileName), String.Format("{0:s}\t{1}\t{2}{3}", DateTime.Now, title, message, Environment.NewLine));
		}
	}
}
