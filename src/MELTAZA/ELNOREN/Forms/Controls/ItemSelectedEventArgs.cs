using System;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Handles OBRowSelector.ItemSelected and ItemMoreInfoSelected.
	/// </summary>
	public delegate void ItemSelectedEventHandler(object sender, ItemSelectedEventArgs e);

	/// <summary>
	/// Names the item of an OBRowSelector that was selected. A handler of ItemMoreInfoSelected may
	/// replace SelectedItem with the item it finally selected; the row's other listeners then see
	/// that item.
	/// </summary>
	public class ItemSelectedEventArgs : EventArgs
	{
		#region Fields
		private OBRowSelectorItem selectedItem;
		#endregion

		#region Construction
		public ItemSelectedEventArgs(OBRowSelectorItem selectedItem)
		{
			this.selectedItem = selectedItem;
		}
		#endregion

		#region Properties
		/// <summary>The selected item; null when the selection was cleared.</summary>
		public OBRowSelectorItem SelectedItem
		{
			get { return selectedItem; }
			set { selectedItem = value; }
		}
		#endregion
	}
}
