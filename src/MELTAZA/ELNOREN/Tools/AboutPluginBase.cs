using System;
using System.Collections;
using System.IO;
using MELTAZA.ELNOREN.Applications;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// The base of the about plug-ins: the module's package file, its licence and the RTF pieces
	/// of its details page. A package file (data/&lt;name&gt;.pkd) holds one "key=value" a line,
	/// among them Version.
	/// </summary>
	public abstract class AboutPluginBase
	{
		private Hashtable packageValues = new Hashtable(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Reads the module's package file from the data folder.
		/// </summary>
		protected void LoadPkdFile(string name)
		{
			packageValues.Clear();
			string path = Path.Combine(ApplicationSettings.DataPath, name + ".pkd");
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path))
			{
				int equals = line.IndexOf('=');
				if (equals > 0)
					packageValues[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
			}
		}

		/// <summary>
		/// The module's version from its package file; empty before it is read.
		/// </summary>
		protected string GetAppVersion
		{
			get { return (string)packageValues["Version"] ?? String.Empty; }
		}

		protected string VersionInfo(string name)
		{
			return (name + " " + GetAppVersion).Trim();
		}

		protected string RtfHeader()
		{
			return @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs18 ";
		}

		/// <summary>
		/// The licence of a product for a version, as RTF text.
		/// </summary>
		protected string GetLicenseInfo(string version, int productID)
		{
			string licence = LicenceStore.FindLicence("Product" + productID);
			return licence == null ? "No licence was found for version " + version + "." : "Licensed: " + licence;
		}

		/// <summary>
		/// The maker's address, given with its lines separated by '|', as RTF lines.
		/// </summary>
		protected string ManufacturerInfo(string address)
		{
			return address.Replace("|", @"\par ");
		}

		public virtual void PerformAction(IAboutPluginContext context)
		{
		}
	}
}
