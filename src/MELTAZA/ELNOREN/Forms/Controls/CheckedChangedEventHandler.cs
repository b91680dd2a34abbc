namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// An event to notify that the check state of an OrderItem has changed.
	/// </summary>
	public delegate void CheckedChangedEventHandler(object sender, CheckedChangedEventArgs e);
}
