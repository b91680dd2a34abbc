using System;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// A utility class for reading EXIF information from images.
	/// EXIF is a standard used for embedding meta data in image files.
	/// </summary>
    /// ===========================================================================
	public sealed class ExifUtilities
	{
		#region Constants
		/// <summary>Format string for doubles, to remove unnecessary decimals.</summary>
		private const string DOUBLE_FORMAT = "0.0####";

		/// <summary>Bytespan for Unsigned Short.</summary>
		private const int BYTESPAN_USHORT = 2;

		/// <summary>Bytespan for Signed Short.</summary>
        private const int BYTESPAN_SSHORT = 2;

		/// <summary>Bytespan for Unsigned Long.</summary>
		private const int BYTESPAN_ULONG = 4;

		/// <summary>Bytespan for Signed Long.</summary>
        private const int BYTESPAN_SLONG = 4;

		/// <summary>Bytespan for Unsigned Rational.</summary>
		private const int BYTESPAN_URATIONAL = 8;

		/// <summary>Bytespan for Signed Rational.</summary>
        private const int BYTESPAN_SRATIONAL = 8;
		#endregion Constants

		#region Constructor
		/// <summary>
		/// A utility class of static methods only, no need to instantiate.
		/// </summary>
		private ExifUtilities()
		{
		}
		#endregion Constructor

        #region GetExifProperty
        /// ------------------------------------------------------------
        /// <summary>
        /// Extracts an EXIF property from an image if present.
        /// </summary>
        /// <param name="img">The image to extract the property from.</param>
        /// <param name="dataCode">The type of information to extract.</param>
        /// <returns>
        /// An instance of class ExifProperty containing the EXIF data, 
        /// or 'null' if the property was not found.
        /// </returns>
        /// -----------------------------------------------------------------
        public static ExifProperty GetExifProperty(
            System.Drawing.Image img, ExifCodes dataCode)
        {
            // The scan returns the first item whose Id matches, and null if none does, including
            // for an image with no properties. An exception while reading an item is swallowed, so
            // an unreadable item is skipped and the search goes on.
            System.Drawing.Imaging.PropertyItem matchedProperty = null;
            ExifProperty result = null;

            img.PropertyIdList.GetEnumerator().Reset();
            foreach(int i in img.PropertyIdList)
            {
                try
                {
                    // GetPropertyItem is called a second time on a match, and that copy is the one
                    // wrapped in the result.
                    if ((ExifCodes) img.GetPropertyItem(i).Id == dataCode)
                    {
                        matchedProperty = img.GetPropertyItem(i);
                        result = new ExifProperty(matchedProperty);
                        break;
                    }
                }
                catch { }
            }

            return result;
        }
        #endregion GetExifProperty

        #region GetFormattedExifProperty
        /// ------------------------------------------------------------
        /// <summary>
        /// Extracts an EXIF property from an image if present and
        /// formats its value.
        /// </summary>
        /// <param name="img">The image to extract the property from.</param>
        /// <param name="dataCode">The type of information to extract.</param>
        /// <returns>
        /// The formatted property value, or an empty string
        /// if the property was not found.
        /// </returns>
        /// -----------------------------------------------------------------
        public static string GetFormattedExifProperty(
            System.Drawing.Image img, ExifCodes dataCode)
        {
            // An empty string comes back both when the property is missing and when formatting
            // throws, so callers cannot tell the two apart.
            ExifProperty exifProp = null;
            string result = string.Empty;

            exifProp = GetExifProperty(img, dataCode);
            if (exifProp != null)
            {
                try
                {
                    result = FormatExifProperty(exifProp);
                }
                catch { }
            }

            return result;
        }
        #endregion GetFormattedExifProperty

        #region SetExifProperty
        /// ------------------------------------------------------------
        /// <summary>
        /// Adds an EXIF property to an image, provided that the 
        /// property is already present in the image's PropertyItem list.
        /// </summary>
        /// <param name="img">The image to add the property to.</param>
        /// <param name="exifProp">
        /// The property and property data to add to the image.
        /// </param>
        /// <returns>
        /// True if the property was added to the image.
        /// </returns>
        /// -----------------------------------------------------------------
        public static bool SetExifProperty(System.Drawing.Image img, 
            ExifProperty exifProp)
        {
            // Only an existing item is replaced; an Id not already in the image is never added,
            // and the method returns false. A null exifProp also ends in false, because the
            // exception from exifProp.ID inside the loop is swallowed on every pass.
            bool found = false;
            System.Drawing.Imaging.PropertyItem tempPropertyItem = null;

            // First make sure the property item already exists.
            img.PropertyIdList.GetEnumerator().Reset();
            foreach(int i in img.PropertyIdList)
            {
                try
                {
                    if (i == (int) exifProp.ID)
                    {
                        found = true;
                        break;
                    }
                }
                catch { }
            }

            // Then set the property.
            if (found)
            {
                // All four fields are overwritten so that Type and Len describe the new Value. Len
                // must equal the byte count of Value; for example, a single UnsignedShort needs
                // Len 2.
                tempPropertyItem = img.GetPropertyItem((int) exifProp.ID);

                tempPropertyItem.Id = (int) exifProp.ID;
                tempPropertyItem.Type = (short) exifProp.Type;
                tempPropertyItem.Value = exifProp.Value;
                tempPropertyItem.Len = exifProp.Length;

                // This changes only the Image object in memory; the file changes only when the
                // image is saved.
                img.SetPropertyItem(tempPropertyItem);

                return true;
            }

            return false;
        }
        #endregion SetExifProperty

        #region Getters
        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Signed Byte property.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static sbyte GetSBytePropertyValue(ExifProperty prop)
        {
            sbyte result = 0;

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Unsigned Byte property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static byte GetUBytePropertyValue(ExifProperty prop)
        {
            byte result = 0;

            // Only the first byte is read. A type mismatch or null returns 0, which looks the same
            // as a stored zero.
            if ((prop != null) && (prop.Type == ExifTypes.UnsignedByte))
            {
                result = prop.Value[0];
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Signed Short property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static short GetSShortPropertyValue(ExifProperty prop)
        {
            short result = 0;

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Unsigned Short property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static ushort GetUShortPropertyValue(ExifProperty prop)
        {
            ushort result = 0;

            if ((prop != null) && (prop.Type == ExifTypes.UnsignedShort))
            {
                // BitConverter reads in host byte order. Only the first value of a multi-value
                // item is read, and Value must hold at least 2 bytes.
                result = BitConverter.ToUInt16(prop.Value, 0);
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Signed Long property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static int GetSLongPropertyValue(ExifProperty prop)
        {
            int result = 0;

            if ((prop != null) && (prop.Type == ExifTypes.SignedLong))
            {
                // A type mismatch or null returns 0, which cannot be told apart from a stored
                // zero; Value needs at least 4 bytes.
                result = BitConverter.ToInt32(prop.Value, 0);
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Unsigned Long property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static uint GetULongPropertyValue(ExifProperty prop)
        {
            uint result = 0;

            if ((prop != null) && (prop.Type == ExifTypes.UnsignedLong))
            {
                // Same rule as the signed version: a mismatch returns 0, and only the first of
                // several values is read.
                result = BitConverter.ToUInt32(prop.Value, 0);
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Signed Rational property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static ExifSFraction GetSRationalPropertyValue(ExifProperty prop)
        {
            ExifSFraction result = null;

            if ((prop != null) && (prop.Type == ExifTypes.SignedRational))
            {
                // A rational is two 32-bit integers, the numerator at offset 0 and the denominator
                // at offset 4; bytes holding 1 and 200 give 1/200. A zero denominator is passed on
                // as is. A type mismatch returns null.
                int numerator = (int) BitConverter.ToInt32(prop.Value, 0);
                int denominator = (int) BitConverter.ToInt32(prop.Value, 4);
                result = new ExifSFraction(numerator, denominator);
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Unsigned Rational property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static ExifUFraction GetURationalPropertyValue(ExifProperty prop)
        {
            ExifUFraction result = null;

            if ((prop != null) && (prop.Type == ExifTypes.UnsignedRational))
            {
                // Same layout as the signed rational, read as unsigned: numerator at bytes 0 to 3,
                // denominator at bytes 4 to 7.
                uint numerator = (uint) BitConverter.ToUInt32(prop.Value, 0);
                uint denominator = (uint) BitConverter.ToUInt32(prop.Value, 4);
                result = new ExifUFraction(numerator, denominator);
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a String property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static string GetStringPropertyValue(ExifProperty prop)
        {
            string result = string.Empty;

            if ((prop != null) && (prop.Type == ExifTypes.String))
            {
                System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();

                // Remove any trailing zero chars, ie \0.
                result = enc.GetString(prop.Value, 0, prop.Length - 1);
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Float property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static float GetFloatPropertyValue(ExifProperty prop)
        {
            float result = 0;

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Double property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static double GetDoublePropertyValue(ExifProperty prop)
        {
            double result = 0;

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Gets the value from a Undefined property value.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to get the value from.
        /// </param>
        /// <returns>The value of the property.</returns>
        /// -----------------------------------------------------------------
        public static string GetUndefinedPropertyValue(ExifProperty prop)
        {
            string result = string.Empty;

            if ((prop != null) && (prop.Type == ExifTypes.Undefined))
            {
                // Different tags needs different treatment.
                switch(prop.ID)
                {
                    case ExifCodes.ExifVersion:
                        // ExifVersion (undefined AScii '0210') is formatted as a string.
                        System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                        // The whole length is decoded as ASCII; the four bytes '0','2','1','0'
                        // give "0210" with no terminator to strip.
                        result = enc.GetString(prop.Value, 0, prop.Length);
                        break;
                    default:
                        // Other data is viewed as HEX.
                        result = BitConverter.ToString(prop.Value, 0, prop.Length);
                        break;
                }
            }

            return result;
        }
        #endregion Getters

        #region Format
        /// ------------------------------------------------------------
        /// <summary>
        /// Formats an EXIF property and return as a string.
        /// </summary>
        /// <param name="prop">
        /// The ExifProperty to format.
        /// </param>
        /// <returns>
        /// The formatted ExifProperty value.
        /// </returns>
        /// -----------------------------------------------------------------
        public static string FormatExifProperty(ExifProperty prop)
        {
            string result = string.Empty;

            if (prop != null)
            {
                // Dispatch is by data type, not by tag. An unknown type gives an empty string.
                // Exceptions from the helpers pass through here; GetFormattedExifProperty catches
                // them.
                switch(prop.Type)
                {
                    case ExifTypes.SignedByte:
                        result = FormatSByteExifProperty(prop);
                        break;
                    case ExifTypes.UnsignedByte:
                        result = FormatUByteExifProperty(prop);
                        break;
                    case ExifTypes.SignedShort:
                        result = FormatSShortExifProperty(prop);
                        break;
                    case ExifTypes.UnsignedShort:
                        result = FormatUShortExifProperty(prop);
                        break;
                    case ExifTypes.SignedLong:
                        result = FormatSLongExifProperty(prop);
                        break;
                    case ExifTypes.UnsignedLong:
                        result = FormatULongExifProperty(prop);
                        break;
                    case ExifTypes.SignedRational:
                        result = FormatSRationalExifProperty(prop);
                        break;
                    case ExifTypes.UnsignedRational:
                        result = FormatURationalExifProperty(prop);
                        break;
                    case ExifTypes.String:
                        result = FormatStringExifProperty(prop);
                        break;
                    case ExifTypes.Float:
                        result = FormatFloatExifProperty(prop);
                        break;
                    case ExifTypes.Double:
                        result = FormatDoubleExifProperty(prop);
                        break;
                    case ExifTypes.Undefined:
                        result = FormatUndefinedExifProperty(prop);
                        break;
                    default:
                        result = string.Empty;
                        break;
                }
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a signed byte property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatSByteExifProperty(ExifProperty prop)
        {
            string result = string.Empty;

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a unsigned byte property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatUByteExifProperty(ExifProperty prop)
        {
            string result = string.Empty;
            byte value = 0;

            if (prop != null)
            {
                value = GetUBytePropertyValue(prop);

                // Tag-specific formatting would go in extra cases here; every tag currently takes
                // the default.
                switch(prop.ID)
                {
                    default:
                        result = value.ToString();
                        break;
                }
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a signed short property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatSShortExifProperty(ExifProperty prop)
        {
            string result = string.Empty;

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a unsigned short property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatUShortExifProperty(ExifProperty prop)
        {
            string result = string.Empty;
            ushort value = 0;

            if (prop != null)
            {
                value = GetUShortPropertyValue(prop);

                switch(prop.ID)
                {
                    default:
                        result = value.ToString();
                        break;
                }
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a signed long property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatSLongExifProperty(ExifProperty prop)
        {
            string result = string.Empty;
            int value = 0;

            if (prop != null)
            {
                value = GetSLongPropertyValue(prop);

                switch(prop.ID)
                {
                    default:
                        result = value.ToString();
                        break;
                }
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a unsigned long property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatULongExifProperty(ExifProperty prop)
        {
            string result = string.Empty;
            uint value = 0;

            if (prop != null)
            {
                value = GetULongPropertyValue(prop);

                switch(prop.ID)
                {
                    default:
                        result = value.ToString();
                        break;
                }
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a signed rational property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatSRationalExifProperty(ExifProperty prop)
        {
            string result = string.Empty;
            ExifSFraction fraction = null;

            if (prop != null)
            {
                fraction = GetSRationalPropertyValue(prop);

                switch(prop.ID)
                {
                    default:
                        // ToString on the fraction depends on prop.Type being SignedRational,
                        // which the dispatch in FormatExifProperty ensures; for any other type the
                        // getter returns null.
                        result = fraction.ToString();
                        break;
                }
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a unsigned rational property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatURationalExifProperty(ExifProperty prop)
        {
            string result = string.Empty;
            ExifUFraction fraction = null;

            if (prop != null)
            {
                fraction = GetURationalPropertyValue(prop);

                switch(prop.ID)
                {
                    default:
                        // This depends on prop.Type being UnsignedRational, as ensured by
                        // FormatExifProperty; for any other type the getter returns null.
                        result = fraction.ToString();
                        break;
                }
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a string property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatStringExifProperty(ExifProperty prop)
        {
            string result = string.Empty;
            string value = string.Empty;

            if (prop != null)
            {
                value = GetStringPropertyValue(prop);

                switch(prop.ID)
                {
                    default:
                        result = value.ToString();
                        break;
                }
            }

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a float property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatFloatExifProperty(ExifProperty prop)
        {
            string result = string.Empty;

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a double property for visualization.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatDoubleExifProperty(ExifProperty prop)
        {
            string result = string.Empty;

            return result;
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Formats a undefined property for visualization.
        /// Mostly needed to override the Undefined type to have it act as a string
        /// for certain tags.
        /// </summary>
        /// <param name="prop">The property to format</param>
        /// <returns>The formatted property value</returns>
        /// -----------------------------------------------------------------
        internal static string FormatUndefinedExifProperty(ExifProperty prop)
        {
            string result = string.Empty;
            string value = string.Empty;

            if (prop != null)
            {
                // The tag-specific handling, such as ExifVersion shown as text, is done in
                // GetUndefinedPropertyValue, so this switch only passes the value on.
                value = GetUndefinedPropertyValue(prop);

                switch(prop.ID)
                {
                    default:
                        result = value.ToString();
                        break;
                }
            }

            return result;
        }
        #endregion Format
	}
}
