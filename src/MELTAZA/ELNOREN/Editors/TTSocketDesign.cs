namespace MELTAZA.ELNOREN.Editors
{
	using System.Resources;
	using System.Windows.Forms;
	using System.ComponentModel;


	using MELTAZA.CI;
	using MELTAZA.ELNOREN;
	using MELTAZA.ELNOREN.Forms;
	using MELTAZA.ELNOREN.Tools;

	using TTSpecEditor;

	/// <summary>
	/// Socket design editor; keeps the base job data handling and only hides the foot controls.
	/// </summary>
	[LoadableEditor(true)]
	public class TTSocketDesign : TTSpecEditorBase
	{
		#region Private variables and constants
		private const string MyTextDB = "TTEditorText.dat";
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion

		#region Public constructors
		public TTSocketDesign()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			//initialize datablob
			JobType = MyJobType.sockDesign;

			// Must follow InitializeComponent, which sets BackColor to SystemColors.Control and
			// would override an earlier assignment.
			BackColor = OBColor.SilverGray50;
			// Foot controls stay hidden here, unlike the component selection editor.
			FootCtlVisibility = false;		
		}
		#endregion

		#region Dispose override
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing == true && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region TTEditor Implementation
		public override string MyName
		{
			get { return "TTSocketDesign"; }
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// txtStumpLength
			// 
			this.txtStumpLength.Name = "txtStumpLength";
			// 
			// picMannequin
			// 
			this.picMannequin.Name = "picMannequin";
			// 
			// textKneeSplitToFloor
			// 
			this.textKneeSplitToFloor.Name = "textKneeSplitToFloor";
			// 
			// txtCircDistalEnd
			// 
			this.txtCircDistalEnd.Name = "txtCircDistalEnd";
			// 
			// textCircKnee
			// 
			this.textCircKnee.Name = "textCircKnee";
			// 
			// TTSocketDesign
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "TTSocketDesign";
		}
		#endregion
	}
}
