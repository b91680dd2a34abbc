/*
 * Implements a clickable selector with six view directions. Six picture boxes sit over a
 * background image, and each box shows a normal frame or a highlighted frame from an image list
 * chosen by side, application type and direction. Each direction box is tied to a Direction
 * through the integer in its Tag, and that integer also indexes the per-box Graphics objects and
 * the clip polygons. The Graphics objects are never drawn on: their clip regions, set from fixed
 * polygons, act as irregular hotspots that MouseMove and Click test with IsVisible. The
 * constructor must create those Graphics objects through FillBoxes before any SetClipRegion call,
 * because SetClipRegion uses that array. A click inside a hotspot makes that direction the
 * selected mode and raises RegionClick, while WhichSide swaps the Medial and Lateral slots and
 * WhichApplication limits which boxes are enabled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	public class ViewSelector : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Background image box, added to Controls last and given no Tag;
		/// GetPictureBoxFromDirection relies on it coming after the six tagged boxes.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBoxBackground;

		// instance variables
		private int numberOfBoxes = 6;
		/// <summary>
		/// One Graphics per direction box, indexed by the box's Tag value; only its clip region is
		/// used, as a hit-test area for IsVisible.
		/// </summary>
		private Graphics[] graphics;
		/// <summary>
		/// The two slots that the Medial and Lateral boxes trade places between when WhichSide
		/// changes; after the constructor, topLeftPoint is the one further left.
		/// </summary>
		private Point topLeftPoint;
		private Point bottomRightPoint;
		/// <summary>
		/// Hotspot polygons in box-local pixel coordinates, six points each, closed automatically
		/// back to the first point.
		/// </summary>
		private Point[][] clipRegions;
		/// <summary>
		/// Cursor shown while the pointer is inside a box's hotspot polygon; MouseMove reads it on
		/// every move, so a new value applies from the next move.
		/// </summary>
		private Cursor hotspotCursor = Cursors.Default;

		// instance properties
		private Direction mode = Direction.Posterior;
		/// <summary>
		/// Together with whichApplication, selects which image list GetImageListFromDirection
		/// returns for each direction.
		/// </summary>
		private ViewSelectorSide whichSide = ViewSelectorSide.Left;
		private ViewSelectorApplicationType whichApplication = ViewSelectorApplicationType.TFViewSelector;

		/// <summary>
		/// Each direction box's Tag holds the integer value of its Direction as a string, for
		/// example "5" here; lookups, graphics indices and click events all depend on these values.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBoxProximal;
		private System.Windows.Forms.PictureBox pictureBoxMedial;
		private System.Windows.Forms.PictureBox pictureBoxPosterior;
		private System.Windows.Forms.PictureBox pictureBoxAnterior;
		private System.Windows.Forms.PictureBox pictureBoxLateral;
		private System.Windows.Forms.PictureBox pictureBoxDistal;
		/// <summary>
		/// Every list holds frames at the size of its box (144x32, 72x32 or 144x48); frame 0 is the
		/// unselected look and frame 1 the highlighted or selected look, so each list needs at
		/// least two frames.
		/// </summary>
		private System.Windows.Forms.ImageList imageListTFLeftViewProximal;
		private System.Windows.Forms.ImageList imageListTFLeftViewMedial;
		private System.Windows.Forms.ImageList imageListTFLeftViewPosterior;
		private System.Windows.Forms.ImageList imageListTFLeftViewAnterior;
		private System.Windows.Forms.ImageList imageListTFLeftViewLateral;
		private System.Windows.Forms.ImageList imageListTFLeftViewDistal;
		private System.Windows.Forms.ImageList imageListTFRightViewProximal;
		private System.Windows.Forms.ImageList imageListTFRightViewMedial;
		private System.Windows.Forms.ImageList imageListTFRightViewPosterior;
		private System.Windows.Forms.ImageList imageListTFRightViewAnterior;
		private System.Windows.Forms.ImageList imageListTFRightViewLateral;
		private System.Windows.Forms.ImageList imageListTFRightViewDistal;
		private System.Windows.Forms.ImageList imageListTTLeftViewProximal;
		private System.Windows.Forms.ImageList imageListTTLeftViewMedial;
		private System.Windows.Forms.ImageList imageListTTLeftViewPosterior;
		private System.Windows.Forms.ImageList imageListTTLeftViewAnterior;
		private System.Windows.Forms.ImageList imageListTTLeftViewLateral;
		private System.Windows.Forms.ImageList imageListTTLeftViewDistal;
		private System.Windows.Forms.ImageList imageListTTRightViewProximal;
		private System.Windows.Forms.ImageList imageListTTRightViewMedial;
		private System.Windows.Forms.ImageList imageListTTRightViewPosterior;
		private System.Windows.Forms.ImageList imageListTTRightViewAnterior;
		private System.Windows.Forms.ImageList imageListTTRightViewLateral;
		private System.Windows.Forms.ImageList imageListTTRightViewDistal;
		private System.Windows.Forms.ImageList imageListTTLeftPhotoProximal;
		private System.Windows.Forms.ImageList imageListTTLeftPhotoMedial;
		private System.Windows.Forms.ImageList imageListTTLeftPhotoPosterior;
		private System.Windows.Forms.ImageList imageListTTLeftPhotoAnterior;
		private System.Windows.Forms.ImageList imageListTTRightPhotoProximal;
		private System.Windows.Forms.ImageList imageListTTRightPhotoMedial;
		private System.Windows.Forms.ImageList imageListTTRightPhotoPosterior;
		private System.Windows.Forms.ImageList imageListTTRightPhotoAnterior;
		private System.Windows.Forms.ImageList imageListTTRightPhotoLateral;
		private System.Windows.Forms.ImageList imageListTTRightPhotoDistal;
		private System.Windows.Forms.ImageList imageListTTLeftPhotoLateral;
		private System.Windows.Forms.ImageList imageListTRLeftViewProximal;
		private System.Windows.Forms.ImageList imageListTRLeftViewMedial;
		private System.Windows.Forms.ImageList imageListTRLeftViewPosterior;
		private System.Windows.Forms.ImageList imageListTRLeftViewAnterior;
		private System.Windows.Forms.ImageList imageListTRLeftViewLateral;
		private System.Windows.Forms.ImageList imageListTRLeftViewDistal;
		private System.Windows.Forms.ImageList imageListTRRightViewProximal;
		private System.Windows.Forms.ImageList imageListTRRightViewMedial;
		private System.Windows.Forms.ImageList imageListTRRightViewPosterior;
		private System.Windows.Forms.ImageList imageListTRRightViewAnterior;
		private System.Windows.Forms.ImageList imageListTRRightViewLateral;
		private System.Windows.Forms.ImageList imageListTRRightViewDistal;
		private System.Windows.Forms.ImageList imageListTRLeftPhotoProximal;
		private System.Windows.Forms.ImageList imageListTRLeftPhotoMedial;
		private System.Windows.Forms.ImageList imageListTRLeftPhotoPosterior;
		private System.Windows.Forms.ImageList imageListTRLeftPhotoAnterior;
		private System.Windows.Forms.ImageList imageListTRLeftPhotoLateral;
		private System.Windows.Forms.ImageList imageListTRLeftPhotoDistal;
		private System.Windows.Forms.ImageList imageListTRRightPhotoProximal;
		private System.Windows.Forms.ImageList imageListTRRightPhotoMedial;
		private System.Windows.Forms.ImageList imageListTRRightPhotoPosterior;
		private System.Windows.Forms.ImageList imageListTRRightPhotoAnterior;
		private System.Windows.Forms.ImageList imageListTRRightPhotoLateral;
		private System.Windows.Forms.ImageList imageListTRRightPhotoDistal;
		private System.Windows.Forms.ImageList imageListTTLeftPhotoDistal;

		/// <summary>
		/// The steps run in a fixed order: designer controls first, then the slot points, then the
		/// Graphics objects in FillBoxes, and only then the clip regions that are set on those
		/// Graphics objects.
		/// </summary>
		public ViewSelector()
		{
			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Determines the upper left and lower right corners of the PictureBox
			topLeftPoint = GetPictureBoxFromDirection(Direction.Medial).Location;
			bottomRightPoint = GetPictureBoxFromDirection(Direction.Lateral).Location;

			// With the designer locations, Medial is at (8,40) and Lateral at (80,72); since 8 <
			// 80 there is no swap, so Medial starts in the top-left slot.
			if (topLeftPoint.X > bottomRightPoint.X)
			{
				Point temp = topLeftPoint;
				topLeftPoint = bottomRightPoint;
				bottomRightPoint = temp;
			}

			this.components = new System.ComponentModel.Container();

			// Create an array of Graphics objects, for info on removing flicker, see
			//http://www.codeproject.com/csharp/fld.asp
			this.graphics = new Graphics[numberOfBoxes];
			// true creates the Graphics objects; SetClipRegion below indexes this.graphics and
			// needs them in place.
			FillBoxes(true);

			// clip regions
			// create the clip regions
			clipRegions = new Point[numberOfBoxes][];

			/*
			 * Note that a polygon is defined from point 0 to point 5 then connects automatically
			 * back to point 0, therefore, picture of the hand is defined as so:
			 * (0,0)
			 *     <-5
			 * 1-> 	    4
			 * 	2	3
			 *       <-
			 */

			// Posterior left
			clipRegions[(int)Direction.Posterior] = new Point[]
				{ new Point(54,1),new Point(92,9),new Point(94,16), 
				  new Point(91,23),new Point(54,14),new Point(52,6)}; 
	
			// Anterior left
			clipRegions[(int)Direction.Anterior] = new Point[]
				{ new Point(19,10),new Point(53,19),new Point(55,26),
				  new Point(53,31),new Point(19,23),new Point(16,16) }; 

			// Medial left
			clipRegions[(int)Direction.Medial] = new Point[]
				{ new Point(20,20),new Point(54,10),new Point(56,16),
				  new Point(54,23),new Point(21,31),new Point(18,27) }; 

			// Lateral left
			clipRegions[(int)Direction.Lateral] = new Point[]
				{ new Point(14,13),new Point(52,2),new Point(55,8),new Point(54,14),
				  new Point(15,27),new Point(12,20) }; 

			// Distal left
			clipRegions[(int)Direction.Distal] = new Point[]
				{ new Point(21,2),new Point(60,12),new Point(62,20),new Point(59,26),
				  new Point(21,15),new Point(19,8) }; 

			// Proximal left
			clipRegions[(int)Direction.Proximal] = new Point[]
				{ new Point(54,14),new Point(91,25),new Point(93,32),new Point(91,37),
				  new Point(54,26),new Point(52,19)}; 

			// Set the clip regions
			SetClipRegion(Direction.Posterior, this.GetClipRegionFromPictureBoxPosition(PictureBoxPosition.TopRight));
			// The table was filled by Direction index but is read here by casting
			// PictureBoxPosition to int, so each box gets whichever polygon shares that position's
			// integer value; renumbering either enum changes which polygon each hotspot uses.
			SetClipRegion(Direction.Anterior, this.GetClipRegionFromPictureBoxPosition(PictureBoxPosition.BottomLeft));
			SetClipRegion(Direction.Medial, this.GetClipRegionFromPictureBoxPosition(PictureBoxPosition.TopLeft));
			SetClipRegion(Direction.Lateral, this.GetClipRegionFromPictureBoxPosition(PictureBoxPosition.BottomRight));
			SetClipRegion(Direction.Distal, this.GetClipRegionFromPictureBoxPosition(PictureBoxPosition.Bottom));
			SetClipRegion(Direction.Proximal, this.GetClipRegionFromPictureBoxPosition(PictureBoxPosition.Top));

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ViewSelector));
			this.pictureBoxBackground = new System.Windows.Forms.PictureBox();
			this.pictureBoxProximal = new System.Windows.Forms.PictureBox();
			this.pictureBoxMedial = new System.Windows.Forms.PictureBox();
			this.pictureBoxPosterior = new System.Windows.Forms.PictureBox();
			this.pictureBoxAnterior = new System.Windows.Forms.PictureBox();
			this.pictureBoxLateral = new System.Windows.Forms.PictureBox();
			this.pictureBoxDistal = new System.Windows.Forms.PictureBox();
			this.imageListTFLeftViewProximal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFLeftViewMedial = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFLeftViewPosterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFLeftViewAnterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFLeftViewLateral = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFLeftViewDistal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFRightViewProximal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFRightViewMedial = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFRightViewPosterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFRightViewAnterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFRightViewLateral = new System.Windows.Forms.ImageList(this.components);
			this.imageListTFRightViewDistal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftViewProximal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftViewMedial = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftViewPosterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftViewAnterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftViewLateral = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftViewDistal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightViewProximal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightViewMedial = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightViewPosterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightViewAnterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightViewLateral = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightViewDistal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftPhotoProximal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftPhotoMedial = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftPhotoPosterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftPhotoAnterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftPhotoLateral = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTLeftPhotoDistal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightPhotoProximal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightPhotoMedial = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightPhotoPosterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightPhotoAnterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightPhotoLateral = new System.Windows.Forms.ImageList(this.components);
			this.imageListTTRightPhotoDistal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftViewProximal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftViewMedial = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftViewPosterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftViewAnterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftViewLateral = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftViewDistal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightViewProximal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightViewMedial = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightViewPosterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightViewAnterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightViewLateral = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightViewDistal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftPhotoProximal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftPhotoMedial = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftPhotoPosterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftPhotoAnterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftPhotoLateral = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRLeftPhotoDistal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightPhotoProximal = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightPhotoMedial = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightPhotoPosterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightPhotoAnterior = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightPhotoLateral = new System.Windows.Forms.ImageList(this.components);
			this.imageListTRRightPhotoDistal = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// pictureBoxBackground
			// 
			this.pictureBoxBackground.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxBackground.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxBackground.Image")));
			this.pictureBoxBackground.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxBackground.Name = "pictureBoxBackground";
			this.pictureBoxBackground.Size = new System.Drawing.Size(168, 160);
			this.pictureBoxBackground.TabIndex = 0;
			this.pictureBoxBackground.TabStop = false;
			// 
			// pictureBoxProximal
			// 
			this.pictureBoxProximal.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pictureBoxProximal.Location = new System.Drawing.Point(8, 8);
			this.pictureBoxProximal.Name = "pictureBoxProximal";
			this.pictureBoxProximal.Size = new System.Drawing.Size(144, 32);
			this.pictureBoxProximal.TabIndex = 1;
			this.pictureBoxProximal.TabStop = false;
			this.pictureBoxProximal.Tag = "5";
			this.pictureBoxProximal.Click += new System.EventHandler(this.directionBox_Click);
			this.pictureBoxProximal.MouseMove += new System.Windows.Forms.MouseEventHandler(this.directionBox_MouseMove);
			this.pictureBoxProximal.MouseLeave += new System.EventHandler(this.directionBox_MouseLeave);
			// 
			// pictureBoxMedial
			// 
			this.pictureBoxMedial.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pictureBoxMedial.Location = new System.Drawing.Point(8, 40);
			this.pictureBoxMedial.Name = "pictureBoxMedial";
			this.pictureBoxMedial.Size = new System.Drawing.Size(72, 32);
			this.pictureBoxMedial.TabIndex = 1;
			this.pictureBoxMedial.TabStop = false;
			this.pictureBoxMedial.Tag = "2";
			this.pictureBoxMedial.Click += new System.EventHandler(this.directionBox_Click);
			this.pictureBoxMedial.MouseMove += new System.Windows.Forms.MouseEventHandler(this.directionBox_MouseMove);
			this.pictureBoxMedial.MouseLeave += new System.EventHandler(this.directionBox_MouseLeave);
			// 
			// pictureBoxPosterior
			// 
			this.pictureBoxPosterior.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pictureBoxPosterior.Location = new System.Drawing.Point(80, 40);
			this.pictureBoxPosterior.Name = "pictureBoxPosterior";
			this.pictureBoxPosterior.Size = new System.Drawing.Size(72, 32);
			this.pictureBoxPosterior.TabIndex = 1;
			this.pictureBoxPosterior.TabStop = false;
			this.pictureBoxPosterior.Tag = "0";
			this.pictureBoxPosterior.Click += new System.EventHandler(this.directionBox_Click);
			this.pictureBoxPosterior.MouseMove += new System.Windows.Forms.MouseEventHandler(this.directionBox_MouseMove);
			this.pictureBoxPosterior.MouseLeave += new System.EventHandler(this.directionBox_MouseLeave);
			// 
			// pictureBoxAnterior
			// 
			this.pictureBoxAnterior.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pictureBoxAnterior.Location = new System.Drawing.Point(8, 72);
			this.pictureBoxAnterior.Name = "pictureBoxAnterior";
			this.pictureBoxAnterior.Size = new System.Drawing.Size(72, 32);
			this.pictureBoxAnterior.TabIndex = 1;
			this.pictureBoxAnterior.TabStop = false;
			this.pictureBoxAnterior.Tag = "1";
			this.pictureBoxAnterior.Click += new System.EventHandler(this.directionBox_Click);
			this.pictureBoxAnterior.MouseMove += new System.Windows.Forms.MouseEventHandler(this.directionBox_MouseMove);
			this.pictureBoxAnterior.MouseLeave += new System.EventHandler(this.directionBox_MouseLeave);
			// 
			// pictureBoxLateral
			// 
			this.pictureBoxLateral.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pictureBoxLateral.Location = new System.Drawing.Point(80, 72);
			this.pictureBoxLateral.Name = "pictureBoxLateral";
			this.pictureBoxLateral.Size = new System.Drawing.Size(72, 32);
			this.pictureBoxLateral.TabIndex = 1;
			this.pictureBoxLateral.TabStop = false;
			this.pictureBoxLateral.Tag = "3";
			this.pictureBoxLateral.Click += new System.EventHandler(this.directionBox_Click);
			this.pictureBoxLateral.MouseMove += new System.Windows.Forms.MouseEventHandler(this.directionBox_MouseMove);
			this.pictureBoxLateral.MouseLeave += new System.EventHandler(this.directionBox_MouseLeave);
			// 
			// pictureBoxDistal
			// 
			this.pictureBoxDistal.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pictureBoxDistal.Location = new System.Drawing.Point(8, 104);
			this.pictureBoxDistal.Name = "pictureBoxDistal";
			this.pictureBoxDistal.Size = new System.Drawing.Size(144, 48);
			this.pictureBoxDistal.TabIndex = 1;
			this.pictureBoxDistal.TabStop = false;
			this.pictureBoxDistal.Tag = "4";
			this.pictureBoxDistal.Click += new System.EventHandler(this.directionBox_Click);
			this.pictureBoxDistal.MouseMove += new System.Windows.Forms.MouseEventHandler(this.directionBox_MouseMove);
			this.pictureBoxDistal.MouseLeave += new System.EventHandler(this.directionBox_MouseLeave);
			// 
			// imageListTFLeftViewProximal
			// 
			this.imageListTFLeftViewProximal.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListTFLeftViewProximal.ImageSize = new System.Drawing.Size(144, 32);
			this.imageListTFLeftViewProximal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFLeftViewProximal.ImageStream")));
			this.imageListTFLeftViewProximal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFLeftViewMedial
			// 
			this.imageListTFLeftViewMedial.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListTFLeftViewMedial.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTFLeftViewMedial.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFLeftViewMedial.ImageStream")));
			this.imageListTFLeftViewMedial.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFLeftViewPosterior
			// 
			this.imageListTFLeftViewPosterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListTFLeftViewPosterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTFLeftViewPosterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFLeftViewPosterior.ImageStream")));
			this.imageListTFLeftViewPosterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFLeftViewAnterior
			// 
			this.imageListTFLeftViewAnterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListTFLeftViewAnterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTFLeftViewAnterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFLeftViewAnterior.ImageStream")));
			this.imageListTFLeftViewAnterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFLeftViewLateral
			// 
			this.imageListTFLeftViewLateral.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListTFLeftViewLateral.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTFLeftViewLateral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFLeftViewLateral.ImageStream")));
			this.imageListTFLeftViewLateral.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFLeftViewDistal
			// 
			this.imageListTFLeftViewDistal.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListTFLeftViewDistal.ImageSize = new System.Drawing.Size(144, 48);
			this.imageListTFLeftViewDistal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFLeftViewDistal.ImageStream")));
			this.imageListTFLeftViewDistal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFRightViewProximal
			// 
			this.imageListTFRightViewProximal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTFRightViewProximal.ImageSize = new System.Drawing.Size(144, 32);
			this.imageListTFRightViewProximal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFRightViewProximal.ImageStream")));
			this.imageListTFRightViewProximal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFRightViewMedial
			// 
			this.imageListTFRightViewMedial.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTFRightViewMedial.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTFRightViewMedial.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFRightViewMedial.ImageStream")));
			this.imageListTFRightViewMedial.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFRightViewPosterior
			// 
			this.imageListTFRightViewPosterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTFRightViewPosterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTFRightViewPosterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFRightViewPosterior.ImageStream")));
			this.imageListTFRightViewPosterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFRightViewAnterior
			// 
			this.imageListTFRightViewAnterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTFRightViewAnterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTFRightViewAnterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFRightViewAnterior.ImageStream")));
			this.imageListTFRightViewAnterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFRightViewLateral
			// 
			this.imageListTFRightViewLateral.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTFRightViewLateral.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTFRightViewLateral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFRightViewLateral.ImageStream")));
			this.imageListTFRightViewLateral.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTFRightViewDistal
			// 
			this.imageListTFRightViewDistal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTFRightViewDistal.ImageSize = new System.Drawing.Size(144, 48);
			this.imageListTFRightViewDistal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTFRightViewDistal.ImageStream")));
			this.imageListTFRightViewDistal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftViewProximal
			// 
			this.imageListTTLeftViewProximal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftViewProximal.ImageSize = new System.Drawing.Size(144, 32);
			this.imageListTTLeftViewProximal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftViewProximal.ImageStream")));
			this.imageListTTLeftViewProximal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftViewMedial
			// 
			this.imageListTTLeftViewMedial.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftViewMedial.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTLeftViewMedial.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftViewMedial.ImageStream")));
			this.imageListTTLeftViewMedial.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftViewPosterior
			// 
			this.imageListTTLeftViewPosterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftViewPosterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTLeftViewPosterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftViewPosterior.ImageStream")));
			this.imageListTTLeftViewPosterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftViewAnterior
			// 
			this.imageListTTLeftViewAnterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftViewAnterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTLeftViewAnterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftViewAnterior.ImageStream")));
			this.imageListTTLeftViewAnterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftViewLateral
			// 
			this.imageListTTLeftViewLateral.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftViewLateral.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTLeftViewLateral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftViewLateral.ImageStream")));
			this.imageListTTLeftViewLateral.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftViewDistal
			// 
			this.imageListTTLeftViewDistal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftViewDistal.ImageSize = new System.Drawing.Size(144, 48);
			this.imageListTTLeftViewDistal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftViewDistal.ImageStream")));
			this.imageListTTLeftViewDistal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightViewProximal
			// 
			this.imageListTTRightViewProximal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightViewProximal.ImageSize = new System.Drawing.Size(144, 32);
			this.imageListTTRightViewProximal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightViewProximal.ImageStream")));
			this.imageListTTRightViewProximal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightViewMedial
			// 
			this.imageListTTRightViewMedial.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightViewMedial.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTRightViewMedial.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightViewMedial.ImageStream")));
			this.imageListTTRightViewMedial.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightViewPosterior
			// 
			this.imageListTTRightViewPosterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightViewPosterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTRightViewPosterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightViewPosterior.ImageStream")));
			this.imageListTTRightViewPosterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightViewAnterior
			// 
			this.imageListTTRightViewAnterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightViewAnterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTRightViewAnterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightViewAnterior.ImageStream")));
			this.imageListTTRightViewAnterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightViewLateral
			// 
			this.imageListTTRightViewLateral.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightViewLateral.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTRightViewLateral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightViewLateral.ImageStream")));
			this.imageListTTRightViewLateral.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightViewDistal
			// 
			this.imageListTTRightViewDistal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightViewDistal.ImageSize = new System.Drawing.Size(144, 48);
			this.imageListTTRightViewDistal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightViewDistal.ImageStream")));
			this.imageListTTRightViewDistal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftPhotoProximal
			// 
			this.imageListTTLeftPhotoProximal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftPhotoProximal.ImageSize = new System.Drawing.Size(144, 32);
			this.imageListTTLeftPhotoProximal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftPhotoProximal.ImageStream")));
			this.imageListTTLeftPhotoProximal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftPhotoMedial
			// 
			this.imageListTTLeftPhotoMedial.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftPhotoMedial.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTLeftPhotoMedial.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftPhotoMedial.ImageStream")));
			this.imageListTTLeftPhotoMedial.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftPhotoPosterior
			// 
			this.imageListTTLeftPhotoPosterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftPhotoPosterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTLeftPhotoPosterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftPhotoPosterior.ImageStream")));
			this.imageListTTLeftPhotoPosterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftPhotoAnterior
			// 
			this.imageListTTLeftPhotoAnterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftPhotoAnterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTLeftPhotoAnterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftPhotoAnterior.ImageStream")));
			this.imageListTTLeftPhotoAnterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftPhotoLateral
			// 
			this.imageListTTLeftPhotoLateral.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftPhotoLateral.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTLeftPhotoLateral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftPhotoLateral.ImageStream")));
			this.imageListTTLeftPhotoLateral.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTLeftPhotoDistal
			// 
			this.imageListTTLeftPhotoDistal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTLeftPhotoDistal.ImageSize = new System.Drawing.Size(144, 48);
			this.imageListTTLeftPhotoDistal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTLeftPhotoDistal.ImageStream")));
			this.imageListTTLeftPhotoDistal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightPhotoProximal
			// 
			this.imageListTTRightPhotoProximal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightPhotoProximal.ImageSize = new System.Drawing.Size(144, 32);
			this.imageListTTRightPhotoProximal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightPhotoProximal.ImageStream")));
			this.imageListTTRightPhotoProximal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightPhotoMedial
			// 
			this.imageListTTRightPhotoMedial.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightPhotoMedial.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTRightPhotoMedial.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightPhotoMedial.ImageStream")));
			this.imageListTTRightPhotoMedial.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightPhotoPosterior
			// 
			this.imageListTTRightPhotoPosterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightPhotoPosterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTRightPhotoPosterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightPhotoPosterior.ImageStream")));
			this.imageListTTRightPhotoPosterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightPhotoAnterior
			// 
			this.imageListTTRightPhotoAnterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightPhotoAnterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTRightPhotoAnterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightPhotoAnterior.ImageStream")));
			this.imageListTTRightPhotoAnterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightPhotoLateral
			// 
			this.imageListTTRightPhotoLateral.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightPhotoLateral.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTTRightPhotoLateral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightPhotoLateral.ImageStream")));
			this.imageListTTRightPhotoLateral.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTTRightPhotoDistal
			// 
			this.imageListTTRightPhotoDistal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTTRightPhotoDistal.ImageSize = new System.Drawing.Size(144, 48);
			this.imageListTTRightPhotoDistal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTTRightPhotoDistal.ImageStream")));
			this.imageListTTRightPhotoDistal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftViewProximal
			// 
			this.imageListTRLeftViewProximal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftViewProximal.ImageSize = new System.Drawing.Size(144, 32);
			this.imageListTRLeftViewProximal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftViewProximal.ImageStream")));
			this.imageListTRLeftViewProximal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftViewMedial
			// 
			this.imageListTRLeftViewMedial.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftViewMedial.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRLeftViewMedial.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftViewMedial.ImageStream")));
			this.imageListTRLeftViewMedial.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftViewPosterior
			// 
			this.imageListTRLeftViewPosterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftViewPosterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRLeftViewPosterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftViewPosterior.ImageStream")));
			this.imageListTRLeftViewPosterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftViewAnterior
			// 
			this.imageListTRLeftViewAnterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftViewAnterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRLeftViewAnterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftViewAnterior.ImageStream")));
			this.imageListTRLeftViewAnterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftViewLateral
			// 
			this.imageListTRLeftViewLateral.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftViewLateral.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRLeftViewLateral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftViewLateral.ImageStream")));
			this.imageListTRLeftViewLateral.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftViewDistal
			// 
			this.imageListTRLeftViewDistal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftViewDistal.ImageSize = new System.Drawing.Size(144, 48);
			this.imageListTRLeftViewDistal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftViewDistal.ImageStream")));
			this.imageListTRLeftViewDistal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightViewProximal
			// 
			this.imageListTRRightViewProximal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightViewProximal.ImageSize = new System.Drawing.Size(144, 32);
			this.imageListTRRightViewProximal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightViewProximal.ImageStream")));
			this.imageListTRRightViewProximal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightViewMedial
			// 
			this.imageListTRRightViewMedial.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightViewMedial.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRRightViewMedial.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightViewMedial.ImageStream")));
			this.imageListTRRightViewMedial.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightViewPosterior
			// 
			this.imageListTRRightViewPosterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightViewPosterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRRightViewPosterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightViewPosterior.ImageStream")));
			this.imageListTRRightViewPosterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightViewAnterior
			// 
			this.imageListTRRightViewAnterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightViewAnterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRRightViewAnterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightViewAnterior.ImageStream")));
			this.imageListTRRightViewAnterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightViewLateral
			// 
			this.imageListTRRightViewLateral.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightViewLateral.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRRightViewLateral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightViewLateral.ImageStream")));
			this.imageListTRRightViewLateral.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightViewDistal
			// 
			this.imageListTRRightViewDistal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightViewDistal.ImageSize = new System.Drawing.Size(144, 48);
			this.imageListTRRightViewDistal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightViewDistal.ImageStream")));
			this.imageListTRRightViewDistal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftPhotoProximal
			// 
			this.imageListTRLeftPhotoProximal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftPhotoProximal.ImageSize = new System.Drawing.Size(144, 32);
			this.imageListTRLeftPhotoProximal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftPhotoProximal.ImageStream")));
			this.imageListTRLeftPhotoProximal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftPhotoMedial
			// 
			this.imageListTRLeftPhotoMedial.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftPhotoMedial.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRLeftPhotoMedial.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftPhotoMedial.ImageStream")));
			this.imageListTRLeftPhotoMedial.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftPhotoPosterior
			// 
			this.imageListTRLeftPhotoPosterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftPhotoPosterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRLeftPhotoPosterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftPhotoPosterior.ImageStream")));
			this.imageListTRLeftPhotoPosterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftPhotoAnterior
			// 
			this.imageListTRLeftPhotoAnterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftPhotoAnterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRLeftPhotoAnterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftPhotoAnterior.ImageStream")));
			this.imageListTRLeftPhotoAnterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftPhotoLateral
			// 
			this.imageListTRLeftPhotoLateral.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftPhotoLateral.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRLeftPhotoLateral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftPhotoLateral.ImageStream")));
			this.imageListTRLeftPhotoLateral.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRLeftPhotoDistal
			// 
			this.imageListTRLeftPhotoDistal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRLeftPhotoDistal.ImageSize = new System.Drawing.Size(144, 48);
			this.imageListTRLeftPhotoDistal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRLeftPhotoDistal.ImageStream")));
			this.imageListTRLeftPhotoDistal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightPhotoProximal
			// 
			this.imageListTRRightPhotoProximal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightPhotoProximal.ImageSize = new System.Drawing.Size(144, 32);
			this.imageListTRRightPhotoProximal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightPhotoProximal.ImageStream")));
			this.imageListTRRightPhotoProximal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightPhotoMedial
			// 
			this.imageListTRRightPhotoMedial.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightPhotoMedial.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRRightPhotoMedial.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightPhotoMedial.ImageStream")));
			this.imageListTRRightPhotoMedial.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightPhotoPosterior
			// 
			this.imageListTRRightPhotoPosterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightPhotoPosterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRRightPhotoPosterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightPhotoPosterior.ImageStream")));
			this.imageListTRRightPhotoPosterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightPhotoAnterior
			// 
			this.imageListTRRightPhotoAnterior.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightPhotoAnterior.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRRightPhotoAnterior.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightPhotoAnterior.ImageStream")));
			this.imageListTRRightPhotoAnterior.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightPhotoLateral
			// 
			this.imageListTRRightPhotoLateral.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightPhotoLateral.ImageSize = new System.Drawing.Size(72, 32);
			this.imageListTRRightPhotoLateral.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightPhotoLateral.ImageStream")));
			this.imageListTRRightPhotoLateral.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListTRRightPhotoDistal
			// 
			this.imageListTRRightPhotoDistal.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTRRightPhotoDistal.ImageSize = new System.Drawing.Size(144, 48);
			this.imageListTRRightPhotoDistal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTRRightPhotoDistal.ImageStream")));
			this.imageListTRRightPhotoDistal.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ViewSelector
			// 
			this.Controls.Add(this.pictureBoxProximal);
			this.Controls.Add(this.pictureBoxMedial);
			this.Controls.Add(this.pictureBoxPosterior);
			this.Controls.Add(this.pictureBoxAnterior);
			this.Controls.Add(this.pictureBoxLateral);
			this.Controls.Add(this.pictureBoxDistal);
			this.Controls.Add(this.pictureBoxBackground);
			this.Name = "ViewSelector";
			this.Size = new System.Drawing.Size(168, 160);
			this.ResumeLayout(false);

		}
		#endregion
 
		/// <summary>
		/// Cursor used over hotspots; the default is Cursors.Default, so it looks no different
		/// until set.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		public Cursor HotspotCursor
		{
			get
			{
				return this.hotspotCursor;
			}
			set
			{
				this.hotspotCursor = value;
			}
		}

		/// <summary>
		/// The selected direction, whose box shows frame 1; setting the current value again does
		/// nothing.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		public virtual Direction Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				if (value != this.mode)
				{
					bool changeMode = false;
					// Photo selectors accept only two directions: TTPhotoSelector takes Anterior
					// or Lateral, and TRPhotoSelector takes Posterior or Lateral. For example,
					// setting Medial while in TTPhotoSelector leaves mode unchanged without any
					// error.
					if (whichApplication == ViewSelectorApplicationType.TTPhotoSelector)
					{
						if (value == Direction.Anterior || value == Direction.Lateral)
						{
							changeMode = true;
						}
					}
					else if (whichApplication == ViewSelectorApplicationType.TRPhotoSelector)
					{
						if (value == Direction.Posterior || value == Direction.Lateral)
						{
							changeMode = true;
						}
					}
					else
					{
						changeMode = true;
					}

					if (changeMode)
					{
						// switch back to image 0
						this.GetPictureBoxFromDirection(this.mode).Image = this.GetImageListFromDirection(this.mode).Images[0];
						// change to image 1
						this.GetPictureBoxFromDirection(value).Image = this.GetImageListFromDirection(value).Images[1];
						// Assigned only after the old box is reset to frame 0, since that reset
						// reads this.mode to find the box.
						this.mode = value;
					}
				}
			}
		}

		/// <summary>
		/// Changing side mirrors the layout: Medial and Lateral swap slots and hotspot polygons,
		/// and every box gets its image from the other side's lists.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		public ViewSelectorSide WhichSide
		{
			get
			{
				return this.whichSide;
			}
			set
			{
				if (this.whichSide != value)
				{
					// Both boxes are hidden while their locations and clip regions change, and
					// shown again only after their new images are loaded.
					this.GetPictureBoxFromDirection(Direction.Medial).Visible = false;
					this.GetPictureBoxFromDirection(Direction.Lateral).Visible = false;
					this.whichSide = value;
					if (this.whichSide == ViewSelectorSide.Left)
					{
						// LEFT SIDE
						this.GetPictureBoxFromDirection(Direction.Medial).Location = this.topLeftPoint;
						this.GetPictureBoxFromDirection(Direction.Lateral).Location = this.bottomRightPoint;
						this.SetClipRegion(Direction.Medial,this.GetClipRegionFromPictureBoxPosition(PictureBoxPosition.TopLeft));
						this.SetClipRegion(Direction.Lateral,this.GetClipRegionFromPictureBoxPosition(PictureBoxPosition.BottomRight));
					}
					else if (this.whichSide == ViewSelectorSide.Right)
					{
						// RIGHT SIDE
						this.GetPictureBoxFromDirection(Direction.Medial).Location = this.bottomRightPoint;
						this.GetPictureBoxFromDirection(Direction.Lateral).Location = this.topLeftPoint;
						this.SetClipRegion(Direction.Medial,this.GetClipRegionFromPictureBoxPosition(PictureBoxPosition.BottomRight));
						this.SetClipRegion(Direction.Lateral,this.GetClipRegionFromPictureBoxPosition(PictureBoxPosition.TopLeft));
					}

					// Needed because GetImageListFromDirection depends on whichSide; false reuses
					// the existing Graphics objects, which stay tied to the same box handles and
					// whose clips are box-local, so moving a box needs no new ones.
					this.FillBoxes(false);
					this.GetPictureBoxFromDirection(Direction.Medial).Visible = true;
					this.GetPictureBoxFromDirection(Direction.Lateral).Visible = true;
				}
			}
		}


		/// <summary>
		/// Switching application changes the image set and, for the photo selectors, which boxes
		/// can be clicked; disabled boxes get no Click events, so clicks cannot select them.
		/// </summary>
		[System.ComponentModel.Category("Appearance")]
		public ViewSelectorApplicationType WhichApplication
		{
			get
			{
				return this.whichApplication;
			}
			set
			{
				if (this.whichApplication != value)
				{
					this.whichApplication = value;

					if (this.whichApplication == ViewSelectorApplicationType.TTPhotoSelector)
					{
						// Leaves Anterior and Lateral enabled, the same pair the Mode setter
						// accepts for TTPhotoSelector.
						this.GetPictureBoxFromDirection(Direction.Posterior).Enabled = false;
						this.GetPictureBoxFromDirection(Direction.Proximal).Enabled = false;
						this.GetPictureBoxFromDirection(Direction.Distal).Enabled = false;
						this.GetPictureBoxFromDirection(Direction.Medial).Enabled = false;

						// Set the lateral one
						this.mode = Direction.Lateral;
					}
					else if (this.whichApplication == ViewSelectorApplicationType.TRPhotoSelector)
					{
						// Leaves Posterior and Lateral enabled, the same pair the Mode setter
						// accepts for TRPhotoSelector.
						this.GetPictureBoxFromDirection(Direction.Anterior).Enabled = false;
						this.GetPictureBoxFromDirection(Direction.Proximal).Enabled = false;
						this.GetPictureBoxFromDirection(Direction.Distal).Enabled = false;
						this.GetPictureBoxFromDirection(Direction.Medial).Enabled = false;

						// Set the lateral one
						this.mode = Direction.Lateral;
					}
					else
					{
						// Lateral is never disabled in either photo branch, so it is not
						// re-enabled here.
						this.GetPictureBoxFromDirection(Direction.Anterior).Enabled = true;
						this.GetPictureBoxFromDirection(Direction.Posterior).Enabled = true;
						this.GetPictureBoxFromDirection(Direction.Proximal).Enabled = true;
						this.GetPictureBoxFromDirection(Direction.Distal).Enabled = true;
						this.GetPictureBoxFromDirection(Direction.Medial).Enabled = true;
					}

					// Repaints all six boxes from the new lists. This also shows the new mode,
					// because the photo branches set the mode field directly without going through
					// the Mode setter, which would reset the old box.
					this.FillBoxes(false);
				}
			}
		}

		/// <summary>
		/// Gives each of the six boxes frame 1 if it is the current mode and frame 0 otherwise,
		/// walking Direction values 0 to numberOfBoxes - 1; with true it also creates each box's
		/// Graphics object.
		/// </summary>
		private void FillBoxes(bool createGraphicsObjects)
		{
			for (int i = 0; i < this.numberOfBoxes; i++)
			{
				Direction dir = (Direction)i;

				// Assign the appropiate image to each picture box
				if (dir == this.mode)
				{
					// Mode onto 1st position
					this.GetPictureBoxFromDirection(dir).Image = this.GetImageListFromDirection(dir).Images[1];
				}
				else
				{
					// Mode onto 0th image position
					this.GetPictureBoxFromDirection(dir).Image = this.GetImageListFromDirection(dir).Images[0];
				}

				// Create the graphics objects (so we can set clip region) only on startup
				// Calling it again after the application is setup throws an exception
				// See http://www.codeproject.com/csharp/irregular_controls.asp?print=true
				if (createGraphicsObjects)
				{
					// Reading Handle creates the box's window handle if it does not exist yet, so
					// this works during construction, before the control is shown.
					this.graphics[i] = Graphics.FromHwnd(this.GetPictureBoxFromDirection(dir).Handle);
				}
			}
		}

		/// <summary>
		/// Finds a box by comparing each child's Tag, as an integer, with the direction's value,
		/// and returns null if none matches. Every child must be a PictureBox, because the foreach
		/// casts each one.
		/// </summary>
		private PictureBox GetPictureBoxFromDirection(Direction dir)
		{
			foreach (PictureBox pb in this.Controls)
			{
				// Convert.ToInt32 turns the background box's null Tag into 0, so it would match
				// direction 0; the Posterior box is found first only because it was added to
				// Controls earlier.
				if (Convert.ToInt32(pb.Tag) == (int)dir)
					return pb;
			}
			// failed
			return null;
		}

		/// <summary>
		/// Picks a list by side, then application, then direction, for example Right +
		/// TTViewSelector + Distal gives imageListTTRightViewDistal. Any unmatched combination
		/// returns null, and the callers index .Images at once.
		/// </summary>
		private ImageList GetImageListFromDirection(Direction dir)
		{
			if (this.whichSide == ViewSelectorSide.Left)
			{
				switch (this.whichApplication)
				{
					case ViewSelectorApplicationType.TFViewSelector:
					{
						switch (dir)
						{
							case Direction.Posterior: return this.imageListTFLeftViewPosterior;
							case Direction.Anterior: return this.imageListTFLeftViewAnterior;
							case Direction.Medial: return this.imageListTFLeftViewMedial;
							case Direction.Lateral: return this.imageListTFLeftViewLateral;
							case Direction.Distal: return this.imageListTFLeftViewDistal;
							case Direction.Proximal: return this.imageListTFLeftViewProximal;
							default: return null;
						}
					}
					case ViewSelectorApplicationType.TTViewSelector:
					{
						switch (dir)
						{
							case Direction.Posterior: return this.imageListTTLeftViewPosterior;
							case Direction.Anterior: return this.imageListTTLeftViewAnterior;
							case Direction.Medial: return this.imageListTTLeftViewMedial;
							case Direction.Lateral: return this.imageListTTLeftViewLateral;
							case Direction.Distal: return this.imageListTTLeftViewDistal;
							case Direction.Proximal: return this.imageListTTLeftViewProximal;
							default: return null;
						}
					}
					case ViewSelectorApplicationType.TTPhotoSelector:
					{
						switch (dir)
						{
							case Direction.Posterior: return this.imageListTTLeftPhotoPosterior;
							case Direction.Anterior: return this.imageListTTLeftPhotoAnterior;
							case Direction.Medial: return this.imageListTTLeftPhotoMedial;
							case Direction.Lateral: return this.imageListTTLeftPhotoLateral;
							case Direction.Distal: return this.imageListTTLeftPhotoDistal;
							case Direction.Proximal: return this.imageListTTLeftPhotoProximal;
							default: return null;
						}
					}
					case ViewSelectorApplicationType.TRViewSelector:
					{
						switch (dir)
						{
							case Direction.Posterior: return this.imageListTRLeftViewPosterior;
							case Direction.Anterior: return this.imageListTRLeftViewAnterior;
							case Direction.Medial: return this.imageListTRLeftViewMedial;
							case Direction.Lateral: return this.imageListTRLeftViewLateral;
							case Direction.Distal: return this.imageListTRLeftViewDistal;
							case Direction.Proximal: return this.imageListTRLeftViewProximal;
							default: return null;
						}
					}
					case ViewSelectorApplicationType.TRPhotoSelector:
					{
						switch (dir)
						{
							case Direction.Posterior: return this.imageListTRLeftPhotoPosterior;
							case Direction.Anterior: return this.imageListTRLeftPhotoAnterior;
							case Direction.Medial: return this.imageListTRLeftPhotoMedial;
							case Direction.Lateral: return this.imageListTRLeftPhotoLateral;
							case Direction.Distal: return this.imageListTRLeftPhotoDistal;
							case Direction.Proximal: return this.imageListTRLeftPhotoProximal;
							default: return null;
						}
					}
					default: return null;
				}
			}
			else if (this.whichSide == ViewSelectorSide.Right)
			{
				switch (this.whichApplication)
				{
					case ViewSelectorApplicationType.TFViewSelector:
					{
						switch (dir)
						{
							case Direction.Posterior: return this.imageListTFRightViewPosterior;
							case Direction.Anterior: return this.imageListTFRightViewAnterior;
							case Direction.Medial: return this.imageListTFRightViewMedial;
							case Direction.Lateral: return this.imageListTFRightViewLateral;
							case Direction.Distal: return this.imageListTFRightViewDistal;
							case Direction.Proximal: return this.imageListTFRightViewProximal;
							default: return null;
						}
					}
					case ViewSelectorApplicationType.TTViewSelector:
					{
						switch (dir)
						{
							case Direction.Posterior: return this.imageListTTRightViewPosterior;
							case Direction.Anterior: return this.imageListTTRightViewAnterior;
							case Direction.Medial: return this.imageListTTRightViewMedial;
							case Direction.Lateral: return this.imageListTTRightViewLateral;
							case Direction.Distal: return this.imageListTTRightViewDistal;
							case Direction.Proximal: return this.imageListTTRightViewProximal;
							default: return null;
						}
					}
					case ViewSelectorApplicationType.TTPhotoSelector:
					{
						switch (dir)
						{
							case Direction.Posterior: return this.imageListTTRightPhotoPosterior;
							case Direction.Anterior: return this.imageListTTRightPhotoAnterior;
							case Direction.Medial: return this.imageListTTRightPhotoMedial;
							case Direction.Lateral: return this.imageListTTRightPhotoLateral;
							case Direction.Distal: return this.imageListTTRightPhotoDistal;
							case Direction.Proximal: return this.imageListTTRightPhotoProximal;
							default: return null;
						}
					}
					case ViewSelectorApplicationType.TRViewSelector:
					{
						switch (dir)
						{
							case Direction.Posterior: return this.imageListTRRightViewPosterior;
							case Direction.Anterior: return this.imageListTRRightViewAnterior;
							case Direction.Medial: return this.imageListTRRightViewMedial;
							case Direction.Lateral: return this.imageListTRRightViewLateral;
							case Direction.Distal: return this.imageListTRRightViewDistal;
							case Direction.Proximal: return this.imageListTRRightViewProximal;
							default: return null;
						}
					}
					case ViewSelectorApplicationType.TRPhotoSelector:
					{
						switch (dir)
						{
							case Direction.Posterior: return this.imageListTRRightPhotoPosterior;
							case Direction.Anterior: return this.imageListTRRightPhotoAnterior;
							case Direction.Medial: return this.imageListTRRightPhotoMedial;
							case Direction.Lateral: return this.imageListTRRightPhotoLateral;
							case Direction.Distal: return this.imageListTRRightPhotoDistal;
							case Direction.Proximal: return this.imageListTRRightPhotoProximal;
							default: return null;
						}
					}
					default: return null;
				}
			}
			// Bad arguments return null
			return null;
		}

		/// <summary>
		/// Returns the polygon stored at the position's integer value, which is null only if that
		/// slot was never filled.
		/// </summary>
		private Point[] GetClipRegionFromPictureBoxPosition(PictureBoxPosition pbPos)
		{
			if (clipRegions[(int)pbPos] != null)
				return this.clipRegions[(int)pbPos];
			return null;
		}


		/// <summary>
		/// Builds a region from the polygon in box-local coordinates and makes it the clip of that
		/// direction's Graphics object. That clip is then the hotspot tested by MouseMove and
		/// Click.
		/// </summary>
		public void SetClipRegion(Direction dir, Point[] points)
		{
			System.Drawing.Drawing2D.GraphicsPath clipPath = new System.Drawing.Drawing2D.GraphicsPath();
			clipPath.AddPolygon(points);
			Region clip = new Region(clipPath);

			// Replace discards any earlier clip, so calling this again after a side change fully
			// redefines the hotspot.
			this.graphics[(int)dir].SetClip(clip,System.Drawing.Drawing2D.CombineMode.Replace);
			clipPath.Dispose();
		}
  
		#region mouse events

		/// <summary>
		/// Highlights the box while the pointer, in box-local coordinates from e, is inside its
		/// hotspot polygon, and otherwise restores the frame for its selection state, so the
		/// highlight follows the polygon rather than the box's rectangle.
		/// </summary>
		private void directionBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			PictureBox pb = (PictureBox)sender;
			// The Tag must parse to 0–5, since it indexes this.graphics directly.
			int firstIndex = Convert.ToInt32(pb.Tag);
			Direction mDirection = (Direction)firstIndex;

			// check that the point is visible, if so, change image
			if (this.graphics[firstIndex].IsVisible(new Point(e.X,e.Y)))
			{
				// Highlight the correct picture box region
				this.GetPictureBoxFromDirection(mDirection).Image = this.GetImageListFromDirection(mDirection).Images[1];
				this.GetPictureBoxFromDirection(mDirection).Cursor = this.hotspotCursor;
			}
			else
			{
				// Set back to the correct image (depends if region highlighted or not)
				this.GetPictureBoxFromDirection(mDirection).Image = (mDirection == this.mode)? 
					this.GetImageListFromDirection(mDirection).Images[1] :
					this.GetImageListFromDirection(mDirection).Images[0];
				this.GetPictureBoxFromDirection(mDirection).Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// MouseMove stops firing once the pointer leaves the box, so this restores the box's
		/// normal or selected frame, which could otherwise stay highlighted.
		/// </summary>
		private void directionBox_MouseLeave(object sender, System.EventArgs e)
		{
			PictureBox pb = (PictureBox)sender;
			int firstIndex = Convert.ToInt32(pb.Tag);
			Direction mDirection = (Direction)firstIndex;
			this.Cursor = Cursors.Default;
			
			// Set back to the correct image (depends if region highlighted or not)
			this.GetPictureBoxFromDirection(mDirection).Image = (mDirection == this.mode)? 
				this.GetImageListFromDirection(mDirection).Images[1] : 
				this.GetImageListFromDirection(mDirection).Images[0];
		}

		/// <summary>
		/// Selects the clicked direction only when the pointer is inside its hotspot polygon, then
		/// raises RegionClick with that direction and the original EventArgs.
		/// </summary>
		private void directionBox_Click(object sender, System.EventArgs e)
		{
			PictureBox pb = (PictureBox)sender;
			// Tag property is converted from the originally declared datatype object to int
			// Force the cast from a (PictureBox)Sender object to an int
			int firstIndex = Convert.ToInt32(pb.Tag);

			Direction mDirection = (Direction)firstIndex;

			// The MouseMove event isn't always reliable or consistent, so we need to recheck
			// the graphics object isvisible function because the user may have clicked and released
			// the mouse very quickly
			
			// Gotta convert from screen points to client points because graphics.isvisible check isnt being
			// done in client code (should be relative to top left corner of view selector)
			Point screenPt = Cursor.Position;
			// Cursor.Position is in screen coordinates; PointToClient makes it relative to this
			// control, and subtracting the box's Left and Top makes it relative to the box, which
			// is the space the clip polygons use.
			Point clientPt = PointToClient(screenPt);

			// but the hotspot check relates clientPt to screen position of the control
			Point relativeClientPt = new Point(clientPt.X - pb.Left,clientPt.Y - pb.Top);

			// For example, with the Lateral box at (80,72), a client point of (100,90) becomes
			// (20,18) and is tested against that box's polygon.
			if (this.graphics[firstIndex].IsVisible(relativeClientPt))
			{
				// if its not the same mode, then swap the current active image
				if (mDirection != this.mode)
				{
					// switch back to image 0
					this.GetPictureBoxFromDirection(this.mode).Image = this.GetImageListFromDirection(this.mode).Images[0];
					// Only the old box is reset; the clicked box already shows frame 1 from the
					// MouseMove highlight that came before the click.
					this.mode = mDirection;
				}

				// Raise event if move to new position
				// Direction and EventArgs are passed to event
				if (this.RegionClick != null)
				{
					// Raised for every click inside a hotspot, including a click on the direction
					// that is already selected.
					RegionClickEventArgs e1 = new RegionClickEventArgs((Direction)firstIndex, e);
					this.RegionClick(this,e1);
				}
			}
		}
		#endregion
 
		#region RegionClick Event
		/// <summary>
		/// Raised after a click inside a direction's hotspot polygon, once mode has been updated to
		/// that direction.
		/// </summary>
		[Category("Action")]
		public event RegionClickEventHandler RegionClick;
		#endregion

	}
}
