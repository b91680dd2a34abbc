/*
 * Names numeric EXIF tag IDs. ExifUtilities casts each image PropertyItem.Id to this type to find
 * a requested tag, and casts an ExifProperty's ID back to int to find and overwrite an existing
 * item.
 */
namespace MELTAZA.ELNOREN.Tools
{
    /// <summary>
    /// Known EXIF property tag codes.
    /// </summary>
    public enum ExifCodes : int
    {
        /// <summary>
        /// Any int converts to this enum, so an unlisted tag ID still matches and passes through as
        /// its bare number.
        /// </summary>
        Unknown = 0,
        ImageWidth = 256,
        ImageHeight = 257,
        BitsPerSample = 258,
        Compression = 259,
        ImageDescription = 270,
        Manufacturer = 271,
        Model = 272,
        Orientation = 274,
        SamplesPerPixel = 277,
        XResolution = 282,
        YResolution = 283,
        ResolutionUnit = 296,
        Software = 305,
        DateTime = 306,
        WhitePoint = 318,
        ExtraSamples = 338,
        ImageTitle = 800,
        ResolutionXUnit = 20481,
        ResolutionYUnit = 20482,
        ResolutionXLengthUnit = 20483,
        ResolutionYLengthUnit = 20484,
        FrameDelay = 20736,
        LoopCount = 20737,
        PixelUnit = 20752,
        PixelPerUnitX = 20753,
        PixelPerUnitY = 20754,
        ExposureTime = 33434,
        FNumber = 33437,
        /// <summary>
        /// GetUndefinedPropertyValue decodes this tag's bytes as ASCII text; other Undefined tags
        /// come out as hyphenated hex.
        /// </summary>
        ExifVersion = 36864,
        ShutterSpeed = 37377,
        Aperture = 37378,
        Brightness = 37379,
        ExposureBias = 37380,
        MaxAperture = 37381,
        SubjectDist = 37382,
        MeteringMode = 37383,
        LightSource = 37384,
        Flash = 37385,
        FocalLength = 37386,
        MakerNote = 37500,
        UserComment = 37510,
        PixXDim = 40962,
        PixYDim = 40963,
        FocalXRes = 41486,
        FocalYRes = 41487,
        FocalResUnit = 41488,
        SubjectLoc = 41492,
    }
}
