// Stand-in for SharpDevelop (ICSharpCode.Core.WinForms): the base of a tool-bar combo-box command.
using System.Windows.Forms;

namespace ICSharpCode.Core.WinForms
{
	/// <summary>
	/// A tool-bar combo box from the manifest is bound to one instance: the reader sets ComboBox
	/// (after filling its items) and calls Run() each time the user picks an item.
	/// </summary>
	public abstract class AbstractComboBoxCommand : AbstractCommand
	{
		public virtual ComboBox ComboBox { get; set; }
	}
}
