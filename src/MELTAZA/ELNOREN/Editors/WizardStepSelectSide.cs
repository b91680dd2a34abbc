/*
 * Implements a wizard step where the user picks the amputation side with two radio buttons and
 * supplies coronal and sagittal photos. Next is enabled only when the wizard returns both photos
 * through GetImage and a side is checked. On forward entry the step asks the wizard for the
 * amputation side, stores it as the entry side and preselects the matching button; on backtrack it
 * restores the stored entry side instead. Photos arriving through HandleAction are passed to the
 * wizard with SetImage, so the wizard holds the image state. Leaving in either direction sends the
 * chosen side with CloseSelectSideGUI.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
 
namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Summary description for WizardStepSelectSide.
    /// </summary>
    public class WizardStepSelectSide : WizardStep
    {
        public WizardStepSelectSide()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        public WizardStepSelectSide(Wizard wizard, MELTAZA.ELNOREN.Data.IOBTranslation translation)
            : base(wizard, translation)
        {
            InitializeComponent();
            // The name becomes the ID before InitTranslationMap; HandleAction later looks up
            // translationMap by the label's name.
            ID = Name;
            InitTranslationMap();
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
            this.radioButtonRight = new System.Windows.Forms.RadioButton();
            this.radioButtonLeft = new System.Windows.Forms.RadioButton();
            this.labelAdditionalInstructions = new System.Windows.Forms.Label();
            this.Workspace.SuspendLayout();
            this.SuspendLayout();
            // 
            // Workspace
            // 
            this.Workspace.Controls.Add(this.labelAdditionalInstructions);
            this.Workspace.Controls.Add(this.labelInstructions);
            this.Workspace.Controls.Add(this.radioButtonRight);
            this.Workspace.Controls.Add(this.radioButtonLeft);
            this.Workspace.Name = "Workspace";
            // 
            // buttonBack
            // 
            this.buttonBack.Enabled = true;
            this.buttonBack.Name = "buttonBack";
            // 
            // buttonNext
            // 
            this.buttonNext.Enabled = false;
            this.buttonNext.Name = "buttonNext";
            // 
            // labelInstructions
            // 
            this.labelInstructions.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
            this.labelInstructions.ForeColor = System.Drawing.Color.White;
            this.labelInstructions.Location = new System.Drawing.Point(7, 4);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Size = new System.Drawing.Size(216, 72);
            this.labelInstructions.TabIndex = 5;
            this.labelInstructions.Text = "labelInstructions";
            // 
            // radioButtonRight
            // 
            this.radioButtonRight.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
            this.radioButtonRight.ForeColor = System.Drawing.Color.White;
            this.radioButtonRight.Location = new System.Drawing.Point(8, 112);
            this.radioButtonRight.Name = "radioButtonRight";
            this.radioButtonRight.Size = new System.Drawing.Size(192, 16);
            this.radioButtonRight.TabIndex = 4;
            this.radioButtonRight.Text = "radioButtonRight";
            this.radioButtonRight.CheckedChanged += new System.EventHandler(this.radioButtonRight_CheckedChanged);
            // 
            // radioButtonLeft
            // 
            this.radioButtonLeft.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
            this.radioButtonLeft.ForeColor = System.Drawing.Color.White;
            this.radioButtonLeft.Location = new System.Drawing.Point(8, 88);
            this.radioButtonLeft.Name = "radioButtonLeft";
            this.radioButtonLeft.Size = new System.Drawing.Size(192, 16);
            this.radioButtonLeft.TabIndex = 3;
            this.radioButtonLeft.Text = "radioButtonLeft";
            this.radioButtonLeft.CheckedChanged += new System.EventHandler(this.radioButtonLeft_CheckedChanged);
            // 
            // labelAdditionalInstructions
            // 
            this.labelAdditionalInstructions.Location = new System.Drawing.Point(120, 168);
            this.labelAdditionalInstructions.Name = "labelAdditionalInstructions";
            this.labelAdditionalInstructions.TabIndex = 0;
            this.labelAdditionalInstructions.Visible = false;
            // 
            // WizardStepSelectSide
            // 
            this.Name = "WizardStepSelectSide";
            this.Workspace.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        public override void StartStep(bool continuing)
        {
            MELTAZA.ELNOREN.Side side = new MELTAZA.ELNOREN.Side();
            // Clearing both buttons and disabling Next first means that a side other than Left or
            // Right leaves nothing checked and Next off.
            radioButtonLeft.Checked = false;
            radioButtonRight.Checked = false;
            buttonNext.Enabled = false;
            side = (MELTAZA.ELNOREN.Side)myWizard.FireActionRequired("GetAmputationSide");
            // Stored so that StartStepBackTrack can restore this side later.
            myWizard.FireActionRequired("SetWizardEntrySide", side);
            // Checking a button raises CheckedChanged, which recomputes Next from the photos and
            // the side.
            if (side == MELTAZA.ELNOREN.Side.Left)
                radioButtonLeft.Checked = true;
            if (side == MELTAZA.ELNOREN.Side.Right)
                radioButtonRight.Checked = true;
            
            myWizard.FireActionRequired("SetupSelectSideGUI");
        }

        public override void EndStep(bool pausing)
        {
            // Only a checked Left sends Left; when neither button is checked, Right is sent.
            myWizard.FireActionRequired("CloseSelectSideGUI", (radioButtonLeft.Checked)?MELTAZA.ELNOREN.Side.Left:MELTAZA.ELNOREN.Side.Right);
        }

        public override void StartStepBackTrack()
        {
            radioButtonLeft.Checked = false;
            radioButtonRight.Checked = false;
            buttonNext.Enabled = false;

            // Restores the side stored at forward entry rather than asking for the amputation side
            // again.
            MELTAZA.ELNOREN.Side side = (MELTAZA.ELNOREN.Side)myWizard.FireActionRequired("GetWizardEntrySide");
            if (side == MELTAZA.ELNOREN.Side.Left)
                radioButtonLeft.Checked = true;
            if (side == MELTAZA.ELNOREN.Side.Right)
                radioButtonRight.Checked = true;
            
            myWizard.FireActionRequired("SetupSelectSideGUI");
        }

        public override void EndStepBackTrack()
        {
            myWizard.FireActionRequired("CloseSelectSideGUI", (radioButtonLeft.Checked)?MELTAZA.ELNOREN.Side.Left:MELTAZA.ELNOREN.Side.Right);
        }

        public override void HandleAction(ActionOccurredEventArgs e)
        {
            // e.val is cast to Image and e.tag is forwarded unchanged; storing a photo hides the
            // file-name message.
            switch (e.action)
            {
                case "CoronalFoto":
                    myWizard.FireActionRequired("SetImage", (Image)e.val, e.tag, "CoronalFoto");
                    labelAdditionalInstructions.Visible = false;
                    // Recomputed after storing, so with only the coronal photo set, GetImage for
                    // SagittalFoto must still return non-null before Next turns on.
                    buttonNext.Enabled = BothPhotosSelected() && AmputationSideSelected();
                    break;
                case "SagittalFoto":
                    myWizard.FireActionRequired("SetImage", (Image)e.val, e.tag, "SagittalFoto");
                    labelAdditionalInstructions.Visible = false;
                    buttonNext.Enabled = BothPhotosSelected() && AmputationSideSelected();
                    break;
                // Only shows a message; the image itself comes through CoronalFoto or
                // SagittalFoto, which hide the message again.
                case "PhotoSelected":
                    // e.val is cast to string for the %filename% substitution; the label text is
                    // updated and the label is shown.
                    labelAdditionalInstructions.Text = translation.GetTranslation((int)translationMap[labelAdditionalInstructions.Name]).Replace("%filename%", (string)e.val);
                    labelAdditionalInstructions.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Fires on unchecking as well as checking, so both handlers repeat the same recomputation.
        /// </summary>
        private void radioButtonLeft_CheckedChanged(object sender, System.EventArgs e)
        {
            buttonNext.Enabled = BothPhotosSelected() && AmputationSideSelected();
        }

        private void radioButtonRight_CheckedChanged(object sender, System.EventArgs e)
        {
            buttonNext.Enabled = BothPhotosSelected() && AmputationSideSelected();
        }

        #region Class Variables
        private System.Windows.Forms.Label labelInstructions;
        private System.Windows.Forms.Label labelAdditionalInstructions;
        private System.Windows.Forms.RadioButton radioButtonRight;
        private System.Windows.Forms.RadioButton radioButtonLeft;
        private System.ComponentModel.Container components;
        #endregion

        #region Helper Functions
        private bool BothPhotosSelected()
        {
            // Makes two GetImage round trips to the wizard on every check; both results must be
            // non-null.
            return (((Image)myWizard.FireActionRequired("GetImage", "CoronalFoto")) != null) && (((Image)myWizard.FireActionRequired("GetImage", "SagittalFoto")) != null);
        }

        private bool AmputationSideSelected()
        {
            // A side counts as selected when either button is checked.
            return radioButtonLeft.Checked || radioButtonRight.Checked;
        }
        #endregion
    }
}
