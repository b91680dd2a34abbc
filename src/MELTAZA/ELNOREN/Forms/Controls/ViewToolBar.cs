/*
 * Runs a strip of six picture-box buttons drawn over a background image: three mode buttons
 * (select, rotate, drag) and three zoom buttons. Each button's Tag is cast to ViewToolBarButton,
 * and GetBox and GetImageList map that value to its box and image list. In each image list, index
 * 0 is the normal image, index 1 the highlighted one (current mode or hover) and index 2 the
 * disabled one. The Mode and WhichApplication setters and the click handler all move the highlight
 * between boxes and keep the mode field in step with what is drawn. Every click is reported
 * through ButtonClick, whether or not the mode changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Tool bar holding the view mode and zoom buttons.
	/// </summary>
	public class ViewToolBar : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components=null;

		/// <summary>
		/// The photo configurations (TTPhotoToolBar, TRPhotoToolBar) swap the rotate button's image
		/// list and change which buttons may become the mode.
		/// </summary>
		private ViewToolBarApplicationType whichApplication=ViewToolBarApplicationType.TFViewToolBar;
		/// <summary>
		/// Only one box shows image 1 as the current mode; every setter unhighlights the old box
		/// before it changes this field.
		/// </summary>
		private ViewToolBarButton mode=ViewToolBarButton.ViewToolBarSelect;
		private System.Windows.Forms.PictureBox ViewToolBarRotate;
		private System.Windows.Forms.PictureBox ViewToolBarSelect;
		private System.Windows.Forms.PictureBox ViewToolBarBackground;
		private System.Windows.Forms.PictureBox ViewToolBarDrag;
		private System.Windows.Forms.PictureBox ViewToolBarZoomIn;
		private System.Windows.Forms.PictureBox ViewToolBarZoomOut;
		private System.Windows.Forms.PictureBox ViewToolBarZoomFit;
		private System.Windows.Forms.ImageList imageListSelect;
		private System.Windows.Forms.ImageList imageListRotate;
		private System.Windows.Forms.ImageList imageListPhotoRotate;
		private System.Windows.Forms.ImageList imageListZoomIn;
		private System.Windows.Forms.ImageList imageListZoomOut;
		private System.Windows.Forms.ImageList imageListZoomFit;
		private System.Windows.Forms.ImageList imageListDrag;
		/// <summary>
		/// Instance field used as the constructor's loop counter.
		/// </summary>
		int i=0;
		/// <summary>
		/// Specifies the button clicked event publicly.
		/// </summary>
		[Category("Action")]
		public event MELTAZA.ELNOREN.Forms.Controls.ButtonClickEventHandler ButtonClick;
		/// <summary>
		/// Must match the number of cases in GetBox and GetImageList, because any other value makes
		/// them return null and the constructor would throw.
		/// </summary>
		private int numberOfBoxes=6; // 6 is the number of buttons on the view tool bar.

		public ViewToolBar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Gives every box its first image: image 1 for the starting mode (Select) and image 0
			// for the rest.
			i = 0;
			while (i < numberOfBoxes)
			{
				// This cast relies on enum values 0 to 5 matching the Tag values set in
				// InitializeComponent.
				ViewToolBarButton num_as_enum = (ViewToolBarButton) i;
				if (num_as_enum == mode)
				{
					//This is the default button.
					GetBox(num_as_enum).Image = GetImageList(num_as_enum).Images[1];
				}//if
				else
				{
					//This is not the default button.
					GetBox(num_as_enum).Image = GetImageList(num_as_enum).Images[0];
				}//else
				i+=1;
			}//while

            // needed for a transparent background!
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The image lists were created with components as their container, so disposing it
			// disposes them as well.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ViewToolBar));
			this.ViewToolBarRotate = new System.Windows.Forms.PictureBox();
			this.ViewToolBarSelect = new System.Windows.Forms.PictureBox();
			this.ViewToolBarBackground = new System.Windows.Forms.PictureBox();
			this.ViewToolBarDrag = new System.Windows.Forms.PictureBox();
			this.ViewToolBarZoomIn = new System.Windows.Forms.PictureBox();
			this.ViewToolBarZoomOut = new System.Windows.Forms.PictureBox();
			this.ViewToolBarZoomFit = new System.Windows.Forms.PictureBox();
			this.imageListSelect = new System.Windows.Forms.ImageList(this.components);
			this.imageListRotate = new System.Windows.Forms.ImageList(this.components);
			this.imageListPhotoRotate = new System.Windows.Forms.ImageList(this.components);
			this.imageListZoomIn = new System.Windows.Forms.ImageList(this.components);
			this.imageListZoomOut = new System.Windows.Forms.ImageList(this.components);
			this.imageListZoomFit = new System.Windows.Forms.ImageList(this.components);
			this.imageListDrag = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// ViewToolBarRotate
			// 
			this.ViewToolBarRotate.Location = new System.Drawing.Point(30, 5);
			this.ViewToolBarRotate.Name = "ViewToolBarRotate";
			this.ViewToolBarRotate.Size = new System.Drawing.Size(24, 25);
			this.ViewToolBarRotate.TabIndex = 6;
			this.ViewToolBarRotate.TabStop = false;
			this.ViewToolBarRotate.Tag = "1";
			this.ViewToolBarRotate.Click += new System.EventHandler(this.ViewToolBarButton_Click);
			this.ViewToolBarRotate.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
			this.ViewToolBarRotate.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
			// 
			// ViewToolBarSelect
			// 
			this.ViewToolBarSelect.Location = new System.Drawing.Point(6, 5);
			this.ViewToolBarSelect.Name = "ViewToolBarSelect";
			this.ViewToolBarSelect.Size = new System.Drawing.Size(24, 25);
			this.ViewToolBarSelect.TabIndex = 7;
			this.ViewToolBarSelect.TabStop = false;
			this.ViewToolBarSelect.Tag = "0";
			this.ViewToolBarSelect.Click += new System.EventHandler(this.ViewToolBarButton_Click);
			this.ViewToolBarSelect.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
			this.ViewToolBarSelect.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
			// 
			// ViewToolBarBackground
			// 
			this.ViewToolBarBackground.BackColor = System.Drawing.Color.Transparent;
			this.ViewToolBarBackground.Image = ((System.Drawing.Image)(resources.GetObject("ViewToolBarBackground.Image")));
			this.ViewToolBarBackground.Location = new System.Drawing.Point(0, 0);
			this.ViewToolBarBackground.Name = "ViewToolBarBackground";
			this.ViewToolBarBackground.Size = new System.Drawing.Size(168, 40);
			this.ViewToolBarBackground.TabIndex = 2;
			this.ViewToolBarBackground.TabStop = false;
			// 
			// ViewToolBarDrag
			// 
			this.ViewToolBarDrag.Location = new System.Drawing.Point(54, 5);
			this.ViewToolBarDrag.Name = "ViewToolBarDrag";
			this.ViewToolBarDrag.Size = new System.Drawing.Size(24, 25);
			this.ViewToolBarDrag.TabIndex = 8;
			this.ViewToolBarDrag.TabStop = false;
			this.ViewToolBarDrag.Tag = "2";
			this.ViewToolBarDrag.Click += new System.EventHandler(this.ViewToolBarButton_Click);
			this.ViewToolBarDrag.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
			this.ViewToolBarDrag.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
			// 
			// ViewToolBarZoomIn
			// 
			this.ViewToolBarZoomIn.Location = new System.Drawing.Point(86, 5);
			this.ViewToolBarZoomIn.Name = "ViewToolBarZoomIn";
			this.ViewToolBarZoomIn.Size = new System.Drawing.Size(24, 25);
			this.ViewToolBarZoomIn.TabIndex = 5;
			this.ViewToolBarZoomIn.TabStop = false;
			this.ViewToolBarZoomIn.Tag = "3";
			this.ViewToolBarZoomIn.Click += new System.EventHandler(this.ViewToolBarButton_Click);
			this.ViewToolBarZoomIn.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
			this.ViewToolBarZoomIn.DoubleClick += new System.EventHandler(this.ViewToolBarButton_Click);
			this.ViewToolBarZoomIn.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
			// 
			// ViewToolBarZoomOut
			// 
			this.ViewToolBarZoomOut.Location = new System.Drawing.Point(110, 5);
			this.ViewToolBarZoomOut.Name = "ViewToolBarZoomOut";
			this.ViewToolBarZoomOut.Size = new System.Drawing.Size(24, 25);
			this.ViewToolBarZoomOut.TabIndex = 4;
			this.ViewToolBarZoomOut.TabStop = false;
			this.ViewToolBarZoomOut.Tag = "4";
			this.ViewToolBarZoomOut.Click += new System.EventHandler(this.ViewToolBarButton_Click);
			this.ViewToolBarZoomOut.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
			this.ViewToolBarZoomOut.DoubleClick += new System.EventHandler(this.ViewToolBarButton_Click);
			this.ViewToolBarZoomOut.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
			// 
			// ViewToolBarZoomFit
			// 
			this.ViewToolBarZoomFit.Location = new System.Drawing.Point(134, 5);
			this.ViewToolBarZoomFit.Name = "ViewToolBarZoomFit";
			this.ViewToolBarZoomFit.Size = new System.Drawing.Size(24, 25);
			this.ViewToolBarZoomFit.TabIndex = 3;
			this.ViewToolBarZoomFit.TabStop = false;
			this.ViewToolBarZoomFit.Tag = "5";
			this.ViewToolBarZoomFit.Click += new System.EventHandler(this.ViewToolBarButton_Click);
			this.ViewToolBarZoomFit.MouseEnter += new System.EventHandler(this.ViewToolBarButton_MouseEnter);
			this.ViewToolBarZoomFit.MouseLeave += new System.EventHandler(this.ViewToolBarButton_MouseLeave);
			// 
			// imageListSelect
			// 
			this.imageListSelect.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListSelect.ImageSize = new System.Drawing.Size(24, 25);
			this.imageListSelect.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSelect.ImageStream")));
			this.imageListSelect.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListRotate
			// 
			this.imageListRotate.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListRotate.ImageSize = new System.Drawing.Size(24, 25);
			this.imageListRotate.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListRotate.ImageStream")));
			this.imageListRotate.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListPhotoRotate
			// 
			this.imageListPhotoRotate.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListPhotoRotate.ImageSize = new System.Drawing.Size(24, 25);
			this.imageListPhotoRotate.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListPhotoRotate.ImageStream")));
			this.imageListPhotoRotate.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListZoomIn
			// 
			this.imageListZoomIn.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListZoomIn.ImageSize = new System.Drawing.Size(24, 25);
			this.imageListZoomIn.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListZoomIn.ImageStream")));
			this.imageListZoomIn.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListZoomOut
			// 
			this.imageListZoomOut.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListZoomOut.ImageSize = new System.Drawing.Size(24, 25);
			this.imageListZoomOut.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListZoomOut.ImageStream")));
			this.imageListZoomOut.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListZoomFit
			// 
			this.imageListZoomFit.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListZoomFit.ImageSize = new System.Drawing.Size(24, 25);
			this.imageListZoomFit.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListZoomFit.ImageStream")));
			this.imageListZoomFit.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListDrag
			// 
			this.imageListDrag.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListDrag.ImageSize = new System.Drawing.Size(24, 25);
			this.imageListDrag.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListDrag.ImageStream")));
			this.imageListDrag.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ViewToolBar
			// 
			this.Controls.Add(this.ViewToolBarDrag);
			this.Controls.Add(this.ViewToolBarZoomIn);
			this.Controls.Add(this.ViewToolBarZoomOut);
			this.Controls.Add(this.ViewToolBarZoomFit);
			this.Controls.Add(this.ViewToolBarRotate);
			this.Controls.Add(this.ViewToolBarSelect);
			this.Controls.Add(this.ViewToolBarBackground);
			this.Name = "ViewToolBar";
			this.Size = new System.Drawing.Size(168, 40);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// This property is a read-write property that corresponds to the current mode
		/// of the ViewToolBar.
		/// </summary>
		[Category("Appearance")]
		public ViewToolBarButton Mode
		{
			get 
			{
				return mode;
			}
			set
			{
				// Only values 0 to 2 (select, rotate, drag) can become the mode here, and setting
				// the current mode again does nothing.
				int num_as_int = (int) value;
				if (num_as_int <= 2 && value != mode )
				{
					// In a photo configuration, a request for rotate is ignored and the old mode
					// stays highlighted.
					if ((whichApplication == ViewToolBarApplicationType.TTPhotoToolBar) || (whichApplication == ViewToolBarApplicationType.TRPhotoToolBar))
					{
						if (value == ViewToolBarButton.ViewToolBarRotate)
						{
							return; 
						}
					}

					// The old box is unhighlighted before the field changes, because GetBox(mode)
					// must still name the old button at this point.
					GetBox(mode).Image = GetImageList(mode).Images[0];
					GetBox(value).Image = GetImageList(value).Images[1];
					mode = value;
				}//if
			}
		}
		/// <summary>
		/// This property is a read-write property that corresponds to the current
		/// configuration of the ViewToolBar.
		/// </summary>
		[Category("Appearance")]
		public ViewToolBarApplicationType WhichApplication
		{
			get 
			{
				return whichApplication;
			}
			set
			{
				// Stored first so that the GetImageList calls below already pick the rotate image
				// list for the new configuration.
				whichApplication = value;
				if (mode == ViewToolBarButton.ViewToolBarRotate)
				{
					// When rotate is the mode and a photo configuration is chosen, rotate loses
					// the mode and Select takes it.
					if ( (value == ViewToolBarApplicationType.TTPhotoToolBar) || 
						(value == ViewToolBarApplicationType.TRPhotoToolBar) )
					{
						//Change the rotate to the photo rotate.
						GetBox(ViewToolBarButton.ViewToolBarRotate).Image = GetImageList(ViewToolBarButton.ViewToolBarRotate).Images[0];
						// Unlike the Mode setter, this step does not reset Select's old image,
						// which is correct here because rotate was the highlighted box.
						GetBox(ViewToolBarButton.ViewToolBarSelect).Image = GetImageList(ViewToolBarButton.ViewToolBarSelect).Images[1];
						mode = ViewToolBarButton.ViewToolBarSelect;
						return;
					}
				}
				else
				{
					// Redraws rotate from the list for the new configuration, using the disabled
					// image if the box is disabled.
					if (GetBoxAbility(ViewToolBarButton.ViewToolBarRotate))
					{
						GetBox(ViewToolBarButton.ViewToolBarRotate).Image = GetImageList(ViewToolBarButton.ViewToolBarRotate).Images[0];
					}//if
					else
					{
						GetBox(ViewToolBarButton.ViewToolBarRotate).Image = GetImageList(ViewToolBarButton.ViewToolBarRotate).Images[2];
					}//else

					// When the mode is a zoom button (value above 2) and the configuration is not
					// a photo one, the mode moves to rotate. For example, a mode of ZoomIn (3)
					// becomes Rotate.
					if ((((int) mode) > 2)&&((value != ViewToolBarApplicationType.TTPhotoToolBar)&&(value != ViewToolBarApplicationType.TRPhotoToolBar)))
					{
						GetBox(mode).Image = GetImageList(mode).Images[0];
						GetBox(ViewToolBarButton.ViewToolBarRotate).Image = GetImageList(ViewToolBarButton.ViewToolBarRotate).Images[1];
						mode = ViewToolBarButton.ViewToolBarRotate;
					}//if
				}
			}
		}
		private void ViewToolBarButton_MouseEnter(object sender, System.EventArgs e)
		{
			PictureBox ViewToolBarGen;
			ViewToolBarButton num_as_enum;
			int num_as_int;
			ViewToolBarGen = (PictureBox) sender;

			if (ViewToolBarGen.Enabled)
			{
				num_as_int = Convert.ToInt32(ViewToolBarGen.Tag);
				num_as_enum= (ViewToolBarButton) num_as_int;
				// Hover highlights an enabled box with image 1; a disabled box keeps image 2.
				ViewToolBarGen.Image = GetImageList(num_as_enum).Images[1];
			}
		}
		private void ViewToolBarButton_MouseLeave(object sender, System.EventArgs e)
		{
			PictureBox ViewToolBarGen;	// Temporary object holder.
			ViewToolBarButton num_as_enum;
			int num_as_int;

			ViewToolBarGen = (PictureBox) sender;
			num_as_int = Convert.ToInt32(ViewToolBarGen.Tag);
			num_as_enum= (ViewToolBarButton) num_as_int;
			// The box that is the current mode keeps its highlight when the pointer leaves, and a
			// disabled box keeps image 2.
			if (ViewToolBarGen.Enabled && (num_as_enum != mode))
			{
				ViewToolBarGen.Image = GetImageList(num_as_enum).Images[0];
			}
		}
		/// <summary>
		/// Zoom in and zoom out also send DoubleClick here, so a double click on them runs this
		/// handler as well as Click.
		/// </summary>
		private void ViewToolBarButton_Click(object sender, System.EventArgs e)
		{
			PictureBox ViewToolBarGen;
			ViewToolBarButton num_as_enum;
			int num_as_int;
			int num_boxes;
			
			ViewToolBarGen = (PictureBox) sender;
			num_as_int = Convert.ToInt32(ViewToolBarGen.Tag);
			num_as_enum= (ViewToolBarButton) num_as_int;
			// Sets the highest index that may become the mode: 4 in photo configurations, so zoom
			// in and zoom out can be chosen, and 2 otherwise.
			if (whichApplication == ViewToolBarApplicationType.TTPhotoToolBar ||
                whichApplication == ViewToolBarApplicationType.TRPhotoToolBar)
			{
				num_boxes = 4;
			}
			else
			{
				num_boxes = 2;
			}
			// Example: in a photo configuration with mode Select (0), clicking ZoomOut (4) passes
			// since 4 <= 4; otherwise ZoomIn (3) fails since 3 > 2 and the mode stays.
			if ((num_as_enum!=mode)&&(num_as_int <= num_boxes))
			{
				// Rotate never becomes the mode in a photo configuration.
				if ((num_as_enum != ViewToolBarButton.ViewToolBarRotate) ||
					((whichApplication != ViewToolBarApplicationType.TTPhotoToolBar)&&
                    (whichApplication != ViewToolBarApplicationType.TRPhotoToolBar)))
				{
					// The new box is not redrawn here because hovering has already shown image 1,
					// and MouseLeave now leaves it alone since it is the mode.
					GetBox(mode).Image = GetImageList(mode).Images[0];
					mode = num_as_enum;
				}//if
			}//if

			// Fires for every click, including clicks that did not change the mode, and passes the
			// clicked button, the value 1 and the original arguments.
			if (ButtonClick != null)
			{
				ButtonClickEventArgs e1 = new ButtonClickEventArgs(
					(ViewToolBarButton)num_as_int, 1, e);
				ButtonClick(this, e1);
			}
		} //ViewToolBarButton_Click
		/// <summary>
		/// Finds the correct control from the enumeration.
		/// </summary>
		/// <param name="toolBarButton">Button as enumeration.</param>
		/// <returns>The associated button control.</returns>
		private PictureBox GetBox(ViewToolBarButton toolBarButton)
		{
			// Returns null for any value outside the six buttons, so callers that dereference the
			// result throw.
			ViewToolBarButton num_as_enum = toolBarButton;
			switch (num_as_enum)
			{
				case ViewToolBarButton.ViewToolBarSelect:
					return ViewToolBarSelect;
				case ViewToolBarButton.ViewToolBarRotate:
					return ViewToolBarRotate;
				case ViewToolBarButton.ViewToolBarDrag:
					return ViewToolBarDrag;
				case ViewToolBarButton.ViewToolBarZoomIn:
					return ViewToolBarZoomIn;
				case ViewToolBarButton.ViewToolBarZoomOut:
					return ViewToolBarZoomOut;
				case ViewToolBarButton.ViewToolBarZoomFit:
					return ViewToolBarZoomFit;
				default:
					return null;
			}
		} // GetBox
		/// <summary>
		/// Finds the correct image list from the enumeration.
		/// </summary>
		/// <param name="toolBarButton">Button as enumeration.</param>
		/// <returns>The image list of the associated button control.</returns>
		private ImageList GetImageList(ViewToolBarButton toolBarButton)
		{
			ViewToolBarButton num_as_enum = toolBarButton;
			switch (num_as_enum)
			{
				case ViewToolBarButton.ViewToolBarSelect:
                    return imageListSelect;
				case ViewToolBarButton.ViewToolBarRotate:
					// Rotate's list depends on whichApplication, so changing the configuration
					// changes the images this returns.
					if ((whichApplication == ViewToolBarApplicationType.TTPhotoToolBar) || (whichApplication == ViewToolBarApplicationType.TRPhotoToolBar))
					{
                        return imageListPhotoRotate;
					}//if
					else
					{
                        return imageListRotate;
					}//else
				case ViewToolBarButton.ViewToolBarDrag:
					return imageListDrag;
				case ViewToolBarButton.ViewToolBarZoomIn:
					return imageListZoomIn;
				case ViewToolBarButton.ViewToolBarZoomOut:
					return imageListZoomOut;
				case ViewToolBarButton.ViewToolBarZoomFit:
					return imageListZoomFit;
				default:
					return null;
			}
		} // GetImageList

		/// <summary>
		/// Returns the enabled status of a control.
		/// </summary>
		/// <param name="toolBarButton">Button as enumeration.</param>
		/// <returns>The enabled status of the associated button control.</returns>
		public bool GetBoxAbility(ViewToolBarButton toolBarButton)
		{
			// Throws on a value GetBox does not know, because GetBox then returns null.
			return GetBox(toolBarButton).Enabled;
		} // GetBoxAbility
		/// <summary>
		/// Sets the enabled status of the control.
		/// </summary>
		/// <param name="toolBarButton">Button as enumeration.</param>
        /// <param name="enabled">Enable or disable.</param>
		public void EnableBox(ViewToolBarButton toolBarButton, bool enabled)
		{
			// When a box is enabled, it gets image 1 if it is the current mode and image 0
			// otherwise; the mode field itself is not changed.
			GetBox(toolBarButton).Enabled = enabled;
			if (enabled)
			{
				if (mode == toolBarButton)
				{
					GetBox(toolBarButton).Image = GetImageList(toolBarButton).Images[1];
				}//if
				else
				{
					GetBox(toolBarButton).Image = GetImageList(toolBarButton).Images[0];
				}//else
			}//if
			else
			{
				// A disabled box shows image 2, and the mouse handlers leave it that way because
				// they check Enabled.
				GetBox(toolBarButton).Image = GetImageList(toolBarButton).Images[2];
			}//else
		}
	}
}
