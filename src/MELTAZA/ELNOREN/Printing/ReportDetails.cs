namespace MELTAZA.ELNOREN.Printing
{
	/// <summary>
	/// A report a print job prepared: the name of the report in the print job's report engine
	/// and its length (inches of page it takes).
	/// </summary>
	public class ReportDetails
	{
		private string reportName;
		private double reportLength;

		public string ReportName
		{
			get { return reportName; }
			set { reportName = value; }
		}

		public double ReportLength
		{
			get { return reportLength; }
			set { reportLength = value; }
		}
	}
}
