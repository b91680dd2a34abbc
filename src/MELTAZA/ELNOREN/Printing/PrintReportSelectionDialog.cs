/*
 * Each offered report is listed by name, ticked, in a checked list whose item index matches its
 * index in the offered list; PickedReports walks both lists by that index. Print and Cancel close
 * the dialog with OK or Cancel, and Enter and Escape act as those buttons, so a caller checks
 * ShowDialog's result before reading PickedReports.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Editors;

namespace MELTAZA.ELNOREN.Printing
{
	/// <summary>
	/// Lets the user pick, from the editors' printable reports, those to print: a checked list,
	/// all ticked at first, with Print and Cancel.
	/// </summary>
	public class PrintReportSelectionDialog : Form
	{
		#region Fields
		private CheckedListBox lstReports = new CheckedListBox();
		private Button btnPrint = new Button();
		private Button btnCancel = new Button();
		private List<PrintableReportDetails> offered;
		#endregion

		public PrintReportSelectionDialog(List<PrintableReportDetails> offered)
		{
			this.offered = offered;
			Text = "Print";
			ClientSize = new Size(360, 300);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			lstReports.Name = "lstReports";
			// One click toggles the tick instead of first only selecting the item.
			lstReports.CheckOnClick = true;
			lstReports.SetBounds(12, 12, 336, 236);
			// Items must be added in offered order and nothing else added, since PickedReports
			// maps item i to offered[i].
			foreach (PrintableReportDetails report in offered)
				lstReports.Items.Add(report.ReportName, true);
			btnPrint.Name = "btnPrint";
			btnPrint.Text = "&Print";
			btnPrint.SetBounds(192, 260, 75, 26);
			btnPrint.DialogResult = DialogResult.OK;
			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.SetBounds(273, 260, 75, 26);
			btnCancel.DialogResult = DialogResult.Cancel;
			Controls.Add(lstReports);
			Controls.Add(btnPrint);
			Controls.Add(btnCancel);
			AcceptButton = btnPrint;
			CancelButton = btnCancel;
		}

		/// <summary>The reports ticked, in the order offered.</summary>
		public List<PrintableReportDetails> PickedReports
		{
			get
			{
				List<PrintableReportDetails> picked = new List<PrintableReportDetails>();
				// An empty offered list, or nothing ticked, gives an empty list.
				for (int i = 0; i < offered.Count; i++)
					if (lstReports.GetItemChecked(i))
						picked.Add(offered[i]);
				return picked;
			}
		}
	}
}
