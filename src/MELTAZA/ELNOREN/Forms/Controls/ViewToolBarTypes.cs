using System;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Selects which toolbar layout the control serves.
	/// </summary>
	public enum ViewToolBarApplicationType
	{
		TFViewToolBar,
		TTViewToolbar,
		TTPhotoToolBar,
		TRPhotoToolBar
	}

	public enum ViewToolBarButton
	{
		/// <summary>
		/// Each Description text is the label shown for the button; reading it takes the
		/// System.ComponentModel attribute, not the member name, so "Drag" labels ViewToolBarDrag.
		/// </summary>
		[System.ComponentModel.Description("Select")]
		ViewToolBarSelect,
		[System.ComponentModel.Description("Rotate")]
		ViewToolBarRotate,
		[System.ComponentModel.Description("Drag")]
		ViewToolBarDrag,
		[System.ComponentModel.Description("Zoom in")]
		ViewToolBarZoomIn,
		[System.ComponentModel.Description("Zoom out")]
		ViewToolBarZoomOut,
		[System.ComponentModel.Description("Zoom to best fit")]
		ViewToolBarZoomFit,
	}

	/// <summary>
	///  The ButtonClickEventHandler handles ToolBar Button click events 
	/// </summary>
    public delegate void ButtonClickEventHandler(object sender, ButtonClickEventArgs e);

	/// <summary>
	///  Provides basic information about each button that was clicked.
	///  In particular, it gives the button type and the number of times the button
	///  has been clicked
	/// </summary>
	public class ButtonClickEventArgs : System.EventArgs 
	{
		private ViewToolBarButton buttonType;
		private int clickNumber;
		/// <summary>
		/// Kept only so the constructor can store it; no property exposes it, so handlers cannot
		/// reach the original event data.
		/// </summary>
		private System.EventArgs e;

		/// <param name="buttonType"> A ViewToolBarButton object </param>
		/// <param name="clickNumber"> Number of times this button has been pressed </param>
		/// <param name="e"> An EventArgs object. This object is not passed on (and remains unused) </param>
		public ButtonClickEventArgs(ViewToolBarButton buttonType, int clickNumber, System. EventArgs e)
		{
			this.buttonType = buttonType;
			this.clickNumber = clickNumber;
			this.e = e;
		}

		public ViewToolBarButton ButtonType
		{
			get
			{
				return buttonType;
			}
		}

		/// <summary>
		/// Passed through from the constructor unchecked, so a raiser must supply the count.
		/// </summary>
		public int ClickNumber
		{
			get
			{
				return clickNumber;
			}
		}
			

	}

}
