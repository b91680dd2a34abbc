namespace TTSpecEditor {
	/// <summary>
	/// Kind of job handled by a TT editor.
	/// </summary>
	public enum MyJobType : int {
		/// <summary>
		/// Values are explicit, so reordering members leaves their int values unchanged.
		/// </summary>
		sockDesign = 0,
		compSel = 1,
		sockDesignCompSel = 2,
		unknown = 3
	}
}
