// Stand-in for the host's Autodesk.Revit.DB.Face, PlanarFace and CylindricalFace: a face of a
// solid, held as the triangles that Triangulate returns.
namespace Autodesk.Revit.DB
{
    public class Face : GeometryObject
    {
        internal Mesh mesh;
        internal BoundingBoxUV box = new BoundingBoxUV();
        public bool IsTwoSided { get; internal set; }
        public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;
        public Mesh Triangulate(double levelOfDetail) => mesh;
        public BoundingBoxUV GetBoundingBox() => box;
        public Mesh Triangulate() => mesh;
    }

    public class PlanarFace : Face
    {
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        public XYZ FaceNormal { get; internal set; } = XYZ.BasisZ;
    }

    public class CylindricalFace : Face
    {
        internal XYZ radius = XYZ.BasisX;
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        public XYZ Axis { get; internal set; } = XYZ.BasisZ;
        public XYZ get_Radius(int index) => index == 0 ? radius : Axis.CrossProduct(radius);
    }
}

namespace Autodesk.Revit.DB
{
    public class ConicalFace : Face { }
    public class HermiteFace : Face { }
    public class RevolvedFace : Face { }
}
