/*
 * A tree node that carries a scale and a transform list. Accept adds a child that copies the
 * parent's scale and whose transform is the line scaled by the inverse of that scale.
 * ComputeTotalScale sums the measured transforms over the whole subtree.
 */
using System;

internal partial class ScaledNode : PolygonTreeNode
{
    private double scale;
    private FixedCellList transform;

    internal double GetScale()
    {
        return this.scale;
    }

    internal void SetScale(double value)
    {
        this.scale = value;
    }

    public FixedCellList GetTransform()
    {
        return this.transform;
    }

    private void SetTransform(FixedCellList value)
    {
        this.transform = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal override PolygonTreeNode Accept(Line2 line)
    {
        var node = new ScaledNode(this);
        node.SetScale(this.GetScale());
        // With a scale of 4, for example, the line is scaled by 0.25.
        node.SetTransform(ListOps.Scale(line, 1d / this.GetScale()));
        Children.Add(node);
        return node;
    }

    public ScaledNode this[int index]
    {
        get
        {
            // An index outside 0 to Count-1 throws InvalidOperationException.
            if (index < 0 || index >= Children.Count)
            {
                throw new InvalidOperationException();
            }

            // The cast throws if a child is not a ScaledNode; the foreach in ComputeTotalScale
            // casts the same way.
            return (ScaledNode)Children[index];
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public double ComputeTotalScale()
    {
        // A node without a transform adds 0, but its children are still summed recursively.
        double total = this.GetTransform() == null ? 0d : ListOps.Measure(this.GetTransform());

        foreach (ScaledNode child in Children)
        {
            total += child.ComputeTotalScale();
        }

        return total;
    }
}
