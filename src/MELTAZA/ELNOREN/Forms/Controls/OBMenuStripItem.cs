using System;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A menu item that an editor hands its host (Editor2.GetRequiredMenus) to show in the
	/// window's menus: GlobalMenuName names the window menu it goes into ("" for the menu bar
	/// itself), MergeIndex its place there, OwnerName the editor it belongs to. A permanent item
	/// stays while its editor is inactive; a directly accessible one is reachable from the menu
	/// without opening the editor's own menu.
	/// </summary>
	public class OBMenuStripItem : ToolStripMenuItem
	{
		#region Fields
		private bool directlyAccessible = true;
		private string globalMenuName = String.Empty;
		private bool isPermanent;
		private string ownerName = String.Empty;
		#endregion

		#region Properties
		/// <summary>Whether the item is reachable from the window's menu without the editor's own menu.</summary>
		public bool DirectlyAccessible
		{
			get { return directlyAccessible; }
			set { directlyAccessible = value; }
		}

		/// <summary>The window menu the item goes into; "" for the menu bar.</summary>
		public string GlobalMenuName
		{
			get { return globalMenuName; }
			set { globalMenuName = value ?? String.Empty; }
		}

		/// <summary>Whether the item stays in the window's menu while its editor is inactive.</summary>
		public bool IsPermanent
		{
			get { return isPermanent; }
			set { isPermanent = value; }
		}

		/// <summary>The name of the editor the item belongs to.</summary>
		public string OwnerName
		{
			get { return ownerName; }
			set { ownerName = value ?? String.Empty; }
		}
		#endregion
	}
}
