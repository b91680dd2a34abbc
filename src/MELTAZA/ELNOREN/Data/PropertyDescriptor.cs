using System;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Names a job property and the blob package it is stored in, so that a property a job needs
	/// from its history can be found again.
	/// </summary>
	public class PropertyDescriptor
	{
		#region Construction
		public PropertyDescriptor()
		{
		}

		public PropertyDescriptor(string propertyName)
		{
			PropertyName = propertyName;
		}
		#endregion

		#region Properties
		/// <summary>Key of the property.</summary>
		public string PropertyName { get; set; }

		/// <summary>Group of the package that holds the property; null for the job's own values.</summary>
		public string PackageGroupName { get; set; }

		/// <summary>Name of the package that holds the property.</summary>
		public string PackageName { get; set; }

		/// <summary>Time stamp of the package.</summary>
		public DateTime PackageTimestamp { get; set; }

		/// <summary>Version label of the package.</summary>
		public string PackageVersion { get; set; }
		#endregion
	}
}
