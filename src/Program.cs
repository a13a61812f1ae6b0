namespace AlbeTro
{
	using System;
	using System.IO;
	using System.Windows.Forms;

	using ICSharpCode.SharpDevelop.Gui;

	/// <summary>
	/// The program's start: splash, then the workbench built from AlbeTro.addin. The splash closes
	/// when the workbench is shown; the add-in's start command runs after that.
	/// </summary>
	public static class AlbeTroMain
	{
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			AlbeTroSplashScreen.SetCommandLineArgs(args);
			AlbeTroSplashScreen.ShowSplashScreen();
			Application.DoEvents();

			Form mainForm = WorkbenchSingleton.InitializeWorkbench(Path.Combine(Application.StartupPath, "AlbeTro.addin"));
			mainForm.Shown += delegate { AlbeTroSplashScreen.SplashScreen.Close(); };
			Application.Run(mainForm);
		}
	}
}
