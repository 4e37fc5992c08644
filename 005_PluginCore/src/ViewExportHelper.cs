/*
 * Turns the active Revit 3D view into camera, image and section-box data on the
 * CommentModelBuilder passed in as locationScreenshot. UpdateViewPosition reads the view's zoom
 * corners and orientation. BuildPositionFrame then maps points through ConvertXyzToSurvey and
 * directions through ConvertXyzToLocal into project survey coordinates. ExportImageAsBase64
 * renders the current view to a temporary PNG, and CaptureSectionBoxPlanes converts an active
 * section box with the same steps. ToLocalFrame, ApplyProjectOffset and RotateBackToProject run
 * those steps backwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.RPC;

static class ViewExportHelper
{
    /// <summary>
    /// Returns the width over the height of the window that shows the active graphical view, so a
    /// 1600 by 900 rectangle gives about 1.78. Single throws unless exactly one open UI view
    /// matches. Both sides are doubles, so a zero height gives infinity or NaN instead of an
    /// exception.
    /// </summary>
    private static double GetAspectRatio(UIDocument document)
    {
        UIView uiView = document.GetOpenUIViews().Single(x => x.ViewId == document.ActiveGraphicalView.Id);
        var rectangle = uiView.GetWindowRectangle();
        return (double)(rectangle.Right - rectangle.Left) / (double)(rectangle.Bottom - rectangle.Top);
    }

    /// <summary>
    /// Sets bzp to a camera built from the active view; that view must be a View3D that is open in
    /// the UI.
    /// </summary>
    public static void UpdateViewPosition(this ee.CommentModelBuilder locationScreenshot, UIDocument document)
    {
        Autodesk.Revit.DB.View3D view = document.ActiveGraphicalView as View3D;
        if (view == null)
            throw new ArgumentException("Active view is not 3D");

        var document_ = view.Document;


        // GetZoomCorners gives the bottom-left and top-right corners in model coordinates, which
        // the indexing below relies on.
        var corners =
            document.GetOpenUIViews().FirstOrDefault(x => x.ViewId == view?.Id)
                ?.GetZoomCorners();

        var zoomCornerBottomLeft = corners[0];
        var zoomCornerTopRight = corners[1];

        var projectLocation = Encryptor.hie(document_);

        AppLogger.GetInstance().Log(
            string.Format("North/South: {0}; East/West: {1}; Elevation: {2}; Angle: {3}", projectLocation.NorthSouth, projectLocation.EastWest, projectLocation.Elevation, projectLocation.Angle),
            null, false, true);

        var viewOrientation = view.GetOrientation();

        var viewDirection = viewOrientation.ForwardDirection;
        var viewUpDirection = viewOrientation.UpDirection;
        // Only absolute dot products with this vector are used, so its sign does not change the
        // result.
        var sideDirection = -viewDirection.CrossProduct(viewUpDirection);

        // Midpoint of the two corners, used as the camera location; (0,0,0) and (10,4,2) give
        // (5,2,1).
        var centerPoint = new Autodesk.Revit.DB.XYZ(
            (zoomCornerBottomLeft.X + zoomCornerTopRight.X) / 2,
            (zoomCornerBottomLeft.Y + zoomCornerTopRight.Y) / 2,
            (zoomCornerBottomLeft.Z + zoomCornerTopRight.Z) / 2);

        var aspectRatio = GetAspectRatio(document);
        // 45.0 goes only to the perspective camera; zoomDistance stays 0 for perspective views.
        var aspectRatioConstant = 45.0;
        var zoomDistance = 0.0;

        AppLogger.GetInstance().Log(
            string.Format(StringTable.cxg(-417515161), projectLocation, centerPoint, viewDirection, viewUpDirection),
            null, false, true);

        if (!view.IsPerspective)
        {
            // Half the corner diagonal's projection on the side and up axes gives the half-width
            // and half-height, and the smaller is kept. Projections of 20 and 10 give 10 and 5, so
            // zoomDistance is 5.
            var vector = zoomCornerBottomLeft - zoomCornerTopRight;
            var horizontalDistance = 0.5 * Math.Abs(vector.DotProduct(sideDirection));
            var verticalDistance = 0.5 * Math.Abs(vector.DotProduct(viewUpDirection));
            zoomDistance = Math.Min(horizontalDistance, verticalDistance);
        }

        Matrix3 cameraMatrices = BuildPositionFrame(centerPoint, viewDirection, viewUpDirection, projectLocation);

        // Both camera types receive the frame's rows in Z, X, Y order.
        if (view.IsPerspective)
        {
            locationScreenshot.bzp = new PerspectiveCamera(cameraMatrices.GetRowZ(), cameraMatrices.GetRowX(), cameraMatrices.GetRowY(), aspectRatio, aspectRatioConstant);
        }
        else
        {
            locationScreenshot.bzp = new PositiveScaleStyle(cameraMatrices.GetRowZ(), cameraMatrices.GetRowX(), cameraMatrices.GetRowY(), aspectRatio, zoomDistance);
        }

        AppLogger.GetInstance().Log(
            string.Format(StringTable.cxg(-417514857), projectLocation, cameraMatrices.GetRowX(), cameraMatrices.GetRowY(), cameraMatrices.GetRowZ()),
            null, false, true);
    }

    /// <summary>
    /// Only the point gets the offset and scale of the survey conversion; the two directions are
    /// rotated only, and dss is called on each.
    /// </summary>
    public static Matrix3 BuildPositionFrame(Autodesk.Revit.DB.XYZ point, Autodesk.Revit.DB.XYZ direction, Autodesk.Revit.DB.XYZ upDirection, ProjectPosition projectPosition)
    {
        Point3D location = ConvertXyzToSurvey(point, projectPosition);
        Point3D forward = ConvertXyzToLocal(direction, projectPosition.Angle);
        Point3D up = ConvertXyzToLocal(upDirection, projectPosition.Angle);
        forward.dss();
        up.dss();
        return new Matrix3(location, forward, up);
    }

    public static ViewAxes ToLocalFrame(Point3D location, Point3D direction, Point3D upDirection, ProjectPosition projectPosition)
    {
        // Maps (x, y, z) to (x, z, -y), so (1, 2, 3) becomes (1, 3, -2). After that, only the
        // location is offset and scaled.
        location = new Point3D(location.X, location.Z, -location.Y);
        direction = new Point3D(direction.X, direction.Z, -direction.Y);
        upDirection = new Point3D(upDirection.X, upDirection.Z, -upDirection.Y);
        location = ApplyProjectOffset(location, projectPosition);
        direction = RotateBackToProject(direction, projectPosition.Angle);
        upDirection = RotateBackToProject(upDirection, projectPosition.Angle);
        return new ViewAxes(AngleConverter.flo(location), AngleConverter.flo(direction), AngleConverter.flo(upDirection));
    }

    /// <summary>
    /// Applies the two rotations of ConvertXyzToSurvey in the same order, first the project angle
    /// and then a quarter turn, but without offset or scale.
    /// </summary>
    public static Point3D ConvertXyzToLocal(Autodesk.Revit.DB.XYZ vector, double angle)
    {
        double quarterTurn = Math.PI / 2;
        Point3D point = AngleConverter.fln(vector);
        Point3D swapped = point.oxw;
        Point3D rotated = PointMath.cfc(angle).cfh(swapped);
        return PointMath.cfc(quarterTurn).cfh(rotated);
    }

    /// <summary>
    /// Undoes ConvertXyzToLocal's rotations in reverse order, then applies oxy.
    /// </summary>
    public static Point3D RotateBackToProject(Point3D point, double angle)
    {
        Point3D rotated = PointMath.cfc(-Math.PI / 2).cfh(point);
        return PointMath.cfc(-angle).cfh(rotated).oxy;
    }

    /// <summary>
    /// Reverses ConvertXyzToSurvey step by step. It scales by 3.280839895013123 (the reciprocal of
    /// 0.3048), rotates a negative quarter turn, adds the negated offset, and finally rotates by
    /// the negated project angle.
    /// </summary>
    public static Point3D ApplyProjectOffset(Point3D point, ProjectPosition projectPosition)
    {
        int sign = -1;
        double eastWest = -1 * projectPosition.EastWest;
        double northSouth = sign * projectPosition.NorthSouth;
        double elevation = sign * projectPosition.Elevation;
        double angle = sign * projectPosition.Angle;
        double quarterTurn = sign * Math.PI * 0.5;
        Point3D offset = new Point3D(northSouth, elevation, eastWest);
        Point3D scaled = point * 3.280839895013123;
        Point3D rotated = PointMath.cfc(quarterTurn).cfh(scaled);
        rotated += offset;
        return PointMath.cfc(angle).cfh(rotated).oxy;
    }

    public static Point3D ConvertXyzToSurvey(Autodesk.Revit.DB.XYZ point, ProjectPosition projectPosition)
    {
        Point3D converted = AngleConverter.fln(point);
        double eastWest = projectPosition.EastWest;
        double northSouth = projectPosition.NorthSouth;
        double elevation = projectPosition.Elevation;
        double angle = projectPosition.Angle;
        double quarterTurn = Math.PI / 2;
        Point3D offset = new Point3D(northSouth, elevation, eastWest);
        Point3D swapped = converted.oxw;
        Point3D result = PointMath.cfc(angle).cfh(swapped);
        result += offset;
        result = PointMath.cfc(quarterTurn).cfh(result);
        // Scaling comes last, after the offset is added, so the ProjectPosition values are
        // combined in Revit's internal feet before 0.3048 converts the result to metres.
        result *= 0.3048;
        return result;
    }

    /// <summary>
    /// Exports the current view as a 1280-pixel PNG to a unique temporary path. It then sets bzn to
    /// a record holding the raw bytes and bzo to a prefixed Base64 copy.
    /// </summary>
    public static void ExportImageAsBase64(this ee.CommentModelBuilder locationScreenshot, UIDocument document)
    {
        var NoImage = "No image";
        var document_ = document.Document;
        var exportPath = TempStorage.CreateUniquePath(StringTable.cxg(-417515004));
        ImageExportOptions exportProperties = new ImageExportOptions
        {
            PixelSize = 1280,
            FilePath = exportPath,
            ZoomType = ZoomFitType.FitToPage,
            FitDirection = FitDirectionType.Horizontal,
            HLRandWFViewsFileType = ImageFileType.PNG,
            ShadowViewsFileType = ImageFileType.PNG,
            ImageResolution = ImageResolution.DPI_600,
            ExportRange = ExportRange.CurrentView,
        };
            document_.ExportImage(exportProperties);

        // The file is read in full and deleted before the builder changes, so only in-memory
        // copies remain.
        byte[] imageData = File.ReadAllBytes(exportPath);

        string imageDataBase64 = Convert.ToBase64String(imageData);
        File.Delete(exportPath);

        PostLocationImage locationImage = new PostLocationImage()
        {
            Data = imageData,
            FileName = NoImage,
            Type = LocationImageTypeEnum.Location3D
        };
        string imageCode = StringTable.cxg(-417514990) + imageDataBase64;

        locationScreenshot.bzn = locationImage;
        locationScreenshot.bzo = imageCode;
    }

    /// <summary>
    /// Replaces bzq with six planes in x-min, x-max, y-min, y-max, z-min, z-max order. When the
    /// view is not 3D or has no active section box, it returns quietly and leaves bzq untouched.
    /// </summary>
    public static void CaptureSectionBoxPlanes(this ee.CommentModelBuilder locationScreenshot, UIDocument document)
    {
        View3D view = document.ActiveView as View3D;
        if (view is null)
            return;

        if (!view.IsSectionBoxActive)
            return;

        var sectionBoundingBoxXyz = view.GetSectionBox();
        var projectPosition = Encryptor.hie(document.Document);

        // Half extents in the box's own coordinates; each plane point lies on one axis with
        // outward normal. Min (0,0,0) and Max (10,6,4) give center (5,3,2) and xDist 5, so
        // xMinPoint is (0,0,0) and xMaxPoint is (10,0,0).
        var center = (sectionBoundingBoxXyz.Min + sectionBoundingBoxXyz.Max) / 2;
        var xDist = Math.Abs(sectionBoundingBoxXyz.Min.X - sectionBoundingBoxXyz.Max.X) / 2;
        var yDist = Math.Abs(sectionBoundingBoxXyz.Min.Y - sectionBoundingBoxXyz.Max.Y) / 2;
        var zDist = Math.Abs(sectionBoundingBoxXyz.Min.Z - sectionBoundingBoxXyz.Max.Z) / 2;

        var xMinPoint = new Autodesk.Revit.DB.XYZ(center.X - xDist, 0, 0);
        var xMinDirection = new Autodesk.Revit.DB.XYZ(-1, 0, 0);

        var xMaxPoint = new Autodesk.Revit.DB.XYZ(center.X + xDist, 0, 0);
        var xMaxDirection = new Autodesk.Revit.DB.XYZ(1, 0, 0);

        var yMinPoint = new Autodesk.Revit.DB.XYZ(0, center.Y - yDist, 0);
        var yMinDirection = new Autodesk.Revit.DB.XYZ(0, -1, 0);

        var yMaxPoint = new Autodesk.Revit.DB.XYZ(0, center.Y + yDist, 0);
        var yMaxDirection = new Autodesk.Revit.DB.XYZ(0, 1, 0);

        var zMinPoint = new Autodesk.Revit.DB.XYZ(0, 0, center.Z - zDist);
        var zMinDirection = new Autodesk.Revit.DB.XYZ(0, 0, -1);

        var zMaxPoint = new Autodesk.Revit.DB.XYZ(0, 0, center.Z + zDist);
        var zMaxDirection = new Autodesk.Revit.DB.XYZ(0, 0, 1);

        locationScreenshot.bzq = new List<BoxCommentLocationModelClippingPlane>();

        locationScreenshot.bzq.Add(CreateClippingPlane(sectionBoundingBoxXyz.Transform, xMinPoint, xMinDirection, projectPosition));
        locationScreenshot.bzq.Add(CreateClippingPlane(sectionBoundingBoxXyz.Transform, xMaxPoint, xMaxDirection, projectPosition));
        locationScreenshot.bzq.Add(CreateClippingPlane(sectionBoundingBoxXyz.Transform, yMinPoint, yMinDirection, projectPosition));
        locationScreenshot.bzq.Add(CreateClippingPlane(sectionBoundingBoxXyz.Transform, yMaxPoint, yMaxDirection, projectPosition));
        locationScreenshot.bzq.Add(CreateClippingPlane(sectionBoundingBoxXyz.Transform, zMinPoint, zMinDirection, projectPosition));
        locationScreenshot.bzq.Add(CreateClippingPlane(sectionBoundingBoxXyz.Transform, zMaxPoint, zMaxDirection, projectPosition));
    }

    /// <summary>
    /// OfPoint applies the box transform including its translation, while OfVector only rotates the
    /// direction; the direction is then replaced by the result of dss.
    /// </summary>
    private static BoxCommentLocationModelClippingPlane CreateClippingPlane(Autodesk.Revit.DB.Transform pointTransform,
        Autodesk.Revit.DB.XYZ point,
        Autodesk.Revit.DB.XYZ direction,
        ProjectPosition projectPosition)
    {
        var clippingPlaneLocation = ConvertXyzToSurvey(pointTransform.OfPoint(point), projectPosition);
        var clippingPlaneDirection = ConvertXyzToLocal(pointTransform.OfVector(direction), projectPosition.Angle);
        clippingPlaneDirection = clippingPlaneDirection.dss();

        var clippingPlane = new BoxCommentLocationModelClippingPlane()
        {
            Location = clippingPlaneLocation,
            Direction = clippingPlaneDirection
        };

        return clippingPlane;
    }

    /// <summary>
    /// Three XYZ values set once in the constructor through private setters. Every field is nulled
    /// first because a struct constructor must assign all fields before calling instance methods.
    /// </summary>
    public struct ViewAxes
    {
        private Autodesk.Revit.DB.XYZ first;
        private Autodesk.Revit.DB.XYZ second;
        private Autodesk.Revit.DB.XYZ third;

        public ViewAxes(Autodesk.Revit.DB.XYZ first, Autodesk.Revit.DB.XYZ second, Autodesk.Revit.DB.XYZ third)
        {
            this.first = null;
            this.second = null;
            this.third = null;
            SetFirst(first);
            SetSecond(second);
            SetThird(third);
        }

        public Autodesk.Revit.DB.XYZ GetFirst()
        {
            return first;
        }

        private void SetFirst(Autodesk.Revit.DB.XYZ value)
        {
            first = value;
        }

        public Autodesk.Revit.DB.XYZ GetSecond()
        {
            return second;
        }

        private void SetSecond(Autodesk.Revit.DB.XYZ value)
        {
            second = value;
        }

        public Autodesk.Revit.DB.XYZ GetThird()
        {
            return third;
        }

        private void SetThird(Autodesk.Revit.DB.XYZ value)
        {
            third = value;
        }
    }
}
