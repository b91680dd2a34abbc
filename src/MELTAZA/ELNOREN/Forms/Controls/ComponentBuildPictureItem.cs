using System;
using System.Drawing;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// One component's picture for the build picture, as the catalogue's "Images" product gives
	/// it: the picture, the smaller picture shown in its component row, the points where it joins
	/// the component above (TopPos) and below (BottomPos), the points its clearance is measured
	/// between, and whether it is drawn over the component above. All points are in the
	/// picture's own pixels. ComponentBuildPicture sets AbsolutePos, the picture's top left corner
	/// in the control, each time it lays the build out.
	/// </summary>
	public class ComponentBuildPictureItem
	{
		#region Fields
		private readonly Image image;
		private Image flippedImage;
		private readonly Image componentRowImage;
		private readonly Point topPos;
		private readonly Point bottomPos;
		private readonly bool topOverlaps;
		private Point absolutePos;
		private Point clearanceMeasureTopPos;
		private Point clearanceMeasureBottomPos;
		#endregion

		#region Construction
		/// <summary>Any picture may be null: the catalogue had none.</summary>
		public ComponentBuildPictureItem(Image image, Image componentRowImage, Point topPos, Point bottomPos, bool topOverlaps)
		{
			this.image = image;
			this.componentRowImage = componentRowImage;
			this.topPos = topPos;
			this.bottomPos = bottomPos;
			this.topOverlaps = topOverlaps;
		}
		#endregion

		#region Properties
		/// <summary>The picture drawn in the build picture.</summary>
		public Image Image
		{
			get { return image; }
		}

		/// <summary>
		/// The picture mirrored left to right, for a build on the other side; made on first use
		/// and kept. Null when there is no picture.
		/// </summary>
		public Image FlippedImage
		{
			get
			{
				if (flippedImage == null && image != null)
				{
					Bitmap mirrored = new Bitmap(image);
					mirrored.RotateFlip(RotateFlipType.RotateNoneFlipX);
					flippedImage = mirrored;
				}
				return flippedImage;
			}
		}

		/// <summary>The picture shown in the component's row; null when the catalogue has none.</summary>
		public Image ComponentRowImage
		{
			get { return componentRowImage; }
		}

		/// <summary>Where the component above joins this one, in the picture's pixels.</summary>
		public Point TopPos
		{
			get { return topPos; }
		}

		/// <summary>Where the component below joins this one, in the picture's pixels.</summary>
		public Point BottomPos
		{
			get { return bottomPos; }
		}

		/// <summary>
		/// True when the picture is drawn over the component above it (a pylon over the foot
		/// adapter); false when the component above is drawn over it.
		/// </summary>
		public bool TopOverlaps
		{
			get { return topOverlaps; }
		}

		/// <summary>The picture's top left corner in the build picture, set at each layout.</summary>
		public Point AbsolutePos
		{
			get { return absolutePos; }
			set { absolutePos = value; }
		}

		/// <summary>The upper end of the clearance measured over this component, in the picture's pixels.</summary>
		public Point ClearanceMeasureTopPos
		{
			get { return clearanceMeasureTopPos; }
			set { clearanceMeasureTopPos = value; }
		}

		/// <summary>The lower end of the clearance measured over this component, in the picture's pixels.</summary>
		public Point ClearanceMeasureBottomPos
		{
			get { return clearanceMeasureBottomPos; }
			set { clearanceMeasureBottomPos = value; }
		}
		#endregion
	}
}
