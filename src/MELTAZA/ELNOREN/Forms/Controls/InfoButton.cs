using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A picture button that opens a help topic when clicked. It shows GreyedImage while
	/// disabled and brightens its image by Shininess percent while the mouse is over it.
	/// </summary>
	public class InfoButton : Button
	{
		#region Fields
		private Image greyedImage;
		private int shininess;
		private bool mouseOver;
		#endregion

		#region Properties
		/// <summary>The help file opened on a click; null for none.</summary>
		public string BaseHelpFileName { get; set; }

		/// <summary>The topic in the help file.</summary>
		public string HelpTopic { get; set; }

		/// <summary>The image shown while the button is disabled.</summary>
		public Image GreyedImage
		{
			get { return greyedImage; }
			set { greyedImage = value; Invalidate(); }
		}

		/// <summary>How much, in percent, the image brightens under the mouse.</summary>
		public int Shininess
		{
			get { return shininess; }
			set { shininess = Math.Max(0, Math.Min(100, value)); }
		}
		#endregion

		#region Behaviour
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (!string.IsNullOrEmpty(BaseHelpFileName))
			{
				if (string.IsNullOrEmpty(HelpTopic))
				{
					Help.ShowHelp(this, BaseHelpFileName);
				}
				else
				{
					Help.ShowHelp(this, BaseHelpFileName, HelpNavigator.Topic, HelpTopic);
				}
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			mouseOver = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			mouseOver = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (!Enabled && greyedImage != null)
			{
				e.Graphics.Clear(BackColor);
				DrawCentred(e.Graphics, greyedImage, null);
				return;
			}
			if (mouseOver && shininess > 0 && Image != null)
			{
				e.Graphics.Clear(BackColor);
				float lift = shininess / 200f;
				using (ImageAttributes brighter = new ImageAttributes())
				{
					brighter.SetColorMatrix(new ColorMatrix(new float[][]
					{
						new float[] { 1, 0, 0, 0, 0 },
						new float[] { 0, 1, 0, 0, 0 },
						new float[] { 0, 0, 1, 0, 0 },
						new float[] { 0, 0, 0, 1, 0 },
						new float[] { lift, lift, lift, 0, 1 }
					}));
					DrawCentred(e.Graphics, Image, brighter);
				}
				return;
			}
			base.OnPaint(e);
		}

		private void DrawCentred(Graphics g, Image image, ImageAttributes attributes)
		{
			Rectangle r = new Rectangle((Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);
			g.DrawImage(image, r, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
		}
		#endregion
	}
}
