using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	/// <summary>
	/// The order tabs (*OrderEditor) in the job window: built from the components tab's limb
	/// build, the summary the window shows, the order kept in the job, and the validity checks.
	/// </summary>
	public class OrderEditorTests
	{
		#region Helpers
		/// <summary>
		/// Opens a new job of a type, completes its build on the components tab as
		/// ComponentEditorTests does, and goes on to the order tab.
		/// </summary>
		private static OrderEditor OpenOrder(JobWindow window, string jobType, string picks, string heights)
		{
			window.NewJob(jobType);
			IEditor specification = window.Editors[0];
			LLComponentEditor components = (LLComponentEditor)window.Editors.Single(e => e is LLComponentEditor);
			window.ActivateEditor(components);
			DataBlob blob = window.JobBlob;
			blob.SetJobValue("PatientMobility", 3, Category.Job, "test");
			blob.SetJobValue("PatientWeight", 80.0, Category.Job, "test");
			blob.SetJobValue("FootSize", 26, Category.Job, "test");
			blob.SetJobValue("HeelHeight", 10, Category.Job, "test");
			foreach (string height in heights.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				blob.SetJobValue(height.Split('=')[0], Convert.ToInt32(height.Split('=')[1]), Category.Job, "test");
			window.ActivateEditor(specification);
			window.ActivateEditor(components);
			foreach (string pick in picks.Split(';'))
			{
				OBRowSelector row = (OBRowSelector)components.Controls.Find(pick.Split('=')[0], true).Single();
				Assert.NotNull(row.SelectItem(pick.Split('=')[1]));
			}
			OrderEditor order = (OrderEditor)window.Editors.Single(e => e is OrderEditor);
			window.ActivateEditor(order);
			return order;
		}

		/// <summary>The TT order tab, its build given the expulsion valve the specification chose.</summary>
		private static OrderEditor OpenTTOrderWithValve(JobWindow window)
		{
			OrderEditor order = OpenOrder(window, "TT", TT[0], TT[1]);
			window.JobBlob.SetJobValue("valve", "VALVE_21Y", Category.Job, "test", window.JobBlob.GetPackage("Component Selection", "Components"));
			window.ActivateEditor(window.Editors.Single(e => e is LLComponentEditor));
			window.ActivateEditor(order);
			return order;
		}

		private static OBOrderList List(OrderEditor order)
		{
			return (OBOrderList)order.Controls.Find("obolItems", true).Single();
		}

		private static List<OrderItem> Items(OrderEditor order)
		{
			return List(order).Cast<OrderItem>().ToList();
		}

		/// <summary>The user's click on the order button.</summary>
		private static void ClickOrder(OrderEditor order)
		{
			typeof(OrderEditor).GetMethod("btnShowOrderSummary_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(order, new object[] { order, EventArgs.Empty });
		}

		/// <summary>The job written to a file and opened again, on the order tab of the job opened.</summary>
		private static OrderEditor SaveAndOpen(JobWindow window)
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".job");
			window.JobBlob.Save(file);
			window.OpenJob(file);
			File.Delete(file);
			OrderEditor opened = (OrderEditor)window.Editors.Single(e => e is OrderEditor);
			window.ActivateEditor(opened);
			return opened;
		}

		public static IEnumerable<object[]> Builds()
		{
			return ComponentEditorTests.Builds();
		}
		#endregion

		#region Through the job window
		/// <summary>
		/// Each job type's order tab is the window's last tab, lists the build the components tab
		/// chose, and its order button has the window show the ordered lines.
		/// </summary>
		[Theory]
		[MemberData(nameof(Builds))]
		public void OrderTab_ListsTheBuild_AndTheWindowShowsItsSummary(string jobType, string picks, string heights)
		{
			using (JobWindow window = new JobWindow())
			{
				OrderEditor order = OpenOrder(window, jobType, picks, heights);
				Assert.Equal(jobType + "OrderEditor", order.GetType().Name);
				Assert.Equal(jobType + "OrderEditor", order.Name);
				Assert.Same(order, window.Editors.Last());
				Assert.Contains(Items(order), i => i.Text.StartsWith("1E10") && i.Checked);

				ClickOrder(order);

				Assert.NotNull(window.LastOrderSummary);
				Assert.Contains(window.LastOrderSummary, l => l.ArticleNumber.StartsWith("1E10") && l.Quantity == 1 && l.Description == "Standard foot");
				Assert.True((bool)window.JobBlob.GetPrintValue("IncludeJobReport-Order", false));
			}
		}

		/// <summary>
		/// With the setting OrderableItemsFile naming the shipped B1 orderable items, each job the
		/// window shows, new or opened, carries them, and its summary is the B1 list.
		/// </summary>
		[Fact]
		public void B1Items_NamedByTheSetting_AreTheSummaryOfNewAndOpenedJobs()
		{
			using (JobWindow window = new JobWindow())
			{
				window.OrderableItemsFile = "OrderableItems.xml";
				OrderEditor order = OpenOrder(window, "TT", TT[0], TT[1]);
				System.Data.DataSet b1 = window.JobBlob.GetAdditionalDataSet();
				Assert.NotNull(b1);
				Assert.True(b1.Tables.Contains("AZU_OBCD_OrderableItems"));
				// The list hides its checkboxes, those of plain check lines such as a procedure too.
				Assert.False(List(order).ShowCheckboxes);
				Assert.False(((OrderItemCheck)Items(order).Single(i => i.Text == "P-PAT")).ShowCheck);

				ClickOrder(order);
				Assert.Equal("1 x 1E30 - |2 x 1E05 - ", String.Join("|", window.LastOrderSummary.Select(l => l.ToString()).ToArray()));

				ClickOrder(SaveAndOpen(window));
				Assert.Equal("1 x 1E30 - |2 x 1E05 - ", String.Join("|", window.LastOrderSummary.Select(l => l.ToString()).ToArray()));
			}
		}

		/// <summary>
		/// In B1 mode a TF job's specification tab opens in its B1 mode and its order tab is the
		/// B1 one: it lists the build without checkboxes,
		/// quantities or order button, orders from its own list, and comes back with the order when the job is written and opened.
		/// </summary>
		[Fact]
		public void B1Mode_OpensTheTFB1OrderTab_WhichOrdersFromItsOwnList()
		{
			using (JobWindow window = new JobWindow())
			{
				window.B1Mode = true;
				OrderEditor order = OpenOrder(window, "TF", TF[0], TF[1]);
				window.Show();
				ESSpecification specification = (ESSpecification)window.Editors[0];
				Assert.Null(((ESSpecificationHandler)typeof(ESSpecification).GetProperty("ESSpecificationHandler", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(specification, null)).SocketStyleQuestioner);
				Assert.IsType<TFB1OrderEditor>(order);
				Assert.True(List(order).Visible);
				Assert.False(List(order).ShowCheckboxes);
				Assert.False(List(order).ShowQuantities);
				Assert.False(order.Controls.Find("btnShowOrderSummary", true).Single().Visible);
				MethodInfo summary = typeof(OrderEditor).GetMethod("PrepareOrderSummaryFromList", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				Assert.Contains((IOrderLineCollection)summary.Invoke(order, null), l => l.ArticleNumber.StartsWith("1E10"));
				Assert.True(order.ControlValuesToJobData());

				OrderEditor opened = SaveAndOpen(window);
				Assert.IsType<TFB1OrderEditor>(opened);
				Assert.Contains(Items(opened), i => i.Text.StartsWith("1E10") && i.Checked);
			}
		}
		#endregion

		#region The list and the summary
		private static readonly string[] TT = { "obRowSocketAdapter=SA_STD;obRowFoot=F_STD;obRowBKStructural=S_TUBE", "MTPHeight=400;MTPToDistalEnd=150" };
		private static readonly string[] TF = { "obRowSocketAdapter=SA_STD;obRowKnee=K_STD;obRowFoot=F_STD;obRowAKStructural=S_AK;obRowBKStructural=S_TUBE", "IschiiHeight=550;MTPHeight=380" };

		/// <summary>
		/// The component section follows the build: the TF tab lists the knee, the tubes and the
		/// foot chosen, and another knee chosen on the components tab takes its place.
		/// </summary>
		[Fact]
		public void Sections_AreBuiltFromTheLimbBuild()
		{
			using (JobWindow window = new JobWindow())
			{
				OrderEditor order = OpenOrder(window, "TF", TF[0], TF[1]);
				List<string> texts = Items(order).Select(i => i.Text).ToList();
				Assert.Contains("3R60", texts);
				Assert.Contains("4R41", texts);
				Assert.Contains("2R57", texts);
				Assert.Contains(texts, t => t.StartsWith("1E10"));
				Assert.True(window.JobBlob.StateValueExists("TFLimbBuild"));

				// Without a liner the build offers one donning-assist line, the large one ordered
				// once, and the small one is among its alternatives.
				OrderItemDropDown donning = (OrderItemDropDown)Items(order).Single(i => i.Text.StartsWith("99B2"));
				ClickOrder(order);
				Assert.Contains(window.LastOrderSummary, l => l.ArticleNumber == "99B2-L" && l.Quantity == 1);

				donning.SelectedItem = donning.OrderableItems.Cast<OrderableListItem>().Single(o => o.Name == "99B2-S");
				ClickOrder(order);
				Assert.Contains(window.LastOrderSummary, l => l.ArticleNumber == "99B2-S" && l.Quantity == 1);
				Assert.DoesNotContain(window.LastOrderSummary, l => l.ArticleNumber == "99B2-L");
			}
		}

		/// <summary>
		/// The valve line selects the valve the specification chose, not another valve of the catalogue.
		/// </summary>
		[Fact]
		public void ValveLine_SelectsTheValveTheSpecificationChose()
		{
			using (JobWindow window = new JobWindow())
			{
				OrderEditor order = OpenTTOrderWithValve(window);

				Assert.Contains(Items(order), i => i.Text == "21Y");
				Assert.DoesNotContain(Items(order), i => i.Text == "21Y-E");
			}
		}

		/// <summary>
		/// A quantity the user raises, and an option the user ticks, show in the next summary;
		/// an item the user unticks leaves it.
		/// </summary>
		[Fact]
		public void QuantityAndOptionChanges_ShowInTheSummary()
		{
			using (JobWindow window = new JobWindow())
			{
				OrderEditor order = OpenOrder(window, "TT", TT[0], TT[1]);
				List<OrderItem> items = Items(order);
				OrderItemQuantity tube = (OrderItemQuantity)items.Single(i => i.Text == "2R57");
				OrderItemQuantity clamp = (OrderItemQuantity)items.Single(i => i.Text == "2R49");
				OrderItemCheck procedure = (OrderItemCheck)items.Single(i => i.Text == "P-PAT");
				Assert.False(procedure.Checked);

				tube.Quantity = 2;
				procedure.Checked = true;
				clamp.Checked = false;
				ClickOrder(order);

				List<OrderLine> lines = window.LastOrderSummary.ToList();
				Assert.Contains(lines, l => l.ArticleNumber == "2R57" && l.Quantity == 2);
				Assert.Contains(lines, l => l.ArticleNumber == "P-PAT" && l.Quantity == 1);
				Assert.DoesNotContain(lines, l => l.ArticleNumber == "2R49");
			}
		}

		/// <summary>
		/// A quantity the user types into a line's box and leaves by validating the box (Tab or a
		/// click elsewhere, not Return) counts, the first typed into the valve's drop-down line as
		/// well as a second typed into the same box, and is ordered again when the job is saved
		/// and opened.
		/// </summary>
		[Fact]
		public void TypedQuantity_LeftByValidating_SurvivesSaveAndOpen()
		{
			using (JobWindow window = new JobWindow())
			{
				OrderEditor order = OpenTTOrderWithValve(window);
				foreach (string typed in new[] { "21Y=2", "2R57=2", "2R57=3" })
				{
					NumericUpDown box = (NumericUpDown)Items(order).Single(i => i.Text == typed.Split('=')[0]).Controls.Find("udQuantity", true).Single();
					box.Controls.OfType<TextBox>().Single().Text = typed.Split('=')[1];
					typeof(Control).GetMethod("OnValidated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
				}
				ClickOrder(order);
				Assert.Contains(window.LastOrderSummary, l => l.ArticleNumber == "21Y" && l.Quantity == 2);
				Assert.Contains(window.LastOrderSummary, l => l.ArticleNumber == "2R57" && l.Quantity == 3);
				Assert.True(order.ControlValuesToJobData());

				ClickOrder(SaveAndOpen(window));
				Assert.Contains(window.LastOrderSummary, l => l.ArticleNumber == "2R57" && l.Quantity == 3);
			}
		}

		/// <summary>
		/// A line the user writes in (another maker's part, allowed once a row has "other
		/// manufacturer") is kept in the job's order, marked freeform, and is listed again with its
		/// text and quantity when the job is written and opened.
		/// </summary>
		[Fact]
		public void FreeformLine_SurvivesSaveAndOpen()
		{
			using (JobWindow window = new JobWindow())
			{
				OrderEditor order = OpenOrder(window, "TT", TT[0], TT[1]);
				// "Other manufacturer" on the components tab's foot row, then back to the order tab.
				window.ActivateEditor(window.Editors.Single(e => e is LLComponentEditor));
				LowerLimbBuild build = (LowerLimbBuild)window.JobBlob.GetStateValue("TTLimbBuild");
				build.SelectFoot("%nob%");
				build.FootComponentStatus.CurrentProperties = null;
				Assert.True(build.FootComponentStatus.ItemOtherManufacturerSelected);
				window.ActivateEditor(order);
				OrderItemQuantityFreeform blank = Items(order).OfType<OrderItemQuantityFreeform>().Single();

				blank.DescriptionText = "Carbon foot by another maker";
				blank.Checked = true;
				blank.Quantity = 2;
				Assert.True(order.ControlValuesToJobData());

				OrderEditor opened = SaveAndOpen(window);
				Assert.NotSame(order, opened);
				OrderItemQuantityFreeform restored = Items(opened).OfType<OrderItemQuantityFreeform>().First();
				Assert.Equal("Carbon foot by another maker", restored.DescriptionText);
				Assert.Equal(2, restored.Quantity);
				Assert.True(restored.Checked);
			}
		}

		/// <summary>
		/// A dummy row (an article whose alternatives found nothing) stays hidden as its section
		/// lays out in the window shown, and takes no room: the section's shown rows fill its height.
		/// </summary>
		[Fact]
		public void DummyItem_StaysHiddenAndTakesNoHeight_InItsSection()
		{
			using (JobWindow window = new JobWindow())
			{
				OrderEditor order = OpenOrder(window, "TF", TF[0], TF[1]);
				window.Show();
				((RadioButton)order.Controls.Find("rbShowStandardOrderInfo", true).Single()).Checked = true;
				OrderItemDummy dummy = Items(order).OfType<OrderItemDummy>().First();
				OrderSection section = (OrderSection)dummy.Parent;
				section.LayoutSection();

				Assert.False(dummy.Visible);
				Assert.Equal(section.Height, section.Controls.Cast<Control>().Where(c => c.Visible).Sum(c => c.Height));
			}
		}

		/// <summary>
		/// The "ItemN" packages of the saved order are numbered alike by the base save (article,
		/// quantity) and the limb save (catalogue product and component type): dummy rows take no
		/// number, so each package's component type belongs to its own article.
		/// </summary>
		[Fact]
		public void ItemNumbering_SkipsDummyRows_InBothSaves()
		{
			using (JobWindow window = new JobWindow())
			{
				OrderEditor order = OpenOrder(window, "TF", TF[0], TF[1]);
				List<OrderItem> items = Items(order);
				// A dummy row comes before a numbered one (and Last throws without a dummy).
				Assert.IsNotType<OrderItemDummy>(items.SkipWhile(i => !(i is OrderItemDummy)).Last());
				Assert.True(order.ControlValuesToJobData());

				DataBlob blob = window.JobBlob;
				IDataBlobOrderSection current = blob.GetMostRecentOrder();
				List<OrderItem> numbered = items.Where(i => !(i is OrderItemDummy)).ToList();
				int checkedPackages = 0;
				for (int n = 1; n <= numbered.Count; n++)
				{
					OrderItem item = numbered[n - 1];
					IPackage package = blob.GetPackage("OrderedItems", "Item" + n);
					Assert.Equal(item.Text, blob.GetOrderValue("ArticleNumber", current.OrderID, null, package));
					PropertyValueCollection article = item.AssociatedData as PropertyValueCollection;
					if (article != null)
					{
						Assert.Equal(article["componentTypeName"].getFirstValueOrDefault(""), blob.GetOrderValue("OSComponentType", current.OrderID, null, package));
						checkedPackages++;
					}
				}
				Assert.True(checkedPackages > 0);
			}
		}
		#endregion

		#region Validity
		/// <summary>
		/// The TT tab holds an order back while the photo tab is missing, and the limb tabs while
		/// the specification is missing; other statuses pass unchanged.
		/// </summary>
		[Fact]
		public void ValidityChecks_RaiseMissingPhotosAndSpecificationToInvalid()
		{
			using (JobWindow window = new JobWindow())
			{
				OrderEditor order = OpenOrder(window, "TT", TT[0], TT[1]);
				MethodInfo check = typeof(OrderEditor).GetMethod("GetJobValidityWarningsForEditor", BindingFlags.Instance | BindingFlags.NonPublic);

				object[] photos = { "TTFotoEditor", ValidStatus.Missing, "" };
				Assert.True((bool)check.Invoke(order, photos));
				Assert.Equal(ValidStatus.Invalid, photos[1]);
				Assert.Equal("Incomplete photo data", photos[2]);

				object[] specification = { "Specification", ValidStatus.Missing, "" };
				Assert.True((bool)check.Invoke(order, specification));
				Assert.Equal(ValidStatus.Invalid, specification[1]);

				object[] valid = { "TTFotoEditor", ValidStatus.Valid, "" };
				Assert.True((bool)check.Invoke(order, valid));
				Assert.Equal(ValidStatus.Valid, valid[1]);
				Assert.Equal("", valid[2]);
			}
		}

		/// <summary>
		/// The amputation side, stored as the number of AmpSide, reaches the build as its side.
		/// </summary>
		[Fact]
		public void AmputationSide_IsReadAsTheStoredNumber()
		{
			using (JobWindow window = new JobWindow())
			{
				OrderEditor order = OpenOrder(window, "TT", TT[0], TT[1]);
				window.JobBlob.SetJobValue("AmputationSide", (int)AmpSide.Right, Category.Job, "test");
				order.JobDataToControlValues();
				Assert.Equal("r", ((LimbBuild)window.JobBlob.GetStateValue("TTLimbBuild")).Side);
			}
		}
		#endregion
	}
}
