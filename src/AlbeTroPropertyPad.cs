/*
 * Builds a panel holding a fill-docked property grid under a top-docked combo box that starts
 * hidden. Both controls are exposed so code outside can set what they show, and Show and Hide act
 * on the pad registered for this type.
 */
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using DotSpatial.Symbology;
using DotSpatial.Symbology.Forms;

namespace AlbeTro
{
    /// <summary>
    /// This is container for the property grid.
    /// </summary>
    public class AlbeTroPropertyPad : ICSharpCode.SharpDevelop.Gui.AbstractPadContent
    {
        #region Members
        private System.Windows.Forms.Panel _panel = new System.Windows.Forms.Panel();
        private System.Windows.Forms.PropertyGrid _propertyGrid = new System.Windows.Forms.PropertyGrid();
        private System.Windows.Forms.ComboBox _comboBox = new System.Windows.Forms.ComboBox();
        #endregion Members

        #region Properties
        public override System.Windows.Forms.Control Control
        {
            get
            {
                return _panel;
            }
        }

        /// <summary>
        /// Returns the same grid the panel holds, so changes made through it show in the pad.
        /// </summary>
        public System.Windows.Forms.PropertyGrid PropertyGrid
        {
            get { return _propertyGrid; }
        }

        public System.Windows.Forms.ComboBox ComboBox
        {
            get { return _comboBox; }
        }
        #endregion Properties

        #region Constructor

        public AlbeTroPropertyPad()
        {
            _propertyGrid.Dock = DockStyle.Fill;
            // Turns the input method editor on for typing into grid fields.
            _propertyGrid.ImeMode = ImeMode.On;

            _propertyGrid.Font = new Font("Microsoft YaHei", 10.5f, FontStyle.Regular);
            // Add order matters for docking: the combo box, added later, is docked first along the
            // top, and the grid fills what remains. While the combo box is hidden, the grid takes
            // the whole panel.
            _panel.Controls.Add(_propertyGrid);

            _comboBox.Dock = DockStyle.Top;
            _panel.Controls.Add(_comboBox);
            // Uses the grid's Font object, so both controls show the same face and size.
            _comboBox.Font = _propertyGrid.Font;
            _comboBox.Margin = new System.Windows.Forms.Padding(2);
            _comboBox.Visible = false;
        }
        #endregion Constructor

        #region Methods
        public void Show()
        {
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
        public void Hide()
        {
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
        #endregion Methods
    } // public class AlbeTroPropertyPad : AbstractPadContent
} // namespace AlbeTro
