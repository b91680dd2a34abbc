using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// A section of an order.  Can be used to create a sub-order or just a set
	/// of options.  Note use of indent to indicate sub-sections.
	/// </summary>
	public class OrderSection : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The number of pixels to indent sub-items from the main order section.
		/// </summary>
		private const int INDENT_AMOUNT = 24;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// A list of all the order items in this section.  Can contain instances of 
		/// both OrderSection (creating a nested section) or OrderItem.
		/// </summary>
		private ArrayList items;

		/// <summary>
		/// An optional 'title' for the section, used to describe it.  If specified
		/// this will be used when the ToString is called, otherwise the ToString will
		/// be auto-generated based on contents.  
		/// </summary>
		private IOrderListable sectionHeading;

		/// <summary>
		/// Event raised when items are added to this section.
		/// </summary>
		public event OrderItemAddedEventHandler ItemAdded;

		/// <summary>
		/// Event raised when item are added to this section
		/// </summary>
		public event OrderSectionAddedEventHandler SectionAdded;

		/// <summary>
		/// Event raised when items are expanded
		/// </summary>
		public event EventHandler SectionExpanded;

		/// <summary>
		/// Event raised when items are collapsed
		/// </summary>
		public event EventHandler SectionCollapsed;

		/// <summary>
		/// Event raised when check box values change
		/// </summary>
		public event CheckedChangedEventHandler CheckedChanged;
		
		/// <summary>
		/// Whether items should be indented or not
		/// </summary>
		private bool indentItems;

		/// <summary>
		/// The amount to indent by
		/// </summary>
		private int indent;

		/// <summary>
		/// Whether this section is optional.  Allows the user to 'turn it off'
		/// </summary>
		private bool sectionOptional;

		private bool isAvailable;

		/// <summary>
		/// Whether or not to show the quantities of items
		/// </summary>
		private bool showQuantities = true;

		/// <summary>
		/// Whether or not to show the checkboxes of items
		/// </summary>
		private bool showCheckboxes = true;

		/// <summary>
		/// Whether to show empty sections or not
		/// </summary>
		private bool showEmptySections;

		/// <summary>
		/// Behaviour to use for this section
		/// </summary>
		private OrderSectionBehaviour orderSectionBehaviour;

		/// <summary>
		/// A behaviour class for describing the behaviour of sections
		/// </summary>
		public enum OrderSectionBehaviour
		{
			/// <summary>
			/// The header checkbox enables or disables the contents of the section
			/// </summary>
			HeaderEnablesSection = 0,

			/// <summary>
			/// The section header reflects the degree to which the contents of the section are checked
			/// </summary>
			HeaderReflectsSection = 1,

			/// <summary>
			/// The section header has an independent check value which only changes by the user checking it
			/// </summary>
			HeaderIndependentOfSection = 2
		}

		/// <summary>
		/// Whether to show current state or not
		/// </summary>
		private bool showState;

		/// <summary>
		/// Whether the section is being refreshed at the moment.
		/// </summary>
		private bool refreshingSection;

		/// <summary>
		/// Default constructor for the OrderSection
		/// </summary>
		public OrderSection()
		{
			InitializeComponent();

			items = new ArrayList();
			indentItems = false;
			indent = 0;
			sectionOptional = true;
			showEmptySections = true;
			orderSectionBehaviour = OrderSectionBehaviour.HeaderReflectsSection;
			refreshingSection = false;
		}
	

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// OrderSection
			// 
			this.Name = "OrderSection";
			this.Size = new System.Drawing.Size(328, 104);

		}

		/// <summary>
		/// Layout the header and return the height
		/// </summary>
		/// <returns>The actual height of the header</returns>
		private int LayoutHeader(int topPos)
		{
			int result = 0;
			if (sectionHeading != null)
			{				
				sectionHeading.Top = topPos;
				result = sectionHeading.Height; 
			}
			return result;
		}

		/// <summary>
		/// Fire an event when an item is added
		/// </summary>
		/// <param name="e">Event args containing info about added item</param>
		private void OnItemAdded(OrderItemAddedEventArgs e)
		{
			if (ItemAdded != null) ItemAdded(this, e);
		}

		/// <summary>
		/// Fire an event when a section is added
		/// </summary>
		/// <param name="e">Event args containing info about added section</param>
		private void OnSectionAdded(OrderSectionAddedEventArgs e)
		{
			if (SectionAdded != null) SectionAdded(this, e);
		}

		/// <summary>
		/// Recursively set all section values (e.g. when enabling/disabling section via header)
		/// </summary>
		/// <param name="checkedStatus">The new checked status for items</param>
		/// <param name="automaticallyChanged">Whether the value is being changed automatically</param>
		private void SetAllSectionValues(bool checkedStatus, bool automaticallyChanged)
		{
			// Set for the whole recursive walk so that item and header check events raised below
			// do not feed back into RefreshHeader or SetAllSectionValues.
			refreshingSection = true;

			if (items != null)
			{
				foreach (object o in items)
				{
					// Test to see if the item should be set to the specified
					// value.  Don't set any option items, only order items
					if ((o is IOrderListable) && 
						!(o is OrderItemOption))
					{
						IOrderListable item = (IOrderListable)o;

						// Indirect items can not be set via direct method
						// and must be calculated based on other values
						if (item.QuantityModifiable)
						{
							item.Checked = checkedStatus;
							if (!automaticallyChanged) item.IsModifiedByUser = true;
						}
					}
					else if (o is OrderSection)
					{
						OrderSection subSection = (OrderSection)o;
						// The sub-section header is set here and its contents by the recursive
						// call, because the sub-section's own header handler is blocked only in
						// that section, not here.
						if ((subSection.Header != null) && subSection.Header.QuantityModifiable)
						{
							subSection.Header.Checked = checkedStatus;
							if (!automaticallyChanged) subSection.Header.IsModifiedByUser = true;
						}

						subSection.SetAllSectionValues(checkedStatus, automaticallyChanged);
					}
				}
			}

			// Cleared unconditionally, so a call made while another refresh is running ends that
			// refresh's guard early too.
			refreshingSection = false;
		}		

		/// <summary>
		/// Set enabled status across whole section when header item check
		/// changes via OrderItem.CheckedChanged event.
		/// </summary>
		/// <param name="enabledStatus"></param>
		private void EnableSection(bool enabledStatus)
		{
			// Only direct children are touched; nested sections pass the value down through their
			// own IsAvailable setter.
			if (items != null)
			{
				foreach (object o in items)
				{
					if (o is IOrderListable)
					{
						IOrderListable item = (IOrderListable)o;
						item.IsAvailable = enabledStatus;
					}
					else if (o is OrderSection)
					{
						OrderSection subSection = (OrderSection)o;
						subSection.IsAvailable = enabledStatus;
					}
				}
			}
		}

		/// <summary>
		/// Set quantities that are dependent on parent quantities.
		/// Will not alter items which have already been modified by
		/// the user (e.g. typed in quantity).
		/// </summary>
		private void SetDependantQuantities() 
		{
			if ((Header != null) && (Header is OrderItemQuantity))
			{
				// Every dependent bound is parentQuantity times a per-parent rate; for example a
				// parent quantity of 3 with MinQuantityPerParent 2 and MaxQuantityPerParent 4
				// gives Minimum 6 and Maximum 12.
				int parentQuantity = ((OrderItemQuantity)Header).Quantity;
				OrderItemQuantity itemQuantity = null;

				foreach (object o in items)
				{
					// Get the underlying OrderItemQuantity object
					itemQuantity = null;
					if (o is OrderItemQuantity)
					{
						itemQuantity = (OrderItemQuantity)o;
					}
					else if (o is OrderSection)
					{
						// A sub-section's quantity is held by its header, so the header is the
						// item that follows this section's parent quantity.
						OrderSection subSection = (OrderSection)o;
						if ((subSection.Header != null) && (subSection.Header is OrderItemQuantity))
						{
							itemQuantity = (OrderItemQuantity)subSection.Header;
						}
					}

					// Set quantities on quantities which are dependent
					if (itemQuantity != null)
					{
						// Set minimums
						if (itemQuantity.MinQuantityPerParent > 0)
						{
							itemQuantity.Minimum = parentQuantity * itemQuantity.MinQuantityPerParent;
						}

						// Set maximums
						if (itemQuantity.MaxQuantityPerParent > 0)
						{
							itemQuantity.Maximum = parentQuantity * itemQuantity.MaxQuantityPerParent;
						}

						// Set default quantity.  Only relevant if this item has not been
						// modified yet
						if (itemQuantity.DefaultQuantityPerParent > 0 && !itemQuantity.IsModifiedByUser)
						{
							itemQuantity.Quantity = parentQuantity * itemQuantity.DefaultQuantityPerParent;
						}
					}
				}
			}
		}


		#region PrivateProperties

		/// <summary>
		/// Set header based on section status
		/// </summary>
		private void RefreshHeader()
		{
			refreshingSection = true;

			// Only the reflecting behaviour writes the header check; the other behaviours leave it
			// to the user or EnableSection.
			if ((Header != null) && ((OrderSectionBehaviour.HeaderReflectsSection == orderSectionBehaviour)))
			{
				// With no counted items AllChecked and AllUnchecked are both true, so an empty
				// section shows its header as checked.
				if (AllChecked)
				{
					Header.CheckState = CheckState.Checked;
				}
				else if (AllUnchecked)
				{
					Header.CheckState = CheckState.Unchecked;
				}
				else
				{
					Header.CheckState = CheckState.Indeterminate;
				}
			}

			// Dependent quantities are refreshed on every header refresh so newly added items pick
			// up the parent's quantity straight away.
			SetDependantQuantities();

			refreshingSection = false;
		}
		#endregion

		#region PublicProperties
		/// <summary>
		/// An optional 'title' for the section, used to describe it.  If specified
		/// this will be used when the ToString is called, otherwise the ToString will
		/// be auto-generated based on contents.
		/// </summary>
		public IOrderListable Header
		{
			set 
			{
				if (sectionHeading != null)
				{
					// The old heading's event handlers are not removed here, so a replaced heading
					// that is still alive can keep calling into this section.
					this.Controls.Remove((Control)sectionHeading);
				}
				sectionHeading = value;
				// The setter dereferences the value, so a null heading throws here; Header cannot
				// be cleared once set.
				sectionHeading.ShowState = ShowState;
				this.Controls.Add((Control)sectionHeading);
				OnItemAdded(new OrderItemAddedEventArgs(sectionHeading));

				// Handlers are attached after OnItemAdded, so listeners of ItemAdded cannot
				// trigger these handlers through the new heading before it is fully wired.
				sectionHeading.CheckedChanged += new CheckedChangedEventHandler(sectionHeading_CheckedChanged);
				sectionHeading.ItemExpanded += new EventHandler(sectionHeading_ItemExpanded);
				sectionHeading.ItemCollapsed += new EventHandler(sectionHeading_ItemCollapsed);
				if (sectionHeading is OrderItemQuantity)
				{
					((OrderItemQuantity)sectionHeading).QuantityChanged += new EventHandler(sectionHeading_QuantityChanged);
					((OrderItemQuantity)sectionHeading).ShowQuantity = ShowQuantities;					
				}

				if (sectionHeading is OrderItemCheck)
				{
					((OrderItemCheck)sectionHeading).ShowCheck = ShowCheckboxes;
				}

				if (sectionHeading is OrderHeader)
				{
					((OrderHeader)sectionHeading).ShowCheck = ShowCheckboxes;
				}
			}
			get
			{
				return sectionHeading;
			}
		}

		/// <summary>
		/// Whether or not to indent the section by default.  Default is false.
		/// </summary>
		public bool IndentItems
		{
			set
			{
				indentItems = value;
			}
			get
			{
				return indentItems;
			}
		}

		/// <summary>
		/// Get/set how far to indent the contents
		/// </summary>
		public int Indent
		{
			set
			{
				indent = value;
			}
			get
			{
				return indent;
			}
		}

		/// <summary>
		/// Whether or not this section is optional.  Default is true.
		/// </summary>
		public bool SectionOptional
		{
			set
			{
				sectionOptional = value;
			}
			get
			{
				return sectionOptional;
			}
		}

		/// <summary>
		/// Whether to show even empty sections.
		/// </summary>
		public bool ShowEmptySections
		{
			set
			{
				showEmptySections = value;
			}
			get
			{
				return showEmptySections;
			}
		}

		/// <summary>
		/// Whether to show the quantities associated with this item or not
		/// </summary>
		public bool ShowQuantities
		{
			set
			{
				// Applied recursively so every nested section and quantity item follows the
				// top-level setting.
				showQuantities = value;

				if (items != null)
				{					
					foreach (object o in items)
					{
						if (o is OrderSection)
						{
							((OrderSection)o).ShowQuantities = value;
						}
						else if (o is OrderItemQuantity)
						{
							((OrderItemQuantity)o).ShowQuantity = value;
						}
					}
				}
			}
			get
			{
				return showQuantities;
			}
		}

		/// <summary>
		/// Whether to show the checkboxes, so items can be choosen... 
		/// </summary>
		public bool ShowCheckboxes
		{
			set
			{
				showCheckboxes = value;

				if (items != null)
				{
					foreach (object o in items)
					{
						if (o is OrderSection)
						{
							((OrderSection)o).ShowCheckboxes = value;
						}
						else if (o is OrderItemCheck)
						{
							((OrderItemCheck)o).ShowCheck = value;
						}
					}
				}
			}
			get
			{
				return showCheckboxes;
			}
		}

		/// <summary>
		/// Get/set behaviour of section
		/// </summary>
		[DefaultValue(OrderSectionBehaviour.HeaderReflectsSection)]
		public OrderSectionBehaviour SectionBehaviour
		{
			get
			{
				return orderSectionBehaviour;
			}
			set
			{
				orderSectionBehaviour = value;
			}
		}

		/// <summary>
		/// Whether all items in this section (and all subsections) are checked
		/// </summary>
		public bool AllChecked
		{
			get
			{
				// Starts true, so a section with no items counts as all checked.
				bool result = true;
				foreach(object o in items)
				{
					if (o is IOrderListable)
					{
						// Ignore indirect items when assessing status
						if (((IOrderListable)o).QuantityModifiable)
						{
							result = result && ((IOrderListable)o).Checked;
						}
					}
					else if (o is OrderSection)
					{
						// Include the header of the sub-section
						if (((OrderSection)o).Header != null)
						{
							// A sub-section counts through its header check as well as its own
							// contents.
							result = result && ((OrderSection)o).Header.Checked;
						}

						// Assess sub-section status
						result &= ((OrderSection)o).AllChecked;
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Whether all items in this section (and all subsections) are unchecked
		/// </summary>
		public bool AllUnchecked
		{
			get
			{				
				bool result = true;
				foreach(object o in items)
				{
					// Unlike AllChecked, items whose quantity cannot be modified are counted here,
					// so a checked indirect item stops the section from reading as all unchecked.
					if (o is IOrderListable)
					{
						result = result && (!((IOrderListable)o).Checked);
					}
					else if (o is OrderSection)
					{
						// A sub-section with no header is judged only by its contents.
						result = result && (((OrderSection)o).Header == null || !((OrderSection)o).Header.Checked);
						result = result && (((OrderSection)o).AllUnchecked);
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Number of items directly contained in this section (they may contain
		/// subsections but those sections are only counted as one item).
		/// </summary>
		public int ItemCount
		{
			get
			{
				return items.Count;
			}
		}

		public bool ShowState
		{
			get
			{
				return showState;
			}
			set
			{
				showState = value;
			}
		}
		#endregion

		#region DerivedInterface

		/// <summary>
		/// Whether the section is available, passed on to the header and
		/// the section contents.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
				return isAvailable;
			}
			set
			{
				// A child is available only when this section is available and its heading, if
				// any, is checked, so unchecking a heading greys out everything under it.
				isAvailable = value;

				if (sectionHeading != null)
				{
					sectionHeading.IsAvailable = value;
				}

				if (items != null)
				{					
					foreach (object o in items)
					{
						if (o is OrderSection)
						{
							((OrderSection)o).IsAvailable = value && (sectionHeading == null || sectionHeading.Checked);
						}
						else if (o is IOrderListable)
						{
							((IOrderListable)o).IsAvailable = value && (sectionHeading == null || sectionHeading.Checked);
						}
					}
				}
			}
		}

		/// <summary>
		/// Add a new option item to the end of this sections item list.
		/// </summary>
		/// <param name="item">The item to add</param>
		public IOrderListable AddItem(OrderItemOption item)
		{
			return AddItem((IOrderListable)item);
		}

		/// <summary>
		/// Remove the specified item.  Item has to be within this section; this
		/// won't recurse into other sections.
		/// </summary>
		/// <param name="item">The list item to remove.</param>
		public void RemoveItem(IOrderListable item)
		{
			// Removing an item that is not in the list is a no-op for the list; the control is
			// removed from Controls either way.
			if (items.Contains(item))
			{
				items.Remove(item);
			}
			this.Controls.Remove((Control)item);
		}

		/// <summary>
		/// Remove the specified item.  Item has to be within this section; this won't
		/// recurse into other sections.
		/// </summary>
		/// <param name="section">The section to remove</param>
		public void RemoveItem(OrderSection section)
		{
			if (items.Contains(section))
			{
				items.Remove(section);
			}
			this.Controls.Remove(section);
		}

		/// <summary>
		/// Add a new item to the end of this sections item list.
		/// </summary>
		/// <param name="item">The item to add</param>
		public IOrderListable AddItem(IOrderListable item)
		{
			// Duplicates are not checked: adding the same item twice lists it twice and attaches
			// its handlers twice.
			items.Add(item);

			this.Controls.Add((Control)item);
			this.Invalidate();

			// Handlers are attached before RefreshHeader so later check changes of this item keep
			// the header in step.
			item.CheckedChanged += new CheckedChangedEventHandler(item_CheckedChanged);
			item.Invalidated += new InvalidateEventHandler(item_Invalidated);

			OnItemAdded(new OrderItemAddedEventArgs(item));

			item.ShowState = ShowState;

			if (item is OrderItemQuantity)
			{
				((OrderItemQuantity)item).ShowQuantity = ShowQuantities;
			}

			if (item is OrderItemCheck)
			{
				((OrderItemCheck)item).ShowCheck = ShowCheckboxes;
			}

			// Indent incorporated items by an additional amount
			if (indentItems)
			{
				// Items are indented one step past this section's own indent, e.g. a section at 24
				// indents its items to 48; otherwise they sit flush at 0.
				item.Indent = indent + INDENT_AMOUNT;
			}
			else
			{
				item.Indent = 0;
			}

			RefreshHeader();

			return item;
		}

		/// <summary>
		/// Add a new subsection to the end of this sections item list.		
		/// </summary>
		/// <param name="item">The item to add</param>
		public OrderSection AddItem(OrderSection item)
		{
			// A sub-section reports its header check changes through subSection_CheckedChanged;
			// its item invalidations are not forwarded to this section.
			items.Add(item);

			this.Controls.Add(item);
			this.Invalidate();
			
			item.CheckedChanged += new CheckedChangedEventHandler(subSection_CheckedChanged);

			OnSectionAdded(new OrderSectionAddedEventArgs(item));
			
			item.ShowState = ShowState;
			// Display settings are copied down on adding, so a sub-section built with other
			// settings takes this section's.
			item.ShowCheckboxes = ShowCheckboxes;
			item.ShowQuantities = ShowQuantities;
			
			// Indent incorporated items by an additional amount
			if (indentItems)
			{
				item.Indent = indent + INDENT_AMOUNT;
			}
			else
			{
				item.Indent = 0;
			}

			RefreshHeader();

			return item;
		}

		/// <summary>
		/// Get the minimum width of the order box
		/// </summary>
		/// <returns>The minimum width in pixels of the order box</returns>
		public int GetSectionWidth()
		{
			int width = 0;

			// Check if we should be visible
			if ((items != null && items.Count > 0) || showEmptySections)
			{
				if (sectionHeading != null)
				{
					width = sectionHeading.GetMinWidth();
				}

				if (items != null)
				{					
					foreach (object o in items)
					{						
						if (o is IOrderListable)
						{
							IOrderListable item = (IOrderListable)o;

							int minWidth = item.GetMinWidth();
							// The section is as wide as its widest header, item or sub-section,
							// e.g. minimum widths 120, 180 and 150 give 180.
							width = minWidth > width ? minWidth : width;
						}
						else if (o is OrderSection)
						{
							OrderSection itemSection = (OrderSection)o;
							
							int subWidth = itemSection.GetSectionWidth();
							width = subWidth > width ? subWidth : width;
						}			
					}
				}
			}

			return width;
		}

		/// <summary>
		/// Layout the items in the list in terms of width and top position.
		/// </summary>
		public void LayoutSection()
		{
			int width = GetSectionWidth();
			// LayoutSection(int) sets each child's width after laying it out; working out the
			// overall width first keeps every level at the same width.
			LayoutSection(width); // Must set width first otherwise heights may be wrong
			
		}

		/// <summary>
		/// Layout the section fixed at the width specified.
		/// </summary>
		public void LayoutSection(int width)
		{
			bool hideItems = false;			 
			bool checkStatus = true;

			int top = 0;
			
			// Lay-out items
			if ((items != null && items.Count > 0) || showEmptySections)
			{
				top += LayoutHeader(top);

				if (sectionHeading != null)
				{
					sectionHeading.Width = width;
					// A collapsed header hides everything below it and only the header's height is
					// counted.
					hideItems = !sectionHeading.Expanded;
					checkStatus = sectionHeading.Checked;				
				}

				if (items != null)
				{	

					foreach (object o in items)
					{						
						if (o is IOrderListable)
						{
							IOrderListable item = (IOrderListable)o;
							
							// A dummy item stays hidden and takes no space.
							if (hideItems || item is OrderItemDummy)
							{
								item.Visible = false;
							}
							else
							{
								// Hide incorporated items if the header is checked off too
								if (item.IsIncorporated)
								{
									item.Visible = checkStatus;
								}
								else
								{
									item.Visible = true;
								}

								// Each item lays itself out before its height is read, so top
								// moves by its current height.
								item.PerformLayout();

								item.Top = top;
								if (!item.IsIncorporated || checkStatus)
								{
									top += item.Height;
								}
								item.Width = width;
							}
						}
						else if (o is OrderSection)
						{
							OrderSection itemSection = (OrderSection)o;
							// Uses this section's ShowEmptySections, not the sub-section's, to
							// decide whether an empty sub-section is shown.
							if (itemSection.ItemCount > 0 || showEmptySections)
							{
								if (hideItems)
								{
									itemSection.Visible = false;
								}
								else
								{
									itemSection.LayoutSection(width);

									itemSection.Top = top;
									top += itemSection.Height;
									itemSection.Width = width;

									itemSection.Visible = true;
								}
							}
							else
							{
								itemSection.Visible = false;
							}
						}			
					}
				}
			}

			// The section's height is the sum of its visible header, items and sub-sections;
			// hidden children add nothing.
			Size = new Size(width, top);
		}

		/// <summary>
		/// Get a collection of all sections (including sub-sections) contained within this one
		/// </summary>
		/// <returns>All sections in this section and sub-sections</returns>
		public ArrayList GetAllSections()
		{
			ArrayList result = new ArrayList();
			// The list starts with this section, so a section without sub-sections returns a list
			// of one.
			result.Add(this);
			
			// Go through and look for nested OrderSections
			foreach(object o in items)
			{
				// Found an OrderSection - add it and its sub-sections
				if (o is OrderSection)
				{
					OrderSection section = (OrderSection)o;
					ArrayList subSections = section.GetAllSections();
					result.AddRange(subSections);
				}
			}

			return result;
		}

		/// <summary>
		/// Remove all the items from the order section.  This will remove them from
		/// the screen, but won't clear the actual section objects.
		/// </summary>
		public void ClearSectionContents()
		{
			// Event handlers attached in AddItem stay on the removed items.
			foreach (object item in items)
			{
				this.Controls.Remove((Control)item);
			}
			items.Clear();
		}

		/// <summary>
		/// Get all the order items (for the UI) as a flat list.
		/// 
		/// This function recursively goes through and collects all
		/// the items from the tree corresponding to the UI i.e. 
		/// any header items which are attached to the tree.
		/// </summary>
		/// <returns>A list of all OrderItems and their type for the UI</returns>
		public ArrayList GetAllOrderItemsForUI()
		{
			ArrayList result = new ArrayList();			

			// Add section header
			if (Header != null)
			{
				result.Add(Header);
			}

			// Recurse if this is a sub-section or an individual item
			foreach(object o in items)
			{
				// Found an OrderSection - check the associated
				// header data object
				if (o is OrderSection)
				{
					OrderSection section = (OrderSection)o;
					ArrayList subOrderItems = section.GetAllOrderItemsForUI();
					result.AddRange(subOrderItems);
				}
				// Found an item - check the associated data object				
				else if (o is IOrderListable)				
				{					
					result.Add(o);
				}				
			}

			return result;
		}


		/// <summary>
		/// Get all the order items as a flat list.
		/// 
		/// This function recursively goes through and collects all
		/// the items from the tree.  It handles both IOrderListable
		/// and OrderItem types e.g. for the current and proposed 
		/// the order section items.
		/// </summary>
		/// <returns>A list of all OrderItems and their type</returns>
		public ArrayList GetAllOrderItems()
		{
			ArrayList result = new ArrayList();			

			// Add section header when it has associated data
			if ((Header != null) && !(Header.AssociatedData == null))
			{
				result.Add(Header);
			}

			// Recurse if this is a sub-section or an individual item
			foreach(object o in items)
			{
				// Found an OrderSection - check the associated
				// header data object
				if (o is OrderSection)
				{
					OrderSection section = (OrderSection)o;
					ArrayList subOrderItems = section.GetAllOrderItems();
					result.AddRange(subOrderItems);
				}
				// Found an item - check the associated data object				
				else if (o is IOrderListable)				
				{					
					result.Add(o);
				}				
			}

			return result;
		}
		#endregion

		/// <summary>
		/// Got a heading update
		/// </summary>
		private void sectionHeading_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{
			// Header changes made by this section itself (RefreshHeader, SetAllSectionValues) set
			// refreshingSection first, so they are not pushed back down into the items; without
			// this guard a reflected header would re-check every item.
			if (!refreshingSection)
			{
				if (OrderSectionBehaviour.HeaderEnablesSection == orderSectionBehaviour)
				{
					EnableSection(e.CheckValue);
				}
				else if (OrderSectionBehaviour.HeaderReflectsSection == orderSectionBehaviour)
				{
					SetAllSectionValues(e.CheckValue, e.IsAutomaticallyModified);
				}
				// Runs under every behaviour, including HeaderIndependentOfSection, so
				// incorporated items follow the header check whatever the behaviour.
				UpdateIncorporatedItems(e.CheckValue);
			}
			// The event is raised even while refreshing, so owners still hear about header changes
			// this section made itself.
			OnCheckedChanged(new CheckedChangedEventArgs(e.CheckValue, e.IsAutomaticallyModified));
		}

		private void UpdateIncorporatedItems(bool setVisible)
		{
			// Set so the visibility changes below do not trigger header refreshes part way through
			// the walk.
			refreshingSection = true;

			if (items != null)
			{
				foreach (object o in items)
				{
					if (o is IOrderListable)
					{
						IOrderListable item = (IOrderListable)o;

						if (item.IsIncorporated)
						{
							item.Visible = setVisible;
						}
					}
					else if (o is OrderSection)
					{
						OrderSection section = (OrderSection)o;
						section.UpdateIncorporatedItems(setVisible);
					}
				}
			}
			// Cleared even when this call is nested inside another refresh, ending that guard
			// early as well.
			refreshingSection = false;
		}

		/// <summary>
		/// Fire an OrderItem CheckedChanged event on this object.  This will pass the notification
		/// up to any other sections and items extending from this section.
		/// </summary>
		/// <param name="e">Event arguments</param>
		private void OnCheckedChanged(CheckedChangedEventArgs e)
		{
			if (CheckedChanged != null) CheckedChanged(this, e);
		}

		/// <summary>
		/// Got an item changed value event - need to refresh header so 
		/// it reflects changes.
		/// </summary>
		private void item_CheckedChanged(object sender, CheckedChangedEventArgs e) 
		{
			// Skipped while the section is setting values itself, otherwise each item set by
			// SetAllSectionValues would trigger a header refresh part way through.
			if (!refreshingSection)
			{
				// Is this a multi-select?  If not, deselect all the other items
				if ((sender is OrderItemOption) && (e.CheckValue) && (items != null))
				{
					foreach (object o in items)
					{
						if ((o is OrderItemOption) && (o != sender))
						{
							((OrderItemOption)o).Checked = false;
						}
					}
				}

				if (OrderSectionBehaviour.HeaderReflectsSection == orderSectionBehaviour)
				{
					RefreshHeader();
				}

                if (Header != null)
                {
                    // Reports the header's state rather than the item's, so owners see the
                    // section-level result; a section with no header raises nothing here.
                    OnCheckedChanged(new CheckedChangedEventArgs(Header.Checked, e.IsAutomaticallyModified));
                }
			}
		}

		/// <summary>
		/// Pass on CheckChanged events from subsections
		/// </summary>
		private void subSection_CheckedChanged(object sender, CheckedChangedEventArgs e) 
		{
			if (!refreshingSection)
			{
				// Sub-section changes only refresh the header here; they are not passed on as this
				// section's own CheckedChanged.
				if (OrderSectionBehaviour.HeaderReflectsSection == orderSectionBehaviour)
				{
					RefreshHeader();
				}			
			}
		}

		/// <summary>
		/// Get expanded event from header - raise extra event to make
		/// sure the owner redraws.
		/// </summary>
		private void sectionHeading_ItemExpanded(object sender, EventArgs e)
		{
			if (SectionExpanded != null) SectionExpanded(this, e);
		}

		/// <summary>
		/// Get collapsed event from header - raise extra event to make
		/// sure the owner redraws.
		/// </summary>
		private void sectionHeading_ItemCollapsed(object sender, EventArgs e)
		{
			if (SectionCollapsed != null) SectionCollapsed(this, e);
		}

		/// <summary>
		/// Get update to header quantity - update dependant quantities.
		/// </summary>
		private void sectionHeading_QuantityChanged(object sender, EventArgs e)
		{
			SetDependantQuantities();
		}

		/// <summary>
		/// Refresh in the face of invalidated contents - handles where
		/// the header layout depends on the contents (e.g. quantity is
		/// greater than zero)
		/// </summary>
		private void item_Invalidated(object sender, InvalidateEventArgs e)
		{
			// Invalidating this section as well lets header layout that depends on item contents
			// be redrawn.
			this.Invalidate();
		}
	}

	/// <summary>
	/// Event args for an item added
	/// </summary>
	public class OrderItemAddedEventArgs
	{
		/// <summary>The item added</summary>
		private IOrderListable itemAdded;

		/// <summary>
		/// Create a new order item added event
		/// </summary>
		/// <param name="itemAdded">The item that was added</param>
		public OrderItemAddedEventArgs(IOrderListable itemAdded)
		{
			this.itemAdded = itemAdded;
		}

		/// <summary>
		/// Get the item added
		/// </summary>
		public IOrderListable ItemAdded
		{
			get
			{
				return itemAdded;
			}
		}
	}

	/// <summary>
	/// Event args for an item added
	/// </summary>
	public class OrderSectionAddedEventArgs
	{
		/// <summary>The item added</summary>
		private OrderSection sectionAdded;

		/// <summary>
		/// Create a new order section added event
		/// </summary>
		/// <param name="sectionAdded">The item that was added</param>
		public OrderSectionAddedEventArgs(OrderSection sectionAdded)
		{
			this.sectionAdded = sectionAdded;
		}

		/// <summary>
		/// Get the item added
		/// </summary>
		public OrderSection SectionAdded
		{
			get
			{
				return sectionAdded;
			}
		}
	}

	/// <summary>
	/// Event args for an item selected
	/// </summary>
	public class OrderItemSelectedEventArgs
	{
		/// <summary>
		/// The item selected
		/// </summary>
		private IOrderListable itemSelected;

		/// <summary>
		/// Create a new order item selected event
		/// </summary>
		/// <param name="itemSelected">The item that was selected</param>
		public OrderItemSelectedEventArgs(IOrderListable itemSelected)
		{
			this.itemSelected = itemSelected;
		}

		/// <summary>
		/// Get the item added
		/// </summary>
		public IOrderListable ItemSelected
		{
			get
			{
				return itemSelected;
			}
		}
	}
}
