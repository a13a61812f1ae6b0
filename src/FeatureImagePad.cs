/*
 * Dockable workbench pad whose control is a panel filled by a zooming PictureBox. Callers set the
 * image through PictureBox, then show or hide the pad with Show and Hide.
 */
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
    /// <summary>
    /// Dockable pad that shows the image of a feature (the file its path column names).
    /// </summary>
    public class FeatureImagePad : AbstractPadContent
    {
        public override Control Control
        {
            get { return _panel; }
        }
        private Panel _panel = new Panel();

        PictureBox _pictureBox = new PictureBox();
        public FeatureImagePad()
        {
            this._pictureBox.Dock = DockStyle.Fill;
            // Zoom fits the whole image inside the pad and keeps its aspect ratio.
            this._pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this._panel.Controls.Add(_pictureBox);
        }

        public PictureBox PictureBox
        {
            get
            {
                return _pictureBox;
            }
        }

        public void Show()
        {
            // The workbench looks the pad up by this class's type, so Show and Hide act on the
            // registered pad for FeatureImagePad.
            WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
        public void Hide()
        {
            WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
    }
}
