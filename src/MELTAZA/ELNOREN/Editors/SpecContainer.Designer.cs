namespace MELTAZA.ELNOREN.Editors
{
    partial class SpecContainer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.obhpComponentSelection = new MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel();
            this.lblJobRef = new System.Windows.Forms.Label();
            this.txtCustomerReference = new MELTAZA.ELNOREN.Forms.Controls.OBTextBox();
            this.obhpMeasurements = new MELTAZA.ELNOREN.Forms.Controls.OBHeadedPanel();
            this.mnuDebug = new MELTAZA.ELNOREN.Editor2.TaggedMenuItem();
            this.mnuDebugSkipSpecificationValidation = new MELTAZA.ELNOREN.Editor2.TaggedMenuItem();
            this.obhpComponentSelection.SuspendLayout();
            this.SuspendLayout();
            // 
            // obhpComponentSelection
            // 
            this.obhpComponentSelection.AutoScroll = true;
            this.obhpComponentSelection.AutoScrollMinSize = new System.Drawing.Size(120, 495);
            this.obhpComponentSelection.Controls.Add(this.lblJobRef);
            this.obhpComponentSelection.Controls.Add(this.txtCustomerReference);
            this.obhpComponentSelection.Dock = System.Windows.Forms.DockStyle.Left;
            this.obhpComponentSelection.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.obhpComponentSelection.HeaderText = "";
            this.obhpComponentSelection.HeaderTextColor = System.Drawing.Color.White;
            this.obhpComponentSelection.Location = new System.Drawing.Point(0, 0);
            this.obhpComponentSelection.Name = "obhpComponentSelection";
            this.obhpComponentSelection.Size = new System.Drawing.Size(264, 512);
            this.obhpComponentSelection.TabIndex = 0;
            // 
            // lblJobRef
            // 
            this.lblJobRef.Location = new System.Drawing.Point(8, 32);
            this.lblJobRef.Name = "lblJobRef";
            this.lblJobRef.Size = new System.Drawing.Size(72, 23);
            this.lblJobRef.TabIndex = 0;
            this.lblJobRef.Text = "Referenz:";
            this.lblJobRef.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblJobRef.Visible = false;
            // 
            // txtCustomerReference
            // 
            this.txtCustomerReference.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCustomerReference.Location = new System.Drawing.Point(88, 32);
            this.txtCustomerReference.MaxLength = 40;
            this.txtCustomerReference.Name = "txtCustomerReference";
            this.txtCustomerReference.Size = new System.Drawing.Size(160, 21);
            this.txtCustomerReference.TabIndex = 1;
            this.txtCustomerReference.Visible = false;
            // 
            // obhpMeasurements
            // 
            this.obhpMeasurements.AllowResize = false;
            this.obhpMeasurements.AutoScroll = true;
            this.obhpMeasurements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.obhpMeasurements.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.obhpMeasurements.HeaderText = "Maß";
            this.obhpMeasurements.HeaderTextColor = System.Drawing.Color.White;
            this.obhpMeasurements.Location = new System.Drawing.Point(264, 0);
            this.obhpMeasurements.Name = "obhpMeasurements";
            this.obhpMeasurements.ShowSeparatorBar = false;
            this.obhpMeasurements.Size = new System.Drawing.Size(712, 512);
            this.obhpMeasurements.TabIndex = 1;
            // 
            // mnuDebug
            // 
            this.mnuDebug.GlobalMenuName = "Debug";
            this.mnuDebug.Index = -1;
            this.mnuDebug.IsPermanent = false;
            this.mnuDebug.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuDebugSkipSpecificationValidation});
            this.mnuDebug.OwnerName = "";
            this.mnuDebug.Text = "&Debug";
            this.mnuDebug.Visible = false;
            // 
            // mnuDebugSkipSpecificationValidation
            // 
            this.mnuDebugSkipSpecificationValidation.GlobalMenuName = "SkipSpecificationValidation";
            this.mnuDebugSkipSpecificationValidation.Index = 0;
            this.mnuDebugSkipSpecificationValidation.IsPermanent = false;
            this.mnuDebugSkipSpecificationValidation.OwnerName = "";
            this.mnuDebugSkipSpecificationValidation.Text = "Skip Specification Validation";
            this.mnuDebugSkipSpecificationValidation.Click += new System.EventHandler(this.mnuDebugSkipSpecificationValidation_Click);
            // 
            // SpecContainer
            // 
            this.Controls.Add(this.obhpMeasurements);
            this.Controls.Add(this.obhpComponentSelection);
            this.Name = "SpecContainer";
            this.Size = new System.Drawing.Size(976, 512);
            this.obhpComponentSelection.ResumeLayout(false);
            this.obhpComponentSelection.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.Label lblJobRef;
        private MELTAZA.ELNOREN.Editor2.TaggedMenuItem mnuDebug;
        private MELTAZA.ELNOREN.Editor2.TaggedMenuItem mnuDebugSkipSpecificationValidation;
    }
}
