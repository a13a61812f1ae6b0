// Stand-in for SharpDevelop (add-in tree): reads the add-in manifest into menus, tool bar, pads, display bindings and autostart commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using ICSharpCode.Core;
using ICSharpCode.Core.WinForms;

namespace ICSharpCode.SharpDevelop.Gui
{
	/// <summary>
	/// Manifest: &lt;AddIn title&gt; with &lt;Import assembly/&gt;, &lt;MenuBar&gt; of nested &lt;Menu text&gt; /
	/// &lt;MenuItem text class/&gt; / &lt;Separator/&gt;, &lt;ToolBar&gt; of &lt;Button text class tooltip/&gt; /
	/// &lt;ComboBox class width&gt;&lt;Item text/&gt;...&lt;/ComboBox&gt; / &lt;Separator/&gt;, &lt;Pad class title dock/&gt;,
	/// &lt;DisplayBinding pattern class/&gt; and &lt;AutoStart class/&gt;. Classes come from the imported assemblies.
	/// </summary>
	static class AddInReader
	{
		static readonly List<Assembly> assemblies = new List<Assembly>();
		static readonly HashSet<string> reported = new HashSet<string>();

		/// <summary>
		/// This stub reads elements with fixed names directly under the root, whereas
		/// SharpDevelop's own .addin files place their codons under &lt;Path name=...&gt; entries
		/// that carry id attributes.
		/// </summary>
		internal static void Read(DefaultWorkbench wb, string addInFile)
		{
			XElement root = XElement.Load(addInFile);
			string dir = Path.GetDirectoryName(Path.GetFullPath(addInFile));
			if (root.Attribute("title") != null) wb.Text = (string)root.Attribute("title");
			foreach (XElement e in root.Elements("Import")) {
				string path = Path.Combine(dir, (string)e.Attribute("assembly"));
				try {
					string name = AssemblyName.GetAssemblyName(path).FullName;
					assemblies.Add(AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == name) ?? Assembly.LoadFrom(path));
				} catch (Exception ex) {
					CompilerMessageView.AppendLine("Cannot load assembly " + path + ": " + ex.Message);
				}
			}
			foreach (XElement e in root.Elements("MenuBar").Elements()) {
				ToolStripItem menu = MenuEntry(e);
				// Under Mono a tool bar below an open menu takes the clicks meant for the menu's first item.
				if (menu is ToolStripMenuItem) {
					((ToolStripMenuItem)menu).DropDownOpened += delegate { wb.ToolBar.Enabled = false; };
					((ToolStripMenuItem)menu).DropDownClosed += delegate { wb.ToolBar.Enabled = true; };
				}
				wb.Menu.Items.Add(menu);
			}
			foreach (XElement e in root.Elements("ToolBar").Elements())
				wb.ToolBar.Items.Add(ToolEntry(e));
			foreach (XElement e in root.Elements("Pad")) {
				Type t = FindClass(e, "pad");
				if (t != null) wb.AddPad(new PadDescriptor(t, (string)e.Attribute("title"), (string)e.Attribute("dock") ?? "left"));
			}
			foreach (XElement e in root.Elements("DisplayBinding")) {
				object binding = Create(e, "display binding");
				if (binding != null) {
					string pattern = "^" + Regex.Escape((string)e.Attribute("pattern")).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
					FileService.DisplayBindings.Add(new KeyValuePair<Regex, IDisplayBinding>(new Regex(pattern, RegexOptions.IgnoreCase), (IDisplayBinding)binding));
				}
			}
			List<XElement> autoStarts = root.Elements("AutoStart").ToList();
			bool started = false;
			wb.Shown += delegate {
				if (started) return;
				started = true;
				wb.BeginInvoke((MethodInvoker)delegate {
					foreach (XElement e in autoStarts) RunCommand(e);
				});
			};
		}

		static Type FindClass(XElement e, string what)
		{
			string name = (string)e.Attribute("class");
			foreach (Assembly a in assemblies) {
				try {
					Type t = a.GetType(name, false);
					if (t != null) return t;
				} catch (Exception ex) {
					CompilerMessageView.AppendLine("Cannot load " + what + " class " + name + ": " + ex.Message);
					return null;
				}
			}
			if (reported.Add(name)) CompilerMessageView.AppendLine("Class not found (" + what + "): " + name);
			return null;
		}

		static object Create(XElement e, string what)
		{
			Type t = FindClass(e, what);
			if (t == null) return null;
			try {
				return Activator.CreateInstance(t);
			} catch (Exception ex) {
				CompilerMessageView.AppendLine("Cannot create " + t.FullName + ": " + (ex.InnerException ?? ex).Message);
				return null;
			}
		}

		static void RunCommand(XElement e)
		{
			try {
				AbstractCommand command = Create(e, "command") as AbstractCommand;
				if (command != null) command.Run();
			} catch (Exception ex) {
				MessageBox.Show(ex.ToString(), (string)e.Attribute("class"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		static ToolStripItem MenuEntry(XElement e)
		{
			if (e.Name == "Separator") return new ToolStripSeparator();
			ToolStripMenuItem item = new ToolStripMenuItem((string)e.Attribute("text"));
			if (e.Name == "Menu") {
				foreach (XElement child in e.Elements()) item.DropDownItems.Add(MenuEntry(child));
			} else {
				item.Enabled = FindClass(e, "command") != null;
				item.Click += delegate { RunCommand(e); };
			}
			return item;
		}

		static ToolStripItem ToolEntry(XElement e)
		{
			if (e.Name == "Separator") return new ToolStripSeparator();
			if (e.Name == "ComboBox") {
				ToolStripComboBox box = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
				box.Size = new System.Drawing.Size((int?)e.Attribute("width") ?? 120, box.Height);
				foreach (XElement i in e.Elements("Item")) box.Items.Add((string)i.Attribute("text"));
				AbstractComboBoxCommand command = Create(e, "combo box command") as AbstractComboBoxCommand;
				if (command == null) {
					box.Enabled = false;
				} else {
					command.ComboBox = box.ComboBox;
					box.ComboBox.SelectionChangeCommitted += delegate {
						try {
							command.Run();
						} catch (Exception ex) {
							MessageBox.Show(ex.ToString(), (string)e.Attribute("class"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					};
				}
				return box;
			}
			ToolStripButton button = new ToolStripButton((string)e.Attribute("text")) { ToolTipText = (string)e.Attribute("tooltip") };
			button.Enabled = FindClass(e, "command") != null;
			button.Click += delegate { RunCommand(e); };
			return button;
		}
	}
}
