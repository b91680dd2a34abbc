using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Panel for knee disarticulation; differs from the hip panel only in label placement and the
	/// level code.
	/// </summary>
	public class ESSpecificationKD : ESSpecificationSocket
	{
		private const string MyTextDB = "EasySelectSpecText.dat";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ESSpecificationKD()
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
			// Always reached, even when not disposing, so base cleanup is never skipped.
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
			this.lblDevice.Location = new System.Drawing.Point(2, 18);
			// 
			// lblKG
			// 
			this.lblKG.Location = new System.Drawing.Point(145, 440);
			this.lblKG.Size = new System.Drawing.Size(67, 24);
			// 
			// ESSpecificationKD
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.Name = "ESSpecificationKD";
			this.shDevice.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Returned as "KD"; changing the text changes which level the shared socket form treats
		/// this panel as.
		/// </summary>
		protected override string AmputationLevel
		{
			get { return "KD"; }
		}
	}

}
