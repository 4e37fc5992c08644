/*
 * Connects the plugin's comment commands to Revit. GetModel captures the active view and its IFC
 * export settings into a location model. SelectFile opens the view linked to a drawing.
 * SelectModel turns a stored model back into a camera, selection and peel set and sends it to the
 * view manager. The static element cache maps Revit element ids to short export-id strings. Each
 * selection refreshes it against the active document, so IFC GUIDs in a model can be resolved to
 * elements.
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
		/// <summary>
		/// The host supplies the exporter, settings, view manager, command factory and the refresh
		/// of the active view.
		/// </summary>
		private readonly PluginHost _host;
		/// <summary>
		/// Static, so every instance shares it; each new instance replaces it with an empty
		/// dictionary.
		/// </summary>
		private static Dictionary<ElementId, string> _ElementCache;
		/// <summary>
		/// The document the cache was built from; a different or invalidated document clears the
		/// cache.
		/// </summary>
		private static Document _CacheDocument;

		public RevitCommentsCommands(PluginHost host)
		{
			_host = host;
			_ElementCache = new Dictionary<ElementId, string>();
		}

		public bool CanCreate()
		{
			return true;
		}

		public BoxCommentLocationModel GetModel()
		{
			var result = new ViewCommentContainer.CommentLocationBuilder();
			// Set inside the dispatched callback and read afterwards to choose between the built
			// model and null.
			var hasEx = false;

			UiDispatcher.WaitForMainThread(
				() =>
				{
					try
					{
						ViewportHelper.ApplyActiveView(result, PluginHost.Application.ActiveUIDocument);
						var currentView3d = PluginHost.Application.ActiveUIDocument.ActiveView as View3D;
						// Export and selection data are gathered only for a 3D view outside a
						// family document; other views keep only the viewport data.
						if (currentView3d != null && !currentView3d.Document.IsFamilyDocument)
						{
							_host.GetIfcExporter().Export(currentView3d);
							result.ElementsHiddenByDefault = _host.GetIfcExportSettings().ElementsDefaultHidden;
							result.PeelingElements = _host.GetIfcExportSettings().PeelingElements;
							result.SelectedElements = _host.GetIfcExportSettings().SelectedElements;
							ViewportHelper.ZoomToSelectionModel(result, PluginHost.Application.ActiveUIDocument);
							ViewportHelper.DrawSelectionModel(result, PluginHost.Application.ActiveUIDocument);
						}
					}
					catch (Exception exception)
					{
						Logger.LogService().Log("Error while getting new Issue model from revit. " + exception.Message, exception, false, false);
						_host.CommandFactory.ErrorCreatingCommentFromRevit();
						hasEx = true;
					}
				}, null);

			return !hasEx ? result.BuildLocationModel() : null;
		}

		public string GetScreenShot()
		{
			// No longer needed as screenshots are taken through syncservice.
			return string.Empty;
		}

		public void SelectFile(string drawingId)
		{
			try
			{
                Handle_SelectFile(drawingId);
			}
			catch (Exception exception)
			{
				Logger.LogService().Log("Error while opening selected file in Revit. " + exception.Message, exception, false, false);
				_host.CommandFactory.ErrorOpeningCommentAssociatedFile();
			}
		}

		public void SelectModel(BoxCommentLocationModel model)
		{
			try
			{
				Handle_SelectModel(model);
			}
			catch (Exception exception)
			{
				Logger.LogService().Log("Error while showing 3D Model in Revit. " + exception.Message, exception, false, false);
				_host.CommandFactory.ErrorShowingCommentModel();
			}
		}

		private void Handle_SelectFile(string drawingId)
		{
			if (string.IsNullOrEmpty(drawingId))
			{
				throw new ArgumentException("Attempting to load a file that isn't a drawing - only drawings can be loaded in this way");
			}

			var hasClosedFile = false;

			// Drawings are looked up per project, so the current project ID must be set.
			var drawing = _host.GetServiceFactory().GetManifestCache().GetDrawing(_host.GetProjectSettings().ID, drawingId);

			var matchedView = string.Empty;

			if (drawing != null)
			{
				matchedView = drawing.FragmentExternalID;
			}

			if (!string.IsNullOrWhiteSpace(matchedView))
			{
				// Matches the drawing's external id against each view's UniqueId string.
				var result = RevitElementHelper.GetViews((PluginHost.Application?.ActiveUIDocument).Document, true, true)
					.FirstOrDefault(a => matchedView == a.UniqueId.ToString());

				if (result != null)
				{
					_host.GetViewManager().RaiseRequest(new ElementRequest<ElementId> { Name = matchedView });
					hasClosedFile = true;
				}
			}

			if (!hasClosedFile)
			{
				_host.CommandFactory.ErrorOpeningCommentAssociatedFile();
			}
		}

		private void Handle_SelectModel(BoxCommentLocationModel model)
		{
			var uidoc = PluginHost.Application?.ActiveUIDocument;

			if (uidoc == null)
			{
				throw new NullReferenceException("Doesn't have a UIDocument");
			}

			var doc = uidoc.Document;

			// An invalid viewpoint or direction reports an error without touching the cache or the
			// view.
			if (!model.ViewPoint.IsValid() || !model.Direction.IsValid())
			{
				_host.CommandFactory.ErrorShowingCommentModel();
				return;
			}

			CacheElements(doc);

			// Lookup any element that matches the selection from Calbedex.
			var lookup = _ElementCache.ToLookup(a => a.Value, a => a.Key);
			var selectedIds = model.SelectedElements.Where(a => lookup.Contains(a.IfcGuid)).Select(a => lookup[a.IfcGuid].First()).ToList();
			var peelIdsList = new List<ElementId>();

			Logger.LogService().Log($"{model.PeelingElements.Count} peeling elements found", null, false, false);

			if (model.PeelingElements.Count > 0)
			{
				// Peel ids come from the cached document, not the model. Example: cache {1:"A",
				// 2:"B", 3:"C"} and peeling [B]: hidden-by-default peels ids 1 and 3; otherwise it
				// peels id 2.
				if (model.ElementsDefaultHidden)
				{
					foreach (var grp in lookup)
					{
						if (!model.PeelingElements.Any(a => a.IfcGuid == grp.Key))
						{
							peelIdsList.AddRange(grp);
						}
					}
				}
				else
				{
					peelIdsList = model.PeelingElements.Where(a => lookup.Contains(a.IfcGuid)).Select(a => lookup[a.IfcGuid].First()).ToList();
				}

				if (peelIdsList.Count == 0)
				{
					Logger.LogService().Log("Nothing to peel it seems, alert Calbedex!", null, false, false);
					_host.CommandFactory.NothingToPeel();
				}
			}

			LocatedItem camera;
			if (model.CameraProjectionType == CameraProjectionTypeEnum.Perspective)
			{
				// A missing aspect ratio falls back to 1.
				camera = new PerspectiveCamera(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1d, model.FieldOfView);
			}
			else
			{
				// A missing scale becomes 0 via GetValueOrDefault.
				camera = new OrthographicCamera(model.UpVector, model.ViewPoint, model.Direction, model.AspectRatio ?? 1d, model.ViewToWorldScale.GetValueOrDefault());
			}

			var command = new ElementRequest<ElementId>
			{
				Name = "ShowModelCommand",
				Camera = camera,
				PeelingElements = peelIdsList,
				SelectedElements = selectedIds,
				ClippingPlanes = model.ClippingPlanes,
			};

			var requestId = _host.GetViewManager().RaiseRequest(command);

			// Any result other than Accepted is only logged; the view refresh still runs.
			if (requestId != ExternalEventRequest.Accepted)
			{
				Logger.LogService().Log($"Element cache model added to work queue: {requestId}", null, false, true);
			}

			UiDispatcher.WaitForMainThread(() => _host.RefreshActiveView(), null);
		}

		private void CacheElements(Document doc)
		{
			// All elements, types and instances.
			var errorFilter = new LogicalOrFilter(new ElementIsElementTypeFilter(false), new ElementIsElementTypeFilter(true));

			var allElems = new FilteredElementCollector(doc).WherePasses(errorFilter).ToElements();
			if (_CacheDocument == null || !_CacheDocument.IsValidObject || !_CacheDocument.Equals(doc))
			{
				_ElementCache.Clear();
				_CacheDocument = doc;
			}

			// This query and the one below are lazy. They are enumerated only in the foreach,
			// after _ElementCache has been replaced, so the ContainsKey check reads the rebuilt
			// dictionary.
			var addElement = allElems.Where(a => !_ElementCache.ContainsKey(a.Id));

			var addWithExportId = addElement.Select(a => new ElementExportPair<Element, Guid>(a, ExportUtils.GetExportId(a.Document, a.Id)));

			// Keeps only cached entries whose elements still exist, so entries for deleted
			// elements are dropped.
			_ElementCache = allElems.Where(a => _ElementCache.ContainsKey(a.Id)).ToDictionary(a => a.Id, a => _ElementCache[a.Id]);

			// Computes export ids only for elements not yet cached. Ids are unique per collector,
			// so Add never sees a duplicate key.
			foreach (var added in addWithExportId)
			{
				_ElementCache.Add(added.GetFirst().Id, GuidCodec.FormatShort(added.GetSecond()));
			}
		}
	}
}
