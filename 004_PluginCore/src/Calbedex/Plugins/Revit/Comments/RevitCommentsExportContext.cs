/*
 * Collects element references for box comments from the active Revit view by acting as a custom
 * export context. Start prepares view-bound geometry options and empty lists. As the exporter
 * walks the view, OnElementBegin records each element with geometry as visible, while the other
 * callbacks skip nested geometry. Finish reads the current selection and gathers the elements that
 * were not visited but are hidden in the view. It keeps the smaller of the visible and hidden sets
 * as PeelingElements, and ElementsDefaultHidden says which set it is. Start must run first,
 * because it creates the lists the later steps fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.DirectContext3D;
using Autodesk.Revit.UI;
using PluginCore.RPC;

namespace Calbedex.Plugins.Revit.Comments
{
    internal class RevitCommentsExportContext : IModelExportContext
    {
        private UIDocument uidoc;

        /// <summary>
        /// Elements to toggle when peeling: the visible set when ElementsDefaultHidden is true,
        /// otherwise the hidden set.
        /// </summary>
        private List<BoxCommentLocationModelComponent> peelingElementsList;

        private List<BoxCommentLocationModelComponent> selectedElementsList;

        private bool elementsDefaultHidden;

        /// <summary>
        /// Filled by OnElementBegin. visibleIds holds the same elements' ids so Finish can exclude
        /// them from the hidden-element scan.
        /// </summary>
        private List<BoxCommentLocationModelComponent> visibleElements;

        private List<ElementId> visibleIds;

        private Options geomOption;

        public RevitCommentsExportContext(UIDocument uiDocument)
        {
            uidoc = uiDocument;
        }

        public List<BoxCommentLocationModelComponent> PeelingElements
        {
            get
            {
                return peelingElementsList;
            }
            private set
            {
                peelingElementsList = value;
            }
        }

        public List<BoxCommentLocationModelComponent> SelectedElements
        {
            get
            {
                return selectedElementsList;
            }
            private set
            {
                selectedElementsList = value;
            }
        }

        public bool ElementsDefaultHidden
        {
            get
            {
                return elementsDefaultHidden;
            }
            private set
            {
                elementsDefaultHidden = value;
            }
        }

        public bool Start()
        {
            AppLogging.Get().Log("RevitCommentsExportContext: Start", null, verbose: false, addToQueue: true);
            try
            {
                visibleElements = new List<BoxCommentLocationModelComponent>();
                visibleIds = new List<ElementId>();
                // Geometry is read for the active view only and without references, so
                // get_Geometry tells whether an element shows any geometry in that view.
                geomOption = uidoc.Document.Application.Create.NewGeometryOptions();
                geomOption.View = uidoc.ActiveView;
                geomOption.ComputeReferences = false;
                return true;
            }
            catch (Exception ex)
            {
                // Returning false makes the exporter stop before visiting any element.
                AppLogging.Get().Log("RevitCommentsExportContext: Start failed: " + ex.Message, ex, verbose: false,
                    addToQueue: false);
            }

            return false;
        }

        public void Finish()
        {
            ExportWarningGate log = new ExportWarningGate();
            // The selection is read before the hidden-element scan, and both share one warning
            // gate, which is stopped after both.
            SelectedElements = GetSelectedElements(log);
            // When nothing was visited there are no ids to exclude, so a filter that accepts every
            // non-type element is used instead of an ExclusionFilter.
            ElementFilter filter = visibleIds.Count > 0
                ? (ElementFilter)new ExclusionFilter(visibleIds)
                : new ElementIsElementTypeFilter(true);
            // Keeps unvisited instance elements that meet three conditions. They are hidden in the
            // active view or not shown when hidden elements are revealed. They have geometry under
            // the view options. In a family document, they are not host objects.
            List<Element> list = (from a in new FilteredElementCollector(uidoc.Document)
                                  .WhereElementIsNotElementType()
                                  .WhereElementIsViewIndependent()
                                  .WherePasses(filter)
                                  where a.IsHidden(uidoc.Document.ActiveView) ||
                                        !uidoc.Document.ActiveView.IsElementVisibleInTemporaryViewMode(
                                            TemporaryViewMode.RevealHiddenElements, a.Id)
                                  where a.get_Geometry(geomOption) != null
                                  where !uidoc.Document.IsFamilyDocument || !(a is HostObject)
                                  select a).ToList();
            List<BoxCommentLocationModelComponent> list2 = new List<BoxCommentLocationModelComponent>();
            // Components for the hidden elements are built only when the gate's Test returns false
            // for the hidden and visible counts; otherwise list2 stays empty.
            if (!log.Test(list.Count, visibleElements.Count))
            {
                foreach (Element item in list)
                {
                    list2.Add(CreateModelComponentFromElement(item));
                }
            }

            log.Stop();
            // Keeps the smaller set. With 120 hidden and 30 visible elements,
            // ElementsDefaultHidden is true and the 30 visible ones are peeled. With 10 hidden and
            // 30 visible it is false and the 10 hidden ones are peeled. If list2 was left empty,
            // the flag is false and nothing is peeled.
            ElementsDefaultHidden = list2.Count > visibleElements.Count;
            PeelingElements = (ElementsDefaultHidden ? visibleElements : list2);
            AppLogging.Get().Log(
                string.Format("RevitCommentsExportContext: Elements: {0}, Peeling:{1}, Inverse:{2}",
                    SelectedElements.Count, PeelingElements.Count, ElementsDefaultHidden), null, verbose: false,
                addToQueue: true);
        }

        public bool IsCanceled()
        {
            // Never cancels, so the export runs over the whole view.
            return false;
        }

        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            // Element is disposable in the Revit API, so the using releases it after its ids have
            // been read into the component.
            using (Element element = uidoc.Document.GetElement(elementId))
            {
                // Missing elements and those with no geometry in the view are not recorded, but
                // Proceed still lets the exporter carry on.
                if (element == null)
                {
                    return RenderNodeAction.Proceed;
                }

                if (element.get_Geometry(geomOption) == null)
                {
                    return RenderNodeAction.Proceed;
                }

                // Elements of this one category are skipped outright and never counted as visible.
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
        /// Curves, faces, instances, links, points and polylines are all skipped, so no face or
        /// mesh data is produced and only element visits matter.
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

        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            // The view itself must proceed, or no element would be visited.
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId)
        {
        }

        private List<BoxCommentLocationModelComponent> GetSelectedElements(ExportWarningGate warning)
        {
            List<BoxCommentLocationModelComponent> list = new List<BoxCommentLocationModelComponent>();
            ICollection<ElementId> elementIds = uidoc.Selection.GetElementIds();
            // When the gate's Test returns true for the selection count, no selected element is
            // converted and an empty list is returned.
            if (warning.Test(elementIds.Count))
            {
                return list;
            }

            foreach (ElementId item in elementIds)
            {
                Element e = uidoc.Document.GetElement(item);
                list.Add(CreateModelComponentFromElement(e));
            }

            return list;
        }

        private BoxCommentLocationModelComponent CreateModelComponentFromElement(Element e)
        {
            // AuthoringToolID is the Revit element id as text. IfcGuid is the element's export
            // GUID converted by IfcGuidConverter, so both identify the same element.
            return new BoxCommentLocationModelComponent
            {
                AuthoringToolID = e.Id.ToString(),
                IfcGuid = IfcGuidConverter.ToIfcGUID(ExportUtils.GetExportId(uidoc.Document, e.Id))
            };
        }
    }
}
