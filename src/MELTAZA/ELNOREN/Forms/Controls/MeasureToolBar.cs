/*
 * A one-button toolbar control that shows a picture box over a background image and switches its
 * picture between an "up" and a "down" image list to show hover and a toggled selection. The
 * picture box Tag gives the image index, and GetBox maps that index back to the box, so both image
 * lists need an image at that index. A click flips the selection flag and is passed on as a
 * MeasureToolBarClick event that wraps the original event args.
 */
namespace MELTAZA.ELNOREN.Forms.Controls
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;

	public class MeasureToolBar : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ImageList imageListUpImages;
		private System.Windows.Forms.ImageList imageListDownImages;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox MeasureToolBarMeasure;
		private System.Windows.Forms.PictureBox MeasureToolBarBackground;

		private bool measureSelected;
      
		[System.ComponentModel.Category("Action")]
		public event MeasureToolBarClickEventHandler MeasureToolBarClick;

		private enum pictureBoxes
		{
	           MeasureToolBarMeasure,
		}

		#region Init & Exit
		//Default constructor.
		public MeasureToolBar()
		{
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
			for(int i = 0; i < imageListUpImages.Images.Count; i++)
			{
				// measureSelected is still false at this point, so index 0 gets its up image.
				if (i == 0 && measureSelected)
				{
					GetBox(i).Image = imageListDownImages.Images[i];
				}
				else
				{
					GetBox(i).Image = imageListUpImages.Images[i];
				}
			}
			SetStyle (ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MeasureToolBar));
			this.MeasureToolBarBackground = new System.Windows.Forms.PictureBox();
			this.MeasureToolBarMeasure = new System.Windows.Forms.PictureBox();
			this.imageListUpImages = new System.Windows.Forms.ImageList(this.components);
			this.imageListDownImages = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// MeasureToolBarBackground
			// 
			this.MeasureToolBarBackground.BackColor = System.Drawing.Color.Transparent;
			this.MeasureToolBarBackground.Image = ((System.Drawing.Image)(resources.GetObject("MeasureToolBarBackground.Image")));
			this.MeasureToolBarBackground.Location = new System.Drawing.Point(0, 0);
			this.MeasureToolBarBackground.Name = "MeasureToolBarBackground";
			this.MeasureToolBarBackground.Size = new System.Drawing.Size(56, 40);
			this.MeasureToolBarBackground.TabIndex = 0;
			this.MeasureToolBarBackground.TabStop = false;
			// 
			// MeasureToolBarMeasure
			// 
			this.MeasureToolBarMeasure.Location = new System.Drawing.Point(6, 5);
			this.MeasureToolBarMeasure.Name = "MeasureToolBarMeasure";
			this.MeasureToolBarMeasure.Size = new System.Drawing.Size(39, 24);
			this.MeasureToolBarMeasure.TabIndex = 1;
			this.MeasureToolBarMeasure.TabStop = false;
			this.MeasureToolBarMeasure.Tag = "0";
			this.MeasureToolBarMeasure.Click += new System.EventHandler(this.MeasureToolBarButton_Click);
			this.MeasureToolBarMeasure.MouseEnter += new System.EventHandler(this.MeasureToolBarButton_MouseEnter);
			this.MeasureToolBarMeasure.DoubleClick += new System.EventHandler(this.MeasureToolBarButton_Click);
			this.MeasureToolBarMeasure.MouseLeave += new System.EventHandler(this.MeasureToolBarButton_MouseLeave);
			// 
			// imageListUpImages
			// 
			this.imageListUpImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListUpImages.ImageSize = new System.Drawing.Size(39, 24);
			this.imageListUpImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListUpImages.ImageStream")));
			this.imageListUpImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListDownImages
			// 
			this.imageListDownImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListDownImages.ImageSize = new System.Drawing.Size(39, 24);
			this.imageListDownImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDownImages.ImageStream")));
			this.imageListDownImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// MeasureToolBar
			// 
			this.Controls.Add(this.MeasureToolBarMeasure);
			this.Controls.Add(this.MeasureToolBarBackground);
			this.Name = "MeasureToolBar";
			this.Size = new System.Drawing.Size(56, 40);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Measure selection.
		/// </summary>
		public bool MeasureSelected
		{
			get {return measureSelected;}
			set
			{
				// The setter updates the picture right away, so the shown image matches the flag
				// without waiting for a mouse event.
				measureSelected = value;
				if (measureSelected)
				{
					GetBox(0).Image = imageListDownImages.Images[0];
				}
				else
				{
					GetBox(0).Image = imageListUpImages.Images[0];
				}
			}
		}

		#region Mouse controll
		private void MeasureToolBarButton_MouseEnter (object sender, System.EventArgs e)
		{
			PictureBox pictureBox = (PictureBox)sender;
			int i = Convert.ToInt32(pictureBox.Tag);
			// Hovering shows the down image whether or not the button is selected.
			pictureBox.Image = imageListDownImages.Images[i];
		}

		private void MeasureToolBarButton_MouseLeave (object sender, System.EventArgs e)
		{
			PictureBox pictureBox = (PictureBox)sender;
			int i = Convert.ToInt32(pictureBox.Tag);
			// While selected, the down image is kept on leave, so a selected button stays pressed.
			if (!measureSelected) pictureBox.Image = imageListUpImages.Images[i];
		}

		private void MeasureToolBarButton_Click (object sender, System.EventArgs e)
		{
			PictureBox pictureBox = (PictureBox)sender;
			int i = Convert.ToInt32(pictureBox.Tag);
			if (i == 0)
			{
				// Only the box tagged 0 toggles the flag. DoubleClick goes to this same handler,
				// so it also toggles and raises the event.
				measureSelected = !measureSelected;
			}
         
			MeasureToolBarClickEventArgs newEventArgs = new MeasureToolBarClickEventArgs(e);
			// The flag has already flipped, so handlers that read MeasureSelected see the new
			// state.
			OnMeasureToolBarClick(this, newEventArgs);
		}

		protected virtual void OnMeasureToolBarClick(object sender, MeasureToolBarClickEventArgs e)
		{
			if(MeasureToolBarClick != null) // If there is any odject in the list
				MeasureToolBarClick(this, e); // Notify everybody
		} 
		#endregion

		#region Help functions
		private PictureBox GetBox (int number)
		{
			pictureBoxes boxNumber = (pictureBoxes)number;
			// Any index other than 0 falls to the default case and returns null.
			switch (boxNumber)
			{
				case pictureBoxes.MeasureToolBarMeasure : 
					return MeasureToolBarMeasure;
				default :
					return null;
			}
		} 
		#endregion
	}

	# region event handlers
	public class MeasureToolBarClickEventArgs : System.EventArgs
	{
		private EventArgs e;

		public MeasureToolBarClickEventArgs (EventArgs e)
		{
			this.e = e;
		}
	}

	public delegate void MeasureToolBarClickEventHandler(object sender, MeasureToolBarClickEventArgs e);
	# endregion
}
