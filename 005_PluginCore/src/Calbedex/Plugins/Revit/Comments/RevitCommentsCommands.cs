using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.Interfaces;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calbedex.Plugins.Revit.Comments
{
    internal class RevitCommentsCommands : ICommentsCommand
    {
        RevitCommentsApp _host;

        /// <summary>
        /// Static, so every instance shares it, and each constructor call empties it. It maps an
        /// element id to its short export guid.
        /// </summary>
        static Dictionary<ElementId, string> _ElementCache;
        static Document _CacheDocument;

        public RevitCommentsCommands(RevitCommentsApp host)
        {
            this._host = host;

            _ElementCache = new Dictionary<ElementId, string>();
        }

        /// <summary>
        /// Defines if commenting is possible at the current time.
        /// </summary>
        /// <returns></returns>
        public bool CanCreate()
        {
            return true;
        }

        /// <summary>
        /// Called by Calbedex when a 3D comment is created. Create RPC data for client,
        /// have the client export the linked 3D model / IFC model, collect selected
        /// elements... Pretty much everything related to 3D comment data.
        /// </summary>
        /// <returns></returns>
        public BoxCommentLocationModel GetModel()
        {
            CommentModelBuilder model = new CommentModelBuilder();
            // Set inside the posted delegate, so the delegate must have run by the time the return
            // below reads it.
            bool exit = false;

            UiDispatcher.Posting2UIThread(
                () =>
                {
                    try
                    {
                        ViewExportHelper.ExportImageAsBase64(model, RevitCommentsApp.uiApp.ActiveUIDocument);

                        // Get current 3D view
                        Autodesk.Revit.DB.View3D vw = RevitCommentsApp.uiApp.ActiveUIDocument.ActiveView as View3D;

                        // Family documents and non-3D views are not exported. The model then
                        // carries only the image.
                        if (vw != null && !vw.Document.IsFamilyDocument)
                        {
                            // Export current view.
                            this._host.GetExporter().Export(vw);

                            // Populate RPC data
                            model.ElementsDefaultHidden = this._host.GetExportContext().ElementsDefaultHidden;
                            model.PeelingElements = this._host.GetExportContext().PeelingElements;
                            model.SelectedElements = this._host.GetExportContext().SelectedElements;

                            // Collecting up to date section box planes affecting Calbedex browser camera
                            ViewExportHelper.CaptureSectionBoxPlanes(model, RevitCommentsApp.uiApp.ActiveUIDocument);

                            // Updating view position
                            ViewExportHelper.UpdateViewPosition(model, RevitCommentsApp.uiApp.ActiveUIDocument);
                        }
                    }
                    catch (Exception ex)
                    {
                        AppLogger.GetInstance().Log("Exception during GetModel:" + ex.Message, ex, false, false);

                        // Indicate exit fail process
                        this._host.MessageRouter.IndicateExportFail();

                        exit = true;
                    }
                }, null);

            // exit is read after Posting2UIThread returns. A null result tells the caller the
            // export failed. Any other outcome, including a non-3D or family view, still builds a
            // model, with only the image filled.
            return exit ? null : model.Build();
        }

        /// <summary>
        /// Called by Calbedex when a 3D comment is created. No screen shot is provided,
        /// so an empty string is returned.
        /// </summary>
        /// <returns></returns>
        public string GetScreenShot()
        {
            return string.Empty;
        }

        /// <summary>
        /// Called by Calbedex when a 3D comment is viewed. Logic for opening up the correct
        /// 3D file linked in Calbedex 3D comment.
        /// </summary>
        /// <param name="drawingId"></param>
        public void SelectFile(string drawingId)
        {
            try
            {
                this.Handle_SelectFile(drawingId);
            }
            catch (Exception ex)
            {
                AppLogger.GetInstance().Log("Exception during SelectFile" + ex.Message, ex, false, false);

                // Indicate loading model fail process
                this._host.MessageRouter.IndicateOpenBimModelFail();
            }
        }

        /// <summary>
        /// Called by Calbedex when a 3D comment is viewed. Show up the 3D comment rendered
        /// in the correct viewport with correct element visibility.
        /// </summary>
        /// <param name="model"></param>
        public void SelectModel(BoxCommentLocationModel model)
        {
            try
            {
                this.Handle_SelectModel(model);
            }
            catch (Exception ex)
            {
                AppLogger.GetInstance().Log("Exception during SelectModel" + ex.Message, ex, false, false);

                // Indicate comment fail process
                this._host.MessageRouter.IndicateCreateCommentFail();
            }
        }

        /// <summary>
        /// Throws on a null or empty id. The caller catches it and reports an open failure.
        /// </summary>
        private void Handle_SelectFile(string drawingId)
        {
            if (string.IsNullOrEmpty(drawingId))
            {
                throw new ArgumentException("Invalid null drawingId.");
            }

            bool success = false;

            // Get fragment external id
            string fragmentExternalId;

            // Get drawing data from Calbedex
            DrawingModelData drawingModelData = this._host.GetClientGateway().GetApiClient().GetDrawingData(this._host.GetCurrentProject().ID, drawingId);

            // Null when no drawing data came back, so the check below also covers that case.
            fragmentExternalId = drawingModelData?.FragmentExternalID;

            // Find matching view in open Revit model
            if (drawingModelData != null && 
                !string.IsNullOrWhiteSpace(fragmentExternalId) &&
                Encryptor.GetViews(RevitCommentsApp.uiApp.ActiveUIDocument.Document, true, true)
                    .Where(view => fragmentExternalId == view.UniqueId.ToString())
                    .FirstOrDefault() != null)
            {
                // Add external event to the queue, to open selected drawing on Revit's main thread.
                this._host.GetCache().Raise(new ResultEventArgs<ElementId>()
                {
                    Label = fragmentExternalId,
                    Source = null,
                    Items = null,
                    SelectedItems = null
                });

                success = true;
            }

            // Indicate operation result to Calbedex client.
            if (!success)
            {
                this._host.MessageRouter.IndicateOpenBimModelFail();
            }
        }

        private void Handle_SelectModel(BoxCommentLocationModel model)
        {
            // Fails early when no document is open, before any lookup runs.
            Document doc = RevitCommentsApp.uiApp?.ActiveUIDocument?.Document ?? throw new NullReferenceException("No active document.");

            //Get viewpoint from model
            Point3D viewpoint = model.ViewPoint;

            // The failure is reported and nothing further is shown.
            if (!viewpoint.IsValid() || !model.Direction.IsValid())
            {
                // Indicate error if no view point info is detected.
                _host.MessageRouter.IndicateCreateCommentFail();
                return;
            }

            //Cache elements
            CacheElements(doc);

            //Get a list of the relevant elements in the 3D comment
            var peelingLookup = _ElementCache.ToLookup(kvp => kvp.Value, kvp => kvp.Key);

            // When several element ids share one IfcGuid key, only the first is used. Guids with
            // no match in the document are silently skipped.
            List<ElementId> unglowedModelObjects = model.SelectedElements.Where(fileElement => peelingLookup.Contains(fileElement.IfcGuid)).Select(fileElement => peelingLookup[fileElement.IfcGuid].First()).ToList();

            List<ElementId> peelingElementIds = new List<ElementId>();

            AppLogger.GetInstance().Log($"PeelingElements Count {model.PeelingElements.Count}.", null, false, false);

            // An empty PeelingElements list leaves peelingElementIds empty and reports no peeling
            // failure.
            if (model.PeelingElements.Count > 0)
            {
                if (model.ElementsDefaultHidden)
                {
                    // With ElementsDefaultHidden, the comment lists what stays visible, so every
                    // cached element whose guid is not listed is collected instead. For example,
                    // with 1000 cached elements and 3 listed, 997 ids are passed on.
                    foreach (var fileElement in peelingLookup)
                    {
                        if (!model.PeelingElements.Any(x => x.IfcGuid == fileElement.Key))
                        {
                            peelingElementIds.AddRange(fileElement);
                        }
                    }
                }
                else
                {
                    // Otherwise the listed elements themselves are the ones passed on.
                    peelingElementIds = model.PeelingElements.Where(
                                                fileElement => peelingLookup.Contains(fileElement.IfcGuid))
                                            .Select(fileElement => peelingLookup[fileElement.IfcGuid].First())
                                            .ToList();
                }

                // Indicate no available peel element
                if (peelingElementIds.Count == 0)
                {
                    AppLogger.GetInstance().Log("No peel element from model. Exiting...", null, false, false);

                    // Indicate peeling fail process
                    this._host.MessageRouter.IndicatePeelingFail();
                }
            }

            {

                // A missing AspectRatio falls back to 1.0. A missing ViewToWorldScale becomes 0
                // through GetValueOrDefault.
                ShapeBase vp = model.CameraProjectionType == CameraProjectionTypeEnum.Perspective ?
                    new PerspectiveCamera(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1.0, model.FieldOfView) :
                    (ShapeBase)new PositiveScaleStyle(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1.0, model.ViewToWorldScale.GetValueOrDefault());

                // Add external event to the queue, to display the model on Revit's main thread.
                ExternalEventRequest resultRequest = this._host.GetCache().Raise(new ResultEventArgs<ElementId>()
                {
                    Label = "LastExport",
                    Source = vp,
                    Items = peelingElementIds,
                    SelectedItems = unglowedModelObjects,

                    ClippingPlanes = model.ClippingPlanes
                });

                // Debug-log for all instances where there is not an OK result from external event.
                if (resultRequest != ExternalEventRequest.Accepted)
                {
                    AppLogger.GetInstance().Log($"Result of ExternalEvent (SelectModel) request is {resultRequest}.", null, false, true);
                }

                UiDispatcher.Posting2UIThread(
                        () =>
                        {
                            this._host.ClearSelection();
                        }, null);
            }
        }

        private void CacheElements(Document doc)
        {
            // Element and non-element types together match every element in the document.
            var logCategory = new LogicalOrFilter(new ElementIsElementTypeFilter(false), new ElementIsElementTypeFilter(true));

            var coll = new FilteredElementCollector(doc).WherePasses(logCategory).ToElements();
            if (_CacheDocument == null || !_CacheDocument.IsValidObject || !_CacheDocument.Equals(doc))
            {
                _ElementCache.Clear();
                _CacheDocument = doc;
            }

            // Must be built before the cache is replaced below: the query is lazy, but the
            // !_ElementCache.ContainsKey test still runs against the old cache because enumeration
            // only starts in the foreach, after the reassignment. So it is evaluated against the
            // new cache, which holds only reused ids, and it yields exactly the ids not yet
            // cached.
            var allElements = coll.Where(a => !_ElementCache.ContainsKey(a.Id)).Select(a => new { Element = a, Guid = ExportUtils.GetExportId(a.Document, a.Id) });

            // Rebuilds the cache from the ids still present in the document, so entries for
            // deleted elements are dropped and existing export ids are reused instead of
            // recomputed.
            _ElementCache = coll
                .Where(a => _ElementCache.ContainsKey(a.Id))
                .ToDictionary(a => a.Id, a => _ElementCache[a.Id]);

            foreach (var element in allElements)
            {
                _ElementCache.Add(element.Element.Id, ShortGuidCodec.ToShortString(element.Guid));
            }
        }
    }
}
