using System;

namespace MELTAZA.ELNOREN.Tools
{
    /// <summary>
    /// Type codes of image metadata entries; each number must match the stored type code, so none
    /// may be renumbered.
    /// </summary>
    public enum ExifTypes : int
    {
        Unknown = 0,   // Unknown value
        UnsignedByte = 1,   // Unsigned 8 bit integer
        String = 2,   // ASCII (ANSI?) string
        UnsignedShort = 3,   // Unsigned 16 bit integer
        UnsignedLong = 4,   // Unsigned 32 bit integer
        /// <summary>
        /// A rational value is a numerator and a denominator, each 32 bits wide.
        /// </summary>
        UnsignedRational = 5,   // Unsigned rational number with 32 bit parts
        SignedByte = 6,   // Signed 8 bit intger
        Undefined = 7,   // Undefined... It should be "bytes" with a different length for each item
        SignedShort = 8,   // Signed 16 bit integer
        SignedLong = 9,   // Signed 32 bit integer
        SignedRational = 10,  // Signed rational number with 32 bit parts
        Float = 11,  // I think it's IEEE format, 32 bit
        Double = 12   // IEEE 64 bit
    }
}
