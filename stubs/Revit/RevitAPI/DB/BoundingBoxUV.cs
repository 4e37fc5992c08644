// Stand-in for the host's Autodesk.Revit.DB.BoundingBoxUV: a box in a face's or view's UV space.
namespace Autodesk.Revit.DB
{
    public class BoundingBoxUV
    {
        public BoundingBoxUV() : this(0d, 0d, 0d, 0d) { }
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV)
        {
            Min = new UV(minU, minV);
            Max = new UV(maxU, maxV);
        }
        public UV Min { get; set; }
        public UV Max { get; set; }
    }
}
