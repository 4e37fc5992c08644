using System.Collections.Generic;
using System.Linq;

internal sealed class DrawingPageExporter
{
    /// <summary>
    /// Writes the page of the drawing at drawingPath with the elements placed in drawing units,
    /// then saves back to drawingPath.
    /// </summary>
    internal static void ExportDrawing(string drawingPath, string outputPath, List<SheetElement> elements, DrawingUnit unit, bool fitToContent)
    {
        var transform = new AffineTransform();
        var links = new List<DrawingLoader.PageLink>
        {
            new DrawingLoader.PageLink
            {
                PageIndex = 0,
                Destination = string.Empty,
                IsEnabled = false
            }
        };

        PageSize pageSize = PageWriter.RenderBitmap(drawingPath, 0, ShapeFactory.PageBox.Crop, null);
        // Points per unit: 72 per inch, or 2834.65 for the other units, about 72 / 0.0254 per
        // metre.
        double scale = unit == DrawingUnit.Inch ? 72d : 2834.65;
        // Example: with inches and a Margin of 2, the scale is 72 / 2 = 36.
        scale /= pageSize.Margin;
        // The render scale is divided by the same factor so that rendered output keeps its size
        // after the page scale is applied.
        double renderScale = new RenderOptions().GetThreshold() / scale;

        var options = new RenderOptions();
        options.SetThreshold(renderScale);
        var writer = new PageWriter(outputPath, options, null);

        Double2 offset = Double2.Zero();
        // Page units need no offset; the others are shifted by the crop box corner that matches
        // the page rotation.
        if (unit != DrawingUnit.Page)
        {
            // Rotations other than 0, 90, 180 and 270 leave the offset at zero.
            if (pageSize.GetRotation() % 360 == 0)
            {
                offset += new Double2(pageSize.Left, pageSize.Top);
            }
            else if (pageSize.GetRotation() % 360 == 90)
            {
                offset += new Double2(pageSize.Top, -pageSize.Right);
            }
            else if (pageSize.GetRotation() % 360 == 180)
            {
                offset += new Double2(-pageSize.Right, -pageSize.Bottom);
            }
            else if (pageSize.GetRotation() % 360 == 270)
            {
                offset += new Double2(-pageSize.Bottom, pageSize.Left);
            }
        }

        // Glyph sizes and region scales are given in drawing units and must grow with the page
        // scale, or they would shrink relative to the geometry.
        foreach (Glyph glyph in elements.OfType<Glyph>())
        {
            glyph.Size *= (float)scale;
        }

        foreach (MapRegion region in elements.OfType<MapRegion>())
        {
            region.LineWidth *= (float)scale;
        }

        writer.AddElements(elements);
        // Each PreMultiply goes before the earlier ones, so the scale is applied first, then the
        // translation, then the rotation.
        transform.PreMultiply(AffineTransform.CreateRotation(MathUtil.DegreesToRadians(pageSize.GetRotation())));
        transform.PreMultiply(AffineTransform.CreateTranslation(offset.X, offset.Y));
        transform.PreMultiply(AffineTransform.CreateScale(scale, scale));
        writer.BeginGroup(0u, transform);

        // The bounds are computed in unscaled units, so they are multiplied by the scale and moved
        // by the same offset as the content to match the crop box.
        if (fitToContent)
        {
            Bounds2D bounds = DrawingLoader.ComputeBounds(elements, false, false);
            writer.AddLink(bounds.Min * scale + offset, bounds.Max * scale + offset);
        }

        foreach (SheetElement element in elements)
        {
            element.Depth = 0;
            // Line widths are divided by the scale so the page transform does not widen them.
            double lineScale = 1d / scale;
            writer.DrawEntity(element, new AffineTransform(), lineScale, links, null);
        }

        writer.SaveNamedArchive(drawingPath, false);
    }
}
