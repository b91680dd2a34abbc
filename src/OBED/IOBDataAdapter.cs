using System;
using System.Data;

namespace OBED
{
	/// <summary>
	/// A data adapter over one database: it opens and closes the connection, reads queries
	/// into typed tables and writes changed tables back.
	/// </summary>
	public interface IOBDataAdapter
	{
		/// <summary>
		/// Names the database: kind "sql" for a server database (server, database name, user
		/// and password), "jet" for a database file (its folder and its path).
		/// </summary>
		void InitObDataAdapter(string kind, string server, string db, string user, string pwd);

		/// <summary>
		/// Opens the connection; false when the database cannot be opened.
		/// </summary>
		bool Open();

		/// <summary>
		/// Closes the connection, if open.
		/// </summary>
		void Close();

		/// <summary>
		/// Reads a query into a table with typed columns. With autoConnect a closed adapter
		/// opens for the query and closes again; null when it cannot open.
		/// </summary>
		DataTable QueryDT(OBDAQuery query, bool autoConnect);

		/// <summary>
		/// Runs the given SQL as it stands and reads its rows into a table with typed columns.
		/// With autoConnect a closed adapter opens for the query and closes again; null when it
		/// cannot open.
		/// </summary>
		DataTable QueryDT(string sql, bool autoConnect);

		/// <summary>
		/// Writes the added, changed and deleted rows of the data set's tables back to the
		/// tables of the same names. With autoConnect a closed adapter opens for it and closes
		/// again.
		/// </summary>
		void Update(DataSet dataSet, bool autoConnect);
	}
}
