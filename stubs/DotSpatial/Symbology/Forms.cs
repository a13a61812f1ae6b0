// Stand-in for DotSpatial (DotSpatial.Symbology.Forms): plain working forms: query expression, layer picker, attribute table editor, symbology editors.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Data;

namespace DotSpatial.Symbology.Forms
{
    /// <summary>Asks for a DataTable filter expression (e.g. [NAME] = 'A'), listing the fields to insert.</summary>
    public class SQLExpressionDialog : Form
    {
        readonly ListBox _fields = new ListBox { Dock = DockStyle.Left, Width = 140 };
        readonly TextBox _text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };
        DataTable _table;

        public SQLExpressionDialog()
        {
            Text = "查询表达式";
            Size = new Size(460, 280);
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "确定" };
            ok.Click += (s, e) => { if (Check()) { DialogResult = DialogResult.OK; Close(); } };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(_text);
            Controls.Add(_fields);
            Controls.Add(buttons);
            AcceptButton = ok; CancelButton = cancel;
            _fields.DoubleClick += (s, e) => { if (_fields.SelectedItem != null) _text.SelectedText = "[" + _fields.SelectedItem + "] "; };
        }

        public DataTable Table
        {
            get => _table;
            set { _table = value; SetFields(value?.Columns.Cast<DataColumn>()); }
        }

        public IAttributeSource AttributeSource
        {
            set => SetFields(value?.GetColumns());
        }

        void SetFields(IEnumerable<DataColumn> columns)
        {
            _fields.Items.Clear();
            if (columns != null) foreach (var c in columns) _fields.Items.Add(c.ColumnName);
        }

        public string Expression { get => _text.Text.Trim(); set => _text.Text = value; }

        bool Check()
        {
            if (_table == null || Expression.Length == 0) return true;
            try { _table.Select(Expression); return true; }
            catch (Exception ex) { MessageBox.Show(this, ex.Message, Text); return false; }
        }
    }

    /// <summary>Picks one of the given layers; the choice is in layer1.</summary>
    public class SelectLayer : Form
    {
        readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };
        public ILayer layer1;

        public SelectLayer(IList<ILayer> layers)
        {
            Text = "选择图层";
            Size = new Size(300, 320);
            StartPosition = FormStartPosition.CenterParent;
            foreach (var l in layers) _list.Items.Add(l);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "确定" };
            ok.Click += (s, e) => Choose();
            _list.DoubleClick += (s, e) => Choose();
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(_list);
            Controls.Add(buttons);
            AcceptButton = ok; CancelButton = cancel;
        }

        void Choose()
        {
            layer1 = _list.SelectedItem as ILayer;
            if (layer1 == null) return;
            DialogResult = DialogResult.OK;
            Close();
        }
    }

    /// <summary>The attribute table of a feature layer in a grid, its row selection kept in step with the layer's.</summary>
    public class TableEditorControl : UserControl
    {
        IFeatureLayer _layer;
        readonly GridSelection _selection;

        public TableEditorControl()
        {
            DataGridView = new DataGridView
            {
                Dock = DockStyle.Fill, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AllowUserToAddRows = false,
                AllowUserToDeleteRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells
            };
            _selection = new GridSelection(this);
            DataGridView.SelectionChanged += Grid_SelectionChanged;
            Controls.Add(DataGridView);
        }

        public DataGridView DataGridView { get; }
        /// <summary>When set, selecting rows selects their features on the map.</summary>
        public bool AutoSyncFeature { get; set; }
        /// <summary>True while the grid's selection is being set from the layer's.</summary>
        public bool IgnoreSelectionChanged { get; private set; }
        /// <summary>The features of the selected rows.</summary>
        public ISelection Selection => _selection;

        public IFeatureLayer FeatureLayer
        {
            get => _layer;
            set
            {
                if (_layer != null) _layer.SelectionChanged -= Layer_SelectionChanged;
                _layer = value;
                IgnoreSelectionChanged = true;
                DataGridView.DataSource = value?.DataSet?.DataTable;
                IgnoreSelectionChanged = false;
                if (_layer == null) return;
                _layer.SelectionChanged += Layer_SelectionChanged;
                Layer_SelectionChanged(this, EventArgs.Empty);
            }
        }

        internal IFeature FeatureOf(DataGridViewRow row)
        {
            var dataRow = (row.DataBoundItem as DataRowView)?.Row;
            return dataRow == null ? null : _layer?.DataSet?.Features.FirstOrDefault(f => f.DataRow == dataRow);
        }

        void Layer_SelectionChanged(object sender, EventArgs e)
        {
            if (_layer == null || _syncing) return;
            var rows = new HashSet<DataRow>(_layer.Selection.ToFeatureList().Select(f => f.DataRow));
            IgnoreSelectionChanged = true;
            try
            {
                DataGridView.ClearSelection();
                foreach (DataGridViewRow r in DataGridView.Rows)
                    if (r.DataBoundItem is DataRowView v && rows.Contains(v.Row)) r.Selected = true;
            }
            finally { IgnoreSelectionChanged = false; }
        }

        bool _syncing;

        void Grid_SelectionChanged(object sender, EventArgs e)
        {
            if (IgnoreSelectionChanged || !AutoSyncFeature || _layer == null) return;
            _syncing = true;
            try
            {
                _layer.UnSelectAll();
                _layer.Select(Selection.ToFeatureList());
            }
            finally { _syncing = false; }
        }

        class GridSelection : ISelection
        {
            readonly TableEditorControl _owner;
            public GridSelection(TableEditorControl owner) { _owner = owner; }
            public int Count => _owner.DataGridView.SelectedRows.Count;
            public List<IFeature> ToFeatureList() =>
                _owner.DataGridView.SelectedRows.Cast<DataGridViewRow>().Select(_owner.FeatureOf).Where(f => f != null).ToList();
        }
    }

    /// <summary>Edits a feature layer's symbol (colour, size or width) and its labels (a field shown by each feature).</summary>
    public class FeatureCategoryControl : UserControl
    {
        IFeatureLayer _layer;
        readonly Button _color = new Button { Text = "颜色...", Width = 90 };
        readonly NumericUpDown _size = new NumericUpDown { Minimum = 0, Maximum = 100, DecimalPlaces = 1, Increment = 0.5m, Width = 80 };
        readonly ComboBox _labelField = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        readonly NumericUpDown _labelSize = new NumericUpDown { Minimum = 4, Maximum = 72, DecimalPlaces = 1, Value = 9, Width = 80 };
        Color _chosen;

        public FeatureCategoryControl()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(6) };
            void Row(string label, Control c) { table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }); table.Controls.Add(c); }
            Row("符号颜色", _color);
            Row("大小/线宽", _size);
            Row("标注字段", _labelField);
            Row("标注字号", _labelSize);
            Controls.Add(table);
            _color.Click += (s, e) =>
            {
                using (var dlg = new ColorDialog { Color = _chosen })
                    if (dlg.ShowDialog() == DialogResult.OK) { _chosen = dlg.Color; _color.BackColor = _chosen; }
            };
        }

        public void Initialize(ILayer layer)
        {
            _layer = layer as IFeatureLayer;
            if (_layer == null) return;
            var sym = _layer.Symbolizer;
            _chosen = sym?.GetFillColor() ?? Color.Black;
            _color.BackColor = Color.FromArgb(255, _chosen);
            double size = sym is PointSymbolizer ps && ps.Symbols.Count > 0 ? ps.Symbols[0].Size
                : sym is LineSymbolizer ls ? ls.Width : sym is PolygonSymbolizer pg ? pg.OutlineWidth : 1;
            _size.Value = (decimal)Math.Min(100, Math.Max(0, size));
            _labelField.Items.Clear();
            _labelField.Items.Add("（无）");
            if (_layer.DataSet?.DataTable != null)
                foreach (DataColumn c in _layer.DataSet.DataTable.Columns) _labelField.Items.Add(c.ColumnName);
            var ll = _layer.LabelLayer as LabelLayer;
            string field = ll?.Expression?.Trim('[', ']');
            _labelField.SelectedIndex = _layer.ShowLabels && field != null && _labelField.Items.Contains(field) ? _labelField.Items.IndexOf(field) : 0;
            if (ll?.Symbolizer != null) _labelSize.Value = (decimal)Math.Min(72, Math.Max(4, ll.Symbolizer.FontSize));
        }

        /// <summary>
        /// Only the layer's first-category symbolizer (colour and size or width) and its label
        /// settings are changed here, whereas DotSpatial's FeatureCategoryControl edits the layer's
        /// whole category scheme.
        /// </summary>
        public void ApplyChanges()
        {
            if (_layer == null) return;
            var sym = _layer.Symbolizer;
            switch (sym)
            {
                case PointSymbolizer ps: ps.SetFillColor(_chosen); ps.SetSize((double)_size.Value); break;
                case LineSymbolizer ls: ls.SetFillColor(_chosen); ls.SetWidth((double)_size.Value); break;
                case PolygonSymbolizer pg: pg.SetFillColor(_chosen); pg.OutlineWidth = (double)_size.Value; break;
            }
            if (_labelField.SelectedIndex > 0)
            {
                var ll = _layer.LabelLayer as LabelLayer ?? new Controls.MapLabelLayer();
                ll.Expression = "[" + _labelField.SelectedItem + "]";
                ll.Symbolizer.FontSize = (float)_labelSize.Value;
                ll.CreateLabels();
                _layer.LabelLayer = ll;
                _layer.ShowLabels = true;
            }
            else _layer.ShowLabels = false;
            _layer.Invalidate();
        }
    }

    /// <summary>Edits a raster layer's opacity.</summary>
    public class RasterCategoryControl : UserControl
    {
        Controls.MapRasterLayer _layer;
        readonly NumericUpDown _opacity = new NumericUpDown { Minimum = 0, Maximum = 100, Value = 100 };

        public RasterCategoryControl()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6) };
            panel.Controls.Add(new Label { Text = "不透明度 %", AutoSize = true });
            panel.Controls.Add(_opacity);
            Controls.Add(panel);
        }

        /// <summary>
        /// Only the raster symbolizer's opacity is read and written in this stub, whereas
        /// DotSpatial's RasterCategoryControl edits the raster's colour scheme and categories.
        /// </summary>
        public void Initialize(ILayer layer)
        {
            _layer = layer as Controls.MapRasterLayer;
            if (_layer != null) _opacity.Value = (decimal)Math.Round(_layer.Symbolizer.Opacity * 100);
        }

        public void ApplyChanges()
        {
            if (_layer == null) return;
            _layer.Symbolizer.Opacity = (float)_opacity.Value / 100f;
            _layer.Invalidate();
        }
    }
}
