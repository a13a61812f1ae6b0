/*
 * Provides a workbench pad whose displayed control is one panel that the constructor leaves empty.
 * The pad can be shown or hidden in the workbench layout, and SetFont gives any control a 10-point
 * regular sans-serif font.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using DotSpatial.Controls;
using DotSpatial.Symbology;

namespace AlbeTro
{
    /// <summary>
    /// This is container for layers tree.
    /// </summary>
    public class AlbeTroLayerPad : ICSharpCode.SharpDevelop.Gui.AbstractPadContent
    {
        #region Members
        /// <summary>
        /// Created with the instance and returned by Control on every call, so all callers work
        /// with this one panel.
        /// </summary>
        private System.Windows.Forms.Panel _panel = new System.Windows.Forms.Panel();
        #endregion Members


        #region Properties
        public override System.Windows.Forms.Control Control
        {
            get
            {
                return _panel;
            }
        }
        #endregion Properties

        #region Constructor

        public AlbeTroLayerPad()
        {
        }

        #endregion Constructor

        #region Methods
        public void SetFont(System.Windows.Forms.Control control)
        {
            try
            {
                if (control != null)
                {
                    // The font is rebuilt from the generic family's name and size. Any exception
                    // here is caught and ignored, and a null control is left untouched.
                    Font font = new Font(System.Drawing.FontFamily.GenericSansSerif, 10, FontStyle.Regular);
                    control.Font = new Font(font.Name, font.Size, FontStyle.Regular);
                }
            }
            catch (Exception ex) { }
        }
        public void Show()
        {
            // Only shows the pad registered for this type. Unlike AlbeTroPad.Show, it does not
            // activate it.
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
        /// <summary>
        /// Hides whichever pad the workbench registered for this runtime type.
        /// </summary>
        public void Hide()
        {
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
        #endregion Methods
    } // public class AlbeTroLayerPad : AbstractPadContent
} // namespace
