/*
 * Gives tree nodes a parent link, a child list, depth queries and a non-generic enumerator over a
 * snapshot of the children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

#nullable disable
/// <summary>
/// Base of the nodes of a tree of polygon paths: Accept adds a child node for a path (Line2), and a
/// node counts its depth along its parent chain.
/// </summary>
internal abstract class PolygonTreeNode : IEnumerable
{
  internal PolygonTreeNode Parent;
  internal List<PolygonTreeNode> Children;

  internal abstract PolygonTreeNode Accept(Line2 p0);

  public PolygonTreeNode(PolygonTreeNode a = null)
  {
    this.Children = new List<PolygonTreeNode>();
    // Only the upward link is set; the node is not added to the parent's Children here.
    this.Parent = a;
  }

  public IEnumerator GetEnumerator() => new PolygonTreeNode.ChildEnumerator(this.Children);

  public bool HasEvenDepth() => this.ComputeHasEvenDepth();

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private int ComputeDepth()
  {
    int depth = 0;
    // Counts links up to the root, so a root has depth 0 and its grandchildren have depth 2.
    for (PolygonTreeNode node = this.Parent; node != null; node = node.Parent)
      ++depth;
    return depth;
  }

  public int Depth() => this.ComputeDepth();

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private bool ComputeHasEvenDepth()
  {
    int depth = this.ComputeDepth();
    // Depth 0 is excluded, so a root returns false, while depths 2, 4 and so on return true.
    return depth != 0 && (depth & 1) == 0;
  }

  public int ChildCount() => this.Children.Count;

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void ClearChildren() => this.Children.Clear();

  private sealed class ChildEnumerator : IEnumerator
  {
    private readonly List<PolygonTreeNode> items;
    private int position = -1;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ChildEnumerator(List<PolygonTreeNode> a) => this.items = new List<PolygonTreeNode>(a);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool MoveNext()
    {
      ++this.position;
      return this.position < this.items.Count;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Reset() => this.position = -1;

    public object Current
    {
      get
      {
        // Throws before the first MoveNext, after Reset, or once MoveNext has returned false.
        if (this.position < 0 || this.position >= this.items.Count)
          throw new InvalidOperationException();
        return this.items[this.position];
      }
    }
  }
}
