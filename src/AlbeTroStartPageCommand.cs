/*
 * A one-time startup command: the static FirstRun flag lets only the first Run do any work. That
 * run takes a .map or .shp path from the first command-line argument, reads settings, installs two
 * symbol fonts, switches the thread culture to zh-CN and loads the data tree from DataTree.xml. It
 * then opens the project file, else the shapefile, else creates a new map, showing any exception
 * in a message box.
 */
namespace AlbeTro
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Threading;

	using ICSharpCode.Core;
	using ICSharpCode.SharpDevelop;
	using ICSharpCode.SharpDevelop.Gui;
	using ICSharpCode.SharpDevelop.Project;

	/// <summary>
	/// This is the command which creates the start page when SharpDevelop is started.
	/// </summary>
	public class AlbeTroStartPageCommand : AbstractMenuCommand
	{
		public static bool FirstRun = false;

		public override void Run()
		{
			try {
				if(!FirstRun) {
					// Set before the work starts, so a startup that throws part-way is not retried
					// by a later Run.
					FirstRun = true;

					SetCommandLineFileName();

					AlbeTroGlobal.ReadSetting();

					//安装符号库字体
					string fontName = "pipegis";
					Helper.InstallGisFont(fontName);

					fontName = "waterLine";
					Helper.InstallGisFont(fontName);

					// Both the UI culture and the formatting culture of the current thread become
					// zh-CN.
					Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("zh-CN", false);
					Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("zh-CN");

					AlbeTroTreePad.Instance.Init();

					string treeFile = Path.Combine(AlbeTroView.AppDataDir, "DataTree.xml");
					// Saving the freshly initialised tree creates the file, so the Load that
					// follows always finds one.
					if(!File.Exists(treeFile)) {
						AlbeTroTreePad.Instance.Save(treeFile);
					}
					AlbeTroTreePad.Instance.Load(treeFile);

					// A project file wins over a shapefile when both names are set.
					if(!string.IsNullOrEmpty(AlbeTroGlobal.ProjectFileName)) {
						IViewContent view = FileService.OpenFile(AlbeTroGlobal.ProjectFileName, true);
						AlbeTroView albeTroView = view as AlbeTroView;
						if(albeTroView != null) {
							albeTroView.OpenFile();
						}
						// Reset Property current project filename
						AlbeTroGlobal.ProjectFileName = string.Empty;
					}
					else if(!string.IsNullOrEmpty(AlbeTroGlobal.ShapeFileName)) {
						AlbeTroAutoStartCommand command = new AlbeTroAutoStartCommand();
						command.OpenShapeFile();
					}
					else {
						CreateNewFileCommand command = new CreateNewFileCommand();
						command.Run();
					}
				}
			}
			catch(Exception ex) {
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}

		private void SetCommandLineFileName()
		{
			try {
				// Element 0 is the program path, so only the first user argument is checked; the
				// extension test is case-insensitive, e.g. "Pipes.SHP" becomes ".shp".
				string[] arrArgs = Environment.GetCommandLineArgs();
				if(arrArgs != null && arrArgs.Length > 1) {
					string fileName = arrArgs[1];
					if(System.IO.File.Exists(fileName)) {
						string ext = System.IO.Path.GetExtension(fileName).ToLower();
						if(ext == ".map") AlbeTroGlobal.ProjectFileName = fileName;
						if(ext == ".shp") AlbeTroGlobal.ShapeFileName = fileName;
					}
				}
			}
			catch {
			}
		}
	}


}
