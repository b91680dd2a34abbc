using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using OBED;
using MELTAZA.ELNOREN.Tools;
using MELTAZA.ELNOREN.Data;


namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// QAEngine is a general class that retrieves and updates QA information. It is consumed by the GUI component to generate the GUI controls.<br/>
	/// The underlying DB may be changed later, therefore all ADO.NET talk is contained in this class.<br/>
	/// 
	/// </summary>
	public class QAEngine
	{
		private IOBDataAdapter obDataAdapter;
		private string language = "English"; // default English
		private string fallbackLanguage = "English"; // default English
		private Hashtable questions;
		private Hashtable answers;
		private Hashtable categories;
		private string serverName;
		private string dbName;
		private string dbDataVersion = "1";
		private Dictionary<int, string> validityTypes;

		private bool retrieveAll;

		/// <summary>
		/// Constructor for a Msde DB.
		/// Uses a Windows NT connection by default
		/// </summary>
		/// <param name="serverName"></param>
		/// <param name="dbName"></param>
		public QAEngine(string serverName, string dbName)
			: this(serverName, dbName, "", "")
		{
		}

		/// <summary>
		/// Constructor for a Msde DB.
		/// </summary>
		/// <param name="serverName">Name of the server</param>
		/// <param name="dbName">Name of the database</param>
		/// <param name="dbUserName">SQL Username</param>
		/// <param name="dbUserPassword">SQL Password</param>
		public QAEngine(string serverName, string dbName, string dbUserName, string dbUserPassword)
		{
			obDataAdapter = new OBDA();

			obDataAdapter.InitObDataAdapter("sql", serverName, dbName, dbUserName, dbUserPassword);
			
			// Default language is English..
			language = "English";
			retrieveAll = false;

			this.serverName = serverName;
			this.dbName = dbName;

			// The schema version must be known before any structure query, since retrieveStructure
			// branches on it.
			RetrieveDBDataVersion();
		}

		/// <summary>
		/// Constructor for an Jet DB
		/// </summary>
		/// <param name="dbPath">Path is DB access is Jet</param>
		public QAEngine(string dbPath)
			: this(dbPath, "", "")
		{
		}

		/// <summary>
		/// Constructor for an Jet DB
		/// </summary>
		/// <param name="dbPath">Path is DB access is Jet</param>
		/// <param name="dbUserName">OleDb Username</param>
		/// <param name="dbUserPassword">OleDb UserPassword</param>
		public QAEngine(string dbPath, string dbUserName, string dbUserPassword)
		{
			obDataAdapter = new OBDA();

			// For Jet, the file's directory takes the server slot and the full path the database
			// slot. serverName and dbName stay null.
			obDataAdapter.InitObDataAdapter("jet", Path.GetDirectoryName(dbPath), dbPath,
				dbUserName, dbUserPassword);

			// Default language is English..
			language = "English";

			retrieveAll = false;

			RetrieveDBDataVersion();
		}

        /// <summary>
        /// Gets or sets the fallback language - English
        /// default will always be used if any other
        /// language is not available.
        /// </summary>
        public string FallbackLanguage
        {
            get { return fallbackLanguage; }
            set { this.fallbackLanguage = value; }
        }

		/// <summary>
		/// Gets or sets the language.  Eg English, Italian.
		/// If the language does not exist the default (English) will be loaded.
		/// </summary>
		public string Language
		{
			get
			{
				return language;
			}
			set
			{
				// Queries the database on every set. The match ignores case, but the value is
				// stored as passed, not in the column's own casing.
				string[] languages = (string[]) GetAvailableLanguages().ToArray(typeof(string));

				foreach (string lang in languages)
				{
					if (lang.Equals(value, StringComparison.InvariantCultureIgnoreCase))
					{
						language = value;
						return;
					}
				}
				// An unknown language falls back to fallbackLanguage, which is itself not checked
				// against the available languages.
				language = fallbackLanguage;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if all questions should be retrieved. Set to false indicates that only questions valid for low clearance should be retrieved.
		/// </summary>
		public bool RetrieveAll
		{
			get { return retrieveAll; }
			set { retrieveAll = value; }
		}

        /// <summary>
        /// Gets a collection of validity type names indexed by a validity ID
        /// </summary>
        public Dictionary<int, string> ValidityTypes
        {
            get { return validityTypes; }
        }

		/// <summary>
		/// Retrieves the data version from the DBConfig table in the QA 
		/// database.  This is assigned to the <see cref="QAEngine.dbDataVersion"/>
		/// field in the rather predictable manner.
		/// </summary>
		private void RetrieveDBDataVersion()
		{
			// Default to version 1 - the first schema and data version to have this table in.
			string version = "1";

			OBDAQuery query = new OBDAQuery();

			query.AddField("DBConfig", "dataversion");
			
			query.AddFrom("DBConfig");

			// When DBConfig yields no rows, the version stays "1" and the older per-application
			// column schema is assumed.
			DataTable dtConfig = obDataAdapter.QueryDT(query, true);

			if (dtConfig != null && dtConfig.Rows.Count > 0)
			{
				version = Convert.ToString(dtConfig.Rows[0]["dataversion"]);
			}

			// Read once, when the engine is built. Every later query picks its shape from this
			// value.
			dbDataVersion = version;
		}

		/// <summary>
		/// Wraps a value in single quotes for use as a string literal, doubling any embedded quotes.
		/// </summary>
		private static string QuoteSqlString(string value)
		{
			// value must not be null. Example: a'b becomes 'a''b'.
			return "'" + value.Replace("'", "''") + "'";
		}

		/// <summary>
		/// Removes any character that is not valid in a plain column name.
		/// </summary>
		private static string SanitizeIdentifier(string value)
		{
			// Example: "T-T" becomes "TT". If every character is removed, the result is empty.
			return Regex.Replace(value, "[^A-Za-z0-9_]", "");
		}

		/// <summary>
		/// Builds a typed dataset given the structure of the Q&A database.
		/// </summary>
		/// <returns>A typed dataset </returns>
		public DataSet retrieveStructure()
		{
			return retrieveStructure("");
		}

		/// <summary>
		/// Builds a typed dataset given the structure of the Q&A database retrieving the structure valid for the application name given.
		/// </summary>
		/// <returns>A typed dataset </returns>
		public DataSet retrieveStructure(string appName)
		{
			return retrieveStructure(appName, "");
		}

		/// <summary>
		/// Builds a typed dataset given the structure of the Q&A database retrieving the structure valid for the application name and job type given.
		/// </summary>
		/// <param name="appName"></param>
		/// <param name="jobType"></param>
		/// <returns></returns>
		public DataSet retrieveStructure(string appName, string jobType)
		{
			DataSet objDS = new DataSet();

			try
			{
				// A false return and a SqlException are both reported as
				// DatabaseNotFoundException.
				if (!obDataAdapter.Open())
				{
					throw new DatabaseNotFoundException(serverName, dbName);
				}
			}
			catch (SqlException e)
			{
				throw new DatabaseNotFoundException(serverName, dbName, e);
			}

			string[] languages = (string[]) GetAvailableLanguages().ToArray(typeof(string));
            validityTypes = new Dictionary<int, string>();
            DataTable dt = dbDataVersion != "1" ? RetrieveValidityTypes() : null;

            if (dt != null)
            foreach (DataRow row in dt.Rows)
            {
                // The casts require an int id column and a string name column. A duplicate
                // validityID makes Add throw.
                this.ValidityTypes.Add((int)row["validityID"], (string)row["ValidityName"]);
            }
		
			// Setup the Category & Translations & Category-Translations Datatables
			OBDAQuery objOBDAQuery = new OBDAQuery();

			objOBDAQuery.AddField("Category", "*");
			foreach (string lang in languages)
			{
				objOBDAQuery.AddField("Translations", lang);
			}

			objOBDAQuery.AddFrom("Translations", "id", "Category", "descriptionID", OBDAQuery.JoinType.Inner);

			// if only the low clearance version should be retrieved then:..
			if (!retrieveAll && !string.IsNullOrEmpty(appName))
			{
				if (dbDataVersion != "1")
				{
					// Passing the key returned by the first condition joins the second to it with
					// Or. Example: app = 'x' or 'all'.
					object appKey = objOBDAQuery.AddWhere("ValidityName", OBDAQuery.WhereOperator.Equals, QuoteSqlString(appName), OBDAQuery.SearchCondition.None, null);
					objOBDAQuery.AddWhere("ValidityName", OBDAQuery.WhereOperator.Equals, "'all'", OBDAQuery.SearchCondition.Or, appKey);
					
					// Left joins, but the ValidityName test in WHERE fails on NULL. So categories
					// without a matching validity row are still excluded. A category matching both
					// the application and 'all' is returned twice, which the primary key below
					// rejects.
					objOBDAQuery.AddFrom("Category", "id", "CategoryValidities", "categoryID", OBDAQuery.JoinType.Left);
					objOBDAQuery.AddFrom("CategoryValidities", "validityID", "ValidityDefinitions", "ValidityID", OBDAQuery.JoinType.Left);
				}
			}

			DataTable dtCategories = obDataAdapter.QueryDT(objOBDAQuery, true);

			foreach (string lang in languages)
			{
				// The joined translation columns are flagged OBDoNotUpdate for the adapter. The
				// indexer throws if a language column is missing from the result.
				dtCategories.Columns[lang].ExtendedProperties.Add("OBDoNotUpdate", true);
			}

			// Setup the Question & Translations & Question-Translations Datatables
			objOBDAQuery = new OBDAQuery();
			objOBDAQuery.AddField("Question", "*");
			// Rows arrive sorted by displayOrder.
			objOBDAQuery.AddOrderBy("displayOrder", OBDAQuery.SortDirection.Asc);

			objOBDAQuery.AddFrom("Translations", "id", "Question", "textID", OBDAQuery.JoinType.Inner);

			// Questions are filtered on customer validity, disabled state and job type whenever
			// RetrieveAll is false, even without an application name.
			if (!retrieveAll)
			{
				objOBDAQuery.AddWhere("validCustomer", OBDAQuery.WhereOperator.Equals, "1", OBDAQuery.SearchCondition.None, null);
				objOBDAQuery.AddWhere("questionDisabled", OBDAQuery.WhereOperator.NotEquals, "1", OBDAQuery.SearchCondition.None, null);

				// 'all' is always accepted. The requested job type is added to it with Or only
				// when one is given.
				object jobTypeKey = objOBDAQuery.AddWhere("jobTypeName", OBDAQuery.WhereOperator.Equals, "'all'", OBDAQuery.SearchCondition.None, null);

                if (!string.IsNullOrEmpty(jobType))
                {
                    objOBDAQuery.AddWhere("jobTypeName", OBDAQuery.WhereOperator.Equals, QuoteSqlString(jobType), OBDAQuery.SearchCondition.Or, jobTypeKey);
                }

				if (!string.IsNullOrEmpty(appName))
				{
					if (dbDataVersion == "1")
					{
						// In schema version "1" each application has its own flag column. Example:
						// appName "T-T" is reduced to "TT" and tested as appTT = 1.
						objOBDAQuery.AddWhere("app" + SanitizeIdentifier(appName), OBDAQuery.WhereOperator.Equals, "1", OBDAQuery.SearchCondition.None, null);
					}
					else
					{
						object appKey = objOBDAQuery.AddWhere("ValidityName", OBDAQuery.WhereOperator.Equals, QuoteSqlString(appName), OBDAQuery.SearchCondition.None, null);
						objOBDAQuery.AddWhere("ValidityName", OBDAQuery.WhereOperator.Equals, "'all'", OBDAQuery.SearchCondition.Or, appKey);

						objOBDAQuery.AddFrom("Question", "id", "QuestionValidities", "questionID", OBDAQuery.JoinType.Left);
						objOBDAQuery.AddFrom("QuestionValidities", "validityID", "ValidityDefinitions", "ValidityID", OBDAQuery.JoinType.Left);
					}
				}

				// Inner joins drop questions with no job type link. A question linked to both
				// 'all' and the requested job type comes back twice, and setting the primary key
				// below then throws.
				objOBDAQuery.AddFrom("Question", "id", "QuestionJobTypes", "questionID", OBDAQuery.JoinType.Inner);
				objOBDAQuery.AddFrom("QuestionJobTypes", "jobTypeID", "JobType", "id", OBDAQuery.JoinType.Inner);
			}

			foreach (string lang in languages)
			{
				objOBDAQuery.AddField("Translations", lang);
			}

			DataTable dtQuestions = obDataAdapter.QueryDT(objOBDAQuery, true);

			foreach (string lang in languages)
			{
				dtQuestions.Columns[lang].ExtendedProperties.Add("OBDoNotUpdate", true);
			}

			// Setup the Answer & Translations & Answer-Translations Datatables
			objOBDAQuery = new OBDAQuery();
			objOBDAQuery.AddField("Answer", "*");
			objOBDAQuery.AddOrderBy("displayOrder", OBDAQuery.SortDirection.Asc);
			foreach (string lang in languages)
			{
				objOBDAQuery.AddField("Translations", lang);
			}

			objOBDAQuery.AddFrom("Translations", "id", "Answer", "textID", OBDAQuery.JoinType.Inner);

			// if only the low clearance version should be retrieved then:..
			if (!retrieveAll && !string.IsNullOrEmpty(appName))
			{
				if (dbDataVersion != "1")
				{
					object appKey = objOBDAQuery.AddWhere("ValidityName", OBDAQuery.WhereOperator.Equals, QuoteSqlString(appName), OBDAQuery.SearchCondition.None, null);
					objOBDAQuery.AddWhere("ValidityName", OBDAQuery.WhereOperator.Equals, "'all'", OBDAQuery.SearchCondition.Or, appKey);
					
					objOBDAQuery.AddFrom("Answer", "id", "AnswerValidities", "answerID", OBDAQuery.JoinType.Left);
					objOBDAQuery.AddFrom("AnswerValidities", "validityID", "ValidityDefinitions", "ValidityID", OBDAQuery.JoinType.Left);
				}
			}

			DataTable dtAnswers = obDataAdapter.QueryDT(objOBDAQuery, true);

			foreach (string lang in languages)
			{
				dtAnswers.Columns[lang].ExtendedProperties.Add("OBDoNotUpdate", true);
			}

			objOBDAQuery = new OBDAQuery();
			objOBDAQuery.AddField("Restriction", "*");
			objOBDAQuery.AddFrom("Restriction");
			DataTable dtRestrictions = obDataAdapter.QueryDT(objOBDAQuery, true);

			objOBDAQuery = new OBDAQuery();
			objOBDAQuery.AddField("DependantQuestion", "*");
			objOBDAQuery.AddFrom("DependantQuestion");
			DataTable dtDependants = obDataAdapter.QueryDT(objOBDAQuery, true);

			objOBDAQuery = new OBDAQuery();
			objOBDAQuery.AddField("Translations", "*");
			objOBDAQuery.AddFrom("Translations");
			DataTable dtTranslations = obDataAdapter.QueryDT(objOBDAQuery, true);


			objOBDAQuery = new OBDAQuery();
			objOBDAQuery.AddField("QuestionJobTypes", "*");
			objOBDAQuery.AddFrom("QuestionJobTypes");
			DataTable dtQuestionJobTypes = obDataAdapter.QueryDT(objOBDAQuery, true);

            DataTable dtValidityDefinitions = null;
            DataTable dtCategoryValidities = null;
            DataTable dtQuestionValidities = null;
            DataTable dtAnswerValidities = null;

            if (dbDataVersion != "1")
            {
                objOBDAQuery = new OBDAQuery();
                objOBDAQuery.AddField("ValidityDefinitions", "*");
                objOBDAQuery.AddFrom("ValidityDefinitions");
                dtValidityDefinitions = obDataAdapter.QueryDT(objOBDAQuery, true);

                objOBDAQuery = new OBDAQuery();
                objOBDAQuery.AddField("CategoryValidities", "*");
                objOBDAQuery.AddFrom("CategoryValidities");
                dtCategoryValidities = obDataAdapter.QueryDT(objOBDAQuery, true);

                objOBDAQuery = new OBDAQuery();
                objOBDAQuery.AddField("QuestionValidities", "*");
                objOBDAQuery.AddFrom("QuestionValidities");
                dtQuestionValidities = obDataAdapter.QueryDT(objOBDAQuery, true);

                objOBDAQuery = new OBDAQuery();
                objOBDAQuery.AddField("AnswerValidities", "*");
                objOBDAQuery.AddFrom("AnswerValidities");
                dtAnswerValidities = obDataAdapter.QueryDT(objOBDAQuery, true);
            }

			// Names for the Datatables...
			dtCategories.TableName = "Category";
			dtQuestions.TableName = "Question";
			dtAnswers.TableName = "Answer";
			dtRestrictions.TableName = "Restriction";
			dtDependants.TableName = "DependantQuestion";
			dtTranslations.TableName = "Translations";
			dtQuestionJobTypes.TableName = "QuestionJobTypes";

			if (dbDataVersion != "1")
			{
				dtValidityDefinitions.TableName = "ValidityDefinitions";
				dtCategoryValidities.TableName = "CategoryValidities";
				dtQuestionValidities.TableName = "QuestionValidities";
				dtAnswerValidities.TableName = "AnswerValidities";
			}


			// Some neccessary value columns...
			dtTranslations.Columns["id"].AutoIncrementSeed = -1;
			dtTranslations.Columns["id"].AutoIncrementStep = -1;
			dtTranslations.Columns["id"].AutoIncrement = true;
			dtTranslations.PrimaryKey = new DataColumn[] { dtTranslations.Columns["id"] };

			dtCategories.Columns["id"].AutoIncrementStep = -1;
			dtCategories.Columns["id"].AutoIncrementSeed = -1;
			dtCategories.Columns["id"].AutoIncrement = true;
			dtCategories.PrimaryKey = new DataColumn[] { dtCategories.Columns["id"] };

			dtQuestions.Columns["id"].AutoIncrementStep = -1;
			dtQuestions.Columns["id"].AutoIncrementSeed = -1;
			dtQuestions.Columns["id"].AutoIncrement = true;
			dtQuestions.PrimaryKey = new DataColumn[] { dtQuestions.Columns["id"] };

			dtAnswers.Columns["id"].AutoIncrementStep = -1;
			dtAnswers.Columns["id"].AutoIncrementSeed = -1;
			dtAnswers.Columns["id"].AutoIncrement = true;
			dtAnswers.PrimaryKey = new DataColumn[] { dtAnswers.Columns["id"] };

			// Composite key: a question may appear once per job type.
			dtQuestionJobTypes.PrimaryKey = new DataColumn[] { dtQuestionJobTypes.Columns["jobTypeID"], dtQuestionJobTypes.Columns["questionID"] };

			dtDependants.PrimaryKey = new DataColumn[] { dtDependants.Columns["id"] };

			// Default values
			dtCategories.Columns["orderDefaultQuantity"].DefaultValue = 1;
			dtCategories.Columns["orderMinQuantity"].DefaultValue = 0;
			dtCategories.Columns["orderMaxQuantity"].DefaultValue = 20;
			dtCategories.Columns["isOptional"].DefaultValue = false;
			dtCategories.Columns["initiallyRequiredByUser"].DefaultValue = true;
			dtCategories.Columns["removableForLowClearance"].DefaultValue = true;
			dtCategories.Columns["isStructural"].DefaultValue = false;
			dtCategories.Columns["lockDuringValidation"].DefaultValue = false;
			dtCategories.Columns["isAssembly"].DefaultValue = false;

			dtQuestions.Columns["isAutomaticallyChangeable"].DefaultValue = false;
			dtQuestions.Columns["keepPreferredValue"].DefaultValue = false;
			dtQuestions.Columns["questionHidden"].DefaultValue = false;
			dtQuestions.Columns["hideIfOnlyOneOptionAvailable"].DefaultValue = false;
			dtQuestions.Columns["hideOnlyInValidationMode"].DefaultValue = false;
			dtQuestions.Columns["showOnlyWhenPrevQuestionAnswered"].DefaultValue = false;
			dtQuestions.Columns["questionDisabled"].DefaultValue = false;
			// These app columns must exist in every schema version, or the column indexer returns
			// null and this line throws.
			dtQuestions.Columns["appTT"].DefaultValue = true;
			dtQuestions.Columns["appTF"].DefaultValue = true;
			dtQuestions.Columns["appES"].DefaultValue = true;
			dtQuestions.Columns["appSS"].DefaultValue = true;
			dtQuestions.Columns["validProduction"].DefaultValue = true;
			dtQuestions.Columns["validCustomer"].DefaultValue = true;
			dtQuestions.Columns["invertBooleanAnswers"].DefaultValue = false;
			dtQuestions.Columns["defaultAnswerBool"].DefaultValue = false;
			dtQuestions.Columns["simpleFilter"].DefaultValue = false;
			dtQuestions.Columns["queryComparisonType"].DefaultValue = "=";
			dtQuestions.Columns["displayOrder"].DefaultValue = 100;
			dtQuestions.Columns["width"].DefaultValue = 0;
			dtQuestions.Columns["height"].DefaultValue = 0;
			dtQuestions.Columns["preferenceWeighting"].DefaultValue = 1;
			dtQuestions.Columns["queryKeyProperty"].DefaultValue = "";
			dtQuestions.Columns["changeLevel"].DefaultValue = 0;
			dtQuestions.Columns["useDisplayOrderForSort"].DefaultValue = false;

			// Optional column, present only in some schemas. PopulateQuestion checks for it the
			// same way.
			if (dtQuestions.Columns.Contains("showQuestionTextAboveAnswers"))
			{
				dtQuestions.Columns["showQuestionTextAboveAnswers"].DefaultValue = false;
			}

			dtAnswers.Columns["isDefault"].DefaultValue = false;
			dtAnswers.Columns["appTT"].DefaultValue = true;
			dtAnswers.Columns["appTF"].DefaultValue = true;
			dtAnswers.Columns["appES"].DefaultValue = true;
			dtAnswers.Columns["appSS"].DefaultValue = true;
			dtAnswers.Columns["requiresProductionInfo"].DefaultValue = false;
			dtAnswers.Columns["answerDisabled"].DefaultValue = false;
			dtAnswers.Columns["displayOrder"].DefaultValue = 100;

			if (dtAnswers.Columns.Contains("isAnswerIfNoMultipleChoiceSelectionMade"))
			{
				dtAnswers.Columns["isAnswerIfNoMultipleChoiceSelectionMade"].DefaultValue = false;
			}

			// New job type links get jobTypeID 1 unless one is set.
			dtQuestionJobTypes.Columns["jobTypeID"].DefaultValue = 1;

			// Add dataTables to the DataSet
			objDS.Tables.Add(dtCategories);
			objDS.Tables.Add(dtQuestions);
			objDS.Tables.Add(dtAnswers);
			objDS.Tables.Add(dtRestrictions);
			objDS.Tables.Add(dtDependants);
			objDS.Tables.Add(dtTranslations);
			objDS.Tables.Add(dtQuestionJobTypes);

            if (dbDataVersion != "1")
            {
                objDS.Tables.Add(dtCategoryValidities);
                objDS.Tables.Add(dtQuestionValidities);
                objDS.Tables.Add(dtAnswerValidities);
            }

			// Table relations
			objDS.Relations.Add("CategoryQuestions", dtCategories.Columns["id"], dtQuestions.Columns["categoryID"]);
			// The filtered Question table is joined with the unfiltered Restriction,
			// DependantQuestion and QuestionJobTypes tables, which still hold rows for questions
			// and answers left out. So these relations are created without constraints; with
			// constraints, those rows would make Add throw.
			objDS.Relations.Add("QuestionAnswers", dtQuestions.Columns["id"], dtAnswers.Columns["questionID"], false);
			objDS.Relations.Add("DependantQuestionAnswers", dtAnswers.Columns["id"], dtDependants.Columns["answerID"], false);
			objDS.Relations.Add("DependantQuestionQuestions", dtQuestions.Columns["id"],
				dtDependants.Columns["questionID"], false);
			objDS.Relations.Add("QuestionRestrictions", dtQuestions.Columns["id"],
				dtRestrictions.Columns["questionID"], false);
			objDS.Relations.Add("AnswerRestrictions", dtAnswers.Columns["id"],
				dtRestrictions.Columns["answerID"], false);
			// Constraints are created only when RetrieveAll is true. Only then does the Question
			// table hold every question that QuestionJobTypes refers to.
			objDS.Relations.Add("QJT", dtQuestions.Columns["id"], dtQuestionJobTypes.Columns["questionID"], RetrieveAll);

			objDS.Relations.Add("CategoryTranslations", dtTranslations.Columns["id"], dtCategories.Columns["descriptionID"]);
			objDS.Relations.Add("QuestionTranslations", dtTranslations.Columns["id"], dtQuestions.Columns["textID"]);
			objDS.Relations.Add("QuestionDescriptiveTranslations", dtTranslations.Columns["id"],
				dtQuestions.Columns["descriptiveTextID"]);
			objDS.Relations.Add("AnswerTranslations", dtTranslations.Columns["id"], dtAnswers.Columns["textID"]);
			objDS.Relations.Add("AnswerDescriptiveTranslations", dtTranslations.Columns["id"],
				dtAnswers.Columns["descriptiveTextID"]);

            if (dbDataVersion != "1")
            {
                objDS.Relations.Add("CategoryValidityRelationship", dtCategoryValidities.Columns["categoryID"],
                    dtCategories.Columns["id"], false);

                objDS.Relations.Add("QuestionValidityRelationship", dtQuestionValidities.Columns["questionID"],
                    dtQuestions.Columns["id"], false);

                objDS.Relations.Add("AnswerValidityRelationship", dtAnswerValidities.Columns["answerID"],
                    dtAnswers.Columns["id"], false);
            }

			obDataAdapter.Close();

			return objDS;
		}

		/// <summary>
		/// This method saves the Q&A Structure DataTable to the underlying database
		/// This only saves out the translations.
		/// </summary>
		/// <param name="whichDS">dataset </param>
		public void SaveChanges(DataSet whichDS)
		{
			obDataAdapter.Open();

			obDataAdapter.Update(whichDS, false);

			obDataAdapter.Close();
		}

		/// <summary>
		/// Returns a list of Language names as strings that
		/// are available in the DB and can be used to populate a Language menu
		/// </summary>
		/// <returns></returns>
		public ArrayList GetAvailableLanguages()
		{
			OBDAQuery objOBDAQuery = new OBDAQuery();
			ArrayList langauges = new ArrayList();

			objOBDAQuery.AddFrom("Translations");
			objOBDAQuery.AddField("Translations", "*");
			
			try
			{
				if (!obDataAdapter.Open())
				{
					throw new DatabaseNotFoundException(serverName,dbName);
				}
			}
			catch (SqlException e)
			{
				throw new DatabaseNotFoundException(serverName,dbName, e);
			}

			DataTable dt = obDataAdapter.QueryDT(objOBDAQuery, true);
			obDataAdapter.Close();

			// Every string-typed column of Translations counts as a language, in table column
			// order. Columns of other types, such as the id, are skipped.
			foreach (DataColumn col in dt.Columns)
			{
				if (col.DataType == typeof(string))
				{
					langauges.Add(col.ColumnName);
				}
			}

			return langauges;
		}

		/// <summary>
		/// Gets the DB release date.
		/// </summary>
		/// <returns></returns>
		public DateTime GetDBReleaseDate()
		{
			// Throws when DBConfig has no rows or releaseDate is DBNull.
			DataTable dt = obDataAdapter.QueryDT("select * from DBConfig", true);
			return (DateTime) dt.Rows[0]["releaseDate"];
		}

		/// <summary>
		/// Gets the DB version.
		/// </summary>
		/// <returns></returns>
		public string GetDBReleaseVersion()
		{
			DataTable dt = obDataAdapter.QueryDT("select * from DBConfig", true);
			// Throws when DBConfig has no rows.
			return dt.Rows[0]["releaseVersion"].ToString();
		}

		/// <summary>
		/// Populates a <see cref="Hashtable"/> containing categories, questions and answers with the datafrom the QA-database.
		/// <para>
		/// This method should be used during initial configuration of the QA-tool, and not when the user changes the language. When the language is changed use the method <see cref="TranslateCategories()"/>.
		/// </para>
		/// </summary>
		/// <returns>A <see cref="System.Collections.Hashtable"/> containing the categories</returns>
		public Hashtable PopulateCategories()
		{
			return PopulateCategories("");
		}

		/// <summary>
		/// Translates all categories, questions and answers in the <see cref="Hashtable"/> in accordance with.
		/// the langage currently selected.
		/// </summary>
		/// <returns>A <see cref="System.Collections.Hashtable"/> containing the categories.</returns>
		public Hashtable TranslateCategories(string appName)
		{
			// Requires an earlier PopulateCategories, or categories is null. Only appName is
			// passed, so no job type filter is applied. Rows missing from the current model are
			// skipped by the ContainsKey checks.
			DataSet ds = retrieveStructure(appName);

			foreach (DataRow row in ds.Tables["Category"].Rows)
			{
				string code = (string) row["categoryCode"];
				if (categories.ContainsKey(code))
				{
					QuestionCategory category = (QuestionCategory) categories[code];
					object desc = row.GetParentRow("CategoryTranslations")[language];

					if (desc != null && desc != DBNull.Value)
					{
						category.Description = (string) desc;
					}
					else
					{
						category.Description = "";
					}
				}
			}

			foreach (DataRow row in ds.Tables["Question"].Rows)
			{
				// Keys are boxed ints. Hashtable compares them with Equals, so a newly read id
				// finds the stored entry.
				if (questions.ContainsKey(row["id"]))
				{
					Question question = (Question) questions[row["id"]];
					object questionText = row.GetParentRow("QuestionTranslations")[language];

					if (questionText != null && questionText != DBNull.Value)
					{
						question.QuestionText = (string) questionText;
					}
					else
					{
						question.QuestionText = "";
					}

					DataRow row2 = row.GetParentRow("QuestionDescriptiveTranslations");

					if (row2 != null)
					{
						// DBNull.ToString gives an empty string. If there is no descriptive row,
						// the previous text is kept.
						question.DescriptiveText = row2[language].ToString();
					}
				}
			}

			foreach (DataRow row in ds.Tables["Answer"].Rows)
			{
				if (answers.ContainsKey(row["id"]))
				{
					Answer answer = (Answer) answers[row["id"]];
					object answerText = row.GetParentRow("AnswerTranslations")[language];

					if (answerText != null && answerText != DBNull.Value)
					{
						answer.AnswerText = (string) answerText;
					}
					else
					{
						answer.AnswerText = "";
					}

					answer.RequiresProductionInfo = (bool) row["requiresProductionInfo"];

					DataRow row2 = row.GetParentRow("AnswerDescriptiveTranslations");

					if (row2 != null && row2[language] != DBNull.Value)
					{
						// If there is no descriptive text in this language, the previous text is
						// kept.
						answer.DescriptiveText = (string) row2[language];
					}
				}
			}
			return categories;
		}

		/// <summary>
		/// Populates a <see cref="Hashtable"/> containing categories, questions and answers with the datafrom the QA-database.
		/// <para>
		/// This method should be used during initial configuration of the QA-tool, and not when the user changes the language. When the language is changed use the method <see cref="QAEngine.TranslateCategories()"/>.
		/// </para>
		/// </summary>
		/// <param name="appName"></param>
		/// <returns>A <see cref="Hashtable"/> containing the categories</returns>
		public Hashtable PopulateCategories(string appName)
		{
			return PopulateCategories(appName, "");
		}

        /// <summary>
        /// Populates a <see cref="Hashtable"/> containing categories, questions and answers with the datafrom the QA-database.
        /// <para>
        /// This method should be used during initial configuration of the QA-tool, and not when the user changes the language. When the language is changed use the method <see cref="QAEngine.TranslateCategories()"/>.
        /// </para>
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="jobTypeName"></param>
        /// <returns>A <see cref="Hashtable"/> containing the categories</returns>
        public Hashtable PopulateCategories(string appName, string jobTypeName)
        {
            Hashtable tmpcategories = new Hashtable();

            DataSet ds = retrieveStructure(appName, jobTypeName);

            // The lookups are reset before building. If building fails, categories still holds the
            // previous model while these hold a partial one.
            questions = new Hashtable();
            answers = new Hashtable();

            foreach (DataRow row in ds.Tables["Category"].Rows)
            {
                QuestionCategory category = PopulateQuestionCategory(row);
                // A duplicate categoryCode makes Hashtable.Add throw.
                tmpcategories.Add(category.CategoryCode, category);
            }

            categories = tmpcategories;

            return tmpcategories;
        }

		/// <summary>
		/// Returns a validity type name for a specified validity type name
		/// </summary>
		/// <param name="validityID"></param>
		/// <returns></returns>
		private string GetValidityByID(int validityID)
		{
			if (ValidityTypes.ContainsKey(validityID))
			{
				return ValidityTypes[validityID];
			}

			// Also unknown before retrieveStructure has filled ValidityTypes; then this line
			// throws instead.
			return null;
		}

		/// <summary>
		/// Populates a <see cref="QuestionCategory"/> with data from the database.
		/// </summary>
		/// <param name="categoryRow">A <see cref="DataRow"/> containing a category</param>
		/// <returns>A <see cref="QuestionCategory"/> view the data in the DataRow</returns>
		private QuestionCategory PopulateQuestionCategory(DataRow categoryRow)
		{
			QuestionCategory category = new QuestionCategory();

			category.CategoryCode = (string) categoryRow["categoryCode"];
			category.Comment = (string) categoryRow["comment"];
			category.OSComponentName = (string) categoryRow["osComponentName"];

			// The inner join on Translations guarantees the parent row, so only the text can be
			// DBNull.
			object row = categoryRow.GetParentRow("CategoryTranslations")[language];

			if (row != null && row != DBNull.Value)
			{
				category.Description = (string) row;
			}
			else
			{
				category.Description = "";
			}

			category.OrderDefaultQuantity = (int) categoryRow["orderDefaultQuantity"];
			category.OrderMinQuantity = (int) categoryRow["orderMinQuantity"];
			category.OrderMaxQuantity = (int) categoryRow["orderMaxQuantity"];
			category.IsOptional = (bool) categoryRow["isOptional"];
			category.InitiallyRequiredByUser = (bool) categoryRow["initiallyRequiredByUser"];
			category.RemovableForLowClearance = (bool) categoryRow["removableForLowClearance"];
			category.LockDuringValidation = (bool) categoryRow["lockDuringValidation"];
			category.IsAssembly = (bool) categoryRow["isAssembly"];
			DataRow[] questionRows = categoryRow.GetChildRows("CategoryQuestions");

			foreach (DataRow questionRow in questionRows)
			{
				Question question = PopulateQuestion(questionRow);
				category.AddQuestion(question);
			}

			return category;
		}

		/// <summary>
		/// Populates a <see cref="Question"/> with data from the database
		/// </summary>
		/// <param name="questionRow"><see cref="DataRow"/> containing data for a Question</param>
		/// <returns><see cref="Question"/></returns>
		private Question PopulateQuestion(DataRow questionRow)
		{
			Question question = new Question();

			if (questionRow["comment"] != DBNull.Value)
			{
				question.Comment = (string) questionRow["comment"];
			}

			// The columns must hold the enums' underlying integer type; another numeric type makes
			// the unboxing throw.
			question.AnswerType = (QAAnswerType) questionRow["answerType"];
			question.DataType = (QADataType) questionRow["dataType"];

			// For any other data type DefaultAnswerValue is left unset. A DBNull value is passed
			// through as is.
			switch (question.DataType)
			{
				case QADataType.Bool:
					question.DefaultAnswerValue = questionRow["defaultAnswerBool"];
					break;
				case QADataType.Double:
					question.DefaultAnswerValue = questionRow["defaultAnswerDouble"];
					break;
				case QADataType.Int:
					question.DefaultAnswerValue = questionRow["defaultAnswerLong"];
					break;
				case QADataType.Text:
					question.DefaultAnswerValue = questionRow["defaultAnswerText"];
					break;
			}

			question.QuestionCode = (string) questionRow["questionCode"];
			question.OSPropertyName = (string) questionRow["queryProperty"];
			question.OSComponentName = (string) questionRow["queryComponent"];
			question.OSComparisonType = (string) questionRow["queryComparisonType"];
			question.DisplayOrder = (int) questionRow["displayOrder"];
			question.Width = (int) questionRow["width"];
			// Height may be DBNull and then becomes 0. Width may not.
			question.Height = (int) (questionRow["height"] != DBNull.Value ? questionRow["height"] : 0);

			object questionText = questionRow.GetParentRow("QuestionTranslations")[language];

			if (questionText != null && questionText != DBNull.Value)
			{
				question.QuestionText = (string) questionText;
			}
			else
			{
				question.QuestionText = "";
			}

			// descriptiveTextID may be null, and GetParentRow then returns null.
			DataRow row = questionRow.GetParentRow("QuestionDescriptiveTranslations");

			if (row != null)
			{
				question.DescriptiveText = row[language].ToString();
			}

			int sortOrderValue = (int) questionRow["sortOrder"];

			if (questionRow["useDisplayOrderForSort"] != DBNull.Value)
			{
				question.UseDisplayOrderForSort = (bool) questionRow["useDisplayOrderForSort"];
			}

			// Example: 1 gives Ascending, -1 gives Descending, and 0 or any other value gives
			// None.
			if (sortOrderValue == 1)
			{
				question.SortOrder = sortOrder.ascending;
			}
			else if (sortOrderValue == -1)
			{
				question.SortOrder = sortOrder.descending;
			}
			else
			{
				question.SortOrder = sortOrder.none;
			}

			question.QuestionHidden = (bool) questionRow["questionHidden"];
			question.NumberOfColumns = (int) questionRow["numberOfColumns"];
			question.IsAutomaticallyChangeable = (bool) questionRow["isAutomaticallyChangeable"];
			question.HideIfOnlyOneOptionAvailable = (bool) questionRow["hideIfOnlyOneOptionAvailable"];
			question.HideOnlyInValidationMode = (bool) questionRow["hideOnlyInValidationMode"];
			question.KeepPreferredValue = (bool) questionRow["keepPreferredValue"];
			// The column must hold a double; a float or decimal value makes the unboxing throw.
			question.PreferenceWeighting = (double) questionRow["preferenceWeighting"];
			question.ValidProduction = (bool) questionRow["validProduction"];
			question.ValidCustomer = (bool) questionRow["validCustomer"];
			question.ShowOnlyWhenPrevQuestionAnswered = (bool) questionRow["showOnlyWhenPrevQuestionAnswered"];
			question.OSKeyProperty = (string) questionRow["queryKeyProperty"];
			question.ChangeLevel = (int) questionRow["changeLevel"];
			question.InvertBooleanAnswers = (bool) questionRow["invertBooleanAnswers"];
			question.SimpleFilter = (bool) questionRow["simpleFilter"];

			if (questionRow.Table.Columns.Contains("showQuestionTextAboveAnswers"))
			{
				question.ShowQuestionTextAboveAnswers = (bool) questionRow["showQuestionTextAboveAnswers"];
			}

			DataRow[] answerRows = questionRow.GetChildRows("QuestionAnswers");

			foreach (DataRow answerRow in answerRows)
			{
				Answer answer = PopulateAnswer(answerRow);
				question.AddAnswer(answer);

				// If several answers are marked default, the last one becomes DefaultAnswer and
				// SelectedAnswer, but all of them keep IsSelected.
				if (answer.IsDefault)
				{
					question.DefaultAnswer = answer;
					question.SelectedAnswer = answer;
					answer.IsSelected = true;
				}

				// If several are marked, the last one wins.
				if (answer.IsAnswerIfNoMultipleChoiceSelectionMade)
				{
					question.AnswerIfNoSelectionMadeInMultipleChoiceSelection = answer;
				}
			}

			DataRow[] restrictionRows = questionRow.GetChildRows("QuestionRestrictions");

			foreach (DataRow restrictionRow in restrictionRows)
			{
				Restriction restriction = PopulateRestriction(restrictionRow);
				question.AddRestriction(restriction);
			}

			// Dependency links are wired from both sides. Here a question finds parent answers
			// built earlier. At the answer side, an answer finds child questions built earlier.
			// Whichever of the pair is built second makes the link, so each pair is linked once.
			// Links to rows filtered out are dropped.
			DataRow[] Rows = questionRow.GetChildRows("DependantQuestionQuestions");

			foreach (DataRow row1 in Rows)
			{
				int ansId = (int) row1["answerID"];

				if (answers.ContainsKey(ansId))
				{
					Answer parentAnswer = (Answer) answers[ansId];
					parentAnswer.AddChildQuestion(question);
					question.AddParentAnswer(parentAnswer);
				}
			}

			// Registered only after its own answers are built. So an answer of this question that
			// depends on it is linked by the loop above, not by PopulateAnswer.
			questions.Add(questionRow["id"], question);
			return question;
		}

		/// <summary>
		/// Populates an <see cref="Answer"/> with data from the database.
		/// </summary>
		/// <param name="answerRow">A <see cref="DataRow"/> containing data for an <see cref="Answer"/></param>
		/// <returns>An <see cref="Answer"/> as represented by the input DataRow</returns>
		private Answer PopulateAnswer(DataRow answerRow)
		{
			Answer answer = new Answer();

			if (answerRow["comment"] != DBNull.Value)
			{
				answer.Comment = (string) answerRow["comment"];
			}

			answer.AnswerCode = (string) answerRow["answerCode"];
			answer.IsDefault = (bool) answerRow["isDefault"];
			answer.DisplayOrder = (int) answerRow["displayOrder"];

			if (answerRow.Table.Columns.Contains("isAnswerIfNoMultipleChoiceSelectionMade"))
			{
				answer.IsAnswerIfNoMultipleChoiceSelectionMade = (bool) answerRow["isAnswerIfNoMultipleChoiceSelectionMade"];
			}

			if (answerRow.Table.Columns.Contains("descriptiveImage") && answerRow["descriptiveImage"] != null &&
				answerRow["descriptiveImage"] != DBNull.Value)
			{
				answer.DescriptionImage = GraphicUtilities.ConvertByteArrayToImage((byte[]) answerRow["descriptiveImage"]);
			}
			
			object answerText = answerRow.GetParentRow("AnswerTranslations")[language];

			if (answerText != null && answerText != DBNull.Value)
			{
				answer.AnswerText = (string) answerText;
			}
			else
			{
				answer.AnswerText = "";
			}

			answer.RequiresProductionInfo = (bool) answerRow["requiresProductionInfo"];

			DataRow row = answerRow.GetParentRow("AnswerDescriptiveTranslations");

			// Unlike the question text, a DBNull here leaves DescriptiveText unset rather than
			// empty.
			if (row != null && row[language] != DBNull.Value)
			{
				answer.DescriptiveText = (string) row[language];
			}

			DataRow[] restrictionRows = answerRow.GetChildRows("AnswerRestrictions");

			foreach (DataRow restrictionRow in restrictionRows)
			{
				Restriction restriction = PopulateRestriction(restrictionRow);
				answer.AddRestriction(restriction);
			}

			// The counterpart of the dependency loop in PopulateQuestion. The owning question is
			// not yet in questions here, so self-dependencies are left to that loop.
			DataRow[] Rows = answerRow.GetChildRows("DependantQuestionAnswers");

			foreach (DataRow r in Rows)
			{
				int quesId = (int) r["questionID"];

				if (questions.ContainsKey(quesId))
				{
					Question childQuestion = (Question) questions[quesId];
					childQuestion.AddParentAnswer(answer);
					answer.AddChildQuestion(childQuestion);
				}
			}

			answers.Add(answerRow["id"], answer);
			return answer;
		}

		/// <summary>
		///  Populates a <see cref="Restriction"/> with data from the database.
		/// </summary>
		/// <param name="restrictionRow">A <see cref="DataRow"/> containing data for a <see cref="Restriction"/></param>
		/// <returns>A <see cref="Restriction"/> as represented by the input DataRow</returns>
		private Restriction PopulateRestriction(DataRow restrictionRow)
		{
			Restriction restriction = new Restriction();
			restriction.PropertyName = (string) restrictionRow["propertyName"];
			restriction.PropertyDataType = (QADataType) restrictionRow["propertyDataType"];
			restriction.IsConditionForDefault = (bool) restrictionRow["isConditionForDefault"];

			// For any other data type PropertyValue stays unset.
			switch (restriction.PropertyDataType)
			{
				case QADataType.Bool:
					restriction.PropertyValue = restrictionRow["propertyValueBool"];
					break;
				case QADataType.Double:
					restriction.PropertyValue = restrictionRow["propertyValueDouble"];
					break;
				case QADataType.Int:
					restriction.PropertyValue = restrictionRow["propertyValueLong"];
					break;
				case QADataType.Text:
					restriction.PropertyValue = restrictionRow["propertyValueText"];
					break;
			}

			restriction.ComparisonType = (string) restrictionRow["comparisonType"];

			return restriction;
		}

        /// <summary>
        /// Gets a table of whole validity dataset.
        /// </summary>
        /// <returns></returns>
        public DataTable RetrieveValidityTypes()
        {
            DataTable dtValidity = null;

            if (obDataAdapter.Open())
            {
                OBDAQuery objOBDAQuery = new OBDAQuery();
                objOBDAQuery.AddField("ValidityDefinitions", "*");
                objOBDAQuery.AddFrom("ValidityDefinitions");
                dtValidity = obDataAdapter.QueryDT(objOBDAQuery, true);
            }

            // Closed even when Open failed, and the method then returns null.
            obDataAdapter.Close();
            return dtValidity;
        }
	}
}
