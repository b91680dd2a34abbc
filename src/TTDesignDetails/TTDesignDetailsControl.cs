using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TTDesignDetails
{
	public class TTDesignDetailsControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
        private RichTextBox rtfBox;

		public TTDesignDetailsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Exposes the inner box so the owner can assign its Rtf text directly.
		/// </summary>
		public System.Windows.Forms.RichTextBox RtfBox
		{
			get
			{
				return rtfBox;
			}
		}
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is released only on an explicit Dispose, not from a
			// finalizer.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			this.rtfBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// rtfBox
			// 
			this.rtfBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtfBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtfBox.Location = new System.Drawing.Point(0, 0);
			this.rtfBox.Name = "rtfBox";
			this.rtfBox.Size = new System.Drawing.Size(551, 150);
			this.rtfBox.TabIndex = 0;
			// 
			// TTDesignDetailsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.Controls.Add(this.rtfBox);
			this.Name = "TTDesignDetailsControl";
			this.Size = new System.Drawing.Size(551, 150);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
