/*
 * Specializes the device editor for sockets. It stores the chosen style under "SocketStyle" and
 * checks that a style and a socket have been chosen. It also shows the distal socket thickness of
 * the selected article. Initialise subscribes to the handler's SocketArticleChanged event, and the
 * handler method fills a label with the system height message. ControlValuesValid combines the
 * base status with its own checks. PreventValidation and ValidateSocket decide whether a missing
 * socket is reported as an error or only as a warning.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Tools;


namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// ExportScanToFile EX specifications for sockets
	/// </summary>
    public class ESSpecificationSocket : ESSpecificationDevice
	{
        /// <summary>
        /// This label is separate from the private field of the same name in ESSpecificationDevice.
        /// It receives the system height text and is added to shDevice at (26, 427).
        /// </summary>
        private System.Windows.Forms.Label lblAdditionalMessageSocket;
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// ExportScanToFile EX specifications
		/// </summary>
		public ESSpecificationSocket()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

        /// <summary>
        /// Indicates whether the Socket System Height Fixed message
        /// should be shown.
        /// This message can be used to indicate a system height (i.e.
        /// distal socket thickness) that should be taken into account
        /// when creating a prosthesis design.
        /// </summary>
        protected virtual bool SocketSystemHeightMessageRequired
        {
            get
            {
                // The message is shown in every mode except B2.
                return (ESMode != ESMode.B2);
            }
        }

        /// <summary>
        /// Tack-on to DeviceStyle
        /// </summary>
        protected override string DeviceStyleBlobPropertyName
        {
            get { return "SocketStyle"; }
        }

        #region IOBWindow Members

        public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
        {
            // The socket checks below can only raise the status combined here; they never lower
            // it.
            ValidStatus valid = base.ControlValuesValid(controls);

            bool bDisplayMessageOnSuper = false;

            // A style questioner that exists but has no resulting article is an error shown
            // against lblDevice. The flag then routes the material message below to a null
            // element, so lblDevice is not flagged twice.
            if (
                (this.ESSpecificationHandler.SocketStyleQuestioner != null) &&
                (this.ESSpecificationHandler.SocketStyleQuestioner.ResultingArticle == null)
               )
            {
                valid = Editor2.GetCombinedStatus(valid, ValidStatus.Error);
                controls.AddInvalidElement(lblDevice, 
                    GetTranslation(10001, 
                    "Please select a valid socket style"), 
                    ValidStatus.Error);
                bDisplayMessageOnSuper = true;
            }

            // The socket checks apply only when the dialog can be expanded and a socket questioner
            // exists without a resulting article.
            if (
                    (this.shDevice.AllowExpandCollapse) &&
                    (this.ESSpecificationHandler.SocketQuestioner != null) &&
                    (this.ESSpecificationHandler.SocketQuestioner.ResultingArticle == null)
               )
            {
                // A missing socket is downgraded to a warning when validation is prevented or
                // socket validation is turned off. For example, B1 mode with no style questioner
                // gives a warning, not an error.
                if (PreventValidation || !ValidateSocket)
                {
                    valid = Editor2.GetCombinedStatus(valid, ValidStatus.Warning);
                    if (bDisplayMessageOnSuper)
                    {
                        controls.AddInvalidElement(null,
                            GetTranslation(10002,
                            "Please select a valid socket material"),
                            ValidStatus.Warning);
                    }
                    else
                    {
                        controls.AddInvalidElement(lblDevice,
                            GetTranslation(10000,
                            "Please complete specification of socket requirements"),
                            ValidStatus.Warning);
                    }
                }
                else
                {
                    // Otherwise a missing socket is an error. The message depends on whether the
                    // style error above was already attached to lblDevice.
                    valid = Editor2.GetCombinedStatus(valid, ValidStatus.Error);
                    if (bDisplayMessageOnSuper)
                    {
                        controls.AddInvalidElement(null,
                            GetTranslation(10002,
                            "Please select a valid socket material"),
                            ValidStatus.Error);
                    }
                    else
                    {
                        controls.AddInvalidElement(lblDevice,
                            GetTranslation(10000,
                            "Please complete specification of socket requirements"),
                            ValidStatus.Error);
                    }
                }

            }

            return valid;
        }

        protected virtual bool ValidateSocket
        {
            get
            {
                // This always returns true here, so a missing socket is an error unless
                // PreventValidation holds or a subclass overrides this property.
                return true;
            }
        }

        #endregion

        #region Base Class Overrides

        protected override bool PreventValidation
        {
            get
            {
                // This is true only in B1 mode when no style questioner was created.
                return B1Mode && (this.ESSpecificationHandler.SocketStyleQuestioner == null);
            }
        }

        /// <summary>
        /// Opens up the ESSpecification dialog for a specific ApplicationMode.
        /// </summary>
        /// <param name="esMode"></param>
        /// <returns></returns>
        public override bool Initialise(ESMode esMode)
        {
            // The event subscription uses the handler as it stands after base.Initialise. A new
            // subscription is added on each call.
            bool success = base.Initialise(esMode);
            // Safe to do before we've translated, must sink to make it work
            this.ESSpecificationHandler.SocketArticleChanged +=
                new SelectedArticleChanged(esSpecificationHandler_SocketArticleChanged);
            return success;
        }

        /// <summary>
        /// Translate the Text elements in the UI
        /// </summary>
        protected override void TranslateUI()
        {
            base.TranslateUI();

            // When a handler exists, its texts and criteria notes are translated. Without one,
            // only the dialog header is translated.
            lblDevice.Text = GetTranslation(1004);
            if (ESSpecificationHandler != null)
            {
                this.TranslateSpecificationHandler();
            }
            else
            {
                this.shDevice.HeaderText = GetTranslation(1005);
            }

        }

        #endregion

        #region Event Handlers

        private void esSpecificationHandler_SocketArticleChanged(object sender, ResultingArticleChangedEventArgs e)
        {
            if (this.SocketSystemHeightMessageRequired)
            {
                // double.MinValue serves as the "no height" marker. It stays in place when there
                // is no article or the article has no systemHeight property.
                double systemHeight = double.MinValue;
                if (
                        (e.NewArticle != null) &&
                        (e.NewArticle.propertyExists("systemHeight"))
                    )
                {
                    systemHeight = (double)e.NewArticle["systemHeight"].getFirstValueOrDefault(double.MinValue);
                }
                if (systemHeight > double.MinValue)
                {
                    // For a systemHeight of 4, the placeholder becomes "4" and the message reads
                    // "...thickness of 4mm...". ToString uses the current culture, so 2.5 may
                    // appear as "2,5".
                    this.lblAdditionalMessageSocket.Text =
                        GetTranslation(10008, "When calculating the clearance available, a distal socket thickness of %thickness%mm will be taken into account").
                        Replace("%thickness%", systemHeight.ToString());
                }
                else
                {
                    // The label is cleared only while the message is required. In B2 mode it is
                    // never written.
                    this.lblAdditionalMessageSocket.Text = "";
                }
            }
        }

        #endregion

        #region Code for Base Windows Form EX

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose, and then
            // ESSpecificationDevice.Dispose runs.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblAdditionalMessageSocket = new System.Windows.Forms.Label();
            this.shDevice.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).BeginInit();
            this.SuspendLayout();
            // 
            // shDevice
            // 
            this.shDevice.Controls.Add(this.lblAdditionalMessageSocket);
            this.shDevice.ExpandedHeight = 524;
            this.shDevice.ExpandedWidth = 407;
            this.shDevice.HeaderHeight = 41;
            this.shDevice.Size = new System.Drawing.Size(133, 41);
            this.shDevice.Controls.SetChildIndex(this.interrogatorDeviceStyle, 0);
            this.shDevice.Controls.SetChildIndex(this.lblAdditionalMessageSocket, 0);
            // 
            // interrogatorDeviceStyle
            // 
            this.interrogatorDeviceStyle.Size = new System.Drawing.Size(102, 53);
            // 
            // lblDevice
            // 
            this.lblDevice.Location = new System.Drawing.Point(1, 20);
            // 
            // lblAdditionalMessageSocket
            // 
            this.lblAdditionalMessageSocket.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAdditionalMessageSocket.Location = new System.Drawing.Point(26, 427);
            this.lblAdditionalMessageSocket.Name = "lblAdditionalMessageSocket";
            this.lblAdditionalMessageSocket.Size = new System.Drawing.Size(90, 58);
            this.lblAdditionalMessageSocket.TabIndex = 15;
            // 
            // ESSpecificationSocket
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "ESSpecificationSocket";
            this.shDevice.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
