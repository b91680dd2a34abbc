namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Event for when items are added to an order section
	/// </summary>
	public delegate void OrderSectionAddedEventHandler(object sender, OrderSectionAddedEventArgs e);
}
