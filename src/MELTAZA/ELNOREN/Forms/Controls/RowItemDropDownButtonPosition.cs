namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Where an OBRowSelector puts the button that drops down the items that do not fit the row.
	/// </summary>
	public enum RowItemDropDownButtonPosition
	{
		/// <summary>Centred under the items.</summary>
		Bottom,
		/// <summary>In the bottom right corner of the row.</summary>
		BottomRight,
		/// <summary>In the top right corner, on the title line.</summary>
		TopRight,
		/// <summary>The items are centred in the row and the button is centred under them.</summary>
		AllInContainerCenter
	}
}
