/*
 * Names EXIF value type codes; FormatExifProperty picks a formatter by this value and returns an
 * empty string for Unknown or unlisted codes.
 */
namespace MELTAZA.ELNOREN.Tools
{
    /// <summary>
    /// EXIF property data types.
    /// </summary>
    public enum ExifTypes : int
    {
        Unknown = 0,
        UnsignedByte = 1,
        String = 2,
        UnsignedShort = 3,
        UnsignedLong = 4,
        UnsignedRational = 5,
        SignedByte = 6,
        Undefined = 7,
        SignedShort = 8,
        SignedLong = 9,
        SignedRational = 10,
        Float = 11,
        Double = 12,
    }
}
