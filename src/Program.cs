using System;
using System.Windows.Forms;

namespace MELTAZA.ELNOREN
{
	/// <summary>
	/// The program's start: opens the job window.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// An error in a tab's event or layout is logged and the window stays up, as the job
			// still holds the user's values.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
			Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e)
			{
				MELTAZA.ELNOREN.Tools.OBFileUtilities.WriteOBLog("Unhandled error", e.Exception.ToString());
			};
			JobWindow window = new JobWindow();
			// A job named at the start opens once the window is up: its tabs lay out in a window that exists.
			// Under Mono the window shows before the message loop runs, so its error is handed to the handler above.
			if (args.Length > 0)
				window.Shown += delegate
				{
					try { window.OpenJob(args[0]); }
					catch (Exception ex) { Application.OnThreadException(ex); }
				};
			Application.Run(window);
		}
	}
}
