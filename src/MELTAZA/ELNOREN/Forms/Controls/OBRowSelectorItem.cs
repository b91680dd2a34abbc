using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// One choice in an OBRowSelector: a box with a picture and a display name, known by its Key
	/// and carrying the caller's AssociatedData (an assembly or an article). A greyed item is drawn
	/// faded; status icons sit in its corners; its tooltip is built from the header, any warning,
	/// the contents (and the list of contained items), and the notes. Changes show at once; callers
	/// also call ShowItem after a set of changes.
	/// </summary>
	public class OBRowSelectorItem
	{
		#region Nested types
		/// <summary>A status icon and the corner it is drawn in.</summary>
		internal class StatusIcon
		{
			public string Key;
			public Image Image;
			public ContentAlignment Alignment;
		}

		/// <summary>One contained item listed in the tooltip.</summary>
		internal class TooltipContentItem
		{
			public string ItemData;
			public string Contents;
			public string Notes;
		}
		#endregion

		#region Fields
		private readonly object key;
		private readonly Image image;
		private object associatedData;
		private string displayName;
		private string selectedDisplayName = "";
		private string verticalText = "";
		private string miscText = "";
		private bool greyed;
		private bool moreInfoRequired;
		private int sortIndex;
		private string tooltipWarning = "";
		private string tooltipContents = "";
		private string tooltipNotes = "";
		private string tooltipHeader = "";
		private string tooltipNotesHeader = "";
		private bool tooltipSelectFirstItemByDefault;
		private Color hoverHighlightColor = Color.Empty;
		private Color selectedBackColor = Color.Empty;
		private readonly List<StatusIcon> statusIcons = new List<StatusIcon>();
		private readonly List<TooltipContentItem> tooltipContentItems = new List<TooltipContentItem>();
		/// <summary>The row that shows the item; set when it is added.</summary>
		internal OBRowSelector Owner;
		/// <summary>The group the item belongs to; null for an item of the row itself.</summary>
		internal OBRowSelectorItemGroup Group;
		#endregion

		#region Construction
		internal OBRowSelectorItem(object key, string displayName, Image image, object associatedData)
		{
			this.key = key;
			this.displayName = displayName ?? "";
			this.image = image;
			this.associatedData = associatedData;
		}
		#endregion

		#region Properties
		/// <summary>The key the row finds the item by in SelectItem.</summary>
		public object Key
		{
			get { return key; }
		}

		/// <summary>The picture; null for none.</summary>
		internal Image Image
		{
			get { return image; }
		}

		/// <summary>The caller's data for the item: an OBAssembly or a PropertyValueCollection.</summary>
		public object AssociatedData
		{
			get { return associatedData; }
			set { associatedData = value; }
		}

		/// <summary>The short name under the picture.</summary>
		public string DisplayName
		{
			get { return displayName; }
			set { displayName = value ?? ""; Changed(true); }
		}

		/// <summary>The full name, shown instead of DisplayName while the item is selected and in the drop-down list.</summary>
		public string SelectedDisplayName
		{
			get { return selectedDisplayName; }
			set { selectedDisplayName = value ?? ""; Changed(false); }
		}

		/// <summary>Text written upwards along the left edge of the box, such as a trademark.</summary>
		public string VerticalText
		{
			get { return verticalText; }
			set { verticalText = value ?? ""; Changed(false); }
		}

		/// <summary>A second, smaller line under the name, such as the material.</summary>
		public string MiscText
		{
			get { return miscText; }
			set { miscText = value ?? ""; Changed(false); }
		}

		/// <summary>True to draw the item faded, as one that does not suit the build.</summary>
		public bool Greyed
		{
			get { return greyed; }
			set { greyed = value; Changed(false); }
		}

		/// <summary>
		/// True when choosing the item needs more information: a click raises the row's
		/// ItemMoreInfoSelected instead of ItemSelected.
		/// </summary>
		public bool MoreInfoRequired
		{
			get { return moreInfoRequired; }
			set { moreInfoRequired = value; }
		}

		/// <summary>The item's place in a sorted row, lowest first; the row's SortType orders items of equal index.</summary>
		public int SortIndex
		{
			get { return sortIndex; }
			set { sortIndex = value; }
		}

		/// <summary>Warning lines shown first in the tooltip, such as why the item is greyed.</summary>
		public string TooltipWarning
		{
			get { return tooltipWarning; }
			set { tooltipWarning = value ?? ""; Changed(false); }
		}

		/// <summary>The description in the tooltip.</summary>
		public string TooltipContents
		{
			get { return tooltipContents; }
			set { tooltipContents = value ?? ""; Changed(false); }
		}

		/// <summary>The notes at the end of the tooltip, under TooltipNotesHeader.</summary>
		public string TooltipNotes
		{
			get { return tooltipNotes; }
			set { tooltipNotes = value ?? ""; Changed(false); }
		}

		/// <summary>The tooltip's title.</summary>
		public string TooltipHeader
		{
			get { return tooltipHeader; }
			set { tooltipHeader = value ?? ""; Changed(false); }
		}

		/// <summary>The heading over the notes.</summary>
		public string TooltipNotesHeader
		{
			get { return tooltipNotesHeader; }
			set { tooltipNotesHeader = value ?? ""; Changed(false); }
		}

		/// <summary>
		/// True to show the first contained item's description and notes in the tooltip as the
		/// item's own, for an assembly whose contents carry the descriptions.
		/// </summary>
		public bool TooltipSelectFirstItemByDefault
		{
			get { return tooltipSelectFirstItemByDefault; }
			set { tooltipSelectFirstItemByDefault = value; Changed(false); }
		}

		/// <summary>The hover colour for this item; Color.Empty for the row's.</summary>
		public Color HoverHighlightColor
		{
			get { return hoverHighlightColor; }
			set { hoverHighlightColor = value; Changed(false); }
		}

		/// <summary>The selection colour for this item; Color.Empty for the row's.</summary>
		public Color SelectedBackColor
		{
			get { return selectedBackColor; }
			set { selectedBackColor = value; Changed(false); }
		}

		/// <summary>The status icons in the order added.</summary>
		internal List<StatusIcon> StatusIcons
		{
			get { return statusIcons; }
		}

		/// <summary>The name shown in full: SelectedDisplayName, or DisplayName where that is empty.</summary>
		internal string FullName
		{
			get { return selectedDisplayName.Length > 0 ? selectedDisplayName : displayName; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds a status icon under a key, replacing any icon with that key. A null image keeps the
		/// key but draws nothing.
		/// </summary>
		public void AddStatusIcon(string key, Image image, ContentAlignment alignment)
		{
			StatusIcon icon = FindStatusIcon(key);
			if (icon == null)
			{
				icon = new StatusIcon();
				icon.Key = key;
				statusIcons.Add(icon);
			}
			icon.Image = image;
			icon.Alignment = alignment;
			Changed(false);
		}

		/// <summary>Removes the status icon with the key, if there is one.</summary>
		public void RemoveStatusIcon(string key)
		{
			StatusIcon icon = FindStatusIcon(key);
			if (icon != null)
			{
				statusIcons.Remove(icon);
				Changed(false);
			}
		}

		/// <summary>Lists one contained item in the tooltip: its name, description and notes.</summary>
		public void TooltipAddContentItem(string itemData, string contents, string notes)
		{
			TooltipContentItem item = new TooltipContentItem();
			item.ItemData = itemData ?? "";
			item.Contents = contents ?? "";
			item.Notes = notes ?? "";
			tooltipContentItems.Add(item);
			Changed(false);
		}

		/// <summary>Empties the tooltip's list of contained items.</summary>
		public void TooltipClearContentItems()
		{
			tooltipContentItems.Clear();
			Changed(false);
		}

		/// <summary>Redraws the item in its row with its present state.</summary>
		public void ShowItem()
		{
			Changed(true);
		}

		/// <summary>
		/// The tooltip's text: the warning, the description, the contained items, then the notes
		/// under their heading, each part separated by a blank line.
		/// </summary>
		internal string GetTooltipText()
		{
			List<string> parts = new List<string>();
			string contents = tooltipContents;
			string notes = tooltipNotes;
			if (tooltipSelectFirstItemByDefault && tooltipContentItems.Count > 0)
			{
				if (contents.Length == 0)
				{
					contents = tooltipContentItems[0].Contents;
				}
				if (notes.Length == 0)
				{
					notes = tooltipContentItems[0].Notes;
				}
			}
			if (tooltipWarning.Length > 0)
			{
				parts.Add(tooltipWarning);
			}
			if (contents.Length > 0)
			{
				parts.Add(contents);
			}
			if (tooltipContentItems.Count > 0)
			{
				StringBuilder list = new StringBuilder();
				foreach (TooltipContentItem item in tooltipContentItems)
				{
					if (list.Length > 0)
					{
						list.Append(Environment.NewLine);
					}
					list.Append("- ").Append(item.ItemData);
				}
				parts.Add(list.ToString());
			}
			if (notes.Trim().Length > 0)
			{
				parts.Add(tooltipNotesHeader.Length > 0 ? tooltipNotesHeader + ":" + Environment.NewLine + notes.Trim() : notes.Trim());
			}
			return String.Join(Environment.NewLine + Environment.NewLine, parts.ToArray());
		}

		private StatusIcon FindStatusIcon(string key)
		{
			foreach (StatusIcon icon in statusIcons)
			{
				if (icon.Key == key)
				{
					return icon;
				}
			}
			return null;
		}

		/// <summary>Tells the row to draw the item again, and to lay the row out again if its size may have changed.</summary>
		private void Changed(bool sizeMayChange)
		{
			if (Owner != null)
			{
				Owner.ItemChanged(this, sizeMayChange);
			}
		}
		#endregion
	}
}
