/*
 * Extends the blob update step with component database work. The base update runs first. Then
 * InitOSHandler opens the component database, a customer version file may queue an update notice,
 * and a virtual maintenance hook runs last. Customer messages sit in a dictionary keyed by message
 * name, are merged in from earlier steps of the compatibility chain, and are joined for display.
 * Protected helpers replace blob or order article names that no longer match the database with an
 * equivalent article, and flag assemblies whose every match is marked obsolete. All of these
 * helpers use the handler that InitOSHandler sets, so they depend on UpdateBlob having run.
 */
using MELTAZA.ELNOREN.Tools;
using System;
using System.Data;
using System.Reflection;
using System.IO;
using System.Collections.Generic;

namespace MELTAZA.ELNOREN.Data
{
    /**
     * Class that contains methods common to compatibility classes
     */
    public class ComponentCompatibility : Compatibility
    {
        /// <summary>
        /// Assigned only in InitOSHandler. The query helpers below dereference it.
        /// </summary>
        private OptionSelectorHandler osHandler;
        /// <summary>
        /// Set to true once the handler is built. Set to false when building it throws.
        /// </summary>
        private bool componentSelectionDBConnected;
        private bool debugProcessArticlesIntoAssemblies;
        private bool debugKeepOldComponentInfo;
        /// <summary>
        /// Messages are keyed, so a message added under an existing key can replace the earlier
        /// one.
        /// </summary>
        private Dictionary<string, string> customerMessages = new Dictionary<string, string>();

        public ComponentCompatibility()
            : base()
        { }
        public ComponentCompatibility(IDataAccessible jobBlob)
            : base(jobBlob)
        { }

        protected OptionSelectorHandler OSHandler
        {
            get { return this.osHandler; }
        }

        #region ICompatibility Members
        
        /***********
        * This function returns information about the success
        * of the update process. If no error occurs, then the
        * current version stored in the blob is returned.
        * The preconditions for this function are:
        * - a blob is loaded
        * - a target version has been set via SetTargetVersion
        * The postconditions (desired state) are:
        * - the blob has been modified so that it fulfills the
        *   requirements for the given target version
        * *********/
        public override CompatibilityStatus UpdateBlob(double targetVersion)
        {
            // The base update runs before the database connection. InitOSHandler rethrows
            // connection failures, so a failure there ends UpdateBlob before the customer check
            // and the maintenance hook run.
            CompatibilityStatus ret = base.UpdateBlob(targetVersion);
            InitOSHandler();

            // Check for customer specific software updates
            CheckWhetherCustomerUpdateAvailable();
            this.PerformDatabaseMaintenance();

            return ret;
        }

        /// <summary>
        /// An empty hook here. It runs after the handler is set up and after the customer check.
        /// </summary>
        protected virtual void PerformDatabaseMaintenance()
        {
        }

        protected virtual void CheckWhetherCustomerUpdateAvailable()
        {
            DataSet versionSet = new DataSet();
            // Looks in the entry assembly's folder, and falls back to the executing assembly when
            // there is no entry assembly.
            string path = Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
            path = Path.Combine(path, "CustomerVersionInfo.xml");  // fixed filename, never get location from customer 
            if (File.Exists(path))
            {
                // Reads the file only when the blob's SocketDesignEnabled job value is true or the
                // blob started at PreCompatibilityVersion.
                if ((bool)this.JobBlob.GetJobValue("SocketDesignEnabled", false) || this.OriginalVersion == PreCompatibilityVersion)
                {
                    versionSet.ReadXml(path);
                    // Picks the CustomerVersion rows whose JobType equals AmputationLevel. It goes
                    // on only when exactly one row matches.
                    DataRow[] labelRow = versionSet.Tables["CustomerVersion"].Select("JobType = '" + this.AmputationLevel + "'");
                    if (labelRow.Length == 1)
                    {
                        string xmlDBVersion = labelRow[0]["OSDBVersion"] as string;
                        string blobDBVersion = (string)this.JobBlob.GetJobValue("OSDBVersion", "", "DBConfig", "DBConfig");
                        if (xmlDBVersion != null)
                        {
                            int xmlDBVersionInt = this.ConvertVersionStringToInt(xmlDBVersion);
                            int blobDBVersionInt = this.ConvertVersionStringToInt(blobDBVersion);

                            // Example: an XML version "3.5" becomes 30005 and a blob version "3.4"
                            // becomes 30004, so a notice is queued. A missing or malformed blob
                            // version converts to -1, so any valid XML version is newer than it.
                            // An XML value of -1 skips the notice.
                            if (xmlDBVersionInt > -1 && xmlDBVersionInt > blobDBVersionInt)
                            {
                                // Customer is using old database version, suggest update
                                this.SetTranslationLanguageISO(this.GetCustomersLanguageISO());
                                // Switches translation to the customer's language first. Text 1003
                                // supplies the link, and texts 1001 and 1002 are templates filled
                                // with the application name and that link.
                                string osaInstallUrl = this.GetTranslation(1003, "http://downloads.example/en/download/design");

                                // Only "TF" and "TT" produce a notice; any other value produces
                                // none. Both store it under "updateRequired" and replace any
                                // earlier notice with that key.
                                if (this.AmputationLevel == "TF")
                                {
                                    // Get strings & update name & url
                                    string customerMessage = this.GetTranslation(1001, "A newer version of %application% is available").Replace("%application%", "TF Design") + ".";
                                    customerMessage = customerMessage + "  " + this.GetTranslation(1002, "Please visit %url% for more information").Replace("%url%", osaInstallUrl) + ".";
                                    AddCustomerMessage("updateRequired", customerMessage, true);
                                }
                                else if (this.AmputationLevel == "TT")
                                {
                                    // Get strings & update name & url
                                    string customerMessage = this.GetTranslation(1001, "A newer version of %application% is available").Replace("%application%", "TT Design") + ".";
                                    customerMessage = customerMessage + "  " + this.GetTranslation(1002, "Please visit %url% for more information").Replace("%url%", osaInstallUrl) + ".";
                                    AddCustomerMessage("updateRequired", customerMessage, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        public override bool MessageForCustomerGenerated
        {
            get { return this.customerMessages.Count > 0; }
        }

        /// <summary>
        /// Joins the messages in dictionary enumeration order, with a blank line between each pair.
        /// No messages gives "".
        /// </summary>
        public override string MessageForCustomer
        {
            get
            {
                string ret = "";
                foreach (string message in this.customerMessages.Values)
                {
                    if (ret != "")
                    {
                        ret = ret + Environment.NewLine + Environment.NewLine;
                    }
                    ret += message;
                }
                return ret;
            }
        }

        private Dictionary<string, string> CustomerMessages
        {
            get { return this.customerMessages; }
            set { this.customerMessages = value; }
        }

        /// <summary>
        /// When overwriteValueIfExists is false, an existing message under that key is kept and the
        /// new one is dropped.
        /// </summary>
        protected void AddCustomerMessage(string messageKey, string message, bool overwriteValueIfExists)
        {
            if (overwriteValueIfExists || !this.customerMessages.ContainsKey(messageKey))
            {
                this.customerMessages[messageKey] = message;
            }
        }
        
        protected void RemoveCustomerMessage(string messageKey)
        {
            this.customerMessages.Remove(messageKey);
        }

        /// <summary>
        /// Passes the root path, blob, settings and database defaults to the previous step and runs
        /// its UpdateBlob, so older steps change the same blob first. Messages from a
        /// ComponentCompatibility predecessor are copied in and replace ones with the same key. The
        /// original version is recorded afterwards.
        /// </summary>
        protected override void CallChainCompatibility(Compatibility prevCompatibility)
        {
            prevCompatibility.OBRootPath = OBRootPath;
            prevCompatibility.JobBlob = JobBlob;
            prevCompatibility.CommonAppSettings = CommonAppSettings;
            prevCompatibility.SetDatabaseDefaults(DBDefaultServerName, DBDefaultUserName, DBDefaultUserPassword);
            prevCompatibility.UpdateBlob();
            if (prevCompatibility is ComponentCompatibility)
            {
                foreach(KeyValuePair<string, string> customerMessage in ((ComponentCompatibility) prevCompatibility).customerMessages)
                {
                    this.AddCustomerMessage(customerMessage.Key, customerMessage.Value, true);  
                }
            }
            this.SetOriginalVersion();
        }
        /// <summary>
        /// Does the same for any ICompatibility predecessor but cannot merge messages, since those
        /// live only on ComponentCompatibility.
        /// </summary>
        protected override void CallChainCompatibility(ICompatibility prevCompatibility)
        {
            prevCompatibility.OBRootPath = OBRootPath;
            prevCompatibility.JobBlob = JobBlob;
            prevCompatibility.CommonAppSettings = CommonAppSettings;
            prevCompatibility.SetDatabaseDefaults(DBDefaultServerName, DBDefaultUserName, DBDefaultUserPassword);
            prevCompatibility.UpdateBlob();
            this.SetOriginalVersion();
        }

        #endregion

        /// <summary>
        /// An empty server name or password keeps the current default, but the user name is always
        /// replaced, even by null. SQL Server security is turned on only when both a user name and
        /// a password are given.
        /// </summary>
        public override void SetDatabaseDefaults(string defaultServerName, string userName, string userPassword)
        {
            if (!string.IsNullOrEmpty(defaultServerName))
            {
                this.DBDefaultServerName = defaultServerName;
            }
            this.DBDefaultUserName = userName;
            if (userPassword != null && userPassword != "")
            {
                DBDefaultUserPassword = userPassword;
            }
            if (userName != null && userName != "" && userPassword != null && userPassword != "")
            {
                DBUseSQLServerSecurity = true;
            }
            else
            {
                DBUseSQLServerSecurity = false;
            }
        }

        /// <summary>
        /// Packs "major.minor" into major*10000 + minor. For example, "12.34" gives 120034. Any
        /// string without exactly one dot gives -1. Convert.ToInt32 throws on parts that are not
        /// numbers.
        /// </summary>
        private int ConvertVersionStringToInt(string versionStr)
        {
            int ret = -1;
            if (!string.IsNullOrEmpty(versionStr))
            {
                string[] parts = versionStr.Split(new string[] { "." }, StringSplitOptions.None);
                if (parts.Length == 2)
                {
                    int majorPart = Convert.ToInt32(parts[0]) * 10000;
                    int subPart = Convert.ToInt32(parts[1]);
                    ret = majorPart + subPart;
                }
            }
            return ret;
        }

        protected bool DebugProcessArticlesIntoAssemblies
        {
            get { return this.debugProcessArticlesIntoAssemblies; }
        }

        /// <summary>
        /// Each setting is resolved in layers. The common machine settings come first, falling back
        /// to the class defaults. An encrypted password is decrypted when present, and a plain
        /// password setting then overrides it. Finally, settings stored under this assembly's name
        /// override each value in turn.
        /// </summary>
        private void InitOSHandler()
        {
            // Get default database settings from registry
            string osServer = this.CommonAppSettings.GetMachineSetting("OSServer", this.DBDefaultServerName);
            string osDBName = this.CommonAppSettings.GetMachineSetting("OSDBName", OSDBName);
            string osDBUserName = this.CommonAppSettings.GetMachineSetting("OSDBUserName", this.DBDefaultUserName);
            string osDBUserPassword = "";
            string encPassword = this.CommonAppSettings.GetMachineSetting("OSDBUserPasswordEnc", this.DBDefaultUserPassword);
            if (!string.IsNullOrEmpty(encPassword))
            {
                osDBUserPassword = Crypto.DecryptStr(encPassword);
            }
            osDBUserPassword = this.CommonAppSettings.GetMachineSetting("OSDBUserPassword", osDBUserPassword);

            // Get settings specific to this compat assembly.  Allows organisations to override default database for specific components.
            ApplicationSettings overrideAppSettings = new ApplicationSettings(Assembly.GetExecutingAssembly().GetName());
            osServer = overrideAppSettings.GetMachineSetting("OSServer", osServer);
            osDBName = overrideAppSettings.GetMachineSetting("OSDBName", osDBName);
            osDBUserName = overrideAppSettings.GetMachineSetting("OSDBUserName", osDBUserName);
            // Defaults to "" so that, without an override, the password resolved earlier stays in
            // place.
            encPassword = overrideAppSettings.GetMachineSetting("OSDBUserPasswordEnc", "");
            if (!string.IsNullOrEmpty(encPassword))
            {
                osDBUserPassword = Crypto.DecryptStr(encPassword);
            }
            osDBUserPassword = overrideAppSettings.GetMachineSetting("OSDBUserPassword", osDBUserPassword);

            this.debugKeepOldComponentInfo = overrideAppSettings.getMachineSettingBoolean("KeepOldComponentInfo", false);
            this.debugProcessArticlesIntoAssemblies = overrideAppSettings.getMachineSettingBoolean("ProcessArticlesIntoAssemblies", false);

            // The log line shows the password as one asterisk per character.
            if (OBFileUtilities.SDTSLoggingActive)
            {
                string displayPassword = "";
                if (!string.IsNullOrEmpty(osDBUserPassword))
                {
                    for (int ct = 0; ct < osDBUserPassword.Length; ct++)
                    {
                        displayPassword = displayPassword + "*";
                    }
                }
                OBFileUtilities.WriteSDTSLog("Compatibility component DB connection", "Connecting to OS database: " + osServer + " DB:" + osDBName + " User:" + osDBUserName + " - " + displayPassword);
            }

            try
            {
                // Turns on caching and obsolete-inclusion on the engine. If construction throws,
                // the failure is logged, the connected flag is cleared and the exception is
                // rethrown.
                this.osHandler = new OptionSelectorHandler(new OSEngine(osServer, osDBName, osDBUserName, osDBUserPassword));
                this.osHandler.Engine.cacheEnabled = true;
                this.OSHandler.Engine.IncludeObsolete = true;
                this.componentSelectionDBConnected = true;
            }
            catch (Exception) { OBFileUtilities.WriteOBLog("Compatibility error", "Cannot connect to components database -- Server: " + osServer + " DB:" + osDBName + " User:" + osDBUserName); this.componentSelectionDBConnected = false; throw; }
        }

        /// <summary>
        /// Same as the full overload with no package and no extra criteria.
        /// </summary>
        protected void CheckForEquivalentArticle(string blobComponentName, string osComponentName)
        {
            CheckForEquivalentArticle(blobComponentName, osComponentName, null);
        }

        /// <summary>
        /// Same as the full overload with no extra criteria.
        /// </summary>
        protected void CheckForEquivalentArticle(string blobComponentName, string osComponentName, IPackage componentSelectionsPackage)
        {
            CheckForEquivalentArticle(blobComponentName, osComponentName, componentSelectionsPackage, null);
        }

        /// <summary>
        /// Reads the blob value and skips it when it is empty or one of the two placeholder values.
        /// If no article by that name exists, it searches for an article marked equivalentTo the
        /// value and writes back the first match's ElementName. If there is no equivalent, the
        /// value is recorded in the UnknownComponents package. The extra criteria are cloned, so
        /// the caller's collection is not changed.
        /// </summary>
        protected void CheckForEquivalentArticle(string blobComponentName, string osComponentName, IPackage componentSelectionsPackage, PropertyValueCollection additionalCriteria)
        {
            string currCompValue;
            string replCompValue;

            currCompValue = (string)this.JobBlob.GetJobValue(blobComponentName, "", componentSelectionsPackage);
            if (currCompValue != null && currCompValue != "" && currCompValue != "%ns%" && currCompValue != "%no%")
            {
                OSArticleQueryResultSet articleQuery;
                if (additionalCriteria == null)
                {
                    articleQuery = this.osHandler.Engine.performQuery(OSProductName, osComponentName, currCompValue, null);
                }
                else
                {
                    // Copies the criteria before adding the name, so the equivalentTo search below
                    // starts from the caller's criteria alone.
                    PropertyValueCollection searchCriteria = additionalCriteria.Clone();
                    searchCriteria.Add("name", currCompValue);
                    articleQuery = this.osHandler.Engine.performQuery(searchCriteria, null, OSProductName, osComponentName, false);
                }
                if (articleQuery.ResultCount < 1)
                {
                    // Search for price shift
                    PropertyValueCollection searchCriteria;
                    if (additionalCriteria == null)
                    {
                        searchCriteria = new PropertyValueCollection();
                    }
                    else
                    {
                        searchCriteria = additionalCriteria.Clone();
                    }
                    searchCriteria.Add("equivalentTo", currCompValue);
                    OSArticleQueryResultSet equivalentArticleQuery = this.osHandler.Engine.performQuery(searchCriteria, OSProductName, osComponentName);
                    if (equivalentArticleQuery.ResultCount > 0)
                    {
                        replCompValue = equivalentArticleQuery[0].ElementName;
                        this.JobBlob.SetJobValue(blobComponentName, replCompValue, Category.Orig, "Compatibility", componentSelectionsPackage);
                    }
                    else
                    {
                        IPackage unknownPacks = this.JobBlob.GetPackage("Component Selection", "UnknownComponents");
                        this.JobBlob.SetJobValue(blobComponentName, currCompValue, Category.Orig, "Compatability", unknownPacks);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false here. Overrides return whether any item was flagged.
        /// </summary>
        protected virtual bool FlagObsoleteItems()
        {
            return false;
        }

        /// <summary>
        /// Reads the selection from the Components package. If the selection is obsolete, its value
        /// is also written to "Obsolete Components"/"Obsolete" and logged, and the original entry
        /// is left as it is. Empty values or categories are never checked.
        /// </summary>
        protected virtual bool FlagObsoleteItem(string assemblyCategory, string componentBlobKey)
        {
            string currValue = (string)this.JobBlob.GetJobValue(componentBlobKey, "", "Component Selection", "Components");
            if (currValue != "" && assemblyCategory != "")
            {
                if (IsAssemblyObsolete(assemblyCategory, currValue))
                {
                    this.JobBlob.SetJobValue(componentBlobKey, currValue, Category.Orig, "Compatibility", "Obsolete Components", "Obsolete");
                    OBFileUtilities.WriteSDTSLog("Obsolete Item Flagged", "Assembly: " + assemblyCategory + ":" + currValue);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks only at the most recent order, and does nothing when the blob has no order.
        /// </summary>
        protected void CheckForEquivalentOrderItems()
        {
            IDataBlobOrderSection mostRecentOrder = this.JobBlob.GetMostRecentOrder();
            if (mostRecentOrder != null)
            {
                System.Collections.ArrayList orderPackages = this.JobBlob.QueryOrderPackages("OrderValues", mostRecentOrder.OrderID);
                foreach (IPackage orderPackage in orderPackages)
                {
                    CheckForEquivalentOrderItem(orderPackage, mostRecentOrder.OrderID);
                }
            }
        }

        /// <summary>
        /// Works like CheckForEquivalentArticle but on an order's ArticleNumber, using that order's
        /// ComponentType as the query category. When no equivalent is found, the article number
        /// stays as it was.
        /// </summary>
        protected void CheckForEquivalentOrderItem(IPackage compatibilityOrderPackage, int orderID)
        {
            string currCompValue;
            string replCompValue;

            currCompValue = (string)JobBlob.GetOrderValue("ArticleNumber", orderID, "", compatibilityOrderPackage);
            string componentType = (string)JobBlob.GetOrderValue("ComponentType", orderID, "", compatibilityOrderPackage);
            if (componentType != null && componentType != "" && currCompValue != null && currCompValue != "" && currCompValue != "%ns%" && currCompValue != "%no%")
            {
                OSArticleQueryResultSet articleQuery = this.osHandler.Engine.performQuery(OSProductName, componentType, currCompValue, null);
                if (articleQuery.ResultCount < 1)
                {
                    // Search for price shift
                    PropertyValueCollection searchCriteria = new PropertyValueCollection();
                    searchCriteria.Add("equivalentTo", currCompValue);
                    OSArticleQueryResultSet equivalentArticleQuery = this.osHandler.Engine.performQuery(searchCriteria, OSProductName, componentType);
                    if (equivalentArticleQuery.ResultCount > 0)
                    {
                        replCompValue = equivalentArticleQuery[0].ElementName;
                        JobBlob.SetOrderValue("ArticleNumber", orderID, replCompValue, compatibilityOrderPackage);
                    }
                }
            }
        }
        #region Helper functions

        /// <summary>
        /// Turns obsolete-inclusion on so that obsolete assemblies can be found, and restores the
        /// old setting in finally, even on error. The result is true only when at least one
        /// assembly matches and every match has "obsolete" set to true. No match gives false. For
        /// example, two matches where one lacks the property give false.
        /// </summary>
        protected bool IsAssemblyObsolete(string assemblyCategory, string assemblyName)
        {
            bool ret = false;

            bool originalIncludeObsoletes = this.osHandler.Engine.IncludeObsolete;
            this.osHandler.Engine.IncludeObsolete = true;
            try
            {
                PropertyValueCollection filterProperties = new PropertyValueCollection();
                filterProperties.Add("name", assemblyName);
                IAssemblyQueryBuilder query = this.osHandler.Engine.createAssemblyQuery(filterProperties, null);
                OSAssemblyQueryResultSet rs = this.osHandler.Engine.performAssemblyQuery(query, assemblyCategory);
                if (rs.ResultCount > 0)
                {
                    ret = true;
                    foreach (OBAssembly res in rs.QueriedAssemblies)
                    {
                        if (res.AssemblyProperties == null || !res.AssemblyProperties.propertyExists("obsolete") || !((bool)res.AssemblyProperties["obsolete"].getFirstValueOrDefault(false)))
                        {
                            ret = false;  // flag as not obsolete if any matching assembly is not obsolete
                            break;
                        }
                    }
                }
            }
            catch (Exception) { throw; }
            finally
            {
                this.osHandler.Engine.IncludeObsolete = originalIncludeObsoletes;
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// Chooses the CustomerVersion row and the notice text. The default is "TF".
        /// </summary>
        protected virtual string AmputationLevel
        {
            get { return "TF"; }
        }

        protected bool ComponentSelectionDBConnected
        {
            get { return this.componentSelectionDBConnected; }
        }
        protected bool DebugKeepOldComponentInfo
        {
            get { return this.debugKeepOldComponentInfo; }
        }

        /// <summary>
        /// The default database name for InitOSHandler, which machine settings can override.
        /// </summary>
        protected virtual string OSDBName
        {
            get { return "LLProstheticsConfig"; }
        }

        /// <summary>
        /// The product passed to every article query.
        /// </summary>
        protected virtual string OSProductName
        {
            get { return "Lower Limb Prosthesis"; }
        }
    }
}
