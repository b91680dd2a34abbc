/*
 * Maps numeric image metadata tag identifiers to readable names, so a tag read as a number can be
 * cast to ExifCodes and then compared or printed by name.
 */
namespace MELTAZA.ELNOREN.Tools {
	using System;
    using MELTAZA.ELNOREN.Tools;

    /// <summary>
    /// exif coding as type enumeration
    /// </summary>
	public enum ExifCodes {
        /// <summary>
        /// Zero is the enum's default value, so an uninitialized ExifCodes field reads as Unknown;
        /// casting a number that has no listed member gives an unnamed value, not Unknown.
        /// </summary>
        Unknown = 0x0000,
        ImageWidth = 0x0100,
        ImageHeight = 0x0101,
        BitsPerSample = 0x0102,
        Compression = 0x0103,
        ImageDescription = 0x010E,
        Manufacturer = 0x010F,
        Model = 0x0110,
        Orientation = 0x0112,
        SamplesPerPixel = 0x0115,
        XResolution = 0x011A,
        YResolution = 0x011B,
        ResolutionUnit = 0x0128,
        Software = 0x0131,
        DateTime = 0x0132,
        WhitePoint = 0x013E,
        ExtraSamples = 0x0152,
        ImageTitle = 0x0320,
        /// <summary>
        /// The members from here to PixelPerUnitY form a separate 0x5000 block, set apart from the
        /// tag numbers listed above and below.
        /// </summary>
        ResolutionXUnit = 0x5001,
        ResolutionYUnit = 0x5002,
        ResolutionXLengthUnit = 0x5003,
        ResolutionYLengthUnit = 0x5004,
        FrameDelay = 0x5100,
        LoopCount = 0x5101,
        PixelUnit = 0x5110,
        PixelPerUnitX = 0x5111,
        PixelPerUnitY = 0x5112,
        ExposureTime = 0x829A,
        FNumber = 0x829D,
        ExifVersion = 0x9000,
        ShutterSpeed = 0x9201,
        Aperture = 0x9202,
        Brightness = 0x9203,
        ExposureBias = 0x9204,
        MaxAperture = 0x9205,
        SubjectDist = 0x9206,
        MeteringMode = 0x9207,
        LightSource = 0x9208,
        Flash = 0x9209,
        FocalLength = 0x920A,
        MakerNote = 0x927C,
        UserComment = 0x9286,
        PixXDim = 0xA002,
        PixYDim = 0xA003,
        FocalXRes = 0xA20E,
        FocalYRes = 0xA20F,
        FocalResUnit = 0xA210,
        SubjectLoc = 0xA214
    }
}
