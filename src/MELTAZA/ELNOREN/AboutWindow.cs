using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Tools;

namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// Help, About: the about plug-ins the program holds, the chosen one's details, and the
	/// databases the editors use with their release versions and dates.
	/// </summary>
	public class AboutWindow : Form
	{
		private ListBox lstPlugins = new ListBox();
		private Panel pnlDetails = new Panel();
		private ListBox lstDatabases = new ListBox();

		public AboutWindow(IList<IAboutPlugin> plugins, IList<string> databases)
		{
			lstDatabases.Dock = DockStyle.Bottom;
			lstDatabases.Height = 60;
			foreach (string database in databases)
				lstDatabases.Items.Add(database);
			Controls.Add(lstDatabases);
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
