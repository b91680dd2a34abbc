using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace MELTAZA.ELNOREN.Forms.Controls
{
    /// <summary>
    /// An order item that will allow freeform text entry
    /// </summary>
    public class OrderItemQuantityFreeform : OrderItemQuantity
    {
        private Timer hideTextBoxTimer, textBoxTimeoutTimer;
        private string descriptionText, noEntryMadeMessage = "";
        private bool hidingTextBox;

        public event EventHandler FreeformEntryChanged;
        
        public OrderItemQuantityFreeform()
        {
            InitializeComponent();

            InitTimers();
        }

        public OrderItemQuantityFreeform(string key, string description,string noEntryMadeMessage)
            : base(key, "", description)
        {
            InitializeComponent();
            this.noEntryMadeMessage = noEntryMadeMessage;
            
            InitTimers();
        }

        private void InitTimers()
        {
            hideTextBoxTimer = new Timer();
            hideTextBoxTimer.Enabled = false;
            // The short hide delay lets the mouse leave and come back within 250 ms without the
            // box closing.
            hideTextBoxTimer.Interval = 250; //hiding takes precedent over showing
            hideTextBoxTimer.Tick += new EventHandler(hideTextBoxTimer_Tick);

            textBoxTimeoutTimer = new Timer();
            textBoxTimeoutTimer.Enabled = false;
            // After 20 seconds the box is hidden even if it still has focus, because the timeout
            // tick forces the hide.
            textBoxTimeoutTimer.Interval = 20000;
            textBoxTimeoutTimer.Tick += new EventHandler(textBoxTimeoutTimer_Tick);
        }

        protected override void  LayoutText()
        {
 	        base.LayoutText();
            if (txtFreeformEntry != null)
            {
                txtFreeformEntry.Left = lblArticleDescription.Left;

                //freeform text box should go to the end of the control width
                int textBoxWidth = pnlContents.ClientSize.Width - txtFreeformEntry.Left - 12;
                // Keeps a minimum width of 20 so a narrow control never gets a zero or negative
                // width.
                if (textBoxWidth > 20)
                {
                    txtFreeformEntry.Width = textBoxWidth;
                }
                else
                {
                    txtFreeformEntry.Width = 20;
                }

                // With no entry the placeholder message is shown in grey so it cannot be mistaken
                // for entered text.
                if (descriptionText == null || descriptionText == "")
                {
                    lblArticleDescription.Text = noEntryMadeMessage;
                    lblArticleDescription.ForeColor = SystemColors.GrayText;
                }
                else
                {
                    lblArticleDescription.Text = descriptionText;
                    lblArticleDescription.ForeColor = this.ForeColor;
                }


            }
        }

#region Showing and hiding freeform Entry Text Box

        private void ShowTextBox()
        {
            // Ignores show requests while a hide is running, because DoEvents during a hide can
            // dispatch mouse moves that would reopen the box.
            if (hidingTextBox) 
                return;

            //remove any scheduled hide or timeouts. Freeform Entry Text Box has precedent over hiding and timeouts.
            try
            {
                hideTextBoxTimer.Stop();
            }
            catch(InvalidOperationException)
            {

            }
            try
            {
                textBoxTimeoutTimer.Stop();
            }
            catch (InvalidOperationException)
            {

            }
            //always need to restart the timeout timer, because its conditions will change as the user
            //does things. (changes mouse position, interacts with lower items, etc...)
            textBoxTimeoutTimer.Start();

            // Reloads the stored text only when the box is reopening, so a box already visible
            // keeps the text being typed.
            if (!txtFreeformEntry.Visible)
            {
                //refresh the text box with the previously stored description text
                txtFreeformEntry.Text = descriptionText;
            }
            //reveal the freeform text box
            txtFreeformEntry.Visible = true;
            //hide other items which are normally in its place.
            lblArticleDescription.Visible = false;
            lblArticleName.Visible = false;
            lblTextBoxAvailableIndicator.Visible = false;

            // Pumps messages so the swap of box and labels paints at once; this can re-enter the
            // mouse handlers.
            Application.DoEvents();
        }

        private void HideTextBox()
        {
            HideTextBox(false);
        }

        private void HideTextBox(bool forceHide)
        {
            //this will make any operations not blanket hide the text box
            hidingTextBox = true;

            //if we force a hide, then ignore focus checking
            if (!txtFreeformEntry.Focused || forceHide)
            {
                //remove timeout and hiding schedules since we are hiding the text box.
                try
                {
                    textBoxTimeoutTimer.Stop();
                }
                catch(InvalidOperationException)
                {

                }

                try
                {
                    hideTextBoxTimer.Stop();
                }
                catch (InvalidOperationException)
                {

                }

                //hide the text box
                txtFreeformEntry.Visible = false;
                //show everything normally hidden by the text box
                lblArticleDescription.Visible = true;
                // The article name label is not shown again here; it stays hidden as set in the
                // designer.
                lblTextBoxAvailableIndicator.Visible = true;

                Application.DoEvents();
                
                // Cleared only after DoEvents, so show requests raised during that pump stay
                // ignored.
                hidingTextBox = false;
                //need to layout the control as something may have been changed since
                //it was mistaken for an "always visible text box"
                this.PerformLayout();
            }
        }

        private void lblArticleDescription_MouseMove(object sender, MouseEventArgs e)
        {
            //when the mouse goes over the "always on" text of the control
            //reveal the text box
            ShowTextBox();
        }

        private void pnlContents_MouseMove(object sender, MouseEventArgs e)
        {
            //when the mouse goes over the padding of the control, reveal the text box
            ShowTextBox();
        }

        private void txtNote_MouseMove(object sender, MouseEventArgs e)
        {
            //if the mouse is over the "always on" note, show the freeform textbox
            ShowTextBox();

        }

        private void txtFreeformEntry_MouseLeave(object sender, EventArgs e)
        {
            //when the mouse is taken off the text box, hide it
            //because hiding takes precedents over showing, we want to schedule a hide
            //so that movements out of the window and back in will cancel the hide.
            try
            {
                hideTextBoxTimer.Stop();
            }
            catch(InvalidOperationException)
            {

            }

            // Restarting the timer means only the last leave counts; a ShowTextBox before the tick
            // stops it.
            hideTextBoxTimer.Start();
        }

        private void hideTextBoxTimer_Tick(object sender, EventArgs e)
        {
            HideTextBox();
        }

        private void textBoxTimeoutTimer_Tick(object sender, EventArgs e)
        {
            //the timout of the text box should be forcefull, ignore selection status.
            HideTextBox(true);
        }

        private void pnlContents_MouseLeave(object sender, EventArgs e)
        {
            // MouseLeave also fires when the pointer moves onto a child such as the text box, so
            // the hide is scheduled only if the pointer is really outside.
            if (!pnlContents.RectangleToScreen(ClientRectangle).Contains(Control.MousePosition))
            {
                //when the mouse is taken off the contents, hide it
                //because hiding takes precedents over showing, we want to schedule a hide
                //so that movements out of the window and back in will cancel the hide.
                try
                {
                    hideTextBoxTimer.Stop();
                }
                catch (InvalidOperationException)
                {

                }

                hideTextBoxTimer.Start();
            }
            
        }

#endregion Showing and hiding freeform Entry Text Box

#region control properties

        /// <summary>
        /// The text to display as the description when no text has been entered.
        /// </summary>
        public string NoEntryMadeMessage
        {
            get { return noEntryMadeMessage; }
            set { noEntryMadeMessage = value; }
        }

        /// <summary>
        /// Gets or sets the Description of the control. 
        /// This is the text displayed above the freeform textbox and 
        /// on the right as the order item is described.
        /// </summary>
        public override string DescriptionText
        {
            get
            {
                return descriptionText;
            }
            set
            {
                descriptionText = value;
                // Layout is needed so the description label switches between the text and the grey
                // placeholder.
                this.PerformLayout();
            }
        }

        private void txtFreeformEntry_TextChanged(object sender, EventArgs e)
        {
            //when text is entered in the visible free form, restart the timeout and update the DescriptionText
            if (txtFreeformEntry.Visible)
            {
                try
                {
                    textBoxTimeoutTimer.Stop();
                    textBoxTimeoutTimer.Start();
                }
                catch(InvalidOperationException)
                {

                }
                // The description is updated without a layout, so the labels show it only after
                // the next layout, for example when the box hides.
                descriptionText = txtFreeformEntry.Text;
            }
        }

        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                // True only when the item goes from selected to not selected; the change event
                // fires after the base has been updated.
                bool oldValue = IsSelected && !value;

                base.IsSelected = value;

                if (oldValue)
                {
                    OnFreeformEntryChanged();
                }
            }
        }

        private void txtFreeformEntry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
            {
                // Enter forces the box closed even while it has focus, then reports the entry as
                // changed.
                HideTextBox(true);
                OnFreeformEntryChanged();
            }
        }

        private void txtFreeformEntry_Click(object sender, EventArgs e)
        {
            //when the control is clicked, we cannot rely on the hide timer
            //to handle the item selected request, because the text box is generally covering 
            //the space that we want to also click.
            OnItemSelected();
        }

        /// <summary>
        /// The freeform entry order item considers itself included in its order when it has a text description
        /// as well as IncludeInOrder is set to true.
        /// </summary>
        public override bool IncludeInOrder
        {
            get
            {
                // An item with empty text is never part of the order, whatever IncludeInOrder was
                // set to.
                return base.IncludeInOrder &&
                    descriptionText != null &&
                    descriptionText != "";
            }
            set
            {
                base.IncludeInOrder = value;
            }
        }

        private void OnFreeformEntryChanged()
        {
            if (FreeformEntryChanged != null)
                FreeformEntryChanged(this, EventArgs.Empty);
        }
#endregion control properties

        #region Designer Generated Code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtFreeformEntry = new System.Windows.Forms.TextBox();
            this.lblTextBoxAvailableIndicator = new System.Windows.Forms.Label();
            ( (System.ComponentModel.ISupportInitialize)( this.udQuantity ) ).BeginInit();
            this.pnlContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContents
            // 
            this.pnlContents.Controls.Add( this.txtFreeformEntry );
            this.pnlContents.Controls.Add( this.lblTextBoxAvailableIndicator );
            this.pnlContents.MouseLeave += new System.EventHandler( this.pnlContents_MouseLeave );
            this.pnlContents.MouseMove += new System.Windows.Forms.MouseEventHandler( this.pnlContents_MouseMove );
            this.pnlContents.Controls.SetChildIndex( this.lblTextBoxAvailableIndicator, 0 );
            this.pnlContents.Controls.SetChildIndex( this.txtFreeformEntry, 0 );
            this.pnlContents.Controls.SetChildIndex( this.chkItemSelected, 0 );
            this.pnlContents.Controls.SetChildIndex( this.lblArticleName, 0 );
            this.pnlContents.Controls.SetChildIndex( this.lblArticleDescription, 0 );
            this.pnlContents.Controls.SetChildIndex( this.udQuantity, 0 );
            // 
            // lblArticleDescription
            // 
            this.lblArticleDescription.MouseMove += new System.Windows.Forms.MouseEventHandler( this.lblArticleDescription_MouseMove );
            // 
            // lblArticleName
            // 
            this.lblArticleName.Visible = false;
            this.lblArticleName.MouseMove += new System.Windows.Forms.MouseEventHandler( this.lblArticleDescription_MouseMove );
            // 
            // txtNote
            // 
            this.txtNote.MouseMove += new System.Windows.Forms.MouseEventHandler( this.txtNote_MouseMove );
            // 
            // txtFreeformEntry
            // 
            this.txtFreeformEntry.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.txtFreeformEntry.Location = new System.Drawing.Point( 129, 2 );
            this.txtFreeformEntry.Name = "txtFreeformEntry";
            this.txtFreeformEntry.Size = new System.Drawing.Size( 196, 20 );
            this.txtFreeformEntry.TabIndex = 9;
            this.txtFreeformEntry.Visible = false;
            this.txtFreeformEntry.MouseLeave += new System.EventHandler( this.txtFreeformEntry_MouseLeave );
            this.txtFreeformEntry.Click += new System.EventHandler( this.txtFreeformEntry_Click );
            this.txtFreeformEntry.TextChanged += new System.EventHandler( this.txtFreeformEntry_TextChanged );
            this.txtFreeformEntry.KeyDown += new System.Windows.Forms.KeyEventHandler( this.txtFreeformEntry_KeyDown );
            // 
            // lblTextBoxAvailableIndicator
            // 
            this.lblTextBoxAvailableIndicator.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.lblTextBoxAvailableIndicator.AutoSize = true;
            this.lblTextBoxAvailableIndicator.Font = new System.Drawing.Font( "Marlett", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 2 ) ) );
            this.lblTextBoxAvailableIndicator.Location = new System.Drawing.Point( 292, 7 );
            this.lblTextBoxAvailableIndicator.Name = "lblTextBoxAvailableIndicator";
            this.lblTextBoxAvailableIndicator.Size = new System.Drawing.Size( 15, 9 );
            this.lblTextBoxAvailableIndicator.TabIndex = 10;
            this.lblTextBoxAvailableIndicator.Text = "w";
            // 
            // OrderItemQuantityFreeform
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "OrderItemQuantityFreeform";
            ( (System.ComponentModel.ISupportInitialize)( this.udQuantity ) ).EndInit();
            this.pnlContents.ResumeLayout( false );
            this.pnlContents.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion

        private TextBox txtFreeformEntry;
        private Label lblTextBoxAvailableIndicator;
        #endregion
    }
}
