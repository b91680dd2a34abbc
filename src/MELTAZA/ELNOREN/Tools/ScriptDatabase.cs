using System;
using System.IO;
using Mono.Data.Sqlite;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// A SQLite database file made from the SQL script shipped beside it (the stand-in for the
	/// SQL Server databases): made at first use, and made again when the script is newer.
	/// </summary>
	internal static class ScriptDatabase
	{
		/// <summary>Guards the making of database files, which engines in several threads may attempt.</summary>
		private static readonly object buildLock = new object();

		/// <summary>
		/// Whether there is a script and the database is missing or older than it.
		/// </summary>
		internal static bool NeedsBuilding(string databasePath, string scriptPath)
		{
			return File.Exists(scriptPath) && (!File.Exists(databasePath) || File.GetLastWriteTimeUtc(scriptPath) > File.GetLastWriteTimeUtc(databasePath));
		}

		/// <summary>
		/// Runs the script into a new file and moves it into place (replacing a file made from an
		/// older script), so that no one ever opens a half-made database.
		/// </summary>
		internal static void Build(string databasePath, string scriptPath)
		{
			lock (buildLock)
			{
				if (!NeedsBuilding(databasePath, scriptPath))
					return;
				string temporaryPath = databasePath + "." + Guid.NewGuid().ToString("N") + ".tmp";
				try
				{
					using (SqliteConnection connection = new SqliteConnection("Data Source=" + temporaryPath + ";Version=3"))
					{
						connection.Open();
						using (SqliteTransaction transaction = connection.BeginTransaction())
						using (SqliteCommand command = new SqliteCommand(File.ReadAllText(scriptPath), connection, transaction))
						{
							command.ExecuteNonQuery();
							transaction.Commit();
						}
					}
					if (File.Exists(databasePath))
						File.Delete(databasePath);
					File.Move(temporaryPath, databasePath);
				}
				finally
				{
					if (File.Exists(temporaryPath))
						File.Delete(temporaryPath);
				}
			}
		}
	}
}
