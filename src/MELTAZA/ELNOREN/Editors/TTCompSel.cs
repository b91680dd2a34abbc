namespace MELTAZA.ELNOREN.Editors
{
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;
	using System.ComponentModel;

	using MELTAZA.ELNOREN;
	using MELTAZA.ELNOREN.Tools;
	using MELTAZA.CI;
	using MELTAZA.ELNOREN.Forms;
	


	using TTSpecEditor;

	/// <summary>
	/// Component selection editor; adds knee circumference, distal circumference and residual limb
	/// length to the base job data.
	/// </summary>
	[LoadableEditor(true)]
	public class TTCompSel : TTSpecEditorBase
	{
		#region Private variables and constants
		private const string MyTextDB = "TTEditorText.dat";
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion

		#region Public constructors

		public TTCompSel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			//initialize datablob
			JobType = MyJobType.compSel;

			// Set after InitializeComponent, which assigns SystemColors.Control and would
			// overwrite an earlier value.
			BackColor = OBColor.SilverGray50;
			FootCtlVisibility = true;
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
		public override bool ControlValuesToJobData()
		{
			int valueInt;

			// Each SetJobValue below combines into this result, as in the other editors, so the
			// return is false when the base or any stored value fails; deletes leave it as it is.
			bool result = base.ControlValuesToJobData();

			valueInt = MELTAZA.ELNOREN.Tools.DBUtilities.ConvertToInt(textCircKnee.Text);
			// Only positive values are stored; zero or less deletes the key instead of saving it.
			if(valueInt > 0)
				result &= this.SetJobValue("KneeCirc",valueInt);
			else
				this.MyDataBlob.DeleteJobValue("KneeCirc");

			valueInt = MELTAZA.ELNOREN.Tools.DBUtilities.ConvertToInt(txtCircDistalEnd.Text);
			if(valueInt > 0)
				result &= this.SetJobValue("DistCirc",valueInt);
			else
				this.MyDataBlob.DeleteJobValue("DistCirc");
			valueInt = MELTAZA.ELNOREN.Tools.DBUtilities.ConvertToInt(txtStumpLength.Text);
			if(valueInt > 0)
				result &= this.SetJobValue("MTPToDistalEnd",valueInt);
			else
				this.MyDataBlob.DeleteJobValue("MTPToDistalEnd");
			return result;
		}

		public override bool JobDataToControlValues()
		{
			bool result = base.JobDataToControlValues();
			// The empty-string default shows a blank box when the key is absent.
			textCircKnee.Text = this.GetJobValue("KneeCirc","").ToString();
			txtCircDistalEnd.Text = this.GetJobValue("DistCirc","").ToString();
			txtStumpLength.Text = this.GetJobValue("MTPToDistalEnd","").ToString();
			return result;
		}

		public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
		{
			ValidStatus result = base.ControlValuesValid(controls);

			return result;
		}

		public override string MyName
		{
			get { return "TTCompSel"; }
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
			// TTCompSel
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "TTCompSel";

		}
		#endregion
	}
}
