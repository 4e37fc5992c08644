/*
 * Moves the Revit UI either back to a stored view or to a camera viewpoint described by a query
 * object. Execute stores the UI document, the document and the query in fields that every helper
 * reads, then picks a path by whether the query has a Source. Without a Source, the Label is
 * matched against view UniqueIds, and the matching view is activated and zoomed to fit. With a
 * Source, a writable 3D view is reused or created and cleared of temporary state, then given
 * hidden items, camera orientation, a section box and a selection before it is shown. Each model
 * change runs in its own named transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.Interfaces;
using PluginCore.RPC;

/// <summary>
/// Serves as both the command entry point and the view manager, so the public helpers rely on
/// Execute having filled the fields for the current query.
/// </summary>
internal sealed class ViewSelectionApplier : ExternalCommand<ResultEventArgs<ElementId>>, IViewManager<View, ElementId>
{
    /// <summary>
    /// Assigned at the start of every Execute call and read by all helpers.
    /// </summary>
    private UIDocument uiDoc;
    private Document doc;
    private ResultEventArgs<ElementId> args;
    /// <summary>
    /// True when the query's Source is a PerspectiveCamera; it is assigned only on the camera path
    /// and read by SetOrientation and by view creation.
    /// </summary>
    private bool isPerspective;

    public override void Execute(UIApplication app, ResultEventArgs<ElementId> query)
    {
        uiDoc = app.ActiveUIDocument;
        doc = uiDoc.Document;
        args = query;

        // A null Source selects the reset path, which navigates to an existing view by Label; any
        // other Source selects the camera path.
        bool ResetSectionbox = query.Source == null;

        try
        {
            if (ResetSectionbox)
            {
                // An empty Label cannot match a view id, so it is logged and nothing changes.
                if (query.Label.Length <= 0)
                {
                    AppLogger.GetInstance().Log("Comment length is 0", null, false, false);
                    return;
                }
                ExecuteResetSectionbox();
            }
            else
            {
                isPerspective = query.Source is PerspectiveCamera;

                ExecuteSetSectionbox();
            }
        }
        catch (Exception ex)
        {
            // Exceptions from either path are logged and not rethrown, so Execute gives its caller
            // no failure signal.
            AppLogger.GetInstance().Log("An error occured while executing command: " + ex.Message, ex, false, false);
        }
    }

    private void ExecuteResetSectionbox()
    {
        // get commentID
        string comment = args.Label;

        // Label holds a view UniqueId. SingleOrDefault gives null when no view matches and throws
        // if several match, which the catch in Execute logs.
        IEnumerable<View> views = Encryptor.GetViews(doc, true, true);

        // find view with commentId = comment
        View view = views.Where(v => v.UniqueId == comment).SingleOrDefault();

        if (view == null)
            return;

        ResetSystemBrowserSelection();
        uiDoc.ActiveView = view;

        // Only a view already open in the UI has a UIView; if there is none, the zoom is skipped.
        UIView UIview = uiDoc.GetOpenUIViews().FirstOrDefault(uiv => uiv.ViewId == view.Id);
        UIview?.ZoomToFit();
    }

    private void ExecuteSetSectionbox()
    {
        // The active view is reused only if GetView accepts it; otherwise a temporary 3D view is
        // found or created.
        View view = GetView();

        if (view == null)
        {
            view = GetOrCreateView();
        }                        
        
        // CleanUp changes view settings, so it needs an open transaction. It runs first so that
        // the hiding, orientation and section box below start from a view without earlier
        // temporary state.
        using (Transaction transaction = new Transaction(doc, "Look at"))
        {
            transaction.Start();

        // clean up existing view
        CleanUp(view);

        transaction.Commit();
        }

        UpdateView(view, args);

        SetOrientation(view);

        // The cast gives null for a non-3D view, which SetSectionbox treats as nothing to do.
        SetSectionbox(view as View3D, args.ClippingPlanes);

        SetSelection(args.SelectedItems);

        uiDoc.RequestViewChange(view);
    }


    /// <summary>
    /// Returns the active view only if it is a 3D view that is unlocked, in a writable document and
    /// not placed on any sheet. Otherwise it returns null, which makes the caller fall back to a
    /// temporary view.
    /// </summary>
    public View GetView()
    {
        View view = doc.ActiveView;
        bool isACamera = false;
        IEnumerable<View> sheets = Encryptor.GetViews(doc, true, false);
        foreach(var sheet in sheets)
        {
            // Each returned view is cast to ViewSheet, so this loop expects GetViews(doc, true,
            // false) to yield sheets.
            if((sheet as ViewSheet).GetAllPlacedViews().Contains(view.Id))
            {
                isACamera = true;
                break;
            }
        }

            View3D activeview = view as View3D;
        if (activeview == null || activeview.IsLocked || activeview.Document.IsReadOnly || isACamera == true)
            return null;

        return activeview;
    }

    private View GetOrCreateView()
    {
        // get a 3dview
        List<View3D> views = Encryptor.GetView3Ds(doc);

        // Reuses the first unlocked, writable 3D view whose name contains either marker string, so
        // repeated requests keep using one temporary view instead of creating new ones.
        View view = views
            .Where(v => v.IsLocked == false && v.Document.IsReadOnly == false && (v.Name.Contains("H4S") || v.Name.Contains("Expert2 Temporary View")))
            .FirstOrDefault();

        // The new view is perspective or isometric to match the current query.
        if (view == null)
            view = CreateTempIsometric(GetNameForTemporaryView(views), isPerspective);

        return view;
    }

    /// <summary>
    /// This is reached when views carrying the marker name exist but are locked or read-only, so
    /// the plain name may be taken. The method appends the first free counter from 1 upward. For
    /// example, if the base name and the base name plus " 1" both exist, the loop returns the base
    /// name plus " 2". viewNames is a lazy query over the list, re-read on each Contains.
    /// </summary>
    private string GetNameForTemporaryView(List<View3D> views)
    {
        string name = "Expert2 Temporary View";

        // unique name
        IEnumerable<string> viewNames = views.Select(v => v.Name);

        int number = 1;
        while (viewNames.Contains(name))
        {
            name = "Expert2 Temporary View " + number.ToString();
            number++;
        }

        return name;
    }

    private void ResetSystemBrowserSelection()
    {
        // Unselect system browser
        if (uiDoc.Selection.GetElementIds().Any())
        {
            // Replacing the selection with a list holding only InvalidElementId leaves no model
            // element selected; the call is skipped when nothing is selected.
            uiDoc.Selection.SetElementIds(new List<ElementId>() { ElementId.InvalidElementId });
        }
    }

    public void SetSelection(ICollection<ElementId> elementIds)
    {
        // An empty list keeps the current selection, which on the camera path CleanUp has already
        // cleared.
        if (elementIds.Count <= 0)
            return;

        uiDoc.Selection.SetElementIds(elementIds);
    }

    /// <summary>
    /// Each failed check throws into the local catch, which logs and rolls back. A bad camera
    /// therefore leaves the view's orientation unchanged, while the later steps in
    /// ExecuteSetSectionbox still run.
    /// </summary>
    public void SetOrientation(View view)
    {
        using (Transaction transaction = new Transaction(doc, "Look at"))
        {
            transaction.Start();

            try
            {
                View3D view3D = view as View3D;
                if (view3D == null)
                    throw new NullReferenceException("Invalid cast to View3D");

                if (args.Source == null)
                    throw new NullReferenceException("View is null");

                if (view3D.IsLocked)
                    throw new Exception("Temporary View is locked. Unable to process look-at request. View name: " + view3D.Name);

                AppLogger.GetInstance().Log(string.Format("Setting camera view to eyepoint: {0}, {1}, {2}", args.Source.GetStartPoint(), args.Source.GetEndPoint(), args.Source.GetMidPoint()), null, false, true);

                // The Source points are converted with the project position. The result's first,
                // second and third vectors become eye point, forward and up, because the
                // ViewOrientation3D constructor takes eye, up, forward.
                ViewExportHelper.ViewAxes axes = ViewExportHelper.ToLocalFrame(args.Source.GetStartPoint(), args.Source.GetEndPoint(), args.Source.GetMidPoint(), Encryptor.GetProjectPosition(uiDoc.Document));

                ViewOrientation3D codeOrientation = new ViewOrientation3D(axes.GetFirst(), axes.GetThird(), axes.GetSecond());

                AppLogger.GetInstance().Log(string.Format("Camera view converted to eyepoint: {0}, {1}, {2}", axes.GetFirst(), axes.GetSecond(), axes.GetThird()), null, false, true);

                // Projection is switched only where Revit allows it; otherwise the view keeps its
                // current projection.
                if (view3D.CanToggleBetweenPerspectiveAndIsometric())
                {
                    // Set the view to isometric or perspective
                    if (isPerspective && !view3D.IsPerspective)
                    {
                        view3D.ToggleToPerspective();
                    }
                    else if (!isPerspective && view3D.IsPerspective)
                    {
                        view3D.ToggleToIsometric();
                    }
                }

                if (isPerspective)
                {
                    view3D.SetOrientation(codeOrientation);

                    // For perspective views the section box is switched off through its parameter,
                    // guarded so a missing or empty parameter is skipped.
                    if (view3D.get_Parameter(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE)?.HasValue == true)
                        view3D.get_Parameter(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE).Set(0);  // section box off

                    var d = uiDoc.GetOpenUIViews().FirstOrDefault(uiv => uiv.ViewId == view3D.Id);

                    // fix zoom around model
                    d?.ZoomToFit();
                }
                else
                {
                    // The ScaleFactor of a non-perspective Source sets the half-size of the zoom
                    // rectangle, and the cast expects such a Source to be a PositiveScaleStyle.
                    double equivalentZoom = (args.Source as PositiveScaleStyle).ScaleFactor;
                    
                    // Set view scale to 1:100
                    view3D.Scale = 100;

                    // The orientation is set before RightDirection is read below, so the rectangle
                    // uses the new camera's right axis.
                    view3D.SetOrientation(codeOrientation);

                    // Adjust view looking at what is needed
                    XYZ camW = view3D.RightDirection;
                    // The zoom rectangle is centred on the eye point and spans ScaleFactor along
                    // the up and right directions, for example scale 5 gives a rectangle 10 units
                    // wide and 10 units high. The right direction is read from view3D.
                    XYZ maxShow = axes.GetFirst() + axes.GetThird() * equivalentZoom - camW * equivalentZoom;
                    XYZ minShow = axes.GetFirst() - axes.GetThird() * equivalentZoom + camW * equivalentZoom;
                    var d = uiDoc.GetOpenUIViews().FirstOrDefault(uiv => uiv.ViewId == view3D.Id);
                    d?.ZoomAndCenterRectangle(minShow, maxShow);
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                AppLogger.GetInstance().Log("Error occured while changing view orientation for Temporary 3D View: " + ex.Message, ex, false, false);
                transaction.RollBack();
            }
        }
    }

    /// <summary>
    /// Ids are narrowed to elements present in this view that can be hidden, so ids missing from
    /// the model or the view are dropped. Null or empty Items, a non-3D view, or nothing left to
    /// hide leave the view untouched and start no transaction.
    /// </summary>
    public void UpdateView(View view, ResultEventArgs<ElementId> args)
    {
        if (args.Items == null || args.Items.Count <= 0)
            return;

        if (view is View3D)
        {
            ElementFilter filter = new ElementIdSetFilter(args.Items);

            List<ElementId> elementsToBeHidden = new FilteredElementCollector(doc, view.Id)
                .WherePasses(filter)
                .Where(e => e != null && e.CanBeHidden(view))
                .Select(e => e.Id)
                .ToList();

            if (elementsToBeHidden.Count <= 0)
                return;

            // In case of elements do exist in Revit model:
            // Hide these elements in Revit 3D view
            using (Transaction transaction = new Transaction(doc, "Look at: hide existing elements"))
            {
                transaction.Start();
                view.HideElementsTemporary(elementsToBeHidden);
                transaction.Commit();
            }
        }
    }

    /// <summary>
    /// Must run inside an open transaction. It leaves temporary hide/isolate and temporary view
    /// properties, turns off the section box and clears the selection. It then re-enters temporary
    /// view properties mode, passing the view's own id.
    /// </summary>
    private void CleanUp(View view)
    {
        view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);

        view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryViewProperties);

        View3D view3D = view as View3D;

        if (view3D != null)
            view3D.IsSectionBoxActive = false;

        ResetSystemBrowserSelection();

        view.EnableTemporaryViewPropertiesMode(view.Id);
    }

    /// <summary>
    /// Creates a perspective view when perspective is true and an isometric one otherwise, from the
    /// document's default 3D view family type.
    /// </summary>
    private View3D CreateTempIsometric(string name, bool perspective)
    {
        // uses default temporary 3D view type
        ElementId defaultId = doc.GetDefaultElementTypeId(ElementTypeGroup.ViewType3D);
        ViewFamilyType viewFamilyType = doc.GetElement(defaultId) as ViewFamilyType;
        View3D view3D = null;
        using (Transaction transactionView = new Transaction(doc, "Look at: create temporary view"))
        {
            transactionView.Start();

            // By default the template should be null!
            viewFamilyType.get_Parameter(BuiltInParameter.DEFAULT_VIEW_TEMPLATE).Set(ElementId.InvalidElementId);
            // The template is cleared on the shared view type, not only on this view, before the
            // view is created.
            view3D = perspective ? View3D.CreatePerspective(doc, viewFamilyType.Id) : View3D.CreateIsometric(doc, viewFamilyType.Id);
            view3D.Name = name;

            // Crop region display, far clipping, section box and cropping are all switched off so
            // the new view starts unclipped.
            view3D.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION_VISIBLE).Set(0);
            view3D.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR).Set(0);
            view3D.get_Parameter(BuiltInParameter.VIEWER_MODEL_CLIP_BOX_ACTIVE).Set(0);
            view3D.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION).Set(0);

            //Disable imports!
            view3D.AreImportCategoriesHidden = true;
            view3D.AreAnalyticalModelCategoriesHidden = true;
            view3D.AreAnnotationCategoriesHidden = true;

            view3D.SetCategoryHidden(new ElementId(-2001352), true);
            view3D.get_Parameter(BuiltInParameter.VIEW_DISCIPLINE).Set(2);

            transactionView.Commit();
        }
        return view3D;
    }

    /// <summary>
    /// Exactly six planes are required; any other count, a null list or a non-3D view does nothing,
    /// and errors are logged instead of thrown.
    /// </summary>
    private void SetSectionbox(View3D view3d, List<BoxCommentLocationModelClippingPlane> clippingPlanes)
    {
        try
        {
            if (view3d == null || clippingPlanes == null)
                return;

            if (clippingPlanes.Count != 6)
                return;

            BoundingBoxXYZ boundingBox = new BoundingBoxXYZ();

            ProjectPosition position = Encryptor.GetProjectPosition(doc);

            // Each plane's Location and Direction are converted back into project coordinates in
            // place, which also changes the query's list.
            foreach (var cp in clippingPlanes)
            {
                cp.Location = ViewExportHelper.ApplyProjectOffset(cp.Location, position);
                cp.Direction = ViewExportHelper.RotateBackToProject(cp.Direction, position.Angle);
            }
            if(clippingPlanes.TryGetPerpendicularPlanes(out List<Point3D> perpendicularPlanes))
            {
                // Exactly four planes must have normals with an absolute Z of at most 0.01,
                // meaning four side planes; any other count is logged and skipped.
                if(clippingPlanes.Where(pel => Math.Abs(pel.Direction.Z) <= 0.01f).Count() != 4)
                {
                    // stop
                    AppLogger.GetInstance().Log("Modelclippings not in XY-Plane", null, false, false);
                    return;
                }

                // The first side normal defines the box's horizontal axes. The 2x2 block divides
                // it by its squared length. For example, direction (0.6, 0.8, 0) gives l = 1, M11
                // = 0.6, M12 = -0.8, M21 = 0.8 and M22 = 0.6, a pure rotation about Z.
                var normalizedFirstDirection = clippingPlanes.First(pel => Math.Abs(pel.Direction.Z) <= 0.01f).Direction;
                PointMath matrix = PointMath.Identity();
                double x = normalizedFirstDirection.X;
                double y = normalizedFirstDirection.Y;
                double l = x * x + y * y;
                matrix.M11 = x / l;
                matrix.M12 = -y / l;
                matrix.M21 = y / l;
                matrix.M22 = x / l;
                
                for (int i = 0; i < perpendicularPlanes.Count; i++)
                {
                    perpendicularPlanes[i] = matrix.Transform(perpendicularPlanes[i]);
                }

                // Min and max are taken per component after the transform, giving an axis-aligned
                // box in the rotated frame.
                var minPoint = new XYZ(perpendicularPlanes.Min(p => p.X),
                                       perpendicularPlanes.Min(p => p.Y),
                                       perpendicularPlanes.Min(p => p.Z));

                var maxPoint = new XYZ(perpendicularPlanes.Max(p => p.X),
                                       perpendicularPlanes.Max(p => p.Y),
                                       perpendicularPlanes.Max(p => p.Z));
                
                    boundingBox.Min = minPoint;
                    boundingBox.Max = maxPoint;
                    
                    // The box's X axis is the first side normal and its Y axis is that normal
                    // turned 90 degrees about Z, so the box edges follow the clipping planes
                    // rather than the model axes.
                    Transform t = Transform.Identity;
                    t.BasisX = new XYZ(x, y, 0);
                    t.BasisY = new XYZ(-y, x, 0);

                    boundingBox.Transform = boundingBox.Transform.Multiply(t);

                using (Transaction transaction = new Transaction(doc, "Look at"))
                {
                    transaction.Start();

                    view3d.SetSectionBox(boundingBox);

                    transaction.Commit();
                }
            }
            else
            {
                // Reached when the perpendicular points cannot be derived from the planes.
                AppLogger.GetInstance().Log("Unable to transform modelclipping planes!", null, false, false);
            }
        }
        catch (Exception ex)
        {
            AppLogger.GetInstance().Log("Error executing LookAtCommand.SetSectionbox. Details: ", ex, true, false);
        }
    }
}
