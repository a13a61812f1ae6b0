// Stand-in for SharpDevelop (ICSharpCode.SharpDevelop): opened files, FileService through display bindings, pad descriptors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace ICSharpCode.SharpDevelop
{
	/// <summary>Made by the class that the manifest's DisplayBinding names for a file pattern.</summary>
	public interface IDisplayBinding
	{
		IViewContent CreateContentForFile(OpenedFile file);
	}

	public class OpenedFile
	{
		readonly string content;

		internal OpenedFile(string fileName, bool isUntitled, string content)
		{
			FileName = fileName;
			IsUntitled = isUntitled;
			this.content = content;
		}

		public string FileName { get; private set; }
		public bool IsUntitled { get; private set; }
		public bool IsDirty { get; set; }

		public void ForceInitializeView(IViewContent view)
		{
			if (!IsUntitled && File.Exists(FileName)) {
				using (Stream s = File.OpenRead(FileName)) view.Load(this, s);
			} else if (IsUntitled && !string.IsNullOrEmpty(content)) {
				using (Stream s = new MemoryStream(Encoding.UTF8.GetBytes(content))) view.Load(this, s);
			}
		}
	}

	public class RecentOpen
	{
		public void AddLastFile(string name)
		{
			List<string> files = PropertyService.Get("RecentFiles", "").Split('|').Where(f => f != "" && f != name).ToList();
			files.Insert(0, name);
			PropertyService.Set("RecentFiles", string.Join("|", files.Take(10)));
		}
	}

	public static class FileService
	{
		internal static readonly List<KeyValuePair<Regex, IDisplayBinding>> DisplayBindings = new List<KeyValuePair<Regex, IDisplayBinding>>();
		static int untitledCount;

		public static readonly RecentOpen RecentOpen = new RecentOpen();

		/// <summary>Untitled files get a name with a directory part that does not exist: "Untitled1/New1.map".</summary>
		public static IViewContent NewFile(string defaultName, string content)
		{
			string name = Path.Combine("Untitled" + (++untitledCount), defaultName);
			return Show(new OpenedFile(name, true, content));
		}

		public static IViewContent OpenFile(string fileName, bool switchToOpenedView)
		{
			fileName = Path.GetFullPath(fileName);
			IViewContent open = DefaultWorkbench.Instance.FindView(fileName);
			if (open != null) {
				DefaultWorkbench.Instance.ShowView(open);
				return open;
			}
			return Show(new OpenedFile(fileName, false, null));
		}

		static IViewContent Show(OpenedFile file)
		{
			string name = Path.GetFileName(file.FileName);
			foreach (var binding in DisplayBindings) {
				if (binding.Key.IsMatch(name)) {
					IViewContent view = binding.Value.CreateContentForFile(file);
					WorkbenchSingleton.Workbench.ShowView(view);
					return view;
				}
			}
			// When no pattern matches, this stub only writes a line and gives null, while
			// SharpDevelop falls back to a default display binding.
			CompilerMessageView.AppendLine("No display binding for " + file.FileName);
			return null;
		}
	}

	public class PadDescriptor
	{
		IPadContent content;

		internal PadDescriptor(Type padClass, string title, string dock)
		{
			PadClass = padClass;
			Title = title;
			Dock = dock;
		}

		internal Type PadClass { get; private set; }
		internal string Title { get; private set; }
		internal string Dock { get; private set; }

		public IPadContent PadContent {
			get { CreatePad(); return content; }
		}

		public void CreatePad()
		{
			if (content == null) content = (IPadContent)Activator.CreateInstance(PadClass);
		}

		public void BringPadToFront()
		{
			WorkbenchSingleton.Workbench.WorkbenchLayout.ActivatePad(this);
		}
	}
}

namespace ICSharpCode.SharpDevelop.Project { internal class Placeholder { } }
namespace ICSharpCode.SharpDevelop.Dom { internal class Placeholder { } }
namespace ICSharpCode.SharpDevelop.Widgets { internal class Placeholder { } }
namespace ICSharpCode.SharpDevelop.Internal.Templates { internal class Placeholder { } }
