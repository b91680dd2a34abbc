/*
 * A user control with two captioned numeric boxes, foot size above heel height; hosts read and set
 * the boxes through FootSize and HeelHeight, and the captions through the label properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// The foot's measurements: the foot size (cm) and the effective heel height, each a numeric
	/// box with its caption.
	/// </summary>
	public class FootMeasure : UserControl
	{
		#region Fields
		private Label lblFootSize;
		private Label lblHeelHeight;
		private NumericTextBoxShaped txtFootSize;
		private NumericTextBoxShaped txtHeelHeight;
		#endregion

		public FootMeasure()
		{
			// Creates and places the labels and boxes; every property reads them, so this must run
			// first.
			InitializeComponent();
		}

		#region Properties
		/// <summary>The foot size box.</summary>
		public NumericTextBoxShaped FootSize
		{
			get { return txtFootSize; }
		}

		/// <summary>The heel height box.</summary>
		public NumericTextBoxShaped HeelHeight
		{
			get { return txtHeelHeight; }
		}

		/// <summary>The caption of the foot size box.</summary>
		public string LabelFootSize
		{
			get { return lblFootSize.Text; }
			set { lblFootSize.Text = value; }
		}

		/// <summary>The caption of the heel height box.</summary>
		public string LabelHeelHeigth
		{
			get { return lblHeelHeight.Text; }
			set { lblHeelHeight.Text = value; }
		}
		#endregion

		#region Layout
		/// <summary>
		/// Captions are right-aligned beside boxes at x 189, in rows at y 8 and 40. Neither box
		/// allows zero, and the foot size box takes at most two characters while the heel height
		/// box takes three.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblFootSize = new Label();
			this.lblHeelHeight = new Label();
			this.txtFootSize = new NumericTextBoxShaped();
			this.txtHeelHeight = new NumericTextBoxShaped();
			this.SuspendLayout();
			// 
			// lblFootSize
			// 
			this.lblFootSize.BackColor = Color.Transparent;
			this.lblFootSize.Location = new Point(3, 8);
			this.lblFootSize.Name = "lblFootSize";
			this.lblFootSize.Size = new Size(180, 22);
			this.lblFootSize.TextAlign = ContentAlignment.MiddleRight;
			// 
			// txtFootSize
			// 
			this.txtFootSize.AllowZeroValue = false;
			this.txtFootSize.MaxLength = 2;
			this.txtFootSize.Location = new Point(189, 8);
			this.txtFootSize.Name = "txtFootSize";
			this.txtFootSize.Shape = OBControlShape.Square;
			this.txtFootSize.Size = new Size(35, 23);
			this.txtFootSize.TabIndex = 0;
			// 
			// lblHeelHeight
			// 
			this.lblHeelHeight.BackColor = Color.Transparent;
			this.lblHeelHeight.Location = new Point(3, 40);
			this.lblHeelHeight.Name = "lblHeelHeight";
			this.lblHeelHeight.Size = new Size(180, 22);
			this.lblHeelHeight.TextAlign = ContentAlignment.MiddleRight;
			// 
			// txtHeelHeight
			// 
			this.txtHeelHeight.AllowZeroValue = false;
			this.txtHeelHeight.MaxLength = 3;
			this.txtHeelHeight.Location = new Point(189, 40);
			this.txtHeelHeight.Name = "txtHeelHeight";
			this.txtHeelHeight.Shape = OBControlShape.Square;
			this.txtHeelHeight.Size = new Size(35, 23);
			this.txtHeelHeight.TabIndex = 1;
			// 
			// FootMeasure
			// 
			this.Controls.Add(this.lblFootSize);
			this.Controls.Add(this.txtFootSize);
			this.Controls.Add(this.lblHeelHeight);
			this.Controls.Add(this.txtHeelHeight);
			this.Name = "FootMeasure";
			this.Size = new Size(311, 71);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
