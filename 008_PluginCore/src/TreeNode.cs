/// <summary>
/// Tree node with a Double2 value and a parent link; Index starts at -1 until it is assigned.
/// </summary>
internal sealed class TreeNode
{
    public Double2 Node;
    public int Index;
    public TreeNode Parent;

    public TreeNode()
    {
        this.Index = -1;
    }
}
