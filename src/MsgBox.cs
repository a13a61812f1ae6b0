namespace AlbeTro
{
	using System.Windows.Forms;

	using ICSharpCode.SharpDevelop.Gui;

	/// <summary>
	/// Shows a message by level: Status in the status bar, Log as a line in the output pad,
	/// Info/Warning/Error in a message box with the matching icon.
	/// </summary>
	public static class MsgBox
	{
		public static void Show(string text, Msg level)
		{
			switch(level) {
				case Msg.Status:
					StatusBarService.SetMessage(text);
					break;
				case Msg.Log:
					CompilerMessageView.AppendLine(text);
					break;
				case Msg.Info:
					MessageBox.Show(text, "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
					break;
				case Msg.Warning:
					MessageBox.Show(text, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				default:
					MessageBox.Show(text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
					break;
			}
		}
	}
}
