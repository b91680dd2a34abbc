using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace MELTAZA.ELNOREN.Tools
{
    /// <summary>
    /// Specifies the pattern used to define signed fractions.
    /// </summary>
    /// <seealso cref="ExifProperty.ToSRational()"/>
    public class ExifSFraction
    {
        /// <summary>
        /// Specifies the numerator of a fraction. 
        /// </summary>
        public int Numerator;

        /// <summary>
        /// Specifies the denominator of a fraction. 
        /// </summary>
        /// <remarks>If zero, it is treated as 1.</remarks>
        public int Denominator;

        /// <summary>
        /// Constructs a new instance of ExifSRational class.
        /// </summary>
        /// <param name="numerator"></param>
        /// <param name="denominator"></param>
        public ExifSFraction(int numerator, int denominator)
        {
            this.Numerator = numerator;
            this.Denominator = denominator;
        }

        /// <summary>
        /// Constructs a new instance of ExifSRational class.
        /// </summary>
        /// <param name="data">A string based array of chars. Typically passed from ExifProperty.Value</param>
        public ExifSFraction(byte[] data)
        {
        }

        /// <summary>
        /// Constructs a new instance of ExifSRational class.
        /// </summary>
        /// <param name="data">A string based array of chars. Typically passed from ExifProperty.Value</param>
        /// <param name="offset">The start position in data.</param>
        public ExifSFraction(byte[] data, int offset)
        {
        }

        /// <summary>
        /// Converts the value of a signed rational value to its equivalent string representation.
        /// </summary>
        /// <returns>A string representation of the signed rational value.</returns>
        public override string ToString()
        {
            // A zero denominator is treated as 1. A negative denominator moves its sign to the
            // numerator. Example: 4/-6 becomes -4/6 and then reduces to -2/3.
            string result = string.Empty;
            int numerator = this.Numerator;
            int denominator = (this.Denominator == 0) ? 1 : this.Denominator;

            if (denominator < 0)
            {
                numerator *= -1;
                denominator *= -1;
            }

            Reduce(ref numerator, ref denominator);

            if (numerator == 0)
            {
                result = System.Convert.ToString(0);
            }
            else if (denominator == 1)
            {
                result = numerator.ToString();
            }
            else
            {
                result = numerator.ToString() + "/" + denominator.ToString();
            }

            return result;
        }


        /// <summary>
        /// Cancels numerator and denominator to their lowest possible terms.
        /// </summary>
        /// <remarks>Reduce identifies the Greatest Common Divider of the numerator and
        /// denominator and divides each by that number.</remarks>
        private static void Reduce(ref int numerator, ref int denominator)
        {
            if (numerator != 0)
            {
                // Negating int.MinValue overflows, so a numerator or denominator of int.MinValue
                // does not give a valid GCD.
                int gcd = GreatestCommonDivisor(
                    numerator < 0 ? -numerator : numerator,
                    denominator < 0 ? -denominator : denominator);

                numerator = numerator / gcd;
                denominator = denominator / gcd;
            }
        }

        /// <summary>
        /// Finds the greatest common divisor of two system integer values.
        /// </summary>
        /// <param name="num1">First number.</param>
        /// <param name="num2">Second number.</param>
        /// <returns>Greatest common divisor.</returns>
        private static int GreatestCommonDivisor(int num1, int num2)
        {
            while (num1 != num2)
            {
                if (num1 > num2)
                {
                    num1 -= num2;
                }
                else
                {
                    num2 -= num1;
                }
            }

            return num1;
        }
    }


    /// <summary>
    /// Specifies the pattern used to define unsigned fractions.
    /// </summary>
    /// <seealso cref="ExifProperty.ToURational()"/>
    public class ExifUFraction
    {
        /// <summary>
        /// Specifies the numerator of a fraction. 
        /// </summary>
        public uint Numerator;

        /// <summary>
        /// Specifies the denominator of a fraction. 
        /// </summary>
        /// <remarks>If zero, it is treated as 1.</remarks>
        public uint Denominator;

        /// <summary>
        /// Constructs a new instance of ExifURational class.
        /// </summary>
        /// <param name="numerator"></param>
        /// <param name="denominator"></param>
        public ExifUFraction(uint numerator, uint denominator)
        {
            this.Numerator = numerator;
            this.Denominator = denominator;
        }

        /// <summary>
        /// Constructs a new instance of ExifURational class.
        /// </summary>
        /// <param name="data">A string based array of chars. Typically passed from ExifProperty.Value</param>
        public ExifUFraction(byte[] data)
        {
        }

        /// <summary>
        /// Constructs a new instance of ExifURational class.
        /// </summary>
        /// <param name="data">A string based array of chars. Typically passed from ExifProperty.Value</param>
        /// <param name="offset">The start position in data.</param>
        public ExifUFraction(byte[] data, int offset)
        {
        }

        /// <summary>
        /// Converts the value of a unsigned rational value to its equivalent string representation.
        /// </summary>
        /// <returns>A string representation of the signed rational value.</returns>
        public override string ToString()
        {
            string result = string.Empty;
            uint numerator = this.Numerator;
            // There are no negative values here, so only the zero-denominator case needs handling.
            // Example: 10/4 reduces to 5/2.
            uint denominator = (this.Denominator == 0) ? 1 : this.Denominator;

            Reduce(ref numerator, ref denominator);

            if (numerator == 0)
            {
                result = System.Convert.ToString(0);
            }
            else if (denominator == 1)
            {
                result = numerator.ToString();
            }
            else
            {
                result = numerator.ToString() + "/" + denominator.ToString();
            }

            return result;
        }

        /// <summary>
        /// Cancels numerator and denominator to their lowest possible terms.
        /// </summary>
        /// <remarks>Reduce identifies the Greatest Common Divider of the numerator and
        /// denominator and divides each by that number.</remarks>
        private static void Reduce(ref uint numerator, ref uint denominator)
        {
            if (numerator != 0)
            {
                uint gcd = GreatestCommonDivisor(numerator, denominator);

                numerator = numerator / gcd;
                denominator = denominator / gcd;
            }
        }

        /// <summary>
        /// Finds the greatest common divisor of two system integer values.
        /// </summary>
        /// <param name="num1">First number.</param>
        /// <param name="num2">Second number.</param>
        /// <returns>Greatest common divisor.</returns>
        private static uint GreatestCommonDivisor(uint num1, uint num2)
        {
            while (num1 != num2)
            {
                if (num1 > num2)
                {
                    num1 -= num2;
                }
                else
                {
                    num2 -= num1;
                }
            }

            return num1;
        }
    }


    /// <summary>
    /// Stores Exchangeable image file format (EXIF) property values.
    /// </summary>
    /// <seealso cref="System.Drawing.Imaging.PropertyItem"/>
    public class ExifProperty
    {
        private int id;
        private int type;
        private int length;
        private byte[] data;

        private ExifCodes knownCode;
        private ExifTypes knownType;

        private bool modified;

        /// <summary>
        /// Constructs a new ExifProperty object based on a static image's 
        /// EXIF GfxPropertyItem value.
        /// </summary>
        public ExifProperty(PropertyItem property)
        {
            id = property.Id;
            type = property.Type;
            data = property.Value;
            length = property.Len;

            // knownCode.GetType() is the enum type even before it is assigned, because the field
            // is a value type with a default value.
            if (Enum.IsDefined(knownCode.GetType(), id))
            {
                knownCode = (ExifCodes)id;
            }
            else
            {
                knownCode = ExifCodes.Unknown;
            }

            if (Enum.IsDefined(knownType.GetType(), type))
            {
                knownType = (ExifTypes)type;
            }
            else
            {
                knownType = ExifTypes.Unknown;
            }
        }

        /// <summary>
        /// Constructs a new ExifProperty object.
        /// </summary>
        /// <param name="id">The ID of the EXIF meta-tag.</param>
        /// <param name="type">The data type of the EXIF meta-tag.</param>
        /// <param name="data">Raw byte data of the EXIF meta-tag.</param>
        /// <param name="length">The length of the data array in bytes.</param>
        public ExifProperty(int id, int type, byte[] data, int length)
        {
            this.id = id;
            this.type = type;
            this.data = data;
            this.length = length;

            if (Enum.IsDefined(knownCode.GetType(), this.id))
            {
                knownCode = (ExifCodes)this.id;
            }
            else
            {
                knownCode = ExifCodes.Unknown;
            }

            if (Enum.IsDefined(knownType.GetType(), this.type))
            {
                knownType = (ExifTypes)this.type;
            }
            else
            {
                knownType = ExifTypes.Unknown;
            }
        }

        /// <summary>
        /// Returns the data type of an EXIF meta-tag.
        /// </summary>
        public ExifTypes Type
        {
            get
            {
                return this.knownType;
            }
        }

        /// <summary>
        /// Returns the id of an EXIF meta-tag.
        /// </summary>
        public ExifCodes ID
        {
            get
            {
                return this.knownCode;
            }
        }


        /// <summary>
        /// Returns the name of an EXIF meta-tag.
        /// </summary>
        public string Name
        {
            get
            {
                return Enum.GetName(this.ID.GetType(), this.ID);
            }
        }

        /// <summary>
        /// Returns the data formatted as a byte array.
        /// </summary>
        /// <remarks>
        /// Allows you to specify new a new data byte array. The 
        /// length of the data array would also have to be recalculated.
        /// </remarks>
        public byte[] Value
        {
            get
            {
                return this.data;
            }
            set
            {
                // The comparison is by reference. Setting the same array instance again does not
                // mark the value modified, even if its bytes were changed in place.
                if (this.data != value)
                {
                    this.data = value;
                    // A null value throws here after data was already replaced.
                    this.length = value.Length;
                    this.modified = true;
                }
            }
        }

        /// <summary>
        /// Returns the length of the data byte array.
        /// </summary>
        public int Length
        {
            get
            {
                return this.length;
            }
        }


        /// <summary>
        /// Determines if the EXIF meta-tag is one of the pre-defined
        /// EXIF meta-tags as defined in the EXIF specification.
        /// </summary>
        /// <returns>True if the EXIF meta-tag is defined in the 
        /// EXIF specification; otherwise false.</returns>
        public bool IsKnownID
        {
            get
            {
                return !(this.knownCode == ExifCodes.Unknown);
            }
        }

        /// <summary>
        /// Determines if the EXIF meta-tag value has been changed since 
        /// initial construction.
        /// </summary>
        /// <returns>True if the EXIF meta-tag has been modified; otherwise
        /// returns false.</returns>
        public bool IsModified
        {
            get
            {
                return this.modified;
            }
        }


        /// <summary>
        /// Converts EXIF byte array value into a signed byte.
        /// </summary>
        /// <returns></returns>
        public sbyte ToSByte()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetSBytePropertyValue(this)));
        }


        /// <summary>
        /// Converts EXIF byte array value into a unsigned byte.
        /// </summary>
        /// <returns></returns>
        public byte ToUByte()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetUBytePropertyValue(this)));
        }


        /// <summary>
        /// Converts EXIF byte array value into a signed short.
        /// </summary>
        /// <returns></returns>
        public short ToSShort()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetSShortPropertyValue(this)));
        }


        /// <summary>
        /// Converts EXIF byte array value into a unsigned short.
        /// </summary>
        /// <returns></returns>
        public ushort ToUShort()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetUShortPropertyValue(this)));
        }


        /// <summary>
        /// Converts EXIF byte array value into a signed int.
        /// </summary>
        /// <returns></returns>
        public int ToSLong()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetSLongPropertyValue(this)));
        }


        /// <summary>
        /// Converts EXIF byte array value into an unsigned int.
        /// </summary>
        /// <returns></returns>
        public uint ToULong()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetULongPropertyValue(this)));
        }


        /// <summary>
        /// Converts EXIF byte array value into a signed fraction.
        /// </summary>
        /// <returns></returns>
        public ExifSFraction ToSRational()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetSRationalPropertyValue(this)));
        }


        /// <summary>
        /// Converts EXIF byte array value into a unsigned fraction.
        /// </summary>
        /// <returns></returns>
        public ExifUFraction ToURational()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetURationalPropertyValue(this)));
        }


        /// <summary>
        /// Converts EXIF byte array value into a single-precision floating point number.
        /// </summary>
        /// <returns></returns>
        public float ToFloat()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetFloatPropertyValue(this)));
        }


        /// <summary>
        /// Converts EXIF byte array value into a double-precision floating point number.
        /// </summary>
        /// <returns></returns>
        public double ToDouble()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetDoublePropertyValue(this)));
        }


        /// <summary>
        /// Converts EXIF byte array value into a string representation of the 
        /// raw bytes in the byte array. (Not very useful.)
        /// </summary>
        /// <returns></returns>
        public string ToUndefined()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetUndefinedPropertyValue(this)));
        }

        /// <summary>
        /// Converts EXIF byte array value into an acii string.
        /// </summary>
        /// <returns></returns>
        public string ToAsciiString()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.GetStringPropertyValue(this)));
        }

        /// <summary>
        /// Converts EXIF byte array value into a string representation of the 
        /// EXIF byte array data.
        /// </summary>
        /// <returns></returns>
        /// <remarks>This override simply calls the FormatExifProperty
        /// method using this object as the argument.</remarks>
        public override string ToString()
        {
            return ((MELTAZA.ELNOREN.Tools.ExifUtilities.FormatExifProperty(this)));
        }
    }

    /// <summary>
    /// Stores all possible EXIF 2.2 properties as .NET properties.
    /// </summary>
    public class ExifProperties // collection
    {
        private Image image;
        private Hashtable properties = new Hashtable();

        /// <summary>
        /// Constructs a new instance of the ExifProperties class.
        /// </summary>
        /// <param name="image">The image which contains the EXIF properties.</param>
        public ExifProperties(Image image)
        {
            // Keys are filled before the image is read, because GetProperties stores only ids
            // whose name is already a key.
            Initialize();
            this.image = image;

            if (image != null)
            {
                this.GetProperties();
            }
        }

        /// <summary>
        /// Returns or sets the image for which the EXIF properties should be uploaded.
        /// </summary>
        /// <remarks>When changing the value of this property, a new set of
        /// properties is automatically uploaded.</remarks>
        public Image ExifImage
        {
            get
            {
                return this.image;
            }
            set
            {
                if (this.image != value)
                {
                    this.image = value;
                    this.GetProperties();
                }
            }
        }

        /// <summary>
        /// Returns the property hashtable.
        /// </summary>
        public Hashtable Properties
        {
            get
            {
                return this.properties;
            }
        }

        /// <summary>
        /// Gets the specified ExifProperty from this ExifProperties object.
        /// </summary>
        /// <param name="code">The ExifCodes enumeration value to search for.</param>
        /// <returns>Returns an ExifProperty object with the specified enumeration
        /// value. If there is no matching ExifProperty object then a null reference
        /// is returned.</returns>
        public ExifProperty GetProperty(ExifCodes code)
        {
            ExifProperty exifProp = null;
            try
            {
                // Enum.GetName returns null for a code not in ExifCodes. ContainsKey(null) throws,
                // and the empty catch turns that into a null result.
                if (properties.ContainsKey(Enum.GetName(typeof(ExifCodes), code)))
                {
                    exifProp = (ExifProperty)properties[Enum.GetName(typeof(ExifCodes), code)];
                }
            }
            catch
            {
            }
            return exifProp;
        }

        /// <summary>
        /// Sets the value of the ExifProperty object specified in the
        /// ExifCodes enumeration for this ExifProperties object.
        /// </summary>
        /// <param name="code">The ExifCodes enumeration that identifies
        /// an ExifProperty object to change.</param>
        /// <param name="val">The byte array that will become the new value
        /// of the ExifProperty.</param>
        public bool SetProperty(ExifCodes code, byte[] val)
        {
            bool result = false;
            ExifProperty exifProp = null;
            try
            {

                exifProp = (ExifProperty)properties[Enum.GetName(typeof(ExifCodes), code)];

                if (exifProp != null)
                {
                    result = true;
                    exifProp.Value = val;
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Saves all changes to the ExifProperty objects.
        /// </summary>
        public void Save()
        {
            ExifProperty prop = null;

            // Writes only properties whose Value was replaced. SetExifProperty skips tags the
            // image does not already hold.
            foreach (DictionaryEntry entry in this.properties)
            {
                if (properties[entry.Key] != null)
                {
                    prop = (ExifProperty)properties[entry.Key];

                    if (prop.IsModified)
                    {
                        MELTAZA.ELNOREN.Tools.ExifUtilities.SetExifProperty(this.ExifImage, prop);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize the ExifProperty hashtable.
        /// </summary>
        /// <remarks>All properties are set to null initially.
        /// Uses the ExifCodes enumeration names for the hashtable keys.</remarks>
        private void Initialize()
        {
            Type type = typeof(ExifCodes);
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Static);

            foreach (FieldInfo fieldInfo in fields)
            {
                try
                {
                    properties.Add(fieldInfo.Name, null);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Queries the image for all available EXIF properties.
        /// </summary>
        private void GetProperties()
        {
            PropertyItem property = null;

            foreach (object key in new ArrayList(this.properties.Keys))
            {
                // Values are cleared in place without adding or removing keys, so the full set of
                // ExifCodes keys survives image changes.
                if (properties[key] != null)
                {
                    properties[key] = null;
                }
            }

            if (ExifImage == null)
            {
                return;
            }

            IEnumerator ie = ExifImage.PropertyIdList.GetEnumerator();
            ie.Reset();

            // A null ExifImage leaves all properties cleared, because the setter calls this for
            // any change, including a change to null.
            foreach (int id in ExifImage.PropertyIdList)
            {
                try
                {
                    property = ExifImage.GetPropertyItem(id);

                    // Ids outside ExifCodes give a null name and throw on lookup. The empty catch
                    // skips them.
                    if (properties.ContainsKey(Enum.GetName(typeof(ExifCodes), (ExifCodes)property.Id)))
                    {
                        properties[Enum.GetName(typeof(ExifCodes), (ExifCodes)property.Id)] = new ExifProperty(property);
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Returns all set ExifProperties as a single string.
        /// </summary>
        /// <returns>Returns a string representation of all EXIF
        /// properties. Skips any uninitialized properties.</returns>
        public override string ToString()
        {
            string strExif = string.Empty;

            ExifProperty prop = null;

            StringBuilder sb = new StringBuilder(strExif);

            foreach (DictionaryEntry entry in this.properties)
            {
                if (properties[entry.Key] != null)
                {
                    prop = (ExifProperty)properties[entry.Key];

                    // The Hashtable enumerates in no fixed order, so the line order of the output
                    // is not stable.
                    if (prop != null)
                    {
                        sb.Append(prop.Name + " (" + Enum.GetName(prop.Type.GetType(), prop.Type) + ") : " + prop.ToString() + "\n");
                    }
                }
            }

            strExif = sb.ToString();

            return strExif;
        }
    }
}
