// Part of the Revit stand-in: Autodesk.Revit.DB.ViewSet, ViewSheetSet and ViewSheetSetting, the named
// sets of views and sheets that print and export take. The model file gives a ViewSheetSet its views
// as views="id,id".
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class ViewSet : IEnumerable
    {
        internal readonly List<View> items = new List<View>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(View item) { if (items.Contains(item)) return false; items.Add(item); return true; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public interface IViewSheetSet
    {
        ViewSet Views { get; set; }
    }

    public class ViewSheetSet : Element, IViewSheetSet
    {
        List<int> viewIds = new List<int>();
        public ViewSet Views
        {
            get { var set = new ViewSet(); foreach (var v in viewIds.Select(id => Document?.GetElement(new ElementId(id))).OfType<View>()) set.Insert(v); return set; }
            set => viewIds = value.items.Select(v => v.Id.IntegerValue).ToList();
        }
        internal override void Read(XElement x) =>
            viewIds = ((string)x.Attribute("views") ?? "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToList();
    }

    public class InSessionViewSheetSet : IViewSheetSet
    {
        public ViewSet Views { get; set; } = new ViewSet();
    }

    /// <summary>The sets of a document's print manager: the current one starts as the in-session set.</summary>
    public class ViewSheetSetting
    {
        readonly Document document;
        internal ViewSheetSetting(Document document) { this.document = document; CurrentViewSheetSet = InSession; }
        public InSessionViewSheetSet InSession { get; } = new InSessionViewSheetSet();
        public IViewSheetSet CurrentViewSheetSet { get; set; }

        /// <summary>Stores the current set's views as a new named set, which becomes the current one.</summary>
        public bool SaveAs(string newName)
        {
            if (document.AllElements.OfType<ViewSheetSet>().Any(s => s.Name == newName))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The name is already in use.");
            var set = document.Create(new ViewSheetSet(), newName);
            set.Views = CurrentViewSheetSet.Views;
            CurrentViewSheetSet = set;
            return true;
        }
    }
}
