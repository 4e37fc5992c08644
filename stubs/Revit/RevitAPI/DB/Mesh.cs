// Stand-in for the host's Autodesk.Revit.DB.Mesh and MeshTriangle: triangles over shared vertices.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class Mesh : GeometryObject
    {
        internal readonly List<int> indices = new List<int>();
        internal Mesh(IList<XYZ> vertices, IEnumerable<int> indices) { Vertices = vertices; this.indices.AddRange(indices); }
        public IList<XYZ> Vertices { get; }
        public int NumTriangles => indices.Count / 3;
        public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;
        public MeshTriangle get_Triangle(int index) => new MeshTriangle(this, index);
    }

    public class MeshTriangle
    {
        readonly Mesh mesh;
        readonly int index;
        internal MeshTriangle(Mesh mesh, int index) { this.mesh = mesh; this.index = index; }
        public uint get_Index(int corner) => (uint)mesh.indices[index * 3 + corner];
        public XYZ get_Vertex(int corner) => mesh.Vertices[mesh.indices[index * 3 + corner]];
    }
}
