// Stand-in for the host's Autodesk.Revit.DB.ParameterFilterElement: a view filter element. The model
// file gives the categories it applies to: categories="id,id"; the stand-in's filters have no rules.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class ParameterFilterElement : Element
    {
        List<ElementId> categories = new List<ElementId>();
        public ICollection<ElementId> GetCategories() => new List<ElementId>(categories);
        public IList<FilterRule> GetRules() => new List<FilterRule>();
        internal override void Read(XElement x) =>
            categories = ((string)x.Attribute("categories") ?? "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(s => new ElementId(int.Parse(s))).ToList();
    }
}
