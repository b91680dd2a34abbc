namespace MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes
{
	/// <summary>The carving machines the modeller's tool paths are made for.</summary>
	public enum MachineType
	{
		B1700
	}

	/// <summary>
	/// The carving machine settings in the form the native side reads them, field for field as
	/// MachineParameters.ToUnManaged writes them.
	/// </summary>
	public struct MachineParams
	{
		public MachineType machineType;
		public bool clockwiseHelix;
		public double toolRadiusInMM;
		public double toolRadiusInMMVertical;
		public double machineAxialRange;
		public double radiusAtTopOfBlank;
		public double zeroRadiusTrap;
		public double coarseTurnInDegrees;
		public double standardTurnInDegrees;
		public double fineTurnInDegrees;
		public double coarseFeedInMM;
		public double standardFeedInMM;
		public double fineFeedInMM;
		public double faceOffFeedInMM;
		public double firstCarvingFeed;
		public double loRDeltaTrap;
		public double loTDeltaTrap;
		public double loZDeltaTrap;
		public double zToolpathFail;
		public int slowSpeed;
		public int mediumSpeed;
		public int fastSpeed;
		public double radiusAfterFaceOff;
	}
}
