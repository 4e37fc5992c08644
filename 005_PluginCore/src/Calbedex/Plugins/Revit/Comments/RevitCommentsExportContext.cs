/*
 * Collects element references for the Revit active view through a custom export pass, turning each
 * element into a component that holds its element id and a short form of its IFC export GUID.
 * Start must run first, because it builds the lists and the geometry options that OnElementBegin
 * and Finish read. During traversal, OnElementBegin records each non-camera element that has
 * geometry. Every other node callback returns Skip or does nothing, so no geometry detail is read.
 * Finish then gathers the current selection and the elements the view hides, and publishes either
 * the visited list or the hidden list as PeelingElements, with ElementsDefaultHidden telling which
 * one it is.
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

        public RevitCommentsExportContext(UIDocument uiDocument)
        {
            uidoc = uiDocument;
        }

        /// <summary>
        /// Set by Finish and null until Finish runs.
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements { get; private set; }

        public List<BoxCommentLocationModelComponent> SelectedElements { get; private set; }

        /// <summary>
        /// True when PeelingElements holds the visited (visible) elements rather than the hidden
        /// ones.
        /// </summary>
        public bool ElementsDefaultHidden { get; private set; }

        /// <summary>
        /// Filled one element at a time by OnElementBegin; visibleIds holds the same elements' ids,
        /// which Finish uses to exclude them from the hidden-element search.
        /// </summary>
        private List<BoxCommentLocationModelComponent> visibleElements;
        private List<ElementId> visibleIds;
        /// <summary>
        /// Built by Start for the active view; ComputeReferences is off because only the presence
        /// of geometry is checked.
        /// </summary>
        private Options geomOption;

        /// <summary>
        /// Starts the Export Context and prepares the geometry options for the currently active view.
        /// </summary>
        /// <returns> False if the preparation failed - true otherwise. </returns>
        public bool Start()
        {
            AppLogger.GetInstance().Log("comments", null, false, true);

            try
            {
                // Fresh lists on each Start, so a reused context does not carry elements over from
                // an earlier export.
                visibleElements = new List<BoxCommentLocationModelComponent>();
                visibleIds = new List<ElementId>();

                geomOption = uidoc.Document.Application.Create.NewGeometryOptions();
                geomOption.View = uidoc.ActiveView;
                geomOption.ComputeReferences = false;

                return true;
            }
            catch (Exception e)
            {
                AppLogger.GetInstance().Log("Error when trying to get visible geometry. Exception: " + e.Message, e, false, false);
                return false;
            }
        }

        public void Finish()
        {
            Document doc = uidoc.Document;

            var warning = new Helpers.SizeLimitMonitor();
            #region Serialize selected elements
            // The same SizeLimitMonitor is used for the selection count and then for the hidden
            // count, and ReportOversize runs only after both.
            SelectedElements = GetSelectedElements(warning);

            #endregion
            // With no visited ids there is nothing to exclude, so every non-type, view-independent
            // element is searched; otherwise the visited ids are excluded so an element cannot
            // land in both lists.
            ExclusionFilter filter = visibleIds.Count > 0 ? new ExclusionFilter(visibleIds) : null;
            FilteredElementCollector collector = new FilteredElementCollector(doc).WhereElementIsNotElementType().WhereElementIsViewIndependent();
            if (filter != null)
            {
                collector.WherePasses(filter);
            }
            // This local shadows the field, which is reached below as this.visibleElements. An
            // element is kept when it is hidden in the active view or stays hidden even in
            // reveal-hidden mode, has geometry for the view options, and, in a family document, is
            // not a HostObject.
            List<Element> visibleElements = collector
                                            .Where(a => a.IsHidden(doc.ActiveView) || !doc.ActiveView.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.RevealHiddenElements, a.Id))
                                            .Where(a =>
                                            {
                                                if (((GeometryObject)a.get_Geometry(geomOption)) != (GeometryObject)null)
                                                {
                                                    return true;
                                                }
                                                return false;
                                            })
                                            .Where(a =>
                                            {
                                                if (doc.IsFamilyDocument)
                                                {
                                                    return !(a is HostObject);
                                                }
                                                return true;
                                            })
                                            .ToList();
            List<BoxCommentLocationModelComponent> filteredBboxElements = new List<BoxCommentLocationModelComponent>();
            // When TrySetSize returns true, no components are built and the list stays empty, so
            // ElementsDefaultHidden ends false and PeelingElements ends empty.
            if (!warning.TrySetSize(visibleElements.Count, this.visibleElements.Count))
            {
                foreach (var visibleElement in visibleElements)
                {
                    filteredBboxElements.Add(CreateModelComponentFromElement(visibleElement));
                }
            }
            warning.ReportOversize();
            #region Serialize peeling elements

            // The shorter list is published, and the flag says which one it is. Example: 40
            // visited and 300 hidden gives 300 > 40, so the flag is true and PeelingElements holds
            // the 40 visited elements. 500 visited and 120 hidden gives false and the 120 hidden
            // elements. On a tie, the hidden list is used.
            ElementsDefaultHidden = filteredBboxElements.Count > this.visibleElements.Count;

            PeelingElements = ElementsDefaultHidden ? this.visibleElements : filteredBboxElements;

            #endregion

            AppLogger.GetInstance().Log($"Found {SelectedElements.Count} selected elements and {PeelingElements.Count} peeling elements, DefaultHidden: {ElementsDefaultHidden}", null, false, true);
        }

        /// <summary>
        /// Always false, so this context never stops the export.
        /// </summary>
        public bool IsCanceled()
        {
            return false;
        }

        /// <summary>
        /// Returning Skip keeps the exporter out of the element's geometry; Proceed lets it go on
        /// to the child callbacks, which all skip or do nothing here.
        /// </summary>
        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            // The element is disposed at the end of the block; only its id and the values derived
            // from it are kept.
            using (Element elem = uidoc.Document.GetElement(elementId))
            {
                if (elem == null)
                {
                    return RenderNodeAction.Skip;
                }

                // Skip elements that do not have any geometry.
                if (elem.get_Geometry(geomOption) == null)
                {
                    return RenderNodeAction.Skip;
                }

                // Cameras that have geometry pass through without being recorded. An element with
                // no category is recorded, because the null-conditional comparison is false.
                if (elem.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_Cameras)
                {
                    return RenderNodeAction.Proceed;
                }

                visibleIds.Add(elementId);
                visibleElements.Add(CreateModelComponentFromElement(elem));
            }

            return RenderNodeAction.Proceed;
        }

        public void OnElementEnd(ElementId elementId) {}

        /// <summary>
        /// Curves, faces, instances, points and polylines all return Skip, so nothing beneath an
        /// element is processed.
        /// </summary>
        public RenderNodeAction OnCurve(CurveNode node)
        {
            return RenderNodeAction.Skip;
        }

        public RenderNodeAction OnFaceBegin(FaceNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnFaceEnd(FaceNode node) {}

        public RenderNodeAction OnInstanceBegin(InstanceNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnInstanceEnd(InstanceNode node) { }

        public void OnLight(LightNode node) {}

        public void OnLineSegment(LineSegment segment) {}

        /// <summary>
        /// Linked models are not entered, so their elements are never recorded.
        /// </summary>
        public RenderNodeAction OnLinkBegin(LinkNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnLinkEnd(LinkNode node) { }

        public void OnMaterial(MaterialNode node) {}

        public RenderNodeAction OnPoint(PointNode node)
        {
            return RenderNodeAction.Skip;
        }

        public RenderNodeAction OnPolyline(PolylineNode node)
        {
            return RenderNodeAction.Skip;
        }

        public void OnPolylineSegments(PolylineSegments segments) {}

        public void OnPolymesh(PolymeshTopology node) {}

        public void OnRPC(RPCNode node) {}

        public void OnText(TextNode node) {}

        /// <summary>
        /// Proceed is needed for the exporter to go on to the view's elements.
        /// </summary>
        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId) {}

        /// <summary>
        /// Builds components for the current selection; when TrySetLength returns true, the
        /// selection is dropped and an empty list is returned.
        /// </summary>
        private List<BoxCommentLocationModelComponent> GetSelectedElements(Helpers.SizeLimitMonitor warning)
        {
            List<BoxCommentLocationModelComponent> selectedElements = new List<BoxCommentLocationModelComponent>();

            var selection = uidoc.Selection.GetElementIds();

            if (warning.TrySetLength(selection.Count))
            {
                return selectedElements;
            }

            foreach (var elemId in selection)
            {
                Element element = uidoc.Document.GetElement(elemId);
                selectedElements.Add(CreateModelComponentFromElement(element));
            }

            return selectedElements;
        }

        /// <summary>
        /// AuthoringToolID is the Revit element id as text; IfcGuid is ExportUtils.GetExportId for
        /// the same element, passed through ShortGuidCodec.ToShortString.
        /// </summary>
        private BoxCommentLocationModelComponent CreateModelComponentFromElement(Element e)
        {
            BoxCommentLocationModelComponent elemComponent = new BoxCommentLocationModelComponent();
            elemComponent.AuthoringToolID = e.Id.ToString();
            elemComponent.IfcGuid = ShortGuidCodec.ToShortString(ExportUtils.GetExportId(uidoc.Document, e.Id));
            return elemComponent;
        }
    }
}
