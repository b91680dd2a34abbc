/*
 * Extends the socket specification panel with six labelled selection handles: liner, sock, distal
 * cup, outer liner, sleeve and valve. InitQuestioners binds each handle to a questioner created by
 * the handler from InitSpecificationHandler and registers the handles in InterrogatorHandles. The
 * validation and job-data methods then reach the user's choices through the questioners on
 * ESSpecificationHandler. ControlValuesValid and JobDataValid re-resolve the liner, sleeve and
 * sock choices and flag any that now resolve to nothing or to a different article.
 * ControlValuesToJobData and JobDataToControlValues save and restore the selections in MyDataBlob.
 * In Individual mode the distal cup row is hidden, gets no questioner, and the rows below it move
 * up.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Forms;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN.Editors
{
    /// <summary>
    /// Adds the component rows on top of the inherited socket rows, and reports "TT" as its
    /// amputation level to the base class.
    /// </summary>
    public class ESSpecificationTT : ESSpecificationSocket
    {
        private const string MyTextDB = "EasySelectSpecText.dat";
        private System.Windows.Forms.Label lblSock;
        private InterrogatorHandleDialog ihSock;
        private InterrogatorHandleDialog ihDistalCup;
        private System.Windows.Forms.Label lblDistalCup;
        private MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog ihOuterLiner;
        private System.Windows.Forms.Label lblOuterLiner;
        private MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog ihValve;
        private System.Windows.Forms.Label lblValve;
        private MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog ihLiner;
        private System.Windows.Forms.Label lblLiner;
        private MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog ihSleeve;
        private System.Windows.Forms.Label lblSleeve;
        /// <summary>
        /// Hidden picture box that only carries the help icon image, which the constructor hands to
        /// the liner interrogator.
        /// </summary>
        private System.Windows.Forms.PictureBox picIButton;

        /// <summary>
        /// Designer container, released in Dispose; nothing in the shown code adds to it, so it can
        /// stay null.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public ESSpecificationTT()
        {
            // The handles must exist before the liner interrogator is configured below, so this
            // call has to come first.
            InitializeComponent();
            // Only the liner handle gets help icons and a WhatsThis handler; the other five
            // handles show none.
            this.ihLiner.Interrogator.ShowHelpIcons = true;
            this.ihLiner.Interrogator.ImgIconHelp = picIButton.Image;
            this.ihLiner.Interrogator.WhatsThisRequest += new MELTAZA.ELNOREN.Forms.Controls.WhatsThisActionOccurredEventHandler(this.ihLiner_interrogator_WhatsThisRequest);
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base class
        /// release its own controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
        protected override void TranslateUI()
        {
            // The base labels are translated first; the six component labels then overwrite their
            // designer captions using text ids 2001 to 2006.
            base.TranslateUI ();
            lblLiner.Text = GetTranslation(2001);
            lblSock.Text = GetTranslation(2002);
            lblDistalCup.Text = GetTranslation(2003);
            lblOuterLiner.Text = GetTranslation(2004);
            lblSleeve.Text = GetTranslation(2005);
            lblValve.Text = GetTranslation(2006);
        }

        
        #region Component Designer generated code
        /// <summary>
        /// Besides creating the new rows, this repositions inherited controls such as shDevice and
        /// the patient weight and mobility fields further down the 820-pixel-high panel. The six
        /// handles share one colour scheme and differ only in position, tab order and expanded
        /// height: liner 463, sleeve 403, sock 378 and the others 323. Each SetChildIndex(x, 0)
        /// call near the end moves x to the front, so the last call, for picIButton, leaves it
        /// frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ESSpecificationTT));
            this.lblSock = new System.Windows.Forms.Label();
            this.ihSock = new MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog();
            this.ihDistalCup = new MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog();
            this.lblDistalCup = new System.Windows.Forms.Label();
            this.ihOuterLiner = new MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog();
            this.lblOuterLiner = new System.Windows.Forms.Label();
            this.ihValve = new MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog();
            this.lblValve = new System.Windows.Forms.Label();
            this.ihLiner = new MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog();
            this.lblLiner = new System.Windows.Forms.Label();
            this.ihSleeve = new MELTAZA.ELNOREN.Forms.Controls.InterrogatorHandleDialog();
            this.lblSleeve = new System.Windows.Forms.Label();
            this.picIButton = new System.Windows.Forms.PictureBox();
            this.shDevice.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picIButton)).BeginInit();
            this.SuspendLayout();
            // 
            // shDevice
            // 
            this.shDevice.HeaderHeight = ((int)(47));
            this.shDevice.Location = new System.Drawing.Point(93, 10);
            this.shDevice.Size = new System.Drawing.Size(198, 47);
            this.shDevice.Controls.SetChildIndex(this.interrogatorDeviceStyle, 0);
            this.interrogatorDeviceStyle.Location = new System.Drawing.Point(10, 53);
            this.interrogatorDeviceStyle.Size = new System.Drawing.Size(162, 61);
            this.lblDevice.Location = new System.Drawing.Point(-8, 22);
            this.lblDevice.Size = new System.Drawing.Size(92, 37);
            this.mobisGraphic.Location = new System.Drawing.Point(78, 660);
            this.mobisGraphic.Size = new System.Drawing.Size(149, 157);
            this.txtPatientWeight.Location = new System.Drawing.Point(124, 633);
            this.txtPatientWeight.Size = new System.Drawing.Size(46, 21);
            this.udPatientMobility.Location = new System.Drawing.Point(124, 606);
            this.udPatientMobility.Size = new System.Drawing.Size(47, 21);
            this.lblPatientWeight.Location = new System.Drawing.Point(3, 633);
            this.lblPatientWeight.Size = new System.Drawing.Size(112, 28);
            this.lblPatientMobility.Location = new System.Drawing.Point(3, 606);
            this.lblPatientMobility.Size = new System.Drawing.Size(112, 28);
            this.lblKG.Location = new System.Drawing.Point(170, 633);
            this.lblKG.Size = new System.Drawing.Size(84, 28);
            this.cbtnMobisHelp.Location = new System.Drawing.Point(206, 767);
            this.cbtnMobisHelp.Size = new System.Drawing.Size(34, 33);
            // 
            // lblSock
            // 
            this.lblSock.Location = new System.Drawing.Point(0, 116);
            this.lblSock.Name = "lblSock";
            this.lblSock.Size = new System.Drawing.Size(84, 28);
            this.lblSock.TabIndex = 4;
            this.lblSock.Text = "Sock:";
            this.lblSock.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ihSock
            // 
            this.ihSock.AdditionalMessageText = "";
            this.ihSock.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.ihSock.AutoFitHeaderText = true;
            this.ihSock.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihSock.BorderColor = System.Drawing.Color.Empty;
            this.ihSock.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.FixedSingle;
            this.ihSock.CancelEnabled = true;
            this.ihSock.CancelText = "Cancel";
            this.ihSock.CollapsedBorderColor = System.Drawing.Color.Empty;
            this.ihSock.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihSock.CollapsedHeaderForeColor = System.Drawing.Color.Black;
            this.ihSock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ihSock.DrawCloseCross = false;
            this.ihSock.DrawExpansionArrow = true;
            this.ihSock.ExpandDuration = 0;
            this.ihSock.ExpandedBackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
            this.ihSock.ExpandedBorderColor = System.Drawing.Color.Empty;
            this.ihSock.ExpandedForeColor = System.Drawing.Color.Black;
            this.ihSock.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihSock.ExpandedHeaderForeColor = System.Drawing.Color.Black;
            this.ihSock.ExpandedHeight = 378;
            this.ihSock.ExpandedWidth = 408;
            this.ihSock.ForeColor = System.Drawing.Color.Black;
            this.ihSock.HeaderHeight = 43;
            this.ihSock.HeaderIcon = null;
            this.ihSock.HeaderText = "Please Select";
            this.ihSock.IsExpanded = false;
            this.ihSock.Location = new System.Drawing.Point(93, 107);
            this.ihSock.ModalWhenExpanded = true;
            this.ihSock.Name = "ihSock";
            this.ihSock.OKEnabled = true;
            this.ihSock.OKText = "OK";
            this.ihSock.Size = new System.Drawing.Size(198, 43);
            this.ihSock.TabIndex = 5;
            // 
            // ihDistalCup
            // 
            this.ihDistalCup.AdditionalMessageText = "";
            this.ihDistalCup.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.ihDistalCup.AutoFitHeaderText = true;
            this.ihDistalCup.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihDistalCup.BorderColor = System.Drawing.Color.Empty;
            this.ihDistalCup.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.FixedSingle;
            this.ihDistalCup.CancelEnabled = true;
            this.ihDistalCup.CancelText = "Cancel";
            this.ihDistalCup.CollapsedBorderColor = System.Drawing.Color.Empty;
            this.ihDistalCup.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihDistalCup.CollapsedHeaderForeColor = System.Drawing.Color.Black;
            this.ihDistalCup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ihDistalCup.DrawCloseCross = false;
            this.ihDistalCup.DrawExpansionArrow = true;
            this.ihDistalCup.ExpandDuration = 0;
            this.ihDistalCup.ExpandedBackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
            this.ihDistalCup.ExpandedBorderColor = System.Drawing.Color.Empty;
            this.ihDistalCup.ExpandedForeColor = System.Drawing.Color.Black;
            this.ihDistalCup.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihDistalCup.ExpandedHeaderForeColor = System.Drawing.Color.Black;
            this.ihDistalCup.ExpandedHeight = 323;
            this.ihDistalCup.ExpandedWidth = 408;
            this.ihDistalCup.ForeColor = System.Drawing.Color.Black;
            this.ihDistalCup.HeaderHeight = 43;
            this.ihDistalCup.HeaderIcon = null;
            this.ihDistalCup.HeaderText = "Please Select";
            this.ihDistalCup.IsExpanded = false;
            this.ihDistalCup.Location = new System.Drawing.Point(93, 154);
            this.ihDistalCup.ModalWhenExpanded = true;
            this.ihDistalCup.Name = "ihDistalCup";
            this.ihDistalCup.OKEnabled = true;
            this.ihDistalCup.OKText = "OK";
            this.ihDistalCup.Size = new System.Drawing.Size(198, 43);
            this.ihDistalCup.TabIndex = 7;
            // 
            // lblDistalCup
            // 
            this.lblDistalCup.Location = new System.Drawing.Point(0, 164);
            this.lblDistalCup.Name = "lblDistalCup";
            this.lblDistalCup.Size = new System.Drawing.Size(84, 28);
            this.lblDistalCup.TabIndex = 6;
            this.lblDistalCup.Text = "Distal Cup:";
            this.lblDistalCup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ihOuterLiner
            // 
            this.ihOuterLiner.AdditionalMessageText = "";
            this.ihOuterLiner.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.ihOuterLiner.AutoFitHeaderText = true;
            this.ihOuterLiner.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihOuterLiner.BorderColor = System.Drawing.Color.Empty;
            this.ihOuterLiner.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.FixedSingle;
            this.ihOuterLiner.CancelEnabled = true;
            this.ihOuterLiner.CancelText = "Cancel";
            this.ihOuterLiner.CollapsedBorderColor = System.Drawing.Color.Empty;
            this.ihOuterLiner.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihOuterLiner.CollapsedHeaderForeColor = System.Drawing.Color.Black;
            this.ihOuterLiner.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ihOuterLiner.DrawCloseCross = false;
            this.ihOuterLiner.DrawExpansionArrow = true;
            this.ihOuterLiner.ExpandDuration = 0;
            this.ihOuterLiner.ExpandedBackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
            this.ihOuterLiner.ExpandedBorderColor = System.Drawing.Color.Empty;
            this.ihOuterLiner.ExpandedForeColor = System.Drawing.Color.Black;
            this.ihOuterLiner.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihOuterLiner.ExpandedHeaderForeColor = System.Drawing.Color.Black;
            this.ihOuterLiner.ExpandedHeight = 323;
            this.ihOuterLiner.ExpandedWidth = 408;
            this.ihOuterLiner.ForeColor = System.Drawing.Color.Black;
            this.ihOuterLiner.HeaderHeight = 43;
            this.ihOuterLiner.HeaderIcon = null;
            this.ihOuterLiner.HeaderText = "Please Select";
            this.ihOuterLiner.IsExpanded = false;
            this.ihOuterLiner.Location = new System.Drawing.Point(93, 202);
            this.ihOuterLiner.ModalWhenExpanded = true;
            this.ihOuterLiner.Name = "ihOuterLiner";
            this.ihOuterLiner.OKEnabled = true;
            this.ihOuterLiner.OKText = "OK";
            this.ihOuterLiner.Size = new System.Drawing.Size(198, 43);
            this.ihOuterLiner.TabIndex = 9;
            // 
            // lblOuterLiner
            // 
            this.lblOuterLiner.Location = new System.Drawing.Point(0, 202);
            this.lblOuterLiner.Name = "lblOuterLiner";
            this.lblOuterLiner.Size = new System.Drawing.Size(84, 46);
            this.lblOuterLiner.TabIndex = 8;
            this.lblOuterLiner.Text = "Outer Liner:";
            this.lblOuterLiner.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ihValve
            // 
            this.ihValve.AdditionalMessageText = "";
            this.ihValve.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.ihValve.AutoFitHeaderText = true;
            this.ihValve.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihValve.BorderColor = System.Drawing.Color.Empty;
            this.ihValve.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.FixedSingle;
            this.ihValve.CancelEnabled = true;
            this.ihValve.CancelText = "Cancel";
            this.ihValve.CollapsedBorderColor = System.Drawing.Color.Empty;
            this.ihValve.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihValve.CollapsedHeaderForeColor = System.Drawing.Color.Black;
            this.ihValve.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ihValve.DrawCloseCross = false;
            this.ihValve.DrawExpansionArrow = true;
            this.ihValve.ExpandDuration = 0;
            this.ihValve.ExpandedBackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
            this.ihValve.ExpandedBorderColor = System.Drawing.Color.Empty;
            this.ihValve.ExpandedForeColor = System.Drawing.Color.Black;
            this.ihValve.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihValve.ExpandedHeaderForeColor = System.Drawing.Color.Black;
            this.ihValve.ExpandedHeight = 323;
            this.ihValve.ExpandedWidth = 408;
            this.ihValve.ForeColor = System.Drawing.Color.Black;
            this.ihValve.HeaderHeight = 43;
            this.ihValve.HeaderIcon = null;
            this.ihValve.HeaderText = "Please Select";
            this.ihValve.IsExpanded = false;
            this.ihValve.Location = new System.Drawing.Point(93, 298);
            this.ihValve.ModalWhenExpanded = true;
            this.ihValve.Name = "ihValve";
            this.ihValve.OKEnabled = true;
            this.ihValve.OKText = "OK";
            this.ihValve.Size = new System.Drawing.Size(198, 43);
            this.ihValve.TabIndex = 13;
            // 
            // lblValve
            // 
            this.lblValve.Location = new System.Drawing.Point(0, 307);
            this.lblValve.Name = "lblValve";
            this.lblValve.Size = new System.Drawing.Size(84, 27);
            this.lblValve.TabIndex = 12;
            this.lblValve.Text = "Valve:";
            this.lblValve.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ihLiner
            // 
            this.ihLiner.AdditionalMessageText = "";
            this.ihLiner.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.ihLiner.AutoFitHeaderText = true;
            this.ihLiner.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihLiner.BorderColor = System.Drawing.Color.Empty;
            this.ihLiner.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.FixedSingle;
            this.ihLiner.CancelEnabled = true;
            this.ihLiner.CancelText = "Cancel";
            this.ihLiner.CollapsedBorderColor = System.Drawing.Color.Empty;
            this.ihLiner.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihLiner.CollapsedHeaderForeColor = System.Drawing.Color.Black;
            this.ihLiner.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ihLiner.DrawCloseCross = false;
            this.ihLiner.DrawExpansionArrow = true;
            this.ihLiner.ExpandDuration = 0;
            this.ihLiner.ExpandedBackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
            this.ihLiner.ExpandedBorderColor = System.Drawing.Color.Empty;
            this.ihLiner.ExpandedForeColor = System.Drawing.Color.Black;
            this.ihLiner.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihLiner.ExpandedHeaderForeColor = System.Drawing.Color.Black;
            this.ihLiner.ExpandedHeight = 463;
            this.ihLiner.ExpandedWidth = 408;
            this.ihLiner.ForeColor = System.Drawing.Color.Black;
            this.ihLiner.HeaderHeight = 43;
            this.ihLiner.HeaderIcon = null;
            this.ihLiner.HeaderText = "Please Select";
            this.ihLiner.IsExpanded = false;
            this.ihLiner.Location = new System.Drawing.Point(93, 60);
            this.ihLiner.ModalWhenExpanded = true;
            this.ihLiner.Name = "ihLiner";
            this.ihLiner.OKEnabled = true;
            this.ihLiner.OKText = "OK";
            this.ihLiner.Size = new System.Drawing.Size(198, 43);
            this.ihLiner.TabIndex = 3;
            // 
            // lblLiner
            // 
            this.lblLiner.Location = new System.Drawing.Point(0, 69);
            this.lblLiner.Name = "lblLiner";
            this.lblLiner.Size = new System.Drawing.Size(84, 28);
            this.lblLiner.TabIndex = 2;
            this.lblLiner.Text = "Liner:";
            this.lblLiner.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ihSleeve
            // 
            this.ihSleeve.AdditionalMessageText = "";
            this.ihSleeve.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.ihSleeve.AutoFitHeaderText = true;
            this.ihSleeve.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihSleeve.BorderColor = System.Drawing.Color.Empty;
            this.ihSleeve.BorderStyle = MELTAZA.ELNOREN.Forms.Controls.OBBorderStyle.FixedSingle;
            this.ihSleeve.CancelEnabled = true;
            this.ihSleeve.CancelText = "Cancel";
            this.ihSleeve.CollapsedBorderColor = System.Drawing.Color.Empty;
            this.ihSleeve.CollapsedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihSleeve.CollapsedHeaderForeColor = System.Drawing.Color.Black;
            this.ihSleeve.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ihSleeve.DrawCloseCross = false;
            this.ihSleeve.DrawExpansionArrow = true;
            this.ihSleeve.ExpandDuration = 0;
            this.ihSleeve.ExpandedBackColor = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(110)), ((System.Byte)(80)));
            this.ihSleeve.ExpandedBorderColor = System.Drawing.Color.Empty;
            this.ihSleeve.ExpandedForeColor = System.Drawing.Color.Black;
            this.ihSleeve.ExpandedHeaderBackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(74)), ((System.Byte)(35)));
            this.ihSleeve.ExpandedHeaderForeColor = System.Drawing.Color.Black;
            this.ihSleeve.ExpandedHeight = 403;
            this.ihSleeve.ExpandedWidth = 408;
            this.ihSleeve.ForeColor = System.Drawing.Color.Black;
            this.ihSleeve.HeaderHeight = 43;
            this.ihSleeve.HeaderIcon = null;
            this.ihSleeve.HeaderText = "Please Select";
            this.ihSleeve.IsExpanded = false;
            this.ihSleeve.Location = new System.Drawing.Point(93, 250);
            this.ihSleeve.ModalWhenExpanded = true;
            this.ihSleeve.Name = "ihSleeve";
            this.ihSleeve.OKEnabled = true;
            this.ihSleeve.OKText = "OK";
            this.ihSleeve.Size = new System.Drawing.Size(198, 43);
            this.ihSleeve.TabIndex = 11;
            // 
            // lblSleeve
            // 
            this.lblSleeve.Location = new System.Drawing.Point(0, 259);
            this.lblSleeve.Name = "lblSleeve";
            this.lblSleeve.Size = new System.Drawing.Size(84, 27);
            this.lblSleeve.TabIndex = 10;
            this.lblSleeve.Text = "Sleeve:";
            this.lblSleeve.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // picIButton
            // 
            this.picIButton.Image = ((System.Drawing.Image)(resources.GetObject("picIButton.Image")));
            this.picIButton.Location = new System.Drawing.Point(6, 776);
            this.picIButton.Name = "picIButton";
            this.picIButton.Size = new System.Drawing.Size(22, 24);
            this.picIButton.TabIndex = 109;
            this.picIButton.TabStop = false;
            this.picIButton.Visible = false;
            // 
            // ESSpecificationTT
            // 
            this.Controls.Add(this.picIButton);
            this.Controls.Add(this.ihLiner);
            this.Controls.Add(this.ihSleeve);
            this.Controls.Add(this.lblSleeve);
            this.Controls.Add(this.lblLiner);
            this.Controls.Add(this.ihValve);
            this.Controls.Add(this.lblValve);
            this.Controls.Add(this.ihSock);
            this.Controls.Add(this.ihOuterLiner);
            this.Controls.Add(this.lblOuterLiner);
            this.Controls.Add(this.ihDistalCup);
            this.Controls.Add(this.lblDistalCup);
            this.Controls.Add(this.lblSock);
            this.Name = "ESSpecificationTT";
            this.Size = new System.Drawing.Size(294, 820);
            this.Controls.SetChildIndex(this.mobisGraphic, 0);
            this.Controls.SetChildIndex(this.txtPatientWeight, 0);
            this.Controls.SetChildIndex(this.udPatientMobility, 0);
            this.Controls.SetChildIndex(this.lblPatientWeight, 0);
            this.Controls.SetChildIndex(this.lblPatientMobility, 0);
            this.Controls.SetChildIndex(this.lblKG, 0);
            this.Controls.SetChildIndex(this.cbtnMobisHelp, 0);
            this.Controls.SetChildIndex(this.lblDevice, 0);
            this.Controls.SetChildIndex(this.shDevice, 0);
            this.Controls.SetChildIndex(this.lblSock, 0);
            this.Controls.SetChildIndex(this.lblDistalCup, 0);
            this.Controls.SetChildIndex(this.ihDistalCup, 0);
            this.Controls.SetChildIndex(this.lblOuterLiner, 0);
            this.Controls.SetChildIndex(this.ihOuterLiner, 0);
            this.Controls.SetChildIndex(this.ihSock, 0);
            this.Controls.SetChildIndex(this.lblValve, 0);
            this.Controls.SetChildIndex(this.ihValve, 0);
            this.Controls.SetChildIndex(this.lblLiner, 0);
            this.Controls.SetChildIndex(this.lblSleeve, 0);
            this.Controls.SetChildIndex(this.ihSleeve, 0);
            this.Controls.SetChildIndex(this.ihLiner, 0);
            this.Controls.SetChildIndex(this.picIButton, 0);
            this.shDevice.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picIButton)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }        
        #endregion

        /// <summary>
        /// Runs only a layout change; in any mode other than Individual the designer positions are
        /// kept.
        /// </summary>
        protected override void LayoutHandles()
        {
            // In Individual mode the distal cup row is hidden and every row below it moves up into
            // the freed space.
            if (ESMode == ESMode.Individual) {
                ihDistalCup.Visible = false;
                lblDistalCup.Visible = false;
                // The offset is measured from the current positions. With the designer layout it
                // is 202 - 154 = 48, so the outer liner handle moves to 154, the sleeve to 202 and
                // the valve to 250, and their labels move by the same amount.
                int offset = ihOuterLiner.Top-ihDistalCup.Top;
                ihOuterLiner.Top -= offset;
                lblOuterLiner.Top -= offset;
                ihSleeve.Top -= offset;
                lblSleeve.Top -= offset;
                ihValve.Top -= offset;
                lblValve.Top -= offset;
            }
        }
        

        /// <summary>
        /// Supplies the TT-specific handler, built with the panel's language and country, that the
        /// base class uses for all questioner work.
        /// </summary>
        protected override ESSpecificationHandler InitSpecificationHandler()
        {
            return new ESSpecificationHandlerTT(this.Language, this.CountryID);
        }


        /// <summary>
        /// Creates the component questioners after the base questioners, so the SocketQuestioner
        /// and SocketStyleQuestioner used in ControlValuesValid are available alongside them.
        /// </summary>
        protected override void InitQuestioners()
        {
            base.InitQuestioners();
            this.ESSpecificationHandler.CreateLinerQuestioner(this.ihLiner);
            this.ESSpecificationHandler.CreateSockQuestioner(this.ihSock);
            // Matches LayoutHandles: in Individual mode the hidden distal cup handle is given no
            // questioner.
            if (ESMode != ESMode.Individual)
            {
                this.ESSpecificationHandler.CreateDistalCupQuestioner(this.ihDistalCup);
            }
            this.ESSpecificationHandler.CreateOuterLinerQuestioner(this.ihOuterLiner);
            this.ESSpecificationHandler.CreateSleeveQuestioner(this.ihSleeve);
            this.ESSpecificationHandler.CreateValveQuestioner(this.ihValve);
            // Criteria modifiers are attached by question name. linerSize and linerSizeDescTPE
            // share one liner-size modifier, and the sock's rangeDist and material questions share
            // one sock-size modifier.
            this.ESSpecificationHandler.LinerQuestioner.AddQuestionCriteriaModifier("linerSize", new MELTAZA.ELNOREN.Tools.DynamicCriteriaModifier(this.CriteriaModifierLinerSize));
            this.ESSpecificationHandler.LinerQuestioner.AddQuestionCriteriaModifier("linerSizeDescTPE", new MELTAZA.ELNOREN.Tools.DynamicCriteriaModifier(this.CriteriaModifierLinerSize));
            this.ESSpecificationHandler.LinerQuestioner.AddQuestionCriteriaModifier("limbLength", new MELTAZA.ELNOREN.Tools.DynamicCriteriaModifier(this.CriteriaModifierLimbLength));
            // The sleeve's knee circumference question gets its own sleeve-size modifier.
            this.ESSpecificationHandler.SleeveQuestioner.AddQuestionCriteriaModifier("circKnee", new MELTAZA.ELNOREN.Tools.DynamicCriteriaModifier(this.CriteriaModifierSleeveSize));
            this.ESSpecificationHandler.SockQuestioner.AddQuestionCriteriaModifier("rangeDist", new MELTAZA.ELNOREN.Tools.DynamicCriteriaModifier(this.CriteriaModifierSockSize));
            this.ESSpecificationHandler.SockQuestioner.AddQuestionCriteriaModifier("material", new MELTAZA.ELNOREN.Tools.DynamicCriteriaModifier(this.CriteriaModifierSockSize));

            // All six handles are registered in the same order as the Create calls, the distal cup
            // included even when it has no questioner.
            this.InterrogatorHandles.Add(this.ihLiner);
            this.InterrogatorHandles.Add(this.ihSock);
            this.InterrogatorHandles.Add(this.ihDistalCup);
            this.InterrogatorHandles.Add(this.ihOuterLiner);
            this.InterrogatorHandles.Add(this.ihSleeve);
            this.InterrogatorHandles.Add(this.ihValve);
        }

        /// <summary>
        /// Starts from the base status and raises it to CriticalFault for each failed check, adding
        /// a message on the matching label. When PreventValidation is set, the vacuum, Harmony and
        /// required-sleeve checks still list their message but combine the status with NoProblems
        /// instead of CriticalFault.
        /// </summary>
        public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
        {
            ValidStatus vs = base.ControlValuesValid (controls);

            bool sleeveInvalid = false;
            bool linerInvalid = false;

            // When the job flag CompatibilityModeForValidation is true, every check below is
            // skipped and only the base status is returned.
            if (!(bool)GetJobValue("CompatibilityModeForValidation", false))
            {
                // The socket article's flags decide whether a sleeve or a liner is required. Both
                // checks need a resolved socket article.
                if (ESSpecificationHandler.SocketQuestioner != null && ESSpecificationHandler.SocketQuestioner.ResultingArticle != null)
                {
                    PropertyValueCollection vc = ESSpecificationHandler.SocketQuestioner.ResultingArticle;
                    // Example: a socket article with vacuumSocket = true while the sleeve
                    // questioner has no resulting article produces the vacuum-socket sleeve
                    // message on lblSleeve.
                    if (vc.propertyExists("vacuumSocket")
                        && (bool)vc["vacuumSocket"].getFirstValueOrDefault(false)
                        && ESSpecificationHandler.SleeveQuestioner != null
                        && ESSpecificationHandler.SleeveQuestioner.ResultingArticle == null
                        )
                    {
                        if (this.PreventValidation)
                        {
                            vs = GetCombinedStatus(vs, ValidStatus.NoProblems);
                            controls.AddInvalidElement(lblSleeve, GetTranslation(10005, "Please specify a knee sleeve for this vacuum socket"), ValidStatus.NoProblems);
                        }
                        else
                        {
                            vs = GetCombinedStatus(vs, ValidStatus.CriticalFault);
                            controls.AddInvalidElement(lblSleeve, GetTranslation(10005, "Please specify a knee sleeve for this vacuum socket"), ValidStatus.CriticalFault);
                        }
                        // Marks the sleeve as already reported, so the generic required-sleeve
                        // check further down does not add a second message.
                        sleeveInvalid = true;
                    }
                    // The same pattern applies to a socket flagged forHarmony: it requires a
                    // resolved liner article.
                    if (vc.propertyExists("forHarmony")
                        && (bool)vc["forHarmony"].getFirstValueOrDefault(false)
                        && ESSpecificationHandler.LinerQuestioner != null
                        && ESSpecificationHandler.LinerQuestioner.ResultingArticle == null
                        )
                    {
                        if (this.PreventValidation)
                        {
                            vs = GetCombinedStatus(vs, ValidStatus.NoProblems);
                            controls.AddInvalidElement(lblLiner, GetTranslation(10006, "Please specify a valid liner"), ValidStatus.NoProblems);
                        }
                        else
                        {
                            vs = GetCombinedStatus(vs, ValidStatus.CriticalFault);
                            controls.AddInvalidElement(lblLiner, GetTranslation(10006, "Please specify a valid liner"), ValidStatus.CriticalFault);
                        }
                        // Marks the liner as already reported, so the isTSWB check below cannot
                        // add the same liner message twice.
                        linerInvalid = true;
                    }
                }

                // Checks only a liner the user picked in this session; a value marked
                // ImportedValue is not re-resolved.
                if (ESSpecificationHandler.LinerQuestioner != null && ESSpecificationHandler.LinerQuestioner.ResultingArticle != null)
                {
                    if (ESSpecificationHandler.LinerQuestioner.UserMadeChoice && !ESSpecificationHandler.LinerQuestioner.ImportedValue)
                    {
                        // This method calls OnUpToDateBlobInfoRequired before each re-resolution;
                        // JobDataValid does not call it.
                        OnUpToDateBlobInfoRequired();
                        string linerOid = ESSpecificationHandler.LinerQuestioner.ResultingArticle.ElementName;
                        // Re-resolves the liner from its current answers and criteria, then
                        // compares the result with the element name recorded before the call.
                        PropertyValueCollection pvc = ESSpecificationHandler.LinerQuestioner.UpdateResultingArticle(true);
                        // A null result means the current answers no longer match any liner.
                        if (pvc == null)
                        {
                            vs = GetCombinedStatus(vs, ValidStatus.CriticalFault);
                            controls.AddInvalidElement(lblLiner, GetTranslation(10007, "The specified liner is no longer valid.") + " " + GetTranslation(10006, "Please specify a valid liner"), ValidStatus.CriticalFault);
                        }
                        else
                        {
                            string newLinerOid = pvc.ElementName;
                            // Example: if the chosen liner "A" now resolves to "B", the choice is
                            // reported as no longer valid, even though some article still matches.
                            if (newLinerOid != linerOid)
                            {
                                vs = GetCombinedStatus(vs, ValidStatus.CriticalFault);
                                controls.AddInvalidElement(lblLiner, GetTranslation(10007, "The specified liner is no longer valid.") + " " + GetTranslation(10006, "Please specify a valid liner"), ValidStatus.CriticalFault);
                            }
                        }
                    }
                }

                // The sock gets the same re-resolution check as the liner, but with the shorter
                // sock message.
                if (ESSpecificationHandler.SockQuestioner != null && ESSpecificationHandler.SockQuestioner.ResultingArticle != null)
                {
                    if (ESSpecificationHandler.SockQuestioner.UserMadeChoice && !ESSpecificationHandler.SockQuestioner.ImportedValue)
                    {
                        OnUpToDateBlobInfoRequired();
                        string sockOid = ESSpecificationHandler.SockQuestioner.ResultingArticle.ElementName;
                        PropertyValueCollection pvc = ESSpecificationHandler.SockQuestioner.UpdateResultingArticle(true);
                        if (pvc == null)
                        {
                            vs = GetCombinedStatus(vs, ValidStatus.CriticalFault);
                            controls.AddInvalidElement(lblSock, GetTranslation(10011, "Please specify a valid sock"), ValidStatus.CriticalFault);
                        }
                        else
                        {
                            string newSockOid = pvc.ElementName;
                            if (newSockOid != sockOid)
                            {
                                vs = GetCombinedStatus(vs, ValidStatus.CriticalFault);
                                controls.AddInvalidElement(lblSock, GetTranslation(10011, "Please specify a valid sock"), ValidStatus.CriticalFault);
                            }
                        }
                    }
                }

                // A socket style flagged isTSWB also requires a resolved liner. The check is
                // skipped once the Harmony check above has reported the liner.
                if (ESSpecificationHandler.SocketStyleQuestioner != null && !linerInvalid && ESSpecificationHandler.SocketStyleQuestioner.ResultingArticle != null )
                {
                    PropertyValueCollection vc = ESSpecificationHandler.SocketStyleQuestioner.ResultingArticle;
                    if (vc.propertyExists("isTSWB")
                        && (bool)vc["isTSWB"].getFirstValueOrDefault(false)
                        && ESSpecificationHandler.LinerQuestioner != null
                        && ESSpecificationHandler.LinerQuestioner.ResultingArticle == null
                        )
                    {
                        vs = GetCombinedStatus(vs, ValidStatus.CriticalFault);
                        controls.AddInvalidElement(lblLiner, GetTranslation(10006, "Please specify a valid liner"), ValidStatus.CriticalFault);
                    }
                }


                // The remaining sleeve checks run only when the vacuum-socket check has not
                // already flagged the sleeve.
                if (!sleeveInvalid)
                {
                    // A non-optional sleeve with no resulting article is a missing sleeve.
                    // Otherwise a sleeve the user chose is re-resolved, but only while a liner
                    // article exists.
                    if (ESSpecificationHandler.SleeveQuestioner != null && !ESSpecificationHandler.SleeveQuestioner.IsOptional && ESSpecificationHandler.SleeveQuestioner.ResultingArticle == null)
                    {
                        if (this.PreventValidation)
                        {
                            vs = GetCombinedStatus(vs, ValidStatus.NoProblems);
                            controls.AddInvalidElement(lblSleeve, GetTranslation(10010, "Please specify a knee sleeve"), ValidStatus.NoProblems);
                        }
                        else
                        {
                            vs = GetCombinedStatus(vs, ValidStatus.CriticalFault);
                            controls.AddInvalidElement(lblSleeve, GetTranslation(10010, "Please specify a knee sleeve"), ValidStatus.CriticalFault);
                        }
                    }
                    else if (ESSpecificationHandler.SleeveQuestioner != null && !ESSpecificationHandler.SleeveQuestioner.IsOptional
                        && ESSpecificationHandler.SleeveQuestioner.UserMadeChoice && !ESSpecificationHandler.SleeveQuestioner.ImportedValue
                        && ESSpecificationHandler.LinerQuestioner.ResultingArticle != null)
                    {
                        OnUpToDateBlobInfoRequired();

                        // Starts empty because the sleeve may have no resulting article yet; in
                        // that case any non-null re-resolution differs from "" and is flagged.
                        string oid = "";
                        if (ESSpecificationHandler.SleeveQuestioner.ResultingArticle != null)
                        {
                            oid = ESSpecificationHandler.SleeveQuestioner.ResultingArticle.ElementName;
                        }
                        PropertyValueCollection pvc = ESSpecificationHandler.SleeveQuestioner.UpdateResultingArticle(true);
                        if (pvc == null)
                        {
                            vs = GetCombinedStatus(vs, ValidStatus.CriticalFault);
                            controls.AddInvalidElement(lblSleeve, GetTranslation(10010, "Please specify a knee sleeve"), ValidStatus.CriticalFault);
                        }
                        else
                        {
                            string newOID = pvc.ElementName;
                            if (newOID != oid)
                            {
                                vs = GetCombinedStatus(vs, ValidStatus.CriticalFault);
                                controls.AddInvalidElement(lblSleeve, GetTranslation(10010, "Please specify a knee sleeve"), ValidStatus.CriticalFault);
                            }
                        }
                    }
                }
            }

            return vs;
        }

        /// <summary>
        /// Re-checks the liner, sleeve and sock choices against current data. Nothing is checked if
        /// the base result is already Error. The first failure sets Error, and the later checks are
        /// skipped, so this method adds at most one invalid element of its own. Elements are added
        /// without an explicit severity.
        /// </summary>
        public override ValidStatus JobDataValid(IInvalidElementCollection controls)
        {
            ValidStatus vs = base.JobDataValid(controls);
            if (vs != ValidStatus.Error)
            {
                if (ESSpecificationHandler.LinerQuestioner != null && ESSpecificationHandler.LinerQuestioner.ResultingArticle != null)
                {
                    // As in ControlValuesValid, only a choice made in this session is re-resolved,
                    // never an imported one.
                    if (ESSpecificationHandler.LinerQuestioner.UserMadeChoice && !ESSpecificationHandler.LinerQuestioner.ImportedValue)
                    {
                        string linerOid = ESSpecificationHandler.LinerQuestioner.ResultingArticle.ElementName;
                        // The article is re-resolved without a preceding
                        // OnUpToDateBlobInfoRequired call; a null result or a changed element name
                        // fails the check.
                        PropertyValueCollection pvc = ESSpecificationHandler.LinerQuestioner.UpdateResultingArticle(true);
                        if (pvc == null)
                        {
                            vs = ValidStatus.Error;
                            controls.AddInvalidElement(lblLiner, GetTranslation(10007, "The specified liner is no longer valid.") + " " + GetTranslation(10006, "Please specify a valid liner"));
                        }
                        else
                        {
                            string newLinerOid = pvc.ElementName;
                            if (newLinerOid != linerOid)
                            {
                                vs = ValidStatus.Error;
                                controls.AddInvalidElement(lblLiner, GetTranslation(10007, "The specified liner is no longer valid.") + " " + GetTranslation(10006, "Please specify a valid liner"));
                            }
                        }
                    }
                }

                // The sleeve is checked only if the liner check left the status below Error.
                // Unlike ControlValuesValid, a missing sleeve article is not treated as an error
                // here.
                if (vs != ValidStatus.Error)
                {
                    if (ESSpecificationHandler.SleeveQuestioner != null && ESSpecificationHandler.SleeveQuestioner.ResultingArticle != null)
                    {
                        if (ESSpecificationHandler.SleeveQuestioner.UserMadeChoice && !ESSpecificationHandler.SleeveQuestioner.ImportedValue)
                        {
                            string oid = ESSpecificationHandler.SleeveQuestioner.ResultingArticle.ElementName;
                            PropertyValueCollection pvc = ESSpecificationHandler.SleeveQuestioner.UpdateResultingArticle(true);
                            if (pvc == null)
                            {
                                vs = ValidStatus.Error;
                                controls.AddInvalidElement(lblSleeve, GetTranslation(10010, "Please specify a knee sleeve"));
                            }
                            else
                            {
                                string newOID = pvc.ElementName;
                                if (newOID != oid)
                                {
                                    vs = ValidStatus.Error;
                                    controls.AddInvalidElement(lblSleeve, GetTranslation(10010, "Please specify a knee sleeve"));
                                }
                            }
                        }
                    }
                }

                // The sock check runs last and only if neither earlier check set Error.
                if (vs != ValidStatus.Error)
                {
                    if (ESSpecificationHandler.SockQuestioner != null && ESSpecificationHandler.SockQuestioner.ResultingArticle != null)
                    {
                        if (ESSpecificationHandler.SockQuestioner.UserMadeChoice && !ESSpecificationHandler.SockQuestioner.ImportedValue)
                        {
                            string oid = ESSpecificationHandler.SockQuestioner.ResultingArticle.ElementName;
                            PropertyValueCollection pvc = ESSpecificationHandler.SockQuestioner.UpdateResultingArticle(true);
                            if (pvc == null)
                            {
                                vs = ValidStatus.Error;
                                controls.AddInvalidElement(lblSock, GetTranslation(10011, "Please specify a valid sock"));
                            }
                            else
                            {
                                string newOID = pvc.ElementName;
                                if (newOID != oid)
                                {
                                    vs = ValidStatus.Error;
                                    controls.AddInvalidElement(lblSock, GetTranslation(10011, "Please specify a valid sock"));
                                }
                            }
                        }
                    }
                }
            }

            return vs;
        }

        /// <summary>
        /// Stores the six questioners' selections in MyDataBlob and records whether the chosen
        /// liner is individual.
        /// </summary>
        public override bool ControlValuesToJobData()
        {
            // The &= operator does not short-circuit, so all six saves run even after one fails.
            // The result is true only if the base call and every save return true.
            bool success = base.ControlValuesToJobData();

            success &= ESSpecificationHandler.SavePropertySelections(MyDataBlob, ESSpecificationHandler.LinerQuestioner);
            success &= ESSpecificationHandler.SavePropertySelections(MyDataBlob, ESSpecificationHandler.SockQuestioner);
            success &= ESSpecificationHandler.SavePropertySelections(MyDataBlob, ESSpecificationHandler.DistalCupQuestioner);
            success &= ESSpecificationHandler.SavePropertySelections(MyDataBlob, ESSpecificationHandler.OuterLinerQuestioner);
            success &= ESSpecificationHandler.SavePropertySelections(MyDataBlob, ESSpecificationHandler.SleeveQuestioner);
            success &= ESSpecificationHandler.SavePropertySelections(MyDataBlob, ESSpecificationHandler.ValveQuestioner);

            // The isIndividual flag of the resolved liner article is copied into the job as
            // InnerLinerIsIndividual, defaulting to false when the property has no value.
            if (ESSpecificationHandler.LinerQuestioner != null && ESSpecificationHandler.LinerQuestioner.ResultingArticle != null)
            {
                SetJobValue("InnerLinerIsIndividual", ESSpecificationHandler.LinerQuestioner.ResultingArticle["isIndividual"].getFirstValueOrDefault(false));
            }
            else
            {
                // With no liner article the key is deleted, so a value from an earlier liner
                // choice does not remain in the blob.
                MyDataBlob.DeleteJobValue("InnerLinerIsIndividual");
            }

            return success;
        }

        /// <summary>
        /// Restores the six selections from MyDataBlob, distal cup first, then checks component
        /// availability. The load results are not checked, so the method returns only the base
        /// call's result.
        /// </summary>
        public override bool JobDataToControlValues()
        {
            bool success = base.JobDataToControlValues();

            ESSpecificationHandler.LoadPropertySelections(MyDataBlob, ESSpecificationHandler.DistalCupQuestioner);
            ESSpecificationHandler.LoadPropertySelections(MyDataBlob, ESSpecificationHandler.LinerQuestioner);
            ESSpecificationHandler.LoadPropertySelections(MyDataBlob, ESSpecificationHandler.SockQuestioner);
            ESSpecificationHandler.LoadPropertySelections(MyDataBlob, ESSpecificationHandler.OuterLinerQuestioner);
            ESSpecificationHandler.LoadPropertySelections(MyDataBlob, ESSpecificationHandler.SleeveQuestioner);
            ESSpecificationHandler.LoadPropertySelections(MyDataBlob, ESSpecificationHandler.ValveQuestioner);

            // Runs only after all selections are loaded, so it sees the full restored state of the
            // component questioners.
            ESSpecificationHandler.CheckComponentsAvailability();
            return success;
        }

        /// <summary>
        /// Handles WhatsThis requests from the liner interrogator, the only handle wired to this
        /// handler in the constructor.
        /// </summary>
        private void ihLiner_interrogator_WhatsThisRequest(object sender, MELTAZA.ELNOREN.Forms.Controls.WhatsThisActionOccurredEventArgs e)
        {
            // The tooltip is anchored to the requesting control's help icon label and shows the
            // title, text and image carried by the event. ShowOnceOnly is set before ShowTooltip.
            OBTooltip oTool = new OBTooltip(e.TargetControl.HelpIconLabel, e.WhatsThisTitle, e.WhatsThisText, e.WhatsThisImage);
            oTool.ShowOnceOnly = true;
            oTool.ShowTooltip();
        }

		/// <summary>
		/// Fixed code that tells the socket base class which amputation level this panel specifies.
		/// </summary>
		protected override string AmputationLevel
		{
			get { return "TT"; }
		}
    }
}
