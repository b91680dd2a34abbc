using System;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Editor2
{
	/// <summary>
	/// A menu item that an editor hands its host, tagged with the name of the host's menu it
	/// belongs under and the editor that owns it. A permanent item stays while other tabs are
	/// active; the others come and go with their editor's tab.
	/// </summary>
	/// <remarks>
	/// The namespace shares its last name with the class Editor2 (MELTAZA.ELNOREN.Editors): code in
	/// MELTAZA.ELNOREN or in a namespace below it other than Editors names that class
	/// Editors.Editor2, since the simple name there finds this namespace first.
	/// </remarks>
	public class TaggedMenuItem : MenuItem
	{
		#region Fields
		private string globalMenuName = String.Empty;
		private bool isPermanent;
		private string ownerName = String.Empty;
		#endregion

		public TaggedMenuItem()
		{
		}

		#region Properties
		/// <summary>
		/// The name of the host's menu the item is shown in or merged with.
		/// </summary>
		public string GlobalMenuName
		{
			get { return globalMenuName; }
			set { globalMenuName = value ?? String.Empty; }
		}

		/// <summary>
		/// True when the item stays in the host's menus whichever tab is active.
		/// </summary>
		public bool IsPermanent
		{
			get { return isPermanent; }
			set { isPermanent = value; }
		}

		/// <summary>
		/// The name of the editor that owns the item; empty for the editor that handed it over.
		/// </summary>
		public string OwnerName
		{
			get { return ownerName; }
			set { ownerName = value ?? String.Empty; }
		}
		#endregion
	}
}
