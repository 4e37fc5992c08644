/*
 * A tree node holding a RoundedPoint. The constructor sets only Item, leaving Parent, Next, Depth
 * and Children at their defaults.
 */
using System.Collections.Generic;

[NullableContext(2)]
[Nullable(0)]
internal sealed class TreeNode2
{
    public TreeNode2            Parent;

    public TreeNode2            Next;

    public RoundedPoint           Item;

    public int                  Depth;

    public List<TreeNode2>      Children;

    public TreeNode2(RoundedPoint item)
    {
        Item = item;
    }
}
