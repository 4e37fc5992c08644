// Stand-in for the host's element classes: levels, views, sheets and element types.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementType : Element
    {
        public string FamilyName { get; internal set; } = "";
        internal override void Read(XElement x) { FamilyName = (string)x.Attribute("family") ?? ""; }
    }

    public class Level : Element
    {
        public double Elevation { get; set; }
        public double ProjectElevation => Elevation;
        internal override void Read(XElement x) { Elevation = double.Parse((string)x.Attribute("elevation") ?? "0", CultureInfo.InvariantCulture); }
    }

    public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Schedule, DrawingSheet, Section, Detail, AreaPlan, EngineeringPlan, Legend, DraftingView, Walkthrough, Rendering, Report, ProjectBrowser, SystemBrowser, CostReport, LoadsReport, PresureLossReport, ColumnSchedule, PanelSchedule, SystemsAnalysisReport, Internal }

    public class View : Element
    {
        public ViewType ViewType { get; internal set; } = ViewType.Undefined;
        public bool IsTemplate { get; internal set; }
        public int Scale { get; set; } = 100;
        public ElementId GenLevelId => LevelId;
        public Level GenLevel => Document?.GetElement(LevelId) as Level;
        public virtual bool CanBePrinted => !IsTemplate;
        public string Title => Name;
        internal override void Read(XElement x)
        {
            if (x.Attribute("viewType") != null) ViewType = (ViewType)System.Enum.Parse(typeof(ViewType), (string)x.Attribute("viewType"));
            IsTemplate = (bool?)x.Attribute("template") ?? false;
            Scale = (int?)x.Attribute("scale") ?? 100;
        }
        internal readonly HashSet<ElementId> temporarilyHidden = new HashSet<ElementId>();
        public void HideElementsTemporary(ICollection<ElementId> elementIds) { foreach (var id in elementIds) temporarilyHidden.Add(id); }
        public bool IsElementVisibleInTemporaryViewMode(TemporaryViewMode mode, ElementId elementId) =>
            mode != TemporaryViewMode.TemporaryHideIsolate || !temporarilyHidden.Contains(elementId);
        internal readonly HashSet<ElementId> hiddenCategories = new HashSet<ElementId>();
        public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);
        internal readonly List<ElementId> filters = new List<ElementId>();
        public ICollection<ElementId> GetFilters() => new List<ElementId>(filters);
    }

    public class ViewPlan : View
    {
        internal override void Read(XElement x) { base.Read(x); if (ViewType == ViewType.Undefined) ViewType = ViewType.FloorPlan; }
    }

    public class View3D : View
    {
        public bool IsPerspective { get; internal set; }
        internal override void Read(XElement x) { base.Read(x); ViewType = ViewType.ThreeD; }
    }

    public class ViewSheet : View
    {
        public string SheetNumber { get; set; } = "";
        internal readonly List<ElementId> placedViews = new List<ElementId>();
        public ISet<ElementId> GetAllPlacedViews() => new HashSet<ElementId>(placedViews);
        internal override void Read(XElement x)
        {
            base.Read(x);
            ViewType = ViewType.DrawingSheet;
            SheetNumber = (string)x.Attribute("sheetNumber") ?? "";
            placedViews.AddRange(((string)x.Attribute("views") ?? "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(s => new ElementId(int.Parse(s, CultureInfo.InvariantCulture))));
        }
    }
}
