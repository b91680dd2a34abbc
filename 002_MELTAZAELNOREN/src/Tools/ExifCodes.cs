/*
 * Gives names to numeric Exif tag identifiers (ExifCodes) and to the numeric codes for a tag
 * value's type (ExifTypes), so callers can use named constants instead of raw numbers.
 */
using System;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Describes the hexadecimal Exif codes.
	/// </summary>
	public enum ExifCodes
	{
		//Inherited Values
		Unknown = 0,
		/// <summary>
		/// The values are written in decimal; for example, 256 is 0x100 in hexadecimal.
		/// </summary>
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

		//GIF Specific
		ResolutionXUnit = 20481,
		/// <summary>
		/// These GIF tags are consecutive from 20481 to 20484, then continue at 20736.
		/// </summary>
		ResolutionYUnit = 20482,
		ResolutionXLengthUnit = 20483,
		ResolutionYLengthUnit = 20484,
		FrameDelay = 20736,
		LoopCount = 20737,
		
		//PNG Specific
		PixelUnit = 20752,
		PixelPerUnitX = 20753,
		PixelPerUnitY = 20754,

		//Exif TIFF
		ExposureTime = 33434,
		FNumber = 33437,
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
		SubjectLoc = 41492
	}

	/// <summary>
	/// Describes the hexadecimal Exif types.
	/// </summary>
	public enum ExifTypes
	{
		//Inherited Types
		Unknown = 0,
		/// <summary>
		/// Type codes run consecutively from 1 to 12, and Unknown = 0 stands for any type outside
		/// that range.
		/// </summary>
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
		Double = 12
	}
}
