/*
 * Edits an edge-pair mesh topology whose records are taken from and handed to an EntityStore. The
 * two halves of a pair are each other's OriginEdge and Sym. MakeEdge and DeleteEdge treat Onext as
 * a doubly linked ring of pairs: the Start half links forward to the next Start, and the End half
 * links backward to the previous End. Vertex (FaceRing) and face (VertexRing) records sit in their
 * own doubly linked lists. Deleting one of them first moves every edge on its Rot or Sym loop to a
 * replacement record.
 */
#nullable disable

/// <summary>四边结构(Quad-Edge)操作</summary>
internal static partial class QuadEdgeUtil
{
    /// <summary>
    /// Reads both Rot values before anything is written, because the swap overwrites them; each old
    /// Rot's OriginEdge gets its Sym pointed at the other edge.
    /// </summary>
    public static void Splice(Edge a, Edge b)
    {
        Edge aRot = a.Rot;
        Edge bRot = b.Rot;
        aRot.OriginEdge.Sym = b;
        bRot.OriginEdge.Sym = a;
        a.Rot = bRot;
        b.Rot = aRot;
    }

    public static Edge MakeEdge(EntityStore store, Edge edge)
    {
        EdgeRef pair = EdgeRef.fdv(store);
        Edge first = pair.Start;
        Edge second = pair.End;
        // If edge is the End half of its pair, work moves to its partner, so the links below are
        // set from the Start half.
        Edge.Detach(ref edge);
        // next is the previous pair's End half; the four assignments place the new pair between
        // that pair and edge's pair, with first linking forward to edge and second linking
        // backward to the previous pair.
        Edge next = edge.OriginEdge.Onext;
        second.Onext = next;
        next.OriginEdge.Onext = first;
        first.Onext = edge;
        edge.OriginEdge.Onext = second;
        // The new halves point at each other as OriginEdge and Sym, and each is its own Rot, so
        // Rot loops in one step and Sym in two; vertex, face, data and flag start empty.
        first.OriginEdge = second;
        first.Rot = first;
        first.Sym = second;
        first.Vertex = null;
        first.Face = null;
        first.Flag = 0;
        first.Data = null;
        second.OriginEdge = first;
        second.Rot = second;
        second.Sym = first;
        second.Vertex = null;
        second.Face = null;
        second.Flag = 0;
        second.Data = null;
        return first;
    }

    public static void DeleteEdge(EntityStore store, Edge edge)
    {
        Edge.Detach(ref edge);
        Edge next = edge.Onext;
        Edge prev = edge.OriginEdge.Onext;
        // The neighbours on each side are joined to close the gap; no vertex or face record is
        // updated before both halves go to store.Load.
        next.OriginEdge.Onext = prev;
        prev.OriginEdge.Onext = next;
        store.Load(ref edge.OriginEdge);
        store.Load(ref edge);
    }

    public static void DeleteVertex(EntityStore store, FaceRing vertex, FaceRing replacement)
    {
        Edge start = vertex.Edge;
        Edge current = start;
        // The Rot links from vertex.Edge must come back around to it, or the loop never ends.
        do
        {
            current.Vertex = replacement;
            current = current.Rot;
        } while (current != start);
        FaceRing prev = vertex.PrevVertex;
        FaceRing next = vertex.NextVertex;
        // Neither neighbour is checked for null, so vertex must be linked on both sides.
        next.PrevVertex = prev;
        prev.NextVertex = next;
        store.Load(ref vertex);
    }

    public static void DeleteFace(EntityStore store, VertexRing face, VertexRing replacement)
    {
        Edge start = face.Edge;
        Edge current = start;
        // Every edge on the Sym loop of face.Edge moves to replacement; that loop must close for
        // the walk to end.
        do
        {
            current.Face = replacement;
            current = current.Sym;
        } while (current != start);
        VertexRing next = face.NextFace;
        VertexRing prev = face.PrevFace;
        prev.NextFace = next;
        next.PrevFace = prev;
        store.Load(ref face);
    }

    /// <summary>计算面的有向面积(两倍)</summary>
    public static float FaceArea(VertexRing face)
    {
        float area = 0f;
        Edge current = face.Edge;
        // Each step adds (x1 - x2)(y1 + y2) for the edge's own Vertex and its partner's. Pairs
        // ((0,0),(1,0)), ((1,0),(0,1)) and ((0,1),(0,0)) give terms 0, 1 and 0, a total of 1,
        // twice the triangle's 0.5 area. Walking the other way gives -1.
        do
        {
            area += (current.Vertex.X - current.GetVertex().X) * (current.Vertex.Y + current.GetVertex().Y);
            current = current.Sym;
        } while (current != face.Edge);
        return area;
    }

    internal sealed class VertexRing : IEntity<VertexRing>
    {
        internal VertexRing NextFace;
        internal VertexRing PrevFace;
        internal Edge Edge;
        internal VertexRing Tag;
        internal int Index;
        internal bool IsVisited;
        internal bool IsMarked;

        /// <summary>
        /// Counts steps along Sym until back at Edge, so a triangular loop gives 3.
        /// </summary>
        internal int CountEdges()
        {
            var count = 0;
            Edge current = Edge;
            do
            {
                count++;
                current = current.Sym;
            } while (current != Edge);
            return count;
        }

        public void Attach(EntityStore store)
        {
        }

        public void Detach(EntityStore store)
        {
            PrevFace = null;
            NextFace = null;
            Edge = null;
            Tag = null;
            Index = 0;
            IsVisited = false;
            IsMarked = false;
        }
    }

    internal sealed class FaceRing : IEntity<FaceRing>
    {
        internal FaceRing PrevVertex;
        internal FaceRing NextVertex;
        internal Edge Edge;
        internal Vector3 Kind;
        internal float X;
        internal float Y;
        internal ColorMask Data;
        internal int Id;
        internal object Payload;

        public void Attach(EntityStore store)
        {
        }

        public void Detach(EntityStore store)
        {
            NextVertex = null;
            PrevVertex = null;
            Edge = null;
            Kind = Vector3.Zero;
            X = 0f;
            Y = 0f;
            Data = default(ColorMask);
            Id = 0;
            Payload = null;
        }
    }

    internal sealed class Edge : IEntity<Edge>
    {
        internal EdgeRef Owner;
        internal Edge Onext;
        internal Edge OriginEdge;
        internal Edge Rot;
        internal Edge Sym;
        internal FaceRing Vertex;
        internal VertexRing Face;
        internal gj.gk Data;
        internal int Flag;

        /// <summary>
        /// These accessors go through OriginEdge or Rot rather than this edge's own fields, so
        /// GetFace on one half returns the Face stored on its partner.
        /// </summary>
        internal VertexRing GetFace()
        {
            return OriginEdge.Face;
        }

        internal void SetFace(VertexRing value)
        {
            OriginEdge.Face = value;
        }

        internal FaceRing GetVertex()
        {
            return OriginEdge.Vertex;
        }

        internal void SetVertex(FaceRing value)
        {
            OriginEdge.Vertex = value;
        }

        internal Edge GetOriginNext()
        {
            return OriginEdge.Sym;
        }

        internal void SetOriginNext(Edge value)
        {
            OriginEdge.Sym = value;
        }

        internal Edge GetRotNext()
        {
            return Rot.OriginEdge;
        }

        internal void SetRotNext(Edge value)
        {
            Rot.OriginEdge = value;
        }

        internal Edge GetSymNext()
        {
            return Sym.OriginEdge;
        }

        internal void SetSymNext(Edge value)
        {
            Sym.OriginEdge = value;
        }

        internal Edge GetInvRotNext()
        {
            return OriginEdge.Rot;
        }

        internal void SetInvRotNext(Edge value)
        {
            OriginEdge.Rot = value;
        }

        internal Edge GetDualNext()
        {
            return GetInvRotNext().OriginEdge;
        }

        internal void SetDualNext(Edge value)
        {
            GetInvRotNext().OriginEdge = value;
        }

        internal Edge GetOppositeOrigin()
        {
            return GetOriginNext().OriginEdge;
        }

        internal void SetOppositeOrigin(Edge value)
        {
            GetOriginNext().OriginEdge = value;
        }

        internal static void Detach(ref Edge edge)
        {
            if (edge == edge.Owner.End) edge = edge.OriginEdge;
        }

        public void Attach(EntityStore store)
        {
        }

        public void Detach(EntityStore store)
        {
            // Owner is a struct field, so Reset clears only this edge's own copy of the Start and
            // End references.
            Owner.Reset(store);
            Sym = null;
            Rot = null;
            OriginEdge = null;
            Onext = null;
            Vertex = null;
            Face = null;
            Data = null;
            Flag = 0;
        }
    }

    internal partial struct EdgeRef
    {
        internal Edge Start;
        internal Edge End;

        public void Reset(EntityStore store)
        {
            End = null;
            Start = null;
        }
    }
}
