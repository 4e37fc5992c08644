// Stand-in for the host's Autodesk.Revit.DB.ElementIdSetFilter: passes the elements in the set.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ElementIdSetFilter : ElementFilter
    {
        readonly HashSet<ElementId> ids;
        public ElementIdSetFilter(ICollection<ElementId> idsToInclude) { ids = new HashSet<ElementId>(idsToInclude); }
        public override bool PassesElement(Element element) => ids.Contains(element.Id);
    }
}
