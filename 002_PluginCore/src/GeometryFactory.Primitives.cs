using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The fields of GeometryFactory's primitives, and the ImageEntry constructor that reads a path's
/// geometry. The geometry is the page's abbreviated path syntax (F0/F1, M, L, H, V, C, S, Q, A and
/// Z, upper case absolute, lower case relative); curves become polylines, an elliptic arc through
/// ArcSegment. The points are placed by the transform, turned Y up as a text's origin is, and cut
/// by its clip: a filled path is cut as an area (ClipArea), an outline by a clip box segment by
/// segment (ClipToBounds) and by clip paths as open lines (ClipPaths).
/// </summary>
internal sealed partial class GeometryFactory
{
    private sealed partial class ArcSegment
    {
        /// <summary>
        /// The x-axis rotation, in radians.
        /// </summary>
        private double Rotation;

        /// <summary>
        /// The sweep flag.
        /// </summary>
        private bool Swapped;

        private double StartAngle;

        private double EndAngle;

        private double RadiusX;

        private double RadiusY;

        private Double2 Center;
    }

    public sealed partial class ImageEntry
    {
        /// <summary>
        /// The outlines, in page coordinates.
        /// </summary>
        public List<List<Double2>> Paths = new List<List<Double2>>();

        /// <summary>
        /// The texture coordinates of the points (MapRegion's anchors). A path's geometry carries
        /// none, so this stays empty and the page stretches the picture over the region.
        /// </summary>
        public List<Double2> Anchors = new List<Double2>();

        /// <summary>
        /// The fill colour, or null for no fill: a filled path is triangulated (Build).
        /// </summary>
        public int? FillColor;

        /// <summary>
        /// The stroke colour, or null for no outline: an outlined path keeps its edges (Build).
        /// </summary>
        public int? StrokeColor;

        /// <summary>
        /// The stroke thickness.
        /// </summary>
        public double? StrokeWidth;

        /// <summary>
        /// The bytes of the image brush, or null.
        /// </summary>
        public byte[] ImageData;

        public ImageEntry(int? strokeColor, int? fillColor, double? strokeWidth, byte[] image, string geometry, AffineTransform transform) : base(0)
        {
            StrokeColor = strokeColor;
            FillColor = fillColor;
            StrokeWidth = strokeWidth;
            ImageData = image;
            Paths = ParseGeometry(geometry ?? string.Empty, transform ?? new AffineTransform());
            // A canvas's clip (AffineTransform's, with no colours) keeps its own points: a box clip
            // is cut to its parent's box there.
            if (!strokeColor.HasValue && !fillColor.HasValue)
            {
                return;
            }
            if (transform != null && transform.Bounds != null && fillColor.HasValue && Paths.Count > 0)
            {
                Bounds2D box = transform.Bounds;
                Paths = ClipArea(Paths, new List<List<Double2>> { new List<Double2> { box.Min, new Double2(box.Max.X, box.Min.Y), box.Max, new Double2(box.Min.X, box.Max.Y) } });
            }
            else if (transform != null && transform.Bounds != null)
            {
                List<List<Double2>> clipped = new List<List<Double2>>();
                foreach (List<Double2> path in Paths)
                {
                    List<Double2> part = ClipToBounds(path, transform.Bounds);
                    // ClipToBounds gives the two ends of each kept segment: a pair that does not
                    // start where the last one ended begins a new line.
                    for (int k = 0; k + 1 < part.Count; k += 2)
                    {
                        if (k == 0 || part[k] != part[k - 1])
                        {
                            clipped.Add(new List<Double2>());
                        }
                        clipped[clipped.Count - 1].Add(part[k]);
                        clipped[clipped.Count - 1].Add(part[k + 1]);
                    }
                }
                Paths = clipped;
            }
            else if (transform != null && transform.Paths != null && Paths.Count > 0)
            {
                Paths = fillColor.HasValue ? ClipArea(Paths, transform.Paths) : ClipPaths(Paths, transform.Paths);
            }
        }

        /// <summary>
        /// A filled path cut as an area: the parts inside the clip (even-odd), each ring closed by
        /// its first point as the path syntax closes it. ClipPaths cuts outlines, as open lines.
        /// </summary>
        private static List<List<Double2>> ClipArea(List<List<Double2>> paths, List<List<Double2>> clip)
        {
            List<List<Double2>> parts = new PolygonSet(clip).Intersect(new PolygonSet(paths), 0, false, 6).ToNestedLists();
            parts.ForEach(part => part.Add(part[0]));
            return parts;
        }

        private static List<List<Double2>> ParseGeometry(string geometry, AffineTransform transform)
        {
            List<List<Double2>> paths = new List<List<Double2>>();
            List<string> tokens = Tokenize(geometry);
            List<Double2> current = null;
            Double2 point = Double2.Zero();
            Double2 start = Double2.Zero();
            Double2 lastControl = Double2.Zero();
            char command = 'M';
            int i = 0;
            Func<double> next = () => double.Parse(tokens[i++], CultureInfo.InvariantCulture);
            Func<bool, Double2> nextPoint = relative =>
            {
                double x = next();
                double y = next();
                return relative ? point + new Double2(x, y) : new Double2(x, y);
            };
            Action<Double2> lineTo = target =>
            {
                if (current == null)
                {
                    current = new List<Double2> { point };
                    paths.Add(current);
                }
                current.Add(target);
                point = target;
            };
            while (i < tokens.Count)
            {
                if (char.IsLetter(tokens[i][0]))
                {
                    command = tokens[i++][0];
                    if (command == 'F' || command == 'f')
                    {
                        // The fill rule: the regions are filled by MapRegion's own rule.
                        i++;
                        continue;
                    }
                    if (command == 'Z' || command == 'z')
                    {
                        if (current != null && current.Count > 0)
                        {
                            current.Add(start);
                        }
                        point = start;
                        current = null;
                        continue;
                    }
                }
                else if (command == 'Z' || command == 'z')
                {
                    i++;
                    continue;
                }
                bool relative = char.IsLower(command);
                switch (char.ToUpperInvariant(command))
                {
                    case 'M':
                        point = nextPoint(relative);
                        start = point;
                        current = new List<Double2> { point };
                        paths.Add(current);
                        // Further pairs after a move are lines.
                        command = relative ? 'l' : 'L';
                        break;
                    case 'L':
                        lineTo(nextPoint(relative));
                        break;
                    case 'H':
                        {
                            double x = next();
                            lineTo(new Double2(relative ? point.X + x : x, point.Y));
                            break;
                        }
                    case 'V':
                        {
                            double y = next();
                            lineTo(new Double2(point.X, relative ? point.Y + y : y));
                            break;
                        }
                    case 'C':
                    case 'S':
                        {
                            Double2 from = point;
                            Double2 control1 = char.ToUpperInvariant(command) == 'C' ? nextPoint(relative) : point * 2 - lastControl;
                            Double2 control2 = nextPoint(relative);
                            Double2 end = nextPoint(relative);
                            for (int step = 1; step <= 16; step++)
                            {
                                double t = step / 16d, u = 1 - t;
                                lineTo(from * (u * u * u) + control1 * (3 * u * u * t) + control2 * (3 * u * t * t) + end * (t * t * t));
                            }
                            lastControl = control2;
                            continue;
                        }
                    case 'Q':
                        {
                            Double2 from = point;
                            Double2 control = nextPoint(relative);
                            Double2 end = nextPoint(relative);
                            for (int step = 1; step <= 16; step++)
                            {
                                double t = step / 16d, u = 1 - t;
                                lineTo(from * (u * u) + control * (2 * u * t) + end * (t * t));
                            }
                            break;
                        }
                    case 'A':
                        {
                            Double2 radii = new Double2(Math.Abs(next()), Math.Abs(next()));
                            double rotation = next() * Math.PI / 180d;
                            bool largeArc = next() != 0d;
                            bool sweep = next() != 0d;
                            Double2 end = nextPoint(relative);
                            if (radii.X == 0d || radii.Y == 0d)
                            {
                                lineTo(end);
                                break;
                            }
                            List<Double2> arc = new List<Double2>();
                            // ArcSegment's first flag picks the side of the centre and its second
                            // goes the other way round, so the arc is large when the two differ;
                            // it turns the ellipse in the frame it flips Y into, so by -rotation here.
                            new ArcSegment(point, radii, -rotation, largeArc != sweep, sweep, end - point, 0).AppendArcPoints(arc, true);
                            foreach (Double2 arcPoint in arc)
                            {
                                lineTo(arcPoint);
                            }
                            lineTo(end);
                            break;
                        }
                    default:
                        throw new FormatException(geometry);
                }
                lastControl = point;
            }
            // Placed on the page and turned Y up, as ParseElements places a text's origin.
            foreach (List<Double2> path in paths)
            {
                for (int p = 0; p < path.Count; p++)
                {
                    Double2 placed = transform.Transform(path[p]);
                    path[p] = new Double2(placed.X, -placed.Y);
                }
            }
            paths.RemoveAll(path => path.Count < 2);
            return paths;
        }

        /// <summary>
        /// Command letters and numbers; commas and white space separate them.
        /// </summary>
        private static List<string> Tokenize(string geometry)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < geometry.Length)
            {
                char c = geometry[i];
                if (char.IsWhiteSpace(c) || c == ',')
                {
                    i++;
                }
                else if (char.IsLetter(c) && c != 'e' && c != 'E')
                {
                    tokens.Add(c.ToString());
                    i++;
                }
                else
                {
                    int begin = i++;
                    while (i < geometry.Length && (char.IsDigit(geometry[i]) || geometry[i] == '.' || geometry[i] == 'e' || geometry[i] == 'E' || ((geometry[i] == '-' || geometry[i] == '+') && (geometry[i - 1] == 'e' || geometry[i - 1] == 'E'))))
                    {
                        i++;
                    }
                    tokens.Add(geometry.Substring(begin, i - begin));
                }
            }
            return tokens;
        }
    }

    private sealed partial class StyledPolygon
    {
        private string LayerName;
        private bool IsFilled;
        private bool IsClosed;
        private bool IsHidden;
        private string Color;
        private Double2 Origin;
        private float Width;
        private float Height;
        private float FillStyle;
        private int Depth;
        private Glyph.GlyphKind Style;
        private byte[] Pattern;
        private int Rotation;
        private AffineTransform Source;
        private List<List<Double2>> Outline;
    }
}
