/*
 * Tests of the job data store, each on its own new DataBlob so nothing is shared between them.
 * They cover lookups of job values by key without regard to case and kept apart by package,
 * clearing a package while keeping some keys, the change event, order sections with their own
 * packages, copying an order's package group into the state section, and a save and open through a
 * temporary file. The last test shows which sections the file carries: job, parent and order
 * values and owners come back, state and print values do not.
 */
using System;
using System.Collections;
using System.IO;
using MELTAZA.ELNOREN.Data;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	public class DataBlobTests
	{
		[Fact]
		public void JobValues_AreFoundWhateverTheirCase_AndKeptApartByPackage()
		{
			DataBlob blob = new DataBlob();
			IPackage components = blob.GetPackage("Component Selection", "Components");
			// Stored with no package and read back under a key spelled with a different case, so
			// lookups ignore the case.
			blob.SetJobValue("MTPtoDistalEnd", 120.5, Category.Job, "test");
			blob.SetJobValue("socket", "S1", Category.Job, "test", components);

			Assert.Equal(120.5, blob.GetJobValue("MTPToDistalEnd", 0.0));
			// The package can also be named by its group and name, and those strings are matched
			// without regard to case as well.
			Assert.Equal("S1", blob.GetJobValue("Socket", "", "component selection", "components"));
			// Asked for without a package, the value set only in the components package is not
			// found: each package keeps its own keys.
			Assert.False(blob.JobValueExists("socket"));
			Assert.True(blob.JobValueExists("SOCKET", components));
			Assert.Single(blob.QueryPackages("Component Selection"));

			Assert.True(blob.DeleteJobValue("Socket", components));
			// Once the value is deleted, the lookup falls back to the default it is given.
			Assert.Equal("none", blob.GetJobValue("socket", "none", components));
		}

		[Fact]
		public void ClearJobValuesForPackage_KeepsTheListedKeys()
		{
			DataBlob blob = new DataBlob();
			IPackage filter = blob.GetPackage("Component Filters", "foot");
			blob.SetJobValue("a", 1, Category.Job, "test", filter);
			blob.SetJobValue("b", 2, Category.Job, "test", filter);

			// The list names the keys to keep; "B" keeps "b", so this match also ignores case.
			blob.ClearJobValuesForPackage(filter, new ArrayList(new string[] { "B" }));

			Assert.False(blob.JobValueExists("a", filter));
			Assert.Equal(2, blob.GetJobValue("b", 0, filter));
		}

		[Fact]
		public void JobDataChanged_IsRaisedWithTheKeyAndValue()
		{
			DataBlob blob = new DataBlob();
			DataChangedEventArgs seen = null;
			blob.JobDataChanged += delegate(object sender, DataChangedEventArgs e) { seen = e; };

			blob.SetJobValue("PatientWeight", 80, Category.Clinical, "test");

			Assert.Equal("PatientWeight", seen.Key);
			// The value is reported as it was given, an int, with no conversion.
			Assert.Equal(80, seen.Data);
			Assert.Equal(Category.Clinical, seen.Category);
		}

		[Fact]
		public void Orders_HoldValuesPerOrderAndPackage_AndCopyAGroupToTheState()
		{
			DataBlob blob = new DataBlob();
			// A new blob has no order sections, so there is no most recent order.
			Assert.Null(blob.GetMostRecentOrder());
			IDataBlobOrderSection first = blob.CreateOrder();
			IDataBlobOrderSection second = blob.CreateOrder();
			IPackage item = blob.GetPackage("OrderedItems", "Item1");
			// Each order value is tied to an order id and a package, and the same package holds
			// nothing for the first order.
			blob.SetOrderValue("ArticleNumber", second.OrderID, "1C30", item);
			blob.SetOrderValue("DateSent", second.OrderID, new DateTime(2026, 1, 2), null);

			Assert.Equal(second.OrderID, blob.GetMostRecentOrder().OrderID);
			Assert.Equal(2, blob.GetAllOrderSections().Count);
			Assert.Equal("", blob.GetOrderValue("ArticleNumber", first.OrderID, "", item));
			Assert.Equal("1C30", blob.GetOrderValue("articlenumber", second.OrderID, "", item));
			Assert.Single(blob.QueryOrderPackages("OrderedItems", second.OrderID));
			Assert.Empty(blob.QueryOrderPackages("OrderedItems", first.OrderID));

			// The second order's package group is copied into the state section under a new group
			// name, and the copy keeps the values.
			blob.CopyOrderPackageGroup("OrderedItems", "OrderedItemsForReview", second.OrderID, BlobSection.State);
			IPackage copied = (IPackage)blob.QueryStatePackages("OrderedItemsForReview")[0];
			Assert.Equal("1C30", blob.GetStateValue("ArticleNumber", "", copied));

			// Afterwards the package is no longer listed for that order.
			blob.ClearOrderValuesForPackage(item, second.OrderID, true);
			Assert.Empty(blob.QueryOrderPackages("OrderedItems", second.OrderID));
		}

		[Fact]
		public void SaveThenOpen_BringsBackJobParentAndOrderValuesAndOwners_ButNotStateOrPrintValues()
		{
			DataBlob blob = new DataBlob();
			IPackage config = blob.GetPackage("Component Selection", "Config");
			DateTime created = new DateTime(2026, 12, 13, 10, 30, 0);
			blob.SetJobValue("PatientWeight", 82.5, Category.Clinical, "test");
			blob.SetJobValue("PatientMobility", 3, Category.Clinical, "test");
			blob.SetJobValue("IsFreeForm", true, Category.Job, "test");
			blob.SetJobValue("Side", "l", Category.Job, "test", config);
			blob.SetJobValue("Level", ParentDataLevel.Patient, Category.Job, "test");
			// An enum, a bool and an int array are stored alongside numbers and strings, to show
			// that each kind comes back from the file.
			blob.SetJobValue("Measurements", new int[] { 1, 2, 3 }, Category.Job, "test");
			blob.SetParentValue(ParentDataLevel.Array, "DateCreated", created);
			IDataBlobOrderSection order = blob.CreateOrder();
			blob.SetOrderValue("Quantity", order.OrderID, 2, blob.GetPackage("OrderedItems", "Item1"));
			blob.AddOwner("TT Specification", "", Guid.Empty);
			blob.SetStateValue("osEngine", new object(), Category.Transient, "test");
			blob.SetPrintValue("JobType", "tt");
			string file = Path.GetTempFileName();

			blob.Save(file);
			// The file is deleted right after Open, so the opened blob does not need it any more.
			DataBlob opened = DataBlob.Open(file);
			File.Delete(file);

			Assert.False(opened.NewJob);
			Assert.Equal(82.5, opened.GetJobValue("patientweight"));
			Assert.Equal(3, opened.GetJobValue("PatientMobility"));
			Assert.Equal(true, opened.GetJobValue("IsFreeform"));
			Assert.Equal("l", opened.GetJobValue("side", "", config));
			Assert.Equal(ParentDataLevel.Patient, opened.GetJobValue("Level"));
			Assert.Equal(new int[] { 1, 2, 3 }, (int[])opened.GetJobValue("Measurements"));
			Assert.Equal(created, opened.GetParentValue(ParentDataLevel.Array, "DateCreated"));
			Assert.Equal(2, opened.GetOrderValue("Quantity", order.OrderID, 0, opened.GetPackage("OrderedItems", "Item1")));
			Assert.True(opened.OwnerNameExists("TT Specification"));
			Assert.False(opened.StateValueExists("osEngine"));
			Assert.False(opened.PrintValueExists("JobType"));
		}
	}
}
