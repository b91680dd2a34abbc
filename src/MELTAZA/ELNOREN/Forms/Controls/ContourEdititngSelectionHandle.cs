/*
 * Builds a selection-handle panel for contour editing, with Smooth and UnSmooth picture buttons,
 * instruction labels and an Advanced button. Each label text property reads and writes its label
 * directly, with no backing field. The two active flags switch a picture's image, enabled state
 * and caption colour together. The picture boxes shrink while pressed to look pushed in. Clicks on
 * the pictures and the button are re-raised as this control's own events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Forms.Controls
{
	/// <summary>
	/// Summary description for ContourEdititngSelectionHandle.
	/// </summary>
	public partial class ContourEdititngSelectionHandle : SelectionHandle
	{
		public ContourEdititngSelectionHandle()
		{
			// InitializeComponent must run first, because the setters below use the picture boxes,
			// labels and image list it creates.
			InitializeComponent();

			// Setting both flags to true swaps the designer images for image list entries 0 and 2
			// and makes both captions white.
			ContourSmoothingActive = true;
			ContourUnSmoothingActive = true;
		}

		#region Property Members

		object userData = null;
		[Browsable(true),Category("Behavior")]
		public object UserData
		{
			get { return userData; }
			set { userData = value; }
		}

		/// <summary>
		/// The field starts false, but the constructor sets it to true through the property.
		/// </summary>
		bool contourSmoothingActive = false;
		[Category("Behavior"),Browsable(true)]
		public bool ContourSmoothingActive
		{
			get { return contourSmoothingActive; }
			set 
			{ 
				// The setter runs in full even when the value is unchanged, so every assignment
				// reloads the image and colour.
				contourSmoothingActive = value;
				pictureboxSmooth.Enabled = value;

				if(value)
				{
					// Image list index 0 is the enabled Smooth image and index 1 the disabled one.
					pictureboxSmooth.Image = imagelistContourSmoothing.Images[0];
					labelSmooth.ForeColor = OBColor.White;
				}
				else
				{
					pictureboxSmooth.Image = imagelistContourSmoothing.Images[1];
					labelSmooth.ForeColor = OBColor.SilverGray50;
				}
			}
		}

		bool contourUnSmoothingActive = false;
		[Browsable(true),Category("Behavior")]
		public bool ContourUnSmoothingActive
		{
			get { return contourUnSmoothingActive; }
			set 
			{ 
				contourUnSmoothingActive = value; 
				pictureboxUnSmooth.Enabled = value;

				if(value)
				{
					// The UnSmooth picture uses image list indices 2 (enabled) and 3 (disabled).
					pictureboxUnSmooth.Image = imagelistContourSmoothing.Images[2];
					labelUnSmooth.ForeColor = OBColor.White;
				}
				else
				{
					pictureboxUnSmooth.Image = imagelistContourSmoothing.Images[3];
					labelUnSmooth.ForeColor = OBColor.SilverGray50;
				}
			}
		}

		/// <summary>
		/// The label's text is the only store, so this property always returns whatever the label
		/// currently shows.
		/// </summary>
		[Category("Appearance"),Browsable(true)]
		public string SmoothLabelText
		{
			get { return labelSmooth.Text; }
			set { labelSmooth.Text = value; }
		}

		[Browsable(true),Category("Appearance")]
		public string UnSmoothLabelText
		{
			get { return labelUnSmooth.Text; }
			set { labelUnSmooth.Text = value; }
		}

		[Category("Appearance"),Browsable(true)]
 		public string MovePointLabelText
		{
			get { return labelMovePoint.Text; }
			set { labelMovePoint.Text = value; }
		}

		[Category("Appearance"),Browsable(true)]
		public string MovePointInstructionsLabelText
		{
			get { return labelMovePointInstructions.Text; }
			set { labelMovePointInstructions.Text = value; }
		}

		[Category("Appearance"),Browsable(true)]
		public string DeletePointLabelText
		{
			get { return labelDeletePoint.Text; }
			set { labelDeletePoint.Text = value; }
		}

		[Category("Appearance"),Browsable(true)]
		public string DeletePointInstructionsLabelText
		{
			get { return labelDeletePointInstructions.Text; }
			set { labelDeletePointInstructions.Text = value; }
		}


		[Browsable(true),Category("Appearance")]
		public string RemoveNotchLabelText
		{
			get { return labelRemoveNotch.Text; }
			set { labelRemoveNotch.Text = value; }
		}

		[Browsable(true),Category("Appearance")]
		public string RemoveNotchInstructionsLabelText
		{
			get { return labelRemoveNotchInstructions.Text; }
			set { labelRemoveNotchInstructions.Text = value; }
		}

		[Category("Appearance"),Browsable(true)]
		public string AdvancedButtonText
		{
			get { return buttonAdvanced.Text; }
			set { buttonAdvanced.Text = value; }
		}

		#endregion

		#region Events and Handlers

		public event EventHandler SmoothClick;
		private void pictureboxSmooth_Click(object sender, EventArgs e)
		{
			// The event is raised only when it has subscribers, and the sender is this control
			// rather than the picture box.
			if(SmoothClick!=null)
			{
				SmoothClick(this,e);
			}
		}
		private void pictureboxSmooth_MouseUp(object sender, MouseEventArgs e)
		{
			// This undoes the MouseDown shrink. For example, a 40x40 box at (134,8) becomes 38x38
			// at (135,9) on press and returns to 40x40 at (134,8) here.
			pictureboxSmooth.Left -= 1;
			pictureboxSmooth.Top -= 1;

			pictureboxSmooth.Width += 2;
			pictureboxSmooth.Height += 2;
		}

		private void pictureboxSmooth_MouseDown(object sender, MouseEventArgs e)
		{
			// Moving in 1 pixel and shrinking by 2 keeps the image centred. The box returns to its
			// designer bounds only if each MouseDown is matched by one MouseUp.
			pictureboxSmooth.Left += 1;
			pictureboxSmooth.Top += 1;

			pictureboxSmooth.Width -= 2;
			pictureboxSmooth.Height -= 2;
		}

		public event EventHandler UnSmoothClick;
		private void pictureboxUnSmooth_Click(object sender, EventArgs e)
		{
			if(UnSmoothClick!=null)
			{
				UnSmoothClick(this,e);
			}
		}
		private void pictureboxUnSmooth_MouseUp(object sender, MouseEventArgs e)
		{
			pictureboxUnSmooth.Left -= 1;
			pictureboxUnSmooth.Top -= 1;

			pictureboxUnSmooth.Width += 2;
			pictureboxUnSmooth.Height += 2;
		}

		private void pictureboxUnSmooth_MouseDown(object sender, MouseEventArgs e)
		{
			// Uses the same 1 pixel inset as the Smooth picture, starting here from (38,8).
			pictureboxUnSmooth.Left += 1;
			pictureboxUnSmooth.Top += 1;

			pictureboxUnSmooth.Width -= 2;
			pictureboxUnSmooth.Height -= 2;
		}

		public event EventHandler AdvancedClick;
		private void buttonAdvanced_Click(object sender, EventArgs e)	
		{
			// As with the picture events, subscribers receive this control as the sender.
			if(AdvancedClick!=null)
			{
				AdvancedClick(this,e);
			}
		}

		#endregion

	}
}
