/*
 * Serves Revit comment commands: it captures the active 3D view as a comment location model, opens
 * the view linked to a drawing, and restores a saved comment's camera and element visibility.
 * GetModel exports and snapshots the view inside a UiDispatcher call, filling a builder that
 * becomes the returned model. SelectFile and SelectModel wrap private handlers and turn any
 * exception into a navigation change. Restoring maps IFC GUIDs to element ids through a static
 * per-document cache, queues an export request on the external event manager, then refreshes the
 * UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.Interfaces;
using PluginCore.RPC;

namespace Calbedex.Plugins.Revit.Comments
{
    internal class RevitCommentsCommands : ICommentsCommand
    {
        private RevitHost _host;
        /// <summary>
        /// Maps element ids to IFC GUID strings. It is static, so every instance shares it, and
        /// CacheElements keeps it in step with _CacheDocument.
        /// </summary>
        private static Dictionary<ElementId, string> _ElementCache;
        /// <summary>
        /// The document the cache was built from; a different or no longer valid document makes
        /// CacheElements discard all cached entries.
        /// </summary>
        private static Document _CacheDocument;
        #region Constructor
        public RevitCommentsCommands(RevitHost host)
        {
            _host = host;
            // Each new instance replaces the shared cache but keeps _CacheDocument, so the next
            // CacheElements call computes every GUID again.
            _ElementCache = new Dictionary<ElementId, string>();
        }
        #endregion

        public bool CanCreate()
        {
            return true;
        }

        public BoxCommentLocationModel GetModel()
        {
            var model = new ExternalEventHosts.BoxCommentLocationBuilder();
            var failed = false;
            // failed is captured by the lambda and read after Invoke to decide between the built
            // model and null.
            UiDispatcher.Invoke(new Action(() => {
                View3D view = null;
                try
                {
                    ExportUtility.SynchronizeUIView(model, RevitHost.UIApp.ActiveUIDocument);
                    view = RevitHost.UIApp.ActiveUIDocument.ActiveView as View3D;
                    // Only non-family 3D views are exported; otherwise the model holds just what
                    // SynchronizeUIView filled in, and is still returned.
                    if (view != null && !view.Document.IsFamilyDocument)
                    {
                        _host.ExportManager.Export(view);
                        model.elementsDefaultHidden = _host.ElementsManager.ElementsDefaultHidden;
                        model.peelingElements = _host.ElementsManager.PeelingElements;
                        model.selectedElements = _host.ElementsManager.SelectedElements;
                        ExportUtility.SetProjectionData(model, RevitHost.UIApp.ActiveUIDocument);
                        ExportUtility.SetFolderNamesData(model, RevitHost.UIApp.ActiveUIDocument);
                    }
                } catch (Exception ex)
                {
                    AppContext.GetLog().Runtime("Error getting the model: " + ex.Message, ex, false, false);
                    _host.navigation.FailedToInitialize();
                    failed = true;
                }
            }), null);

            if (!failed)
            {
                return model.ToModel();
            }

            return null;
        }

        public string GetScreenShot()
        {
            return string.Empty;
        }

        /// <summary>
        /// Exceptions from the handler are logged and send navigation back to the main screen, so
        /// the caller never sees them.
        /// </summary>
        public void SelectFile(string drawingId)
        {
            try
            {
                Handle_SelectFile(drawingId);
            }
            catch (Exception ex)
            {
                AppContext.GetLog().Runtime("Error occured while handling SelectFile command: " + ex.Message, ex, false, false);

                _host.navigation.ReturnToMain();
            }
        }

        /// <summary>
        /// Any exception while restoring a comment is logged and reported as an unsupported model.
        /// </summary>
        public void SelectModel(BoxCommentLocationModel model)
        {
            try
            {
                Handle_SelectModel(model);
            }
            catch (Exception ex)
            {
                AppContext.GetLog().Runtime("Error occured while handling SelectModel command: " + ex.Message, ex, false, false);

                _host.navigation.UnsupportedModel();
            }
        }

        #region Private Members
        private void Handle_SelectFile(string drawingId)
        {
            // An empty id throws, which SelectFile turns into a return to the main screen.
            if (string.IsNullOrEmpty(drawingId))
            {
                throw new ArgumentException("drawingId is null or empty.");
            }

            bool opened = false;
            var drawingModelData = _host.ResourcesManager.GetFilesProvider().GetDrawingModelData(_host.Project.ID, drawingId);
            var viewExternalID = drawingModelData?.FragmentExternalID;
            if (drawingModelData != null)
            {
                if (!string.IsNullOrWhiteSpace(viewExternalID))
                {
                    //find view by exportID
                    var doc = (RevitHost.UIApp?.ActiveUIDocument).Document;
                    var views = ViewCollector.GetAllNamedNotTemplateViews(doc, true, true);
                    // The drawing's fragment external id must equal a view's UniqueId exactly.
                    var view = views.Where(a => viewExternalID == a.UniqueId.ToString()).FirstOrDefault();
                    if (view != null)
                    {
                        // Only the view id is sent; camera and element lists stay null, so just
                        // that view is opened.
                        _host.ExternalEventManager.Enqueue(new ExportRequest<ElementId>() { ViewName = viewExternalID, CameraParameters = null, HiddenElements = null, VisibleElements = null });
                        opened = true;
                    }
                }
            }

            if (!opened)
            {
                _host.navigation.ReturnToMain();
            }
        }

        private void Handle_SelectModel(BoxCommentLocationModel model)
        {
            var uiDoc = RevitHost.UIApp?.ActiveUIDocument;
            if (uiDoc == null)
            {
                throw new NullReferenceException("uiDoc is null.");
            }
            var doc = uiDoc.Document;
            // An invalid viewpoint or direction ends here, before the cache is touched or any
            // request is queued.
            if (!model.ViewPoint.IsValid() || !model.Direction.IsValid())
            {
                _host.navigation.UnsupportedModel();
                return;
            }

            CacheElements(doc);
            // Groups element ids by GUID string, so several elements sharing one GUID fall into a
            // single group.
            var groups = _ElementCache.ToLookup((a) => a.Value, (a) => a.Key);
            // Selected elements whose GUID is not in the document are dropped, and for a GUID with
            // several ids only the group's first id is used.
            var elements = model.SelectedElements.Where((a) => groups.Contains(a.IfcGuid)).Select((a) => groups[a.IfcGuid].First()).ToList();
            var hiddenElements = new List<ElementId>();
            AppContext.GetLog().Runtime($"model.PeelingElements.Count: {model.PeelingElements.Count}", null, false, false);
            if (model.PeelingElements.Count > 0)
            {
                // With elements hidden by default, the peeling list names what stays visible:
                // every id of each group whose GUID is not listed is hidden. Otherwise the peeling
                // list names the hidden elements, one first id per GUID.
                if (model.ElementsDefaultHidden)
                {
                    foreach (var group in groups)
                    {
                        if (!model.PeelingElements.Any((a) => a.IfcGuid == group.Key))
                        {
                            hiddenElements.AddRange(group);
                        }
                    }
                }
                else
                {
                    hiddenElements = model.PeelingElements.Where((a) => groups.Contains(a.IfcGuid)).Select((a) => groups[a.IfcGuid].First()).ToList();
                }
                // The comment is flagged as corrupt, yet execution continues and the request is
                // still queued.
                if (hiddenElements.Count == 0)
                {
                    AppContext.GetLog().Runtime("Clear style: {hiddenElements.Count}", null, false, false);
                    _host.navigation.CorruptComment();
                }
            }

            ViewInfo parameters;
            // AspectRatio falls back to 1; an orthographic camera with no ViewToWorldScale gets 0
            // from GetValueOrDefault.
            if (model.CameraProjectionType == CameraProjectionTypeEnum.Perspective)
            {
                parameters = new PerspectiveCamera(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1, model.FieldOfView);
            }
            else
            {
                parameters = new OrthographicCamera(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1, model.ViewToWorldScale.GetValueOrDefault());
            }

            var gotoParams = new ExportRequest<ElementId>() { ViewName = "3D Excel Export", CameraParameters = parameters, HiddenElements = hiddenElements, VisibleElements = elements, ClippingPlanes = model.ClippingPlanes };
            var eventsCount = _host.ExternalEventManager.Enqueue(gotoParams);
            // A rejected request is only logged; navigation is left unchanged.
            if (eventsCount != ExternalEventRequest.Accepted)
            {
                AppContext.GetLog().Runtime($"Commands count: {eventsCount}", null, false, true);
            }

            UiDispatcher.Invoke(new Action(() => {
                _host.RefreshUI();
            }), null);
        }

        /// <summary>
        /// The OR of both ElementIsElementTypeFilter settings matches types and instances alike, so
        /// every element in the document is collected.
        /// </summary>
        private void CacheElements(Document doc)
        {
            var filter1 = new LogicalOrFilter(new ElementIsElementTypeFilter(false), new ElementIsElementTypeFilter(true));
            var elements = new FilteredElementCollector(doc).WherePasses(filter1).ToElements();
            if (_CacheDocument == null || !_CacheDocument.IsValidObject || !_CacheDocument.Equals(doc))
            {
                _ElementCache.Clear();
                _CacheDocument = doc;
            }

            // The query is deferred, so its filter and GetExportId run in the loop below against
            // the dictionary rebuilt on the next line. That dictionary holds the same
            // still-existing ids, so GUIDs are computed only for uncached elements.
            var elements2 = elements.Where(a => !_ElementCache.ContainsKey(a.Id)).Select((a) => new { element = a, ifcGuid = ExportUtils.GetExportId(a.Document, a.Id) });

            // Rebuilding from the current elements drops cached ids of elements no longer in the
            // document.
            _ElementCache = elements.Where((a) => _ElementCache.ContainsKey(a.Id)).ToDictionary((a) => a.Id, (a) => _ElementCache[a.Id]);

            foreach (var element in elements2)
            {
                // Stores the export id in IFC GUID form, the string compared with model IfcGuid
                // values.
                _ElementCache.Add(element.element.Id, GuidFormatter.ToIfcGuid(element.ifcGuid));
            }
        }
        #endregion
    }
}
