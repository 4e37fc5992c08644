// Part of the Revit stand-in: Autodesk.Revit.DB.SpatialElement (rooms and areas) with its boundary
// and the geometry calculator. The model file gives a spatial element its boundary as loops of plan
// points: boundary="x,y;x,y;x,y|x,y;..." (feet; loops split by '|', the first the outer one), and
// baseOffset/height (feet) where the element has them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class SpatialElement : Element
    {
        internal readonly List<List<XYZ>> loops = new List<List<XYZ>>();
        internal double baseOffset, height = 10;
        public string Number { get; set; } = "";
        public Level Level => Document?.GetElement(LevelId) as Level;

        /// <summary>The area inside the outer loop less the inner loops (square feet).</summary>
        public double Area => loops.Count == 0 ? 0 : Math.Abs(Signed(loops[0])) - loops.Skip(1).Sum(l => Math.Abs(Signed(l)));

        static double Signed(List<XYZ> loop) =>
            loop.Select((p, i) => p.X * loop[(i + 1) % loop.Count].Y - loop[(i + 1) % loop.Count].X * p.Y).Sum() / 2;

        internal double BottomElevation => (Level?.Elevation ?? 0) + baseOffset;

        internal override void Read(XElement x)
        {
            Number = (string)x.Attribute("number") ?? "";
            baseOffset = double.Parse((string)x.Attribute("baseOffset") ?? "0", CultureInfo.InvariantCulture);
            height = double.Parse((string)x.Attribute("height") ?? "10", CultureInfo.InvariantCulture);
            foreach (var loop in ((string)x.Attribute("boundary") ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                loops.Add(loop.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Split(',').Select(c => double.Parse(c, CultureInfo.InvariantCulture)).ToArray())
                    .Select(c => new XYZ(c[0], c[1], 0)).ToList());
        }

        /// <summary>One list of segments a loop, each a line from a boundary point to the next, at the element's bottom.</summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options)
        {
            var z = BottomElevation;
            return loops.Select(l => (IList<BoundarySegment>)l.Select((p, i) =>
                new BoundarySegment(Line.CreateBound(new XYZ(p.X, p.Y, z), new XYZ(l[(i + 1) % l.Count].X, l[(i + 1) % l.Count].Y, z)))).ToList()).ToList();
        }
    }

    public class Area : SpatialElement
    {
    }

    public class BoundarySegment
    {
        readonly Curve curve;
        internal BoundarySegment(Curve curve) { this.curve = curve; }
        public ElementId ElementId { get; internal set; } = ElementId.InvalidElementId;
        public Curve GetCurve() => curve;
    }

    public enum SpatialElementBoundaryLocation { Finish, Center, CoreBoundary, CoreCenter }

    public class SpatialElementBoundaryOptions : IDisposable
    {
        public bool StoreFreeBoundaryFaces { get; set; }
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; }
        public void Dispose() { }
    }

    public class SpatialElementGeometryCalculator
    {
        public SpatialElementGeometryCalculator(Document document) { Document = document; }
        internal Document Document { get; }

        /// <summary>The element's outer loop extruded from its bottom by its height: a floor, a top and a side face a boundary segment.</summary>
        public SpatialElementGeometryResults CalculateSpatialElementGeometry(SpatialElement spatialElement)
        {
            if (spatialElement.loops.Count == 0 || spatialElement.Area <= 0)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The spatial element is not enclosed.");
            var outer = spatialElement.loops[0];
            double z0 = spatialElement.BottomElevation, z1 = z0 + spatialElement.height;
            var bottom = outer.Select(p => new XYZ(p.X, p.Y, z0)).ToList();
            var top = outer.Select(p => new XYZ(p.X, p.Y, z1)).ToList();
            var fan = Enumerable.Range(1, outer.Count - 2).SelectMany(i => new[] { 0, i, i + 1 }).ToList();
            var faces = new List<Face>
            {
                new PlanarFace { mesh = new Mesh(bottom, fan), Origin = bottom[0], FaceNormal = -XYZ.BasisZ },
                new PlanarFace { mesh = new Mesh(top, fan), Origin = top[0], FaceNormal = XYZ.BasisZ },
            };
            for (int i = 0; i < outer.Count; i++)
            {
                int j = (i + 1) % outer.Count;
                var side = new List<XYZ> { bottom[i], bottom[j], top[j], top[i] };
                faces.Add(new PlanarFace { mesh = new Mesh(side, new[] { 0, 1, 2, 0, 2, 3 }), Origin = bottom[i], FaceNormal = (bottom[j] - bottom[i]).CrossProduct(XYZ.BasisZ).Normalize() });
            }
            return new SpatialElementGeometryResults(new Solid(faces));
        }
    }

    public class SpatialElementGeometryResults
    {
        readonly Solid solid;
        internal SpatialElementGeometryResults(Solid solid) { this.solid = solid; }
        public Solid GetGeometry() => solid;
    }
}
