namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Event for when something is selected
	/// </summary>
	public delegate void OrderItemSelectedEventHandler(object sender, OrderItemSelectedEventArgs e);
}
