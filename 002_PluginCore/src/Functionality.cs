/*
 * Holds a tree of Line2 values. Accept creates a child node holding the given line under the node
 * it is called on and returns that child, and ComputeTotal adds ListOps.ken of each node's value
 * over the whole subtree, counting a node with a null value as zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal partial class TreeNode : PolygonTreeNode
{
    private Line2 value;

    public Line2 GetValue()
    {
        return value;
    }

    private void SetValue(Line2 line)
    {
        value = line;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal override PolygonTreeNode Accept(Line2 line)
    {
        var node = new TreeNode(this);
        node.SetValue(line);
        Children.Add(node);
        return node;
    }

    public TreeNode this[int index]
    {
        get
        {
            // Indexes outside 0 to Count-1 throw InvalidOperationException rather than the list's
            // own out-of-range exception.
            if (index < 0 || index >= Children.Count)
            {
                throw new InvalidOperationException();
            }
            return (TreeNode)Children[index];
        }
    }

    public TreeNode GetChild(int index)
    {
        return this[index];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double ComputeTotal()
    {
        double total = GetValue() == null ? 0d : ListOps.ken(GetValue());
        foreach (TreeNode child in Children)
        {
            total += child.ComputeTotal();
        }
        return total;
    }
}
