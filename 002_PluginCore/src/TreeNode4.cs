internal sealed class TreeNode4
{
    public TreeNode4(Cell token, NodeFlags data, TreeNode4 right)
    {
        this.Token = token;
        this.Data = data;
        this.Left = null;
        this.Right = right;
    }

    public readonly Cell Token;

    public TreeNode4 Left;

    public TreeNode4 Right;

    public NodeFlags Data;
}
