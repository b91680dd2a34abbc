using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Wizard step in which the coronal and sagittal photos are selected.
	/// </summary>
	public class WizardStepSelectPhotos : WizardStep
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelInstructions;
		private System.Windows.Forms.Label labelAdditionalInstructions;

		/// <summary>
		/// Constructor.
		/// </summary>
		public WizardStepSelectPhotos() : base()
		{
			InitializeComponent();
			// Back is disabled because this is the first step.
			this.buttonBack.Enabled = false;			
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="wizard">Wizard that is adding this WizardStep.</param>
		/// <param name="translation">Translation provider for the step's texts.</param>
		public WizardStepSelectPhotos(Wizard wizard, IOBTranslation translation) : base (wizard, translation)
		{				
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.buttonBack.Enabled = false;

			// The step ID is the control name "WizardStepSelectPhotos", set by
			// InitializeComponent, so InitializeComponent must run before this line.
			ID = this.Name;

			InitTranslationMap();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelInstructions = new System.Windows.Forms.Label();
			this.labelAdditionalInstructions = new System.Windows.Forms.Label();
			this.Workspace.SuspendLayout();
			this.SuspendLayout();
			// 
			// Workspace
			// 
			this.Workspace.Controls.Add(this.labelAdditionalInstructions);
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
			this.labelInstructions.ForeColor = System.Drawing.Color.White;
			this.labelInstructions.Location = new System.Drawing.Point(8, 8);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new System.Drawing.Size(216, 72);
			this.labelInstructions.Text = "";
			// 
			// labelAdditionalInstructions
			// 
			this.labelAdditionalInstructions.ForeColor = System.Drawing.Color.White;
			this.labelAdditionalInstructions.Location = new System.Drawing.Point(8, 68);
			this.labelAdditionalInstructions.Name = "labelAdditionalInstructions";
			this.labelAdditionalInstructions.Size = new System.Drawing.Size(216, 72);
			this.labelAdditionalInstructions.Text = "";
			this.labelAdditionalInstructions.Visible = false;
			// 
			// WizardStepSelectPhotos
			// 
			this.Name = "WizardStepSelectPhotos";
			this.Workspace.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion Windows Form Designer generated code

		/// <summary>
		/// Will be called when a new Wizard step has been activated. 
		/// </summary>
		public override void StartStep(bool continuing)
		{
			// If this step is not being activated because of a call to PreviousStep,
			// select and initialize the appropriate component
			if(!continuing)
			{
			// Next stays disabled until both photos exist.
			this.buttonNext.Enabled = IsStepComplete();
			this.myWizard.FireActionRequired("SetupPhotoSelectorGUI");
			}
		}
		
		/// <summary>
		/// Will be called when this step is left.
		/// </summary>
		public override void EndStep(bool pausing)
		{			
			this.myWizard.FireActionRequired("ClosePhotoSelectorGUI");	
		
			// Completion is recorded on leaving so that the wizard can check it later.
			this.completed =IsStepComplete();
		}

		/// <summary>
		/// Will be called when user decides to go back to a previous step.
		/// </summary>
		public override void StartStepBackTrack()
		{			
			// Returning here means the photos were already accepted, so Next is enabled without
			// checking them again.
			this.buttonNext.Enabled = true;
			this.myWizard.FireActionRequired("SetupPhotoSelectorGUI");
		}

		/// <summary>
		/// Will be called when user decides to go back to a previous step.
		/// </summary>
		public override void EndStepBackTrack()
		{			
			this.myWizard.FireActionRequired("ClosePhotoSelectorGUI");	
		}

		/// <summary>
		/// Handle any incoming actions performed by calls to FireActionRequired.
		/// </summary>
		/// <param name="e">Object from which target action and any extra data can be retrieved to determine response.</param>
		public override void HandleAction(ActionOccurredEventArgs e)
		{
		
			switch(e.action)
			{
				case "CoronalFoto":
					// Passes the image on to the editor under the CoronalFoto key, then rechecks
					// whether the step is complete.
					this.myWizard.FireActionRequired("SetImage", 
						e.val, e.tag, "CoronalFoto");
					// We can't clear the additional instructions label, since it causes
					// a refresh issue on lower level than .NET's framework's graphics handling.
					// Hide the label instead.
					this.labelAdditionalInstructions.Visible = false;					
					this.buttonNext.Enabled = IsStepComplete();
					break;
				case "SagittalFoto":
					this.myWizard.FireActionRequired("SetImage", 
						e.val, e.tag, "SagittalFoto");
					// We can't clear the additional instructions label, since it causes
					// a refresh issue on lower level than .NET's framework's graphics handling.
					// Hide the label instead.
					this.labelAdditionalInstructions.Visible = false;
					this.buttonNext.Enabled = IsStepComplete();
					break;
                case "PhotoSelected":
					{
						// translationMap must hold an int for this label's name; unboxing to int
						// comes first, then widening to long. %filename% is replaced with the
						// selected file name.
						this.labelAdditionalInstructions.Text = this.translation.GetTranslation((long)(int)translationMap[labelAdditionalInstructions.Name]).Replace("%filename%", (string)e.val );
						this.labelAdditionalInstructions.Visible = true;
					}
					break;
			}
		}

		/// <summary>
		/// Complete only when both the coronal and the sagittal images are present.
		/// </summary>
		private bool IsStepComplete()
		{			
			return ( this.myWizard.FireActionRequired("GetImage", "CoronalFoto") != null ) &&
				( this.myWizard.FireActionRequired("GetImage", "SagittalFoto") != null );
		}
	}
}
