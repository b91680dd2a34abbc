/*
 * Extends the lower-limb loader with the hip row. Loading runs the base loader and then restores
 * the hip stored under Hip; saving runs the base and then writes the hip status under the same
 * key.
 */
using System;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	public class HDLimbBuildLoader : LowerLimbBuildLoader
	{
		public HDLimbBuildLoader(IDataAccessible targetDataBlob, HDLimbBuild targetLimbBuild) : base(targetDataBlob, targetLimbBuild)
		{

		}
		/// <summary>
		/// Hides the base property with a cast; the constructor only accepts an HDLimbBuild.
		/// </summary>
		public new HDLimbBuild TargetLimbBuild
		{
			get
			{
				return (HDLimbBuild)base.TargetLimbBuild;
			}
		}

		#region Load Methods
		
		public override bool LoadLimbBuildFromBlob()
		{
			bool success = base.LoadLimbBuildFromBlob();
			AddObsoleteItems("Hip", TargetLimbBuild.HipComponentStatus);
			TargetLimbBuild.SelectHip((String)TargetDataBlob.GetJobValue("Hip", "", ComponentSelectionPackage));
			return success;
		}
		
		public override bool SaveLimbBuildToBlob()
		{
			bool success = base.SaveLimbBuildToBlob();
			// A failed hip save makes the result false.
			success &= SaveComponentToBlob(TargetLimbBuild.HipComponentStatus, "Hip");
			return success;
		}
		
		#endregion		
	}
}
