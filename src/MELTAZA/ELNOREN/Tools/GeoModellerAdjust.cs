using System;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;
using ML = System.Math;


namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Base class for adjustments applied to the active GeoModeller model
	/// </summary>
	public class GeoModellerAdjust
	{
		protected MELTAZA.ELNOREN.Forms.Controls.GeoModeller GM;	// super GM

		public GeoModellerAdjust() {}

		/// <summary>
		/// Exposes the Active GeoModeller object.
		/// </summary>
		public MELTAZA.ELNOREN.Forms.Controls.GeoModeller GeoModeller
		{
			get
			{
				return GM;
			}
			set
			{
				GM = value;
			}
		}

		/// <summary>
		/// Extrudes the model above the trimline in the view orientation
		/// </summary>
		public void ExtrudeProximallyForView()
		{
			// Rotate into the view orientation
			if(GM.ShapeSide == Side.Right) GM.Rotate(Axis3D.Y, -GM.GetViewFlexion());
			else GM.Rotate(Axis3D.Y, GM.GetViewFlexion());
			// Adduction is applied after flexion so that the undo below can run in the reverse
			// order, and the two must stay in step for the model to come back to where it started.
			if(GM.ShapeSide == Side.Right) GM.Rotate(Axis3D.X, GM.GetViewAdduction());
			else GM.Rotate(Axis3D.X, -GM.GetViewAdduction());

			// The extrusion runs while the model sits in the view orientation, so it follows the
			// trimline as the view shows it rather than along the model's stored axes.
			GM.ExtrudeAboveTrimline("Trimline");

			// And back again, adduction first
			// Each sign here is the opposite of the matching rotation above, with Right and Left
			// mirrored, so that the model ends up back in its original orientation.
			if(GM.ShapeSide == Side.Right) GM.Rotate(Axis3D.X, -GM.GetViewAdduction());
			else GM.Rotate(Axis3D.X, GM.GetViewAdduction());
			if(GM.ShapeSide == Side.Right) GM.Rotate(Axis3D.Y, GM.GetViewFlexion());
			else GM.Rotate(Axis3D.Y, -GM.GetViewFlexion());
		}

		/// <summary>
		/// Puts the distal end on the Z axis at the given level
		/// </summary>
		/// <param name="z">Z level of the distal end</param>
		public void RelocateDistalEndOnAxis(double z)
		{
			GM.PositionDistalPoint(new Vec3D(0, 0, z));
			GM.LandmarkCreateAtTZ(Landmark.Landmark8, 0, z);
			GM.DistalEndLandmarkPosition();
		}

		/// <summary>
		/// Stretches a region between its landmarks by the given amount
		/// </summary>
		/// <param name="regionNumber">0 or 3</param>
		/// <param name="options">Stretch options</param>
		/// <param name="stretchAddOn">Extra length (mm)</param>
		public void StretchRegion(int regionNumber, StretchOption options, double stretchAddOn)
		{
			// A zero add-on returns early, so the model is left alone instead of being stretched
			// to its current length.
			if(stretchAddOn == 0) return;

			Vec3D top, bottom;
			switch(regionNumber)
			{
				case 0:
					top = GM.LandmarkEnquireXYZ(Landmark.Landmark11);
					bottom = GM.LandmarkEnquireXYZ(Landmark.Landmark12);
					// The target length is the current Z gap between the two landmarks plus the
					// add-on. For example, landmarks at z 120 and 80 with an add-on of 5 ask for a
					// stretch to 45.
					GM.Stretch(options, BlendingOption.None, Landmark.Landmark11, Landmark.Landmark12, Landmark.Landmark0, Landmark.Landmark0, top.z - bottom.z + stretchAddOn);
					return;
				case 3:
					top = GM.LandmarkEnquireXYZ(Landmark.Landmark15);
					bottom = GM.LandmarkEnquireXYZ(Landmark.Landmark16);
					GM.Stretch(options, BlendingOption.None, Landmark.Landmark15, Landmark.Landmark16, Landmark.Landmark0, Landmark.Landmark0, top.z - bottom.z + stretchAddOn);
					return;
				default:
					// Only regions 0 and 3 have landmark pairs, so any other number throws.
					throw new GeoModellerAdjustException(GeoModellerAdjustException.BadStretchRegionNumber);
			}
		}

		/// <summary>
		/// Applies percentage reductions at a proximal and a distal level
		/// </summary>
		/// <param name="proximalReductionPercentage">Reduction at the proximal level (%)</param>
		/// <param name="distalReductionPercentage">Reduction at the distal level (%)</param>
		/// <param name="zProximalLevel">Proximal Z level</param>
		/// <param name="zDistalLevel">Distal Z level</param>
		public void ApplyReductions(double proximalReductionPercentage, double distalReductionPercentage, double zProximalLevel, double zDistalLevel)
		{
			if(proximalReductionPercentage != 0 || distalReductionPercentage != 0)
			{
				GM.ScaleAtLevelsClear();
				// A percentage becomes a scale factor here, so 5 gives 0.95 and a negative
				// percentage enlarges the model.
				double factor = 1 - proximalReductionPercentage / 100;
				GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, factor, zProximalLevel, Landmark.Landmark0);
				factor = 1 - distalReductionPercentage / 100;
				GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, factor, zDistalLevel, Landmark.Landmark0);
				// The levels are cleared first so that factors left from an earlier call cannot
				// get mixed into this blend.
				GM.ScaleAtLevelsDo(BlendingOption.SmoothInterpolate);
			}
		}
	}

	/// <summary>
	/// Description of OGModellerAdjustException.
	/// </summary>
	public class GeoModellerAdjustException : ApplicationException
	{
		public const string BadStretchRegionNumber = "Bad stretch region number";
		public GeoModellerAdjustException(string message, ApplicationException ex) : base(message, ex) {	}
		public GeoModellerAdjustException(string message) : base(message) {	}
	}
}
