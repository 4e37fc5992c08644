// Stand-in for the host's Autodesk.Revit.DB.Curve: a curve of an element's geometry.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract class Curve : GeometryObject
    {
        public bool IsBound { get; internal set; } = true;
        /// <summary>Points along the curve, its ends included.</summary>
        public abstract IList<XYZ> Tessellate();
        public abstract XYZ GetEndPoint(int index);
    }
}
