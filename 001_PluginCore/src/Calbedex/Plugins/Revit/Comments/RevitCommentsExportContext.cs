/*
 * Gathers, from a Revit export pass over the active view, which elements are visible, selected and
 * hidden, as BoxCommentLocationModelComponent lists. Start must run first, since it creates the
 * lists and the view-bound geometry options that later calls read. During the pass OnElementBegin
 * records each element that has geometry and lies outside category -2000500, while the face,
 * instance, link, curve, point and polyline callbacks return Skip. Finish then queries the
 * document for unrecorded elements hidden in the view and sets SelectedElements, PeelingElements
 * and ElementsDefaultHidden, which stay null or false until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PluginCore.RPC;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit.Comments
{
	class RevitCommentsExportContext : IModelExportContext
	{
		private UIDocument uidoc;

		private List<BoxCommentLocationModelComponent> _peelingElements;
		private List<BoxCommentLocationModelComponent> _selectedElements;
        private bool _elementsDefaultHidden;
        /// <summary>
        /// Filled during the pass; Finish compares its count with the hidden count and may publish
        /// it as PeelingElements.
        /// </summary>
        private List<BoxCommentLocationModelComponent> visibleElements;
        /// <summary>
        /// Ids of the recorded elements, used in Finish to exclude them from the hidden query.
        /// </summary>
        private List<ElementId> visibleIds;
		/// <summary>
		/// Bound to the active view so get_Geometry returns that view's geometry; it is only tested
		/// for null, so references are left off.
		/// </summary>
		private Options geomOption;

		public RevitCommentsExportContext(UIDocument uiDocument)
        {
            uidoc = uiDocument;
        }

        public List<BoxCommentLocationModelComponent> PeelingElements
        {
            get { return _peelingElements; }
            private set { _peelingElements = value; }
        }

        public List<BoxCommentLocationModelComponent> SelectedElements
        {
            get { return _selectedElements; }
            private set { _selectedElements = value; }
        }

        /// <summary>
        /// True when Finish found more hidden than visible elements.
        /// </summary>
        public bool ElementsDefaultHidden
        {
            get { return _elementsDefaultHidden; }
            private set { _elementsDefaultHidden = value; }
        }

		/// <summary>
		/// Returns false after logging if any setup step throws.
		/// </summary>
		public bool Start()
        {
			Logger.GetLogService().Write(ResourceStrings.Get(446001149), null, false, true);
            try
            {
                this.visibleElements = new List<BoxCommentLocationModelComponent>();
                this.visibleIds = new List<ElementId>();
                this.geomOption = this.uidoc.Document.Application.Create.NewGeometryOptions();
                this.geomOption.View = this.uidoc.ActiveView;
                this.geomOption.ComputeReferences = false;
                return true;
            }
            catch (Exception e)
            {
				Logger.GetLogService().Write(ResourceStrings.Get(446001044) + e.Message, e, false, false);
                return false;
            }
        }

		public void Finish()
		{
            // Get selected elements
            var warning = new ExportBatch();
            // The selection and hidden checks report through the same ExportBatch, flushed once
            // after both.
            this.SelectedElements = this.GetSelectedElements(warning);

            // Get revit elements not visible in current view
            ElementFilter exclude;
            // With no recorded ids the inverted type filter is used, which passes every non-type
            // element, so nothing is excluded.
            exclude = this.visibleIds.Count > 0
                ? (ElementFilter)new ExclusionFilter(this.visibleIds)
                : new ElementIsElementTypeFilter(true);

            var hidden = new FilteredElementCollector(this.uidoc.Document)
                .WhereElementIsNotElementType()
                .WhereElementIsViewIndependent()
                .WherePasses(exclude)
                .Where((a) =>
                {
                    // Hidden means hidden in the view itself or hidden by temporary hide/isolate.
                    if (a.IsHidden(this.uidoc.Document.ActiveView))
                    {
                        return true;
                    }
                    return !this.uidoc.Document.ActiveView.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, a.Id);
                })
                .Where((a) =>
                {
                    // Drops elements with no geometry in this view, the same test OnElementBegin
                    // applies.
                    return a.get_Geometry(this.geomOption) != null;
                })
                .Where((a) =>
                {
                    // Host objects are left out only in family documents.
                    if (this.uidoc.Document.IsFamilyDocument)
                    {
                        return !(a is HostObject);
                    }
                    return true;
                })
                .ToList();

            List<BoxCommentLocationModelComponent> peelingElements = new List<BoxCommentLocationModelComponent>();

            // If ExportBatch rejects the hidden count against the visible count, nothing is
            // converted and the list stays empty.
            if (!warning.TooManyHidden(hidden.Count, this.visibleElements.Count))
            {
                foreach (Element e in hidden)
                {
                    peelingElements.Add(this.CreateModelComponentFromElement(e));
                }
            }
            warning.Flush();

            // Return elements hidden in current view
            this.ElementsDefaultHidden = peelingElements.Count > this.visibleElements.Count;

			// If Revit reports all elements as hidden, Revit view is probably hidden from select. If so, just use all visible elements as all (not selected) elements
			PeelingElements = ElementsDefaultHidden ? visibleElements : peelingElements;
            // Example: 120 hidden and 80 visible make ElementsDefaultHidden true and
            // PeelingElements the 80 visible ones; 30 hidden and 80 visible make it false with the
            // 30 hidden. A rejected hidden check leaves a count of 0, so false and an empty list.
            Logger.GetLogService().Write(string.Format(ResourceStrings.Get(446000966), SelectedElements.Count, PeelingElements.Count, ElementsDefaultHidden), null, false, true);
		}

        // https://forums.autodesk.com/t5/revit-ideas/performance-renderelement-should-check-geometry-element-for-null/idi-p/8333665
        // Skip elements that has no geometry
        public bool IsCanceled()
        {
            // The pass is never cancelled from this context.
            return false;
        }

        /// <summary>
        /// Records the element only if it exists, has geometry in the view and is outside category
        /// -2000500; Proceed then lets the pass enter it.
        /// </summary>
        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            using (Element e = this.uidoc.Document.GetElement(elementId))
            {
                if (e == null)
                {
                    return RenderNodeAction.Skip;
                }
                
                // skip meaningless layers
                if (e.get_Geometry(geomOption) == null)
                {
                    return RenderNodeAction.Skip;
                }
                else
                {
                    if (e.Category?.Id.IntegerValue == -2000500)
                    {
						return RenderNodeAction.Skip;
                    }
                    else
                    {
                        this.visibleIds.Add(elementId);
                        this.visibleElements.Add(this.CreateModelComponentFromElement(e));
                    }
                }
            }

            return RenderNodeAction.Proceed;
        }

		/// <summary>
		/// Nothing is done here, since all recording happens in OnElementBegin.
		/// </summary>
		public void OnElementEnd(ElementId elementId)
        {

        }

        /* unused. SKipped.*/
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
        /// Proceed lets the pass go on into the view's elements.
        /// </summary>
        public RenderNodeAction OnViewBegin(ViewNode node)
        {
            return RenderNodeAction.Proceed;
        }
        public void OnViewEnd(ElementId elementId)
        {

        }

		/// <summary>
		/// Empty when ExportBatch rejects the selection size; otherwise one component per selected
		/// id.
		/// </summary>
		private List<BoxCommentLocationModelComponent> GetSelectedElements(ExportBatch warning)
        {
            var selection = new List<BoxCommentLocationModelComponent>();
            ICollection<ElementId> ids = this.uidoc.Selection.GetElementIds();

            if (warning.TooManySelected(ids.Count))
            {
                return selection;
            }

            // Add each selected element to the list
            foreach (ElementId id in ids)
            {
                var el = this.uidoc.Document.GetElement(id);
                selection.Add(this.CreateModelComponentFromElement(el));
            }

            return selection;
        }

        // Creates an API-agnostic JSON item
        private BoxCommentLocationModelComponent CreateModelComponentFromElement(Element e)
        {
            var obj = new BoxCommentLocationModelComponent();
            obj.AuthoringToolID = e.Id.ToString();
            // The IFC GUID is the element's export id from ExportUtils, passed through
            // GuidCodec.FormatShort.
            obj.IfcGuid = GuidCodec.FormatShort(ExportUtils.GetExportId(this.uidoc.Document, e.Id));

            return obj;
        }
    }
}
