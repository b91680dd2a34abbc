using System;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.CI;

namespace MELTAZA.ELNOREN.Forms
{
	/// <summary>
	/// Shows the progress of a long task in a splash window over its owner. A caller sets it up
	/// (Reset, then ShowSmallSplashScreen and OwnerControl), reports with SetSplashDescription and
	/// SetSplashProgress, which show the window on the first report, and ends it with Reset.
	/// </summary>
	public static class SplashScreenManager
	{
		#region Fields
		private static SplashForm splash;
		private static bool showSmallSplashScreen;
		private static Control ownerControl;
		#endregion

		#region Properties
		/// <summary>Whether the window is the small one (a line of text and a bar) rather than the large one.</summary>
		public static bool ShowSmallSplashScreen
		{
			get { return showSmallSplashScreen; }
			set { showSmallSplashScreen = value; }
		}

		/// <summary>The control the window is centred over; none centres it on the screen.</summary>
		public static Control OwnerControl
		{
			get { return ownerControl; }
			set { ownerControl = value; }
		}
		#endregion

		#region Reporting
		/// <summary>
		/// Closes the window, if shown, and returns to the large window with no owner.
		/// </summary>
		public static void Reset()
		{
			if (splash != null)
			{
				if (!splash.IsDisposed)
					splash.Close();
				splash = null;
			}
			showSmallSplashScreen = false;
			ownerControl = null;
		}

		/// <summary>
		/// Shows what is being done.
		/// </summary>
		public static void SetSplashDescription(string description)
		{
			SplashForm form = EnsureShown();
			form.Description = description ?? String.Empty;
			form.Refresh();
		}

		/// <summary>
		/// Shows how far the task has come: current of total steps.
		/// </summary>
		public static void SetSplashProgress(int current, int total)
		{
			SplashForm form = EnsureShown();
			form.SetProgress(current, total);
			form.Refresh();
		}

		private static SplashForm EnsureShown()
		{
			if (splash == null || splash.IsDisposed)
			{
				splash = new SplashForm(showSmallSplashScreen);
				Rectangle area = Screen.PrimaryScreen.WorkingArea;
				if (ownerControl != null && !ownerControl.IsDisposed && ownerControl.IsHandleCreated)
					area = ownerControl.RectangleToScreen(ownerControl.ClientRectangle);
				splash.Location = new Point(area.Left + (area.Width - splash.Width) / 2, area.Top + (area.Height - splash.Height) / 2);
				splash.Show();
			}
			return splash;
		}
		#endregion

		/// <summary>
		/// The splash window: a description above a progress bar.
		/// </summary>
		private class SplashForm : Form
		{
			private Label lblDescription = new Label();
			private ProgressBar progress = new ProgressBar();

			public SplashForm(bool small)
			{
				FormBorderStyle = FormBorderStyle.FixedSingle;
				ControlBox = false;
				ShowInTaskbar = false;
				TopMost = true;
				StartPosition = FormStartPosition.Manual;
				BackColor = OBColor.DialogBackColor;
				ClientSize = small ? new Size(300, 56) : new Size(420, 120);
				lblDescription.Dock = DockStyle.Fill;
				lblDescription.TextAlign = ContentAlignment.MiddleCenter;
				progress.Dock = DockStyle.Bottom;
				progress.Height = small ? 16 : 22;
				Controls.Add(lblDescription);
				Controls.Add(progress);
			}

			public string Description
			{
				set { lblDescription.Text = value; }
			}

			public void SetProgress(int current, int total)
			{
				progress.Maximum = Math.Max(1, total);
				progress.Value = Math.Max(0, Math.Min(progress.Maximum, current));
			}
		}
	}
}
