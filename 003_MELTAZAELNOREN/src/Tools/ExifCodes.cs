/*
 * Gives names to numeric image metadata tag identifiers so code can refer to tags by name instead
 * of raw numbers; every value fits in 16 bits.
 */
using System;

namespace MELTAZA.ELNOREN.Tools
{
    /// <summary>
    /// Members appear in ascending numeric order, and no two share a value.
    /// </summary>
    public enum ExifCodes
    {
        /// <summary>
        /// Zero is also the default of any ExifCodes variable, so an unset field of this type reads
        /// as Unknown.
        /// </summary>
        Unknown = 0x0000,
        ImageWidth = 0x100,
        ImageHeight = 0x101,
        BitsPerSample = 0x102,
        Compression = 0x103,
        /// <summary>
        /// Written with a leading zero but equal to 0x10E; the width of a hex literal does not
        /// change its value.
        /// </summary>
        ImageDescription = 0x010E,
        Manufacturer = 0x10F,
        Model = 0x110,
        Orientation = 0x112,
        SamplesPerPixel = 0x115,
        XResolution = 0x11A,
        YResolution = 0x11B,
        ResolutionUnit = 0x128,
        Software = 0x131,
        DateTime = 0x132,
        WhitePoint = 0x13E,
        ExtraSamples = 0x152,
        ImageTitle = 0x320,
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
        UserComment = 0x9286, // Comments
        PixXDim = 0xA002,
        PixYDim = 0xA003,
        FocalXRes = 0xA20E,
        FocalYRes = 0xA20F,
        FocalResUnit = 0xA210,
        SubjectLoc = 0xA214
    }
}
