/*
 * Answers comment requests from a web service against the active Revit document. GetModel runs on
 * the UI thread through UiDispatcher to fill a ModelBuilder with orientation, export output,
 * comment settings, a captured image and a bounding box, and returns null if any step throws.
 * SelectFile fetches a drawing through the API client and, when an open view's unique id matches
 * it, asks the view manager to show that view. SelectModel maps a comment's IFC guids back to
 * Revit element ids through a static export-id cache, raises a camera request and then refreshes
 * the view. CacheElements must run before that cache is read, because it rebinds the cache to the
 * active document.
 */
#region Using Directives

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.Interfaces;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Calbedex.Plugins.Revit.Comments
{
    #region Class: RevitCommentsCommands

    /// <summary>
    ///     Handling Revit specific comments commands from WebService.
    /// </summary>
    internal class RevitCommentsCommands : ICommentsCommand
    {
        #region Fields

        private readonly RevitHost _host;
        /// <summary>
        /// Static, so every instance shares it: maps each element id of _CacheDocument to its
        /// formatted export id. Each construction replaces it with an empty dictionary, so entries
        /// gathered by earlier instances are lost.
        /// </summary>
        private static Dictionary<ElementId, string> _ElementCache;
        /// <summary>
        /// Document the cache was built for; CacheElements compares the active document with it to
        /// decide whether the cache must be cleared.
        /// </summary>
        private static Document _CacheDocument;

        #endregion

        #region Constructor

        public RevitCommentsCommands(RevitHost host)
        {
            _host = host;
            _ElementCache = new Dictionary<ElementId, string>();
        }

        #endregion

        #region Methods: public (ICommentsCommand)

        public bool CanCreate()
        {
            // Creation is never refused here.
            return true;
        }

        public BoxCommentLocationModel GetModel()
        {
            var controller = new ModelComponents.ModelBuilder();
            // Read after SendToUi returns; the callback sets it to false when any step inside
            // throws.
            var success = true;

            UiDispatcher.SendToUi(() =>
            {
                try
                {
                    OrientationMath.SetViewOrientation(controller, RevitHost.UiApplication.ActiveUIDocument);
                    var view3D = RevitHost.UiApplication.ActiveUIDocument.ActiveView as View3D;
                    // Only a 3D view in a project document is exported. For other views the
                    // builder keeps just the orientation from the previous line, and Build still
                    // runs.
                    if (view3D != null && !view3D.Document.IsFamilyDocument)
                    {
                        _host.GetIfcExporter().Export(view3D);
                        controller.ElementsDefaultHidden = _host.GetCommentSettings().ElementsDefaultHidden;
                        controller.PeelingElements = _host.GetCommentSettings().PeelingElements;
                        controller.SelectedElements = _host.GetCommentSettings().SelectedElements;
                        OrientationMath.ActionSelectedViewCaptureImage(controller, RevitHost.UiApplication.ActiveUIDocument);
                        OrientationMath.ActionSelectedViewBoundingBox(controller, RevitHost.UiApplication.ActiveUIDocument);
                    }
                }
                catch (Exception e)
                {
                    Logger.GetInstance().Write("Error generating model:" + e.Message, e, false, false);
                    _host.Notifications.NotifyGetModelFailed();
                    // Makes GetModel return null rather than a partly filled model.
                    success = false;
                }
            }, null);

            return success ? controller.Build() : null;
        }

        public string GetScreenShot()
        {
            // Always an empty string.
            return string.Empty;
        }

        /// <summary>
        ///     Select a file on a peel by entity Guid.
        /// </summary>
        /// <param name="drawingId">The ID of the drawing to select.</param>
        public void SelectFile(string drawingId)
        {
            try
            {
                // Any exception from the handler is logged and turned into a failure notification,
                // so nothing propagates to the caller.
                Handle_SelectFile(drawingId);
            }
            catch (Exception e)
            {
                Logger.GetInstance().Write("Error selecting file:" + e.Message, e, false, false);
                _host.Notifications.NotifySelectFileFailed();
            }
        }

        /// <summary>
        ///     Called when a comment is saved, closed, or removed.
        /// </summary>
        /// <param name="model">The comment data.</param>
        public void SelectModel(BoxCommentLocationModel model)
        {
            try
            {
                // Same wrapping as SelectFile: exceptions are logged and reported as a failed
                // selection.
                Handle_SelectModel(model);
            }
            catch (Exception e)
            {
                Logger.GetInstance().Write("Error selecting model:" + e.Message, e, false, false);
                _host.Notifications.NotifySelectModelFailed();
            }
        }

        #endregion

        #region Methods: private

        /// <summary>
        ///     Handles and validate selecting a file from Calbedex WebUI.
        /// </summary>
        private void Handle_SelectFile(string drawingId)
        {
            if (string.IsNullOrEmpty(drawingId))
            {
                // Thrown only to be caught by SelectFile, which logs it and notifies.
                throw new ArgumentException("Could not select file from CALBEDEX WebUI, because the file/drawing id is empty.");
            }

            var foundSelectedView = false;
            // The drawing's FragmentExternalID is later compared with the UniqueId of the open
            // views.
            var drawingData = _host.GetApiClient().Drawings().GetDrawing(_host.GetProject().ID, drawingId);

            var uniqueId = drawingData?.FragmentExternalID;
            if (drawingData != null && !string.IsNullOrWhiteSpace(uniqueId))
            {
                // Try to find the selected view
                var selectedViews = DocumentHelpers.GetActiveViews(RevitHost.UiApplication.ActiveUIDocument.Document, true, true)
                    .Where(a => uniqueId == a.UniqueId.ToString());

                // Found one?
                if (selectedViews.FirstOrDefault() != null)
                {
                    // The request carries only the view's unique id as key, with no camera or
                    // element lists, so it asks only for a view switch.
                    _host.GetViewManager().Raise(new RevitCommentRequest<ElementId>
                    {
                        Key = uniqueId,
                        ViewInfo = null,
                        PeelingElementsIds = null,
                        SelectedElementsIds = null
                    });

                    foundSelectedView = true;
                }
            }

            // Selected view was not found in this file
            if (!foundSelectedView)
            {
                // Also reached when the drawing is null, its external id is blank, or no open view
                // matches.
                _host.Notifications.NotifySelectFileFailed();
            }
        }

        /// <summary>
        ///     Handles and validate selecting a model location from Calbedex WebUI and Calbedex App.
        /// </summary>
        private void Handle_SelectModel(BoxCommentLocationModel model)
        {
            var selectedDocument = RevitHost.UiApplication?.ActiveUIDocument;
            if (selectedDocument == null)
            {
                throw new NullReferenceException("Could not select model, because there is no open active document.");
            }

            var activeDoc = selectedDocument.Document;
            // A NaN or infinite view point or direction would give an unusable camera, so the
            // request is rejected before the cache is touched.
            if (!model.ViewPoint.IsFinite() || !model.Direction.IsFinite())
            {
                _host.Notifications.NotifySelectModelFailed();
                return;
            }

            // Find all exported elements in active document
            CacheElements(activeDoc);

            // Groups element ids by export id string. If two ids share one string, that key yields
            // both, and the First calls below take the first one added.
            var exportedElements = _ElementCache.ToLookup(a => a.Value, a => a.Key);

            // If any of the elements the model points to are contained in Revit cache, get the Id from Revit.
            var selectedElements = model.SelectedElements
                .Where(a => exportedElements.Contains(a.IfcGuid))
                .Select(a => exportedElements[a.IfcGuid].First())
                .ToList();

            var peelingElements = new List<ElementId>();

            // Logs how many peeling elements the comment lists, using a format string from
            // ResourceDecoder.
            Logger.GetInstance().Write(string.Format(ResourceDecoder.GetString(1125807956), model.PeelingElements.Count), null, false, false);

            // Have peeling components?
            if (model.PeelingElements.Count > 0)
            {
                // Elements hidden by default: collect every exported element that is not peeled
                if (model.ElementsDefaultHidden)
                {
                    // When elements are hidden by default, the peel list is inverted. Every
                    // exported guid not named in it contributes all its element ids. For example,
                    // 10 cached guids with 3 peeled give the ids of the other 7.
                    foreach (var guid in exportedElements)
                    {
                        if (!model.PeelingElements.Any(a => a.IfcGuid == guid.Key))
                        {
                            peelingElements.AddRange(guid.ToList());
                        }
                    }
                }
                else
                {
                    // Get only the specified peeling elements
                    peelingElements = model.PeelingElements
                        .Where(a => exportedElements.Contains(a.IfcGuid))
                        .Select(a => exportedElements[a.IfcGuid].First())
                        .ToList();
                }

                // No peel elements were found
                if (peelingElements.Count == 0)
                {
                    // The comment named peel elements but none matched an exported element, so an
                    // empty list is still sent.
                    Logger.GetInstance().Write(ResourceDecoder.GetString(1125807990), null, false, false);
                    _host.Notifications.NotifyNoPeelingElements();
                }
            }

            // Created request
            var commentsCommand = new RevitCommentRequest<ElementId>
            {
                Key = ResourceDecoder.GetString(1125807882),
                ViewInfo = model.CameraProjectionType == CameraProjectionTypeEnum.Perspective
                    ? (PlacementBase)new PerspectiveProjection(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1.0, model.FieldOfView)
                    : new OrthographicProjection(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1.0,
                        model.ViewToWorldScale.GetValueOrDefault()),
                PeelingElementsIds = peelingElements,
                SelectedElementsIds = selectedElements,
                ClippingPlanes = model.ClippingPlanes
            };
            // A missing aspect ratio becomes 1.0, and a missing orthographic scale becomes 0. A
            // status other than Accepted is only logged: the request is not retried and the
            // refresh below still runs.
            var requestID = _host.GetViewManager().Raise(commentsCommand);

            if (requestID != ExternalEventRequest.Accepted)
            {
                Logger.GetInstance().Write(string.Format("Sent event {0} from WebUI selecting model.", requestID), null, false, true);
            }

            UiDispatcher.SendToUi(() =>
            {
                // Refresh is marshalled to the UI thread after the request is raised.
                _host.RefreshView();
            }, null);
        }

        /// <summary>
        ///     Caches relevant elements from Revit that can be commented.
        /// </summary>
        private void CacheElements(Document doc)
        {
            // Or-ing the type filter with its inverse passes both element instances and element
            // types, so every element in the document is collected.
            var filter = new LogicalOrFilter(
                new ElementIsElementTypeFilter(false),
                new ElementIsElementTypeFilter(true));

            // Get all elements and element types in the filter
            var elements = new FilteredElementCollector(doc).WherePasses(filter).ToElements();
            // A null, invalidated or different document means the cached ids belong elsewhere, so
            // the cache is emptied before reuse.
            if (_CacheDocument == null || !_CacheDocument.IsValidObject || !_CacheDocument.Equals(doc))
            {
                _ElementCache.Clear();
                _CacheDocument = doc;
            }

            // Flatten out the IFC guids of all elements to be commented
            var elementIfcGuids = elements.Where(a => !_ElementCache.ContainsKey(a.Id))
                .Select(a => new ElementExportPair<Element, Guid>(a, ExportUtils.GetExportId(a.Document, a.Id)));

            // Build cache
            _ElementCache = elements
                .Where(a => _ElementCache.ContainsKey(a.Id))
                .ToDictionary(a => a.Id, a => _ElementCache[a.Id]);

            // Add elements to the cache
            foreach (var element in elementIfcGuids)
            {
                // The query above is deferred, so its ContainsKey check runs here against the
                // rebuilt dictionary. That dictionary keeps only ids that were cached before and
                // still exist. As a result, export ids are computed only for new elements, deleted
                // ones are dropped, and Add meets no duplicate key.
                _ElementCache.Add(element.GetFirst().Id, ExportIdFormatter.Format(element.GetSecond()));
            }
        }

        #endregion
    }

    #endregion
}
