/*
 * Shows a text read-only in an unwrapped, monospaced box that fills the window above a bottom
 * strip of two buttons. ContentText turns every line break into the platform's own before showing
 * the text. The copy button puts the box's text on the clipboard. The close button closes the
 * window; it is also the form's CancelButton, so Escape closes it too.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms
{
	/// <summary>
	/// A window that shows a text read-only, with a button that copies it to the clipboard and
	/// one that closes the window.
	/// </summary>
	public class FrmTextViewer : Form
	{
		#region Fields
		private TextBox txtContent = new TextBox();
		private Button btnCopyToClipboard = new Button();
		private Button btnClose = new Button();
		private FlowLayoutPanel pnlButtons = new FlowLayoutPanel();
		#endregion

		public FrmTextViewer()
		{
			SuspendLayout();
			Text = String.Empty;
			ClientSize = new Size(500, 400);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;

			txtContent.Multiline = true;
			txtContent.ReadOnly = true;
			txtContent.ScrollBars = ScrollBars.Both;
			txtContent.WordWrap = false;
			txtContent.Dock = DockStyle.Fill;
			txtContent.Font = new Font(FontFamily.GenericMonospace, 9f);

			btnClose.Text = "C&lose";
			btnClose.AutoSize = true;
			btnClose.Click += new EventHandler(btnClose_Click);
			btnCopyToClipboard.Text = "&Copy to Clipboard";
			btnCopyToClipboard.AutoSize = true;
			btnCopyToClipboard.Click += new EventHandler(btnCopyToClipboard_Click);

			pnlButtons.Dock = DockStyle.Bottom;
			// Right-to-left flow puts the first button added, Close, at the right edge, with Copy
			// to its left.
			pnlButtons.FlowDirection = FlowDirection.RightToLeft;
			pnlButtons.AutoSize = true;
			pnlButtons.Controls.Add(btnClose);
			pnlButtons.Controls.Add(btnCopyToClipboard);

			// Adding the filling box before the bottom panel makes the panel dock first, so the
			// box takes only the space above the buttons.
			Controls.Add(txtContent);
			Controls.Add(pnlButtons);
			CancelButton = btnClose;
			ResumeLayout(false);
			PerformLayout();
		}

		#region Properties
		/// <summary>The text shown.</summary>
		public string ContentText
		{
			get { return txtContent.Text; }
			set
			{
				// Line breaks of any kind show as lines in the text box.
				string text = value ?? String.Empty;
				// Replacing "\r\n" first keeps it from becoming "\r" plus a new line; for example
				// "a\r\nb\nc" becomes three lines, each ended by Environment.NewLine.
				txtContent.Text = text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
				// Puts the caret at the start with nothing selected.
				txtContent.Select(0, 0);
			}
		}

		public string CloseButtonText
		{
			get { return btnClose.Text; }
			set { btnClose.Text = value; }
		}

		public string CopyToClipboardButtonText
		{
			get { return btnCopyToClipboard.Text; }
			set { btnCopyToClipboard.Text = value; }
		}
		#endregion

		#region Buttons
		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnCopyToClipboard_Click(object sender, EventArgs e)
		{
			// An empty text is skipped, since Clipboard.SetText throws on an empty string.
			if (txtContent.Text.Length > 0)
				Clipboard.SetText(txtContent.Text);
		}
		#endregion
	}
}
