namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// The SelectedArticleChanged delegate represents an event raised to indicate a 
	/// change in the Resulting Article defintion.
	/// </summary>
	/// <param name="sender"><see cref="object"/> that is raising the event.</param>
	/// <param name="e"><see cref="ResultingArticleChangedEventArgs"/> associated with the SelectedArticleChanged event.</param>
	public delegate void SelectedArticleChanged(object sender, ResultingArticleChangedEventArgs e);
}
