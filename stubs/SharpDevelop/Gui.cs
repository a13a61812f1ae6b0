// Stand-in for SharpDevelop (ICSharpCode.SharpDevelop.Gui): workbench interfaces, view and pad bases, output pad, status bar.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;

namespace ICSharpCode.SharpDevelop.Gui
{
	public interface IWorkbench
	{
		IWorkbenchLayout WorkbenchLayout { get; }
		IWorkbenchWindow ActiveWorkbenchWindow { get; }
		void ShowView(IViewContent content);
		PadDescriptor GetPad(Type type);
	}

	public interface IWorkbenchLayout
	{
		bool IsVisible(PadDescriptor pad);
		void ShowPad(PadDescriptor pad);
		void HidePad(PadDescriptor pad);
		void ActivatePad(PadDescriptor pad);
	}

	public interface IWorkbenchWindow
	{
		IViewContent ActiveViewContent { get; }
		bool CloseWindow(bool force);
	}

	public interface IViewContent : IDisposable
	{
		Control Control { get; }
		string TitleName { get; }
		bool IsViewOnly { get; }
		OpenedFile PrimaryFile { get; }
		void Load(OpenedFile file, Stream stream);
	}

	public interface IPadContent : IDisposable
	{
		Control Control { get; }
	}

	public abstract class AbstractViewContent : IViewContent
	{
		readonly List<OpenedFile> files = new List<OpenedFile>();

		public abstract Control Control { get; }
		public IList<OpenedFile> Files { get { return files; } }
		public OpenedFile PrimaryFile { get { return files.Count > 0 ? files[0] : null; } }
		public string PrimaryFileName { get { return PrimaryFile == null ? null : PrimaryFile.FileName; } }
		public string TitleName { get; set; }
		public bool IsViewOnly { get { return files.Count == 0; } }
		public virtual bool IsReadOnly { get { return false; } }

		protected virtual void OnFileNameChanged(OpenedFile file)
		{
			TitleName = Path.GetFileName(file.FileName);
		}

		public virtual void Load(OpenedFile file, Stream stream) { }
		public virtual void Save(OpenedFile file, Stream stream) { }
		public virtual void RedrawContent() { }
		public virtual void Dispose() { }
	}

	public abstract class AbstractPadContent : IPadContent
	{
		public abstract Control Control { get; }
		public virtual void RedrawContent() { }
		public virtual void Dispose() { }

		public void BringToFront()
		{
			PadDescriptor pad = WorkbenchSingleton.Workbench.GetPad(GetType());
			if (pad != null) pad.BringPadToFront();
		}
	}

	/// <summary>The output pad: one read-only text box, shared, so lines can be written before the workbench exists.</summary>
	public class CompilerMessageView : AbstractPadContent
	{
		static readonly TextBox textBox = new TextBox {
			Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill
		};

		public override Control Control { get { return textBox; } }

		public static void AppendLine(string text)
		{
			// All text goes into this one box, while SharpDevelop's output pad keeps separate
			// message categories that the user can switch between.
			textBox.AppendText(text + Environment.NewLine);
		}

		public static void Clear()
		{
			textBox.Clear();
		}
	}

	public static class StatusBarService
	{
		internal static readonly ToolStripStatusLabel Label = new ToolStripStatusLabel { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
		public static readonly ToolStripProgressBar ProgressBar = new ToolStripProgressBar();
		public static readonly StatusStrip Control = new StatusStrip();

		static StatusBarService()
		{
			Control.Items.Add(Label);
			Control.Items.Add(ProgressBar);
		}

		public static void SetMessage(string text)
		{
			Label.Text = text;
		}
	}
}
