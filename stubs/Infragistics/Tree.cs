// Stand-in for the Infragistics UltraTree (Infragistics.Win.UltraWinTree), not served: a
// TreeView whose nodes are found by key and whose active node raises AfterActivate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
	public enum SelectType { Default, None, Single, Extended }
	public enum CellClickAction { Default, ActivateCell, EditCell, SelectNodeOnly }

	public class Override
	{
		public Appearance NodeAppearance { get; set; }
		public SelectType SelectionType { get; set; }
		public CellClickAction CellClickAction { get; set; }
	}

	public class TreeNodesCollection : IEnumerable<UltraTreeNode>
	{
		private readonly TreeNodeCollection _nodes;

		internal TreeNodesCollection(TreeNodeCollection nodes)
		{
			_nodes = nodes;
		}

		public int Count { get { return _nodes.Count; } }
		public UltraTreeNode this[int index] { get { return (UltraTreeNode)_nodes[index]; } }
		public UltraTreeNode this[string key] { get { return (UltraTreeNode)_nodes[key]; } }

		public void AddRange(UltraTreeNode[] nodes) { _nodes.AddRange(nodes); }

		public IEnumerator<UltraTreeNode> GetEnumerator()
		{
			foreach (TreeNode node in _nodes)
				yield return (UltraTreeNode)node;
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class UltraTreeNode : TreeNode
	{
		public string Key
		{
			get { return Name; }
			set { Name = value; }
		}

		public new TreeNodesCollection Nodes { get { return new TreeNodesCollection(base.Nodes); } }

		public Override Override { get; set; }

		public void BringIntoView() { EnsureVisible(); }
	}

	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(UltraTreeNode node) { TreeNode = node; }
		public UltraTreeNode TreeNode { get; private set; }
	}

	public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

	public class UltraTree : TreeView, System.ComponentModel.ISupportInitialize
	{
		public event AfterNodeChangedEventHandler AfterActivate;

		public new TreeNodesCollection Nodes { get { return new TreeNodesCollection(base.Nodes); } }

		public Override Override { get; set; }
		/// <summary>
		/// These looks only keep their value in this stub and change nothing drawn, unlike the
		/// Infragistics tree.
		/// </summary>
		public Color NodeConnectorColor { get; set; }
		public Color ImageTransparentColor { get; set; }
		public DefaultableBoolean DrawsFocusRect { get; set; }

		/// <summary>
		/// Here the active node is simply the TreeView's selected node, and AfterActivate fires
		/// from AfterSelect; the Infragistics tree keeps activation and selection apart.
		/// </summary>
		public UltraTreeNode ActiveNode
		{
			get { return SelectedNode as UltraTreeNode; }
			set { SelectedNode = value; }
		}

		public void BeginInit() { }
		public void EndInit() { }

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			if (AfterActivate != null)
				AfterActivate(this, new NodeEventArgs(e.Node as UltraTreeNode));
		}
	}
}
