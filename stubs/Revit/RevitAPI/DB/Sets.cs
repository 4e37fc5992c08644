// Stand-in for the host's element and category sets.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class CategorySet : IEnumerable
    {
        readonly List<Category> items = new List<Category>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Category c) { if (items.Contains(c)) return false; items.Add(c); return true; }
        public bool Contains(Category c) => items.Contains(c);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ElementSet : IEnumerable
    {
        readonly List<Element> items = new List<Element>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}

namespace Autodesk.Revit.DB
{
    public class DocumentSet : IEnumerable
    {
        readonly List<Document> items;
        internal DocumentSet(IEnumerable<Document> items) { this.items = new List<Document>(items); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
