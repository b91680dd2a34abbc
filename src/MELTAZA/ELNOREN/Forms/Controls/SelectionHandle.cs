using System;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A panel with a header that collapses it to the header alone and expands it again to
	/// ExpandedWidth by ExpandedHeight. The header shows HeaderIcon, HeaderText, an expansion
	/// arrow and a close cross; the body holds pnlControlContainer and any other controls.
	/// </summary>
	public class SelectionHandle : OBBorderedControl
	{
		#region Fields
		private const int GlyphSize = 12;
		/// <summary>The panel the handle's contents are placed in.</summary>
		protected Panel pnlControlContainer;
		private string headerText = "";
		private int headerHeight = 24;
		private Image headerIcon;
		private bool drawCloseCross;
		private bool drawExpansionArrow = true;
		private bool allowExpandCollapse = true;
		private bool autoFitHeaderText;
		private int expandDuration;
		private int expandedHeight;
		private int expandedWidth;
		private bool isExpanded = true;
		private Size collapsedSize;
		private Color collapsedHeaderBackColor = SystemColors.ControlDark;
		private Color collapsedHeaderForeColor = SystemColors.ControlText;
		private Color expandedHeaderBackColor = SystemColors.ActiveCaption;
		private Color expandedHeaderForeColor = SystemColors.ActiveCaptionText;
		private Color expandedBackColor = Color.Empty;
		private Color expandedForeColor = Color.Empty;
		private Color collapsedBorderColor = Color.Empty;
		private Color expandedBorderColor = Color.Empty;
		private Timer expandTimer;
		private int animationTarget;
		#endregion

		#region Events
		/// <summary>Raised when the close cross is clicked and the handle hidden.</summary>
		public event EventHandler Closed;
		/// <summary>Raised when the handle has expanded.</summary>
		public event EventHandler Expanded;
		/// <summary>Raised when the handle has collapsed.</summary>
		public event EventHandler Collapsed;
		#endregion

		#region Construction
		public SelectionHandle()
		{
			pnlControlContainer = new Panel();
			pnlControlContainer.Name = "pnlControlContainer";
			pnlControlContainer.BackColor = Color.Transparent;
			pnlControlContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			FitControlContainer();
			Controls.Add(pnlControlContainer);
			collapsedSize = new Size(Width, headerHeight);
		}

		/// <summary>
		/// Fits the container panel to the body, behind the controls placed on the handle itself,
		/// as the expanded handle is made: Mono takes the panel's size as it is when the layout of
		/// a handle resized in code resumes, so the panel would keep the handle's first size.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (isExpanded)
			{
				FitControlContainer();
				pnlControlContainer.SendToBack();
			}
		}

		/// <summary>Sets the container panel to the handle's body.</summary>
		private void FitControlContainer()
		{
			pnlControlContainer.SetBounds(4, headerHeight, Math.Max(1, Width - 8), Math.Max(1, Height - headerHeight - 4));
		}
		#endregion

		#region Properties
		public string HeaderText
		{
			get { return headerText; }
			set { headerText = value ?? ""; Invalidate(); }
		}

		/// <summary>Height of the header, and of the handle when collapsed.</summary>
		public int HeaderHeight
		{
			get { return headerHeight; }
			set
			{
				headerHeight = Math.Max(0, value);
				if (!isExpanded)
				{
					Height = headerHeight;
				}
				Invalidate();
			}
		}

		/// <summary>Image drawn at the left of the header.</summary>
		public Image HeaderIcon
		{
			get { return headerIcon; }
			set { headerIcon = value; Invalidate(); }
		}

		/// <summary>Whether the header has a cross that closes (hides) the handle.</summary>
		public bool DrawCloseCross
		{
			get { return drawCloseCross; }
			set { drawCloseCross = value; Invalidate(); }
		}

		/// <summary>Whether the header shows an arrow for its state.</summary>
		public bool DrawExpansionArrow
		{
			get { return drawExpansionArrow; }
			set { drawExpansionArrow = value; Invalidate(); }
		}

		/// <summary>Whether a click on the header expands and collapses the handle.</summary>
		public bool AllowExpandCollapse
		{
			get { return allowExpandCollapse; }
			set { allowExpandCollapse = value; }
		}

		/// <summary>Whether the header text is drawn smaller when it does not fit the header.</summary>
		public bool AutoFitHeaderText
		{
			get { return autoFitHeaderText; }
			set { autoFitHeaderText = value; Invalidate(); }
		}

		/// <summary>Milliseconds the expansion takes; 0 for at once.</summary>
		public int ExpandDuration
		{
			get { return expandDuration; }
			set { expandDuration = Math.Max(0, value); }
		}

		/// <summary>Height when expanded; 0 keeps the height the handle was given.</summary>
		public int ExpandedHeight
		{
			get { return expandedHeight; }
			set
			{
				expandedHeight = Math.Max(0, value);
				if (isExpanded && expandedHeight > 0 && !DesignMode)
				{
					Height = expandedHeight;
				}
			}
		}

		/// <summary>Width when expanded; 0 keeps the width the handle was given.</summary>
		public int ExpandedWidth
		{
			get { return expandedWidth; }
			set
			{
				expandedWidth = Math.Max(0, value);
				if (isExpanded && expandedWidth > 0)
				{
					Width = expandedWidth;
				}
			}
		}

		/// <summary>Whether the handle is expanded; setting it expands or collapses the handle.</summary>
		public bool IsExpanded
		{
			get { return isExpanded; }
			set
			{
				if (value)
				{
					ExpandView();
				}
				else
				{
					CollapseView();
				}
			}
		}

		public Color CollapsedHeaderBackColor
		{
			get { return collapsedHeaderBackColor; }
			set { collapsedHeaderBackColor = value; Invalidate(); }
		}

		public Color CollapsedHeaderForeColor
		{
			get { return collapsedHeaderForeColor; }
			set { collapsedHeaderForeColor = value; Invalidate(); }
		}

		public Color ExpandedHeaderBackColor
		{
			get { return expandedHeaderBackColor; }
			set { expandedHeaderBackColor = value; Invalidate(); }
		}

		public Color ExpandedHeaderForeColor
		{
			get { return expandedHeaderForeColor; }
			set { expandedHeaderForeColor = value; Invalidate(); }
		}

		/// <summary>Background of the body when expanded; empty for BackColor.</summary>
		public Color ExpandedBackColor
		{
			get { return expandedBackColor; }
			set { expandedBackColor = value; Invalidate(); }
		}

		/// <summary>Text colour of the body when expanded; empty for ForeColor.</summary>
		public Color ExpandedForeColor
		{
			get { return expandedForeColor; }
			set
			{
				expandedForeColor = value;
				if (isExpanded && !value.IsEmpty)
				{
					pnlControlContainer.ForeColor = value;
				}
			}
		}

		/// <summary>Border colour when collapsed; empty for BorderColor.</summary>
		public Color CollapsedBorderColor
		{
			get { return collapsedBorderColor; }
			set { collapsedBorderColor = value; Invalidate(); }
		}

		/// <summary>Border colour when expanded; empty for BorderColor.</summary>
		public Color ExpandedBorderColor
		{
			get { return expandedBorderColor; }
			set { expandedBorderColor = value; Invalidate(); }
		}

		protected override Color CurrentBorderColor
		{
			get
			{
				Color stateColor = isExpanded ? expandedBorderColor : collapsedBorderColor;
				return stateColor.IsEmpty ? base.CurrentBorderColor : stateColor;
			}
		}

		/// <summary>The header's area.</summary>
		protected Rectangle HeaderRectangle
		{
			get { return new Rectangle(0, 0, Width, Math.Min(headerHeight, Height)); }
		}
		#endregion

		#region Methods
		/// <summary>Puts a control in the handle's container panel.</summary>
		public void AddControl(Control control)
		{
			pnlControlContainer.Controls.Add(control);
		}

		/// <summary>Shows the handle and expands it.</summary>
		public void OpenView()
		{
			Visible = true;
			ExpandView();
		}

		/// <summary>Expands the handle to its expanded size and raises Expanded.</summary>
		public void ExpandView()
		{
			if (isExpanded)
			{
				return;
			}
			collapsedSize = Size;
			isExpanded = true;
			if (expandedWidth > 0)
			{
				Width = expandedWidth;
			}
			int target = expandedHeight > 0 ? expandedHeight : Math.Max(Height, headerHeight);
			if (expandDuration > 0 && IsHandleCreated)
			{
				Animate(target);
			}
			else
			{
				Height = target;
			}
			SetBodyVisible(true);
			// The container panel stays behind the controls placed on the handle itself, and the
			// expanded handle in front of its neighbours.
			pnlControlContainer.SendToBack();
			BringToFront();
			Invalidate();
			OnExpanded(EventArgs.Empty);
		}

		/// <summary>Collapses the handle to its header and raises Collapsed.</summary>
		public void CollapseView()
		{
			if (!isExpanded)
			{
				return;
			}
			if (expandTimer != null)
			{
				expandTimer.Stop();
			}
			isExpanded = false;
			SetBodyVisible(false);
			if (expandedWidth > 0 && collapsedSize.Width > 0)
			{
				Width = collapsedSize.Width;
			}
			Height = headerHeight;
			Invalidate();
			OnCollapsed(EventArgs.Empty);
		}

		private void SetBodyVisible(bool visible)
		{
			foreach (Control control in Controls)
			{
				if (control.Top >= headerHeight || control == pnlControlContainer)
				{
					control.Visible = visible;
				}
			}
		}

		/// <summary>Grows the height to the target in steps over ExpandDuration.</summary>
		private void Animate(int target)
		{
			animationTarget = target;
			if (expandTimer == null)
			{
				expandTimer = new Timer();
				expandTimer.Interval = 15;
				expandTimer.Tick += delegate
				{
					int step = Math.Max(1, (animationTarget - headerHeight) * expandTimer.Interval / Math.Max(1, expandDuration));
					Height = Math.Min(animationTarget, Height + step);
					if (Height >= animationTarget)
					{
						expandTimer.Stop();
					}
				};
			}
			expandTimer.Start();
		}
		#endregion

		#region Drawing and mouse
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			if (isExpanded && !expandedBackColor.IsEmpty)
			{
				using (Brush body = new SolidBrush(expandedBackColor))
				{
					g.FillRectangle(body, ClientRectangle);
				}
			}
			Rectangle header = HeaderRectangle;
			using (Brush back = new SolidBrush(isExpanded ? expandedHeaderBackColor : collapsedHeaderBackColor))
			{
				g.FillRectangle(back, header);
			}
			Color fore = isExpanded ? expandedHeaderForeColor : collapsedHeaderForeColor;
			int left = 4;
			if (headerIcon != null)
			{
				int iconHeight = Math.Min(headerIcon.Height, Math.Max(1, header.Height - 4));
				g.DrawImage(headerIcon, left, (header.Height - iconHeight) / 2, iconHeight * headerIcon.Width / Math.Max(1, headerIcon.Height), iconHeight);
				left += iconHeight + 4;
			}
			int right = header.Width - 4;
			using (Pen pen = new Pen(fore, 2))
			{
				int cy = header.Height / 2;
				if (drawCloseCross)
				{
					int cx = right - GlyphSize / 2;
					g.DrawLine(pen, cx - 4, cy - 4, cx + 4, cy + 4);
					g.DrawLine(pen, cx - 4, cy + 4, cx + 4, cy - 4);
					right -= GlyphSize + 4;
				}
				if (drawExpansionArrow)
				{
					int cx = right - GlyphSize / 2;
					if (isExpanded)
					{
						g.DrawLines(pen, new Point[] { new Point(cx - 4, cy + 2), new Point(cx, cy - 2), new Point(cx + 4, cy + 2) });
					}
					else
					{
						g.DrawLines(pen, new Point[] { new Point(cx - 4, cy - 2), new Point(cx, cy + 2), new Point(cx + 4, cy - 2) });
					}
					right -= GlyphSize + 4;
				}
			}
			Rectangle textArea = new Rectangle(left, 0, Math.Max(1, right - left), header.Height);
			Font font = Font;
			bool disposeFont = false;
			if (autoFitHeaderText)
			{
				float size = font.Size;
				while (size > 6 && TextRenderer.MeasureText(headerText, font).Width > textArea.Width)
				{
					if (disposeFont)
					{
						font.Dispose();
					}
					size -= 0.5f;
					font = new Font(Font.FontFamily, size, Font.Style);
					disposeFont = true;
				}
			}
			TextRenderer.DrawText(g, headerText, font, textArea, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.WordBreak);
			if (disposeFont)
			{
				font.Dispose();
			}
			base.OnPaint(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Y >= headerHeight)
			{
				return;
			}
			if (drawCloseCross && e.X >= Width - 4 - GlyphSize - 2)
			{
				Visible = false;
				OnClosed(EventArgs.Empty);
			}
			else if (allowExpandCollapse)
			{
				IsExpanded = !isExpanded;
			}
		}

		protected virtual void OnClosed(EventArgs e)
		{
			if (Closed != null)
			{
				Closed(this, e);
			}
		}

		protected virtual void OnExpanded(EventArgs e)
		{
			if (Expanded != null)
			{
				Expanded(this, e);
			}
		}

		protected virtual void OnCollapsed(EventArgs e)
		{
			if (Collapsed != null)
			{
				Collapsed(this, e);
			}
		}
		#endregion
	}
}
