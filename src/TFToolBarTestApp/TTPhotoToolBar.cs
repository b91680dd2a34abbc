/*
 * Builds a toolbar that loads its up, down and disabled button image strips from embedded
 * resources, then shows the down image on the button whose index equals mode and the up image on
 * every other button.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using MELTAZA.ELNOREN.Forms.Controls;

namespace TFToolBarTestApp
{
	using System.ComponentModel;
	public class TTPhotoToolBar : ViewToolBarBase
	{
		private IContainer components;

		#region Public Methods: Constructors

		public TTPhotoToolBar()
		{
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();
            i=0;
            // Runs once per up image, so each button index below that count gets an image, and
            // only the one matching mode appears pressed.
            while(i<imageListUpImages.Images.Count)
            {
                if(i==mode)
                {
                    GetBox(i).Image=this.imageListDownImages.Images[i];
                }
                else
                {
                    GetBox(i).Image=this.imageListUpImages.Images[i]; 
                }
                i++;
            }
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		#endregion

		#region Protected Methods: Dispose(bool)


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
		    // Only a disposing call releases the component container, while base cleanup runs
		    // either way.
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

		#region Private Methods: InitializeComponent()


		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(TTPhotoToolBar));
			this.SuspendLayout();
			// 
			// imageListUpImages
			// 
			this.imageListUpImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListUpImages.ImageStream")));
			// 
			// imageListDownImages
			// 
			this.imageListDownImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDownImages.ImageStream")));
			// 
			// imageListDisabledImages
			// 
			this.imageListDisabledImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDisabledImages.ImageStream")));
			// 
			// ViewToolBarRotate
			// 
			this.ViewToolBarRotate.Name = "ViewToolBarRotate";
			// 
			// ViewToolBarSelect
			// 
			this.ViewToolBarSelect.Name = "ViewToolBarSelect";
			// 
			// ViewToolBarBackground
			// 
			this.ViewToolBarBackground.Name = "ViewToolBarBackground";
			// 
			// ViewToolBarDrag
			// 
			this.ViewToolBarDrag.Name = "ViewToolBarDrag";
			// 
			// ViewToolBarZoomIn
			// 
			this.ViewToolBarZoomIn.Name = "ViewToolBarZoomIn";
			// 
			// ViewToolBarZoomOut
			// 
			this.ViewToolBarZoomOut.Name = "ViewToolBarZoomOut";
			// 
			// ViewToolBarZoomFit
			// 
			this.ViewToolBarZoomFit.Name = "ViewToolBarZoomFit";
			// 
			// TTPhotoToolBar
			// 
			this.Name = "TTPhotoToolBar";
			this.ResumeLayout(false);

		}

		#endregion

	}
}
