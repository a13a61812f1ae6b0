using System.Windows.Forms;
using ICSharpCode.Core.WinForms;

namespace AlbeTro
{
    /// <summary>
    /// The tool bar combo box of base maps: item n is web map type n + 1 (AlbeTroView.SwitchWebMap).
    /// It stays disabled until AddWebMap has a web map to switch.
    /// </summary>
    public class SwitchWebMapCommand : AbstractComboBoxCommand
    {
        private static ComboBox _comboBox = null;

        public override ComboBox ComboBox
        {
            get { return _comboBox; }
            set
            {
                _comboBox = value;
                _comboBox.Items.Clear();
                foreach (string caption in new string[] { "Tian Di Street Map", "Tian Di Map", "Bing map", "Open Street Map", "Google map", "Google terrain map" })
                {
                    _comboBox.Items.Add(KR.Get(caption));
                }
                _comboBox.Enabled = false;
            }
        }

        public override void Run()
        {
            AlbeTroView view = AlbeTroService.GetAlbeTroView();
            if (view != null && _comboBox.SelectedIndex >= 0)
            {
                view.SwitchWebMap(_comboBox.SelectedIndex + 1);
            }
        }

        public static void EnableComboBox(bool enable)
        {
            if (_comboBox != null) _comboBox.Enabled = enable;
        }

        public static void SetComboBoxSelectedIndex(int index)
        {
            if (_comboBox != null) _comboBox.SelectedIndex = index;
        }
    }
}
