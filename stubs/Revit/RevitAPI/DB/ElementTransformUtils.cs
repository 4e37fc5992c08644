// Part of the Revit stand-in: Autodesk.Revit.DB.ElementTransformUtils (mirroring family instances).
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static class ElementTransformUtils
    {
        /// <summary>Adds a mirrored copy of a family instance: its placement reflected in the plane.</summary>
        public static void MirrorElement(Document document, ElementId elementToMirror, Plane plane)
        {
            if (!(document.GetElement(elementToMirror) is FamilyInstance source))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The element cannot be mirrored.");
            XYZ n = plane.Normal, o = plane.Origin;
            XYZ Vector(XYZ v) => v - n * (2 * v.DotProduct(n));
            var t = source.transform;
            var copy = document.Create(new FamilyInstance { Category = source.Category, LevelId = source.LevelId, TypeId = source.TypeId }, source.Name);
            copy.transform = new Transform { Origin = t.Origin - n * (2 * (t.Origin - o).DotProduct(n)), BasisX = Vector(t.BasisX), BasisY = Vector(t.BasisY), BasisZ = Vector(t.BasisZ) };
            foreach (var p in source.parameters) copy.parameters.Add(p.CopyTo(copy));
        }
    }
}
