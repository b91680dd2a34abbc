using System;
using System.Drawing;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Interface for orderable items
	/// </summary>
	public interface IOrderListable
	{
		string Text 
		{
			get;
			set;
		}

		string DescriptionText 
		{
			get; 
			set;
		}

		string PrettyDescription 
		{
			get; 
			set;
		}

		/// <summary>
		/// A sub-section's header Checked value is read by AllChecked, AllUnchecked and
		/// LayoutSection to decide how its contents are counted and shown.
		/// </summary>
		bool Checked 
		{
			get;
			set;
		}

        /// <summary>
        /// Written by OrderSection only for reflecting headers: Indeterminate when a section is
        /// partly checked.
        /// </summary>
        System.Windows.Forms.CheckState CheckState
        {
            get;
            set;
        }
		bool Expanded 
		{
			get;
			set;
		}

		int Top 
		{
			get;
			set;
		}

		int Height 
		{
			get;
			set;
		}

		int Width 
		{
			get;
			set;
		}

		int GetMinWidth();
		
		bool IsSelected
		{
			get;
			set;
		}
		
		object AssociatedData
		{
			get;
			set;
		}

		/// <summary>
		/// Set by OrderSection when the item is added: either the section indent plus one step, or
		/// 0.
		/// </summary>
		int Indent
		{
			get;
			set;
		}

		bool IsOptional
		{
			get;
			set;
		}

		/// <summary>
		/// OrderSection sets this false on its children while their heading is unchecked or the
		/// section is unavailable.
		/// </summary>
		bool IsAvailable
		{
			get;
			set;
		}

		/// <summary>
		/// This is how to make the item invisible when in the 
		/// OrderSection.  Needed so indirect items can be controlled
		/// internally at the item level.
		/// </summary>
		bool Visible
		{
			get;
			set;
		}

		/// <summary>
		/// Event fire when item selected
		/// </summary>
		event OrderItemSelectedEventHandler ItemSelected;

		/// <summary>
		/// Event fired when checked item changed.
		/// </summary>
		event CheckedChangedEventHandler CheckedChanged;

		/// <summary>
		/// Event fired when item expanded
		/// </summary>
		event EventHandler ItemExpanded;

		/// <summary>
		/// Event fired when item collapsed
		/// </summary>
		event EventHandler ItemCollapsed;

        /// <summary>
        /// Event fired when item changed and should be refreshed.
        /// </summary>
        event System.Windows.Forms.InvalidateEventHandler Invalidated;

		bool ShowBigPicture 
		{
			get;
			set;
		}


		string CatalogueDescription 
		{
			get;
			set;
		}

		Image CatalogueImage 
		{
			get;
			set;
		}

		string CatalogueNotes
		{
			get;
			set;
		}


		bool IncludeInOrder 
		{
			get;
			set;
		}
		
		/// <summary>
		/// Incorporated items are shown only while their section heading is checked.
		/// </summary>
		bool IsIncorporated 
		{
			get;
			set;
		}
		
		string InlineNotes 
		{
			get;
			set;
		}
		
		void PerformLayout();
		
		/// <summary>
		/// Once true, dependent quantity defaults from the parent no longer overwrite this item's
		/// quantity.
		/// </summary>
		bool IsModifiedByUser 
		{
			get;
			set;
		}

		bool ShowState
		{
			get;
			set;
		}

		/// <summary>
		/// When false the item is treated as indirect: section-wide checking skips it and
		/// AllChecked ignores it.
		/// </summary>
		bool QuantityModifiable
		{
			get;
			set;
		}
	}
}
