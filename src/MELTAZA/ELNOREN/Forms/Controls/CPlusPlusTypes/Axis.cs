namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes
{
	/// <summary>An axis of the modeller's 3-D space: x runs posterior to anterior, y across the limb.</summary>
	public enum Axis3D
	{
		X,
		Y
	}

	/// <summary>An axis of a photo's plane: X across the picture, Y along its height.</summary>
	public enum Axis2D
	{
		X,
		Y
	}
}
