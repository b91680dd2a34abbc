namespace MELTAZA.ELNOREN.Forms.Controls
{
    partial class ContourEdititngSelectionHandle
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PictureBox pictureboxSmooth;
        private System.Windows.Forms.PictureBox pictureboxUnSmooth;
        private System.Windows.Forms.ImageList imagelistContourSmoothing;
        private System.Windows.Forms.Label labelSmooth;
        private System.Windows.Forms.Label labelUnSmooth;
        private System.Windows.Forms.Label labelMovePoint;
        private System.Windows.Forms.Label labelMovePointInstructions;
        private System.Windows.Forms.Label labelDeletePoint;
        private System.Windows.Forms.Label labelDeletePointInstructions;
        private System.Windows.Forms.Label labelRemoveNotch;
        private System.Windows.Forms.Label labelRemoveNotchInstructions;
        private System.Windows.Forms.Panel separator1;
        private System.Windows.Forms.Panel separator2;
        private System.Windows.Forms.Panel separator3;
        private System.Windows.Forms.Button buttonAdvanced;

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

        #region Private Methods

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ContourEdititngSelectionHandle));
            this.pictureboxSmooth = new System.Windows.Forms.PictureBox();
            this.pictureboxUnSmooth = new System.Windows.Forms.PictureBox();
            this.imagelistContourSmoothing = new System.Windows.Forms.ImageList(this.components);
            this.labelSmooth = new System.Windows.Forms.Label();
            this.labelUnSmooth = new System.Windows.Forms.Label();
            this.labelMovePoint = new System.Windows.Forms.Label();
            this.labelMovePointInstructions = new System.Windows.Forms.Label();
            this.labelDeletePoint = new System.Windows.Forms.Label();
            this.labelDeletePointInstructions = new System.Windows.Forms.Label();
            this.labelRemoveNotch = new System.Windows.Forms.Label();
            this.labelRemoveNotchInstructions = new System.Windows.Forms.Label();
            this.separator1 = new System.Windows.Forms.Panel();
            this.separator2 = new System.Windows.Forms.Panel();
            this.separator3 = new System.Windows.Forms.Panel();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.pnlControlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlControlContainer
            // 
            this.pnlControlContainer.Controls.Add(this.pictureboxSmooth);
            this.pnlControlContainer.Controls.Add(this.pictureboxUnSmooth);
            this.pnlControlContainer.Controls.Add(this.labelSmooth);
            this.pnlControlContainer.Controls.Add(this.labelUnSmooth);
            this.pnlControlContainer.Controls.Add(this.labelMovePoint);
            this.pnlControlContainer.Controls.Add(this.labelMovePointInstructions);
            this.pnlControlContainer.Controls.Add(this.labelDeletePoint);
            this.pnlControlContainer.Controls.Add(this.labelDeletePointInstructions);
            this.pnlControlContainer.Controls.Add(this.labelRemoveNotch);
            this.pnlControlContainer.Controls.Add(this.labelRemoveNotchInstructions);
            this.pnlControlContainer.Controls.Add(this.separator1);
            this.pnlControlContainer.Controls.Add(this.separator2);
            this.pnlControlContainer.Controls.Add(this.separator3);
            this.pnlControlContainer.Controls.Add(this.buttonAdvanced);
            this.pnlControlContainer.Cursor = System.Windows.Forms.Cursors.Default;
            this.pnlControlContainer.Location = new System.Drawing.Point(8, 36);
            this.pnlControlContainer.Name = "pnlControlContainer";
            this.pnlControlContainer.Size = new System.Drawing.Size(216, 314);
            // 
            // pictureboxSmooth
            // 
            this.pictureboxSmooth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureboxSmooth.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureboxSmooth.Enabled = true;
            this.pictureboxSmooth.Image = ((System.Drawing.Image)(resources.GetObject("pictureboxSmooth.Image")));
            this.pictureboxSmooth.Location = new System.Drawing.Point(134, 8);
            this.pictureboxSmooth.Name = "pictureboxSmooth";
            this.pictureboxSmooth.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureboxSmooth.Size = new System.Drawing.Size(40, 40);
            this.pictureboxSmooth.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureboxSmooth.TabIndex = 0;
            this.pictureboxSmooth.TabStop = false;
            this.pictureboxSmooth.Click += new System.EventHandler(this.pictureboxSmooth_Click);
            this.pictureboxSmooth.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureboxSmooth_MouseUp);
            this.pictureboxSmooth.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureboxSmooth_MouseDown);
            // 
            // pictureboxUnSmooth
            // 
            this.pictureboxUnSmooth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureboxUnSmooth.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureboxUnSmooth.Enabled = true;
            this.pictureboxUnSmooth.Image = ((System.Drawing.Image)(resources.GetObject("pictureboxUnSmooth.Image")));
            this.pictureboxUnSmooth.Location = new System.Drawing.Point(38, 8);
            this.pictureboxUnSmooth.Name = "pictureboxUnSmooth";
            this.pictureboxUnSmooth.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureboxUnSmooth.Size = new System.Drawing.Size(40, 40);
            this.pictureboxUnSmooth.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureboxUnSmooth.TabIndex = 1;
            this.pictureboxUnSmooth.TabStop = false;
            this.pictureboxUnSmooth.Click += new System.EventHandler(this.pictureboxUnSmooth_Click);
            this.pictureboxUnSmooth.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureboxUnSmooth_MouseUp);
            this.pictureboxUnSmooth.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureboxUnSmooth_MouseDown);
            // 
            // imagelistContourSmoothing
            // 
            this.imagelistContourSmoothing.ImageSize = new System.Drawing.Size(24, 24);
            this.imagelistContourSmoothing.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagelistContourSmoothing.ImageStream")));
            this.imagelistContourSmoothing.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // labelSmooth
            // 
            this.labelSmooth.ForeColor = System.Drawing.Color.White;
            this.labelSmooth.Location = new System.Drawing.Point(110, 52);
            this.labelSmooth.Name = "labelSmooth";
            this.labelSmooth.Size = new System.Drawing.Size(88, 32);
            this.labelSmooth.TabIndex = 2;
            this.labelSmooth.Text = "Smooth";
            this.labelSmooth.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelUnSmooth
            // 
            this.labelUnSmooth.ForeColor = System.Drawing.Color.White;
            this.labelUnSmooth.Location = new System.Drawing.Point(6, 52);
            this.labelUnSmooth.Name = "labelUnSmooth";
            this.labelUnSmooth.Size = new System.Drawing.Size(96, 32);
            this.labelUnSmooth.TabIndex = 3;
            this.labelUnSmooth.Text = "UnSmooth";
            this.labelUnSmooth.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelMovePoint
            // 
            this.labelMovePoint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelMovePoint.Location = new System.Drawing.Point(6, 92);
            this.labelMovePoint.Name = "labelMovePoint";
            this.labelMovePoint.Size = new System.Drawing.Size(200, 16);
            this.labelMovePoint.TabIndex = 4;
            this.labelMovePoint.Text = "Move Point";
            // 
            // labelMovePointInstructions
            // 
            this.labelMovePointInstructions.Location = new System.Drawing.Point(6, 108);
            this.labelMovePointInstructions.Name = "labelMovePointInstructions";
            this.labelMovePointInstructions.Size = new System.Drawing.Size(200, 32);
            this.labelMovePointInstructions.TabIndex = 5;
            this.labelMovePointInstructions.Text = "Move Point";
            // 
            // labelDeletePoint
            // 
            this.labelDeletePoint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelDeletePoint.Location = new System.Drawing.Point(6, 148);
            this.labelDeletePoint.Name = "labelDeletePoint";
            this.labelDeletePoint.Size = new System.Drawing.Size(200, 16);
            this.labelDeletePoint.TabIndex = 6;
            this.labelDeletePoint.Text = "Delete Point";
            // 
            // labelDeletePointInstructions
            // 
            this.labelDeletePointInstructions.Location = new System.Drawing.Point(6, 164);
            this.labelDeletePointInstructions.Name = "labelDeletePointInstructions";
            this.labelDeletePointInstructions.Size = new System.Drawing.Size(200, 32);
            this.labelDeletePointInstructions.TabIndex = 7;
            this.labelDeletePointInstructions.Text = "Delete Point";
            // 
            // labelRemoveNotch
            // 
            this.labelRemoveNotch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelRemoveNotch.Location = new System.Drawing.Point(6, 204);
            this.labelRemoveNotch.Name = "labelRemoveNotch";
            this.labelRemoveNotch.Size = new System.Drawing.Size(200, 16);
            this.labelRemoveNotch.TabIndex = 8;
            this.labelRemoveNotch.Text = "Remove Notch";
            // 
            // labelRemoveNotchInstructions
            // 
            this.labelRemoveNotchInstructions.Location = new System.Drawing.Point(6, 220);
            this.labelRemoveNotchInstructions.Name = "labelRemoveNotchInstructions";
            this.labelRemoveNotchInstructions.Size = new System.Drawing.Size(200, 56);
            this.labelRemoveNotchInstructions.TabIndex = 9;
            this.labelRemoveNotchInstructions.Text = "Remove Notch";
            // 
            // separator1
            // 
            this.separator1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.separator1.Location = new System.Drawing.Point(6, 140);
            this.separator1.Name = "separator1";
            this.separator1.Size = new System.Drawing.Size(200, 1);
            this.separator1.TabIndex = 10;
            // 
            // separator2
            // 
            this.separator2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.separator2.Location = new System.Drawing.Point(6, 196);
            this.separator2.Name = "separator2";
            this.separator2.Size = new System.Drawing.Size(200, 1);
            this.separator2.TabIndex = 11;
            // 
            // separator3
            // 
            this.separator3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.separator3.Location = new System.Drawing.Point(6, 84);
            this.separator3.Name = "separator3";
            this.separator3.Size = new System.Drawing.Size(200, 1);
            this.separator3.TabIndex = 12;
            // 
            // buttonAdvanced
            // 
            this.buttonAdvanced.BackColor = System.Drawing.SystemColors.Control;
            this.buttonAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonAdvanced.ForeColor = System.Drawing.Color.Black;
            this.buttonAdvanced.Location = new System.Drawing.Point(110, 276);
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.Size = new System.Drawing.Size(96, 23);
            this.buttonAdvanced.TabIndex = 13;
            this.buttonAdvanced.Text = "Advanced";
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // ContourEdititngSelectionHandle
            // 
            this.BorderColor = System.Drawing.Color.Empty;
            this.ForeColor = System.Drawing.Color.Black;
            this.HeaderHeight = 36;
            this.Name = "ContourEdititngSelectionHandle";
            this.Size = new System.Drawing.Size(232, 352);
            this.pnlControlContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
