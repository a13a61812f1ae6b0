/*
 * Hosts DotSpatial's TableEditorControl in a panel that the workbench shows as a pad, and ties row
 * selection in that table to the feature property pad and the feature image pad. SetContent builds
 * the editor on its first call, binds it to a feature layer and subscribes to the grid's
 * SelectionChanged; passing null hides the editor and clears both other pads. When a row is
 * selected, its cells are copied into a column-name-to-text dictionary for the property pad, and
 * every column whose name contains "PATH" in any case, or "路径", is tried as an image file. Show
 * and Hide find the pad's descriptor through the workbench by this class's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ICSharpCode.SharpDevelop.Gui;

using DotSpatial.Symbology;
using DotSpatial.Symbology.Forms;

using AlbeTro;

namespace AlbeTro
{
	
	/// <summary>
	/// The Pad for editing attribute.
	/// </summary>
	public class AlbeTroAttributePad : AbstractPadContent
	{
		/// <summary>
		/// The panel is the pad's Control for its whole lifetime; the editor is placed inside it
		/// rather than replacing it.
		/// </summary>
		private Panel _panel = new Panel();
		/// <summary>
		/// Stays null until the first SetContent call, so the TableEditorControl property also
		/// returns null before then.
		/// </summary>
		private TableEditorControl _attributeEditor = null;

		public TableEditorControl TableEditorControl {
			get {
				return _attributeEditor;
			}
		}

		public IFeatureLayer FeatureLayer { get; set; }

		public override Control Control {
			get {
				return _panel;
			}
		}

		/// <summary>
        /// 打开界面
        /// </summary>
		public void Show()
        {
            // The descriptor is looked up by runtime type through the workbench, not taken from
            // this instance.
            WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public void Hide()
        {
            WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }

		public AlbeTroAttributePad()
		{
			_panel.Dock = DockStyle.Fill;
			_panel.BorderStyle = BorderStyle.FixedSingle;
		}

		/// <summary>
		/// Keeps the control's font family but forces 10 points and regular style; null is ignored,
		/// and any exception while building the font is swallowed, leaving the old font in place.
		/// </summary>
		public void SetFont(Control control)
		{
			try {
				if(control != null) {
					Font font = control.Font;
					font = new Font(font.Name, 10f, FontStyle.Regular);
					control.Font = new Font(font.Name, font.Size, FontStyle.Regular);
				}
			}
			catch {
			}
		}

		public void SetContent(IFeatureLayer featureLayer)
		{
			FeatureLayer = featureLayer;
			// Built only once; later calls reuse this editor, so AlbeTroGlobal.AutoSyncFeature is
			// read only at the first call.
			if(_attributeEditor == null) {
				_panel.SuspendLayout();
				_panel.Controls.Clear();
				_attributeEditor = new TableEditorControl();
				_attributeEditor.Dock = DockStyle.Fill;
				_attributeEditor.AutoScroll = true;
				_attributeEditor.AutoSyncFeature = AlbeTroGlobal.AutoSyncFeature;
				SetFont(_attributeEditor);
				_panel.Controls.Add(_attributeEditor);
				_panel.ResumeLayout(false);
				_panel.PerformLayout();
			}

			// Puts the editor back into the panel if other code removed it after creation.
			if(!_panel.Controls.Contains(_attributeEditor)) {
				_panel.Controls.Add(_attributeEditor);
			}

			if(featureLayer != null) {
				_attributeEditor.Visible = true;
				if(featureLayer.DataSet != null) {
					// AddFid is called on the layer's dataset before the layer is handed to the
					// editor.
					featureLayer.DataSet.AddFid();
				}
				_attributeEditor.FeatureLayer = featureLayer;
				if(AlbeTroService.GetFeatureImagePad() != null) {
					AlbeTroService.GetFeatureImagePad().PictureBox.Visible = true;
				}
				// Removing before adding keeps exactly one subscription when SetContent runs again
				// for a new layer; without the removal each call would add another handler and
				// every selection would be processed several times.
				TableEditorControl.DataGridView.SelectionChanged -= new EventHandler(TableEditorControl_SelectionChanged);
				TableEditorControl.DataGridView.SelectionChanged += new EventHandler(TableEditorControl_SelectionChanged);
			}
			else {
				// With a null layer the editor is hidden and unbound, the picture is hidden and
				// emptied, and the property grid is cleared.
				_attributeEditor.Visible = false;
				_attributeEditor.FeatureLayer = featureLayer;
				if(AlbeTroService.GetFeatureImagePad() != null) {
					AlbeTroService.GetFeatureImagePad().PictureBox.Visible = false;
					AlbeTroService.GetFeatureImagePad().PictureBox.Image = null;
				}
				AlbeTroService.GetFeaturePropertyPad().PropertyGrid.SelectedObject = null;
			}
		}

		private void TableEditorControl_SelectionChanged(object sender, EventArgs e)
		{
			// Lets the editor suppress this handler while it changes the selection itself.
			if(TableEditorControl.IgnoreSelectionChanged) return;
			// Any exception below silently ends the handler, leaving the pads as far as they were
			// updated.
			try {
				if(TableEditorControl.Selection != null && TableEditorControl.Selection.Count > 0) {
					// Only the first entry of SelectedRows is shown; other selected rows are
					// ignored.
					int rowIndex = TableEditorControl.DataGridView.SelectedRows[0].Index;
					DataGridView grid = TableEditorControl.DataGridView;
					Dictionary<string, string> values = new Dictionary<string, string>();
					for(int col = 0; col < grid.ColumnCount; col++) {
						string name = grid.Columns[col].Name;
						// Convert.ToString gives an empty string for a null or DBNull cell, so
						// every column gets an entry.
						string value = Convert.ToString(grid[col, rowIndex].Value);
						// Add throws on two columns with the same name; the catch then ends the
						// handler before the property pad is updated.
						values.Add(name, value);
					}
					AlbeTroService.GetFeaturePropertyPad().PropertyGrid.SelectedObject = new DictionaryPropertyGridAdapter(values);

					// The photo is hidden, released and cleared before the search. A row with no
					// matching column or file therefore ends with no picture.
					if(AlbeTroService.GetFeatureImagePad() != null) {
						AlbeTroService.GetFeatureImagePad().PictureBox.Visible = false;
						if(AlbeTroService.GetFeatureImagePad().PictureBox.Image != null)
							AlbeTroService.GetFeatureImagePad().PictureBox.Image.Dispose();
						AlbeTroService.GetFeatureImagePad().PictureBox.Image = null;
					}

					// 显示路径字段指向的图片
					foreach(KeyValuePair<string, string> pair in values) {
						// Example: "ImagePath" matches through ToUpper, "照片路径" matches the second
						// test; when several matching columns point to existing files, each load
						// replaces the previous one and the last wins.
						if(pair.Key.ToUpper().IndexOf("PATH") >= 0 || pair.Key.IndexOf("路径") >= 0) {
							string imageFile = pair.Value.ToString();
							if(File.Exists(imageFile)) {
								if(AlbeTroService.GetFeatureImagePad() != null) {
									AlbeTroService.GetFeatureImagePad().PictureBox.Visible = true;
									// The previous image was disposed above before this replaces
									// it; Tag keeps the loaded file's path.
									AlbeTroService.GetFeatureImagePad().PictureBox.Image = Image.FromFile(imageFile);
									AlbeTroService.GetFeatureImagePad().PictureBox.Tag = imageFile;
								}
							}
						}
					}
				}
			}
			catch {
			}
		}
	}
}
