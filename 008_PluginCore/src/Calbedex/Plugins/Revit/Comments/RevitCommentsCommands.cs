/*
 * Links a comments feature to the open Revit document in two directions. GetModel captures the
 * active 3D view's camera, clipping planes and element flags into a box-comment location model.
 * SelectFile and SelectModel go the other way: they rebuild a stored view and queue it as an
 * ExportRequest on the host's ApplyViewEvent. SelectModel turns the model's encoded GUIDs back
 * into ElementIds through a static element cache, which CacheElements keeps in step with the
 * current document. The public entry points catch exceptions, log them and show an error through
 * the host's UiCommand.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore;
using PluginCore.Interfaces;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using View = Autodesk.Revit.DB.View;

namespace Calbedex.Plugins.Revit.Comments
{
    internal class RevitCommentsCommands : ICommentsCommand
    {
        public RevitCommentsCommands(RevitHost host)
        {
            _host = host;
            // _ElementCache is static, so each new instance replaces the cache that earlier
            // instances built with an empty one.
            _ElementCache = new Dictionary<ElementId, string>();
        }
        public bool CanCreate()
        {
            return true;
        }

        /// <summary>
        /// The Revit work runs inside the UI-thread action. abort is set only in the catch block,
        /// so a non-3D active view or a family document leaves the draft partly filled but still
        /// goes to GetBoxModel.
        /// </summary>
        public BoxCommentLocationModel GetModel()
        {
            var exportState = new ModelDraft();
            var abort = false;
            ActionRunner.RaiseOnUIThread(() =>
            {
                try
                {
                    var activeUIDocument = RevitHost.Uiapp.ActiveUIDocument;
                    // The switch must come first, because v3d is read from ActiveView after it.
                    ModelExporter.SwitchToView3D(exportState, activeUIDocument);
                    var v3d = RevitHost.Uiapp.ActiveUIDocument.ActiveView as View3D;
                    if (v3d is null || v3d.Document.IsFamilyDocument)
                        return;
                    _host.ViewExporter.Export(v3d);
                    // These three flags are copied from the host after the Export call.
                    exportState.ElementsDefaultHidden = _host.Flags.ElementsDefaultHidden;
                    exportState.PeelingElements = _host.Flags.PeelingElements;
                    exportState.SelectedElements = _host.Flags.SelectedElements;
                    ModelExporter.GetElementClippingPlanes(exportState, RevitHost.Uiapp.ActiveUIDocument);
                    ModelExporter.CreateBoxCommentModelMinMaxCornerPoints(exportState, RevitHost.Uiapp.ActiveUIDocument);
                }
                catch (Exception ex)
                {
                    Logger.Instance().Log("SpeckleCommandException.LogOnOpen: " + ex.Message, ex, false, false);
                    _host.UiCommand.LogMessage_Error_ContactCalbedex();
                    abort = true;
                }
            }, null);
            if (!abort)
            {
                return exportState.GetBoxModel();
            }
            return null;
        }

        public string GetScreenShot()
        {
            return string.Empty;
        }

        /// <summary>
        /// Any failure here, including a missing active document, is logged and shown as
        /// file-not-found.
        /// </summary>
        public void SelectFile(string drawingId)
        {
            try
            {
                Handle_SelectFile(drawingId);
            }
            catch (Exception ex)
            {
                Logger.Instance().Log(ExceptionMessage.SelectModelFile + ex.Message, ex, false, false);
                _host.UiCommand.LogMessage_Error_FileNotFound();
            }
        }

        /// <summary>
        /// Exceptions from Handle_SelectModel are logged and shown as model-not-found.
        /// </summary>
        public void SelectModel(BoxCommentLocationModel model)
        {
            try
            {
                Handle_SelectModel(model);
            }
            catch (Exception ex)
            {
                Logger.Instance().Log(ExceptionMessage.SelectModelFile + ex.Message, ex, false, false);
                _host.UiCommand.LogMessage_Error_ModelNotFound();
            }
        }

        /// <summary>
        /// Fetches the drawing for the plugin's settings ID and matches its FragmentExternalID
        /// against the UniqueId of the document's 3D views. A null drawing, a blank ID or no
        /// matching view all end in the file-not-found message.
        /// </summary>
        private void Handle_SelectFile(string drawingId)
        {
            if (string.IsNullOrEmpty(drawingId))
            {
                throw new ArgumentException("drawingID can't be null.");
            }
            var selected = false;
            var drawinheModel = _host.SaasClient.ProjectAPI.FetchDrawingData(_host.PluginSettings.ID, drawingId);
            var externalFileID = drawinheModel?.FragmentExternalID;
            if (drawinheModel != null && !string.IsNullOrWhiteSpace(externalFileID))
            {
                var activeDoc = RevitHost.Uiapp?.ActiveUIDocument;
                // If there is no active UI document, this line throws, and SelectFile catches the
                // exception.
                var doc = activeDoc.Document;
                var view = ViewCollector.GetAll3dView(doc, true, true).FirstOrDefault(x => x.UniqueId == externalFileID);
                if (view != null)
                {
                    // This request names only the target view, with no camera or element lists.
                    var handler = new ExportRequest<ElementId>() {
                        UniqueID = externalFileID,
                        CameraSettings = null,
                        ElementIds = null,
                        SelectedIds = null
                    };
                    _host.ApplyViewEvent.SetData(handler);
                    selected = true;
                }
            }
            if (!selected)
            {
                _host.UiCommand.LogMessage_Error_FileNotFound();
            }
        }

        private void Handle_SelectModel(BoxCommentLocationModel model)
        {
            var activeUIDocument = RevitHost.Uiapp?.ActiveUIDocument;
            if (activeUIDocument is null)
                throw new NullReferenceException("Wrong model converter");

            Document doc = activeUIDocument.Document;
            // A zero view point or zero direction stops the method before any request is queued.
            if (!model.ViewPoint.IsNonZero() || !model.Direction.IsNonZero())
            {
                _host.UiCommand.LogMessage_Error_ViewNotFound3Dimentional();
                return;
            }
            CacheElements(doc);
            // Groups ElementIds by their encoded GUID. If several ids share one GUID, the code
            // below takes the first id in the group.
            var dic = _ElementCache.ToLookup(t => t.Value, t => t.Key);

            // GUIDs that are not in the current document are dropped without notice.
            var selectedElementIds = model.SelectedElements.Where(t => dic.Contains(t.IfcGuid)).
                Select(t => dic[t.IfcGuid].First()).ToList();

            var peelingElementIds = new List<ElementId>();
            Logger.Instance().Log($"PeelingElementIds Count: {model.PeelingElements.Count}", null, false, false);
            if (model.PeelingElements.Count > 0)
            {
                //to preselect elements
                if (model.ElementsDefaultHidden)
                {
                    foreach (var item in dic)
                    {
                        if (!model.PeelingElements.Any(t => t.IfcGuid == item.Key))
                        {
                            peelingElementIds.AddRange(item);
                        }
                    }
                }
                else
                {
                    peelingElementIds = model.PeelingElements.Where(t => dic.Contains(t.IfcGuid)).
                        Select(t => dic[t.IfcGuid].First()).ToList();
                }
                // An empty result only logs and notifies the user. The request below is still
                // sent.
                if(peelingElementIds.Count == 0)
                {
                    Logger.Instance().Log($"peelingElementIds.Count is 0", null, false, false);
                    _host.UiCommand.LogMessage_Geometry_NotFound();
                }
            }
            CameraSettings cameraSettings;
            if(model.CameraProjectionType == CameraProjectionTypeEnum.Perspective)
            {
                // A missing AspectRatio becomes 1.
                cameraSettings = new PerspectiveCameraSettings(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1, model.FieldOfView);
            }
            else
            {
                // A missing ViewToWorldScale becomes its type's default value.
                cameraSettings = new OrthographicCameraSettings(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1, model.ViewToWorldScale.GetValueOrDefault());
            }
            var handler = new ExportRequest<ElementId>() {
                UniqueID = ModelDraft.PerispectiveViewStr,
                CameraSettings = cameraSettings,
                ElementIds = peelingElementIds,
                SelectedIds = selectedElementIds,
                ClippingPlanes = model.ClippingPlanes
            };
            var result = _host.ApplyViewEvent.SetData(handler);
            // A rejected request is only logged, and Revit is still activated afterwards.
            if (result != ExternalEventRequest.Accepted)
            {
                Logger.Instance().Log($"_host.ApplyViewEvent.SetData result: {result}", null, false, true);
            }
            ActionRunner.RaiseOnUIThread(() =>
            {
                _host.ActivateRevit();
            }, null);
        }

        /// <summary>
        /// Builds a map from each element's id to its encoded export GUID. The OR of both type
        /// filters collects all elements, types and non-types alike.
        /// </summary>
        private void CacheElements(Document doc)
        {
            // cache all unique ids for lookup later on
            LogicalOrFilter lf = new LogicalOrFilter(new ElementIsElementTypeFilter(false), new ElementIsElementTypeFilter(true));
            var docElements = new FilteredElementCollector(doc).WherePasses(lf).ToElements();
            // If the cached document is gone or is a different document, the cache is cleared
            // before it is reused.
            if (_CacheDocument == null || !_CacheDocument.IsValidObject || !_CacheDocument.Equals(doc))
            {
                _ElementCache.Clear();
                _CacheDocument = doc;
            }

            // This query is lazy, so its ContainsKey check reads the dictionary assigned on the
            // next line. It still yields only ids that were not cached before, which means GUIDs
            // are computed only for new elements.
            var cachableElements = docElements.Where(a => !_ElementCache.ContainsKey(a.Id)).Select(a => new { Element = a, GUID = ExportUtils.GetExportId(a.Document, a.Id) });
            // Keeps the existing entries for elements that are still in the document and drops the
            // entries for deleted ones.
            _ElementCache = docElements.Where(a => _ElementCache.ContainsKey(a.Id)).ToDictionary(a => a.Id, a => _ElementCache[a.Id]);

            foreach (var element in cachableElements)
            {
                _ElementCache.Add(element.Element.Id, GuidEncoder.Encode(element.GUID));
            }
        }

        /// <summary>
        /// Caching all elements in the document
        /// </summary>
        static private Dictionary<ElementId, string> _ElementCache;

        static private Document _CacheDocument;

        private readonly RevitHost _host;
    }
}
