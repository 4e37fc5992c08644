/*
 * Tree node holding one Cell, with parent, sibling and child links and a depth.
 */
using System.Collections.Generic;

internal sealed class TreeNode2
{
	public TreeNode2 Parent;

	public TreeNode2 Sibling;

	public Cell Payload;

	public int Depth;

	public List<TreeNode2> Children;

	public TreeNode2(Cell payload)
	{
		Payload = payload;
	}
}
