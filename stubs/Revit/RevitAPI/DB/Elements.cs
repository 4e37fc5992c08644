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
            ReadPlacement(x);
        }
        internal readonly HashSet<ElementId> temporarilyHidden = new HashSet<ElementId>();
        public void HideElementsTemporary(ICollection<ElementId> elementIds) { foreach (var id in elementIds) temporarilyHidden.Add(id); }
        public bool IsElementVisibleInTemporaryViewMode(TemporaryViewMode mode, ElementId elementId) =>
            mode != TemporaryViewMode.TemporaryHideIsolate || !temporarilyHidden.Contains(elementId);
    
        /// <summary>The view's right direction on screen; plan views look down with X to the right.</summary>
        public virtual XYZ RightDirection => XYZ.BasisX;
        /// <summary>The view whose properties are shown in place of this view's own while temporary view properties are on.</summary>
        public ElementId TemporaryViewPropertiesId { get; private set; } = ElementId.InvalidElementId;
        public void EnableTemporaryViewPropertiesMode(ElementId templateId) => TemporaryViewPropertiesId = templateId;
        public void DisableTemporaryViewMode(TemporaryViewMode mode)
        {
            if (mode == TemporaryViewMode.TemporaryHideIsolate) temporarilyHidden.Clear();
            else if (mode == TemporaryViewMode.TemporaryViewProperties) TemporaryViewPropertiesId = ElementId.InvalidElementId;
        }
        internal readonly HashSet<ElementId> hiddenCategories = new HashSet<ElementId>();
        public void SetCategoryHidden(ElementId categoryId, bool hide) { if (hide) hiddenCategories.Add(categoryId); else hiddenCategories.Remove(categoryId); }
        public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);
        internal readonly List<ElementId> filters = new List<ElementId>();
        public ICollection<ElementId> GetFilters() => new List<ElementId>(filters);
        /// <summary>Where the view looks from and how it lies (model, feet), its crop box on paper (feet), as the model
        /// file gives them: origin="x,y,z", outline="minU,minV,maxU,maxV", detailLevel="Fine", discipline="Architectural".</summary>
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        public virtual XYZ ViewDirection => XYZ.BasisZ;
        public virtual XYZ UpDirection => XYZ.BasisY;
        public BoundingBoxUV Outline { get; internal set; } = new BoundingBoxUV();
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Coarse;
        public ViewDiscipline Discipline { get; set; } = ViewDiscipline.Coordination;
        internal void ReadPlacement(XElement x)
        {
            var o = Viewport.Numbers((string)x.Attribute("origin"), 3);
            Origin = new XYZ(o[0], o[1], o[2]);
            var b = Viewport.Numbers((string)x.Attribute("outline"), 4);
            Outline = new BoundingBoxUV(b[0], b[1], b[2], b[3]);
            if (x.Attribute("detailLevel") != null) DetailLevel = (ViewDetailLevel)System.Enum.Parse(typeof(ViewDetailLevel), (string)x.Attribute("detailLevel"));
            if (x.Attribute("discipline") != null) Discipline = (ViewDiscipline)System.Enum.Parse(typeof(ViewDiscipline), (string)x.Attribute("discipline"));
        }
        /// <summary>The graphic overrides of an element, a category or a filter in this view (none in the stand-in model).</summary>
        public OverrideGraphicSettings GetElementOverrides(ElementId elementId) => new OverrideGraphicSettings();
        public OverrideGraphicSettings GetCategoryOverrides(ElementId categoryId) => new OverrideGraphicSettings();
        public OverrideGraphicSettings GetFilterOverrides(ElementId filterElementId) => new OverrideGraphicSettings();
    }

    public class ViewPlan : View
    {
        internal override void Read(XElement x) { base.Read(x); if (ViewType == ViewType.Undefined) ViewType = ViewType.FloorPlan; viewRange = Viewport.Numbers((string)x.Attribute("viewRange"), 5); }
        double[] viewRange = new double[5];
        /// <summary>The model file gives the offsets as viewRange="top,cut,bottom,underlay,depth" (feet).</summary>
        public PlanViewRange GetViewRange() => new PlanViewRange(viewRange);
    }

    public class View3D : View
    {
        public bool IsPerspective { get; internal set; }
        internal override void Read(XElement x) { base.Read(x); ViewType = ViewType.ThreeD; }
    
        public bool IsLocked { get; internal set; }
        public bool AreImportCategoriesHidden { get; set; }
        public bool AreAnalyticalModelCategoriesHidden { get; set; }
        public bool AreAnnotationCategoriesHidden { get; set; }
        BoundingBoxXYZ sectionBox = new BoundingBoxXYZ();
        public bool IsSectionBoxActive { get; set; }
        public BoundingBoxXYZ GetSectionBox() => sectionBox;
        /// <summary>Sets the box and turns it on, as the host does.</summary>
        public void SetSectionBox(BoundingBoxXYZ box) { sectionBox = box; IsSectionBoxActive = true; }
        ViewOrientation3D orientation = new ViewOrientation3D(new XYZ(0, 0, 100), XYZ.BasisY, -XYZ.BasisZ);
        public ViewOrientation3D GetOrientation() => orientation;
        public void SetOrientation(ViewOrientation3D newOrientation)
        {
            if (IsLocked) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The view is locked.");
            orientation = newOrientation;
        }
        public override XYZ RightDirection => orientation.ForwardDirection.CrossProduct(orientation.UpDirection).Normalize();
        public bool CanToggleBetweenPerspectiveAndIsometric() => !IsLocked;
        public void ToggleToPerspective() => IsPerspective = true;
        public void ToggleToIsometric() => IsPerspective = false;
        public static View3D CreatePerspective(Document document, ElementId viewFamilyTypeId) => Create(document, viewFamilyTypeId, true);
        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId) => Create(document, viewFamilyTypeId, false);
        /// <summary>A new 3D view of the type, with the view parameters a new host view has.</summary>
        static View3D Create(Document document, ElementId viewFamilyTypeId, bool perspective)
        {
            var view = document.Create(new View3D { ViewType = ViewType.ThreeD, IsPerspective = perspective, TypeId = viewFamilyTypeId, Category = document.GetOrAddCategory("Views", (int)BuiltInCategory.OST_Views) }, "{3D}");
            foreach (var p in new[] { -1005091, -1005094, -1005110, -1005090, -1011003 })
                view.AddParameter(((BuiltInParameter)p).ToString(), StorageType.Integer, 0, (BuiltInParameter)p);
            return view;
        }
        public override XYZ ViewDirection => -orientation.ForwardDirection;
        public override XYZ UpDirection => orientation.UpDirection;
    }

    public class ViewSheet : View
    {
        public string SheetNumber { get; set; } = "";
        readonly List<ElementId> placedViews = new List<ElementId>();
        public ISet<ElementId> GetAllPlacedViews() => new HashSet<ElementId>(placedViews);
        internal override void Read(XElement x)
        {
            base.Read(x);
            ViewType = ViewType.DrawingSheet;
            SheetNumber = (string)x.Attribute("sheetNumber") ?? "";
            placedViews.AddRange(((string)x.Attribute("views") ?? "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(s => new ElementId(int.Parse(s, CultureInfo.InvariantCulture))));
        }
        /// <summary>The viewports that place views on this sheet.</summary>
        public ISet<ElementId> GetAllViewports() => new HashSet<ElementId>(Document.AllElements.OfType<Viewport>().Where(v => v.SheetId == Id).Select(v => v.Id));
    }
}
