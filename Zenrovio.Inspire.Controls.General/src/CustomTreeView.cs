// The tree view of Zenrovio.Inspire.Main's RetrieveSessionPanel, which tells a double-click on a leaf node apart.
using System;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// A tree view that raises LeafNodeDoubleClick when a node without child nodes is double-clicked.
    /// </summary>
    public class CustomTreeView : TreeView
    {
        public event EventHandler LeafNodeDoubleClick;

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            if (e.Node != null && e.Node.Nodes.Count == 0)
            {
                LeafNodeDoubleClick?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
