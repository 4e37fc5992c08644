// Stand-in for the host's Autodesk.Revit.DB.ExclusionFilter: passes every element not in the set,
// which may not be empty (the host refuses an empty set with an ArgumentException).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class ExclusionFilter : ElementFilter
    {
        readonly HashSet<ElementId> excluded;
        public ExclusionFilter(ICollection<ElementId> idsToExclude)
        {
            if (idsToExclude.Count == 0) throw new Autodesk.Revit.Exceptions.ArgumentException("The input collection of ids was empty.");
            excluded = new HashSet<ElementId>(idsToExclude);
        }
        public override bool PassesElement(Element element) => !excluded.Contains(element.Id);
    }
}
