using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AlbeTro;
using ICSharpCode.SharpDevelop.Gui;
using Xunit;

namespace AlbeTro.Tests
{
	/// <summary>
	/// The program as Main joins it: the workbench built from bin/AlbeTro.addin on its own UI thread, its
	/// autostart command run. Modal dialogs that a test does not answer (OnDialog) are recorded in Dialogs and
	/// answered No, else OK, else closed.
	/// </summary>
	public sealed class WorkbenchFixture : IDisposable
	{
		public static readonly List<string> Dialogs = new List<string>();
		public static Func<Form, bool> OnDialog;
		static Form main;

		// The program finds its folders (examples, data, temp...) beside the folder of its exe: the test host runs
		// as bin/AlbeTro.exe, as the README's start command does.
		[DllImport("__Internal")]
		static extern int mono_runtime_set_main_args(int argc, string[] argv);

		public WorkbenchFixture()
		{
			mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlbeTro.exe") });
			var shown = new ManualResetEvent(false);
			var ui = new Thread(() => {
				main = WorkbenchSingleton.InitializeWorkbench(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlbeTro.addin"));
				var timer = new System.Windows.Forms.Timer { Interval = 200 };
				timer.Tick += delegate { AnswerDialogs(); };
				timer.Start();
				// The X pointer is put in a corner, off the map: real pointer events would move the map's mouse position.
				main.Shown += delegate { Cursor.Position = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1); shown.Set(); };
				Application.Run(main);
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
			shown.WaitOne(TimeSpan.FromMinutes(2));
			// The start command runs after the form is shown; it ends with the status text "Ready".
			for (int i = 0; i < 600 && !Run(() => AlbeTroService.GetAlbeTroView() != null && StatusBarService.Control.Items[0].Text == KR.Get("Ready")); i++)
				Thread.Sleep(100);
		}

		static void AnswerDialogs()
		{
			// A form whose Load pumps messages (a log line with DoEvents) is answered once its Load has ended.
			if (new System.Diagnostics.StackTrace().GetFrames().Any(fr => fr.GetMethod().Name == "OnLoad")) return;
			foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) {
				if (f == main || !f.Visible || !f.Modal) continue;
				if (OnDialog != null && OnDialog(f)) continue;
				var controls = All(f).ToList();
				lock (Dialogs) Dialogs.Add(TextOf(f));
				var button = controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.No || b.Text == "No" || b.Text == "否")
					?? controls.OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.OK || b.Text == "OK" || b.Text == "确定");
				if (button != null) button.PerformClick(); else f.Close();
			}
		}

		/// <summary>What a dialog says: its title and controls' texts; a message box's text is drawn by Mono, so it
		/// is read from the box's own string fields.</summary>
		public static string TextOf(Form f)
		{
			var texts = All(f).Select(c => c.Text);
			if (f.GetType().Name.Contains("MessageBox"))
				texts = texts.Concat(f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
					.Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f)));
			return f.Text + ": " + string.Join(" ", texts);
		}

		/// <summary>A mouse event on a control as the user's mouse gives it (evt: MouseMove, MouseDown, ...).</summary>
		public static void Mouse(Control control, string evt, MouseEventArgs e)
		{
			typeof(Control).GetMethod("On" + evt, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
				.Invoke(control, new object[] { e });
		}

		public static IEnumerable<Control> All(Control c)
		{
			foreach (Control child in c.Controls) {
				yield return child;
				foreach (Control d in All(child)) yield return d;
			}
		}

		/// <summary>Runs on the UI thread, as a menu click does.</summary>
		public static T Run<T>(Func<T> f) { return (T)main.Invoke(f); }
		public static void Run(Action a) { main.Invoke(a); }

		/// <summary>The active project view (the one the commands act on).</summary>
		public static AlbeTroView View { get { return Run(() => AlbeTroService.GetAlbeTroView()); } }

		public void Dispose() { }
	}

	[CollectionDefinition("Workbench")]
	public class WorkbenchCollection : ICollectionFixture<WorkbenchFixture> { }
}
