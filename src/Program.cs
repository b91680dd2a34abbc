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
			JobWindow window = new JobWindow();
			if (args.Length > 0)
				window.OpenJob(args[0]);
			Application.Run(window);
		}
	}
}
