using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

#nullable disable
internal abstract class TreeNode5 : IEnumerable
{
  internal TreeNode5 Parent;
  internal List<TreeNode5> Children;

  internal abstract TreeNode5 Accept(Line2 p0);

  public TreeNode5(TreeNode5 a = null)
  {
    this.Children = new List<TreeNode5>();
    this.Parent = a;
  }

  public IEnumerator GetEnumerator() => (IEnumerator) new TreeNode5.ChildEnumerator(this.Children);

  public bool HasEvenDepth() => this.ComputeHasEvenDepth();

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private int ComputeDepth()
  {
    int num = 0;
    // Walks up the parent chain, so the cost is proportional to depth and a cycle would never end.
    for (TreeNode5 node = this.Parent; node != null; node = node.Parent)
      ++num;
    return num;
  }

  public int Depth() => this.ComputeDepth();

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private bool ComputeHasEvenDepth()
  {
    int num = this.ComputeDepth();
    // Depth 0 (the root) counts as odd, so only depths 2, 4 and so on give true.
    return num != 0 && (num & 1) == 0;
  }

  public int ChildCount() => this.Children.Count;

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void ClearChildren() => this.Children.Clear();

  private sealed class ChildEnumerator : IEnumerator
  {
    private readonly List<TreeNode5> items;
    private int position = -1;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ChildEnumerator(List<TreeNode5> a) => this.items = new List<TreeNode5>((IEnumerable<TreeNode5>) a);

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
        // Before the first MoveNext and after the last one, this throws rather than returning
        // null.
        if (this.position < 0 || this.position >= this.items.Count)
          throw new InvalidOperationException();
        return (object) this.items[this.position];
      }
    }
  }
}
