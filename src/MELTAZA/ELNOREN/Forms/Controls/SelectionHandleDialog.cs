using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A selection handle with OK and Cancel buttons at the foot of its body. Either button
	/// collapses the handle and raises Confirmed or Cancelled. When ModalWhenExpanded is set, the
	/// handle comes to the front while it is expanded, on its form where its parent cannot hold
	/// it whole, and the other controls of its parent are disabled.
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
		private Control homeParent;
		private Point homeLocation;
		private int homeIndex;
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
				FloatOnForm();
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

		/// <summary>
		/// When its parent cannot hold the handle whole, it is moved onto its form at the same
		/// place on screen, kept within the form and in front, until it collapses.
		/// </summary>
		private void FloatOnForm()
		{
			Form form = FindForm();
			if (form != null && Parent != form && !Parent.ClientRectangle.Contains(Bounds))
			{
				homeParent = Parent;
				homeLocation = Location;
				homeIndex = homeParent.Controls.GetChildIndex(this);
				Point onForm = form.PointToClient(homeParent.PointToScreen(Location));
				Parent = form;
				Location = new Point(Math.Max(0, Math.Min(onForm.X, form.ClientSize.Width - Width)), Math.Max(0, Math.Min(onForm.Y, form.ClientSize.Height - Height)));
				BringToFront();
			}
		}

		protected override void OnCollapsed(EventArgs e)
		{
			foreach (Control sibling in disabledSiblings)
			{
				sibling.Enabled = true;
			}
			disabledSiblings.Clear();
			if (homeParent != null)
			{
				Parent = homeParent;
				homeParent.Controls.SetChildIndex(this, homeIndex);
				Location = homeLocation;
				homeParent = null;
			}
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
