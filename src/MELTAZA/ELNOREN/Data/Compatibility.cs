using System;
using System.Globalization;
using System.IO;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// A job upgrade: brings a job saved by an older release to the data version of this one. The
	/// job's version is its "DataVersion" job value; a job without one comes from before the
	/// upgrades existed (PreCompatibilityVersion). A step chains to the step before it, so that an
	/// old job passes through every step in turn, and may leave a notice for the customer.
	/// </summary>
	public abstract class Compatibility : ICompatibility
	{
		#region Fields
		/// <summary>The text database of the upgrades' messages, in the data folder.</summary>
		private const string TextDBFilename = "CompatibilityText.dat";
		private const string ChangedBy = "Compatibility";
		private IDataAccessible jobBlob;
		private string obRootPath = String.Empty;
		private ApplicationSettings commonAppSettings;
		private string dbDefaultServerName = String.Empty;
		private string dbDefaultUserName = String.Empty;
		private string dbDefaultUserPassword = String.Empty;
		private bool dbUseSQLServerSecurity;
		private double originalVersion;
		private CompatibilityStatus updateStatus = CompatibilityStatus.Successful;
		private string translationLanguageISO;
		private IOBTranslation translator;
		#endregion

		#region Construction
		protected Compatibility()
		{
		}

		protected Compatibility(IDataAccessible jobBlob)
		{
			this.jobBlob = jobBlob;
		}
		#endregion

		#region Environment
		/// <summary>
		/// The job being upgraded.
		/// </summary>
		public IDataAccessible JobBlob
		{
			get { return jobBlob; }
			set { jobBlob = value; }
		}

		/// <summary>
		/// The program's folder.
		/// </summary>
		public string OBRootPath
		{
			get { return obRootPath; }
			set { obRootPath = value ?? String.Empty; }
		}

		/// <summary>
		/// The settings common to the program, handed in by the host; those of the upgrade's own
		/// assembly until then.
		/// </summary>
		public ApplicationSettings CommonAppSettings
		{
			get
			{
				if (commonAppSettings == null)
					commonAppSettings = new ApplicationSettings(GetType().Assembly.GetName());
				return commonAppSettings;
			}
			set { commonAppSettings = value; }
		}
		#endregion

		#region Database defaults
		/// <summary>
		/// SQL Server security is used when both a user name and a password are given.
		/// </summary>
		public virtual void SetDatabaseDefaults(string defaultServerName, string userName, string userPassword)
		{
			DBDefaultServerName = defaultServerName;
			DBDefaultUserName = userName;
			DBDefaultUserPassword = userPassword;
			DBUseSQLServerSecurity = !String.IsNullOrEmpty(userName) && !String.IsNullOrEmpty(userPassword);
		}

		public string DBDefaultServerName
		{
			get { return dbDefaultServerName; }
			protected set { dbDefaultServerName = value ?? String.Empty; }
		}

		public string DBDefaultUserName
		{
			get { return dbDefaultUserName; }
			protected set { dbDefaultUserName = value ?? String.Empty; }
		}

		public string DBDefaultUserPassword
		{
			get { return dbDefaultUserPassword; }
			protected set { dbDefaultUserPassword = value ?? String.Empty; }
		}

		public bool DBUseSQLServerSecurity
		{
			get { return dbUseSQLServerSecurity; }
			protected set { dbUseSQLServerSecurity = value; }
		}
		#endregion

		#region Versions
		/// <summary>
		/// The version a job has when it was saved before the upgrades existed.
		/// </summary>
		protected virtual double PreCompatibilityVersion
		{
			get { return 0; }
		}

		/// <summary>
		/// The first version whose jobs the upgrades know.
		/// </summary>
		protected virtual double FirstCompatibilityVersion
		{
			get { return 0; }
		}

		/// <summary>
		/// The version this upgrade brings a job to.
		/// </summary>
		protected virtual double TargetVersion
		{
			get { return 0; }
		}

		/// <summary>
		/// The job's version before this upgrade ran.
		/// </summary>
		protected double OriginalVersion
		{
			get { return originalVersion; }
			set { originalVersion = value; }
		}

		/// <summary>
		/// Reads the job's version from its "DataVersion" value (a number, or its text in the
		/// invariant culture); a job without one has PreCompatibilityVersion.
		/// </summary>
		protected virtual void SetOriginalVersion()
		{
			object version = JobBlob.GetJobValue("DataVersion", null);
			OriginalVersion = version == null || version == DBNull.Value ? PreCompatibilityVersion : Convert.ToDouble(version, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// True while the job's original version is older than a version.
		/// </summary>
		protected bool UpdateRequired(double targetVersion)
		{
			return OriginalVersion < targetVersion;
		}

		public CompatibilityStatus UpdateStatus
		{
			get { return updateStatus; }
			protected set { updateStatus = value; }
		}
		#endregion

		#region Updating
		/// <summary>
		/// Upgrades the job to this upgrade's target version.
		/// </summary>
		public virtual CompatibilityStatus UpdateBlob()
		{
			return UpdateBlob(TargetVersion);
		}

		/// <summary>
		/// Records the job's original version and starts the status: FoundNeedToUpdate when the
		/// job is older than the target version, Successful when it is not. The steps of the
		/// derived upgrades follow.
		/// </summary>
		public virtual CompatibilityStatus UpdateBlob(double targetVersion)
		{
			SetOriginalVersion();
			UpdateStatus = UpdateRequired(targetVersion) ? CompatibilityStatus.FoundNeedToUpdate : CompatibilityStatus.Successful;
			return UpdateStatus;
		}

		/// <summary>
		/// Runs the upgrade before this one on the same job, with the same settings and database
		/// defaults, and records the job's version again afterwards.
		/// </summary>
		protected virtual void CallChainCompatibility(Compatibility prevCompatibility)
		{
			CallChainCompatibility((ICompatibility)prevCompatibility);
		}

		protected virtual void CallChainCompatibility(ICompatibility prevCompatibility)
		{
			prevCompatibility.OBRootPath = OBRootPath;
			prevCompatibility.JobBlob = JobBlob;
			prevCompatibility.CommonAppSettings = CommonAppSettings;
			prevCompatibility.SetDatabaseDefaults(DBDefaultServerName, DBDefaultUserName, DBDefaultUserPassword);
			prevCompatibility.UpdateBlob();
			SetOriginalVersion();
		}
		#endregion

		#region Customer messages
		/// <summary>
		/// True when the upgrade has something to tell the customer.
		/// </summary>
		public virtual bool MessageForCustomerGenerated
		{
			get { return false; }
		}

		public virtual string MessageForCustomer
		{
			get { return String.Empty; }
		}
		#endregion

		#region Editing the job
		/// <summary>
		/// Moves a job value at the job's root to a new key, removing the old one.
		/// </summary>
		protected void RenameProperty(string oldName, string newName)
		{
			RenameProperty(oldName, newName, true);
		}

		protected void RenameProperty(string oldName, string newName, bool deleteOld)
		{
			RenameProperty(oldName, newName, deleteOld, null, null);
		}

		/// <summary>
		/// Copies a job value from a key of one package (null: the job's root) to a key of another
		/// and, when deleteOld is set, removes the old one. Nothing happens when the old key holds
		/// no value; otherwise the job counts as updated.
		/// </summary>
		protected void RenameProperty(string oldName, string newName, bool deleteOld, IPackage oldPackage, IPackage newPackage)
		{
			if (!JobBlob.JobValueExists(oldName, oldPackage))
				return;
			JobBlob.SetJobValue(newName, JobBlob.GetJobValue(oldName, null, oldPackage), Category.Job, ChangedBy, newPackage);
			// Keys are found without regard to case: a rename that only changes the case of a key
			// in the same package must not delete what it has just written.
			bool samePlace = String.Compare(oldName, newName, true) == 0 && String.Compare(PackageKey(oldPackage), PackageKey(newPackage), true) == 0;
			if (deleteOld && !samePlace)
				JobBlob.DeleteJobValue(oldName, oldPackage);
			UpdateStatus = CompatibilityStatus.JobUpdated;
		}

		private static string PackageKey(IPackage package)
		{
			return package == null ? String.Empty : package.PackageGroupName + "/" + package.PackageName;
		}

		/// <summary>
		/// Writes a whole number at the job's root (a value given as text is read in the invariant
		/// culture); markUpdated counts the job as updated.
		/// </summary>
		protected void SetIntValue(string key, object value, bool markUpdated)
		{
			JobBlob.SetJobValue(key, Convert.ToInt32(value, CultureInfo.InvariantCulture), Category.Job, ChangedBy);
			if (markUpdated)
				UpdateStatus = CompatibilityStatus.JobUpdated;
		}

		protected void SetDoubleValue(string key, double value, bool markUpdated)
		{
			JobBlob.SetJobValue(key, value, Category.Job, ChangedBy);
			if (markUpdated)
				UpdateStatus = CompatibilityStatus.JobUpdated;
		}
		#endregion

		#region Translation
		/// <summary>
		/// The customer's language: the program's Language setting.
		/// </summary>
		protected string GetCustomersLanguageISO()
		{
			return CommonAppSettings.GetMachineSetting("Language", "en");
		}

		protected void SetTranslationLanguageISO(string languageISO)
		{
			translationLanguageISO = languageISO;
			translator = null;
		}

		/// <summary>
		/// A text of the upgrades' text database in the chosen language; the default text where
		/// the database holds none.
		/// </summary>
		protected string GetTranslation(int textID, string defaultText)
		{
			if (translator == null)
				translator = new OBTranslation(Path.Combine(ApplicationSettings.DataPath, TextDBFilename), translationLanguageISO ?? GetCustomersLanguageISO(), false);
			return translator.GetTranslation(textID, defaultText);
		}
		#endregion
	}
}
