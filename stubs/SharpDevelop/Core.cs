// Stand-in for SharpDevelop (ICSharpCode.Core): commands, properties kept in one XML file, string parser, file utility.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ICSharpCode.Core
{
	public abstract class AbstractCommand
	{
		public abstract void Run();
	}

	public abstract class AbstractMenuCommand : AbstractCommand
	{
	}

	public interface IMementoCapable
	{
		Properties CreateMemento();
		void SetMemento(Properties memento);
	}

	/// <summary>A tree of string values and nested Properties; nested ones are returned by reference.</summary>
	public class Properties
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public string this[string key] {
			get { object v; return values.TryGetValue(key, out v) ? v as string ?? "" : ""; }
			set { values[key] = value; }
		}

		public bool Contains(string key)
		{
			return values.ContainsKey(key);
		}

		public T Get<T>(string key, T defaultValue)
		{
			object v;
			if (!values.TryGetValue(key, out v)) {
				Set(key, defaultValue);
				return defaultValue;
			}
			if (v is T) return (T)v;
			try {
				return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString((string)v);
			} catch (Exception) {
				return defaultValue;
			}
		}

		public void Set<T>(string key, T value)
		{
			if (value == null || value is Properties || value is string)
				values[key] = value;
			else
				values[key] = TypeDescriptor.GetConverter(typeof(T)).ConvertToInvariantString(value);
		}

		public static Properties Load(string fileName)
		{
			if (!File.Exists(fileName)) return null;
			return Read(XElement.Load(fileName));
		}

		public void Save(string fileName)
		{
			Write(new XElement("Properties")).Save(fileName);
		}

		static Properties Read(XElement element)
		{
			Properties p = new Properties();
			foreach (XElement e in element.Elements()) {
				string key = (string)e.Attribute("key");
				if (e.Name == "Properties") p.values[key] = Read(e);
				else p.values[key] = (string)e.Attribute("value");
			}
			return p;
		}

		XElement Write(XElement element)
		{
			foreach (var pair in values) {
				Properties nested = pair.Value as Properties;
				if (nested != null)
					element.Add(nested.Write(new XElement("Properties", new XAttribute("key", pair.Key))));
				else if (pair.Value != null)
					element.Add(new XElement("Property", new XAttribute("key", pair.Key), new XAttribute("value", pair.Value)));
			}
			return element;
		}
	}

	/// <summary>The program's properties: one XML file, loaded at start and saved at exit by the workbench.</summary>
	public static class PropertyService
	{
		static Properties properties = new Properties();
		static string fileName;

		internal static void Load(string file)
		{
			fileName = file;
			properties = Properties.Load(file) ?? new Properties();
		}

		internal static void Save()
		{
			if (fileName != null) properties.Save(fileName);
		}

		public static T Get<T>(string key, T defaultValue)
		{
			return properties.Get(key, defaultValue);
		}

		public static void Set<T>(string key, T value)
		{
			properties.Set(key, value);
		}
	}

	public static class StringParser
	{
		/// <summary>The stand-in has no resources: ${res:...} tags are left as they are.</summary>
		public static string Parse(string input)
		{
			// Other ${...} tags, such as ${property:...}, are also returned untouched here,
			// whereas SharpDevelop expands them.
			return input;
		}
	}

	public delegate void NamedFileOperationDelegate(string fileName);

	public enum FileErrorPolicy { Inform, Throw }

	public static class FileUtility
	{
		public static bool IsValidPath(string fileName)
		{
			return !string.IsNullOrEmpty(fileName) && fileName.Length < 260 && fileName.IndexOfAny(Path.GetInvalidPathChars()) < 0;
		}

		public static void ObservedSave(NamedFileOperationDelegate saveFile, string fileName, FileErrorPolicy policy)
		{
			try {
				saveFile(fileName);
			} catch (Exception ex) {
				if (policy == FileErrorPolicy.Throw) throw;
				MessageBox.Show("Cannot save " + fileName + ":\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
