namespace MELTAZA.ELNOREN.Applications
{
	/// <summary>
	/// The editions of the software; which one runs comes from the licence.
	/// </summary>
	public enum SoftwareEdition
	{
		Full_Limited_Function,
		OccuBuilder,
		Professional,
		HC,
		CS
	}

	/// <summary>
	/// The licensed edition of the program.
	/// </summary>
	public static class OBedv
	{
		/// <summary>
		/// The edition the licence grants; with no licence, the limited edition.
		/// </summary>
		public static SoftwareEdition ValidSoftwareEdition
		{
			get
			{
				string licence = LicenceStore.FindLicence("ELNOREN");
				if (licence == null)
					return SoftwareEdition.Full_Limited_Function;
				return (SoftwareEdition)System.Enum.Parse(typeof(SoftwareEdition), licence);
			}
		}
	}
}
