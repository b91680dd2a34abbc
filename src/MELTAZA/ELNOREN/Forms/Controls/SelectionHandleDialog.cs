using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A selection handle with OK and Cancel buttons at the foot of its body. Either button
	/// collapses the handle and raises Confirmed or Cancelled. When ModalWhenExpanded is set, the
	/// other controls of its parent are disabled while it is expanded.
	/// </summary>
	public class SelectionHandleDialog : SelectionHandle
	{
		#region Fields
		private readonly Button btnOK;
		private readonly Button btnCancel;
		private readonly ToolTip tooltip = new ToolTip();
		private string tooltipText = "";
		private bool modalWhenExpanded;
		private readonly List<Control> disabledSiblings = new List<Control>();
		#endregion

		#region Events
		/// <summary>Raised when OK is clicked.</summary>
		public event EventHandler Confirmed;
		/// <summary>Raised when Cancel is clicked.</summary>
		public event EventHandler Cancelled;
		#endregion

		#region Construction
		public SelectionHandleDialog()
		{
			btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.Click += delegate { Close(true); };
			btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.Click += delegate { Close(false); };
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			PlaceButtons();
		}
		#endregion

		#region Properties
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

		public bool OKEnabled
		{
			get { return btnOK.Enabled; }
			set { btnOK.Enabled = value; }
		}

		public bool CancelEnabled
		{
			get { return btnCancel.Enabled; }
			set { btnCancel.Enabled = value; }
		}

		/// <summary>Text shown over the OK button, for example why it is disabled.</summary>
		public string TooltipText
		{
			get { return tooltipText; }
			set
			{
				tooltipText = value ?? "";
				tooltip.SetToolTip(btnOK, tooltipText);
				tooltip.SetToolTip(this, tooltipText);
			}
		}

		/// <summary>Whether the other controls of the parent are disabled while the handle is expanded.</summary>
		public bool ModalWhenExpanded
		{
			get { return modalWhenExpanded; }
			set { modalWhenExpanded = value; }
		}

		/// <summary>Height of the button row at the foot of the body.</summary>
		protected int ButtonRowHeight
		{
			get { return btnOK.Height + 8; }
		}
		#endregion

		#region Behaviour
		private void Close(bool confirmed)
		{
			CollapseView();
			if (confirmed)
			{
				OnConfirmed(EventArgs.Empty);
			}
			else
			{
				OnCancelled(EventArgs.Empty);
			}
		}

		private void PlaceButtons()
		{
			int y = Height - btnOK.Height - 6;
			btnCancel.Location = new Point(Width - btnCancel.Width - 6, y);
			btnOK.Location = new Point(btnCancel.Left - btnOK.Width - 6, y);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			PlaceButtons();
		}

		protected override void OnExpanded(EventArgs e)
		{
			PlaceButtons();
			btnOK.BringToFront();
			btnCancel.BringToFront();
			if (modalWhenExpanded && Parent != null)
			{
				foreach (Control sibling in Parent.Controls)
				{
					if (sibling != this && sibling.Enabled)
					{
						sibling.Enabled = false;
						disabledSiblings.Add(sibling);
					}
				}
			}
			base.OnExpanded(e);
		}

		protected override void OnCollapsed(EventArgs e)
		{
			foreach (Control sibling in disabledSiblings)
			{
				sibling.Enabled = true;
			}
			disabledSiblings.Clear();
			base.OnCollapsed(e);
		}

		protected virtual void OnConfirmed(EventArgs e)
		{
			if (Confirmed != null)
			{
				Confirmed(this, e);
			}
		}

		protected virtual void OnCancelled(EventArgs e)
		{
			if (Cancelled != null)
			{
				Cancelled(this, e);
			}
		}
		#endregion
	}
}
