namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// A report that an editor can prepare for printing.
	/// </summary>
	public class PrintableReportDetails
	{
		private IEditor editor;
		private string reportID;
		private string reportName;
		private int selectionDisplayOrder;
		private bool forcePatientDetails;

		public PrintableReportDetails(IEditor editor, string reportID, string reportName)
		{
			this.editor = editor;
			this.reportID = reportID;
			this.reportName = reportName;
		}

		public IEditor Editor { get { return editor; } }
		public string ReportID { get { return reportID; } }
		public string ReportName { get { return reportName; } }

		/// <summary>Where the report stands in the list the user picks from.</summary>
		public int SelectionDisplayOrder
		{
			get { return selectionDisplayOrder; }
			set { selectionDisplayOrder = value; }
		}

		/// <summary>True when the report needs the patient details page with it.</summary>
		public bool ForcePatientDetails
		{
			get { return forcePatientDetails; }
			set { forcePatientDetails = value; }
		}
	}
}
