using System;

namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes
{
	/// <summary>How a model file is read or written.</summary>
	public enum FileOption
	{
		/// <summary>The modeller's own .ob3 text form.</summary>
		LoadNative
	}

	/// <summary>How a model is cut off below a level; the flags may be combined.</summary>
	[Flags]
	public enum TruncateOption
	{
		TruncateZ = 1,
		SmallestDissimilarBeyond = 2,
		TruncateAboveScrub = 4
	}

	public enum ResampleOption
	{
		/// <summary>Resample both around the sections and along the model.</summary>
		ResampleBoth
	}

	/// <summary>How a region is stretched along the model's axis.</summary>
	public enum StretchOption
	{
		ConstantThickness = 0,
		OVERALL_LENGTH_OF_REGION,
		ZSCALE_LMK_TO_LMK
	}

	/// <summary>How factors set at levels are blended over the heights between them.</summary>
	public enum BlendingOption
	{
		None,
		LinearInterpolate,
		SmoothInterpolate,
		RGM_APPLY,
		RGM_APPLY_AND_REBLEND,
		SurfacesOnlyButWithVertexDistancesToOriginalContour
	}

	/// <summary>What the value given to ScaleAtLevelsSet means.</summary>
	public enum ScaleAtLevelsSetOption
	{
		/// <summary>A factor on the section's size.</summary>
		CircumAdjustConstantCircumViaNewFactor,
		/// <summary>The circumference the section is to have.</summary>
		CircumAdjustViaNewCircum,
		/// <summary>A factor on the section's width across the limb (y).</summary>
		CircumAdjustLinearModelMajorAxisViaNewMinorAxisMultiplier,
		/// <summary>A factor on the section's depth front to back (x).</summary>
		CircumAdjustLinearModelMinorAxisViaNewMinorAxisMultiplier,
		/// <summary>The mean diameter the section is to have.</summary>
		IndividuallyDiameterAdjustViaNewDiameter,
		/// <summary>A factor on the section's size at a level relative to a landmark.</summary>
		SCALEATLEVEL_LANDMARK,
		/// <summary>A factor on the section's size at a level relative to a landmark, over a vertical region.</summary>
		SCALEATLEVEL_VERTICAL_REGION
	}

	public enum ShiftToSavedWallSetOption
	{
		/// <summary>Save the wall at a level.</summary>
		RGM_WALL_ABS_SET,
		/// <summary>Bring the wall at a level back to where it was saved.</summary>
		RGM_WALL_ABS_RESTORE
	}

	public enum ShiftToSavedWallClearOption
	{
		RGM_WALL_CENTRE,
		RGM_WALL_VERTICAL_REGION
	}

	public enum PatchCreateOption
	{
		BasedOn,
		OpenAtThetaNop,
		OpenAtTip,
		PATCHCREATE_NAMEDFILE_ZCENTRE
	}

	[Flags]
	public enum ShapeDistalEndOption
	{
		OnShapeRefinedDistalItsAbove = 1,
		OnShapeRefinedDistalItsRadialBegin = 2,
		OnShapeRefinedDistalItsDitheringSection = 4
	}

	public enum InsertSlicesBetweenCurrentSlicesOption
	{
		OnTopWithThickness
	}

	public enum AddSlicesOption
	{
		AddPlanarToComplete
	}

	public enum MorphingTransformationMethod
	{
		AxCtoBD,
		SolveUVViaDelaunayTriangulation
	}

	public enum MorphingStep
	{
		Full
	}

	public enum MorphingStepOption
	{
		FilterBasedOnSizeOnly
	}

	/// <summary>Which shears ShearDo applies: active moves sections across the limb (y), active2 front to back (x).</summary>
	public enum ShearOption
	{
		active,
		active2
	}

	public enum OVReadStringOption
	{
		OVReadOneString
	}

	public enum OVConvertPixelsToMMOption
	{
		CalibrateBetweenFour
	}

	public enum FMImportOverlaysOption
	{
		ResampleContourAtZStep
	}

	public enum FMRegisterFotosAtReferencePieceOption
	{
		DefinedActualSize
	}
}
