/*
 * Records which elements of the active view a Revit custom export reaches, then picks the shorter
 * way to describe what the view shows. Start creates the lists and view-specific geometry options.
 * OnElementBegin then records each reached element that has geometry and stops the export from
 * going deeper into it. Finish builds components for the current selection and collects the
 * elements the export did not reach that are hidden in the view or by temporary hide/isolate. It
 * keeps whichever list is smaller, and ElementsDefaultHidden tells which one PeelingElements
 * holds. Start must run first, because the other methods use what it creates.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Calbedex.Plugins.Revit.Comments
{
    /// <summary>
    /// Collects the elements of the active view as comment location components.
    /// </summary>
    class RevitCommentsExportContext : IModelExportContext
    {
        private UIDocument uidoc;
        /// <summary>
        /// Set only in Finish, so it stays null until the export completes.
        /// </summary>
        public List<BoxCommentLocationModelComponent> PeelingElements { get; private set; }
        public List<BoxCommentLocationModelComponent> SelectedElements { get; private set; } 
        /// <summary>
        /// True when PeelingElements holds the reached (shown) elements, and false when it holds
        /// the hidden ones.
        /// </summary>
        public bool ElementsDefaultHidden { get; private set; } = false;

        #region Private properties
        /// <summary>
        /// Filled together with visibleIds by OnElementBegin, one entry per recorded element.
        /// </summary>
        private List<BoxCommentLocationModelComponent> visibleElements;
        /// <summary>
        /// Used in Finish to leave out the elements the export already reached.
        /// </summary>
        private List<ElementId> visibleIds;
        /// <summary>
        /// Geometry options bound to the active view, so an element counts as having geometry only
        /// if it has geometry in that view.
        /// </summary>
        private Options geomOption;
        #endregion Private properties


        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="uiDocument">Active revit document in the instance.</param>
        public RevitCommentsExportContext(UIDocument uiDocument)
        {
            this.uidoc = uiDocument;
        }

        #region IExportContext Members


        public bool Start()
        {
            Logger.GetInstance().Log("Retrieving relevant elements", null, false, true);
            try
            {
                visibleElements = new List<BoxCommentLocationModelComponent>();
                visibleIds = new List<ElementId>();    

                geomOption = uidoc.Document.Application.Create.NewGeometryOptions();
                geomOption.View = uidoc.ActiveView;
                // Geometry is only checked for null, so no references are needed.
                geomOption.ComputeReferences = false;
                return true;
            }
            catch (Exception e)
            {
                Logger.GetInstance().Log("Failed to start ElementExport: " + e.Message, e, false, false);
                // Returning false tells the exporter not to proceed.
                return false;
            }
        }

        /// <summary>
        /// Finish the element export process.
        /// Keeps either the rendered or the hidden elements of the view, whichever set is smaller.
        /// </summary>
        public void Finish()
        {
            var warning = new abs.ExportWarnings();
            // The selection is collected first, and it shares the same warning object as the
            // hidden-element count check below.
            SelectedElements = GetSelectedElements(warning);

            var model = uidoc.Document;

            // With no reached elements, an inverted element-type filter is used instead; it passes
            // every non-type element, so nothing is excluded.
            var exclusionFilter = visibleIds.Count > 0
                ? (ElementFilter)new ExclusionFilter(visibleIds)
                : new ElementIsElementTypeFilter(true);
            // Keeps non-type, view-independent elements that the export did not reach, are hidden
            // or hidden by temporary hide/isolate, have geometry in the view and are not Revit
            // links, and that are not host objects when the document is a family.
            var model_in_view = new FilteredElementCollector(model)
                                .WhereElementIsNotElementType()
                                .WhereElementIsViewIndependent()
                                .WherePasses(exclusionFilter)
                                .Where(e => e.IsHidden(model.ActiveView) || !model.ActiveView.IsElementVisibleInTemporaryViewMode(
                                                TemporaryViewMode.TemporaryHideIsolate, e.Id))
                                .Where(e => e.get_Geometry(geomOption) != null && e.Category?.Id.IntegerValue != (int)BuiltInCategory.OST_RvtLinks)
                                .Where(e => !model.IsFamilyDocument || !(e is HostObject))
                                .ToList();
            var model_in_view_comps = new List<BoxCommentLocationModelComponent>();

            // When Call returns true, no components are built, so the list stays empty and the
            // empty hidden list becomes PeelingElements below.
            if (!warning.Call(model_in_view.Count, visibleElements.Count))
            {
                foreach (var el in model_in_view)
                {
                    model_in_view_comps.Add(CreateModelComponentFromElement(el));
                }
            }
            warning.Show();

            // Example: with 40 reached and 1200 hidden, this is true and PeelingElements holds the
            // 40. With 300 reached and 50 hidden, it holds the 50. On a tie, the hidden list is
            // kept.
            ElementsDefaultHidden = model_in_view_comps.Count > visibleElements.Count;
            PeelingElements = ElementsDefaultHidden ? visibleElements : model_in_view_comps;
            Logger.GetInstance().Log($"Exported {SelectedElements.Count} selected and {PeelingElements.Count} total elements. Defaulting all elements visible: {this.ElementsDefaultHidden}.", null, false, true);
        }


        public bool IsCanceled()
        {
            // The export is never cancelled from this side.
            return false;
        }

        public RenderNodeAction OnElementBegin(ElementId elementId)
        {
            using (var e = uidoc.Document.GetElement(elementId)) //elements have to be disposed explicitly
            {
                if (e == null)
                    return RenderNodeAction.Skip;

                if (e.get_Geometry(geomOption) == null) //skip elements that don't have any geometry (aka mesh)
                    return RenderNodeAction.Skip;
                // Links are not recorded; Proceed lets the exporter continue, but OnLinkBegin
                // returns Skip, so link contents are not walked.
                if (e.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_RvtLinks) //skip linked revit files
                    return RenderNodeAction.Proceed;


                visibleIds.Add(elementId);
                visibleElements.Add(CreateModelComponentFromElement(e));
            }

            // Recording happens per element, so its faces and instances are skipped.
            return RenderNodeAction.Skip;
        }

        public void OnElementEnd(ElementId elementId)
        {
        }

        #region unused Methods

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

            // Proceed is needed here, or the elements of the view would not be visited.
            return RenderNodeAction.Proceed;
        }

        public void OnViewEnd(ElementId elementId)
        {
        }


        #endregion unused Methods



        #endregion

        /// <summary>
        /// Returns an empty list when Call returns true for the selection count; otherwise it
        /// returns one component per selected id, in selection order.
        /// </summary>
        private List<BoxCommentLocationModelComponent> GetSelectedElements(abs.ExportWarnings warning)
        {
            var selElementsList = new List<BoxCommentLocationModelComponent>();

            var selIds = uidoc.Selection.GetElementIds();
            if (warning.Call(selIds.Count))
            {
                return selElementsList;
            }

            foreach (var id in selIds)
            {
                var el = uidoc.Document.GetElement(id);
                selElementsList.Add(CreateModelComponentFromElement(el));
            }

            return selElementsList;
        }


        /// <summary>
        /// AuthoringToolID is the element id as text, and IfcGuid comes from converting the
        /// element's export id with GuidEncoder.
        /// </summary>
        private BoxCommentLocationModelComponent CreateModelComponentFromElement(Element e) {
            BoxCommentLocationModelComponent modelComponent = new BoxCommentLocationModelComponent();
            modelComponent.AuthoringToolID = e.Id.ToString();
            modelComponent.IfcGuid = GuidEncoder.Base64UuidToGuid(ExportUtils.GetExportId(uidoc.Document, e.Id));
            
            return modelComponent;
        }
    }
}
