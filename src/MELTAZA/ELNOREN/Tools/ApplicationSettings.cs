/*
 * Two case-insensitive name/value tables are filled at construction: machine settings from the
 * data folder, then user settings from <application data>/<assembly name>/, both from a file named
 * by default after the assembly plus ".config". A missing file leaves its table empty. Machine
 * settings are only read; user settings change in memory through SetUserSetting and reach the disk
 * only when WriteSettings is called.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// Machine settings read from a settings file shipped in the program's data folder, and user
	/// settings kept in the user's application data folder. A file holds
	/// &lt;settings&gt;&lt;setting name="..." value="..." /&gt;...&lt;/settings&gt;.
	/// </summary>
	public class ApplicationSettings
	{
		#region Fields
		private Hashtable machineSettings = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private Hashtable userSettings = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private string userSettingsPath;
		#endregion

		#region Construction
		public ApplicationSettings(AssemblyName assemblyName) : this(assemblyName, assemblyName.Name + ".config")
		{
		}

		public ApplicationSettings(AssemblyName assemblyName, string configFileName)
		{
			Read(Path.Combine(DataPath, configFileName), machineSettings);
			userSettingsPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), assemblyName.Name), configFileName);
			Read(userSettingsPath, userSettings);
		}

		/// <summary>
		/// The data folder shipped beside the program.
		/// </summary>
		public static string DataPath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"); }
		}

		private static void Read(string path, Hashtable settings)
		{
			if (!File.Exists(path))
				return;
			XmlDocument document = new XmlDocument();
			// A malformed file makes XmlDocument.Load throw, so the constructor fails.
			document.Load(path);
			// A repeated name, in any case, keeps the last value read.
			foreach (XmlElement setting in document.SelectNodes("/settings/setting"))
				settings[setting.GetAttribute("name")] = setting.GetAttribute("value");
		}
		#endregion

		#region Machine settings
		public string GetMachineSetting(string name)
		{
			return GetMachineSetting(name, String.Empty);
		}

		public string GetMachineSetting(string name, string defaultValue)
		{
			// A stored value is returned even when empty; the default applies only when the name
			// is absent.
			return machineSettings.ContainsKey(name) ? (string)machineSettings[name] : defaultValue;
		}

		public double getMachineSettingFloat(string name, double defaultValue)
		{
			double value;
			// A null default makes a missing setting fail TryParse, so defaultValue is returned;
			// the invariant culture reads "2.5" as 2.5 whatever the machine's locale.
			return Double.TryParse(GetMachineSetting(name, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public bool getMachineSettingBoolean(string name, bool defaultValue)
		{
			bool value;
			// Only "true" or "false" in any case parse; "1" or "yes" give defaultValue.
			return Boolean.TryParse(GetMachineSetting(name, null), out value) ? value : defaultValue;
		}
		#endregion

		#region User settings
		public string GetUserSetting(string name, string defaultValue)
		{
			return userSettings.ContainsKey(name) ? (string)userSettings[name] : defaultValue;
		}

		public void SetUserSetting(string name, object value)
		{
			// Stored as invariant text, so 2.5 becomes "2.5" in any locale, and a null value
			// becomes an empty string.
			userSettings[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Writes the user settings back to the user's file.
		/// </summary>
		public void WriteSettings()
		{
			// The per-assembly folder may not exist yet on a first save.
			Directory.CreateDirectory(Path.GetDirectoryName(userSettingsPath));
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("settings");
			document.AppendChild(root);
			// The file is rebuilt wholly from the table: the settings read at construction plus
			// those set since, in the Hashtable's order.
			foreach (DictionaryEntry entry in userSettings)
			{
				XmlElement setting = document.CreateElement("setting");
				setting.SetAttribute("name", (string)entry.Key);
				setting.SetAttribute("value", (string)entry.Value);
				root.AppendChild(setting);
			}
			document.Save(userSettingsPath);
		}
		#endregion
	}
}
