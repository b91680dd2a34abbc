using System.ComponentModel;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	public partial class MobisIndicatorSmall
	{ 
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.PictureBox picMobisCentreMob;
		private System.Windows.Forms.PictureBox picMob1;
		private System.Windows.Forms.PictureBox picMob1Filled;
		private System.Windows.Forms.PictureBox picMob2;
		private System.Windows.Forms.PictureBox picMob2Filled;
		private System.Windows.Forms.PictureBox picMob3;
		private System.Windows.Forms.PictureBox picMob4;
		private System.Windows.Forms.PictureBox picMob3Filled;
		private System.Windows.Forms.PictureBox picMob4Filled;
		private System.Windows.Forms.PictureBox picWeight1;
		private System.Windows.Forms.PictureBox picWeight3;
		private System.Windows.Forms.PictureBox picWeight2;
		private System.Windows.Forms.PictureBox picWeight4;
		private System.Windows.Forms.PictureBox picWeight1Filled;
		private System.Windows.Forms.PictureBox picWeight3Filled;
		private System.Windows.Forms.PictureBox picWeight2Filled;
		private System.Windows.Forms.PictureBox picWeight4Filled;
		private System.Windows.Forms.PictureBox picMobisCentreWeight;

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
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MobisIndicatorSmall));
			this.picWeight4Filled = new System.Windows.Forms.PictureBox();
			this.picMob4Filled = new System.Windows.Forms.PictureBox();
			this.picWeight2Filled = new System.Windows.Forms.PictureBox();
			this.picMob2Filled = new System.Windows.Forms.PictureBox();
			this.picWeight3Filled = new System.Windows.Forms.PictureBox();
			this.picMob3Filled = new System.Windows.Forms.PictureBox();
			this.picWeight1Filled = new System.Windows.Forms.PictureBox();
			this.picMob1Filled = new System.Windows.Forms.PictureBox();
			this.picWeight4 = new System.Windows.Forms.PictureBox();
			this.picMob4 = new System.Windows.Forms.PictureBox();
			this.picWeight2 = new System.Windows.Forms.PictureBox();
			this.picMob2 = new System.Windows.Forms.PictureBox();
			this.picWeight3 = new System.Windows.Forms.PictureBox();
			this.picMob3 = new System.Windows.Forms.PictureBox();
			this.picWeight1 = new System.Windows.Forms.PictureBox();
			this.picMob1 = new System.Windows.Forms.PictureBox();
			this.picMobisCentreWeight = new System.Windows.Forms.PictureBox();
			this.picMobisCentreMob = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.picWeight4Filled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob4Filled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight2Filled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob2Filled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight3Filled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob3Filled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight1Filled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob1Filled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMobisCentreWeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picMobisCentreMob)).BeginInit();
			this.SuspendLayout();
			// 
			// picWeight4Filled
			// 
			this.picWeight4Filled.Image = ((System.Drawing.Image)(resources.GetObject("picWeight4Filled.Image")));
			this.picWeight4Filled.Location = new System.Drawing.Point(70, 21);
			this.picWeight4Filled.Name = "picWeight4Filled";
			this.picWeight4Filled.Size = new System.Drawing.Size(19, 22);
			this.picWeight4Filled.TabIndex = 0;
			this.picWeight4Filled.TabStop = false;
			this.picWeight4Filled.Visible = false;
			// 
			// picMob4Filled
			// 
			this.picMob4Filled.Image = ((System.Drawing.Image)(resources.GetObject("picMob4Filled.Image")));
			this.picMob4Filled.Location = new System.Drawing.Point(70, 59);
			this.picMob4Filled.Name = "picMob4Filled";
			this.picMob4Filled.Size = new System.Drawing.Size(19, 22);
			this.picMob4Filled.TabIndex = 0;
			this.picMob4Filled.TabStop = false;
			this.picMob4Filled.Visible = false;
			// 
			// picWeight2Filled
			// 
			this.picWeight2Filled.Image = ((System.Drawing.Image)(resources.GetObject("picWeight2Filled.Image")));
			this.picWeight2Filled.Location = new System.Drawing.Point(34, 21);
			this.picWeight2Filled.Name = "picWeight2Filled";
			this.picWeight2Filled.Size = new System.Drawing.Size(19, 22);
			this.picWeight2Filled.TabIndex = 0;
			this.picWeight2Filled.TabStop = false;
			this.picWeight2Filled.Visible = false;
			// 
			// picMob2Filled
			// 
			this.picMob2Filled.Image = ((System.Drawing.Image)(resources.GetObject("picMob2Filled.Image")));
			this.picMob2Filled.Location = new System.Drawing.Point(34, 59);
			this.picMob2Filled.Name = "picMob2Filled";
			this.picMob2Filled.Size = new System.Drawing.Size(19, 22);
			this.picMob2Filled.TabIndex = 0;
			this.picMob2Filled.TabStop = false;
			this.picMob2Filled.Visible = false;
			// 
			// picWeight3Filled
			// 
			this.picWeight3Filled.Image = ((System.Drawing.Image)(resources.GetObject("picWeight3Filled.Image")));
			this.picWeight3Filled.Location = new System.Drawing.Point(52, 21);
			this.picWeight3Filled.Name = "picWeight3Filled";
			this.picWeight3Filled.Size = new System.Drawing.Size(19, 22);
			this.picWeight3Filled.TabIndex = 0;
			this.picWeight3Filled.TabStop = false;
			this.picWeight3Filled.Visible = false;
			// 
			// picMob3Filled
			// 
			this.picMob3Filled.Image = ((System.Drawing.Image)(resources.GetObject("picMob3Filled.Image")));
			this.picMob3Filled.Location = new System.Drawing.Point(52, 59);
			this.picMob3Filled.Name = "picMob3Filled";
			this.picMob3Filled.Size = new System.Drawing.Size(19, 22);
			this.picMob3Filled.TabIndex = 0;
			this.picMob3Filled.TabStop = false;
			this.picMob3Filled.Visible = false;
			// 
			// picWeight1Filled
			// 
			this.picWeight1Filled.Image = ((System.Drawing.Image)(resources.GetObject("picWeight1Filled.Image")));
			this.picWeight1Filled.Location = new System.Drawing.Point(18, 21);
			this.picWeight1Filled.Name = "picWeight1Filled";
			this.picWeight1Filled.Size = new System.Drawing.Size(19, 22);
			this.picWeight1Filled.TabIndex = 0;
			this.picWeight1Filled.TabStop = false;
			this.picWeight1Filled.Visible = false;
			// 
			// picMob1Filled
			// 
			this.picMob1Filled.Image = ((System.Drawing.Image)(resources.GetObject("picMob1Filled.Image")));
			this.picMob1Filled.Location = new System.Drawing.Point(18, 59);
			this.picMob1Filled.Name = "picMob1Filled";
			this.picMob1Filled.Size = new System.Drawing.Size(19, 22);
			this.picMob1Filled.TabIndex = 0;
			this.picMob1Filled.TabStop = false;
			this.picMob1Filled.Visible = false;
			// 
			// picWeight4
			// 
			this.picWeight4.Image = ((System.Drawing.Image)(resources.GetObject("picWeight4.Image")));
			this.picWeight4.Location = new System.Drawing.Point(70, 3);
			this.picWeight4.Name = "picWeight4";
			this.picWeight4.Size = new System.Drawing.Size(19, 22);
			this.picWeight4.TabIndex = 0;
			this.picWeight4.TabStop = false;
			this.picWeight4.Visible = false;
			// 
			// picMob4
			// 
			this.picMob4.Image = ((System.Drawing.Image)(resources.GetObject("picMob4.Image")));
			this.picMob4.Location = new System.Drawing.Point(70, 41);
			this.picMob4.Name = "picMob4";
			this.picMob4.Size = new System.Drawing.Size(19, 22);
			this.picMob4.TabIndex = 0;
			this.picMob4.TabStop = false;
			this.picMob4.Visible = false;
			// 
			// picWeight2
			// 
			this.picWeight2.Image = ((System.Drawing.Image)(resources.GetObject("picWeight2.Image")));
			this.picWeight2.Location = new System.Drawing.Point(34, 3);
			this.picWeight2.Name = "picWeight2";
			this.picWeight2.Size = new System.Drawing.Size(19, 22);
			this.picWeight2.TabIndex = 0;
			this.picWeight2.TabStop = false;
			this.picWeight2.Visible = false;
			// 
			// picMob2
			// 
			this.picMob2.Image = ((System.Drawing.Image)(resources.GetObject("picMob2.Image")));
			this.picMob2.Location = new System.Drawing.Point(34, 41);
			this.picMob2.Name = "picMob2";
			this.picMob2.Size = new System.Drawing.Size(19, 22);
			this.picMob2.TabIndex = 0;
			this.picMob2.TabStop = false;
			this.picMob2.Visible = false;
			// 
			// picWeight3
			// 
			this.picWeight3.Image = ((System.Drawing.Image)(resources.GetObject("picWeight3.Image")));
			this.picWeight3.Location = new System.Drawing.Point(52, 3);
			this.picWeight3.Name = "picWeight3";
			this.picWeight3.Size = new System.Drawing.Size(19, 22);
			this.picWeight3.TabIndex = 0;
			this.picWeight3.TabStop = false;
			this.picWeight3.Visible = false;
			// 
			// picMob3
			// 
			this.picMob3.Image = ((System.Drawing.Image)(resources.GetObject("picMob3.Image")));
			this.picMob3.Location = new System.Drawing.Point(52, 41);
			this.picMob3.Name = "picMob3";
			this.picMob3.Size = new System.Drawing.Size(19, 22);
			this.picMob3.TabIndex = 0;
			this.picMob3.TabStop = false;
			this.picMob3.Visible = false;
			// 
			// picWeight1
			// 
			this.picWeight1.Image = ((System.Drawing.Image)(resources.GetObject("picWeight1.Image")));
			this.picWeight1.Location = new System.Drawing.Point(18, 3);
			this.picWeight1.Name = "picWeight1";
			this.picWeight1.Size = new System.Drawing.Size(19, 22);
			this.picWeight1.TabIndex = 0;
			this.picWeight1.TabStop = false;
			this.picWeight1.Visible = false;
			// 
			// picMob1
			// 
			this.picMob1.Image = ((System.Drawing.Image)(resources.GetObject("picMob1.Image")));
			this.picMob1.Location = new System.Drawing.Point(18, 41);
			this.picMob1.Name = "picMob1";
			this.picMob1.Size = new System.Drawing.Size(19, 22);
			this.picMob1.TabIndex = 0;
			this.picMob1.TabStop = false;
			this.picMob1.Visible = false;
			// 
			// picMobisCentreWeight
			// 
			this.picMobisCentreWeight.Image = ((System.Drawing.Image)(resources.GetObject("picMobisCentreWeight.Image")));
			this.picMobisCentreWeight.Location = new System.Drawing.Point(0, 16);
			this.picMobisCentreWeight.Name = "picMobisCentreWeight";
			this.picMobisCentreWeight.Size = new System.Drawing.Size(19, 12);
			this.picMobisCentreWeight.TabIndex = 0;
			this.picMobisCentreWeight.TabStop = false;
			this.picMobisCentreWeight.Visible = false;
			// 
			// picMobisCentreMob
			// 
			this.picMobisCentreMob.Image = ((System.Drawing.Image)(resources.GetObject("picMobisCentreMob.Image")));
			this.picMobisCentreMob.Location = new System.Drawing.Point(0, 3);
			this.picMobisCentreMob.Name = "picMobisCentreMob";
			this.picMobisCentreMob.Size = new System.Drawing.Size(19, 12);
			this.picMobisCentreMob.TabIndex = 0;
			this.picMobisCentreMob.TabStop = false;
			this.picMobisCentreMob.Visible = false;
			// 
			// MobisIndicatorSmall
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.picWeight4Filled);
			this.Controls.Add(this.picMob4Filled);
			this.Controls.Add(this.picWeight2Filled);
			this.Controls.Add(this.picMob2Filled);
			this.Controls.Add(this.picWeight3Filled);
			this.Controls.Add(this.picMob3Filled);
			this.Controls.Add(this.picWeight1Filled);
			this.Controls.Add(this.picMob1Filled);
			this.Controls.Add(this.picWeight4);
			this.Controls.Add(this.picMob4);
			this.Controls.Add(this.picWeight2);
			this.Controls.Add(this.picMob2);
			this.Controls.Add(this.picWeight3);
			this.Controls.Add(this.picMob3);
			this.Controls.Add(this.picWeight1);
			this.Controls.Add(this.picMob1);
			this.Controls.Add(this.picMobisCentreWeight);
			this.Controls.Add(this.picMobisCentreMob);
			this.Name = "MobisIndicatorSmall";
			this.Size = new System.Drawing.Size(89, 85);
			((System.ComponentModel.ISupportInitialize)(this.picWeight4Filled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob4Filled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight2Filled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob2Filled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight3Filled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob3Filled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight1Filled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob1Filled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picWeight1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMob1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMobisCentreWeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picMobisCentreMob)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}

}
