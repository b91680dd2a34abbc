/*
 * Presents a measurement editor laid over a mannequin image, where two radio buttons pick the
 * amputation side, numeric boxes and blue labels carry the knee and stump measurements, and a foot
 * control carries heel height and foot size. The side and the job type together pick the image,
 * which controls are shown, where they sit and their tab order. Both AmputationSideChanged and the
 * JobType setter lead into SetControlPositions and ChangeJobType. JobDataToControlValues loads job
 * values into the controls, ControlValuesToJobData writes them back and ControlValuesValid checks
 * them. Calculated socket state values are copied into job values on save and also as they change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Editors;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms;
using System.Drawing.Imaging;
using MELTAZA.ELNOREN.Tools;
using MELTAZA.ELNOREN.Forms.Controls;
using MELTAZA.CI;

namespace TTSpecEditor
{
    /// <summary>
    /// Base editor whose virtual range, validation and storage methods subclasses can override;
    /// ControlValuesValid also tests for two subclass types by name.
    /// </summary>
    public class TTSpecEditorBase : Editor2
    {

        #region constructor, destructor

        public TTSpecEditorBase()
        {
            InitializeComponent();
            // InitializeComponent ends with its own ResumeLayout(false), so layout is suspended
            // again here while the fonts, colours and start state are set.
            this.SuspendLayout();   
            // The tooltip is created here and not added to components, so Dispose releases it
            // separately.
            this.validRangeTooltip = new ValidRangeToolTip();
            this.BackColor = OBColor.SilverGray50;
            // The foot control starts hidden, and footCtlVisible starts false, until a job type
            // that uses it is chosen.
            footMeasure1.Visible = false;
            // An empty Tag means no image has been loaded yet, so the first named image in
            // ChangeJobType always differs and gets loaded.
            picMannequin.Tag = string.Empty;
            amputationSide = AmpSide.Unknown;
            jobType = MyJobType.unknown;

            lblCircKnee.Font = OBFont.Standard;
            lblCircKnee.ForeColor = OBColor.Blue;
            lblStumpLength.Font = OBFont.Standard;
            lblStumpLength.ForeColor = OBColor.Blue;
            lblDistalEnd.Font = OBFont.Standard;
            lblDistalEnd.ForeColor = OBColor.Blue;
            this.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (this.validRangeTooltip != null)
                    this.validRangeTooltip.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region public properties and methods
        /// <summary>
        /// Setting the same job type again does nothing, so the image, visibility and tab order are
        /// only rebuilt on a real change.
        /// </summary>
        public MyJobType JobType
        {
            get { return jobType; }
            set
            {
                if (jobType != value)
                {
                    jobType = value;
                    ChangeJobType();
                }

            }
        }

        /// <summary>
        /// Write-only. It sets the control and the flag together, but the next ChangeJobType
        /// overwrites both for every known job type.
        /// </summary>
        public bool FootCtlVisibility
        {
            set     { footMeasure1.Visible = footCtlVisible = value; }
        }

        #endregion

        #region private eventhandlers
        /// <summary>
        /// Reacts only to the button becoming checked, because clearing the other button also
        /// raises CheckedChanged.
        /// </summary>
        private void rbtnRight_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnRight.Checked)
                AmputationSideChanged(AmpSide.Right);
        }

        private void rbtnLeft_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtnLeft.Checked)
                AmputationSideChanged(AmpSide.Left);
        }

        /// <summary>
        /// Space checks this button and clears the other, and this button's CheckedChanged then
        /// applies the side.
        /// </summary>
        private void rbtnRight_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)' ')
            {
                rbtnLeft.Checked = false;
                rbtnRight.Checked = true;
            }
        }

        /// <summary>
        /// AutoCheck is off for both buttons, so clicks set Checked here. CheckedChanged then
        /// applies the side. Wired to Click, after Mono's own Click, which toggles a button whose
        /// AutoCheck is off (a click, or Space after KeyPress).
        /// </summary>
        private void rbtnRight_MouseDown(object sender, EventArgs e)
        {
            rbtnLeft.Checked = false;
            rbtnRight.Checked = true;
        }

        private void rbtnLeft_MouseDown(object sender, EventArgs e)
        {
            rbtnLeft.Checked = true;
            rbtnRight.Checked = false;
        }

        /// <summary>
        /// Mirror of rbtnRight_KeyPress for the left side.
        /// </summary>
        private void rbtnLeft_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)' ')
            {
                rbtnLeft.Checked = true;
                rbtnRight.Checked = false;
            }
        }
        #endregion

        #region private methodes

        /// <summary>
        /// Acts only when the side really changes. When a Checked value changes here, that button's
        /// CheckedChanged calls this method again while amputationSide still holds the old side.
        /// SetControlPositions and ChangeJobType do their own layout work inside this suspended
        /// block.
        /// </summary>
        private void AmputationSideChanged(AmpSide ampSide)
        {
            SuspendLayout(); 
            if (ampSide == AmpSide.Left)
            {
                // links, nur wenn sich die Amputationsseite ändert
                if (amputationSide != MELTAZA.ELNOREN.Editors.AmpSide.Left)
                {
                    // rechte RadioButton off setzten
                    rbtnRight.Checked = false;
                    rbtnLeft.Checked = true;
                    amputationSide = ampSide;

                    // Must run before ChangeJobType. It reads footCtlVisible, so the foot
                    // control is placed by the visibility left from the previous job type.
                    SetControlPositions(amputationSide);
                    ChangeJobType();
                }
            }
            else if (ampSide == AmpSide.Right)
            {
                // rechts, nur wenn sich die Amputationsseite ändert
                if (amputationSide != MELTAZA.ELNOREN.Editors.AmpSide.Right)
                {
                    // linke RadioButton off setzten
                    rbtnRight.Checked = true;
                    rbtnLeft.Checked = false;
                    amputationSide = ampSide;

                    SetControlPositions(amputationSide);
                    ChangeJobType();
                }
            }
            else if (ampSide == AmpSide.Unknown && amputationSide != MELTAZA.ELNOREN.Editors.AmpSide.Unknown)
            {
                // keine Seite gesetzt, beide RadioButton off setzten
                rbtnRight.Checked = false;
                rbtnLeft.Checked = false;
                amputationSide = ampSide;

                SetControlPositions(amputationSide);
                ChangeJobType();
            }
            ResumeLayout();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Scrolling back to the origin first gives the BasicXOffset and BasicYOffset fallbacks
            // a fixed value of zero before the controls are placed again.
            AutoScrollPosition = new Point(0, 0);
            // Before initialisation only the scroll reset happens. Placement waits for the first
            // side change or the next resize.
            if (this.IsInitialised)
                SetControlPositions(amputationSide);
        }

        /// <summary>
        /// Positions are fixed pixel values shifted by the centring offsets. Example: ClientSize
        /// width 800 and AutoScrollMinSize width 600 give BasicXOffset (800-600)/2 = 100, so the
        /// image sits at x 100 and xOffset is 10. The right side puts the boxes and labels at the
        /// left part of the image, while left and Unknown mirror them to the right.
        /// </summary>
        private void SetControlPositions(AmpSide side)
        {
            SuspendLayout();
            picMannequin.Location = new Point(BasicXOffset, BasicYOffset + 16);

            int xOffset = BasicXOffset - 90;
            int yOffset = BasicYOffset;

            // Default foot position, replaced below only while footCtlVisible is true.
            footMeasure1.Location = new Point(470 + xOffset, 480 + yOffset);

            if (side == AmpSide.Right)
            {
                rbtnRight.Location = new Point(250 + xOffset, 24 + yOffset);
                rbtnLeft.Location = new Point(578 + xOffset, 24 + yOffset);


                if (footCtlVisible)
                    footMeasure1.Location = new Point(66 + xOffset, 490 + yOffset);

                txtCircDistalEnd.Location = new Point(328 + xOffset, 368 + yOffset);
                textKneeSplitToFloor.Location = new Point(645 + xOffset, 360 + yOffset);
                textCircKnee.Location = new Point(328 + xOffset, 276 + yOffset);
                txtStumpLength.Location = new Point(236 + xOffset, 328 + yOffset);

                lblDistalEnd.Location = new Point(312 + xOffset, 367 + yOffset);
                lblStumpLength.Location = new Point(210 + xOffset, 328 + yOffset);
                lblCircKnee.Location = new Point(312 + xOffset, 272 + yOffset);
                labelKneeSplit.Location = new Point(552 + xOffset, 260 + yOffset);
                labelFloor.Location = new Point(552 + xOffset, 465 + yOffset);
                // Text alignment is switched with the side so the two labels read toward the image
                // from whichever side they sit on.
                labelKneeSplit.TextAlign = ContentAlignment.MiddleLeft;
                labelFloor.TextAlign = ContentAlignment.MiddleLeft;
            }
            else // left   AmpSide.Left oder kein Amp
            {
                rbtnRight.Location = new Point(250 + xOffset, 24 + yOffset);
                rbtnLeft.Location = new Point(578 + xOffset, 24 + yOffset);

                if (footCtlVisible)
                    footMeasure1.Location = new Point(450 + xOffset, 490 + yOffset);

                txtCircDistalEnd.Location = new Point(568 + xOffset, 368 + yOffset);
                textKneeSplitToFloor.Location = new Point(260 + xOffset, 360 + yOffset);
                textCircKnee.Location = new Point(592 + xOffset, 276 + yOffset);
                txtStumpLength.Location = new Point(654 + xOffset, 328 + yOffset);

                lblDistalEnd.Location = new Point(568 + xOffset, 367 + yOffset);
                lblCircKnee.Location = new Point(568 + xOffset, 272 + yOffset);
                lblStumpLength.Location = new Point(646 + xOffset, 328 + yOffset);
                labelKneeSplit.Location = new Point(260 + xOffset, 260 + yOffset);
                labelFloor.Location = new Point(260 + xOffset, 465 + yOffset);
                labelKneeSplit.TextAlign = ContentAlignment.MiddleRight;
                labelFloor.TextAlign = ContentAlignment.MiddleRight;
            }

            // The three labels share space with the text boxes and the image, so they are raised
            // after every move to stay on top.
            lblStumpLength.BringToFront();
            lblCircKnee.BringToFront();
            lblDistalEnd.BringToFront();
            lblMeasurementsMM.Refresh();
            this.ResumeLayout();
            this.PerformLayout();
        }

        /// <summary>
        /// The resource name is the executing assembly's name, a dot and imgName, e.g.
        /// "&lt;assembly&gt;.tt_jobspecs_Right.png". A new Bitmap is made on every call, so
        /// ChangeJobType loads only when the name changes.
        /// </summary>
        private Image GetImage(string imgName)
        {
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string imgFullName = myAssembly.GetName().Name + "." + imgName;

            Image img = new Bitmap(myAssembly.GetManifestResourceStream(imgFullName));
            return img;
        }

        /// <summary>
        /// Half the spare width when the client area is wider than AutoScrollMinSize, which centres
        /// the layout. Otherwise it is the current horizontal scroll position, which is zero or
        /// negative.
        /// </summary>
        protected int BasicXOffset
        {
            get{
                if(ClientSize.Width > this.AutoScrollMinSize.Width)
                    return (ClientSize.Width - this.AutoScrollMinSize.Width) /2;
                else
                    return base.AutoScrollPosition.X;
            }
        }

        /// <summary>
        /// Same rule as BasicXOffset, applied to the height.
        /// </summary>
        protected int BasicYOffset
        {
            get
            {
                if (ClientSize.Height > this.AutoScrollMinSize.Height)
                    return (ClientSize.Height - this.AutoScrollMinSize.Height) / 2;
                else
                    return base.AutoScrollPosition.Y;
            }
        }

        /// <summary>
        /// The side's enum name goes into the file name, and Unknown uses the Left image.
        /// sockDesignCompSel and compSel share one image, while sockDesign adds "_socket", e.g.
        /// "tt_jobspecs_Right_socket.png". Any other job type gives an empty string.
        /// </summary>
        private string BmpName()
        {
            string name = string.Empty;
            string amp = amputationSide.ToString();
            if( amputationSide == AmpSide.Unknown )
                amp = AmpSide.Left.ToString();

            if (jobType == MyJobType.sockDesignCompSel)
                name = "tt_jobspecs_" + amp + ".png";
            else if (jobType == MyJobType.compSel)
                name = "tt_jobspecs_" + amp + ".png";
            else if (jobType == MyJobType.sockDesign)
                name = "tt_jobspecs_" + amp + "_socket.png";
            return name;
        }

        /// <summary>
        /// For each known job type, chooses which measurements are typed in boxes and which are
        /// shown as calculated labels, sets the foot flag and picks the image. For any other job
        /// type no visibility changes, and the image keeps its current value.
        /// </summary>
        private void ChangeJobType()
        {
            string bmpName = "";
            if (jobType == MyJobType.sockDesignCompSel)
            {
                // sockDesignCompSel: only the knee-split-to-floor box and the foot control take
                // input, and the three stump values are shown as labels.
                footMeasure1.Visible = footCtlVisible = true;
                txtCircDistalEnd.Visible = false;
                txtStumpLength.Visible = false;
                textCircKnee.Visible = false;
                textKneeSplitToFloor.Visible = true;
                lblDistalEnd.Visible = true;
                lblStumpLength.Visible = true;
                lblCircKnee.Visible = true;
                bmpName = BmpName();
            }
            else if (jobType == MyJobType.compSel)
            {
                // compSel: all four boxes and the foot control take input, and the calculated
                // labels are hidden.
                footMeasure1.Visible = footCtlVisible = true;
                txtCircDistalEnd.Visible = true;
                txtStumpLength.Visible = true;
                textCircKnee.Visible = true;
                textKneeSplitToFloor.Visible = true;
                lblDistalEnd.Visible = false;
                lblCircKnee.Visible = false;
                lblStumpLength.Visible = false;
                bmpName = BmpName();
            }
            else if (jobType == MyJobType.sockDesign)
            {
                // sockDesign: no foot control and no knee-split box, and the stump values are
                // shown as labels.
                footMeasure1.Visible = footCtlVisible = false;
                txtCircDistalEnd.Visible = false;
                txtStumpLength.Visible = false;
                textKneeSplitToFloor.Visible = false;
                txtCircDistalEnd.Visible = false;
                lblDistalEnd.Visible = true;
                lblStumpLength.Visible = true;
                lblCircKnee.Visible = true;
                bmpName = BmpName();
            }

            if (bmpName.Length > 0)
            {
                // The comparison ignores case, and the Tag keeps the loaded name, so a side or job
                // change that maps to the same file does not reload the image.
                if (string.Compare(bmpName, (string)picMannequin.Tag, true) != 0)
                {
                    picMannequin.Image = GetImage(bmpName);
                    // Sent to the back so the boxes and labels drawn over the image stay
                    // clickable.
                    picMannequin.SendToBack();
                }
                picMannequin.Tag = bmpName;
            }
            SetTabIndex();
        }

        /// <summary>
        /// Gives each visible control the next index in this fixed order, right, left, knee, floor,
        /// stump, distal, foot, and removes hidden ones from tabbing. Example: compSel gives
        /// indices 0 to 6, while sockDesign with foot hidden gives right 0, left 1, then only the
        /// knee box if it is still visible.
        /// </summary>
        private void SetTabIndex()
        {
            int index = 0;
            index = SetIndex(rbtnRight, index);
            index = SetIndex(rbtnLeft, index);
            index = SetIndex(textCircKnee, index);
            index = SetIndex(textKneeSplitToFloor, index);
            index = SetIndex(txtStumpLength, index);
            index = SetIndex(txtCircDistalEnd, index);
            index = SetIndex(footMeasure1, index);
        }

        /// <summary>
        /// Returns the index to use for the next control, which is one higher only when this
        /// control took the current index.
        /// </summary>
        private int SetIndex(Control ctrl, int index)
        { 
            if (ctrl.Visible)
            {
                ctrl.TabStop = true;
                ctrl.TabIndex = index;
                index++;
            }
            else
                ctrl.TabStop = false;   
            return index;
        }

        #endregion

        public override bool Initialise()
        {
            if (!base.Initialise())
                return false;
            return true;
        }

        protected override void TranslateUI()
        {
            // Runs first so the ranges are in place before the tooltips are built from the
            // controls at the end.
            SetMinMaxValues();
            base.TranslateUI();
            this.rbtnLeft.Text = GetTranslation(1001, this.rbtnLeft.Text);
            this.rbtnRight.Text = GetTranslation(1002, this.rbtnRight.Text);
            
            labelKneeSplit.Text = GetTranslation(1003, labelKneeSplit.Text);
            labelFloor.Text = GetTranslation(1004, labelFloor.Text);

            lblMeasurementsMM.Text = GetTranslation(1005, lblMeasurementsMM.Text);
            
            // All three calculated-value labels use key 1006, the same key JobDataToControlValues
            // falls back to when a value is missing.
            lblCircKnee.Text = GetTranslation(1006, lblCircKnee.Text);
            lblDistalEnd.Text = GetTranslation(1006, lblDistalEnd.Text);
            lblStumpLength.Text = GetTranslation(1006, lblStumpLength.Text);
            
            footMeasure1.LabelFootSize = GetTranslation(1007, footMeasure1.LabelFootSize);
            footMeasure1.LabelHeelHeigth = GetTranslation(1008, footMeasure1.LabelHeelHeigth);
            validRangeTooltip.SetToolTips(this.Controls);
        }

        /// <summary>
        /// Only the knee-split-to-floor box gets a range here. The other boxes keep the designer's
        /// 0 and 0, which ValueOutOfRange treats as no range.
        /// </summary>
        protected virtual void SetMinMaxValues()
        {
            textKneeSplitToFloor.MinValue = 300;    
            textKneeSplitToFloor.MaxValue = 700;    
        }

        /// <summary>
        /// Copies calculated state values into job values, and skips any that are missing or not
        /// above zero so the stored job value is kept. The two lengths get 10 added, e.g. a
        /// calculated 250 is stored as 260, while the circumferences are copied as they are. Always
        /// returns true.
        /// </summary>
        protected virtual bool StoreCalculatedMeasurements()
        {
            bool r = true;
            int value = (int)GetStateValue("StumpCalculatedMPTtoDE", 0);
            if( value > 0 )
                SetJobValue("MTPtoDistalEnd", value + 10 );

            value = (int)GetStateValue("SocketCalculatedMPTtoDE", 0);
            if( value > 0 )
                SetJobValue("TTSocketLength", value + 10 );

            value = (int)GetStateValue("StumpCalculatedDistalCirc", 0);
            if( value > 0 )
                SetJobValue("DistCirc", value);

            value = (int)GetStateValue("StumpCalculatedMTPCirc", 0);
            if( value > 0 )
                SetJobValue("KneeCirc", value);
            return r;
        }
        
        /// <summary>
        /// Applies the same mapping as StoreCalculatedMeasurements as soon as a socket state value
        /// changes. Here a circumference that is not above zero deletes its job value, while a
        /// length that is not above zero leaves its job value as it was.
        /// </summary>
        protected override void myDataBlob_JobDataChanged(object sender, DataChangedEventArgs e)
        {
            base.myDataBlob_JobDataChanged(sender, e);
            if (e.Category == Category.SocketStateObject)
            {
                if (e.Key == "StumpCalculatedMPTtoDE")
                {
                    int value = (int)e.Data;
                    if (value > 0)
                        SetJobValue("MTPtoDistalEnd", value + 10);
                }
                else if (e.Key == "SocketCalculatedMPTtoDE")
                {
                    int value = (int)e.Data;
                    if (value > 0)
                        SetJobValue("TTSocketLength", value + 10);
                }
                else if (e.Key == "StumpCalculatedDistalCirc")
                {
                    int value = (int)e.Data;
                    if (value > 0)
                        SetJobValue("DistCirc", value);
                    else
                        MyDataBlob.DeleteJobValue("DistCirc");
                }
                else if (e.Key == "StumpCalculatedMTPCirc")
                {
                    int value = (int)e.Data;
                    if (value > 0)
                        SetJobValue("KneeCirc", value);
                    else
                        MyDataBlob.DeleteJobValue("KneeCirc");
                }
            }
        }

        protected override string TextDBFilename { get { return "TTEditorText.dat"; } }
        protected override bool TextDBXML { get { return true; } }

        /// <summary>
        /// Every SetJobValue result is ANDed into r, so one failure makes the whole result false
        /// while the remaining values are still written.
        /// </summary>
        public override bool ControlValuesToJobData()
        {
            int value;
            bool r = base.ControlValuesToJobData();
            if (rbtnLeft.Checked)
                r &= SetJobValue("AmputationSide", (int)AmpSide.Left);
            else if (rbtnRight.Checked)
                r &= SetJobValue("AmputationSide", (int)AmpSide.Right);
            else
                MyDataBlob.DeleteJobValue("AmputationSide");

            // With socket design enabled the three stump values come from the calculated state and
            // not from the boxes, which may then be hidden.
            bool designEnabled = (bool)GetJobValue("SocketDesignEnabled", false);
            if (designEnabled)
            {
                r &= StoreCalculatedMeasurements();
            }
            else 
            {
                // For each box, a value above zero is stored and anything else deletes the key, so
                // a cleared box removes the old value.
                value = DBUtilities.ConvertToInt(textCircKnee.Text);

                if (value > 0)
                    r &= SetJobValue("KneeCirc", value);
                else
                    MyDataBlob.DeleteJobValue("KneeCirc");

                value = DBUtilities.ConvertToInt(txtCircDistalEnd.Text);
                if (value > 0)
                    r &= SetJobValue("DistCirc", value);
                else
                    MyDataBlob.DeleteJobValue("DistCirc");

                value = DBUtilities.ConvertToInt(txtStumpLength.Text);
                if (value > 0)
                    r &= SetJobValue("MTPtoDistalEnd", value);
                else
                    MyDataBlob.DeleteJobValue("MTPtoDistalEnd");
            }


            value = DBUtilities.ConvertToInt(textKneeSplitToFloor.Text);
            if (value > 0)
                r &= SetJobValue("MTPHeight", value);
            else
                MyDataBlob.DeleteJobValue("MTPHeight");

            // Foot values are written only while the job type uses the foot control, and they are
            // written without a check for values above zero.
            if (footMeasure1 != null && footCtlVisible)
            {
                r &= SetJobValue("HeelHeight", DBUtilities.ConvertToInt(footMeasure1.HeelHeight.Text));
                r &= SetJobValue("FootSize", DBUtilities.ConvertToInt(footMeasure1.FootSize.Text));
            }
            return r;
        }

        public override bool JobDataToControlValues()
        {
            bool r = base.JobDataToControlValues();
            // The side is applied first so the layout, image and visibility match before the
            // values are filled in.
            MELTAZA.ELNOREN.Editors.AmpSide side = (AmpSide)GetJobValue("AmputationSide", AmpSide.Unknown);
            AmputationSideChanged(side);

            textCircKnee.Text = ((object)GetJobValue("KneeCirc", "")).ToString();
            // A label shows the stored value, or the translated text for key 1006 when there is
            // none.
            lblCircKnee.Text = ((object)GetJobValue("KneeCirc", GetTranslation(1006))).ToString();
            textKneeSplitToFloor.Text = ((object)GetJobValue("MTPHeight", "")).ToString();
            
            txtCircDistalEnd.Text = ((object)GetJobValue("DistCirc", "")).ToString();
            lblDistalEnd.Text = ((object)GetJobValue("DistCirc", GetTranslation(1006))).ToString();
            txtStumpLength.Text = ((object)GetJobValue("MTPtoDistalEnd", "")).ToString();
            lblStumpLength.Text = ((object)GetJobValue("MTPtoDistalEnd", GetTranslation(1006))).ToString();
            
            footMeasure1.HeelHeight.Text = ((object)GetJobValue("HeelHeight", "")).ToString();
            footMeasure1.FootSize.Text = ((object)GetJobValue("FootSize", "")).ToString();

            return r;
        }


        /// <summary>
        /// Returns true when the value is within MinValue and MaxValue inclusive, and also when the
        /// box is empty or has no range (MaxValue not above MinValue). Example: knee split range
        /// 300 to 700 with "250" returns false.
        /// </summary>
        protected virtual bool ValueOutOfRange(NumericTextBoxShaped textBox)
        {
            bool valid = true;
            if (textBox.MaxValue > textBox.MinValue && textBox.Text.Length > 0)
            {
                int value = textBox.TextAsInt;
                if (value < textBox.MinValue || value > textBox.MaxValue)
                    valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Any plain TextBox passes, and a subclass can override this to add a check.
        /// </summary>
        protected virtual bool ValueOutOfRange(TextBox textBox)
        {
            bool valid = true;
            return valid;
        }

        /// <summary>
        /// Reports a box whose value ValueOutOfRange refused, with the range it must lie in, and
        /// returns the status combined with Invalid.
        /// </summary>
        private ValidStatus ReportOutOfRange(IInvalidElementCollection controls, NumericTextBoxShaped textBox, ValidStatus status)
        {
            controls.AddInvalidElement(textBox, String.Format("Please enter a value between {0} and {1}.", textBox.MinValue, textBox.MaxValue),
                ValidStatus.Invalid);
            return GetCombinedStatus(status, ValidStatus.Invalid);
        }
		
        /// <summary>
        /// Beyond the base checks, does nothing when CompatibilityModeForValidation is set. One box
        /// can add two entries, one for its range and one for a value not above zero.
        /// </summary>
        public override ValidStatus ControlValuesValid(IInvalidElementCollection controls)
        {
            ValidStatus r = base.ControlValuesValid(controls);
            bool compMode = (bool)GetJobValue("CompatibilityModeForValidation", false);
            if (!compMode)
            {
                // bei Versorgungsmontage ist diese Seiteneangabe notwendig
                if (jobType == MyJobType.compSel)
                {
                    if (!rbtnLeft.Checked && !rbtnRight.Checked)
                    {
                        controls.AddInvalidElement(rbtnLeft, GetTranslation(4017, "Please select amputation side."),
                            ValidStatus.InvalidUser);
                        r = GetCombinedStatus(r, ValidStatus.InvalidUser);
                    }
                }

                // TTSocketDesign skips every measurement box. TTSocketDesignCompoSel skips the
                // three stump boxes but still checks knee split to floor.
                if (!(this is TTSocketDesign))
                {
                    if (!(this is TTSocketDesignCompoSel))
                    {
                        if (!ValueOutOfRange(textCircKnee))
                            r = ReportOutOfRange(controls, textCircKnee, r);
                        if (DBUtilities.ConvertToInt(textCircKnee.Text) <= 0)
                        {
                            controls.AddInvalidElement(textCircKnee, GetTranslation(4012, "Please enter a valid knee circumference."),
                                ValidStatus.Invalid);
                            r = GetCombinedStatus(r, ValidStatus.Invalid);
                        }
                        if (!ValueOutOfRange(txtCircDistalEnd))
                            r = ReportOutOfRange(controls, txtCircDistalEnd, r);
                        if (DBUtilities.ConvertToInt(txtCircDistalEnd.Text) <= 0)
                        {
                            controls.AddInvalidElement(txtCircDistalEnd, GetTranslation(4002, "Please enter a valid circumference for the distal end."),
                                ValidStatus.Invalid);
                            r = GetCombinedStatus(r, ValidStatus.Invalid);
                        }
                        if (!ValueOutOfRange(txtStumpLength))
                            r = ReportOutOfRange(controls, txtStumpLength, r);
                        if (DBUtilities.ConvertToInt(txtStumpLength.Text) <= 0)
                        {
                            controls.AddInvalidElement(txtStumpLength, GetTranslation(4004, "Please enter a valid stump length."),
                                ValidStatus.Invalid);
                            r = GetCombinedStatus(r, ValidStatus.Invalid);
                        }
                    }
                    if (!ValueOutOfRange(textKneeSplitToFloor))
                        r = ReportOutOfRange(controls, textKneeSplitToFloor, r);
                    if (DBUtilities.ConvertToInt(textKneeSplitToFloor.Text) <= 0)
                    {
                        controls.AddInvalidElement(textKneeSplitToFloor, GetTranslation(4009, "Please enter a distance for kneesplit to floor."),
                            ValidStatus.Invalid);
                        r = GetCombinedStatus(r, ValidStatus.Invalid);
                    }
                }

                // Uses the flag and not footMeasure1.Visible, so the foot values are checked even
                // when the editor is not on screen.
                if (footCtlVisible)
                {
                    if (!ValueOutOfRange(footMeasure1.HeelHeight))
                        r = ReportOutOfRange(controls, footMeasure1.HeelHeight, r);
                    if (DBUtilities.ConvertToInt(footMeasure1.HeelHeight.Text) <= 0)
                    {
                        controls.AddInvalidElement(footMeasure1.HeelHeight, GetTranslation(4006, "Please enter a valid heel height."),
                            ValidStatus.Invalid);
                        r = GetCombinedStatus(r, ValidStatus.Invalid);
                    }
                    if (!ValueOutOfRange(footMeasure1.FootSize))
                        r = ReportOutOfRange(controls, footMeasure1.FootSize, r);
                    if (DBUtilities.ConvertToInt(footMeasure1.FootSize.Text) <= 0)
                    {
                        controls.AddInvalidElement(footMeasure1.FootSize, GetTranslation(4007, "Please enter a valid foot size."),
                            ValidStatus.Invalid);
                        r = GetCombinedStatus(r, ValidStatus.Invalid);
                    }
                }
            }
            return r;
        }

        #region vom Designer erzeugter Code

        /// <summary>
        /// Both radio buttons have AutoCheck off, with Click wired to the *_MouseDown handlers.
        /// Knee, distal and stump boxes start hidden, every numeric box takes at most three
        /// characters, and all ranges start at 0 and 0. AutoScrollMinSize 600 by 555 is the size
        /// the centring offsets measure against. picMannequin is added last, so it starts at the
        /// back of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TTSpecEditorBase));
            this.lblMeasurementsMM = new MELTAZA.ELNOREN.Forms.Controls.OBLabel();
            this.labelFloor = new System.Windows.Forms.Label();
            this.labelKneeSplit = new System.Windows.Forms.Label();
            this.rbtnLeft = new System.Windows.Forms.RadioButton();
            this.rbtnRight = new System.Windows.Forms.RadioButton();
            this.lblStumpLength = new MELTAZA.ELNOREN.Forms.Controls.OBLabel();
            this.lblDistalEnd = new MELTAZA.ELNOREN.Forms.Controls.OBLabel();
            this.footMeasure1 = new MELTAZA.ELNOREN.Forms.Controls.FootMeasure();
            this.picMannequin = new System.Windows.Forms.PictureBox();
            this.lblCircKnee = new MELTAZA.ELNOREN.Forms.Controls.OBLabel();
            this.textKneeSplitToFloor = new MELTAZA.ELNOREN.Forms.Controls.NumericTextBoxShaped();
            this.txtStumpLength = new MELTAZA.ELNOREN.Forms.Controls.NumericTextBoxShaped();
            this.txtCircDistalEnd = new MELTAZA.ELNOREN.Forms.Controls.NumericTextBoxShaped();
            this.textCircKnee = new MELTAZA.ELNOREN.Forms.Controls.NumericTextBoxShaped();
            ((System.ComponentModel.ISupportInitialize)(this.picMannequin)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMeasurementsMM
            // 
            this.lblMeasurementsMM.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.lblMeasurementsMM.BackColor = System.Drawing.Color.Transparent;
            this.lblMeasurementsMM.Location = new System.Drawing.Point(229, 584);
            this.lblMeasurementsMM.MinFontSize = 7F;
            this.lblMeasurementsMM.Name = "lblMeasurementsMM";
            this.lblMeasurementsMM.Size = new System.Drawing.Size(304, 24);
            this.lblMeasurementsMM.TabIndex = 17;
            this.lblMeasurementsMM.Text = "All Measurements are in mm unless otherwise specified";
            this.lblMeasurementsMM.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelFloor
            // 
            this.labelFloor.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.labelFloor.BackColor = System.Drawing.Color.Transparent;
            this.labelFloor.Location = new System.Drawing.Point(481, 442);
            this.labelFloor.Name = "labelFloor";
            this.labelFloor.Size = new System.Drawing.Size(131, 22);
            this.labelFloor.TabIndex = 40;
            this.labelFloor.Text = "Boden";
            // 
            // labelKneeSplit
            // 
            this.labelKneeSplit.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.labelKneeSplit.BackColor = System.Drawing.Color.Transparent;
            this.labelKneeSplit.Location = new System.Drawing.Point(481, 259);
            this.labelKneeSplit.Name = "labelKneeSplit";
            this.labelKneeSplit.Size = new System.Drawing.Size(131, 22);
            this.labelKneeSplit.TabIndex = 39;
            this.labelKneeSplit.Text = "Kniespalt";
            // 
            // rbtnLeft
            // 
            this.rbtnLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.rbtnLeft.AutoCheck = false;
            this.rbtnLeft.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtnLeft.Location = new System.Drawing.Point(491, 49);
            this.rbtnLeft.Name = "rbtnLeft";
            this.rbtnLeft.Size = new System.Drawing.Size(112, 16);
            this.rbtnLeft.TabIndex = 35;
            this.rbtnLeft.Text = "left";
            this.rbtnLeft.Click += new System.EventHandler(this.rbtnLeft_MouseDown);
            this.rbtnLeft.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.rbtnLeft_KeyPress);
            this.rbtnLeft.CheckedChanged += new System.EventHandler(this.rbtnLeft_CheckedChanged);
            // 
            // rbtnRight
            // 
            this.rbtnRight.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.rbtnRight.AutoCheck = false;
            this.rbtnRight.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rbtnRight.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbtnRight.Location = new System.Drawing.Point(163, 49);
            this.rbtnRight.Name = "rbtnRight";
            this.rbtnRight.Size = new System.Drawing.Size(104, 16);
            this.rbtnRight.TabIndex = 34;
            this.rbtnRight.TabStop = true;
            this.rbtnRight.Text = "right";
            this.rbtnRight.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rbtnRight.Click += new System.EventHandler(this.rbtnRight_MouseDown);
            this.rbtnRight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.rbtnRight_KeyPress);
            this.rbtnRight.CheckedChanged += new System.EventHandler(this.rbtnRight_CheckedChanged);
            // 
            // lblStumpLength
            // 
            this.lblStumpLength.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.lblStumpLength.BackColor = System.Drawing.Color.Transparent;
            this.lblStumpLength.Location = new System.Drawing.Point(144, 359);
            this.lblStumpLength.MinFontSize = 7F;
            this.lblStumpLength.Name = "lblStumpLength";
            this.lblStumpLength.Size = new System.Drawing.Size(88, 47);
            this.lblStumpLength.TabIndex = 31;
            this.lblStumpLength.Text = "wird berechnet";
            this.lblStumpLength.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblDistalEnd
            // 
            this.lblDistalEnd.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.lblDistalEnd.BackColor = System.Drawing.Color.Transparent;
            this.lblDistalEnd.Location = new System.Drawing.Point(461, 366);
            this.lblDistalEnd.MinFontSize = 7F;
            this.lblDistalEnd.Name = "lblDistalEnd";
            this.lblDistalEnd.Size = new System.Drawing.Size(80, 40);
            this.lblDistalEnd.TabIndex = 32;
            this.lblDistalEnd.Text = "wird berechnet";
            this.lblDistalEnd.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // footMeasure1
            // 
            this.footMeasure1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.footMeasure1.BackColor = System.Drawing.Color.Transparent;
            this.footMeasure1.LabelFootSize = "Fußgröße (cm):";
            this.footMeasure1.LabelHeelHeigth = "Effektive Absatzhöhe:";
            this.footMeasure1.Location = new System.Drawing.Point(12, 499);
            this.footMeasure1.Name = "footMeasure1";
            this.footMeasure1.Size = new System.Drawing.Size(311, 71);
            this.footMeasure1.TabIndex = 38;
            // 
            // picMannequin
            // 
            this.picMannequin.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.picMannequin.BackColor = System.Drawing.Color.Transparent;
            this.picMannequin.Image = ((System.Drawing.Image)(resources.GetObject("picMannequin.Image")));
            this.picMannequin.Location = new System.Drawing.Point(3, 19);
            this.picMannequin.Name = "picMannequin";
            this.picMannequin.Size = new System.Drawing.Size(736, 565);
            this.picMannequin.TabIndex = 14;
            this.picMannequin.TabStop = false;
            // 
            // lblCircKnee
            // 
            this.lblCircKnee.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.lblCircKnee.BackColor = System.Drawing.Color.Transparent;
            this.lblCircKnee.Location = new System.Drawing.Point(216, 273);
            this.lblCircKnee.MinFontSize = 7F;
            this.lblCircKnee.Name = "lblCircKnee";
            this.lblCircKnee.Size = new System.Drawing.Size(80, 40);
            this.lblCircKnee.TabIndex = 41;
            this.lblCircKnee.Text = "wird berechnet";
            this.lblCircKnee.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // textKneeSplitToFloor
            // 
            this.textKneeSplitToFloor.AllowValidation = true;
            this.textKneeSplitToFloor.AllowZeroValue = false;
            this.textKneeSplitToFloor.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.textKneeSplitToFloor.BackColor = System.Drawing.SystemColors.Window;
            this.textKneeSplitToFloor.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.textKneeSplitToFloor.DisplayName = null;
            this.textKneeSplitToFloor.FieldName = "";
            this.textKneeSplitToFloor.Level = 0;
            this.textKneeSplitToFloor.Location = new System.Drawing.Point(575, 335);
            this.textKneeSplitToFloor.MaxLength = 3;
            this.textKneeSplitToFloor.MaxValue = 0;
            this.textKneeSplitToFloor.MinValue = 0;
            this.textKneeSplitToFloor.Name = "textKneeSplitToFloor";
            this.textKneeSplitToFloor.OldText = "";
            this.textKneeSplitToFloor.PropertyName = "";
            this.textKneeSplitToFloor.Size = new System.Drawing.Size(32, 20);
            this.textKneeSplitToFloor.TabIndex = 28;
            this.textKneeSplitToFloor.TextAsDouble = 0;
            this.textKneeSplitToFloor.TextAsInt = 0;
            this.textKneeSplitToFloor.UserConfirm = false;
            this.textKneeSplitToFloor.ValueEntered = false;
            // 
            // txtStumpLength
            // 
            this.txtStumpLength.AllowValidation = true;
            this.txtStumpLength.AllowZeroValue = false;
            this.txtStumpLength.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.txtStumpLength.BackColor = System.Drawing.SystemColors.Window;
            this.txtStumpLength.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.txtStumpLength.DisplayName = null;
            this.txtStumpLength.FieldName = "";
            this.txtStumpLength.Level = 0;
            this.txtStumpLength.Location = new System.Drawing.Point(172, 357);
            this.txtStumpLength.MaxLength = 3;
            this.txtStumpLength.MaxValue = 0;
            this.txtStumpLength.MinValue = 0;
            this.txtStumpLength.Name = "txtStumpLength";
            this.txtStumpLength.OldText = "";
            this.txtStumpLength.PropertyName = "";
            this.txtStumpLength.Size = new System.Drawing.Size(32, 20);
            this.txtStumpLength.TabIndex = 27;
            this.txtStumpLength.TextAsDouble = 0;
            this.txtStumpLength.TextAsInt = 0;
            this.txtStumpLength.UserConfirm = false;
            this.txtStumpLength.ValueEntered = false;
            this.txtStumpLength.Visible = false;
            // 
            // txtCircDistalEnd
            // 
            this.txtCircDistalEnd.AllowValidation = true;
            this.txtCircDistalEnd.AllowZeroValue = false;
            this.txtCircDistalEnd.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.txtCircDistalEnd.BackColor = System.Drawing.SystemColors.Window;
            this.txtCircDistalEnd.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.txtCircDistalEnd.DisplayName = null;
            this.txtCircDistalEnd.FieldName = "";
            this.txtCircDistalEnd.Level = 0;
            this.txtCircDistalEnd.Location = new System.Drawing.Point(477, 369);
            this.txtCircDistalEnd.MaxLength = 3;
            this.txtCircDistalEnd.MaxValue = 0;
            this.txtCircDistalEnd.MinValue = 0;
            this.txtCircDistalEnd.Name = "txtCircDistalEnd";
            this.txtCircDistalEnd.OldText = "";
            this.txtCircDistalEnd.PropertyName = "";
            this.txtCircDistalEnd.Shape = MELTAZA.ELNOREN.Forms.Controls.OBControlShape.Square;
            this.txtCircDistalEnd.Size = new System.Drawing.Size(35, 23);
            this.txtCircDistalEnd.TabIndex = 26;
            this.txtCircDistalEnd.TextAsDouble = 0;
            this.txtCircDistalEnd.TextAsInt = 0;
            this.txtCircDistalEnd.UserConfirm = false;
            this.txtCircDistalEnd.ValueEntered = false;
            this.txtCircDistalEnd.Visible = false;
            // 
            // textCircKnee
            // 
            this.textCircKnee.AllowValidation = true;
            this.textCircKnee.AllowZeroValue = false;
            this.textCircKnee.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.textCircKnee.BackColor = System.Drawing.SystemColors.Window;
            this.textCircKnee.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.textCircKnee.DisplayName = null;
            this.textCircKnee.FieldName = "";
            this.textCircKnee.Level = 0;
            this.textCircKnee.Location = new System.Drawing.Point(241, 275);
            this.textCircKnee.MaxLength = 3;
            this.textCircKnee.MaxValue = 0;
            this.textCircKnee.MinValue = 0;
            this.textCircKnee.Name = "textCircKnee";
            this.textCircKnee.OldText = "";
            this.textCircKnee.PropertyName = "";
            this.textCircKnee.Shape = MELTAZA.ELNOREN.Forms.Controls.OBControlShape.Square;
            this.textCircKnee.Size = new System.Drawing.Size(35, 23);
            this.textCircKnee.TabIndex = 25;
            this.textCircKnee.TextAsDouble = 0;
            this.textCircKnee.TextAsInt = 0;
            this.textCircKnee.UserConfirm = false;
            this.textCircKnee.ValueEntered = false;
            this.textCircKnee.Visible = false;
            // 
            // TTSpecEditorBase
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(600, 555);
            this.Controls.Add(this.lblMeasurementsMM);
            this.Controls.Add(this.lblCircKnee);
            this.Controls.Add(this.labelFloor);
            this.Controls.Add(this.labelKneeSplit);
            this.Controls.Add(this.rbtnLeft);
            this.Controls.Add(this.rbtnRight);
            this.Controls.Add(this.lblStumpLength);
            this.Controls.Add(this.lblDistalEnd);
            this.Controls.Add(this.textKneeSplitToFloor);
            this.Controls.Add(this.txtStumpLength);
            this.Controls.Add(this.txtCircDistalEnd);
            this.Controls.Add(this.textCircKnee);
            this.Controls.Add(this.footMeasure1);
            this.Controls.Add(this.picMannequin);
            this.Name = "TTSpecEditorBase";
            this.Size = new System.Drawing.Size(743, 611);
            ((System.ComponentModel.ISupportInitialize)(this.picMannequin)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region private variables

        /// <summary>
        /// Created in the constructor and filled from this.Controls at the end of TranslateUI.
        /// </summary>
        protected ValidRangeToolTip validRangeTooltip;
        private OBLabel lblStumpLength;
        private OBLabel lblDistalEnd;
        private OBLabel lblMeasurementsMM;
        /// <summary>
        /// Its Tag holds the name of the image last loaded by ChangeJobType.
        /// </summary>
        public PictureBox picMannequin;
        private RadioButton rbtnRight;
        private RadioButton rbtnLeft;
        private FootMeasure footMeasure1;
        /// <summary>
        /// Stays null unless something assigns it, and Dispose checks for that.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Changed only through the JobType setter, which triggers ChangeJobType.
        /// </summary>
        private MyJobType jobType;
        public NumericTextBoxShaped textKneeSplitToFloor;
        public NumericTextBoxShaped txtCircDistalEnd;
        public NumericTextBoxShaped textCircKnee;
        public NumericTextBoxShaped txtStumpLength;
        private System.Windows.Forms.Label labelKneeSplit;
        private System.Windows.Forms.Label labelFloor;
        private OBLabel lblCircKnee;
        /// <summary>
        /// The side now applied to the layout. AmputationSideChanged compares against it to skip
        /// repeated requests.
        /// </summary>
        private AmpSide amputationSide = AmpSide.Unknown;
        /// <summary>
        /// Whether the job type shows the foot control. Kept apart from footMeasure1.Visible,
        /// which stays false while the editor is not on screen (an inactive tab, a window not yet
        /// shown), so the foot values are still written and checked then.
        /// </summary>
        private bool footCtlVisible;

        #endregion

    }
}
