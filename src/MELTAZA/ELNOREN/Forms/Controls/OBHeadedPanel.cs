using System;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A panel with a coloured header bar that shows HeaderText. The contents lie below the header;
	/// a separator bar may be drawn on the right edge, and with AllowResize the user may drag that
	/// edge to widen or narrow the panel.
	/// </summary>
	public class OBHeadedPanel : Panel
	{
		#region Fields
		private const int SeparatorWidth = 4;
		private string headerText = String.Empty;
		private Color headerBackColor = OBColor.HeaderPanelBack;
		private Color headerTextColor = OBColor.HeaderPanelFore;
		private bool allowResize = true;
		private bool showSeparatorBar = true;
		private bool resizing;
		private int resizeStartX;
		private int resizeStartWidth;
		#endregion

		#region Events
		/// <summary>Raised when the contents scroll.</summary>
		public new event OBScrollEventHandler Scroll;
		#endregion

		public OBHeadedPanel()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			ApplyPadding();
		}

		#region Properties
		/// <summary>The text of the header bar.</summary>
		public string HeaderText
		{
			get { return headerText; }
			set { headerText = value ?? String.Empty; Invalidate(); }
		}

		public Color HeaderBackColor
		{
			get { return headerBackColor; }
			set { headerBackColor = value; Invalidate(); }
		}

		public Color HeaderTextColor
		{
			get { return headerTextColor; }
			set { headerTextColor = value; Invalidate(); }
		}

		/// <summary>Whether the user may drag the right edge to resize the panel.</summary>
		public bool AllowResize
		{
			get { return allowResize; }
			set { allowResize = value; }
		}

		/// <summary>Whether a separator bar is drawn on the right edge.</summary>
		public bool ShowSeparatorBar
		{
			get { return showSeparatorBar; }
			set { showSeparatorBar = value; ApplyPadding(); Invalidate(); }
		}

		/// <summary>The height of the header bar.</summary>
		private int HeaderHeight
		{
			get { return OBFont.HandleStandard.Height + 6; }
		}
		#endregion

		#region Layout and painting
		private void ApplyPadding()
		{
			Padding = new Padding(0, HeaderHeight, showSeparatorBar ? SeparatorWidth : 0, 0);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle header = new Rectangle(0, 0, ClientSize.Width, HeaderHeight);
			using (Brush back = new SolidBrush(headerBackColor))
				e.Graphics.FillRectangle(back, header);
			Rectangle textArea = new Rectangle(4, 0, Math.Max(0, header.Width - 8), header.Height);
			TextRenderer.DrawText(e.Graphics, headerText, OBFont.HandleStandard, textArea, headerTextColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			if (showSeparatorBar)
			{
				Rectangle bar = new Rectangle(ClientSize.Width - SeparatorWidth, HeaderHeight, SeparatorWidth, Math.Max(0, ClientSize.Height - HeaderHeight));
				ControlPaint.DrawBorder3D(e.Graphics, bar, Border3DStyle.Raised);
			}
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			// The header is painted at the top of the visible area, so it is redrawn after a scroll.
			Invalidate();
			if (Scroll != null)
				Scroll(this, new OBScrollEventArgs(se));
		}
		#endregion

		#region Resizing
		private bool OnSeparator(Point location)
		{
			return allowResize && showSeparatorBar && location.X >= ClientSize.Width - SeparatorWidth && location.Y >= HeaderHeight;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && OnSeparator(e.Location))
			{
				resizing = true;
				resizeStartX = PointToScreen(e.Location).X;
				resizeStartWidth = Width;
				Capture = true;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (resizing)
				Width = Math.Max(SeparatorWidth * 2, resizeStartWidth + PointToScreen(e.Location).X - resizeStartX);
			else
				Cursor = OnSeparator(e.Location) ? Cursors.VSplit : Cursors.Default;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (resizing)
			{
				resizing = false;
				Capture = false;
			}
		}
		#endregion
	}
}
