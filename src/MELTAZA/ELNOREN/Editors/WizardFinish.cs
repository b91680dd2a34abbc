/*
 * Builds the wizard's last step: an instructions label and a checkbox whose state is read through
 * GoToSocketOnFinish. Step entry, exit and checkbox changes are all reported to the owning wizard
 * as named actions through FireActionRequired. The constructor sets the checkbox from its argument
 * after the designer setup, which leaves it checked by default.
 */
using System;
 
namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Summary description for WizardFinish.
	/// </summary>
	public class WizardFinish : WizardStep
	{
		#region Exposed Properties
        public bool GoToSocketOnFinish { get { return checkBoxGoToSocketView.Checked; } }
		#endregion
		// Constructor
		public WizardFinish(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, bool goToSocketOnFinish) : base(wizard, translation)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		    ID = Name;             
			// Set after InitializeComponent has checked the box; passing false changes the state,
			// so CheckedChanged fires and SetGotoSocketView is sent during construction.
			checkBoxGoToSocketView.Checked = goToSocketOnFinish;
            InitTranslationMap();
		}
		/// <summary>
		/// Chains with true, so the socket view is chosen unless the user clears the box.
		/// </summary>
		public WizardFinish(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation) : this(wizard, translation, true)
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.labelInstructions = new System.Windows.Forms.Label();
			this.checkBoxGoToSocketView = new System.Windows.Forms.CheckBox();
			this.Workspace.SuspendLayout();
			this.SuspendLayout();
			// 
			// Workspace
			// 
			this.Workspace.Controls.Add(this.checkBoxGoToSocketView);
			this.Workspace.Controls.Add(this.labelInstructions);
			this.Workspace.Name = "Workspace";
			// 
			// buttonBack
			// 
			this.buttonBack.Name = "buttonBack";
			// 
			// buttonNext
			// 
			this.buttonNext.Name = "buttonNext";
			// 
			// labelInstructions
			// 
			this.labelInstructions.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
			this.labelInstructions.ForeColor = System.Drawing.Color.White;
			this.labelInstructions.Location = new System.Drawing.Point(8, 8);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new System.Drawing.Size(216, 72);
			this.labelInstructions.TabIndex = 7;
			this.labelInstructions.Text = "labelInstructions";
			// 
			// checkBoxGoToSocketView
			// 
			this.checkBoxGoToSocketView.CheckAlign = System.Drawing.ContentAlignment.TopRight;
			this.checkBoxGoToSocketView.Checked = true;
			this.checkBoxGoToSocketView.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxGoToSocketView.ForeColor = System.Drawing.Color.White;
			this.checkBoxGoToSocketView.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.checkBoxGoToSocketView.Location = new System.Drawing.Point(8, 96);
			this.checkBoxGoToSocketView.Name = "checkBoxGoToSocketView";
			this.checkBoxGoToSocketView.Size = new System.Drawing.Size(200, 32);
			this.checkBoxGoToSocketView.TabIndex = 8;
			this.checkBoxGoToSocketView.Text = "GoTo Socket View";
			this.checkBoxGoToSocketView.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.checkBoxGoToSocketView.CheckedChanged += new System.EventHandler(this.checkBoxGoToSocketView_CheckedChanged);
			// 
			// WizardFinish
			// 
			this.Name = "WizardFinish";
			this.Workspace.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region Events

		private void checkBoxGoToSocketView_CheckedChanged(object sender, System.EventArgs args)
		{
			myWizard.FireActionRequired("SetGotoSocketView", GoToSocketOnFinish);
		}
        #endregion

	    #region Step Overrides
		public override void StartStep(bool continuing)
		{
			myWizard.FireActionRequired("SetupFinishGUI");
		}

		public override void EndStep(bool pausing)
		{
			// Only a real exit, not a pause, closes the finish GUI and then sets up the advanced
			// GUI, in that order.
			if (!pausing)
			{
				myWizard.FireActionRequired("CloseFinishGUI");
				myWizard.FireActionRequired("SetupAdvancedGUI");
			}
		}

		public override void StartStepBackTrack()
		{
			myWizard.FireActionRequired("SetupFinishGUI");
		}

		/// <summary>
		/// Unlike EndStep, leaving backwards only closes the finish GUI and sets up nothing else.
		/// </summary>
		public override void EndStepBackTrack()
		{
			myWizard.FireActionRequired("CloseFinishGUI");
		}
		#endregion

		#region Class Variables
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelInstructions;
		private System.Windows.Forms.CheckBox checkBoxGoToSocketView;
		#endregion
	}
}
