/*
 * Draws one side of a limb and its measurement statistics into an off-screen bitmap, then copies
 * that bitmap onto the control. The limb image is cut at a vertical axis, and only the left or
 * right part is shown. Next to it, three rounded columns show per-level AP, ML and circumference
 * values, with horizontal level lines, a length line and a volume box. Drawing needs the bitmap
 * and its Graphics, which are created when the window handle is created. It also needs LimbStats
 * and DisplaySettings to be set. Painting, a Position change or a DataChanged event from the
 * statistics all redraw everything through UpdateDisplay.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Tools
{
	internal class LimbStatisticsDisplay : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Designer container; Dispose releases it, but the off-screen bitmap is released
		/// separately in the HandleDestroyed handler.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Which part of the limb image is drawn; left and right mirror the whole layout, and
		/// otherSide suppresses drawing.
		/// </summary>
		private MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side pos;
		/// <summary>
		/// Layout, colour, font and text settings for every drawn element; UpdateGraphics also
		/// writes the length control's position back into it for historical data.
		/// </summary>
		private LimbStatisticsDisplayInfo displaySettings = null;
		/// <summary>
		/// Statistics being shown; its DataChanged event triggers a full redraw.
		/// </summary>
		private LimbStatistics limbStats = null;

		/// <summary>
		/// Back buffer sized to the client area at handle creation; every frame is composed here
		/// and then copied to the screen in one call.
		/// </summary>
		private System.Drawing.Bitmap offScreenBitmap = null;
		/// <summary>
		/// Graphics drawing into offScreenBitmap; it is null until HandleCreated has run, so
		/// UpdateGraphics must not run before that.
		/// </summary>
		private System.Drawing.Graphics offScreenDC = null;

		public LimbStatisticsDisplay()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		internal LimbStatisticsDisplayInfo DisplaySettings
		{
			get { return displaySettings; }
			set {displaySettings = value;}
		}

		internal LimbStatistics LimbStats
		{
			get { return limbStats; }
			// Each assignment of a non-null value adds another DataChanged subscription, so the
			// control redraws whenever the statistics report a change.
			set 
			{ 
				limbStats = value;
				if (limbStats != null)
					limbStats.DataChanged += new DataChangedEvent(limbStats_DataChanged);
			}
		}

		internal MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side Position
		{
			get { return pos; }
			// Redraws only when the side actually changes, so assigning the same value again costs
			// nothing.
			set
			{
				if (pos != value)
				{
					pos = value;
					UpdateDisplay();
				}
			}
		}

		/// <summary>
		/// Composes the frame and then runs the UI step, which currently does nothing.
		/// </summary>
		public void UpdateDisplay()
		{
			UpdateGraphics();
			UpdateUI();
		}

		private void UpdateGraphics()
		{
			int bitmapLeft = 0;
			int bitmapTop = 0;
			int bitmapWidth = 0;
			int bitmapHeight = 0;
			int displayLeft = 0;
			int displayTop = 0;
			int displayWidth = 0;
			int displayHeight = 0;

			// Without statistics, settings or a usable side, the bitmap is not redrawn; it is
			// still copied to the screen below, showing whatever it held before.
			if ((limbStats != null) && (displaySettings != null) && (pos != MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.otherSide))
			{
				LimbDisplayInfo limbDisplaySettings = DisplaySettings.LimbDisplaySettings;
				LevelStatsDisplayInfo levelStatsDisplaySettings = DisplaySettings.StatsDisplaySettings;
				LevelLineDisplayInfo levelLineDisplaySettings = DisplaySettings.LevelLineDisplaySettings;
				VolumeDisplayInfo volumeDisplaySettings = DisplaySettings.VolumeDisplaySettings;

				// Clears the whole client area first, because every element below is drawn over
				// the previous frame.
				offScreenDC.FillRectangle(new SolidBrush(MELTAZA.CI.OBColor.SilverGray50), ClientRectangle);

				if (limbDisplaySettings.LimbImage != null)
				{
					bitmapTop = 0;
					bitmapHeight = limbDisplaySettings.LimbImage.Height;
					// The source rectangle is the part of the image left of LimbAxis for the left
					// side, and the part from LimbAxis to the right edge for the right side.
					if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
					{
						bitmapLeft = 0;
						bitmapWidth = limbDisplaySettings.LimbAxis;
					}
					else if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.right)
					{
						bitmapLeft = limbDisplaySettings.LimbAxis;
						bitmapWidth = limbDisplaySettings.LimbImage.Width - limbDisplaySettings.LimbAxis;
					}
					displayLeft = 0;
					displayHeight = limbDisplaySettings.DisplayHeight;
					// Scales the source width by the same factor as the height so the aspect ratio
					// is kept, e.g. a source 100 wide and 400 high shown 300 high gives
					// ceil(100*0.75)=75.
					displayWidth = Convert.ToInt32(Math.Ceiling(bitmapWidth * ((double)displayHeight / bitmapHeight)));
					if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
					{
						// Pushes the left half to the control's right edge and the right half to
						// its left edge, so the cut at LimbAxis always lies on the inner edge.
						displayLeft = ClientSize.Width - displayWidth;
					}
					else if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.right)
					{
						displayLeft = 0;
					}

					offScreenDC.DrawImage(
						limbDisplaySettings.LimbImage, 
						new Rectangle(displayLeft, displayTop, displayWidth, displayHeight),
						new Rectangle(bitmapLeft, bitmapTop, bitmapWidth, bitmapHeight),
						GraphicsUnit.Pixel);
				}

				SolidBrush colBrush = null;
				SolidBrush textBrush = null;
				SolidBrush volumeBrush = null;
				Pen colPen = null;
				Pen levelPen = null;
				float textLeft = 0;
				float textTop = 0;

				string[] colLabel = {levelStatsDisplaySettings.APText, 
										levelStatsDisplaySettings.MLText,
										"Circ"};
				Color[] colColors = {levelStatsDisplaySettings.APColumnColor,
										levelStatsDisplaySettings.MLColumnColor,
										levelStatsDisplaySettings.CircColumnColor};

				int left = 0, top = 0, width = 0, height = 0;

				// Pen for the circumference icon; it and the labels switch to the disabled colour
				// when the statistics are invalid.
				colPen = new Pen(limbStats.Valid ? levelStatsDisplaySettings.LabelColor :
					levelStatsDisplaySettings.DisabledLabelColor);
				for (int i=0; i < 3; i++)
				{
					colBrush = new SolidBrush(colColors[i]);
					// Columns start at the image's ZeroPos mapped into display pixels plus
					// TopOffset; their height is the mapped MaxLenPos plus BottomOffset.
					top = Convert.ToInt32(Math.Ceiling(limbDisplaySettings.ZeroPos * ((double)displayHeight / bitmapHeight))) +
						levelStatsDisplaySettings.TopOffset;
					width = levelStatsDisplaySettings.ColumnWidth;
					height = Convert.ToInt32(Math.Ceiling(
						limbDisplaySettings.MaxLenPos * ((double)displayHeight / bitmapHeight))) +
						levelStatsDisplaySettings.BottomOffset;
					// Left side places columns from x=0 outward; right side mirrors them, e.g.
					// width 222, ColumnWidth 40, ColumnDistance 5 puts column 0 at 222-(10+120)=92
					// and column 2 at 182, ending flush at the right edge.
					if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
						left = i * levelStatsDisplaySettings.ColumnWidth + i * levelStatsDisplaySettings.ColumnDistance;
					else if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.right)
						left = ClientRectangle.Width - ((2 - i) * levelStatsDisplaySettings.ColumnDistance + 
							(3  - i) * levelStatsDisplaySettings.ColumnWidth);

					offScreenDC.FillPath(colBrush, GetRoundedRect(new Rectangle(left, top, width, height),
						levelStatsDisplaySettings.ColumnRadius));

					colBrush.Dispose();

					textBrush = new SolidBrush(limbStats.Valid ? levelStatsDisplaySettings.LabelColor :
						levelStatsDisplaySettings.DisabledLabelColor);

					// The circumference column gets a flat ellipse instead of text, e.g.
					// ColumnWidth 40 gives width 32 and height round(36*0.333)=12.
					if (colLabel[i] == "Circ")
					{
						offScreenDC.DrawEllipse(colPen, left + 4, top + 12, 
							levelStatsDisplaySettings.ColumnWidth - 8, Convert.ToInt32(Math.Round((levelStatsDisplaySettings.ColumnWidth - 4) * 0.333)));
					}
					else
					{
						SizeF colStringSize = offScreenDC.MeasureString(colLabel[i], levelStatsDisplaySettings.LabelFont);

						// Centres the label horizontally inside its column, 10 pixels below the
						// column top.
						textLeft = left + (width - colStringSize.Width) / 2;
						textTop = top + 10;
						offScreenDC.DrawString(
							colLabel[i], 
							levelStatsDisplaySettings.LabelFont, 
							textBrush, 
							textLeft, 
							textTop);
					}

					textBrush.Dispose();
				}

				levelPen= new Pen(levelLineDisplaySettings.DefColor, 
					levelLineDisplaySettings.DefLineWidth);
				textBrush = new SolidBrush(levelLineDisplaySettings.DefTextColor);
				int levelX1 = 0, levelY1 = 0;
				int levelX2 = 0, levelY2 = 0;
				int levelY3 = 0;
				float textWidth = 0;
				double scale = 1;
				SizeF LevelTextSize = new SizeF(0, 0);
				float LevelTextLeft = 0;
				float LevelTextTop = 0;
				SizeF statsTextSize = new SizeF(0,  0);
				float statsTextLeft = 0;
				float statsTextTop = 0;

				foreach(object obj in limbStats.LimbLevelStats)
				{
					// Only LevelStatistics entries are drawn; any other object in the collection
					// is skipped.
					if (obj is LevelStatistics)
					{
						LevelStatistics levelAxesStat = (LevelStatistics)obj;
						// Units per display pixel: RefLength spread over the mapped distance from
						// ZeroPos to MaxLenPos, e.g. RefLength 500 over 300 pixels gives about
						// 1.667.
						scale = limbStats.RefLength / 
							((limbDisplaySettings.MaxLenPos - limbDisplaySettings.ZeroPos) * ((double)displayHeight / bitmapHeight));

						// Simplifies to (RefLength - Level)/scale, so level 0 lands on the
						// MaxLenPos line and level RefLength on ZeroPos; with the numbers above,
						// level 200 lies ceil(300/1.667)=180 pixels below ZeroPos.
						height = Convert.ToInt32(Math.Ceiling(
							(limbStats.LimbLength - levelAxesStat.Level + (limbStats.RefLength - limbStats.LimbLength)) / scale));

						// The level line runs from just past the three-column block to LineEdgeGap
						// from the far edge, mirrored for the right side.
						if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
						{
							levelX1 = (3 * levelStatsDisplaySettings.ColumnWidth + 
								2 * levelStatsDisplaySettings.ColumnDistance) +
								levelLineDisplaySettings.LineStatsGap;
							levelX2 = ClientRectangle.Width - levelLineDisplaySettings.LineEdgeGap;
						}
						else
						{
							levelX1 = levelLineDisplaySettings.LineEdgeGap;
							levelX2 = ClientRectangle.Width - ((3 * levelStatsDisplaySettings.ColumnWidth + 
								2 * levelStatsDisplaySettings.ColumnDistance) +
								levelLineDisplaySettings.LineStatsGap);
						}

						levelY1 = Convert.ToInt32(Math.Ceiling(
							limbDisplaySettings.ZeroPos * ((double)displayHeight / bitmapHeight) +
							height));
						levelY2 = levelY1;

						// The label is the distance LimbLength - Level, and Convert.ToInt32 rounds
						// it to the nearest whole number.
						LevelTextSize = offScreenDC.MeasureString(
							Convert.ToInt32(limbStats.LimbLength - levelAxesStat.Level).ToString(),
							levelLineDisplaySettings.LevelTextFont);

						if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
						{
							LevelTextLeft = levelX1 + levelLineDisplaySettings.LineLabelGap;
						}
						else
						{
							LevelTextLeft = levelX2 - levelLineDisplaySettings.LineLabelGap - LevelTextSize.Width;
						}
						LevelTextTop = levelY1 - LevelTextSize.Height/2;

						offScreenDC.DrawString(
							Convert.ToInt32(limbStats.LimbLength - levelAxesStat.Level).ToString(),
							levelLineDisplaySettings.LevelTextFont, 
							textBrush, 
							LevelTextLeft,
							LevelTextTop);

						// The line is drawn in two pieces that leave a gap with one pixel of
						// padding around the label, so the text is never crossed out.
						offScreenDC.DrawLine(levelPen, 
							levelX1, 
							levelY1,
							(int)(LevelTextLeft - 1), 
							levelY2);

						offScreenDC.DrawLine(levelPen, 
							(int)(LevelTextLeft + LevelTextSize.Width + 1), 
							levelY1,
							levelX2, 
							levelY2);

						// Each level's three statistics are written centred on their own column,
						// at the height of the level line.
						string[] statLabel = {Convert.ToInt32(levelAxesStat.APStatistic).ToString(), 
												Convert.ToInt32(levelAxesStat.MLStatistic).ToString(),
												Convert.ToInt32(levelAxesStat.CircStatistic).ToString()};
						for (int i=0; i < 3; i++)
						{
							statsTextSize = offScreenDC.MeasureString(statLabel[i], levelLineDisplaySettings.StatsTextFont);

							if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
							{
								statsTextLeft = i * levelStatsDisplaySettings.ColumnWidth + 
									i * levelStatsDisplaySettings.ColumnDistance + 
									levelStatsDisplaySettings.ColumnWidth / 2f - statsTextSize.Width / 2;
							}
							else
							{
								statsTextLeft = ClientRectangle.Width - ((2 - i) * levelStatsDisplaySettings.ColumnDistance + 
									(3  - i) * levelStatsDisplaySettings.ColumnWidth) +
									levelStatsDisplaySettings.ColumnWidth / 2f - statsTextSize.Width / 2;
							}
							statsTextTop = levelY1 - statsTextSize.Height/2;

							offScreenDC.DrawString(
								statLabel[i],
								levelLineDisplaySettings.StatsTextFont,
								textBrush, 
								statsTextLeft,
								statsTextTop);
						}
					}
				}

				// Final line at MaxLenPos marks the full limb length; it uses the same horizontal
				// extent and label gap as the level lines.
				levelY1 = Convert.ToInt32(Math.Ceiling(
					limbDisplaySettings.MaxLenPos * ((double)displayHeight / bitmapHeight)));
				levelY2 = levelY1;

				if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
				{
					levelX1 = (3 * levelStatsDisplaySettings.ColumnWidth + 
						2 * levelStatsDisplaySettings.ColumnDistance) +
						levelLineDisplaySettings.LineStatsGap;
					levelX2 = ClientRectangle.Width - levelLineDisplaySettings.LineEdgeGap;
				}
				else
				{
					levelX1 = levelLineDisplaySettings.LineEdgeGap;
					levelX2 = ClientRectangle.Width - ((3 * levelStatsDisplaySettings.ColumnWidth + 
						2 * levelStatsDisplaySettings.ColumnDistance) +
						levelLineDisplaySettings.LineStatsGap);
				}

				// Shows the length rounded up, or 0 when the statistics are invalid.
				LevelTextSize = offScreenDC.MeasureString(limbStats.Valid ? 
					Convert.ToInt32(Math.Ceiling(limbStats.LimbLength)).ToString() : 
					Convert.ToString(0), 
					levelLineDisplaySettings.LevelTextFont);

				if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
				{
					LevelTextLeft = levelX1 + levelLineDisplaySettings.LineLabelGap;
				}
				else
				{
					LevelTextLeft = levelX2 - levelLineDisplaySettings.LineLabelGap - LevelTextSize.Width;
				}
				LevelTextTop = levelY1 - LevelTextSize.Height/2;

				offScreenDC.DrawString(
					limbStats.Valid ? Convert.ToInt32(Math.Ceiling(limbStats.LimbLength)).ToString() : 
                    Convert.ToString(0),
					levelLineDisplaySettings.LevelTextFont, 
					textBrush, 
					LevelTextLeft,
					LevelTextTop);

				offScreenDC.DrawLine(levelPen, 
					levelX1, 
					levelY1,
					(int)(LevelTextLeft - 1), 
					levelY2);

				offScreenDC.DrawLine(levelPen, 
					(int)(LevelTextLeft + LevelTextSize.Width + 1), 
					levelY1,
					levelX2, 
					levelY2);

				string textString = string.Empty;
				// For historical statistics the caption has no value or unit, because the value
				// and units are placed separately next to the length control below.
				if (limbStats.Type == LimbStatsType.Historical)
				{
					textString = levelStatsDisplaySettings.LengthText + ": ";
				}
				else
				{
					textString = levelStatsDisplaySettings.LengthText + ": " + 
                        (limbStats.Valid ? Convert.ToInt32(Math.Ceiling(limbStats.LimbLength)).ToString() : 
                        Convert.ToString(0)) + 
                        " " + levelStatsDisplaySettings.MMText;
				}

				textBrush = new SolidBrush(limbStats.Valid ? levelStatsDisplaySettings.LabelColor :
					levelStatsDisplaySettings.DisabledLabelColor);

				textLeft = 0;
				textTop = 0;

				SizeF TextSize = offScreenDC.MeasureString(textString, levelStatsDisplaySettings.LabelFont);
				if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
				{
					textLeft = 0;
				}
				else if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.right)
				{
					textLeft = ClientRectangle.Width - (3 * levelStatsDisplaySettings.ColumnWidth +
						2 * levelStatsDisplaySettings.ColumnDistance);
				}
				// Centres the caption vertically on the MaxLenPos line.
				textTop = Convert.ToSingle(
					limbDisplaySettings.MaxLenPos * ((double)displayHeight / bitmapHeight) -
					TextSize.Height / 2.0); 

				offScreenDC.DrawString(textString, levelStatsDisplaySettings.LabelFont, textBrush, 
					textLeft, textTop);

				if (limbStats.Type == LimbStatsType.Historical)
				{
					// Historical layout puts the unit text at the right end of the column block
					// and a second, OriginalText row 24 pixels lower. That row starts at the
					// caption's x unless doing so would run into the length control.
					SizeF originalSize = offScreenDC.MeasureString(DisplaySettings.StatsDisplaySettings.OriginalText, 
						levelStatsDisplaySettings.LabelFont);

					float controlLeft = 0f;
					if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
					{
						controlLeft = (3 * levelStatsDisplaySettings.ColumnWidth + 
							2 * levelStatsDisplaySettings.ColumnDistance) -
							offScreenDC.MeasureString(DisplaySettings.StatsDisplaySettings.MMText, 
							levelStatsDisplaySettings.LabelFont).Width;
					}
					else		// POSISION EQUALS S_RIGHT
					{
						controlLeft = ClientRectangle.Width -
							offScreenDC.MeasureString(DisplaySettings.StatsDisplaySettings.MMText, 
							levelStatsDisplaySettings.LabelFont).Width;
					}
					offScreenDC.DrawString(
						DisplaySettings.StatsDisplaySettings.MMText,
						levelStatsDisplaySettings.LabelFont, 
						textBrush, 
						controlLeft,
						textTop);
					offScreenDC.DrawString(
						DisplaySettings.StatsDisplaySettings.OriginalText, 
						levelStatsDisplaySettings.LabelFont, textBrush, 
						textLeft < controlLeft - 
						DisplaySettings.StatsDisplaySettings.LengthControlWidth - originalSize.Width ? 
						textLeft : 
						controlLeft - DisplaySettings.StatsDisplaySettings.LengthControlWidth - originalSize.Width, 
						textTop + 24);
					offScreenDC.DrawString(
						DisplaySettings.StatsDisplaySettings.MMText, 
						levelStatsDisplaySettings.LabelFont, textBrush, 
						controlLeft, textTop + 24);

					// Writes the length control's position into the shared settings, centred on
					// the MaxLenPos line and ending where the unit text begins, so the control
					// tracks the drawn layout.
					DisplaySettings.StatsDisplaySettings.LengthControlTop = Convert.ToInt32(Math.Ceiling(
						limbDisplaySettings.MaxLenPos * ((double)displayHeight / bitmapHeight))) - 
						Convert.ToInt32(Math.Ceiling(
						DisplaySettings.StatsDisplaySettings.LengthControlHeight / 2.0));

					DisplaySettings.StatsDisplaySettings.LengthControlLeft = (int)controlLeft - 
						DisplaySettings.StatsDisplaySettings.LengthControlWidth;
				}

				textBrush.Dispose();

				volumeBrush= new SolidBrush(volumeDisplaySettings.VolumeColor);
				textBrush = new SolidBrush(limbStats.Valid ? volumeDisplaySettings.LabelFontColor :
					volumeDisplaySettings.DisabledFontColor);
				SolidBrush valueBrush = new SolidBrush(volumeDisplaySettings.ValueFontColor);

				// Volume box sits at the bottom of the client area, as wide as the three columns,
				// on the same side as the columns.
				height = volumeDisplaySettings.VolumeHeight;
				width = 3 * levelStatsDisplaySettings.ColumnWidth + 2 * levelStatsDisplaySettings.ColumnDistance;
				top = ClientRectangle.Height - height;
				if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.left)
					left = 0;
				else if (Position == MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Side.right)
					left = ClientRectangle.Width - width;

				offScreenDC.FillPath(volumeBrush, 
					GetRoundedRect(new Rectangle(left, top, width, height),
					DisplaySettings.StatsDisplaySettings.ColumnRadius));

				// Volume is rounded up; when the statistics are invalid, the value row is left
				// blank while the caption is still drawn.
				string valueString = limbStats.Valid ? Convert.ToInt32(Math.Ceiling(limbStats.LimbVolume)).ToString() : string.Empty;
				TextSize = offScreenDC.MeasureString(volumeDisplaySettings.VolumeText, volumeDisplaySettings.LabelFont);
				textLeft = left + (width - TextSize.Width) / 2;
				// Caption sits just above the box's vertical middle and the value just below it,
				// each 2 pixels from the centre.
				textTop = top + height / 2f - TextSize.Height - 2;
				offScreenDC.DrawString(volumeDisplaySettings.VolumeText, volumeDisplaySettings.LabelFont, 
					textBrush, textLeft, textTop);

				TextSize = offScreenDC.MeasureString(valueString, volumeDisplaySettings.ValueFont);
				textLeft = left + (width - TextSize.Width) / 2;
				textTop = top + height / 2f + 2;
				offScreenDC.DrawString(valueString, volumeDisplaySettings.ValueFont, 
					valueBrush, textLeft, textTop);


				valueBrush.Dispose();
				textBrush.Dispose();
				volumeBrush.Dispose();
				colPen.Dispose();
				levelPen.Dispose();
			}

			// Copies the finished back buffer through a new Graphics on the control rather than
			// the paint arguments, so calls from the event and property paths reach the screen
			// too.
			Graphics graphics = CreateGraphics();
			graphics.DrawImageUnscaled(offScreenBitmap,
				new Rectangle(0, 0, offScreenBitmap.Width, offScreenBitmap.Height));
			graphics.Dispose();
		}

		private void UpdateUI()
		{

		}

		/// <summary>
		/// Builds a closed path with quarter-circle corners, added clockwise from the top-left
		/// corner.
		/// </summary>
		private System.Drawing.Drawing2D.GraphicsPath GetRoundedRect(Rectangle rect, int radius)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

			// if corner radius is less than or equal to zero, 
			// return the original rectangle not rounded 
			if( radius <= 0 ) 
			{
				path.AddRectangle(rect);
				path.CloseFigure();
				return path;
			}

			// if the corner radius is greater than 0
			if (radius >= (Math.Min(rect.Width, rect.Height)/2.0))
			{
				radius = (Int32)(Math.Min(rect.Width, rect.Height)/2.0);
			}

			Rectangle cornerRect = new Rectangle(rect.Location, 
				new Size(2*radius, 2*radius));

			path.AddArc(cornerRect, 180, 90);

			cornerRect.X = rect.Right - 2 * radius;
			path.AddArc(cornerRect, 270, 90);

			cornerRect.Y = rect.Bottom - 2 * radius;
			path.AddArc(cornerRect, 0, 90);

			cornerRect.X = rect.Left;
			path.AddArc(cornerRect, 90, 90);

			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// Bitmap size is fixed to the client size at this moment, and drawing depends on these
		/// objects existing.
		/// </summary>
		private void LimbStatisticsDisplay_HandleCreated(object sender, EventArgs e)
		{
			offScreenBitmap = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
			offScreenDC = Graphics.FromImage(offScreenBitmap);
		}

		private void LimbStatisticsDisplay_HandleDestroyed(object sender, EventArgs e)
		{
			// Releases the back buffer together with the window handle, because Dispose below only
			// handles the designer components.
			offScreenDC.Dispose();
			offScreenBitmap.Dispose();
		}

		/// <summary>
		/// Rebuilds the whole frame on every paint; the control is set to paint itself entirely in
		/// WM_PAINT, so no separate background erase happens.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			UpdateDisplay();

			base.OnPaint (e);
		}

		private void limbStats_DataChanged()
		{
			UpdateDisplay();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			this.SuspendLayout();
			// 
			// LimbStatisticsDisplay
			// 
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint |
				System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);

			this.Name = "LimbStatisticsDisplay";
			this.Size = new System.Drawing.Size(222, 370);
			this.HandleCreated += new System.EventHandler(this.LimbStatisticsDisplay_HandleCreated);
			this.HandleDestroyed += new System.EventHandler(this.LimbStatisticsDisplay_HandleDestroyed);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released here; the off-screen bitmap and Graphics are
			// freed in the HandleDestroyed handler.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
