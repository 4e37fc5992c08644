/*
 * Collects element references for a comment-placement export from a Revit view. Revit's custom
 * export calls Start, then OnViewBegin, then OnElementBegin for each element the view renders,
 * then Finish. OnElementBegin records each rendered element that has geometry. Finish adds the
 * selection and the elements the active view hides, then picks which set becomes PeelingElements.
 * The lists and geometry options that the callbacks share are created in Start, so Start must run
 * first.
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
		private readonly UIDocument uidoc;
		/// <summary>
		/// Filled in OnElementBegin, and null until Start runs.
		/// </summary>
		private List<BoxCommentLocationModelComponent> visibleElements;
		/// <summary>
		/// Holds the ids of the same elements as visibleElements, so Finish can leave them out of
		/// the hidden-element query.
		/// </summary>
		private List<ElementId> visibleIds;
		/// <summary>
		/// Bound to the active view in Start, so the geometry checks in OnElementBegin and Finish
		/// are judged for that view.
		/// </summary>
		private Options geomOption;

		public RevitCommentsExportContext(UIDocument uiDocument)
		{
			uidoc = uiDocument;
		}

		/// <summary>
		///     All elements that should be shown on the default 3D export
		/// </summary>
		public List<BoxCommentLocationModelComponent> PeelingElements { get; private set; }

		/// <summary>
		///     All the selected elements
		/// </summary>
		public List<BoxCommentLocationModelComponent> SelectedElements { get; private set; }

		/// <summary>
		/// True when the active view hides more qualifying elements than it shows, and in that case
		/// PeelingElements holds the visible ones.
		/// </summary>
		public bool ElementsDefaultHidden { get; private set; }

		/// <summary>
		///     Start of export.
		/// </summary>
		/// <returns></returns>
		public bool Start()
		{
			ErrorLogger.GetInstance().Log("Start command", null, false, true);

			try
			{
				visibleElements = new List<BoxCommentLocationModelComponent>();
				visibleIds = new List<ElementId>();

				// Setting View makes get_Geometry return geometry as seen in the active view.
				// References are off because only the presence of geometry is tested.
				geomOption = uidoc.Document.Application.Create.NewGeometryOptions();
				geomOption.View = uidoc.ActiveView;
				geomOption.ComputeReferences = false;
				return true;
			}
			catch (Exception ex)
			{
				ErrorLogger.GetInstance().Log("Error in start command: " + ex.Message, ex, false, false);
				return false;
			}
		}

		/// <summary>
		///     Finishes the export.
		/// </summary>
		public void Finish()
		{
			var document = uidoc.Document;

			var warning = new TempProcessTracker.SizeLimitWatcher();

			SelectedElements = GetSelectedElements(warning);
			var collector =
				new FilteredElementCollector(document)
					.WhereElementIsNotElementType()
					.WhereElementIsViewIndependent();
			// The Revit API rejects an empty id set in ExclusionFilter, so the filter is added
			// only when the traversal recorded elements.
			if (visibleIds.Count > 0)
				collector = collector.WherePasses(new ExclusionFilter(visibleIds));
			var allElements =
				collector
					.Where(a => a.IsHidden(document.ActiveView) || !document.ActiveView.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, a.Id))
					.Where(a => a.get_Geometry(geomOption) != null)
					.Where(a => !document.IsFamilyDocument || !(a is HostObject))
					.ToList();

			var modelComponents = new List<BoxCommentLocationModelComponent>();
			// Components are built only when TrySetSizeXY returns false. Otherwise modelComponents
			// stays empty, ElementsDefaultHidden becomes false and PeelingElements is that empty
			// list.
			if (warning.TrySetSizeXY(allElements.Count, visibleElements.Count) == false)
			{
				foreach (var element in allElements)
					modelComponents.Add(CreateModelComponentFromElement(element));
			}
			warning.ReportOversizedValues();

			// With 10 visible and 50 hidden this is true, and the 10 visible become
			// PeelingElements. With 10 visible and 3 hidden it is false, and the 3 hidden become
			// PeelingElements.
			ElementsDefaultHidden = modelComponents.Count > visibleElements.Count;
			PeelingElements = ElementsDefaultHidden ? visibleElements : modelComponents;

			ErrorLogger.GetInstance().Log($"{SelectedElements.Count} selected elements found. {PeelingElements.Count} peeling elements found. {ElementsDefaultHidden} elements are hidden and need to peel to see them", null, false, true);
		}

		/// <summary>
		///     Checks if the export is canceled.
		/// </summary>
		/// <returns></returns>
		public bool IsCanceled()
		{
			// The export is never canceled from here.
			return false;
		}

		public RenderNodeAction OnElementBegin(ElementId elementId)
		{
			using (var element = uidoc.Document.GetElement(elementId))
			{
				// ElementIds are sometimes duplicated, some creates weirdness with making fasedreferences in "GetModelComponent"
				if (element == null)
					return RenderNodeAction.Skip;

				if (element.get_Geometry(geomOption) == null)
					return RenderNodeAction.Skip;

				// Many of the same color stuff, that we don't want to find faces of
				if (element.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_Cameras)
					return RenderNodeAction.Skip;

				// The id and the component are added together, so both lists keep the same order
				// and length.
				visibleIds.Add(elementId);
				visibleElements.Add(CreateModelComponentFromElement(element));
			}
			// Returning Skip for every element means no faces, meshes or instances are walked.
			return RenderNodeAction.Skip;
		}

		public void OnElementEnd(ElementId elementId) { }

		public RenderNodeAction OnCurve(CurveNode node)
		{
			return RenderNodeAction.Skip;
		}

		public RenderNodeAction OnFaceBegin(FaceNode node)
		{
			return RenderNodeAction.Skip;
		}

		public void OnFaceEnd(FaceNode node) { }

		public RenderNodeAction OnInstanceBegin(InstanceNode node)
		{
			return RenderNodeAction.Skip;
		}

		public void OnInstanceEnd(InstanceNode node) { }

		public void OnLight(LightNode node) { }

		public void OnLineSegment(Autodesk.Revit.DB.LineSegment segment) { }

		public RenderNodeAction OnLinkBegin(LinkNode node)
		{
			return RenderNodeAction.Skip;
		}

		public void OnLinkEnd(LinkNode node) { }

		public void OnMaterial(MaterialNode node) { }

		public RenderNodeAction OnPoint(Autodesk.Revit.DB.PointNode node)
		{
			return RenderNodeAction.Skip;
		}

		public RenderNodeAction OnPolyline(PolylineNode node)
		{
			return RenderNodeAction.Skip;
		}

		public void OnPolylineSegments(PolylineSegments segments) { }

		public void OnPolymesh(PolymeshTopology node) { }

		public void OnRPC(RPCNode node) { }

		public void OnText(TextNode node) { }

		public RenderNodeAction OnViewBegin(ViewNode node)
		{
			// Proceed lets the export walk the view so that OnElementBegin is called.
			return RenderNodeAction.Proceed;
		}

		public void OnViewEnd(ElementId elementId) { }

		/// <summary>
		///     Gets the selected objects using Revit UI and API.
		/// </summary>
		/// <returns>The selected objects.</returns>
		private List<BoxCommentLocationModelComponent> GetSelectedElements(TempProcessTracker.SizeLimitWatcher warning)
		{
			var selectedObjects = new List<BoxCommentLocationModelComponent>();

			var selectedElementIds = uidoc.Selection.GetElementIds();
			// When TrySetSizeZ returns true, the selection is ignored and an empty list is
			// returned.
			if (warning.TrySetSizeZ(selectedElementIds.Count)) // Avoid rare cases where user has selected some insane amount of stuff
				return selectedObjects;

			foreach (var elementId in selectedElementIds)
			{
				var element = uidoc.Document.GetElement(elementId);
				selectedObjects.Add(CreateModelComponentFromElement(element));
			}

			return selectedObjects;
		}

		private BoxCommentLocationModelComponent CreateModelComponentFromElement(Element e)
		{
			var modelComponent = new BoxCommentLocationModelComponent { AuthoringToolID = e.Id.ToString() };
			// ExportUtils.GetExportId gives the element's export GUID, which is formatted into the
			// IfcGuid text.
			modelComponent.IfcGuid = ExportIdHelper.Format(ExportUtils.GetExportId(uidoc.Document, e.Id));
			return modelComponent;
		}
	}
}
