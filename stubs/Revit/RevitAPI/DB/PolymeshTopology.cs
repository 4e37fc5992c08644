// Stand-in for the host's Autodesk.Revit.DB.PolymeshTopology: a node an export context is handed (this
// stand-in's exporter produces none).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class PolymeshTopology
    {
        readonly IList<XYZ> points;
        readonly IList<PolymeshFacet> facets;
        internal PolymeshTopology(IList<XYZ> points, IList<PolymeshFacet> facets) { this.points = points; this.facets = facets; }
        public int NumberOfPoints => points.Count;
        public int NumberOfFacets => facets.Count;
        public XYZ GetPoint(int index) => points[index];
        public PolymeshFacet GetFacet(int index) => facets[index];
    }
}

namespace Autodesk.Revit.DB
{
    public class PolymeshFacet
    {
        public PolymeshFacet(int v1, int v2, int v3) { V1 = v1; V2 = v2; V3 = v3; }
        public int V1 { get; }
        public int V2 { get; }
        public int V3 { get; }
    }
}
