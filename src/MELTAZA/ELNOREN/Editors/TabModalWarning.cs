using System;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// A warning that covers an editor's tab until one of its buttons is clicked.
	/// </summary>
	public class TabModalWarning : Panel
	{
		#region Fields
		private Label lblHeader = new Label();
		private Label lblMessage = new Label();
		private FlowLayoutPanel pnlButtons = new FlowLayoutPanel();
		private Control targetContainer;
		private string clickedButtonKey;
		#endregion

		/// <summary>
		/// Raised when the user clicks a button; ClickedButtonKey tells which.
		/// </summary>
		public event EventHandler ButtonClick;

		public TabModalWarning()
		{
			BackColor = OBColor.DialogBackColor;
			Dock = DockStyle.Fill;
			lblHeader.Dock = DockStyle.Top;
			lblHeader.Font = OBFont.StandardBold;
			lblHeader.BackColor = OBColor.HeaderPanelBack;
			lblHeader.ForeColor = OBColor.HeaderPanelFore;
			lblMessage.Dock = DockStyle.Top;
			lblMessage.Height = 60;
			pnlButtons.Dock = DockStyle.Top;
			Controls.Add(pnlButtons);
			Controls.Add(lblMessage);
			Controls.Add(lblHeader);
		}

		#region Properties
		public string HeaderText
		{
			get { return lblHeader.Text; }
			set { lblHeader.Text = value; }
		}

		public string MessageText
		{
			get { return lblMessage.Text; }
			set { lblMessage.Text = value; }
		}

		/// <summary>
		/// The control the warning covers; without one it covers the control it is shown on.
		/// </summary>
		public Control TargetContainer
		{
			get { return targetContainer; }
			set { targetContainer = value; }
		}

		public string ClickedButtonKey
		{
			get { return clickedButtonKey; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds a button; a click closes the warning and reports the key.
		/// </summary>
		public void AddButton(string text, string key, bool isCancel, bool isDefault)
		{
			Button button = new Button();
			button.Text = text;
			button.Tag = key;
			button.AutoSize = true;
			button.Click += new EventHandler(button_Click);
			pnlButtons.Controls.Add(button);
			if (isDefault)
				button.Select();
		}

		public void Show(Control owner)
		{
			Control container = targetContainer ?? owner;
			container.Controls.Add(this);
			BringToFront();
			Show();
		}

		private void button_Click(object sender, EventArgs e)
		{
			clickedButtonKey = (string)((Button)sender).Tag;
			Hide();
			if (Parent != null)
				Parent.Controls.Remove(this);
			if (ButtonClick != null)
				ButtonClick(this, EventArgs.Empty);
		}
		#endregion
	}
}
