/*
 * Loads a table of question categories from a QAEngine and builds Questioner and QuestionFilter
 * objects for single categories. Call Initialise first, because the categories table stays null
 * until then and every lookup would throw. The current OSHandler is passed into each Questioner or
 * filter when it is created, so set it before creating them. Categories can be looked up by their
 * key string or passed in directly.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Tools;


namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Loads the question categories and creates questioners and filters for them.
	/// </summary>
	public class QAEngineHandler
	{
		public QAEngineHandler(string serverName,string dbName,string appName)
			: this(serverName,dbName,"","",appName,"")
		{}

		public QAEngineHandler(string serverName,string dbName,string dbUserName,string dbUserPassword,string appName)
			: this(serverName,dbName,dbUserName,dbUserPassword,appName,"")
		{}

		public QAEngineHandler(string serverName,string dbName)
			: this(serverName,dbName,"")
		{}

		public QAEngineHandler(string serverName,string dbName,string dbUserName,string dbUserPassword)
			: this(serverName,dbName,dbUserName,dbUserPassword,"")
		{}

		/// <summary>
		/// Every constructor taking server and database names ends here, with missing credentials,
		/// appName or jobTypeName passed as empty strings.
		/// </summary>
		public QAEngineHandler(string serverName,string dbName,string dbUserName,string dbUserPassword,string appName,string jobTypeName)
		{
			this.qaEngine = new QAEngine(serverName,dbName,dbUserName,dbUserPassword);
			this.jobTypeName = jobTypeName;
			this.appName = appName;
		}


		/// <summary>
		/// Only the engine is set here, so appName and jobTypeName stay null when categories are
		/// later loaded.
		/// </summary>
		public QAEngineHandler(string dbPath)
		{
			this.qaEngine = new QAEngine(dbPath);
		}

		public QAEngineHandler(QAEngine qaEngine)
		{
			this.qaEngine = qaEngine;
		}


		/// <summary>
		/// Second-phase initialise: loads the categories for the application and job type
		/// from the database.
		/// </summary>
		public void Initialise()
		{
			PopulateCategories();
		}

		public void ReloadText()
		{
			// Replaces the whole category table with the engine's translated set, keyed by appName
			// only; Questioners made earlier keep their old category objects.
			categories = qaEngine.TranslateCategories(appName);
		}

		private void PopulateCategories()
		{
			categories = qaEngine.PopulateCategories(appName, jobTypeName);
		}

		public QAEngine QAEngine
		{
			get 
			{
				return qaEngine;
			}
		}


		private Hashtable categories;
		private QAEngine qaEngine;	
		private OptionSelectorHandler osHandler;

		private string appName;
		private string jobTypeName;

		public OptionSelectorHandler OSHandler
		{
			get
			{
				return osHandler;
			}
			set
			{
				osHandler = value;
			}
		}

		public Questioner CreateQuestioner(string categoryCode, Interrogator interrogator)
		{
			// An unknown code throws ArgumentException, whereas GetCategory returns null for the
			// same case.
			if(categories.ContainsKey(categoryCode))
			{
				return CreateQuestioner((QuestionCategory) categories[categoryCode],interrogator);
			}
			else
			{
				throw new ArgumentException("Category does not exist with code '" + categoryCode + "'","categoryCode");
			}
		}

		public Questioner CreateQuestioner(QuestionCategory category, Interrogator interrogator)
		{
			// A null interrogator gives a null Questioner instead of an exception; CreateFilter
			// has no such check.
			Questioner q = interrogator == null ? null : new Questioner(interrogator, category, osHandler);
			return q;
		}

		public QuestionFilter CreateFilter(string categoryCode, Interrogator interrogator)
		{
			if(categories.ContainsKey(categoryCode))
			{
				return CreateFilter((QuestionCategory) categories[categoryCode],interrogator);
			}
			else
			{
				throw new ArgumentException("Category does not exist with code '" + categoryCode + "'","categoryCode");
			}
		}

		public QuestionFilter CreateFilter(QuestionCategory category, Interrogator interrogator)
		{
			QuestionFilter q = new QuestionFilter(interrogator, category, osHandler);
			return q;
		}


		public QuestionCategory GetCategory(string categoryName)
		{
			if (categories.ContainsKey(categoryName))
				return (QuestionCategory) categories[categoryName];
			else
				return null;
		}
	}
}
