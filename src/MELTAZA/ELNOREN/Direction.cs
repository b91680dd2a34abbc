namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// The view direction of a limb picture. The numbers are fixed: ViewSelector's box tags
	/// and its (Direction)i casts rely on them.
	/// </summary>
	public enum Direction
	{
		/// <summary>No view direction: a wizard step or event that belongs to neither photo.</summary>
		NoDirection = -1,
		Posterior = 0,
		Anterior = 1,
		Medial = 2,
		Lateral = 3,
		Distal = 4,
		Proximal = 5
	}
}
