/*
 * Extends the specification editor with an expandable selection dialog, shDevice, which holds a
 * style interrogator, a device interrogator and a message label. InitQuestioners lays out the
 * device interrogator according to ESMode. It then hands the interrogators to
 * ESSpecificationHandler.CreateDeviceQuestioner and registers the dialog in InterrogatorHandles.
 * ControlValuesToJobData saves the style questioner's selections and chosen reference file into
 * the data blob. The key comes from DeviceStyleBlobPropertyName, which subclasses override so that
 * the same code writes a different key. TranslateSpecificationHandler pushes localized texts into
 * the handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


using MELTAZA.ELNOREN.Tools;
using MELTAZA.ELNOREN.Forms;


namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Summary description for ESSpecificationDevice.
	/// </summary>
	public class ESSpecificationDevice : ESSpecification
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// shDevice, interrogatorDeviceStyle and lblDevice are protected because subclasses
        /// reposition them and use them in validation.
        /// </summary>
        protected Forms.Controls.SelectionHandleDialog shDevice;
        protected Forms.Controls.Interrogator interrogatorDeviceStyle;
        private Forms.Controls.Interrogator interrogatorDevice;
        private System.Windows.Forms.Label lblAdditionalMessageSocket;
        protected System.Windows.Forms.Label lblDevice;

        /// <summary>
        /// ExportScanToFile EX specifications
        /// </summary>
        public ESSpecificationDevice()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
        }

        #region Public Methods / Properties

        /// <summary>
        /// ExportScanToFile EX workflow based on current values and data
        /// </summary>
        protected override void InitQuestioners()
        {
            base.InitQuestioners();
            // In B1 the style interrogator is hidden and null is passed as the style control, so
            // the device interrogator takes its place. With the designer values (style top 46,
            // label top 427), Top becomes 51 and Height becomes 427 - 46 - 5 = 376.
            if (ESMode == ESMode.B1)
            {
                interrogatorDeviceStyle.Visible = false;
                // Docking is cleared because a docked control would ignore the explicit Top,
                // Height, Left and Width set below.
                interrogatorDevice.Dock = System.Windows.Forms.DockStyle.None;
                interrogatorDevice.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                interrogatorDevice.Top = interrogatorDeviceStyle.Top + 5;
                interrogatorDevice.Height = (lblAdditionalMessageSocket.Top - interrogatorDeviceStyle.Top) - 5;
                interrogatorDevice.Left = interrogatorDeviceStyle.Left;
                interrogatorDevice.Width = interrogatorDeviceStyle.Width;
                this.ESSpecificationHandler.CreateDeviceQuestioner(shDevice, null, interrogatorDevice);
            }
            else
            {
                // Otherwise the device interrogator sits 5 pixels below the visible style
                // interrogator. Top is set before Height because Height is measured from it: 46 +
                // 53 + 5 = 104, then 427 - 104 - 5 = 318.
                interrogatorDeviceStyle.Visible = true;
                interrogatorDevice.Dock = System.Windows.Forms.DockStyle.None;
                interrogatorDevice.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                interrogatorDevice.Top = interrogatorDeviceStyle.Top + interrogatorDeviceStyle.Height + 5;
                interrogatorDevice.Height = (lblAdditionalMessageSocket.Top - interrogatorDevice.Top) - 5;
                interrogatorDevice.Left = interrogatorDeviceStyle.Left;
                interrogatorDevice.Width = interrogatorDeviceStyle.Width;
                this.ESSpecificationHandler.CreateDeviceQuestioner(shDevice, interrogatorDeviceStyle, interrogatorDevice);
            }

            // The dialog is added only after base.InitQuestioners has run and after the
            // questioners exist.
            this.InterrogatorHandles.Add(shDevice);
        }

        /// <summary>
		/// Use DataBlob to store values
		/// </summary>
        /// <returns>True on success</returns>
		public override bool ControlValuesToJobData()
		{
			// Results are combined with &=. Any failed step makes the result false, but the later
			// steps still run because & does not short-circuit.
			bool bSuccess = base.ControlValuesToJobData();
            if (this.ESSpecificationHandler.SocketStyleQuestioner != null)
            {
                bSuccess &= this.ESSpecificationHandler.SavePropertySelections(base.MyDataBlob, this.ESSpecificationHandler.SocketStyleQuestioner);
                // When a style article is chosen, its first ReferenceFile value is stored, or ""
                // if it has none.
                if (this.ESSpecificationHandler.SocketStyleQuestioner.ResultingArticle != null)
                {
                    bSuccess &= this.SetJobValue(this.DeviceStyleBlobPropertyName,
                        this.ESSpecificationHandler.SocketStyleQuestioner.ResultingArticle["ReferenceFile"].getFirstValueOrDefault(""));
                }
                else
                {
                    // When no style article is chosen, the key is removed so that an earlier style
                    // does not stay in the blob.
                    base.MyDataBlob.DeleteJobValue(this.DeviceStyleBlobPropertyName);
                }
            }

			return bSuccess;
        }

        protected virtual string DeviceStyleBlobPropertyName
        {
            get { return "DeviceStyle"; }
        }

        #endregion

        #region Handle Translations

        /// <summary>
        /// Translates the texts used by the 
        /// specification handler
        /// </summary>
        protected override void TranslateSpecificationHandler()
        {
            // The base texts are applied first, then the handler's texts are set from fixed
            // translation ids, and the questioner criteria notes are translated last.
            base.TranslateSpecificationHandler();
            this.ESSpecificationHandler.TextNone = GetTranslation(30000);
            this.ESSpecificationHandler.TextNoneAvailable = GetTranslation(30001);
            this.ESSpecificationHandler.TextPleaseSelect = GetTranslation(30002);
            this.ESSpecificationHandler.TextRequiredByUser = GetTranslation(30003);
            this.ESSpecificationHandler.TextOptional = GetTranslation(30004);
            this.ESSpecificationHandler.TextCannotFindArticleMatchingCriteria = GetTranslation(11000);
            this.ESSpecificationHandler.TextOK = GetTranslation(1006);
            this.ESSpecificationHandler.TextCancel = GetTranslation(1007);
            TranslateQuestionerCriteriaNotes();
        }

        #endregion

        #region Code for Base Windows Form EX

        /// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit Dispose, and the base cleanup
			// always follows.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ESSpecificationDevice));
            this.shDevice = new MELTAZA.ELNOREN.Forms.Controls.SelectionHandleDialog();
            this.interrogatorDeviceStyle = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.interrogatorDevice = new MELTAZA.ELNOREN.Forms.Controls.Interrogator();
            this.lblAdditionalMessageSocket = new System.Windows.Forms.Label();
            this.lblDevice = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).BeginInit();
            this.shDevice.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPatientMobility
            // 
            this.lblPatientMobility.Location = new System.Drawing.Point(0, 417);
            // 
            // lblKG
            // 
            this.lblKG.Location = new System.Drawing.Point(143, 440);
            // 
            // shDevice
            // 
            this.shDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.shDevice.AutoFitHeaderText = true;
            this.shDevice.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.shDevice.BorderColor = System.Drawing.Color.Empty;
            this.shDevice.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.DottedSmall;
            this.shDevice.CancelEnabled = true;
            this.shDevice.CancelText = "Cancel";
            this.shDevice.CollapsedBorderColor = System.Drawing.Color.Empty;
            this.shDevice.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.shDevice.CollapsedHeaderForeColor = System.Drawing.Color.Black;
            this.shDevice.Controls.Add(this.lblAdditionalMessageSocket);
            this.shDevice.Controls.Add(this.interrogatorDevice);
            this.shDevice.Controls.Add(this.interrogatorDeviceStyle);
            this.shDevice.Cursor = System.Windows.Forms.Cursors.Hand;
            this.shDevice.DrawCloseCross = false;
            this.shDevice.DrawExpansionArrow = true;
            this.shDevice.ExpandDuration = 0;
            this.shDevice.ExpandedBackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
            this.shDevice.ExpandedBorderColor = System.Drawing.Color.Empty;
            this.shDevice.ExpandedForeColor = System.Drawing.Color.Black;
            this.shDevice.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.shDevice.ExpandedHeaderForeColor = System.Drawing.Color.Black;
            this.shDevice.ExpandedHeight = 455;
            this.shDevice.ExpandedWidth = 349;
            this.shDevice.ForeColor = System.Drawing.Color.Black;
            this.shDevice.HeaderHeight = 36;
            this.shDevice.HeaderIcon = null;
            this.shDevice.HeaderText = "Please Select";
            this.shDevice.IsExpanded = false;
            this.shDevice.Location = new System.Drawing.Point(80, 14);
            this.shDevice.ModalWhenExpanded = true;
            this.shDevice.Name = "shDevice";
            this.shDevice.OKEnabled = true;
            this.shDevice.OKText = "OK";
            this.shDevice.Size = new System.Drawing.Size(133, 36);
            this.shDevice.TabIndex = 108;
            // 
            // interrogatorDeviceStyle
            // 
            this.interrogatorDeviceStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.interrogatorDeviceStyle.AutoScroll = true;
            this.interrogatorDeviceStyle.BorderColor = System.Drawing.Color.White;
            this.interrogatorDeviceStyle.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("interrogatorDeviceStyle.ImgIconHelp")));
            this.interrogatorDeviceStyle.Location = new System.Drawing.Point(9, 46);
            this.interrogatorDeviceStyle.MinimumIndent = 120;
            this.interrogatorDeviceStyle.Name = "interrogatorDeviceStyle";
            this.interrogatorDeviceStyle.ShowHelpIcons = false;
            this.interrogatorDeviceStyle.Size = new System.Drawing.Size(102, 53);
            this.interrogatorDeviceStyle.TabIndex = 13;
            this.interrogatorDeviceStyle.WhitespaceBorderLeftRight = 8;
            this.interrogatorDeviceStyle.WhitespaceBorderTopBottom = 6;
            this.interrogatorDeviceStyle.WhitespaceHorizontalGap = 3;
            this.interrogatorDeviceStyle.WhitespaceVerticalGap = 5;
            // 
            // interrogatorDevice
            // 
            this.interrogatorDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.interrogatorDevice.AutoScroll = true;
            this.interrogatorDevice.BorderColor = System.Drawing.Color.White;
            this.interrogatorDevice.ImgIconHelp = ((System.Drawing.Image)(resources.GetObject("interrogatorDevice.ImgIconHelp")));
            this.interrogatorDevice.Location = new System.Drawing.Point(9, 106);
            this.interrogatorDevice.MinimumIndent = 120;
            this.interrogatorDevice.Name = "interrogatorDevice";
            this.interrogatorDevice.ShowHelpIcons = false;
            this.interrogatorDevice.Size = new System.Drawing.Size(102, 317);
            this.interrogatorDevice.TabIndex = 14;
            this.interrogatorDevice.WhitespaceBorderLeftRight = 8;
            this.interrogatorDevice.WhitespaceBorderTopBottom = 6;
            this.interrogatorDevice.WhitespaceHorizontalGap = 3;
            this.interrogatorDevice.WhitespaceVerticalGap = 5;
            // 
            // lblAdditionalMessageSocket
            // 
            this.lblAdditionalMessageSocket.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAdditionalMessageSocket.Location = new System.Drawing.Point(26, 427);
            this.lblAdditionalMessageSocket.Name = "lblAdditionalMessageSocket";
            this.lblAdditionalMessageSocket.Size = new System.Drawing.Size(83, 58);
            this.lblAdditionalMessageSocket.TabIndex = 15;
            // 
            // lblDevice
            // 
            this.lblDevice.Location = new System.Drawing.Point(6, 19);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.Size = new System.Drawing.Size(68, 28);
            this.lblDevice.TabIndex = 107;
            this.lblDevice.Text = "Device:";
            this.lblDevice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ESSpecificationDevice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.shDevice);
            this.Controls.Add(this.lblDevice);
            this.Name = "ESSpecificationDevice";
            this.Controls.SetChildIndex(this.mobisGraphic, 0);
            this.Controls.SetChildIndex(this.txtPatientWeight, 0);
            this.Controls.SetChildIndex(this.udPatientMobility, 0);
            this.Controls.SetChildIndex(this.lblPatientWeight, 0);
            this.Controls.SetChildIndex(this.lblPatientMobility, 0);
            this.Controls.SetChildIndex(this.lblKG, 0);
            this.Controls.SetChildIndex(this.cbtnMobisHelp, 0);
            this.Controls.SetChildIndex(this.lblDevice, 0);
            this.Controls.SetChildIndex(this.shDevice, 0);
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
            this.shDevice.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
