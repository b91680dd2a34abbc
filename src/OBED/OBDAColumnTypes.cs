using System;
using System.Data;
using System.Globalization;

namespace OBED
{
	/// <summary>
	/// The .NET type of a column from the type it is declared with in the SQLite schema, which
	/// keeps the SQL Server names: INT and INTEGER are int, SMALLINT short, BIT bool, FLOAT and
	/// REAL double, DATETIME DateTime, NVARCHAR and TEXT string, BLOB and IMAGE byte[].
	/// </summary>
	internal static class OBDAColumnTypes
	{
		#region Mapping
		/// <summary>
		/// The type for a declared type, such as "NVARCHAR(50)"; null when there is none (a
		/// computed column).
		/// </summary>
		public static Type FromDeclaredType(string declaredType)
		{
			if (string.IsNullOrEmpty(declaredType))
				return null;
			string name = declaredType.Trim().ToUpperInvariant();
			int bracket = name.IndexOf('(');
			if (bracket >= 0)
				name = name.Substring(0, bracket).Trim();

			switch (name)
			{
				case "INT":
				case "INTEGER":
				case "INT4":
				case "MEDIUMINT":
					return typeof(int);
				case "SMALLINT":
				case "INT2":
					return typeof(short);
				case "TINYINT":
					return typeof(byte);
				case "BIGINT":
				case "INT8":
					return typeof(long);
				case "BIT":
				case "BOOL":
				case "BOOLEAN":
					return typeof(bool);
				case "FLOAT":
				case "REAL":
				case "DOUBLE":
				case "DOUBLE PRECISION":
					return typeof(double);
				case "DECIMAL":
				case "NUMERIC":
				case "MONEY":
				case "SMALLMONEY":
					return typeof(decimal);
				case "DATETIME":
				case "SMALLDATETIME":
				case "DATETIME2":
				case "DATE":
				case "TIMESTAMP":
					return typeof(DateTime);
				case "UNIQUEIDENTIFIER":
				case "GUID":
					return typeof(Guid);
				case "BLOB":
				case "IMAGE":
				case "BINARY":
				case "VARBINARY":
					return typeof(byte[]);
			}

			// Other names by SQLite's affinity rules.
			if (name.Contains("INT"))
				return typeof(long);
			if (name.Contains("CHAR") || name.Contains("CLOB") || name.Contains("TEXT"))
				return typeof(string);
			if (name.Contains("BLOB"))
				return typeof(byte[]);
			if (name.Contains("REAL") || name.Contains("FLOA") || name.Contains("DOUB"))
				return typeof(double);
			return typeof(decimal);
		}

		/// <summary>
		/// The type of a computed column, from what the reader reports for it.
		/// </summary>
		public static Type FromReaderType(Type readerType)
		{
			if (readerType == null || readerType == typeof(object))
				return typeof(string);
			if (readerType == typeof(float))
				return typeof(double);
			return readerType;
		}
		#endregion

		#region Reading
		/// <summary>
		/// The value of column i of the reader's current row as the column's type.
		/// </summary>
		public static object Read(IDataRecord record, int i, Type type)
		{
			if (record.IsDBNull(i))
				return DBNull.Value;
			if (type == typeof(int))
				return checked((int)record.GetInt64(i));
			if (type == typeof(short))
				return checked((short)record.GetInt64(i));
			if (type == typeof(byte))
				return checked((byte)record.GetInt64(i));
			if (type == typeof(long))
				return record.GetInt64(i);
			if (type == typeof(double))
				return record.GetDouble(i);

			object value = record.GetValue(i);
			if (value == null || value.GetType() == type)
				return value;
			if (type == typeof(string))
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			if (type == typeof(bool))
				return value is string ? ParseBool((string)value) : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
			if (type == typeof(DateTime))
				return value is string ? DateTime.Parse((string)value, CultureInfo.InvariantCulture) : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
			if (type == typeof(Guid))
				return value is byte[] ? new Guid((byte[])value) : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
			if (type == typeof(byte[]))
				return value is string ? System.Text.Encoding.UTF8.GetBytes((string)value) : value;
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static bool ParseBool(string text)
		{
			double number;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number != 0;
			return bool.Parse(text.Trim());
		}
		#endregion
	}
}
