using System;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// The MOBIS chart of the specification: the four mobility grades across, the patient weight
	/// up, with the patient's grade and weight marked where both are known. The weight scale is
	/// labelled in kilograms or pounds as MobisUnits says; the value is always kept in kilograms.
	/// </summary>
	public class MobisGraphic : Control
	{
		#region Types
		/// <summary>The units the weight scale is labelled in.</summary>
		public enum Units
		{
			us,
			metric
		}
		#endregion

		#region Fields
		/// <summary>The highest mobility grade.</summary>
		public const int MaximumMobility = 4;
		/// <summary>The top of the weight scale, in kilograms.</summary>
		public const double MaximumWeightKG = 150.0;
		private const double PoundsPerKG = 2.20462;
		private int patientMobility = -1;
		private double patientWeightKG = -1;
		private Units mobisUnits = Units.metric;
		#endregion

		public MobisGraphic()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			BackColor = OBColor.White;
			ForeColor = OBColor.EditorTextColor;
			Font = OBFont.ComponentDimension;
		}

		#region Properties
		/// <summary>The patient's mobility grade, 1 to 4; below 1 for none.</summary>
		public int PatientMobility
		{
			get { return patientMobility; }
			set { patientMobility = value; Invalidate(); }
		}

		/// <summary>The patient's weight in kilograms; 0 or less for none.</summary>
		public double PatientWeightKG
		{
			get { return patientWeightKG; }
			set { patientWeightKG = value; Invalidate(); }
		}

		/// <summary>The units the weight scale is labelled in.</summary>
		public Units MobisUnits
		{
			get { return mobisUnits; }
			set { mobisUnits = value; Invalidate(); }
		}
		#endregion

		#region Painting
		/// <summary>
		/// The chart's area inside the space left for the weight labels (left) and the grade
		/// labels (bottom).
		/// </summary>
		private Rectangle ChartArea
		{
			get
			{
				int left = TextRenderer.MeasureText("999", Font).Width + 2;
				int bottom = Font.Height + 2;
				return new Rectangle(left, 2, Math.Max(1, ClientSize.Width - left - 3), Math.Max(1, ClientSize.Height - bottom - 4));
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Rectangle chart = ChartArea;
			float columnWidth = chart.Width / (float)MaximumMobility;
			using (Pen gridPen = new Pen(OBColor.SilverGray))
			using (Brush textBrush = new SolidBrush(ForeColor))
			{
				// A column per mobility grade, highlighted for the patient's grade.
				for (int grade = 1; grade <= MaximumMobility; grade++)
				{
					RectangleF column = new RectangleF(chart.Left + (grade - 1) * columnWidth, chart.Top, columnWidth, chart.Height);
					if (grade == patientMobility)
					{
						using (Brush highlight = new SolidBrush(OBColor.ComponentHoverHighlight))
							g.FillRectangle(highlight, column);
					}
					g.DrawRectangle(gridPen, column.X, column.Y, column.Width, column.Height);
					string label = grade.ToString();
					SizeF size = g.MeasureString(label, Font);
					g.DrawString(label, Font, textBrush, column.X + (columnWidth - size.Width) / 2, chart.Bottom + 1);
				}
				// Weight lines every 50 kg, labelled in the display units.
				for (double kg = 0; kg <= MaximumWeightKG; kg += 50)
				{
					float y = WeightToY(kg, chart);
					g.DrawLine(gridPen, chart.Left, y, chart.Right, y);
					double shown = mobisUnits == Units.us ? kg * PoundsPerKG : kg;
					string label = Math.Round(shown).ToString();
					SizeF size = g.MeasureString(label, Font);
					g.DrawString(label, Font, textBrush, chart.Left - size.Width - 1, y - size.Height / 2);
				}
			}
			// The patient's mark.
			if (patientMobility >= 1 && patientMobility <= MaximumMobility && patientWeightKG > 0)
			{
				float x = chart.Left + (patientMobility - 0.5f) * columnWidth;
				float y = WeightToY(Math.Min(patientWeightKG, MaximumWeightKG), chart);
				using (Brush mark = new SolidBrush(OBColor.Blue))
					g.FillEllipse(mark, x - 4, y - 4, 8, 8);
			}
		}

		private static float WeightToY(double kg, Rectangle chart)
		{
			return (float)(chart.Bottom - kg / MaximumWeightKG * chart.Height);
		}
		#endregion
	}
}
