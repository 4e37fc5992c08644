using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PluginCore.RPC;

internal static class ViewExporter
{
    /// <summary>
    /// Looks up the one open UI view whose id equals the active graphical view and returns its
    /// window width divided by its height. Single throws if no open view matches or if more than
    /// one does. Example: Left 0, Right 1600, Top 0, Bottom 900 gives 1600 / 900 ≈ 1.78.
    /// </summary>
    private static double GetActiveViewAspectRatio(UIDocument uiDocument)
    {
        // returns width / height
        var matcher = new ActiveViewMatcher();
        matcher.UiDocument = uiDocument;
        var rectangle = matcher.UiDocument.GetOpenUIViews().Single(matcher.IsActiveGraphicalView).GetWindowRectangle();
        return (double)(rectangle.Right - rectangle.Left) / (rectangle.Bottom - rectangle.Top);
    }

    /// <summary>
    /// Fills the builder's Camera from the active graphical view, which must be a View3D or an
    /// ArgumentException is thrown. The camera location is the midpoint of the view's zoom corners,
    /// and its direction and up come from the view orientation. All three are moved into site space
    /// with the project position. Perspective views get a NumericPropertyDefinition camera and all
    /// other views an OrthographicCamera.
    /// </summary>
    public static void SetCameraState(this SnapshotTypes.BoxCommentLocationBuilder builder, UIDocument uiDocument)
    {
        var filter = new ActiveViewFilter();
        var activeView = uiDocument.ActiveGraphicalView as View3D;
        filter.View = activeView;
        if (filter.View == null)
        {
            throw new ArgumentException(StringResolver.Decode(344092254));
        }

        var document = filter.View.Document;
        // The zoom corners of the matching open UI view are two opposite corners of the visible
        // area in model coordinates. Their midpoint, computed below, becomes the camera location.
        var zoomCorners = uiDocument.GetOpenUIViews().FirstOrDefault(filter.MatchesTargetView).GetZoomCorners();
        var firstCorner = zoomCorners[0];
        var secondCorner = zoomCorners[1];
        var projectPosition = RevitDocumentHelpers.GetProjectPosition(document);
        var position = projectPosition;
        // The three log calls only record intermediate values; none of them feeds back into the
        // camera.
        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344092278), position.NorthSouth, position.EastWest, position.Elevation, position.Angle), null, false, true);
        var viewOrientation3D = filter.View.GetOrientation();
        var forward = viewOrientation3D.ForwardDirection;
        var upDirection = viewOrientation3D.UpDirection;
        // Forward × up gives an axis in the view plane at right angles to up. It is used only to
        // measure the orthographic width.
        var right = forward.CrossProduct(upDirection);
        var centerX = (firstCorner.X + secondCorner.X) / 2.0;
        var centerY = (firstCorner.Y + secondCorner.Y) / 2.0;
        var centerZ = (firstCorner.Z + secondCorner.Z) / 2.0;
        var center = new XYZ(centerX, centerY, centerZ);
        var direction = forward;
        var up = upDirection;
        var aspectRatio = GetActiveViewAspectRatio(uiDocument);
        // A fixed 45.0 is passed to the perspective camera; nothing here reads it from the view.
        var fieldOfView = 45.0;
        var halfExtent = 0.0;
        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344092377), position, center, direction, up), null, false, true);
        // For orthographic views the corner diagonal is projected onto up and onto right to get
        // half the height and half the width, and the smaller one is kept. Example: projections of
        // 20 and 30 give halfHeight 10 and halfWidth 15, so halfExtent is 10. Perspective views
        // leave halfExtent at 0, and it is not used for them.
        if (!filter.View.IsPerspective)
        {
            var diagonal = firstCorner - secondCorner;
            var halfHeight = 0.5 * Math.Abs(diagonal.DotProduct(upDirection));
            var halfWidth = 0.5 * Math.Abs(diagonal.DotProduct(right));
            halfExtent = Math.Min(halfHeight, halfWidth);
        }

        var frame = ViewExporter.CreateViewFrame(center, direction, up, position);
        if (filter.View.IsPerspective)
        {
            builder.Camera = new NumericPropertyDefinition(frame.ThirdVertex(), frame.FirstVertex(), frame.SecondVertex(), aspectRatio, fieldOfView);
        }
        else
        {
            builder.Camera = new OrthographicCamera(frame, aspectRatio, halfExtent);
        }

        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344091945), position, frame.FirstVertex(), frame.SecondVertex(), frame.ThirdVertex()), null, false, true);
    }

    /// <summary>
    /// Maps a model point and two directions into site space. The location goes through ToSitePoint
    /// (offset, rotation and scaling), while direction and up go only through ToRotatedVector,
    /// because directions take no translation or scaling.
    /// </summary>
    public static CameraFrame CreateViewFrame(XYZ location, XYZ direction, XYZ up, ProjectPosition projectPosition)
    {
        var siteLocation = ViewExporter.ToSitePoint(location, projectPosition);
        var siteDirection = ViewExporter.ToRotatedVector(direction, projectPosition.Angle);
        var siteUp = ViewExporter.ToRotatedVector(up, projectPosition.Angle);
        siteDirection.Normalize();
        siteUp.Normalize();
        return new CameraFrame(siteLocation, siteDirection, siteUp);
    }

    /// <summary>
    /// Location, direction and up swap Y and Z, with Y negated, before the inverse transforms.
    /// </summary>
    public static ViewExporter.PointTriple ToPointTriple(Vector3D location, Vector3D direction, Vector3D up, ProjectPosition projectPosition)
    {
        location = new Vector3D(location.X, location.Z, -location.Y);
        direction = new Vector3D(direction.X, direction.Z, -direction.Y);
        up = new Vector3D(up.X, up.Z, -up.Y);
        // ApplySiteTransform and UnrotateVector undo ToSitePoint and ToRotatedVector step by step
        // in reverse order. That is why the result returns to model coordinates.
        location = ViewExporter.ApplySiteTransform(location, projectPosition);
        direction = ViewExporter.UnrotateVector(direction, projectPosition.Angle);
        up = ViewExporter.UnrotateVector(up, projectPosition.Angle);
        return new ViewExporter.PointTriple(location.ToXYZ(), direction.ToXYZ(), up.ToXYZ());
    }

    public static Vector3D ToRotatedVector(XYZ xyz, double angle)
    {
        // The value is π/2, a quarter turn about the Y axis.
        var quarterTurn = 1.5707963267948966;
        var vector = ConversionExtensions.ToVector3D(xyz);
        // YZX turns Revit (x, y, z) into (y, z, x), so Revit's vertical Z becomes the Y axis.
        // RotateAboutY then turns the vector within the Revit plan by the project angle.
        var swizzled = vector.YZX;
        var rotated = AngleMath.RotateAboutY(angle).Transform(swizzled);
        return AngleMath.RotateAboutY(quarterTurn).Transform(rotated);
    }

    public static Vector3D UnrotateVector(Vector3D vector, double angle)
    {
        // Each step of ToRotatedVector is reversed in order: the −π/2 turn, then the −angle turn,
        // then ZXY. ZXY undoes the YZX swizzle: applied to (y, z, x) it gives back (x, y, z).
        var unturned = AngleMath.RotateAboutY(-1.5707963267948966).Transform(vector);
        return AngleMath.RotateAboutY(-angle).Transform(unturned).ZXY;
    }

    public static Vector3D ApplySiteTransform(Vector3D vector, ProjectPosition projectPosition)
    {
        // Each step negates and reverses a step of ToSitePoint. The scale 3.280839895013123 is 1 /
        // 0.3048, the −π/2 turn undoes the quarter turn, subtracting the offset undoes the
        // addition, and the −angle turn and ZXY undo the first rotation and the swizzle.
        var sign = -1;
        var eastWest = sign * projectPosition.EastWest;
        var northSouth = sign * projectPosition.NorthSouth;
        var elevation = sign * projectPosition.Elevation;
        var angle = sign * projectPosition.Angle;
        var quarterTurn = sign * 3.141592653589793 * 0.5;
        var offset = new Vector3D(northSouth, elevation, eastWest);
        var inFeet = vector * 3.280839895013123;
        var shifted = AngleMath.RotateAboutY(quarterTurn).Transform(inFeet);
        shifted += offset;
        return AngleMath.RotateAboutY(angle).Transform(shifted).ZXY;
    }

    /// <summary>
    /// The offset is built as (northSouth, elevation, eastWest) so it lines up with the swizzled
    /// axes, where X holds Revit Y, Y holds Revit Z and Z holds Revit X. The point is shifted after
    /// the angle rotation but before the quarter turn and the scaling by 0.3048. Example with angle
    /// 0: point (0, 0, 5) and elevation 10 swizzle to (0, 5, 0), become (0, 15, 0), keep Y through
    /// the rotations, and scale to (0, 4.572, 0).
    /// </summary>
    public static Vector3D ToSitePoint(XYZ xyz, ProjectPosition projectPosition)
    {
        var vector = xyz.ToVector3D();
        var eastWest = projectPosition.EastWest;
        var northSouth = projectPosition.NorthSouth;
        var elevation = projectPosition.Elevation;
        var angle = projectPosition.Angle;
        var quarterTurn = 1.5707963267948966;
        var offset = new Vector3D(northSouth, elevation, eastWest);
        var swizzled = vector.YZX;
        var result = AngleMath.RotateAboutY(angle).Transform(swizzled);
        result += offset;
        result = AngleMath.RotateAboutY(quarterTurn).Transform(result);
        result *= 0.3048;
        return result;
    }

    /// <summary>
    /// Exports the current view as a 1280-pixel PNG to a uniquely named path, then reads the bytes
    /// back and deletes the file. The bytes go into Snapshot as a Location3D image. Their Base64
    /// text, prefixed by a decoded string, goes into SnapshotCachePath.
    /// </summary>
    public static void SetLocationImage(this SnapshotTypes.BoxCommentLocationBuilder builder, UIDocument uiDocument)
    {
        var path = default(string);
        var imageExportOptions = default(ImageExportOptions);
        var document = uiDocument.Document;
        var imagePath = AppPaths.CreateUniqueName(StringResolver.Decode(344092090));
        path = imagePath;
        imageExportOptions = new ImageExportOptions
        {
            PixelSize = 1280,
            FilePath = path,
            ZoomType = ZoomFitType.FitToPage,
            FitDirection = FitDirectionType.Horizontal,
            HLRandWFViewsFileType = ImageFileType.PNG,
            ShadowViewsFileType = ImageFileType.PNG,
            ImageResolution = ImageResolution.DPI_600,
            ExportRange = ExportRange.CurrentView
        };
        document.ExportImage(imageExportOptions);
        var bytes = File.ReadAllBytes(path);
        var text = Convert.ToBase64String(bytes);
        File.Delete(path);
        var postLocationImage = new PostLocationImage
        {
            Data = bytes,
            FileName = StringResolver.Decode(344092064),
            Type = LocationImageTypeEnum.Location3D
        };
        var snapshotData = StringResolver.Decode(344092076) + text;
        builder.Snapshot = postLocationImage;
        builder.SnapshotCachePath = snapshotData;
    }

    /// <summary>
    /// Returns without touching ClippingPlanes when the active view is not a View3D or has no
    /// active section box. Otherwise it replaces the list with six planes, one per box face. This
    /// method reads ActiveView, not ActiveGraphicalView.
    /// </summary>
    public static void SetClippingPlanes(this SnapshotTypes.BoxCommentLocationBuilder builder, UIDocument uiDocument)
    {
        var view = default(View3D);
        var activeView = uiDocument.ActiveView as View3D;

        view = activeView;
        if (view == null)
        {
            return;
        }

        if (!view.IsSectionBoxActive)
        {
            return;
        }

        var sectionBox = view.GetSectionBox();
        var projectPosition = RevitDocumentHelpers.GetProjectPosition(uiDocument.Document);
        // The box is described in its own local frame. Each face point sets only its own axis
        // coordinate, leaves the other two at zero, and carries an outward unit normal. Abs keeps
        // the faces correct even when Min exceeds Max. Example: Min.X −5 and Max.X 15 give center
        // 5, halfX 10, and faces at x = −5 and x = 15.
        var center = (sectionBox.Min + sectionBox.Max) / 2.0;
        var halfX = Math.Abs(sectionBox.Min.X - sectionBox.Max.X) / 2.0;
        var halfY = Math.Abs(sectionBox.Min.Y - sectionBox.Max.Y) / 2.0;
        var halfZ = Math.Abs(sectionBox.Min.Z - sectionBox.Max.Z) / 2.0;
        var minXPoint = new XYZ(center.X - halfX, 0.0, 0.0);
        var minXNormal = new XYZ(-1.0, 0.0, 0.0);
        var maxXPoint = new XYZ(center.X + halfX, 0.0, 0.0);
        var maxXNormal = new XYZ(1.0, 0.0, 0.0);
        var minYPoint = new XYZ(0.0, center.Y - halfY, 0.0);
        var minYNormal = new XYZ(0.0, -1.0, 0.0);
        var maxYPoint = new XYZ(0.0, center.Y + halfY, 0.0);
        var maxYNormal = new XYZ(0.0, 1.0, 0.0);
        var minZPoint = new XYZ(0.0, 0.0, center.Z - halfZ);
        var minZNormal = new XYZ(0.0, 0.0, -1.0);
        var maxZPoint = new XYZ(0.0, 0.0, center.Z + halfZ);
        var maxZNormal = new XYZ(0.0, 0.0, 1.0);
        builder.ClippingPlanes = new List<BoxCommentLocationModelClippingPlane>();
        builder.ClippingPlanes.Add(ViewExporter.CreateClippingPlane(sectionBox.Transform, minXPoint, minXNormal, projectPosition));
        builder.ClippingPlanes.Add(ViewExporter.CreateClippingPlane(sectionBox.Transform, maxXPoint, maxXNormal, projectPosition));
        builder.ClippingPlanes.Add(ViewExporter.CreateClippingPlane(sectionBox.Transform, minYPoint, minYNormal, projectPosition));
        builder.ClippingPlanes.Add(ViewExporter.CreateClippingPlane(sectionBox.Transform, maxYPoint, maxYNormal, projectPosition));
        builder.ClippingPlanes.Add(ViewExporter.CreateClippingPlane(sectionBox.Transform, minZPoint, minZNormal, projectPosition));
        builder.ClippingPlanes.Add(ViewExporter.CreateClippingPlane(sectionBox.Transform, maxZPoint, maxZNormal, projectPosition));
    }

    private static BoxCommentLocationModelClippingPlane CreateClippingPlane(Transform transform, XYZ point, XYZ normal, ProjectPosition projectPosition)
    {
        // OfPoint applies the box transform's translation and rotation, while OfVector applies
        // only the rotation. The normal therefore stays a direction before it is rotated into site
        // space and normalized.
        var location = ViewExporter.ToSitePoint(transform.OfPoint(point), projectPosition);
        var direction = ViewExporter.ToRotatedVector(transform.OfVector(normal), projectPosition.Angle);
        direction = direction.Normalize();
        return new BoxCommentLocationModelClippingPlane
        {
            Location = location,
            Direction = direction
        };
    }

    /// <summary>
    /// Matches an open UI view against the stored View by element id. A null View gives a null
    /// target id.
    /// </summary>
    private sealed class ActiveViewFilter
    {
        public View3D View;

        internal bool MatchesTargetView(UIView uiView)
        {
            var viewId = uiView.ViewId;
            ElementId targetId = View != null ? View.Id : null;
            return viewId == targetId;
        }
    }

    /// <summary>
    /// Holds three XYZ values, which ToPointTriple fills with location, direction and up in that
    /// order. Because the setters are private, only the constructor assigns them.
    /// </summary>
    public struct PointTriple
    {
        private XYZ firstPoint;

        private XYZ secondPoint;

        private XYZ thirdPoint;

        public PointTriple(XYZ first, XYZ second, XYZ third) : this()
        {
            SetFirstPoint(first);
            SetSecondPoint(second);
            SetThirdPoint(third);
        }

        public XYZ GetFirstPoint()
        {
            return this.firstPoint;
        }

        private void SetFirstPoint(XYZ xyz)
        {
            firstPoint = xyz;
        }

        public XYZ GetSecondPoint()
        {
            return this.secondPoint;
        }

        private void SetSecondPoint(XYZ xyz)
        {
            secondPoint = xyz;
        }

        public XYZ GetThirdPoint()
        {
            return this.thirdPoint;
        }

        private void SetThirdPoint(XYZ xyz)
        {
            thirdPoint = xyz;
        }
    }

    private sealed class ActiveViewMatcher
    {
        public UIDocument UiDocument;

        /// <summary>
        /// The active graphical view is read again on every call. The UiDocument field must be set
        /// before the matcher is used as a predicate.
        /// </summary>
        internal bool IsActiveGraphicalView(UIView uiView)
        {
            var viewId = uiView.ViewId;

            return viewId == UiDocument.ActiveGraphicalView.Id;
        }
    }
}
