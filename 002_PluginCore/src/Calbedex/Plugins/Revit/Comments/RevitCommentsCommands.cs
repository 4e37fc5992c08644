/*
 * Bridges a comments pane and the active Revit document: GetModel captures the current 3D view
 * into a BoxCommentLocationModel, while SelectFile and SelectModel take a stored drawing or
 * viewpoint and ask the comments view to show it. GetModel's Revit work and SelectModel's final
 * selection clear run through ThreadMarshal.SendSync. SelectModel maps IFC GUID strings back to
 * ElementIds through a static cache, built by CacheElements, that pairs each element of the last
 * document seen with its formatted export id. The public entry points catch exceptions, log them
 * and show a host message instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.Interfaces;
using PluginCore.RPC;
using View = Autodesk.Revit.DB.View;

namespace Calbedex.Plugins.Revit.Comments
{
    internal class RevitCommentsCommands : ICommentsCommand
    {
        private CommentsPaneApplication _host = null;

        public RevitCommentsCommands(CommentsPaneApplication host)
        {
            // Because _ElementCache is static, building another instance empties the cache for
            // every instance while _CacheDocument keeps its value, so CacheElements then starts
            // again from an empty dictionary.
            _host = host;

            // initialize the element cache
            _ElementCache = new Dictionary<ElementId, string>();
        }

        public bool CanCreate()
        {
            return true;
        }

        public BoxCommentLocationModel GetModel()
        {
            var viewModel = new SnapshotTypes.BoxCommentLocationBuilder();
            // Set inside the marshalled delegate and checked only after SendSync returns, so a
            // failure there makes GetModel return null instead of a partly filled model.
            bool isErrorStatus = false;

            ThreadMarshal.SendSync(() =>
            {
                try
                {
                    // The location image is set for any active view, but the steps below run only
                    // for a 3D view outside a family document, so other views yield a model
                    // without camera, clipping planes or element lists.
                    ViewExporter.SetLocationImage(viewModel, CommentsPaneApplication.UiApplication.ActiveUIDocument);

                    View3D view = CommentsPaneApplication.UiApplication.ActiveUIDocument.ActiveView as View3D;

                    if (view != null)
                    {    
                        if (!view.Document.IsFamilyDocument)
                        {
                            var exporter = _host.GetExporter();
                            exporter.Export(view);

                            // These three lists are read from the export context after Export has
                            // run on this same view, so they must stay after that call.
                            viewModel.ElementsHiddenByDefault = _host.GetExportContext().ElementsDefaultHidden;
                            viewModel.PeelingElements = _host.GetExportContext().PeelingElements;
                            viewModel.SelectedElements = _host.GetExportContext().SelectedElements;
                            ViewExporter.SetClippingPlanes(viewModel, CommentsPaneApplication.UiApplication.ActiveUIDocument);
                            ViewExporter.SetCameraState(viewModel, CommentsPaneApplication.UiApplication.ActiveUIDocument);
                        }
                    }

                }
                catch (Exception ex)
                {
                    ErrorLogger.GetInstance().Log("Calbedex Field Host: " + ex.Message, ex, false, false);
                    _host.messenger.ShowFirstInfo();
                    isErrorStatus = true;
                    // This return leaves only the delegate; the flag carries the failure out to
                    // GetModel.
                    return;
                }
            }, null);

            if (isErrorStatus)
            {
                return null;
            }

            return viewModel.ToModel();
        }

        public string GetScreenShot()
        {
            return string.Empty;
        }

        public void SelectFile(string drawingId)
        {
            try
            {
                Handle_SelectFile(drawingId);
                return;
            }
            catch (Exception ex)
            {
                ErrorLogger.GetInstance().Log("Calbedex Field Host: " + ex.Message, ex, false, false);
                _host.messenger.ShowSecondInfo();
            }
        }

        public void SelectModel(BoxCommentLocationModel model)
        {
            try
            {
                Handle_SelectModel(model);
                return;
            }
            catch (Exception ex)
            {
                ErrorLogger.GetInstance().Log("Calbedex Field Host: " + ex.Message, ex, false, false);
                _host.messenger.ShowThirdInfo();
            }
        }

        private void Handle_SelectFile(string drawingId)
        {
            // Thrown exceptions reach SelectFile, which logs them and shows the second info
            // message.
            if (string.IsNullOrEmpty(drawingId))
                throw new ArgumentException("invalid drawingId");

            // attempt to activate a willing drawing view
            bool viewRecognized = false;

            // The FragmentExternalID of the stored drawing is compared with the UniqueId of the
            // document's views, and only a match raises a request naming that view.
            var drawingData = _host.GetSessionInfo().GetService().GetDrawingModelData(_host.GetClient().ID, drawingId);

            string currentDv = drawingData?.FragmentExternalID;

            if (drawingData != null && !String.IsNullOrWhiteSpace(currentDv))

                if (RevitDocumentHelpers.GetViews((CommentsPaneApplication.UiApplication?.ActiveUIDocument).Document, true, true).Where(a => currentDv == a.UniqueId.ToString()).FirstOrDefault() != null)
                {
                    _host.GetCommentsView().Raise(new CommentRequest<ElementId>
                    {
                        ViewUid = currentDv,
                        View = null,
                        IfcGuidsToHide = null,
                        IfcGuids = null
                    });


                    viewRecognized = true;
                }


            // Any miss ends here with the second info message: no drawing data, a blank id, or no
            // view with that UniqueId.
            if (!viewRecognized)
            {
                _host.messenger.ShowSecondInfo();
            }
        }

        private void Handle_SelectModel(BoxCommentLocationModel model)
        {
            // check for a valid ui document
            
            var uiDocument = CommentsPaneApplication.UiApplication?.ActiveUIDocument;

            if (uiDocument == null)
                throw new NullReferenceException("No document is loaded.");

            Document document = uiDocument.Document;

            // A non-finite viewpoint or direction stops here, before the cache is built or any
            // request is raised.
            if (!model.ViewPoint.IsFinite() || !model.Direction.IsFinite())
            {
                _host.messenger.ShowThirdInfo();
                return;
            }

            // The cache is refreshed first so that the GUID lookup below reflects the current
            // document.
            CacheElements(document);

            // create a visible elements selection
            var guidToElementIdLookup = _ElementCache
                .ToLookup(a => a.Value, a => a.Key);

            // Several ElementIds can share one GUID string, so the lookup groups them; a selected
            // GUID yields only its first id, and GUIDs unknown to the document are dropped.
            var visibleElements = model.SelectedElements
                .Where(a => guidToElementIdLookup.Contains(a.IfcGuid))
                .Select(a => guidToElementIdLookup[a.IfcGuid].First())
                .ToList();


            List<ElementId> hiddenElements = new List<ElementId>();

            // create a hidden elements selection
            ErrorLogger.GetInstance().Log($"modelPeelingElements size:{model.PeelingElements.Count}", null, false, false);
            if (model.PeelingElements.Count > 0)
            {
                // create a hidden only elements selection
                if (model.ElementsDefaultHidden)
                {
                    // create a inverted hidden elements selection
                    foreach (var peelKeyPair in guidToElementIdLookup)
                    {
                        // With ElementsDefaultHidden, every cached GUID that is not among the
                        // peeling elements is hidden, including all ids sharing it; for example,
                        // cached GUIDs X, Y, Z with peeling X hide the ids of Y and Z.
                        if(!model.PeelingElements.Any(a=>a.IfcGuid == peelKeyPair.Key))
                            hiddenElements.AddRange(peelKeyPair);
                    }
                }
                else // create a normal hidden elements selection
                {
                    // Otherwise only the peeling elements are hidden, one first id per known GUID.
                    hiddenElements = model.PeelingElements
                    .Where(a => guidToElementIdLookup.Contains(a.IfcGuid))
                    .Select(a => guidToElementIdLookup[a.IfcGuid].First())
                    .ToList();
                }

                // An empty hidden list, although peeling elements were given, only logs and shows
                // the fourth info message; the request is still raised.
                if (hiddenElements.Count == 0)
                {
                    ErrorLogger.GetInstance().Log("no hidden elements found", null, false, false);
                    _host.messenger.ShowFourthInfo();
                }
            }

            // A perspective model becomes a NumericPropertyDefinition and any other type an
            // OrthographicCamera; a missing aspect ratio becomes 1 and a missing ViewToWorldScale
            // becomes 0.
            var request = new CommentRequest<ElementId>()
            {
                ViewUid = "context_box_comment",
                View = model.CameraProjectionType == CameraProjectionTypeEnum.Perspective ?
                (LocationBase)new NumericPropertyDefinition(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1, model.FieldOfView) :
                new OrthographicCamera(new CameraFrame(model.ViewPoint, model.Direction, model.UpVector), model.AspectRatio ?? 1, model.ViewToWorldScale.GetValueOrDefault()),
                IfcGuidsToHide = hiddenElements,
                IfcGuids = visibleElements,
                ClippingPlanes = model.ClippingPlanes
            };

            var result = _host.GetCommentsView().Raise(request);
            // A request that is not accepted is only logged, and the selection is cleared either
            // way.
            if (result != ExternalEventRequest.Accepted)
            {
                ErrorLogger.GetInstance().Log(result.ToString(), null, false, true);
            }

            ThreadMarshal.SendSync(() => 
            {
                _host.ClearSelection();
            }, null);

        }
        
        /// <summary>
        /// Keeps _ElementCache in step with doc: it is cleared when the cached document differs or
        /// is no longer valid, entries for elements no longer collected are dropped, and each
        /// collected element without an entry gets its formatted export id.
        /// </summary>
        private void CacheElements(Document doc)
        {
            // query for all elements
            var notElementTypeFilter = new LogicalOrFilter(
                new ElementIsElementTypeFilter(false), new ElementIsElementTypeFilter(true));
            // Combining element-type and non-type filters with OR lets every element through,
            // element types included.
            var allElements = new FilteredElementCollector(doc)
                .WherePasses(notElementTypeFilter)
                .ToElements();
            if (_CacheDocument == null || !_CacheDocument.IsValidObject || !_CacheDocument.Equals(doc))
            {
                _ElementCache.Clear();
                _CacheDocument = doc;
            }

            // extract ifc guid
            var ifcElementsQuery = allElements
                .Where(a => !_ElementCache.ContainsKey(a.Id))
                .Select(a => new KeyValuePair<Element, Guid>(a, Autodesk.Revit.DB.ExportUtils.GetExportId(a.Document, a.Id)));

            // add to cache
            _ElementCache = allElements
                .Where(a => _ElementCache.ContainsKey(a.Id))
                .ToDictionary(a => a.Id, a => _ElementCache[a.Id]);
            // ifcElementsQuery is deferred, so its filter reads the rebuilt _ElementCache here;
            // for example, cached A and B with B deleted and C added keeps A, drops B and computes
            // an export id only for C.
            foreach (var keyValuePair in ifcElementsQuery)
            {
                _ElementCache.Add(keyValuePair.Key.Id, ExportIdHelper.Format(keyValuePair.Value));
            }
        }

        /// <summary>
        /// Static, so the cache and its document are shared by every instance of this class.
        /// </summary>
        private static Dictionary<ElementId, string> _ElementCache;
        private static Document _CacheDocument;
    }
}
