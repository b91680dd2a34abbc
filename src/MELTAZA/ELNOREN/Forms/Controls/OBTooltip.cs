using System;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A titled tooltip, with an optional image above its text, that shows when the mouse rests
	/// on its control or when ShowTooltip is called. ShowOnceOnly removes it from the control
	/// after it has been shown once.
	/// </summary>
	public class OBTooltip
	{
		#region Fields
		private const int ShowDuration = 10000;
		private readonly Control target;
		private readonly string text;
		private readonly Image image;
		private readonly ToolTip tooltip;
		private bool showOnceOnly;
		#endregion

		#region Construction
		public OBTooltip(Control target, string title, string text)
			: this(target, title, text, null)
		{
		}

		public OBTooltip(Control target, string title, string text, Image image)
		{
			this.target = target;
			this.text = text ?? "";
			this.image = image;
			tooltip = new ToolTip();
			tooltip.ToolTipTitle = title ?? "";
			tooltip.AutoPopDelay = ShowDuration;
			if (image != null)
			{
				tooltip.OwnerDraw = true;
				tooltip.Popup += Tooltip_Popup;
				tooltip.Draw += Tooltip_Draw;
			}
			tooltip.Popup += delegate
			{
				if (showOnceOnly)
				{
					tooltip.SetToolTip(this.target, "");
				}
			};
			tooltip.SetToolTip(target, this.text);
		}
		#endregion

		#region Properties
		/// <summary>Milliseconds the mouse rests on the control before the tooltip shows.</summary>
		public int Delay
		{
			get { return tooltip.InitialDelay; }
			set { tooltip.InitialDelay = value; }
		}

		/// <summary>Whether the tooltip is shown only the first time.</summary>
		public bool ShowOnceOnly
		{
			get { return showOnceOnly; }
			set { showOnceOnly = value; }
		}
		#endregion

		#region Methods
		/// <summary>Shows the tooltip now, below its control.</summary>
		public void ShowTooltip()
		{
			if (target == null || target.IsDisposed)
			{
				return;
			}
			tooltip.Show(text, target, 0, target.Height, ShowDuration);
			if (showOnceOnly)
			{
				tooltip.SetToolTip(target, "");
			}
		}
		#endregion

		#region Drawing
		private void Tooltip_Popup(object sender, PopupEventArgs e)
		{
			Size textSize = TextRenderer.MeasureText(tooltip.ToolTipTitle + Environment.NewLine + text, SystemFonts.DefaultFont);
			e.ToolTipSize = new Size(Math.Max(textSize.Width, image.Width) + 8, textSize.Height + image.Height + 12);
		}

		private void Tooltip_Draw(object sender, DrawToolTipEventArgs e)
		{
			e.DrawBackground();
			e.DrawBorder();
			e.Graphics.DrawImage(image, 4, 4, image.Width, image.Height);
			Rectangle textArea = new Rectangle(4, image.Height + 8, e.Bounds.Width - 8, e.Bounds.Height - image.Height - 8);
			TextRenderer.DrawText(e.Graphics, tooltip.ToolTipTitle + Environment.NewLine + e.ToolTipText, SystemFonts.DefaultFont, textArea, SystemColors.InfoText, TextFormatFlags.WordBreak);
		}
		#endregion
	}
}
