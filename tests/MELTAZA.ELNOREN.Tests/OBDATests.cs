/*
 * Tests the OBDA adapter and its OBDAQuery builder against a small SQLite database written to a
 * temp file for each test. The constructor runs Schema through the same SQLite provider the
 * program uses, and Dispose deletes the folder. Each test then builds a fresh adapter in "jet"
 * mode on that file and reads through QueryDT, either from a built query or from plain SQL. The
 * connection tests show that QueryDT's flag opens and closes a closed adapter around the query,
 * and that an adapter opened with Open stays open. Updates go back to the file through a DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using MELTAZA.ELNOREN.Tools;
using OBED;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The SQLite data adapter, over a small question database built for each test in a temp
	/// folder and opened as a file ("jet").
	/// </summary>
	public class OBDATests : IDisposable
	{
		#region Test database
		/// <summary>
		/// The rows are chosen so each test has a known answer. Question 4 points at textID 99,
		/// which has no translation, and has no validity row. Question 3 is disabled. Translation 4
		/// holds a doubled quote and a NULL German. The displayOrder values 30, 10, 20, 5 and 40
		/// give the order 4, 2, 3, 1, 5.
		/// </summary>
		private const string Schema = @"
CREATE TABLE Translations (id INTEGER PRIMARY KEY, English NVARCHAR(255), German NVARCHAR(255));
CREATE TABLE Question (id INTEGER PRIMARY KEY, textID INT, answerType SMALLINT, displayOrder INT, preferenceWeighting FLOAT, validCustomer BIT, questionDisabled BIT);
CREATE TABLE QuestionValidities (questionID INT, validityID INT);
CREATE TABLE ValidityDefinitions (ValidityID INT, ValidityName NVARCHAR(50));
CREATE TABLE DBConfig (dataversion NVARCHAR(10), releaseDate DATETIME, releaseVersion NVARCHAR(20), logo IMAGE);
INSERT INTO Translations VALUES (1, 'Socket', 'Schaft'), (2, 'Knee', 'Knie'), (3, 'Foot', 'Fuss'), (4, 'O''Brien liner', NULL);
INSERT INTO Question VALUES (1, 1, 2, 30, 1.5, 1, 0), (2, 2, 1, 10, 0.25, 1, 0), (3, 3, 1, 20, 1, 1, 1), (4, 99, 1, 5, 1, 1, 0), (5, 4, 1, 40, 1, 1, 0);
INSERT INTO QuestionValidities VALUES (1, 1), (2, 2), (3, 1), (5, 3);
INSERT INTO ValidityDefinitions VALUES (1, 'TT'), (2, 'all'), (3, 'TF');
INSERT INTO DBConfig VALUES ('2', '2008-05-01 00:00:00', '2.1', X'0102');";

		/// <summary>
		/// xUnit makes a new instance of the class for each test, so every test gets its own folder
		/// and database.
		/// </summary>
		private string folder;
		private string databasePath;

		public OBDATests()
		{
			folder = Path.Combine(Path.GetTempPath(), "obda-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			databasePath = Path.Combine(folder, "qa.db");
			// The connection is disposed before any adapter opens the same file.
			using (IDbConnection connection = NewSqliteConnection(databasePath))
			{
				connection.Open();
				using (IDbCommand command = connection.CreateCommand())
				{
					// The whole script runs as one command: five CREATE TABLE statements followed
					// by the inserts.
					command.CommandText = Schema;
					command.ExecuteNonQuery();
				}
			}
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// A connection of the SQLite provider the program uses, made without referencing it.
		/// </summary>
		private static IDbConnection NewSqliteConnection(string path)
		{
			// The provider's assembly name is taken from OBDA's own references, so the test loads
			// the same provider without referencing it at compile time.
			AssemblyName name = Array.Find(typeof(OBDA).Assembly.GetReferencedAssemblies(), a => a.Name == "Mono.Data.Sqlite");
			Type type = Assembly.Load(name).GetType("Mono.Data.Sqlite.SqliteConnection", true);
			return (IDbConnection)Activator.CreateInstance(type, "Data Source=" + path);
		}

		private OBDA NewAdapter()
		{
			OBDA adapter = new OBDA();
			// The adapter is only initialised here, not opened; the connection tests depend on
			// starting from that closed state.
			adapter.InitObDataAdapter("jet", Path.GetDirectoryName(databasePath), databasePath, "", "");
			return adapter;
		}

		/// <summary>
		/// The cast to int only works because the id columns take their declared INTEGER type (see
		/// Columns_TakeTheTypesTheSchemaDeclares).
		/// </summary>
		private static List<int> Ids(DataTable table, string column)
		{
			List<int> ids = new List<int>();
			foreach (DataRow row in table.Rows)
				ids.Add((int)row[column]);
			return ids;
		}
		#endregion

		#region Joins
		/// <summary>
		/// Question 4's textID 99 has no translation, so the inner join returns 1, 2, 3 and 5. Row
		/// 1 is question 2, whose textID 2 gives "Knee". German is absent because only English was
		/// added as a field from Translations.
		/// </summary>
		[Fact]
		public void InnerJoin_KeepsOnlyRowsWithAMatch()
		{
			OBDAQuery query = new OBDAQuery();
			query.AddField("Question", "*");
			query.AddField("Translations", "English");
			query.AddFrom("Translations", "id", "Question", "textID", OBDAQuery.JoinType.Inner);
			query.AddOrderBy("id", OBDAQuery.SortDirection.Asc);

			DataTable table = NewAdapter().QueryDT(query, true);

			Assert.Equal(new List<int> { 1, 2, 3, 5 }, Ids(table, "id"));
			Assert.Equal("Knee", table.Rows[1]["English"]);
			Assert.False(table.Columns.Contains("German"));
		}

		/// <summary>
		/// Question 4 has no QuestionValidities row, so its ValidityName comes back as DBNull at
		/// index 3. Question 5 reaches validity 3, which is TF.
		/// </summary>
		[Fact]
		public void LeftJoin_KeepsRowsWithoutAMatch()
		{
			OBDAQuery query = new OBDAQuery();
			query.AddField("Question", "id");
			query.AddField("ValidityDefinitions", "ValidityName");
			query.AddFrom("Question", "id", "QuestionValidities", "questionID", OBDAQuery.JoinType.Left);
			query.AddFrom("QuestionValidities", "validityID", "ValidityDefinitions", "ValidityID", OBDAQuery.JoinType.Left);
			query.AddOrderBy("id", OBDAQuery.SortDirection.Asc);

			DataTable table = NewAdapter().QueryDT(query, true);

			Assert.Equal(new List<int> { 1, 2, 3, 4, 5 }, Ids(table, "id"));
			Assert.Equal(DBNull.Value, table.Rows[3]["ValidityName"]);
			Assert.Equal("TF", table.Rows[4]["ValidityName"]);
		}
		#endregion

		#region Where
		/// <summary>
		/// All questions have validCustomer 1, and questionDisabled drops question 3. The key
		/// returned for the TT condition links the 'all' condition to it with Or. Question 1 (TT)
		/// and question 2 (all) pass; question 4 (no validity) and question 5 (TF) fail, leaving
		/// {1, 2}.
		/// </summary>
		[Fact]
		public void Where_LinkedConditionsAreOred_AndGroupsAnded()
		{
			OBDAQuery query = new OBDAQuery();
			query.AddField("Question", "*");
			query.AddFrom("Question", "id", "QuestionValidities", "questionID", OBDAQuery.JoinType.Left);
			query.AddFrom("QuestionValidities", "validityID", "ValidityDefinitions", "ValidityID", OBDAQuery.JoinType.Left);
			query.AddWhere("validCustomer", OBDAQuery.WhereOperator.Equals, "1", OBDAQuery.SearchCondition.None, null);
			query.AddWhere("questionDisabled", OBDAQuery.WhereOperator.NotEquals, "1", OBDAQuery.SearchCondition.None, null);
			object key = query.AddWhere("ValidityName", OBDAQuery.WhereOperator.Equals, "'TT'", OBDAQuery.SearchCondition.None, null);
			query.AddWhere("ValidityName", OBDAQuery.WhereOperator.Equals, "'all'", OBDAQuery.SearchCondition.Or, key);
			query.AddOrderBy("id", OBDAQuery.SortDirection.Asc);

			DataTable table = NewAdapter().QueryDT(query, true);

			Assert.Equal(new List<int> { 1, 2 }, Ids(table, "id"));
		}

		/// <summary>
		/// The literal carries SQL quoting, with a doubled quote, and differs in case from the
		/// stored "O'Brien liner". It still matches only translation 4.
		/// </summary>
		[Fact]
		public void Where_TextLiteralIsTakenAsItsValue_WithoutRegardToCase()
		{
			OBDAQuery query = new OBDAQuery();
			query.AddField("Translations", "id");
			query.AddFrom("Translations");
			query.AddWhere("English", OBDAQuery.WhereOperator.Equals, "'o''brien LINER'", OBDAQuery.SearchCondition.None, null);

			DataTable table = NewAdapter().QueryDT(query, true);

			Assert.Equal(new List<int> { 4 }, Ids(table, "id"));
		}
		#endregion

		#region Order
		/// <summary>
		/// Traced from the displayOrder values: 5 (id 4), 10 (id 2), 20 (id 3), 30 (id 1), 40 (id
		/// 5).
		/// </summary>
		[Fact]
		public void OrderBy_SortsRowsAscending()
		{
			OBDAQuery query = new OBDAQuery();
			query.AddField("Question", "*");
			query.AddFrom("Question");
			query.AddOrderBy("displayOrder", OBDAQuery.SortDirection.Asc);

			DataTable table = NewAdapter().QueryDT(query, true);

			Assert.Equal(new List<int> { 4, 2, 3, 1, 5 }, Ids(table, "id"));
		}
		#endregion

		#region Types
		/// <summary>
		/// Each column follows its declared type: INT to int, SMALLINT to short, FLOAT to double
		/// and BIT to bool. Row 0 is question 1 because the rows are ordered by id.
		/// </summary>
		[Fact]
		public void Columns_TakeTheTypesTheSchemaDeclares()
		{
			OBDAQuery query = new OBDAQuery();
			query.AddField("Question", "*");
			query.AddFrom("Question");
			query.AddOrderBy("id", OBDAQuery.SortDirection.Asc);

			DataTable table = NewAdapter().QueryDT(query, true);

			Assert.Equal(typeof(int), table.Columns["id"].DataType);
			Assert.Equal(typeof(int), table.Columns["textID"].DataType);
			Assert.Equal((short)2, table.Rows[0]["answerType"]);
			Assert.Equal(1.5, table.Rows[0]["preferenceWeighting"]);
			Assert.Equal(0.25, table.Rows[1]["preferenceWeighting"]);
			Assert.True((bool)table.Rows[0]["validCustomer"]);
			Assert.False((bool)table.Rows[0]["questionDisabled"]);
		}

		/// <summary>
		/// The DATETIME text is read back as a DateTime and the IMAGE blob X'0102' as a byte array.
		/// </summary>
		[Fact]
		public void GivenSql_ReadsDatesTextAndBytes()
		{
			DataTable table = NewAdapter().QueryDT("select * from DBConfig", true);

			Assert.Equal(new DateTime(2008, 5, 1), table.Rows[0]["releaseDate"]);
			Assert.Equal("2.1", table.Rows[0]["releaseVersion"]);
			Assert.Equal(new byte[] { 1, 2 }, table.Rows[0]["logo"]);
		}

		/// <summary>
		/// Only English and German are text; the INTEGER id is not.
		/// </summary>
		[Fact]
		public void Translations_OnlyTheLanguageColumnsAreText()
		{
			DataTable table = NewAdapter().QueryDT("select * from Translations", true);

			List<string> text = new List<string>();
			foreach (DataColumn column in table.Columns)
			{
				if (column.DataType == typeof(string))
					text.Add(column.ColumnName);
			}
			Assert.Equal(new List<string> { "English", "German" }, text);
		}
		#endregion

		#region Connection
		/// <summary>
		/// With the flag true, the adapter opens for the query and closes again afterwards. With
		/// the flag false, the next query finds the adapter closed and throws.
		/// </summary>
		[Fact]
		public void QueryDT_OnAClosedAdapter_OpensForTheQueryAndClosesAgain()
		{
			OBDA adapter = NewAdapter();

			Assert.Equal(4, adapter.QueryDT("select * from Translations", true).Rows.Count);
			Assert.Throws<InvalidOperationException>(() => adapter.QueryDT("select * from Translations", false));
		}

		/// <summary>
		/// Once Open has been called, a query with the flag true leaves the connection open, so a
		/// later query with the flag false still runs.
		/// </summary>
		[Fact]
		public void QueryDT_OnAnOpenAdapter_LeavesItOpen()
		{
			OBDA adapter = NewAdapter();
			Assert.True(adapter.Open());

			adapter.QueryDT("select * from Translations", true);

			Assert.Equal(4, adapter.QueryDT("select * from Translations", false).Rows.Count);
			adapter.Close();
		}

		/// <summary>
		/// When the file is missing, Open returns false and QueryDT returns null. Neither call
		/// creates the file.
		/// </summary>
		[Fact]
		public void Open_IsFalse_WhenTheFileIsMissing()
		{
			OBDA adapter = new OBDA();
			adapter.InitObDataAdapter("jet", folder, Path.Combine(folder, "missing.db"), "", "");

			Assert.False(adapter.Open());
			Assert.Null(adapter.QueryDT("select 1", true));
			Assert.False(File.Exists(Path.Combine(folder, "missing.db")));
		}

		/// <summary>
		/// In "sql" mode the database name selects a .sql script in DataPath, which is run into a
		/// .db file of the same name. The Guid in the name keeps each run's files apart, and
		/// finally removes both files.
		/// </summary>
		[Fact]
		public void SqlDatabase_IsBuiltFromItsScriptInTheDataFolder()
		{
			string name = "ObdaTest" + Guid.NewGuid().ToString("N");
			string script = Path.Combine(ApplicationSettings.DataPath, name + ".sql");
			string database = Path.Combine(ApplicationSettings.DataPath, name + ".db");
			Directory.CreateDirectory(ApplicationSettings.DataPath);
			File.WriteAllText(script, Schema);
			try
			{
				OBDA adapter = new OBDA();
				adapter.InitObDataAdapter("sql", "(local)", name, "", "");

				Assert.Equal(4, adapter.QueryDT("select * from Translations", true).Rows.Count);
				Assert.True(File.Exists(database));
			}
			finally
			{
				File.Delete(script);
				File.Delete(database);
			}
		}
		#endregion

		#region Update
		/// <summary>
		/// The joined table is renamed Question and keyed on id, and English is flagged
		/// OBDoNotUpdate. After Update, displayOrder 99 is stored for question 2 and Translations
		/// still says "Knee". The changed row is Unchanged again afterwards.
		/// </summary>
		[Fact]
		public void Update_WritesChangedRows_AndLeavesFlaggedColumnsOut()
		{
			OBDA adapter = NewAdapter();
			OBDAQuery query = new OBDAQuery();
			query.AddField("Question", "*");
			query.AddField("Translations", "English");
			query.AddFrom("Translations", "id", "Question", "textID", OBDAQuery.JoinType.Inner);
			DataTable questions = adapter.QueryDT(query, true);
			questions.TableName = "Question";
			questions.PrimaryKey = new DataColumn[] { questions.Columns["id"] };
			questions.Columns["English"].ExtendedProperties.Add("OBDoNotUpdate", true);
			DataSet dataSet = new DataSet();
			dataSet.Tables.Add(questions);
			questions.Rows.Find(2)["displayOrder"] = 99;
			questions.Rows.Find(2)["English"] = "not written";

			Assert.True(adapter.Open());
			adapter.Update(dataSet, false);
			adapter.Close();

			Assert.Equal(99, NewAdapter().QueryDT("select displayOrder from Question where id = 2", true).Rows[0][0]);
			Assert.Equal("Knee", NewAdapter().QueryDT("select English from Translations where id = 2", true).Rows[0][0]);
			Assert.Equal(DataRowState.Unchanged, questions.Rows.Find(2).RowState);
		}

		/// <summary>
		/// The negative seed and step give the new row the local id -1, which cannot clash with the
		/// stored ids 1 to 4. After Update the row carries 5, the key SQLite assigned after the
		/// highest existing id 4.
		/// </summary>
		[Fact]
		public void Update_GivesAnAddedRowTheKeyTheDatabaseGivesIt()
		{
			OBDA adapter = NewAdapter();
			DataTable translations = adapter.QueryDT("select * from Translations", true);
			translations.TableName = "Translations";
			translations.Columns["id"].AutoIncrementSeed = -1;
			translations.Columns["id"].AutoIncrementStep = -1;
			translations.Columns["id"].AutoIncrement = true;
			translations.PrimaryKey = new DataColumn[] { translations.Columns["id"] };
			DataSet dataSet = new DataSet();
			dataSet.Tables.Add(translations);
			DataRow row = translations.Rows.Add(null, "Pylon", "Rohr");

			adapter.Update(dataSet, true);

			Assert.Equal(5, row["id"]);
			Assert.Equal("Rohr", NewAdapter().QueryDT("select German from Translations where id = 5", true).Rows[0][0]);
		}
		#endregion
	}
}
