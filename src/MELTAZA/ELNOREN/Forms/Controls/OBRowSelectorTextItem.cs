using System;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// An item with text and no picture, such as "None" or "Other manufacturer". Its box is
	/// MinWidth wide; the text wraps inside it.
	/// </summary>
	public class OBRowSelectorTextItem : OBRowSelectorItem
	{
		#region Fields
		private int minWidth;
		#endregion

		#region Construction
		internal OBRowSelectorTextItem(object key, string displayName, string selectedDisplayName, int minWidth)
			: base(key, displayName, null, null)
		{
			SelectedDisplayName = selectedDisplayName;
			this.minWidth = minWidth;
		}
		#endregion

		#region Properties
		/// <summary>The width of the item's box, in pixels.</summary>
		public int MinWidth
		{
			get { return minWidth; }
			set
			{
				minWidth = Math.Max(0, value);
				ShowItem();
			}
		}
		#endregion
	}
}
