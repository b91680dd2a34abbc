/*
 * Defines a contour-editing overlay step whose only control is an instruction label in the shared
 * Workspace. It drives the wizard only by sending SetupEditContourGUI and CloseEditContourGUI
 * actions on entry and exit. Every wizard-bound constructor chains down to the one taking a
 * Direction, which calls the base overlay constructor, lays out the controls and sets ID from Name
 * before loading translations. Overloads without a Direction pass -1 cast to Direction, and
 * overloads with an id replace ID afterwards. Actions sent to it are ignored.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
 
namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Summary description for WizardStepEditContour.
    /// </summary>
    public class WizardStepEditContour : WizardStepOverlay
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WizardStepEditContour()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Chains through the id overload with -1 as the Direction.
        /// </summary>
        public WizardStepEditContour(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, string id) : this(wizard, translation, id, (MELTAZA.ELNOREN.Direction)(-1))
        {
        }
        public WizardStepEditContour(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, string id, MELTAZA.ELNOREN.Direction direction) : this(wizard, translation, direction)
        {
            // Runs after the chained constructor has set ID to Name and called InitTranslationMap,
            // so the given id replaces that ID only afterwards.
            ID = id;
        }
        public WizardStepEditContour(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation) : this(wizard, translation, (MELTAZA.ELNOREN.Direction)(-1))
        {
        }
        public WizardStepEditContour(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation, MELTAZA.ELNOREN.Direction direction)
            : base(wizard, translation, direction)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            ID = Name;
            InitTranslationMap();
        }

        private void InitializeComponent()
        {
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
            this.labelInstructions.ForeColor = System.Drawing.Color.White;
            this.labelInstructions.Location = new System.Drawing.Point(8, 8);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Size = new System.Drawing.Size(216, 112);
            this.labelInstructions.TabIndex = 0;
            this.labelInstructions.Text = "labelInstructions";
            // 
            // WizardStepEditContour
            // 
            this.Name = "WizardStepEditContour";
            this.Workspace.ResumeLayout(false);
            this.ResumeLayout(false);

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
        public override void StartStep(bool continuing)
        {
            // The modular tool is activated only when continuing; StartStep(false) sends
            // SetupEditContourGUI with false.
            bool activateModularTool = false;

            if (continuing)
            {
                activateModularTool = true;
            }
            myWizard.FireActionRequired("SetupEditContourGUI", activateModularTool);
            // The base start runs after the setup action has been sent.
            base.StartStep(continuing);
        }
        /// <summary>
        /// Does not call the base EndStep, and a pause leaves the edit GUI open.
        /// </summary>
        public override void EndStep(bool pausing)
        {
            if (!pausing)
            {
                myWizard.FireActionRequired("CloseEditContourGUI");
            }
        }

        public override void StartStepBackTrack()
        {
            // On backtrack the order is reversed: the base runs first, then setup is sent with the
            // tool always active.
            base.StartStepBackTrack();
            myWizard.FireActionRequired("SetupEditContourGUI", true);
        }

        public override void EndStepBackTrack()
        {
            myWizard.FireActionRequired("CloseEditContourGUI");
        }

        #region Overriden methods

        /// <summary>
        /// Empty override, so every action sent to this step is ignored.
        /// </summary>
        public override void HandleAction(ActionOccurredEventArgs e)
        {}
        #endregion
        #region Class Variables
        private System.Windows.Forms.Label labelInstructions;
        private System.ComponentModel.Container components;
        #endregion
    }
}
