/*
 * Provides a workbench pad whose content is a fill-docked panel kept in a static field, so every
 * instance shares it. The static constructor makes the first panel. Dispose frees it and clears
 * the field, and the next constructor call builds a new one. Show both shows and activates the pad
 * registered for this type, while Hide only hides it.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
    /// <summary> Pad is better container </summary>
    public class AlbeTroPad : ICSharpCode.SharpDevelop.Gui.AbstractPadContent
    {
        #region Fields
        /// <summary>
        /// Static and shared by all instances, so disposing any one instance takes the panel away
        /// from the others until a new instance is built.
        /// </summary>
        private static System.Windows.Forms.Panel _panel;
        #endregion

        #region Methods
        public override void RedrawContent()
        {
            if (_panel != null)
            {
                _panel.Refresh();
            }
        }
        #endregion

        #region Properties
        public override System.Windows.Forms.Control Control
        {
            get
            {
                return _panel;
            }
        }
        #endregion

        #region Destructor
        public override void Dispose()
        {
            if (_components != null) _components.Dispose();
            if (_panel != null) _panel.Dispose();
            // The static panel is cleared too, so the next instance builds a new one.
            _panel = null;
        }
        #endregion Destructor

        #region Initializer
        static AlbeTroPad()
        {
            _panel = new System.Windows.Forms.Panel();
            _panel.Dock = DockStyle.Fill;
        }
        #endregion Initializer

        #region Constructor

        private System.ComponentModel.IContainer _components = null;
        public AlbeTroPad()
            : base()
        {
            // True only after an earlier Dispose; otherwise the panel made by the static
            // constructor is reused.
            if (_panel == null)
            {
                _panel = new System.Windows.Forms.Panel();
                _panel.Dock = DockStyle.Fill;
                RedrawContent();
            }
            this.BringToFront();

            Init();
            // Control returns the shared panel, so this brings that panel to the front, not a new
            // one.
            if (this.Control != null) this.Control.BringToFront();
        }
        #endregion Constructor

        #region Methods
        public void Show()
        {
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(this.GetType()));
            // The pad is looked up by this.GetType(), so a derived type shows and activates the
            // pad registered for its own type.
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.ActivatePad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
        public void Hide()
        {
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }

        public void Init()
        {
            if (_panel == null)
            {
            }
        }
        #endregion Methods
    } // public class AlbeTroPad : AbstractPadContent
} // namespace AlbeTro
