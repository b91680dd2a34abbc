using System;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes;

using ML = System.Math;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Description of OGModellerLiner.
	/// </summary>
	public class GeoModellerLiner : GeoModellerAdjust
	{
		// For ForceFlatDEShape:
		private const double OGLinerFilletingMinDistalRadialGap = 0;

		public GeoModellerLiner()	{}

		/// <summary>
		/// Adds the liner wall thickness and the distal cushion
		/// </summary>
		/// <param name="individualLiner">Use the high thickness throughout</param>
		/// <param name="distalCushion">Distal cushion length</param>
		/// <param name="thicknessHi">Big Thickness</param>
		/// <param name="transitionHi">Height of upper transition above the distal end</param>
		/// <param name="thicknessLo">Small Thickness</param>
		/// <param name="transitionLo">Height of lower transition above the distal end</param>
		/// <param name="extraDistalHeightForHoldingThickness">Extra height at which the small thickness is held (10001 for none)</param>
		/// <param name="addThicknessRadially">Must be true; normal offset is not allowed</param>
		/// <returns><c>void</c></returns>
		public void BuildUpsAdd(bool individualLiner, double distalCushion, double thicknessHi, double transitionHi, double thicknessLo, double transitionLo,
			double extraDistalHeightForHoldingThickness, bool addThicknessRadially)
		{
			Vec3D tde, dll;
			SectionMeasurements sm;
			double loft;
			bool applyHiTransitionTaper = false;

			// Collect the original landmarks for manipulation later
			tde = GM.LandmarkEnquireXYZ(Landmark.Landmark8);
			dll = GM.LandmarkEnquireXYZ(Landmark.Landmark9);

			if(individualLiner)
				loft = thicknessHi;
			else if(dll.z > tde.z + transitionHi)
			{
				// Above the upper transition the full thickness is used, and the taper down to the
				// thin wall is handled later by scaling at levels.
				applyHiTransitionTaper = true;
				loft = thicknessHi;
			}
			else if(dll.z > tde.z + transitionLo)
				loft = thicknessHi + (thicknessLo - thicknessHi) * (tde.z + transitionHi - dll.z) / (transitionHi - transitionLo);
			else
				loft = thicknessLo;
			/* DEAL WITH CUSHION BELOW */
			if(addThicknessRadially)
			{
				StretchRegion(3, 0, distalCushion); // Distal cushion inserted radially
				// The cushion is stretched in before the offset, so the offset covers the
				// lengthened distal region too.
				GM.RadialOffset(loft);
				// When the loft already equals the thin wall, the uniform offset is correct as it
				// is, and no tapering is needed.
				if(!individualLiner && loft != thicknessLo)
				{
					GM.ScaleAtLevelsClear();
					// A factor of 1.0 at this landmark pins that level so the full offset is kept
					// there.
					GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, 1.0, 0, Landmark.Landmark9);
					if(applyHiTransitionTaper)
						GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, 1.0, transitionHi, Landmark.Landmark8);
					sm = GM.EnquireDimensionsAtZ(tde.z + transitionLo);
					if(sm.circ > 0) // rather crude way of making sure a section returned some significant measurement - ie it wasn't empty
					{
						// The thickness is corrected through the circumference. Since C = 2πr,
						// adding 2π(Lo − loft) changes the radius by Lo − loft, which takes back
						// the extra offset at this level.
						sm.circ += 2 * System.Math.PI * (thicknessLo - loft);
						GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustViaNewCircum, sm.circ, tde.z + transitionLo, Landmark.Landmark8);
					}
					// 10001 means no extra holding level.
					if(extraDistalHeightForHoldingThickness != 10001)
					{
						sm = GM.EnquireDimensionsAtZ(tde.z + extraDistalHeightForHoldingThickness);
						if(sm.circ > 0) // rather crude way of making sure a section returned some significant measurement - ie it wasn't empty
						{
							sm.circ += 2 * System.Math.PI * (thicknessLo - loft);
							GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustViaNewCircum, sm.circ, extraDistalHeightForHoldingThickness, Landmark.Landmark8);
						}
					}
					GM.ScaleAtLevelsDo(BlendingOption.LinearInterpolate);
				}
			}
			else
			{
				// Only the radial offset is supported. A false argument always throws, even if the
				// cushion is zero.
				throw new GeoModellerLinerException("Normal Offset Not Allowed Under WIN64");
			}
		}

		/// <summary>
		/// For all the generic socket types with a flat distal end
		/// </summary>
		/// <param name="distalCushion">Distal cushion length</param>
		/// <param name="topOfLinerWallThickness">Wall thickness at the top of the liner</param>
		/// <param name="topOfLinerHeight">Height of the top of the liner above the distal end</param>
		/// <param name="bottomOfLinerWallThickness">Wall thickness at the bottom of the liner</param>
		/// <param name="bottomOfLinerHeight">Height of the bottom of the liner above the distal end</param>
		/// <returns><c>void</c></returns>
		public void DistalCupBuildUpsAdd(double distalCushion, double topOfLinerWallThickness, double topOfLinerHeight, double bottomOfLinerWallThickness, double bottomOfLinerHeight)
		{
			#region DistalCushionAdd

			StretchRegion(3, 0, distalCushion); // Distal cushion inserted

			#endregion DistalCushionAdd

			#region TopOfLinerCams
			Vec3D linerTDE = GM.LandmarkEnquireXYZ(Landmark.Landmark8);
			Vec3D linerLL = GM.LandmarkEnquireXYZ(Landmark.Landmark9) ;

			// This will be interpolated for us, so isn't a problem
			GM.ScaleAtLevelsClear();
			GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, 1.0, 0, Landmark.Landmark9);
			// The +0.01 places a factor-1 anchor just above the top-of-liner level. Without it,
			// the wall added there would blend on upwards into the model above.
			GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, 1.0, linerTDE.z + topOfLinerHeight+0.01, Landmark.Landmark8);

			SectionMeasurements sm = GM.EnquireDimensionsAtZ(linerTDE.z + topOfLinerHeight);
			if(sm.circ > 0)
			{
				// Adding 2πt to the circumference adds a radial wall of t at this level.
				sm.circ += 2 * System.Math.PI * topOfLinerWallThickness;
				GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustViaNewCircum, sm.circ, linerTDE.z + topOfLinerHeight, Landmark.Landmark8);
			}
			sm = GM.EnquireDimensionsAtZ(linerTDE.z + bottomOfLinerHeight);
			if(sm.circ > 0)
			{
				sm.circ += 2 * System.Math.PI * bottomOfLinerWallThickness;
				GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustViaNewCircum, sm.circ, linerTDE.z + bottomOfLinerHeight, Landmark.Landmark8);
			}
			GM.ScaleAtLevelsDo(BlendingOption.LinearInterpolate);
			#endregion TopOfLinerCams
		}

		/// <summary>
		/// Centres the model and forces a flat distal end shape
		/// </summary>
		/// <param name="largeSectionDiameter">Diameter of the large section</param>
		/// <param name="largeSectionHeight">Height of the large section</param>
		/// <param name="smallSectionDiameter">Diameter of the small section</param>
		/// <param name="levelForCentringRelTDE">Level for centring, relative to the distal end</param>
		/// <returns><c>void</c></returns>
		public void ForceFlatDEShape(double largeSectionDiameter, double largeSectionHeight, double smallSectionDiameter, double levelForCentringRelTDE, double alignmentToolDistalPlateAngle, double alignmentToolDistalPlateOffsetX, double alignmentToolDistalPlateOffsetY, bool productionMode)
		{
			try
			{
				Vec3D proximal = GM.LandmarkEnquireXYZ(Landmark.Landmark8);

				// Centre on specified level
				SectionMeasurements sm = GM.EnquireDimensionsAtZ(proximal.z + levelForCentringRelTDE);
				// This moves the section centroid at the centring level onto the Z axis, so the
				// conical end is formed about that axis.
				GM.Translate(new Vec3D(-sm.centroid.x, -sm.centroid.y, 0));

				// 10001 marks an unset value. The plate angle and offsets are applied before
				// shaping, then undone in reverse order afterwards so the model ends up back in
				// this centred frame.
				if(alignmentToolDistalPlateAngle != 10001) GM.Rotate(Axis3D.X, alignmentToolDistalPlateAngle);
				if(alignmentToolDistalPlateOffsetX != 10001) GM.Translate(new Vec3D(alignmentToolDistalPlateOffsetX, 0, 0));
				if(alignmentToolDistalPlateOffsetY != 10001) GM.Translate(new Vec3D(0, alignmentToolDistalPlateOffsetY, 0));

				ForceConicalDE(largeSectionDiameter, largeSectionHeight, smallSectionDiameter, productionMode);

				if(alignmentToolDistalPlateOffsetX != 10001) GM.Translate(new Vec3D(-alignmentToolDistalPlateOffsetX, 0, 0));
				if(alignmentToolDistalPlateOffsetY != 10001) GM.Translate(new Vec3D(0, -alignmentToolDistalPlateOffsetY, 0));
				if(alignmentToolDistalPlateAngle != 10001) GM.Rotate(Axis3D.X, -alignmentToolDistalPlateAngle);
			}
			catch(ApplicationException ex)
			{
				// Only ApplicationException is wrapped here, so other exceptions pass through
				// unchanged.
				throw new GeoModellerLinerException("ForceFlatDEShape failed", ex);
			}
		}

		// This one makes the conical/flat part of the end thing fit the large to small
		/// <summary>
		///
		/// </summary>
		/// <param name="largeSectionDiameter">Diameter of the large section</param>
		/// <param name="largeSectionHeight">Height of the large section</param>
		/// <param name="smallSectionDiameter">Diameter of the small section</param>
		private void ForceConicalDE(double largeSectionDiameter, double largeSectionHeight, double smallSectionDiameter, bool productionMode)
		{
			double startZ = 0, startUp = 0, _increment = 0, splitter = 0, endZ = 0, endUp = 0;
			TruncateOption option;

			Vec3D tde = GM.LandmarkEnquireXYZ(Landmark.Landmark8);
			startUp = 5;
			endUp = largeSectionHeight + 1;

			// Shaping starts at the large-section height above the distal landmark.
			startZ = tde.z + largeSectionHeight;

			if(productionMode)
			{
				option = TruncateOption.SmallestDissimilarBeyond | TruncateOption.TruncateAboveScrub;
				splitter = 0.5;
				_increment = 0.5;
			}
			else
			{
				option = TruncateOption.SmallestDissimilarBeyond;
				splitter = 2;
				// 10001 here stands for no increment in the non-production truncation.
				_increment = 10001;
			}

			GM.Truncate(option, 0, startZ, _increment);
			GM.ForceCircularSectionBlendToShape(largeSectionDiameter / 2, startZ, startUp, startZ + endUp, 0, ref endZ);

			// Sometimes the blending won't find the flat bit at the top.
			if(endZ > startZ + endUp + 100) // allow really big increments, but not more
				throw new GeoModellerLinerException("ForceConicalDE failed");

			// Then we need to make it conducive to slightly more even slicing
			GM.AddSlices(AddSlicesOption.AddPlanarToComplete, startZ - 1, largeSectionHeight, splitter, 10001);
			// The distal end is moved onto the axis at startZ, then the whole model is lowered by
			// largeSectionHeight, which puts it back at the level of the original distal landmark.
			RelocateDistalEndOnAxis(startZ);
			GM.Translate(new Vec3D(0, 0, -largeSectionHeight));

			// Now shape the flat part using the distal landmark
			GM.ScaleAtLevelsClear();
			GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, 1.0, startZ, Landmark.Landmark0);
			// The smallest diameter is set at tde.z, and the blend runs linearly up to the
			// factor-1 level at startZ, which forms the cone.
			GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.IndividuallyDiameterAdjustViaNewDiameter, smallSectionDiameter, tde.z, Landmark.Landmark0);

			GM.ScaleAtLevelsDo(BlendingOption.LinearInterpolate);

			if(productionMode) GM.InsertSlicesBetweenCurrentSlices(InsertSlicesBetweenCurrentSlicesOption.OnTopWithThickness, 10001, 10001, 5);
		}

		/// <summary>
		/// Deletes extents landmarks.
		/// </summary>
		/// <returns>void</returns>
		private void LandmarkDeleteExtents()
		{
			GM.LandmarkDelete(Landmark.Landmark51);
			GM.LandmarkDelete(Landmark.Landmark52);
			GM.LandmarkDelete(Landmark.Landmark53);
			GM.LandmarkDelete(Landmark.Landmark54);
		}


		/// <summary>
		/// Shapes the distal end so that there is clearance for the inner plate
		/// </summary>
		/// <param name="largeSectionDiameter">Diameter of the large section</param>
		/// <param name="largeSectionHeight">Height of the large section</param>
		/// <param name="smallSectionDiameter">Diameter of the small section</param>
		/// <returns><c>void</c></returns>
		public void ForceInnerPlateClearance(double largeSectionDiameter, double largeSectionHeight, double smallSectionDiameter)
		{
			try
			{
				string old = GM.Active;
				Vec3D tde = GM.LandmarkEnquireXYZ(Landmark.Landmark8);
				double strTDE = tde.z;

				double elasticTrimLineZ, endZ, endUp;

				double _increment = 5, _increment2 = 5, largeSectionLength;
				double endTrim, endUp2;

				// Twice the section height is used, so there is spare length for sleeve scrubbing.
				largeSectionLength = 2 * largeSectionHeight; // So the shaping has to be generous to allow for sleeve scrubbing

				int i;

				double fanbeltSize = 1;

				bool none = false;

				elasticTrimLineZ = strTDE;

				endUp = largeSectionHeight * 1.2;
				endUp2 = 0.5;

				endTrim = elasticTrimLineZ + endUp;
				endZ = 0;

				// Trials run on a copy and push the shaping end higher by 5 each time, up to 20
				// attempts (i·5 < 100). The loop stops as soon as a trial reaches both radius
				// targets.
				for(i = 0; !none && i * _increment < 100; ++i)
				{
					try
					{
						GM.Copy(old, "TempGeoModel");
						GM.Active = "TempGeoModel";

						// Make it with no sleeves
						LandmarkDeleteExtents();

						// endZ is kept after the loop, so the real model below is shaped with the
						// last value tried.
						endZ = strTDE + largeSectionLength + i * _increment;
						GM.ShapeDistalEnd(ShapeDistalEndOption.OnShapeRefinedDistalItsAbove | ShapeDistalEndOption.OnShapeRefinedDistalItsRadialBegin, strTDE, endZ, endZ + _increment2, fanbeltSize);

						SectionMeasurements sm = GM.EnquireDimensionsAtZ(strTDE + largeSectionHeight);

						// Further trial shaping happens only once the section at the large height
						// is at least the large radius.
						if(largeSectionDiameter / 2.0 < sm.minRadius) // Into a circle
						{
							GM.ShapeDistalEnd(ShapeDistalEndOption.OnShapeRefinedDistalItsAbove | ShapeDistalEndOption.OnShapeRefinedDistalItsDitheringSection, strTDE, endTrim, endTrim + endUp2, endUp2);
							sm = GM.EnquireDimensionsAtZ(strTDE + largeSectionHeight);
							if(smallSectionDiameter / 2 < sm.minRadius && sm.maxRadius - smallSectionDiameter / 2 > 0)
							{
								GM.FilletFlatDistalEnd(smallSectionDiameter / 2, endTrim);

								// Hurrah - worked
								sm = GM.EnquireDimensionsAtZ(strTDE + largeSectionHeight);
								if(largeSectionDiameter / 2.0 < sm.minRadius) none = true;
							}
						}
					}
					catch{} // Whatever happens this is only a trial step, so it doesn't matter about breaking it
				}

				GM.Active = old;
				// The same three shaping steps are replayed on the real model, using the endZ from
				// the last trial.
				GM.ShapeDistalEnd(ShapeDistalEndOption.OnShapeRefinedDistalItsAbove | ShapeDistalEndOption.OnShapeRefinedDistalItsRadialBegin, strTDE, endZ, endZ + _increment2, fanbeltSize);
				GM.ShapeDistalEnd(ShapeDistalEndOption.OnShapeRefinedDistalItsAbove | ShapeDistalEndOption.OnShapeRefinedDistalItsDitheringSection, strTDE, endTrim, endTrim + endUp2, endUp2);
				GM.FilletFlatDistalEnd(smallSectionDiameter / 2, endTrim);
				// If no trial succeeded, the minimum radius is scaled up to the large radius at
				// that level, with factor-1 anchors above at endZ and below at the distal end.
				if(!none)
				{
					GM.ScaleAtLevelsClear();
					GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, 1.0, endZ, Landmark.Landmark0);
					SectionMeasurements sm = GM.EnquireDimensionsAtZ(strTDE + largeSectionHeight);
					GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, (largeSectionDiameter / 2) / sm.minRadius, strTDE + largeSectionHeight,Landmark.Landmark0);
					GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, 1.0, strTDE, Landmark.Landmark0);
					GM.ScaleAtLevelsDo(BlendingOption.LinearInterpolate);
				}
				GM.Active = old;
				// The temporary copy is deleted only on the success path. If an exception is
				// thrown, it is left in place.
				GM.Delete("TempGeoModel");
			}
			catch(ApplicationException ex)
			{
				throw new GeoModellerLinerException("ForceInnerPlateClearance failed", ex);
			}
		}

		/// <summary>
		/// Tapers as specified.
		/// </summary>
		/// <param name="topOfLinerWallThickness">mm.</param>
		/// <param name="linerThicknessAboveTransition">mm</param>
		/// <returns>void</returns>
		public void TECIndividualLinerTaper(double topOfLinerWallThickness, double linerThicknessAboveTransition)
		{
			Vec3D tpe = GM.LandmarkEnquireXYZ(Landmark.Landmark68);
			SectionMeasurements sm = GM.EnquireDimensionsAtZ(tpe.z + 50);
			if(sm.circ > 0)
			{
				// The circumference at 50 above this landmark is changed by 2π times the thickness
				// difference, which shifts the radius by linerThicknessAboveTransition −
				// topOfLinerWallThickness.
				sm.circ += 2 * System.Math.PI * (linerThicknessAboveTransition - topOfLinerWallThickness);
				GM.ScaleAtLevelsClear();
				GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, 1.0, 0, Landmark.Landmark8);
				// Two factor-1 anchors are used, one at each landmark, so the change blends only
				// above the second one.
				GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustConstantCircumViaNewFactor, 1.0, 0, Landmark.Landmark68);
				GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustViaNewCircum, sm.circ, 50, Landmark.Landmark68);
				GM.ScaleAtLevelsDo(BlendingOption.LinearInterpolate);
			}
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="collarHeight">float</param>
		/// <param name="collarRadialThickness">float</param>
		/// <returns><c>void</c></returns>
		public void ManufactureTECIndividualLinerAddProximalCollarToBigModel(double collarHeight, double collarRadialThickness, double collarBigModelBevelHeight)
		{
			// Center on ap ml
			Vec3D tde = GM.LandmarkEnquireXYZ(Landmark.Landmark9);
			SectionMeasurements sm = GM.EnquireDimensionsAtZ(tde.z);
			// The model is centred on the silhouette midpoints at the landmark level, so the
			// scaling on each axis grows the section evenly on both sides. This is reversed at the
			// end.
			GM.Translate(new Vec3D(-(sm.sil.a + sm.sil.p) / 2, -(sm.sil.m + sm.sil.l) / 2, 0));

			// local Y
			double multiplier = ((ML.Abs(sm.sil.p - sm.sil.a) + 2 * collarRadialThickness) / ML.Abs(sm.sil.p - sm.sil.a));
			GM.ScaleAtLevelsClear();
			// The scale goes from 1 at the bevel bottom up to the full multiplier at the collar
			// bottom, both measured below the landmark.
			GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustLinearModelMinorAxisViaNewMinorAxisMultiplier, 1, -(collarHeight + collarBigModelBevelHeight), Landmark.Landmark9);
			GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustLinearModelMinorAxisViaNewMinorAxisMultiplier, multiplier, -collarHeight, Landmark.Landmark9);
			GM.ScaleAtLevelsDo(BlendingOption.LinearInterpolate);

			// local X
			multiplier = ((ML.Abs(sm.sil.m - sm.sil.l) + 2 * collarRadialThickness) / ML.Abs(sm.sil.m - sm.sil.l));
			GM.ScaleAtLevelsClear();
			GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustLinearModelMajorAxisViaNewMinorAxisMultiplier, 1, -(collarHeight + collarBigModelBevelHeight), Landmark.Landmark9);
			GM.ScaleAtLevelsSet(ScaleAtLevelsSetOption.CircumAdjustLinearModelMajorAxisViaNewMinorAxisMultiplier, multiplier, -collarHeight, Landmark.Landmark9);
			GM.ScaleAtLevelsDo(BlendingOption.LinearInterpolate);

			GM.Translate(new Vec3D((sm.sil.a + sm.sil.p) / 2, (sm.sil.m + sm.sil.l) / 2, 0));
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="smallModel">The Small Model</param>
		/// <param name="bigModel">The Big Model</param>
		/// <returns><c>void</c></returns>
		public void ManufactureAlignModelsAtTPEOfBigOne(string smallModel, string bigModel)
		{
			Vec3D t1, t2;
			string old = "";
			old = GM.Active;

			// Get landmark of biggest model and move the small one up the Z axis to match
			GM.Active = bigModel;
			t1 = GM.LandmarkEnquireXYZ(Landmark.Landmark9);
			GM.Active = smallModel;
			t2 = GM.LandmarkEnquireXYZ(Landmark.Landmark9);
			// Only Z is moved, to bring the two landmarks to the same level. X and Y are left as
			// they are.
			GM.Translate(new Vec3D(0, 0, t1.z - t2.z));
			GM.Active = old;
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="smallModel">&amp;string</param>
		/// <param name="bigModel">&amp;string</param>
		/// <param name="collarHeight">float</param>
		/// <param name="radialAdjustment">float</param>
		/// <returns><c>void</c></returns>
		public void ManufactureProximalCollarAddToSmallModel(string smallModel, string bigModel, double collarHeight, double radialAdjustment) //! note radial orientation
		{
			Vec3D tbd;
			Vec3D lowerDistForLeft = new Vec3D();
			Vec3D tde = new Vec3D();
			String old = "";
			old = GM.Active;

			// Add the collar from the Big model to the small model
			GM.Active = smallModel;
			tbd = GM.LandmarkEnquireXYZ(Landmark.Landmark9);
			GM.EnquireModelBounds(lowerDistForLeft, tde, false);
			// The part of the big model from collarHeight below the landmark up to 5 below the
			// upper model bound is added onto the small model.
			GM.AddGM(bigModel, tbd.z - collarHeight, tde.z - 5, radialAdjustment);

			GM.Active = old;
		}
	}

	/// <summary>
	/// Description of OGModellerLinerException.
	/// </summary>
	public class GeoModellerLinerException : ApplicationException
	{
		public const string ForceFlatDEShapeFailed = "ForceFlatDEShape failed";
		public const string ForceConicalDEFailed = "ForceConicalDE failed";
		public const string ForceInnerPlateClearanceFailed = "ForceInnerPlateClearance failed";
		public const string NormalOffsetNotAllowedUnderWIN64 = "Normal Offset Not Allowed Under WIN64";
		public GeoModellerLinerException(string message, ApplicationException ex) : base(message, ex) {	}
		public GeoModellerLinerException(string message) : base(message) {	}
	}
}
