/*
 * Declares what a host needs from a job tab: its name and environment settings, the calls that
 * move values between the job data and the controls, check validity, save, close and print, and
 * the events through which the tab asks the host for help, a tab switch or validity updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// A tab of a job, as its host drives it.
	/// </summary>
	public interface IEditor
	{
		#region Identity and environment
		string MyName { get; }
		string MyDisplayName { get; }
		string Language { get; set; }
		string CountryID { get; set; }
		string ExecutionPath { get; set; }
		string OBRootPath { get; set; }
		ApplicationSettings CommonAppSettings { get; set; }
		void SetDatabaseDefaults(string defaultServerName, string userName, string userPassword);
		ICollection<string> GetValidLanguagesForEditor();
		ArrayList GetRequiredMenus();
		#endregion

		#region Lifecycle
		bool SetDataBlob(IDataAccessible whichDataBlob);
		bool Initialise();
		bool CompleteJobInitialisation();
		bool JobDataToControlValues();
		void BecomeActive(string previousActiveTabName);
		void BecomeInactive(string nextActiveTabName);
		ValidStatus ControlValuesValid(IInvalidElementCollection controls);
		ValidStatus JobDataValid(IInvalidElementCollection controls);
		bool ControlValuesToJobData();
		void PrepareForSave();
		bool PrepareForClose();
		ArrayList HistoricalPropertiesRequired();
		ArrayList RecentPropertiesRequired();
		/// <summary>
		/// Each PrintableReportDetails carries the editor it came from and its report ID, so a
		/// chosen entry identifies the editor whose PreparePrintableReport can prepare it.
		/// </summary>
		PrintableReportDetails[] GetPrintableReportDetails();
		bool PreparePrintableReport(PrintableReportDetails reportDetails);
		#endregion

		#region Events for the host
		event EventHandler<ContextHelpRequestEventArgs> ContextHelpRequest;
		/// <summary>
		/// The args name the tab and whether to come back to the requesting editor afterwards.
		/// </summary>
		event EventHandler<TabSwitchRequestedEventArgs> TabSwitchRequest;
		event EventHandler<ValidityStatusChangedEventArgs> ValidityStatusChanged;
		event EventHandler<OverallValidityStatusRequestedEventArgs> OverallValidityStatusRequested;
		#endregion
	}
}
