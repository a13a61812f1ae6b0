/*
 * A workbench pad that hosts one PropertyGrid filling a panel and exposes that grid so other code
 * can choose what it displays. Show and Hide look up the workbench's pad registered for this type
 * and ask the workbench layout to display or hide it.
 */
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
    public class FeaturePropertyPad : AbstractPadContent
    {
        public override Control Control
        {
            get { return _panel; }
        }
        private Panel _panel = new Panel();

        PropertyGrid _propertyGrid = new PropertyGrid();
        public FeaturePropertyPad()
        {
            this._propertyGrid.Dock = DockStyle.Fill;
            this._propertyGrid.ImeMode = ImeMode.On;
            this._propertyGrid.Font = new Font("Microsoft YaHei", 10.5F, FontStyle.Regular);
            this._panel.Controls.Add(_propertyGrid);
        }

        public PropertyGrid PropertyGrid
        {
            get
            {
                return _propertyGrid;
            }
        }
        public void Show()
        {
            // GetPad is looked up by this instance's runtime type, and the pad it returns is the
            // one that gets shown.
            WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
        public void Hide()
        {
            WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
    }
}
