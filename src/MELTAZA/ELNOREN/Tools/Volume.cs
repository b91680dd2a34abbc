/*
 * A fixed-size 104 x 48 tile showing a header label and a volume text on grey label backgrounds
 * over a stretched background image. Both texts are set from outside through write-only
 * properties, and the resize handler recomputes the label positions from the control's size.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// A control displaying a volume value with its header.
	/// </summary>
	public class Volume : System.Windows.Forms.UserControl
	{
		#region fields

		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label labelVolumeHeader;
		private System.Windows.Forms.Label labelVolume;

		private System.ComponentModel.Container components = null;

		#endregion

		#region constructor / destructor

		public Volume()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The picture box takes the control's own colour, while both labels get the lighter
			// SilverGray75.
			this.BackColor = OBColor.SilverGray50;

			pictureBox.BackColor = this.BackColor;
			labelVolume.BackColor = OBColor.SilverGray75;
			labelVolumeHeader.BackColor = OBColor.SilverGray75;

			// ensure that user cannot resize this control
			this.Size = new Size(104,48);
			labelVolume.Size = new Size(56,20);
			labelVolumeHeader.Size = new Size(56,20);

			labelVolume.Font = OBFont.Standard;
			labelVolumeHeader.Font = OBFont.Standard;
		}

		// Clean up any resources being used
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion 

		#region Sizes

		public string VolumeLabel
		{
			set { labelVolumeHeader.Text = value; }
		}

		public string VolumeSize
		{
			// The text is shown as given, with no formatting or validation; the designer
			// placeholder stays until this is set.
			set { labelVolume.Text = value; }
		}

		#endregion

		#region events

		private void Volume_Resize(object sender, System.EventArgs e)
		{
			// Centres each label in the current width, e.g. (104 - 56) / 2 = 24 at the default
			// size.
			labelVolume.Left = (this.Width - labelVolume.Width)/2;
			labelVolumeHeader.Left = (this.Width - labelVolumeHeader.Width)/2;

			labelVolume.Top = (this.Height - labelVolume.Height)/2;
			labelVolumeHeader.Top = (this.Height - labelVolumeHeader.Height)/2;
		}

		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Volume));
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.labelVolumeHeader = new System.Windows.Forms.Label();
			this.labelVolume = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox.Image")));
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(104, 48);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			// 
			// labelVolumeHeader
			// 
			this.labelVolumeHeader.BackColor = System.Drawing.Color.Transparent;
			this.labelVolumeHeader.Location = new System.Drawing.Point(23, 3);
			this.labelVolumeHeader.Name = "labelVolumeHeader";
			this.labelVolumeHeader.Size = new System.Drawing.Size(56, 20);
			this.labelVolumeHeader.TabIndex = 1;
			this.labelVolumeHeader.Text = "Volumen";
			this.labelVolumeHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelVolume
			// 
			this.labelVolume.BackColor = System.Drawing.Color.Transparent;
			this.labelVolume.ForeColor = System.Drawing.Color.White;
			this.labelVolume.Location = new System.Drawing.Point(23, 25);
			this.labelVolume.Name = "labelVolume";
			this.labelVolume.Size = new System.Drawing.Size(56, 20);
			this.labelVolume.TabIndex = 2;
			this.labelVolume.Text = "99999";
			this.labelVolume.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// Volume
			// 
			this.Controls.Add(this.labelVolume);
			this.Controls.Add(this.labelVolumeHeader);
			this.Controls.Add(this.pictureBox);
			this.Name = "Volume";
			this.Size = new System.Drawing.Size(104, 48);
			this.Resize += new System.EventHandler(this.Volume_Resize);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
