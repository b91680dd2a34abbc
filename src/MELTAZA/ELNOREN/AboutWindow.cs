using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// Help, About: the about plug-ins the program holds, and the chosen one's details.
	/// </summary>
	public class AboutWindow : Form
	{
		private ListBox lstPlugins = new ListBox();
		private Panel pnlDetails = new Panel();

		public AboutWindow(IList<IAboutPlugin> plugins)
		{
			Text = "About";
			Size = new Size(720, 320);
			lstPlugins.Dock = DockStyle.Left;
			lstPlugins.Width = 150;
			lstPlugins.SelectedIndexChanged += new EventHandler(lstPlugins_SelectedIndexChanged);
			pnlDetails.Dock = DockStyle.Fill;
			Controls.Add(pnlDetails);
			Controls.Add(lstPlugins);
			foreach (IAboutPlugin plugin in plugins)
				lstPlugins.Items.Add(plugin);
			if (lstPlugins.Items.Count > 0)
				lstPlugins.SelectedIndex = 0;
		}

		/// <summary>
		/// The details the chosen plug-in shows.
		/// </summary>
		public Control Details
		{
			get { return pnlDetails.Controls.Count == 0 ? null : pnlDetails.Controls[0]; }
		}

		private void lstPlugins_SelectedIndexChanged(object sender, EventArgs e)
		{
			IAboutPlugin plugin = (IAboutPlugin)lstPlugins.SelectedItem;
			plugin.PerformAction(null);
			pnlDetails.Controls.Clear();
			UserControl details = plugin.ProvidedUserControl;
			details.Dock = DockStyle.Fill;
			pnlDetails.Controls.Add(details);
		}
	}
}
