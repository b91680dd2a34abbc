using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using MELTAZA.ELNOREN.Tools;
using Mono.Data.Sqlite;

namespace OBED
{
	/// <summary>
	/// The data adapter over SQLite, which stands in for SQL Server and Jet. A "sql" database
	/// is the file &lt;data folder&gt;/&lt;database name&gt;.db, built at its first use from the
	/// script &lt;database name&gt;.sql beside it, and built again when the script is newer; a
	/// "jet" database is the file whose path is given. Queries come back as tables whose
	/// columns have the types the schema declares.
	/// </summary>
	public class OBDA : IOBDataAdapter
	{
		#region Fields
		/// <summary>Marks a column of a read table that is not written back.</summary>
		private const string DoNotUpdate = "OBDoNotUpdate";
		private string kind;
		private string serverName;
		private string databaseName;
		private string databasePath;
		private string scriptPath;
		private SqliteConnection connection;
		#endregion

		#region Construction
		public OBDA()
		{
		}

		/// <summary>
		/// Names the database. "sql": the server name is kept, the database name names the file
		/// &lt;data folder&gt;/&lt;db&gt;.db and its script &lt;db&gt;.sql. "jet": db is the file's path,
		/// taken under server (the file's folder) when it is relative. SQLite has no users, so
		/// user and password are not used.
		/// </summary>
		public void InitObDataAdapter(string kind, string server, string db, string user, string pwd)
		{
			if (string.IsNullOrEmpty(db))
				throw new ArgumentException("No database is named.", "db");
			Close();
			this.kind = (kind ?? "").ToLowerInvariant();
			serverName = server;
			databaseName = db;
			switch (this.kind)
			{
				case "sql":
					databasePath = Path.Combine(ApplicationSettings.DataPath, db + ".db");
					scriptPath = Path.Combine(ApplicationSettings.DataPath, db + ".sql");
					break;
				case "jet":
					databasePath = string.IsNullOrEmpty(server) ? db : Path.Combine(server, db);
					scriptPath = null;
					break;
				default:
					throw new ArgumentException("Unknown database kind " + kind + ".", "kind");
			}
		}
		#endregion

		#region Connection
		private bool IsOpen
		{
			get { return connection != null && connection.State == ConnectionState.Open; }
		}

		/// <summary>
		/// Opens the connection, building a "sql" database from its script first if its file is
		/// missing or older than the script (as OSEngine does with the catalogue). False when there
		/// is no database file or it cannot be opened; a script that fails throws.
		/// </summary>
		public bool Open()
		{
			if (databasePath == null)
				throw new InvalidOperationException("InitObDataAdapter has not been called.");
			if (IsOpen)
				return true;
			Close();

			if (scriptPath != null && ScriptDatabase.NeedsBuilding(databasePath, scriptPath))
				BuildDatabase();
			if (!File.Exists(databasePath))
				return false;

			SqliteConnection opening = new SqliteConnection(ConnectionString(databasePath, true));
			try
			{
				opening.Open();
			}
			catch (SqliteException)
			{
				opening.Dispose();
				return false;
			}
			connection = opening;
			return true;
		}

		public void Close()
		{
			if (connection == null)
				return;
			connection.Close();
			connection.Dispose();
			connection = null;
		}

		private static string ConnectionString(string path, bool failIfMissing)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder["Data Source"] = path;
			builder["FailIfMissing"] = failIfMissing ? "True" : "False";
			return builder.ConnectionString;
		}

		/// <summary>
		/// Builds the database from its script (see ScriptDatabase); a script that fails leaves no
		/// database.
		/// </summary>
		private void BuildDatabase()
		{
			try
			{
				ScriptDatabase.Build(databasePath, scriptPath);
			}
			catch (Exception e)
			{
				throw new InvalidDataException("The database " + databaseName + " could not be built from " + scriptPath + ": " + e.Message, e);
			}
		}

		/// <summary>
		/// Opens a closed connection when autoConnect allows it. True when this call opened it
		/// and so must close it; throws when the connection is closed and may not be opened.
		/// </summary>
		private bool Connect(bool autoConnect, out bool available)
		{
			available = true;
			if (IsOpen)
				return false;
			if (!autoConnect)
				throw new InvalidOperationException("The connection to " + databaseName + " is not open.");
			available = Open();
			return available;
		}
		#endregion

		#region Queries
		/// <summary>
		/// Reads the query into a table with typed columns; null when the database cannot be
		/// opened.
		/// </summary>
		public DataTable QueryDT(OBDAQuery query, bool autoConnect)
		{
			List<object> values = new List<object>();
			string sql = query.ToSql(values);
			return Query(sql, values, autoConnect);
		}

		/// <summary>
		/// Runs the SQL as it stands and reads its rows into a table with typed columns; null
		/// when the database cannot be opened.
		/// </summary>
		public DataTable QueryDT(string sql, bool autoConnect)
		{
			return Query(sql, new List<object>(), autoConnect);
		}

		private DataTable Query(string sql, IList<object> values, bool autoConnect)
		{
			bool available;
			bool opened = Connect(autoConnect, out available);
			if (!available)
				return null;
			try
			{
				using (SqliteCommand command = connection.CreateCommand())
				{
					command.CommandText = sql;
					for (int i = 0; i < values.Count; i++)
						command.Parameters.Add(new SqliteParameter("@p" + i.ToString(CultureInfo.InvariantCulture), values[i]));
					using (SqliteDataReader reader = command.ExecuteReader())
						return Load(reader);
				}
			}
			finally
			{
				if (opened)
					Close();
			}
		}

		/// <summary>
		/// The reader's rows as a table, its columns typed by their declared types. A repeated
		/// column name gets a number, as DbDataAdapter.Fill gives it (id, id1).
		/// </summary>
		private static DataTable Load(SqliteDataReader reader)
		{
			DataTable table = new DataTable();
			Type[] types = new Type[reader.FieldCount];
			for (int i = 0; i < reader.FieldCount; i++)
			{
				types[i] = OBDAColumnTypes.FromDeclaredType(reader.GetDataTypeName(i))
					?? OBDAColumnTypes.FromReaderType(reader.GetFieldType(i));
				string name = reader.GetName(i);
				string unique = name;
				for (int n = 1; table.Columns.Contains(unique); n++)
					unique = name + n.ToString(CultureInfo.InvariantCulture);
				table.Columns.Add(unique, types[i]);
			}

			object[] values = new object[reader.FieldCount];
			table.BeginLoadData();
			while (reader.Read())
			{
				for (int i = 0; i < values.Length; i++)
					values[i] = OBDAColumnTypes.Read(reader, i, types[i]);
				table.Rows.Add(values);
			}
			table.EndLoadData();
			table.AcceptChanges();
			return table;
		}
		#endregion

		#region Update
		/// <summary>
		/// Writes the added, changed and deleted rows of every table back to the database table
		/// of the same name, in one transaction: deletes first, children before parents, then
		/// inserts and changes, parents before children. Columns flagged OBDoNotUpdate (joined
		/// translations) are left out. A row is found by the table's primary key, else by the
		/// database table's, else by all its original values. An added row whose key is a
		/// single auto-increment column gets the key the database gives it, which the data
		/// set's relations carry on to its child rows. The rows are accepted once all is
		/// written.
		/// </summary>
		public void Update(DataSet dataSet, bool autoConnect)
		{
			bool available;
			bool opened = Connect(autoConnect, out available);
			if (!available)
				throw new InvalidOperationException("The database " + databaseName + " cannot be opened.");
			try
			{
				List<DataTable> order = ParentsFirst(dataSet);
				List<DataRow> written = new List<DataRow>();
				using (SqliteTransaction transaction = connection.BeginTransaction())
				{
					for (int t = order.Count - 1; t >= 0; t--)
					{
						foreach (DataRow row in order[t].Select(null, null, DataViewRowState.Deleted))
						{
							Delete(order[t], row, transaction);
							written.Add(row);
						}
					}
					foreach (DataTable table in order)
					{
						foreach (DataRow row in table.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent))
						{
							if (row.RowState == DataRowState.Added)
								Insert(table, row, transaction);
							else
								Change(table, row, transaction);
							written.Add(row);
						}
					}
					transaction.Commit();
				}
				foreach (DataRow row in written)
					row.AcceptChanges();
			}
			finally
			{
				if (opened)
					Close();
			}
		}

		/// <summary>
		/// The data set's tables, each after the tables its foreign-key constraints point to.
		/// </summary>
		private static List<DataTable> ParentsFirst(DataSet dataSet)
		{
			List<DataTable> order = new List<DataTable>();
			List<DataTable> visiting = new List<DataTable>();
			foreach (DataTable table in dataSet.Tables)
				Visit(table, order, visiting);
			return order;
		}

		private static void Visit(DataTable table, List<DataTable> order, List<DataTable> visiting)
		{
			if (order.Contains(table) || visiting.Contains(table))
				return;
			visiting.Add(table);
			foreach (Constraint constraint in table.Constraints)
			{
				ForeignKeyConstraint foreignKey = constraint as ForeignKeyConstraint;
				if (foreignKey != null && foreignKey.RelatedTable != table)
					Visit(foreignKey.RelatedTable, order, visiting);
			}
			visiting.Remove(table);
			order.Add(table);
		}

		private static List<DataColumn> WrittenColumns(DataTable table)
		{
			List<DataColumn> columns = new List<DataColumn>();
			foreach (DataColumn column in table.Columns)
			{
				object flag = column.ExtendedProperties[DoNotUpdate];
				if (flag is bool && (bool)flag)
					continue;
				if (!string.IsNullOrEmpty(column.Expression))
					continue;
				columns.Add(column);
			}
			return columns;
		}

		private static DataColumn AutoKey(DataTable table)
		{
			if (table.PrimaryKey.Length == 1 && table.PrimaryKey[0].AutoIncrement)
				return table.PrimaryKey[0];
			return null;
		}

		private void Insert(DataTable table, DataRow row, SqliteTransaction transaction)
		{
			DataColumn autoKey = AutoKey(table);
			List<string> names = new List<string>();
			List<string> parameters = new List<string>();
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.Transaction = transaction;
				foreach (DataColumn column in WrittenColumns(table))
				{
					if (column == autoKey)
						continue;
					string parameter = "@v" + names.Count.ToString(CultureInfo.InvariantCulture);
					names.Add(OBDAQuery.QuoteName(column.ColumnName));
					parameters.Add(parameter);
					command.Parameters.Add(new SqliteParameter(parameter, row[column]));
				}
				command.CommandText = names.Count == 0
					? "INSERT INTO " + OBDAQuery.QuoteName(table.TableName) + " DEFAULT VALUES"
					: "INSERT INTO " + OBDAQuery.QuoteName(table.TableName) + " (" + string.Join(", ", names.ToArray()) + ") VALUES (" + string.Join(", ", parameters.ToArray()) + ")";
				command.ExecuteNonQuery();
			}
			if (autoKey != null)
			{
				using (SqliteCommand command = connection.CreateCommand())
				{
					command.Transaction = transaction;
					command.CommandText = "SELECT last_insert_rowid()";
					row[autoKey] = Convert.ChangeType(command.ExecuteScalar(), autoKey.DataType, CultureInfo.InvariantCulture);
				}
			}
		}

		private void Change(DataTable table, DataRow row, SqliteTransaction transaction)
		{
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.Transaction = transaction;
				List<string> sets = new List<string>();
				foreach (DataColumn column in WrittenColumns(table))
				{
					string parameter = "@v" + sets.Count.ToString(CultureInfo.InvariantCulture);
					sets.Add(OBDAQuery.QuoteName(column.ColumnName) + " = " + parameter);
					command.Parameters.Add(new SqliteParameter(parameter, row[column, DataRowVersion.Current]));
				}
				command.CommandText = "UPDATE " + OBDAQuery.QuoteName(table.TableName) + " SET " + string.Join(", ", sets.ToArray())
					+ " WHERE " + KeyCondition(table, row, command, transaction);
				Execute(command, row);
			}
		}

		private void Delete(DataTable table, DataRow row, SqliteTransaction transaction)
		{
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.Transaction = transaction;
				command.CommandText = "DELETE FROM " + OBDAQuery.QuoteName(table.TableName)
					+ " WHERE " + KeyCondition(table, row, command, transaction);
				Execute(command, row);
			}
		}

		private static void Execute(SqliteCommand command, DataRow row)
		{
			if (command.ExecuteNonQuery() == 0)
				throw new DBConcurrencyException("No row of " + row.Table.TableName + " matched the row to write.", null, new DataRow[] { row });
		}

		/// <summary>
		/// The condition that finds a row by its original key values, each a parameter @k0...
		/// </summary>
		private string KeyCondition(DataTable table, DataRow row, SqliteCommand command, SqliteTransaction transaction)
		{
			List<DataColumn> keys = KeyColumns(table, transaction);
			StringBuilder condition = new StringBuilder();
			for (int i = 0; i < keys.Count; i++)
			{
				string parameter = "@k" + i.ToString(CultureInfo.InvariantCulture);
				if (i > 0)
					condition.Append(" AND ");
				condition.Append(OBDAQuery.QuoteName(keys[i].ColumnName) + " IS " + parameter);
				command.Parameters.Add(new SqliteParameter(parameter, row[keys[i], DataRowVersion.Original]));
			}
			return condition.ToString();
		}

		private List<DataColumn> KeyColumns(DataTable table, SqliteTransaction transaction)
		{
			if (table.PrimaryKey.Length > 0)
				return new List<DataColumn>(table.PrimaryKey);

			List<DataColumn> keys = new List<DataColumn>();
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.Transaction = transaction;
				command.CommandText = "SELECT name FROM pragma_table_info(@table) WHERE pk > 0 ORDER BY pk";
				command.Parameters.Add(new SqliteParameter("@table", table.TableName));
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						DataColumn column = table.Columns[reader.GetString(0)];
						if (column == null)
						{
							keys.Clear();
							break;
						}
						keys.Add(column);
					}
				}
			}
			return keys.Count > 0 ? keys : WrittenColumns(table);
		}
		#endregion
	}
}
