namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// How an <see cref="InterrogatorControl"/> is sized when its interrogator lays it out, given
	/// for its width and for its height (<see cref="InterrogatorControl.AllowResizing"/>).
	/// </summary>
	public enum resizingMode
	{
		/// <summary>Width: fills the space available. Height: tall enough for all its contents.</summary>
		ResizingFull,
		/// <summary>Width: fills the space available. Height: tall enough for all its contents.</summary>
		ResizingMajor,
		/// <summary>Width: the control's target width, or its text's. Height: a list shows at most four entries and scrolls.</summary>
		ResizingMinor,
		/// <summary>As wide and as tall as its text needs, within the space available.</summary>
		GrowToFitText,
		/// <summary>Grows to fit its text and never shrinks again when the layout is redone.</summary>
		WidenOnly
	}
}
