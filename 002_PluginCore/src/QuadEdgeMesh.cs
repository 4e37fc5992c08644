/*
 * Holds a mesh as linked chains of qi.VertexRing, qi.FaceRing and qi.Edge objects and rewires them
 * through static helpers on qi. It passes the same EntityStore to those helpers and to its own
 * store.Load calls. CreateEdge, Connect, ConnectVertex and ConnectEdges add edges, and DeleteEdge
 * and RemoveVertex take them out. OptimizeEdges calls DeleteEdge between vertices whose fci is
 * set. Detach hands the chains to the store and clears every field.
 */
using System.Diagnostics;

internal sealed class QuadEdgeMesh : IEntity<QuadEdgeMesh>
{
    internal qi.FaceRing Faces;

    internal qi.VertexRing Vertices;

    internal qi.Edge Edges;

    internal qi.Edge SpareEdges;

    /// <summary>
    /// Walks the vertex chain through fcd, the face chain through fcl and the edge chain through
    /// fcu. The next link is read before each store.Load, because that call takes the node by
    /// reference. Each visited edge's fcv is loaded before the edge itself, and all four fields are
    /// nulled at the end.
    /// </summary>
    public void Detach(EntityStore store)
    {
        qi.VertexRing vertex = this.Vertices;
        qi.VertexRing nextVertex = this.Vertices;
        while (vertex.fcd != null)
        {
            nextVertex = vertex.fcd;
            store.Load(ref vertex);
            vertex = nextVertex;
        }
        qi.FaceRing face = this.Faces;
        qi.FaceRing nextFace = this.Faces;
        while (face.fcl != null)
        {
            nextFace = face.fcl;
            store.Load(ref face);
            face = nextFace;
        }
        qi.Edge edge = this.Edges;
        qi.Edge nextEdge = this.Edges;
        while (edge.fcu != null)
        {
            nextEdge = edge.fcu;
            store.Load(ref edge.fcv);
            store.Load(ref edge);
            edge = nextEdge;
        }
        this.Faces = null;
        this.Vertices = null;
        this.Edges = (this.SpareEdges = null);
    }

    /// <summary>
    /// Gets a new edge from qi.fbx using the current Edges, then registers it and its fcv with
    /// Faces through qi.fbv, and the edge with Vertices through qi.fbw.
    /// </summary>
    public qi.Edge CreateEdge(EntityStore store)
    {
        qi.Edge edge = qi.fbx(store, this.Edges);
        qi.fbv(store, edge, this.Faces);
        qi.fbv(store, edge.fcv, this.Faces);
        qi.fbw(store, edge, this.Vertices);
        return edge;
    }

    /// <summary>
    /// Splicing an edge with itself does nothing. The flags record whether the fcy values or the
    /// fcz values differed and were passed to qi.fbz or qi.fca. Only where they were already equal
    /// does the code after qi.fbu call qi.fbv or qi.fbw and point fcm or fce back at edge.
    /// </summary>
    public void Splice(EntityStore store, qi.Edge edge, qi.Edge other)
    {
        if (edge == other)
        {
            return;
        }
        bool facesJoined = false;
        if (other.fcy != edge.fcy)
        {
            facesJoined = true;
            qi.fbz(store, other.fcy, edge.fcy);
        }
        bool verticesJoined = false;
        if (other.fcz != edge.fcz)
        {
            verticesJoined = true;
            qi.fca(store, other.fcz, edge.fcz);
        }
        qi.fbu(other, edge);
        if (!facesJoined)
        {
            qi.fbv(store, other, edge.fcy);
            edge.fcy.fcm = edge;
        }
        if (!verticesJoined)
        {
            qi.fbw(store, other, edge.fcz);
            edge.fcz.fce = edge;
        }
    }

    /// <summary>
    /// If edge.fcz differs from edge.fdc(), both go to qi.fca. Then edge and its fcv are handled in
    /// turn: a side whose fcw points to itself has its fcy passed to qi.fbz with null, otherwise
    /// the fce and fcm links are redirected and qi.fbu is called with fdg(). qi.fby runs last,
    /// after every read of edge or twin.
    /// </summary>
    public void DeleteEdge(EntityStore store, qi.Edge edge)
    {
        qi.Edge twin = edge.fcv;
        bool joined = false;
        if (edge.fcz != edge.fdc())
        {
            joined = true;
            qi.fca(store, edge.fcz, edge.fdc());
        }
        if (edge.fcw == edge)
        {
            qi.fbz(store, edge.fcy, null);
        }
        else
        {
            edge.fdc().fce = edge.fdg();
            edge.fcy.fcm = edge.fcw;
            qi.fbu(edge, edge.fdg());
            if (!joined)
            {
                qi.fbw(store, edge, edge.fcz);
            }
        }
        if (twin.fcw == twin)
        {
            qi.fbz(store, twin.fcy, null);
            qi.fca(store, twin.fcz, null);
        }
        else
        {
            edge.fcz.fce = twin.fdg();
            twin.fcy.fcm = twin.fcw;
            qi.fbu(twin, twin.fdg());
        }
        qi.fby(store, edge);
    }

    /// <summary>
    /// Returns a new edge from qi.fbx whose fcy comes from edge.fde() and which shares edge's fcz
    /// with its own fcv. That fcv is registered with the same fcy through qi.fbv.
    /// </summary>
    public qi.Edge Connect(EntityStore store, qi.Edge edge)
    {
        qi.Edge created = qi.fbx(store, edge);
        qi.Edge twin = created.fcv;
        qi.fbu(created, edge.fcx);
        created.fcy = edge.fde();
        qi.fbv(store, twin, created.fcy);
        created.fcz = (twin.fcz = edge.fcz);
        return created;
    }

    public qi.Edge ConnectVertex(EntityStore store, qi.Edge edge)
    {
        // The edge built by Connect is not returned. Its fcv, named twin here, is rewired and
        // returned, and twin and twin.fcv take the fdb values of edge and edge.fcv.
        qi.Edge twin = this.Connect(store, edge).fcv;
        qi.fbu(edge.fcv, edge.fcv.fdg());
        qi.fbu(edge.fcv, twin);
        edge.fdf(twin.fcy);
        twin.fde().fcm = twin.fcv;
        twin.fdd(edge.fdc());
        twin.fdb = edge.fdb;
        twin.fcv.fdb = edge.fcv.fdb;
        return twin;
    }

    public qi.Edge ConnectEdges(EntityStore store, qi.Edge from, qi.Edge to)
    {
        qi.Edge created = qi.fbx(store, from);
        qi.Edge twin = created.fcv;
        bool joined = false;
        // When the two fcz values differ they are passed to qi.fca, and the flag then skips the
        // later qi.fbw that would register the new edge with from.fcz.
        if (to.fcz != from.fcz)
        {
            joined = true;
            qi.fca(store, to.fcz, from.fcz);
        }
        qi.fbu(created, from.fcx);
        qi.fbu(twin, to);
        created.fcy = from.fde();
        twin.fcy = to.fcy;
        created.fcz = (twin.fcz = from.fcz);
        from.fcz.fce = twin;
        if (!joined)
        {
            qi.fbw(store, created, from.fcz);
        }
        return created;
    }

    /// <summary>
    /// Steps through fcx starting after vertex.fce and stops once vertex.fce itself has been
    /// handled. It reads next before an edge can reach qi.fby. Each edge has its fcz cleared, and
    /// those whose fdc() is then null are unlinked through fcm and qi.fbu and passed to qi.fby. The
    /// vertex is then unlinked from its neighbours' fcc and fcd and loaded into the store.
    /// </summary>
    public void RemoveVertex(EntityStore store, qi.VertexRing vertex)
    {
        qi.Edge first = vertex.fce;
        qi.Edge next = first.fcx;
        for (; ; )
        {
            qi.Edge edge = next;
            next = edge.fcx;
            edge.fcz = null;
            if (edge.fdc() == null)
            {
                if (edge.fcw == edge)
                {
                    qi.fbz(store, edge.fcy, null);
                }
                else
                {
                    edge.fcy.fcm = edge.fcw;
                    qi.fbu(edge, edge.fdg());
                }
                qi.Edge twin = edge.fcv;
                if (twin.fcw == twin)
                {
                    qi.fbz(store, twin.fcy, null);
                }
                else
                {
                    twin.fcy.fcm = twin.fcw;
                    qi.fbu(twin, twin.fdg());
                }
                qi.fby(store, edge);
            }
            if (edge == first)
            {
                break;
            }
        }
        qi.VertexRing previous = vertex.fcc;
        qi.VertexRing following = vertex.fcd;
        following.fcc = previous;
        previous.fcd = following;
        store.Load(ref vertex);
    }

    public void OptimizeEdges(EntityStore store, int maxDegree)
    {
        // Starts at Vertices.fcd and stops on returning to Vertices, so the Vertices node itself
        // is never examined.
        for (qi.VertexRing vertex = this.Vertices.fcd; vertex != this.Vertices; vertex = vertex.fcd)
        {
            if (vertex.fci)
            {
                qi.Edge start = vertex.fce;
                qi.FaceRing stopFace = start.fcy;
                qi.Edge edge = start;
                for (; ; )
                {
                    qi.Edge next = edge.fcx;
                    qi.Edge twin = edge.fcv;
                    if (twin != null && twin.fcz != null && twin.fcz.fci)
                    {
                        int degree = vertex.fcj();
                        int otherDegree = twin.fcz.fcj();
                        // The pair qualifies when degree + otherDegree − 2 is at most maxDegree
                        // and both IsCounterClockwise tests hold. For example, degrees 4 and 5
                        // give 7, which passes for maxDegree 7 or more.
                        if (degree + otherDegree - 2 <= maxDegree && VertexGeometry.IsCounterClockwise(edge.fdi().fcy, edge.fcy, twin.fcx.fcx.fcy) && VertexGeometry.IsCounterClockwise(twin.fdi().fcy, twin.fcy, edge.fcx.fcx.fcy))
                        {
                            // next is read from twin before DeleteEdge runs, and edge is set to
                            // null so the stop test below is skipped for the removed edge.
                            next = twin.fcx;
                            this.DeleteEdge(store, twin);
                            edge = null;
                        }
                    }
                    if (edge != null && edge.fcx.fcy == stopFace)
                    {
                        break;
                    }
                    edge = next;
                }
            }
        }
    }

    /// <summary>
    /// Because of Conditional("DEBUG"), calls to this method are dropped from builds that do not
    /// define DEBUG. Each loop follows fcd, fcl, fcx, fcw or fcu around a ring and ends only when
    /// it reaches its starting node again.
    /// </summary>
    [Conditional("DEBUG")]
    public void CheckIntegrity()
    {
        for (qi.VertexRing vertex = this.Vertices; ; vertex = vertex.fcd)
        {
            qi.VertexRing nextVertex;
            if ((nextVertex = vertex.fcd) == this.Vertices)
            {
                break;
            }
            qi.Edge edge = nextVertex.fce;
            do
            {
                edge = edge.fcx;
            }
            while (edge != nextVertex.fce);
        }
        for (qi.FaceRing face = this.Faces; ; face = face.fcl)
        {
            qi.FaceRing nextFace;
            if ((nextFace = face.fcl) == this.Faces)
            {
                break;
            }
            qi.Edge edge = nextFace.fcm;
            do
            {
                edge = edge.fcw;
            }
            while (edge != nextFace.fcm);
        }
        qi.Edge current = this.Edges;
        for (; ; )
        {
            qi.Edge nextEdge;
            if ((nextEdge = current.fcu) == this.Edges)
            {
                break;
            }
            current = nextEdge;
        }
    }
}
