// Stand-in for the host's Autodesk.Revit.DB.ExclusionFilter: passes every element not in the set.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ExclusionFilter : ElementFilter
    {
        readonly HashSet<ElementId> excluded;
        public ExclusionFilter(ICollection<ElementId> idsToExclude) { excluded = new HashSet<ElementId>(idsToExclude); }
        public override bool PassesElement(Element element) => !excluded.Contains(element.Id);
    }
}
