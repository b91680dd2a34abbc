/*
 * Declares the types the geo-modelling control uses to report errors and events. They are an
 * exception that wraps a message and an optional inner exception, event arguments that name a
 * selected entity, and event arguments that capture a tracked position. That capture holds the
 * position in cartesian and polar form, the quad face and its four corner indices, two extents and
 * the closest landmark.
 */
using System;

namespace MELTAZA.ELNOREN.Forms.Controls {
	/// <summary>
	/// Because this class derives from ApplicationException, any handler that catches
	/// ApplicationException also catches it.
	/// </summary>
	public class GeoModellerException : ApplicationException {

		public GeoModellerException(String msg, Exception innerException) : base(msg, innerException) { 
		}

		public GeoModellerException(String msg) : base(msg) { 
		}
	}

	public class EntitySelectedEventArgs: EventArgs {
		public string name;
		public EntitySelectedEventArgs (string name) {
			this.name = name;
		}
	}
	public class TrackingGMDataChangedEventArgs: EventArgs {
				
		public MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Vec3D cartesianPosition; 
		public MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Polar3D polarPosition;
		public double circ;
		public int quadface;
		public int quadfacePoint1;
		public int quadfacePoint2;
		public int quadfacePoint3;
		public int quadfacePoint4;
		public MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.PAMLExtent sil;
		public MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.PAMLExtent lms;
		public MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark closestLandmark;

		/// <summary>
		/// quadfacePoints must point to at least four ints. Indices 0 to 3 are read into four
		/// separate int fields at construction, so the event args keep no reference to that native
		/// memory afterwards.
		/// </summary>
		public unsafe TrackingGMDataChangedEventArgs(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Vec3D cartesianPosition,  
			MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Polar3D polarPosition, int quadface, int* quadfacePoints, 
			double circ, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.PAMLExtent sil, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.PAMLExtent lms, 
			MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark closestLandmark)
		{
			this.cartesianPosition = cartesianPosition;
			this.polarPosition = polarPosition;
			this.quadface = quadface;
			this.quadfacePoint1 = quadfacePoints[0];
			this.quadfacePoint2 = quadfacePoints[1];
			this.quadfacePoint3 = quadfacePoints[2];
			this.quadfacePoint4 = quadfacePoints[3];
			this.circ = circ;
			this.sil = sil;
			this.lms = lms;
			this.closestLandmark = closestLandmark;
		}
	}
}
