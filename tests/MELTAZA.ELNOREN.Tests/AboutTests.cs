/*
 * Tests for the Help/About view. They check that the TTDesign plugin shows its version, licence
 * state and maker, that the database list gives each database with its release exactly once, and
 * that the plugin's PerformAction answers only the help base-file-name question, through a stub
 * context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MELTAZA.ELNOREN.Tools;
using Xunit;

namespace MELTAZA.ELNOREN.Tests
{
	public class AboutTests
	{
		private class Question : IAboutPluginContext
		{
			public object Answer;
			public string AnyText { get; set; }
			/// <summary>
			/// The plugin's reply arrives through this write-only setter, so Answer stays null when
			/// the plugin sets nothing.
			/// </summary>
			public object AnyObject { set { Answer = value; } }
		}

		[Fact]
		public void HelpAbout_ShowsTTDesignWithItsPackageVersionLicenceStateAndMaker()
		{
			using (JobWindow window = new JobWindow())
			{
				IAboutPlugin plugin = window.AboutPlugins.Single(p => p.Name == "TTDesign");
				Assert.Equal("TTDesign 5.2.0", plugin.ToString());

				using (AboutWindow about = new AboutWindow(window.AboutPlugins, new string[0]))
				{
					// The cast fails unless the About window shows TTDesign's details control.
					string text = ((TTDesignDetails.TTDesignDetailsControl)about.Details).RtfBox.Text;
					Assert.Contains("TT-Design 5.2.0", text);
					Assert.Contains("No licence was found", text);
					Assert.Contains("Example Medical GmbH", text);
				}
			}
		}

		[Fact]
		public void HelpAbout_ListsTheCatalogueAndQADatabasesWithTheirReleases()
		{
			using (JobWindow window = new JobWindow())
			{
				List<string> databases = window.GetDatabaseInfo();

				Assert.Contains(databases, d => d.StartsWith("LLProstheticsConfig on localhost: release 0001.0002 of "));
				Assert.Contains(databases, d => d.StartsWith("LLProstheticsQA on localhost: release "));
				// No database line may appear twice.
				Assert.Equal(databases.Count, databases.Distinct().Count());
			}
		}

		[Fact]
		public void PerformAction_AnswersOnlyTheHelpBaseFileNameQuestion()
		{
			TTDesignDetails.TTDesignDetails plugin = new TTDesignDetails.TTDesignDetails();
			Question help = new Question { AnyText = "GetHelpBaseFileName" };
			Question other = new Question { AnyText = "Anything" };

			plugin.PerformAction(help);
			plugin.PerformAction(other);

			Assert.Equal("TTDesign", help.Answer);
			Assert.Null(other.Answer);
		}
	}
}
