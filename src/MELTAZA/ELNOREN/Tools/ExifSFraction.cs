using System;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	///Supports signed fractions stored using EXIF's rational data type.
	/// </summary>
	public class ExifSFraction
	{
		public int Numerator;		// numerator
		public int Denominator;		// denominator

        /// <summary>
		/// Constrcutor for signed fractions
		/// </summary>
		/// <param name="numerator">the numerator of the fraction</param>
		/// <param name="denominator">the denominator of the fraction</param>
		public ExifSFraction(int numerator, int denominator)
		{
			Numerator	= numerator;
			Denominator =  denominator;
		}

        /// <summary>
		/// Constrcutor for signed fractions; the bytes are not read.
		/// </summary>
		/// <param name="data">the bytes containing a numerator and denominator</param>
        public ExifSFraction(byte[] data)
		{ 
		}

		/// <summary>
		/// Constructor taking bytes containing a signed fraction (numerator & 
		/// denominator) and a location within the byte array; the bytes are not read.
		/// </summary>
		/// <param name="data">bytes containing a numerator and denominator</param>
		/// <param name="offset">the location to start reading</param>
		public ExifSFraction(byte[] data, int offset)
		{          
		}

		/// <summary>
		/// Override the toString method to format the output of a signed fraction.
		/// </summary>
		/// <returns>a string representation of the signed fraction</returns>
		public override String ToString()
		{
			String output = String.Empty;

			int num = Numerator;
			// A zero denominator is treated as 1 so the string shows the bare numerator instead of
			// dividing by zero.
			int den = (Denominator == 0) ? 1 : Denominator;

			// Moves the sign onto the numerator so the output never shows a negative denominator;
			// 3/-6 becomes -3/6 and then -1/2.
			if(den < 0)
			{
				num *= -1;
				den *= -1;
			}
			ExifSFraction.Reduce(ref num, ref den);

			if(num == 0) 
			{
				output = System.Convert.ToString(0);
			}
			else if(den == 1)
			{
				output = num.ToString();
			}
			else
			{
				output = num.ToString() + "/" + den.ToString();
			}
			return output;
		}

		/// <summary>
		/// Static class method for reducing a signed fraction with a numerator and
		/// denominator.
		/// </summary>
		/// <param name="numerator">reference to the numerator</param>
		/// <param name="denominator">reference to the denominator</param>
		private static void Reduce(ref int numerator, ref int denominator)
		{
			// A zero numerator is skipped because the subtraction loop would never end with one
			// operand at zero.
			if(numerator != 0)
			{
				// Absolute values are passed because the divisor loop only ends for two positive
				// numbers; -4/6 uses a divisor of 2 and gives -2/3.
				int gcd = GreatestCommonDivisor(Math.Abs(numerator), Math.Abs(denominator));
				numerator = numerator / gcd;
				denominator = denominator / gcd;
			}
		}

		/// <summary>
		/// Static class method for finding the greatest common divisor of two
		/// positive integers.
		/// </summary>
		/// <param name="num1">one number (numerator or denominator)</param>
		/// <param name="num2">another number (numerator or denominator)</param>
		/// <returns>the greatest common divisor</returns>
		private static int GreatestCommonDivisor(int num1, int num2)
		{
			// Euclid's method by repeated subtraction: 12 and 18 go to 12 and 6, then 6 and 6,
			// giving 6; both inputs must be above zero.
			while(num1 != num2)
			{
				if(num1 > num2) 
				{
					num1 = num1 - num2;
				}
				else 
				{
					num2 = num2 - num1;
				}
			}
			return num1;
		}
	}
}
