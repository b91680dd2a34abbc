using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace MELTAZA.ELNOREN.Tools
{
    /// <summary>
    /// Provides utility methods that encapsulate the finer details of inspecting EXIF properties.
    /// The methods exposed by this class provide all the details of retrieving EXIF property
    /// values to formatting the properties as readable strings.
    /// </summary>
    public sealed class ExifUtilities
    {
        //
        // Constants
        //
        private const string DOUBLE_FORMAT = "0.0####";
        private const int BYTESPAN_USHORT = 2;
        private const int BYTESPAN_SSHORT = 2;
        private const int BYTESPAN_ULONG = 4;
        private const int BYTESPAN_SLONG = 4;
        /// <summary>
        /// Each rational is two 4-byte values, numerator then denominator, so 8 bytes in total.
        /// </summary>
        private const int BYTESPAN_URATIONAL = (BYTESPAN_ULONG << 1);
        private const int BYTESPAN_SRATIONAL = (BYTESPAN_SLONG << 1);

        //
        // Constructors
        //

        // This is a static class; no public ctor.
        private ExifUtilities() { }


        //
        // Public Static Methods
        //

        /// <summary>
        /// For the specified image, get the EXIF value for the specified enumeration.
        /// </summary>
        /// <param name="img">The image for which the EXIF value is desired.</param>
        /// <param name="dataCode">The ExifCodes enumeration that specifies which EXIF property to locate.</param>
        /// <returns>Returns a valid ExifProperty if the value can be found; null otherwise.</returns>
        public static ExifProperty GetExifProperty(Image img, ExifCodes dataCode)
        {
            PropertyItem property = null;
            ExifProperty exifProp = null;

            System.Collections.IEnumerator ie =
                img.PropertyIdList.GetEnumerator();
            ie.Reset();

            foreach (int id in img.PropertyIdList)
            {
                try
                {
                    {
                        // Calls GetPropertyItem again for every id until a match is found. Ids
                        // that throw are skipped.
                        if (img.GetPropertyItem(id).Id == (int)dataCode)
                        {
                            property = img.GetPropertyItem(id);
                            exifProp = new ExifProperty(property);
                            break;
                        }
                    }
                }
                catch
                {
                }
            }

            return exifProp;
        }

        /// <summary>
        /// Returns a formatted string value of the EXIF property for the 
        /// specified image and EXIF tag.
        /// </summary>
        /// <param name="img">The image instance on which to check for EXIF properties.</param>
        /// <param name="dataCode">The EXIF tag that is to be checked for.</param>
        public static string GetFormattedExifProperty(Image img, ExifCodes dataCode)
        {
            ExifProperty exifProp = null;
            string strFormat = string.Empty;

            exifProp = GetExifProperty(img, dataCode);

            if (exifProp != null)
            {
                try
                {
                    strFormat = FormatExifProperty(exifProp);
                }
                catch
                {
                }
            }

            return strFormat;
        }

        /// <summary>
        /// Sets the EXIF data value on the image for the property identified
        /// by the ExifProperty, if the image already holds that property.
        /// </summary>
        /// <param name="img">The image to update.</param>
        /// <param name="exifProp">An ExifProperty object containing the new EXIF properties.</param>
        public static bool SetExifProperty(Image img, ExifProperty exifProp)
        {
            bool fExifUpdated = false;
            PropertyItem property = null;

            System.Collections.IEnumerator ie =
                img.PropertyIdList.GetEnumerator();
            ie.Reset();

            // Only tags the image already carries are replaced. New tags are not added, and false
            // is returned for them.
            foreach (int id in img.PropertyIdList)
            {
                try
                {
                    if (id == (int)(exifProp.ID))
                    {
                        fExifUpdated = true;
                        break;
                    }
                }
                catch
                {
                }
            }

            if (fExifUpdated)
            {
                property = img.GetPropertyItem((int)(exifProp.ID));

                // Writes the known id and type back. For a property whose id or type was not
                // recognised, these are the Unknown values.
                property.Id = (int)(exifProp.ID);
                property.Type = (short)(exifProp.Type);
                property.Value = exifProp.Value;
                property.Len = exifProp.Length;

                img.SetPropertyItem(property);

                return true;
            }
            else
            {
                return false;
            }
        }

        //
        // Public Type Conversion Methods
        //
        public static sbyte GetSBytePropertyValue(ExifProperty prop)
        {
            sbyte result = 0;

            return result;
        }

        /// <summary>
        /// Converts an 8-bit EXIF property value into an unsigned byte.
        /// </summary>
        /// <param name="prop">An ExifProperty instance.</param>
        /// <returns>Converted value of an 8-bit EXIF property into an unsigned byte.</returns>
        public static byte GetUBytePropertyValue(ExifProperty prop)
        {
            byte result = 0;

            // Returns 0 when prop is null or its type differs; only the first byte is read, even
            // when several values are stored.
            if ((prop != null) && (prop.Type == ExifTypes.UnsignedByte))
            {
                result = prop.Value[0];
            }

            return result;
        }

        public static short GetSShortPropertyValue(ExifProperty prop)
        {
            short result = 0;

            return result;
        }

        /// <summary>
        /// Converts a 16-bit EXIF property value into an unsigned short.
        /// </summary>
        /// <param name="prop">An ExifProperty instance.</param>
        /// <returns>Converted value of a 16-bit EXIF property value into an unsigned short.</returns>
        public static ushort GetUShortPropertyValue(ExifProperty prop)
        {
            ushort result = 0;

            if ((prop != null) && (prop.Type == ExifTypes.UnsignedShort))
            {
                // BitConverter follows machine byte order and ignores the image's byte order. It
                // throws if Value is shorter than 2 bytes.
                result = BitConverter.ToUInt16(prop.Value, 0);
            }

            return result;
        }

        /// <summary>
        /// Converts a 32-bit EXIF property value into a signed int.
        /// </summary>
        /// <param name="prop">An ExifProperty instance.</param>
        /// <returns>Converted value of a 32-bit EXIF property value into a signed int.</returns>
        public static int GetSLongPropertyValue(ExifProperty prop)
        {
            int result = 0;

            if ((prop != null) && (prop.Type == ExifTypes.SignedLong))
            {
                result = BitConverter.ToInt32(prop.Value, 0);
            }

            return result;
        }

        /// <summary>
        /// Converts a 32-bit EXIF property value into an unsigned int.
        /// </summary>
        /// <param name="prop">An ExifProperty instance.</param>
        /// <returns>Converted value of a 32-bit EXIF property value into an unsigned int.</returns>
        public static uint GetULongPropertyValue(ExifProperty prop)
        {
            uint result = 0;

            if ((prop != null) && (prop.Type == ExifTypes.UnsignedLong))
            {
                result = BitConverter.ToUInt32(prop.Value, 0);
            }

            return result;
        }

        /// <summary>
        /// Converts a 64-bit EXIF property value into a signed fraction. 
        /// </summary>
        /// <param name="prop">An ExifProperty instance.</param>
        /// <returns>Converted value of a 64-bit EXIF property value into a signed fraction.</returns>
        public static ExifSFraction GetSRationalPropertyValue(ExifProperty prop)
        {
            ExifSFraction result = null;

            if ((prop != null) && (prop.Type == ExifTypes.SignedRational))
            {
                // Reads only the first rational, from bytes 0 to 3 and 4 to 7. Any later rationals
                // in a multi-value tag are ignored.
                int num = BitConverter.ToInt32(prop.Value, 0);
                int den = BitConverter.ToInt32(prop.Value, BYTESPAN_SLONG);

                result = new ExifSFraction(num, den);
            }

            return result;
        }

        /// <summary>
        /// Converts a 64-bit EXIF property value into an unsigned fraction. 
        /// </summary>
        /// <param name="prop">An ExifProperty instance.</param>
        /// <returns>Converted value of a 64-bit EXIF property value into an unsigned fraction.</returns>
        public static ExifUFraction GetURationalPropertyValue(ExifProperty prop)
        {
            ExifUFraction result = null;

            if ((prop != null) && (prop.Type == ExifTypes.UnsignedRational))
            {
                uint num = BitConverter.ToUInt32(prop.Value, 0);
                uint den = BitConverter.ToUInt32(prop.Value, BYTESPAN_ULONG);

                result = new ExifUFraction(num, den);
            }

            return result;
        }

        /// <summary>
        /// Converts a string formatted value of an EXIF property into its 
        /// associated string value.
        /// </summary>
        public static string GetStringPropertyValue(ExifProperty prop)
        {
            string result = string.Empty;

            if ((prop != null) && (prop.Type == ExifTypes.String))
            {
                ASCIIEncoding ascii = new ASCIIEncoding();
                // Length minus 1 drops the string's terminating null byte. A zero length gives a
                // count of -1, which throws.
                result = ascii.GetString(prop.Value, 0, prop.Length - 1);
            }

            return result;
        }

        /// <summary>
        /// Converts a single-precision EXIF property value into a single-precision floating point number.
        /// </summary>
        /// <param name="prop">An ExifProperty instance.</param>
        /// <returns>Converted value of a single-precision EXIF property value into a single-precision floating point number.</returns>
        public static float GetFloatPropertyValue(ExifProperty prop)
        {
            float result = 0;

            return result;
        }

        /// <summary>
        /// Converts a double-precision EXIF property value into a double-precision floating point number.
        /// </summary>
        /// <param name="prop">An ExifProperty instance.</param>
        /// <returns>Converted value of a double-precision EXIF property value into a double-precision floating point number.</returns>
        public static double GetDoublePropertyValue(ExifProperty prop)
        {
            double result = 0;

            return result;
        }

        public static string GetUndefinedPropertyValue(ExifProperty prop)
        {
            string result = string.Empty;

            if ((prop != null) && (prop.Type == ExifTypes.Undefined))
            {
                ExifCodes propCode = prop.ID;
				// ExifVersion is shown as ASCII text; any other Undefined tag is shown as
				// hyphen-separated hex bytes.
				if (propCode == ExifCodes.ExifVersion)
				{
					ASCIIEncoding ascii = new ASCIIEncoding();
					result = ascii.GetString(prop.Value, 0, prop.Length);
				}
				else
				{
					result = BitConverter.ToString(prop.Value, 0, prop.Length);
				}
            }
            return result;
        }

        /// <summary>
        /// Converts an EXIF property into a string representation.
        /// </summary>
        /// <param name="prop">The EXIF property to convert.</param>
        /// <returns>A string representation of the EXIF property.</returns>
        public static string FormatExifProperty(ExifProperty prop)
        {
            string result = string.Empty;

            if (prop != null)
            {
                switch (prop.Type)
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

        //
        // Internal methods that do the property conversion as indicated.
        //

        internal static string FormatSByteExifProperty(ExifProperty prop)
        {
            string sbytePropValue = string.Empty;

            return sbytePropValue;
        }

        internal static string FormatUByteExifProperty(ExifProperty prop)
        {
            string strPropValue = string.Empty;
            byte bPropValue = 0;

            if (prop != null)
            {
                bPropValue = GetUBytePropertyValue(prop);

                switch (prop.ID)
                {
                    default:
                        {
                            strPropValue = bPropValue.ToString();
                            break;
                        }
                }
            }

            return strPropValue;
        }

        internal static string FormatSShortExifProperty(ExifProperty prop)
        {
            string sshortPropValue = string.Empty;

            return sshortPropValue;
        }

        internal static string FormatUShortExifProperty(ExifProperty prop)
        {
            string strPropValue = string.Empty;
            ushort uPropValue = 0;

            if (prop != null)
            {
                uPropValue = GetUShortPropertyValue(prop);

                switch (prop.ID)
                {
                    default:
                        {
                            strPropValue = uPropValue.ToString();
                            break;
                        }
                }
            }

            return strPropValue;
        }

        internal static string FormatSLongExifProperty(ExifProperty prop)
        {
            string strPropValue = string.Empty;
            int iPropValue = 0;

            if (prop != null)
            {
                iPropValue = GetSLongPropertyValue(prop);

                switch (prop.ID)
                {

                    default:
                        {
                            strPropValue = iPropValue.ToString();
                            break;
                        }
                }
            }

            return strPropValue;
        }


        internal static string FormatULongExifProperty(ExifProperty prop)
        {
            string strPropValue = string.Empty;
            uint uPropValue = 0;

            if (prop != null)
            {
                uPropValue = GetULongPropertyValue(prop);

                switch (prop.ID)
                {
                    default:
                        {
                            strPropValue = uPropValue.ToString();
                            break;
                        }
                }
            }

            return strPropValue;
        }

        internal static string FormatSRationalExifProperty(ExifProperty prop)
        {
            string strPropValue = string.Empty;
            ExifSFraction sFraction = null;

            if (prop != null)
            {
                sFraction = GetSRationalPropertyValue(prop);

                switch (prop.ID)
                {
                    default:
                        {
                            // sFraction is null when the type check in the getter fails. This is
                            // reached only through a SignedRational case, so the check passes.
                            strPropValue = sFraction.ToString();
                            break;
                        }
                }
            }

            return strPropValue;
        }

        internal static string FormatURationalExifProperty(ExifProperty prop)
        {
            string strPropValue = string.Empty;
            ExifUFraction uFraction = null;

            if (prop != null)
            {
                uFraction = GetURationalPropertyValue(prop);

                switch (prop.ID)
                {
                    default:
                        {
                            strPropValue = uFraction.ToString();
                            break;
                        }
                }
            }

            return strPropValue;
        }

        internal static string FormatStringExifProperty(ExifProperty prop)
        {
            string strPropName = string.Empty;
            string strPropValue = string.Empty;

            if (prop != null)
            {
                strPropValue = GetStringPropertyValue(prop);

                switch (prop.ID)
                {
                    default:
                        {
                            strPropValue = strPropValue.ToString();
                            break;
                        }
                }
            }

            return strPropValue;
        }


        internal static string FormatFloatExifProperty(ExifProperty prop)
        {
            string strPropValue = string.Empty;

            return strPropValue;
        }

        internal static string FormatDoubleExifProperty(ExifProperty prop)
        {
            string strPropValue = string.Empty;

            return strPropValue;
        }

        internal static string FormatUndefinedExifProperty(ExifProperty prop)
        {
            string strPropName = string.Empty;
            string strPropValue = string.Empty;

            if (prop != null)
            {
                strPropValue = GetUndefinedPropertyValue(prop);

                switch (prop.ID)
                {
                    default:
                        {
                            strPropValue = strPropValue.ToString();
                            break;
                        }
                }
            }

            return strPropValue;
        }
    }
}
