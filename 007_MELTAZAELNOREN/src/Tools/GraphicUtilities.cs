using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Contains functions that help with Windows.Forms.Control's, Images,
	/// including resize, resample, crop and conversion functions.
	/// </summary>
	internal class GraphicUtilities
	{
		private static ImageAttributes greyOutImageAttributes;

		private GraphicUtilities() {}

		/// <summary>
		/// Returns a Bitmap representing the image of the Control object.
		/// </summary>
		/// <param name="control">The control to steal the image from.</param>
		/// <returns>Control's Bitmap.</returns>
		public static Bitmap DrawControlToBitmap(Control control)
		{
			// The bitmap takes the control's current size; a zero width or height makes the Bitmap
			// constructor throw.
			Bitmap retImage = new Bitmap(control.Width, control.Height);
			Graphics g = Graphics.FromImage(retImage);
			IntPtr hdc = g.GetHdc();
			// PrintWindow asks the window to paint itself into the device context, so the capture
			// works even when the control is covered on screen.
			PrintWindow(control.Handle, hdc, 0);       
			// The HDC has to be released before the Graphics is flushed or disposed, otherwise
			// GDI+ calls on it fail.
			g.ReleaseHdc(hdc);
			g.Flush();
			g.Dispose();
			return retImage;
		}
		
		
		[DllImport("user32.dll")]
		private static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

		/// <summary>
		/// Converts a byte array into an Image.
		/// </summary>
		/// <param name="whichByteArray">The byte array to convert.</param>
		/// <returns>Image from the byte array or null on failure.</returns>
		public static System.Drawing.Image ConvertByteArrayToImage(byte[] whichByteArray)
		{
			//convert into an array and save the image to the stream
			if (whichByteArray != null)
			{
				// The stream is not disposed here because GDI+ needs the stream a Bitmap was built
				// from to stay open for the bitmap's lifetime.
				MemoryStream streamTheByteArray = new MemoryStream();
				streamTheByteArray.Write(whichByteArray, 0, whichByteArray.Length);
				streamTheByteArray.Position = 0;

				//convert the stream to a bitmap
				Image updatedImage = new Bitmap(streamTheByteArray);
				return updatedImage;
			}

			return null;
		}
		/// <summary>
		/// Returns the image codec with the given mime type
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(string mimeType)
		{
			// Get image codecs for all image formats
			int j = 0;
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();

			// Find the correct image codec
			for(j = 0; j < encoders.Length; ++j)
			{
				if(encoders[j].MimeType == mimeType)
				{
					return encoders[j];
				}
			}
			// Returns null when no installed encoder has this MIME type.
			return null;
		}

		/// <summary>
		/// Converts an Image to a byte[] array, preservers the orientation properties.
		/// <para>Lots of guidance on MSDN</para>
		/// </summary>
		/// <param name="img">Image to convert.</param>
		/// <returns>Null on failure or a valid Image byte[] array.</returns>
		public static byte[] ConvertImageToByteArray(Image img)
		{
			// Quality 100 is the least compression the JPEG encoder offers.
			return ConvertImageToByteArray(img, 100);
		}

		/// <summary>
		/// Converts an Image to a byte[] array, preservers the orientation properties.
		/// <para>Lots of guidance on MSDN</para>
		/// </summary>
		/// <param name="img">Image to convert.</param>
		/// <param name="quality">A value from 1 to 100 indicating image quality.</param>
		/// <returns>Null on failure or a valid Image byte[] array.</returns>
		public static byte [] ConvertImageToByteArray(Image img, int quality)
		{
			//convert to byte array
			if (img != null)
			{
				img.PropertyIdList.GetEnumerator().Reset();
				MemoryStream streamTheImage = new MemoryStream();
				ImageCodecInfo ici;
				EncoderParameters ep;

				// Set JPEG compression level
				ici=GetEncoderInfo("image/jpeg");
				ep=new EncoderParameters(1);
				// The quality parameter must be a long, which is why the int is cast.
				ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);

				// Convert to a byte array
				img.Save(streamTheImage, ici, ep);
				byte[] imageByteArray = streamTheImage.ToArray();
				return imageByteArray;
			}
			return null;
		}

		/// <summary>
		/// Converts an Image to a byte[] array representing that image,
		/// saved either as GIF (256 colors) or PNG (16 million colors).
		/// </summary>
		/// <param name="whichImage">The image to convert.</param>
		/// <returns>Appropriately sized byte[] array.</returns>
		public static byte[] ConvertGifPngToByteArray(Image whichImage)
		{
			MemoryStream streamTheImage = new MemoryStream();

			// Images with 24 or 32 bits per pixel go to PNG to keep full colour and alpha; any
			// other format goes to GIF's 256-colour palette.
			if
			(
				whichImage.PixelFormat == PixelFormat.Format32bppArgb
				||
				whichImage.PixelFormat == PixelFormat.Format32bppPArgb
				||
				whichImage.PixelFormat == PixelFormat.Format24bppRgb
			)
				whichImage.Save(streamTheImage, ImageFormat.Png);
			else
				whichImage.Save(streamTheImage, ImageFormat.Gif);

			byte[] imageByteArray = new byte[streamTheImage.Length];

			// The read starts from the beginning because Save leaves the position at the end of
			// the stream.
			streamTheImage.Seek(0, System.IO.SeekOrigin.Begin);
			streamTheImage.Read(imageByteArray, 0, (int)streamTheImage.Length); 

			return imageByteArray;
		}

		/// <summary>
		/// Resamples an image to the size newWidth/newHeight.
		/// Adapted from http://support.microsoft.com/kb/320055
		/// </summary>
		/// <param name="inImage">Image to be resized.</param>
		/// <param name="newWidth">Width of new image.</param>
		/// <param name="newHeight">Height of new image.</param>
		/// <param name="copyProps">Copy old images EXiF props to new image?</param>
		/// <returns>A resampled image.</returns>
		public static System.Drawing.Image ResampleImage(System.Drawing.Image inImage, int newWidth, int newHeight, bool copyProps)
		{
			return ResampleImage(inImage, newWidth, newHeight, copyProps, Color.Black);
		}

		/// <summary>
		/// Resamples an image to the size newWidth/newHeight. Also copies the original
		/// properties of the file.
		/// Adapted from http://support.microsoft.com/kb/320055
		/// </summary>
		/// <param name="inImage">Image to be resized.</param>
		/// <param name="newWidth">Width of new image.</param>
		/// <param name="newHeight">Height of new image.</param>
		/// <returns>A resampled image.</returns>
		public static System.Drawing.Image ResampleImage(System.Drawing.Image inImage, int newWidth, int newHeight)
		{
			return ResampleImage(inImage, newWidth, newHeight, true, Color.Black);
		}
		/// <summary>
		/// Resamples an image to the size newWidth/newHeight.
		/// </summary>
		/// <param name="inImage">Image to be resized.</param>
		/// <param name="newWidth">Width of new image.</param>
		/// <param name="newHeight">Height of new image.</param>
		/// <param name="copyProps">Copy old images EXiF props to new image?</param>
		/// <param name="clearColor">Content to be written on new image before the supplied
		/// inImage is drawn on it.</param>
		/// <returns>A resampled image.</returns>
		public static System.Drawing.Image ResampleImage(System.Drawing.Image inImage, int newWidth, int newHeight, bool copyProps, Color clearColor)
		{
			// The new bitmap keeps the source pixel format; indexed formats are drawn into a
			// 32bpp ARGB bitmap, since Graphics.FromImage cannot use them.
			Bitmap tempBitmap = new Bitmap(newWidth, newHeight,
				(inImage.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : inImage.PixelFormat);

			// Keep the resolution of the source image.
			tempBitmap.SetResolution(inImage.HorizontalResolution, inImage.VerticalResolution);

			// Take the structure we just created and get the Graphics context for the new bitmap
			Graphics tempGraphics = Graphics.FromImage(tempBitmap);

			// Clear any old data out of the new bitmap
			tempGraphics.Clear(clearColor);

			// Set the interpolation mode to the highest quality
			tempGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

			// Use the highest quality rendering and smoothing modes available
			tempGraphics.SmoothingMode = SmoothingMode.HighQuality;
			// HighQuality pixel offset stops the half-pixel shift that would leave a faint edge
			// along the top and left borders.
			tempGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

			// Use the highest quality image compositing mode available
			tempGraphics.CompositingQuality = CompositingQuality.HighQuality;

			// Draw a rectangle and fill the new (resized) image with the content (inImage)
			tempGraphics.DrawImage(inImage,
				new Rectangle(0, 0, newWidth, newHeight),                        // Dest   
				new Rectangle(0, 0, inImage.Width, inImage.Height),  // Source
				GraphicsUnit.Pixel);                            // Unit of rendering

			// Release local Graphics context
			tempGraphics.Dispose();

			// Copy Exif data over to new image if desired
			if (copyProps)
			{
				// Every property item is copied as it is, including tags that still describe the
				// old dimensions.
				inImage.PropertyIdList.GetEnumerator().Reset();

				foreach(int i in inImage.PropertyIdList)
				{
					tempBitmap.SetPropertyItem(inImage.GetPropertyItem(i));
				}
			}

			// Modify the focal length to reflect the new size
			ExifProperty prop = ExifUtilities.GetExifProperty(tempBitmap, ExifCodes.FocalXRes);
			if (prop != null)
			{
				byte[] buf = new byte[prop.Length];

				// The numerator is scaled by the width ratio and the denominator kept; e.g. 300/1
				// resized from 1000 to 500 pixels wide becomes 150/1.
				uint newSize = (uint)(System.Math.Round( ((double)prop.ToURational().Numerator *
					((double)newWidth / (double)inImage.Width)) ));
				uint newdb = prop.ToURational().Denominator;

				byte[] nsb = System.BitConverter.GetBytes(newSize);

				// The buffer holds the 32-bit numerator in bytes 0 to 3 and the denominator in
				// bytes 4 to 7, in the machine's byte order.
				nsb.CopyTo(buf, 0);
				nsb = System.BitConverter.GetBytes(newdb);
				nsb.CopyTo(buf, nsb.Length);

				prop.Value = buf;
			}

			// Also reached when prop is null, when no focal resolution tag was found.
			ExifUtilities.SetExifProperty(tempBitmap, prop);

			return tempBitmap;
		}

		/// <summary>
		/// Sets up a color matrix and imageattributes object that returns
		/// a greyed out version of a color or grayscale image when used
		/// by the System.Drawing.Graphics.DrawImage method.
		/// </summary>
		public static ImageAttributes GreyOutImageAttributes
		{
			get
			{
				if (greyOutImageAttributes == null)
				{
					// Built once and cached in a static field, so every caller shares the same
					// ImageAttributes instance.
					ImageAttributes greyOutImageAtts = new ImageAttributes();

					// Sets a color matrix that greys out a color based image
					ColorMatrix colorMatrix = new ColorMatrix(new float[][]
																 {
																	 new float[] {1.0f , 0.0f, 0.0f, 0.0f, 0.0f},
																	 new float[] {0.0f, 1.0f, 0.0f, 0.0f, 0.0f},
																	 new float[] {0.0f, 0.0f, 1.0f, 0.0f, 0.0f},
																	 new float[] {0.0f, 0.0f, 0.0f, 0.5f, 0.0f},
																	 new float[] {0.0f, 0.0f, 0.0f, 0.0f, 1.0f}
																 });

					greyOutImageAtts.SetColorMatrix(colorMatrix);

					greyOutImageAttributes = greyOutImageAtts;
				}

				return greyOutImageAttributes;
			}
		}

		/// <summary>
		/// Greys out an indexed image (usually GIF).
		/// </summary>
		/// <param name="originalImage"></param>
		/// <returns>Image</returns>
		public static Image GreyIndexedImage(Bitmap originalImage)
		{
			Bitmap newBitmap = (Bitmap)originalImage.Clone();
			// Used only to get a fresh 256-entry palette object, since Bitmap.Palette returns a
			// copy that has to be reassigned.
			Bitmap tmpBitmap = new Bitmap(newBitmap.Width, newBitmap.Height, PixelFormat.Format8bppIndexed);
			ColorPalette pal = tmpBitmap.Palette;

			// Palette
			for (int i = 0; i < newBitmap.Palette.Entries.Length; i++)
			{
				Color c = newBitmap.Palette.Entries[i];

				// Lightening each channel by 50 before conversion gives a washed-out look; e.g.
				// pure red (255,0,0) becomes (255,50,50), then grey 111.
				int blue = c.B + 50;
				int green = c.G + 50;
				int red = c.R + 50;

				red = (red <= 255) ? red : 255;
				green = (green <= 255) ? green : 255;
				blue = (blue <= 255) ? blue : 255;

				// The 0.299, 0.587 and 0.114 weights are the usual luma coefficients for
				// converting RGB to a single brightness.
				int col = (int)(((double)red * 0.299) + (green * 0.587) + (blue * 0.114));
				// Alpha is kept, so transparent palette entries stay transparent.
				Color newColor = Color.FromArgb(c.A,
					col,
					col,
					col
					);
				pal.Entries[i] = newColor;
			}

			tmpBitmap.Dispose();
			// The changed palette only takes effect once it is assigned back to the bitmap.
			newBitmap.Palette = pal;
			return newBitmap;
		}

		/// <summary>
		/// Overlays ontop of the image myCanvas, the image myImage. Keeps the resolution of myImage.
		/// </summary>
		/// <param name="myCanvas">The base image for the overlay.</param>
		/// <param name="myImage">The overlayed image.</param>
		/// <returns>The myCanvas with myImage overlayed in the upperleft corner.</returns>
		public static Image OverlayImage(Image myCanvas, Image myImage)
		{
			return OverlayImage(myCanvas, myImage, 0, 0);
		}

		/// <summary>
		/// Overlays ontop of the image myCanvas, the image myImage. Keeps the resolution of myImage.
		/// </summary>
		/// <param name="myCanvas">The base image for the overlay.</param>
		/// <param name="myImage">The overlayed image.</param>
		/// <param name="x">The x-coordinate of the upperleft corner.</param>
		/// <param name="y">The y-coordinate of the upperleft corner.</param>
		/// <returns>The myCanvas with myImage overlayed.</returns>
		public static Image OverlayImage(Image myCanvas, Image myImage, int x, int y)
		{
			// The canvas is cloned so that the caller's image is never changed.
			Image mergedImage = (Image)myCanvas.Clone();
			try
			{
				Graphics graph = Graphics.FromImage(mergedImage);
				Image newOverlayedImage = (Image)myImage.Clone();
				graph.DrawImage(newOverlayedImage, x, y);
			} 
			catch(Exception exc)
			{
				Console.WriteLine(exc.Message);
			}
			// If drawing fails, the message goes to the console and the untouched clone of the
			// canvas is returned.
			return mergedImage;
		}
	}
}
