using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Panel for hip disarticulation; layout and behaviour come from ESSpecificationSocket, this
	/// class only shifts two labels and names its level.
	/// </summary>
	public class ESSpecificationHD : ESSpecificationSocket
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ESSpecificationHD()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs after the local container so the base socket form disposes its own controls
			// last.
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.shDevice.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).BeginInit();
			this.SuspendLayout();
			// 
			// shDevice
			// 
			this.shDevice.Controls.SetChildIndex(this.interrogatorDeviceStyle, 0);
			// 
			// lblDevice
			// 
			this.lblDevice.Location = new System.Drawing.Point(0, 19);
			// 
			// lblKG
			// 
			this.lblKG.Location = new System.Drawing.Point(145, 440);
			this.lblKG.Size = new System.Drawing.Size(63, 24);
			// 
			// ESSpecificationHD
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.Name = "ESSpecificationHD";
			this.shDevice.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// The base form reads this code to know which level it edits; "HD" must match the key used
		/// elsewhere for hip.
		/// </summary>
		protected override string AmputationLevel
		{
			get { return "HD"; }
		}

	}
}
