using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// Panel for Symes (ankle) amputation, built on the shared socket form with its own label
	/// offsets.
	/// </summary>
	public class ESSpecificationSymes : ESSpecificationSocket
	{
		private const string MyTextDB = "EasySelectSpecText.dat";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ESSpecificationSymes()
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
			// Called last so the base form's controls outlive this panel's container during
			// disposal.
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
			this.lblDevice.Location = new System.Drawing.Point(2, 19);
			// 
			// lblKG
			// 
			this.lblKG.Location = new System.Drawing.Point(146, 440);
			this.lblKG.Size = new System.Drawing.Size(62, 24);
			// 
			// ESSpecificationSymes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.Name = "ESSpecificationSymes";
			this.shDevice.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		#region Utility Methods - Internal

		/// <summary>
		/// Unlike the other panels this code is a full word, "Symes", not a two-letter
		/// abbreviation; keep it as is.
		/// </summary>
		protected override string AmputationLevel
		{
			get { return "Symes"; }
		}
		#endregion
	}
}
