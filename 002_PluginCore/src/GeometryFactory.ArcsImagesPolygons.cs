/*
 * Turns parsed drawing primitives into sheet elements: an elliptical arc given by its endpoints, a
 * set of image-backed paths, and a styled polygon drawn as a glyph. ArcSegment's constructor works
 * out the arc's center and its start and end angles once. Its Build emits them as an EllipticArc,
 * and AppendArcPoints samples the same arc into points. ImageEntry.Build packs Paths into one
 * MapRegion and splits them into overlapping-bounds groups only when a fill colour is set.
 * StyledPolygon fixes its outline in the constructor from the source bounds or paths, and Build
 * hands it to a Glyph.
 */
using System;
using System.Collections.Generic;

internal sealed partial class GeometryFactory
{
    private sealed partial class ArcSegment : Primitive
    {
        /// <summary>
        /// Example with rotation 0, radii (1,1), start (0,0) and delta (2,0): half becomes (1,0),
        /// midAngle is atan2(-1,0) = -π/2 and halfSweep is asin(1) = π/2. The short arc runs from
        /// -π to 0, the offset is (-1,0), and Center lands at (1,0).
        /// </summary>
        public ArcSegment(Double2 start, Double2 radii, double rotation, bool largeArc, bool sweep, Double2 delta, int id) : base(id)
        {
            // Y is negated for the angle math; Center is negated back at the end, and
            // AppendArcPoints negates its Y offsets to match.
            start.Y *= -1d;
            delta.Y *= -1d;
            Rotation = rotation;
            Swapped = sweep;
            // half is the chord rotated into the ellipse's own axes and divided by the diameters,
            // so a chord spanning the full width along an axis gives ±1.
            Double2 half = delta.Copy;
            half.Rotate(-Rotation);
            half.X /= 2d * radii.X;
            half.Y /= 2d * radii.Y;
            // The components are clamped here and the length is capped at 1 before Asin, so a
            // chord too long for the radii gives a half-sweep of π/2 instead of NaN.
            if (half.X > 1d)
            {
                half.X = 1d;
            }
            if (half.X < -1d)
            {
                half.X = -1d;
            }
            if (half.Y > 1d)
            {
                half.Y = 1d;
            }
            if (half.Y < -1d)
            {
                half.Y = -1d;
            }
            // midAngle points perpendicular to the scaled chord; the start and end angles sit at
            // ±halfSweep around it.
            double midAngle = Math.Atan2(-half.X, half.Y);
            double halfSweep = Math.Asin(Math.Min(1d, half.Length()));
            // The large arc goes the other way round, spanning 2π − 2·halfSweep. The sweep flag
            // plays no part here and is only stored in Swapped.
            if (largeArc)
            {
                StartAngle = midAngle - Math.PI + halfSweep;
                EndAngle = midAngle + Math.PI - halfSweep;
            }
            else
            {
                StartAngle = midAngle - halfSweep;
                EndAngle = midAngle + halfSweep;
            }
            RadiusX = radii.X;
            RadiusY = radii.Y;
            Double2 offset = new Double2(radii.X * Math.Cos(StartAngle), radii.Y * Math.Sin(StartAngle));
            offset.Rotate(Rotation);
            Center = start - offset;
            Center.Y *= -1d;
        }

        private void Swap<T>(ref T first, ref T second)
        {
            T temp = first;
            first = second;
            second = temp;
        }

        /// <summary>
        /// skipFirst drops the starting point, so arcs chained into one list do not repeat a shared
        /// endpoint.
        /// </summary>
        public void AppendArcPoints(List<Double2> points, bool skipFirst)
        {
            double angle = StartAngle;
            double endAngle = EndAngle;
            // Mirroring to π − angle and negating the offset below gives X = rx·cos a·cosθ −
            // ry·sin a·sinθ and the negated rotated Y, which matches the Y frame of Center.
            angle = Math.PI - angle;
            endAngle = Math.PI - endAngle;
            // Without Swapped the walk runs from π − StartAngle down to π − EndAngle. Adding 2π
            // makes the difference StartAngle − EndAngle + 2π, so a short arc spanning π/2 is
            // walked 3π/2 forward, covering the rest of the ellipse.
            if (Swapped)
            {
                endAngle += 2d * Math.PI;
            }
            double x = Math.Cos(angle) * RadiusX;
            double y = Math.Sin(angle) * RadiusY;
            double cos = Math.Cos(Rotation);
            double sin = Math.Sin(Rotation);
            Double2 offset;
            offset.X = -(cos * x + sin * y);
            offset.Y = -(cos * y - sin * x);
            int direction = Math.Sign(endAngle - angle);
            if (direction == 0)
            {
                if (!skipFirst)
                {
                    points.Add(Center + offset);
                }
                return;
            }
            // At 0.15 radians per step, a half turn of π takes 21 steps.
            double step = 0.15 * direction;
            while (direction == Math.Sign(endAngle - angle))
            {
                if (!skipFirst)
                {
                    points.Add(Center + offset);
                }
                skipFirst = true;
                angle += step;
                // An overshooting step is clamped to endAngle so the last point falls exactly on
                // the end; the loop then sees sign 0 and stops.
                if (direction != Math.Sign(endAngle - angle))
                {
                    angle = endAngle;
                }
                x = Math.Cos(angle) * RadiusX;
                y = Math.Sin(angle) * RadiusY;
                offset.X = -(cos * x + sin * y);
                offset.Y = -(cos * y - sin * x);
                points.Add(Center + offset);
            }
        }

        /// <summary>
        /// When Swapped, the start and end angles are passed in reverse order.
        /// </summary>
        public override void Build(List<SheetElement> elements, int elementId, int groupId)
        {
            double start = StartAngle;
            double end = EndAngle;
            if (Swapped)
            {
                start = EndAngle;
                end = StartAngle;
            }
            elements.Add(new EllipticArc(Center, Rotation, RadiusX, RadiusY, start, end, elementId, groupId));
        }
    }

    public sealed partial class ImageEntry : Primitive
    {
        /// <summary>
        /// Adds nothing when Paths is empty; otherwise it adds one MapRegion holding every path.
        /// </summary>
        public override void Build(List<SheetElement> elements, int elementId, int groupId)
        {
            if (Paths.Count > 0)
            {
                List<ContourGroup> groups = new List<ContourGroup>();
                // Paths are grouped by overlapping bounds only when a fill colour is set; otherwise all
                // paths go in as one set.
                if (FillColor.HasValue)
                {
                    groups = GroupPaths(Paths);
                }
                // Layer falls back from the fill colour to the stroke colour to 0: with no fill
                // and a stroke of 5 it is 5, and with neither set it is 0.
                int layer = FillColor.HasValue ? FillColor.Value : 0;
                if (StrokeColor.HasValue)
                {
                    // With no fill colour, the stroke colour is used as the layer.
                    if (!FillColor.HasValue)
                    {
                        layer = StrokeColor.Value;
                    }
                }
                MapRegion region = new MapRegion(StrokeColor.HasValue ? StrokeColor.Value : 0, layer, StrokeWidth.HasValue ? StrokeWidth.Value : 0d, groupId, ImageData, false, null);
                if (Anchors.Count > 0)
                {
                    region.Anchors = Anchors;
                }
                // groups is non-empty only when a fill colour is set, and each group then goes in
                // through its own AddRings call.
                if (groups.Count > 0)
                {
                    for (int i = 0; i < groups.Count; i++)
                    {
                        // The second argument works out to StrokeColor.HasValue || !FillColor.HasValue.
                        region.AddRings(groups[i].Contours, StrokeColor.HasValue || !StrokeColor.HasValue && !FillColor.HasValue, FillColor.HasValue);
                    }
                }
                else
                {
                    region.AddRings(Paths, StrokeColor.HasValue || !StrokeColor.HasValue && !FillColor.HasValue, FillColor.HasValue);
                }
                elements.Add(region);
            }
        }

        /// <summary>
        /// Each path joins the first group whose box it intersects, and that group's box grows to
        /// cover it. Groups are never merged later: with X ranges A=[0,1], B=[5,6] and C=[0.5,5.5],
        /// C joins A's group, which then overlaps B's group but stays separate.
        /// </summary>
        private List<ContourGroup> GroupPaths(List<List<Double2>> paths)
        {
            List<Bounds2D> boxes = new List<Bounds2D>();
            for (int i = 0; i < Paths.Count; i++)
            {
                Bounds2D box = new Bounds2D();
                foreach (Double2 point in Paths[i])
                {
                    box.ExpandToInclude(point);
                }
                boxes.Add(box);
            }

            List<ContourGroup> groups = new List<ContourGroup>();
            for (int i = 0; i < boxes.Count; i++)
            {
                bool merged = false;
                for (int j = 0; j < groups.Count; j++)
                {
                    // The loop stops at the first hit, so a path joins only one group.
                    if (boxes[i].Intersects(groups[j].Bounds))
                    {
                        merged = true;
                        groups[j].Bounds.ExpandToInclude(boxes[i].Min);
                        groups[j].Bounds.ExpandToInclude(boxes[i].Max);
                        groups[j].Contours.Add(paths[i]);
                        break;
                    }
                }
                if (!merged)
                {
                    groups.Add(new ContourGroup(boxes[i], paths[i]));
                }
            }
            return groups;
        }

        public Bounds2D Flatten()
        {
            Bounds2D box = new Bounds2D();
            foreach (List<Double2> path in Paths)
            {
                foreach (Double2 point in path)
                {
                    box.ExpandToInclude(point);
                }
            }
            return box;
        }

        /// <summary>
        /// The margin is 0.002 plus 0.6 × the stroke width, so a width of 1 gives 0.602. Each path
        /// is intersected with the grown clip set, and all pieces are concatenated in path order.
        /// </summary>
        private List<List<Double2>> ClipPaths(List<List<Double2>> paths, List<List<Double2>> clip)
        {
            double offset = 0.002;
            if (StrokeWidth.HasValue)
            {
                offset += StrokeWidth.Value * 0.6;
            }
            PolygonSet clipSet = new PolygonSet(clip);
            PolygonSet offsetSet = clipSet.Offset(offset, 6);
            clip = offsetSet.ToNestedLists();
            List<List<Double2>> result = new List<List<Double2>>();
            foreach (List<Double2> path in paths)
            {
                PolygonSet pathSet = new PolygonSet(path);
                List<List<Double2>> parts = offsetSet.Intersect(pathSet, 0, true, 6).ToNestedLists();
                result.AddRange(parts);
            }
            return result;
        }

        /// <summary>
        /// Each consecutive pair of points is clipped as its own segment, and kept segments are
        /// returned as point pairs, so shared vertices appear twice. Fewer than two input points
        /// give an empty list.
        /// </summary>
        private List<Double2> ClipToBounds(List<Double2> points, Bounds2D bounds)
        {
            // Bits: 1 is left of Min.X, 2 is right of Max.X, 4 is below Min.Y, 8 is above Max.Y,
            // and 0 is inside.
            Func<double, double, Bounds2D, int> computeOutcode = (x, y, box) =>
            {
                int code = 0;
                if (x < box.Min.X)
                {
                    code |= 1;
                }
                else if (x > box.Max.X)
                {
                    code |= 2;
                }
                if (y < box.Min.Y)
                {
                    code |= 4;
                }
                else if (y > box.Max.Y)
                {
                    code |= 8;
                }
                return code;
            };

            List<Double2> clipped = new List<Double2>();
            for (int i = 0; i < points.Count - 1; i++)
            {
                Double2 start = points[i];
                Double2 end = points[i + 1];
                double x0 = start.X;
                double x1 = end.X;
                double y0 = start.Y;
                double y1 = end.Y;
                int code0 = computeOutcode(x0, y0, bounds);
                int code1 = computeOutcode(x1, y1, bounds);
                bool accept = false;
                while (true)
                {
                    if ((code0 | code1) == 0)
                    {
                        accept = true;
                        break;
                    }
                    if ((code0 & code1) > 0)
                    {
                        break;
                    }
                    double x = 0d;
                    double y = 0d;
                    // The outside endpoint moves onto the edge of its first bit, checked in the
                    // order 8, 4, 2, 1. The divisors are non-zero because only this endpoint has
                    // that bit. Example with bounds (0,0)-(10,10) and the segment (-5,5)→(5,5):
                    // the start moves to (0,5), and (0,5)-(5,5) is kept.
                    int outside = code0 > 0 ? code0 : code1;
                    if ((outside & 8) > 0)
                    {
                        x = x0 + (x1 - x0) * (bounds.Max.Y - y0) / (y1 - y0);
                        y = bounds.Max.Y;
                    }
                    else if ((outside & 4) > 0)
                    {
                        x = x0 + (x1 - x0) * (bounds.Min.Y - y0) / (y1 - y0);
                        y = bounds.Min.Y;
                    }
                    else if ((outside & 2) > 0)
                    {
                        y = y0 + (y1 - y0) * (bounds.Max.X - x0) / (x1 - x0);
                        x = bounds.Max.X;
                    }
                    else if ((outside & 1) > 0)
                    {
                        y = y0 + (y1 - y0) * ((bounds.Min.X - x0) / (x1 - x0));
                        x = bounds.Min.X;
                    }
                    if (outside == code0)
                    {
                        x0 = x;
                        y0 = y;
                        code0 = computeOutcode(x0, y0, bounds);
                    }
                    else
                    {
                        x1 = x;
                        y1 = y;
                        code1 = computeOutcode(x1, y1, bounds);
                    }
                }
                if (accept)
                {
                    clipped.Add(new Double2(x0, y0));
                    clipped.Add(new Double2(x1, y1));
                }
            }
            return clipped;
        }

        /// <summary>
        /// Bounds stays the union of its contours' boxes; the constructor replaces the default box
        /// with the first contour's box.
        /// </summary>
        internal sealed class ContourGroup
        {
            public List<List<Double2>> Contours = new List<List<Double2>>();

            public Bounds2D Bounds = new Bounds2D();

            public ContourGroup(Bounds2D bounds, List<Double2> contour)
            {
                Bounds = bounds;
                Contours.Add(contour);
            }
        }
    }

    private sealed partial class StyledPolygon : Primitive
    {
        /// <summary>
        /// When bounds exist, Outline is a closed rectangle 1 unit larger on each side: bounds
        /// (0,0)-(4,2) give (-1,-1), (5,-1), (5,3), (-1,3), (-1,-1). The early return lets the
        /// bounds take priority over the paths.
        /// </summary>
        public StyledPolygon(Double2 origin, float width, float height, float fillStyle, Glyph.GlyphKind style, int depth, string layerName, bool isFilled, bool isClosed, bool isHidden, string color, AffineTransform source, string text, byte[] pattern, int rotation) : base(depth)
        {
            LayerName = layerName;
            IsFilled = isFilled;
            IsClosed = isClosed;
            IsHidden = isHidden;
            Color = color;
            Origin = origin;
            Width = width;
            Height = height;
            FillStyle = fillStyle;
            Depth = depth;
            Style = style;
            Pattern = pattern;
            Rotation = rotation;
            Source = source;
            if (source.Bounds != null)
            {
                Bounds2D expanded = new Bounds2D(new Double2(source.Bounds.Min.X - 1d, source.Bounds.Min.Y - 1d), new Double2(source.Bounds.Max.X + 1d, source.Bounds.Max.Y + 1d));
                Outline = new List<List<Double2>>
                {
                    new List<Double2>
                    {
                        expanded.Min,
                        new Double2(expanded.Max.X, expanded.Min.Y),
                        expanded.Max,
                        new Double2(expanded.Min.X, expanded.Max.Y),
                        expanded.Min
                    }
                };
                return;
            }
            // With neither bounds nor paths, Outline keeps its earlier value.
            if (source.Paths != null)
            {
                Outline = source.Paths;
            }
        }

        /// <summary>
        /// Builds one Glyph with constructor defaults, then sets its flags, scale and paths from
        /// the stored fields.
        /// </summary>
        public override void Build(List<SheetElement> elements, int elementId, int groupId)
        {
            Glyph glyph = new Glyph(Origin, Width, Height, Style, elementId, Color, groupId, LayerName, false, false, false, false, 1f, 0f, 0f, null, null);
            glyph.IsHidden = IsFilled;
            glyph.IsLocked = IsClosed;
            glyph.IsMirrored = IsHidden;
            glyph.Scale = FillStyle;
            glyph.Paths = Outline;
            elements.Add(glyph);
        }
    }
}
