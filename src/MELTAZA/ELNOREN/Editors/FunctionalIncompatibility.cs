using System;
using System.Collections.Generic;
using MELTAZA.ELNOREN.Forms.Controls;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Why one item of a component row cannot be used with the rest of the build: the item, the
	/// row it belongs to, the reasons shown in its tooltip and the causes, which decide its status
	/// icon. Reasons and causes are added in step by FunctionalIncompatibilityCollection.
	/// </summary>
	public class FunctionalIncompatibility : ICloneable
	{
		#region Fields
		private OBRowSelectorItem incompatibleItem;
		private OBRowSelector rowBelongedTo;
		private List<string> reasons = new List<string>();
		private List<IncompatibilityCause> incompatibilityCauses = new List<IncompatibilityCause>();
		#endregion

		#region Construction
		/// <summary>
		/// The cause is always recorded; an empty reason is not, so the tooltip gets no blank line.
		/// The row may be null.
		/// </summary>
		public FunctionalIncompatibility(OBRowSelectorItem incompatibleItem, OBRowSelector rowBelongedTo, string reason, IncompatibilityCause cause)
		{
			this.incompatibleItem = incompatibleItem;
			this.rowBelongedTo = rowBelongedTo;
			AddReason(reason);
			AddCause(cause);
		}
		#endregion

		#region Properties
		/// <summary>The item that is incompatible; also its key in FunctionalIncompatibilityCollection.</summary>
		public OBRowSelectorItem IncompatibleItem
		{
			get { return incompatibleItem; }
		}

		/// <summary>The reasons, in the order they were added.</summary>
		public List<string> Reasons
		{
			get { return reasons; }
		}

		/// <summary>The causes, in the order they were added.</summary>
		public List<IncompatibilityCause> IncompatibilityCauses
		{
			get { return incompatibilityCauses; }
		}
		#endregion

		#region Methods
		/// <summary>Adds a reason; null and empty reasons are left out.</summary>
		public void AddReason(string reason)
		{
			if (!String.IsNullOrEmpty(reason))
			{
				reasons.Add(reason);
			}
		}

		/// <summary>Adds a cause; each cause is held once.</summary>
		public void AddCause(IncompatibilityCause cause)
		{
			if (!incompatibilityCauses.Contains(cause))
			{
				incompatibilityCauses.Add(cause);
			}
		}

		public bool ContainsCause(IncompatibilityCause cause)
		{
			return incompatibilityCauses.Contains(cause);
		}

		/// <summary>
		/// A copy with its own lists of reasons and causes, for the same item and row.
		/// </summary>
		public object Clone()
		{
			FunctionalIncompatibility clone = (FunctionalIncompatibility)MemberwiseClone();
			clone.reasons = new List<string>(reasons);
			clone.incompatibilityCauses = new List<IncompatibilityCause>(incompatibilityCauses);
			return clone;
		}
		#endregion
	}
}
