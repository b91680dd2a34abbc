using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ARPrint;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;

namespace MELTAZA.ELNOREN.Printing
{
	/// <summary>
	/// What a print run gave: the reports the print job prepared, the pages of those that
	/// printed, and the names of those that did not (their layout did not open).
	/// </summary>
	public class PrintedReports
	{
		private ArrayList reports;
		private List<ARPrintReport.RenderedPage> pages = new List<ARPrintReport.RenderedPage>();
		private List<string> notPrinted = new List<string>();

		public PrintedReports(ArrayList reports)
		{
			this.reports = reports;
		}

		/// <summary>The reports prepared (ReportDetails), in the print job's order.</summary>
		public ArrayList Reports { get { return reports; } }
		public List<ARPrint.ARPrintReport.RenderedPage> Pages { get { return pages; } }
		public List<string> NotPrinted { get { return notPrinted; } }

		/// <summary>The pages of a report.</summary>
		public List<ARPrintReport.RenderedPage> PagesOf(string reportName)
		{
			return pages.FindAll(delegate(ARPrintReport.RenderedPage page) { return String.Compare(page.ReportName, reportName, StringComparison.OrdinalIgnoreCase) == 0; });
		}
	}

	/// <summary>
	/// How the job window prints: it offers the editors' printable reports, has the editors
	/// prepare the ones picked, runs the job type's print job (the PrintJob named "Print" and the
	/// job type, as PrintTT for TT) and renders the reports it prepared.
	/// </summary>
	public static class JobPrinter
	{
		#region Reports offered
		/// <summary>The printable reports of the editors, in their selection display order.</summary>
		public static List<PrintableReportDetails> PrintableReports(IEnumerable<IEditor> editors)
		{
			List<PrintableReportDetails> offered = new List<PrintableReportDetails>();
			foreach (IEditor editor in editors)
				offered.AddRange(editor.GetPrintableReportDetails());
			// A stable sort: reports of one order keep the editors' order.
			List<PrintableReportDetails> sorted = new List<PrintableReportDetails>();
			foreach (PrintableReportDetails report in offered)
			{
				int at = sorted.Count;
				while (at > 0 && sorted[at - 1].SelectionDisplayOrder > report.SelectionDisplayOrder)
					at--;
				sorted.Insert(at, report);
			}
			return sorted;
		}

		/// <summary>
		/// Writes the print values for the reports picked: the earlier print values go, the active
		/// editor's values are taken into the job, each report picked is included
		/// ("IncludeJobReport-" and its ID, as the order editor does for "Order") and its editor
		/// prepares it; with the order picked every editor prepares for the order too.
		/// </summary>
		public static void PreparePrintValues(IDataAccessible blob, IEnumerable<IEditor> editors, IEditor activeEditor, IEnumerable<PrintableReportDetails> picked)
		{
			blob.ClearPrintValues();
			if (activeEditor != null)
				activeEditor.ControlValuesToJobData();
			blob.SetPrintValue("ReportsSpecified", true);
			bool order = false;
			foreach (PrintableReportDetails report in picked)
			{
				blob.SetPrintValue("IncludeJobReport-" + report.ReportID, true);
				order |= report.ReportID == "Order";
			}
			foreach (PrintableReportDetails report in picked)
				report.Editor.PreparePrintableReport(report);
			if (order)
			{
				foreach (IEditor editor in editors)
				{
					MELTAZA.ELNOREN.Editors.Editor2 editor2 = editor as MELTAZA.ELNOREN.Editors.Editor2;
					if (editor2 != null)
						editor2.PreparePrintableReportForOrder();
				}
			}
		}
		#endregion

		#region Running the print job
		/// <summary>
		/// The print job of a job type: the loaded PrintJob class named "Print" and the job type;
		/// null when the program holds none.
		/// </summary>
		public static PrintJob CreatePrintJob(string jobType)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException)
				{
					continue;
				}
				foreach (Type type in types)
					if (!type.IsAbstract && typeof(PrintJob).IsAssignableFrom(type) && String.Compare(type.Name, "Print" + jobType, StringComparison.OrdinalIgnoreCase) == 0)
						return (PrintJob)Activator.CreateInstance(type);
			}
			return null;
		}

		/// <summary>
		/// Runs the print job of the blob's job type on the print values the blob holds and renders
		/// the reports it prepared; null when there is no print job for the job type.
		/// </summary>
		public static PrintedReports Run(IDataAccessible blob)
		{
			PrintJob job = CreatePrintJob(Convert.ToString(blob.GetJobValue("JobType", String.Empty)));
			if (job == null)
				return null;
			job.DataBlob = blob;
			return Render(job, job.PrepareReports());
		}

		/// <summary>Renders the reports a print job prepared; one whose layout never opened has no pages.</summary>
		public static PrintedReports Render(PrintJob job, ArrayList reports)
		{
			PrintedReports printed = new PrintedReports(reports);
			foreach (ReportDetails report in reports)
			{
				ARPrintReport.RenderedPage[] pages = job.ReportEngine.RenderPages(report.ReportName);
				if (pages.Length == 0)
					printed.NotPrinted.Add(report.ReportName);
				printed.Pages.AddRange(pages);
			}
			return printed;
		}
		#endregion
	}
}
