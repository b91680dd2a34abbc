/*
 * Identifies the camera behind the image held by an OBImager from its model comment, and turns
 * that identity into calibration data: landscape frame size, digital zoom, telephoto limit and
 * pixels per millimetre at 1000 mm. Type is the hub: every other per-camera property switches on
 * it, and it re-reads the model comment on each access instead of caching it.
 * CalibratedPixelsPerMMAt1000MM draws the rest together. It reads FocalLength, interpolates a
 * seven-point per-camera table, then scales the result by DigitalZoom and by the bitmap's long
 * side over CalibratedPixelWidthLandscape. The OBImager setter has to run first, since the
 * image-reading properties call through that field.
 */
using System;

namespace MELTAZA.ELNOREN.Forms.Controls {
	public class CameraCalibration {
		/// <summary>
		/// Comment indices passed to the OBImager's get_StringComment and get_RationalComment to
		/// fetch model text, subject distance, focal length and focal-plane X resolution.
		/// </summary>
		private const int CMNT_SZMODEL = 6;
		private const int CMNT_SUBJECTDISTANCE = 29;
		private const int CMNT_FOCALLENGTH = 33;
		private const int CMNT_FOCALPLANEXRESOLUTION = 167;

		/// <summary>
		/// Assigned only through the write-only OBImager property and null until then, so reading
		/// MakeAndModel, Type or anything built on them before the setter runs fails with a null
		/// reference.
		/// </summary>
		private OBImager obImager;

		public CameraCalibration() {
		}

		public OBImager OBImager {
		    set { 
				obImager = value;
			}
		}

		/// <summary>
		/// Raw model text from comment CMNT_SZMODEL; Type reads it several times in one evaluation.
		/// </summary>
		public string MakeAndModel {
			get { 
				return obImager.get_StringComment(CMNT_SZMODEL);
			}
		}
		public CameraType Type {
			get {
				// Matches by prefix: each test checks the length first so Substring cannot throw,
				// then compares only the leading characters, so anything after the known model
				// text is ignored. The first match wins, and text matching none of the prefixes
				// yields Unsupported, which every switch below sends to its default value.
				if (MakeAndModel.Length >= 36 && MakeAndModel.Substring(0,36) == "KODAK DIGITAL SCIENCE DC260 (V01.00)")
					return CameraType.DC260;
				else if (MakeAndModel.Length >= 31 && MakeAndModel.Substring (0, 31) == "KODAK DC265 ZOOM DIGITAL CAMERA")
					return CameraType.DC265;
				else if (MakeAndModel.Length >= 31 && MakeAndModel.Substring (0, 31) == "KODAK DC290 Zoom Digital Camera")
					return CameraType.DC290;
				else if (MakeAndModel.Length >= 27 && MakeAndModel.Substring (0, 27) == "KODAK DIGITAL SCIENCE DC265")
					return CameraType.DC265;
				else if (MakeAndModel.Length >= 19 && MakeAndModel.Substring (0, 19) == "Canon PowerShot A20") 
					return CameraType.A20;
				else if (MakeAndModel.Length >= 19 && MakeAndModel.Substring (0, 19) == "Canon PowerShot A40") 
					return CameraType.A40;
				else if (MakeAndModel.Length >= 19 && MakeAndModel.Substring (0, 19) == "Canon PowerShot A60") 
					return CameraType.A60;
				else if (MakeAndModel.Length >= 19 && MakeAndModel.Substring (0, 19) == "Canon PowerShot A75") 
					return CameraType.A75;
				else if (MakeAndModel.Length >= 19 && MakeAndModel.Substring (0, 19) == "Canon PowerShot A85") 
					return CameraType.A85;
				else if (MakeAndModel.Length >= 21 && MakeAndModel.Substring (0, 21) == "Canon DIGITAL IXUS 60") 
					return CameraType.IXUS60;
				else if (MakeAndModel.Length >= 24 && MakeAndModel.Substring (0, 24) == "Canon DIGITAL IXUS 80 IS") 
					return CameraType.IXUS80;
				else if (MakeAndModel.Length >= 25 && MakeAndModel.Substring (0, 25) == "Canon PowerShot SD1100 IS") 
					return CameraType.SD1100;
				else if (MakeAndModel.Length >= 24 && MakeAndModel.Substring (0, 24) == "Canon DIGITAL IXUS 95 IS") 
					return CameraType.IXUS95;
				else if (MakeAndModel.Length >= 25 && MakeAndModel.Substring (0, 25) == "Canon PowerShot SD1200 IS") 
					return CameraType.SD1200;
				else if (MakeAndModel.Length >= 14 && MakeAndModel.Substring (0, 14) == "Canon IXUS 132")
					return CameraType.IXUS132;
				else return CameraType.Unsupported;
			}
		}

		/// <summary>
		/// Reference long side in pixels that CalibratedPixelsPerMMAt1000MM scales the current
		/// bitmap against; Unsupported returns 0.
		/// </summary>
		public int CalibratedPixelWidthLandscape {
			get {
				switch (Type) {
					case CameraType.DC260:
					case CameraType.DC265:
						return 1536;
					case CameraType.DC290:
						return 1792;
					case CameraType.A20:
					case CameraType.A40:
					case CameraType.A60:
					case CameraType.A75:
					case CameraType.A85:
					case CameraType.IXUS60:
					case CameraType.IXUS80:
					case CameraType.SD1100:
					case CameraType.IXUS95:
					case CameraType.SD1200:
					case CameraType.IXUS132:
						return 1600;
				}
				return 0;
			}
		}

		/// <summary>
		/// Short-side counterpart of CalibratedPixelWidthLandscape: DC290 and every 1600-wide type
		/// give 1200, the 1536-wide pair give 1024, and Unsupported gives 0.
		/// </summary>
		public int CalibratedPixelHeightLandscape {
			get {
				switch (Type) {
					case CameraType.DC260:
					case CameraType.DC265:
						return 1024;
					case CameraType.DC290:
					case CameraType.A20:
					case CameraType.A40:
					case CameraType.A60:
					case CameraType.A75:
					case CameraType.A85:
					case CameraType.IXUS60:
					case CameraType.IXUS80:
					case CameraType.SD1100:
					case CameraType.IXUS95:
					case CameraType.SD1200:
					case CameraType.IXUS132:
						return 1200;
				}
				return 0;
			}
		}

		/// <summary>
		/// True only for DC260, DC265 and DC290. SubjectDistance reads the distance comment only
		/// when this is true.
		/// </summary>
		public bool CameraDistanceSupported {
			get {
				switch (Type) {
					case CameraType.DC260:
					case CameraType.DC265:
					case CameraType.DC290:
						return true;
					case CameraType.A20:
					case CameraType.A40:
					case CameraType.A60:
					case CameraType.A75:
					case CameraType.A85:
					case CameraType.IXUS60:
					case CameraType.IXUS80:
					case CameraType.SD1100:
					case CameraType.IXUS95:
					case CameraType.SD1200:
					case CameraType.IXUS132:
						return false;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns 1.0 for the DC models and for Unsupported. For the other types it derives the
		/// zoom from the focal-plane X resolution comment, the bitmap width and a per-model sensor
		/// size.
		/// </summary>
		public double DigitalZoom {
			get {
				int height=0, width=0;
				double digital_zoom = 1.0;
				double sensor_size;

				switch (Type) {
					case CameraType.DC260:
					case CameraType.DC265:
					case CameraType.DC290:
						digital_zoom = 1.0;
						break;
					case CameraType.A20:
					case CameraType.A40:
					case CameraType.A60:
					case CameraType.A75:
					case CameraType.A85:
					case CameraType.IXUS60:
					case CameraType.IXUS80:
					case CameraType.SD1100:
					case CameraType.IXUS95:
					case CameraType.SD1200:
					case CameraType.IXUS132:
						CPlusPlusTypes.OBImagerTypes.RationalNumber fp_xresolution;

						// Only width enters the zoom formula; height serves just to choose between
						// the two sensor sizes.
						obImager.BitmapGetSize (ref width, ref height);
						sensor_size = 0;
						switch (Type) {
							case CameraType.A20:
							case CameraType.A40:
							case CameraType.A60:
								// Landscape means strictly wider than tall, so a square bitmap
								// takes the smaller portrait sensor size.
								if (width > height) sensor_size = 0.206;
								else sensor_size = 0.155;
								break;
							case CameraType.A75:
								if (width > height) sensor_size = 0.208;
								else sensor_size = 0.156;
								break;
							case CameraType.A85:
								if (width > height) sensor_size = 0.21;
								else sensor_size = 0.158;
								break;
							case CameraType.IXUS60:
							case CameraType.IXUS80:
							case CameraType.SD1100:
								if (width > height) sensor_size = 0.225;
								else sensor_size = 0.169;
								break;
							case CameraType.IXUS95:
							case CameraType.SD1200:
								if (width > height) sensor_size = 0.241;
								else sensor_size = 0.181;
								break;
							case CameraType.IXUS132:
								if (width > height) sensor_size = 0.242;
								else sensor_size = 0.1815;
								break;
						}
						fp_xresolution = obImager.get_RationalComment(CMNT_FOCALPLANEXRESOLUTION);
						// Resolution value divided by bitmap width, times sensor size. A value of
						// 8000 with width 1600 on an A75 landscape image gives 8000 / 1600 × 0.208
						// = 1.04. Width is always the bitmap's X size, so portrait images pair it
						// with the shorter sensor size.
						digital_zoom = fp_xresolution.Value / System.Convert.ToDouble(width) * sensor_size;
						break;
				}

				return digital_zoom;
			}
		}

		public double CalibratedPixelsPerMMAt1000MM {
			get {
				// Seven calibration points, zero-initialised because they are structs. The two
				// switches below fill focal lengths and pixel densities in ascending focal-length
				// order, which the search loop depends on.
				Calibration[] r = new Calibration [7];
				int i;
				double ppmm, ppmm_epsilon;

				switch (Type) {
					case CameraType.DC260:
					case CameraType.DC265:
						r[0].focalLength = 8.0;
						r[1].focalLength = 10.4;
						r[2].focalLength = 13.6;
						r[3].focalLength = 16.0;
						r[4].focalLength = 18.4;
						r[5].focalLength = 20.8;
						r[6].focalLength = 24.0;
						break;
					case CameraType.DC290:
						r[0].focalLength = 6.0;
						r[1].focalLength = 7.8;
						r[2].focalLength = 10.2;
						r[3].focalLength = 12.0;
						r[4].focalLength = 13.8;
						r[5].focalLength = 15.6;
						r[6].focalLength = 18.0;
						break;
					case CameraType.A20:
					case CameraType.A40:
					case CameraType.A60:
					case CameraType.A75:
					case CameraType.A85:
						r[0].focalLength = 5.40625;
						r[1].focalLength = 6.59375;
						r[2].focalLength = 7.84375;
						r[3].focalLength = 9.40625;
						r[4].focalLength = 11.3125;
						r[5].focalLength = 13.4375;
						switch (Type) {
							case CameraType.A20:
							case CameraType.A40:
								r[6].focalLength = 16.1875;
								break;
							case CameraType.A60:
							case CameraType.A75:
							case CameraType.A85:
								r[6].focalLength = 16.21875;
								break;
						}
						break;
					case CameraType.IXUS60:
						r[0].focalLength = 5.8;
						r[1].focalLength = 7.109;
						r[2].focalLength = 8.462;
						r[3].focalLength = 10.093;
						r[4].focalLength = 12.12;
						r[5].focalLength = 14.421;
						r[6].focalLength = 17.4;
						break;
					case CameraType.IXUS80:
					case CameraType.SD1100:
					case CameraType.IXUS95:	//Assumed to be same as IXUS 80
					case CameraType.SD1200:	//Assumed to be same as IXUS 80
						r[0].focalLength = 6.2;
						r[1].focalLength = 7.23;
						r[2].focalLength = 8.295;
						r[3].focalLength = 9.681;
						r[4].focalLength = 11.614;
						r[5].focalLength = 14.303;
						r[6].focalLength = 18.6;
						break;
					case CameraType.IXUS132:
						r[0].focalLength = 5.0;
						r[1].focalLength = 10.8333;
						r[2].focalLength = 16.6667;
						r[3].focalLength = 22.5;
						r[4].focalLength = 28.3333;
						r[5].focalLength = 34.1667;
						r[6].focalLength = 40.0;
						break;
				}

				switch (Type) {
					case CameraType.DC260:
					case CameraType.DC265:
						r[0].pixelsPerMMAt1000MM = 1.71;
						r[1].pixelsPerMMAt1000MM = 2.09;
						r[2].pixelsPerMMAt1000MM = 2.56;
						r[3].pixelsPerMMAt1000MM = 3.11;
						r[4].pixelsPerMMAt1000MM = 3.63;
						r[5].pixelsPerMMAt1000MM = 4.25;
						r[6].pixelsPerMMAt1000MM = 4.75;
						break;
					case CameraType.DC290:
						r[0].pixelsPerMMAt1000MM = 1.98;
						r[1].pixelsPerMMAt1000MM = 2.43;
						r[2].pixelsPerMMAt1000MM = 2.96;
						r[3].pixelsPerMMAt1000MM = 3.61;
						r[4].pixelsPerMMAt1000MM = 4.2;
						r[5].pixelsPerMMAt1000MM = 4.92;
						r[6].pixelsPerMMAt1000MM = 5.47;
						break;
					case CameraType.A20:
					case CameraType.A40:
						r[0].pixelsPerMMAt1000MM = 1.70;
						r[1].pixelsPerMMAt1000MM = 1.99;
						r[2].pixelsPerMMAt1000MM = 2.35;
						r[3].pixelsPerMMAt1000MM = 2.67;
						r[4].pixelsPerMMAt1000MM = 3.23;
						r[5].pixelsPerMMAt1000MM = 3.84;
						r[6].pixelsPerMMAt1000MM = 4.85;
						break;
					case CameraType.A60:
					case CameraType.A75:
					case CameraType.A85:
						r[0].pixelsPerMMAt1000MM = 1.71;
						r[1].pixelsPerMMAt1000MM = 2.01;
						r[2].pixelsPerMMAt1000MM = 2.41;
						r[3].pixelsPerMMAt1000MM = 2.89;
						r[4].pixelsPerMMAt1000MM = 3.46;
						r[5].pixelsPerMMAt1000MM = 4.11;
						r[6].pixelsPerMMAt1000MM = 4.78;
						// A85 reuses the A60/A75 densities scaled by 0.937, so its first point
						// becomes 1.71 × 0.937 ≈ 1.602.
						if (Type == CameraType.A85)
							for (i=0; i<=6; i++) r[i].pixelsPerMMAt1000MM = 0.937*r[i].pixelsPerMMAt1000MM;
						break;
					case CameraType.IXUS60:
						r[0].pixelsPerMMAt1000MM = 1.69; //5.8mm
						r[1].pixelsPerMMAt1000MM = 2.08; //7.109mm
						r[2].pixelsPerMMAt1000MM = 2.46; //8.462mm
						r[3].pixelsPerMMAt1000MM = 2.78; //10.093mm
						r[4].pixelsPerMMAt1000MM = 3.34; //12.12mm
						r[5].pixelsPerMMAt1000MM = 3.86; //14.421mm
						r[6].pixelsPerMMAt1000MM = 4.67; //17.4mm
						break;
					case CameraType.IXUS80:	
					case CameraType.SD1100:
						r[0].pixelsPerMMAt1000MM = 1.77; //6.2mm
						r[1].pixelsPerMMAt1000MM = 1.95; //7.23mm
						r[2].pixelsPerMMAt1000MM = 2.23; //8.295mm
						r[3].pixelsPerMMAt1000MM = 2.59; //9.681mm
						r[4].pixelsPerMMAt1000MM = 3.14; //11.614mm
						r[5].pixelsPerMMAt1000MM = 3.85; //14.303mm
						r[6].pixelsPerMMAt1000MM = 4.93; //18.6mm
						break;
					case CameraType.IXUS95:
					case CameraType.SD1200:	
						r[0].pixelsPerMMAt1000MM = 1.65; //6.2mm
						r[1].pixelsPerMMAt1000MM = 1.81; //7.23mm
						r[2].pixelsPerMMAt1000MM = 2.06; //8.295mm
						r[3].pixelsPerMMAt1000MM = 2.39; //9.681mm
						r[4].pixelsPerMMAt1000MM = 2.93; //11.614mm
						r[5].pixelsPerMMAt1000MM = 3.6; //14.303mm
						r[6].pixelsPerMMAt1000MM = 4.6; //18.6mm
						break;
					case CameraType.IXUS132:
						r[0].pixelsPerMMAt1000MM = 1.32; //Rough figures from calibration on 25/03/2009
						r[1].pixelsPerMMAt1000MM = 2.67;
						r[2].pixelsPerMMAt1000MM = 4.06;
						r[3].pixelsPerMMAt1000MM = 5.46;
						r[4].pixelsPerMMAt1000MM = 6.75;
						r[5].pixelsPerMMAt1000MM = 8.03;
						r[6].pixelsPerMMAt1000MM = 9.28;
						break;
				}

				// IXUS132 points lie about 5.8 mm apart and are matched to 0.01 mm; every other
				// type accepts a focal length within 0.1 mm of a table point.
				if (Type == CameraType.IXUS132)
					ppmm_epsilon = 0.01;
				else
					ppmm_epsilon = 0.1;			// Accept to one decimal place

				// The loop below stops as soon as ppmm differs from this marker.
				ppmm = 10001.0;			// This is an impossibly high value that will cause a crash!
				// Walks the points upward. A point within epsilon supplies its density directly;
				// the first point more than epsilon above FocalLength triggers linear
				// interpolation from the previous point. For an IXUS60 at 9.0 mm, point 3 (10.093)
				// is the first above, giving 2.46 + 0.32 × (9 − 8.462) / (10.093 − 8.462) ≈ 2.566.
				for (i=0; (ppmm==10001.0)&&(i<=6); i++) {
					if (System.Math.Abs(FocalLength-r[i].focalLength) <= ppmm_epsilon)
						ppmm = r[i].pixelsPerMMAt1000MM;
					else if (r[i].focalLength - FocalLength > ppmm_epsilon)
						ppmm = r[i-1].pixelsPerMMAt1000MM + (r[i].pixelsPerMMAt1000MM - r[i-1].pixelsPerMMAt1000MM)*(FocalLength - r[i-1].focalLength) / (r[i].focalLength - r[i-1].focalLength);
				}
				// Reached when FocalLength lies more than epsilon above the last point, so no
				// point matched or bracketed it.
				if (ppmm == 10001.0)
					throw new MELTAZA.ELNOREN.OBException("CameraCalibration: Unable to find Pixels Per MM at 1000mm");

				// Applies digital zoom first, then rescales from the calibrated long side to this
				// bitmap's long side.
				ppmm *= DigitalZoom;

				int width = 0, height = 0;
				obImager.BitmapGetSize (ref width, ref height);
				// Uses whichever side is longer. An 800×600 image against a 1600-pixel calibration
				// halves the density, so 2.566 becomes about 1.283.
				if (width < height) ppmm *= (System.Convert.ToDouble(height)/System.Convert.ToDouble(CalibratedPixelWidthLandscape));
				else ppmm *= (System.Convert.ToDouble(width)/System.Convert.ToDouble(CalibratedPixelWidthLandscape));

				return ppmm;
			}
		}

		/// <summary>
		/// Read afresh from the image's rational comment on each call and compared directly against
		/// the table's focalLength values.
		/// </summary>
		public double FocalLength {
			get {
				CPlusPlusTypes.OBImagerTypes.RationalNumber focal_length = obImager.get_RationalComment(CMNT_FOCALLENGTH);
				return focal_length.Value;
			}
		}

		/// <summary>
		/// For each supported type this equals the seventh calibration point's focal length, so
		/// both lists have to change together; Unsupported gives 0.
		/// </summary>
		public double FocalLengthAtMaxTele {
			get {
				double telespec = 0.0;
				switch (Type) {
					case CameraType.DC260:
					case CameraType.DC265:
						telespec = 24;
						break;
					case CameraType.DC290:
						telespec = 18;
						break;
					case CameraType.A20:
					case CameraType.A40:
						telespec = 16.1875;
						break;
					case CameraType.A60:
					case CameraType.A75:
					case CameraType.A85:
						telespec = 16.21875;
						break;
					case CameraType.IXUS60:
						telespec = 17.4;
						break;
					case CameraType.IXUS80:
					case CameraType.SD1100:
					case CameraType.IXUS95:		//Assumed to be same as IXUS 80
					case CameraType.SD1200:		//Assumed to be same as IXUS 80
						telespec = 18.6;
						break;
					case CameraType.IXUS132:
						telespec = 40;
						break;
				}
				return telespec;
			}
		}

		/// <summary>
		/// False only for IXUS132; every other value, Unsupported included, gives true.
		/// </summary>
		public bool ZoomToMaxTele {
			get {
				if (Type == CameraType.IXUS132)
					return false;
				else return true;
			}
		}

		/// <summary>
		/// For any camera whose distance is not read, returns 10001.0, the same value
		/// CalibratedPixelsPerMMAt1000MM uses as its not-found marker.
		/// </summary>
		public double SubjectDistance {
			get {
				if (CameraDistanceSupported) {
					CPlusPlusTypes.OBImagerTypes.RationalNumber subject_distance = obImager.get_RationalComment(CMNT_SUBJECTDISTANCE);
					return subject_distance.Value;
				} else return (10001.0);
			}
		}

		/// <summary>
		/// Fixed pixel limits, independent of camera type; 1440 by 960 is a 3:2 ratio.
		/// </summary>
		public int MinimumResolutionLongDimension {
			get {
				return 1440;
			}
		}
		public int MinimumResolutionShortDimension {
			get {
				return 960;
			}
		}

		/// <summary>
		/// One calibration point, pairing a focal length with pixels per millimetre at 1000 mm.
		/// </summary>
		private struct Calibration {
			public double focalLength;
			public double pixelsPerMMAt1000MM;
		}

		/// <summary>
		/// Values are explicit, and Unsupported is 0, the enum's default.
		/// </summary>
		public enum CameraType {
			Unsupported = 0,
			DC260 = 1,
			DC265 = 2,
			DC290 = 3,
			A20 = 4,
			A40 = 5,
			A60 = 6,
			A75 = 7,
			A85 = 8,
			IXUS60 = 9,
			IXUS80 = 10,
			SD1100 = 11,
			IXUS95 = 12,
			SD1200 = 13,
			IXUS132 = 14
		}
	}
}
