using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using ARPrint;

namespace MELTAZA.ELNOREN.Printing
{
	/// <summary>
	/// Shows the pages of a print run one under the other, and prints them on the default printer
	/// or, where there is none, saves them as PNG pictures. Reports that did not print are named
	/// at the foot.
	/// </summary>
	public class PrintPreviewWindow : Form
	{
		#region Fields
		private PrintedReports printed;
		private FlowLayoutPanel pnlPages = new FlowLayoutPanel();
		private ToolStrip toolStrip = new ToolStrip();
		private ToolStripButton btnPrint = new ToolStripButton("&Print");
		private ToolStripButton btnSave = new ToolStripButton("&Save pictures...");
		private Label lblNotPrinted = new Label();
		private int nextPage;
		#endregion

		public PrintPreviewWindow(PrintedReports printed)
		{
			this.printed = printed;
			Text = "Print preview";
			// Wholly on the screen: centred on the window, a preview taller than it reached past the screen's top.
			Size = new Size(760, Math.Min(900, Screen.PrimaryScreen.WorkingArea.Height));
			StartPosition = FormStartPosition.CenterScreen;
			pnlPages.Dock = DockStyle.Fill;
			pnlPages.AutoScroll = true;
			pnlPages.FlowDirection = FlowDirection.TopDown;
			pnlPages.WrapContents = false;
			pnlPages.BackColor = Color.Gray;
			foreach (ARPrintReport.RenderedPage page in printed.Pages)
			{
				PictureBox picture = new PictureBox();
				picture.Image = page.Picture;
				picture.SizeMode = PictureBoxSizeMode.Zoom;
				picture.Size = new Size(680, 680 * page.Picture.Height / Math.Max(1, page.Picture.Width));
				picture.Margin = new Padding(10);
				pnlPages.Controls.Add(picture);
			}
			btnPrint.Enabled = printed.Pages.Count > 0 && HasPrinter();
			btnPrint.Click += new EventHandler(btnPrint_Click);
			btnSave.Enabled = printed.Pages.Count > 0;
			btnSave.Click += new EventHandler(btnSave_Click);
			toolStrip.Items.Add(btnPrint);
			toolStrip.Items.Add(btnSave);
			lblNotPrinted.Dock = DockStyle.Bottom;
			lblNotPrinted.Height = 24;
			lblNotPrinted.Text = printed.NotPrinted.Count == 0 ? (printed.Pages.Count == 0 ? "There is nothing to print." : String.Empty)
				: "Not printed (the layout did not open): " + String.Join(", ", printed.NotPrinted.ToArray());
			Controls.Add(pnlPages);
			Controls.Add(lblNotPrinted);
			Controls.Add(toolStrip);
		}

		#region Saving and printing
		/// <summary>True when a printer is installed.</summary>
		private static bool HasPrinter()
		{
			try
			{
				return PrinterSettings.InstalledPrinters.Count > 0;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Saves the pages as PNG pictures named after a file: "name-1.png", "name-2.png", ...
		/// beside it; returns their paths.
		/// </summary>
		public List<string> SavePages(string fileName)
		{
			List<string> saved = new List<string>();
			string stem = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fileName)), Path.GetFileNameWithoutExtension(fileName));
			for (int i = 0; i < printed.Pages.Count; i++)
			{
				string path = stem + "-" + (i + 1) + ".png";
				printed.Pages[i].Picture.Save(path, ImageFormat.Png);
				saved.Add(path);
			}
			return saved;
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = "PNG pictures (*.png)|*.png";
				dialog.FileName = "report.png";
				if (dialog.ShowDialog(this) == DialogResult.OK)
					MessageBox.Show(this, "Saved " + SavePages(dialog.FileName).Count + " page(s).", Text);
			}
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			using (PrintDocument document = new PrintDocument())
			{
				nextPage = 0;
				document.PrintPage += new PrintPageEventHandler(document_PrintPage);
				try
				{
					document.Print();
				}
				catch (InvalidPrinterException ex)
				{
					MessageBox.Show(this, ex.Message, Text);
				}
			}
		}

		private void document_PrintPage(object sender, PrintPageEventArgs e)
		{
			e.Graphics.DrawImage(printed.Pages[nextPage].Picture, e.MarginBounds);
			nextPage++;
			e.HasMorePages = nextPage < printed.Pages.Count;
		}
		#endregion
	}
}
