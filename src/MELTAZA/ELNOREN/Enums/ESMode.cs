namespace MELTAZA.ELNOREN.Enums
{
	/// <summary>
	/// The mode a limb build works in, set by its host before the build is refreshed. The lower-limb
	/// builds choose socket adapters by it (validForESStandalone, validForSocketDesign) and add
	/// the miscellaneous procedures only in a mode other than PowerNone.
	/// </summary>
	public enum ESMode
	{
		/// <summary>No mode set: a new build starts here, and adds no miscellaneous procedures.</summary>
		PowerNone,
		/// <summary>Measuring only (stand-alone): socket adapters valid for ES stand-alone use.</summary>
		ESMeasure,
		/// <summary>Socket design: socket adapters valid for socket design.</summary>
		ESSocket,
		/// <summary>Upper limb: the ES limb kits are used, so electrode build-in procedures are added for electrodes marked on the photo.</summary>
		UseESLimbKits,
		/// <summary>Upper limb: an electrode change, which adds the electrode build-in procedures as UseESLimbKits does.</summary>
		ElectrodeChange
	}
}
