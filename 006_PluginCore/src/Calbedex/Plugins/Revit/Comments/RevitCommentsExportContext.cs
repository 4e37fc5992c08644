/*
 * Records the elements that a Revit custom export reaches in the active view. On finishing, it
 * also gathers the document's other hidden elements and the current selection, turning each into a
 * BoxCommentLocationModelComponent keyed by element id and IFC export id. Start must run first,
 * because it creates the visible lists and the view-bound geometry options that OnElementBegin and
 * Finish rely on. The traversal proceeds only through the view and element level, so each element
 * is recorded once without walking its faces, instances or links. Finish then keeps the smaller of
 * the visible and hidden sets and flags which one it kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.RPC;

namespace Calbedex.Plugins.Revit.Comments
{
    class RevitCommentsExportContext : IModelExportContext
    {
        private UIDocument uidoc;
        private List<BoxCommentLocationModelComponent> peelingElements;
        private List<BoxCommentLocationModelComponent> selectedElements;
        private bool elementsDefaultHidden;
        private List<BoxCommentLocationModelComponent> visibleElements;
        /// <summary>
        /// Ids of elements reached during traversal; Finish excludes them when it looks for hidden
        /// elements.
        /// </summary>
        private List<ElementId> visibleIds;
        /// <summary>
        /// Geometry options tied to the active view, so an element counts as having geometry only
        /// as it is seen in that view.
        /// </summary>
        private Options geomOption;

        public RevitCommentsExportContext(UIDocument uiDocument)
        {
            uidoc = uiDocument;
        }

        public List<BoxCommentLocationModelComponent> PeelingElements
        {
            get { return peelingElements; }
            private set { peelingElements = value; }
        }
        public List<BoxCommentLocationModelComponent> SelectedElements {
            get { return selectedElements; }
            private set { selectedElements = value; }
        }

        public bool ElementsDefaultHidden { get { return elementsDefaultHidden; } private set { elementsDefaultHidden = value; } }


        public bool Start()
        {
            Logger.Instance.LogInfo(Res.CommentsRevitExportStart);
            try
            {
                this.visibleElements = new List<BoxCommentLocationModelComponent>();
                this.visibleIds = new List<ElementId>();
                this.geomOption = this.uidoc.Document.Application.Create.NewGeometryOptions();
                this.geomOption.View = this.uidoc.ActiveView;
                // References are not needed, since only whether geometry exists is tested.
                this.geomOption.ComputeReferences = false;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.LogError(Res.CommentsRevitExportError + ex.Message, ex);
                return false;
            }
        }

        public void Finish()
        {
            Document dc = this.uidoc.Document;
            WarningCounter warner = new WarningCounter();
            // The selection is gathered first and shares the same warning counter with the
            // hidden-element check below.
            SelectedElements = GetSelectedElements(warner);

            // ExclusionFilter is only built when ids were visited; otherwise an inverted element
            // type filter, which passes every non-type element, is used so the collector scans all
            // of them.
            ElementFilter excludeVisiblesIds = this.visibleIds.Count > 0
                ? (ElementFilter)new ExclusionFilter(this.visibleIds)
                : new ElementIsElementTypeFilter(true);
            // Keeps elements the export did not reach that are hidden in the active view or by
            // temporary hide/isolate, have geometry there, and, in a family document, are not host
            // objects.
            var elementsInView = new FilteredElementCollector(dc)
                .WhereElementIsNotElementType().WhereElementIsViewIndependent().WherePasses(excludeVisiblesIds) 
                .Where(f => f.IsHidden(dc.ActiveView) || dc.ActiveView.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, f.Id) == false) // hidden in Active View or by Temporary Hide Isolate
                .Where(f => f.get_Geometry(geomOption) != null) // filter away elements without geometry
                .Where(f => dc.IsFamilyDocument == false || !(f is HostObject)).ToList<Element>();
            
            var peelingElements = new List<BoxCommentLocationModelComponent>(); 

            // When the counter check returns true, no hidden element is converted and
            // peelingElements stays empty, so below ElementsDefaultHidden becomes false and
            // PeelingElements is that empty list.
            if (warner.SetAndCheckCounters(elementsInView.Count, visibleElements.Count))
            {
                // Too bad. I tame the monster, moving on with the selected ones.
            } else { 
                foreach (Element e in elementsInView)
                {
                    #region Extracting the GLOBALID of each relevant IFC element.
                    peelingElements.Add(CreateModelComponentFromElement(e));
                    #endregion
                }
            }
            warner.ReportWarnings();
            // Example: 40 hidden and 12 visible gives true, so PeelingElements becomes the 12
            // visible ones; 3 hidden and 12 visible gives false, and PeelingElements holds the 3
            // hidden ones.
            this.ElementsDefaultHidden = (peelingElements.Count() > this.visibleElements.Count); // hence, we have peeled a onion.
            this.PeelingElements = ElementsDefaultHidden ? this.visibleElements : peelingElements;

            Logger.Instance.LogInfo(string.Format(Res.CommentsRevitExportFinish, this.SelectedElements.Count, this.PeelingElements.Count, this.ElementsDefaultHidden));
        }

        public bool IsCanceled()
        {
            return false;
        }

        /// <summary>
        /// Called per element during traversal; an element is recorded only if it exists, has
        /// geometry in the active view and is not a level.
        /// </summary>
        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            using (Element element = this.uidoc.Document.GetElement(elementId))
            {
                // Some element ids has no corresponding element, this is the case for duct terminals
                if (element == null)
                {
                    return RenderNodeAction.Skip;
                }

                // Does the element have geometry?
                // If not, we are not interested in those kind of elements
                if (element.get_Geometry(geomOption) == null)
                {
                    return RenderNodeAction.Skip;
                }

                if (element.Category?.Id.IntegerValue == (int) BuiltInCategory.OST_Levels)
                {
                    // If we self expand into the level, then there will be no end, so we stop early
                    return RenderNodeAction.Skip;
                }

                this.visibleIds.Add(elementId);
                this.visibleElements.Add(CreateModelComponentFromElement(element));
            }

            return RenderNodeAction.Proceed;
        }

        public void OnElementEnd(ElementId elementId)
        {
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
        }

        /// <summary>
        /// Skipping instance nodes stops traversal from descending into instance geometry; only the
        /// element-level record is wanted.
        /// </summary>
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

        /// <summary>
        /// Linked models are not walked, so their elements never enter the visible list.
        /// </summary>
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
        /// The view must proceed, otherwise no element callbacks would follow.
        /// </summary>
        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId)
        {
        }

        /// <summary>
        /// Gets the selected elements.
        /// </summary>
        /// <returns>The selected elements.</returns>
        private List<BoxCommentLocationModelComponent> GetSelectedElements(WarningCounter warning)
        {
            List<BoxCommentLocationModelComponent> result = new List<BoxCommentLocationModelComponent>();
            ICollection<ElementId> ids = this.uidoc.Selection.GetElementIds();
            // If SetAndCheckCounter returns true, an empty list is returned and none of the
            // selection is converted.
            if (warning.SetAndCheckCounter(ids.Count))
                return result;

            foreach (ElementId id in ids )
            {
                Element e = this.uidoc.Document.GetElement(id);
                result.Add(CreateModelComponentFromElement(e));
            }
            return result;
        }

        private BoxCommentLocationModelComponent CreateModelComponentFromElement(Element e)
        {
            // AuthoringToolID is the Revit element id as text; IfcGuid is the element's export id
            // from ExportUtils.GetExportId, passed through DecIfcGuidConverter.FromCode22.
            BoxCommentLocationModelComponent result = new BoxCommentLocationModelComponent()
            {
                AuthoringToolID = e.Id.ToString(),
                IfcGuid = DecIfcGuidConverter.FromCode22(ExportUtils.GetExportId(this.uidoc.Document, e.Id)),
            };
            return result;
        }
    }
}
