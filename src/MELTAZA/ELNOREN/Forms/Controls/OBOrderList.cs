using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// The scrolling host of an order list: it stacks its OrderSections one below the other at
	/// one width, keeps one item selected across all of them and hands its display settings
	/// (check boxes, quantities, state) down to every section. Enumerating it gives every
	/// order item of every section, headers with data included, in list order.
	/// </summary>
	public class OBOrderList : UserControl, IEnumerable
	{
		#region Fields
		private List<OrderSection> sections = new List<OrderSection>();
		private HashSet<IOrderListable> wiredItems = new HashSet<IOrderListable>();
		private HashSet<OrderSection> wiredSections = new HashSet<OrderSection>();
		private IOrderListable selectedItem;
		private bool showCheckboxes = true;
		private bool showQuantities = true;
		private bool showState;
		private bool showEmptySections = true;
		private bool layingOut;
		#endregion

		#region Events
		/// <summary>Raised when the user selects an item of any section.</summary>
		public event OrderItemSelectedEventHandler ItemSelected;
		#endregion

		#region Constructor
		public OBOrderList()
		{
			this.AutoScroll = true;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The selected item. Setting it marks that item selected and every other one not.
		/// </summary>
		public IOrderListable SelectedItem
		{
			get { return selectedItem; }
			set
			{
				selectedItem = value;
				foreach (object o in GetAllOrderItemsForUI())
				{
					IOrderListable item = (IOrderListable)o;
					if (item.IsSelected != (item == value))
						item.IsSelected = (item == value);
				}
			}
		}

		public bool ShowCheckboxes
		{
			get { return showCheckboxes; }
			set
			{
				showCheckboxes = value;
				foreach (OrderSection section in sections)
					section.ShowCheckboxes = value;
				LayoutList();
			}
		}

		public bool ShowQuantities
		{
			get { return showQuantities; }
			set
			{
				showQuantities = value;
				foreach (OrderSection section in sections)
					section.ShowQuantities = value;
				LayoutList();
			}
		}

		/// <summary>
		/// Whether the items mark values that differ from their defaults.
		/// </summary>
		public bool ShowState
		{
			get { return showState; }
			set
			{
				showState = value;
				foreach (object o in GetAllOrderItemsForUI())
					((IOrderListable)o).ShowState = value;
				foreach (OrderSection section in sections)
					foreach (OrderSection sub in section.GetAllSections())
						sub.ShowState = value;
				Invalidate(true);
			}
		}

		public bool ShowEmptySections
		{
			get { return showEmptySections; }
			set
			{
				showEmptySections = value;
				foreach (OrderSection section in sections)
					section.ShowEmptySections = value;
				LayoutList();
			}
		}
		#endregion

		#region Sections
		/// <summary>
		/// Adds a section below the others; it takes the list's display settings.
		/// </summary>
		public void AddItem(OrderSection section)
		{
			sections.Add(section);
			section.ShowCheckboxes = showCheckboxes;
			section.ShowQuantities = showQuantities;
			section.ShowState = showState;
			section.ShowEmptySections = showEmptySections;
			WireSection(section);
			this.Controls.Add(section);
			LayoutList();
		}

		/// <summary>
		/// Removes every section and the selection.
		/// </summary>
		public void Clear()
		{
			foreach (OrderSection section in sections)
				this.Controls.Remove(section);
			sections.Clear();
			selectedItem = null;
			LayoutList();
		}

		/// <summary>
		/// Every order item of every section as a flat list, headers that carry data included.
		/// </summary>
		public ArrayList GetAllOrderItems()
		{
			ArrayList result = new ArrayList();
			foreach (OrderSection section in sections)
				result.AddRange(section.GetAllOrderItems());
			return result;
		}

		/// <summary>
		/// The section, at any depth, whose header is the item given; null when none is.
		/// </summary>
		public OrderSection GetSectionForHeader(IOrderListable header)
		{
			foreach (OrderSection section in sections)
				foreach (OrderSection sub in section.GetAllSections())
					if (sub.Header == header)
						return sub;
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return GetAllOrderItems().GetEnumerator();
		}

		private ArrayList GetAllOrderItemsForUI()
		{
			ArrayList result = new ArrayList();
			foreach (OrderSection section in sections)
				result.AddRange(section.GetAllOrderItemsForUI());
			return result;
		}
		#endregion

		#region Layout
		/// <summary>
		/// Lays each section out at the widest section's width (at least the list's client width)
		/// and stacks them from the top.
		/// </summary>
		private void LayoutList()
		{
			if (layingOut)
				return;
			layingOut = true;
			try
			{
				int width = ClientSize.Width;
				foreach (OrderSection section in sections)
					width = Math.Max(width, section.GetSectionWidth());

				int top = AutoScrollPosition.Y;
				foreach (OrderSection section in sections)
				{
					if (section.ItemCount > 0 || showEmptySections)
					{
						section.LayoutSection(width);
						section.Left = AutoScrollPosition.X;
						section.Top = top;
						section.Visible = true;
						top += section.Height;
					}
					else
					{
						section.Visible = false;
					}
				}
			}
			finally
			{
				layingOut = false;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutList();
		}

		public override void Refresh()
		{
			LayoutList();
			base.Refresh();
		}
		#endregion

		#region Wiring
		private void WireSection(OrderSection section)
		{
			if (!wiredSections.Add(section))
				return;
			section.ItemAdded += new OrderItemAddedEventHandler(section_ItemAdded);
			section.SectionAdded += new OrderSectionAddedEventHandler(section_SectionAdded);
			section.SectionExpanded += new EventHandler(section_Changed);
			section.SectionCollapsed += new EventHandler(section_Changed);
			section.CheckedChanged += new CheckedChangedEventHandler(section_CheckedChanged);
			foreach (object o in section.GetAllOrderItemsForUI())
				WireItem((IOrderListable)o);
			foreach (OrderSection sub in section.GetAllSections())
				if (sub != section)
					WireSection(sub);
		}

		private void WireItem(IOrderListable item)
		{
			if (wiredItems.Add(item))
				item.ItemSelected += new OrderItemSelectedEventHandler(item_ItemSelected);
		}

		private void section_ItemAdded(object sender, OrderItemAddedEventArgs e)
		{
			WireItem(e.ItemAdded);
			LayoutList();
		}

		private void section_SectionAdded(object sender, OrderSectionAddedEventArgs e)
		{
			WireSection(e.SectionAdded);
			LayoutList();
		}

		private void section_Changed(object sender, EventArgs e)
		{
			LayoutList();
		}

		private void section_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{
			LayoutList();
		}

		private void item_ItemSelected(object sender, OrderItemSelectedEventArgs e)
		{
			SelectedItem = e.ItemSelected;
			if (ItemSelected != null)
				ItemSelected(this, e);
		}
		#endregion
	}
}
