/*
 * Fills a selector row with one item per assembly in a list and keeps the target component's
 * selection in step with what is picked. Assemblies that share a value of the property named by
 * BaseKeyForEquivalents are grouped under the item of the first such assembly. A separator goes in
 * once the component's recommended count of items has been added. Each item gets an image from the
 * image cache, red highlighting when marked obsolete, the assembly as its associated data, and its
 * text. When IndividuallyShowAssemblyItems is on, the tooltip also lists the entries inside the
 * assembly. PopulateRow(list, selected) stores the selection first, so that InitRow can derive the
 * key the base class reselects after the row is rebuilt.
 */
using System;
using System.Collections;
using System.Drawing;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;

namespace MELTAZA.ELNOREN.Editors {
	public class AssemblyRowPopulator : RowPopulator {
		#region Variables
		private ArrayList queriedAssemblies;
		/// <summary>
		/// Set by the two-argument PopulateRow and read by InitRow to work out which item to
		/// reselect.
		/// </summary>
		private OBAssembly selectedAssembly;
		/// <summary>
		/// Name of the property whose value groups equivalent assemblies; the empty default turns
		/// grouping off.
		/// </summary>
		private string baseKeyForEquivalents;

		/// <summary>
		/// Off by default; when on, SetText also fills the tooltip's list of content items.
		/// </summary>
		private bool individuallyShowAssemblyItems;
		private bool separateFilteredItems;
		#endregion
		#region Constructors
		public AssemblyRowPopulator(OBRowSelector row, ComponentStatus targetComponent, OSImageCache imageCache) : base(row, targetComponent, imageCache) {
			baseKeyForEquivalents = "";
			
			individuallyShowAssemblyItems = false;
			separateFilteredItems = true;
		}
		public AssemblyRowPopulator(OBRowSelector row, ComponentStatus targetComponent, OSImageCache imageCache, string displayTextKey, string selectedDisplayTextKey, string imageComponentName, string imageCodeName) : base(row, targetComponent, imageCache, displayTextKey, selectedDisplayTextKey, imageComponentName, imageCodeName) {
			baseKeyForEquivalents = "";

			individuallyShowAssemblyItems = false;
			separateFilteredItems = true;
		}
		#endregion
		#region Methods
		/// <summary>
		/// Only when individual display is on does this adjust the tooltip. A single-entry assembly
		/// with a non-empty tooltipDescription shows that text and does not preselect the first
		/// entry. Assemblies with several entries, or one entry without a description, clear the
		/// text and preselect the first entry. A null or empty contents list clears the text and
		/// does not preselect.
		/// </summary>
		protected override void SetText(OBAssembly assembly, OBRowSelectorItem rowItem) {
			base.SetText (assembly, rowItem);
			
			if (individuallyShowAssemblyItems) {
				if (assembly != null && assembly.Contents != null && assembly.Contents.Count > 0) {
					if (assembly.Contents.Count == 1) {
						if (assembly.AssemblyProperties.propertyExists("tooltipDescription")
							&& !String.IsNullOrEmpty((string) assembly.AssemblyProperties["tooltipDescription"].getFirstValueOrDefault(""))) {

							rowItem.TooltipContents = (string) assembly.AssemblyProperties["tooltipDescription"].getFirstValueOrDefault("No information available");
							rowItem.TooltipSelectFirstItemByDefault = false;
						} else {
							rowItem.TooltipContents = "";
							rowItem.TooltipSelectFirstItemByDefault = true;
						}
					} else {
						rowItem.TooltipContents = "";
						rowItem.TooltipSelectFirstItemByDefault = true;
					}
				} else {
					rowItem.TooltipContents = "";
					rowItem.TooltipSelectFirstItemByDefault = false;
				}
			}

			if (individuallyShowAssemblyItems) {
				// The list is cleared before it is refilled, so repeated calls such as
				// RefreshItemsText do not duplicate entries.
				rowItem.TooltipClearContentItems();
				AddContentItems(assembly, rowItem);
			}
		}
		
		/// <summary>
		/// Walks the contents depth-first. Nested assemblies recurse into the same tooltip,
		/// property collections become entries, and other object types are ignored.
		/// </summary>
		private void AddContentItems(OBAssembly assembly, OBRowSelectorItem rowItem) {
			foreach (object contentItem in assembly.Contents) {
				if (contentItem is OBAssembly) {
					AddContentItems((OBAssembly) contentItem, rowItem);
				} else if (contentItem is PropertyValueCollection) {
					PropertyValueCollection tmpProperties = (PropertyValueCollection) contentItem;
					
					string tooltipContents = "";
					string tooltipNotes = "";
					string itemData = "";
					
					// Optional and placeholder entries are left out of the tooltip list.
					if (tmpProperties.propertyExists("isOptionalContent") && (bool) tmpProperties["isOptionalContent"].getFirstValueOrDefault(false)) {
						continue;
					}
					if (tmpProperties.propertyExists("isPlaceholder") && (bool) tmpProperties["isPlaceholder"].getFirstValueOrDefault(false)) {
						continue;
					}
						
					// The label prefers the umbrella article number, falls back to the article
					// number when that is empty, then appends the display name. For example,
					// articleNumber "A1" and displayName "Cap" give "A1 Cap"; displayName alone
					// gives "Cap".
					if (tmpProperties.propertyExists("umbrellaArticleNumber")) {
						itemData = (string) tmpProperties["umbrellaArticleNumber"].getFirstValueOrDefault("");
					}
					if (itemData == "" && tmpProperties.propertyExists("articleNumber")) {
						itemData = (string) tmpProperties["articleNumber"].getFirstValueOrDefault("");
					}
					if (tmpProperties.propertyExists("displayName")) {
						if (itemData.Length > 0) {
							itemData = itemData + " " + (string) tmpProperties["displayName"].getFirstValueOrDefault("");
						} else {
							itemData = (string) tmpProperties["displayName"].getFirstValueOrDefault("");
						}
					}
						
					if (tmpProperties.propertyExists("tooltipDescription")) {
						tooltipContents = (string) tmpProperties["tooltipDescription"].getFirstValueOrDefault("");
					} else {
						tooltipContents = RetrievingInformationText;
					}
					if (tmpProperties.propertyExists("tooltipNote")) {
						tooltipNotes = (string) tmpProperties["tooltipNote"].getFirstValueOrDefault("");
					}
					// Same LCodes suffix as the base SetText, appended after a blank line.
					if (tmpProperties.propertyExists("lcode")) {
						string lCodes = (string) tmpProperties["lcode"].getFirstValueOrDefault("");
						if (lCodes != "") {
							tooltipNotes += Environment.NewLine + Environment.NewLine + "LCodes: " + lCodes;
						}
					}
					rowItem.TooltipAddContentItem(itemData, tooltipContents, tooltipNotes);
				}
			}
		}
		
		/// <summary>
		/// The selection must be stored before the base PopulateRow runs, because that method calls
		/// InitRow, which reads it.
		/// </summary>
		public void PopulateRow(ArrayList assemblies, OBAssembly selectedAssembly) {
			SelectedAssembly = selectedAssembly;

			PopulateRow(assemblies);
		}
		/// <summary>
		/// The key is the assembly's "name" value, which is also the key AddItem gives each item,
		/// so ReselectItem can find it. A null selection leaves the key null, and the base falls
		/// back to the None or Other Manufacturer item.
		/// </summary>
		protected override void InitRow() {
			SelectedItemKey = null;
			if (SelectedAssembly != null) {
				SelectedItemKey = SelectedAssembly.AssemblyProperties["name"].getFirstValueOrDefault(null);
			}


			TargetRow.Clear();
		}

		/// <summary>
		/// The image comes from the cache only when ImageCodeName is set and the assembly has that
		/// property; otherwise ImageNoneAvailable is used.
		/// </summary>
		protected virtual OBRowSelectorItem AddItem(OBAssembly assembly, Hashtable baseItemsAdded) {
			OBRowSelectorItemGroup parentItem;
			OBRowSelectorItem retval;

			Image itemImage = null;
			if (ImageCodeName.Length > 0
				&& assembly.AssemblyProperties.propertyExists(ImageCodeName)) {
				
				itemImage = ImageCache.GetImage(ImageComponentName, 
					assembly.AssemblyProperties[ImageCodeName].firstValue.ToString(), DefaultImageTilt,
					ImageCodeName, "").ComponentRowImage;
			}
				
			// With grouping on, an assembly whose equivalence value was already registered goes
			// inside that earlier group instead of onto the row.
			if (BaseKeyForEquivalents.Length > 0
				&& assembly.AssemblyProperties.propertyExists(BaseKeyForEquivalents) 
				&& baseItemsAdded.ContainsKey(assembly.AssemblyProperties[BaseKeyForEquivalents].firstValue)) {
					
				parentItem = (OBRowSelectorItemGroup) baseItemsAdded[assembly.AssemblyProperties[BaseKeyForEquivalents].firstValue];
					
				if (itemImage != null) {
					retval = parentItem.AddItem(assembly.AssemblyProperties["name"].firstValue, "", itemImage, null);
				} else {
					retval = parentItem.AddItem(assembly.AssemblyProperties["name"].firstValue, "", ImageNoneAvailable, null);
				}
			} else {
				if (itemImage == null) {
					itemImage = ImageNoneAvailable;
				}
				// The first assembly with a given value becomes a group and is registered, so
				// later equivalents nest under it.
				if (BaseKeyForEquivalents.Length > 0) {
					retval  = TargetRow.AddItemGroup(assembly.AssemblyProperties["name"].firstValue, "", itemImage, null);
						
					baseItemsAdded.Add(assembly.AssemblyProperties[BaseKeyForEquivalents].firstValue, retval);
				} else {
					retval = TargetRow.AddItem(assembly.AssemblyProperties["name"].firstValue, "", itemImage, null);
				}
			}
				
			if (assembly.AssemblyProperties.propertyExists("obsolete") && (bool) assembly.AssemblyProperties["obsolete"].getFirstValueOrDefault(false)) {
				retval.HoverHighlightColor = Color.Red;
				retval.SelectedBackColor = Color.Red;
			}

			// ProcessSelectedRowItem and RefreshItemsText both read this back.
			retval.AssociatedData = assembly;

			return retval;
		}

		/// <summary>
		/// A new hashtable is made on each call, so groups never carry over between populations. A
		/// null list adds no items.
		/// </summary>
		protected override void PopulateItems(ArrayList assemblies) {
			QueriedAssemblies = assemblies;

			OBRowSelectorItem item;
			Hashtable baseItemsAdded = new Hashtable();
			
			int itemCount = 0;
			if (queriedAssemblies != null) {
				foreach (OBAssembly assembly in queriedAssemblies) {
					// The check runs before the increment. With RecommendedCount 3, the separator
					// lands before the fourth assembly; with 0, it lands before the first.
					if (itemCount == TargetComponent.RecommendedCount
						&& SeparateFilteredItems) {
                        
						TargetRow.AddSeparator();
					}
					itemCount++;

					item = AddItem(assembly, baseItemsAdded);

					// Text is set after AddItem because the item must already exist.
					SetText(assembly, item);
					
					item.ShowItem();
				}
			}
		}
		#endregion
		#region Properties
		public OBAssembly SelectedAssembly {
			get {
				return selectedAssembly;
			}
			set {
				selectedAssembly = value;
			}
		}
		public string BaseKeyForEquivalents {
			get {
				return baseKeyForEquivalents;
			}
			set {
				baseKeyForEquivalents = value;
			}
		}
		public ArrayList QueriedAssemblies {
			get {
				return queriedAssemblies;
			}
			set {
				queriedAssemblies = value;
			}
		}
		public bool SeparateFilteredItems {
			get {
				return separateFilteredItems;
			}
			set {
				separateFilteredItems = value;
			}
		}
		/// <summary>
		/// The base property always returns false and ignores writes; this override actually stores
		/// the value.
		/// </summary>
		public override bool IndividuallyShowAssemblyItems {
			get {
				return individuallyShowAssemblyItems;
			}
			set {
				individuallyShowAssemblyItems = value;
			}
		}
		#endregion

		#region Overrides
		/// <summary>
		/// The first block sets the flags by item identity. The second block re-derives
		/// ItemNoneSelected from the "explicitlyNone" key and sets CurrentAssembly from the item's
		/// associated data, so a null selection clears both.
		/// </summary>
		protected override void ProcessSelectedRowItem(OBRowSelector row, OBRowSelectorItem selectedItem) {
			base.ProcessSelectedRowItem(row, selectedItem);

			if (selectedItem == NoneItem) {
				TargetComponent.ItemNoneSelected = true;
				TargetComponent.ItemOtherManufacturerSelected = false;
			} else if (selectedItem == OtherManufacturerItem) {
				TargetComponent.ItemOtherManufacturerSelected = true;
				TargetComponent.ItemNoneSelected = false;
			} else {
				TargetComponent.ItemNoneSelected = false;
				TargetComponent.ItemOtherManufacturerSelected = false;
			}
            
			if (selectedItem != null) {
				if ((string) selectedItem.Key == "explicitlyNone") {
					TargetComponent.ItemNoneSelected = true;
					TargetComponent.CurrentAssembly = null;
				} else {
					TargetComponent.ItemNoneSelected = false;
					TargetComponent.CurrentAssembly = (OBAssembly) selectedItem.AssociatedData;
				}
			} else {
				TargetComponent.ItemNoneSelected = false;
				TargetComponent.CurrentAssembly = null;
			}

			// Events are suppressed during ReselectItem, so the programmatic reselection after a
			// repopulate is not reported as a new selection.
			if (!ReselectingItem) {
				OnRowItemSelected(new ItemSelectedEventArgs(selectedItem));
			}
		}
		#endregion
	}
}
