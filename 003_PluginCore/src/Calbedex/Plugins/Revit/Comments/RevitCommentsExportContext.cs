/*
 * Sorts the elements of the active view into visible, hidden and selected sets, reporting each as
 * a Revit element id plus an IFC GUID. Revit's custom exporter drives it. Start creates the shared
 * lists and view-bound geometry options, OnElementBegin records each element the export reaches as
 * visible, and Finish uses those ids to gather the remaining hidden elements and the selection.
 * Every other callback skips or ignores its node, so no geometry is walked. After Finish,
 * PeelingElements holds whichever of the visible or hidden sets is smaller, and
 * ElementsDefaultHidden says which one.
 */
using Autodesk.Revit.DB;
using PluginCore;
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit.Comments
{
    class RevitCommentsExportContext : IModelExportContext
    {
        #region PUBLIC

        #region Constructor

        public RevitCommentsExportContext(UIDocument uiDocument)
        {
            uidoc = uiDocument;
        }

        #endregion

        #region Properties

        public List<BoxCommentLocationModelComponent> PeelingElements { get; private set; }

        public List<BoxCommentLocationModelComponent> SelectedElements { get; private set; }

        public bool ElementsDefaultHidden { get; private set; }

        #endregion

        #region Methods

        public bool Start()
        {
            Log.Info($"Start export Revit model to comment info");

            // Initializes variables
            try
            {
                visibleElements = new List<BoxCommentLocationModelComponent>();
                visibleIds = new List<ElementId>();
                // The options are bound to the active view so get_Geometry returns what that view
                // shows; references are not computed because only the presence of geometry is
                // tested.
                geomOption = uidoc.Document.Application.Create.NewGeometryOptions();
                geomOption.View = uidoc.ActiveView;
                geomOption.ComputeReferences = false;

                return true;
            }
            catch (Exception e)
            {
                Log.Info($"Exception when starting export {e.Message}", e);
                return false;
            }
        }

        public void Finish()
        {
            var doc = uidoc.Document;
            // One guard is shared by the selection check and the hidden-element check, and
            // HasWarning runs after both.
            var warning = new ExportLimitGuard();

            // Get selected elements
            SelectedElements = GetSelectedElements(warning);

            // Get all hidden elements with geometry
            Func<Element, bool> IsHiddenForExport = (a) =>
            {
                // An element counts as hidden when the active view hides it outright or its
                // temporary hide/isolate mode hides it.
                return a.IsHidden(doc.ActiveView)
                    || !doc.ActiveView.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, a.Id);
            };
            Func<Element, bool> HasGeometry = (a) => a.get_Geometry(geomOption) != null;
            // In a family document host objects are left out, while in a project document every
            // element passes.
            Func<Element, bool> IsGoodFamilyType = (a) => !doc.IsFamilyDocument || !(a is HostObject);
            // Elements already recorded by OnElementBegin are excluded. When none were recorded,
            // ElementIsElementTypeFilter(true) admits only non-type elements, which the first
            // filter already requires, so nothing extra is removed.
            var allElements = new FilteredElementCollector(doc)
                .WhereElementIsNotElementType()
                .WhereElementIsViewIndependent()
                .WherePasses(visibleIds.Count > 0 ? (ElementFilter)new ExclusionFilter(visibleIds) : new ElementIsElementTypeFilter(true))
                .Where(IsHiddenForExport)
                .Where(HasGeometry)
                .Where(IsGoodFamilyType)
                .ToList();

            var allModelComponents = new List<BoxCommentLocationModelComponent>();
            // HasMax gets both the hidden and the visible count; when it reports the limit, no
            // hidden components are built and the hidden list stays empty.
            if (!warning.HasMax(allElements.Count, visibleElements.Count))
            {
                // Only get additional elements if we're not above the max element limit
                foreach (var element in allElements)
                {
                    allModelComponents.Add(CreateModelComponentFromElement(element));
                }
            }
            warning.HasWarning();

            // Example: 10 visible and 25 hidden make ElementsDefaultHidden true and
            // PeelingElements the 10 visible ones; 30 visible and 5 hidden make it false and
            // PeelingElements the 5 hidden ones. Equal counts choose the hidden list.
            ElementsDefaultHidden = allModelComponents.Count > visibleElements.Count;
            PeelingElements = ElementsDefaultHidden ? visibleElements : allModelComponents;

            Log.Info($"End export Revit model to comments with {SelectedElements.Count} selected and {PeelingElements.Count} visible. Elements default hidden? {ElementsDefaultHidden}");
        }

        public bool IsCanceled()
        {
            // The export is never cancelled from this side.
            return false;
        }

        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            // The element wrapper is disposed once its component has been built.
            using (Element e = uidoc.Document.GetElement(elementId))
            {
                if (e is null)
                {
                    return RenderNodeAction.Skip;
                }

                // If element has no geometry, skip it
                if (e.get_Geometry(geomOption) is null)
                {
                    return RenderNodeAction.Skip;
                }

                // Elements in the category with this built-in id are left out of the visible set.
                if (e.Category?.Id.IntegerValue == -2000500)
                {
                    return RenderNodeAction.Skip;
                }

                // Recording the id here is what lets Finish exclude visible elements from its
                // hidden query.
                visibleIds.Add(elementId);
                visibleElements.Add(CreateModelComponentFromElement(e));
            }
            return RenderNodeAction.Proceed;
        }

        public void OnElementEnd(ElementId elementId)
        {
            // Do nothing
        }

        public RenderNodeAction OnCurve(CurveNode node)
        {
            return RenderNodeAction.Skip;
        }

        public RenderNodeAction OnFaceBegin(FaceNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnFaceEnd(FaceNode node)
        {
            // Do nothing
        }

        /// <summary>
        /// Skipping instance, link, face, curve, polyline and point nodes keeps the exporter from
        /// descending into geometry; only the element-level callback is needed.
        /// </summary>
        public RenderNodeAction OnInstanceBegin(InstanceNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnInstanceEnd(InstanceNode node)
        {
            // Do nothing
        }

        public void OnLight(LightNode node)
        {
            // Do nothing
        }

        public void OnLineSegment(LineSegment segment)
        {
            // Do nothing
        }

        /// <summary>
        /// Linked models are not traversed, so their elements never enter the visible set.
        /// </summary>
        public RenderNodeAction OnLinkBegin(LinkNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnLinkEnd(LinkNode node)
        {
            // Do nothing
        }

        public void OnMaterial(MaterialNode node)
        {
            // Do nothing
        }

        public RenderNodeAction OnPoint(PointNode node)
        {
            return RenderNodeAction.Skip;
        }

        public RenderNodeAction OnPolyline(PolylineNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnPolylineSegments(PolylineSegments segments)
        {
            // Do nothing
        }

        public void OnPolymesh(PolymeshTopology node)
        {
            // Do nothing
        }

        public void OnRPC(RPCNode node)
        {
            // Do nothing
        }

        public void OnText(TextNode node)
        {
            // Do nothing
        }

        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            // Proceeding at the view node is what lets the exporter go on to the elements.
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId)
        {
            // Do nothing
        }

        #endregion Methods

        #endregion

        #region Private

        #region Constructor

        #endregion

        #region Properties

        /// <summary>
        /// These fields are filled by Start and OnElementBegin and read by Finish, and they stay
        /// null until Start runs.
        /// </summary>
        List<BoxCommentLocationModelComponent> visibleElements;
        List<ElementId> visibleIds;
        UIDocument uidoc;
        Options geomOption;

        #endregion

        #region Methods

        private List<BoxCommentLocationModelComponent> GetSelectedElements(ExportLimitGuard warning)
        {
            var selectedElements = new List<BoxCommentLocationModelComponent>();

            ICollection<ElementId> selectedIds = uidoc.Selection.GetElementIds();

            // A selection over the limit yields an empty list rather than a partial one.
            if (warning.HasMax(selectedIds.Count))
            {
                return selectedElements;
            }

            foreach (ElementId refId in selectedIds)
            {
                Element el = uidoc.Document.GetElement(refId);

                selectedElements.Add(CreateModelComponentFromElement(el));
            }

            return selectedElements;
        }

        private BoxCommentLocationModelComponent CreateModelComponentFromElement(Element e)
        {
            var component = new BoxCommentLocationModelComponent();
            // AuthoringToolID is the element id as text, and IfcGuid is the element's export id
            // converted by ToGuid.
            component.AuthoringToolID = e.Id.ToString();
            component.IfcGuid = ExportUtils.GetExportId(uidoc.Document, e.Id).ToGuid();
            return component;
        }

        #endregion

        #endregion

    }
}
