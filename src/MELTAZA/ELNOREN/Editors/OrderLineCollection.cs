using System.Collections;
using System.Collections.Generic;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// One line of an order summary: how many of an article, its number and its description.
	/// </summary>
	public class OrderLine
	{
		#region Fields
		private int quantity;
		private string articleNumber;
		private string description;
		#endregion

		#region Constructor
		public OrderLine(int quantity, string articleNumber, string description)
		{
			this.quantity = quantity;
			this.articleNumber = articleNumber;
			this.description = description;
		}
		#endregion

		#region Properties
		public int Quantity { get { return quantity; } }
		public string ArticleNumber { get { return articleNumber; } }
		public string Description { get { return description; } }
		#endregion

		/// <summary>
		/// "2 x 1C40 - description", as the summary shows it.
		/// </summary>
		public override string ToString()
		{
			return quantity + " x " + articleNumber + " - " + description;
		}
	}

	/// <summary>
	/// The lines of an order summary, in the order they were added.
	/// </summary>
	public interface IOrderLineCollection : IEnumerable<OrderLine>
	{
		int Count { get; }
		OrderLine this[int index] { get; }
	}

	/// <summary>
	/// The order summary an order editor prepares for the host (OrderEditor.PrepareOrderSummary).
	/// </summary>
	public class OrderLineCollection : IOrderLineCollection
	{
		#region Fields
		private List<OrderLine> lines = new List<OrderLine>();
		#endregion

		#region Lines
		/// <summary>
		/// Adds a line to the end of the summary.
		/// </summary>
		/// <param name="quantity">How many are ordered</param>
		/// <param name="articleNumber">The article number (the item's text)</param>
		/// <param name="description">The description, or the freeform entry</param>
		public void AddLine(int quantity, string articleNumber, string description)
		{
			lines.Add(new OrderLine(quantity, articleNumber, description));
		}

		public int Count { get { return lines.Count; } }

		public OrderLine this[int index] { get { return lines[index]; } }

		public IEnumerator<OrderLine> GetEnumerator()
		{
			return lines.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return lines.GetEnumerator();
		}
		#endregion
	}
}
