/*
 * Declares the gdi32 functions for copying pixels between device contexts. The usual order is:
 * create a compatible DC and bitmap, select the bitmap into the DC, BitBlt with SRCCOPY, then
 * release the handles with DeleteObject and DeleteDC.
 */
using System;
using System.Runtime.InteropServices;

namespace MELTAZA.ELNOREN.Tools{
	internal class PlatformInvokeGDI32{
		public const int SRCCOPY = 0x00cc0020; /* dest = source                   */		
		[DllImport("gdi32.dll")]
		public static extern IntPtr DeleteDC(IntPtr hDc);
		[DllImport("gdi32.dll")]
		public static extern IntPtr DeleteObject(IntPtr hDc);
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdcDest,int xDest,int yDest,int wDest,int hDest,IntPtr hdcSource,int xSrc,int ySrc, int RasterOp);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap( IntPtr hdc,int nWidth, int nHeight); 
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc); 		
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc,IntPtr bmp);
	}
}
