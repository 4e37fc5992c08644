/*
 * Builds a tree of metric nodes that each hold an optional NodeValue. Total adds a node's own
 * value to the totals of all of its descendants.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class MetricNode : NodeBase
{
    private NodeValue _value;

    public NodeValue GetValue()
    {
        return _value;
    }

    private void SetValue(NodeValue value)
    {
        _value = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal override NodeBase AddChild(NodeValue value)
    {
        // The new node gets this node as its parent, and its value is set only after it is
        // constructed.
        NodeBase child = new MetricNode(this);
        (child as MetricNode).SetValue(value);
        Children.Add(child);
        return child;
    }

    public MetricNode this[int index]
    {
        get
        {
            return GetChild(index);
        }
    }

    public MetricNode GetChild(int index)
    {
        // An out-of-range index throws InvalidOperationException, not ArgumentOutOfRangeException.
        if (index < 0 || index >= Children.Count)
        {
            throw new InvalidOperationException();
        }
        return (MetricNode)Children[index];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public double Total()
    {
        // A null value counts as 0. For example, a null root with children valued 2 and 3 totals
        // 5.
        double total = GetValue() == null ? 0d : ValueFormatter.ToDouble(GetValue());
        foreach (MetricNode child in Children)
        {
            total += child.Total();
        }
        return total;
    }
}
