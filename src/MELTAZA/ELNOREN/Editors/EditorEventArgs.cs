using System;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// An editor asks the host to show a help topic.
	/// </summary>
	public class ContextHelpRequestEventArgs : EventArgs
	{
		private string helpTopic;

		public ContextHelpRequestEventArgs(string helpTopic)
		{
			this.helpTopic = helpTopic;
		}

		public string HelpTopic { get { return helpTopic; } }
	}

	/// <summary>
	/// An editor asks the host to switch to another tab.
	/// </summary>
	public class TabSwitchRequestedEventArgs : EventArgs
	{
		private string tabName;
		private bool returnToRequester;

		public TabSwitchRequestedEventArgs(string tabName) : this(tabName, false)
		{
		}

		public TabSwitchRequestedEventArgs(string tabName, bool returnToRequester)
		{
			this.tabName = tabName;
			this.returnToRequester = returnToRequester;
		}

		public string TabName { get { return tabName; } }
		/// <summary>True when the tab should come back to the requesting editor afterwards.</summary>
		public bool ReturnToRequester { get { return returnToRequester; } }
	}

	/// <summary>
	/// How far an editor's loading has come.
	/// </summary>
	public class ProgressEventArgs : EventArgs
	{
		private int current;
		private int total;

		public ProgressEventArgs(int current, int total)
		{
			this.current = current;
			this.total = total;
		}

		public int Current { get { return current; } }
		public int Total { get { return total; } }
	}
}
