using System;
using System.Collections;
using System.Collections.Specialized;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// The properties of a catalogue element (an article, or an assembly's own properties), and
	/// equally the criteria and the required properties of a query. Each property is held under
	/// its key, found without regard to case, in the order it was added; enumerating gives
	/// DictionaryEntry items of key and <see cref="PropertyValuePair"/>.
	/// </summary>
	public class PropertyValueCollection : IEnumerable
	{
		#region Fields
		private OrderedDictionary pairs = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
		private int elementID;
		private string elementName = "";
		#endregion

		#region Construction
		public PropertyValueCollection()
		{
		}
		#endregion

		#region Element
		/// <summary>
		/// The catalogue's id of the element these properties describe.
		/// </summary>
		public int ElementID
		{
			get { return elementID; }
			set { elementID = value; }
		}

		/// <summary>
		/// The catalogue's name of the element these properties describe.
		/// </summary>
		public string ElementName
		{
			get { return elementName; }
			set { elementName = value; }
		}
		#endregion

		#region Adding and removing
		/// <summary>
		/// Adds a pair under its key; throws <see cref="PropertyAlreadyExistsException"/> when the
		/// key is taken.
		/// </summary>
		public PropertyValuePair Add(PropertyValuePair pair)
		{
			if (pairs.Contains(pair.key))
				throw new PropertyAlreadyExistsException(pair.key);
			pairs.Add(pair.key, pair);
			return pair;
		}

		/// <summary>
		/// Adds a property without a value (a required property).
		/// </summary>
		public PropertyValuePair Add(string name)
		{
			return Add(new PropertyValuePair(name, name));
		}

		public PropertyValuePair Add(string name, object value)
		{
			return Add(new PropertyValuePair(name, value, name));
		}

		public PropertyValuePair Add(string name, object value, string key)
		{
			return Add(new PropertyValuePair(name, value, key));
		}

		public PropertyValuePair Add(string name, object value, osComparisonType comparisonType)
		{
			return Add(name, value, comparisonType, name);
		}

		public PropertyValuePair Add(string name, object value, osComparisonType comparisonType, string key)
		{
			PropertyValuePair pair = new PropertyValuePair(name, value, key);
			pair.comparisonType = comparisonType;
			return Add(pair);
		}

		/// <summary>
		/// Adds a required property on which the results are sorted.
		/// </summary>
		public PropertyValuePair Add(string name, sortOrder order)
		{
			return Add(name, name, order);
		}

		/// <summary>
		/// Adds a required property that the results hold under the key given, sorted as asked.
		/// </summary>
		public PropertyValuePair Add(string name, string key, sortOrder order)
		{
			PropertyValuePair pair = new PropertyValuePair(name, key);
			pair.sortType = order;
			return Add(pair);
		}

		public void Remove(string key)
		{
			pairs.Remove(key);
		}
		#endregion

		#region Finding
		/// <summary>
		/// The property held under the key, or null when there is none.
		/// </summary>
		public PropertyValuePair this[string key]
		{
			get { return (PropertyValuePair)pairs[key]; }
		}

		public bool propertyExists(string key)
		{
			return pairs.Contains(key);
		}

		public int Count
		{
			get { return pairs.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return pairs.GetEnumerator();
		}

		/// <summary>
		/// Whether these properties meet the criteria given: each criterion's property is here
		/// and holds every value of the criterion.
		/// </summary>
		public bool MatchesCriteria(PropertyValueCollection criteria)
		{
			foreach (DictionaryEntry entry in criteria)
			{
				PropertyValuePair criterion = (PropertyValuePair)entry.Value;
				PropertyValuePair pair = this[criterion.name];
				if (pair == null)
					return false;
				foreach (ValueItem item in criterion.values)
				{
					if (!pair.ContainsValue(item.Value))
						return false;
				}
			}
			return true;
		}
		#endregion

		#region Copying and comparing
		/// <summary>
		/// A copy whose pairs can be changed, added or removed without changing this collection.
		/// </summary>
		public PropertyValueCollection Clone()
		{
			PropertyValueCollection copy = new PropertyValueCollection();
			copy.elementID = elementID;
			copy.elementName = elementName;
			foreach (DictionaryEntry entry in pairs)
				copy.pairs.Add(entry.Key, ((PropertyValuePair)entry.Value).Clone());
			return copy;
		}

		/// <summary>
		/// Equal when both hold the same keys with the same names, comparisons and values.
		/// </summary>
		public override bool Equals(object obj)
		{
			PropertyValueCollection other = obj as PropertyValueCollection;
			if (other == null || other.Count != Count)
				return false;
			foreach (DictionaryEntry entry in pairs)
			{
				if (!((PropertyValuePair)entry.Value).SameAs(other[(string)entry.Key]))
					return false;
			}
			return true;
		}
		#endregion
	}
}
