/*
 * Keeps one FunctionalIncompatibility per OBRowSelectorItem in a hashtable keyed by the item
 * itself, so repeated reports about the same item merge into its existing entry rather than
 * creating a second one. Every AddIncompatibility overload funnels into the four-argument one,
 * supplying a null row and an empty reason by default. Add inserts a ready-made entry directly.
 * Enumeration yields the hashtable's DictionaryEntry pairs, and Clone builds a new collection from
 * the Clone result of each entry.
 */
using System;
using System.Collections;
using MELTAZA.ELNOREN.Forms.Controls;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Encapsulates a hastable of all MedPlan Rows/Columns that had their final
	/// values changed due to a Functional Incompatibility being raised.
	/// </summary>
	public class FunctionalIncompatibilityCollection : IEnumerable, ICloneable
	{
		private Hashtable items;

		#region Constructors

		public FunctionalIncompatibilityCollection()
		{
			this.items = new Hashtable();
		}

		#endregion Constructors

		#region Initialization

		public void Clear()
		{
			this.items.Clear();
		}

		#endregion Intialization

		#region Add (Collection interface)

		public FunctionalIncompatibility AddIncompatibility(OBRowSelectorItem item, IncompatibilityCause cause)
		{
			return this.AddIncompatibility(item, null, "", cause);
		}

		public FunctionalIncompatibility AddIncompatibility(OBRowSelectorItem item, OBRowSelector rowBelongedTo, IncompatibilityCause cause)
		{
			return this.AddIncompatibility(item, rowBelongedTo, "", cause);
		}

		public FunctionalIncompatibility AddIncompatibility(OBRowSelectorItem item, string reason, IncompatibilityCause cause)
		{
			return this.AddIncompatibility(item, null, reason, cause);
		}
		public FunctionalIncompatibility AddIncompatibility(OBRowSelectorItem item, OBRowSelector rowBelongedTo, string reason, IncompatibilityCause cause)
		{
			FunctionalIncompatibility retValue;
			// On a repeat item the existing entry is returned, and an empty reason records
			// nothing. For example, the overload without a reason never adds a new cause to an
			// item that is already present.
			if (this.items.ContainsKey(item))
			{
				retValue = (FunctionalIncompatibility)this.items[item];
				// A reason is only recorded when its cause has not already
				// been recorded for this item.
				if (reason.Length > 0 && (retValue.IncompatibilityCauses.Contains(cause) == false))
				{
					retValue.AddReason(reason);
					retValue.AddCause(cause);
				}
			}
			else
			{
				// The first report for an item stores its row, reason and cause as given, even
				// when the reason is empty.
				retValue = new FunctionalIncompatibility(item, rowBelongedTo, reason, cause);
				this.items.Add(item, retValue);
			}

			return retValue;
		}

		public void Add(FunctionalIncompatibility functionalIncompatibility)
		{
			// Hashtable.Add throws an ArgumentException when this item already has an entry,
			// unlike AddIncompatibility, which merges.
			this.items.Add(functionalIncompatibility.IncompatibleItem, functionalIncompatibility);
		}
		#endregion Add (Collection interface)

		#region Collection implementation

		public bool Contains(object key)
		{
			return this.items.ContainsKey(key);
		}

		#endregion Collection implementation


		#region IEnumerable implementation

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}
		#endregion IEnumerable implementation

		#region ICloneable implementation
		public object Clone()
		{
			FunctionalIncompatibility functionalIncompatibility;
			FunctionalIncompatibilityCollection clone = new FunctionalIncompatibilityCollection();
			foreach (DictionaryEntry entry in this.items)
			{
				functionalIncompatibility = (FunctionalIncompatibility)entry.Value;
				// Going through Add keys each cloned entry by its own IncompatibleItem.
				clone.Add((FunctionalIncompatibility)(functionalIncompatibility.Clone()));
			}
			return clone;
		}
		#endregion ICloneable implementation
	}
}
