// Stand-in for the host's Autodesk.Revit.DB.GraphicsStyle: the style element of geometry objects.
namespace Autodesk.Revit.DB
{
    public class GraphicsStyle : Element
    {
        public Category GraphicsStyleCategory => Category;
    }
}
