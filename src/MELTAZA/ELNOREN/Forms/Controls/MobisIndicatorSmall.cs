/*
 * Draws a small mobility-and-weight badge straight onto the control's own surface, using the
 * images held by the hidden PictureBoxes from the designer half only as bitmap sources. Each paint
 * fixes a centre point, draws the two centre marks and then four mobility segments above and four
 * weight segments below it. A segment uses its filled image when its number (1 to 4) is in the
 * matching grade list, and each group can be drawn in grayscale. SetWeightRange turns a kilogram
 * range into weight grades and, if enabled, into the note text printed under the badge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Small indicator showing mobility and weight grades.
	/// </summary>
	public partial class MobisIndicatorSmall : UserControl
	{
		/// <summary>
		/// Recomputed at the start of every OnPaint and read by all the Draw helpers, so they are
		/// only meaningful during a paint.
		/// </summary>
		private int centreX;
		private int centreY;
		private bool greyOutMobility = false;
		private bool greyOutWeight = false;

		/// <summary>
		/// Only the values 1 to 4 affect drawing, and duplicates change nothing, since the helpers
		/// only test Contains.
		/// </summary>
		private List<int> mobilityGrades = new List<int>();
		private List<int> weightGrades = new List<int>();
 
		private string noteText = string.Empty;
		private bool autoGenerateNoteText = true;

		public MobisIndicatorSmall()
		{
			InitializeComponent();

			// Needed before BackColor can be set to Transparent; a plain Control rejects a
			// transparent back colour otherwise.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams p = base.CreateParams;
				p.ExStyle |= 0x20;
				return p;
			}
		}

		/// <summary>
		/// Leaving this empty keeps whatever lies beneath the control visible around the drawn
		/// images.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// Don't paint anything else, a transparent control would show through here
			// if we did.  
		}

		/// <summary>
		/// Empties both grade lists in place, so a list handed in through a setter is emptied too;
		/// NoteText is left as it is.
		/// </summary>
		public void Clear()
		{
			mobilityGrades.Clear();
			weightGrades.Clear();
			Invalidate();
		}
	 
		public List<int> WeightGrades
		{
			get { return weightGrades; }
			set
			{
				// Stores the caller's list itself, not a copy, so SetWeightRange and Clear later
				// change that same list.
				weightGrades = value;
				Invalidate();
			}
		} 

		public List<int> MobilityGrades
		{
			get { return mobilityGrades; }
			set
			{
				mobilityGrades = value;
				Invalidate();
			}
		}

		public string NoteText
		{
			get { return noteText; }
			set
			{
				noteText = value;
				Invalidate();
			}
		}

		public bool AutoGenerateNoteText
		{
			get { return autoGenerateNoteText; }
			set
			{
				autoGenerateNoteText = value;
			}
		}

		/// <summary>
		/// Neither grey-out setter repaints, so a change only shows after the next Invalidate or
		/// paint.
		/// </summary>
		public bool GreyOutMobility
		{
			get { return greyOutMobility; }
			set { greyOutMobility = value; }
		}

		public bool GreyOutWeight
		{
			get { return greyOutWeight; }
			set { greyOutWeight = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Graphics g = e.Graphics;

			// With the designer width of 89, centreX is 44. centreY is fixed at 30 whatever the
			// height.
			centreX = Width / 2;
			centreY = 30;

			// The mobility centre mark sits just above centreY and the weight centre mark starts
			// at centreY, so the two meet on that line.
			DrawImage(picMobisCentreMob.Image,
				centreX - (picMobisCentreMob.Image.Width / 2),
				centreY - (picMobisCentreMob.Image.Height),
				g,
				GreyOutMobility);

			DrawImage(picMobisCentreWeight.Image,
				centreX - (picMobisCentreWeight.Image.Width / 2),
				centreY,
				g,
				GreyOutWeight);
			 
			DrawMob1(g);
			DrawMob2(g);
			DrawMob3(g);
			DrawMob4(g); 
			DrawWeight1(g);
			DrawWeight2(g);
			DrawWeight3(g);
			DrawWeight4(g);

			DrawNoteText(g);
		}

		private void DrawNoteText(Graphics g)
		{
			if (!string.IsNullOrEmpty(NoteText))
			{
				// Text starts 25 pixels below the centre, at y 55, and is centred by its measured
				// single-line width.
				var y = centreY + 25;

				var sizeSingleRow = g.MeasureString(NoteText, this.Font);
				var x = centreX - ((int)sizeSingleRow.Width / 2);
				g.DrawString(NoteText, this.Font, Brushes.Black, x, y);
			}
		}

		private static ImageAttributes GetGrayscaleImageAttributes()
		{
			// Each output red, green and blue becomes 0.3 R + 0.59 G + 0.11 B of the source,
			// giving equal channels and so a grey pixel.
			float[][] matrix = {
				new float[] {.3f, .3f, .3f, 0, 0},
				new float[] {.59f, .59f, .59f, 0, 0},
				new float[] {.11f, .11f, .11f, 0, 0},
				new float[] {0, 0, 0, 1, 0, 0},
				new float[] {0, 0, 0, 0, 1, 0},
				new float[] {0, 0, 0, 0, 0, 1} };

			ColorMatrix colorMatrix = new ColorMatrix(matrix);
			var imageAttributes = new ImageAttributes();
			imageAttributes.SetColorMatrix(colorMatrix);
			return imageAttributes;
		}

		private static void DrawImage(Image img, int xPos, int yPos, Graphics g, bool greyedOut)
		{
			if (greyedOut)
			{
				var imageAttributes = GetGrayscaleImageAttributes();
				var destRect = new Rectangle(xPos, yPos, img.Width, img.Height);
				g.DrawImage(
					img,
					destRect,
					0,
					0,
					img.Width,
					img.Height,
					GraphicsUnit.Pixel,
					imageAttributes);
			}
			else
			{
				// Draws at the image's own size, so both branches cover the same area.
				g.DrawImageUnscaled(img, xPos, yPos);
			}
		}

		private void DrawMob1(Graphics g)
		{
			Image img;
			if (MobilityGrades.Contains(1))
			{
				img = picMob1Filled.Image;
			}
			else
			{
				img = picMob1.Image;
			}
 
			// For a 19 by 22 image with centreX 44, this gives x 19 and y 7: left of and above the
			// centre. The weight helpers mirror these offsets below centreY.
			var xPos = centreX - 6 - img.Width;
			var yPos = centreY - 1 - img.Height;

			DrawImage(img, xPos, yPos, g, GreyOutMobility);
		}

		private void DrawMob2(Graphics g)
		{
			Image img;
			if (MobilityGrades.Contains(2))
			{
				img = picMob2Filled.Image;
			}
			else
			{
				img = picMob2.Image;
			}

			var xPos = centreX - 1 - img.Width;
			var yPos = centreY - 8 - img.Height;

			DrawImage(img, xPos, yPos, g, GreyOutMobility);
		}

		private void DrawMob3(Graphics g)
		{
			Image img;
			if (MobilityGrades.Contains(3))
			{
				img = picMob3Filled.Image;
			}
			else
			{
				img = picMob3.Image;
			}

			var xPos = centreX;
			var yPos = centreY - 8 - img.Height;

			DrawImage(img, xPos, yPos, g, GreyOutMobility);
		}

		private void DrawMob4(Graphics g)
		{
			Image img;
			if (MobilityGrades.Contains(4))
			{
				img = picMob4Filled.Image;
			}
			else
			{
				img = picMob4.Image;
			}

			var xPos = centreX + 8;
			var yPos = centreY - 1 - img.Height;
			
			DrawImage(img, xPos, yPos, g, GreyOutMobility);
		}

		private void DrawWeight1(Graphics g)
		{
			Image img;
			if (WeightGrades.Contains(1))
			{
				img = picWeight1Filled.Image;
			}
			else
			{
				img = picWeight1.Image;
			}

			var xPos = centreX - 6 - img.Width;
			var yPos = centreY + 1;

			DrawImage(img, xPos, yPos, g, GreyOutWeight);
		}

		private void DrawWeight2(Graphics g)
		{
			Image img;
			if (WeightGrades.Contains(2))
			{
				img = picWeight2Filled.Image;
			}
			else
			{
				img = picWeight2.Image;
			}

			var xPos = centreX - 1 - img.Width;
			var yPos = centreY + 8;

			DrawImage(img, xPos, yPos, g, GreyOutWeight);
		}

		private void DrawWeight3(Graphics g)
		{
			Image img;
			if (WeightGrades.Contains(3))
			{
				img = picWeight3Filled.Image;
			}
			else
			{
				img = picWeight3.Image;
			}

			var xPos = centreX;
			var yPos = centreY + 8;

			DrawImage(img, xPos, yPos, g, GreyOutWeight);
		}

		private void DrawWeight4(Graphics g)
		{
			Image img;
			if (WeightGrades.Contains(4))
			{
				img = picWeight4Filled.Image;
			}
			else
			{
				img = picWeight4.Image;
			}

			var xPos = centreX + 8;
			var yPos = centreY + 1;

			DrawImage(img, xPos, yPos, g, GreyOutWeight);
		}

		public void SetWeightRange(double minWeightInKG, double maxWeightInKG)
		{
			// Needs max above min and min not negative; any other input clears the grades and
			// leaves NoteText alone.
			if (maxWeightInKG > minWeightInKG && minWeightInKG >= 0)
			{
				WeightGrades.Clear();
				// The bands are 0 to 75, 75 to 100, 100 to 125 and 125 or more, and every band the
				// range touches is added. For 60 to 110 this gives 1, 2 and 3; for 0 to 75 it
				// gives 1 and 2, since max 75 also meets band 2.
				if (minWeightInKG < 75 && maxWeightInKG >= 0)
				{
					WeightGrades.Add(1);
				}
				if (minWeightInKG < 100 && maxWeightInKG >= 75)
				{
					WeightGrades.Add(2);
				}
				if (minWeightInKG < 125 && maxWeightInKG >= 100)
				{
					WeightGrades.Add(3);
				}
				if (maxWeightInKG >= 125)
				{
					WeightGrades.Add(4);
				}

				if (AutoGenerateNoteText)
				{
					var isStdNoteText = true;
					// A range counts as standard only when max is a band edge (0, 75, 100 or 125).
					if (maxWeightInKG != 0 &&
						maxWeightInKG != 75 &&
						maxWeightInKG != 100 &&
						maxWeightInKG != 125)
					{
						isStdNoteText = false;
					}
					if (minWeightInKG != 0 &&
						minWeightInKG != 75 &&
						minWeightInKG != 100)
					{
						// Must be a non- std value.
					}

					// For example, 0 to 80 gives "≤80kg", 75 to 100 gives "75kg - 100kg", and 0 to
					// 100 gives an empty note.
					if (!isStdNoteText && minWeightInKG == 0)
					{
						NoteText = "≤" + maxWeightInKG + "kg";
					}
					else if (!isStdNoteText || minWeightInKG > 0)
					{
						NoteText = minWeightInKG + "kg - " + maxWeightInKG + "kg";
					}
					else
					{
						NoteText = "";
					}
				}
			}
			else
			{
				WeightGrades.Clear();
			}
			// Repaints in both branches, as the grades may have changed either way.
			Invalidate();
		}
	}
}
