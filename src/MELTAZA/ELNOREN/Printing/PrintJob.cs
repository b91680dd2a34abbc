using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using ARPrint;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Printing
{
	/// <summary>
	/// A print job: prepares a job's reports in its report engine from the print values the
	/// editors (or the limb statistics dialog) wrote into the job's blob, and lists them. The
	/// blob is one, reached as DataBlob and as whichDataBlob. The job types' own print jobs
	/// (PrintTT) derive from it and add their reports; the order report and the limb statistics
	/// report are common to all.
	/// </summary>
	public class PrintJob
	{
		#region Fields
		/// <summary>Pounds in a kilogram, as the specification editor converts a weight.</summary>
		private const double PoundsPerKG = 2.205;
		/// <summary>The country whose weights are in pounds.</summary>
		private const string PoundsCountryID = "US";
		/// <summary>Rows of order lines on the order report.</summary>
		public const int OrderReportLines = 20;
		/// <summary>Rows of levels on the limb statistics report.</summary>
		public const int LimbStatisticsLevels = 12;
		/// <summary>The layout of the order report, in the fixed data folder.</summary>
		public const string OrderReportLayout = "Order.rpx";

		/// <summary>The job's blob (also reached as DataBlob).</summary>
		protected IDataAccessible whichDataBlob;
		/// <summary>The print job's text database, opened by the job type's print job.</summary>
		protected OBTranslation obTranslation;
		/// <summary>The catalogue engine, taken from the blob's state value "osEngine".</summary>
		protected IOptionSelectorQueryable osEngine;
		/// <summary>The report engine the reports are prepared in.</summary>
		protected ARPrintReport whichARPrintReport = new ARPrintReport();
		/// <summary>The reports prepared so far (ReportDetails), in the order they were prepared.</summary>
		protected ArrayList generatedReports = new ArrayList();
		private string textDatabaseFileName = String.Empty;
		private string language;
		private string countryID;
		private string fixedDataPath = ApplicationSettings.DataPath;
		#endregion

		/// <summary>
		/// A print job in the language and country of the machine settings.
		/// </summary>
		public PrintJob()
		{
			ApplicationSettings settings = new ApplicationSettings(typeof(PrintJob).Assembly.GetName());
			language = settings.GetMachineSetting("Language", "en");
			countryID = settings.GetMachineSetting("CountryID", String.Empty);
		}

		#region Properties
		/// <summary>The job's blob; whichDataBlob is the same blob.</summary>
		public IDataAccessible DataBlob
		{
			get { return whichDataBlob; }
			set { whichDataBlob = value; }
		}

		/// <summary>The file name of the print job's text database, in the fixed data folder.</summary>
		public string TextDatabaseFileName
		{
			get { return textDatabaseFileName; }
			set { textDatabaseFileName = value; }
		}

		/// <summary>The language the reports are printed in (ISO code).</summary>
		public string Language
		{
			get { return language; }
			set { language = value; }
		}

		/// <summary>
		/// The country the program works for, as the editors have it: it chooses the units a weight
		/// is printed in (pounds for "US", kilograms elsewhere).
		/// </summary>
		public string CountryID
		{
			get { return countryID; }
			set { countryID = value; }
		}

		/// <summary>The folder of the fixed data: layouts and text databases.</summary>
		public string FixedDataPath
		{
			get { return fixedDataPath; }
			set { fixedDataPath = value; }
		}

		/// <summary>The report engine holding the prepared reports, to render them from.</summary>
		public ARPrintReport ReportEngine
		{
			get { return whichARPrintReport; }
		}
		#endregion

		#region Reports
		/// <summary>
		/// Prepares the reports the print values ask for and returns the reports prepared so far
		/// (ReportDetails). The common print job knows only the order report.
		/// </summary>
		public virtual ArrayList PrepareReports()
		{
			if ((bool)whichDataBlob.GetPrintValue("IncludeJobReport-Order", false))
				PrepareOrderReport();
			return generatedReports;
		}

		/// <summary>
		/// Prepares the report "OrderReport" from Order.rpx: the patient, the date and the order
		/// number, a row for each line of the job's most recent order that is ordered (the
		/// "OrderedItems" packages as the order editor saves them, in their order, with a quantity
		/// above 0 and not incorporated: quantity, article and, for a free-form line, its text),
		/// the rows left blanked, and the order editor's additional notes.
		/// </summary>
		public void PrepareOrderReport()
		{
			if (!OpenIntoNewReport("OrderReport", GetFixedDataItemPath(OrderReportLayout, false)))
				return;
			whichARPrintReport.LabelTextReplace("lblPatientName", PatientName());
			object created = whichDataBlob.GetParentValue(ParentDataLevel.Session, "DateCreated", null);
			whichARPrintReport.LabelTextReplace("lblOrderDate", created is DateTime ? ((DateTime)created).ToString("dd.MM.yyyy") : String.Empty);
			IDataBlobOrderSection order = whichDataBlob.GetMostRecentOrder();
			whichARPrintReport.LabelTextReplace("lblOrderID", order == null ? String.Empty : order.OrderID.ToString());
			int row = 1;
			if (order != null)
			{
				foreach (IPackage package in OrderedItems(order.OrderID))
				{
					int quantity = Convert.ToInt32(whichDataBlob.GetOrderValue("Quantity", order.OrderID, 0, package));
					if (quantity <= 0 || Convert.ToBoolean(whichDataBlob.GetOrderValue("IsIncorporated", order.OrderID, false, package)) || row > OrderReportLines)
						continue;
					bool freeform = Convert.ToBoolean(whichDataBlob.GetOrderValue("IsFreeForm", order.OrderID, false, package));
					whichARPrintReport.LabelTextReplace("lblOrderQuantity" + row, quantity.ToString());
					whichARPrintReport.LabelTextReplace("lblOrderArticle" + row, Convert.ToString(whichDataBlob.GetOrderValue("ArticleNumber", order.OrderID, "", package)));
					whichARPrintReport.LabelTextReplace("lblOrderDescription" + row, freeform ? Convert.ToString(whichDataBlob.GetOrderValue("FreeformEntry", order.OrderID, "", package)) : String.Empty);
					row++;
				}
			}
			for (; row <= OrderReportLines; row++)
			{
				whichARPrintReport.LabelTextReplace("lblOrderQuantity" + row, " ");
				whichARPrintReport.LabelTextReplace("lblOrderArticle" + row, " ");
				whichARPrintReport.LabelTextReplace("lblOrderDescription" + row, " ");
			}
			whichARPrintReport.LabelTextReplace("lblAdditionalNotes", Convert.ToString(whichDataBlob.GetPrintValue("AdditionalOrderNotesForPrinting", "")));
			AddReport("OrderReport", 7.99);
		}

		/// <summary>
		/// The "OrderedItems" packages of an order in the order editor's numbering (Item1, Item2, ...).
		/// </summary>
		private ArrayList OrderedItems(int orderID)
		{
			ArrayList packages = whichDataBlob.QueryOrderPackages("OrderedItems", orderID);
			packages.Sort(new PackageNumberComparer());
			return packages;
		}

		private class PackageNumberComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return Number((IPackage)x).CompareTo(Number((IPackage)y));
			}

			private static int Number(IPackage package)
			{
				string digits = package.PackageName.Substring(package.PackageName.TrimEnd("0123456789".ToCharArray()).Length);
				int number;
				return Int32.TryParse(digits, out number) ? number : Int32.MaxValue;
			}
		}

		/// <summary>The patient as "Last, First" (the last name alone when there is no first name), else the patient's name.</summary>
		private string PatientName()
		{
			string lastName = Convert.ToString(whichDataBlob.GetParentValue(ParentDataLevel.Patient, "LastName", ""));
			string firstName = Convert.ToString(whichDataBlob.GetParentValue(ParentDataLevel.Patient, "FirstName", ""));
			if (lastName.Length == 0 && firstName.Length == 0)
				return Convert.ToString(whichDataBlob.GetParentValue(ParentDataLevel.Patient, "PatientName", ""));
			return firstName.Length == 0 ? lastName : lastName + ", " + firstName;
		}

		/// <summary>
		/// Prepares the report "LimbStatisticsReport" from a layout, from the print values the limb
		/// statistics dialog wrote: the job type, the jobs compared, the stump lengths (mm) and
		/// volumes (cm³) and a row for each level (distance, AP, ML, circumference) of the current
		/// job and of the earlier one; the rows left are blanked, and the fields tagged "Historical"
		/// are hidden when no earlier job was compared.
		/// </summary>
		public void PrepareLimbStatisticsReport(string layoutPath)
		{
			if (!OpenIntoNewReport("LimbStatisticsReport", layoutPath))
				return;
			whichARPrintReport.LabelTextReplace("lblJobType", Convert.ToString(whichDataBlob.GetPrintValue("JobType", "")));
			whichARPrintReport.LabelTextReplace("lblCurrentJob", Convert.ToString(whichDataBlob.GetPrintValue("CurrentJobReferenceAndDate", null) ?? whichDataBlob.SummaryString));
			whichARPrintReport.LabelTextReplace("lblHistoricalJob", Convert.ToString(whichDataBlob.GetPrintValue("HistoricalJobReferenceAndDate", null) ?? whichDataBlob.GetPrintValue("HistoricalBlobSummaryString", "")));
			whichARPrintReport.LabelTextReplace("ValueCurrentStumpLength", Whole(whichDataBlob.GetPrintValue("CurrentStumpLength", null)));
			whichARPrintReport.LabelTextReplace("ValueCurrentStumpVolume", Whole(whichDataBlob.GetPrintValue("CurrentStumpVolume", null)));
			FillLevels("Current", whichDataBlob.GetPrintValue("CurrentStumpMeasurements", null) as int[,]);
			if (whichDataBlob.PrintValueExists("HistoricalStumpLength"))
			{
				whichARPrintReport.LabelTextReplace("ValueHistoricalStumpLength", Whole(whichDataBlob.GetPrintValue("HistoricalStumpLength", null)));
				whichARPrintReport.LabelTextReplace("ValueHistoricalComparedStumpLength", Whole(whichDataBlob.GetPrintValue("HistoricalComparedStumpLength", null)));
				whichARPrintReport.LabelTextReplace("ValueHistoricalStumpVolume", Whole(whichDataBlob.GetPrintValue("HistoricalStumpVolume", null)));
				FillLevels("Historical", whichDataBlob.GetPrintValue("HistoricalStumpMeasurements", null) as int[,]);
			}
			else
			{
				whichARPrintReport.SetVisibilityByTag("Historical", false, true);
			}
			AddReport("LimbStatisticsReport", 7.99);
		}

		/// <summary>Fills the level rows of a job (Current or Historical) and blanks the rest.</summary>
		private void FillLevels(string which, int[,] levels)
		{
			string[] columns = new string[] { "Level", "AP", "ML", "Circ" };
			int count = levels == null ? 0 : Math.Min(levels.GetLength(0), LimbStatisticsLevels);
			for (int row = 1; row <= LimbStatisticsLevels; row++)
				for (int column = 0; column < columns.Length; column++)
					whichARPrintReport.LabelTextReplace("Value" + which + columns[column] + row, row <= count ? levels[row - 1, column].ToString() : " ");
		}

		/// <summary>A number as whole units; empty when there is none.</summary>
		private static string Whole(object value)
		{
			return value == null ? String.Empty : Math.Round(Convert.ToDouble(value)).ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Creates a report and loads a layout into it through a copy report, as the job types'
		/// reports are made. A layout that does not open is reported to the user and the report is
		/// not prepared: false.
		/// </summary>
		private bool OpenIntoNewReport(string reportName, string layoutPath)
		{
			whichARPrintReport.ReportCreate("CopyReport");
			whichARPrintReport.ReportSetCurrent("CopyReport");
			int error = whichARPrintReport.ReportOpen(layoutPath);
			if (error != 0)
			{
				whichARPrintReport.ReportDelete("CopyReport");
				MessageBox.Show("Error - " + error + "\nCould not load report file" + layoutPath);
				return false;
			}
			whichARPrintReport.ReportCreate(reportName);
			whichARPrintReport.ReportSetCurrent(reportName);
			whichARPrintReport.CopyAll("CopyReport", 0);
			whichARPrintReport.ReportDelete("CopyReport");
			return true;
		}

		private void AddReport(string reportName, double reportLength)
		{
			ReportDetails report = new ReportDetails();
			report.ReportName = reportName;
			report.ReportLength = reportLength;
			generatedReports.Add(report);
		}
		#endregion

		#region Job values for the reports
		/// <summary>
		/// The path of a fixed data item (a layout, a text database): in the fixed data folder, or,
		/// when languageSpecific, in its folder of the print job's language where it has one there.
		/// </summary>
		public string GetFixedDataItemPath(string itemName, bool languageSpecific)
		{
			if (languageSpecific)
			{
				string inLanguage = Path.Combine(Path.Combine(fixedDataPath, Language ?? String.Empty), itemName);
				if (File.Exists(inLanguage))
					return inLanguage;
			}
			return Path.Combine(fixedDataPath, itemName);
		}

		/// <summary>
		/// The side of the amputation, from the job value "AmputationSide" (1 left, 2 right, as an
		/// int, an AmpSide or a Side; "l"/"r" as the limb builds write a side); None for any other.
		/// </summary>
		public Side GetAmputationSideFromDataBlob()
		{
			object value = whichDataBlob.GetJobValue("AmputationSide", null);
			int number = 0;
			string text = value as string;
			if (text != null)
			{
				if (!Int32.TryParse(text, out number))
				{
					text = text.Trim().ToLowerInvariant();
					number = text.StartsWith("l") ? (int)Side.Left : text.StartsWith("r") ? (int)Side.Right : 0;
				}
			}
			else if (value is IConvertible && !(value is DBNull))
			{
				number = Convert.ToInt32(value);
			}
			return number == (int)Side.Left ? Side.Left : number == (int)Side.Right ? Side.Right : Side.None;
		}

		/// <summary>
		/// The patient's weight (job value "PatientWeight", kept in kg) as the specification editor
		/// shows it: in pounds where the country is the US, else in kilograms, in whole units; empty
		/// when no weight was given.
		/// </summary>
		public string GetPatientWeightInLocalUnits()
		{
			double kg = Convert.ToDouble(whichDataBlob.GetJobValue("PatientWeight", 0.0), CultureInfo.InvariantCulture);
			if (kg <= 0.0)
				return String.Empty;
			double local = CountryID == PoundsCountryID ? kg * PoundsPerKG : kg;
			return Math.Round(local).ToString(CultureInfo.CurrentCulture);
		}
		#endregion
	}
}
