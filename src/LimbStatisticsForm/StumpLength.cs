/*
 * A single input row that edits one length in millimetres with a spinner. Every change of the
 * spinner's value is reported through LengthChanged as a double, whether the change comes from the
 * user, the Length setter or LengthMaximum clamping.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using MELTAZA.CI;

namespace LimbStatisticsForm
{
	public class StumpLength : System.Windows.Forms.UserControl
	{
		public event OnStumpLengthChanged LengthChanged; 
		private System.Windows.Forms.NumericUpDown nudLength;
		private System.Windows.Forms.Label labelLength;
		private System.Windows.Forms.Label labelMM;
		private DrawLine drawLine1;

		private System.ComponentModel.Container components = null;

		public StumpLength()
		{
			InitializeComponent();

			// set control background transparent
			this.SetStyle(ControlStyles.SupportsTransparentBackColor,true);
			this.BackColor = Color.Transparent;

			// set fonts for controls
			nudLength.Font = OBFont.Standard;
			labelLength.Font = OBFont.Standard;
			labelMM.Font = OBFont.Standard;

			OBLayout.ActivateXPStyle(this);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Forwards the spinner's value only when a handler is attached; with no subscriber nothing
		/// is raised.
		/// </summary>
		private void nudLength_ValueChanged(object sender, System.EventArgs e)
		{
			if (LengthChanged != null)
			{
				NumericUpDown control = (NumericUpDown) sender;
				LengthChanged(this, (double) control.Value);
			}
		}

		#region properties

		// get/set residual length
		public double Length
		{
			get { return (double) nudLength.Value; }
			// The spinner throws if the value lies outside its Minimum and Maximum (1000 as set in
			// InitializeComponent).
			set { nudLength.Value = (decimal) value; }
		}

		// set label text
		public string LabelText
		{
			set { labelLength.Text = value; }
		}

		// set residual length maximum 
		public double LengthMaximum
		{
			set 
			{ 
				// The current value is clamped before the limit is lowered. For example, 800 with
				// a new maximum of 500 becomes 500 and raises LengthChanged.
				decimal max = (decimal) value;
				if (nudLength.Value > max)
					nudLength.Value = max;
				
				nudLength.Maximum = max;
			}
		}

		#endregion
		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.drawLine1 = new LimbStatisticsForm.DrawLine();
			this.nudLength = new System.Windows.Forms.NumericUpDown();
			this.labelLength = new System.Windows.Forms.Label();
			this.labelMM = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.nudLength)).BeginInit();
			this.SuspendLayout();
			// 
			// drawLine1
			// 
			this.drawLine1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.drawLine1.BackColor = System.Drawing.Color.Transparent;
			this.drawLine1.Location = new System.Drawing.Point(0, 10);
			this.drawLine1.Name = "drawLine1";
			this.drawLine1.Size = new System.Drawing.Size(61, 5);
			this.drawLine1.TabIndex = 0;
			// 
			// nudLength
			// 
			this.nudLength.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.nudLength.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.nudLength.Location = new System.Drawing.Point(114, 4);
			this.nudLength.Maximum = new System.Decimal(new int[] {
																	  1000,
																	  0,
																	  0,
																	  0});
			this.nudLength.Name = "nudLength";
			this.nudLength.Size = new System.Drawing.Size(52, 20);
			this.nudLength.TabIndex = 1;
			this.nudLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudLength.ValueChanged += new System.EventHandler(this.nudLength_ValueChanged);
			// 
			// labelLength
			// 
			this.labelLength.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.labelLength.Location = new System.Drawing.Point(47, 7);
			this.labelLength.Name = "labelLength";
			this.labelLength.Size = new System.Drawing.Size(58, 14);
			this.labelLength.TabIndex = 2;
			this.labelLength.Text = "Länge:";
			this.labelLength.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelMM
			// 
			this.labelMM.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.labelMM.Location = new System.Drawing.Point(169, 7);
			this.labelMM.Name = "labelMM";
			this.labelMM.Size = new System.Drawing.Size(49, 16);
			this.labelMM.TabIndex = 3;
			this.labelMM.Text = "mm";
			this.labelMM.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// StumpLength
			// 
			this.Controls.Add(this.labelMM);
			this.Controls.Add(this.labelLength);
			this.Controls.Add(this.nudLength);
			this.Controls.Add(this.drawLine1);
			this.Name = "StumpLength";
			this.Size = new System.Drawing.Size(203, 30);
			((System.ComponentModel.ISupportInitialize)(this.nudLength)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
