/*
 * Stores a point, a fixed index, parent, child and next links starting null, and a kind starting
 * as regular.
 */
using Autodesk.Revit.DB;

internal sealed class Node
{
	/// <summary>
	/// Set only in the constructor and read through GetIndex.
	/// </summary>
	private int index;

	public Double2 Position;

	public Node Parent;

	public Node Left;

	public Node Right;

	public NodeKind Kind;

	public Node Next;

	public Node(Double2 position, int index)
	{
		this.index = index;
		Position = position;
		Parent = null;
		Left = null;
		Right = null;
		Kind = NodeKind.Regular;
		Next = null;
	}

	public int GetIndex()
	{
		return index;
	}

	public double GetX()
	{
		return Position.X;
	}

	public double GetY()
	{
		return Position.Y;
	}
}
