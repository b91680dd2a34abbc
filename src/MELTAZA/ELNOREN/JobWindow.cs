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
		public static readonly string[] JobTypes = new string[] { "TT", "TF", "KD", "HD", "Symes", "Chopart" };
		private const string JobFileFilter = "Job files (*.job)|*.job|All files (*.*)|*.*";
		private MenuStrip menuStrip = new MenuStrip();
		private TabControl tabEditors = new TabControl();
		private StatusStrip statusStrip = new StatusStrip();
		private ToolStripStatusLabel lblStatus = new ToolStripStatusLabel();
		private ApplicationSettings commonAppSettings;
		private DataBlob jobBlob;
		private List<IEditor> editors = new List<IEditor>();
		private IEditor activeEditor;
		private List<IAboutPlugin> aboutPlugins = new List<IAboutPlugin>();
		private string helpBaseFileName = String.Empty;
		#endregion

		public JobWindow()
		{
			commonAppSettings = new ApplicationSettings(typeof(JobWindow).Assembly.GetName());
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
			file.DropDownItems.Add(new ToolStripSeparator());
			file.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, new EventHandler(delegate { Close(); })));
			ToolStripMenuItem help = new ToolStripMenuItem("&Help");
			help.DropDownItems.Add(new ToolStripMenuItem("&About...", null, new EventHandler(about_Click)));
			menuStrip.Items.Add(file);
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
			using (AboutWindow about = new AboutWindow(aboutPlugins))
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
			ShowJob(blob);
		}

		/// <summary>
		/// Opens a job saved as a file.
		/// </summary>
		public void OpenJob(string fileName)
		{
			ShowJob(DataBlob.Open(fileName));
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
				status = Editor2.GetCombinedStatus(status, editor.ControlValuesValid(invalidElements));
			if (status >= ValidStatus.Invalid)
			{
				if (!invalidElements.PreventWarningDialog)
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
			foreach (string editorName in EditorNames(jobType))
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
				editor.Initialise();
				editor.SetDataBlob(blob);
				Subscribe(editor);
			}
			foreach (IEditor editor in editors)
				editor.CompleteJobInitialisation();
			foreach (IEditor editor in editors)
			{
				editor.JobDataToControlValues();
				TabPage page = new TabPage(editor.MyDisplayName);
				page.Tag = editor;
				Control control = editor as Control;
				if (control != null)
				{
					control.Dock = DockStyle.Fill;
					page.Controls.Add(control);
				}
				tabEditors.TabPages.Add(page);
			}
			if (editors.Count > 0)
				ActivateEditor(editors[0]);
			ShowStatus(editors.Count == 0 ? "No editor of this job type is in the program yet." : String.Empty);
		}

		private void CloseJob()
		{
			foreach (IEditor editor in editors)
				editor.PrepareForClose();
			editors.Clear();
			activeEditor = null;
			tabEditors.TabPages.Clear();
			jobBlob = null;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			CloseJob();
			base.OnFormClosing(e);
		}
		#endregion

		#region Editors
		/// <summary>
		/// The names of a job type's editors, in tab order: specification (for TT chosen by its
		/// launcher), component selection, photos (TT) and order.
		/// </summary>
		public static string[] EditorNames(string jobType)
		{
			List<string> names = new List<string>();
			names.Add(jobType == "TT" ? "TTSpecLauncher" : "ESSpecification" + jobType);
			names.Add(jobType + "ComponentSelectionEditor");
			if (jobType == "TT")
				names.Add("TTFotoEditor");
			names.Add(jobType + "OrderEditor");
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
			Editor2 editor2 = editor as Editor2;
			if (editor2 != null)
			{
				editor2.LoadingProgress += new EventHandler<ProgressEventArgs>(editor_LoadingProgress);
				editor2.StatusStringUpdate += new EventHandler(editor_StatusStringUpdate);
			}
		}

		private void tabEditors_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (tabEditors.SelectedTab != null)
				ActivateEditor((IEditor)tabEditors.SelectedTab.Tag);
		}

		/// <summary>
		/// Makes an editor's tab the active one, telling the editor left and the editor reached.
		/// </summary>
		public void ActivateEditor(IEditor editor)
		{
			if (editor == activeEditor)
				return;
			IEditor previous = activeEditor;
			activeEditor = editor;
			if (previous != null)
				previous.BecomeInactive(editor.MyName);
			tabEditors.SelectedIndex = editors.IndexOf(editor);
			editor.BecomeActive(previous == null ? String.Empty : previous.MyName);
		}

		public IEditor ActiveEditor
		{
			get { return activeEditor; }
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
				Editor2 editor2 = editor as Editor2;
				e.ValidityStatusees.Add(new ValidityStatusRequestedEventArgs(editor.MyName, editor2 == null ? ValidStatus.Valid : editor2.CurrentValidityStatus, String.Empty));
			}
		}

		private void editor_LoadingProgress(object sender, ProgressEventArgs e)
		{
			ShowStatus(String.Format("Loading {0} of {1}", e.Current, e.Total));
		}

		private void editor_StatusStringUpdate(object sender, EventArgs e)
		{
			ShowStatus(((Editor2)sender).StatusString);
		}

		private void ShowStatus(string text)
		{
			lblStatus.Text = text;
		}
		#endregion
	}
}
