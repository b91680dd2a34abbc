using System;
using System.Windows.Forms;
using System.Drawing;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// WizardStepPlaceMarker
	/// </summary>
	public class WizardStepPlaceMarker : WizardStepOverlay
	{
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>The label containing instructions.</summary>
		private Label labelInstructions;

        /// <summary>The ID of the marker to be placed.</summary>
        private string markerID = String.Empty;

        /// ------------------------------------------------------------
        /// <summary>
        /// Creates a new instance of the WizardStepPlaceMarker class.
        /// </summary>
        /// -------------------------------------------------------------
        public WizardStepPlaceMarker()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        /// ------------------------------------------------------------
        /// <summary>
        /// Creates a new instance of the WizardStepPlaceMarker class.
        /// </summary>
        /// <param name="wizard">Wizard</param>
        /// <param name="translation">Translation</param>
        /// <param name="id">ID</param>
        /// <param name="markerID">MarkerID</param>
        /// -------------------------------------------------------------
        public WizardStepPlaceMarker(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, string id, string markerID) : 
            this(wizard, translation, id, markerID, Direction.NoDirection)
        {
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Creates a new instance of the WizardStepPlaceMarker class.
        /// </summary>
        /// <param name="wizard">Wizard</param>
        /// <param name="translation">Translation</param>
        /// <param name="id">ID</param>
        /// <param name="markerID">MarkerID</param>
        /// <param name="direction">Direction</param>
        /// -------------------------------------------------------------
        public WizardStepPlaceMarker(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, string id, string markerID, Direction direction) : 
			base(wizard, translation, direction)
		{
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            
            // Store values
            this.ID = id;
            // The marker ID decides whether Next can be used without placing a marker; see
            // StartStep.
            this.markerID = markerID;
            
            // Translation
            this.InitTranslationMap();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Designer
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelInstructions = new System.Windows.Forms.Label();
			this.Workspace.SuspendLayout();
			this.SuspendLayout();
			// 
			// Workspace
			// 
			this.Workspace.Controls.AddRange(new System.Windows.Forms.Control[] {
						 this.labelInstructions});
			// 
			// labelInstructions
			// 
			this.labelInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)  
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInstructions.ForeColor = System.Drawing.Color.White;
			this.labelInstructions.Location = new System.Drawing.Point(8, 16);
			this.labelInstructions.Name = "labelInstructions";
			this.labelInstructions.Size = new System.Drawing.Size(216, 120);
			this.labelInstructions.TabIndex = 0;
			// 
			// WizardStepPlaceMarker
			// 
			this.Name = "WizardStepPlaceMarker";
			this.Workspace.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Step
        /// ------------------------------------------------------------
        /// <summary>
        /// Called when an action occurs that sends the user to this step.
        /// </summary>
        /// <param name="continuing">
        /// True if the user is coming here from another step in the same wizard.
        /// False, otherwise.
        /// </param>
        /// ------------------------------------------------------------
        public override void StartStep(bool continuing)
		{
            // Only a fresh entry sets the Next button and opens the Place Marker tool. When
            // continuing, both are left as they are.
            if(!continuing)
            {
                // Enable/Disable Next button
                buttonNext.Enabled = (this.markerID == "EL1");

                // Spawn Place Marker tool
                myWizard.FireActionRequired("SetupPlaceMarkerGUI");
            }

            base.StartStep(continuing);
		}

        /// ------------------------------------------------------------
        /// <summary>
        /// Called when the user moves from this step to the next.
        /// </summary>
        /// <param name="pausing">
        /// True if the wizard was paused to step through some action in another form.
        /// False, otherwise.
        /// </param>
        /// ------------------------------------------------------------
		public override void EndStep(bool pausing)
		{
            // Close Place Marker tool
            myWizard.FireActionRequired("ClosePlaceMarkerGUI");
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Called when wizard backtracks to this step from another step.
        /// </summary>
        /// ------------------------------------------------------------
        public override void StartStepBackTrack()
		{
			// The base call runs first, so the Next state set below takes precedence over any
			// state the base sets.
			base.StartStepBackTrack();

            // Enable/Disable Next button
            buttonNext.Enabled = (this.markerID == "EL1");

            // Spawn Place Marker tool
            myWizard.FireActionRequired("SetupPlaceMarkerGUI");
        }

        /// ------------------------------------------------------------
        /// <summary>
        /// Called when wizard backtracks away from this step to another step.
        /// </summary>
        /// ------------------------------------------------------------
        public override void EndStepBackTrack()
		{
			// Close Place Marker tool
            myWizard.FireActionRequired("ClosePlaceMarkerGUI");
        }
		#endregion

		#region Action Recieved
        /// ------------------------------------------------------------
        /// <summary>
        /// Function that is called whenever an action occurs.
        /// Performs action handling.
        /// </summary>
        /// <param name="e">Arguments from the action</param>
        /// ------------------------------------------------------------
        public override void HandleAction(ActionOccurredEventArgs e)
		{
			// Other actions are ignored. Adding the marker happens before NextStep, so the marker
			// exists before EndStep closes the tool. Each selection therefore places exactly one
			// marker and leaves the step.
			if(e.action == "MarkerLocationSelected")
			{
				// Place the marker
				myWizard.FireActionRequired("AddMarker", this.markerID, e.x, e.y);

				// Proceed to next step
				this.myWizard.NextStep();
			}
		}
		#endregion
	}
}
