// Stand-in for the host's Autodesk.Revit.DB.FilteredElementCollector and its filters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        readonly Document document;
        readonly ICollection<ElementId> within;
        readonly List<Func<Element, bool>> filters = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document) { this.document = document; }
        public FilteredElementCollector(Document document, ElementId viewId) { this.document = document; ViewId = viewId; }
        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) { this.document = document; within = elementIds; }

        internal ElementId ViewId { get; }

        FilteredElementCollector Where(Func<Element, bool> f) { filters.Add(f); return this; }

        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)category);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesElement);

        IEnumerable<Element> Run()
        {
            IEnumerable<Element> all = document.AllElements.OrderBy(e => e.Id.IntegerValue);
            if (within != null) all = all.Where(e => within.Contains(e.Id));
            // A view's collector passes what the view may draw: no views, and nothing of a category the view hides.
            if (document.GetElement(ViewId) is View view) all = all.Where(e => !(e is View) && !(e.Category != null && view.GetCategoryHidden(e.Category.Id)));
            return filters.Aggregate(all, (acc, f) => acc.Where(f)).ToList();
        }

        public IList<Element> ToElements() => Run().ToList();
        public ICollection<ElementId> ToElementIds() => Run().Select(e => e.Id).ToList();
        public int GetElementCount() => Run().Count();
        public IEnumerator<Element> GetEnumerator() => Run().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>Elements that belong to no single view (views themselves are view specific here).</summary>
        public FilteredElementCollector WhereElementIsViewIndependent() => Where(e => !(e is View));
        public void Dispose() { }
        public FilteredElementCollector UnionWith(FilteredElementCollector other) { var union = Run().Union(other.Run()).ToList(); return new FilteredElementCollector(document, union.Select(e => e.Id).ToList()); }
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesElement(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        public override bool PassesElement(Element element) => type.IsInstanceOfType(element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        readonly int category;
        public ElementCategoryFilter(BuiltInCategory category) { this.category = (int)category; }
        public ElementCategoryFilter(ElementId categoryId) { category = categoryId.IntegerValue; }
        public override bool PassesElement(Element element) => element.Category != null && element.Category.Id.IntegerValue == category;
    }

    public class LogicalOrFilter : ElementFilter
    {
        readonly IList<ElementFilter> filters;
        public LogicalOrFilter(IList<ElementFilter> filters) { this.filters = filters; }
        public LogicalOrFilter(ElementFilter a, ElementFilter b) { filters = new[] { a, b }; }
        public override bool PassesElement(Element element) => filters.Any(f => f.PassesElement(element));
    }

    public class LogicalAndFilter : ElementFilter
    {
        readonly IList<ElementFilter> filters;
        public LogicalAndFilter(IList<ElementFilter> filters) { this.filters = filters; }
        public LogicalAndFilter(ElementFilter a, ElementFilter b) { filters = new[] { a, b }; }
        public override bool PassesElement(Element element) => filters.All(f => f.PassesElement(element));
    }
}
