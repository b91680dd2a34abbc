/*
 * Declares how editors reach a job blob, grouped by store. Job and state setters take a Category
 * and a changedBy name, while print and parent setters take only the value. Package-scoped calls
 * accept an IPackage, and the job getter and setter also accept a group and package name pair
 * instead. Order calls add an int order id, and parent calls add a ParentDataLevel.
 */
using System.Collections;
using System.Data;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// The job data blob as the editors see it: job values (in packages), state values that live
	/// while the job is open, print values for the reports, values of the levels above the job,
	/// the job's orders and the editors that own it. Keys are found whatever their case.
	/// </summary>
	public interface IDataAccessible
	{
		#region Job values
		object GetJobValue(string key);
		object GetJobValue(string key, object defaultValue);
		object GetJobValue(string key, object defaultValue, IPackage package);
		object GetJobValue(string key, object defaultValue, string packageGroupName, string packageName);
		bool SetJobValue(string key, object value, Category category, string changedBy);
		bool SetJobValue(string key, object value, Category category, string changedBy, IPackage package);
		bool SetJobValue(string key, object value, Category category, string changedBy, string packageGroupName, string packageName);
		bool DeleteJobValue(string key);
		bool DeleteJobValue(string key, IPackage package);
		bool JobValueExists(string key);
		bool JobValueExists(string key, IPackage package);
		/// <summary>
		/// Turns a group and package name into the IPackage that the package-taking overloads
		/// expect; QueryPackages hands back the packages of a group in an untyped ArrayList.
		/// </summary>
		IPackage GetPackage(string packageGroupName, string packageName);
		ArrayList QueryPackages(string packageGroupName);
		void ClearJobValuesForPackage(IPackage package);
		void ClearJobValuesForPackage(IPackage package, ArrayList keysKept);
		bool NewJob { get; }
		/// <summary>
		/// Handlers receive a DataChangedEventArgs holding a Category, a key and data, the same
		/// kinds of value the job setters are given.
		/// </summary>
		event DataChangedEventHandler JobDataChanged;
		#endregion

		#region State values
		object GetStateValue(string key);
		object GetStateValue(string key, object defaultValue);
		object GetStateValue(string key, object defaultValue, IPackage package);
		bool SetStateValue(string key, object value, Category category, string changedBy);
		bool SetStateValue(string key, object value, Category category, string changedBy, IPackage package);
		bool StateValueExists(string key);
		bool DeleteStateValue(string key);
		ArrayList QueryStatePackages(string packageGroupName);
		void ClearStateValuesForPackage(IPackage package);
		#endregion

		#region Print values
		void ClearPrintValues();
		void SetPrintValue(string key, object value);
		object GetPrintValue(string key);
		object GetPrintValue(string key, object defaultValue);
		bool PrintValueExists(string key);
		#endregion

		#region Parent values
		object GetParentValue(ParentDataLevel level, string key);
		object GetParentValue(ParentDataLevel level, string key, object defaultValue);
		void SetParentValue(ParentDataLevel level, string key, object value);
		bool ParentValueExists(ParentDataLevel level, string key);
		#endregion

		#region Orders
		/// <summary>
		/// The OrderID of the returned section is the kind of int id that the order getters,
		/// setters and queries below take.
		/// </summary>
		IDataBlobOrderSection CreateOrder();
		ArrayList GetAllOrderSections();
		IDataBlobOrderSection GetMostRecentOrder();
		object GetOrderValue(string key, int orderID, object defaultValue, IPackage package);
		bool SetOrderValue(string key, int orderID, object value, IPackage package);
		ArrayList QueryOrderPackages(string packageGroupName, int orderID);
		void ClearOrderValuesForPackage(IPackage package, int orderID, bool removePackage);
		/// <summary>
		/// Unlike the other order calls, this one takes whole group names instead of a package,
		/// plus a BlobSection to copy into.
		/// </summary>
		void CopyOrderPackageGroup(string fromGroupName, string toGroupName, int orderID, BlobSection targetSection);
		object GetParentOrderValue(string key, int orderID);
		object GetParentOrderValue(string key, int orderID, object defaultValue);
		bool ParentOrderValueExists(string key, int orderID);
		#endregion

		#region Owners and related jobs
		ArrayList GetOwnersList();
		/// <summary>
		/// Owners are added with name, version and Guid, but OwnerNameExists looks them up by name
		/// alone.
		/// </summary>
		void AddOwner(string ownerName, string ownerVersion, System.Guid ownerID);
		bool OwnerNameExists(string ownerName);
		ICollection HistoricalJobBlobs { get; }
		/// <summary>
		/// Returns another IDataAccessible, so a related job is read through this same contract.
		/// </summary>
		IDataAccessible RecentJobBlob { get; }
		string SummaryString { get; }
		DataSet GetAdditionalDataSet();
		#endregion
	}
}
