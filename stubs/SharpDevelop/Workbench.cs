// Stand-in for SharpDevelop (ICSharpCode.SharpDevelop.Gui): the workbench Form with menu, tool bar, status bar, view tabs and docked pads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Gui
{
	public static class WorkbenchSingleton
	{
		public static IWorkbench Workbench { get { return DefaultWorkbench.Instance; } }
		public static Form MainForm { get { return DefaultWorkbench.Instance; } }

		/// <summary>
		/// Start: loads the properties (&lt;exe folder&gt;/../AlbeTroProperties.xml), builds the workbench
		/// from the add-in manifest and returns it; the caller runs Application.Run(MainForm).
		/// The manifest's autostart commands run once after the form is first shown.
		/// </summary>
		public static Form InitializeWorkbench(string addInFile)
		{
			PropertyService.Load(Path.GetFullPath(Path.Combine(Application.StartupPath, "..", "AlbeTroProperties.xml")));
			DefaultWorkbench wb = new DefaultWorkbench();
			DefaultWorkbench.Instance = wb;
			wb.FormClosed += delegate { PropertyService.Save(); };
			AddInReader.Read(wb, addInFile);
			return wb;
		}
	}

	class WorkbenchWindow : Form, IWorkbenchWindow
	{
		internal readonly TabPage Page;

		public WorkbenchWindow(IViewContent content)
		{
			ActiveViewContent = content;
			TopLevel = false;
			FormBorderStyle = FormBorderStyle.None;
			Dock = DockStyle.Fill;
			content.Control.Dock = DockStyle.Fill;
			Controls.Add(content.Control);
			Page = new TabPage(content.TitleName ?? "");
			Page.Controls.Add(this);
			Visible = true;
		}

		public IViewContent ActiveViewContent { get; private set; }

		public bool CloseWindow(bool force)
		{
			DefaultWorkbench.Instance.CloseWindow(this);
			return true;
		}
	}

	class DefaultWorkbench : Form, IWorkbench, IWorkbenchLayout
	{
		internal static DefaultWorkbench Instance;

		internal readonly MenuStrip Menu = new MenuStrip();
		internal readonly ToolStrip ToolBar = new ToolStrip();
		readonly TabControl views = new TabControl { Dock = DockStyle.Fill };
		readonly Dictionary<string, TabControl> areas = new Dictionary<string, TabControl>();
		readonly Dictionary<string, Splitter> splitters = new Dictionary<string, Splitter>();
		readonly Dictionary<Type, PadDescriptor> pads = new Dictionary<Type, PadDescriptor>();
		readonly Dictionary<PadDescriptor, TabPage> padPages = new Dictionary<PadDescriptor, TabPage>();
		WorkbenchWindow active;

		public DefaultWorkbench()
		{
			Text = "AlbeTro";
			Width = 1280;
			Height = 800;
			StartPosition = FormStartPosition.CenterScreen;
			views.SelectedIndexChanged += delegate { SetActive(); };
			Controls.Add(views);
			foreach (string dock in new[] { "bottom", "right", "left" }) {
				DockStyle style = dock == "left" ? DockStyle.Left : dock == "right" ? DockStyle.Right : DockStyle.Bottom;
				splitters[dock] = new Splitter { Dock = style, Visible = false };
				areas[dock] = new TabControl { Dock = style, Width = 280, Height = 200, Visible = false };
				Controls.Add(splitters[dock]);
				Controls.Add(areas[dock]);
			}
			Controls.Add(StatusBarService.Control);
			Controls.Add(ToolBar);
			Controls.Add(Menu);
			MainMenuStrip = Menu;
		}

		public IWorkbenchLayout WorkbenchLayout { get { return this; } }
		public IWorkbenchWindow ActiveWorkbenchWindow { get { return active; } }

		public void ShowView(IViewContent content)
		{
			WorkbenchWindow window = views.TabPages.Cast<TabPage>().Select(p => (WorkbenchWindow)p.Controls[0])
				.FirstOrDefault(w => w.ActiveViewContent == content);
			if (window == null) {
				window = new WorkbenchWindow(content);
				views.TabPages.Add(window.Page);
			}
			views.SelectedTab = window.Page;
			SetActive();
		}

		/// <summary>The selected tab's window becomes active and gets its view's Control back (views may share one control).</summary>
		void SetActive()
		{
			active = views.SelectedTab == null ? null : (WorkbenchWindow)views.SelectedTab.Controls[0];
			if (active != null && active.ActiveViewContent.Control.Parent != active)
				active.Controls.Add(active.ActiveViewContent.Control);
		}

		internal IViewContent FindView(string fileName)
		{
			return views.TabPages.Cast<TabPage>().Select(p => ((WorkbenchWindow)p.Controls[0]).ActiveViewContent)
				.FirstOrDefault(v => v.PrimaryFile != null && string.Equals(v.PrimaryFile.FileName, fileName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The view's Control is detached, not disposed: views may share one control.</summary>
		internal void CloseWindow(WorkbenchWindow window)
		{
			views.TabPages.Remove(window.Page);
			window.Controls.Remove(window.ActiveViewContent.Control);
			window.Page.Dispose();
			window.ActiveViewContent.Dispose();
			SetActive();
		}

		public PadDescriptor GetPad(Type type)
		{
			PadDescriptor pad;
			return pads.TryGetValue(type, out pad) ? pad : null;
		}

		/// <summary>Registers the pad, creates its content and docks it (left, right or bottom).</summary>
		internal void AddPad(PadDescriptor pad)
		{
			pads[pad.PadClass] = pad;
			try {
				Control control = pad.PadContent.Control;
				TabPage page = new TabPage(pad.Title);
				if (control != null) {
					control.Dock = DockStyle.Fill;
					page.Controls.Add(control);
				}
				padPages[pad] = page;
				ShowPad(pad);
			} catch (Exception ex) {
				pads.Remove(pad.PadClass);
				CompilerMessageView.AppendLine("Cannot create pad " + pad.PadClass.FullName + ": " + (ex.InnerException ?? ex).Message);
			}
		}

		TabControl Area(PadDescriptor pad)
		{
			return areas.ContainsKey(pad.Dock) ? areas[pad.Dock] : areas["left"];
		}

		void UpdateArea(TabControl area)
		{
			area.Visible = area.TabPages.Count > 0;
			splitters[areas.First(a => a.Value == area).Key].Visible = area.Visible;
		}

		public bool IsVisible(PadDescriptor pad)
		{
			return pad != null && padPages.ContainsKey(pad) && padPages[pad].Parent != null;
		}

		public void ShowPad(PadDescriptor pad)
		{
			// A pad already shown is brought to the front of its area, as a View menu item expects.
			if (IsVisible(pad)) Area(pad).SelectedTab = padPages[pad];
			if (IsVisible(pad) || !padPages.ContainsKey(pad)) return;
			TabControl area = Area(pad);
			area.TabPages.Add(padPages[pad]);
			UpdateArea(area);
		}

		public void HidePad(PadDescriptor pad)
		{
			if (!IsVisible(pad)) return;
			TabControl area = Area(pad);
			area.TabPages.Remove(padPages[pad]);
			UpdateArea(area);
		}

		public void ActivatePad(PadDescriptor pad)
		{
			ShowPad(pad);
			if (IsVisible(pad)) Area(pad).SelectedTab = padPages[pad];
		}
	}
}
