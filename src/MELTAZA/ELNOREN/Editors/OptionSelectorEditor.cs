/*
 * Connects a job editor to the option selector database. The first call to JobDataToControlValues
 * creates the handler from the job's data blob. Connection settings are read from machine
 * settings, with local values overriding common ones, and the handler's display language is then
 * set. Before a save, the database's version, release date, server and name are written into the
 * job's DBConfig package. On close, cache preloading stops. A static helper reports server,
 * database name, release version and release date for both the option selector and QA databases.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using MELTAZA.ELNOREN; 
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;   
using MELTAZA.ELNOREN.Editors;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
    /// Summary description for OptionSelectorEditor.
    /// Thin wrapper + additional code supporting interface to OS database. Beyond this
    /// all logic should be part of OptionSelectorEngine
	/// </summary>
	[LoadableEditorAttribute(false)]
    public class OptionSelectorEditor : Editor2
	{
		#region Class member variables
        /// <summary>
        /// Stays null until the first JobDataToControlValues call creates it. PrepareForSave and
        /// PrepareForClose do nothing with the engine while it is null.
        /// </summary>
        private OptionSelectorHandler                       osHandler;
        /// <summary>
        /// Fallback database name used when no common-level OSDBName machine setting exists.
        /// </summary>
        private	String						                sqlOSConfigDBName;
        /// <summary>
        /// Together with the solution text, this becomes the problem message of the OBException
        /// raised when a DatabaseNotFoundException is caught. Derived editors can replace both
        /// through the protected properties.
        /// </summary>
        private string                                      errMsgConnectingToDBProblem = "Error connecting to component selection databases";
        private string                                      errMsgConnectingToDBSolution = " - If you access the component selection databases over a network, ensure that your computer is correctly connected." + Environment.NewLine +
                                                                                           " - If you do not access the databases across a network, reinstalling the software may solve this problem.";
        private System.ComponentModel.Container components = null;        
        #endregion

        #region Class properties
        protected OptionSelectorHandler OSHandler
        {
            get { return osHandler; }
            set { osHandler = value; }
        }
        protected string SQLOSConfigDBName
        {
            get { return sqlOSConfigDBName; }
            set { sqlOSConfigDBName = value; }
        }
        protected string ErrMsgConnectingToDBProblem
        {
            get
            {
                return errMsgConnectingToDBProblem;
            }
            set
            {
                errMsgConnectingToDBProblem = value;
            }
        }
        protected string ErrMsgConnectingToDBSolution
        {
            get
            {
                return errMsgConnectingToDBSolution;
            }
            set
            {
                errMsgConnectingToDBSolution = value;
            }
        }
        #endregion

        #region Constructors
        public OptionSelectorEditor()
		{
			InitializeComponent();
		}
		#endregion
		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region Editor Methods
        /// <summary>
		/// Initialise control values for use in the application
		/// </summary>
		public override bool JobDataToControlValues()
		{
            bool ok = base.JobDataToControlValues();

            // The handler is built only once. Later calls keep the existing connection and do not
            // reapply the language.
            if (OSHandler == null)
            {
                // Initialise the OS handler with the servernames and databases to use for the input and output selections
                // These are stored by machine
                // First, look for the values at the !CAFS! level
                try
                {
                    // Each value comes from the editor default, then the common setting, then the
                    // local setting. For example, common OSServer A with local OSServer B gives B;
                    // with neither set, DBDefaultServerName is used.
                    String usedOSServerName = CommonAppSettings.GetMachineSetting("OSServer", DBDefaultServerName);
                    String usedOSDBName = CommonAppSettings.GetMachineSetting("OSDBName", SQLOSConfigDBName);
                    String usedOSUserName = CommonAppSettings.GetMachineSetting("OSDBUserName", DBDefaultUserName);
                    String usedOSPassword = DBDefaultUserPassword;
                    // An empty default means a missing encrypted setting leaves the current
                    // password untouched.
                    String Enc = CommonAppSettings.GetMachineSetting("OSDBUserPasswordEnc", "");
                    if (!String.IsNullOrEmpty(Enc))
                    {
                        usedOSPassword = Crypto.DecryptStr(Enc);
                    }
                    // At each level, a plain OSDBUserPassword setting overrides the decrypted one.
                    // A local encrypted value still overrides a common plain value.
                    usedOSPassword = CommonAppSettings.GetMachineSetting("OSDBUserPassword", usedOSPassword);

                    // Then, look for any overriding values at the local level
                    usedOSServerName = AppSettings.GetMachineSetting("OSServer", usedOSServerName);
                    usedOSDBName = AppSettings.GetMachineSetting("OSDBName", usedOSDBName);
                    usedOSUserName = AppSettings.GetMachineSetting("OSDBUserName", usedOSUserName);
                    // Enc is re-read with an empty default so that a missing local value keeps the
                    // common-level result.
                    Enc = AppSettings.GetMachineSetting("OSDBUserPasswordEnc", "");
                    if (!String.IsNullOrEmpty(Enc))
                    {
                        usedOSPassword = Crypto.DecryptStr(Enc);
                    }
                    usedOSPassword = AppSettings.GetMachineSetting("OSDBUserPassword", usedOSPassword);

                    OSHandler = DBInitialiser.InitOSHandlerFromBlob(MyDataBlob, usedOSServerName, usedOSDBName, usedOSUserName, usedOSPassword);
                }
                catch (DatabaseNotFoundException xe)
                {
                    // Only DatabaseNotFoundException is wrapped with the user-facing messages. Any
                    // other exception propagates unchanged and leaves OSHandler null.
                    throw new OBException(ErrMsgConnectingToDBProblem, ErrMsgConnectingToDBSolution, xe.Message, xe);
                }

                OSHandler.SelectTextDisplayLanguage(Language);
            }

            return ok;
        }
		/// <summary>
		/// Save Data from controls to Job
		/// </summary>
		public override bool ControlValuesToJobData()
		{
			// No editor-specific saving happens here. The result is whatever the base class
			// reports.
			bool ok = base.ControlValuesToJobData(); 

			return ok;
		}
        public override void PrepareForSave()
        {
            base.PrepareForSave();
            try
            {
                if (OSHandler != null && OSHandler.Engine != null)
                {
                    string dbVersion = OSHandler.Engine.GetDBReleaseVersion();
                    DateTime dbReleaseDate = OSHandler.Engine.GetDBReleaseDate();

                    // All four values go into the DBConfig package, so a saved job records which
                    // database produced it.
                    IPackage p = MyDataBlob.GetPackage("DBConfig", "DBConfig");
                    MyDataBlob.SetJobValue("OSDBVersion", dbVersion, Category.Info, MyName, p);
                    MyDataBlob.SetJobValue("OSDBReleaseDate", dbReleaseDate, Category.Info, MyName, p);
                    MyDataBlob.SetJobValue("OSDBServer", OSHandler.Engine.ServerName, Category.Info, MyName, p);
                    MyDataBlob.SetJobValue("OSDBName", OSHandler.Engine.DBName, Category.Info, MyName, p);
                }
            }
            catch (Exception exp)
            {
                // The error is only written to the console, so a failure here does not stop the
                // save.
                Console.WriteLine("Error putting db info into blob: " + exp.ToString());
            }
        }

        /// <summary>
        /// Returns a 4x2 table. Column 0 is the option selector database and column 1 the QA
        /// database. Rows hold server, database name, release version and short release date.
        /// Settings come only from this assembly's local settings, with no encrypted password
        /// lookup. Connection errors propagate to the caller.
        /// </summary>
        public static string[,] GetDBInfo(string dsServer, string dsUsername, string dsPassword)
        {
            string[,] DBInfo = new string[4,2];

            ApplicationSettings appSettings = new ApplicationSettings(Assembly.GetExecutingAssembly().GetName());

            DBInfo[0,0] = appSettings.GetMachineSetting("OSServer", dsServer);
            DBInfo[0,1] = appSettings.GetMachineSetting("QAServer", dsServer);

            DBInfo[1,0] = appSettings.GetMachineSetting("OSDBName", "LLProstheticsConfig");
            DBInfo[1,1] = appSettings.GetMachineSetting("QADBName", "LLProstheticsQA");

            string DSUsername = appSettings.GetMachineSetting("OSDBUserName", dsUsername);
            string DSPassword = appSettings.GetMachineSetting("OSDBUserPassword", dsPassword);

            // Both engines are built with the same user name and password. Only server and
            // database name differ between them.
            OSEngine osEngine = new OSEngine(DBInfo[0, 0], DBInfo[1, 0], DSUsername, DSPassword);
            DBInfo[2,0] = osEngine.GetDBReleaseVersion();
            DBInfo[3,0] = osEngine.GetDBReleaseDate().ToShortDateString();

            QAEngine qaEngine = new QAEngine(DBInfo[0, 1], DBInfo[1, 1], DSUsername, DSPassword);
            DBInfo[2,1] = qaEngine.GetDBReleaseVersion();
            DBInfo[3,1] = qaEngine.GetDBReleaseDate().ToShortDateString();
            return DBInfo;
        }

        public override bool Initialise()
        {
            bool result=base.Initialise();

            return result;
        }
        public override bool PrepareForClose()
        {
            bool result = base.PrepareForClose();
            // Cache preloading stops only when the base class agrees to close and an engine
            // exists.
            if (result && OSHandler != null && OSHandler.Engine != null)
            {
                osHandler.Engine.StopPreloadingCaches();                
            }
            return result;
        }
        #endregion
	}
}
