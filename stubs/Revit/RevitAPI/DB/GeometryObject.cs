// Stand-in for the host's Autodesk.Revit.DB.GeometryObject and Visibility: a piece of an
// element's geometry and its graphics style.
namespace Autodesk.Revit.DB
{
    public enum Visibility { Invisible = 0, Visible = 1 }

    public abstract class GeometryObject
    {
        public ElementId GraphicsStyleId { get; internal set; } = ElementId.InvalidElementId;
        public Visibility Visibility { get; internal set; } = Visibility.Visible;
    }
}
