using System;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// A named group of blob values.
	/// </summary>
	public interface IPackage
	{
		string PackageGroupName { get; }
		string PackageName { get; }
		DateTime Timestamp { get; }
		string VersionLabel { get; }
	}
}
