using System;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A label that shrinks its font, down to MinFontSize, until its text fits the label.
	/// </summary>
	public class OBLabel : Label
	{
		#region Fields
		private float minFontSize = 7F;
		/// <summary>The font the label was given; the fitted font is never smaller than MinFontSize.</summary>
		private Font givenFont;
		private bool fitting;
		#endregion

		public OBLabel()
		{
		}

		/// <summary>The smallest font size, in points, the label shrinks its text to.</summary>
		public float MinFontSize
		{
			get { return minFontSize; }
			set
			{
				minFontSize = value;
				FitFont();
			}
		}

		#region Fitting
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			FitFont();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			FitFont();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			if (!fitting)
			{
				givenFont = Font;
				FitFont();
			}
		}

		/// <summary>
		/// Shows the text in the largest size, from the given font's down to MinFontSize, in which
		/// it fits the label.
		/// </summary>
		private void FitFont()
		{
			if (fitting || Width <= 0 || Height <= 0 || String.IsNullOrEmpty(Text))
				return;
			Font start = givenFont ?? Font;
			Font candidate = start;
			float size = start.Size;
			while (size > minFontSize && !Fits(candidate))
			{
				size = Math.Max(minFontSize, size - 0.5F);
				candidate = new Font(start.FontFamily, size, start.Style);
			}
			if (candidate.Equals(Font))
				return;
			fitting = true;
			try
			{
				Font = candidate;
			}
			finally
			{
				fitting = false;
			}
		}

		private bool Fits(Font font)
		{
			Size needed = TextRenderer.MeasureText(Text, font, new Size(Width, Int32.MaxValue), TextFormatFlags.WordBreak);
			return needed.Width <= Width && needed.Height <= Height;
		}
		#endregion
	}
}
