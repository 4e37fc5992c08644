// Stand-in for the host's Autodesk.Revit.DB.GeometryElement: the geometry of one element, the
// geometry objects read with it from the model file (none for most elements: its presence says
// the element has geometry).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class GeometryElement : IEnumerable<GeometryObject>
    {
        internal GeometryElement(Element owner) { Owner = owner; }
        internal Element Owner { get; }
        internal readonly List<GeometryObject> objects = new List<GeometryObject>();
        public Visibility Visibility => Visibility.Visible;
        public Material MaterialElement => null;
        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>The box around the vertices of the meshes and faces held here.</summary>
        public BoundingBoxXYZ GetBoundingBox()
        {
            var points = objects.SelectMany(Points).ToList();
            if (points.Count == 0) return new BoundingBoxXYZ();
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)),
            };
        }

        static IEnumerable<XYZ> Points(GeometryObject o) =>
            o is Mesh m ? m.Vertices
            : o is Solid s ? s.Faces.Where(f => f.mesh != null).SelectMany(f => f.mesh.Vertices)
            : o is GeometryInstance i ? i.GetInstanceGeometry(Transform.Identity).SelectMany(Points)
            : Enumerable.Empty<XYZ>();
    }

    public class GeometryInstance : GeometryObject
    {
        internal readonly List<GeometryObject> symbol = new List<GeometryObject>();
        public Transform Transform { get; internal set; } = Transform.Identity;

        /// <summary>The symbol's geometry placed by this instance's transform, then by the given one.</summary>
        public GeometryElement GetInstanceGeometry(Transform transform)
        {
            var placed = transform.Multiply(Transform);
            var result = new GeometryElement(null);
            foreach (var o in symbol)
                if (o is Mesh m) result.objects.Add(new Mesh(m.Vertices.Select(placed.OfPoint).ToList(), m.indices) { MaterialElementId = m.MaterialElementId });
                else result.objects.Add(o);
            return result;
        }
        /// <summary>The symbol's geometry in the symbol's own coordinates.</summary>
        public GeometryElement SymbolGeometry { get { var g = new GeometryElement(null); g.objects.AddRange(symbol); return g; } }
    }
}
