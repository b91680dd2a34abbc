/*
 * Shows stump measurements as three columns of small white-on-grey labels (AP, ML, circumference)
 * over a stretched background image, one label per row. Rows are spread evenly between y = 43 and
 * y = 175. Callers pass a table through StumpMeasurements and a row count through NoOfRows.
 * DisplayMeasurements then discards the old labels and builds new ones from the table.
 * ShowStatistic overwrites the texts of one row afterwards, and LineStartPoint/LineEndPoint return
 * anchor points on that row's AP label. The table must be set before rows are displayed, because
 * DisplayMeasurements reads it without a null check.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// A control for displaying AP, ML and circumference measurements.
	/// </summary>
	public class Measurements : System.Windows.Forms.UserControl
	{
		const double lineDist = 50;
		/// <summary>
		/// Tag placed on every generated measurement label to set it apart from the designer
		/// labels.
		/// </summary>
		const string labelTag="MeasurementLabelTag";

		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelAP;
		private System.Windows.Forms.Label labelML;
		private System.Windows.Forms.PictureBox pictureBox2;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// arrays of labels that will hold the data
		private System.Collections.ArrayList APLabels;
		/// <summary>
		/// The three lists are parallel: index i in each holds the label for row i, which
		/// ShowStatistic and the line-point methods rely on.
		/// </summary>
		private System.Collections.ArrayList MLLabels;
		private System.Collections.ArrayList CircLabels;

		// number of rows to display
		private int noOfRows;

		// stump measurements
		private int[,] stumpMeasurements;

		public Measurements()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.SetStyle(ControlStyles.SupportsTransparentBackColor,true);
			BackColor = Color.Transparent;

			// Runs after InitializeComponent so the designer labels already exist. Only controls
			// whose exact type is Label are recoloured.
			SetLabelBackGroundColour();

			APLabels = new ArrayList();
			MLLabels = new ArrayList();
			CircLabels = new ArrayList();
	
			noOfRows = 0;

			// set font for the A-P and M-L labels
			labelAP.Font = OBFont.Standard;
			labelML.Font = OBFont.Standard;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Measurements));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelAP = new System.Windows.Forms.Label();
			this.labelML = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(104, 206);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// labelAP
			// 
			this.labelAP.Location = new System.Drawing.Point(3, 12);
			this.labelAP.Name = "labelAP";
			this.labelAP.Size = new System.Drawing.Size(26, 16);
			this.labelAP.TabIndex = 1;
			this.labelAP.Text = "AP";
			this.labelAP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelML
			// 
			this.labelML.Location = new System.Drawing.Point(39, 11);
			this.labelML.Name = "labelML";
			this.labelML.Size = new System.Drawing.Size(26, 16);
			this.labelML.TabIndex = 2;
			this.labelML.Text = "ML";
			this.labelML.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBox2
			// 
			this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox2.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(76, 14);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(26, 13);
			this.pictureBox2.TabIndex = 3;
			this.pictureBox2.TabStop = false;
			// 
			// Measurements
			// 
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.labelML);
			this.Controls.Add(this.labelAP);
			this.Controls.Add(this.pictureBox1);
			this.Name = "Measurements";
			this.Size = new System.Drawing.Size(104, 206);
			this.ResumeLayout(false);
		}
		#endregion

		// display rows
		private void ShowRows()
		{
			// Hides the labels currently held, then builds a fresh column of labels for each
			// category.
			ShowAllRows(false);

			if (noOfRows > 0)
			{
				AddAPMeasurementLabels(noOfRows);
				AddMLMeasurementLabels(noOfRows);
				AddCircMeasurementLabels(noOfRows);
			}
		}

		// show or hide all rows
		private void ShowAllRows(bool visibility)
		{
			foreach (Label label in APLabels) label.Visible = visibility;
			foreach (Label label in MLLabels) label.Visible = visibility;
			foreach (Label label in CircLabels) label.Visible = visibility;
		}

		// set the background colour of labels on this control
		// to be the same as the background colour as our control
		private void SetLabelBackGroundColour()
		{
			Label lbl;
			foreach (var obj in this.Controls)
			{
				if (obj.GetType().Equals(typeof(Label)))
				{
					lbl = (Label)obj;
					lbl.BackColor = OBColor.SilverGray75;
				}
			}

			pictureBox2.BackColor = OBColor.SilverGray75;
		}

		// add labels for A-P measurements
		private void AddAPMeasurementLabels(int noLabels)
		{
			Point ptBeg = new Point(3,43); 
			Point ptEnd = new Point(3,175); 
			AddLabel(ptBeg, ptEnd, noLabels, APLabels);
		}

		// add labels for M-L measurements
		private void AddMLMeasurementLabels(int noLabels)
		{
			Point ptBeg = new Point(40,43); 
			Point ptEnd = new Point(40,175); 
			AddLabel(ptBeg, ptEnd, noLabels, MLLabels);
		}

		// add labels for circumference measurements
		private void AddCircMeasurementLabels(int noLabels)
		{
			Point ptBeg = new Point(76,43); 
			Point ptEnd = new Point(76,175); 
			AddLabel(ptBeg, ptEnd, noLabels, CircLabels);
		}

		// add a set of labels belonging to the same category i.e A-P, M-L or Circumference
		private void AddLabel(Point ptFirst, Point ptLast, int noLabels, ArrayList labelList)
		{
			int midLabelPoint = 0;
			Size size = new Size(25,13);

			labelList.Clear();
		
			int spacing = 0;
			if (noLabels > 1)
				spacing = (((int) ptLast.Y - (int) ptFirst.Y)/(noLabels-1)) - size.Height;

			for (int j = 0; j < noLabels; j++)
			{
				midLabelPoint = ptFirst.Y + (j * size.Height) + (j * spacing);

				Label lbl = new Label();
				lbl.Tag = labelTag;
				lbl.Location = new Point(ptFirst.X,midLabelPoint); 
				lbl.Size = size;
				lbl.Visible = true;
				lbl.BackColor = OBColor.SilverGray75;
				lbl.ForeColor = OBColor.White;

				lbl.BorderStyle = BorderStyle.None;
				lbl.TextAlign = ContentAlignment.MiddleRight;
								
				Controls.Add(lbl);
				lbl.BringToFront();

				labelList.Add(lbl);
			}
		}

		// display measurements according to the number of rows needed
		public void DisplayMeasurements()
		{
			// remove the old measurements
			foreach (Control ctrl in APLabels) Controls.Remove(ctrl);
			foreach (Control ctrl in MLLabels) Controls.Remove(ctrl);
			foreach (Control ctrl in CircLabels) Controls.Remove(ctrl);

			APLabels.Clear();
			MLLabels.Clear();
			CircLabels.Clear();

			int minLevel = 43;
			int largestLevel = 175;
			int[] xCoords = new int[] {3, 40, 76};
			int midLabelPoint = 0;

			Size size = new Size(25,13);

			int spacing;
			if (noOfRows > 1)
				spacing = (((int) largestLevel - (int) minLevel)/(noOfRows-1)) - size.Height;
			else
				spacing = 0;
			
			for (int k=0; k <= xCoords.GetUpperBound(0); k++)
			{
				// Rows are limited by both noOfRows and the table's row count. For example,
				// NoOfRows 8 with a 5-row table shows 5 labels, spaced for 8, so they fill only
				// the upper part (43 to 115).
				for (int i = 0; i <= Math.Min(noOfRows - 1, stumpMeasurements.GetUpperBound(0)); i++)
				{
					midLabelPoint = minLevel + (i * size.Height) + (i * spacing);

					Label lbl = new Label();
					lbl.Tag = labelTag;
					lbl.Location = new Point(xCoords[k],midLabelPoint); 
					lbl.Size = size;
					lbl.Visible = true;
					lbl.BackColor = OBColor.SilverGray75;
					lbl.ForeColor = OBColor.White;
					lbl.BorderStyle = BorderStyle.None;
					lbl.TextAlign = ContentAlignment.MiddleRight;
					// Column k + 1 is read, so table columns 1, 2 and 3 feed AP, ML and
					// circumference; column 0 is not displayed.
					lbl.Text = stumpMeasurements[i,k + 1].ToString();
					Controls.Add(lbl);
					lbl.BringToFront();

					// Filing each label by column keeps the list index equal to the row index.
					switch (k)
					{
						case 0:
							APLabels.Add(lbl);
							break;
						case 1:
							MLLabels.Add(lbl);
							break;
						case 2:
							CircLabels.Add(lbl);
							break;
					}
				}
			}
		}

		// display information for a particular segment of stump
		public void ShowStatistic(string ap, string ml, string circ, int level)
		{
			bool badLevel = false;
			// The level must be a valid index in all three lists. Otherwise a message box is shown
			// and no text changes.
			if (level < 0 || level >= APLabels.Count)
				badLevel = true;
			else if (level < 0 || level >= MLLabels.Count)
				badLevel = true;
			else if (level < 0 || level >= CircLabels.Count)
				badLevel = true;

			if (badLevel)
			{
				MessageBox.Show("Unable to display information for level = " + level.ToString());
				return;
			}

			Label label = (Label) APLabels[level];
			label.Text = ap;

			label = (Label) MLLabels[level];
			label.Text = ml;

			label = (Label) CircLabels[level];
			label.Text = circ;
		}

		/// <summary>
		/// Returns the left-edge midpoint of the row's AP label, e.g. (3, 49) for a label at (3,
		/// 43) with height 13. It returns (0, 0) when there are no labels or the row is past the
		/// end.
		/// </summary>
		public Point LineEndPoint(int row)
		{
			Point pt = new Point(0,0);
			if (APLabels != null && APLabels.Count > 0 && row < APLabels.Count)
			{
				Label label = (Label) APLabels[row];
				Point curLoc = label.Location;
				
				pt.X = curLoc.X;
				pt.Y = label.Location.Y + (label.Size.Height/2);
			}

			return pt;
		}

		/// <summary>
		/// Computes the same point as LineEndPoint.
		/// </summary>
		public Point LineStartPoint(int row)
		{
			Point pt = new Point(0,0);
			if (APLabels != null && APLabels.Count > 0 && row < APLabels.Count)
			{
				Label label = (Label) APLabels[row];
				Point curLoc = label.Location;
				
				pt.X = curLoc.X;
				pt.Y = label.Location.Y + (label.Size.Height/2);
			}

			return pt;
		}

		#region properties

		public int NoOfRows
		{
			get { return noOfRows; }
			set 
			{ 
				// Setting the same count again does nothing. Without measurements the new count is
				// only stored and is used by the next DisplayMeasurements.
				if (value != noOfRows)
				{
					noOfRows = value;

					if (stumpMeasurements != null)
						DisplayMeasurements();
				}
			}
		}
		
		// stump measurements to be displayed in the control
		public int[,] StumpMeasurements
		{
			set	
			{ 
				// Accepts only tables whose second dimension has four columns (upper bound 3). A
				// rejected table leaves the previous one in place. Accepting a table does not
				// redraw; the labels change only on the next DisplayMeasurements call or a change
				// of NoOfRows.
				if (value.Rank == 2 && value.GetUpperBound(1) == 3)
				{
					stumpMeasurements = value;
				}
				else
				{
					MessageBox.Show("Invalid data supplied to Measurements control");
					return;					
				}
			}
		}

		public string TextLabelAP
		{
			// An empty string is ignored, so the header keeps its previous text.
			set	{ if (value.Length > 0) labelAP.Text = value; }
		}

		public string TextLabelML
		{
			set	{ if (value.Length > 0) labelML.Text = value; }
		}

		#endregion
	}
}
