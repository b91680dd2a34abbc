/*
 * Binds a selector row to a component status and re-exposes the row's selection, more-info and
 * active-state events as its own. The constructor subscribes to those three row events.
 * PopulateRow is the fixed sequence: copy the component's active state onto the row with the
 * active-changed handler muted, then run InitRow, the subclass's PopulateItems, the standard None
 * and Other Manufacturer items, and ReselectItem, all inside SuspendLayout and ResumeLayout.
 * SetText turns a property collection into display name, selected display name, side icon,
 * vertical text and tooltip fields. RefreshItemsText reapplies that to every item. What a
 * selection means is left to subclasses through ProcessSelectedRowItem.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;

namespace MELTAZA.ELNOREN.Editors {
	public abstract class RowPopulator {
		#region Variables
		private OBRowSelector targetRow;
		private string imageCodeName;
		private string imageComponentName;
		private string displayTextKey;
		private string selectedDisplayTextKey;

		/// <summary>
		/// Default labels; the None and Other Manufacturer labels are read when
		/// PopulateStandardItems creates those items.
		/// </summary>
		private string noneText = "None";
		private string otherManufacturerText = "Other Manufacturer";
		private string discontinuedText = "Discontinued";
		private string retrievingInformationText = "Retrieving component information.  Please try again in a few seconds...";

		private bool showArticleNumberForSelectedItems;
		
		private int defaultImageTilt;

		private OSImageCache imageCache;
		private Image imageNoneAvailable;

		/// <summary>
		/// Key that ReselectItem selects after repopulating; when null, the None or Other
		/// Manufacturer flags decide instead.
		/// </summary>
		private object selectedItemKey;
		/// <summary>
		/// True while ReselectItem is selecting programmatically; subclasses read it to avoid
		/// raising selection events.
		/// </summary>
		private bool reselectingItem;

		private ComponentStatus targetComponent;

		private bool allowOtherManufacturer;

		/// <summary>
		/// Guard that stops targetRow_RowActiveChanged from echoing a state copied from the
		/// component back into it.
		/// </summary>
		private bool changingRowActiveStatus;

		/// <summary>
		/// Both are created by PopulateStandardItems and compared by identity in subclass selection
		/// handling.
		/// </summary>
		private OBRowSelectorTextItem noneItem;
		private OBRowSelectorTextItem otherManufacturerItem;
		
		private bool showSideIcons;
		private Image leftIcon;
		private Image rightIcon;
		#endregion
		#region Events
		public event ItemSelectedEventHandler RowItemSelected;
		public event ItemSelectedEventHandler ItemMoreInfoSelected;
		public event EventHandler CheckedChanged;
		#endregion
		#region Constructors
		/// <summary>
		/// The row must be non-null, since it is dereferenced here.
		/// </summary>
		public RowPopulator(OBRowSelector row, ComponentStatus targetComponent, OSImageCache imageCache) {
			targetRow = row;
			this.imageCache = imageCache;
			
			this.targetComponent = targetComponent;
			
			allowOtherManufacturer = false;
			ShowArticleNumberForSelectedItems = true;

			reselectingItem = false;
			
			NoneAvailableText = "None Available";

			if (TargetComponent != null) {
				TargetRow.RowActive = TargetComponent.IsActive;
			}
            
			// Handlers are attached only here. Assigning TargetRow later only replaces the
			// reference, and the handlers stay on the original row.
			TargetRow.ItemSelected += new ItemSelectedEventHandler(targetRow_ItemSelected);
			TargetRow.ItemMoreInfoSelected += new ItemSelectedEventHandler(targetRow_ItemMoreInfoSelected);
			TargetRow.RowActiveChanged += new EventHandler(targetRow_RowActiveChanged);
		}
		/// <summary>
		/// Chains to the first constructor so the event wiring happens before the keys are stored.
		/// </summary>
		public RowPopulator(OBRowSelector row, ComponentStatus targetComponent, OSImageCache imageCache, string displayTextKey, string selectedDisplayTextKey, string imageComponentName, string imageCodeName) : this(row, targetComponent, imageCache) {
			this.displayTextKey = displayTextKey;
			this.selectedDisplayTextKey = selectedDisplayTextKey;
			this.imageComponentName = imageComponentName;
			this.imageCodeName = imageCodeName;
		}
		#endregion
		#region Methods
		public virtual void PopulateRow(ArrayList items) {
			TargetRow.SuspendLayout();
            
			// The flag is raised around the copy so the row's active-changed event does not write
			// the value back or raise CheckedChanged.
			changingRowActiveStatus = true;
			if (TargetComponent != null) {
				TargetRow.RowActive = TargetComponent.IsActive;
			}
			changingRowActiveStatus = false;
			
			InitRow();
			PopulateItems(items);
			// Standard items are added after the subclass items, so they appear last, behind a
			// separator.
			PopulateStandardItems();

			// Reselection must come after every item exists, including None and Other
			// Manufacturer, or SelectItem could not find them.
			ReselectItem();

			TargetRow.ResumeLayout();
		}

		protected virtual void InitRow() {
			TargetRow.Clear();
		}
		protected abstract void PopulateItems(ArrayList items);

		/// <summary>
		/// A stored key wins, then the None flag, then the Other Manufacturer flag. The previous
		/// reselecting value is restored rather than reset to false, so a nested call does not
		/// clear an outer one's state.
		/// </summary>
		protected virtual void ReselectItem() {
			if (selectedItemKey != null) {
				bool tmpReselectingItem = reselectingItem;

				reselectingItem = true;

				TargetRow.SelectItem(selectedItemKey);

				reselectingItem = tmpReselectingItem;
			} else {
				if (TargetComponent.ItemNoneSelected && NoneItem != null) {
					bool tmpReselectingItem = reselectingItem;

					reselectingItem = true;

					TargetRow.SelectItem(NoneItem.Key);

					reselectingItem = tmpReselectingItem;
				} else if (TargetComponent.ItemOtherManufacturerSelected && otherManufacturerItem != null) {
					bool tmpReselectingItem = reselectingItem;

					reselectingItem = true;

					TargetRow.SelectItem(otherManufacturerItem.Key);

					reselectingItem = tmpReselectingItem;
				}
			}
		}
		
		/// <summary>
		/// The separator is added only when at least one standard item follows it.
		/// </summary>
		protected virtual void PopulateStandardItems() {
			if (TargetComponent.AllowNone || AllowOtherManufacturer) {
				TargetRow.AddSeparator();

				if (TargetComponent.AllowNone) {
                    noneItem = TargetRow.AddTextItem("explicitlyNone", NoneText, NoneText);
				}
				if (AllowOtherManufacturer) {
					otherManufacturerItem = TargetRow.AddTextItem("otherManufacturer", otherManufacturerText, otherManufacturerText);
					// Doubles whatever minimum width the row gave the item.
					otherManufacturerItem.MinWidth = otherManufacturerItem.MinWidth * 2;
				}
			}
		}

		protected virtual void SetText(OBAssembly assembly, OBRowSelectorItem rowItem) {
			SetText(assembly.AssemblyProperties, rowItem);
		}
		/// <summary>
		/// Works out the visible texts, side icon and tooltip for one item from its property
		/// collection.
		/// </summary>
		protected virtual void SetText(PropertyValueCollection properties, OBRowSelectorItem rowItem) {
			string concatenatedLabel = "";

			if (DisplayTextKey.Length > 0) {
				rowItem.DisplayName = properties[displayTextKey].firstValue.ToString();

			}

			// A side property containing both "l" and "r" counts as neither. When no matching icon
			// is set, any earlier side icon is removed.
			if (ShowSideIcons) {
				Side side = Side.None;
				if (properties != null && properties.propertyExists("side")) {
					if (properties["side"].ContainsValue("l") && properties["side"].ContainsValue("r")) {
						side = Side.None;
					} else {
						if (properties["side"].ContainsValue("l")) {
							side = Side.Left;
						} else if (properties["side"].ContainsValue("r")) {
							side = Side.Right;
						}
					}
				}

				if (side == Side.Left && LeftIcon != null) {
					rowItem.AddStatusIcon("side", LeftIcon, ContentAlignment.BottomRight);
				} else if (side == Side.Right && RightIcon != null) {
					rowItem.AddStatusIcon("side", RightIcon, ContentAlignment.BottomRight);
				} else {
					rowItem.RemoveStatusIcon("side");
				}
			}
            
			// With article numbers shown, DisplayTextKey "A1" and SelectedDisplayTextKey "Cap"
			// give "A1 Cap", and an obsolete item gives "DISCONTINUED: A1 Cap". When names are
			// already concatenated, the selected-key value is used on its own.
			if (SelectedDisplayTextKey.Length > 0) {
				bool displayNamesAreConcatenated = properties.propertyExists("displayNamesAreConcatenated")
					&& (bool) properties["displayNamesAreConcatenated"].getFirstValueOrDefault(false);
				
				if (ShowArticleNumberForSelectedItems && DisplayTextKey.Length > 0) {
					string tmpDisplayName;
					if (displayNamesAreConcatenated) {
						tmpDisplayName = properties[SelectedDisplayTextKey].firstValue.ToString();
					} else {
						tmpDisplayName = properties[DisplayTextKey].firstValue.ToString() + " " + properties[SelectedDisplayTextKey].firstValue.ToString();
					}

					if (properties.propertyExists("obsolete") && (bool) properties["obsolete"].getFirstValueOrDefault(false)) {
						tmpDisplayName = discontinuedText.ToUpper() + ": " + tmpDisplayName;
					}
					rowItem.SelectedDisplayName = tmpDisplayName;
					
					// With individual display on and concatenated names, the tooltip header is
					// left empty; in every other case it repeats the selected name.
					if (IndividuallyShowAssemblyItems) {
						if (displayNamesAreConcatenated) {
							concatenatedLabel = "";
						} else {
							concatenatedLabel = tmpDisplayName;
						}
					} else {
						concatenatedLabel = tmpDisplayName;
					}
				} else {
					string tmpDisplayName = properties[SelectedDisplayTextKey].firstValue.ToString();

					if (properties.propertyExists("obsolete") && (bool) properties["obsolete"].getFirstValueOrDefault(false)) {
						tmpDisplayName = discontinuedText.ToUpper() + ": " + tmpDisplayName;
					}

					rowItem.SelectedDisplayName = tmpDisplayName;
					concatenatedLabel = tmpDisplayName;
				}
			}

			if (properties.propertyExists("trademarkName")) {
				rowItem.VerticalText = (string) properties["trademarkName"].getFirstValueOrDefault("");
			} else {
				rowItem.VerticalText = "";
			}

			if (properties.propertyExists("tooltipDescription")) {
				rowItem.TooltipContents = (string) properties["tooltipDescription"].getFirstValueOrDefault("");
			} else {
				// Properties without a description show the retrieving-information text in its
				// place.
				rowItem.TooltipContents = RetrievingInformationText;
			}
			
			if (properties.propertyExists("tooltipNote")) {
				rowItem.TooltipNotes = (string) properties["tooltipNote"].getFirstValueOrDefault("");
			} else {
				rowItem.TooltipNotes = "";
			}
			
			if (properties.propertyExists("lcode")) {
				string lCodes = (string) properties["lcode"].getFirstValueOrDefault("");
				if (lCodes != "") {
					// Any LCodes are appended to the notes after a blank line, whether or not a
					// tooltipNote exists.
					rowItem.TooltipNotes += Environment.NewLine + Environment.NewLine + "LCodes: " + lCodes;
				}
			}

			rowItem.TooltipHeader = concatenatedLabel;
			rowItem.TooltipNotesHeader = "Notes";
		}
		
		/// <summary>
		/// Only items whose associated data is an assembly or a property collection are refreshed;
		/// the others keep their text.
		/// </summary>
		public virtual void RefreshItemsText() {
			foreach (OBRowSelectorItem item in TargetRow) {
				if (item.AssociatedData != null) {
					if (item.AssociatedData is OBAssembly) {
						SetText((OBAssembly) item.AssociatedData, item);
					} else if (item.AssociatedData is PropertyValueCollection) {
						SetText((PropertyValueCollection) item.AssociatedData, item);
					}
				}
			}
		}
		#endregion
		#region Properties
		public OBRowSelector TargetRow {
			get {
				return targetRow;
			}
			set {
				targetRow = value;
			}
		}
		/// <summary>
		/// The base class never shows items individually, and writes are ignored; subclasses
		/// override this to make it settable.
		/// </summary>
		public virtual bool IndividuallyShowAssemblyItems {
			get {
				return false;
			}
			set {
			}
		}		
		public string ImageCodeName {
			get {
				return imageCodeName;
			}
			set {
				imageCodeName = value;
			}
		}
		
		public bool AllowOtherManufacturer {
			get {
				return allowOtherManufacturer;
			}
			set {
				allowOtherManufacturer = value;
			}
		}

		public string ImageComponentName {
			get {
				return imageComponentName;
			}
			set {
				imageComponentName = value;
			}
		}
		public string NoneText {
			get {
				return noneText;
			}
			set {
				noneText = value;
			}
		}
		public string RetrievingInformationText {
			get {
				return retrievingInformationText;
			}
			set {
				retrievingInformationText = value;
			}
		}
		/// <summary>
		/// Stored on the row itself rather than in this object.
		/// </summary>
		public string NoneAvailableText {
			get {
				return TargetRow.NoneAvailableText;
			}
			set {
				TargetRow.NoneAvailableText = value;
			}
		}
		public string OtherManufacturerText {
			get {
				return otherManufacturerText;
			}
			set {
				otherManufacturerText = value;
			}
		}
		public string DiscontinuedText {
			get {
				return discontinuedText;
			}
			set {
				discontinuedText = value;
			}
		}
		public string DisplayTextKey {
			get {
				return displayTextKey;
			}
			set {
				displayTextKey = value;
			}
		}
		public string SelectedDisplayTextKey {
			get {
				return selectedDisplayTextKey;
			}
			set {
				selectedDisplayTextKey = value;
			}
		}
		public bool ShowArticleNumberForSelectedItems {
			get {
				return showArticleNumberForSelectedItems;
			}
			set {
				showArticleNumberForSelectedItems = value;
			}
		}
		public int DefaultImageTilt {
			get {
				return defaultImageTilt;
			}
			set {
				defaultImageTilt = value;
			}
		}
		public Image ImageNoneAvailable {
			get {
				return imageNoneAvailable;
			}
			set {
				imageNoneAvailable = value;
			}
		}
		protected object SelectedItemKey {
			get {
				return selectedItemKey;
			}
			set {
				selectedItemKey = value;
			}
		}
		protected OBRowSelectorTextItem NoneItem {
			get {
				return noneItem;
			}
			set {
				noneItem = value;
			}
		}
		protected OBRowSelectorTextItem OtherManufacturerItem {
			get {
				return otherManufacturerItem;
			}
			set {
				otherManufacturerItem = value;
			}
		}
		public bool ReselectingItem {
			get {
				return reselectingItem;
			}
			set {
				reselectingItem = value;
			}
		}
		public OSImageCache ImageCache {
			get {
				return imageCache;
			}
			set {
				imageCache = value;
			}
		}
		public ComponentStatus TargetComponent {
			get {
				return targetComponent;
			}
			set {
				targetComponent = value;
			}
		}
		public Image LeftIcon {
			get {
				return leftIcon;
			}
			set {
				leftIcon = value;
			}
		}
		public Image RightIcon {
			get {
				return rightIcon;
			}
			set {
				rightIcon = value;
			}
		}
		public bool ShowSideIcons {
			get {
				return showSideIcons;
			}
			set {
				showSideIcons = value;
			}
		}
		#endregion
		#region EventHandlers
		/// <summary>
		/// Selection meaning is delegated to ProcessSelectedRowItem, which is empty here.
		/// </summary>
		protected virtual void targetRow_ItemSelected(object sender, ItemSelectedEventArgs e) {
			ProcessSelectedRowItem((OBRowSelector) sender,
				e.SelectedItem);
		}
		/// <summary>
		/// The more-info event is raised before the item is processed as a selection.
		/// </summary>
		protected virtual void targetRow_ItemMoreInfoSelected(object sender, ItemSelectedEventArgs e) {
			OnItemMoreInfoSelected(e);
			ProcessSelectedRowItem((OBRowSelector) sender,
				e.SelectedItem);
		}
		/// <summary>
		/// Only changes made on the row itself reach the component and CheckedChanged; copies made
		/// during PopulateRow are filtered out by the guard.
		/// </summary>
		protected virtual void targetRow_RowActiveChanged(object sender, EventArgs e) {
			if (!changingRowActiveStatus) {
				if (TargetComponent != null) {
					TargetComponent.IsActive = TargetRow.RowActive;
				}

				OnCheckedChanged();
			}
		}
		#endregion
		#region EventRaisors
		protected virtual void ProcessSelectedRowItem(OBRowSelector row, OBRowSelectorItem selectedItem) {
		}
		protected virtual void OnItemMoreInfoSelected(ItemSelectedEventArgs e) {
			if (ItemMoreInfoSelected != null) {
				ItemMoreInfoSelected(this, e);
			}
		}
		protected virtual void OnRowItemSelected(ItemSelectedEventArgs e) {
			if (RowItemSelected != null) {
				RowItemSelected(this, e);
			}
		}

		protected virtual void OnCheckedChanged() {
			if (CheckedChanged != null) {
				CheckedChanged(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
