/*
 * Edits a half-edge structure whose half-edges, faces and loops are IFactoryItem records given
 * back to a ContainerBase through Release. Half-edges come in twin pairs linked into Next/Previous
 * rings and into a Mate chain. InsertEdgePair and RemoveEdge splice a pair into and out of that
 * chain, and SwapFaceLinks exchanges two Next successors. MergeFaceInto and MergeLoopInto relabel
 * a whole ring, then unlink and release the absorbed record, and ComputeArea reads coordinates
 * stored on faces.
 */
using System;

internal static partial class HalfEdgeOps
{
	/// <summary>
	/// Keeps the rule e.Next.Twin.Previous == e for both a and b. Used on two half-edges of one
	/// ring it splits the ring, used on two rings it joins them, and a second identical call undoes
	/// it.
	/// </summary>
	public static void SwapFaceLinks(HalfEdgeOps.HalfEdge a, HalfEdgeOps.HalfEdge b)
	{
		HalfEdgeOps.HalfEdge nextA = a.Next;
		HalfEdgeOps.HalfEdge nextB = b.Next;
		nextA.Twin.Previous = b;
		nextB.Twin.Previous = a;
		a.Next = nextB;
		b.Next = nextA;
	}

	/// <summary>
	/// Takes a new twin pair from a's slot and splices it into the Mate chain between b and
	/// b.Twin.Mate, then returns the pair's first half-edge.
	/// </summary>
	public static HalfEdgeOps.HalfEdge InsertEdgePair(ContainerBase a, HalfEdgeOps.HalfEdge b)
	{
		HalfEdgeOps.EdgeSlot slot = HalfEdgeOps.EdgeSlot.Create(a);
		HalfEdgeOps.HalfEdge first = slot.First;
		HalfEdgeOps.HalfEdge second = slot.Last;
		HalfEdgeOps.HalfEdge.AlignToSlot(ref b);
		HalfEdgeOps.HalfEdge mate = b.Twin.Mate;
		// Example: if b.Twin.Mate was m, afterwards b.Twin.Mate is second, second.Mate is m,
		// m.Twin.Mate is first and first.Mate is b. RemoveEdge(first) then sets b.Twin.Mate back
		// to m and m.Twin.Mate back to b.
		second.Mate = mate;
		mate.Twin.Mate = first;
		first.Mate = b;
		b.Twin.Mate = second;
		// The new pair starts isolated: each half-edge is its own Next and the other's Previous,
		// which already meets the Next/Twin/Previous rule.
		first.Twin = second;
		first.Next = first;
		first.Previous = second;
		first.Face = null;
		first.Loop = null;
		first.Flags = 0;
		first.Data = null;
		second.Twin = first;
		second.Next = second;
		second.Previous = first;
		second.Face = null;
		second.Loop = null;
		second.Flags = 0;
		second.Data = null;
		return first;
	}

	public static void RemoveEdge(ContainerBase a, HalfEdgeOps.HalfEdge b)
	{
		HalfEdgeOps.HalfEdge.AlignToSlot(ref b);
		HalfEdgeOps.HalfEdge mate = b.Mate;
		HalfEdgeOps.HalfEdge twinMate = b.Twin.Mate;
		mate.Twin.Mate = twinMate;
		twinMate.Twin.Mate = mate;
		a.Release<HalfEdgeOps.HalfEdge>(ref b.Twin);
		a.Release<HalfEdgeOps.HalfEdge>(ref b);
	}

	/// <summary>
	/// Relabels every half-edge on b's Next ring with c, then unlinks b from the circular face
	/// list. The ring must be closed, and b.Previous and b.Next must be non-null.
	/// </summary>
	public static void MergeFaceInto(ContainerBase a, HalfEdgeOps.Face b, HalfEdgeOps.Face c)
	{
		HalfEdgeOps.HalfEdge start = b.FirstEdge;
		HalfEdgeOps.HalfEdge edge = start;
		do
		{
			edge.Face = c;
			edge = edge.Next;
		}
		while (edge != start);
		HalfEdgeOps.Face previous = b.Previous;
		HalfEdgeOps.Face next = b.Next;
		next.Previous = previous;
		previous.Next = next;
		a.Release<HalfEdgeOps.Face>(ref b);
	}

	/// <summary>
	/// Works like MergeFaceInto, but walks the ring through Previous.
	/// </summary>
	public static void MergeLoopInto(ContainerBase a, HalfEdgeOps.Loop b, HalfEdgeOps.Loop c)
	{
		HalfEdgeOps.HalfEdge start = b.StartEdge;
		HalfEdgeOps.HalfEdge edge = start;
		do
		{
			edge.Loop = c;
			edge = edge.Previous;
		}
		while (edge != start);
		HalfEdgeOps.Loop previous = b.Previous;
		HalfEdgeOps.Loop next = b.Next;
		next.Previous = previous;
		previous.Next = next;
		a.Release<HalfEdgeOps.Loop>(ref b);
	}

	/// <summary>
	/// Sums (x1 - x2)(y1 + y2), with (x1, y1) taken from the edge's own Face and (x2, y2) from its
	/// twin's, which gives twice the signed area. For example, points (0,0), (1,0), (0,1) give
	/// terms 0, 1 and 0, so the result is 1 for an area of 0.5.
	/// </summary>
	public static float ComputeArea(HalfEdgeOps.Loop a)
	{
		float area = 0f;
		HalfEdgeOps.HalfEdge edge = a.StartEdge;
		do
		{
			area += (edge.Face.X - edge.GetFace().X) * (edge.Face.Y + edge.GetFace().Y);
			edge = edge.Previous;
		}
		while (edge != a.StartEdge);
		return area;
	}

	/// <summary>
	/// Previous and Next form the circular list that MergeFaceInto unlinks from, and X and Y are
	/// the coordinates ComputeArea reads.
	/// </summary>
	internal sealed class Face : IFactoryItem<HalfEdgeOps.Face>
	{
		internal HalfEdgeOps.Face Previous;

		internal HalfEdgeOps.Face Next;

		internal HalfEdgeOps.HalfEdge FirstEdge;

		internal CallbackContext Style;

		internal float X;

		internal float Y;

		internal BoundingRect Bounds;

		internal int Index;

		internal object Tag;

		public void AddItem(ContainerBase a)
		{
		}

		public void Reset(ContainerBase a)
		{
			this.Previous = null;
			this.Next = null;
			this.FirstEdge = null;
			this.Style = CallbackContext.Default;
			this.X = 0f;
			this.Y = 0f;
			this.Bounds = default(BoundingRect);
			this.Index = 0;
			this.Tag = null;
		}
	}

	internal sealed class Loop : IFactoryItem<HalfEdgeOps.Loop>
	{
		internal HalfEdgeOps.Loop Previous;

		internal HalfEdgeOps.Loop Next;

		internal HalfEdgeOps.HalfEdge StartEdge;

		internal HalfEdgeOps.Loop Parent;

		internal int Count;

		internal bool IsClosed;

		internal bool IsOuter;

		/// <summary>
		/// Follows Previous until StartEdge comes round again, so the result is at least 1;
		/// StartEdge must not be null.
		/// </summary>
		internal int CountEdges()
		{
			int num = 0;
			HalfEdgeOps.HalfEdge edge = this.StartEdge;
			do
			{
				num++;
				edge = edge.Previous;
			}
			while (edge != this.StartEdge);
			return num;
		}

		public void AddItem(ContainerBase a)
		{
		}

		public void Reset(ContainerBase a)
		{
			this.Previous = null;
			this.Next = null;
			this.StartEdge = null;
			this.Parent = null;
			this.Count = 0;
			this.IsClosed = false;
			this.IsOuter = false;
		}
	}

	internal partial struct EdgeSlot
	{
		internal HalfEdgeOps.HalfEdge First;

		internal HalfEdgeOps.HalfEdge Last;

		public void Refresh(ContainerBase a)
		{
			this.Last = null;
			this.First = null;
		}
	}

	internal sealed class HalfEdge : IFactoryItem<HalfEdgeOps.HalfEdge>
	{
		internal HalfEdgeOps.EdgeSlot Slot;

		internal HalfEdgeOps.HalfEdge Mate;

		internal HalfEdgeOps.HalfEdge Twin;

		internal HalfEdgeOps.HalfEdge Next;

		internal HalfEdgeOps.HalfEdge Previous;

		internal HalfEdgeOps.Face Face;

		internal HalfEdgeOps.Loop Loop;

		internal PointSet.Entry Data;

		internal int Flags;

		/// <summary>
		/// The accessors below reach one or two hops through Twin, Next or Previous, and every hop
		/// must be non-null.
		/// </summary>
		internal HalfEdgeOps.Loop GetLoop()
		{
			return this.Twin.Loop;
		}

		internal void SetLoop(HalfEdgeOps.Loop a)
		{
			this.Twin.Loop = a;
		}

		internal HalfEdgeOps.Face GetFace()
		{
			return this.Twin.Face;
		}

		internal void SetFace(HalfEdgeOps.Face c)
		{
			this.Twin.Face = c;
		}

		internal HalfEdgeOps.HalfEdge GetTwinPrevious()
		{
			return this.Twin.Previous;
		}

		internal void SetTwinPrevious(HalfEdgeOps.HalfEdge a)
		{
			this.Twin.Previous = a;
		}

		internal HalfEdgeOps.HalfEdge GetNextTwin()
		{
			return this.Next.Twin;
		}

		internal void SetNextTwin(HalfEdgeOps.HalfEdge a)
		{
			this.Next.Twin = a;
		}

		internal HalfEdgeOps.HalfEdge GetPreviousTwin()
		{
			return this.Previous.Twin;
		}

		internal void SetPreviousTwin(HalfEdgeOps.HalfEdge a)
		{
			this.Previous.Twin = a;
		}

		internal HalfEdgeOps.HalfEdge GetTwinNext()
		{
			return this.Twin.Next;
		}

		internal void SetTwinNext(HalfEdgeOps.HalfEdge a)
		{
			this.Twin.Next = a;
		}

		internal HalfEdgeOps.HalfEdge GetTwinNextTwin()
		{
			return this.GetTwinNext().Twin;
		}

		internal void SetTwinNextTwin(HalfEdgeOps.HalfEdge a)
		{
			this.GetTwinNext().Twin = a;
		}

		internal HalfEdgeOps.HalfEdge GetTwinPreviousTwin()
		{
			return this.GetTwinPrevious().Twin;
		}

		internal void SetTwinPreviousTwin(HalfEdgeOps.HalfEdge a)
		{
			this.GetTwinPrevious().Twin = a;
		}

		/// <summary>
		/// Replaces a slot's Last with its twin, so InsertEdgePair and RemoveEdge read Mate links
		/// from the pair's other member. For pairs made by InsertEdgePair, that member is the first
		/// one.
		/// </summary>
		internal static void AlignToSlot(ref HalfEdgeOps.HalfEdge a)
		{
			if (a == a.Slot.Last)
			{
				a = a.Twin;
			}
		}

		public void AddItem(ContainerBase a)
		{
		}

		public void Reset(ContainerBase a)
		{
			// Slot is a struct field, so Refresh clears the stored value in place.
			this.Slot.Refresh(a);
			this.Previous = null;
			this.Next = null;
			this.Twin = null;
			this.Mate = null;
			this.Face = null;
			this.Loop = null;
			this.Data = null;
			this.Flags = 0;
		}
	}
}
