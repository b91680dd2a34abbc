using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	public class AdjustmentSelectionHandle : SelectionHandle
	{
		private System.ComponentModel.IContainer components;
		private TrackBar trackBarAdjust;
		private Label labelReset;
		private Button buttonReset;

		private object userData;
		private int defaultValue;
		private int id;


		#region events
		/// <summary>
		/// Event that is raised when the trackbar has captured the mouse
		/// </summary>
		public event MouseEventHandler TrackBarMouseDown;

		/// <summary>
		/// Event that is raised when the trackbar has released the mouse
		/// </summary>
		public event MouseEventHandler TrackBarMouseUp;

		/// <summary>
		/// Event that is raised when the trackbar is dragged
		/// </summary>
		public event EventHandler TrackBarScroll;

		/// <summary>
		/// Event that is raised when the reset button is clicked
		/// </summary>
		public event EventHandler ResetAdjustmentClick;

		/// <summary>
		/// Event that is raised when the value of the trackbar is changed
		/// </summary>
		public event EventHandler ValueChanged;

		#endregion

		[Category("Behavior")]
		[Browsable(true)]
		public string AdjustmentName
		{
			get
			{
				return adjustmentName;
			}
			set
			{
				adjustmentName = value;
			}
		}
		private string adjustmentName = String.Empty;
		
		
		[Category("Behavior")]
		[Browsable(true)]
		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
		
		[Category("Behavior")]
		[Browsable(true)]
		public object UserData
		{
			get
			{
				return userData;
			}
			set
			{
				userData = value;
			}
		}
		
		[Category("Behavior")]
		[Browsable(true)]
		public int Minimum
		{
			get
			{
				return trackBarAdjust.Minimum;
			}
			set
			{
				trackBarAdjust.Minimum = value;
			}
		}
		
		[Category("Behavior")]
		[Browsable(true)]
		public int Maximum
		{
			get
			{
				return trackBarAdjust.Maximum;
			}
			set
			{
				trackBarAdjust.Maximum = value;
			}
		}
		
		[Category("Behavior")]
		[Browsable(true)]
		public int Value
		{
			get
			{
				return trackBarAdjust.Value;
			}
			set
			{
				trackBarAdjust.Value = value;
			}
		}
		
		[Category("Behavior")]
		[Browsable(true)]
		public int DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				defaultValue = value;
			}
		}
		
		[Category("Behavior")]
		[Browsable(true)]
		[DefaultValue(1)]
		public int TickFrequency
		{
			get
			{
				return trackBarAdjust.TickFrequency;
			}
			set
			{
				trackBarAdjust.TickFrequency = value;
			}
		}
		
		[Category("Appearance")]
		[Browsable(true)]
		public string ResetLabelText
		{
			get
			{
				return labelReset.Text;
			}
			set
			{
				labelReset.Text = value;
			}
		}
		
		[Category("Appearance")]
		[Browsable(true)]
		public string ResetButtonText
		{
			get
			{
				return buttonReset.Text;
			}
			set
			{
				buttonReset.Text = value;
			}
		}
		
		#region Ctor
		public AdjustmentSelectionHandle()
		{
			InitializeComponent();

		}
		#endregion
		
		#region Initialize Windows Form Code
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			trackBarAdjust = new System.Windows.Forms.TrackBar();
			labelReset = new System.Windows.Forms.Label();
			buttonReset = new System.Windows.Forms.Button();
			pnlControlContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarAdjust)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlControlContainer
			// 
			pnlControlContainer.Name = "pnlControlContainer";
			pnlControlContainer.Cursor = Cursors.Default;
			pnlControlContainer.Location = new System.Drawing.Point(8, 36);
			pnlControlContainer.Size = new System.Drawing.Size(152, 122);
			// 
			// trackBarAdjust
			// 
			trackBarAdjust.Name = "trackBarAdjust";
			trackBarAdjust.AutoSize = false;
			trackBarAdjust.Location = new System.Drawing.Point(8, 20);
			trackBarAdjust.Size = new System.Drawing.Size(134, 20);
			trackBarAdjust.TabIndex = 0;
			trackBarAdjust.MouseUp+=new MouseEventHandler(trackBarAdjust_MouseUp);
			trackBarAdjust.MouseDown+=new MouseEventHandler(trackBarAdjust_MouseDown);
			trackBarAdjust.Scroll+=new EventHandler(trackBarAdjust_Scroll);
			trackBarAdjust.ValueChanged+=new EventHandler(trackBarAdjust_ValueChanged);

			// 
			// labelReset
			// 
			labelReset.Name = "labelReset";
			labelReset.Text = "Reset Value";
			labelReset.Location = new System.Drawing.Point(10, 70);
			labelReset.Size = new System.Drawing.Size(120, 30);
			labelReset.TabIndex = 1;


			// 
			// buttonReset
			// 
			buttonReset.Name = "buttonReset";
			buttonReset.Text = "Reset";
			buttonReset.Location = new System.Drawing.Point(88, 64);
			buttonReset.Size = new System.Drawing.Size(60, 30);
			buttonReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			buttonReset.TabIndex = 2;
			buttonReset.Click+=new EventHandler(buttonReset_Click);

			// 
			// control container
			// 
			pnlControlContainer.Controls.Add(this.trackBarAdjust);
			pnlControlContainer.Controls.Add(this.buttonReset);
			pnlControlContainer.Controls.Add(this.labelReset);

			// 
			// AdjustmentSelectionHandle
			//
			this.Name = "AdjustmentSelectionHandle";
			this.HeaderHeight = 36;
			this.BorderColor = Color.Empty;
			this.ForeColor = Color.Black;
			this.Size = new System.Drawing.Size(168, 132);
			
			pnlControlContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackBarAdjust)).EndInit();
			this.ResumeLayout(false);
		}
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		
		#region event handlers

		/// <summary>
		/// Event handler for the mouse down event for the track bar.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void trackBarAdjust_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (TrackBarMouseDown != null) TrackBarMouseDown(this, e);
		}

		/// <summary>
		/// Event handler for the mouse up event for the track bar.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void trackBarAdjust_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (TrackBarMouseUp != null) TrackBarMouseUp(this, e);
		}
		
		private void trackBarAdjust_Scroll(object sender, System.EventArgs e)
		{
			if (TrackBarScroll != null) TrackBarScroll(this, e);
		}

		private void trackBarAdjust_ValueChanged(object sender, EventArgs e)
		{
			if (ValueChanged != null) ValueChanged(this, e);
		}

		private void buttonReset_Click(object sender, EventArgs e)
		{
			if (ResetAdjustmentClick != null) ResetAdjustmentClick(this, e);
		}
		
		#endregion
	}
}
