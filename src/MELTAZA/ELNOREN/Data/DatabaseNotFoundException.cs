using System;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// A catalogue or question database that cannot be found or opened on its server.
	/// </summary>
	public class DatabaseNotFoundException : Exception
	{
		public DatabaseNotFoundException(string serverName, string dbName) : this(serverName, dbName, null)
		{
		}

		public DatabaseNotFoundException(string serverName, string dbName, Exception innerException)
			: base("The database " + dbName + " was not found on " + serverName + ".", innerException)
		{
		}
	}
}
