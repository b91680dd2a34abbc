using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Plugin;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// The job window: the host of the editors. It opens a job of a type with a tab for each
	/// editor of that type that the program holds, drives the editors through their lifecycle and
	/// saves and opens jobs as files.
	/// </summary>
	public class JobWindow : Form
	{
		#region Fields
		/// <summary>The job types that File, New offers.</summary>
		public static readonly string[] JobTypes = new string[] { "TT", "TF", "KD", "HD", "Symes", "Chopart",
			"MyoTR", "MyoTH", "MyoSD", "MyoED", "MyoWD", "MyoTC", "BPTR", "BPTH", "BPSD", "BPED", "BPWD", "BPTC",
			"CosmeticTR", "CosmeticTH", "CosmeticSD", "CosmeticED", "CosmeticWD", "CosmeticTC" };
		private const string JobFileFilter = "Job files (*.job)|*.job|All files (*.*)|*.*";
		private MenuStrip menuStrip = new MenuStrip();
		private TabControl tabEditors = new TabControl();
		private StatusStrip statusStrip = new StatusStrip();
		private ToolStripStatusLabel lblStatus = new ToolStripStatusLabel();
		private ApplicationSettings commonAppSettings;
		private DataBlob jobBlob;
		private string orderableItemsFile;
		private IOrderLineCollection lastOrderSummary;
		private List<IEditor> editors = new List<IEditor>();
		private IEditor activeEditor;
		private List<IAboutPlugin> aboutPlugins = new List<IAboutPlugin>();
		private string helpBaseFileName = String.Empty;
		private string customerNotice;
		private bool customerNoticePending;
		private bool b1Mode;
		private List<Tuple<ToolStripItem, ToolStripItemCollection, int>> shownEditorMenuItems = new List<Tuple<ToolStripItem, ToolStripItemCollection, int>>();
		#endregion

		public JobWindow()
		{
			commonAppSettings = new ApplicationSettings(typeof(JobWindow).Assembly.GetName());
			b1Mode = Convert.ToBoolean(commonAppSettings.GetMachineSetting("B1Mode", "false"));
			orderableItemsFile = commonAppSettings.GetMachineSetting("OrderableItemsFile", String.Empty);
			Text = "MELTAZA ELNOREN";
			Size = new Size(1024, 768);
			tabEditors.Dock = DockStyle.Fill;
			tabEditors.SelectedIndexChanged += new EventHandler(tabEditors_SelectedIndexChanged);
			statusStrip.Items.Add(lblStatus);
			BuildMenus();
			FindAboutPlugins();
			Controls.Add(tabEditors);
			Controls.Add(statusStrip);
			Controls.Add(menuStrip);
			MainMenuStrip = menuStrip;
		}

		#region Menus
		private void BuildMenus()
		{
			ToolStripMenuItem file = new ToolStripMenuItem("&File");
			ToolStripMenuItem newJob = new ToolStripMenuItem("&New job");
			foreach (string jobType in JobTypes)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(jobType);
				item.Tag = jobType;
				item.Click += new EventHandler(newJob_Click);
				newJob.DropDownItems.Add(item);
			}
			file.DropDownItems.Add(newJob);
			file.DropDownItems.Add(new ToolStripMenuItem("&Open job...", null, new EventHandler(open_Click)));
			file.DropDownItems.Add(new ToolStripMenuItem("&Save job...", null, new EventHandler(save_Click)));
			file.DropDownItems.Add(new ToolStripMenuItem("&Print...", null, new EventHandler(print_Click)));
			file.DropDownItems.Add(new ToolStripSeparator());
			file.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, new EventHandler(delegate { Close(); })));
			ToolStripMenuItem tools = new ToolStripMenuItem("&Tools");
			// The editors' items name the menu they join by its global name: Tools is "extras".
			tools.Name = "extras";
			tools.DropDownItems.Add(new ToolStripMenuItem("&Limb statistics...", null, new EventHandler(limbStatistics_Click)));
			ToolStripMenuItem help = new ToolStripMenuItem("&Help");
			help.DropDownItems.Add(new ToolStripMenuItem("&About...", null, new EventHandler(about_Click)));
			menuStrip.Items.Add(file);
			menuStrip.Items.Add(tools);
			menuStrip.Items.Add(help);
		}

		private void newJob_Click(object sender, EventArgs e)
		{
			NewJob((string)((ToolStripMenuItem)sender).Tag);
		}

		private void open_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = JobFileFilter;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenJob(dialog.FileName);
			}
		}

		private void save_Click(object sender, EventArgs e)
		{
			if (jobBlob == null)
				return;
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = JobFileFilter;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					SaveJob(dialog.FileName);
			}
		}

		private void about_Click(object sender, EventArgs e)
		{
			using (AboutWindow about = new AboutWindow(aboutPlugins, GetDatabaseInfo()))
				about.ShowDialog(this);
		}
		#endregion

		#region About plug-ins
		/// <summary>
		/// Creates the about plug-ins of the loaded assemblies and asks them for the help base
		/// file name that context help opens topics under.
		/// </summary>
		private void FindAboutPlugins()
		{
			foreach (Type type in LoadedTypes())
			{
				if (type.IsAbstract || !typeof(IAboutPlugin).IsAssignableFrom(type))
					continue;
				IAboutPlugin plugin = (IAboutPlugin)Activator.CreateInstance(type);
				aboutPlugins.Add(plugin);
				AboutPluginContext context = new AboutPluginContext("GetHelpBaseFileName");
				plugin.PerformAction(context);
				if (helpBaseFileName.Length == 0 && context.Answer != null)
					helpBaseFileName = context.Answer.ToString();
			}
		}

		public IList<IAboutPlugin> AboutPlugins
		{
			get { return aboutPlugins.AsReadOnly(); }
		}

		/// <summary>
		/// The databases the editors use, a line each ("name on server: release version of date"),
		/// from the editors' static GetDBInfo(server, user, password) methods: each returns rows of
		/// server, database name, release version and release date, a column a database.
		/// </summary>
		public List<string> GetDatabaseInfo()
		{
			List<string> lines = new List<string>();
			foreach (Type type in LoadedTypes())
			{
				MethodInfo getDBInfo = type.GetMethod("GetDBInfo", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string), typeof(string), typeof(string) }, null);
				if (getDBInfo == null || getDBInfo.ReturnType != typeof(string[,]))
					continue;
				string[,] dbInfo;
				try
				{
					dbInfo = (string[,])getDBInfo.Invoke(null, new object[] { commonAppSettings.GetMachineSetting("DBDefaultServerName", String.Empty),
						commonAppSettings.GetMachineSetting("DBDefaultUserName", String.Empty), commonAppSettings.GetMachineSetting("DBDefaultUserPassword", String.Empty) });
				}
				catch (TargetInvocationException e)
				{
					lines.Add(type.Name + ": " + e.InnerException.Message);
					continue;
				}
				for (int column = 0; column < dbInfo.GetLength(1); column++)
				{
					string line = String.Format("{0} on {1}: release {2} of {3}", dbInfo[1, column], dbInfo[0, column], dbInfo[2, column], dbInfo[3, column]);
					if (!lines.Contains(line))
						lines.Add(line);
				}
			}
			return lines;
		}

		/// <summary>
		/// What the window asks an about plug-in, and its answer.
		/// </summary>
		private class AboutPluginContext : IAboutPluginContext
		{
			private string anyText;
			private object answer;

			public AboutPluginContext(string anyText)
			{
				this.anyText = anyText;
			}

			public string AnyText { get { return anyText; } }
			public object AnyObject { set { answer = value; } }
			public object Answer { get { return answer; } }
		}
		#endregion

		#region Jobs
		public DataBlob JobBlob
		{
			get { return jobBlob; }
		}

		/// <summary>
		/// Whether the window runs in B1 mode (machine setting B1Mode): each job it shows gets the
		/// state value B1Mode the editors read, and a TF job's order tab is the B1 one.
		/// </summary>
		public bool B1Mode
		{
			get { return b1Mode; }
			set { b1Mode = value; }
		}

		/// <summary>
		/// The file of B1 orderable items (machine setting OrderableItemsFile, taken from the data
		/// folder when relative) that the window gives each job it shows outside B1 mode; empty for none.
		/// </summary>
		public string OrderableItemsFile
		{
			get { return orderableItemsFile; }
			set { orderableItemsFile = value; }
		}

		/// <summary>
		/// The editors of the open job, in tab order.
		/// </summary>
		public IList<IEditor> Editors
		{
			get { return editors.AsReadOnly(); }
		}

		/// <summary>
		/// Opens a new job of a type.
		/// </summary>
		public void NewJob(string jobType)
		{
			DataBlob blob = new DataBlob();
			blob.SetJobValue("JobType", jobType, Category.Job, Name);
			blob.SetParentValue(ParentDataLevel.Session, "DateCreated", DateTime.Now);
			blob.SetParentValue(ParentDataLevel.Array, "DateCreated", DateTime.Now);
			UpgradeJob(blob, false);
			ShowJob(blob);
		}

		/// <summary>
		/// The orderable items the B1 system hands in with a job (table AZU_OBCD_OrderableItems in
		/// the file OrderableItemsFile names), which the order tabs offer as the B1 list; null without the file.
		/// </summary>
		private System.Data.DataSet LoadOrderableItems()
		{
			if (String.IsNullOrEmpty(orderableItemsFile))
				return null;
			string fileName = System.IO.Path.Combine(ApplicationSettings.DataPath, orderableItemsFile);
			if (!System.IO.File.Exists(fileName))
				return null;
			System.Data.DataSet orderableItems = new System.Data.DataSet();
			orderableItems.ReadXml(fileName, System.Data.XmlReadMode.ReadSchema);
			return orderableItems;
		}

		/// <summary>
		/// Opens a job saved as a file, upgraded first when an older release saved it.
		/// </summary>
		public void OpenJob(string fileName)
		{
			DataBlob blob = DataBlob.Open(fileName);
			UpgradeJob(blob, true);
			blob.SetHistoricalJobBlobs(FindHistoricalJobBlobs(fileName, blob));
			ShowJob(blob);
		}

		/// <summary>
		/// Takes the editors' values into the job and writes it to a file. Nothing is written
		/// while an editor reports an invalid value.
		/// </summary>
		public bool SaveJob(string fileName)
		{
			InvalidElementCollection invalidElements = new InvalidElementCollection();
			ValidStatus status = ValidStatus.Valid;
			foreach (IEditor editor in editors)
				status = MELTAZA.ELNOREN.Editors.Editor2.GetCombinedStatus(status, editor.ControlValuesValid(invalidElements));
			if (status >= ValidStatus.Invalid)
			{
				if (!invalidElements.PreventWarningDialog && Visible)
					MessageBox.Show(this, String.Join(Environment.NewLine, invalidElements.Messages.ToArray()), "The job cannot be saved");
				return false;
			}
			foreach (IEditor editor in editors)
				editor.ControlValuesToJobData();
			foreach (IEditor editor in editors)
				editor.PrepareForSave();
			jobBlob.Save(fileName);
			ShowStatus("Saved " + fileName);
			return true;
		}

		/// <summary>
		/// Closes the open job, if any, and shows a tab for each editor of the blob's job type.
		/// </summary>
		private void ShowJob(DataBlob blob)
		{
			CloseJob();
			jobBlob = blob;
			string jobType = (string)blob.GetJobValue("JobType", String.Empty);
			Text = "MELTAZA ELNOREN - " + jobType;
			blob.SetStateValue("B1Mode", b1Mode, Category.Transient, Name);
			// In B1 mode the order tabs order from their own list and never fill the B1 one.
			blob.SetAdditionalDataSet(b1Mode ? null : LoadOrderableItems());
			foreach (string editorName in EditorNames(jobType, b1Mode))
			{
				IEditor editor = CreateEditor(editorName, blob);
				if (editor != null)
					editors.Add(editor);
			}
			foreach (IEditor editor in editors)
			{
				editor.Language = commonAppSettings.GetMachineSetting("Language", "en");
				editor.CountryID = commonAppSettings.GetMachineSetting("CountryID", String.Empty);
				editor.ExecutionPath = AppDomain.CurrentDomain.BaseDirectory;
				editor.OBRootPath = AppDomain.CurrentDomain.BaseDirectory;
				editor.CommonAppSettings = commonAppSettings;
				editor.SetDatabaseDefaults(commonAppSettings.GetMachineSetting("DBDefaultServerName", String.Empty), commonAppSettings.GetMachineSetting("DBDefaultUserName", String.Empty), commonAppSettings.GetMachineSetting("DBDefaultUserPassword", String.Empty));
				// In B1 mode the specification tab opens in its B1 mode.
				if (b1Mode && editor is ESSpecification)
					((ESSpecification)editor).Initialise(ESMode.B1);
				else
					editor.Initialise();
				editor.SetDataBlob(blob);
				Subscribe(editor);
			}
			foreach (IEditor editor in editors)
				editor.CompleteJobInitialisation();
			foreach (IEditor editor in editors)
			{
				editor.JobDataToControlValues();
				// The page joins the tab control first, so the editor is docked into a page of its
				// full size: Mono's scrolling panels fail to lay out in a page too small for them.
				TabPage page = new TabPage(editor.MyDisplayName);
				tabEditors.TabPages.Add(page);
				Control control = editor as Control;
				if (control != null)
				{
					control.Dock = DockStyle.Fill;
					page.Controls.Add(control);
				}
				page.Tag = editor;
			}
			if (editors.Count > 0)
				ActivateEditor(editors[0]);
			ShowStatus(editors.Count == 0 ? "No editor of this job type is in the program yet." : String.Empty);
		}

		private void CloseJob()
		{
			HideEditorMenus();
			foreach (IEditor editor in editors)
				editor.PrepareForClose();
			editors.Clear();
			activeEditor = null;
			// Under Mono the tab control fails when its pages go while one is selected and the focus is in it.
			tabEditors.SelectedIndex = -1;
			tabEditors.TabPages.Clear();
			jobBlob = null;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			CloseJob();
			base.OnFormClosing(e);
		}
		#endregion

		#region Job upgrades
		/// <summary>
		/// Runs on a job the loadable upgrades of its job type (named after it, as
		/// TTCompatibility5_2 for TT) whose target version is newer than the job's "DataVersion",
		/// and shows the notice an upgrade leaves for the customer. A new job is only stamped with
		/// the current version (so that it is not taken for an old one when opened again); the
		/// notice, about the catalogue release a job was saved with, is for opened jobs.
		/// </summary>
		private void UpgradeJob(DataBlob blob, bool showNotice)
		{
			string jobType = (string)blob.GetJobValue("JobType", String.Empty);
			if (jobType.Length == 0)
				return;
			double jobVersion = Convert.ToDouble(blob.GetJobValue("DataVersion", 0.0), System.Globalization.CultureInfo.InvariantCulture);
			foreach (Type type in LoadedTypes())
			{
				if (type.IsAbstract || !typeof(Compatibility).IsAssignableFrom(type) || !type.Name.StartsWith(jobType + "Compatibility", StringComparison.Ordinal))
					continue;
				LoadableCompatibilityAttribute loadable = (LoadableCompatibilityAttribute)Attribute.GetCustomAttribute(type, typeof(LoadableCompatibilityAttribute));
				if (loadable == null || !loadable.Loadable)
					continue;
				Compatibility compatibility = (Compatibility)Activator.CreateInstance(type);
				// The target version is the upgrade's own (protected) business; the window reads it
				// as it finds the upgrade, by reflection.
				PropertyInfo targetVersion = type.GetProperty("TargetVersion", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if ((double)targetVersion.GetValue(compatibility, null) <= jobVersion)
					continue;
				compatibility.JobBlob = blob;
				compatibility.OBRootPath = AppDomain.CurrentDomain.BaseDirectory;
				compatibility.CommonAppSettings = commonAppSettings;
				compatibility.SetDatabaseDefaults(commonAppSettings.GetMachineSetting("DBDefaultServerName", String.Empty), commonAppSettings.GetMachineSetting("DBDefaultUserName", String.Empty), commonAppSettings.GetMachineSetting("DBDefaultUserPassword", String.Empty));
				compatibility.UpdateBlob();
				if (showNotice && compatibility.MessageForCustomerGenerated)
					ShowCustomerNotice(compatibility.MessageForCustomer);
			}
		}

		/// <summary>
		/// The last notice a job upgrade left for the customer; null when none has.
		/// </summary>
		public string CustomerNotice
		{
			get { return customerNotice; }
		}

		/// <summary>
		/// Shows a notice in a message box, at once when the window is on the screen, otherwise
		/// when it comes up.
		/// </summary>
		private void ShowCustomerNotice(string notice)
		{
			customerNotice = notice;
			customerNoticePending = !Visible;
			if (Visible)
				MessageBox.Show(this, notice, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (customerNoticePending)
			{
				customerNoticePending = false;
				MessageBox.Show(this, customerNotice, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		#endregion

		#region Editors
		/// <summary>
		/// The names of a job type's editors, in tab order: specification (for TT chosen by its
		/// launcher), component selection, photos (TT) and order (for TF in B1 mode the B1 one).
		/// </summary>
		public static string[] EditorNames(string jobType, bool b1Mode = false)
		{
			List<string> names = new List<string>();
			names.Add(jobType == "TT" ? "TTSpecLauncher" : "ESSpecification" + jobType);
			// One component tab serves all the upper-limb job types.
			names.Add((MELTAZA.ELNOREN.Editors.ULComponentSelectionEditor.IsUpperLimbJobType(jobType) ? "UL" : jobType) + "ComponentSelectionEditor");
			if (jobType == "TT")
				names.Add("TTFotoEditor");
			names.Add(jobType + (b1Mode && jobType == "TF" ? "B1" : String.Empty) + "OrderEditor");
			return names.ToArray();
		}

		/// <summary>
		/// Creates the loadable editor, or asks the loadable launcher for the editor, of a name
		/// among the loaded assemblies; null when the program holds none.
		/// </summary>
		private static IEditor CreateEditor(string editorName, IDataAccessible blob)
		{
			foreach (Type type in LoadedTypes())
			{
				if (type.Name != editorName || type.IsAbstract)
					continue;
				LoadableEditorAttribute loadable = (LoadableEditorAttribute)Attribute.GetCustomAttribute(type, typeof(LoadableEditorAttribute));
				if (loadable == null || !loadable.Loadable)
					continue;
				if (typeof(IEditorLauncher).IsAssignableFrom(type))
					return ((IEditorLauncher)Activator.CreateInstance(type)).LaunchEditor(blob);
				if (typeof(IEditor).IsAssignableFrom(type))
					return (IEditor)Activator.CreateInstance(type);
			}
			return null;
		}

		/// <summary>
		/// The types of the loaded assemblies, where the plug-ins are found.
		/// </summary>
		private static IEnumerable<Type> LoadedTypes()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException)
				{
					continue;
				}
				foreach (Type type in types)
					yield return type;
			}
		}

		private void Subscribe(IEditor editor)
		{
			editor.ContextHelpRequest += new EventHandler<ContextHelpRequestEventArgs>(editor_ContextHelpRequest);
			editor.TabSwitchRequest += new EventHandler<TabSwitchRequestedEventArgs>(editor_TabSwitchRequest);
			editor.ValidityStatusChanged += new EventHandler<ValidityStatusChangedEventArgs>(editor_ValidityStatusChanged);
			editor.OverallValidityStatusRequested += new EventHandler<OverallValidityStatusRequestedEventArgs>(editor_OverallValidityStatusRequested);
			MELTAZA.ELNOREN.Editors.Editor2 editor2 = editor as MELTAZA.ELNOREN.Editors.Editor2;
			if (editor2 != null)
			{
				editor2.LoadingProgress += new EventHandler<ProgressEventArgs>(editor_LoadingProgress);
				editor2.StatusStringUpdate += new EventHandler(editor_StatusStringUpdate);
				editor2.OrderSummaryRequested += new EventHandler<OrderSummaryRequestedEventArgs>(editor_OrderSummaryRequested);
			}
		}

		private void tabEditors_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (tabEditors.SelectedTab != null && tabEditors.SelectedTab.Tag != null)
				ActivateEditor((IEditor)tabEditors.SelectedTab.Tag);
		}

		/// <summary>
		/// Makes an editor's tab the active one, telling the editor left and the editor reached. On
		/// a switch the editor left takes its values into the job and the editor reached reads the
		/// job again, so a tab sees what the tabs before it chose (the components tab the
		/// specification's patient data and fittings).
		/// </summary>
		public void ActivateEditor(IEditor editor)
		{
			if (editor == activeEditor)
				return;
			IEditor previous = activeEditor;
			activeEditor = editor;
			if (previous != null)
			{
				previous.ControlValuesToJobData();
				previous.BecomeInactive(editor.MyName);
			}
			HideEditorMenus();
			tabEditors.SelectedIndex = editors.IndexOf(editor);
			if (previous != null)
				editor.JobDataToControlValues();
			editor.BecomeActive(previous == null ? String.Empty : previous.MyName);
			ShowEditorMenus(editor);
		}

		/// <summary>
		/// Shows the active editor's menu (GetRequiredMenus) in the window's menus: an item whose
		/// GlobalMenuName names a window menu hands that menu its drop-down items, another joins
		/// the menu bar before Help. Items the editor hides stay hidden.
		/// </summary>
		private void ShowEditorMenus(IEditor editor)
		{
			foreach (ToolStripItem item in editor.GetRequiredMenus())
			{
				MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem obItem = item as MELTAZA.ELNOREN.Forms.Controls.OBMenuStripItem;
				ToolStripMenuItem windowMenu = obItem == null || obItem.GlobalMenuName.Length == 0 ? null : menuStrip.Items[obItem.GlobalMenuName] as ToolStripMenuItem;
				if (windowMenu != null)
					foreach (ToolStripItem child in new ArrayList(obItem.DropDownItems))
						MoveEditorMenuItem(child, windowMenu.DropDownItems, windowMenu.DropDownItems.Count);
				else
					MoveEditorMenuItem(item, menuStrip.Items, menuStrip.Items.Count - 1);
			}
		}

		/// <summary>
		/// Moves an editor's menu item into a window menu, noting where it came from.
		/// </summary>
		private void MoveEditorMenuItem(ToolStripItem item, ToolStripItemCollection to, int index)
		{
			ToolStripItemCollection from = item.Owner.Items;
			shownEditorMenuItems.Add(Tuple.Create(item, from, from.IndexOf(item)));
			to.Insert(index, item);
		}

		/// <summary>
		/// Hands the shown editor menu items back to the editor's menu, each to its place.
		/// </summary>
		private void HideEditorMenus()
		{
			for (int i = shownEditorMenuItems.Count - 1; i >= 0; i--)
				shownEditorMenuItems[i].Item2.Insert(shownEditorMenuItems[i].Item3, shownEditorMenuItems[i].Item1);
			shownEditorMenuItems.Clear();
		}

		public IEditor ActiveEditor
		{
			get { return activeEditor; }
		}
		#endregion

		#region Earlier jobs
		/// <summary>
		/// The earlier jobs of a job opened from a file: the other job files in its folder whose
		/// patient has the same name, oldest first by creation date. A file that is not a job is
		/// passed over.
		/// </summary>
		private static ArrayList FindHistoricalJobBlobs(string fileName, DataBlob blob)
		{
			ArrayList found = new ArrayList();
			string patient = Convert.ToString(blob.GetParentValue(ParentDataLevel.Patient, "PatientName", String.Empty));
			string folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fileName));
			if (patient.Length == 0)
				return found;
			foreach (string other in System.IO.Directory.GetFiles(folder, "*" + System.IO.Path.GetExtension(fileName)))
			{
				if (String.Compare(System.IO.Path.GetFullPath(other), System.IO.Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase) == 0)
					continue;
				DataBlob otherBlob;
				try
				{
					otherBlob = DataBlob.Open(other);
				}
				catch (Exception)
				{
					continue;
				}
				if (Convert.ToString(otherBlob.GetParentValue(ParentDataLevel.Patient, "PatientName", String.Empty)) == patient)
					found.Add(otherBlob);
			}
			found.Sort(new CreationDateComparer());
			return found;
		}

		/// <summary>
		/// Orders jobs by their creation date; a job with none comes first.
		/// </summary>
		private class CreationDateComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return CreationDate((IDataAccessible)x).CompareTo(CreationDate((IDataAccessible)y));
			}

			private static DateTime CreationDate(IDataAccessible blob)
			{
				object created = blob.GetParentValue(ParentDataLevel.Array, "DateCreated", DBUtilities.MinDate);
				return created is DateTime ? (DateTime)created : DBUtilities.MinDate;
			}
		}
		#endregion

		#region Limb statistics
		/// <summary>The name of the job's stump model: the socket builder's working body part.</summary>
		public const string LimbModelName = DeviceBuilder.WorkingBodyPartName;
		/// <summary>Earlier jobs' stump models are this name followed by their place in the list (1 on).</summary>
		public const string HistoricalLimbModelName = "HistoricalBodyPart";
		private const string ReferenceStumpFile = "TTReferenceStump.ob3";
		private const string LimbStatisticsTextDB = "LimbStatisticsText.dat";
		/// <summary>The levels at which the socket builder measures a TT stump's circumferences: above the distal point and above the MPT.</summary>
		private const double DistalCircLevel = 40.0;
		private const double KneeCircLevel = 10.0;

		private void limbStatistics_Click(object sender, EventArgs e)
		{
			if (jobBlob == null)
				return;
			using (MELTAZA.ELNOREN.Forms.Controls.GeoModeller gm = new MELTAZA.ELNOREN.Forms.Controls.GeoModeller())
			{
				string refusal = StartModeller(gm);
				if (refusal != null)
				{
					MessageBox.Show(this, refusal, "Limb statistics", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				using (LimbStatisticsDialog dialog = CreateLimbStatisticsDialog(gm))
				{
					if (dialog == null || dialog.CurrentModelName == null)
						MessageBox.Show(this, "There is no stump model of this job to take statistics from.", "Limb statistics");
					else
						dialog.ShowDialog(this);
				}
			}
		}

		/// <summary>
		/// Starts the 3-D modeller as the socket builder does; null when it started, else the
		/// modeller's refusal as the words shown to the user.
		/// </summary>
		public static string StartModeller(MELTAZA.ELNOREN.Forms.Controls.GeoModeller gm)
		{
			DeviceBuilder builder = new DeviceBuilder();
			builder.GM = gm;
			try
			{
				builder.StartGeoModeller(false);
				return null;
			}
			catch (MELTAZA.ELNOREN.Forms.Controls.GeoModellerException e)
			{
				int code;
				string error = Int32.TryParse(e.Message, out code) ? ((MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.GMError)code).ToString() : e.Message;
				return "The 3-D modeller did not start (" + error + "): the limb statistics cannot be shown.";
			}
		}

		/// <summary>
		/// The limb statistics dialog of the open job's type (TT, TF or TR; null for the others),
		/// set up on a started modeller with the stump models of the job and of its earlier jobs.
		/// Its CurrentModelName is null when the job's stump model cannot be made.
		/// </summary>
		public LimbStatisticsDialog CreateLimbStatisticsDialog(MELTAZA.ELNOREN.Forms.Controls.GeoModeller gm)
		{
			LimbStatisticsDialog dialog;
			switch (Convert.ToString(jobBlob.GetJobValue("JobType", String.Empty)))
			{
				case "TT":
					TTLimbStatisticsDialog tt = new TTLimbStatisticsDialog(jobBlob);
					tt.THMode = commonAppSettings.getMachineSettingBoolean("THMode", false);
					dialog = tt;
					break;
				case "TF":
					dialog = new TFLimbStatisticsDialog(jobBlob);
					break;
				case "TR":
					dialog = new TRLimbStatisticsDialog(jobBlob);
					break;
				default:
					return null;
			}
			dialog.GM = gm;
			Hashtable modelNames = new Hashtable();
			if (jobBlob.HistoricalJobBlobs != null)
			{
				int n = 0;
				foreach (IDataAccessible historical in jobBlob.HistoricalJobBlobs)
				{
					string name = BuildLimbModel(gm, historical, HistoricalLimbModelName + (++n).ToString());
					if (name != null)
						modelNames[historical] = name;
				}
			}
			dialog.ModelNamesList = modelNames;
			// The job's own model comes last: each model is made through the working body part.
			dialog.CurrentModelName = BuildLimbModel(gm, jobBlob, LimbModelName);
			dialog.SetTranslator(new OBTranslation(System.IO.Path.Combine(ApplicationSettings.DataPath, LimbStatisticsTextDB), commonAppSettings.GetMachineSetting("Language", "en"), false));
			dialog.PrintLimbStatistics += new LimbStatistics_PrintEventHandler(limbStatistics_Print);
			return dialog;
		}

		/// <summary>
		/// Makes a TT job's stump model under a name, as the socket builder measures it in
		/// reverse: the reference stump, on the job's side, stretched from its distal point to
		/// its MPT to the job's stump length (MTPtoDistalEnd) and scaled to the job's distal and
		/// knee circumferences (DistCirc, KneeCirc) where they are given. Null for a job of
		/// another type, whose reference stump the program does not hold, or with no stump length.
		/// </summary>
		private static string BuildLimbModel(MELTAZA.ELNOREN.Forms.Controls.GeoModeller gm, IDataAccessible blob, string name)
		{
			double length = JobNumber(blob, "MTPtoDistalEnd");
			if (Convert.ToString(blob.GetJobValue("JobType", String.Empty)) != "TT" || length <= 0)
				return null;
			DeviceBuilder builder = new DeviceBuilder();
			builder.GM = gm;
			builder.FixedDataPath = ApplicationSettings.DataPath;
			// The side is kept as its number, whichever enum wrote it (Side and AmpSide share Left = 1).
			builder.Side = Convert.ToInt32(blob.GetJobValue("AmputationSide", 0)) == (int)Side.Left ? Side.Left : Side.Right;
			builder.BodyPartReferenceAndWorkingCreate(ReferenceStumpFile);
			string active = gm.Active;
			gm.Copy(DeviceBuilder.WorkingBodyPartName, name);
			gm.Active = name;
			gm.Stretch(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.StretchOption.ZSCALE_LMK_TO_LMK, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.BlendingOption.None,
				MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark.DISTAL_POINT, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark.MPT,
				MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark.Landmark0, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark.Landmark0, length);
			double distalCirc = JobNumber(blob, "DistCirc");
			double kneeCirc = JobNumber(blob, "KneeCirc");
			if (distalCirc > 0 || kneeCirc > 0)
			{
				gm.ScaleAtLevelsClear();
				if (distalCirc > 0)
					gm.ScaleAtLevelsSet(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.ScaleAtLevelsSetOption.CircumAdjustViaNewCircum, distalCirc, DistalCircLevel, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark.DISTAL_POINT);
				if (kneeCirc > 0)
					gm.ScaleAtLevelsSet(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.ScaleAtLevelsSetOption.CircumAdjustViaNewCircum, kneeCirc, KneeCircLevel, MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.Landmark.MPT);
				gm.ScaleAtLevelsDo(MELTAZA.ELNOREN.Forms.Controls.CPlusPlusTypes.BlendingOption.LinearInterpolate);
			}
			gm.Active = active;
			return name;
		}

		/// <summary>A job value as a number (mm); 0 when it is missing or not a number.</summary>
		private static double JobNumber(IDataAccessible blob, string key)
		{
			double value;
			return Double.TryParse(Convert.ToString(blob.GetJobValue(key, 0), System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		private void limbStatistics_Print(object sender, LimbStatistics_PrintEventArgs e)
		{
			PrintLimbStatisticsReport(e.DataBlob);
		}

		/// <summary>
		/// Prints the limb statistics report from the print values the dialog has written into
		/// the job (PrintLimbStatisticsOnly, JobType, Current/HistoricalStumpMeasurements, ...).
		/// The job type's print job (PrintTT) reads PrintLimbStatisticsOnly and prepares the
		/// report alone from "TTLimbStatisticsV5.rpx"; its pages are shown as File, Print shows them.
		/// </summary>
		protected virtual void PrintLimbStatisticsReport(IDataAccessible blob)
		{
			ShowPrintedReports(MELTAZA.ELNOREN.Printing.JobPrinter.Run(blob));
		}
		#endregion

		#region Printing
		/// <summary>
		/// File, Print: the user picks from the editors' printable reports, and those picked are
		/// printed.
		/// </summary>
		private void print_Click(object sender, EventArgs e)
		{
			if (jobBlob == null)
				return;
			using (MELTAZA.ELNOREN.Printing.PrintReportSelectionDialog dialog = new MELTAZA.ELNOREN.Printing.PrintReportSelectionDialog(MELTAZA.ELNOREN.Printing.JobPrinter.PrintableReports(editors)))
			{
				if (dialog.ShowDialog(this) == DialogResult.OK && dialog.PickedReports.Count > 0)
					PrintReports(dialog.PickedReports);
			}
		}

		/// <summary>
		/// Has the editors prepare the reports picked and runs the job type's print job on them.
		/// </summary>
		public void PrintReports(IList<PrintableReportDetails> picked)
		{
			MELTAZA.ELNOREN.Printing.JobPrinter.PreparePrintValues(jobBlob, editors, activeEditor, picked);
			ShowPrintedReports(MELTAZA.ELNOREN.Printing.JobPrinter.Run(jobBlob));
		}

		/// <summary>
		/// Shows the pages of a print run in a print preview window of their own; null (no print
		/// job for the job type) is said in the status line.
		/// </summary>
		protected virtual void ShowPrintedReports(MELTAZA.ELNOREN.Printing.PrintedReports printed)
		{
			if (printed == null)
			{
				ShowStatus("There is no print job for this job type.");
				return;
			}
			// Not modal: the limb statistics dialog, which may be up, stays usable beside it.
			new MELTAZA.ELNOREN.Printing.PrintPreviewWindow(printed).Show(this);
		}
		#endregion

		#region Answers to the editors
		private void editor_ContextHelpRequest(object sender, ContextHelpRequestEventArgs e)
		{
			ShowStatus("Help: " + helpBaseFileName + " " + e.HelpTopic);
		}

		/// <summary>
		/// Switches to the tab an editor names: a role (Specification, Components, Photos, Order)
		/// or an editor's name.
		/// </summary>
		private void editor_TabSwitchRequest(object sender, TabSwitchRequestedEventArgs e)
		{
			foreach (IEditor editor in editors)
			{
				if (String.Compare(editor.MyName, e.TabName, true) == 0 || String.Compare(RoleOf(editor), e.TabName, true) == 0)
				{
					ActivateEditor(editor);
					return;
				}
			}
			ShowStatus("There is no " + e.TabName + " tab in this job.");
		}

		private string RoleOf(IEditor editor)
		{
			int position = editors.IndexOf(editor);
			string name = editor.GetType().Name;
			if (name.Contains("OrderEditor"))
				return "Order";
			if (name.Contains("ComponentSelectionEditor"))
				return "Components";
			if (name == "TTFotoEditor")
				return "Photos";
			return position == 0 ? "Specification" : name;
		}

		private void editor_ValidityStatusChanged(object sender, ValidityStatusChangedEventArgs e)
		{
			ShowStatus(((IEditor)sender).MyDisplayName + ": " + e.ValidStatus + " " + e.ValidityMessage);
		}

		private void editor_OverallValidityStatusRequested(object sender, OverallValidityStatusRequestedEventArgs e)
		{
			e.ValidityStatusees = new ArrayList();
			foreach (IEditor editor in editors)
			{
				MELTAZA.ELNOREN.Editors.Editor2 editor2 = editor as MELTAZA.ELNOREN.Editors.Editor2;
				e.ValidityStatusees.Add(new ValidityStatusRequestedEventArgs(editor.MyName, editor2 == null ? ValidStatus.Valid : editor2.CurrentValidityStatus, String.Empty));
			}
		}

		private void editor_LoadingProgress(object sender, ProgressEventArgs e)
		{
			ShowStatus(String.Format("Loading {0} of {1}", e.Current, e.Total));
		}

		private void editor_StatusStringUpdate(object sender, EventArgs e)
		{
			ShowStatus(((MELTAZA.ELNOREN.Editors.Editor2)sender).StatusString);
		}

		/// <summary>
		/// The summary the order tab last asked to show; null before any.
		/// </summary>
		public IOrderLineCollection LastOrderSummary
		{
			get { return lastOrderSummary; }
		}

		/// <summary>
		/// Shows the order's lines in a plain list (only while the window is shown, so a hidden
		/// window never waits on a dialog) and says in the status line how many there are.
		/// </summary>
		private void editor_OrderSummaryRequested(object sender, OrderSummaryRequestedEventArgs e)
		{
			lastOrderSummary = e.OrderLines;
			int count = e.OrderLines == null ? 0 : e.OrderLines.Count;
			ShowStatus("Order summary: " + count + (count == 1 ? " line" : " lines"));
			if (!Visible)
				return;
			using (Form dialog = new Form())
			{
				dialog.Text = "Order summary";
				dialog.StartPosition = FormStartPosition.CenterParent;
				dialog.Size = new Size(480, 320);
				ListBox lines = new ListBox();
				lines.Dock = DockStyle.Fill;
				if (e.OrderLines != null)
					foreach (OrderLine line in e.OrderLines)
						lines.Items.Add(line.ToString());
				Button ok = new Button();
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.Dock = DockStyle.Bottom;
				dialog.Controls.Add(lines);
				dialog.Controls.Add(ok);
				dialog.AcceptButton = ok;
				dialog.ShowDialog(this);
			}
		}

		private void ShowStatus(string text)
		{
			lblStatus.Text = text;
		}
		#endregion
	}
}
