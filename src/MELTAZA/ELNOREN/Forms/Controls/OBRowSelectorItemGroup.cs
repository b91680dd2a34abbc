using System;
using System.Collections.Generic;
using System.Drawing;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// An item that stands for a set of equivalent items, such as one article in several
	/// materials: the group is itself the first of them, and AddItem adds the others. The row
	/// shows the group in one box, which shows whichever of them is selected (the group itself
	/// otherwise); the arrow in the box's corner drops down the list of all of them.
	/// </summary>
	public class OBRowSelectorItemGroup : OBRowSelectorItem
	{
		#region Fields
		private readonly List<OBRowSelectorItem> items = new List<OBRowSelectorItem>();
		#endregion

		#region Construction
		internal OBRowSelectorItemGroup(object key, string displayName, Image image, object associatedData)
			: base(key, displayName, image, associatedData)
		{
		}
		#endregion

		#region Properties
		/// <summary>The equivalent items added to the group, not counting the group itself.</summary>
		internal List<OBRowSelectorItem> Items
		{
			get { return items; }
		}
		#endregion

		#region Methods
		/// <summary>Adds an equivalent item to the group and returns it.</summary>
		public OBRowSelectorItem AddItem(object key, string displayName, Image image, object associatedData)
		{
			OBRowSelectorItem item = new OBRowSelectorItem(key, displayName, image, associatedData);
			item.Owner = Owner;
			item.Group = this;
			items.Add(item);
			ShowItem();
			return item;
		}
		#endregion
	}
}
