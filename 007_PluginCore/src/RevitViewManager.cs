/*
 * Moves the active Revit window to a camera, section box and selection described by an incoming
 * comment request. Execute picks between two paths. With no camera data it opens the view whose
 * unique id was sent and zooms to fit. With camera data, SetView takes a usable 3D view, reusing
 * the active one or a named one, or creating a new one. It then resets that view, temporarily
 * hides the requested elements, applies the camera, the section box and the selection, and asks
 * Revit to show the view. The document, the request and the perspective flag are held in fields
 * between calls, so Execute must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.Interfaces;
using PluginCore.RPC;

/// <summary>
/// Handles one request per Execute call and keeps that request's document and data in fields for
/// the helper methods.
/// </summary>
internal sealed class RevitViewManager : ModelComponents.ViewManagerBase<RevitCommentRequest<ElementId>>, IViewManager<View, ElementId>
{
    private UIDocument uidoc;
    private Autodesk.Revit.DB.Document doc;
    private RevitCommentRequest<ElementId> data;
    /// <summary>
    /// True when the request's camera is a PerspectiveProjection. It is only assigned on the camera
    /// path, so on the other path it keeps the value from the last request.
    /// </summary>
    private bool is3D;
    /// <summary>
    /// Any exception from either path is caught here and logged with its message, so a failed
    /// request never reaches the caller.
    /// </summary>
    public override void Execute(UIApplication app, RevitCommentRequest<ElementId> data)
    {
        this.uidoc = app.ActiveUIDocument;
        this.doc = this.uidoc.Document;
        this.data = data;
        bool flag = data.ViewData == null;
        try
        {
            if (flag)
            {
                // Without camera data, ViewId is the only target. An empty id logs and stops
                // before any view lookup.
                bool flag2 = data.ViewId.Length <= 0;
                if (flag2)
                {
                    Logger.GetInstance().Log("No element ids were sent through", null, false, false);
                    return;
                }
                this.ShowElement();
            }
            else
            {
                this.is3D = (data.ViewData is PerspectiveProjection);
                this.SetView();
            }
        }
        catch (Exception ex)
        {
            Logger.GetInstance().Log(ResourceDecoder.GetString(1125808639) + ex.Message, ex, false, false);
        }
    }
    /// <summary>
    /// Finds the view by UniqueId among the views DocumentHelpers returns. SingleOrDefault throws
    /// if two match, and the catch in Execute logs that. If nothing matches, the method does
    /// nothing.
    /// </summary>
    private void ShowElement()
    {
        string uniqueId = this.data.ViewId;
        IEnumerable<View> views = DocumentHelpers.GetViews(this.doc, true, true);
        View view = views.Where((View v) => v.UniqueId == uniqueId).SingleOrDefault<View>();
        bool flag = view != null;
        if (flag)
        {
            this.ClearSelection();
            this.uidoc.ActiveView = view;
            // The zoom needs the open UI window of the view just made active. If that view has no
            // open window, zooming is skipped.
            UIView uiview = this.uidoc.GetOpenUIViews().FirstOrDefault((UIView uiv) => uiv.ViewId == view.Id);
            if (uiview != null)
            {
                uiview.ZoomToFit();
            }
        }
    }
    /// <summary>
    /// The steps run in order on purpose. The reset turns the section box off and clears the
    /// selection before the new box and selection are applied, so neither survives from the
    /// previous state. The view change is requested last, after the view is fully set up.
    /// </summary>
    private void SetView()
    {
        View view = this.GetView();
        bool flag = view == null;
        if (flag)
        {
            view = this.CreateCopiedView();
        }
        using (Transaction transaction = new Transaction(this.doc, "Apply camera"))
        {
            transaction.Start();
            this.ResetView(view);
            transaction.Commit();
        }
        this.UpdateView(view, this.data);
        this.SetOrientation(view);
        this.SetSectionboxMarkup(view as View3D, this.data.ClippingPlanes);
        this.SetSelection(this.data.SelectedElements);
        this.uidoc.RequestViewChange(view);
    }
    /// <summary>
    /// Returns the active view only when it is a 3D view, is not locked, its document is not
    /// read-only and it is not placed on a sheet, even in part. Otherwise it returns null, and
    /// SetView then falls back to CreateCopiedView.
    /// </summary>
    public View GetView()
    {
        bool isPlaced = false;
        ViewPlacementOnSheetStatus viewPlacementOnSheetStatus = this.doc.ActiveView.GetPlacementOnSheetStatus();
        bool flag = viewPlacementOnSheetStatus == ViewPlacementOnSheetStatus.PartiallyPlaced || viewPlacementOnSheetStatus == ViewPlacementOnSheetStatus.CompletelyPlaced;
        if (flag)
        {
            isPlaced = true;
        }
        View3D v = this.doc.ActiveView as View3D;
        bool flag2 = v == null || v.IsLocked || v.Document.IsReadOnly || isPlaced;
        View view;
        if (flag2)
        {
            view = null;
        }
        else
        {
            view = v;
        }
        return view;
    }
    /// <summary>
    /// Reuses the first unlocked 3D view in a writable document whose name contains either reserved
    /// name. Only when none exists does it create a new view, so repeated requests keep landing in
    /// the same view.
    /// </summary>
    private View CreateCopiedView()
    {
        List<View3D> source = DocumentHelpers.Get3DViews(this.doc);
        View3D view3D = source.Where(delegate (View3D v)
        {
            bool flag = v.IsLocked || v.Document.IsReadOnly;
            if (flag)
            {
                return false;
            }
            return v.Name.Contains("CalbedexBIM") || v.Name.Contains("New Custom View");
        }).FirstOrDefault<View3D>();
        bool flag2 = view3D == null;
        if (flag2)
        {
            string newUniqueName = RevitViewManager.GetNewUniqueName(source);
            view3D = this.InsertNewView(newUniqueName, this.is3D);
        }
        return view3D;
    }
    /// <summary>
    /// Creates the view in its own transaction. The default view template is cleared on the 3D view
    /// family type first so the new view is not driven by a template. The new view is perspective
    /// or isometric to match the request.
    /// </summary>
    private View3D InsertNewView(string name, bool isPerspective)
    {
        ElementId defaultElementTypeId = this.doc.GetDefaultElementTypeId(ElementTypeGroup.ViewType3D);
        ViewFamilyType viewFamilyType = this.doc.GetElement(defaultElementTypeId) as ViewFamilyType;
        View3D aView = null;
        using (Transaction transaction = new Transaction(this.doc, "Create CalbedexBim temporary 3D view"))
        {
            transaction.Start();
            viewFamilyType.get_Parameter(BuiltInParameter.DEFAULT_VIEW_TEMPLATE).Set(ElementId.InvalidElementId);
            aView = (isPerspective ? View3D.CreatePerspective(this.doc, viewFamilyType.Id) : View3D.CreateIsometric(this.doc, viewFamilyType.Id));
            aView.Name = name;
            // The far clip, crop region visibility and near clip parameters are set to 0. Import,
            // analytical and annotation categories and structural stiffeners are hidden.
            aView.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE_FAR).Set(0);
            aView.get_Parameter(BuiltInParameter.VIEWER_BOUND_FAR_CLIPPING).Set(0);
            aView.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION_VISIBLE).Set(0);
            aView.get_Parameter(BuiltInParameter.VIEWER_BOUND_ACTIVE_NEAR).Set(0);
            aView.AreImportCategoriesHidden = true;
            aView.AreAnalyticalModelCategoriesHidden = true;
            aView.AreAnnotationCategoriesHidden = true;
            aView.SetCategoryHidden(new ElementId(BuiltInCategory.OST_StructuralStiffener), true);
            aView.get_Parameter(BuiltInParameter.VIEW_DETAIL_LEVEL).Set(2);
            transaction.Commit();
        }
        return aView;
    }
    /// <summary>
    /// Appends the first free counter to the base name. With existing names "New Custom View" and
    /// "New Custom View1", the first check moves to "New Custom View1", the second to "New Custom
    /// View2", and that name is returned.
    /// </summary>
    private static string GetNewUniqueName(List<View3D> views3ds)
    {
        string text = "New Custom View";
        IEnumerable<string> source = views3ds.Select((View3D v) => v.Name);
        int num = 1;
        while (source.Contains(text))
        {
            text = "New Custom View" + num.ToString();
            num++;
        }
        return text;
    }
    /// <summary>
    /// Must run inside the caller's transaction. It drops temporary hide/isolate and worksharing
    /// display, turns off the section box on 3D views, clears the selection, and then enables
    /// temporary view properties mode with the view's own id.
    /// </summary>
    private void ResetView(View v)
    {
        v.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
        v.DisableTemporaryViewMode(TemporaryViewMode.WorksharingDisplay);
        View3D view = v as View3D;
        bool flag = view != null;
        if (flag)
        {
            view.IsSectionBoxActive = false;
        }
        this.ClearSelection();
        v.EnableTemporaryViewPropertiesMode(v.Id);
    }
    /// <summary>
    /// Acts only when something is selected. It replaces the selection with a list that holds just
    /// InvalidElementId.
    /// </summary>
    private void ClearSelection()
    {
        bool flag = this.uidoc.Selection.GetElementIds().Any<ElementId>();
        if (flag)
        {
            this.uidoc.Selection.SetElementIds(new List<ElementId>
            {
                ElementId.InvalidElementId
            });
        }
    }
    /// <summary>
    /// An empty collection leaves the current selection as it is, which is empty after ResetView on
    /// the camera path.
    /// </summary>
    public void SetSelection(ICollection<ElementId> elementIds)
    {
        bool flag = elementIds.Count > 0;
        if (flag)
        {
            this.uidoc.Selection.SetElementIds(elementIds);
        }
    }
    /// <summary>
    /// Every change is made in one transaction. Any thrown check or API failure is logged and
    /// rolled back, including a perspective toggle already made.
    /// </summary>
    public void SetOrientation(View v)
    {
        using (Transaction transaction = new Transaction(this.doc, "Move and rotate a 3D view"))
        {
            transaction.Start();
            try
            {
                View3D view3D = v as View3D;
                bool flag = view3D == null;
                if (flag)
                {
                    throw new NullReferenceException("Couldn't find view3d");
                }
                bool flag2 = this.data.ViewData == null;
                if (flag2)
                {
                    throw new NullReferenceException("No orientation data?");
                }
                bool isLocked = view3D.IsLocked;
                if (isLocked)
                {
                    throw new Exception("This 3D view is locked, please unlock " + view3D.Name);
                }
                Logger.GetInstance().Log(string.Format("Eye position {0} {1} {2}", this.data.ViewData.GetCameraX(), this.data.ViewData.GetCameraY(), this.data.ViewData.GetCameraZ()), null, false, true);
                // The camera coordinates from the request are turned into an eye origin, up and
                // forward direction, relative to the document's project position.
                OrientationMath.OrientationFrame frame = OrientationMath.CreateFrame(this.data.ViewData.GetCameraX(), this.data.ViewData.GetCameraY(), this.data.ViewData.GetCameraZ(), DocumentHelpers.GetProjectPosition(this.uidoc.Document));
                ViewOrientation3D viewOrientation = new ViewOrientation3D(frame.GetOrigin(), frame.GetUpDirection(), frame.GetForwardDirection());
                Logger.GetInstance().Log(string.Format("Eye position after {0} {1} {2}", frame.GetOrigin(), frame.GetForwardDirection(), frame.GetUpDirection()), null, false, true);
                // The projection is switched only if Revit allows it for this view. Otherwise the
                // view keeps its projection, and only the branch below follows the request.
                bool flag3 = view3D.CanToggleBetweenPerspectiveAndIsometric();
                if (flag3)
                {
                    bool flag4 = this.is3D && !view3D.IsPerspective;
                    if (flag4)
                    {
                        view3D.ToggleToPerspective();
                    }
                    else
                    {
                        bool flag5 = !this.is3D && view3D.IsPerspective;
                        if (flag5)
                        {
                            view3D.ToggleToIsometric();
                        }
                    }
                }
                // Perspective requests set the camera, hide the crop region when that parameter
                // has a value, and zoom to fit. Orthographic requests instead fix the scale at 100
                // and zoom to a rectangle sized from ViewSize.
                bool flag6 = this.is3D;
                if (flag6)
                {
                    view3D.SetOrientation(viewOrientation);
                    if (view3D.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION_VISIBLE)?.HasValue == true)
                    {
                        view3D.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION_VISIBLE).Set(0);
                    }
                    UIView uiview = this.uidoc.GetOpenUIViews().FirstOrDefault((UIView uiv) => uiv.ViewId == view3D.Id);
                    if (uiview != null)
                    {
                        uiview.ZoomToFit();
                    }
                }
                else
                {
                    // This cast assumes that every camera which is not a PerspectiveProjection is
                    // an OrthographicProjection.
                    double viewSize = (this.data.ViewData as OrthographicProjection).ViewSize;
                    view3D.Scale = 100;
                    view3D.SetOrientation(viewOrientation);
                    XYZ rightDirection = view3D.RightDirection;
                    // The corners lie ViewSize along up and right from the eye origin. With
                    // ViewSize 10, one corner is 10 up and 10 left and the other is 10 down and 10
                    // right, so the zoom area is 20 by 20. The right direction comes from the
                    // oriented view.
                    XYZ xyz = frame.GetOrigin() + frame.GetUpDirection() * viewSize - rightDirection * viewSize;
                    XYZ xyz2 = frame.GetOrigin() - frame.GetUpDirection() * viewSize + rightDirection * viewSize;
                    UIView uiview2 = this.uidoc.GetOpenUIViews().FirstOrDefault((UIView uiv) => uiv.ViewId == view3D.Id);
                    bool flag7 = uiview2 == null;
                    if (!flag7)
                    {
                        uiview2.ZoomAndCenterRectangle(xyz2, xyz);
                    }
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Log("SetOrientation: " + ex.Message, ex, false, false);
                transaction.RollBack();
            }
        }
    }
    /// <summary>
    /// Only acts when DirectUpdate has ids and the view is 3D. The collector keeps only elements
    /// visible in that view that can be hidden there, and they are hidden temporarily in a separate
    /// transaction. An empty result opens no transaction.
    /// </summary>
    public void UpdateView(View v, RevitCommentRequest<ElementId> data)
    {
        bool flag = data.DirectUpdate == null || data.DirectUpdate.Count <= 0;
        if (!flag)
        {
            bool flag2 = v is View3D;
            if (flag2)
            {
                ElementFilter filter = new ElementIdSetFilter(data.DirectUpdate);
                List<ElementId> list = (from id in new FilteredElementCollector(this.doc, v.Id).WherePasses(filter).Where((Element e) => e != null && e.CanBeHidden(v))
                                        select id.Id).ToList<ElementId>();
                bool flag3 = list.Count <= 0;
                if (!flag3)
                {
                    using (Transaction transaction = new Transaction(this.doc, "Hide elements temporary"))
                    {
                        transaction.Start();
                        v.HideElementsTemporary(list);
                        transaction.Commit();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Builds a section box only from exactly six clipping planes. Any other count, or a null view
    /// or list, leaves the view as it is. Errors are logged, not thrown.
    /// </summary>
    private void SetSectionboxMarkup(View3D view, List<BoxCommentLocationModelClippingPlane> clippingPlanes)
    {
        try
        {
            bool flag = view == null || clippingPlanes == null;
            if (!flag)
            {
                bool flag2 = clippingPlanes.Count != 6;
                if (!flag2)
                {
                    BoundingBoxXYZ boundingBoxXYZ = new BoundingBoxXYZ();
                    ProjectPosition projectPosition = DocumentHelpers.GetProjectPosition(this.doc);
                    // This loop changes the request's plane objects in place, moving each location
                    // from local to project coordinates and turning each direction by the project
                    // angle.
                    foreach (BoxCommentLocationModelClippingPlane boxCommentLocationModelClippingPlane in clippingPlanes)
                    {
                        boxCommentLocationModelClippingPlane.Location = OrientationMath.FromLocal(boxCommentLocationModelClippingPlane.Location, projectPosition);
                        boxCommentLocationModelClippingPlane.Direction = OrientationMath.RotateVectorByAngle(boxCommentLocationModelClippingPlane.Direction, projectPosition.Angle);
                    }
                    List<Vector3D> list;
                    bool flag3 = ListHelpers.TransformPointsByPlane(clippingPlanes, out list);
                    if (flag3)
                    {
                        // Continues only when exactly four planes have a near-horizontal normal,
                        // with |Z| at most 0.01. Those are the box's side walls, and the other two
                        // planes are top and bottom.
                        bool flag4 = clippingPlanes.Count((BoxCommentLocationModelClippingPlane pec) => Math.Abs(pec.Direction.Z) <= 0.01f) == 4;
                        if (flag4)
                        {
                            // The first side wall normal (x, y) sets the box rotation. Each matrix
                            // entry is divided by x²+y². For the normal (0,1,0) the divisor is 1,
                            // which gives M11 0, M12 -1, M21 1 and M22 0.
                            Vector3D normalVector = clippingPlanes.First((BoxCommentLocationModelClippingPlane pec) => Math.Abs(pec.Direction.Z) <= 0.01f).Direction;
                            Matrix2D matrix2d = Matrix2D.Identity();
                            double x = normalVector.X;
                            double y = normalVector.Y;
                            double num = x * x + y * y;
                            matrix2d.M11 = x / num;
                            matrix2d.M12 = -y / num;
                            matrix2d.M21 = y / num;
                            matrix2d.M22 = x / num;
                            for (int i = 0; i < list.Count; i++)
                            {
                                list[i] = matrix2d.ApplyTransform(list[i]);
                            }
                            // Min and max are taken per axis over the transformed points, so the
                            // box is axis-aligned in the rotated frame.
                            XYZ min = new XYZ(list.Min((Vector3D e) => e.X), list.Min((Vector3D e) => e.Y), list.Min((Vector3D e) => e.Z));
                            XYZ max = new XYZ(list.Max((Vector3D e) => e.X), list.Max((Vector3D e) => e.Y), list.Max((Vector3D e) => e.Z));
                            boundingBoxXYZ.Min = min;
                            boundingBoxXYZ.Max = max;
                            // The box transform puts BasisX along the wall normal and BasisY at
                            // right angles to it. For (0,1,0) that is X (0,1,0) and Y (-1,0,0),
                            // which turns the box back to the walls' direction in the model.
                            Autodesk.Revit.DB.Transform transform = Autodesk.Revit.DB.Transform.Identity;
                            transform.BasisX = new XYZ(x, y, 0.0);
                            transform.BasisY = new XYZ(-y, x, 0.0);
                            boundingBoxXYZ.Transform = boundingBoxXYZ.Transform.Multiply(transform);
                            using (Transaction transaction = new Transaction(this.doc, "Set section box"))
                            {
                                transaction.Start();
                                view.SetSectionBox(boundingBoxXYZ);
                                transaction.Commit();
                            }
                        }
                        else
                        {
                            Logger.GetInstance().Log("Unsupported markup", null, false, false);
                        }
                    }
                    else
                    {
                        Logger.GetInstance().Log("Couldn't get clipping planes position right for markup support:", null, false, false);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.GetInstance().Log("Couldn't get Sectionbox markup: ", ex, true, false);
        }
    }
}
