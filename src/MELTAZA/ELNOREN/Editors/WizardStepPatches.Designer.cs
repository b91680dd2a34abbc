namespace MELTAZA.ELNOREN.Editors
{
    public class WizardStepPatches : WizardStepOverlay
    {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelInstructions;

        #region Constructors
        /// <summary>
        /// Default constructor, used by the designer.
        /// </summary>
        public WizardStepPatches()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
        }

        /// <summary>
        /// Constructor that takes a wizard, ITranslation and an id. This should be the only
        /// constructor used for steps intended to be used in a wizard.
        /// </summary>
        /// <param name="wizard">Wizard to use this step</param>
		/// <param name="translation">ITranslation to be used by this step</param>
        /// <param name="id">Name of the step</param>
		public WizardStepPatches(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, string id) : this(wizard, translation, MELTAZA.ELNOREN.Direction.NoDirection) { this.ID = id; }
		
		/// <summary>
        /// Constructor that takes a wizard, ITranslation, id and direction. This should be the only
        /// constructor used for steps intended to be used in a wizard.
        /// </summary>
        /// <param name="wizard">Wizard to use this step</param>
		/// <param name="translation">ITranslation to be used by this step</param>
        /// <param name="id">Name of the step</param>
		/// <param name="direction">Direction of the wizard</param>
		public WizardStepPatches(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, string id, MELTAZA.ELNOREN.Direction direction) : this(wizard, translation, direction) { this.ID = id; }

		/// <summary>
        /// Constructor that takes a wizard and an ITranslation. This should be the only
        /// constructor used for steps intended to be used in a wizard.
        /// </summary>
        /// <param name="wizard">Wizard to use this step</param>
		/// <param name="translation">ITranslation to be used by this step</param>
        public WizardStepPatches(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation) : this(wizard, translation, MELTAZA.ELNOREN.Direction.NoDirection) {}
        
        /// <summary>
        /// Constructor that takes a wizard, ITranslation and direction. This should be the only
        /// constructor used for steps intended to be used in a wizard.
        /// </summary>
        /// <param name="wizard">Wizard to use this step</param>
		/// <param name="translation">ITranslation to be used by this step</param>
		/// <param name="direction">Direction of the wizard</param>
		public WizardStepPatches(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, MELTAZA.ELNOREN.Direction direction) : base(wizard, translation, direction)
        {
			// Required for Windows Form Designer support
			InitializeComponent();

			//this id must be set because the designer might have changed it when
			//the wizard was originally loaded in the form editor
			this.ID = this.Name;

			//the following line is to make use of translation
			this.InitTranslationMap();
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region IWizardStep implementation
		public override void StartStep(bool continuing)
		{
			if (!continuing)
			{
				myWizard.FireActionRequired("SetupPatchesGUI", false);
			}
			base.StartStep (continuing);
		}

		public override void EndStep(bool pausing)
		{			
			if ( !pausing )
			{
				myWizard.FireActionRequired("ClosePatchesGUI");
			}
		}

		public override void StartStepBackTrack()
		{
			base.StartStepBackTrack ();
			myWizard.FireActionRequired("SetupPatchesGUI", true);
		}

		public override void EndStepBackTrack()
		{
			myWizard.FireActionRequired("ClosePatchesGUI");
		}
		#endregion
		#region Component Designer generated code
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
            this.Workspace.Name = "Workspace";
            this.Workspace.Controls.Add(labelInstructions);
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
            this.labelInstructions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(110)))), ((int)(((byte)(80)))));
            this.labelInstructions.ForeColor = System.Drawing.Color.White;
            this.labelInstructions.Location = new System.Drawing.Point(8, 9);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Size = new System.Drawing.Size(216, 72);
            this.labelInstructions.TabIndex = 6;
            this.labelInstructions.Text = "labelInstructions";
            // 
            // WizardStepPatches
            // 
            this.Name = "WizardStepPatches";
            this.Workspace.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
    }
}
