namespace MELTAZA.ELNOREN.Editors {
	partial class ComponentCompatibilityModeSummary {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentCompatibilityModeSummary));
			this.pnlCompatibilityMode = new System.Windows.Forms.Panel();
			this.btnRestartComponentSelection = new System.Windows.Forms.Button();
			this.txtCompatibilityModeComponentsSummary = new System.Windows.Forms.TextBox();
			this.lblCompatibilityModeExplanation = new System.Windows.Forms.Label();
			this.lblCompatibilityModeTitle = new System.Windows.Forms.Label();
			this.lblListHeading = new System.Windows.Forms.Label();
			this.pnlCompatibilityMode.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlCompatibilityMode
			// 
			this.pnlCompatibilityMode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlCompatibilityMode.Controls.Add(this.btnRestartComponentSelection);
			this.pnlCompatibilityMode.Controls.Add(this.txtCompatibilityModeComponentsSummary);
			this.pnlCompatibilityMode.Controls.Add(this.lblCompatibilityModeExplanation);
			this.pnlCompatibilityMode.Controls.Add(this.lblCompatibilityModeTitle);
			this.pnlCompatibilityMode.Controls.Add(this.lblListHeading);
			this.pnlCompatibilityMode.Location = new System.Drawing.Point(3, 3);
			this.pnlCompatibilityMode.Name = "pnlCompatibilityMode";
			this.pnlCompatibilityMode.Size = new System.Drawing.Size(583, 417);
			this.pnlCompatibilityMode.TabIndex = 4;
			// 
			// btnRestartComponentSelection
			// 
			this.btnRestartComponentSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRestartComponentSelection.Location = new System.Drawing.Point(289, 377);
			this.btnRestartComponentSelection.Name = "btnRestartComponentSelection";
			this.btnRestartComponentSelection.Size = new System.Drawing.Size(291, 33);
			this.btnRestartComponentSelection.TabIndex = 3;
			this.btnRestartComponentSelection.Text = "Restart Component Selection";
			this.btnRestartComponentSelection.UseVisualStyleBackColor = true;
			this.btnRestartComponentSelection.Click += new System.EventHandler(this.btnRestartComponentSelection_Click);
			// 
			// txtCompatibilityModeComponentsSummary
			// 
			this.txtCompatibilityModeComponentsSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtCompatibilityModeComponentsSummary.Location = new System.Drawing.Point(7, 211);
			this.txtCompatibilityModeComponentsSummary.Multiline = true;
			this.txtCompatibilityModeComponentsSummary.Name = "txtCompatibilityModeComponentsSummary";
			this.txtCompatibilityModeComponentsSummary.ReadOnly = true;
			this.txtCompatibilityModeComponentsSummary.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtCompatibilityModeComponentsSummary.Size = new System.Drawing.Size(573, 160);
			this.txtCompatibilityModeComponentsSummary.TabIndex = 2;
			this.txtCompatibilityModeComponentsSummary.TabStop = false;
			// 
			// lblCompatibilityModeExplanation
			// 
			this.lblCompatibilityModeExplanation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblCompatibilityModeExplanation.Location = new System.Drawing.Point(7, 44);
			this.lblCompatibilityModeExplanation.Name = "lblCompatibilityModeExplanation";
			this.lblCompatibilityModeExplanation.Size = new System.Drawing.Size(573, 143);
			this.lblCompatibilityModeExplanation.TabIndex = 1;
			this.lblCompatibilityModeExplanation.Text = resources.GetString("lblCompatibilityModeExplanation.Text");
			// 
			// lblCompatibilityModeTitle
			// 
			this.lblCompatibilityModeTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblCompatibilityModeTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCompatibilityModeTitle.Location = new System.Drawing.Point(3, 11);
			this.lblCompatibilityModeTitle.Name = "lblCompatibilityModeTitle";
			this.lblCompatibilityModeTitle.Size = new System.Drawing.Size(577, 23);
			this.lblCompatibilityModeTitle.TabIndex = 0;
			this.lblCompatibilityModeTitle.Text = "Compatibility Mode";
			// 
			// lblListHeading
			// 
			this.lblListHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblListHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblListHeading.Location = new System.Drawing.Point(7, 187);
			this.lblListHeading.Name = "lblListHeading";
			this.lblListHeading.Size = new System.Drawing.Size(573, 23);
			this.lblListHeading.TabIndex = 4;
			this.lblListHeading.Text = "Imported Component Selections";
			this.lblListHeading.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ComponentCompatibilityModeSummary
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.pnlCompatibilityMode);
			this.Name = "ComponentCompatibilityModeSummary";
			this.Size = new System.Drawing.Size(586, 420);
			this.pnlCompatibilityMode.ResumeLayout(false);
			this.pnlCompatibilityMode.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel pnlCompatibilityMode;
		private System.Windows.Forms.TextBox txtCompatibilityModeComponentsSummary;
		private System.Windows.Forms.Label lblCompatibilityModeExplanation;
		private System.Windows.Forms.Label lblCompatibilityModeTitle;
		private System.Windows.Forms.Button btnRestartComponentSelection;
		private System.Windows.Forms.Label lblListHeading;
	}
}
