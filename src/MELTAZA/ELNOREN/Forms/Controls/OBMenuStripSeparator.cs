using System;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A separator among an editor's menu items, placed in the window's menus as an
	/// OBMenuStripItem is (GlobalMenuName, MergeIndex, OwnerName, IsPermanent, DirectlyAccessible).
	/// </summary>
	public class OBMenuStripSeparator : ToolStripSeparator
	{
		#region Fields
		private bool directlyAccessible = true;
		private string globalMenuName = String.Empty;
		private bool isPermanent;
		private string ownerName = String.Empty;
		#endregion

		#region Properties
		/// <summary>Whether the separator is shown in the window's menu without the editor's own menu.</summary>
		public bool DirectlyAccessible
		{
			get { return directlyAccessible; }
			set { directlyAccessible = value; }
		}

		/// <summary>The window menu the separator goes into; "" for the menu bar.</summary>
		public string GlobalMenuName
		{
			get { return globalMenuName; }
			set { globalMenuName = value ?? String.Empty; }
		}

		/// <summary>Whether the separator stays in the window's menu while its editor is inactive.</summary>
		public bool IsPermanent
		{
			get { return isPermanent; }
			set { isPermanent = value; }
		}

		/// <summary>The name of the editor the separator belongs to.</summary>
		public string OwnerName
		{
			get { return ownerName; }
			set { ownerName = value ?? String.Empty; }
		}
		#endregion
	}
}
