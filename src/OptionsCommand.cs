/*
 * Menu command that shows the options dialog modally.
 */
using System.Windows.Forms;

namespace AlbeTro
{
    /// <summary>
    /// 打开设置窗口；确定后重新读取设置到AlbeTroGlobal。
    /// </summary>
    public class OptionsCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            using (InfoVistaOptionDialog dialog = new InfoVistaOptionDialog())
            {
                // On Cancel the settings stay as they were. The using block disposes the dialog
                // either way.
                if (dialog.ShowDialog() == DialogResult.OK)
                    AlbeTroGlobal.ReadSetting();
            }
        }
    }
}
