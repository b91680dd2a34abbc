using System;
using System.Drawing.Imaging;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Summary description for ExifProperty.
	/// </summary>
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
		/// Loads an ExifProperty with a property item.  We only maintain the known Id's and
		/// data types.  If we encounter unknown ones we mark them as unknown instead
		/// of preserving their specific value of not knowing.
		/// </summary>
		/// <param name="property"></param>
		public ExifProperty(PropertyItem property)
		{
			this.id = property.Id;
			this.type = property.Type;
			this.data = property.Value;
			this.length = property.Len;

			// see if it's a known ID & data type, otherwise don't specify
			// which are known.  This allows us to preserve the data if
			// we save it also.
			if(System.Enum.IsDefined(knownCode.GetType(), this.id))
			{
				this.knownCode = (ExifCodes)id;
			}
			else
			{
				this.knownCode = ExifCodes.Unknown;
			}
		
			// The type is checked against the enum the same way as the id, so an unlisted type
			// reads as ExifTypes.Unknown.
			if(System.Enum.IsDefined(knownType.GetType(), this.type))
			{
				this.knownType = (ExifTypes)type;
			}
			else
			{
				this.knownType = ExifTypes.Unknown;
			}
		}

		/// <summary>
		/// Constructor for when we want to make a new ExifProperty!
		/// </summary>
		/// <param name="id"></param>
		/// <param name="type"></param>
		/// <param name="data"></param>
		/// <param name="length"></param>
		public ExifProperty(int id, int type, byte[] data, int length)
		{
			this.id = id;
			this.type = type;
			this.data = data;
			this.length = length;

			// see if it's a known ID & data type, otherwise don't specify
			// which are known.  This allows us to preserve the data if
			// we save it also.
			if(System.Enum.IsDefined(knownCode.GetType(), this.id))
			{
				this.knownCode = (ExifCodes)this.id;
			}
			else
			{
				this.knownCode = ExifCodes.Unknown;
			}
		
			if(System.Enum.IsDefined(knownType.GetType(), this.type))
			{
				this.knownType = (ExifTypes)this.type;
			}
			else
			{
				this.knownType = ExifTypes.Unknown;
			}
		}

		/// <summary>
		/// Returns the data type of the property.
		/// </summary>
		public ExifTypes Type 
		{
			get 
			{
				return knownType;
			}
		}

		/// <summary>
		/// Gets the Exif property id.
		/// </summary>
		public ExifCodes ID
		{
			get
			{
				return knownCode;
			}
		}

		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		public string Name 
		{
			get 
			{
				// For an unknown id this gives the name of the Unknown member, not a name based on
				// the raw id.
				return System.Enum.GetName(ID.GetType(), this.ID);
			}	
		}

		/// <summary>
		/// Returns the data/value of the property.
		/// </summary>
		public byte[] Value 
		{
			get 
			{
				return this.data;
			}

			set 	
			{ 
				// Only a different array reference marks the property as modified; changing bytes
				// inside the current array does not set the flag.
				if(data != value)
				{
					data = value;
					// The length follows the new array, so a null value throws here after data has
					// already been replaced.
					length = value.Length;
					modified = true;
				}
			}
		}

		/// <summary>
		/// Returns the length of the data stored in the property.
		/// </summary>
		public int Length
		{
			get
			{
				return this.length;
			}
		}

		/// <summary>
		/// Determines if the property is an Exif known property.
		/// </summary>
		public bool IsKnownID 
		{
			get 
			{
				// An id counts as known only when it matched a member of ExifCodes at
				// construction.
				return ((knownCode == ExifCodes.Unknown) ? false : true);
			}
		}

		/// <summary>
		/// Determines if the property has been modified without being saved.
		/// </summary>
		public bool IsModified 
		{
			get 
			{
				return modified;
			}
		}

		/// <summary>
		/// Converts a SByte-type ExifProperty value to a SByte value.
		/// </summary>
		/// <returns>A System.SByte representing the value of the Exif SByte
		/// property.</returns>
		public SByte ToSByte()
		{
			return ExifUtilities.GetSBytePropertyValue(this);
		}

		/// <summary>
		/// Converts a UByte-type ExifProperty value to a UByte value.
		/// </summary>
		/// <returns>A System.Byte representing the value of the Exif Byte
		/// property.</returns>
		public byte ToUByte()
		{
			return ExifUtilities.GetUBytePropertyValue(this);
		}

		/// <summary>
		/// Converts a SShort-type ExifProperty value to a short value.
		/// </summary>
		/// <returns>A System.short representing the value of the Exif short
		/// property.</returns>
		public Int16 ToSShort()
		{
			 return ExifUtilities.GetSShortPropertyValue(this);
		}

		/// <summary>
		/// Converts a UShort-type ExifProperty value to a UShort value.
		/// </summary>
		/// <returns>A System.UShort representing the value of the Exif UShort
		/// property.</returns>
		public UInt16 ToUShort()
		{
			return ExifUtilities.GetUShortPropertyValue(this);
		}

		/// <summary>
		/// Converts a SLong-type ExifProperty value to an int value.
		/// </summary>
		/// <returns>A System.Int representing the value of the Exif SLong
		/// property.</returns>
		public Int32 ToSLong()
		{
			return ExifUtilities.GetSLongPropertyValue(this);
		}

		/// <summary>
		/// Converts an ULong-type ExifProperty value to an uint value.
		/// </summary>
		/// <returns>A System.UInt representing the value of the Exif ULong
		/// property.</returns>
		public UInt32 ToULong()
		{
			return ExifUtilities.GetULongPropertyValue(this);
		}

		/// <summary>
		/// Converts a SRational-type ExifProperty value to a signed fraction.
		/// </summary>
		/// <returns>An ExifSFraction representing the value of the Exif SRational
		/// property.</returns>
		public ExifSFraction ToSRational()
		{
			return ExifUtilities.GetSRationalPropertyValue(this);
		}
	
		/// <summary>
		/// Converts a URational-type ExifProperty value to an unsigned fraction.
		/// </summary>
		/// <returns>An ExifUFraction representing the value of the Exif URational
		/// property.</returns>
		public ExifUFraction ToURational()
		{
			return ExifUtilities.GetURationalPropertyValue(this);
		}

		/// <summary>
		/// Converts a float type ExifProperty value to a float value.
		/// </summary>
		/// <returns>A System.Float representing the value of the Exif float
		/// property.</returns>
		public float ToFloat()
		{
			return ExifUtilities.GetFloatPropertyValue(this);
		}
		
		/// <summary>
		/// Converts a double type ExifProperty value to a double value.
		/// </summary>
		/// <returns>A System.Double representing the value of the Exif double
		/// property.</returns>
		public double ToDouble()
		{
			return ExifUtilities.GetDoublePropertyValue(this);
		}
		
		/// <summary>
		/// Converts a string type ExifProperty value to a string.
		/// </summary>
		/// <returns>A System.String representing the value of the Exif undefined
		/// property.</returns>
		public string ToUndefined()
		{
			return ExifUtilities.GetUndefinedPropertyValue(this);
		}

		/// <summary>
		/// Converts an Ascii type ExifProperty value to a string value.
		/// </summary>
		/// <returns>A System.String representing the value of the Exif Ascii
		/// property.</returns>
		public string ToAsciiString()
		{
			return ExifUtilities.GetStringPropertyValue(this);
		}

		/// <summary>
		/// Returns a string representation of the Exif Property this represents.
		/// </summary>
		/// <returns>A System.String formatted for giving the user the best view
		/// of this property.</returns>
		public override string ToString()
		{
			return ExifUtilities.FormatExifProperty(this);
		}
	}
}
