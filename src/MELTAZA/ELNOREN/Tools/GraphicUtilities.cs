using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Graphic helper methods.
	/// </summary>
	/// 
	internal class GraphicUtilities
	{
		/// <summary>
		/// Built once on first read of GreyOutImageAttributes and then shared by every caller, so
		/// callers must not change it.
		/// </summary>
		private static ImageAttributes greyOutImageAttributes;

		#region PrintWindow - Native code to draw window to a graphics stream

		/// <summary>
		/// PrintWindow renders the window into the given device context; flags 0 means the whole
		/// window, non-client area included.
		/// </summary>
		[DllImport("user32.dll")]
		static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);
		#endregion

		/// <summary>
		/// Private contructor - Utility class cannot be instantiated.
		/// </summary>
		private GraphicUtilities()
		{

		}

		/// <summary>
		/// Grabs an image of the whole Control (including all docked controls) and converts it to a Bitmap.
		/// </summary>
		/// <param name="control">The Control whose image is to be taken.</param>
		/// <returns>Bitmap of a screenshot of the Control.</returns>
		public static Bitmap DrawControlToBitmap(Control control)
		{	
			// The bitmap takes the control's outer size, so the result covers the control together
			// with everything docked inside it.
			Bitmap b = new Bitmap(control.Width, control.Height);
			Graphics g = Graphics.FromImage(b);

			#region Native code implementation to draw window to graphics stream
			// GDI+ must not draw on g while its device context is held, so the handle is released
			// before anything else touches g.
			IntPtr hDC=g.GetHdc();
			PrintWindow(control.Handle,hDC,0);
			g.ReleaseHdc(hDC);
			g.Flush();
			#endregion

			g.Dispose();
			return b;
		}	

		/// <summary>
		///     GetImage from ByteArray
		/// </summary>
		/// <param name="whichByteArray">Image raw data</param>
		public static Image ConvertByteArrayToImage(byte[] whichByteArray)
		{
			// Null input gives a null image rather than an exception.
			Image thisImage = null;
			if(whichByteArray != null)
			{
				// The stream is left open because GDI+ may read the bitmap data from it after
				// construction; disposing it early can break later use of the image.
				System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
				memoryStream.Write(whichByteArray,0,whichByteArray.Length);
				memoryStream.Position = 0;
				thisImage = new Bitmap(memoryStream);
			}
			return thisImage;
		}

		/// <summary>
		/// Retrieve the ImageCodecInfo structure of the required mime type
		/// </summary>
		/// <param name="mimeType">Mime type string e.g. image/jpeg</param>
		/// <returns>ImageCodecInfo of requested type, or null if not found.</returns>
		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			int j;
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();
			for(j = 0; j < encoders.Length; ++j)
			{
				if(encoders[j].MimeType == mimeType)
				{
					return encoders[j];
				}
			}
			// With no matching encoder this returns null, and Image.Save is then called with a
			// null codec.
			return null;
		}

		/// <summary>
		///     ConvertImageToByteArray
		/// </summary>
		/// <param name="img">Image to convert</param>
		public static byte[] ConvertImageToByteArray(Image img)
		{
			// Quality 100 is the highest JPEG quality setting, but the output is still lossy.
			return ConvertImageToByteArray(img, 100);
		}

		/// <summary>
		///     ConvertImageToByteArray
		/// </summary>
		/// <param name="img">Image to convert</param>
		public static byte[] ConvertImageToByteArray(Image img, int quality)
		{	
			// A null image gives a null array.
			if (img != null)
			{
                
				img.PropertyIdList.GetEnumerator().Reset();
                
				MemoryStream pMemoryStream;
				ImageCodecInfo thisImageEncoder;
				EncoderParameters thisEncoderParameters;
				pMemoryStream	= new MemoryStream();
				thisImageEncoder		= GetEncoderInfo("image/jpeg");
				thisEncoderParameters	= new EncoderParameters(1);
				// The JPEG quality parameter must be a long; an int would not match the type the
				// encoder expects for this parameter.
				thisEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
				img.Save(pMemoryStream, thisImageEncoder, thisEncoderParameters);
                
				byte[] retArray;
				retArray = pMemoryStream.ToArray();

				return(retArray);
			}

			return null;
		}

		/// <summary>
		///     ConvertGifPngToByteArray
		/// </summary>
		/// <param name="whichImage">Image to convert</param>
		public static byte[] ConvertGifPngToByteArray(Image whichImage)
		{
			MemoryStream pMemoryStream= new MemoryStream();
			// Full-colour 24 and 32 bit images are kept as PNG so that colour and alpha survive;
			// any other format, such as an indexed one, is written as GIF.
			if((whichImage.PixelFormat == PixelFormat.Format32bppArgb) ||
				(whichImage.PixelFormat == PixelFormat.Format32bppPArgb) ||
				(whichImage.PixelFormat == PixelFormat.Format24bppRgb))
				whichImage.Save(pMemoryStream,ImageFormat.Png);
			else
				whichImage.Save(pMemoryStream,ImageFormat.Gif);
			byte[] bitmapData = new byte[pMemoryStream.Length];
            // Saving leaves the stream position at the end, so it must be rewound before reading.
            pMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            pMemoryStream.Read(bitmapData, 0, (int)pMemoryStream.Length);
			return(bitmapData);
		}

		/// <summary>
		/// Resamples an existing image and returns the resampled image.
		/// </summary>
		/// <param name="inImage">The original image to resample.</param>
		/// <param name="newWidth">The new width to use when resampling.</param>
		/// <param name="newHeight">the new height to use when resampling.</param>
		/// <param name="copyProps">Whether the last image's properties should be copied or not.</param>
		/// <returns>A new Image with the specified dimensions.</returns>
		public static Image ResampleImage(Image inImage, int newWidth, int newHeight, bool copyProps)
		{	
			// Copies the properties and clears to black.
			return ResampleImage(inImage, newWidth, newHeight, copyProps, Color.Black);
		}

		/// <summary>
		/// Resamples an existing image and returns the resampled image.
		/// </summary>
		/// <param name="inImage">The original image to resample.</param>
		/// <param name="newWidth">The new width to use when resampling.</param>
		/// <param name="newHeight">the new height to use when resampling.</param>
		/// <returns>A new Image with the specified dimensions.</returns>
		public static Image ResampleImage(Image inImage, int newWidth, int newHeight)
		{	
			// Copies the properties and clears to black.
			return ResampleImage(inImage, newWidth, newHeight, true, Color.Black);
		}

		/// <summary>
		/// Resamples an existing image and returns the resampled image.
		/// </summary>
		/// <param name="inImage">The original image to resample.</param>
		/// <param name="newWidth">The new width to use when resampling.</param>
		/// <param name="newHeight">the new height to use when resampling.</param>
		/// <param name="copyProps">Whether the last image's properties should be copied or not.</param>
		/// <param name="clearColor">Colour to use when drawing the resampled image.</param>
		/// <returns>A new Image with the specified dimensions.</returns>
		public static Image ResampleImage(Image inImage, int newWidth, int newHeight, bool copyProps, Color clearColor)
		{	
			// The output keeps the source pixel format (indexed formats become 32bpp ARGB) and DPI,
			// so the printed size changes with the pixel size.
			Bitmap outBitmap = new Bitmap(newWidth, newHeight,
				(inImage.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : inImage.PixelFormat);
			outBitmap.SetResolution(inImage.HorizontalResolution, inImage.VerticalResolution);
			Graphics graphic = Graphics.FromImage(outBitmap);
			// Any area the image does not cover keeps the clear colour, for example transparent
			// edge pixels.
			graphic.Clear(clearColor);
			
			graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphic.SmoothingMode = SmoothingMode.HighQuality;
			graphic.PixelOffsetMode = PixelOffsetMode.HighQuality;
			graphic.CompositingQuality = CompositingQuality.HighQuality;

			// Stretches the whole source into the new size and does not keep the aspect ratio.
			graphic.DrawImage(inImage, new Rectangle(0, 0, newWidth, newHeight),
				new Rectangle(0, 0, inImage.Width, inImage.Height), GraphicsUnit.Pixel);

			graphic.Dispose();

			if(copyProps)
			{
				// Copy all the existing properties to the new image.
				inImage.PropertyIdList.GetEnumerator().Reset();
				foreach(int propertyId in inImage.PropertyIdList)
				{	
					// Properties are copied after drawing because DrawImage does not carry
					// metadata over to the new bitmap.
					outBitmap.SetPropertyItem(inImage.GetPropertyItem(propertyId));
				}			
			}
			
			// Some additional handling for the FocalXRes Exif code: its numerator is scaled by the
			// ratio of the new width to the original width, the denominator is kept.
			ExifProperty focalExif = ExifUtilities.GetExifProperty( outBitmap, ExifCodes.FocalXRes );
			if ( focalExif != null )
			{
					
				// The value is rebuilt as 8 bytes: the numerator as a 4-byte uint followed by the
				// denominator.
				byte[] newRationalBytes = new byte[focalExif.Length];
				uint n = 0;
				uint d = 0;
				// For example, a numerator of 3000 resized from a width of 2000 to 1000 becomes
				// 1500, and the denominator stays the same.
				n=(uint)Math.Round((focalExif.ToURational().Numerator*(((double)newWidth)/inImage.Width)));
				d = focalExif.ToURational().Denominator;
				byte[] tempBytes = BitConverter.GetBytes( n );
				tempBytes.CopyTo( newRationalBytes, 0 );
				tempBytes = BitConverter.GetBytes( d );
				// The offset is tempBytes.Length, which is 4, so the denominator lands right after
				// the numerator.
				tempBytes.CopyTo( newRationalBytes, tempBytes.Length );
				focalExif.Value = newRationalBytes;		
			}
			// This also runs when focalExif is null.
			ExifUtilities.SetExifProperty( outBitmap, focalExif );

			return outBitmap;
		}
		#region Attributes
		/// <summary>
		/// Returns (or creates) the grey-out attributes - a colour matrix
		/// for drawing a half-transparent version of an image.
		/// </summary>
		public static ImageAttributes GreyOutImageAttributes
		{
			get
			{
				// The check is not locked, so two threads can each build an instance; the last one
				// written is kept.
				if(greyOutImageAttributes == null)
				{
					ImageAttributes tempAttributes = new ImageAttributes();
					float[][] matrix = new float[5][];
					matrix[0] = new float[5];
					matrix[1] = new float[5];
					matrix[2] = new float[5];
					matrix[3] = new float[5];
					matrix[4] = new float[5];
					matrix[0] [0] = 1.0f;
					matrix[1] [1] = 1.0f;
					matrix[2] [2] = 1.0f;
					// Only the alpha channel is scaled, to 0.5, so the colours are unchanged and
					// the image is drawn at half opacity.
					matrix[3] [3] = 0.5f;
					matrix[4] [4] = 1.0f;
					tempAttributes.SetColorMatrix(new ColorMatrix(matrix));
					greyOutImageAttributes = tempAttributes;
				}
				return greyOutImageAttributes;
			}
		}
		#endregion Attributes

		/// <summary>
		/// Converts the palette of the image to lightened greyscale.
		/// </summary>
		public static Image GreyIndexedImage(Bitmap originalImage)
		{
			// The clone is the one returned, so the caller's bitmap and its palette stay
			// unchanged.
			Bitmap sourceImg = (Bitmap)originalImage.Clone();
			// resultImg exists only to supply a ColorPalette object and is disposed without being
			// drawn on.
			Bitmap resultImg = new Bitmap(sourceImg.Width, sourceImg.Height,
				System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

			ColorPalette pal = resultImg.Palette;
			// The loop follows the source palette's length; if the source has no palette, nothing
			// is changed.
			for(int i = 0; i < sourceImg.Palette.Entries.Length; i++)
			{
				Color c = sourceImg.Palette.Entries[i];
				// Each channel is brightened by 50 and capped at 255, for example 230 becomes 255
				// and 100 becomes 150.
				int B = System.Convert.ToInt32(c.B) + 50;
				int G = System.Convert.ToInt32(c.G) + 50;
				int R = System.Convert.ToInt32(c.R) + 50;
				R = (R <= 255 ? R : 255);
				G = (G <= 255 ? G : 255);
				B = (B <= 255 ? B : 255);
				// Luma weights 0.299, 0.587 and 0.114; for example, pure red plus 50 gives y =
				// 255*0.299 + 50*0.587 + 50*0.114, which is about 111.
				int y = (int)(R * 0.299 + G * 0.587 + B * 0.114);
				// Alpha is kept, so transparent palette entries stay transparent.
				Color outCol = Color.FromArgb(System.Convert.ToInt32(c.A), y, y, y);
				pal.Entries[i] = outCol;
			}

			resultImg.Dispose();			
			// Palette has to be assigned back, because Bitmap.Palette returns a copy and editing
			// its entries alone has no effect.
			sourceImg.Palette = pal;
			return sourceImg;			
		}	

		/// <summary>
		/// Overlays one image onto another image - like layers in Photoshop/CorelPainter.
		/// </summary>
		/// <param name="myCanvas">Background/bottom Image. This will be CLONED and will NOT be overwritten.</param>
		/// <param name="myImage">Overlaid/top Image.</param>
		public static Image OverlayImage(Image myCanvas, Image myImage)
		{
			return OverlayImage(myCanvas, myImage, 0, 0);
		}

		/// <summary>
		/// Overlays one image onto another image - like layers in Photoshop/CorelPainter.
		/// </summary>
		/// <param name="myCanvas">Background/bottom Image. This will be CLONED and will NOT be overwritten.</param>
		/// <param name="myImage">Overlaid/top Image.</param>
		/// <param name="x">X offset of Overlaid/top Image.</param>
		/// <param name="y">Y offset of Overlaid/top Image.</param>
		public static Image OverlayImage(Image myCanvas, Image myImage, int x, int y)
		{
			// Drawing happens on a clone, so the caller's canvas is never changed.
			Image img = (Image)myCanvas.Clone();
			try
			{				
				Graphics g = Graphics.FromImage(img);
				// Since we're not resampling, calling Graphics.Clear isn't necessary.
				Image img2 = (Image)myImage.Clone();
				
				g.DrawImage(img2, x, y);
			}
			catch (Exception e)
			{
				// On failure the error is only logged, and the clone is still returned, possibly
				// without the overlay.
				Console.WriteLine(e.Message);
			}
			return img;
		}		
	}
}
