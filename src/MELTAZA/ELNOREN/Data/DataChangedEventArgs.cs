/*
 * Carries one changed value to data-changed handlers: its category, its key and its data, fixed by
 * the constructor and only readable afterwards.
 */
using System;

namespace MELTAZA.ELNOREN.Data
{
	public delegate void DataChangedEventHandler(object sender, DataChangedEventArgs e);

	/// <summary>
	/// Tells which job value changed.
	/// </summary>
	public class DataChangedEventArgs : EventArgs
	{
		private Category category;
		private string key;
		private object data;

		public DataChangedEventArgs(Category category, string key, object data)
		{
			this.category = category;
			this.key = key;
			this.data = data;
		}

		public Category Category { get { return category; } }
		public string Key { get { return key; } }
		public object Data { get { return data; } }
	}
}
