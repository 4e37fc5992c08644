// Stand-in for the host's Autodesk.Revit.DB.ElementIsElementTypeFilter: passes element types, or
// with inverted set every element that is not a type.
namespace Autodesk.Revit.DB
{
    public class ElementIsElementTypeFilter : ElementFilter
    {
        readonly bool inverted;
        public ElementIsElementTypeFilter(bool inverted) { this.inverted = inverted; }
        public override bool PassesElement(Element element) => (element is ElementType) != inverted;
    }
}
