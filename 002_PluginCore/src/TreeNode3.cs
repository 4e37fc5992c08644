using System;

/// <summary>
/// Node linked to a parent, two children and a next node; it starts unlinked with Free flags, and
/// its index is fixed at construction.
/// </summary>
internal sealed class TreeNode3
	{
		private int index;

		public Double2 Point;

		public TreeNode3 Parent;

		public TreeNode3 Left;

		public TreeNode3 Right;

		public NodeFlags2 Flags;

		public TreeNode3 Next;

		public TreeNode3(Double2 point, int index)
		{
			this.index = index;
			Point = point;
			Parent = null;
			Left = null;
			Right = null;
			Flags = NodeFlags2.Free;
			Next = null;
		}

		public int GetIndex()
		{
			return index;
		}

		public double GetX()
		{
			return Point.X;
		}

		public double GetY()
		{
			return Point.Y;
		}
	}
