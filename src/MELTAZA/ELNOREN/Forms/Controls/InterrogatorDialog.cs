using System;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A form holding an <see cref="Interrogator"/> over OK and Cancel buttons. IsOK tells
	/// whether it was closed with OK.
	/// </summary>
	public class InterrogatorDialog : Form
	{
		#region Fields
		private readonly Interrogator mainInterrogator;
		private readonly Button btnOK;
		private readonly Button btnCancel;
		private bool isOK;
		#endregion

		#region Construction
		public InterrogatorDialog()
		{
			ClientSize = new Size(320, 240);
			StartPosition = FormStartPosition.CenterParent;
			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 36;
			btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnOK.Click += delegate { isOK = true; DialogResult = DialogResult.OK; Close(); };
			btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnCancel.Click += delegate { isOK = false; DialogResult = DialogResult.Cancel; Close(); };
			btnCancel.Location = new Point(buttons.Width - btnCancel.Width - 8, 6);
			btnOK.Location = new Point(btnCancel.Left - btnOK.Width - 6, 6);
			buttons.Controls.Add(btnOK);
			buttons.Controls.Add(btnCancel);
			mainInterrogator = new Interrogator();
			mainInterrogator.Dock = DockStyle.Fill;
			mainInterrogator.AutoScroll = true;
			Controls.Add(mainInterrogator);
			Controls.Add(buttons);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}
		#endregion

		#region Properties
		/// <summary>The interrogator the dialog's controls are added to.</summary>
		public Interrogator MainInterrogator
		{
			get { return mainInterrogator; }
		}

		/// <summary>Whether the dialog was closed with OK.</summary>
		public bool IsOK
		{
			get { return isOK; }
		}

		public string OKText
		{
			get { return btnOK.Text; }
			set { btnOK.Text = value; }
		}

		public string CancelText
		{
			get { return btnCancel.Text; }
			set { btnCancel.Text = value; }
		}
		#endregion
	}
}
