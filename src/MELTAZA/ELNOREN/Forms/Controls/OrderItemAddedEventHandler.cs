namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Event for when items are added to an order section
	/// </summary>
	public delegate void OrderItemAddedEventHandler(object sender, OrderItemAddedEventArgs e);
}
