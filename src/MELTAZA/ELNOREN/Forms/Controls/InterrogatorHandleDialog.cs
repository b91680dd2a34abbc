using System;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A selection handle dialog whose body is an <see cref="Interrogator"/>, with a message
	/// line above the OK and Cancel buttons.
	/// </summary>
	public class InterrogatorHandleDialog : SelectionHandleDialog
	{
		#region Fields
		private readonly Interrogator interrogator;
		private readonly Label lblAdditionalMessage;
		#endregion

		#region Construction
		public InterrogatorHandleDialog()
		{
			interrogator = new Interrogator();
			interrogator.Name = "interrogator";
			interrogator.AutoScroll = true;
			interrogator.Dock = DockStyle.Fill;
			lblAdditionalMessage = new Label();
			lblAdditionalMessage.Dock = DockStyle.Bottom;
			lblAdditionalMessage.Visible = false;
			pnlControlContainer.Controls.Add(interrogator);
			pnlControlContainer.Controls.Add(lblAdditionalMessage);
			PlaceContainer();
		}
		#endregion

		#region Properties
		/// <summary>The interrogator the handle's questions are laid out in.</summary>
		public Interrogator Interrogator
		{
			get { return interrogator; }
		}

		/// <summary>A message shown under the interrogator; hidden when empty.</summary>
		public string AdditionalMessageText
		{
			get { return lblAdditionalMessage.Text; }
			set
			{
				lblAdditionalMessage.Text = value ?? "";
				lblAdditionalMessage.Visible = lblAdditionalMessage.Text.Length > 0;
				if (lblAdditionalMessage.Visible)
				{
					lblAdditionalMessage.Height = TextRenderer.MeasureText(lblAdditionalMessage.Text, lblAdditionalMessage.Font, new System.Drawing.Size(System.Math.Max(1, pnlControlContainer.Width), 0), TextFormatFlags.WordBreak).Height + 4;
				}
			}
		}
		#endregion

		#region Layout
		/// <summary>The container fills the body between the header and the button row.</summary>
		private void PlaceContainer()
		{
			pnlControlContainer.SetBounds(4, HeaderHeight, Math.Max(1, Width - 8), Math.Max(1, Height - HeaderHeight - ButtonRowHeight));
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (interrogator != null)
			{
				PlaceContainer();
			}
		}
		#endregion
	}
}
