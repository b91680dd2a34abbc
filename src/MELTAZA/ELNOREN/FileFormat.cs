namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// The picture file formats a control can be told to save in (OBImager.FileFormat).
	/// </summary>
	public enum FileFormat
	{
		PNG = 0
	}
}
