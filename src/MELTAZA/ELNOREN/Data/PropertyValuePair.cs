using System;
using System.Collections;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// A catalogue property with its values. In criteria it also says how the values are compared;
	/// in required properties how the results are sorted, whether they are to be distinct, and the
	/// key (alias) under which the results hold the property. The key is the name unless given.
	/// </summary>
	public class PropertyValuePair
	{
		#region Fields
		private string propertyName;
		private string propertyKey;
		private ArrayList propertyValues = new ArrayList();
		private osComparisonType comparison = osComparisonType.Equal;
		private sortOrder sort = sortOrder.none;
		private int priority;
		private bool isDistinct;
		private string group;
		#endregion

		#region Construction
		/// <summary>
		/// A property without a value, held under the key given (a required property with an alias).
		/// </summary>
		public PropertyValuePair(string name, string key)
		{
			propertyName = name;
			propertyKey = String.IsNullOrEmpty(key) ? name : key;
		}

		/// <summary>
		/// A property with one value, held under the key given.
		/// </summary>
		public PropertyValuePair(string name, object value, string key) : this(name, key)
		{
			propertyValues.Add(new ValueItem(value));
		}
		#endregion

		#region Name and key
		public string name
		{
			get { return propertyName; }
		}

		/// <summary>
		/// The key the collection holds this property under, and the alias of a required property.
		/// </summary>
		public string key
		{
			get { return propertyKey; }
		}

		public string groupName
		{
			get { return group; }
			set { group = value; }
		}
		#endregion

		#region Values
		/// <summary>
		/// The values, each a <see cref="ValueItem"/>, in the order they were added.
		/// </summary>
		public ArrayList values
		{
			get { return propertyValues; }
		}

		/// <summary>
		/// The first value, or null when there is none. Setting it replaces the first value only.
		/// </summary>
		public object firstValue
		{
			get { return propertyValues.Count > 0 ? ((ValueItem)propertyValues[0]).Value : null; }
			set
			{
				if (propertyValues.Count > 0)
					propertyValues[0] = new ValueItem(value);
				else
					propertyValues.Add(new ValueItem(value));
			}
		}

		/// <summary>
		/// The first value, or null when there is none. Setting it leaves this as the only value.
		/// </summary>
		public object value
		{
			get { return firstValue; }
			set
			{
				propertyValues.Clear();
				propertyValues.Add(new ValueItem(value));
			}
		}

		/// <summary>
		/// The first value, or defaultValue when there is none or it is null or DBNull.
		/// </summary>
		public object getFirstValueOrDefault(object defaultValue)
		{
			object first = firstValue;
			if (first == null || first is DBNull)
				return defaultValue;
			return first;
		}

		public void addValue(object value)
		{
			propertyValues.Add(new ValueItem(value));
		}

		/// <summary>
		/// Whether one of the values equals the one given.
		/// </summary>
		public bool ContainsValue(object value)
		{
			foreach (ValueItem item in propertyValues)
			{
				if (Object.Equals(item.Value, value))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The smallest of the values read as whole numbers; null and DBNull values are skipped,
		/// and 0 is returned when none is left.
		/// </summary>
		public int GetMinimumInt()
		{
			return GetExtremeInt(true);
		}

		/// <summary>
		/// The largest of the values read as whole numbers; null and DBNull values are skipped,
		/// and 0 is returned when none is left.
		/// </summary>
		public int GetMaximumInt()
		{
			return GetExtremeInt(false);
		}

		private int GetExtremeInt(bool minimum)
		{
			bool found = false;
			int result = 0;
			foreach (ValueItem item in propertyValues)
			{
				if (item.Value == null || item.Value is DBNull)
					continue;
				int current = Convert.ToInt32(item.Value);
				if (!found || (minimum ? current < result : current > result))
					result = current;
				found = true;
			}
			return result;
		}
		#endregion

		#region Query settings
		/// <summary>
		/// How a criterion compares the property with its values.
		/// </summary>
		public osComparisonType comparisonType
		{
			get { return comparison; }
			set { comparison = value; }
		}

		/// <summary>
		/// How the results are sorted on this required property.
		/// </summary>
		public sortOrder sortType
		{
			get { return sort; }
			set { sort = value; }
		}

		/// <summary>
		/// Where this property stands among the sorted properties: lower sorts first.
		/// </summary>
		public int sortPriority
		{
			get { return priority; }
			set { priority = value; }
		}

		/// <summary>
		/// Whether the results are to hold each value of this required property once.
		/// </summary>
		public bool distinct
		{
			get { return isDistinct; }
			set { isDistinct = value; }
		}
		#endregion

		#region Copying and comparing
		/// <summary>
		/// A copy that can be changed without changing this pair.
		/// </summary>
		public object Clone()
		{
			PropertyValuePair copy = (PropertyValuePair)MemberwiseClone();
			copy.propertyValues = (ArrayList)propertyValues.Clone();
			return copy;
		}

		/// <summary>
		/// Same name, comparison and values, in the same order.
		/// </summary>
		internal bool SameAs(PropertyValuePair other)
		{
			if (other == null
				|| String.Compare(propertyName, other.propertyName, StringComparison.OrdinalIgnoreCase) != 0
				|| comparison != other.comparison
				|| propertyValues.Count != other.propertyValues.Count)
				return false;
			for (int i = 0; i < propertyValues.Count; i++)
			{
				if (!Object.Equals(((ValueItem)propertyValues[i]).Value, ((ValueItem)other.propertyValues[i]).Value))
					return false;
			}
			return true;
		}
		#endregion
	}
}
