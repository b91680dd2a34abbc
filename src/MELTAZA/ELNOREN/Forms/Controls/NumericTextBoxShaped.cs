using System;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A text box for a whole number, such as a measurement in mm: it takes digits only, knows the
	/// range its value must lie in and checks it when the user leaves the box, and draws its
	/// outline in the shape and colour asked for. A range is set when MaxValue is above MinValue.
	/// </summary>
	public class NumericTextBoxShaped : TextBox
	{
		#region Fields
		private const int WM_PAINT = 0x000F;
		private static readonly Color OutOfRangeBorderColor = Color.Red;
		private int minValue;
		private int maxValue;
		private bool allowValidation = true;
		private bool allowZeroValue = true;
		private Color borderColor = SystemColors.WindowFrame;
		private OBControlShape shape = OBControlShape.Standard;
		private string displayName;
		private string fieldName = String.Empty;
		private string propertyName = String.Empty;
		private int level;
		private string oldText = String.Empty;
		private bool userConfirm;
		private bool valueEntered;
		private bool outOfRange;
		#endregion

		public NumericTextBoxShaped()
		{
		}

		#region Value and range
		/// <summary>The lowest valid value.</summary>
		public int MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}

		/// <summary>The highest valid value; at or below MinValue the box has no range.</summary>
		public int MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		/// <summary>True when MinValue and MaxValue set a range.</summary>
		private bool HasRange
		{
			get { return maxValue > minValue; }
		}

		/// <summary>
		/// The value as a whole number; 0 for empty or unreadable text. Setting 0 empties a box
		/// that does not allow zero.
		/// </summary>
		public int TextAsInt
		{
			get { return DBUtilities.ConvertToInt(Text); }
			set { Text = (value == 0 && !allowZeroValue) ? String.Empty : value.ToString(); }
		}

		/// <summary>
		/// The value as a number; 0 for empty or unreadable text. Setting 0 empties a box that does
		/// not allow zero.
		/// </summary>
		public double TextAsDouble
		{
			get { return DBUtilities.ConvertToDouble(Text); }
			set { Text = (value == 0 && !allowZeroValue) ? String.Empty : value.ToString(); }
		}

		/// <summary>True when the box checks its value as the user leaves it.</summary>
		public bool AllowValidation
		{
			get { return allowValidation; }
			set { allowValidation = value; }
		}

		/// <summary>True when 0 is a valid value.</summary>
		public bool AllowZeroValue
		{
			get { return allowZeroValue; }
			set { allowZeroValue = value; }
		}

		/// <summary>
		/// True when a value outside the range is to be confirmed by the user; refused, the box
		/// goes back to its text before the edit.
		/// </summary>
		public bool UserConfirm
		{
			get { return userConfirm; }
			set { userConfirm = value; }
		}

		/// <summary>True once the user has typed a value into the box.</summary>
		public bool ValueEntered
		{
			get { return valueEntered; }
			set { valueEntered = value; }
		}

		/// <summary>The text the box held when the user entered it.</summary>
		public string OldText
		{
			get { return oldText; }
			set { oldText = value ?? String.Empty; }
		}
		#endregion

		#region Description
		/// <summary>The name of the value shown to the user, e.g. in the range tool tip.</summary>
		public string DisplayName
		{
			get { return displayName; }
			set { displayName = value; }
		}

		/// <summary>The job value the box stands for.</summary>
		public string FieldName
		{
			get { return fieldName; }
			set { fieldName = value ?? String.Empty; }
		}

		/// <summary>The catalogue property the box stands for.</summary>
		public string PropertyName
		{
			get { return propertyName; }
			set { propertyName = value ?? String.Empty; }
		}

		/// <summary>The level of the value in its editor's order of entry.</summary>
		public int Level
		{
			get { return level; }
			set { level = value; }
		}
		#endregion

		#region Shape
		/// <summary>The colour of the Square outline.</summary>
		public Color BorderColor
		{
			get { return borderColor; }
			set
			{
				borderColor = value;
				Invalidate();
			}
		}

		/// <summary>The outline the box draws around itself.</summary>
		public OBControlShape Shape
		{
			get { return shape; }
			set
			{
				shape = value;
				BorderStyle = shape == OBControlShape.Square ? BorderStyle.FixedSingle : BorderStyle.Fixed3D;
				Invalidate();
			}
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (m.Msg == WM_PAINT && shape == OBControlShape.Square && IsHandleCreated)
			{
				using (Graphics g = Graphics.FromHwnd(Handle))
				using (Pen pen = new Pen(outOfRange ? OutOfRangeBorderColor : borderColor))
				{
					g.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
				}
			}
		}
		#endregion

		#region Entry
		/// <summary>
		/// Takes digits and editing keys only.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar))
				e.Handled = true;
			base.OnKeyPress(e);
		}

		protected override void OnEnter(EventArgs e)
		{
			oldText = Text;
			base.OnEnter(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (Text != oldText)
				valueEntered = true;
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Checks the value as the user leaves the box: outside the range (or 0 where zero is not
		/// allowed) it is marked, or, when the user is to confirm it and refuses, the old text
		/// comes back.
		/// </summary>
		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			if (allowValidation)
			{
				outOfRange = IsOutOfRange();
				if (outOfRange && userConfirm)
				{
					string message = HasRange ? String.Format("{0} lies outside {1} - {2}. Keep it?", Text, minValue, maxValue) : String.Format("Keep {0}?", Text);
					if (MessageBox.Show(this, message, displayName ?? Name, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
					{
						Text = oldText;
						outOfRange = IsOutOfRange();
					}
				}
				Invalidate();
			}
			base.OnValidating(e);
		}

		private bool IsOutOfRange()
		{
			if (Text.Length == 0)
				return false;
			int value = TextAsInt;
			if (value == 0 && !allowZeroValue)
				return true;
			return HasRange && (value < minValue || value > maxValue);
		}
		#endregion
	}
}
