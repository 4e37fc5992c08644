// Stand-in for the host's Autodesk.Revit.UI.Selection.Selection: the ids the user has selected.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        readonly List<ElementId> ids = new List<ElementId>();
        public ICollection<ElementId> GetElementIds() => new List<ElementId>(ids);
        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            ids.Clear();
            ids.AddRange(elementIds);
        }
    }
}
