/*
 * Static helpers turn raw database values into .NET types without throwing: missing or unreadable
 * values become MinDate, 0 or 0.0, so those results cannot be told apart from a stored value of
 * the same.
 */
using System;
using System.Globalization;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Conversions of database values.
	/// </summary>
	public static class DBUtilities
	{
		/// <summary>The earliest date a database column holds.</summary>
		public static readonly DateTime MinDate = new DateTime(1753, 1, 1);

		public static DateTime ConvertToDateTime(object value)
		{
			if (value == null || value == DBNull.Value)
				return MinDate;
			if (value is DateTime)
				return (DateTime)value;
			DateTime result;
			// Dates as text use the invariant culture.
			return DateTime.TryParse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : MinDate;
		}

		public static int ConvertToInt(string value)
		{
			int result;
			// Numbers use the current culture, unlike dates.
			return Int32.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out result) ? result : 0;
		}

		public static double ConvertToDouble(string value)
		{
			double result;
			return Double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result) ? result : 0.0;
		}

		/// <summary>
		/// True for text in Rich Text Format.
		/// </summary>
		public static bool IsRtfString(string text)
		{
			// Leading whitespace is skipped; null gives false.
			return text != null && text.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal);
		}
	}
}
