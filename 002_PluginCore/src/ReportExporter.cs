/*
 * Exports a list of sheet elements through PageWriter, either as one fitted page (ExportToFile) or
 * as a given region (ExportRegion). Settings arrive through the setters or ApplySettings and are
 * only read at export time. ExportToFile measures the drawing and lets AdjustPaperSize choose or
 * enlarge the sheet. ComputePageBounds then places the page rectangle, and RenderElements builds
 * the drawing-to-page transform with ComputeTransform, clips if asked, and draws the elements that
 * pass the per-page visibility test. drawingBounds, pageSize, pageDivisor and clipArea are
 * overwritten during an export and carry into later calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class ReportExporter
{
    /// <summary>
    /// Largest page side allowed. ExportRegion, AdjustPaperSize and ApplySettings divide larger
    /// sizes by pageDivisor to stay under it. Example: a side of 30000 gives pageDivisor =
    /// ceil(30000 / 14400) = 3 and a side of 10000.
    /// </summary>
    private const float maxLen = 14400f;

    private List<SheetElement> elements;
    private List<DrawingLoader.PageLink> pageLinks;
    private double padding = 0.15;
    private Vector3D origin;
    private bool hasOrigin;
    private Bounds2D drawingBounds = new Bounds2D(new Double2(0d, 0d), new Double2(0d, 0d));
    private PageSize pageSize;
    /// <summary>
    /// Divides page sizes and the computed scale so oversized drawings fit under maxLen. No method
    /// here sets it back to 1, so a raised value carries into later exports on this instance.
    /// </summary>
    private int pageDivisor = 1;
    private bool hasCustomPageSize;
    private Frame paperKind;
    private Fill orientation;
    /// <summary>
    /// Page origin in points, already divided by pageDivisor. It is subtracted as the translation
    /// when the fit mode is Custom and the page was not enlarged.
    /// </summary>
    private Float2 pageOffset = Float2.Zero();
    /// <summary>
    /// Set by AdjustPaperSize when an Extended view grows the custom page. Custom fit then centres
    /// the drawing like Center instead of using pageOffset.
    /// </summary>
    private bool pageEnlarged;
    /// <summary>
    /// Records an explicit paper choice so AdjustPaperSize keeps it instead of deriving the sheet
    /// from the drawing; SetCustomPageSize sets it too.
    /// </summary>
    private bool paperKindSet;
    private bool orientationSet;
    /// <summary>
    /// True while clipArea still holds values from SetRenderAreaMetric. The next ComputeTransform
    /// call that sees it rewrites clipArea and clears it.
    /// </summary>
    private bool clipAreaInMillimetres;
    /// <summary>
    /// Outside Paper view, chooses whether the target size is the drawing size times 1000 passed
    /// through MmToPoints, or the raw drawing size.
    /// </summary>
    private bool useMetricPageSize = true;
    /// <summary>
    /// Scale denominator. 50 represents 1:50
    /// </summary>
    private double scaleDenominator = 50.0;
    private Bounds2D clipArea;
    /// <summary>
    /// Set only by ExportRegion. When present, its minimum becomes the anchor of the Fit-mode
    /// translation in ComputeTransform.
    /// </summary>
    private Bounds2D renderRegion;
    /// <summary>
    /// Written by ComputeTransform in RenderElements, or taken from the settings when they supply a
    /// ready transform; it is handed to DrawEntity.
    /// </summary>
    private double renderScale = 1.0;
    private AffineTransform transform;
    /// <summary>
    /// When true, RenderElements uses transform and renderScale as supplied by ApplySettings
    /// instead of computing them.
    /// </summary>
    private bool hasTransform;
    private ScanEngineBase scanEngine;
    private Dictionary<string, FileAttachment> attachments = new Dictionary<string, FileAttachment>();
    private FitType fitMode;
    private Mode scaleMode;
    private Double2 centerPoint;
    /// <summary>
    /// Called with a page link's destination and enabled flag; RenderElements caches the result per
    /// page index.
    /// </summary>
    private Func<string, bool, bool> visibilityTest;
    private double rotationAngle;
    private DetailLevel viewMode;
    private bool includeHeader;
    private bool clipToArea;
    private bool showLabels;
    private bool isEnabled;
    private double scaleFactor = 1.0;

    public string DocumentTitle;
    public Dictionary<string, string> Metadata = new Dictionary<string, string>();
    internal Dictionary<string, byte[]> Resources = new Dictionary<string, byte[]>();

    public ReportExporter()
    {
        // The paper kind and orientation are assigned directly rather than through their setters.
        // paperKindSet and orientationSet therefore stay false and the view stays Auto, so
        // AdjustPaperSize may still choose both from the drawing.
        this.paperKind = Frame.A4;
        this.orientation = Fill.Landscape;
        SetFitMode(FitType.Center);
        SetScaleMode(Mode.Fit);

        SetRotationAngle(0);
        SetViewMode(DetailLevel.Auto);
        SetIncludeHeader(true);
        SetClipToArea(false);
        SetShowLabels(false);
        // The default test returns its flag argument unchanged.
        SetVisibilityTest((string a, bool b) => b);
        // Default clip rectangle, used only once clipping is switched on.
        this.clipArea = new Bounds2D(Double2.Zero(), new Double2(100d, 100d));
    }

    /// <summary>
    /// Imports a custom paper size.
    /// </summary>
    /// <param name="a">The custom paper size as a <see cref="PageSize"/> object.</param>
    internal void SetCustomPageSize(PageSize a)
    {
        // Marking paperKindSet makes AdjustPaperSize skip the automatic sheet choice. The custom
        // size itself is only changed when an Extended view enlarges it.
        this.pageSize = a;
        this.hasCustomPageSize = true;
        this.paperKindSet = true;
    }

    /// <summary>
    /// Retrieves the current standard paper size.
    /// </summary>
    /// <returns>The standard paper size as an <see cref="Frame"/> object.</returns>
    public Frame GetPaperKind()
    {
        return this.paperKind;
    }

    /// <summary>
    /// Sets the standard paper size.
    /// </summary>
    /// <param name="a">The standard paper size as an <see cref="Frame"/> object.</param>
    public void SetPaperKind(Frame a)
    {
        this.paperKind = a;
        this.paperKindSet = true;
        // Choosing a paper kind switches to Paper view, where ComputeTransform fits the drawing to
        // the page size rather than to the drawing's own converted size.
        SetViewMode(DetailLevel.Paper);
    }

    /// <summary>
    /// Retrieves the orientation of the paper.
    /// </summary>
    /// <returns>The orientation of the paper as an <see cref="Fill"/> object.</returns>
    public Fill GetOrientation()
    {
        return this.orientation;
    }

    /// <summary>
    /// Sets the orientation of the paper.
    /// </summary>
    /// <param name="a">The orientation of the paper as an <see cref="Fill"/> object.</param>
    public void SetOrientation(Fill a)
    {
        this.orientation = a;
        this.orientationSet = true;
        // An explicit orientation also switches to Paper view and stops AdjustPaperSize from
        // picking the orientation.
        SetViewMode(DetailLevel.Paper);
    }

    /// <summary>
    /// Retrieves the paper size mode.
    /// </summary>
    /// <returns>The paper size mode as a <see cref="FitType"/> object.</returns>
    public FitType GetFitMode()
    {
        return this.fitMode;
    }

    /// <summary>
    /// Sets the paper size mode.
    /// </summary>
    /// <param name="a">The paper size mode as a <see cref="FitType"/> object.</param>
    public void SetFitMode(FitType a)
    {
        this.fitMode = a;
    }

    /// <summary>
    /// Retrieves the scale mode.
    /// </summary>
    /// <returns>The scale mode as an <see cref="Mode"/> object.</returns>
    public Mode GetScaleMode()
    {
        return this.scaleMode;
    }

    /// <summary>
    /// Sets the scale mode.
    /// </summary>
    /// <param name="a">The scale mode as an <see cref="Mode"/> object.</param>
    public void SetScaleMode(Mode a)
    {
        this.scaleMode = a;
    }

    /// <summary>
    /// Retrieves the anchor of the page.
    /// </summary>
    /// <returns>The anchor of the page as an <see cref="Double2"/> object.</returns>
    public Double2 GetCenterPoint()
    {
        return this.centerPoint;
    }

    /// <summary>
    /// Sets the anchor of the page.
    /// </summary>
    /// <param name="a">The anchor of the page as an <see cref="Double2"/> object.</param>
    public void SetCenterPoint(Double2 a)
    {
        this.centerPoint = a;
    }

    /// <summary>
    /// Retrieves a delegate that represents the export filter.
    /// </summary>
    /// <returns>The export filter.</returns>
    public Func<string, bool, bool> GetVisibilityTest()
    {
        return this.visibilityTest;
    }

    /// <summary>
    /// Sets the export filter.
    /// </summary>
    /// <param name="a">The export filter.</param>
    public void SetVisibilityTest(Func<string, bool, bool> a)
    {
        this.visibilityTest = a;
    }

    /// <summary>
    /// Retrieves the user-defined flexible margin percentage.
    /// </summary>
    /// <returns>The flexible margin percentage as a <see cref="double"/> value.</returns>
    public double GetPadding()
    {
        return this.padding;
    }

    /// <summary>
    /// Sets the user-defined flexible margin percentage.
    /// </summary>
    /// <param name="a">The flexible margin percentage as a <see cref="double"/> value.</param>
    public void SetPadding(double a)
    {
        this.padding = a;
    }

    public double GetRotationAngle()
    {
        return this.rotationAngle;
    }

    public void SetRotationAngle(double a)
    {
        this.rotationAngle = a;
    }

    public DetailLevel GetViewMode()
    {
        return this.viewMode;
    }

    public void SetViewMode(DetailLevel a)
    {
        this.viewMode = a;
    }

    public bool GetIncludeHeader()
    {
        return this.includeHeader;
    }

    public void SetIncludeHeader(bool a)
    {
        this.includeHeader = a;
    }

    public bool GetClipToArea()
    {
        return this.clipToArea;
    }

    public void SetClipToArea(bool a)
    {
        this.clipToArea = a;
    }

    public bool GetShowLabels()
    {
        return this.showLabels;
    }

    public void SetShowLabels(bool a)
    {
        this.showLabels = a;
    }

    private bool GetIsEnabled()
    {
        return this.isEnabled;
    }

    /// <summary>
    /// Decides whether ExportToFile collects Resources; only ApplySettings sets it.
    /// </summary>
    private void SetIsEnabled(bool a)
    {
        this.isEnabled = a;
    }

    public double GetScaleFactor()
    {
        return this.scaleFactor;
    }

    public void SetScaleFactor(double a)
    {
        this.scaleFactor = a;
    }

    private RenderOptions CreateRenderOptions()
    {
        // Options are built anew for each PageWriter from the current fields, so settings must be
        // applied before an export call. hasOrigin is passed as the enabled flag for the origin.
        RenderOptions a = new RenderOptions();
        a.SetOrigin(this.origin);
        a.SetIsEnabled(this.hasOrigin);
        a.SetIsVisible(GetIncludeHeader());
        a.SetThreshold(this.padding);
        a.SetLimit(1.16);
        a.SetOffset(GetScaleFactor());
        a.SetValues(this.Metadata);

        return a;
    }

    public void LoadElements(string a)
    {
        // The previous lists are emptied in place before being replaced, which also empties them
        // for any other code holding the same instances.
        if (this.elements != null)
            this.elements.Clear();
        if (this.pageLinks != null)
            this.pageLinks.Clear();
        this.elements = BoundaryClipper.LoadEntities(a, out this.pageLinks, false);
        // Reversed in place. RenderElements keeps the first link it meets for each page index, so
        // after this reversal the last loaded link for an index decides visibility.
        this.pageLinks.Reverse();
    }

    public void SetElements(List<SheetElement> a, List<DrawingLoader.PageLink> b)
    {
        if (this.elements != null)
            this.elements.Clear();
        if (this.pageLinks != null)
            this.pageLinks.Clear();
        this.elements = a;
        this.pageLinks = b;
        // The caller's list b is reversed in place, not copied.
        this.pageLinks.Reverse();
    }

    /// <summary>
    /// Exports the loaded elements to a file at the given path.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    public void ExportToFile(string a, bool b)
    {
        // Returns without writing anything when no elements are loaded or the target directory
        // does not exist.
        if (this.elements == null || this.elements.Count < 1)
            return;

        if (!Directory.Exists(Path.GetDirectoryName(a)))
            return;

        this.drawingBounds = DrawingLoader.ComputeBounds(this.elements, false, false);

        // Must run before the page size is taken from the paper kind, because it may change
        // paperKind, orientation, pageSize and pageDivisor.
        AdjustPaperSize();

        if (!this.hasCustomPageSize)
        {
            // The standard size is rotated for landscape; a custom size is used exactly as stored.
            this.pageSize = GetPageSize(GetPaperKind());
            if (GetOrientation() == Fill.Landscape)
                this.pageSize = this.pageSize.Rotated();
        }

        var pagebounds = ComputePageBounds(this.drawingBounds, this.pageSize);
        Bounds2D bounds = pagebounds.Item1;
        int pageCount = pagebounds.Item2;
        double scale = pagebounds.Item3;

        PageWriter writer = new PageWriter(a, CreateRenderOptions(), DocumentTitle);
        writer.AddElements(this.elements);
        // The shape describes the page. Its translation and start point sit at the page
        // rectangle's minimum, and its extent is the clip area only when clipping is on. Its sort
        // order is the second value returned by ComputePageBounds.
        MovableShape shape = new MovableShape();
        shape.SetExtent(GetClipToArea() ? this.clipArea : null);
        shape.SetTrail(AffineTransform.CreateTranslation(bounds.Min.X, bounds.Min.Y));
        shape.SetStartPoint(new Double2(bounds.Min.X, bounds.Min.Y));
        shape.SetEndPoint(new Double2(bounds.Max.X, bounds.Max.Y));
        shape.SetSortOrder(pageCount);
        writer.BeginPage(shape, scale);

        try
        {
            // On an AggregateException the partly written file is deleted, ignoring any delete
            // error, and a plain Exception is thrown instead. Other exception types pass through
            // unchanged.
            RenderElements(writer);
        }
        catch (AggregateException)
        {

            try
            {
                System.IO.File.Delete(a);
            }
            catch { }
            throw new Exception();
        }

        writer.SaveArchive(b);

        // With embedding on, the fonts of the texts and the attachments written are collected as
        // Resources, which the caller puts into the archive (ModelExporter's drawing step collects
        // them itself through the same cache).
        if (GetIsEnabled())
        {
            TempFileCache cache = new TempFileCache();
            cache.PrepareExport(this.elements);
            this.Resources = cache.CachedFiles;
        }
    }


    /// <summary>
    /// Moves a page start coordinate back by half the space left over on one axis (X when g is
    /// true, otherwise Y), which centres content of size b on the page. Example: page width 842,
    /// content width 600, so d = 121 and a start of 50 becomes -71.
    /// </summary>
    private double AlignOffset(double a, Bounds2D b, PageSize e, bool g)
    {
        if (g)
        {
            double c = b.Size().X;
            double d = (e.Width - c) * .5;
            return a - d;
        }
        else
        {
            double c = b.Size().Y;
            double d = (e.Height - c) * .5;
            return a - d;
        }

    }

    /// <summary>
    /// Places the page rectangle in scaled drawing space. It returns that rectangle, the page
    /// copy's rotation, and MmToPoints(1000) divided by the fit scale.
    /// </summary>
    private (Bounds2D Bounds, int PageCount, double Scale) ComputePageBounds(Bounds2D a, PageSize b)
    {

        double c = 0;

        Bounds2D d = a.Copy();

        // For this one call the fit mode is switched to ScaleOnly and the millimetre flag is
        // cleared. ComputeTransform then returns a pure scale and leaves clipArea untouched; both
        // values are restored right after.
        bool e = this.clipAreaInMillimetres;
        FitType f = this.fitMode;
        SetFitMode(FitType.ScaleOnly);
        clipAreaInMillimetres = false;
        double g;
        AffineTransform h = ComputeTransform(d, b, out g);
        this.clipAreaInMillimetres = e;
        SetFitMode(f);
        c = h.GetScaleX();
        double m = h.GetScaleY();
        d = new Bounds2D(new Double2(d.Min.X * c, d.Min.Y * m), new Double2(d.Max.X * c, d.Max.Y * m));
        // ComputeTransform already divided the scale by pageDivisor, so multiplying the scaled
        // minimum by it undoes that division for the page origin.
        double i = d.Min.X * pageDivisor;
        double j = d.Min.Y * pageDivisor;
        PageSize k = new PageSize(b);
        // Each pass rotates the page copy and swaps Left with Top and Right with Bottom, so the
        // margins follow the turned sides. The loop ends once the rotation reads 0.
        while (k.GetRotation() != 0)
        {
            k = k.Rotated();
            float n = k.Left;
            k.Left = k.Top;
            k.Top = n;
            n = k.Right;
            k.Right = k.Bottom;
            k.Bottom = n;
        }
        // Center, Custom, and Fit combined with Scale centre both axes. With Fit scaling, only X
        // is centred when the width ratio is smaller, otherwise only Y; Fill uses the opposite
        // comparison.
        if (this.fitMode == FitType.Center || this.fitMode == FitType.Custom || (this.fitMode == FitType.Fit && GetScaleMode() == Mode.Scale))
        {
            i = AlignOffset(i, d, b, true);
            j = AlignOffset(j, d, b, false);
        }
        else if (this.fitMode == FitType.Fit)
        {
            double l, o;
            if (GetViewMode() == DetailLevel.Paper)
            {
                l = b.Width;
                o = b.Height;
            }
            else if (useMetricPageSize)
            {
                // The target size matches the choice ComputeTransform makes for the same view and
                // unit settings.
                l = MathUtil.MmToPoints(d.Size().X * 1000d);
                o = MathUtil.MmToPoints(d.Size().Y * 1000d);
            }
            else
            {
                l = d.Size().X;
                o = d.Size().Y;
            }
            var p = l / d.Size().X;
            var q = o / d.Size().Y;
            if (GetScaleMode() == Mode.Fit)
            {
                if (p < q)
                {
                    i = AlignOffset(i, d, b, true);
                }
                else
                {
                    j = AlignOffset(j, d, b, false);
                }
            }
            else if (GetScaleMode() == Mode.Fill)
            {
                if (p > q)
                {
                    i = AlignOffset(i, d, b, true);
                }
                else
                {
                    j = AlignOffset(j, d, b, false);
                }
            }

        }
        Double2 r = new Double2(i, j);
        // Page corners come from the copy's Left/Top and Right/Bottom values, shifted by the
        // aligned start (i, j).
        Bounds2D s = new Bounds2D(new Double2(k.Left, k.Top) + r, new Double2(k.Right, k.Bottom) + r);
        return (s, k.GetRotation(), MathUtil.MmToPoints(1000f) / g);
    }

    /// <summary>
    /// Exports the given region of the loaded elements.
    /// </summary>
    public void ExportRegion(string a, Bounds2D b, int c, string d, bool e)
    {
        if (this.elements == null || this.elements.Count < 1)
            return;

        // Nothing is written for a missing region or one whose area is under 0.01.
        if (b == null || b.Size().X * b.Size().Y < 1e-2)
            return;

        double width = b.Size().X;
        double length = b.Size().Y;

        // Example: a 20000 × 5000 region gives pageDivisor = ceil(20000 / 14400) = 2, and the page
        // coordinates are halved. Smaller regions keep the current pageDivisor.
        if (width > maxLen || length > maxLen)
        {
            var max = Math.Max(width, length);
            this.pageDivisor = (int)Math.Ceiling(max / maxLen);
        }
        // The page uses the region's own corners divided by pageDivisor, with c as its rotation.
        this.pageSize = new PageSize((float)b.Min.X / pageDivisor, (float)b.Min.Y / pageDivisor, (float)b.Max.X / pageDivisor, (float)b.Max.Y / pageDivisor, c);
        this.renderRegion = b;
        this.drawingBounds = DrawingLoader.ComputeBounds(this.elements, false, false);

        PageWriter writer = new PageWriter(d, CreateRenderOptions(), DocumentTitle);
        var xform = new AffineTransform();
        // c is in degrees. At 90 the rotated content is shifted along X by Max.Y + Min.Y, at 180
        // by the maximum corner; other angles get no shift.
        xform.Multiply(AffineTransform.CreateRotation(c * Math.PI / 180.0));

        if (c == 90)
        {
            xform.Multiply(AffineTransform.CreateTranslation(b.Max.Y + b.Min.Y, 0));
        }
        else if (c == 180)
        {
            xform.Multiply(AffineTransform.CreateTranslation(b.Max.X, b.Max.Y));
        }
        writer.BeginGroup(0, xform);
        writer.AddElements(this.elements);
        RenderElements(writer);
        // a names the saved archive, while d is the path given to PageWriter.
        writer.SaveNamedArchive(a, false);
    }

    private void RenderElements(PageWriter a)
    {
        if (this.elements == null || this.elements.Count < 1)
            return;
        // The transform is rebuilt on every call unless the settings supplied one. A rotation
        // about the drawing centre is combined with the page fit. drawingBounds is replaced by the
        // rotated box so the fit uses the rotated extent.
        if (this.hasTransform == false)
        {
            this.transform = new AffineTransform();
            AffineTransform b = new AffineTransform();
            if (GetRotationAngle() != 0)
                this.drawingBounds = RotateBounds(out b);

            // When this branch runs, this call also converts a millimetre clip area before
            // clipArea is read below.
            AffineTransform xform = ComputeTransform(this.drawingBounds, this.pageSize, out this.renderScale);
            b.PreMultiply(xform);
            this.transform.Multiply(b);
        }
        List<SheetElement> toRender = this.elements;
        if (GetClipToArea())
        {
            Bounds2D c = this.clipArea;
            // The clip rectangle is turned by the opposite angle about its own centre. It is then
            // replaced by the axis-aligned box around its four corners, which can be larger than
            // the original.
            if (GetRotationAngle() != 0)
            {
                AffineTransform d = new AffineTransform();
                d.Translate(c.Center().X, c.Center().Y);
                d.Rotate(MathUtil.DegreesToRadians(-GetRotationAngle()));
                d.Translate(-c.Center().X, -c.Center().Y);
                Double2[] e = new Double2[4] { new Double2(c.Min.X, c.Min.Y), new Double2(c.Min.X, c.Max.Y), new Double2(c.Max.X, c.Min.Y), new Double2(c.Max.X, c.Max.Y) };
                d.Transform(e);
                var rotated = new Bounds2D();
                foreach (var corner in e)
                {
                    rotated.ExpandToInclude(corner);
                }

                c = rotated;

            }

            // The page-space clip area is mapped back into drawing space with the inverse page
            // transform, so clipping happens before the transform. Clipping yields the list that is
            // rendered; the stored element list is kept.
            AffineTransform inverse = ComputeTransform(this.drawingBounds, this.pageSize, out double scale).Invert();
            c = GeometryHelpers.TransformSegment(c, inverse);
            toRender = BoundaryClipper.ClipEntities(this.elements, c);
        }

        // The visibility test runs once per distinct page index; later links with the same index
        // are ignored.
        Dictionary<int, bool> dictionary = new Dictionary<int, bool>();

        foreach (var link in this.pageLinks)
        {
            if (!dictionary.ContainsKey(link.PageIndex))
                dictionary.Add(link.PageIndex, GetVisibilityTest().Invoke(link.Destination, link.IsEnabled));
        }

        // An element is drawn only when its Depth matches a cached page index whose test result is
        // false. Elements whose Depth has no entry are not drawn.
        foreach (var element in toRender)
        {
            if (dictionary.ContainsKey(element.Depth) && !dictionary[element.Depth])
                a.DrawEntity(element, this.transform, this.renderScale, this.pageLinks, null);
        }
    }
    /// <summary>
    /// Builds in a the rotation about the centre of drawingBounds. It returns the axis-aligned box
    /// around the rotated corners, or drawingBounds itself when the angle is 0. Example: a 10 × 2
    /// box turned 90 degrees gives a 2 × 10 box with the same centre.
    /// </summary>
    private Bounds2D RotateBounds(out AffineTransform a)
    {

        a = new AffineTransform();
        a.Translate(this.drawingBounds.Center().X, this.drawingBounds.Center().Y);
        a.Rotate(MathUtil.DegreesToRadians(GetRotationAngle()));
        a.Translate(-this.drawingBounds.Center().X, -this.drawingBounds.Center().Y);

        if (this.drawingBounds != null && GetRotationAngle() != 0)
        {
            Double2[] b = new Double2[4] { new Double2(this.drawingBounds.Min.X, this.drawingBounds.Min.Y), new Double2(this.drawingBounds.Min.X, this.drawingBounds.Max.Y), new Double2(this.drawingBounds.Max.X, this.drawingBounds.Min.Y), new Double2(this.drawingBounds.Max.X, this.drawingBounds.Max.Y) };
            a.Transform(b);
            var bounds = new Bounds2D();
            foreach (var corner in b)
            {
                bounds.ExpandToInclude(corner);
            }
            return bounds;
        }
        return this.drawingBounds;
    }

    private static PageSize GetPageSize(Frame a)
    {
        // Frame values outside A0 to A10 fall back to A4.
        switch (a)
        {
            case Frame.A0:
                return PageSize.PaperA0;
            case Frame.A1:
                return PageSize.PaperA1;
            case Frame.A2:
                return PageSize.PaperA2;
            case Frame.A3:
                return PageSize.PaperA3;
            case Frame.A4:
                return PageSize.PaperA4;
            case Frame.A5:
                return PageSize.PaperA5;
            case Frame.A6:
                return PageSize.PaperA6;
            case Frame.A7:
                return PageSize.PaperA7;
            case Frame.A8:
                return PageSize.PaperA8;
            case Frame.A9:
                return PageSize.PaperA9;
            case Frame.A10:
                return PageSize.PaperA10;
            default:
                return PageSize.PaperA4;
        }
    }

    /// <summary>
    /// Returns the drawing-to-page transform, with its uniform scale in e. Fit takes the smaller of
    /// the width and height ratios, Fill the larger, and Scale uses MmToPoints(1000) /
    /// scaleDenominator; with no matching mode, e stays 0.1. Every scale is divided by pageDivisor.
    /// Example: Paper view, page 842 × 595, drawing 10 × 5, so f = 84.2, g = 119 and Fit gives
    /// 84.2.
    /// </summary>
    private AffineTransform ComputeTransform(Bounds2D a, PageSize b, out double e)
    {
        Double2 anchor = Double2.Zero();
        double c = a == null ? 1 : a.Size().X;
        double d = a == null ? 1 : a.Size().Y;
        double width, height;
        if (GetViewMode() == DetailLevel.Paper)
        {
            width = b.Width;
            height = b.Height;
        }
        else if (useMetricPageSize)
        {
            width = MathUtil.MmToPoints((float)a.Size().X * 1000);
            height = MathUtil.MmToPoints((float)a.Size().Y * 1000);
        }
        else
        {
            width = a.Size().X;
            height = a.Size().Y;
        }

        double f = width / c, g = height / d;
        e = .1;
        AffineTransform h = GeometryHelpers.NewIdentityTransform();

        if (GetScaleMode() == Mode.Fit)
            e = Math.Min(f, g);
        else if (GetScaleMode() == Mode.Fill)
            e = Math.Max(f, g);
        else if (GetScaleMode() == Mode.Scale)
            e = 1 / this.scaleDenominator * MathUtil.MmToPoints(1000);
        e = e / pageDivisor;

        // Origin moves the drawing minimum to the anchor, and ScaleOnly adds no translation.
        // Center, and Custom on an enlarged page, put the drawing midpoint at the page centre:
        // page width 842, x from 0 to 10, e = 84.2 gives (842 - 10 × 84.2) / 2 = 0. Custom
        // otherwise subtracts pageOffset.
        if (this.fitMode == FitType.Origin)
            h.Multiply(new AffineTransform(e, 0, 0, e, anchor.X - a.Min.X * e, anchor.Y - a.Min.Y * e));
        else if (this.fitMode == FitType.ScaleOnly)
        {
            h.Multiply(new AffineTransform(e, 0, 0, e, 0, 0));
        }
        else if (this.fitMode == FitType.Center || this.fitMode == FitType.Custom && this.pageEnlarged == true)
            h.Multiply(new AffineTransform(e, 0, 0, e, anchor.X + (b.Width - (a.Max.X + a.Min.X) * e) / 2, anchor.Y + (b.Height - (a.Max.Y + a.Min.Y) * e) / 2));
        else if (this.fitMode == FitType.Custom && this.pageEnlarged == false)
        {
            h.Multiply(new AffineTransform(e, 0, 0, e, anchor.X - this.pageOffset.X, anchor.Y - this.pageOffset.Y));
        }
        else if (this.fitMode == FitType.Fit)
        {
            // The anchor moves to the render region's minimum when ExportRegion set one. The axis
            // whose ratio set the scale is pinned to the drawing minimum and the other axis is
            // centred. Scale mode puts the centre point at the page centre.
            if (this.renderRegion != null)
            {
                anchor = this.renderRegion.Min;
            }
            if (GetScaleMode() == Mode.Fit)
            {
                if (f < g)
                {
                    h.Multiply(new AffineTransform(e, 0, 0, e, anchor.X - a.Min.X * e, anchor.Y + (b.Height - (a.Max.Y + a.Min.Y) * e) / 2));
                }
                else
                {
                    h.Multiply(new AffineTransform(e, 0, 0, e, anchor.X + (b.Width - (a.Max.X + a.Min.X) * e) / 2, anchor.Y - a.Min.Y * e));
                }
            }
            else if (GetScaleMode() == Mode.Fill)
            {
                if (f > g)
                {
                    h.Multiply(new AffineTransform(e, 0, 0, e, anchor.X - a.Min.X * e, anchor.Y + (b.Height - (a.Max.Y + a.Min.Y) * e) / 2));
                }
                else
                {
                    h.Multiply(new AffineTransform(e, 0, 0, e, anchor.X + (b.Width - (a.Max.X + a.Min.X) * e) / 2, anchor.Y - a.Min.Y * e));
                }
            }
            else if (GetScaleMode() == Mode.Scale)
            {
                h.Multiply(new AffineTransform(e, 0, 0, e, anchor.X + b.Width / 2 - GetCenterPoint().X * e, anchor.Y + b.Height / 2 - GetCenterPoint().Y * e));

            }
        }
        // Side effect: this rewrites clipArea in place once and clears the millimetre flag, so
        // later calls do not convert it again.
        if (clipAreaInMillimetres)
        {
            clipAreaInMillimetres = false;
            // Each value goes through PointsToMm, is divided by 1000 and is multiplied by the
            // scale e just computed.
            this.clipArea.Min.X = MathUtil.PointsToMm((float)(this.clipArea.Min.X)) / 1000 * e;
            this.clipArea.Min.Y = MathUtil.PointsToMm((float)(this.clipArea.Min.Y)) / 1000 * e;
            this.clipArea.Max.X = MathUtil.PointsToMm((float)(this.clipArea.Max.X)) / 1000 * e;
            this.clipArea.Max.Y = MathUtil.PointsToMm((float)(this.clipArea.Max.Y)) / 1000 * e;
        }
        return h;
    }

    private void AdjustPaperSize()
    {

        // In Extended view, a custom page grows to at least the drawing size. It is divided by
        // pageDivisor when a side would exceed maxLen, and pageEnlarged is marked.
        if (hasCustomPageSize)
        {

            float width = MathUtil.MmToPoints((float)this.drawingBounds.Size().X * 1000);
            float height = MathUtil.MmToPoints((float)this.drawingBounds.Size().Y * 1000);

            if (GetViewMode() == DetailLevel.Extended)
            {
                if (pageSize.Width < width || pageSize.Height < height)
                {
                    var lengthX = Math.Max(pageSize.Width, width);
                    var lengthY = Math.Max(pageSize.Height, height);
                    if (lengthX > maxLen || lengthY > maxLen)
                    {
                        var max = Math.Max(lengthX, lengthY);
                        this.pageDivisor = (int)Math.Ceiling((float)max / maxLen);
                        lengthX = lengthX / this.pageDivisor;
                        lengthY = lengthY / this.pageDivisor;
                    }
                    this.pageSize = new PageSize(lengthX, lengthY);
                    this.pageEnlarged = true;
                }
            }
        }
        // An explicit paper kind, or a drawing with an area under 0.01, keeps the current sheet
        // and orientation.
        if (paperKindSet)
            return;

        if (this.drawingBounds.Size().X * this.drawingBounds.Size().Y < 1e-2)
            return;

        double a = this.drawingBounds.Size().X;
        double b = this.drawingBounds.Size().Y;

        // A taller drawing, or an explicit portrait choice, compares its width against the first
        // threshold of each pair; otherwise the sides are swapped so the height goes first.
        if (a < b || (orientationSet && this.orientation == Fill.Portrait))
        {
            if (!orientationSet)
                this.orientation = Fill.Portrait;
            a *= 1000;
            b *= 1000;
        }
        else
        {
            if (!orientationSet)
                this.orientation = Fill.Landscape;
            double c = a;
            a = b * 1000;
            b = c * 1000;
        }

        // The first pair that both sides fall under picks the sheet. Example: a 0.15 × 0.2 drawing
        // gives a = 150, b = 200; it fails every pair up to A5, because 150 < 149 is false, and
        // takes A4.
        if (a < 27 && b < 38)
        {
            this.paperKind = Frame.A10;
            return;
        }
        else if (a < 38 && b < 53)
        {
            this.paperKind = Frame.A9;
            return;
        }
        else if (a < 53 && b < 75)
        {
            this.paperKind = Frame.A8;
            return;
        }
        else if (a < 75 && b < 106)
        {
            this.paperKind = Frame.A7;
            return;
        }
        else if (a < 106 && b < 149)
        {
            this.paperKind = Frame.A6;
            return;
        }
        else if (a < 149 && b < 211)
        {
            this.paperKind = Frame.A5;
            return;
        }
        else if (a < 211 && b < 298)
        {
            this.paperKind = Frame.A4;
            return;
        }
        else if (a < 298 && b < 421)
        {
            this.paperKind = Frame.A3;
            return;
        }
        else if (a < 421 && b < 595)
        {
            this.paperKind = Frame.A2;
            return;
        }
        else if (a < 595 && b < 842)
        {
            this.paperKind = Frame.A1;
            return;
        }
        else if (a < 842 && b < 1190)
        {
            this.paperKind = Frame.A0;
            return;
        }
        // A drawing beyond every pair gets A4 and Paper view.
        this.paperKind = Frame.A4;
        SetViewMode(DetailLevel.Paper);
    }

    /// <summary>
    /// Applies the given settings to the corresponding fields of the current object.
    /// </summary>
    /// <param name="a">The settings to apply.</param>
    public void ApplySettings(DiagramShape a)
    {

        // A custom line size is converted to points and divided by pageDivisor if a side exceeds
        // maxLen. Its minimum becomes pageOffset under the same division. Without a line, the
        // frame's standard paper kind is used.
        if (a.lineChanged == true)
        {
            if (a.GetLine() != null)
            {
                var width = MathUtil.MmToPoints((float)a.GetLine().Size().X * 1000);
                var height = MathUtil.MmToPoints((float)a.GetLine().Size().Y * 1000);
                if (width > maxLen || height > maxLen)
                {

                    var max = Math.Max(width, height);
                    this.pageDivisor = (int)Math.Ceiling(max / maxLen);
                    width = width / this.pageDivisor;
                    height = height / this.pageDivisor;
                }
                SetCustomPageSize(new PageSize(width, height));

                pageOffset = new Float2(MathUtil.MmToPoints((float)a.GetLine().Min.X * 1000 / pageDivisor), MathUtil.MmToPoints((float)a.GetLine().Min.Y * 1000 / pageDivisor));
            }
            else
                SetPaperKind(a.GetFrame());
        }

        if (a.fillChanged == true)
            SetOrientation(a.GetFill());
        if (a.strokeChanged == true)
            SetFitMode(a.GetStroke());

        // These settings are applied on every call, whatever the change flags say.
        SetScaleMode(a.GetMode());
        useMetricPageSize = a.IsEditable();
        scaleDenominator = a.GetOpacity();
        SetCenterPoint(a.GetAnchor());
        SetVisibilityTest(a.GetPredicate());
        SetIsEnabled(a.IsEnabled());

        SetPadding(a.GetScaleY());
        SetRotationAngle(a.GetRotation());
        // Runs after SetPaperKind and SetOrientation, so the flag from the settings replaces the
        // Paper view those setters chose.
        SetViewMode(a.GetFlag());
        SetIncludeHeader(a.IsVisible());
        SetClipToArea(a.IsLocked());
        SetShowLabels(a.IsSelectable());
        if (a.transformChanged == true)
            SetOrigin(a.GetOrigin());

        // Checked after SetOrigin, so a hidden flag wins and the origin ends at zero.
        if (a.IsHidden() == true)
            ResetOrigin();

        if (a.geometryChanged == true)
        {
            // A supplied transform is kept as is, and RenderElements stops computing its own.
            this.hasTransform = true;
            this.transform = a.GetTransform();
            this.renderScale = a.GetScaleX();
        }

        if (a.originChanged == true)
        {
            // offsetY is passed as the height and offsetX as the width.
            if (a.IsSnapping())
                SetRenderAreaMetric(a.origin, a.offsetY, a.offsetX);
            else
                SetRenderArea(a.origin, a.offsetY, a.offsetX);
        }
        SetScaleFactor(a.GetZoom());
        // The settings' dictionary replaces Metadata by reference.
        Metadata = a.GetTags();
        DocumentTitle = a.GetTitle();
    }

    /// <summary>
    /// Resets the origin to zero.
    /// </summary>
    public void ResetOrigin()
    {
        // The origin still counts as set, so CreateRenderOptions passes it as enabled.
        SetOrigin(new Vector3D(0, 0, 0));
    }

    public void SetOrigin(Vector3D a)
    {
        this.origin = a;
        this.hasOrigin = true;
    }

    /// <summary>
    /// Turns clipping on, with a as the minimum corner, b as the height and e as the width.
    /// Example: a = (10, 20), b = 5, e = 8 gives (10, 20) to (18, 25).
    /// </summary>
    public void SetRenderArea(Double2 a, double b, double e)
    {
        SetClipToArea(true);
        this.clipArea = new Bounds2D(a, new Double2(e + a.X, b + a.Y));
    }

    public void SetRenderAreaMetric(Double2 a, double b, double e)
    {
        SetClipToArea(true);
        // Each millimetre value is converted to points. The flag set below makes the next
        // ComputeTransform rescale clipArea by its scale.
        Double2 start = new Double2(MathUtil.MmToPoints((float)a.X), MathUtil.MmToPoints((float)a.Y));
        float f = MathUtil.MmToPoints((float)b);
        float g = MathUtil.MmToPoints((float)e);
        Double2 end = new Double2(g + start.X, f + start.Y);
        this.clipArea = new Bounds2D(start, end);
        this.clipAreaInMillimetres = true;
    }
}
