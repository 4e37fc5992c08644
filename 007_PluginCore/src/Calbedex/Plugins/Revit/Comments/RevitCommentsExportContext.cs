/*
 * Finds which elements the active view draws during a Revit export pass, then compares them in
 * Finish with the document's hidden elements to decide which set should be peeled. Start must run
 * first, because it creates the lists and the geometry options that the callbacks and Finish use.
 * During the export, OnElementBegin records each element that has geometry in the view. Every
 * other node callback either skips or does nothing. Finish reads the current selection, queries
 * the hidden elements that were not recorded, and exposes the smaller of the two sets through
 * PeelingElements, with ElementsDefaultHidden saying which set it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.RPC;

namespace Calbedex.Plugins.Revit.Comments
{
    internal class RevitCommentsExportContext : IModelExportContext
    {
        private UIDocument uidoc;

        private List<BoxCommentLocationModelComponent> _peelingElements;

        private List<BoxCommentLocationModelComponent> _selectedElements;

        /// <summary>
        /// Set to true by Finish when more hidden elements than visible ones were found, in which
        /// case PeelingElements holds the visible elements instead of the hidden ones.
        /// </summary>
        private bool _elementsDefaultHidden = false;

        /// <summary>
        /// Filled by OnElementBegin with one component for each element the export draws in the
        /// active view; visibleIds holds the ids of the same elements so Finish can exclude them
        /// from its query.
        /// </summary>
        private List<BoxCommentLocationModelComponent> visibleElements;

        private List<ElementId> visibleIds;

        /// <summary>
        /// Created in Start and tied to the active view, so get_Geometry returns what that view
        /// shows; OnElementBegin and Finish both use it to drop elements that have no geometry.
        /// </summary>
        private Options geomOption;

        public List<BoxCommentLocationModelComponent> PeelingElements
        {
            get
            {
                return _peelingElements;
            }
            private set
            {
                _peelingElements = value;
            }
        }

        public List<BoxCommentLocationModelComponent> SelectedElements
        {
            get
            {
                return _selectedElements;
            }
            private set
            {
                _selectedElements = value;
            }
        }

        public bool ElementsDefaultHidden
        {
            get
            {
                return _elementsDefaultHidden;
            }
            private set
            {
                _elementsDefaultHidden = value;
            }
        }

        public RevitCommentsExportContext(UIDocument uiDocument)
        {
            uidoc = uiDocument;
        }

        /// <summary>
        /// Must be called before the view is traversed. If any step throws, it logs the error and
        /// returns false, leaving the lists and options unset.
        /// </summary>
        public bool Start()
        {
            Logger.GetInstance().Write("Initializing element export context.", null, false, true);
            try
            {
                visibleElements = new List<BoxCommentLocationModelComponent>();
                visibleIds = new List<ElementId>();

                geomOption = uidoc.Document.Application.Create.NewGeometryOptions();
                geomOption.View = uidoc.ActiveView;
                geomOption.ComputeReferences = false;

                return true;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Write("Failed to initialize element export context: " + ex.Message, ex, false, false);
                return false;
            }
        }

        public void Finish()
        {
            ExportWarnings warningRedirector = new ExportWarnings();
            SelectedElements = GetSelectedElements(warningRedirector);
            // Collects view-independent instances that OnElementBegin did not record, that are
            // hidden in the active view or by temporary hide/isolate, that have geometry there,
            // and, in a family document, that are not host objects. When no ids were recorded, the
            // inverted element-type filter only repeats WhereElementIsNotElementType, so nothing
            // extra is excluded.
            List<Element> elementsInModel = (from a in new FilteredElementCollector(uidoc.Document).WhereElementIsNotElementType().WhereElementIsViewIndependent().WherePasses(visibleIds.Count > 0 ? (ElementFilter)new ExclusionFilter(visibleIds) : new ElementIsElementTypeFilter(true))
                                             where a.IsHidden(uidoc.Document.ActiveView) || !uidoc.Document.ActiveView.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, a.Id)
                                             where a.get_Geometry(geomOption) != null
                                             where !uidoc.Document.IsFamilyDocument || !(a is HostObject)
                                             select a).ToList();
            List<BoxCommentLocationModelComponent> list = new List<BoxCommentLocationModelComponent>();
            // When CountMatches returns true for the hidden and visible counts, the hidden list
            // stays empty, which makes ElementsDefaultHidden false and PeelingElements an empty
            // list.
            if (!warningRedirector.CountMatches(elementsInModel.Count, visibleElements.Count))
            {
                foreach (Element item in elementsInModel)
                {
                    list.Add(CreateModelComponentFromElement(item));
                }
            }

            // Closed only after both CountMatches calls in this method, including the one inside
            // GetSelectedElements, have used it.
            warningRedirector.Close();

            // Keeps the smaller set. For example, 50 hidden and 10 visible gives true and peels
            // the 10 visible elements, while 3 hidden and 10 visible gives false and peels the 3
            // hidden ones. A tie keeps the hidden list.
            ElementsDefaultHidden = list.Count > visibleElements.Count;
            PeelingElements = (ElementsDefaultHidden ? visibleElements : list);
            Logger.GetInstance().Write($"Selected {SelectedElements.Count} ({PeelingElements.Count} peeling) element(s) in export context. Default hidden: {ElementsDefaultHidden}.", null, false, true);
        }

        public bool IsCanceled()
        {
            return false;
        }

        /// <summary>
        /// Called once for each element during export. Elements that cannot be resolved or have no
        /// geometry in the view proceed without being recorded. The one category compared here is
        /// skipped, so its contents are not traversed and it is not recorded.
        /// </summary>
        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            // Element implements IDisposable, and the using block disposes it once its component
            // has been created.
            using (Element element = uidoc.Document.GetElement(elementId))
            {
                if (element == null)
                {
                    return RenderNodeAction.Proceed;
                }

                if (element.get_Geometry(geomOption) == null)
                {
                    return RenderNodeAction.Proceed;
                }

                if (element.Category?.Id.IntegerValue == -2000500)
                {
                    return RenderNodeAction.Skip;
                }

                visibleIds.Add(elementId);
                visibleElements.Add(CreateModelComponentFromElement(element));
            }

            return RenderNodeAction.Proceed;
        }

        public void OnElementEnd(ElementId elementId)
        {
        }

        /// <summary>
        /// Curves, faces, instances, links, points and polylines are skipped; only OnElementBegin
        /// records anything, so the traversal never descends into geometry or linked models.
        /// </summary>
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
        }

        public RenderNodeAction OnInstanceBegin(InstanceNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnInstanceEnd(InstanceNode node)
        {
        }

        public void OnLight(LightNode node)
        {
        }

        public void OnLineSegment(LineSegment segment)
        {
        }

        public RenderNodeAction OnLinkBegin(LinkNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnLinkEnd(LinkNode node)
        {
        }

        public void OnMaterial(MaterialNode node)
        {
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
        }

        public void OnPolymesh(PolymeshTopology node)
        {
        }

        public void OnRPC(RPCNode node)
        {
        }

        public void OnText(TextNode node)
        {
        }

        /// <summary>
        /// Proceed lets the traversal enter the view, so OnElementBegin is reached for the view's
        /// elements.
        /// </summary>
        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId)
        {
        }

        /// <summary>
        /// Returns one component for each element id in the current Revit selection, or an empty
        /// list when CountMatches returns true for the selection count.
        /// </summary>
        private List<BoxCommentLocationModelComponent> GetSelectedElements(ExportWarnings warning)
        {
            List<BoxCommentLocationModelComponent> list = new List<BoxCommentLocationModelComponent>();
            ICollection<ElementId> elementIds = uidoc.Selection.GetElementIds();
            if (warning.CountMatches(elementIds.Count))
            {
                return list;
            }

            foreach (ElementId item in elementIds)
            {
                Element element = uidoc.Document.GetElement(item);
                list.Add(CreateModelComponentFromElement(element));
            }

            return list;
        }

        /// <summary>
        /// AuthoringToolID is the Revit element id as text, and IfcGuid is the element's export id
        /// from ExportUtils converted by ExportIdFormatter.ToGuid.
        /// </summary>
        private BoxCommentLocationModelComponent CreateModelComponentFromElement(Element e)
        {
            BoxCommentLocationModelComponent boxCommentLocationModelComponent = new BoxCommentLocationModelComponent();
            boxCommentLocationModelComponent.AuthoringToolID = e.Id.ToString();
            boxCommentLocationModelComponent.IfcGuid = ExportIdFormatter.ToGuid(ExportUtils.GetExportId(uidoc.Document, e.Id));
            return boxCommentLocationModelComponent;
        }
    }
}
