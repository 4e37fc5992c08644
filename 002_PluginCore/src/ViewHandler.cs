/*
 * Moves the Revit UI to a camera position carried in a queued comment request: it either switches
 * to an already open view by unique id, or reorients a 3D view to the request's camera.
 * HandleRequest stores the active UI document, document and request in fields, and every later
 * method reads them, so it must run first. For a camera request, UpdateNewView picks or creates a
 * 3D view, resets its temporary modes, hides the requested elements, sets the camera and zoom,
 * fits a section box from six clipping planes and selects elements. Each model change runs in its
 * own transaction, and failures are logged rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.Interfaces;
using Model = PluginCore.RPC.BoxCommentLocationModelClippingPlane;

internal sealed class ViewHandler : SnapshotTypes.QueuedEventHandler<CommentRequest<ElementId>>, IViewManager<View, ElementId>
{
    private UIDocument uiDoc;
    private Document doc;
    private CommentRequest<ElementId> locationModel;
    /// <summary>
    /// Set in HandleRequest from a type test on the request's camera object, then read by
    /// CreateView3D and SetOrientation to choose between perspective and orthographic handling.
    /// </summary>
    private bool userIsPerspective;

    /// <summary>
    /// Entry point for a queued request. A null camera means switching to an existing view by
    /// ViewUid; an empty ViewUid is only logged. Any exception from either path is caught and
    /// logged, so one failing request does not propagate.
    /// </summary>
    public override void HandleRequest(UIApplication uiApp, CommentRequest<ElementId> locationModel)
    {
        uiDoc = uiApp.ActiveUIDocument;
        doc = uiDoc.Document;
        this.locationModel = locationModel;
        bool noCamera = locationModel.View == null;

        try
        {
            if (noCamera)
            {
                if (locationModel.ViewUid.Length <= 0)
                {
                    ErrorLogger.GetInstance().Log(StringResolver.Decode(344092133), null, false, false);
                    return;
                }

                UpdateOpenView();
            }
            else
            {
                userIsPerspective = locationModel.View is NumericPropertyDefinition;
                UpdateNewView();
            }
        }
        catch (Exception e)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344091685) + e.Message, e, false, false);
        }
    }

    /// <summary>
    /// SingleOrDefault throws when two views share the unique id, and HandleRequest's catch then
    /// logs it. If no view matches, nothing happens; otherwise the selection is cleared, the view
    /// is activated and, if it has an open UI view, zoomed to fit.
    /// </summary>
    private void UpdateOpenView()
    {
        var uiDoc = this.uiDoc;
        var viewUid = locationModel.ViewUid;
        var docViews = RevitDocumentHelpers.GetViews(doc, true, true);

        var existingView = docViews.Where(v => v.UniqueId == viewUid).SingleOrDefault();

        if (existingView != null)
        {
            DeselectAll();

            uiDoc.ActiveView = existingView;

            var openView = uiDoc.GetOpenUIViews().FirstOrDefault(o => o.ViewId == existingView.Id);

            openView?.ZoomToFit();
        }
    }

    /// <summary>
    /// Order matters: PrepareView clears earlier temporary hide and isolate modes before UpdateView
    /// hides this request's elements, and the camera is set before the section box and selection.
    /// RequestViewChange comes last so the user lands on the finished view.
    /// </summary>
    private void UpdateNewView()
    {
        var view = GetView();

        if (view == null)
            view = CreateNewView();

        using (Transaction transaction = new Transaction(doc, StringResolver.Decode(344091769)))
        {
            transaction.Start();
            PrepareView(view);
            transaction.Commit();
        }

        UpdateView(view, locationModel);
        SetOrientation(view);
        ApplyClippingPlanes(view as View3D, locationModel.ClippingPlanes);

        SetSelection(locationModel.IfcGuids);
        
        uiDoc.RequestViewChange(view);
    }

    /// <summary>
    /// Reuses the active view only when it is a 3D view that is unlocked, in a writable document
    /// and not placed on any sheet, so reorienting it will not change a sheet. Any other case
    /// returns null, and the caller then finds or creates a view.
    /// </summary>
    public View GetView()
    {
        var view = doc.ActiveView;

        var willBreakLink = false;

        foreach (View docView in RevitDocumentHelpers.GetViews(doc, true, false))
        {
            if ((docView as ViewSheet).GetAllPlacedViews().Contains(view.Id))
            {
                willBreakLink = true;
                break;
            }
        }

        if (view is View3D view3D)
            if (!(view3D.IsLocked || view3D.Document.IsReadOnly || willBreakLink))
                return view3D;

        return null;
    }

    /// <summary>
    /// Falls back first to an unlocked 3D view whose name contains either of two resolved strings,
    /// and creates a new one only when no view matches.
    /// </summary>
    private View CreateNewView()
    {
        var view3Ds = RevitDocumentHelpers.Get3DViews(doc);

        var view = view3Ds.Where(v => !v.IsLocked && !v.Document.IsReadOnly && (v.Name.Contains(StringResolver.Decode(344078601)) || v.Name.Contains(StringResolver.Decode(344092111)))).FirstOrDefault();

        if (view == null)
            view = CreateView3D(NewViewName(view3Ds), userIsPerspective);

        return view;
    }

    /// <summary>
    /// Tries the base name first, then a resolved prefix followed by 1, 2, and so on. Example: if
    /// the base name and prefix+"1" are both taken, the loop runs twice and returns prefix+"2".
    /// </summary>
    private string NewViewName(List<View3D> view3Ds)
    {
        string baseName = StringResolver.Decode(344092111);

        List<string> view3dNames = view3Ds.Select(v => v.Name).ToList();

        // Rename the views consecutively until there are no more conflicts
        int numIncrement = 1;
        while (view3dNames.Contains(baseName))
        {
            baseName = StringResolver.Decode(344091260) + numIncrement.ToString();
            numIncrement++;
        }

        return baseName;
    }

    /// <summary>
    /// An empty collection leaves the current selection unchanged instead of clearing it.
    /// </summary>
    public void SetSelection(ICollection<ElementId> elementids)
    {
        if (elementids.Count <= 0)
            return;

        uiDoc.Selection.SetElementIds(elementids);
    }

    /// <summary>
    /// Selection is replaced with a single InvalidElementId only when something is selected, which
    /// avoids a redundant selection change.
    /// </summary>
    private void DeselectAll()
    {
        if (uiDoc.Selection.GetElementIds().Any())
            uiDoc.Selection.SetElementIds(new List<ElementId> { ElementId.InvalidElementId });
    }

    /// <summary>
    /// Any exception inside, including the explicit throws for a non-3D view, a missing camera or a
    /// locked view, is logged and rolls back the transaction, so the view keeps its previous
    /// orientation.
    /// </summary>
    public void SetOrientation(View view)
    {
        using (Transaction transaction = new Transaction(doc, StringResolver.Decode(344091757)))
        {
            transaction.Start();

            try
            {
                var view3D = view as View3D ?? throw new NullReferenceException(StringResolver.Decode(344091783));

                var cameraEyePosition = locationModel.View ?? throw new NullReferenceException(StringResolver.Decode(344091851));

                if (view3D.IsLocked)
                    throw new Exception(StringResolver.Decode(344091444) + view3D.Name);
                
                ErrorLogger.GetInstance().Log(String.Format(StringResolver.Decode(344091466), cameraEyePosition.GetPrimaryValue(), cameraEyePosition.GetSecondaryValue(), cameraEyePosition.GetTertiaryValue()), null, false, true);

                var camPosition = ViewExporter.ToPointTriple(cameraEyePosition.GetPrimaryValue(), cameraEyePosition.GetSecondaryValue(), cameraEyePosition.GetTertiaryValue(), RevitDocumentHelpers.GetProjectPosition(uiDoc.Document));

                // ViewOrientation3D takes eye, up and forward, so the camera triple's first point
                // is the eye, its third the up vector and its second the forward vector.
                var viewOrientation = new ViewOrientation3D(camPosition.GetFirstPoint(), camPosition.GetThirdPoint(), camPosition.GetSecondPoint());

                ErrorLogger.GetInstance().Log(String.Format(StringResolver.Decode(344091561), camPosition.GetFirstPoint(), camPosition.GetSecondPoint(), camPosition.GetThirdPoint()), null, false, true);

                // Switches the projection to match the request only where the view allows
                // toggling; otherwise the view keeps its projection and only the orientation is
                // applied.
                if (view3D.CanToggleBetweenPerspectiveAndIsometric())
                {
                    if (userIsPerspective)
                    {
                        if (!view3D.IsPerspective)
                            view3D.ToggleToPerspective();
                    }
                    else if (view3D.IsPerspective)
                        view3D.ToggleToIsometric();
                }

                // In perspective mode a parameter is zeroed when it has a value, and the open UI
                // view is zoomed to fit. Orthographic mode instead sizes the view from the
                // camera's Distance.
                if (userIsPerspective)
                {
                    view3D.SetOrientation(viewOrientation);

                    if (view3D.get_Parameter((BuiltInParameter)(-1005110))?.HasValue == true)
                        view3D.get_Parameter((BuiltInParameter)(-1005110)).Set(0);

                    var uiView = uiDoc.GetOpenUIViews().FirstOrDefault(o => o.ViewId == view3D.Id);

                    if (uiView != null)
                    {
                        uiView.ZoomToFit();
                    }
                }
                else
                {
                    var orthoZoomScale = (locationModel.View as OrthographicCamera).Distance;

                    view3D.Scale = 100;
                    view3D.SetOrientation(viewOrientation);
                    // The rectangle is centred on the eye point and spans ±Scale along the view's
                    // up and right directions. The right direction is read from the oriented view
                    // after SetOrientation, so it reflects the new camera.
                    var currentZoom = view3D.RightDirection;

                    // Example: eye (0,0,0), up (0,0,1), right (1,0,0) and Distance 5 give point1
                    // (-5,0,5) and point2 (5,0,-5), a 10 by 10 box around the eye.
                    XYZ zoomBoxPoint1 = (camPosition.GetFirstPoint() + camPosition.GetThirdPoint() * orthoZoomScale) - currentZoom * orthoZoomScale;
                    XYZ zoomBoxPoint2 = (camPosition.GetFirstPoint() - camPosition.GetThirdPoint() * orthoZoomScale) + currentZoom * orthoZoomScale;

                    var uiView = uiDoc.GetOpenUIViews().FirstOrDefault(o => o.ViewId == view3D.Id);

                    if (uiView != null)
                        uiView.ZoomAndCenterRectangle(zoomBoxPoint2, zoomBoxPoint1);
                }


                transaction.Commit();
            }
            catch (Exception e)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344091145) + e.Message, e, false, false);
                transaction.RollBack();
            }
        }
    }

    /// <summary>
    /// Does nothing for a null or empty hide list or a non-3D view. Ids that resolve to no element
    /// or to elements that cannot be hidden in this view are skipped, and a transaction is opened
    /// only when at least one element remains.
    /// </summary>
    public void UpdateView(View view, CommentRequest<ElementId> locationModel)
    {
        if (!((locationModel.IfcGuidsToHide != null) && (locationModel.IfcGuidsToHide.Count > 0)))
            return;

        var activeView = view as View3D;

        if (activeView != null)
        {
            var elementsToHide = from element in locationModel.IfcGuidsToHide.Select(elementId => view.Document.GetElement(elementId)) where element != null && element.CanBeHidden(view) select element;

            var elemIds = elementsToHide.Select(element => element.Id).ToList();

            if (elemIds.Count > 0)
                using (Transaction transaction = new Transaction(doc, StringResolver.Decode(344091220)))
                {
                    transaction.Start();
                    view.HideElementsTemporary(elemIds);
                    transaction.Commit();
                }
        }
    }

    /// <summary>
    /// Runs inside the caller's transaction. It turns off temporary hide/isolate and temporary view
    /// properties, switches off the section box, clears the selection, then re-enables temporary
    /// view properties mode using the view's own id.
    /// </summary>
    private void PrepareView(View view)
    {
        view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
        view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryViewProperties);

        var view3D = view as View3D;

        if (view3D != null)
            view3D.IsSectionBoxActive = false;

        DeselectAll();

        view.EnableTemporaryViewPropertiesMode(view.Id);
    }

    /// <summary>
    /// Uses the document's default 3D view family type and creates a perspective or isometric view
    /// to match the request. The new view gets the given name, several parameters set, and import,
    /// analytical, annotation and one further category hidden, all in one transaction.
    /// </summary>
    private View3D CreateView3D(string name, bool isPerspective)
    {
        ViewFamilyType viewFamilyType;

        ElementId viewFamilyTypeId = doc.GetDefaultElementTypeId(ElementTypeGroup.ViewType3D);

        viewFamilyType = doc.GetElement(viewFamilyTypeId) as ViewFamilyType;

        View3D view3D = null;

        using (Transaction transaction = new Transaction(doc, StringResolver.Decode(344091208)))
        {
            transaction.Start();

            viewFamilyType.get_Parameter((BuiltInParameter)(-1008210)).Set(ElementId.InvalidElementId);

            view3D = isPerspective ? View3D.CreatePerspective(doc, viewFamilyType.Id) : View3D.CreateIsometric(doc, viewFamilyType.Id);

            view3D.Name = name;

            view3D.get_Parameter((BuiltInParameter)(-1005091)).Set(0);
            view3D.get_Parameter((BuiltInParameter)(-1005094)).Set(0);
            view3D.get_Parameter((BuiltInParameter)(-1005110)).Set(0);
            view3D.get_Parameter((BuiltInParameter)(-1005090)).Set(0);

            view3D.AreImportCategoriesHidden = true;
            view3D.AreAnalyticalModelCategoriesHidden = true;
            view3D.AreAnnotationCategoriesHidden = true;
            view3D.SetCategoryHidden(new ElementId((BuiltInCategory)(-2001352)), true);
            view3D.get_Parameter((BuiltInParameter)(-1011003)).Set(2);
            transaction.Commit();
        }

        return view3D;
    }

    /// <summary>
    /// Does nothing unless the view is 3D and exactly six planes are given. Each plane's location
    /// and direction are converted in place into model coordinates, so the request's plane objects
    /// are changed by this call. Errors are caught and logged.
    /// </summary>
    private void ApplyClippingPlanes(View3D view, List<Model> modelPlanes)
    {
        try
        {
            if (view == null || modelPlanes == null)
                return;

            if (modelPlanes.Count != 6)
                return;

            var boundingBox = new BoundingBoxXYZ();

            var projInfo = RevitDocumentHelpers.GetProjectPosition(doc);

            // Converts the clipping planes to the Revit model
            foreach (var modelPlane in modelPlanes)
            {
                modelPlane.Location = ViewExporter.ApplySiteTransform(modelPlane.Location, projInfo);
                modelPlane.Direction = ViewExporter.UnrotateVector(modelPlane.Direction, projInfo.Angle);
            }

            // A section box is built only when the corners can be solved and exactly four planes
            // have a normal with |Z| ≤ 0.01, meaning four vertical sides. Otherwise one of two
            // messages is logged and the view is left unchanged.
            if (ClippingPlaneSolver.TryBuildCorners(modelPlanes, out var cornerPointsInLocal))
            {
                if (modelPlanes.Where(pem => Math.Abs(pem.Direction.Z) <= 0.01f).Count() == 4)
                {
                    var normal = modelPlanes.First(pem => Math.Abs(pem.Direction.Z) <= 0.01f).Direction;
                    var inverseRotationMatrix = AngleMath.Identity();
                    double x = normal.X, y = normal.Y;
                    var lengthSquared = (x * x) + (y * y);
                    inverseRotationMatrix.M11 = x / lengthSquared;
                    inverseRotationMatrix.M12 = -y / lengthSquared;
                    inverseRotationMatrix.M21 = y / lengthSquared;
                    inverseRotationMatrix.M22 = x / lengthSquared;

                    // Rotate every corner into the frame of the first horizontal plane normal (x,
                    // y). The matrix is the inverse of that rotation divided by x²+y², so a normal
                    // that is not unit length still gives a pure rotation. Example: normal (0, 2)
                    // gives lengthSquared = 4 and maps (0, 1) to (0.5, 0).
                    for (var j = 0; j < cornerPointsInLocal.Count; j++)
                        cornerPointsInLocal[j] = inverseRotationMatrix.Apply(cornerPointsInLocal[j]);

                    XYZ minPoints = new XYZ(Enumerable.Min(cornerPointsInLocal, m => m.X), Enumerable.Min(cornerPointsInLocal, m => m.Y), Enumerable.Min(cornerPointsInLocal, m => m.Z));
                    XYZ maxPoints = new XYZ(Enumerable.Max(cornerPointsInLocal, m => m.X), Enumerable.Max(cornerPointsInLocal, m => m.Y), Enumerable.Max(cornerPointsInLocal, m => m.Z));

                    boundingBox.Min = minPoints;
                    boundingBox.Max = maxPoints;

                    // The box's transform uses the same horizontal normal as its X axis and the
                    // perpendicular (-y, x, 0) as its Y axis. This rotates the axis-aligned min
                    // and max, found in the rotated frame, back to the planes' orientation.
                    Transform additionalTransform = Transform.Identity;
                    additionalTransform.BasisX = new XYZ(x, y, 0);
                    additionalTransform.BasisY = new XYZ(-y, x, 0);

                    boundingBox.Transform = boundingBox.Transform.Multiply(additionalTransform); // Apply the additional transformation

                    using (Transaction transaction = new Transaction(doc, StringResolver.Decode(344091289)))
                    {
                        transaction.Start();
                        view.SetSectionBox(boundingBox);
                        transaction.Commit();
                    }
                }
                else
                    ErrorLogger.GetInstance().Log(StringResolver.Decode(344091322), null, false, false);
            }
            else
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344090890), null, false, false);
        }
        catch (Exception e)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344090973), e, true, false);
        }
    }
}
