/*
 * Paints a limb build as a vertical chain of component images, with each image's top connection
 * point attached to the previous image's bottom connection point. Optional clearance arrows and
 * rotated header text are drawn on the left. AddItem appends levels, links each one to the last
 * level and subscribes to its TargetChanged event, which resets scrolling, invalidates and flags
 * the scrollbar for recalculation. OnPaint lays the chain out from a scrolled origin, shifts it
 * left once if an image runs past the right edge, draws it, and then sizes the scrollbar from the
 * resulting bottom position. Initialise supplies the limb build that the clearance and header
 * drawing read during painting.
 */
namespace MELTAZA.ELNOREN.Forms.Controls
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Collections.Generic;
			
	using MELTAZA.ELNOREN.Data;
	using MELTAZA.ELNOREN.Editors;
	

	public class ComponentBuildPicture : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Anchor for the first level's top connection point before scrolling; Y stays at 55 and
		/// OnResize sets X to two thirds of the width.
		/// </summary>
		private Point origin;
		private ArrayList componentItems;
		private string imageCodeKey;
		private ArrayList clearanceIndicators;
		/// <summary>
		/// X columns for the clearance arrows (20) and the difference arrows (5); the header text
		/// and tick lines are placed relative to both.
		/// </summary>
		private int clearanceIndicatorXPos;
		private int clearanceDifferenceXPos;
		private bool showClearanceDifference;
		/// <summary>
		/// Connection point left after the last drawn level, in scrolled coordinates;
		/// LayoutScrollBar turns it into the content height it needs.
		/// </summary>
		private Point bottomPos;
		private LimbBuild targetLimbBuild;
		private bool showClearanceIndicators = true; 
		private bool flipImages;
		private string patientText; //text starting at top clearance indicator
		private string prosthesisText; //text starting at top clearance indicator
		/// <summary>
		/// Last client size handled by OnResize, so resize events with an unchanged size do
		/// nothing.
		/// </summary>
		private Size currentSize;
		private VScrollBar sbVertical;
		private OSImageCache imageCache;
		/// <summary>
		/// Set when a level's target changes so the next paint recomputes the scrollbar after
		/// layout; LayoutScrollBar clears it.
		/// </summary>
		private bool canLayoutScrollbar;

		public ComponentBuildPicture()
		{
			InitializeComponent();

			componentItems = new ArrayList();

			origin = new Point(0, 55);

			imageCodeKey = "imageCode";
			clearanceIndicatorXPos = 20;
			clearanceDifferenceXPos = 5;
			clearanceIndicators = new ArrayList();
			showClearanceDifference = true;

			bottomPos = new Point(0,0);
			currentSize = new Size(0,0);
			patientText = "Patient";
			prosthesisText = "Prosthesis";
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.sbVertical = new System.Windows.Forms.VScrollBar();
			this.SuspendLayout();
			// 
			// sbVertical
			// 
			this.sbVertical.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right));
			this.sbVertical.LargeChange = 50;
			this.sbVertical.Location = new System.Drawing.Point(135, 0);
			this.sbVertical.Name = "sbVertical";
			this.sbVertical.Size = new System.Drawing.Size(15, 150);
			this.sbVertical.SmallChange = 5;
			this.sbVertical.TabIndex = 0;
			this.sbVertical.Visible = false;
			this.sbVertical.Scroll += new System.Windows.Forms.ScrollEventHandler(this.sbVertical_Scroll);
			// 
			// ComponentBuildPicture
			//			
			this.Controls.Add(this.sbVertical);
			this.Name = "ComponentBuildPicture";
			this.ResumeLayout(false);
		}
		#endregion

		public void Initialise(LimbBuild targetLimbBuild)
		{
			this.targetLimbBuild = targetLimbBuild;
		}

		/// <summary>
		/// Links the new level both ways to the current last level, so the levels form a chain in
		/// insertion order. The first level has no PreviousLevel, which leaves it out of the
		/// right-edge check in DrawComponents.
		/// </summary>
		public ComponentBuildPictureLevel AddItem(ComponentBuildPictureLevel pictureLevel)
		{
			ComponentBuildPictureLevel previous = null;

			if(componentItems.Count > 0)
			{
				previous = (ComponentBuildPictureLevel)componentItems[componentItems.Count - 1];
			}
			componentItems.Add(pictureLevel);
			if(previous != null)
			{
				previous.NextLevel = pictureLevel;
				pictureLevel.PreviousLevel = previous;
			}

			pictureLevel.TargetChanged += new AssemblyChangedEventHandler(pictureLevel_TargetChanged);

			return pictureLevel;
		}
		
		/// <summary>
		/// Both convenience overloads wrap their source in a new level and go through the linking
		/// AddItem.
		/// </summary>
		public ComponentBuildPictureLevel AddItem(PropertyValueCollection article, string imageComponentName, int defaultTilt)
		{
			ComponentBuildPictureLevel pictureLevel = new ComponentBuildPictureLevel(article, imageComponentName, defaultTilt); 
			AddItem(pictureLevel);
			return pictureLevel;
		}

		public ComponentBuildPictureLevel AddItem(ComponentStatus component, string imageComponentName, int defaultTilt)
		{
			ComponentBuildPictureLevel pictureLevel = new ComponentBuildPictureLevel(component, imageComponentName, defaultTilt); 
			AddItem(pictureLevel);
			return pictureLevel;
		}

		/// <summary>
		/// Indicators keep their insertion order; the first one anchors the header text.
		/// </summary>
		public ClearanceIndicator AddClearanceIndicator(ClearanceIndicator newClearanceIndicator)
		{
			clearanceIndicators.Add(newClearanceIndicator);
			return newClearanceIndicator;
		}

		public ClearanceIndicator AddClearanceIndicator(ComponentBuildPictureLevel topLevel, ComponentBuildPictureLevel bottomLevel, string description)
		{
			ClearanceIndicator newClearanceIndicator = new ClearanceIndicator(topLevel, bottomLevel, description); 
			AddClearanceIndicator(newClearanceIndicator);
			return newClearanceIndicator;
		}

		public bool ShowClearanceIndicators
		{
			get { return showClearanceIndicators; }
			set { showClearanceIndicators = value; }
		}

		public bool FlipImages
		{
			get
			{
				return flipImages;
			}
			set
			{
				flipImages = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="OSImageCache"/> to use in retrieving the build component images.
		/// </summary>
		public OSImageCache ImageCache
		{
			get
			{
				return imageCache;
			}
			set 
			{
				imageCache = value;
			}
		}
			
		/// <summary>
		/// Sets the text printed next to the top clearance indicator, on the very left (only if BuildConnectsCompletely is true).
		/// </summary>
		public string PatientText
		{
			get
			{
				return patientText;
			}
			set
			{
				patientText = value;
			}
		}

		/// <summary>
		/// Sets the text printed next to the top clearance indicator, beside the patient text (only if BuildConnectsCompletely is true).
		/// </summary>
		public string ProsthesisText
		{
			get
			{
				return prosthesisText;
			}
			set
			{
				prosthesisText = value;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			if(!DesignMode && ClientSize != currentSize)
			{
				// Integer arithmetic, so a width of 450 puts the anchor at X 300.
				origin = new Point(this.Width * 2/3, origin.Y);
				// The scroll value is folded into bottomPos before the scroll is reset to 0, so
				// bottomPos matches an unscrolled layout when LayoutScrollBar runs before the next
				// paint. For example, bottomPos.Y 380 at scroll 40 becomes 420.
				bottomPos.Offset(0, sbVertical.Value);
				sbVertical.Value = 0;
				Invalidate();
				currentSize = ClientSize;
				LayoutScrollBar();
			}
		}

		private void DrawHeaderText(Graphics g)
		{
			if(clearanceIndicators.Count > 0 && targetLimbBuild.BuildConnectsCompletely)
			{
				ClearanceIndicator firstClearanceIndicator = (ClearanceIndicator)clearanceIndicators[0];
				// Moves to 5 px left of the difference column and 5 px above the first indicator's
				// top, then rotates by -90 degrees so both strings run upward. The second string's
				// local Y offset of 15 turns into an X offset after rotation, which places it
				// nearer the indicator column.
				g.TranslateTransform(clearanceDifferenceXPos-5, firstClearanceIndicator.TopLevelPos.Y - 5);
				g.RotateTransform(-90);
				g.DrawString(patientText, Font, Brushes.White, new PointF(0, 0));
				g.DrawString(prosthesisText, Font, Brushes.White, new PointF(0, clearanceIndicatorXPos - clearanceDifferenceXPos));
				// Undoes the rotation and then the translation, in reverse order, so drawing done
				// later is unaffected.
				g.RotateTransform(90);
				g.TranslateTransform(-clearanceDifferenceXPos+5, -(firstClearanceIndicator.TopLevelPos.Y - 5)); 
			}
		}

		private void DrawClearanceIndications(Graphics g)
		{
			if(targetLimbBuild.BuildConnectsCompletely)
			{
				foreach (ClearanceIndicator clearanceIndicator in clearanceIndicators)
				{	
					DrawClearanceIndicator(g, clearanceIndicator);

					if(showClearanceDifference)
					{
						DrawClearanceDifference(g, clearanceIndicator);
					}
				}
			}
		}

		private void DrawClearanceDifference(Graphics g, ClearanceIndicator clearanceIndicator)
		{
			// A TopLevelPos or BottomLevelPos of (0,0) counts as unset and nothing is drawn;
			// nothing is drawn either unless the bottom lies below the top.
			if(clearanceIndicator.TopLevelPos != new Point(0,0) && clearanceIndicator.BottomLevelPos != new Point(0,0))
			{
				int topOffsetIfPainSignPresent;
				int bottomOffsetIfPainSignPresent;
				Color textColor;

				if(clearanceIndicator.BottomLevelPos.Y > clearanceIndicator.TopLevelPos.Y)
				{
					// Each arrow end moves 20 px away from its level line according to the sign of
					// its difference: negative moves it down, positive moves it up, zero leaves
					// it. For example, BottomLevelPos.Y 300 with BottomDifference -12 puts the
					// lower tip at 320.
					if(clearanceIndicator.TopDifference < 0)
					{
						topOffsetIfPainSignPresent = 20;
					}
					else if(clearanceIndicator.TopDifference > 0)
					{
						topOffsetIfPainSignPresent = -20;
					}
					else
					{
						topOffsetIfPainSignPresent = 0;
					}

					if(clearanceIndicator.BottomDifference < 0)
					{
						bottomOffsetIfPainSignPresent = 20;
					}
					else if(clearanceIndicator.BottomDifference > 0)
					{
						bottomOffsetIfPainSignPresent = -20;
					}
					else
					{
						bottomOffsetIfPainSignPresent = 0;
					}

					// Only the bottom difference decides the text colour: zero uses ForeColor and
					// anything else uses DarkRed.
					if(clearanceIndicator.BottomDifference == 0)
					{
						textColor = this.ForeColor;
					}
					else
					{
						textColor = Color.DarkRed;
					}


					Pen pen = new Pen(Brushes.White, 1);
					g.DrawLine(pen, clearanceDifferenceXPos, clearanceIndicator.TopLevelPos.Y+topOffsetIfPainSignPresent, clearanceDifferenceXPos, clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent);

					Point[] topPoints = new Point[]
						{
							new Point(clearanceDifferenceXPos - 3, clearanceIndicator.TopLevelPos.Y+topOffsetIfPainSignPresent+7),
							new Point(clearanceDifferenceXPos, clearanceIndicator.TopLevelPos.Y+topOffsetIfPainSignPresent),
							new Point(clearanceDifferenceXPos + 3, clearanceIndicator.TopLevelPos.Y+topOffsetIfPainSignPresent+7)
						};
					g.DrawPolygon(Pens.White, topPoints);
					g.FillPolygon(Brushes.White, topPoints);

					Point[] bottomPoints = new Point[]
						{
							new Point(clearanceDifferenceXPos - 3, clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent-7),
							new Point(clearanceDifferenceXPos, clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent),
							new Point(clearanceDifferenceXPos + 3, clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent-7)
						};
					g.DrawPolygon(Pens.White, bottomPoints);
					g.FillPolygon(Brushes.White, bottomPoints);
					
					// Tick lines run from the difference column to 3 px short of the indicator
					// line, then resume 3 px past it and extend 20 px beyond it, leaving the
					// indicator line visible.
					g.DrawLine(pen, clearanceDifferenceXPos-3, clearanceIndicator.TopLevelPos.Y+topOffsetIfPainSignPresent, clearanceIndicatorXPos-3, clearanceIndicator.TopLevelPos.Y+topOffsetIfPainSignPresent);
					g.DrawLine(pen, clearanceIndicatorXPos+3, clearanceIndicator.TopLevelPos.Y+topOffsetIfPainSignPresent, clearanceIndicatorXPos+20, clearanceIndicator.TopLevelPos.Y+topOffsetIfPainSignPresent);
				
					
					// When the shifted bottom end lies below the build's last connection point,
					// the tick is drawn as one continuous line across the indicator column.
					if(clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent <= bottomPos.Y)
					{
						g.DrawLine(pen, clearanceDifferenceXPos-3, clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent, clearanceIndicatorXPos-3, clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent);
						g.DrawLine(pen, clearanceIndicatorXPos+3, clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent, clearanceIndicatorXPos+20, clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent);
					}
					else
					{
						g.DrawLine(pen, clearanceDifferenceXPos-3, clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent, clearanceIndicatorXPos+20, clearanceIndicator.BottomLevelPos.Y+bottomOffsetIfPainSignPresent);
					}

					// The text sits 13 px above or 2 px below the unshifted bottom level line; the
					// format gives, for example, "+12mm", "-12mm", or "±0mm" for zero.
					if(clearanceIndicator.ShowTextAboveBottomLine)
					{
						g.DrawString(clearanceIndicator.BottomDifference.ToString("+####0mm;-####0mm;±0mm"), Font, new SolidBrush(textColor), clearanceIndicatorXPos+3, clearanceIndicator.BottomLevelPos.Y-13);
					}
					else
					{
						g.DrawString(clearanceIndicator.BottomDifference.ToString("+####0mm;-####0mm;±0mm"), Font, new SolidBrush(textColor), clearanceIndicatorXPos+3, clearanceIndicator.BottomLevelPos.Y+2);
					}
				}					
			}
		}

		/// <summary>
		/// Draws a vertical double-headed arrow in the indicator column between the two level
		/// lines, with heads 7 px high and 6 px wide. Horizontal leaders run from the column to
		/// each level point's X.
		/// </summary>
		private void DrawClearanceIndicator(Graphics g, ClearanceIndicator clearanceIndicator)
		{
			if(clearanceIndicator.TopLevelPos != new Point(0,0) && clearanceIndicator.BottomLevelPos != new Point(0,0))
			{
				if(clearanceIndicator.BottomLevelPos.Y > clearanceIndicator.TopLevelPos.Y)
				{
					Pen pen = new Pen(Brushes.White, 1);
					g.DrawLine(pen, clearanceIndicatorXPos, clearanceIndicator.TopLevelPos.Y, clearanceIndicatorXPos, clearanceIndicator.BottomLevelPos.Y);

					Point[] topPoints = new Point[]
						{
							new Point(clearanceIndicatorXPos - 3, clearanceIndicator.TopLevelPos.Y + 7),
							new Point(clearanceIndicatorXPos, clearanceIndicator.TopLevelPos.Y),
							new Point(clearanceIndicatorXPos + 3, clearanceIndicator.TopLevelPos.Y + 7)
						};
					g.DrawPolygon(Pens.White, topPoints);
					g.FillPolygon(Brushes.White, topPoints);

					Point[] bottomPoints = new Point[]
						{
							new Point(clearanceIndicatorXPos - 3, clearanceIndicator.BottomLevelPos.Y - 7),
							new Point(clearanceIndicatorXPos, clearanceIndicator.BottomLevelPos.Y),
							new Point(clearanceIndicatorXPos + 3, clearanceIndicator.BottomLevelPos.Y - 7)
						};
					g.DrawPolygon(Pens.White, bottomPoints);
					g.FillPolygon(Brushes.White, bottomPoints);
					
					g.DrawLine(pen, clearanceIndicatorXPos-3, clearanceIndicator.TopLevelPos.Y, clearanceIndicator.TopLevelPos.X, clearanceIndicator.TopLevelPos.Y);
					g.DrawLine(pen, clearanceIndicatorXPos-3, clearanceIndicator.BottomLevelPos.Y, clearanceIndicator.BottomLevelPos.X, clearanceIndicator.BottomLevelPos.Y);
				}
			}
		}

		private void DrawComponents(Graphics g)
		{
			DrawComponents(g, Point.Empty);
		}

		/// <summary>
		/// The origin moves up by the scroll value; all layout uses these coordinates, so scrolling
		/// moves the whole chain.
		/// </summary>
		private Point GetScrolledOrigin()
		{
			Point scrolledOrigin = new Point(origin.X, origin.Y - sbVertical.Value);
			return scrolledOrigin;
		}

		private void DrawComponents(Graphics g, Point forceOffsetFromOrigin)
		{
			//Each level is either above or below the items already drawn - and depending on which side
			//the item is to be drawn the X and Y offsets are calculated. I've used a SortedList to store each drawn item
			//and simply use a self-incrementing counter per side to sort overlapping items ready for drawing after the 
			//calculations are complete.
			SortedList drawnItems = new SortedList();
			// Overlapping items get keys 1, 2, 3, and the others get 0, -1, -2. SortedList
			// enumerates keys in ascending order, so the non-overlapping items are drawn first,
			// latest-added first, and the overlapping ones follow in the order they were added.
			// For example, A (not overlapping) 0, B (overlapping) 1 and C (not overlapping) -1
			// draw as C, A, B.
			int topDown = 1;
			int bottomUp = 0;
			Point currentPos = GetScrolledOrigin();

			int xOffsetForRightAlignment = 0;
			

			// A forced offset comes only from the recursive call below and shifts the whole
			// layout.
			if(!forceOffsetFromOrigin.IsEmpty) currentPos.Offset(forceOffsetFromOrigin);

			bool prevLevelWasEmpty = false;

			if(componentItems != null && imageCache != null)
			{
				foreach(ComponentBuildPictureLevel itemLevel in componentItems)
				{
					MELTAZA.ELNOREN.Data.PropertyValueCollection Article;

					// The component's current properties take precedence over the level's fixed
					// article.
					if(itemLevel.Component != null)
					{
						Article = itemLevel.Component.CurrentProperties;
					}
					else
					{
						Article = itemLevel.Article;
					}

					if(Article != null)
					{
						//adjust current position based on whether the article connects to the top of the previous or not
						if(prevLevelWasEmpty)
						{
							// After an empty level the chain moves down 50 px, unless the article
							// declares connectsToPreviousComponent as true; a missing property
							// also causes the gap.
							if(Article.propertyExists("connectsToPreviousComponent"))
							{
								if(!(bool)Article["connectsToPreviousComponent"].getFirstValueOrDefault(false))
								{
									currentPos.Offset(0, 50);
								}
							}
							else
							{
								currentPos.Offset(0, 50);
							}

						}

						// An article without an image code asks the cache with an empty code; if
						// no image comes back, the position is not advanced and the level takes no
						// space.
						ComponentBuildPictureItem item = imageCache.GetImage(itemLevel.ImageComponentName, (string)Article[imageCodeKey].getFirstValueOrDefault(""), itemLevel.DefaultTilt, imageCodeKey, itemLevel.AmputationLevel);
						itemLevel.ComponentBuildPictureItem = item;

						if(item != null && item.Image != null)
						{
							
							//place the top connection point of the image on to the current position
							if(FlipImages)
							{
								// Flipped images measure the connection X from the right edge of
								// the mirrored image.
								currentPos.Offset(-(item.FlippedImage.Width - item.TopPos.X), -item.TopPos.Y);
							}
							else
							{
								Point topPos = item.TopPos;
								currentPos.Offset(-topPos.X, -item.TopPos.Y);
							}

							// AbsolutePos is the image's top-left corner once its top connection
							// point sits on currentPos. For example, currentPos (200,55), TopPos
							// (30,0) and BottomPos (25,120), unflipped, give AbsolutePos (170,55)
							// and a next connection point of (195,175).
							item.AbsolutePos = currentPos;

							if(itemLevel.PreviousLevel != null)
							{
								Point itemAbsPos = item.AbsolutePos;
								// Only levels after the first are checked, and the largest
								// overflow is kept. For example, a client width of 300 with an
								// image at X 250 that is 80 wide gives 30.
								int potentialOffset = itemAbsPos.X + item.Image.Width - ClientSize.Width;

								if(potentialOffset > xOffsetForRightAlignment)
								{
									xOffsetForRightAlignment = potentialOffset;
								}
							}
							if(item.TopOverlaps) //item is drawn at the top of the previous item (e.g. pod covers the foot)
							{
								
								drawnItems.Add(topDown++, item);
							}
							else //item is drawn at the bottom of the previous item (e.g. foot covers the pod)
							{
								drawnItems.Add(bottomUp--, item);
							}

							if(FlipImages)
							{
								currentPos.Offset(item.FlippedImage.Width - item.BottomPos.X, item.BottomPos.Y);
							}
							else
							{
								Point bottomPos = item.BottomPos;
								currentPos.Offset(bottomPos.X, item.BottomPos.Y);
							}
						}

						prevLevelWasEmpty = false;

					}
					else
					{
						//no item exists for this level - we don't want to draw the item with the size of "no component"
						itemLevel.ComponentBuildPictureItem = null;
						prevLevelWasEmpty = true;
					}
				}

				// This is assigned on every pass, so after a shifted redraw it holds the shifted
				// position.
				bottomPos = currentPos;

				// Draws only when nothing overflows or this is already the shifted pass; otherwise
				// the layout repeats once, moved left by the overflow, and the forced offset stops
				// any further recursion. Clearance lines are drawn before the images, so the
				// images paint over them.
				if(xOffsetForRightAlignment <= 0 || !forceOffsetFromOrigin.IsEmpty)
				{
					if(ShowClearanceIndicators) DrawClearanceIndications(g);
			
					foreach(ComponentBuildPictureItem item in drawnItems.Values)
					{
						if(FlipImages)
						{
							// The flipped image is drawn at the unflipped image's size.
							g.DrawImage(item.FlippedImage, item.AbsolutePos.X, item.AbsolutePos.Y, item.Image.Width, item.Image.Height);
				
						}
						else
						{
							g.DrawImage(item.Image, item.AbsolutePos.X, item.AbsolutePos.Y, item.Image.Width, item.Image.Height);
						}
					}
				}
				else
				{
					DrawComponents(g, new Point(-xOffsetForRightAlignment, 0));
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			if(!DesignMode)
			{
				// Layout comes first so that bottomPos is current before the scrollbar is
				// recalculated, which happens only when a level change asked for it.
				DrawComponents(e.Graphics);
				DrawHeaderText(e.Graphics);
				if(canLayoutScrollbar)
				{
					LayoutScrollBar();
				}
			}
		}

		private void LayoutScrollBar()
		{
			// Because bottomPos is in scrolled coordinates, this equals bottomPos.Y plus the
			// scroll value plus a 20 px margin. For example, height 300, bottomPos.Y 400 and
			// scroll 0 give 420, which exceeds 300, so Maximum becomes 400 + 55 + 20 - 300 = 175.
			int requiredHeight = bottomPos.Y - GetScrolledOrigin().Y + origin.Y + 20;
			if(requiredHeight > ClientSize.Height)
			{
				sbVertical.Visible = true;
				sbVertical.Maximum = bottomPos.Y + origin.Y + 20 - ClientSize.Height;
			}
			else
			{
				// When everything fits, the bar is hidden and the scroll is reset so the chain
				// draws from the origin.
				sbVertical.Visible = false;
				sbVertical.Value = 0;
			}
			canLayoutScrollbar = false;
		}

		private void pictureLevel_TargetChanged(object sender, EventArgs e)
		{
			if(!DesignMode)
			{
				// Scrolling returns to the top because the chain's height may change; the flag
				// lets the next paint resize the scrollbar after layout.
				sbVertical.Value = 0;
				Invalidate();
				canLayoutScrollbar = true;
			}
		}

		private void sbVertical_Scroll(object sender, ScrollEventArgs e)
		{
			// Repaints with the new scroll value, which GetScrolledOrigin applies.
			Invalidate();
		}
	}
}
