using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// The component tab of every upper-limb job type (myoelectric Myo*, body-powered BP* and
	/// cosmetic Cosmetic*, at the levels TR, TH, SD, ED, WD and TC). It drives the build whose class
	/// the job type names (job type "MyoTR": MyoTRLimbBuild) through ComponentEditor: shoulder,
	/// elbow, wrist and terminal device rows, and for the myoelectric builds the inputs row, whose
	/// items MyoAssemblyRowPopulator fills with their program modes. The myoelectric build chooses
	/// its cables itself with CablesSelector as it refreshes.
	/// </summary>
	[LoadableEditor(true)]
	public class ULComponentSelectionEditor : ComponentEditor
	{
		#region Fields
		/// <summary>The upper-limb job types, in the order File, New offers them.</summary>
		public static readonly string[] JobTypes = new string[] {
			"MyoTR", "MyoTH", "MyoSD", "MyoED", "MyoWD", "MyoTC",
			"BPTR", "BPTH", "BPSD", "BPED", "BPWD", "BPTC",
			"CosmeticTR", "CosmeticTH", "CosmeticSD", "CosmeticED", "CosmeticWD", "CosmeticTC" };

		private OBRowSelector obRowShoulder;
		private OBRowSelector obRowElbow;
		private OBRowSelector obRowWrist;
		private OBRowSelector obRowTerminalDevice;
		private OBRowSelector obRowInputs;
		private AssemblyRowPopulator rpShoulder;
		private AssemblyRowPopulator rpElbow;
		private AssemblyRowPopulator rpWrist;
		private AssemblyRowPopulator rpTerminalDevice;
		private AssemblyRowPopulator rpInputs;
		#endregion

		#region Construction
		public ULComponentSelectionEditor() : base()
		{
			obRowShoulder = NewRow("obRowShoulder", "Shoulder", 0);
			obRowElbow = NewRow("obRowElbow", "Elbow", 1);
			obRowWrist = NewRow("obRowWrist", "Wrist", 2);
			obRowTerminalDevice = NewRow("obRowTerminalDevice", "Terminal Device", 3);
			obRowInputs = NewRow("obRowInputs", "Inputs", 4);
			InitCI();
		}

		/// <summary>
		/// A row of the components panel, one under the other as the lower-limb tabs lay them out.
		/// </summary>
		private OBRowSelector NewRow(string name, string title, int position)
		{
			OBRowSelector row = new OBRowSelector();
			row.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			row.AutoSizeItems = true;
			row.DropDownButtonPosition = RowItemDropDownButtonPosition.Bottom;
			row.HoverHighlightColor = Color.LightGray;
			row.ItemMaxProportionOfOriginal = 1.5;
			row.ItemMaxWidth = 130;
			row.Location = new Point(16, 16 + position * 184);
			row.Name = name;
			row.RowTitle = title;
			row.SelectedBackColor = SystemColors.Highlight;
			row.SelectedForeColor = SystemColors.HighlightText;
			row.Size = new Size(440, 176);
			row.TabIndex = 4 + position;
			obhpComponents.Controls.Add(row);
			Rows.Add(row);
			return row;
		}

		/// <summary>The component editors' text database is a DataSet XML file.</summary>
		protected override bool TextDBXML
		{
			get { return true; }
		}
		#endregion

		#region Job types
		/// <summary>Whether a job type is one of the upper-limb types this tab serves.</summary>
		public static bool IsUpperLimbJobType(string jobType)
		{
			return Array.IndexOf(JobTypes, jobType) >= 0;
		}

		/// <summary>The job's type, from the job value the job window writes.</summary>
		private string JobType
		{
			get { return Convert.ToString(GetJobValue("JobType", "MyoTR")); }
		}
		#endregion

		#region Limb build
		/// <summary>
		/// The build the job type names: "MyoTR" makes a MyoTRLimbBuild, "BPTH" a BPTHLimbBuild,
		/// "CosmeticSD" a CosmeticSDLimbBuild.
		/// </summary>
		protected override void CreateNewLimbBuildInstance()
		{
			CurrentLimbBuild = CreateLimbBuild(JobType, OSHandler, Language);
		}

		/// <summary>
		/// The upper-limb build of a job type, made with its (OptionSelectorHandler, language)
		/// constructor.
		/// </summary>
		public static UpperLimbBuild CreateLimbBuild(string jobType, OptionSelectorHandler osHandler, string language)
		{
			if (!IsUpperLimbJobType(jobType))
				throw new ArgumentException("Not an upper-limb job type: " + jobType);
			Type buildType = typeof(UpperLimbBuild).Assembly.GetType("MELTAZA.ELNOREN.Editors." + jobType + "LimbBuild", true);
			return (UpperLimbBuild)Activator.CreateInstance(buildType, new object[] { osHandler, language });
		}

		/// <summary>
		/// The loader that keeps the build's family in the job: MyoTHLimbBuildLoader for the
		/// elbow-level myoelectric builds, MyoUpperLimbBuildLoader for the other myoelectric ones,
		/// NonMyoUpperLimbBuildLoader for body-powered and cosmetic builds.
		/// </summary>
		public static LimbBuildLoader CreateLimbBuildLoader(IDataAccessible blob, UpperLimbBuild build)
		{
			if (build is MyoTHLimbBuild)
				return new MyoTHLimbBuildLoader(blob, (MyoTHLimbBuild)build);
			if (build is MyoUpperLimbBuild)
				return new MyoUpperLimbBuildLoader(blob, (MyoUpperLimbBuild)build);
			return new NonMyoUpperLimbBuildLoader(blob, (NonMyoUpperLimbBuild)build);
		}

		protected override void InitLimbBuildLoader()
		{
			LimbBuildLoader = CreateLimbBuildLoader(MyDataBlob, CurrentLimbBuild);
		}

		protected override void InitBasedOnLimbBuildInstance()
		{
			base.InitBasedOnLimbBuildInstance();

			CurrentLimbBuild.PopulateShoulders += new PopulateComponentRow(currentLimbBuild_PopulateShoulders);
			CurrentLimbBuild.PopulateElbows += new PopulateComponentRow(currentLimbBuild_PopulateElbows);
			CurrentLimbBuild.PopulateWrists += new PopulateComponentRow(currentLimbBuild_PopulateWrists);
			CurrentLimbBuild.PopulateTerminalDevices += new PopulateComponentRow(currentLimbBuild_PopulateTerminalDevices);
			if (MyoBuild != null)
				MyoBuild.PopulateInputs += new PopulateComponentRow(currentLimbBuild_PopulateInputs);

			obRowShoulder.Tag = CurrentLimbBuild.ShoulderComponentStatus;
			obRowElbow.Tag = CurrentLimbBuild.ElbowComponentStatus;
			obRowWrist.Tag = CurrentLimbBuild.WristComponentStatus;
			obRowTerminalDevice.Tag = CurrentLimbBuild.TerminalDeviceComponentStatus;
			obRowInputs.Tag = MyoBuild == null ? null : MyoBuild.InputComponentStatus;
		}

		/// <summary>The base build, cast to the upper limb.</summary>
		protected new UpperLimbBuild CurrentLimbBuild
		{
			get { return (UpperLimbBuild)base.CurrentLimbBuild; }
			set { base.CurrentLimbBuild = value; }
		}

		/// <summary>The build as a myoelectric one; null for body-powered and cosmetic builds.</summary>
		private MyoUpperLimbBuild MyoBuild
		{
			get { return base.CurrentLimbBuild as MyoUpperLimbBuild; }
		}
		#endregion

		#region Rows
		/// <summary>
		/// One populator a row: MyoAssemblyRowPopulator (with program icons and texts) for the
		/// myoelectric builds, AssemblyRowPopulator for the others.
		/// </summary>
		protected override void InitRowPopulators()
		{
			base.InitRowPopulators();

			rpShoulder = NewRowPopulator(obRowShoulder, CurrentLimbBuild.ShoulderComponentStatus, "Shoulders");
			rpElbow = NewRowPopulator(obRowElbow, CurrentLimbBuild.ElbowComponentStatus, "Elbows");
			rpWrist = NewRowPopulator(obRowWrist, CurrentLimbBuild.WristComponentStatus, "Wrists");
			rpTerminalDevice = NewRowPopulator(obRowTerminalDevice, CurrentLimbBuild.TerminalDeviceComponentStatus, "Terminal Devices");
			if (MyoBuild != null)
				rpInputs = NewRowPopulator(obRowInputs, MyoBuild.InputComponentStatus, "Inputs");

			foreach (ComponentStatus component in new ComponentStatus[] { CurrentLimbBuild.ShoulderComponentStatus, CurrentLimbBuild.ElbowComponentStatus,
				CurrentLimbBuild.WristComponentStatus, CurrentLimbBuild.TerminalDeviceComponentStatus })
			{
				if (component != null)
					buildPicture.AddItem(component, ImageGroupOf(component), IMAGE_TILT_VERTICAL);
			}
		}

		private AssemblyRowPopulator NewRowPopulator(OBRowSelector row, ComponentStatus component, string imageGroup)
		{
			if (component == null)
				return null;
			AssemblyRowPopulator rp = MyoBuild != null
				? new MyoAssemblyRowPopulator(row, component, ImageCache, "articleNumber", "displayName", imageGroup, "imageCode")
				: new AssemblyRowPopulator(row, component, ImageCache, "articleNumber", "displayName", imageGroup, "imageCode");
			rp.SeparateFilteredItems = true;
			RowPopulators.Add(rp);
			return rp;
		}

		private string ImageGroupOf(ComponentStatus component)
		{
			if (component == CurrentLimbBuild.ShoulderComponentStatus) return "Shoulders";
			if (component == CurrentLimbBuild.ElbowComponentStatus) return "Elbows";
			if (component == CurrentLimbBuild.WristComponentStatus) return "Wrists";
			return "Terminal Devices";
		}

		/// <summary>
		/// Arriving at the tab refreshes the build and fills the rows, as LLComponentEditor does; the
		/// build selects its defaults while the user has chosen nothing.
		/// </summary>
		public override void BecomeActive(string previousActiveTabName)
		{
			base.BecomeActive(previousActiveTabName);
			if (RequiredJobDataAvailableWhenArrivedAtTab)
				RefreshRows();
		}

		/// <summary>A row shows while the level's build uses its component.</summary>
		protected override void UpdateRowVisibility()
		{
			base.UpdateRowVisibility();
			foreach (OBRowSelector row in new OBRowSelector[] { obRowShoulder, obRowElbow, obRowWrist, obRowTerminalDevice, obRowInputs })
			{
				ComponentStatus component = row.Tag as ComponentStatus;
				row.Visible = component != null && component.IsActive;
			}
		}

		/// <summary>Fills a row once a request, as the lower-limb tabs do.</summary>
		private static void Populate(AssemblyRowPopulator rp, ComponentStatus component, ArrayList assemblies)
		{
			if (rp == null || component == null || !component.PopulationRequired)
				return;
			rp.PopulateRow(assemblies, component.CurrentAssembly);
			component.PopulationRequired = false;
		}

		private void currentLimbBuild_PopulateShoulders(object sender, PopulateComponentRowEventArgs e)
		{
			Populate(rpShoulder, CurrentLimbBuild.ShoulderComponentStatus, e.RowContents);
		}

		private void currentLimbBuild_PopulateElbows(object sender, PopulateComponentRowEventArgs e)
		{
			Populate(rpElbow, CurrentLimbBuild.ElbowComponentStatus, e.RowContents);
		}

		private void currentLimbBuild_PopulateWrists(object sender, PopulateComponentRowEventArgs e)
		{
			Populate(rpWrist, CurrentLimbBuild.WristComponentStatus, e.RowContents);
		}

		private void currentLimbBuild_PopulateTerminalDevices(object sender, PopulateComponentRowEventArgs e)
		{
			Populate(rpTerminalDevice, CurrentLimbBuild.TerminalDeviceComponentStatus, e.RowContents);
		}

		private void currentLimbBuild_PopulateInputs(object sender, PopulateComponentRowEventArgs e)
		{
			Populate(rpInputs, MyoBuild.InputComponentStatus, e.RowContents);
		}
		#endregion

		#region Names
		public override string MyName
		{
			get { return "ULComponentSelection"; }
		}

		protected override string LimbBuildPropertyName
		{
			get { return "UpperLimbBuild"; }
		}
		#endregion
	}
}
