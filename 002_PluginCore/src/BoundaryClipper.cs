/*
 * Clips drawing entities to an axis-aligned rectangle and returns new pieces for the parts inside
 * it. ClipEntities sends each entity through ClipEntity, which picks a clipper by runtime type.
 * Arcs are split at the angles where they cross the rectangle, and segments are trimmed to their
 * crossings. Region edges go through Cohen–Sutherland outcode clipping, and filled triangles
 * become convex faces. Glyphs are kept whole or dropped, groups are rebuilt from their clipped
 * children, and elliptic arcs become line segments. LoadEntities supplies entities and page links
 * from the first page of a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class BoundaryClipper
{
    /// <summary>
    /// Throws FileNotFoundException when the path does not exist. Only the first loaded page is
    /// used, so a file that yields no pages makes pages[0] throw.
    /// </summary>
    public static List<SheetElement> LoadEntities(string path, out List<DrawingLoader.PageLink> pageLinks, bool loadOption)
    {
        List<SheetElement> result;
        if (!File.Exists(path))
        {
            throw new FileNotFoundException(StringResolver.Decode(344100363) + path);
        }
        List<DrawingLoader.Page> pages = DrawingLoader.LoadPagesWithOptions(path, false, true, true, true, true, new Dictionary<string, string[]>(), loadOption, false);
        pageLinks = pages[0].PageLinks;
        result = pages[0].Entities;
        return result;
    }

    public static List<SheetElement> ClipEntities(List<SheetElement> entities, Bounds2D bounds)
    {
        List<SheetElement> result = new List<SheetElement>();
        foreach (SheetElement entity in entities)
        {
            List<SheetElement> clipped = BoundaryClipper.ClipEntity(entity, bounds);
            result.AddRange(clipped);
        }
        return result;
    }

    /// <summary>
    /// The type tests run in order and the first match wins. An entity of none of these types
    /// yields an empty list and is dropped from the output.
    /// </summary>
    private static List<SheetElement> ClipEntity(SheetElement entity, Bounds2D bounds)
    {
        List<SheetElement> list = new List<SheetElement>();
        if (entity is ArcShape)
        {
            list.AddRange(BoundaryClipper.ClipArc(entity as ArcShape, bounds));
        }
        else if (entity is LineShape)
        {
            list.AddRange(BoundaryClipper.ClipSegment(entity as LineShape, bounds));
        }
        else if (entity is MapRegion)
        {
            list.AddRange(BoundaryClipper.ClipRegion(entity as MapRegion, bounds));
        }
        else if (entity is Glyph)
        {
            list.AddRange(BoundaryClipper.ClipGlyph(entity as Glyph, bounds));
        }
        else if (entity is NodeGroup)
        {
            list.AddRange(BoundaryClipper.ClipGroup(entity as NodeGroup, bounds));
        }
        else if (entity is EllipticArc)
        {
            list.AddRange(BoundaryClipper.ClipEllipticArc(entity as EllipticArc, bounds));
        }
        return list;
    }

    /// <summary>
    /// Crossings and endpoints become angles around the centre, measured from the +X axis and
    /// normalised into [0, 360). The arc is taken to run with increasing angle from its start to
    /// its end.
    /// </summary>
    private static List<SheetElement> ClipArc(ArcShape arc, Bounds2D bounds)
    {
        List<Tuple<double, Double2>> crossings = new List<Tuple<double, Double2>>();
        Vector2 reference = new Vector2(1.0, 0.0);
        foreach (Double2 point in Intersections.EdgeIntersections(bounds, arc))
        {
            Vector2 direction = new Vector2(point.X - arc.Center.X, point.Y - arc.Center.Y);
            direction.Normalize();
            crossings.Add(new Tuple<double, Double2>((Vector2.SignedAngle(reference, direction) + 360.0) % 360.0, point));
        }
        Vector2 startDirection = new Vector2(arc.StartPoint.X - arc.Center.X, arc.StartPoint.Y - arc.Center.Y);
        startDirection.Normalize();
        Vector2 endDirection = new Vector2(arc.EndPoint.X - arc.Center.X, arc.EndPoint.Y - arc.Center.Y);
        endDirection.Normalize();
        double startAngle = (Vector2.SignedAngle(reference, startDirection) + 360.0) % 360.0;
        double endAngle = (Vector2.SignedAngle(reference, endDirection) + 360.0) % 360.0;
        // Unwrapping keeps endAngle above startAngle. Start 300 and end 60 give end 420; a
        // crossing at 30 then maps to 390 and is kept, while one at 200 maps to 560 and is
        // dropped.
        if (endAngle < startAngle)
        {
            endAngle += 360.0;
        }
        // Crossing angles below the start are unwrapped by 360 as well, so on an arc unwrapped
        // past 360 a crossing beyond the 0-degree mark stays inside the filter.
        List<Tuple<double, Double2>> sorted = Enumerable.ToList<Tuple<double, Double2>>(from crossing in crossings
                                                                                       let angle = (crossing.Item1 < startAngle) ? crossing.Item1 + 360.0 : crossing.Item1
                                                                                       where angle >= startAngle && angle <= endAngle
                                                                                       orderby angle
                                                                                       select new Tuple<double, Double2>(angle, crossing.Item2));
        // Inside endpoints open or close the list, so it alternates between entering and leaving
        // points along the arc.
        if (bounds.Contains(arc.StartPoint))
        {
            sorted.Insert(0, new Tuple<double, Double2>(startAngle, arc.StartPoint));
        }
        if (bounds.Contains(arc.EndPoint))
        {
            sorted.Add(new Tuple<double, Double2>(endAngle, arc.EndPoint));
        }
        List<SheetElement> pieces = new List<SheetElement>();
        // Pairs are (0,1), (2,3) and so on, and an odd leftover point is ignored. For example, a
        // start inside, one crossing and an end outside give [start, crossing] and one arc. Both
        // ends inside with two crossings give two arcs: start to the first crossing, and the
        // second crossing to the end.
        for (int i = 0; i < sorted.Count - 1; i += 2)
        {
            pieces.Add(new ArcShape(sorted[i].Item2, sorted[i + 1].Item2, arc.Center, arc.Order, arc.Depth, null));
        }
        return pieces;
    }

    /// <summary>
    /// Works on a copy, so the input segment is not changed. An inside start always keeps the
    /// segment, with the end trimmed to a single crossing when the end is outside. An outside start
    /// needs an inside end with one crossing, or exactly two crossings taken in the order
    /// SegmentIntersections returns them. Every other case yields nothing.
    /// </summary>
    private static List<SheetElement> ClipSegment(LineShape segment, Bounds2D bounds)
    {
        List<SheetElement> result = new List<SheetElement>();
        LineShape clipped = new LineShape(segment.Start, segment.End, segment.Order, segment.Depth, null);
        List<Double2> crossings = Intersections.SegmentIntersections(bounds, segment);
        if (bounds.Contains(segment.Start))
        {
            if (!bounds.Contains(segment.End) && crossings.Count == 1)
            {
                clipped.End = crossings[0];
            }
            result.Add(clipped);
        }
        else if (bounds.Contains(segment.End) && crossings.Count == 1)
        {
            clipped.Start = crossings[0];
            result.Add(clipped);
        }
        else if (crossings.Count == 2)
        {
            clipped.Start = crossings[0];
            clipped.End = crossings[1];
            result.Add(clipped);
        }
        return result;
    }

    /// <summary>
    /// Clips the outline and the fill separately into a new region built from the source's
    /// properties. Each edge index pair is clipped with ClipLine, and each index triple is treated
    /// as a triangle.
    /// </summary>
    private static List<SheetElement> ClipRegion(MapRegion region, Bounds2D bounds)
    {
        MapRegion clipped = new MapRegion(region.Order, region.Layer, region.LineWidth, region.Depth, region.ImageData, false, null);
        for (int i = 0; i < region.EdgeIndices.Count - 1; i += 2)
        {
            Double2 start = region.Points[region.EdgeIndices[i]];
            Double2 end = region.Points[region.EdgeIndices[i + 1]];
            double x1 = start.X;
            double x2 = end.X;
            double y1 = start.Y;
            double y2 = end.Y;
            if (BoundaryClipper.ClipLine(ref x1, ref y1, ref x2, ref y2, bounds))
            {
                Double2 clippedStart = new Double2(x1, y1);
                // When a clipped edge starts where the previous one ended, that point is reused,
                // and the new edge's indices point at it and at the new end.
                if (clipped.Points.Count == 0 || Enumerable.Last<Double2>(clipped.Points) != clippedStart)
                {
                    clipped.Points.Add(clippedStart);
                }
                clipped.Points.Add(new Double2(x2, y2));
                clipped.EdgeIndices.Add(clipped.Points.Count - 2);
                clipped.EdgeIndices.Add(clipped.Points.Count - 1);
            }
        }
        if (region.TriangleIndices.Count > 2)
        {
            // A rectangle corner that lies inside a triangle is a vertex of the clipped face,
            // because no clipped edge reaches it.
            List<Double2> corners = new List<Double2>
            {
                bounds.Min,
                bounds.Max,
                new Double2(bounds.Min.X, bounds.Max.Y),
                new Double2(bounds.Max.X, bounds.Min.Y)
            };
            List<List<Double2>> faces = new List<List<Double2>>();
            for (int j = 0; j < region.TriangleIndices.Count - 1; j += 3)
            {
                Double2 first = region.Points[region.TriangleIndices[j]];
                Double2 second = region.Points[region.TriangleIndices[j + 1]];
                Double2 third = region.Points[region.TriangleIndices[j + 2]];
                List<Double2> triangle = new List<Double2> { first, second, third };
                // A HashSet drops repeated points. The face outline is ordered afterwards by angle
                // around its centre.
                HashSet<Double2> outline = new HashSet<Double2>();
                for (int k = 0; k < 3; k++)
                {
                    int fromIndex = k;
                    int toIndex = ((k != 2) ? (k + 1) : 0);
                    Double2 edgeStart = triangle[fromIndex];
                    Double2 edgeEnd = triangle[toIndex];
                    double startX = edgeStart.X;
                    double endX = edgeEnd.X;
                    double startY = edgeStart.Y;
                    double endY = edgeEnd.Y;
                    if (BoundaryClipper.ClipLine(ref startX, ref startY, ref endX, ref endY, bounds))
                    {
                        Double2 item = new Double2(startX, startY);
                        if (outline.Count == 0 || Enumerable.Last<Double2>(outline) != item)
                        {
                            outline.Add(item);
                        }
                        outline.Add(new Double2(endX, endY));
                    }
                }
                foreach (Double2 corner in corners)
                {
                    if (BoundaryClipper.IsInsideTriangle(triangle, corner))
                    {
                        outline.Add(corner);
                    }
                }
                // A face needs at least three distinct points. Sorting by angle around the
                // centroid works because a triangle cut by a rectangle stays convex. Ascending
                // angle order has the orientation of a positive cross product, so a negative cross
                // product reverses the order to keep the source triangle's winding.
                if (outline.Count > 2)
                {
                    double centerX = outline.Average(p => p.X);
                    double centerY = outline.Average(p => p.Y);
                    List<Double2> ordered = outline.OrderBy(p => Math.Atan2(p.Y - centerY, p.X - centerX)).ToList();
                    double winding = (second.X - first.X) * (third.Y - first.Y) - (second.Y - first.Y) * (third.X - first.X);
                    if (winding < 0.0)
                    {
                        ordered.Reverse();
                    }
                    faces.Add(ordered);
                }
            }
            if (faces.Count > 0)
            {
                clipped.AddRings(faces, false, true);
            }
        }
        List<SheetElement> result = new List<SheetElement>();
        // Nothing is returned when no edge or triangle survived. Otherwise a region carrying image
        // data is returned as the original, unclipped object, and any other region as the clipped
        // copy.
        if (clipped.EdgeIndices.Count > 0 || clipped.TriangleIndices.Count > 0)
        {
            if (region.ImageData != null)
            {
                result.Add(region);
            }
            else
            {
                result.Add(clipped);
            }
        }
        return result;
    }

    /// <summary>
    /// A glyph is all or nothing. A box starting at its position is passed to FillBounds, and the
    /// same glyph instance is returned only when both corners of that box lie inside the rectangle.
    /// </summary>
    private static List<SheetElement> ClipGlyph(Glyph glyph, Bounds2D bounds)
    {
        Bounds2D extent = new Bounds2D(glyph.Position, glyph.Position);
        glyph.FillBounds(extent);
        List<SheetElement> list = new List<SheetElement>();
        if (bounds.Contains(extent.Min) && bounds.Contains(extent.Max))
        {
            list.Add(glyph);
        }
        return list;
    }

    /// <summary>
    /// Always returns exactly one group holding the children's clipped pieces in order, even when
    /// every child was clipped away and the group is empty.
    /// </summary>
    private static List<SheetElement> ClipGroup(NodeGroup group, Bounds2D bounds)
    {
        List<SheetElement> list = new List<SheetElement>();
        foreach (SheetElement child in group.Children)
        {
            list.AddRange(BoundaryClipper.ClipEntity(child, bounds));
        }
        NodeGroup clippedGroup = new NodeGroup(list, group.Order, group.Depth);
        return new List<SheetElement> { clippedGroup };
    }

    /// <summary>
    /// The collected points are read as consecutive endpoint pairs, and an odd trailing point is
    /// ignored. Each segment takes the order value of its first point and is then clipped like a
    /// plain line.
    /// </summary>
    private static List<SheetElement> ClipEllipticArc(EllipticArc arc, Bounds2D bounds)
    {
        List<Double2> points = new List<Double2>();
        List<int> orders = new List<int>();
        arc.CollectGeometry(ref points, ref orders, bounds);
        List<SheetElement> result = new List<SheetElement>();
        for (int i = 0; i < points.Count - 1; i += 2)
        {
            LineShape segment = new LineShape(points[i], points[i + 1], orders[i], arc.Depth, null);
            result.AddRange(BoundaryClipper.ClipSegment(segment, bounds));
        }
        return result;
    }

    /// <summary>
    /// Moves the endpoints in place onto the rectangle and returns true when part of the segment
    /// lies inside or on it. Each pass accepts when both outcodes are 0 and rejects when they share
    /// an outside bit. Otherwise it moves an outside endpoint onto the Max.Y, Min.Y, Max.X or Min.X
    /// side, testing them in that order. On rejection the coordinates may already be partly moved.
    /// For example, with a rectangle from (0,0) to (10,10), the segment (-5,5)-(5,5) gets codes 1
    /// and 0; the start moves to (0,5) and the segment is accepted.
    /// </summary>
    private static bool ClipLine(ref double x1, ref double y1, ref double x2, ref double y2, Bounds2D bounds)
    {
        int code1 = BoundaryClipper.ComputeOutCode(x1, y1, bounds);
        int code2 = BoundaryClipper.ComputeOutCode(x2, y2, bounds);
        bool result = false;
        while (true)
        {
            if ((code1 | code2) == 0)
            {
                result = true;
                break;
            }
            if ((code1 & code2) > 0)
            {
                break;
            }
            double x = 0.0;
            double y = 0.0;
            int outside = ((code1 > 0) ? code1 : code2);
            if ((outside & 8) > 0)
            {
                // The divisor cannot be zero here: this endpoint is beyond Max.Y and the other,
                // lacking bit 8, is not, so their Y values differ. The other three cases hold for
                // the same reason.
                x = x1 + (x2 - x1) * (bounds.Max.Y - y1) / (y2 - y1);
                y = bounds.Max.Y;
            }
            else if ((outside & 4) > 0)
            {
                x = x1 + (x2 - x1) * (bounds.Min.Y - y1) / (y2 - y1);
                y = bounds.Min.Y;
            }
            else if ((outside & 2) > 0)
            {
                y = y1 + (y2 - y1) * (bounds.Max.X - x1) / (x2 - x1);
                x = bounds.Max.X;
            }
            else if ((outside & 1) > 0)
            {
                y = y1 + (y2 - y1) * ((bounds.Min.X - x1) / (x2 - x1));
                x = bounds.Min.X;
            }
            if (outside == code1)
            {
                x1 = x;
                y1 = y;
                code1 = BoundaryClipper.ComputeOutCode(x1, y1, bounds);
            }
            else
            {
                x2 = x;
                y2 = y;
                code2 = BoundaryClipper.ComputeOutCode(x2, y2, bounds);
            }
        }
        return result;
    }

    /// <summary>
    /// The bits are 1 for x below Min.X, 2 for x above Max.X, 4 for y below Min.Y and 8 for y above
    /// Max.Y. The comparisons are strict, so points on the boundary count as inside.
    /// </summary>
    private static int ComputeOutCode(double x, double y, Bounds2D bounds)
    {
        int code = 0;
        if (x < bounds.Min.X)
        {
            code |= 1;
        }
        else if (x > bounds.Max.X)
        {
            code |= 2;
        }
        if (y < bounds.Min.Y)
        {
            code |= 4;
        }
        else if (y > bounds.Max.Y)
        {
            code |= 8;
        }
        return code;
    }

    /// <summary>
    /// Lifting the points to Z = 0 makes each cross product's Z the 2D edge-to-point cross. The
    /// point is inside when all three share a sign, for either winding. A point exactly on an edge,
    /// or any point of a degenerate triangle, gives a zero and counts as outside.
    /// </summary>
    private static bool IsInsideTriangle(List<Double2> triangle, Double2 point)
    {
        Vector3D a = Vector3D.Zero();
        a.XY = triangle[0];
        Vector3D b = Vector3D.Zero();
        b.XY = triangle[1];
        Vector3D c = Vector3D.Zero();
        c.XY = triangle[2];
        Vector3D p = Vector3D.Zero();
        p.XY = point;
        Vector3D ab = b - a;
        Vector3D bc = c - b;
        Vector3D ca = a - c;
        Vector3D ap = p - a;
        Vector3D bp = p - b;
        Vector3D cp = p - c;
        Vector3D crossA = Vector3D.Cross(ab, ap);
        Vector3D crossB = Vector3D.Cross(bc, bp);
        Vector3D crossC = Vector3D.Cross(ca, cp);
        return (crossA.Z > 0.0 && crossB.Z > 0.0 && crossC.Z > 0.0) || (crossA.Z < 0.0 && crossB.Z < 0.0 && crossC.Z < 0.0);
    }
}
