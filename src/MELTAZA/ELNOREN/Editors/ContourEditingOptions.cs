/*
 * Shows a dialog where the user picks a contour trigger level on a slider that runs from 40 to 180
 * in steps of 5 and starts at 65. The caller sets ContourTriggerLevel, and optionally
 * DefaultTriggerLevel, then shows the form and reads ContourTriggerLevel back. Only OK copies the
 * slider into that value and sets DialogResult.OK. Cancel, Escape and Set Default never change it.
 * The value label follows the slider through its ValueChanged handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using MELTAZA.ELNOREN;
using MELTAZA.ELNOREN.Data;
using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Editors
{
	public class ContourEditingOptions : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container		  components;
		private System.Windows.Forms.PictureBox		  pictureBoxLessSocket;
		private System.Windows.Forms.PictureBox       pictureBoxMoreSocket;
		private System.Windows.Forms.TrackBar	      trackBarTriggerLevel;
		private System.Windows.Forms.Label	          labelTriggerLevelCaption;
		private System.Windows.Forms.Label			  labelTriggerLevelValue;
		private System.Windows.Forms.Label			  labelMoreSocket;
		private System.Windows.Forms.Label			  labelLessSocket;
		private System.Windows.Forms.Button           buttonSetDefault;
		private System.Windows.Forms.Button           buttonCancel;
		private System.Windows.Forms.Button           buttonOK;

		private MELTAZA.ELNOREN.Data.IOBTranslation		translation;
		/// <summary>
		/// Kept apart from the slider, which can move freely. This field only takes the slider's
		/// position when OK is clicked.
		/// </summary>
		private int						contourTriggerLevel  = 65;
		/// <summary>
		/// Read by Set Default. A value outside 40..180 would make that button's assignment to the
		/// slider throw.
		/// </summary>
		private int						defaultTriggerLevel  = 65;

		public int ContourTriggerLevel
		{
			get
			{
				return this.contourTriggerLevel;
			}
			// The label is written directly because assigning the slider its current value raises
			// no ValueChanged event. The designer also sets the slider to 65 before that handler
			// is attached, so the label reads "Value" until this setter runs. A value outside
			// 40..180 makes the TrackBar throw after the field has already changed.
			set
			{
				this.contourTriggerLevel				= value;
				this.trackBarTriggerLevel.Value			= value;
				this.labelTriggerLevelValue.Text		= value.ToString();
			}
		}

		public int DefaultTriggerLevel
		{
			get
			{
				return this.defaultTriggerLevel;
			}
			set
			{
				this.defaultTriggerLevel = value;
			}
		}

		public ContourEditingOptions(MELTAZA.ELNOREN.Data.IOBTranslation translation)
		{
			this.translation = translation;

			// Must run before InitCI and TranslateUI, which write to the controls it creates.
			// InitCI then replaces the designer's back colour.
			InitializeComponent();

			InitCI();
			TranslateUI();
		}

		/// <summary>
		/// Initialises Corporate Image
		/// </summary>
		private void InitCI()
		{
			this.BackColor					= MELTAZA.CI.OBColor.EditorBackColor;
		}

		/// <summary>
		/// Adjusts the UI controls to current language.
		/// </summary>
		public void TranslateUI()
		{
			this.labelTriggerLevelCaption.Text	= this.GetTranslation(10016) + ":";
			this.buttonOK.Text					= this.GetTranslation(10017);
			this.buttonCancel.Text				= this.GetTranslation(10018);
			this.labelMoreSocket.Text			= this.GetTranslation(10019);
			this.labelLessSocket.Text			= this.GetTranslation(10020);
			this.buttonSetDefault.Text			= this.GetTranslation(10021);
			this.Text							= " " + this.GetTranslation(10022);
		}

		/// <summary>
		/// Without a translation source each caption falls back to its id, so 10017 gives "#10017".
		/// </summary>
		private string GetTranslation(long textID) 
		{
			if(translation != null) 
			{
				return this.translation.GetTranslation(textID);
			} 
			else 
			{
				return "#" + textID;
			}
		}
		
		#region-------------------------------------------Event Handlers-----------------------------------------------
		public void ContourEditingOptions_MouseDown(Object aender, MouseEventArgs e)
		{
		}
		#endregion
		
		#region--------------------------------------Click Event Methods-----------------------------------------------
		/// <summary>
		/// Method to handle OK button click event and process behaviour to be performed on OK button click
		/// </summary>
		/// <param name="sender">Contains a reference to the control that sends the event</param>
		/// <param name="e">contains the event data</param>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Copying only here, not on every slider move, is what lets Cancel and Escape discard
			// changes.
			this.contourTriggerLevel	= this.trackBarTriggerLevel.Value;
			this.DialogResult			= DialogResult.OK;

			this.Close();
		}
		/// <summary>
		/// Method to handle Select Default button click event and process behaviour to be performed on Select Default button click
		/// </summary>
		/// <param name="sender">Contains a reference to the control that sends the event</param>
		/// <param name="e">contains the event data</param>
		private void buttonSetDefault_Click(object sender, EventArgs e)
		{
			// Moves only the slider. The stored level changes only if OK follows.
			this.trackBarTriggerLevel.Value		= this.DefaultTriggerLevel;
		}
		#endregion

		/// <summary>
		/// Method to handle Cancel button click event and process behaviour to be performed on Cancel button click
		/// </summary>
		/// <param name="sender">Contains a reference to the control that sends the event</param>
		/// <param name="e">contains the event data</param>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Method to handle track bar ValueChange event and process behaviour to be performed on track bar slide
		/// </summary>
		/// <param name="sender">Contains a reference to the control that sends the event</param>
		/// <param name="e">contains the event data</param>
		private void trackBarTriggerLevel_ValueChanged(object sender, EventArgs e)
		{
			this.labelTriggerLevelValue.Text		= this.trackBarTriggerLevel.Value.ToString();
		}

		/// <summary>
		/// Method to handle KeyDown event and process behaviour to be performed on KeyDown event
		/// </summary>
		/// <param name="sender">Contains a reference to the control that sends the event</param>
		/// <param name="e">contains the event data</param>
		private void ContourEditingOptions_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is enabled in InitializeComponent, so Escape arrives here even when a
			// child control has focus. KeyData includes modifiers, so Shift+Escape does not match.
			if (e.KeyData == Keys.Escape)
			{
				this.Close();
			}

		}

		#region --------------------------------------Interface Designe Code--------------------------------------------
		/// <summary>
		/// Method to set up the components on the form
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ContourEditingOptions));
			this.trackBarTriggerLevel = new System.Windows.Forms.TrackBar();
			this.labelTriggerLevelCaption = new System.Windows.Forms.Label();
			this.pictureBoxLessSocket = new System.Windows.Forms.PictureBox();
			this.pictureBoxMoreSocket = new System.Windows.Forms.PictureBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonSetDefault = new System.Windows.Forms.Button();
			this.labelMoreSocket = new System.Windows.Forms.Label();
			this.labelLessSocket = new System.Windows.Forms.Label();
			this.labelTriggerLevelValue = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTriggerLevel)).BeginInit();
			this.SuspendLayout();
			// 
			// trackBarTriggerLevel
			// 
			this.trackBarTriggerLevel.Location = new System.Drawing.Point(128, 72);
			this.trackBarTriggerLevel.Maximum = 180;
			this.trackBarTriggerLevel.Minimum = 40;
			this.trackBarTriggerLevel.Name = "trackBarTriggerLevel";
			this.trackBarTriggerLevel.Size = new System.Drawing.Size(224, 45);
			this.trackBarTriggerLevel.SmallChange = 5;
			this.trackBarTriggerLevel.TabIndex = 0;
			this.trackBarTriggerLevel.TickFrequency = 5;
			this.trackBarTriggerLevel.Value = 65;
			this.trackBarTriggerLevel.ValueChanged += new System.EventHandler(this.trackBarTriggerLevel_ValueChanged);
			// 
			// labelTriggerLevelCaption
			// 
			this.labelTriggerLevelCaption.Location = new System.Drawing.Point(120, 32);
			this.labelTriggerLevelCaption.Name = "labelTriggerLevelCaption";
			this.labelTriggerLevelCaption.Size = new System.Drawing.Size(176, 24);
			this.labelTriggerLevelCaption.TabIndex = 1;
			this.labelTriggerLevelCaption.Text = "Trigger Level";
			this.labelTriggerLevelCaption.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// pictureBoxLessSocket
			// 
			this.pictureBoxLessSocket.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxLessSocket.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLessSocket.Image")));
			this.pictureBoxLessSocket.Location = new System.Drawing.Point(352, 48);
			this.pictureBoxLessSocket.Name = "pictureBoxLessSocket";
			this.pictureBoxLessSocket.Size = new System.Drawing.Size(88, 88);
			this.pictureBoxLessSocket.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxLessSocket.TabIndex = 2;
			this.pictureBoxLessSocket.TabStop = false;
			// 
			// pictureBoxMoreSocket
			// 
			this.pictureBoxMoreSocket.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxMoreSocket.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMoreSocket.Image")));
			this.pictureBoxMoreSocket.Location = new System.Drawing.Point(40, 48);
			this.pictureBoxMoreSocket.Name = "pictureBoxMoreSocket";
			this.pictureBoxMoreSocket.Size = new System.Drawing.Size(88, 88);
			this.pictureBoxMoreSocket.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxMoreSocket.TabIndex = 3;
			this.pictureBoxMoreSocket.TabStop = false;
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(352, 224);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(104, 24);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
			this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOK.Location = new System.Drawing.Point(232, 224);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(104, 24);
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonSetDefault
			// 
			this.buttonSetDefault.BackColor = System.Drawing.SystemColors.Control;
			this.buttonSetDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonSetDefault.Location = new System.Drawing.Point(16, 224);
			this.buttonSetDefault.Name = "buttonSetDefault";
			this.buttonSetDefault.Size = new System.Drawing.Size(168, 24);
			this.buttonSetDefault.TabIndex = 6;
			this.buttonSetDefault.Text = "Set Default";
			this.buttonSetDefault.Click += new System.EventHandler(this.buttonSetDefault_Click);
			// 
			// labelMoreSocket
			// 
			this.labelMoreSocket.Location = new System.Drawing.Point(8, 152);
			this.labelMoreSocket.Name = "labelMoreSocket";
			this.labelMoreSocket.Size = new System.Drawing.Size(152, 24);
			this.labelMoreSocket.TabIndex = 7;
			this.labelMoreSocket.Text = "More Socket";
			this.labelMoreSocket.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelLessSocket
			// 
			this.labelLessSocket.Location = new System.Drawing.Point(320, 152);
			this.labelLessSocket.Name = "labelLessSocket";
			this.labelLessSocket.Size = new System.Drawing.Size(144, 24);
			this.labelLessSocket.TabIndex = 8;
			this.labelLessSocket.Text = "Less Socket";
			this.labelLessSocket.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelTriggerLevelValue
			// 
			this.labelTriggerLevelValue.Location = new System.Drawing.Point(304, 32);
			this.labelTriggerLevelValue.Name = "labelTriggerLevelValue";
			this.labelTriggerLevelValue.Size = new System.Drawing.Size(40, 24);
			this.labelTriggerLevelValue.TabIndex = 9;
			this.labelTriggerLevelValue.Text = "Value";
			// 
			// ContourEditingOptions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(212)), ((System.Byte)(232)));
			this.ClientSize = new System.Drawing.Size(472, 260);
			this.Controls.Add(this.labelTriggerLevelValue);
			this.Controls.Add(this.labelLessSocket);
			this.Controls.Add(this.labelMoreSocket);
			this.Controls.Add(this.buttonSetDefault);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.pictureBoxMoreSocket);
			this.Controls.Add(this.pictureBoxLessSocket);
			this.Controls.Add(this.labelTriggerLevelCaption);
			this.Controls.Add(this.trackBarTriggerLevel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ContourEditingOptions";
			this.ShowInTaskbar = false;
			this.KeyPreview = true;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ContourEditingOptions_KeyDown);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = " Contour Options";
			((System.ComponentModel.ISupportInitialize)(this.trackBarTriggerLevel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion 
		
        protected override void Dispose( bool disposing )
        {
			// The components container is disposed only when disposing is true. With disposing
			// false, only the base form cleans up.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
	}
}
