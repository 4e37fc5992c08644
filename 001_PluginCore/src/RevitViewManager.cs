/*
 * Responds to a view request for the active Revit document in one of two ways. A request with no
 * camera instance activates an existing view matched by unique id. A request with a camera
 * prepares a 3D view: the active view if it can be edited, or else a reusable or newly created
 * one. That 3D view then has its temporary modes reset, the requested elements hidden, the camera
 * and any section box applied, and the selection replaced. HandleRequest must run first, because
 * every other method reads the uidoc, doc and ssa fields it stores.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.Interfaces;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class RevitViewManager : ViewCommentContainer.ExternalEventDispatcher<ElementRequest<ElementId>>, IViewManager<View, ElementId>
{
    private UIDocument uidoc;
    private Document doc;
    /// <summary>
    /// The request being handled, stored so that OpenExistView and SetOrientation can read its guid
    /// and camera instance.
    /// </summary>
    private ElementRequest<ElementId> ssa;
    /// <summary>
    /// Set only on the camera path. GetOrCreateTempView uses it to choose the projection of a new
    /// view, and SetOrientation uses it to pick the projection and the way the camera is applied.
    /// </summary>
    private bool isPerspective;

    public override void HandleRequest(UIApplication uiapp, ElementRequest<ElementId> ssa)
    {
        uidoc = uiapp.ActiveUIDocument;
        doc = uidoc.Document;
        this.ssa = ssa;
        // The flag is true when the request carries no camera, and that case leads to the
        // existing-view branch below.
        bool enableTempView = ssa.instance == null;
        try
        {
            if (enableTempView)
            {
                // Open an existing view
                if (ssa.guid.Length > 0)
                {
                    OpenExistView();
                }
                else
                {
                    Logger.LogService().Log("Invalid base view id", null, false, false);
                }
            }
            else
            {
                isPerspective = ssa.instance is PerspectiveCamera;

                OpenTempView();
            }
        }
        catch (Exception ex)
        {
            // Every exception from either path ends here, including errors the callees do not
            // catch themselves, so a failed request is only logged.
            Logger.LogService().Log("(OpenTempView): " + ex.Message, ex, false, false);
        }
    }

    
    /// <summary>
    /// Open an existing view by guid
    /// </summary>
    private void OpenExistView()
    {
        // SingleOrDefault throws if two openable views share this id; that exception is caught and
        // logged by HandleRequest. If no view matches, nothing changes.
        var guid = ssa.guid;
        var allview = RevitElementHelper.GetAllOpenableView(doc, true, true);
        var view = allview
            .Where(x => x.UniqueId == guid).SingleOrDefault();
        if (view != null)
        {
            ResetTempModeSelection();
            uidoc.ActiveView = view;
            var uiView = uidoc.GetOpenUIViews().FirstOrDefault(x => x.ViewId == view.Id);
            uiView?.ZoomToFit();
        }
    }

    private void OpenTempView()
    {
        // The active view is reused only when GetView accepts it; otherwise a view with a matching
        // name is found or a new view is created.
        var view = GetView();
        if (view is null)
        {
            view = GetOrCreateTempView();
        }
        // Temporary modes are cleared in their own transaction before the hide, camera and section
        // box steps, each of which opens its own transaction.
        using (Transaction transaction = new Transaction(doc, "HideTemporaryView"))
        {
            transaction.Start();

            HideTemporayModetView(view);

            transaction.Commit();
        }
        UpdateView(view, ssa);
        SetOrientation(view);
        SetSectionBox(view as View3D, ssa.clippingPlanes);
        // Throws if selectedObjects is null, because SetSelection reads Count; HandleRequest
        // catches that exception.
        SetSelection(ssa.selectedObjects);
        uidoc.RequestViewChange(view);
    }   



    public View GetView()
    {
        var actView = doc.ActiveView;
        var isShowingOnActiveSheet = false;
        // The active view counts as unusable if any openable sheet has it placed. The loop stops
        // at the first such sheet.
        foreach (var item in RevitElementHelper.GetAllOpenableView(doc, true, false))
        {
            if(item is ViewSheet viewSheet && viewSheet.GetAllPlacedViews().Contains(actView.Id))
            {
                isShowingOnActiveSheet = true;
                break;
            }
        }
        if (actView is View3D view && !view.IsLocked && !view.Document.IsReadOnly && !isShowingOnActiveSheet)
        {
            return view;
            
        }
        return null;
    }

    private View GetOrCreateTempView()
    {
        var view3Ds = RevitElementHelper.GetAllView3Ds(doc);
        // Reuses the first unlocked view in a writable document whose name contains either a
        // resource string or "New Geom View", so repeated requests share one view.
        View3D view = view3Ds
            .Where(x => !x.IsLocked && !x.Document.IsReadOnly &&
                (x.Name.Contains(ResourceStrings.GetString(445986781)) || x.Name.Contains("New Geom View")))
            .FirstOrDefault();
        if (view == null)
        {
            String Name_of_tempView = GetUnassiginedViewName(view3Ds);
            view = CreateViewTemp(Name_of_tempView, isPerspective);
        }
        return view;
    }

    private View3D CreateViewTemp(string Name_of_tempView,bool isPerspective)
    {
        View3D view = null;
        ElementId id = doc.GetDefaultElementTypeId(ElementTypeGroup.ViewType3D);
        ViewFamilyType viewFamilyType = doc.GetElement(id) as ViewFamilyType;
        using (Transaction transaction = new Transaction(doc, "Tao view moi."))
        {
            transaction.Start();
            viewFamilyType.get_Parameter(BuiltInParameter.VIEW_FAMILY_TYPE).Set(ElementId.InvalidElementId);
            // The isPerspective value from the current request decides whether the new view is
            // perspective or isometric. SetOrientation can later toggle a reused view between the
            // two.
            view = isPerspective ? View3D.CreatePerspective(doc, viewFamilyType.Id) : View3D.CreateIsometric(doc, viewFamilyType.Id);

            view.Name = Name_of_tempView;
            view.get_Parameter(BuiltInParameter.VIEW3D_SECTION_BOX_INCLUDE_ANNOTATION_CROP).Set(0);
            view.get_Parameter(BuiltInParameter.SECTION_BOX_CUT_ANNOTATION).Set(0);
            view.get_Parameter(BuiltInParameter.VIEW_UIELEMENT_VISIBILITY).Set(0);
            view.get_Parameter(BuiltInParameter.VIS_GRAPHICS_PROJECT_LIGHT_GROUP).Set(0);
            view.AreImportCategoriesHidden = true;
            view.AreAnalyticalModelCategoriesHidden = true;
            view.AreAnnotationCategoriesHidden = true;
            view.SetCategoryHidden(new ElementId(BuiltInCategory.OST_Levels), true);
            Parameter detailNumber = view.get_Parameter(BuiltInParameter.VIEWPORT_DETAIL_NUMBER);
            // The detail number parameter is written only when the view has it and it is writable.
            if (detailNumber != null && !detailNumber.IsReadOnly)
            {
                detailNumber.Set(2);
            }
            transaction.Commit();
        }
        return view;
    }

    /// <summary>
    /// Returns a view name that none of the given 3D views uses yet
    /// </summary>
    /// <param name="view3Ds"></param>
    /// <returns></returns>
    private static String GetUnassiginedViewName(List<View3D> view3Ds)
    {
        var Name_of_tempView = "New Geom View";
        // The Select query is lazy, so every loop test rescans the current names. For example,
        // with "New Geom View" and "New Geom View1" already taken, the loop returns "New Geom
        // View2".
        var names = view3Ds.Select(x => x.Name);
        var i = 1;
        while (names.Contains(Name_of_tempView))
        {
            Name_of_tempView = "New Geom View" + i.ToString();
            i++;
        }

        return Name_of_tempView;
    }

    private void ResetTempModeSelection()
    {
        // The selection is replaced only when something is selected; an empty selection is left
        // untouched.
        if (uidoc.Selection.GetElementIds().Any())
        {
            uidoc.Selection.SetElementIds(new List<ElementId>() { ElementId.InvalidElementId });
        }
    }

    public void SetSelection(ICollection<ElementId> ItemIds)
    {
        // An empty list leaves the current selection as it is instead of clearing it.
        if (ItemIds.Count <= 0)
        {
            return;
        }
        else
        {
            uidoc.Selection.SetElementIds(ItemIds);
        }
    }

    public void SetOrientation(View view)
    {
        using (Transaction tran = new Transaction(doc, "Orientation"))
        {
            tran.Start();
            // Every failure inside, including the guard throws and an invalid cast of the camera,
            // rolls back this transaction and is logged, so the view keeps its previous
            // orientation.
            try
            {
                View3D temp1 = view as View3D;
                if (temp1 == null)
                {
                    throw new NullReferenceException("Fuck!!");
                }
                if (ssa.instance == null)
                {
                    throw new NullReferenceException("What the fuck!!");
                }
                if (temp1.IsLocked)
                {
                    throw new Exception("View: " + temp1.Name);
                }
                Logger.LogService().Log(string.Format("x={0}, y={1}, z={2}", ssa.instance.getVertexX(), ssa.instance.getVertexY(), ssa.instance.getVertexZ()), null, false, true);
                // Converts the camera vertex values into an eye position, up direction and forward
                // direction, using the document's project position.
                ViewportHelper.CameraPose pP = ViewportHelper.ToCameraPose(ssa.instance.getVertexX(), ssa.instance.getVertexY(), ssa.instance.getVertexZ(), RevitElementHelper.GetProjectPosition(uidoc.Document));

                ViewOrientation3D forientation3D = new ViewOrientation3D(pP.GetEyePosition(), pP.GetUpDirection(), pP.GetForwardDirection());

                Logger.LogService().Log(string.Format("transCameraViewDirection (x, y, z) = ({0}, {1}, {2})",
                    pP.GetEyePosition(),
                    pP.GetForwardDirection(),
                    pP.GetUpDirection()), null, false, true);
              
                // The projection is matched to the request only when the view allows toggling;
                // otherwise the view keeps its current projection.
                if (temp1.CanToggleBetweenPerspectiveAndIsometric())
                {
                    if (isPerspective && !temp1.IsPerspective)
                    {
                        temp1.ToggleToPerspective();
                    }
                    if (!isPerspective && temp1.IsPerspective)
                    {
                        temp1.ToggleToIsometric();
                    }
                }
                if (isPerspective)
                {
                    temp1.SetOrientation(forientation3D);
                    // The phase parameter is reset only when it already holds a value.
                    if (temp1.get_Parameter(BuiltInParameter.VIEW_ACTIVE_PHASE_ID)?.HasValue == true)
                    {
                        temp1.get_Parameter(BuiltInParameter.VIEW_ACTIVE_PHASE_ID).Set(0);
                    }
                    UIView uIView = uidoc.GetOpenUIViews().FirstOrDefault((UIView x) => x.ViewId == temp1.Id);
                    uIView?.ZoomToFit();
                }
                else
                {
                    // Requests that are not perspective are expected to carry an
                    // OrthographicCamera. Any other camera type makes this cast throw, and the
                    // catch below handles it.
                    var zoom = (double)((OrthographicCamera)ssa.instance).Zoom;
                    temp1.Scale = 100;
                    temp1.SetOrientation(forientation3D);

                    // Uses temp1's right direction, read after SetOrientation.
                    var rightvectormove = temp1.RightDirection;
                    // The two corners form a square centred on the eye, with half-size zoom along
                    // the up and right directions. For example, with zoom 10 the corners lie 10
                    // units up-left and 10 units down-right of the eye, giving a 20 by 20 area.
                    var newEyePosition = pP.GetEyePosition() + pP.GetUpDirection() * zoom - rightvectormove * zoom;
                    var newTargetPosition = pP.GetEyePosition() - pP.GetUpDirection() * zoom + rightvectormove * zoom;
                    
                    UIView uIView = uidoc.GetOpenUIViews().FirstOrDefault((UIView x) => x.ViewId == temp1.Id);
                    if (uIView != null)
                    {
                        uIView.ZoomAndCenterRectangle(newTargetPosition, newEyePosition);
                    }
                }
                
                tran.Commit();
            }
            catch (Exception ex)
            {
                Logger.LogService().Log("(View.Camera.fit): " + ex.Message, ex, false, false);
                tran.RollBack();
            }
        }
    }

    public void UpdateView(View view, ElementRequest<ElementId> ssa)
    {
        // A null or empty object list leaves the view unchanged.
        if (ssa.objects == null || ssa.objects.Count <= 0)
        {
            return;
        }
        if (view is View3D)
        {
            List<Element> elementsToHide = null;
            // Ids that do not resolve to an element, or whose elements cannot be hidden in this
            // view, are dropped silently.
            elementsToHide = (from x in ssa.objects.Select((ElementId a) => view.Document.GetElement(a))
                              where x != null && x.CanBeHidden(view)
                              select x).ToList();
            List<ElementId> hideElements = elementsToHide.Select(x => x.Id).ToList();
            // The transaction is skipped when nothing is left to hide.
            if (hideElements.Count > 0)
            {
                using (Transaction transaction = new Transaction(doc, "Hide Categories"))
                {
                    transaction.Start();

                    view.HideElementsTemporary(hideElements);

                    transaction.Commit();
                }
            }
        }
    }

    /// <summary>
    /// Clears temporary hide/isolate and temporary view properties, turns off the section box
    /// and enables temporary view properties mode on the view
    /// </summary>
    /// <param name="view"></param>
    private void HideTemporayModetView(View view)
    {
        view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
        view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryViewProperties);
        if (view is View3D view3D)
        {
            view3D.IsSectionBoxActive = false;
        }
        ResetTempModeSelection();
        // Called inside OpenTempView's transaction. Hiding later happens through
        // HideElementsTemporary, after these temporary modes have been cleared.
        view.EnableTemporaryViewPropertiesMode(view.Id);
    }  

    private void SetSectionBox(View3D view3D, List<BoxCommentLocationModelClippingPlane> coordinates)
    {
        try
        {
            if (view3D == null)
            {
                return;
            }
            if (coordinates == null)
            {
                return;
            }
            // A section box is built only from exactly six clipping planes; any other count leaves
            // the view without one, since HideTemporayModetView has already turned the box off.
            if (coordinates.Count != 6)
            {
                return;
            }
            BoundingBoxXYZ bb = new BoundingBoxXYZ();
            ProjectPosition projectPosition = RevitElementHelper.GetProjectPosition(doc);

            // Converts the request's own plane objects in place, so after this call the request
            // holds them in project coordinates.
            foreach (BoxCommentLocationModelClippingPlane item in coordinates)
            {
                item.Location = ViewportHelper.TransformCampusCoordsToProjectCoords(item.Location, projectPosition);
                item.Direction = ViewportHelper.RotationClockwise(item.Direction, projectPosition.Angle);
            }
            List<Vector3> list;
            if (ClippingPlaneHelper.CatchConvertBoundingBoxPoints(coordinates, out list))
            {
                // Continues only when exactly four plane normals are horizontal, meaning |Z| is at
                // most 0.01, so the box can be described as turned about the vertical axis alone.
                if (coordinates.Count((BoxCommentLocationModelClippingPlane x) => Math.Abs(x.Direction.Z) <= 0.01f) == 4)
                {
                    Vector3 dir = coordinates.First((BoxCommentLocationModelClippingPlane x) => Math.Abs(x.Direction.Z) <= 0.01f).Direction;
                    Matrix3 matrix = Matrix3.CreateIdentity();
                    double X = dir.X;
                    double Y = dir.Y;
                    // With a horizontal unit direction, X*X+Y*Y is 1 and these entries form a 2D
                    // rotation. For example, dir (0,1,0) gives M11=0, M12=-1, M21=1, M22=0.
                    matrix.M11 = X / (X * X + Y * Y);
                    matrix.M12 = (0.0 - Y) / (X * X + Y * Y);
                    matrix.M21 = Y / (X * X + Y * Y);
                    matrix.M22 = X / (X * X + Y * Y);
                    for (int j = 0; j < list.Count; j++)
                    {
                        list[j] = matrix.Multiply(list[j]);
                    }
                    // After the rotation, the box corners are taken as the per-axis minimum and
                    // maximum of all transformed points.
                    XYZ min = new XYZ(list.Min((Vector3 x) => x.X), list.Min((Vector3 x) => x.Y), list.Min((Vector3 x) => x.Z));
                    XYZ max = new XYZ(list.Max((Vector3 x) => x.X), list.Max((Vector3 x) => x.Y), list.Max((Vector3 x) => x.Z));
                    bb.Min = min;
                    bb.Max = max;
                    Transform identity = Transform.Identity;
                    // The box transform uses the same direction as its X basis and the
                    // perpendicular (-Y,X,0) as its Y basis, placing the axis-aligned box back in
                    // the planes' orientation.
                    identity.BasisX = new XYZ(X, Y, 0.0);
                    identity.BasisY = new XYZ(0.0 - Y, X, 0.0);
                    bb.Transform = bb.Transform.Multiply(identity);

                    using (Transaction tran = new Transaction(doc, "SetSeventBox"))
                    {
                        tran.Start();

                        view3D.SetSectionBox(bb);

                        tran.Commit();
                    }
                    return;
                }
                // Reached when the conversion succeeds but the planes are not arranged as four
                // horizontal normals plus two others, so no section box is set.
                Logger.LogService().Log("Info wrong BoundingBox4", null, false, false);
            }
            else
            {
                Logger.LogService().Log("Info wrong BoundingBox2", null, false, false);
            }
        }
        catch (Exception ex)
        {
            Logger.LogService().Log("(2150): ", ex, true, false);
        }
    }
}
