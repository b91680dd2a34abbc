using System;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	///Supports unsigned fractions stored using EXIF's rational data type.
	/// </summary>
	public class ExifUFraction
	{
		public uint Numerator;		// numerator
		public uint Denominator;		// denominator

        /// <summary>
		/// Constrcutor for unsigned fractions
		/// </summary>
		/// <param name="numerator">the numerator of the fraction</param>
		/// <param name="denominator">the denominator of the fraction</param>
		public ExifUFraction(uint numerator, uint denominator)
		{
			Numerator	= numerator;
			Denominator =  denominator;
		}

        /// <summary>
		/// Constrcutor for unsigned fractions; the bytes are not read.
		/// </summary>
		/// <param name="data">the bytes containing a numerator and denominator</param>
        public ExifUFraction(byte[] data)
		{ 
		}

		/// <summary>
		/// Constructor taking bytes containing an unsigned fraction (numerator & 
		/// denominator) and a location within the byte array; the bytes are not read.
		/// </summary>
		/// <param name="data">bytes containing a numerator and denominator</param>
		/// <param name="offset">the location to start reading</param>
		public ExifUFraction(byte[] data, int offset)
		{          
		}

		/// <summary>
		/// Override the toString method to format the output of an unsigned fraction.
		/// </summary>
		/// <returns>a string representation of the unsigned fraction</returns>
		public override String ToString()
		{
			String output = String.Empty;

			uint num = Numerator;
			// A zero denominator is treated as 1, so 5/0 prints as 5.
			uint den = (Denominator == 0) ? 1 : Denominator;

			ExifUFraction.Reduce(ref num, ref den);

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
		/// Static class method for reducing an unsigned fraction with a numerator and
		/// denominator.
		/// </summary>
		/// <param name="numerator">reference to the numerator</param>
		/// <param name="denominator">reference to the denominator</param>
		private static void Reduce(ref uint numerator, ref uint denominator)
		{
			// A zero numerator is left alone since the subtraction loop needs both values above
			// zero to end.
			if(numerator != 0)
			{
				// Both values are unsigned and nonzero here, so the divisor loop ends; 8/12
				// reduces by 4 to 2/3.
				uint gcd = GreatestCommonDivisor(numerator, denominator);
				numerator = numerator / gcd;
				denominator = denominator / gcd;
			}
		}

		/// <summary>
		/// Static class method for finding the greatest common divisor of two
		/// unsigned integers.
		/// </summary>
		/// <param name="num1">one number (numerator or denominator)</param>
		/// <param name="num2">another number (numerator or denominator)</param>
		/// <returns>the greatest common divisor</returns>
		private static uint GreatestCommonDivisor(uint num1, uint num2)
		{
			// Repeated subtraction until both match: 8 and 12 go to 8 and 4, then 4 and 4, giving
			// 4.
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
