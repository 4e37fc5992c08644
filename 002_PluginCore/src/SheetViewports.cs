/*
 * Reads the viewports on a Revit sheet and turns them into data for export. GetViewportInfos lists
 * the views placed on a sheet, leaving out plain views and schedules, and can order them
 * plan-first and by size. GetViewportPlacements works out a map from sheet coordinates in meters
 * to model coordinates for each plan, elevation, section or detail viewport. ExportSheetToDwf
 * calls GetViewportPlacements, writes the sheet as DWFX, and can pick one placement to define the
 * sheet's model frame. It packs the results and the title block bounds into a MeshFaceEntry.
 * IsPlanView is the shared test that decides which viewports get a placement.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using Autodesk.Revit.DB;

public sealed class SheetViewports
{
    /// <summary>
    /// True when the view direction's Z exceeds 0.99 and the view has a generating level, or when
    /// the view type is elevation, section or detail; the 0.99 threshold allows for slight rounding
    /// in the direction vector.
    /// </summary>
    internal static bool IsPlanView(View view)
    {
        if ((view.ViewDirection.Z > 0.99 && view.GenLevel != null)
            || view.ViewType == ViewType.Elevation
            || view.ViewType == ViewType.Section
            || view.ViewType == ViewType.Detail
            )
            return true;
        return false;
    }

    /// <summary>
    /// Collects one ViewportInfo per viewport whose element and view both resolve; Area stays -1
    /// unless the sorting branch runs.
    /// </summary>
    public static List<ViewportInfo> GetViewportInfos(ViewSheet viewSheet, bool fitSheet)
    {
        List<ViewportInfo> result = new List<ViewportInfo>();

        foreach (ElementId viewportId in viewSheet.GetAllViewports().ToArray())
        {
            if (viewSheet.Document.GetElement(viewportId) is not Viewport viewport) continue;
            if (viewSheet.Document.GetElement(viewport.ViewId) is not View view) continue;
            // These are exact type checks: plain View and ViewSchedule instances are skipped,
            // while subclasses such as ViewPlan or ViewSection pass.
            if (view.GetType() == typeof(View)) continue;
            if (view.GetType() == typeof(ViewSchedule)) continue;

            bool canDefine3DViewPoint = IsPlanView(view);


            result.Add(new ViewportInfo()
            {
                Viewport = viewport,
                ElementIdValue = viewport.Id.IntegerValue,
                IsPlan = canDefine3DViewPoint,
                Area = -1,
                View = view,
            });
        }

        // Sizes and sorting are only computed with two or more entries and only when fitSheet is
        // set; otherwise the list keeps the order of GetAllViewports.
        if (result.Count > 1 && fitSheet)
        {
            foreach (var p in result)
            {
                var outline = p.Viewport.GetBoxOutline();
                var diag = outline.MaximumPoint - outline.MinimumPoint;
                // Area is the squared diagonal of the viewport box on the sheet, not a true area;
                // a 2 by 1 box gives 4 + 1 = 5.
                p.Area = diag.X * diag.X + diag.Y * diag.Y;
            }

            result.Sort((a, b) =>
            {
                // Comparing b to a sorts descending: entries with IsPlan true come first, then
                // within each group the larger Area comes first.
                int order = b.IsPlan.CompareTo(a.IsPlan);
                if (order == 0) order = b.Area.CompareTo(a.Area);
                return order;
            });
        }

        return result;
    }

    /// <summary>
    /// Builds a Placement for each viewport whose view passes IsPlanView. Each Placement maps a
    /// sheet point (u, v) in meters to the model point Origin + u * RightAxis + v * UpAxis. When
    /// sheetFormatRelevantSize is given and at least one Placement was made, it receives the sheet
    /// outline in meters.
    /// </summary>
    public static List<Placement> GetViewportPlacements(ViewSheet viewSheet, BoundingBoxUV sheetFormatRelevantSize)
    {
        Viewport viewport = null;
        View view = null;
        Outline viewportOutline = null;

        UV innerViewportUVMin;
        UV innerViewportUVMax;

        List<Placement> result = new List<Placement>();
        // Set once any placement is produced; the sheet outline is copied into
        // sheetFormatRelevantSize only then.
        bool anyChange = false;

        foreach (ElementId viewportId in viewSheet.GetAllViewports())
        {
            if (viewSheet.Document.GetElement(viewportId) is not Viewport vp) continue;
            viewport = vp;
            if (viewSheet.Document.GetElement(viewport.ViewId) is not View v) continue;
            view = v;

            if (IsPlanView(view))
            {
                viewportOutline = viewport.GetBoxOutline();
                // The viewport box on the sheet, converted from feet to meters and shrunk by
                // 0.003048 m on every side, gives the inner UV rectangle.
                innerViewportUVMin = new UV(
                    viewportOutline.MinimumPoint.X * 0.3048 + 0.003048,
                    viewportOutline.MinimumPoint.Y * 0.3048 + 0.003048);
                innerViewportUVMax = new UV(
                    viewportOutline.MaximumPoint.X * 0.3048 - 0.003048,
                    viewportOutline.MaximumPoint.Y * 0.3048 - 0.003048);

                // The view outline is converted to meters and multiplied by the view scale, giving
                // its extent in model units.
                var viewOutline = UnitConversion.FeetToMeters(view.Outline);
                viewOutline.Min *= view.Scale;
                viewOutline.Max *= view.Scale;

                var vpGlobalOrigin = UnitConversion.FeetToMeters(view.Origin);

                var ttx = view.RightDirection;
                var tty = view.UpDirection;

                var vpRotation = viewport.Rotation;
                // A rotated viewport shows the view's V extent across the sheet's U direction, so
                // V gives the width. Example: a view outline 0.4 m wide at scale 100 gives 40;
                // with an inner viewport width of 0.4 m, scale is 100 model meters per sheet
                // meter.
                var viewportSize = (vpRotation == ViewportRotation.None) ? (viewOutline.Max.U - viewOutline.Min.U) : (viewOutline.Max.V - viewOutline.Min.V);
                var scale = viewportSize / (innerViewportUVMax.U - innerViewportUVMin.U);

                var ptTmp = vpGlobalOrigin;

                // Picks the view corner that lands on the inner viewport's lower-left corner and
                // turns the axes to match: clockwise maps sheet right to the view's up and sheet
                // up to the view's left, counterclockwise the reverse.
                if (vpRotation == ViewportRotation.Clockwise)
                {
                    ptTmp = vpGlobalOrigin + viewOutline.Max.U * ttx + viewOutline.Min.V * tty;
                    ttx = tty;
                    tty = -view.RightDirection;
                }
                else if (vpRotation == ViewportRotation.Counterclockwise)
                {
                    ptTmp = vpGlobalOrigin + viewOutline.Min.U * ttx + viewOutline.Max.V * tty;
                    ttx = -tty;
                    tty = view.RightDirection;
                }
                else if (vpRotation == ViewportRotation.None)
                {
                    ptTmp = vpGlobalOrigin + viewOutline.Min.U * ttx + viewOutline.Min.V * tty;
                }

                ttx = ttx * scale;
                tty = tty * scale;

                // Shifts the corner back by the inner minimum, so sheet UV (0, 0) maps to ptOrigin
                // and innerViewportUVMin maps to ptTmp.
                var ptOrigin = ptTmp - innerViewportUVMin.U * ttx - innerViewportUVMin.V * tty;

                // For views with a generating level, Z is replaced by the bottom clip offset plus
                // the level elevation in meters, or by the level elevation alone when no offset is
                // returned.
                double? planOffset = RevitDocumentHelpers.GetPlanViewOffset(view, PlanViewPlane.BottomClipPlane);

                if (view is not null)
                {
                    if (view.GenLevel is not null)
                    {
                        if (planOffset != null)
                            planOffset = UnitConversion.FeetToMeters(planOffset.Value) + UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation);
                        ptOrigin = new XYZ(ptOrigin.X, ptOrigin.Y, planOffset ?? UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation));
                    }
                }



                // Every stored vector reorders the Revit components as (Y, Z, X).
                result.Add(new Placement()
                {
                    Origin = new XYZ(ptOrigin.Y, ptOrigin.Z, ptOrigin.X),
                    RightAxis = new XYZ(ttx.Y, ttx.Z, ttx.X),
                    UpAxis = new XYZ(tty.Y, tty.Z, tty.X),
                    MinUv = innerViewportUVMin,
                    MaxUv = innerViewportUVMax,
                    View = view,
                    Viewport = viewport
                });
                anyChange = true;
            }
        }

        if (anyChange && sheetFormatRelevantSize != null)
        {
            var total = UnitConversion.FeetToMeters(viewSheet.Outline);
            sheetFormatRelevantSize.Min = total.Min;
            sheetFormatRelevantSize.Max = total.Max;
        }

        return result;
    }

    /// <summary>
    /// Exports the sheet to DWFX and returns a MeshFaceEntry describing it. The frame defaults to
    /// origin zero with axes (1, 0, 0) and (0, 0, -1), and is replaced by one placement's frame
    /// only when explicitViewportId is nonzero. viewRelevantLevel is set only when a placement is
    /// chosen and sheetSetting is true.
    /// </summary>
    public static MeshFaceEntry ExportSheetToDwf(Document document, string svgFullPath, string pdfFullPath, ViewSheet viewSheet, byte[] previewBytes, int? explicitViewportId, string viewportInstruction, out Level viewRelevantLevel, bool sheetSetting)
    {
        viewRelevantLevel = null;
        // Passing null means this call does not copy the sheet outline anywhere.
        var sheetViewSelectableModel = GetViewportPlacements(viewSheet, null);
        var outline = UnitConversion.FeetToMeters(viewSheet.Outline);
        var total = outline.Max - outline.Min;

        var elements = new FilteredElementCollector(document, viewSheet.Id).OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance));

        double maxX = 0;
        double maxY = 0;

        // Starts inverted so the first title block's box replaces it; with no title blocks, the
        // sheet outline is used instead.
        var min = new BoundingBoxUV(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);

        // Each title block widens the box to cover its bounding box and raises maxX and maxY to
        // its sheet width and height parameters; a failure on one instance is ignored and the loop
        // continues.
        foreach (FamilyInstance vEl in elements)
        {
            try
            {
                var pxP = vEl.get_Parameter(BuiltInParameter.SHEET_WIDTH);
                var pyP = vEl.get_Parameter(BuiltInParameter.SHEET_HEIGHT);

                if (pxP != null) maxX = Math.Max(maxX, pxP.AsDouble());
                if (pyP != null) maxY = Math.Max(maxY, pyP.AsDouble());
            }
            catch (Exception) { }

            try
            {
                var mn = vEl.get_BoundingBox(viewSheet)!;

                min.Min = new UV(Math.Min(min.Min.U, mn.Min.X), Math.Min(min.Min.V, mn.Min.Y));
                min.Max = new UV(Math.Max(min.Max.U, mn.Max.X), Math.Max(min.Max.V, mn.Max.Y));
            }
            catch (Exception) { }
        }

        if (min.Min.U > min.Max.U || min.Min.V > min.Max.V) min = viewSheet.Outline;

        var rDiag = min.Max - min.Min;
        maxX = Math.Max(maxX, rDiag.U);
        maxY = Math.Max(maxY, rDiag.V);

        // The final box starts at the title block minimum and spans the largest size found.
        // Example: a box 2.5 by 1.5 with a SHEET_WIDTH of 2.76 gives width 2.76 and height 1.5,
        // all in feet until converted at the end.
        min.Max = min.Min + new UV(maxX, maxY);

        // Portrait layout is chosen when the sheet outline is narrower than it is tall, and errors
        // during export do not stop it.
        var dwfxOptions = new DWFXExportOptions()
        {
            CropBoxVisible = false,
            ExportingAreas = true,
            ExportObjectData = false,
            ImageFormat = DWFImageFormat.Lossless,
            StopOnError = false,

            PortraitLayout = total.U < total.V,
            PaperFormat = ExportPaperFormat.Default,
        };

        var viewSet = new ViewSet();
        viewSet.Insert(viewSheet);

        // Revit's Export takes a folder and a file name in its first two arguments, so svgFullPath
        // and pdfFullPath are passed in those roles.
        document.Export(svgFullPath, pdfFullPath, viewSet, dwfxOptions);

        XYZ orig = XYZ.Zero;
        XYZ vX = new XYZ(1, 0, 0);
        XYZ vY = new XYZ(0, 0, -1);

        Placement viewRelevant = null;

        double? overwriteZ = null;

        {
            double maxArea = 0;

            if (explicitViewportId.HasValue && explicitViewportId.Value != 0)
            {
                // Walks placements until one has the requested viewport id; until then it
                // remembers the largest GetArea seen, so without a match the largest inner
                // viewport is used.
                foreach (var modelView in sheetViewSelectableModel)
                {
                    if (explicitViewportId != null && modelView.Viewport.Id.IntegerValue == explicitViewportId)
                    {
                        viewRelevant = modelView;
                        break;
                    }

                    var tmp = modelView.GetArea();
                    if (tmp > maxArea)
                    {
                        viewRelevant = modelView;
                        maxArea = tmp;
                    }
                }

                if (viewRelevant != null)
                {
                    orig = viewRelevant.Origin;
                    vX = viewRelevant.RightAxis;
                    vY = viewRelevant.UpAxis;
                    // With sheetSetting, the chosen view's level elevation in meters is passed as
                    // overwriteZ and the level is returned; otherwise both stay null.
                    overwriteZ = (sheetSetting && viewRelevant.View.GenLevel != null) ? UnitConversion.FeetToMeters(viewRelevant.View.GenLevel.ProjectElevation) : null;
                    viewRelevantLevel = (sheetSetting ? viewRelevant.View.GenLevel : null);
                    // Marks the chosen placement so ToXml writes its selected attribute.
                    viewRelevant.IsSelected = true;
                }
            }

            var g = new MeshFaceEntry(pdfFullPath, viewSheet.UniqueId, outline, orig, vX, vY, overwriteZ, previewBytes, TextSanitizer.Sanitize(viewSheet.SheetNumber, StringResolver.Decode(344074151)));
            g.Entries = sheetViewSelectableModel;
            g.CropBoxExists = true;
            g.Reference = TextSanitizer.Sanitize(viewSheet.Name, StringResolver.Decode(344074151));

            g.Description = viewportInstruction;

            // UvBounds carries the title block box computed above, converted from feet to meters.
            g.UvBounds = UnitConversion.FeetToMeters(min);
            return g;
        }
    }

    /// <summary>
    /// Holds one viewport's sheet-to-model frame in meters, together with the inner viewport
    /// rectangle it applies to.
    /// </summary>
    public sealed class Placement
    {
        public Viewport Viewport;
        public View View;
        public bool IsSelected;
        public UV MinUv;
        public UV MaxUv;
        public XYZ Origin;
        public XYZ RightAxis;
        public XYZ UpAxis;
        /// <summary>
        /// Area of the inner viewport rectangle in square meters; ExportSheetToDwf uses it to pick
        /// the largest viewport when no explicit id matches.
        /// </summary>
        public double GetArea()
        {
            return (MaxUv.U - MinUv.U) * (MaxUv.V - MinUv.V);
        }

        /// <summary>
        /// Serializes the frame to an XML element. The origin is shifted by format before
        /// formatting, while the axes are written as they are; the selected flag is written only
        /// when true.
        /// </summary>
        public XElement ToXml(byte[] el, Vector3D format)
        {
            var v = new XElement(StringResolver.Decode(344106375));
            v.SetAttributeValue(StringResolver.Decode(344106416), UnitConversion.FormatUV(MinUv));
            v.SetAttributeValue(StringResolver.Decode(344106430), UnitConversion.FormatUV(MaxUv));
            v.SetAttributeValue(StringResolver.Decode(344077602), TextSanitizer.Sanitize(View.Name, StringResolver.Decode(344074151)));
            v.SetAttributeValue(StringResolver.Decode(344066496), (View.UniqueId));
            v.SetAttributeValue(StringResolver.Decode(344066734), UnitConversion.FormatXYZ(Origin + ConversionExtensions.ToXYZ(format)));
            v.SetAttributeValue(StringResolver.Decode(344106404), UnitConversion.FormatXYZ(RightAxis));
            v.SetAttributeValue(StringResolver.Decode(344106449), UnitConversion.FormatXYZ(UpAxis));

            if (IsSelected)
                v.SetAttributeValue(StringResolver.Decode(344106462), IsSelected);

            return v;
        }
    }

    /// <summary>
    /// A listing entry from GetViewportInfos; Area holds the squared box diagonal, or -1 when it
    /// was not computed.
    /// </summary>
    public sealed class ViewportInfo
    {
        public Viewport Viewport;
        public View View;
        public int ElementIdValue;
        public bool IsPlan;
        public double Area;
    }

}
