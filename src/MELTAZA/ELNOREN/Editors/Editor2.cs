using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// The base of every editor (tab) of a job. The host hands it its settings and drives it in
	/// this order: Initialise, SetDataBlob (the job blob), CompleteJobInitialisation,
	/// JobDataToControlValues, then BecomeActive/BecomeInactive as the tabs change; before a save
	/// ControlValuesValid, ControlValuesToJobData and PrepareForSave; PrepareForClose at the end.
	/// </summary>
	public class Editor2 : UserControl, IEditor
	{
		#region Fields
		private IDataAccessible myDataBlob;
		private string language = "en";
		private string countryID = String.Empty;
		private string executionPath = AppDomain.CurrentDomain.BaseDirectory;
		private string obRootPath = AppDomain.CurrentDomain.BaseDirectory;
		private ApplicationSettings commonAppSettings;
		private ApplicationSettings appSettings;
		private string dbDefaultServerName = String.Empty;
		private string dbDefaultUserName = String.Empty;
		private string dbDefaultUserPassword = String.Empty;
		private bool isActive;
		private bool isInitialised;
		private object cmdManager;
		private ValidStatus currentValidityStatus = ValidStatus.Valid;
		private ContextMenuStrip editorMenu;
		private List<ContextMenuStrip> editorMenus = new List<ContextMenuStrip>();
		private IOBTranslation translator;
		private bool requiredJobDataAvailableWhenArrivedAtTab = true;
		private Image thumbnail;
		private string statusString = String.Empty;
		private TabModalWarning dlgTabModalWarning;
		private Queue<TabModalWarning> tabModalWarningQueue = new Queue<TabModalWarning>();
		#endregion

		#region Events
		public event EventHandler<ContextHelpRequestEventArgs> ContextHelpRequest;
		public event EventHandler<TabSwitchRequestedEventArgs> TabSwitchRequest;
		public event EventHandler<ValidityStatusChangedEventArgs> ValidityStatusChanged;
		public event EventHandler<OverallValidityStatusRequestedEventArgs> OverallValidityStatusRequested;
		public event EventHandler<ProgressEventArgs> LoadingProgress;
		/// <summary>Raised when StatusString changes.</summary>
		public event EventHandler StatusStringUpdate;
		/// <summary>Raised when an order editor asks the host to show the order summary.</summary>
		public event EventHandler<OrderSummaryRequestedEventArgs> OrderSummaryRequested;
		#endregion

		public Editor2()
		{
		}

		#region Identity and environment
		public virtual string MyName
		{
			get { return GetType().Name; }
		}

		public virtual string MyDisplayName
		{
			get { return MyName; }
		}

		/// <summary>
		/// The file name of the editor's text database in the data folder.
		/// </summary>
		protected virtual string TextDBFilename
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// True when the text database is a DataSet XML file rather than tab-separated text.
		/// </summary>
		protected virtual bool TextDBXML
		{
			get { return false; }
		}

		public virtual string Language
		{
			get { return language; }
			set { language = value; }
		}

		public string CountryID
		{
			get { return countryID; }
			set { countryID = value; }
		}

		public string ExecutionPath
		{
			get { return executionPath; }
			set { executionPath = value; }
		}

		public string OBRootPath
		{
			get { return obRootPath; }
			set { obRootPath = value; }
		}

		/// <summary>
		/// The settings common to the program, handed in by the host.
		/// </summary>
		public ApplicationSettings CommonAppSettings
		{
			get { return commonAppSettings ?? AppSettings; }
			set { commonAppSettings = value; }
		}

		/// <summary>
		/// The settings of the editor's own assembly.
		/// </summary>
		public ApplicationSettings AppSettings
		{
			get
			{
				if (appSettings == null)
					appSettings = new ApplicationSettings(GetType().Assembly.GetName());
				return appSettings;
			}
		}

		public virtual void SetDatabaseDefaults(string defaultServerName, string userName, string userPassword)
		{
			dbDefaultServerName = defaultServerName;
			dbDefaultUserName = userName;
			dbDefaultUserPassword = userPassword;
		}

		public string DBDefaultServerName { get { return dbDefaultServerName; } }
		public string DBDefaultUserName { get { return dbDefaultUserName; } }
		public string DBDefaultUserPassword { get { return dbDefaultUserPassword; } }

		public bool IsActive
		{
			get { return isActive; }
			set { isActive = value; }
		}

		public bool IsInitialised
		{
			get { return isInitialised; }
		}

		/// <summary>
		/// The host's command manager (undo and redo); none is handed in.
		/// </summary>
		public object CmdManager
		{
			get { return cmdManager; }
			set { cmdManager = value; }
		}

		public ValidStatus CurrentValidityStatus
		{
			get { return currentValidityStatus; }
			set { currentValidityStatus = value; }
		}

		/// <summary>
		/// The editor's own menu, which the host shows with the window's menus; each class of an
		/// editor sets its designed menu here, and the items of all of them are shown.
		/// </summary>
		public ContextMenuStrip EditorMenu
		{
			get
			{
				if (editorMenu == null)
					editorMenu = new ContextMenuStrip();
				return editorMenu;
			}
			set
			{
				editorMenu = value;
				editorMenus.Add(value);
			}
		}

		public IOBTranslation Translator
		{
			get { return translator; }
		}

		/// <summary>
		/// Whether CheckRequiredJobDataAvailable found the data the editor needs when its tab was
		/// last made active.
		/// </summary>
		public bool RequiredJobDataAvailableWhenArrivedAtTab
		{
			get { return requiredJobDataAvailableWhenArrivedAtTab; }
		}

		/// <summary>
		/// A small picture of the editor for the job's overview.
		/// </summary>
		public Image Thumbnail
		{
			get { return thumbnail; }
			set { thumbnail = value; }
		}

		public string StatusString
		{
			get { return statusString; }
		}

		public IDataAccessible MyDataBlob
		{
			get { return myDataBlob; }
		}

		public virtual ICollection<string> GetValidLanguagesForEditor()
		{
			return new List<string>(new string[] { Language });
		}

		/// <summary>
		/// The items of the menus set as the editor's menu (EditorMenu), which the host shows while
		/// the editor's tab is active.
		/// </summary>
		public virtual ArrayList GetRequiredMenus()
		{
			ArrayList menus = new ArrayList();
			foreach (ContextMenuStrip menu in editorMenus)
				menus.AddRange(menu.Items);
			return menus;
		}
		#endregion

		#region Lifecycle
		public virtual bool SetDataBlob(IDataAccessible whichDataBlob)
		{
			if (myDataBlob != null)
				myDataBlob.JobDataChanged -= new DataChangedEventHandler(myDataBlob_JobDataChanged);
			myDataBlob = whichDataBlob;
			if (myDataBlob != null)
				myDataBlob.JobDataChanged += new DataChangedEventHandler(myDataBlob_JobDataChanged);
			return true;
		}

		public virtual bool Initialise()
		{
			InitialiseTranslator();
			TranslateUI();
			isInitialised = true;
			return true;
		}

		/// <summary>
		/// Called once every editor of the job is initialised; a new job with an earlier job of
		/// the same patient takes the earlier values here.
		/// </summary>
		public virtual bool CompleteJobInitialisation()
		{
			if (myDataBlob != null && myDataBlob.NewJob && myDataBlob.RecentJobBlob != null)
				PrefillHistoricalValues();
			return true;
		}

		public virtual bool JobDataToControlValues()
		{
			return true;
		}

		/// <summary>
		/// The host made this tab visible.
		/// </summary>
		public virtual void BecomeActive(string previousActiveTabName)
		{
			isActive = true;
			ClearTabModalWarningQueue();
			SetLocalValuesRequiredBeforeJobDataAvailabilityCheck();
			requiredJobDataAvailableWhenArrivedAtTab = CheckRequiredJobDataAvailable();
			RefreshJobLogic();
			BecomeActive();
			ShowFirstQueuedTabModalWarning();
		}

		public virtual void BecomeActive()
		{
		}

		/// <summary>
		/// The host is leaving this tab.
		/// </summary>
		public virtual void BecomeInactive(string nextActiveTabName)
		{
			isActive = false;
			BecomeInactive();
		}

		public virtual void BecomeInactive()
		{
		}

		public virtual ValidStatus ControlValuesValid(IInvalidElementCollection controls)
		{
			return ValidStatus.Valid;
		}

		/// <summary>
		/// Whether the job's data for this editor is valid, also while the editor is not shown:
		/// the editor's own check, LocalJobDataValid.
		/// </summary>
		public virtual ValidStatus JobDataValid(IInvalidElementCollection controls)
		{
			return LocalJobDataValid(controls);
		}

		/// <summary>
		/// The editor's own check of the job's data, which JobDataValid reports.
		/// </summary>
		protected virtual ValidStatus LocalJobDataValid(IInvalidElementCollection controls)
		{
			return ValidStatus.Valid;
		}

		public virtual bool ControlValuesToJobData()
		{
			return true;
		}

		public virtual void PrepareForSave()
		{
			GenerateThumbnail();
		}

		public virtual bool PrepareForClose()
		{
			return true;
		}

		/// <summary>
		/// The job has been read again (opened or upgraded) while the editor shows it.
		/// </summary>
		public virtual void BlobDataRefreshed()
		{
		}

		public virtual ArrayList HistoricalPropertiesRequired()
		{
			return new ArrayList();
		}

		public virtual ArrayList RecentPropertiesRequired()
		{
			return new ArrayList();
		}

		protected virtual void PrefillHistoricalValues()
		{
		}

		protected virtual void RefreshJobLogic()
		{
		}

		protected virtual void GenerateThumbnail()
		{
		}

		protected virtual void myDataBlob_JobDataChanged(object sender, DataChangedEventArgs e)
		{
		}

		/// <summary>
		/// Sets what CheckRequiredJobDataAvailable reads, before it runs.
		/// </summary>
		protected virtual void SetLocalValuesRequiredBeforeJobDataAvailabilityCheck()
		{
		}

		/// <summary>
		/// Whether the job holds what the editor needs; an editor queues a tab-modal warning for
		/// what is missing.
		/// </summary>
		protected virtual bool CheckRequiredJobDataAvailable()
		{
			return true;
		}
		#endregion

		#region Printing
		public virtual PrintableReportDetails[] GetPrintableReportDetails()
		{
			return new PrintableReportDetails[0];
		}

		public virtual bool PreparePrintableReport(PrintableReportDetails reportDetails)
		{
			return false;
		}

		public virtual bool PreparePrintableReportForOrder()
		{
			return false;
		}
		#endregion

		#region Translation
		/// <summary>
		/// Opens the editor's text database in its language.
		/// </summary>
		protected virtual void InitialiseTranslator()
		{
			translator = new OBTranslation(Path.Combine(ApplicationSettings.DataPath, TextDBFilename), Language, TextDBXML);
		}

		protected virtual void TranslateUI()
		{
		}

		public string GetTranslation(long textID)
		{
			return translator == null ? textID.ToString() : translator.GetTranslation(textID);
		}

		public string GetTranslation(long textID, string defaultText)
		{
			return translator == null ? defaultText : translator.GetTranslation(textID, defaultText);
		}

		protected void BatchTranslationBegin()
		{
			SuspendLayout();
		}

		protected void BatchTranslationEnd()
		{
			ResumeLayout(true);
		}
		#endregion

		#region Blob values
		public object GetJobValue(string key, object defaultValue)
		{
			return myDataBlob.GetJobValue(key, defaultValue);
		}

		/// <summary>
		/// A job value of a package of the blob.
		/// </summary>
		public object GetJobValue(string key, object defaultValue, string packageGroupName, string packageName)
		{
			return myDataBlob.GetJobValue(key, defaultValue, packageGroupName, packageName);
		}

		public bool SetJobValue(string key, object value)
		{
			return myDataBlob.SetJobValue(key, value, Category.Job, MyName);
		}

		public object GetStateValue(string key)
		{
			return myDataBlob.GetStateValue(key);
		}

		public object GetStateValue(string key, object defaultValue)
		{
			return myDataBlob.GetStateValue(key, defaultValue);
		}

		public bool SetStateValue(string key, object value)
		{
			return myDataBlob.SetStateValue(key, value, Category.Transient, MyName);
		}
		#endregion

		#region Settings
		public string GetMachineSetting(string name, string defaultValue)
		{
			return AppSettings.GetMachineSetting(name, defaultValue);
		}

		public bool GetMachineSettingBoolean(string name, bool defaultValue)
		{
			return AppSettings.getMachineSettingBoolean(name, defaultValue);
		}

		public string GetUserSetting(string name, string defaultValue)
		{
			return AppSettings.GetUserSetting(name, defaultValue);
		}

		public bool GetUserSettingBoolean(string name, bool defaultValue)
		{
			bool value;
			return Boolean.TryParse(AppSettings.GetUserSetting(name, null), out value) ? value : defaultValue;
		}

		/// <summary>
		/// Keeps a user setting, and writes the user's settings at once when asked.
		/// </summary>
		public void SetUserSetting(string name, object value, bool writeNow)
		{
			AppSettings.SetUserSetting(name, value);
			if (writeNow)
				AppSettings.WriteSettings();
		}
		#endregion

		#region Tab-modal warnings
		/// <summary>
		/// The warning made by CreateTabModalWarningDialog, or the queued one shown last.
		/// </summary>
		protected TabModalWarning DlgTabModalWarning
		{
			get { return dlgTabModalWarning; }
		}

		/// <summary>
		/// Makes a new warning for the tab, closing the one shown when asked to.
		/// </summary>
		protected bool CreateTabModalWarningDialog(bool closeExisting)
		{
			if (dlgTabModalWarning != null && dlgTabModalWarning.Visible)
			{
				if (!closeExisting)
					return false;
				dlgTabModalWarning.Hide();
			}
			dlgTabModalWarning = NewTabModalWarning();
			return true;
		}

		private TabModalWarning NewTabModalWarning()
		{
			TabModalWarning warning = new TabModalWarning();
			warning.ButtonClick += new EventHandler(tabModalWarning_ButtonClick);
			return warning;
		}

		public void QueueTabModalWarning(TabModalWarning warning)
		{
			warning.ButtonClick += new EventHandler(tabModalWarning_ButtonClick);
			tabModalWarningQueue.Enqueue(warning);
		}

		/// <summary>
		/// Empties the queue and takes away the warning shown; the caller checks its cause again.
		/// </summary>
		protected void ClearTabModalWarningQueue()
		{
			tabModalWarningQueue.Clear();
			if (dlgTabModalWarning != null && dlgTabModalWarning.Parent != null)
				dlgTabModalWarning.Parent.Controls.Remove(dlgTabModalWarning);
		}

		protected void ShowFirstQueuedTabModalWarning()
		{
			if (tabModalWarningQueue.Count > 0)
			{
				dlgTabModalWarning = tabModalWarningQueue.Dequeue();
				dlgTabModalWarning.Show(this);
			}
		}

		private void tabModalWarning_ButtonClick(object sender, EventArgs e)
		{
			HandleTabModalButtonClick(((TabModalWarning)sender).ClickedButtonKey);
		}

		protected virtual void HandleTabModalButtonClick(string buttonKey)
		{
		}
		#endregion

		#region Raising events
		protected void OnContextHelpRequest(ContextHelpRequestEventArgs e)
		{
			if (ContextHelpRequest != null)
				ContextHelpRequest(this, e);
		}

		protected void OnTabSwitchRequest(TabSwitchRequestedEventArgs e)
		{
			if (TabSwitchRequest != null)
				TabSwitchRequest(this, e);
		}

		protected void OnValidityStatusChanged(ValidityStatusChangedEventArgs e)
		{
			if (ValidityStatusChanged != null)
				ValidityStatusChanged(this, e);
		}

		protected void OnOverallValidityStatusRequested(OverallValidityStatusRequestedEventArgs e)
		{
			if (OverallValidityStatusRequested != null)
				OverallValidityStatusRequested(this, e);
		}

		protected void OnLoadingProgress(ProgressEventArgs e)
		{
			if (LoadingProgress != null)
				LoadingProgress(this, e);
		}

		protected void OnStatusStringUpdate(string status)
		{
			statusString = status;
			if (StatusStringUpdate != null)
				StatusStringUpdate(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raises OrderSummaryRequested; order editors override it to act after the host has answered.
		/// </summary>
		protected virtual void OnOrderSummaryRequested(OrderSummaryRequestedEventArgs e)
		{
			if (OrderSummaryRequested != null)
				OrderSummaryRequested(this, e);
		}
		#endregion

		/// <summary>
		/// The worse of two validity statuses.
		/// </summary>
		public static ValidStatus GetCombinedStatus(ValidStatus first, ValidStatus second)
		{
			return (ValidStatus)Math.Max((int)first, (int)second);
		}
	}
}
