// Stand-in for DotSpatial (DotSpatial.Controls): the legend, a plain tree of the map's layers with check boxes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Symbology;

namespace DotSpatial.Controls
{
    public class ItemMouseEventArgs : MouseEventArgs
    {
        public ItemMouseEventArgs(MouseEventArgs e, ILegendItem item) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { Item = item; }
        /// <summary>The layer (or map frame) under the mouse.</summary>
        public ILegendItem Item { get; }
    }

    public class Legend : UserControl
    {
        /// <summary>
        /// The legend here is a WinForms TreeView with check boxes, whereas DotSpatial's own Legend
        /// paints its items itself.
        /// </summary>
        readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true, HideSelection = false, FullRowSelect = true };
        bool _filling, _checkedInClick;

        public Legend()
        {
            Controls.Add(_tree);
            _tree.AfterCheck += Tree_AfterCheck;
            _tree.NodeMouseClick += Tree_NodeMouseClick;
            _tree.MouseUp += (s, e) => OnMouseUp(e);
            var menu = new ContextMenuStrip();
            menu.Items.Add("添加图层...", null, (s, e) => { foreach (var f in RootNodes.OfType<MapFrame>()) { f.OnChinaRayAddLayer(); break; } });
            _tree.ContextMenuStrip = menu;
        }

        /// <summary>The map frames shown; each frame's LegendItems are its layers.</summary>
        public List<ILegendItem> RootNodes { get; } = new List<ILegendItem>();

        public event EventHandler<ItemMouseEventArgs> ItemMouseUp;
        public event EventHandler<ItemMouseEventArgs> CheckBoxMouseUp;

        /// <summary>Rebuilds the tree: top layer first, each with its visibility check box.</summary>
        public void RefreshNodes()
        {
            if (IsDisposed) return;
            _filling = true;
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            foreach (var root in RootNodes)
            {
                var rn = new TreeNode(root.LegendText) { Tag = root, Checked = root.Checked };
                _tree.Nodes.Add(rn);
                foreach (var item in root.LegendItems.Reverse())
                {
                    var n = new TreeNode(item.LegendText ?? "") { Tag = item, Checked = item.Checked };
                    rn.Nodes.Add(n);
                    if (item.IsSelected) _tree.SelectedNode = n;
                }
                rn.Expand();
            }
            _tree.EndUpdate();
            _filling = false;
        }

        void Tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (_filling || !(e.Node.Tag is ILegendItem item)) return;
            _checkedInClick = true;
            if (item is IMapFrame frame)
                foreach (var l in frame.LegendItems) l.Checked = e.Node.Checked;
            else item.Checked = e.Node.Checked;
            if (item is IMapFrame) RefreshNodes();
            var p = _tree.PointToClient(MousePosition);
            // The stub raises this after any change to a check box, including one made from the
            // keyboard, and uses the cursor's current position as the point; DotSpatial raises it
            // from the mouse-up on a check box.
            CheckBoxMouseUp?.Invoke(this, new ItemMouseEventArgs(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0), item));
        }

        void Tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (_checkedInClick) { _checkedInClick = false; return; }
            if (!(e.Node.Tag is ILegendItem item)) return;
            _tree.SelectedNode = e.Node;
            if (item is IMapLayer layer)
                foreach (var frame in RootNodes.OfType<MapFrame>().Where(f => f.Layers.Contains(layer)))
                    frame.Layers.SelectedLayer = layer;
            ItemMouseUp?.Invoke(this, new ItemMouseEventArgs(e, item));
        }
    }
}
