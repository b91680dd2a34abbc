/*
 * Exercises the TT print job end to end, building a data blob for each case, printing it through
 * PrintTT and JobPrinter, and checking what the rendered pages show. Every test follows the same
 * path: a blob made by TTJob gets job, parent, order and print values; Print or JobPrinter turns
 * it into a PrintedReports; and Drawn, Text and Ticked look up single fields on its rendered
 * pages. Some tests add an order through OrderLine, a job window whose preview is caught, an
 * editor subclass that offers reports, or a copied data folder with a broken layout, and they
 * close any message boxes that come up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ARPrint;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Printing;
using MELTAZA.ELNOREN.Tools;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The TT print job on the shipped layouts: each report's fields filled from a blob made for
	/// it, as the rendered pages show them; the side and weight as the reports print them; the
	/// order lines as the order editor saves them; the limb statistics through the job window's
	/// hook; the editors' reports picked and prepared; and a layout that does not open.
	/// </summary>
	public class PrintTTTests
	{
		#region Helpers
		/// <summary>
		/// Every test starts here, so each blob already carries the "TT" job type that the print
		/// code checks before it prints anything.
		/// </summary>
		private static DataBlob TTJob()
		{
			DataBlob blob = new DataBlob();
			blob.SetJobValue("JobType", "TT", Category.Job, "test");
			return blob;
		}

		/// <summary>
		/// Sets the language to "en" so the label texts match the English strings in the asserts,
		/// and defaults to "DE" so weights print in kilograms unless a test asks for another
		/// country.
		/// </summary>
		private static PrintedReports Print(DataBlob blob, string countryID = "DE", string fixedDataPath = null)
		{
			PrintTT job = new PrintTT();
			job.DataBlob = blob;
			job.Language = "en";
			job.CountryID = countryID;
			if (fixedDataPath != null)
				job.FixedDataPath = fixedDataPath;
			// The reports are chosen from the blob's print values by PrepareReports first, and
			// only those reach Render, so a report that is not included has no pages to search.
			return JobPrinter.Render(job, job.PrepareReports());
		}

		/// <summary>The field of a report as it was drawn; null when it was not drawn.</summary>
		private static ARPrintReport.RenderedField Drawn(PrintedReports printed, string reportName, string fieldName)
		{
			// Pages are searched in render order and the first match wins, so a field repeated on
			// a later page of the same report is never seen.
			foreach (ARPrintReport.RenderedPage page in printed.PagesOf(reportName))
			{
				ARPrintReport.RenderedField field = page.Find(fieldName);
				if (field != null)
					return field;
			}
			return null;
		}

		private static string Text(PrintedReports printed, string reportName, string fieldName)
		{
			ARPrintReport.RenderedField field = Drawn(printed, reportName, fieldName);
			// Fails with the field and report named rather than with a null reference, so a
			// missing field is reported clearly.
			Assert.True(field != null, fieldName + " is not drawn on " + reportName);
			return field.Text;
		}

		private static bool Ticked(PrintedReports printed, string reportName, string fieldName)
		{
			ARPrintReport.RenderedField field = Drawn(printed, reportName, fieldName);
			Assert.True(field != null, fieldName + " is not drawn on " + reportName);
			return field.Checked;
		}

		private static string[] ReportNames(PrintedReports printed)
		{
			// Keeps the order the job printed the reports in, which the array asserts rely on.
			List<string> names = new List<string>();
			foreach (ReportDetails report in printed.Reports)
				names.Add(report.ReportName);
			return names.ToArray();
		}

		/// <summary>A line of the most recent order, as the order editors save one ("ItemN" of "OrderedItems").</summary>
		private static void OrderLine(DataBlob blob, int orderID, int number, string name, string articleNumber, int quantity, string componentType)
		{
			// Each line goes into its own "ItemN" package of "OrderedItems" under the given order
			// ID, so the same number written again overwrites that line.
			IPackage package = blob.GetPackage("OrderedItems", "Item" + number);
			blob.SetOrderValue("Name", orderID, name, package);
			blob.SetOrderValue("ArticleNumber", orderID, articleNumber, package);
			blob.SetOrderValue("Quantity", orderID, quantity, package);
			blob.SetOrderValue("ModifiedByUser", orderID, false, package);
			blob.SetOrderValue("IsIncorporated", orderID, false, package);
			// A null type leaves out the catalogue fields, as a free-form line has none; the order
			// test uses this for its extra strap.
			if (componentType != null)
			{
				blob.SetOrderValue("IsSFItem", orderID, false, package);
				blob.SetOrderValue("ComponentTypeName", orderID, componentType, package);
				blob.SetOrderValue("OSProductName", orderID, "Lower Limb Prosthesis", package);
				blob.SetOrderValue("OSComponentType", orderID, componentType, package);
			}
		}

		/// <summary>Closes each message box that comes up, counting them.</summary>
		private class MessageBoxCloser : IDisposable
		{
			/// <summary>
			/// A Windows Forms timer ticks only while a message loop runs, and the message box's
			/// modal loop supplies one, so the tick fires while the box blocks the print call.
			/// </summary>
			private Timer timer = new Timer();
			public int Closed;

			public MessageBoxCloser()
			{
				timer.Interval = 100;
				// Boxes are found by their form type's full name, because a message box is not a
				// form the test created.
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
					{
						if (form.GetType().FullName.Contains("MessageBox"))
						{
							Closed++;
							form.Close();
							// Stops after one box per tick so that OpenForms is not walked after
							// it has changed; a second box waits for the next tick, 100 ms later.
							return;
						}
					}
				};
				timer.Start();
			}

			public void Dispose()
			{
				timer.Dispose();
			}
		}
		#endregion

		#region Measurements, side and weight
		/// <summary>
		/// Prints the measurements report twice from one blob, first with the component design and
		/// then with the socket design, to show which fields each specification type keeps.
		/// </summary>
		[Fact]
		public void Measurements_FillTheSidesLayoutFromTheJob_AndASocketDesignHidesTheComponents()
		{
			DataBlob blob = TTJob();
			blob.SetJobValue("AmputationSide", (int)AmpSide.Right, Category.Job, "test");
			blob.SetJobValue("DistCirc", 250, Category.Job, "test");
			blob.SetJobValue("KneeCirc", 330, Category.Job, "test");
			blob.SetJobValue("MTPToDistalEnd", 140, Category.Job, "test");
			blob.SetJobValue("PatientMobility", 3, Category.Job, "test");
			blob.SetJobValue("PatientWeight", 70.0, Category.Job, "test");
			blob.SetJobValue("FootSize", 26, Category.Job, "test");
			blob.SetPrintValue("IncludeJobReport-PatientMeasurements", true);
			// The specification type chooses which fields the measurements layout shows; the
			// second print below swaps it.
			blob.SetPrintValue("SpecificationType", "TTComponentDesignSpecification");

			PrintedReports printed = Print(blob);
			Assert.Equal(new[] { "TTMeasurementsReport" }, ReportNames(printed));
			ARPrintReport.RenderedPage page = Assert.Single(printed.Pages);
			// 850 × 1100 is a letter page, 8.5 × 11 inches, at 100 pixels per inch.
			Assert.Equal(new Size(850, 1100), page.Picture.Size);
			Assert.Equal("Patient measurements", Text(printed, "TTMeasurementsReport", "lblDetailsType"));
			Assert.Equal("Right", Text(printed, "TTMeasurementsReport", "ValueSide"));
			Assert.Equal("250", Text(printed, "TTMeasurementsReport", "ValueDistCirc"));
			Assert.Equal("140", Text(printed, "TTMeasurementsReport", "ValueMTPtoDistalEnd"));
			Assert.Equal("70", Text(printed, "TTMeasurementsReport", "ValuePatientWeight"));
			Assert.Equal("Patient weight", Text(printed, "TTMeasurementsReport", "lblPatientWeight"));
			// Heel height was never set, so its field is drawn empty rather than left out.
			Assert.Equal("", Text(printed, "TTMeasurementsReport", "ValueHeelHeight"));
			// The right side's layout puts the values on the right of the page.
			Assert.True(Drawn(printed, "TTMeasurementsReport", "ValueKneeCirc").Bounds.X > 425);

			// The same blob is changed and printed again, so any value left over from the first
			// run would show here.
			blob.SetJobValue("AmputationSide", (int)AmpSide.Left, Category.Job, "test");
			blob.SetPrintValue("SpecificationType", "TTSocketDesignSpecification");
			printed = Print(blob);
			Assert.Equal("Left", Text(printed, "TTMeasurementsReport", "ValueSide"));
			Assert.True(Drawn(printed, "TTMeasurementsReport", "ValueKneeCirc").Bounds.X < 425);
			// With the socket design, weight and mobility grade are not drawn at all, so Drawn
			// returns null instead of empty text.
			Assert.Null(Drawn(printed, "TTMeasurementsReport", "ValuePatientWeight"));
			Assert.Null(Drawn(printed, "TTMeasurementsReport", "lblMobilityGrade"));
			Assert.Equal("330", Text(printed, "TTMeasurementsReport", "ValueKneeCirc"));
		}

		/// <summary>
		/// Calls the job's readers directly with no rendering, to pin down every form of side value
		/// the editors write.
		/// </summary>
		[Fact]
		public void SideAndWeight_ReadAsTheEditorsWriteThem_InPoundsForTheUS()
		{
			DataBlob blob = TTJob();
			PrintTT job = new PrintTT();
			job.DataBlob = blob;
			// With no side and no weight in the blob, the readers give Side.None and an empty
			// string instead of throwing.
			Assert.Equal(Side.None, job.GetAmputationSideFromDataBlob());
			Assert.Equal("", job.GetPatientWeightInLocalUnits());
			foreach (object written in new object[] { 1, AmpSide.Left, Side.Left, "l" })
			{
				blob.SetJobValue("AmputationSide", written, Category.Job, "test");
				Assert.Equal(Side.Left, job.GetAmputationSideFromDataBlob());
			}
			foreach (object written in new object[] { 2, AmpSide.Right, "2", "right" })
			{
				blob.SetJobValue("AmputationSide", written, Category.Job, "test");
				Assert.Equal(Side.Right, job.GetAmputationSideFromDataBlob());
			}
			// A number that matches neither side falls back to Side.None.
			blob.SetJobValue("AmputationSide", 7, Category.Job, "test");
			Assert.Equal(Side.None, job.GetAmputationSideFromDataBlob());

			blob.SetJobValue("PatientWeight", 70.0, Category.Job, "test");
			job.CountryID = "DE";
			Assert.Equal("70", job.GetPatientWeightInLocalUnits());
			job.CountryID = "US";
			// 70 × 2.2046 ≈ 154.3 lb, printed as 154 without decimals; for "DE" the stored 70
			// prints unchanged.
			Assert.Equal("154", job.GetPatientWeightInLocalUnits());
		}
		#endregion

		#region Photo and socket views
		/// <summary>
		/// Prints the anterior photo and socket view reports together and checks the picture's fit
		/// and the socket label.
		/// </summary>
		[Fact]
		public void PhotoAndSocketViews_FitThePictureInItsBox_AndNameTheSocketStyleFromTheCatalogue()
		{
			DataBlob blob = TTJob();
			blob.SetPrintValue("IncludeJobReport-PhotoViewAnterior", true);
			blob.SetPrintValue("AnteriorPhotoData", new Bitmap(400, 200));
			blob.SetPrintValue("IncludeJobReport-SocketView", true);
			// The socket style the component selection chose, where the component editors keep it.
			blob.SetJobValue("socketStyle", "STYLE_PTB", Category.Job, "test", "Component Selection", "Components");
			// The engine here names a catalogue source; the socket label's "PTB style" text is
			// taken from it for the stored "STYLE_PTB".
			blob.SetStateValue("osEngine", new OSEngine("localhost", "LLProstheticsConfig", "", ""), Category.Transient, "test");

			PrintedReports printed = Print(blob);
			Assert.Equal(new[] { "TTAnteriorPhotoViewReport", "TTSocketViewReport" }, ReportNames(printed));
			Assert.Equal("Anterior photo view", Text(printed, "TTAnteriorPhotoViewReport", "lblDetailsType"));
			ARPrintReport.RenderedField picture = Drawn(printed, "TTAnteriorPhotoViewReport", "picture1");
			Assert.True(picture.HasPicture);
			// A landscape picture takes the box's width less 0.1 inch, and half that in height.
			Assert.Equal(740, picture.Bounds.Width, 0);
			// The 400 × 200 bitmap has a 2:1 ratio, so a 740 width gives 740 / 2 = 370 for the
			// height.
			Assert.Equal(370, picture.Bounds.Height, 0);

			// The style came from the "Component Selection"/"Components" package, not from a plain
			// job value.
			Assert.Equal("Socket: PTB style", Text(printed, "TTSocketViewReport", "lblSocketType"));
			// No socket picture was supplied, so the picture field is drawn but empty.
			Assert.False(Drawn(printed, "TTSocketViewReport", "picture1").HasPicture);
		}
		#endregion

		#region Manufacturing sheets
		/// <summary>
		/// Fills the four manufacturing sheets from parent data, questionnaire answers and one
		/// order's lines, then checks their texts and ticks.
		/// </summary>
		[Fact]
		public void ManufacturingSheets_TickTheSelectionsAndTheOrderedItems()
		{
			DataBlob blob = TTJob();
			blob.SetPrintValue("IncludeJobReport-Manufacturing", true);
			blob.SetParentValue(ParentDataLevel.Job, "OrderID", 42);
			blob.SetParentValue(ParentDataLevel.Club, "CompanyName", "Orthopädie Muster");
			blob.SetParentValue(ParentDataLevel.Club, "CountryID", "DE");
			blob.SetParentValue(ParentDataLevel.Club, "CustomerNumber", "4711");
			blob.SetParentValue(ParentDataLevel.Patient, "LastName", "Doe");
			blob.SetParentValue(ParentDataLevel.Patient, "FirstName", "Jane");
			blob.SetParentValue(ParentDataLevel.Session, "DateCreated", new DateTime(2021, 3, 4));
			blob.SetParentValue(ParentDataLevel.Session, "FileType", "BD4");
			blob.SetJobValue("AmputationSide", (int)AmpSide.Right, Category.Job, "test");
			blob.SetJobValue("MTPHeight", 80, Category.Job, "test");
			// The questionnaire's answers, in the packages the property selection loader writes
			// (category code and "PropertySelections").
			blob.SetJobValue("deliverables", "sm", Category.Job, "test", "Component Selection", "socketPropertySelections");
			blob.SetJobValue("socketMaterial", "thermoplasticClear", Category.Job, "test", "Component Selection", "socketPropertySelections");
			blob.SetJobValue("style", "231", Category.Job, "test", "Component Selection", "socketStylePropertySelections");
			blob.SetJobValue("RequiredByUser", true, Category.Job, "test", "Component Selection", "innerLinerPropertySelections");
			blob.SetJobValue("distalAttachment", "1", Category.Job, "test", "Component Selection", "innerLinerPropertySelections");
			blob.SetJobValue("linerSize", "26", Category.Job, "test", "Component Selection", "innerLinerPropertySelections");
			blob.SetJobValue("RequiredByUser", true, Category.Job, "test", "Component Selection", "valvePropertySelections");
			// The order's ID comes from CreateOrder, so the lines below are written under the
			// order the job reads.
			int order = blob.CreateOrder().OrderID;
			// Quantity 0 still ticks 4R140 on sheet 3, so the valve box does not depend on
			// quantity.
			OrderLine(blob, order, 1, "4R140", "4R140 Valve", 0, "Valves");
			OrderLine(blob, order, 2, "SFD-PR=45", "Valve dorsal", 1, "General Procedures");
			OrderLine(blob, order, 3, "SF5R10=2", "Socket adapter", 1, "Socket Adapters");
			OrderLine(blob, order, 4, "SFD-PR=20", "Tube", 1, "Sockets");
			OrderLine(blob, order, 5, "1C30", "Foot", 2, "Feet");
			OrderLine(blob, order, 6, "SFD-PR=50", "Patella closed", 1, "General Procedures");

			PrintedReports printed = Print(blob);
			Assert.Equal(new[] { "TTManufacturing1", "TTManufacturing2", "TTManufacturing3", "TTManufacturing4" }, ReportNames(printed));
			Assert.Equal(4, printed.Pages.Count);

			// Order ID 42 is zero-padded to six digits after "TT", giving TT000042.
			Assert.Equal("TT000042", Text(printed, "TTManufacturing1", "lblProductionNumber"));
			// The club's country ID and customer number, joined with a hyphen.
			Assert.Equal("DE-4711", Text(printed, "TTManufacturing1", "lblCustomerNumber"));
			Assert.Equal("Doe, Jane", Text(printed, "TTManufacturing1", "lblPatientName"));
			// The session's creation date, printed as day.month.year.
			Assert.Equal("04.03.2021", Text(printed, "TTManufacturing1", "lblImportDate"));
			Assert.True(Ticked(printed, "TTManufacturing1", "BD-4"));

			Assert.Equal("26", Text(printed, "TTManufacturing2", "lblLinerSize"));
			Assert.True(Ticked(printed, "TTManufacturing2", "6T5=SM"));
			Assert.True(Ticked(printed, "TTManufacturing2", "PTB anat."));
			Assert.False(Ticked(printed, "TTManufacturing2", "Kundenform"));
			// A right amputation side ticks "R" and leaves "L" clear on the second sheet.
			Assert.True(Ticked(printed, "TTManufacturing2", "R"));
			Assert.False(Ticked(printed, "TTManufacturing2", "L"));
			Assert.True(Ticked(printed, "TTManufacturing2", "ja"));

			Assert.True(Ticked(printed, "TTManufacturing3", "ja-Linervorbereitung"));
			Assert.Equal("ja", Text(printed, "TTManufacturing3", "ja-Linervorbereitung"));
			Assert.True(Ticked(printed, "TTManufacturing3", "4R140"));
			Assert.True(Ticked(printed, "TTManufacturing3", "nur Vorbereitung"));
			Assert.True(Ticked(printed, "TTManufacturing3", "Dorsal"));
			Assert.True(Ticked(printed, "TTManufacturing3", "ja-PatellaGeschlossen"));
			Assert.True(Ticked(printed, "TTManufacturing3", "nein-Weichwandinnentrichter"));
			Assert.True(Ticked(printed, "TTManufacturing3", "SF5R10"));
			Assert.True(Ticked(printed, "TTManufacturing3", "2-SF5R10"));
			// The field shows the 2 that follows "=" in the adapter's name "SF5R10=2", not its
			// quantity of 1.
			Assert.Equal("2", Text(printed, "TTManufacturing3", "2-SF5R10"));
			Assert.True(Ticked(printed, "TTManufacturing3", "616T83"));

			// Of the six lines only the socket adapter and the foot fill the component slots, in
			// item order; valves, sockets and general procedures do not.
			Assert.Equal("SF5R10=2", Text(printed, "TTManufacturing4", "cbComponent1"));
			Assert.Equal("1C30", Text(printed, "TTManufacturing4", "cbComponent2"));
			Assert.Equal("2", Text(printed, "TTManufacturing4", "lblComponentQuantity2"));
			// Unused component slots are drawn as a single space, not left empty.
			Assert.Equal(" ", Text(printed, "TTManufacturing4", "cbComponent3"));
			Assert.True(Ticked(printed, "TTManufacturing4", "ja-mitliefern"));
			Assert.True(Ticked(printed, "TTManufacturing4", "ja-Aufbauen"));
			// MTPHeight 80 goes straight into this field.
			Assert.Equal("80", Text(printed, "TTManufacturing4", "lblMPTBoden"));
		}
		#endregion

		#region Order
		/// <summary>
		/// Prints the order report from the most recent of two orders, then prints it again with
		/// nothing set but the invoice printout type.
		/// </summary>
		[Fact]
		public void OrderReport_ListsTheOrderedLinesAsTheOrderEditorSavesThem_AndAnInvoiceAlwaysHasIt()
		{
			DataBlob blob = TTJob();
			blob.SetParentValue(ParentDataLevel.Patient, "LastName", "Doe");
			// The first order stays empty; the report has to take the later one, whose ID
			// lblOrderID shows.
			blob.CreateOrder();
			int order = blob.CreateOrder().OrderID;
			OrderLine(blob, order, 1, "1C30", "1C30 Standard foot", 1, "Feet");
			OrderLine(blob, order, 2, "SK-3", "SK-3 Three-ply sock", 0, "Socks");
			OrderLine(blob, order, 3, "6Y70-26", "6Y70-26 Cushion liner", 1, "Inner Liners");
			blob.SetOrderValue("IsIncorporated", order, true, blob.GetPackage("OrderedItems", "Item3"));
			// Empty name and number, no component type: the free-form text set below is its
			// description.
			OrderLine(blob, order, 4, "", "", 2, null);
			blob.SetOrderValue("IsFreeForm", order, true, blob.GetPackage("OrderedItems", "Item4"));
			blob.SetOrderValue("FreeformEntry", order, "Extra strap", blob.GetPackage("OrderedItems", "Item4"));
			// As the order summary and the order editors' PreparePrintableReport leave them.
			blob.SetPrintValue("ReportsSpecified", true);
			blob.SetPrintValue("IncludeJobReport-Order", true);
			blob.SetPrintValue("AdditionalOrderNotesForPrinting", "Socket Style: PTB style" + Environment.NewLine);

			PrintedReports printed = Print(blob);
			Assert.Equal(new[] { "OrderReport" }, ReportNames(printed));
			Assert.Equal("Doe", Text(printed, "OrderReport", "lblPatientName"));
			// The report shows the later order's ID, not the first one's.
			Assert.Equal(order.ToString(), Text(printed, "OrderReport", "lblOrderID"));
			Assert.Equal("1", Text(printed, "OrderReport", "lblOrderQuantity1"));
			Assert.Equal("1C30 Standard foot", Text(printed, "OrderReport", "lblOrderArticle1"));
			Assert.Equal("2", Text(printed, "OrderReport", "lblOrderQuantity2"));
			Assert.Equal("Extra strap", Text(printed, "OrderReport", "lblOrderDescription2"));
			// Only two lines remain, so the third article slot is a space.
			Assert.Equal(" ", Text(printed, "OrderReport", "lblOrderArticle3"));
			Assert.StartsWith("Socket Style: PTB style", Text(printed, "OrderReport", "lblAdditionalNotes"));

			// The invoice print starts with all print values removed, so the order report comes
			// from the printout type alone, not from a leftover include flag.
			blob.ClearPrintValues();
			blob.SetPrintValue("PrintoutType", PrintoutType.Invoice);
			Assert.Equal(new[] { "OrderReport" }, ReportNames(Print(blob)));
		}
		#endregion

		#region Limb statistics through the job window
		/// <summary>The job window with its preview caught instead of shown.</summary>
		private class CatchingJobWindow : JobWindow
		{
			public PrintedReports Printed;
			public bool ShowCalled;

			/// <summary>
			/// Public entry to the window's protected limb statistics printing, so the test can
			/// call it without a menu.
			/// </summary>
			public void PrintLimbStatistics(IDataAccessible blob)
			{
				PrintLimbStatisticsReport(blob);
			}

			/// <summary>
			/// Keeps what would have been previewed and records the call, so the test can see both
			/// a printed result and a call made with nothing.
			/// </summary>
			protected override void ShowPrintedReports(PrintedReports printed)
			{
				ShowCalled = true;
				Printed = printed;
			}
		}

		/// <summary>
		/// Prints only the limb statistics report through the window hook, first without and then
		/// with an earlier job to compare, and checks that another job type prints nothing.
		/// </summary>
		[Fact]
		public void LimbStatistics_PrintAloneThroughTheWindowsHook_WithTheEarlierJobHiddenWhenThereIsNone()
		{
			DataBlob blob = TTJob();
			// As the limb statistics dialog leaves them; the order asked for earlier is not printed.
			blob.SetPrintValue("IncludeJobReport-Order", true);
			blob.SetPrintValue("PrintLimbStatisticsOnly", true);
			blob.SetPrintValue("JobType", "tt");
			blob.SetPrintValue("CurrentJobReferenceAndDate", null);
			blob.SetPrintValue("HistoricalJobReferenceAndDate", null);
			blob.SetPrintValue("HistoricalBlobSummaryString", String.Empty);
			// Each row is one level; column 0 gives the level and column 3 the circumference
			// printed below.
			blob.SetPrintValue("CurrentStumpMeasurements", new int[,] { { 0, 60, 70, 210 }, { 50, 70, 80, 240 }, { 100, 80, 90, 270 } });
			blob.SetPrintValue("CurrentStumpLength", 150.0);
			blob.SetPrintValue("CurrentStumpVolume", 503.0);

			using (CatchingJobWindow window = new CatchingJobWindow())
			{
				window.PrintLimbStatistics(blob);
				PrintedReports printed = window.Printed;
				Assert.Equal(new[] { "LimbStatisticsReport" }, ReportNames(printed));
				Assert.Equal("tt", Text(printed, "LimbStatisticsReport", "lblJobType"));
				Assert.Equal("150", Text(printed, "LimbStatisticsReport", "ValueCurrentStumpLength"));
				Assert.Equal("503", Text(printed, "LimbStatisticsReport", "ValueCurrentStumpVolume"));
				// Row 2 (index 1) starts with 50, so Level2 shows 50; Circ3 is row 3's last value,
				// 270.
				Assert.Equal("50", Text(printed, "LimbStatisticsReport", "ValueCurrentLevel2"));
				Assert.Equal("270", Text(printed, "LimbStatisticsReport", "ValueCurrentCirc3"));
				// Only three rows were given, so the fourth level's slot is a space.
				Assert.Equal(" ", Text(printed, "LimbStatisticsReport", "ValueCurrentLevel4"));
				// With an empty historical summary the historical fields are not drawn at all.
				Assert.Null(Drawn(printed, "LimbStatisticsReport", "ValueHistoricalStumpLength"));

				// A non-empty summary turns on the historical section, filled from the historical
				// values set next.
				blob.SetPrintValue("HistoricalBlobSummaryString", "Ann TT 01.01.2019");
				blob.SetPrintValue("HistoricalStumpMeasurements", new int[,] { { 0, 55, 65, 200 } });
				blob.SetPrintValue("HistoricalStumpLength", 120.0);
				blob.SetPrintValue("HistoricalComparedStumpLength", 150.0);
				blob.SetPrintValue("HistoricalStumpVolume", 400.0);
				window.PrintLimbStatistics(blob);
				Assert.Equal("Ann TT 01.01.2019", Text(window.Printed, "LimbStatisticsReport", "lblHistoricalJob"));
				Assert.Equal("120", Text(window.Printed, "LimbStatisticsReport", "ValueHistoricalStumpLength"));
				Assert.Equal("200", Text(window.Printed, "LimbStatisticsReport", "ValueHistoricalCirc1"));

				// A job type with no print job of its own prints nothing.
				window.ShowCalled = false;
				blob.SetJobValue("JobType", "TF", Category.Job, "test");
				window.PrintLimbStatistics(blob);
				// With the job type TF the hook still calls the preview, but with null, since no
				// report is printed.
				Assert.True(window.ShowCalled);
				Assert.Null(window.Printed);
			}
		}
		#endregion

		#region Reports the editors offer
		/// <summary>An editor offering the measurements report, as the specification editor does.</summary>
		private class MeasurementsEditor : MELTAZA.ELNOREN.Editors.Editor2
		{
			/// <summary>
			/// The order report is returned first on purpose; the list of offered reports has to
			/// sort by SelectionDisplayOrder.
			/// </summary>
			public override PrintableReportDetails[] GetPrintableReportDetails()
			{
				PrintableReportDetails details = new PrintableReportDetails(this, "PatientMeasurements", "Specification");
				details.SelectionDisplayOrder = 100;
				PrintableReportDetails order = new PrintableReportDetails(this, "Order", "Order");
				order.SelectionDisplayOrder = 1000;
				// 100 before 1000 puts PatientMeasurements ahead of Order once sorted.
				return new PrintableReportDetails[] { order, details };
			}

			public override bool PreparePrintableReport(PrintableReportDetails reportDetails)
			{
				// Only the measurements report changes the blob, setting the socket design that
				// hides the weight field.
				if (reportDetails.ReportID == "PatientMeasurements")
					MyDataBlob.SetPrintValue("SpecificationType", "TTSocketDesignSpecification");
				return true;
			}
		}

		[Fact]
		public void EditorsReports_AreOfferedInOrder_AndThosePickedAreIncludedPreparedAndPrinted()
		{
			DataBlob blob = TTJob();
			blob.SetJobValue("KneeCirc", 330, Category.Job, "test");
			blob.SetPrintValue("IncludeJobReport-SocketView", true);
			using (MeasurementsEditor editor = new MeasurementsEditor())
			{
				editor.SetDataBlob(blob);
				// The offered list comes back sorted by SelectionDisplayOrder, not in the order
				// the editor returned it.
				List<PrintableReportDetails> offered = JobPrinter.PrintableReports(new IEditor[] { editor });
				Assert.Equal(new[] { "PatientMeasurements", "Order" }, offered.ConvertAll(delegate(PrintableReportDetails r) { return r.ReportID; }).ToArray());

				// Only the measurements report is picked, so the include flag set earlier for the
				// socket view is removed and the picked report's flag is set.
				JobPrinter.PreparePrintValues(blob, new IEditor[] { editor }, null, new PrintableReportDetails[] { offered[0] });
				Assert.False(blob.PrintValueExists("IncludeJobReport-SocketView"));
				Assert.Equal(true, blob.GetPrintValue("IncludeJobReport-PatientMeasurements"));
				// Run reads the prepared print values, so the editor's specification choice
				// applies here without a further call.
				PrintedReports printed = JobPrinter.Run(blob);
				Assert.Equal(new[] { "TTMeasurementsReport" }, ReportNames(printed));
				Assert.Equal("330", Text(printed, "TTMeasurementsReport", "ValueKneeCirc"));
				Assert.Null(Drawn(printed, "TTMeasurementsReport", "ValuePatientWeight"));

				string folder = Path.Combine(Path.GetTempPath(), "PrintTTTests-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(folder);
				try
				{
					using (PrintPreviewWindow preview = new PrintPreviewWindow(printed))
					{
						// Pages are numbered into the given name: "job.png" is saved as
						// "job-1.png", one file per page.
						List<string> saved = preview.SavePages(Path.Combine(folder, "job.png"));
						Assert.Equal(new[] { Path.Combine(folder, "job-1.png") }, saved.ToArray());
						using (Image page = Image.FromFile(saved[0]))
							Assert.Equal(new Size(850, 1100), page.Size);
					}
				}
				finally
				{
					Directory.Delete(folder, true);
				}
			}
		}
		#endregion

		#region A layout that does not open
		/// <summary>
		/// Copies the layouts into a temporary folder, breaks the photo view layout and removes the
		/// order layout, then checks that each failure is reported and the other reports still
		/// print.
		/// </summary>
		[Fact]
		public void ALayoutThatDoesNotOpen_IsReported_AndItsReportIsNotPrinted()
		{
			string folder = Path.Combine(Path.GetTempPath(), "PrintTTTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				foreach (string file in Directory.GetFiles(ApplicationSettings.DataPath, "*.rpx"))
					File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
				File.Copy(Path.Combine(ApplicationSettings.DataPath, "TTPrintingText.dat"), Path.Combine(folder, "TTPrintingText.dat"));
				// The file exists but is not a layout, so loading it fails where the report would
				// be printed.
				File.WriteAllText(Path.Combine(folder, "PhotoView.rpx"), "not a layout");
				// The order layout is gone, so the order report is dropped rather than listed as
				// not printed.
				File.Delete(Path.Combine(folder, "Order.rpx"));
				DataBlob blob = TTJob();
				blob.SetJobValue("KneeCirc", 330, Category.Job, "test");
				blob.SetPrintValue("IncludeJobReport-Order", true);
				blob.SetPrintValue("IncludeJobReport-PatientMeasurements", true);
				blob.SetPrintValue("IncludeJobReport-PhotoViewLateral", true);

				PrintedReports printed;
				using (MessageBoxCloser closer = new MessageBoxCloser())
				{
					printed = Print(blob, "DE", folder);
					// One box for each of the two broken layouts.
					Assert.Equal(2, closer.Closed);
				}
				Assert.Equal(new[] { "TTMeasurementsReport", "TTLateralPhotoViewReport" }, ReportNames(printed));
				// The lateral photo report is still listed but has no pages, so NotPrinted names
				// it.
				Assert.Equal(new[] { "TTLateralPhotoViewReport" }, printed.NotPrinted.ToArray());
				Assert.Equal("330", Text(printed, "TTMeasurementsReport", "ValueKneeCirc"));
				// Only the measurements report drew a page.
				Assert.Single(printed.Pages);
			}
			finally
			{
				// Runs even when an assert fails, so the copied folder is always removed.
				Directory.Delete(folder, true);
			}
		}
		#endregion
	}
}
