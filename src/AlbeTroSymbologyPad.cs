using System;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using DotSpatial.Symbology;
using DotSpatial.Symbology.Forms;

namespace AlbeTro
{
    /// <summary>
    /// This is container for features list.
    /// </summary>
    /// <remarks>
    /// Reference DotSpatial.Symbology.Forms.FeatureLegend
    /// </remarks>
    public class AlbeTroSymbologyPad : ICSharpCode.SharpDevelop.Gui.AbstractPadContent
    {
        #region Members
        private System.Windows.Forms.Panel _panel = new System.Windows.Forms.Panel();
        private FeatureCategoryControl _featureCategoryControl = null;
        private RasterCategoryControl _rasterCategoryControl = null;
        private System.Windows.Forms.Button _applyButton = null;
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

        public AlbeTroSymbologyPad()
            : base()
        {
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Rebuilds the panel for each layer. Feature layers get a feature category editor and
        /// raster layers a raster one. Anything else, null included, leaves the panel empty.
        /// </summary>
        public void SetContent(ILayer layer)
        {
            // Failures while building or initializing an editor are passed to MsgBox.Show and not
            // thrown to the caller; the layout suspended below is resumed there.
            try
            {
                // The previous editor and button are disposed before they are replaced.
                for (int i = _panel.Controls.Count - 1; i >= 0; i--) _panel.Controls[i].Dispose();

                // Feature layers are tested first, so a layer that is both IFeatureLayer and
                // IRasterLayer gets the feature editor.
                if (layer is IFeatureLayer)
                {
                    // Layout is suspended while controls are swapped, so the panel is laid out
                    // once, at PerformLayout below.
                    _panel.SuspendLayout();

                    _panel.Controls.Clear();

                    // The raster editor of an earlier layer no longer applies.
                    _rasterCategoryControl = null;
                    _featureCategoryControl = new FeatureCategoryControl();
                    _featureCategoryControl.Initialize(layer);
                    _featureCategoryControl.Dock = DockStyle.Fill;
                    _featureCategoryControl.AutoScroll = true;
                    _featureCategoryControl.BorderStyle = BorderStyle.FixedSingle;
                    _panel.Controls.Add(_featureCategoryControl);

                    // Added after the editor so it is docked first and keeps the bottom strip; the
                    // filled editor takes what is left.
                    _applyButton = new System.Windows.Forms.Button();
                    // The caption is fetched in whichever language KR is set to at this moment.
                    _applyButton.Text = KR.Get("Apply");
                    _applyButton.Dock = DockStyle.Bottom;
                    // Each new button gets its own handler. The previous button was removed from
                    // the panel and disposed above.
                    _applyButton.Click += new System.EventHandler(_applyButton_Click);
                    _panel.Controls.Add(_applyButton);

                    _panel.ResumeLayout(false);
                    _panel.PerformLayout();
                }
                else if (layer is IRasterLayer)
                {
                    _panel.SuspendLayout();

                    _panel.Controls.Clear();

                    _featureCategoryControl = null;
                    _rasterCategoryControl = new RasterCategoryControl();
                    _rasterCategoryControl.Initialize(layer);
                    _rasterCategoryControl.Dock = DockStyle.Fill;
                    _rasterCategoryControl.AutoScroll = true;
                    _rasterCategoryControl.BorderStyle = BorderStyle.FixedSingle;
                    _panel.Controls.Add(_rasterCategoryControl);

                    _applyButton = new System.Windows.Forms.Button();
                    _applyButton.Text = KR.Get("Apply");
                    _applyButton.Dock = DockStyle.Bottom;
                    _applyButton.Click += new System.EventHandler(_applyButton_Click);
                    _panel.Controls.Add(_applyButton);

                    _panel.ResumeLayout(false);
                    _panel.PerformLayout();
                }
                else
                {
                    _panel.Controls.Clear();
                }
            }
            catch (Exception ex) { _panel.ResumeLayout(); MsgBox.Show(ex.Message,Msg.Log); }
        }
        /// <summary>
        /// Applies changes from the editor of the layer shown. Exceptions are caught here, so
        /// a failed apply does not escape the click handler.
        /// </summary>
        void _applyButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (_featureCategoryControl != null)
                {
                    _featureCategoryControl.ApplyChanges();
                }
                if (_rasterCategoryControl != null)
                {
                    _rasterCategoryControl.ApplyChanges();
                }
            }
            catch (Exception ex) { MsgBox.Show(ex.Message,Msg.Log); }
        }
        public void Show()
        {
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
        public void Hide()
        {
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }
        #endregion Methods
    } // public class AlbeTroSymbologyPad : AbstractPadContent
} // namespace
