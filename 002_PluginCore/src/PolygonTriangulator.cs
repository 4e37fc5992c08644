/*
 * Triangulates a polygon outline with optional holes by first splitting it into y-monotone pieces
 * and then triangulating each piece. BuildNodes turns every contour into a ring of PolygonVertex
 * objects linked through Parent (previous) and Left (next), classifies each vertex, and sweeps
 * from top to bottom inserting diagonals. CollectPolygons then walks the Left links to pull out
 * each resulting ring, TriangulateMonotone adds diagonals inside one piece, and a second
 * CollectPolygons yields the triangles. AddDiagonal splits a ring by inserting linked copies of
 * its two endpoints, and Flags is reused as a different marker in each phase. The isReversed field
 * is reset at the start of each public call and decides the winding of the output.
 */
using System;
using System.Collections.Generic;

internal sealed class PolygonTriangulator
{
	/// <summary>
	/// Set when AddContour had to reverse the outer contour; the output then swaps the first two
	/// corners of each triangle to undo that reversal.
	/// </summary>
	bool isReversed;

	public void ReportInvalidInput(List<Double2> outline, List<List<Double2>> holes, bool isClockwise)
	{
	}

	/// <summary>
	/// Returns each triangle as three points, taken from the three-vertex rings that
	/// CollectPolygons finds after TriangulateMonotone has split every monotone piece.
	/// </summary>
	public List<Double2[]> Triangulate(List<Double2> outline, List<List<Double2>> holes)
	{
		isReversed = false;
		List<PolygonVertex> nodes = BuildNodes(outline, holes);
		List<List<PolygonVertex>> polygons = CollectPolygons(nodes);
		List<List<PolygonVertex>> triangles = new List<List<PolygonVertex>>();
		foreach (List<PolygonVertex> polygon in polygons)
		{
			TriangulateMonotone(polygon);
			triangles.AddRange(CollectPolygons(polygon));
		}
		List<Double2[]> result = new List<Double2[]>();
		foreach (List<PolygonVertex> triangle in triangles)
		{
			// A ring that is not a triangle is passed to ReportInvalidInput, and processing
			// continues with its first three vertices; CollectPolygons already drops rings of
			// fewer than three.
			if (triangle.Count != 3)
			{
				ReportInvalidInput(outline, holes, isClockwise: false);
			}
			Double2[] points;
			if (isReversed)
			{
				points = new Double2[3]
				{
					triangle[1].Point,
					triangle[0].Point,
					triangle[2].Point
				};
			}
			else
			{
				points = new Double2[3]
				{
					triangle[0].Point,
					triangle[1].Point,
					triangle[2].Point
				};
			}
			result.Add(points);
		}
		return result;
	}

	/// <summary>
	/// Copies the arrays into lists and delegates to the list overload; holes is read through
	/// holes.Length here, so it must not be null.
	/// </summary>
	public int[] TriangulateIndices(Double2[] outline, Double2[][] holes)
	{
		List<List<Double2>> holeLists = new List<List<Double2>>();
		for (int i = 0; i < holes.Length; i++)
		{
			List<Double2> hole = new List<Double2>();
			for (int j = 0; j < holes[i].Length; j++)
			{
				hole.Add(holes[i][j]);
			}
			holeLists.Add(hole);
		}
		return TriangulateIndices(new List<Double2>(outline), holeLists);
	}

	/// <summary>
	/// Same pipeline as Triangulate but emits vertex indices. Each index is the point's position in
	/// the caller's input, counting the outline first and then each hole in turn; for example, with
	/// a 4-point outline and a 3-point hole, the hole points are 4, 5 and 6.
	/// </summary>
	public int[] TriangulateIndices(List<Double2> outline, List<List<Double2>> holes)
	{
		isReversed = false;
		List<PolygonVertex> nodes = BuildNodes(outline, holes);
		List<List<PolygonVertex>> polygons = CollectPolygons(nodes);
		List<List<PolygonVertex>> triangles = new List<List<PolygonVertex>>();
		foreach (List<PolygonVertex> polygon in polygons)
		{
			TriangulateMonotone(polygon);
			triangles.AddRange(CollectPolygons(polygon));
		}
		// Three slots per triangle, filled in order through position.
		int[] indices = new int[triangles.Count * 3];
		int position = 0;
		foreach (List<PolygonVertex> triangle in triangles)
		{
			if (triangle.Count != 3)
			{
				ReportInvalidInput(outline, holes, isClockwise: false);
			}
			if (isReversed)
			{
				indices[position++] = triangle[1].GetIndex();
				indices[position++] = triangle[0].GetIndex();
				indices[position++] = triangle[2].GetIndex();
			}
			else
			{
				indices[position++] = triangle[0].GetIndex();
				indices[position++] = triangle[1].GetIndex();
				indices[position++] = triangle[2].GetIndex();
			}
		}
		return indices;
	}

	/// <summary>
	/// Defines the sweep order: higher Y first, and on equal Y the smaller X first. For example,
	/// (0,2), (-1,1) and (3,1) sort in that order.
	/// </summary>
	static int CompareNodes(PolygonVertex a, PolygonVertex b)
	{
		if (a.GetY() != b.GetY())
		{
			return b.GetY().CompareTo(a.GetY());
		}
		return a.GetX().CompareTo(b.GetX());
	}

	/// <summary>
	/// Triangulates one y-monotone ring with the stack method, reusing Flags as a chain label: the
	/// top vertex's Left neighbour is labelled Split and its Parent neighbour Start. Diagonals are
	/// collected first and applied at the end through AddDiagonal, which appends vertex copies to
	/// polygon. A three-vertex ring skips both the loop and the final pass, so it gets no
	/// diagonals.
	/// </summary>
	void TriangulateMonotone(List<PolygonVertex> polygon)
	{
		polygon.Sort(PolygonTriangulator.CompareNodes);
		foreach (PolygonVertex node in polygon)
		{
			node.Flags = VertexKind.Regular;
		}
		// Seeds the two chains from the top vertex, which itself stays Regular; AssignChain then
		// carries a label down to each later vertex from a labelled neighbour.
		polygon[0].Left.Flags = VertexKind.Split;
		polygon[0].Parent.Flags = VertexKind.Start;
		AssignChain(polygon[1]);
		List<PolygonVertex[]> diagonals = new List<PolygonVertex[]>();
		Stack<PolygonVertex> stack = new Stack<PolygonVertex>();
		stack.Push(polygon[0]);
		stack.Push(polygon[1]);
		// Runs from the third vertex to the second-to-last, because the last vertex is handled
		// after the loop.
		for (int i = 2; i < polygon.Count - 1; i++)
		{
			AssignChain(polygon[i]);
			// Opposite chain: every stacked vertex except the bottom one can see the current
			// vertex, so each gets a diagonal, and the stack restarts with the previous and
			// current vertices.
			if (polygon[i].Flags != stack.Peek().Flags)
			{
				while (stack.Count > 1)
				{
					diagonals.Add(new PolygonVertex[2]
					{
						polygon[i],
						stack.Pop()
					});
				}
				stack.Pop();
				stack.Push(polygon[i - 1]);
				stack.Push(polygon[i]);
				continue;
			}
			PolygonVertex last = stack.Pop();
			bool popped = true;
			while (popped && stack.Count > 0)
			{
				popped = false;
				// Same chain: the angle at the current vertex, from the new stack top round to the
				// last popped vertex, decides whether the diagonal to that stack top is accepted;
				// which side counts depends on the chain. An angle of exactly 0 (collinear) stops
				// the popping.
				double angle = GetAngleBetween(polygon[i].Point, last.Point, stack.Peek().Point);
				if (angle != 0.0)
				{
					if ((angle <= Math.PI && polygon[i].Flags == VertexKind.Start) || (angle > Math.PI && polygon[i].Flags == VertexKind.Split))
					{
						last = stack.Pop();
						diagonals.Add(new PolygonVertex[2]
						{
							polygon[i],
							last
						});
						popped = true;
					}
				}
			}
			stack.Push(last);
			stack.Push(polygon[i]);
		}
		// The top stacked vertex is a ring neighbour of the bottom vertex, so it is dropped. The
		// bottom vertex then gets a diagonal to every other stacked vertex except the deepest one.
		stack.Pop();
		while (stack.Count > 1)
		{
			diagonals.Add(new PolygonVertex[2]
			{
				polygon[polygon.Count - 1],
				stack.Pop()
			});
		}
		// Applying the diagonals only after the loop keeps the Left and Parent links unchanged
		// while AssignChain reads them.
		foreach (PolygonVertex[] diagonal in diagonals)
		{
			AddDiagonal(diagonal[0], diagonal[1], polygon);
		}
	}

	/// <summary>
	/// Builds the vertex rings for all contours, then splits them into monotone pieces with a
	/// top-to-bottom sweep. edges holds the active edges, each named by the vertex it runs from
	/// towards its Left neighbour, and that vertex's Next holds the edge's current helper, the
	/// latest vertex a later diagonal may connect to. An exception during the sweep is caught and
	/// passed to ReportInvalidInput, and the node list is returned either way.
	/// </summary>
	List<PolygonVertex> BuildNodes(List<Double2> outline, List<List<Double2>> holes)
	{
		int nextIndex = 0;
		List<PolygonVertex> nodes = new List<PolygonVertex>();
		AddContour(nodes, outline, ref nextIndex, isOuter: true);
		if (holes != null)
		{
			for (int i = 0; i < holes.Count; i++)
			{
				AddContour(nodes, holes[i], ref nextIndex, isOuter: false);
			}
		}
		ClassifyVertices(nodes);
		// Sorts so that the sweep below visits vertices in CompareNodes order.
		nodes.Sort(PolygonTriangulator.CompareNodes);
		List<PolygonVertex> edges = new List<PolygonVertex>();
		List<PolygonVertex[]> diagonals = new List<PolygonVertex[]>();
		try
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				PolygonVertex node = nodes[i];
				switch (node.Flags)
				{
				case VertexKind.End:
					HandleEndVertex(node, edges, diagonals);
					break;
				case VertexKind.Merge:
					HandleMergeVertex(node, edges, diagonals);
					break;
				case VertexKind.Regular:
					HandleRegularVertex(node, edges, diagonals);
					break;
				case VertexKind.Split:
					HandleSplitVertex(node, edges, diagonals);
					break;
				case VertexKind.Start:
					HandleStartVertex(node, edges, diagonals);
					break;
				}
			}
			// Diagonals are applied only after the sweep so the ring links stay as they were
			// classified while the handlers read them; AddDiagonal appends copies, so the list is
			// sorted again afterwards.
			foreach (PolygonVertex[] diagonal in diagonals)
			{
				AddDiagonal(diagonal[0], diagonal[1], nodes);
			}
			nodes.Sort(PolygonTriangulator.CompareNodes);
		}
		catch (Exception)
		{
			ReportInvalidInput(outline, holes, isClockwise: true);
		}
		return nodes;
	}

	void HandleStartVertex(PolygonVertex node, List<PolygonVertex> edges, List<PolygonVertex[]> diagonals)
	{
		edges.Add(node);
		node.Next = node;
	}

	/// <summary>
	/// End vertex: closes the edge arriving from the previous vertex, first joining the vertex to
	/// that edge's helper when the helper is a merge vertex.
	/// </summary>
	void HandleEndVertex(PolygonVertex node, List<PolygonVertex> edges, List<PolygonVertex[]> diagonals)
	{
		PolygonVertex helper = node.Parent.Next;
		if (helper.Flags == VertexKind.Merge)
		{
			diagonals.Add(new PolygonVertex[2]
			{
				node,
				helper
			});
		}
		edges.Remove(node.Parent);
	}

	/// <summary>
	/// Split vertex: joins the vertex to the helper of the nearest edge on its left, becomes that
	/// edge's helper and opens its own edge. If no edge lies to the left, nothing is recorded for
	/// this vertex.
	/// </summary>
	void HandleSplitVertex(PolygonVertex node, List<PolygonVertex> edges, List<PolygonVertex[]> diagonals)
	{
		PolygonVertex leftEdge = FindLeftEdge(edges, node.Point);
		if (leftEdge != null)
		{
			diagonals.Add(new PolygonVertex[2]
			{
				node,
				leftEdge.Next
			});
			leftEdge.Next = node;
			edges.Add(node);
			node.Next = node;
		}
	}

	/// <summary>
	/// Merge vertex: acts as an end vertex for the incoming edge, then becomes the helper of the
	/// nearest edge on its left, first joining to the old helper when that helper was also a merge
	/// vertex. A null from FindLeftEdge throws here and is caught in BuildNodes.
	/// </summary>
	void HandleMergeVertex(PolygonVertex node, List<PolygonVertex> edges, List<PolygonVertex[]> diagonals)
	{
		PolygonVertex helper = node.Parent.Next;
		if (helper.Flags == VertexKind.Merge)
		{
			diagonals.Add(new PolygonVertex[2]
			{
				node,
				helper
			});
		}
		edges.Remove(node.Parent);
		PolygonVertex leftEdge = FindLeftEdge(edges, node.Point);
		if (leftEdge.Next.Flags == VertexKind.Merge)
		{
			diagonals.Add(new PolygonVertex[2]
			{
				node,
				leftEdge.Next
			});
		}
		leftEdge.Next = node;
	}

	/// <summary>
	/// Regular vertex: when the previous vertex comes earlier in sweep order, the incoming edge is
	/// closed and replaced by this vertex's own edge; otherwise the vertex only becomes the helper
	/// of the edge on its left.
	/// </summary>
	void HandleRegularVertex(PolygonVertex node, List<PolygonVertex> edges, List<PolygonVertex[]> diagonals)
	{
		if (IsPreviousAbove(node))
		{
			PolygonVertex helper = node.Parent.Next;
			if (helper.Flags == VertexKind.Merge)
			{
				diagonals.Add(new PolygonVertex[2]
				{
					node,
					helper
				});
			}
			edges.Remove(node.Parent);
			edges.Add(node);
			node.Next = node;
			return;
		}
		PolygonVertex leftEdge = FindLeftEdge(edges, node.Point);
		if (leftEdge.Next.Flags == VertexKind.Merge)
		{
			diagonals.Add(new PolygonVertex[2]
			{
				node,
				leftEdge.Next
			});
		}
		leftEdge.Next = node;
	}

	/// <summary>
	/// Gives each point the next running index before any reversal, so indices follow input order.
	/// The outer contour is reversed when its SignedArea is positive, and each hole when it is not,
	/// so holes end up with the opposite orientation to the outline.
	/// </summary>
	void AddContour(List<PolygonVertex> nodes, List<Double2> points, ref int nextIndex, bool isOuter)
	{
		List<PolygonVertex> contour = new List<PolygonVertex>();
		int i = 0;
		while (i < points.Count)
		{
			Double2 point = points[i];
			int index = nextIndex;
			nextIndex = index + 1;
			PolygonVertex node = new PolygonVertex(point, index);
			contour.Add(node);
			i++;
		}
		if (isOuter)
		{
			if (IsCounterClockwise(contour))
			{
				isReversed = true;
				contour = Reverse(contour);
			}
		}
		else if (!IsCounterClockwise(contour))
		{
			contour = Reverse(contour);
		}
		// Links the ring, wrapping around: Parent is the previous vertex and Left the next. For
		// three vertices, contour[0].Parent is contour[2] and contour[2].Left is contour[0].
		for (int j = 0; j < points.Count; j++)
		{
			PolygonVertex node = contour[j];
			node.Parent = contour[(j + points.Count - 1) % points.Count];
			node.Left = contour[(j + 1) % points.Count];
		}
		nodes.AddRange(contour);
	}

	/// <summary>
	/// Classifies each vertex from its two neighbours. If both come after it in sweep order it is
	/// Start or Split, if both come before it it is End or Merge, and anything else is Regular.
	/// Within each pair, the angle from the next-vertex direction round to the previous-vertex
	/// direction decides, with a value below π giving Start or End.
	/// </summary>
	void ClassifyVertices(List<PolygonVertex> nodes)
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			PolygonVertex node = nodes[i];
			Double2 point = node.Point;
			Double2 next = node.Left.Point;
			Double2 previous = node.Parent.Point;
			Double2 toNext = next - point;
			Double2 toPrevious = previous - point;
			// For example, a vertex at (0,0) with previous (-1,-1) and next (1,-1): GetAngle gives
			// 5π/4 and 7π/4, the difference -π/2 wraps to 3π/2, and both neighbours lie below, so
			// the vertex is a Split.
			double angle = GetAngle(toPrevious) - GetAngle(toNext);
			if (angle < 0.0)
			{
				angle = 6.283185307179586 + angle;
			}
			node.Flags = VertexKind.Regular;
			if (IsBelow(previous, point) && IsBelow(next, point))
			{
				if (angle < Math.PI)
				{
					node.Flags = VertexKind.Start;
				}
				else
				{
					node.Flags = VertexKind.Split;
				}
			}
			if (!IsBelow(previous, point) && !IsBelow(next, point))
			{
				if (angle < Math.PI)
				{
					node.Flags = VertexKind.End;
				}
				else
				{
					node.Flags = VertexKind.Merge;
				}
			}
		}
	}

	/// <summary>
	/// Returns the direction of a vector in [0, 2π), measured from the positive X axis; a zero
	/// vector falls through to 3π/2. For example, (1,-1) gives -π/4 + 2π = 7π/4, and (-1,-1) gives
	/// π/4 + π = 5π/4.
	/// </summary>
	double GetAngle(Double2 vector)
	{
		if (vector.X > 0.0)
		{
			if (vector.Y >= 0.0)
			{
				return Math.Atan(vector.Y / vector.X);
			}
			return Math.Atan(vector.Y / vector.X) + 6.283185307179586;
		}
		if (vector.X < 0.0)
		{
			return Math.Atan(vector.Y / vector.X) + Math.PI;
		}
		if (vector.Y > 0.0)
		{
			return 1.5707963267948966;
		}
		return 4.71238898038469;
	}

	/// <summary>
	/// Extracts every ring by following Left links, using Flags as a visited mark where None means
	/// unvisited. Right is cleared on every node in the list, which drops the links between
	/// coincident copies. Rings with fewer than three vertices, or with an absolute area of 1E-05
	/// or less, are discarded.
	/// </summary>
	List<List<PolygonVertex>> CollectPolygons(List<PolygonVertex> nodes)
	{
		foreach (PolygonVertex node in nodes)
		{
			node.Flags = VertexKind.None;
		}
		List<List<PolygonVertex>> polygons = new List<List<PolygonVertex>>();
		foreach (PolygonVertex start in nodes)
		{
			start.Right = null;
			if (start.Flags != VertexKind.None)
			{
				continue;
			}
			start.Flags = VertexKind.Start;
			List<PolygonVertex> polygon = new List<PolygonVertex>();
			polygon.Add(start);
			PolygonVertex current = start;
			while (start != current.Left)
			{
				current = current.Left;
				current.Flags = VertexKind.Start;
				polygon.Add(current);
			}
			if (polygon.Count > 2 && Math.Abs(SignedArea(polygon)) > 1E-05)
			{
				polygons.Add(polygon);
			}
		}
		return polygons;
	}

	/// <summary>
	/// Gives an unlabelled vertex the chain label of a labelled neighbour; when both neighbours are
	/// labelled, it takes the label of the one that comes first in sweep order. Vertices that
	/// already have a label are left alone.
	/// </summary>
	void AssignChain(PolygonVertex node)
	{
		if (node.Flags != VertexKind.Regular)
		{
			return;
		}
		if (node.Left.Flags != VertexKind.Regular && node.Parent.Flags != VertexKind.Regular)
		{
			if (IsBelow(node.Left.Point, node.Parent.Point))
			{
				node.Flags = node.Parent.Flags;
			}
			else
			{
				node.Flags = node.Left.Flags;
			}
		}
		else if (node.Left.Flags != VertexKind.Regular)
		{
			node.Flags = node.Left.Flags;
		}
		else if (node.Parent.Flags != VertexKind.Regular)
		{
			node.Flags = node.Parent.Flags;
		}
	}

	/// <summary>
	/// Splits the ring through from and to into two rings. When an endpoint already has coincident
	/// copies from earlier diagonals, the copy used is the one with the smallest GetAngleBetween
	/// from the diagonal to that copy's Left neighbour. The new copies keep the original index and
	/// point at each other through Right.
	/// </summary>
	void AddDiagonal(PolygonVertex from, PolygonVertex to, List<PolygonVertex> nodes)
	{
		List<PolygonVertex> fromCandidates = GetCoincidentNodes(from);
		List<PolygonVertex> toCandidates = GetCoincidentNodes(to);
		if (fromCandidates.Count != 1)
		{
			double smallestAngle = 6.283185307179586;
			foreach (PolygonVertex candidate in fromCandidates)
			{
				double angle = GetAngleBetween(from.Point, candidate.Left.Point, to.Point);
				if (angle < smallestAngle)
				{
					from = candidate;
					smallestAngle = angle;
				}
			}
		}
		if (toCandidates.Count != 1)
		{
			double smallestAngle = 6.283185307179586;
			foreach (PolygonVertex candidate in toCandidates)
			{
				double angle = GetAngleBetween(to.Point, candidate.Left.Point, from.Point);
				if (angle < smallestAngle)
				{
					to = candidate;
					smallestAngle = angle;
				}
			}
		}
		// After relinking, one ring runs from.Parent, fromCopy, to, to.Left and the other runs
		// to.Parent, toCopy, from, from.Left. Each Parent.Left update has to run before the
		// matching Parent assignment, because it reaches the old neighbour through Parent.
		PolygonVertex fromCopy = new PolygonVertex(from.Point, from.GetIndex());
		fromCopy.Parent = from.Parent;
		fromCopy.Left = to;
		PolygonVertex toCopy = new PolygonVertex(to.Point, to.GetIndex());
		toCopy.Parent = to.Parent;
		toCopy.Left = from;
		fromCopy.Right = toCopy;
		toCopy.Right = fromCopy;
		to.Parent.Left = toCopy;
		to.Parent = fromCopy;
		from.Parent.Left = fromCopy;
		from.Parent = toCopy;
		nodes.Add(fromCopy);
		nodes.Add(toCopy);
	}

	/// <summary>
	/// Gathers every vertex at the same position as node by hopping through diagonal copies.
	/// Parent.Right steps to the partner copy of the previous vertex, and if that walk does not
	/// return to node, a second walk follows Right.Left in the other direction.
	/// </summary>
	List<PolygonVertex> GetCoincidentNodes(PolygonVertex node)
	{
		List<PolygonVertex> result = new List<PolygonVertex>() { node };
		PolygonVertex current = node;
		while (current.Parent != null && current.Parent.Right != null && current.Parent.Right != node)
		{
			current = current.Parent.Right;
			result.Add(current);
		}
		if (current.Parent.Right != node)
		{
			current = node;
			while (current.Right != null && current.Right.Left != null && current.Right.Left != node)
			{
				current = current.Right.Left;
				result.Add(current);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the active edge that crosses the horizontal line through point and lies closest on
	/// its left, or null if there is none. For example, with edge (0,2)→(2,0) and point (3,1),
	/// factor is (1-2)/-2 = 0.5, the crossing is (1,1) and the distance is 2.
	/// </summary>
	PolygonVertex FindLeftEdge(List<PolygonVertex> edges, Double2 point)
	{
		double closestDistance = double.MaxValue;
		PolygonVertex closest = null;
		for (int i = 0; i < edges.Count; i++)
		{
			Double2 start = edges[i].Point;
			Double2 end = edges[i].Left.Point;
			if (IsBelow(point, start) && !IsBelow(point, end) || (IsBelow(point, end) && !IsBelow(point, start)))
			{
				Double2 direction = end - start;
				double factor = (point.Y - start.Y) / direction.Y;
				Double2 crossing = start + direction * factor;
				if (!(crossing.X > point.X))
				{
					double distance = point.X - crossing.X;
					if (distance < closestDistance)
					{
						closestDistance = distance;
						closest = edges[i];
					}
				}
			}
		}
		return closest;
	}

	/// <summary>
	/// True when the previous vertex comes earlier in sweep order, that is, higher, or level and
	/// further left.
	/// </summary>
	bool IsPreviousAbove(PolygonVertex node)
	{
		Double2 point = node.Point;
		Double2 previous = node.Parent.Point;
		if (previous.Y > point.Y)
		{
			return true;
		}
		if (previous.Y == point.Y && previous.X < point.X)
		{
			return true;
		}
		return false;
	}

	List<PolygonVertex> Reverse(List<PolygonVertex> nodes)
	{
		List<PolygonVertex> result = new List<PolygonVertex>();
		for (int i = nodes.Count - 1; i >= 0; i--)
		{
			result.Add(nodes[i]);
		}
		return result;
	}

	List<Double2> Reverse(List<Double2> points)
	{
		List<Double2> result = new List<Double2>();
		for (int i = points.Count - 1; i >= 0; i--)
		{
			result.Add(points[i]);
		}
		return result;
	}

	bool IsCounterClockwise(List<PolygonVertex> nodes)
	{
		return SignedArea(nodes) > 0.0;
	}

	/// <summary>
	/// Half the sum of x[i+1]·y[i] − x[i]·y[i+1], which is the usual shoelace sum with the opposite
	/// sign. For example, the square (0,0),(1,0),(1,1),(0,1) gives -1, so IsCounterClockwise is
	/// false for it.
	/// </summary>
	double SignedArea(List<PolygonVertex> nodes)
	{
		double sum = 0.0;
		int i = 0;
		while (i < nodes.Count)
		{
			sum += nodes[(i + 1) % nodes.Count].GetX() * nodes[i].GetY() - nodes[i].GetX() * nodes[(i + 1) % nodes.Count].GetY();
			i++;
		}
		return 0.5 * sum;
	}

	bool IsCounterClockwise(List<Double2> points)
	{
		return SignedArea(points) > 0.0;
	}

	double SignedArea(List<Double2> points)
	{
		double sum = 0.0;
		int i = 0;
		while (i < points.Count)
		{
			sum += points[(i + 1) % points.Count].X * points[i].Y - points[i].X * points[(i + 1) % points.Count].Y;
			i++;
		}
		return 0.5 * sum;
	}

	/// <summary>
	/// True when a comes after b in sweep order, that is, lower, or level and further right.
	/// </summary>
	bool IsBelow(Double2 a, Double2 b)
	{
		if (a.Y < b.Y)
		{
			return true;
		}
		if (a.Y != b.Y)
		{
			return false;
		}
		return a.X > b.X;
	}

	/// <summary>
	/// Returns an angle in [0, 2π] from the direction to second round to the direction to first.
	/// Acos gives the unsigned angle, and a positive cross product turns it into 2π minus that
	/// value.
	/// </summary>
	double GetAngleBetween(Double2 origin, Double2 first, Double2 second)
	{
		Double2 toSecond = Double2.Normalized(second - origin);
		Double2 toFirst = Double2.Normalized(first - origin);
		double cross = Double2.Cross(toSecond, toFirst);
		double angle = Math.Acos(Double2.Dot(toSecond, toFirst));
		if (cross > 0.0)
		{
			angle = 6.283185307179586 - angle;
		}
		return angle;
	}
}
