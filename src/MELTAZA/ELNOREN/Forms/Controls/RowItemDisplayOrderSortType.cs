namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// How OBRowSelector.SortItems orders the items of a row that have the same SortIndex. Sorting
	/// works within each stretch between separators, so the separators and the items after them
	/// keep their places.
	/// </summary>
	public enum RowItemDisplayOrderSortType
	{
		/// <summary>By DisplayName, the short text under the picture.</summary>
		DisplayName,
		/// <summary>By the full name (SelectedDisplayName, or DisplayName where that is empty).</summary>
		Alphabetical,
		/// <summary>The order the items were added in; SortItems changes nothing.</summary>
		Fixed,
		/// <summary>Narrowest item first, so that as many as possible fit the row.</summary>
		ItemWidth,
		/// <summary>By each item's SortIndex alone.</summary>
		UseItemSortIndex
	}
}
