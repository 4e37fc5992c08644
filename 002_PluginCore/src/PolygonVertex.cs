using System;

/// <summary>
/// A vertex of a contour ring in PolygonTriangulator: Parent is the previous vertex, Left the next,
/// Right the twin made when a diagonal splits the vertex. It starts unlinked with Free flags, and
/// its index is fixed at construction.
/// </summary>
internal sealed class PolygonVertex
	{
		private int index;

		public Double2 Point;

		public PolygonVertex Parent;

		public PolygonVertex Left;

		public PolygonVertex Right;

		public VertexKind Flags;

		public PolygonVertex Next;

		public PolygonVertex(Double2 point, int index)
		{
			this.index = index;
			Point = point;
			Parent = null;
			Left = null;
			Right = null;
			Flags = VertexKind.Free;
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
