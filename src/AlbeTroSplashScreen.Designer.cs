namespace AlbeTro
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.IO;

	using ICSharpCode.Core;
	using ICSharpCode.SharpDevelop;
	using ICSharpCode.SharpDevelop.Gui;
	using ICSharpCode.SharpDevelop.Project;

	/// <summary>
	/// Splash screen of the application.
	/// </summary>

	public class AlbeTroSplashScreen : System.Windows.Forms.Form
	{
		//
		// 欢迎画面的静态成员，用于访问欢迎画面的唯一实例。
		//
		private static AlbeTroSplashScreen	splashScreen	= new AlbeTroSplashScreen();

		/// <summary>
		/// Splash screen of the application
		/// </summary>
		public static AlbeTroSplashScreen SplashScreen
		{
			get
			{
				return splashScreen;
			}
		}


		static System.Collections.ArrayList		requestedFileList	= new System.Collections.ArrayList();

		static System.Collections.ArrayList		parameterList		= new System.Collections.ArrayList();

		///<summary> Constructor. </summary>
		public AlbeTroSplashScreen()
		{
			// Set the style
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;

			string filePath = System.IO.Path.GetFullPath(Application.StartupPath + "\\..\\data\\InfoVistaData\\");
			string fileName = filePath + "SplashScreen61.png";

			if(File.Exists(fileName)) {
				Bitmap bitmap = new Bitmap(fileName);

				// Size the form to the image dimensions
				Size = bitmap.Size;
				BackgroundImage = bitmap;

				Click += new EventHandler(AlbeTroSplashScreenForm_Click);
				KeyPress += new KeyPressEventHandler(AlbeTroSplashScreenForm_KeyPress);
			}
			else {
				string msg = "Cannot find " + fileName + " ! ";
				MsgBox.Show(msg, Msg.Log);
			}
		}

		public static void ShowSplashScreen()
		{
			//显示欢迎画面
			SplashScreen.Visible = true;
			SplashScreen.Show();
			SplashScreen.BringToFront();
			SplashScreen.TopMost = true;
		}

		/// <summary>
		/// Command line parameters the program has been called with, like /Debug /Setup.
		/// </summary>
		public static string[] GetParameterList()
		{
			return GetStringArray(parameterList);
		}

		/// <summary>
		/// Command line arguments which could not be used as parameters by SharpDevelop,
		/// typically filenames the user requested SharpDevelop to open.
		/// </summary>
		public static string[] GetRequestedFileList()
		{
			return GetStringArray(requestedFileList);
		}

		static string[] GetStringArray(System.Collections.ArrayList list)
		{
			return (string[])list.ToArray(typeof(string));
		}

		public static void SetCommandLineArgs(string[] args)
		{
			requestedFileList.Clear();
			parameterList.Clear();
			foreach (string arg in args) {
				if (arg[0] == '-' || arg[0] == '/') {
					int skipCharacters = 1;
					if (arg.Length >= 2 && arg[0] == '-' && arg[1] == '-') {
						skipCharacters = 2;
					}
					parameterList.Add(arg.Substring(skipCharacters));
				} else {
					requestedFileList.Add(arg);
				}
			}
		}

		void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleBaseSize = new System.Drawing.Size(11, 24);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Name = "AlbeTroSplashScreen";
			this.ResumeLayout(false);
		}

		// AlbeTroSplashScreenForm click
		private void AlbeTroSplashScreenForm_Click(object sender, EventArgs e)
		{
			Visible = false;
		}

		// AlbeTroSplashScreenForm KeyPress
		private void AlbeTroSplashScreenForm_KeyPress(object sender, EventArgs e)
		{
			Visible = false;
		}
	}
}
