using System;
using System.Collections;
using System.Data;
using System.IO;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// A text database: one row a text, with its id and one column a language (ISO code). The XML
	/// form is a DataSet whose first table holds the rows; the other form is tab-separated text
	/// whose first line names the columns. A text missing in the language falls back to English,
	/// then to the caller's default, then to its id.
	/// </summary>
	public class OBTranslation : IOBTranslation
	{
		#region Fields
		private const string FallbackLanguage = "en";
		private DataTable texts;
		private string language;
		private bool cacheText;
		private Hashtable cache = new Hashtable();
		#endregion

		public OBTranslation(string textDBPath, string language, bool isXml)
		{
			this.language = String.IsNullOrEmpty(language) ? FallbackLanguage : language;
			if (File.Exists(textDBPath))
				texts = isXml ? ReadXml(textDBPath) : ReadTabbed(textDBPath);
		}

		#region Reading
		private static DataTable ReadXml(string path)
		{
			DataSet dataSet = new DataSet();
			dataSet.ReadXml(path);
			return dataSet.Tables.Count > 0 ? dataSet.Tables[0] : null;
		}

		private static DataTable ReadTabbed(string path)
		{
			DataTable table = new DataTable("Texts");
			string[] lines = File.ReadAllLines(path);
			if (lines.Length == 0)
				return table;
			foreach (string column in lines[0].Split('\t'))
				table.Columns.Add(column.Trim(), typeof(string));
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].Trim().Length == 0)
					continue;
				string[] cells = lines[i].Split('\t');
				DataRow row = table.NewRow();
				for (int c = 0; c < cells.Length && c < table.Columns.Count; c++)
					row[c] = cells[c];
				table.Rows.Add(row);
			}
			return table;
		}
		#endregion

		#region IOBTranslation
		public bool CacheText
		{
			get { return cacheText; }
			set { cacheText = value; }
		}

		public string GetTranslation(long textID)
		{
			return GetTranslation(textID, null);
		}

		public string GetTranslation(long textID, string defaultText)
		{
			if (cacheText && cache.ContainsKey(textID))
				return (string)cache[textID];
			string text = Lookup(textID, language) ?? Lookup(textID, FallbackLanguage) ?? defaultText ?? textID.ToString();
			if (cacheText)
				cache[textID] = text;
			return text;
		}

		private string Lookup(long textID, string whichLanguage)
		{
			if (texts == null || !texts.Columns.Contains(whichLanguage))
				return null;
			foreach (DataRow row in texts.Select("Convert(" + texts.Columns[0].ColumnName + ", 'System.String') = '" + textID + "'"))
			{
				string text = row[whichLanguage] as string;
				if (!String.IsNullOrEmpty(text))
					return text;
			}
			return null;
		}
		#endregion
	}
}
