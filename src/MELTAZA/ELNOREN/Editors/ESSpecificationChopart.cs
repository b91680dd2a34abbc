/*
 * Provides the socket editor for the Chopart amputation level. It inherits all of the selection,
 * validation and saving behaviour from ESSpecificationSocket. It only moves lblDevice and lblKG,
 * and it reports "Chopart" through AmputationLevel.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using MELTAZA.ELNOREN.Tools;
using MELTAZA.ELNOREN.Forms;


namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// ExportScanToFile EX specifications for Chopart Amputation devices
	/// </summary>
	public class ESSpecificationChopart : ESSpecificationSocket
	{

		#region   Module Wide OBBase Attributes ...................................
		private System.ComponentModel.Container components = null;	
		private const string MyTextDB = "EasySelectSpecText.dat";
		#endregion ............................

        #region   OBBase System Methods .........................................
		/// <summary>
		/// Summary description for ESSpecChopart
		/// </summary>

		public ESSpecificationChopart()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit Dispose, never from a finalizer
			// pass; the base cleanup always runs afterwards.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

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
			// ESSpecificationChopart
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);

			this.Name = "ESSpecificationChopart";
			this.shDevice.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udPatientMobility)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion ............................

		protected override string AmputationLevel
		{
			get
			{
				// This is a fixed string, so every instance of this editor gives the same level.
				return "Chopart";
			}
		}
	} 
  }
