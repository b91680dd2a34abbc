/*
 * Keeps one job's values in an in-memory DataSet of keyed tables: job and state values per
 * package, order values per order and package, parent values per level, and the order list and
 * owners. Print values sit in a separate case-insensitive hashtable. Each job or state value get,
 * set, delete and exists goes through FindValue's primary-key lookup, and each set stamps the row
 * with the current time, which QueryPackages uses to report a package's newest change.
 * GetJobDataSet turns every table but StateValues into a text form that Save writes as XML and
 * SetJobDataSet or Open reads back, so state and print values never reach a file.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// The job data blob, held in a DataSet. Job, parent and order values, the orders and the
	/// owners are saved with the job; state and print values live while the job is open. The
	/// DataSet is not case sensitive, so keys are found whatever their case.
	/// </summary>
	public class DataBlob : IDataAccessible, IDataStorable
	{
		#region Fields
		/// <summary>Package of the job values that are written without one.</summary>
		private const string JobGroupName = "Job";
		private const string JobPackageName = "Job";
		/// <summary>
		/// Created in the constructor and only assigned there; SetJobDataSet refills its tables in
		/// place rather than replacing the DataSet.
		/// </summary>
		private DataSet blobData;
		/// <summary>
		/// Not part of the DataSet, so GetJobDataSet and Save never carry these values; keys ignore
		/// case like the tables do.
		/// </summary>
		private Hashtable printValues = new Hashtable(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Set to false by SetJobDataSet and by Save.
		/// </summary>
		private bool newJob = true;
		/// <summary>
		/// Null, or a non-empty list handed in by SetHistoricalJobBlobs; the field holds the
		/// caller's list object itself.
		/// </summary>
		private ArrayList historicalJobBlobs;
		private IDataAccessible recentJobBlob;
		/// <summary>
		/// Held only by reference outside blobData, so Save does not write it.
		/// </summary>
		private DataSet additionalDataSet;
		#endregion

		#region Events
		/// <summary>
		/// Raised after a job value is written, with its category, key and value; state, order,
		/// parent and print writes do not raise it.
		/// </summary>
		public event DataChangedEventHandler JobDataChanged;
		#endregion

		#region Construction
		public DataBlob()
		{
			blobData = new DataSet("JobBlob");
			// Set before the tables are added so each table inherits it: Rows.Find, primary-key
			// checks and Select filters then compare text without regard to case, so "Key" and
			// "KEY" are one value.
			blobData.CaseSensitive = false;
			// Job and state values are keyed by group, package and key, so a package holds one row
			// per key and a second Rows.Add with the same key throws a ConstraintException;
			// SetValue therefore looks the row up before adding.
			AddValueTable("JobValues", true);
			AddValueTable("StateValues", true);
			// Created without a key because its key must also include OrderID, which is added
			// next.
			DataTable table = AddValueTable("OrderValues", false);
			table.Columns.Add("OrderID", typeof(int));
			table.PrimaryKey = new DataColumn[] { table.Columns["OrderID"], table.Columns["PackageGroupName"], table.Columns["PackageName"], table.Columns["Key"] };
			table = blobData.Tables.Add("ParentValues");
			table.Columns.Add("Level", typeof(string));
			table.Columns.Add("Key", typeof(string));
			table.Columns.Add("Value", typeof(object));
			// Level holds the ParentDataLevel name as text, as written by SetParentValue.
			table.PrimaryKey = new DataColumn[] { table.Columns["Level"], table.Columns["Key"] };
			table = blobData.Tables.Add("Orders");
			table.Columns.Add("OrderID", typeof(int));
			table.Columns.Add("Timestamp", typeof(DateTime));
			table.PrimaryKey = new DataColumn[] { table.Columns["OrderID"] };
			table = blobData.Tables.Add("Owners");
			table.Columns.Add("OwnerName", typeof(string));
			table.Columns.Add("OwnerVersion", typeof(string));
			// No key here: AddOwner keeps owner names unique by checking before it adds.
			table.Columns.Add("OwnerID", typeof(Guid));
		}

		/// <summary>
		/// Builds the column layout shared by the three value tables; Category holds the enum name
		/// as text and Timestamp the time of the last write.
		/// </summary>
		private DataTable AddValueTable(string name, bool withKey)
		{
			DataTable table = blobData.Tables.Add(name);
			table.Columns.Add("PackageGroupName", typeof(string));
			table.Columns.Add("PackageName", typeof(string));
			table.Columns.Add("Key", typeof(string));
			table.Columns.Add("Value", typeof(object));
			table.Columns.Add("Category", typeof(string));
			table.Columns.Add("ChangedBy", typeof(string));
			table.Columns.Add("Timestamp", typeof(DateTime));
			if (withKey)
				table.PrimaryKey = new DataColumn[] { table.Columns["PackageGroupName"], table.Columns["PackageName"], table.Columns["Key"] };
			return table;
		}
		#endregion

		#region Packages
		/// <summary>
		/// A package is known by its group and name; its timestamp is that of its newest value.
		/// </summary>
		private class BlobPackage : IPackage
		{
			private string groupName;
			private string name;
			private DateTime timestamp;

			public BlobPackage(string groupName, string name, DateTime timestamp)
			{
				this.groupName = groupName;
				this.name = name;
				this.timestamp = timestamp;
			}

			public string PackageGroupName { get { return groupName; } }
			public string PackageName { get { return name; } }
			public DateTime Timestamp { get { return timestamp; } }
			public string VersionLabel { get { return String.Empty; } }
		}

		public IPackage GetPackage(string packageGroupName, string packageName)
		{
			// The timestamp is the time of the call, not of any stored value; lookups use only the
			// group and name.
			return new BlobPackage(packageGroupName, packageName, DateTime.Now);
		}

		/// <summary>
		/// A null package means the job package, group Job and name Job; NameOf follows the same
		/// rule, so null and an explicit Job/Job package reach the same rows.
		/// </summary>
		private static string GroupOf(IPackage package)
		{
			return package == null ? JobGroupName : package.PackageGroupName;
		}

		private static string NameOf(IPackage package)
		{
			return package == null ? JobPackageName : package.PackageName;
		}

		/// <summary>
		/// The packages of a group that hold values in a table, with their newest timestamps.
		/// </summary>
		private ArrayList QueryPackages(DataTable table, string packageGroupName, string filter)
		{
			// Returns one entry per package name, carrying the newest timestamp among its rows;
			// when a newer row turns up, the older entry is removed and the new one appended.
			// Example: rows A at 10:00, B at 10:05, A at 10:10 give [B, A at 10:10].
			ArrayList packages = new ArrayList();
			// Package names compare without regard to case here, matching the DataSet's own
			// lookups.
			Hashtable found = new Hashtable(StringComparer.OrdinalIgnoreCase);
			// A null filter selects every row; the group is checked in code below, without regard
			// to case.
			foreach (DataRow row in table.Select(filter))
			{
				if (String.Compare((string)row["PackageGroupName"], packageGroupName, true) != 0)
					continue;
				string name = (string)row["PackageName"];
				DateTime timestamp = (DateTime)row["Timestamp"];
				BlobPackage known = (BlobPackage)found[name];
				if (known == null || known.Timestamp < timestamp)
				{
					if (known != null)
						packages.Remove(known);
					known = new BlobPackage(packageGroupName, name, timestamp);
					found[name] = known;
					packages.Add(known);
				}
			}
			return packages;
		}
		#endregion

		#region Value tables
		private DataRow FindValue(string tableName, string key, string groupName, string packageName)
		{
			// The key order matches the primary key of JobValues and StateValues: group, package,
			// key. Find returns null when no row matches.
			return blobData.Tables[tableName].Rows.Find(new object[] { groupName, packageName, key });
		}

		private object GetValue(string tableName, string key, object defaultValue, string groupName, string packageName)
		{
			DataRow row = FindValue(tableName, key, groupName, packageName);
			return row == null ? defaultValue : row["Value"];
		}

		private void SetValue(string tableName, string key, object value, Category category, string changedBy, string groupName, string packageName)
		{
			// An existing row is updated in place and a new one is added only when none exists, so
			// a key is never duplicated.
			DataRow row = FindValue(tableName, key, groupName, packageName);
			if (row == null)
			{
				row = blobData.Tables[tableName].NewRow();
				row["PackageGroupName"] = groupName;
				row["PackageName"] = packageName;
				row["Key"] = key;
				blobData.Tables[tableName].Rows.Add(row);
			}
			row["Value"] = value;
			row["Category"] = category.ToString();
			row["ChangedBy"] = changedBy;
			// Every write renews the timestamp, which QueryPackages uses to pick each package's
			// newest time.
			row["Timestamp"] = DateTime.Now;
		}

		private bool DeleteValue(string tableName, string key, string groupName, string packageName)
		{
			DataRow row = FindValue(tableName, key, groupName, packageName);
			if (row == null)
				return false;
			row.Table.Rows.Remove(row);
			return true;
		}

		private void ClearPackage(string tableName, IPackage package, ArrayList keysKept)
		{
			DataTable table = blobData.Tables[tableName];
			// Walks backwards because RemoveAt shifts later rows down; going forwards would skip
			// the row after each removal.
			for (int i = table.Rows.Count - 1; i >= 0; i--)
			{
				DataRow row = table.Rows[i];
				if (String.Compare((string)row["PackageGroupName"], GroupOf(package), true) == 0 && String.Compare((string)row["PackageName"], NameOf(package), true) == 0
					&& (keysKept == null || !ContainsKey(keysKept, (string)row["Key"])))
					table.Rows.RemoveAt(i);
			}
		}

		private static bool ContainsKey(ArrayList keys, string key)
		{
			// Kept keys are turned to text and compared without regard to case, so the list may
			// hold any objects.
			foreach (object kept in keys)
				if (String.Compare(Convert.ToString(kept), key, true) == 0)
					return true;
			return false;
		}
		#endregion

		#region Job values
		public object GetJobValue(string key)
		{
			return GetJobValue(key, null);
		}

		public object GetJobValue(string key, object defaultValue)
		{
			return GetValue("JobValues", key, defaultValue, JobGroupName, JobPackageName);
		}

		public object GetJobValue(string key, object defaultValue, IPackage package)
		{
			return GetValue("JobValues", key, defaultValue, GroupOf(package), NameOf(package));
		}

		public object GetJobValue(string key, object defaultValue, string packageGroupName, string packageName)
		{
			return GetValue("JobValues", key, defaultValue, packageGroupName, packageName);
		}

		public bool SetJobValue(string key, object value, Category category, string changedBy)
		{
			return SetJobValue(key, value, category, changedBy, JobGroupName, JobPackageName);
		}

		public bool SetJobValue(string key, object value, Category category, string changedBy, IPackage package)
		{
			return SetJobValue(key, value, category, changedBy, GroupOf(package), NameOf(package));
		}

		public bool SetJobValue(string key, object value, Category category, string changedBy, string packageGroupName, string packageName)
		{
			SetValue("JobValues", key, value, category, changedBy, packageGroupName, packageName);
			// Raised only after the row is written, so handlers that read the blob see the new
			// value; the method returns true in every case.
			if (JobDataChanged != null)
				JobDataChanged(this, new DataChangedEventArgs(category, key, value));
			return true;
		}

		public bool DeleteJobValue(string key)
		{
			return DeleteValue("JobValues", key, JobGroupName, JobPackageName);
		}

		public bool DeleteJobValue(string key, IPackage package)
		{
			return DeleteValue("JobValues", key, GroupOf(package), NameOf(package));
		}

		public bool JobValueExists(string key)
		{
			return FindValue("JobValues", key, JobGroupName, JobPackageName) != null;
		}

		public bool JobValueExists(string key, IPackage package)
		{
			return FindValue("JobValues", key, GroupOf(package), NameOf(package)) != null;
		}

		public ArrayList QueryPackages(string packageGroupName)
		{
			return QueryPackages(blobData.Tables["JobValues"], packageGroupName, null);
		}

		public void ClearJobValuesForPackage(IPackage package)
		{
			ClearPackage("JobValues", package, null);
		}

		public void ClearJobValuesForPackage(IPackage package, ArrayList keysKept)
		{
			ClearPackage("JobValues", package, keysKept);
		}

		/// <summary>
		/// True until the job has been saved or opened.
		/// </summary>
		public bool NewJob
		{
			get { return newJob; }
		}
		#endregion

		#region State values
		public object GetStateValue(string key)
		{
			return GetStateValue(key, null);
		}

		public object GetStateValue(string key, object defaultValue)
		{
			// State values share the job value layout but sit in their own table, which
			// GetJobDataSet leaves out and SetJobDataSet leaves untouched.
			return GetValue("StateValues", key, defaultValue, JobGroupName, JobPackageName);
		}

		public object GetStateValue(string key, object defaultValue, IPackage package)
		{
			return GetValue("StateValues", key, defaultValue, GroupOf(package), NameOf(package));
		}

		public bool SetStateValue(string key, object value, Category category, string changedBy)
		{
			// Unlike SetJobValue, no JobDataChanged event is raised for state values.
			SetValue("StateValues", key, value, category, changedBy, JobGroupName, JobPackageName);
			return true;
		}

		public bool SetStateValue(string key, object value, Category category, string changedBy, IPackage package)
		{
			SetValue("StateValues", key, value, category, changedBy, GroupOf(package), NameOf(package));
			return true;
		}

		public bool StateValueExists(string key)
		{
			return FindValue("StateValues", key, JobGroupName, JobPackageName) != null;
		}

		public bool DeleteStateValue(string key)
		{
			return DeleteValue("StateValues", key, JobGroupName, JobPackageName);
		}

		public ArrayList QueryStatePackages(string packageGroupName)
		{
			return QueryPackages(blobData.Tables["StateValues"], packageGroupName, null);
		}

		public void ClearStateValuesForPackage(IPackage package)
		{
			ClearPackage("StateValues", package, null);
		}
		#endregion

		#region Print values
		public void ClearPrintValues()
		{
			printValues.Clear();
		}

		public void SetPrintValue(string key, object value)
		{
			printValues[key] = value;
		}

		public object GetPrintValue(string key)
		{
			// The Hashtable indexer returns null for a missing key, so this overload cannot tell a
			// missing key from a stored null; the overload with a default can.
			return printValues[key];
		}

		public object GetPrintValue(string key, object defaultValue)
		{
			return printValues.ContainsKey(key) ? printValues[key] : defaultValue;
		}

		public bool PrintValueExists(string key)
		{
			return printValues.ContainsKey(key);
		}
		#endregion

		#region Parent values
		public object GetParentValue(ParentDataLevel level, string key)
		{
			return GetParentValue(level, key, null);
		}

		public object GetParentValue(ParentDataLevel level, string key, object defaultValue)
		{
			// The level is looked up by its enum name, so a value written for one level is not
			// seen from another.
			DataRow row = blobData.Tables["ParentValues"].Rows.Find(new object[] { level.ToString(), key });
			return row == null ? defaultValue : row["Value"];
		}

		public void SetParentValue(ParentDataLevel level, string key, object value)
		{
			DataTable table = blobData.Tables["ParentValues"];
			DataRow row = table.Rows.Find(new object[] { level.ToString(), key });
			if (row == null)
				row = table.Rows.Add(level.ToString(), key, value);
			row["Value"] = value;
		}

		public bool ParentValueExists(ParentDataLevel level, string key)
		{
			return blobData.Tables["ParentValues"].Rows.Find(new object[] { level.ToString(), key }) != null;
		}
		#endregion

		#region Orders
		private class OrderSection : IDataBlobOrderSection
		{
			private int orderID;

			public OrderSection(int orderID)
			{
				this.orderID = orderID;
			}

			public int OrderID { get { return orderID; } }

			public override string ToString()
			{
				return orderID.ToString();
			}
		}

		public IDataBlobOrderSection CreateOrder()
		{
			DataTable orders = blobData.Tables["Orders"];
			// New IDs are one above the highest in use, starting at 1: with orders 1, 2 and 5 the
			// next is 6, and with none it is 1.
			int orderID = 1;
			foreach (DataRow row in orders.Rows)
				orderID = Math.Max(orderID, (int)row["OrderID"] + 1);
			orders.Rows.Add(orderID, DateTime.Now);
			return new OrderSection(orderID);
		}

		public ArrayList GetAllOrderSections()
		{
			ArrayList sections = new ArrayList();
			// Sorted by OrderID ascending, so the last section has the highest ID.
			foreach (DataRow row in blobData.Tables["Orders"].Select(null, "OrderID"))
				sections.Add(new OrderSection((int)row["OrderID"]));
			return sections;
		}

		public IDataBlobOrderSection GetMostRecentOrder()
		{
			ArrayList sections = GetAllOrderSections();
			// Most recent means the highest ID, not the newest Timestamp; null when the job has no
			// order.
			return sections.Count == 0 ? null : (IDataBlobOrderSection)sections[sections.Count - 1];
		}

		public object GetOrderValue(string key, int orderID, object defaultValue, IPackage package)
		{
			// The key order matches the OrderValues primary key: order, group, package, key.
			DataRow row = blobData.Tables["OrderValues"].Rows.Find(new object[] { orderID, GroupOf(package), NameOf(package), key });
			return row == null ? defaultValue : row["Value"];
		}

		public bool SetOrderValue(string key, int orderID, object value, IPackage package)
		{
			DataTable table = blobData.Tables["OrderValues"];
			DataRow row = table.Rows.Find(new object[] { orderID, GroupOf(package), NameOf(package), key });
			if (row == null)
			{
				row = table.NewRow();
				row["OrderID"] = orderID;
				row["PackageGroupName"] = GroupOf(package);
				row["PackageName"] = NameOf(package);
				row["Key"] = key;
				table.Rows.Add(row);
			}
			row["Value"] = value;
			row["Timestamp"] = DateTime.Now;
			return true;
		}

		public ArrayList QueryOrderPackages(string packageGroupName, int orderID)
		{
			// The filter text is built from the integer, so only the given order's rows are
			// considered.
			return QueryPackages(blobData.Tables["OrderValues"], packageGroupName, "OrderID = " + orderID);
		}

		public void ClearOrderValuesForPackage(IPackage package, int orderID, bool removePackage)
		{
			DataTable table = blobData.Tables["OrderValues"];
			// Select returns an array, so rows can be removed from the table while the loop runs.
			foreach (DataRow row in table.Select("OrderID = " + orderID))
				if (String.Compare((string)row["PackageGroupName"], GroupOf(package), true) == 0 && String.Compare((string)row["PackageName"], NameOf(package), true) == 0)
					table.Rows.Remove(row);
		}

		/// <summary>
		/// Copies every package of a group in an order under another group name, into the order
		/// or into the state values.
		/// </summary>
		public void CopyOrderPackageGroup(string fromGroupName, string toGroupName, int orderID, BlobSection targetSection)
		{
			// Iterates a snapshot array, so rows that SetOrderValue adds during the loop are not
			// visited again.
			foreach (DataRow row in blobData.Tables["OrderValues"].Select("OrderID = " + orderID))
			{
				if (String.Compare((string)row["PackageGroupName"], fromGroupName, true) != 0)
					continue;
				// Only the group changes; package names and keys are kept.
				IPackage target = GetPackage(toGroupName, (string)row["PackageName"]);
				if (targetSection == BlobSection.State)
					SetStateValue((string)row["Key"], row["Value"], Category.Transient, String.Empty, target);
				else
					SetOrderValue((string)row["Key"], orderID, row["Value"], target);
			}
		}

		/// <summary>
		/// Values of the order itself, outside any package.
		/// </summary>
		public object GetParentOrderValue(string key, int orderID)
		{
			return GetParentOrderValue(key, orderID, null);
		}

		public object GetParentOrderValue(string key, int orderID, object defaultValue)
		{
			// Parent order values live in the package with an empty group and name; GroupOf and
			// NameOf pass those names through unchanged, matching ParentOrderValueExists.
			return GetOrderValue(key, orderID, defaultValue, GetPackage(String.Empty, String.Empty));
		}

		public bool ParentOrderValueExists(string key, int orderID)
		{
			return blobData.Tables["OrderValues"].Rows.Find(new object[] { orderID, String.Empty, String.Empty, key }) != null;
		}
		#endregion

		#region Owners and related jobs
		public ArrayList GetOwnersList()
		{
			ArrayList owners = new ArrayList();
			foreach (DataRow row in blobData.Tables["Owners"].Rows)
				owners.Add(row["OwnerName"]);
			return owners;
		}

		public void AddOwner(string ownerName, string ownerVersion, Guid ownerID)
		{
			// A duplicate name is ignored, and the version and ID given first stay.
			if (!OwnerNameExists(ownerName))
				blobData.Tables["Owners"].Rows.Add(ownerName, ownerVersion, ownerID);
		}

		public bool OwnerNameExists(string ownerName)
		{
			// Single quotes are doubled so that a name holding one stays a single string literal
			// in the filter: a'b becomes 'a''b'. The match ignores case.
			return blobData.Tables["Owners"].Select("OwnerName = '" + ownerName.Replace("'", "''") + "'").Length > 0;
		}

		/// <summary>
		/// The earlier jobs of the same patient, oldest first; null when there are none.
		/// </summary>
		public ICollection HistoricalJobBlobs
		{
			get { return historicalJobBlobs; }
		}

		/// <summary>
		/// The most recent of the earlier jobs of the same patient.
		/// </summary>
		public IDataAccessible RecentJobBlob
		{
			get { return recentJobBlob; }
		}

		/// <summary>
		/// Hands the blob the earlier jobs of its patient, oldest first.
		/// </summary>
		public void SetHistoricalJobBlobs(ArrayList blobs)
		{
			// An empty list counts as none.
			historicalJobBlobs = (blobs == null || blobs.Count == 0) ? null : blobs;
			// The last element is taken as the most recent, so callers must pass the list oldest
			// first.
			recentJobBlob = historicalJobBlobs == null ? null : (IDataAccessible)blobs[blobs.Count - 1];
		}

		/// <summary>
		/// "Patient - job type and date": the job choosers show the part after the " - ".
		/// </summary>
		public string SummaryString
		{
			get
			{
				object created = GetParentValue(ParentDataLevel.Array, "DateCreated", null);
				// Missing values format as empty text, and Trim removes the outer spaces, so with
				// nothing set the result is "-". The date uses the current culture's short date
				// pattern.
				return String.Format("{0} - {1} {2}", GetParentValue(ParentDataLevel.Patient, "PatientName", ""), GetJobValue("JobType", ""),
					created is DateTime ? ((DateTime)created).ToString("d") : "").Trim();
			}
		}

		/// <summary>
		/// Tables that come with the job beside its values (the B1 orderable items).
		/// </summary>
		public DataSet GetAdditionalDataSet()
		{
			return additionalDataSet;
		}

		public void SetAdditionalDataSet(DataSet dataSet)
		{
			additionalDataSet = dataSet;
		}

		public override string ToString()
		{
			return SummaryString;
		}
		#endregion

		#region Storing
		/// <summary>
		/// The saved tables, with each value written as text beside the name of its type.
		/// </summary>
		public DataSet GetJobDataSet(SerialiseMode mode)
		{
			// Clone copies the schema and constraints but no rows; the rows are imported table by
			// table below.
			DataSet saved = blobData.Clone();
			saved.Tables.Remove("StateValues");
			foreach (DataTable table in saved.Tables)
			{
				foreach (DataRow row in blobData.Tables[table.TableName].Rows)
					table.ImportRow(row);
				// Orders and Owners have no Value column and are copied unchanged.
				if (!table.Columns.Contains("Value"))
					continue;
				// Each value becomes text plus the type name needed to rebuild it; see
				// ValueToText.
				DataColumn text = table.Columns.Add("ValueText", typeof(string));
				DataColumn type = table.Columns.Add("ValueType", typeof(string));
				foreach (DataRow row in table.Rows)
				{
					string typeName;
					row[text] = ValueToText(row["Value"], out typeName);
					row[type] = typeName;
				}
				table.PrimaryKey = null;
				table.Columns.Remove("Value");
			}
			return saved;
		}

		public void SetJobDataSet(DataSet jobData)
		{
			foreach (DataTable table in blobData.Tables)
			{
				// State values survive loading a job. Every other table is emptied first and stays
				// empty when the loaded set lacks it.
				if (table.TableName == "StateValues")
					continue;
				table.Clear();
				DataTable source = jobData.Tables[table.TableName];
				if (source == null)
					continue;
				foreach (DataRow sourceRow in source.Rows)
				{
					DataRow row = table.NewRow();
					foreach (DataColumn column in table.Columns)
					{
						if (column.ColumnName == "Value")
							row[column] = TextToValue(sourceRow["ValueText"] as string, sourceRow["ValueType"] as string) ?? DBNull.Value;
						else if (source.Columns.Contains(column.ColumnName))
							row[column] = sourceRow[column.ColumnName];
					}
					table.Rows.Add(row);
				}
			}
			newJob = false;
		}

		/// <summary>
		/// Writes the job to a file.
		/// </summary>
		public void Save(string fileName)
		{
			// Writing the schema lets ReadSchema in Open restore column types such as Timestamp
			// and OrderID.
			GetJobDataSet(SerialiseMode.All).WriteXml(fileName, XmlWriteMode.WriteSchema);
			newJob = false;
		}

		/// <summary>
		/// Reads a job written by Save.
		/// </summary>
		public static DataBlob Open(string fileName)
		{
			DataSet jobData = new DataSet();
			jobData.ReadXml(fileName, XmlReadMode.ReadSchema);
			// A fresh blob, so the opened job starts with no state or print values.
			DataBlob blob = new DataBlob();
			blob.SetJobDataSet(jobData);
			return blob;
		}

		private static string ValueToText(object value, out string typeName)
		{
			// Null and DBNull give null text and an empty type name, which TextToValue turns back
			// into null.
			if (value == null || value == DBNull.Value)
			{
				typeName = String.Empty;
				return null;
			}
			Type type = value.GetType();
			if (type.IsEnum)
			{
				// Assembly-qualified so that Type.GetType can find enum types outside the core
				// library; the text is the member name.
				typeName = type.AssemblyQualifiedName;
				return value.ToString();
			}
			// System types that implement IConvertible, string and DateTime among them, are stored
			// as readable text.
			if (value is IConvertible && type.Namespace == "System")
			{
				// The full name is enough for Type.GetType to find core library types.
				typeName = type.FullName;
				// The round-trip format keeps the DateTime kind and ticks; other values use the
				// invariant culture, so 1.5 is written as 1.5 on any machine.
				return value is DateTime ? ((DateTime)value).ToString("o") : Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			typeName = "binary";
			using (MemoryStream stream = new MemoryStream())
			{
				// Any other value is binary serialised and base64 encoded; Serialize throws for
				// types that are not marked serialisable.
				new BinaryFormatter().Serialize(stream, value);
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		private static object TextToValue(string text, string typeName)
		{
			if (String.IsNullOrEmpty(typeName))
				return null;
			if (typeName == "binary")
				return new BinaryFormatter().Deserialize(new MemoryStream(Convert.FromBase64String(text)));
			// A type name that cannot be resolved gives null here, and the next line then throws a
			// NullReferenceException.
			Type type = Type.GetType(typeName);
			if (type.IsEnum)
				return Enum.Parse(type, text);
			// RoundtripKind restores the kind that the "o" format wrote.
			if (type == typeof(DateTime))
				return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			// Numbers, booleans, strings and similar values convert back with the invariant
			// culture, matching ValueToText.
			return Convert.ChangeType(text ?? String.Empty, type, CultureInfo.InvariantCulture);
		}
		#endregion
	}
}
