/*
 * Static helpers for page and document export. CreateScaledShape measures a rendered page in a
 * chosen unit, and Generate forwards to DrawingPageExporter. The two CreateDocument overloads run
 * a ReportExporter from a source path or from element lists and return its resources.
 */
using System.Collections.Generic;

internal sealed partial class ShapeFactory
{
    /// <summary>
    /// A process-wide flag that this class only stores and returns.
    /// </summary>
    private static bool enabled;

    public static bool IsEnabled()
    {
        return enabled;
    }

    public static void SetEnabled(bool value)
    {
        enabled = value;
    }

    public static PageSize CreateScaledShape(string path, PageUnit unit, int pageIndex, PageBox box, bool normalizeRotation)
    {
        // The factors convert from points, where 1 is the identity: 72 points × 0.013888889 ≈ 1
        // inch. Unknown units fall back to 1.
        float factor;
        switch (unit)
        {
            case PageUnit.Point:
                factor = 1;
                break;
            case PageUnit.Meter:
                factor = (float)0.00035277725;
                break;
            case PageUnit.Centimeter:
                factor = (float)0.035277724;
                break;
            case PageUnit.Inch:
                factor = (float)0.013888889;
                break;
            default:
                factor = 1;
                break;
        }
        var page = PageWriter.RenderBitmap(path, pageIndex, box, null);
        PageSize size = new PageSize(factor * page.Left, factor * page.Top, factor * page.Right, factor * page.Bottom, page.GetRotation());
        if (normalizeRotation)
        {
            // Rotated is applied until GetRotation reports 0, so a normalized result is always
            // unrotated.
            while (size.GetRotation() != 0)
            {
                size = size.Rotated();
            }
        }
        return size;
    }

    public static void Generate(string source, string target, List<SheetElement> elements, DrawingUnit options, bool flag)
    {
        DrawingPageExporter.ExportDrawing(source, target, elements, options, flag);
    }

    public static FileTable CreateDocument(string source, string target, DiagramShape settings)
    {
        ReportExporter exporter = new ReportExporter();
        if (settings != null)
        {
            exporter.ApplySettings(settings);
        }
        exporter.LoadElements(source);
        exporter.ExportToFile(target, false);
        // Settings are applied only when given; the table wraps the exporter's Resources after the
        // file is written.
        return new FileTable(exporter.Resources);
    }

    public static FileTable CreateDocument(List<SheetElement> elements, List<DrawingLoader.PageLink> links, string target, DiagramShape settings)
    {
        ReportExporter exporter = new ReportExporter();
        if (settings != null)
        {
            exporter.ApplySettings(settings);
        }
        exporter.SetElements(elements, links);
        exporter.ExportToFile(target, false);
        return new FileTable(exporter.Resources);
    }
}
