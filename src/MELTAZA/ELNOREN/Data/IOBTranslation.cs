namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Gives the texts of a text database in the chosen language.
	/// </summary>
	public interface IOBTranslation
	{
		string GetTranslation(long textID);
		string GetTranslation(long textID, string defaultText);
		bool CacheText { get; set; }
	}
}
