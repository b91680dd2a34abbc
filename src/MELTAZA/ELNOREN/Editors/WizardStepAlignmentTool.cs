/*
 * A wizard step that places an orange instructions label in the workspace and drives an alignment
 * tool GUI by raising named actions on its wizard as the step starts, ends or is backtracked. The
 * constructors chain down to the three-argument one, which builds the controls, sets the ID from
 * the control's Name and then calls InitTranslationMap. The setup and close requests are paired so
 * that a pause keeps the GUI open.
 */
namespace MELTAZA.ELNOREN.Editors {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class WizardStepAlignmentTool : MELTAZA.ELNOREN.Editors.WizardStepOverlay {
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Label labelInstructions;
        public WizardStepAlignmentTool() {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }
        /// <summary>
        /// Same as the id overload, with NoDirection as the direction.
        /// </summary>
        public WizardStepAlignmentTool(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, string id) : this(wizard, translation, id, MELTAZA.ELNOREN.Direction.NoDirection) {}

        /// <summary>
        /// Initializes the step and its state.
        /// </summary>
        /// <param name="wizard">The wizard to which the step is assigned.</param>
        /// <param name="id">The step's unique id.</param>
        public WizardStepAlignmentTool(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, string id, MELTAZA.ELNOREN.Direction direction) : this(wizard, translation, direction) {
            // This overwrites the ID that the chained constructor took from Name, so the caller's
            // id wins.
            this.ID = id;
        }

        /// <summary>
        /// Initializes the step and its state.
        /// </summary>
        /// <param name="wizard">The wizard to which the step is assigned.</param>
        public WizardStepAlignmentTool(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, MELTAZA.ELNOREN.Direction direction) : base(wizard, translation, direction) {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // InitializeComponent has just set Name, so the default ID is
            // "WizardStepAlignmentTool".
            this.ID = this.Name;
            this.InitTranslationMap();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // The container is disposed only on an explicit Dispose and only when one exists; base
            // disposal always runs.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.labelInstructions = new System.Windows.Forms.Label();
            this.Workspace.SuspendLayout();
            this.SuspendLayout();
            // 
            // Workspace
            // 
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
            this.labelInstructions.Location = new System.Drawing.Point(8, 9);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Size = new System.Drawing.Size(216, 72);
            this.labelInstructions.TabIndex = 6;
            this.labelInstructions.Text = "labelInstructions";
            // 
            // WizardStepAlignmentTool
            // 
            this.Name = "WizardStepAlignmentTool";
            this.Workspace.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public override void StartStep(bool continuing) {
            if (!continuing) {
                // The setup request is raised only on a fresh start; a continued step reuses the
                // GUI that a paused EndStep left open.
                myWizard.FireActionRequired("SetupAlignmentToolGUI");
            }
            base.StartStep(continuing);
        }

        public override void EndStep(bool pausing) {
            // When pausing, the GUI stays open so that a later StartStep(true) needs no new setup.
            if (!pausing) {
                myWizard.FireActionRequired("CloseAlignmentToolGUI");
            }
        }

        public override void StartStepBackTrack() {
            base.StartStepBackTrack();
            // Backtracking into this step always requests setup, after the base backtrack
            // handling.
            myWizard.FireActionRequired("SetupAlignmentToolGUI");
        }

        public override void EndStepBackTrack() {
            // Leaving by backtrack has no pause case and always closes the GUI.
            myWizard.FireActionRequired("CloseAlignmentToolGUI");
        }
    }
}
