using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace CalbedexBIM.Tests
{
    // The 2-D drawing model that the box export reads sheets and views into: fonts for its text,
    // page paths turned into regions, regions filled by the tessellator, and the page script the
    // converter tool draws from.
    public class DrawingTests
    {
        private static string FontFile()
        {
            string path = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
            return File.Exists(path) ? path : Directory.GetFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories).First();
        }

        private static Glyph Text(string label, string font)
        {
            return new Glyph(new Double2(1, 2), 0f, 10f, Glyph.GlyphKind.baseline, 0, label, 0, font);
        }

        private static double Area(List<Double2> points, IList<int> triangles)
        {
            double area = 0;
            for (int i = 0; i + 2 < triangles.Count; i += 3)
            {
                Double2 a = points[triangles[i]], b = points[triangles[i + 1]], c = points[triangles[i + 2]];
                area += Math.Abs((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y)) / 2;
            }
            return area;
        }

        private static List<Double2> Square(double x, double y, double size)
        {
            return new List<Double2> { new Double2(x, y), new Double2(x + size, y), new Double2(x + size, y + size), new Double2(x, y + size) };
        }

        [Fact]
        public void A_texts_font_carried_in_the_drawing_is_loaded_through_FreeType()
        {
            Glyph glyph = Text("Hello o", "font.ttf");
            var attachments = new Dictionary<string, FileAttachment> { ["font.ttf"] = new FileAttachment("font.ttf", File.ReadAllBytes(FontFile())) };
            var engine = new FontLoader();

            engine.ScanEntries(new List<KeyValuePair<Glyph, int>> { new KeyValuePair<Glyph, int>(glyph, 0) }, attachments, DrawingLoader.filetypes.Dwfx, false);

            IIndexedTable font = engine.ResultCache[GlyphBatcher.BuildStyleKey(glyph)];
            Assert.IsType<FreeTypeFont>(font);
            // The outline of "o" is two rings, the outer one and its counter.
            Assert.Equal(2, font.GetRows(font.GetIndex('o')).Count);
            Assert.True(font.GetValue(font.GetIndex('H')) > 0);
        }

        [Fact]
        public void Text_that_no_font_can_show_falls_back_to_the_default_font()
        {
            Glyph glyph = Text("\uE123", "font.ttf");
            string embeddedKey = GlyphBatcher.BuildStyleKey(glyph);
            var attachments = new Dictionary<string, FileAttachment> { ["font.ttf"] = new FileAttachment("font.ttf", File.ReadAllBytes(FontFile())) };
            var engine = new FontLoader();

            engine.ScanEntries(new List<KeyValuePair<Glyph, int>> { new KeyValuePair<Glyph, int>(glyph, 0) }, attachments, DrawingLoader.filetypes.Dwfx, false);

            Assert.NotEqual("font.ttf", glyph.Note);
            Assert.True(engine.ResultCache.ContainsKey(GlyphBatcher.BuildStyleKey(glyph)));
            Assert.False(engine.ResultCache.ContainsKey(embeddedKey));
        }

        [Fact]
        public void An_installed_font_is_found_by_its_family_name()
        {
            var engine = new FontLoader();

            Assert.IsType<FreeTypeFont>(engine.CreateSignature("DejaVu Sans", false, true));
            Assert.Null(engine.CreateSignature("No Such Family", false, false));
        }

        // A curve's bounds take in its bulge between the end points, also when its first two
        // control points share an X.
        [Fact]
        public void A_curve_whose_first_control_points_share_an_x_is_bounded_by_its_bulge()
        {
            var curve = new CubicBezier(new Double2(0, 0), new Double2(0, 1), new Double2(1, 1), new Double2(1, 0), 0, 0, 0);
            var bounds = new Bounds2D();

            curve.FillBounds(bounds);

            Assert.Equal(0.75, bounds.Max.Y, 6);
            Assert.Equal(1, bounds.Max.X, 6);
        }

        // Scaling a sheet label about the origin moves and stretches it but turns it no further.
        [Fact]
        public void A_scaled_label_keeps_its_angle()
        {
            var label = new LabelItem("A", new Double2(1, 1), 0.5, LabelItem.Alignment.Left, new Plugin.Interopability.Vector3D(1, 0, 0), new Plugin.Interopability.Vector3D(3, 0, 0), 0);

            label.SetScale(2);

            Assert.Equal(0.5, label.Angle, 6);
            Assert.Equal(6, label.End.X, 6);
        }

        private static MapRegion ReadPath(string geometry, string fill, string clip = null, string stroke = null)
        {
            var path = new XElement(StringResolver.Decode(344075498),
                new XAttribute(StringResolver.Decode(344091095), geometry),
                new XAttribute(StringResolver.Decode(344112246), fill),
                stroke == null ? null : new XAttribute(StringResolver.Decode(344112275), stroke));
            if (clip != null)
            {
                path = new XElement(StringResolver.Decode(344112189), new XAttribute(StringResolver.Decode(344112215), clip), path);
            }
            return Assert.IsType<MapRegion>(Assert.Single(Parse(path).Single().Build(0, 0)));
        }

        internal static List<GeometryFactory.Primitive> Parse(XElement element, Dictionary<string, PackageLoader.ImageEntry> fonts = null, string folder = "")
        {
            return GeometryFactory.ParseElements(element, new GeometryFactory.AffineTransform(), new PackageLoader.DrawingMetadata(), null, new PackageLoader.Catalog(), fonts ?? new Dictionary<string, PackageLoader.ImageEntry>(), new FontLoader(), folder, null);
        }

        [Fact]
        public void A_filled_page_path_becomes_a_region_whose_triangles_cover_it()
        {
            MapRegion region = ReadPath("M 0,0 L 10,0 10,10 0,10 Z M 2,2 l 4,0 0,4 -4,0 z", "#00FF00");

            Assert.Equal(0x00FF00, region.Layer);
            Assert.Equal(100 - 16, Area(region.Points, region.TriangleIndices), 6);
            // An island inside the hole is filled again.
            MapRegion island = ReadPath("M 0,0 L 10,0 10,10 0,10 Z M 2,2 l 6,0 0,6 -6,0 z M 4,4 l 2,0 0,2 -2,0 z", "#00FF00");
            Assert.Equal(100 - 36 + 4, Area(island.Points, island.TriangleIndices), 6);

            // The fill rule before the figure, and horizontal and vertical lines, absolute and relative.
            MapRegion square = ReadPath("F1 M 0,0 H 10 V 10 h -10 Z", "#00FF00");
            Assert.Equal(100, Area(square.Points, square.TriangleIndices), 6);

            // Figures apart from each other are filled one after another into the same region,
            // each by its own points.
            MapRegion apart = ReadPath("M 0,0 L 4,0 4,4 0,4 Z M 10,0 L 12,0 12,2 10,2 Z", "#00FF00");
            Assert.Equal(16 + 4, Area(apart.Points, apart.TriangleIndices), 6);
            // After a close, a relative move starts from the closed figure's start, and the pairs
            // after a move are lines, relative as the move is; a number may carry a signed
            // exponent, and a figure left open (an arrowhead's three corners) is filled as closed.
            MapRegion moved = ReadPath("M 0,0 L 4,0 4,4 0,4 Z m 6,1 2,0 v 2 h -2 z", "#00FF00");
            Assert.Equal(16 + 4, Area(moved.Points, moved.TriangleIndices), 6);
            Assert.Contains(moved.Points, p => Math.Abs(p.X - 8) < 1e-9 && Math.Abs(p.Y + 3) < 1e-9);
            MapRegion open = ReadPath("M 0,0 L 4e0,0 0,40E-1", "#00FF00");
            Assert.Equal(8, Area(open.Points, open.TriangleIndices), 6);

            // Outlines notched (each notch's tip is a vertex where the sweep joins or splits the
            // outline's pieces) are filled all but their notches: a comb notched from below, an
            // upside-down V and an upside-down square with a bump.
            var notched = new Dictionary<string, double>
            {
                ["M 0,0 L 1,0 2,3 3,0 5,0 6,7 7,0 9,0 10,5 11,0 12,0 12,10 0,10 Z"] = 120 - 15,
                ["M 4,10 L 8,0 6,0 4,5 2,0 0,0 Z"] = 40 - 10,
                ["M 0,10 L 8,10 8,6 9,4 8,0 6,0 4,5 2,0 0,0 Z"] = 80 + 3 - 10,
            };
            foreach (KeyValuePair<string, double> outline in notched)
            {
                MapRegion filled = ReadPath(outline.Key, "#00FF00");
                Assert.Equal(outline.Value, Area(filled.Points, filled.TriangleIndices), 6);
            }

            // Curves become polylines through their points (page coordinates, Y down): a quarter
            // of the way along the cubic, along the smooth cubic (its first control the last one
            // mirrored about the start), and along the quadratic.
            MapRegion curves = ReadPath("M 0,0 C 0,4 4,8 8,8 S 16,4 16,0 Q 8,-10 0,0 Z", "#00FF00");
            foreach (Double2 on in new[] { new Double2(0.6875, 2.9375), new Double2(10.9375, 7.3125), new Double2(12, -3.75) })
            {
                Assert.Contains(curves.Points, p => Math.Abs(p.X - on.X) < 1e-9 && Math.Abs(-p.Y - on.Y) < 1e-9);
            }
        }

        // A path filled with its line style's picture keeps texture coordinates as its anchors
        // (the page script's UVs); the picture is not pinned to the outline's page positions.
        [Fact]
        public void An_image_filled_page_path_anchors_its_picture_in_texture_coordinates()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "fill.png"), new byte[16]);
            var path = new XElement(StringResolver.Decode(344075498),
                new XAttribute(StringResolver.Decode(344091095), "M 0,0 L 10,0 10,10 0,10 Z"),
                new XElement(StringResolver.Decode(344112227), new XElement(StringResolver.Decode(344107222), new XAttribute(StringResolver.Decode(344107205), "fill.png"))));
            List<GeometryFactory.Primitive> primitives = Parse(path, folder: folder);
            MapRegion region = Assert.IsType<MapRegion>(Assert.Single(primitives.Single().Build(0, 0)));
            Directory.Delete(folder, true);

            Assert.Equal(16, region.ImageData.Length);
            Assert.All(region.Anchors, uv => Assert.True(uv.X >= 0 && uv.X <= 1 && uv.Y >= 0 && uv.Y <= 1));
        }

        // A canvas's clip cuts a filled path as an area, whether the clip is a box (four corners)
        // or any other outline: the part inside is kept whole.
        [Fact]
        public void A_canvas_clip_keeps_the_part_of_a_fill_inside_it()
        {
            foreach (string clip in new[] { "M 0,0 L 5,0 5,10 0,10", "M 0,0 L 5,0 5,10 0,10 Z" })
            {
                MapRegion region = ReadPath("M 0,0 L 10,0 10,10 0,10 Z", "#00FF00", clip);

                Assert.Equal(50, Area(region.Points, region.TriangleIndices), 6);
                Assert.All(region.Points, p => Assert.InRange(p.X, 0, 5));
                // Outlined as well, the part kept is closed: its outline runs round all four sides.
                Assert.Equal(2 * 4, ReadPath("M 0,0 L 10,0 10,10 0,10 Z", "#00FF00", clip, "#000000").EdgeIndices.Count);
            }
        }

        // The points are checked in the page's own coordinates (Y down): the region holds them
        // turned Y up, as the page's text is.
        [Fact]
        public void An_arc_of_a_page_path_is_drawn_on_its_circle()
        {
            MapRegion region = ReadPath("M 0,0 A 5,5 0 0 1 10,0 Z", "#000000");

            Assert.Contains(region.Points, p => Math.Abs(p.X - 10) < 1e-6 && Math.Abs(p.Y) < 1e-6);
            Assert.True(region.Points.Count > 10);
            Assert.All(region.Points, p => Assert.Equal(5, Math.Sqrt((p.X - 5) * (p.X - 5) + p.Y * p.Y), 6));
            // Half the disc is filled.
            Assert.Equal(Math.PI * 25 / 2, Area(region.Points, region.TriangleIndices), 0);

            // A short arc swept clockwise turns about the centre on its inner side: a quarter
            // circle about (0, 5), its segment filled.
            MapRegion quarter = ReadPath("M 0,0 A 5,5 0 0 1 5,5 Z", "#000000");
            Assert.All(quarter.Points, p => Assert.Equal(5, Math.Sqrt(p.X * p.X + (-p.Y - 5) * (-p.Y - 5)), 6));
            Assert.Equal(Math.PI * 25 / 4 - 12.5, Area(quarter.Points, quarter.TriangleIndices), 0);

            // Between the same ends, a clear sweep flag turns the other way: about (5, 0).
            MapRegion other = ReadPath("M 0,0 A 5,5 0 0 0 5,5 Z", "#000000");
            Assert.All(other.Points, p => Assert.Equal(5, Math.Sqrt((p.X - 5) * (p.X - 5) + p.Y * p.Y), 6));
            Assert.Equal(Math.PI * 25 / 4 - 12.5, Area(other.Points, other.TriangleIndices), 0);

            // An ellipse turned by its x-axis rotation (30 degrees) runs on itself from end to end.
            MapRegion half = ReadPath("M 0,0 A 10,5 30 0 1 17.3205081,10 Z", "#000000");
            double cos = Math.Cos(Math.PI / 6), sin = Math.Sin(Math.PI / 6);
            Assert.All(half.Points, p => Assert.Equal(1, Math.Pow((cos * (p.X - 10 * cos) + sin * (-p.Y - 10 * sin)) / 10, 2) + Math.Pow((cos * (-p.Y - 10 * sin) - sin * (p.X - 10 * cos)) / 5, 2), 4));
        }

        [Fact]
        public void The_winding_rule_decides_whether_two_overlapping_squares_fill_their_overlap()
        {
            var squares = new List<List<Double2>> { Square(1, 1, 4), Square(3, 3, 4) };

            int[] odd = PointIndexer.ComputeIndices(squares, 3, out List<Double2> oddAdded, ComparisonKind.Odd);
            int[] nonZero = PointIndexer.ComputeIndices(squares, 3, out List<Double2> nonZeroAdded, ComparisonKind.NonZero);

            // The crossings of the two outlines are new points, numbered after the input points, at
            // their places in the outlines' frame (the tessellator measures from the first point).
            var oddPoints = squares.SelectMany(s => s).Concat(oddAdded).ToList();
            var nonZeroPoints = squares.SelectMany(s => s).Concat(nonZeroAdded).ToList();
            Assert.Equal(new[] { "3,5", "5,3" }, oddAdded.Select(p => p.X + "," + p.Y).OrderBy(p => p));
            Assert.Equal(16 + 16 - 2 * 4, Area(oddPoints, odd), 6);
            Assert.Equal(16 + 16 - 4, Area(nonZeroPoints, nonZero), 6);
        }

        // The page script that ShapeFactory.CreateDocument writes into folder for an A3 sheet of
        // these elements, with the settings that ExportUtilities gives it, by its lines.
        static string[] PageScript(string folder, List<SheetElement> elements)
        {
            var sheet = new DiagramShape();
            sheet.SetLine(new Bounds2D(Double2.Zero(), new Double2(0.42, 0.297)));
            sheet.SetStroke(FitType.Bounds);
            sheet.SetFlag(DetailLevel.Fine);
            sheet.SetEnabled(true);
            sheet.SetTitle(folder);

            Assert.ThrowsAny<Exception>(() => ShapeFactory.CreateDocument(elements, new List<DrawingLoader.PageLink> { new DrawingLoader.PageLink { PageIndex = 0, Destination = string.Empty } }, Path.Combine(folder, "sheet.dwfx"), sheet));

            return File.ReadAllText(Directory.GetFiles(folder, StringResolver.Decode(344099862), SearchOption.AllDirectories).Single()).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        // The export draws each sheet through ShapeFactory.CreateDocument with the settings that
        // ExportUtilities gives it; the page script is written before the converter tool (not
        // shipped) is started, each text in the font registered for it.
        [Fact]
        public void A_sheets_text_reaches_the_page_script_at_its_printed_size()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // 2.5 mm text on an A3 sheet, in metres as the loader reads it.
            var elements = new List<SheetElement> { new Glyph(new Double2(0.1, 0.1), 0f, 0.0025f, Glyph.GlyphKind.baseline, 0, "Hello", 0, "DejaVu Sans"), new LineShape(Double2.Zero(), new Double2(0.42, 0.297), 0, 0), new Glyph(new Double2(0.3, 0.1), 0f, 0.0025f, Glyph.GlyphKind.baseline, 0, "World", 0, "DejaVu Sans") };
            // A DWFx page's text names the font the package carries (PackageLoader hands it on as
            // an attachment under the same name), here inside a group, and its paths are filled
            // regions.
            byte[] fontBytes = File.ReadAllBytes(FontFile());
            elements.Add(new FileAttachment("fonts/1.odttf", fontBytes));
            elements.Add(new NodeGroup(new List<SheetElement> { new Glyph(new Double2(0.2, 0.1), 0f, 0.0025f, Glyph.GlyphKind.baseline, 0, "Level 1", 0, "fonts/1.odttf") }, 0, 0));
            MapRegion region = ReadPath("M 0,0 L 0.1,0 0.1,0.1 0,0.1 Z M 0.02,0.02 l 0.04,0 0,0.04 -0.04,0 z", "#00FF00");
            elements.Add(region);

            string[] lines = PageScript(folder, elements);

            // The font lines come first, and the text line names the font by its index (0).
            string fontLine = Assert.Single(lines, line => line.StartsWith(StringResolver.Decode(344107028)) && line.Contains("DejaVu Sans"));
            string textLine = Assert.Single(lines, line => line.StartsWith(StringResolver.Decode(344100257)) && line.Contains("Hello"));
            Assert.Equal(0.ToString(ResourceDecoder.GetString(1125816894)), textLine.Split('\t')[2]);
            Assert.True(Array.IndexOf(lines, fontLine) < Array.IndexOf(lines, textLine));
            // The font's letters are those of every text in it, each once: "Helo" and "Wrd".
            Assert.Equal(7, fontLine.Split('\t').Count(field => field == StringResolver.Decode(344100446)));
            // The installed font is left to the tool by name; the carried one is handed over as
            // its own file with its bytes.
            Assert.Equal(ResourceDecoder.GetString(1125785054), fontLine.Split('\t')[6]);
            string[] carried = Assert.Single(lines, line => line.StartsWith(StringResolver.Decode(344107028)) && line.Contains("fonts/1.odttf")).Split('\t');
            Assert.Equal(ResourceDecoder.GetString(1125795015), carried[6]);
            Assert.Equal(fontBytes, File.ReadAllBytes(carried[4]));
            Assert.Single(lines, line => line.StartsWith(StringResolver.Decode(344100257)) && line.Contains("Level 1"));

            // The filled region is drawn with its points, its (no) edges and its outline: the
            // border of its triangles, an outer ring and the hole's, each closed (five points).
            string[] regionLine = Assert.Single(lines, line => line.StartsWith(StringResolver.Decode(344100276))).Split('\t');
            Assert.Equal(1 + 4 + 12 + 1 + (1 + 2 * region.Points.Count) + (1 + region.EdgeIndices.Count) + (1 + 2 * (1 + 2 * 5)), regionLine.Length);
            Directory.Delete(folder, true);
        }

        // The box export writes each drawing's record into its manifest (ModelExporter, under the
        // package's base point): a sheet's record carries the kind and the fixed flag that
        // ExportUtilities's twin record carries; it names the sheet (its unique id and number) and
        // its metadata file, and places the drawing: its origin moved by the base point, its two
        // axes, and its height (the elevation raised by the base point's Y).
        [Fact]
        public void A_sheets_drawing_record_carries_its_kind_names_and_placement()
        {
            var sheet = new MeshFaceEntry("sheet.dwfx", "unique", new Autodesk.Revit.DB.BoundingBoxUV(0, 0, 0.42, 0.297), Autodesk.Revit.DB.XYZ.Zero, Autodesk.Revit.DB.XYZ.BasisX, Autodesk.Revit.DB.XYZ.BasisY, 1.5, new byte[0], "A-101") { Remarks = "meta.xml" };

            XElement record = sheet.ToXml(new Plugin.Interopability.Vector3D(1, 2, 3));

            Assert.Equal(StringResolver.Decode(344093695), (string)record.Attribute("lib_library"));
            Assert.Equal(bool.TrueString, (string)record.Attribute("fixed"));
            Assert.Equal(new[] { "unique", "A-101", "meta.xml", "1.00000000, 2.00000000, 3.00000000", "1.00000000, 0.00000000, 0.00000000", "0.00000000, 1.00000000, 0.00000000", "3.5" },
                new[] { StringResolver.Decode(344093472), StringResolver.Decode(344093184), "additionalinfo", "xyz_vector", "xc_vector", "yc_vector", "offset" }.Select(name => (string)record.Attribute(name)));
        }

        // A drawing written as XML (DrawingLoader.ToXmlElement) is read back element by element
        // through SheetElement.ParseElement, which knows each shape by the name its ToXml writes.
        [Fact]
        public void A_written_point_is_read_back_as_a_point()
        {
            XElement written = new PointShape(new Double2(3, -2)).ToXml(true);

            PointShape point = Assert.IsType<PointShape>(SheetElement.ParseElement(written, 0));
            Assert.Equal(new[] { 3d, -2d }, new[] { point.Position.X, point.Position.Y });
        }

        // The export compares a drawing's bounds with its sheet (ModelExporter, ExportUtilities).
        [Fact]
        public void The_bounds_of_an_arc_take_in_the_quarter_points_it_passes()
        {
            var quarter = new ArcShape(new Double2(1, 0), new Double2(0, 1), Double2.Zero(), 0, 0);
            var threeQuarters = new ArcShape(new Double2(0, 1), new Double2(1, 0), Double2.Zero(), 0, 0);

            Bounds2D small = DrawingLoader.ComputeBounds(new List<SheetElement> { quarter }, false, false);
            Bounds2D large = DrawingLoader.ComputeBounds(new List<SheetElement> { threeQuarters }, false, false);

            Assert.Equal(new[] { 0d, 0d, 1d, 1d }, new[] { small.Min.X, small.Min.Y, small.Max.X, small.Max.Y });
            Assert.Equal(new[] { -1d, -1d, 1d, 1d }, new[] { large.Min.X, large.Min.Y, large.Max.X, large.Max.Y });
            // A quarter from the top to the left passes no other quarter point.
            Bounds2D upperLeft = DrawingLoader.ComputeBounds(new List<SheetElement> { new ArcShape(new Double2(0, 1), new Double2(-1, 0), Double2.Zero(), 0, 0) }, false, false);
            Assert.Equal(new[] { -1d, 0d, 0d, 1d }, new[] { upperLeft.Min.X, upperLeft.Min.Y, upperLeft.Max.X, upperLeft.Max.Y }.Select(v => Math.Round(v, 9)));
        }

        // A page text "Level 1" at (1, 3) in the packaged font 1.odttf at em size 10, under
        // transform when one is given.
        internal static XElement PageText(string transform) => new XElement(StringResolver.Decode(344108465),
            new XAttribute(StringResolver.Decode(344112297), "Level 1"),
            new XAttribute(StringResolver.Decode(344112325), "/Resources/Fonts/1.odttf"),
            new XAttribute(StringResolver.Decode(344112375), "10"),
            new XAttribute(StringResolver.Decode(344112365), "1"),
            new XAttribute(StringResolver.Decode(344111903), "3"),
            transform == null ? null : new XAttribute(StringResolver.Decode(344112220), transform));

        // The fonts a page's package carries: 1.odttf, as the loader hands it on.
        internal static Dictionary<string, PackageLoader.ImageEntry> PageFonts() =>
            new Dictionary<string, PackageLoader.ImageEntry> { ["1.odttf"] = new PackageLoader.ImageEntry { Path = "fonts/1.odttf", Bytes = new byte[1] } };

        // A page's text (its Glyphs element) becomes a Glyph at the transformed origin, flipped to
        // Y up, 0.869 of its em size in the page's scale, in the font the package carries under the
        // font file's name, with the style simulation's italic.
        [Fact]
        public void A_page_text_becomes_a_glyph_in_its_packaged_font_at_its_transformed_origin()
        {
            XElement text = PageText("2,0,0,2,10,20");
            text.Add(new XAttribute(StringResolver.Decode(344111917), StringResolver.Decode(344111993)));
            var fonts = PageFonts();
            List<GeometryFactory.Primitive> primitives = Parse(text, fonts);
            var elements = new List<SheetElement>();
            primitives.Single().Build(elements, 7, 0);

            Glyph glyph = Assert.IsType<Glyph>(elements.Single());
            Assert.Equal("Level 1", glyph.Label);
            Assert.Equal("fonts/1.odttf", glyph.Note);
            Assert.Equal(new[] { 12d, -26d }, new[] { glyph.Position.X, glyph.Position.Y });
            Assert.Equal(0.869 * 10 * 2, glyph.Size, 4);
            Assert.Equal(new[] { false, true }, new[] { glyph.IsHidden, glyph.IsLocked });
            // The bold simulation sets the other flag (the font's bold, as PageWriter reads it).
            var bold = new XElement(text);
            bold.SetAttributeValue(StringResolver.Decode(344111917), StringResolver.Decode(344111942));
            Glyph boldGlyph = Assert.IsType<Glyph>(Parse(bold, fonts).Single().Build(0, 0).Single());
            Assert.Equal(new[] { true, false }, new[] { boldGlyph.IsHidden, boldGlyph.IsLocked });

            // The page's lines stand in the same frame as its text: a line drawn from the text's
            // origin under the same transform starts where the text does (its stroke's thickness
            // scaled too, in its stroke's colour), and the clip box of the canvas holding the text
            // (grown by one) goes round it.
            var line = new XElement(StringResolver.Decode(344075498),
                new XAttribute(StringResolver.Decode(344091095), "M 1,3 L 5,3"),
                new XAttribute(StringResolver.Decode(344112275), "#FF0000"),
                new XAttribute(StringResolver.Decode(344112286), "0.5"));
            var canvas = new XElement(StringResolver.Decode(344112189), new XAttribute(StringResolver.Decode(344112215), "M 0,0 L 30,0 30,30 0,30"), text,
                new XElement(StringResolver.Decode(344112189), new XAttribute(StringResolver.Decode(344112220), "2,0,0,2,10,20"), line));
            List<SheetElement> placed = Parse(canvas, fonts).SelectMany(primitive => primitive.Build(0, 0)).ToList();
            Glyph clipped = Assert.Single(placed.OfType<Glyph>());
            MapRegion drawn = Assert.Single(placed.OfType<MapRegion>());
            Assert.Equal(new[] { 12d, -26d, 1d, 0xFF0000, 0xFF0000 }, new[] { drawn.Points[0].X, drawn.Points[0].Y, drawn.LineWidth, drawn.Order, drawn.Layer });
            // A path with no stroke keeps no stroke thickness, whatever its thickness attribute says.
            line.Attribute(StringResolver.Decode(344112275)).Remove();
            line.Add(new XAttribute(StringResolver.Decode(344112246), "#00FF00"));
            Assert.Equal(0, Assert.IsType<MapRegion>(Parse(line).Single().Build(0, 0).Single()).LineWidth);
            Assert.Equal(new[] { 12d, -26d }, new[] { clipped.Position.X, clipped.Position.Y });
            Assert.Equal(new[] { "-1,-31", "31,-31", "31,1", "-1,1", "-1,-31" }, Assert.Single(clipped.Paths).Select(p => p.X + "," + p.Y));
        }

        // A canvas whose clip is a box (four corners) cuts an outline segment by segment: each
        // part inside is kept as it stands, and an outline that leaves the box and comes back
        // gets no line along the box's edge between where it left and where it returned.
        [Fact]
        public void A_box_clip_keeps_the_inside_parts_of_a_line_that_leaves_and_returns()
        {
            Assert.Equal(new[] { "1,5-5,5", "5,8-1,8" }, BoxClippedEdges("M 1,5 L 8,5 8,8 1,8"));
            // Each edge of the box cuts a line that crosses it where it crosses: the left (x = 0),
            // the bottom (y = 0) and the top (y = 10).
            Assert.Equal(new[] { "0,2-1,3", "1,3-4,1", "4,1-3.5,0", "2,10-3,8" }, BoxClippedEdges("M -1,1 L 1,3 4,1 2,-3 M 1,12 L 3,8"));
        }

        // The edges in the page's own coordinates (Y down).
        private static List<string> BoxClippedEdges(string geometry)
        {
            var path = new XElement(StringResolver.Decode(344075498),
                new XAttribute(StringResolver.Decode(344091095), geometry),
                new XAttribute(StringResolver.Decode(344112275), "#000000"));
            var canvas = new XElement(StringResolver.Decode(344112189), new XAttribute(StringResolver.Decode(344112215), "M 0,0 L 5,0 5,10 0,10"), path);
            List<GeometryFactory.Primitive> primitives = Parse(canvas);
            MapRegion line = Assert.IsType<MapRegion>(Assert.Single(primitives.Single().Build(0, 0)));

            var edges = new List<string>();
            for (int i = 0; i + 1 < line.EdgeIndices.Count; i += 2)
            {
                Double2 a = line.Points[line.EdgeIndices[i]], b = line.Points[line.EdgeIndices[i + 1]];
                edges.Add(a.X + "," + -a.Y + "-" + b.X + "," + -b.Y);
            }
            return edges;
        }

        // A page path notched from its lower edge (in the region's Y-up frame each notch's tip is a
        // vertex where the sweep splits the outline) is filled all but its notches: each tip's
        // diagonal goes to the helper the sweep last set on the edge to its left.
        [Fact]
        public void A_page_path_notched_from_its_lower_edge_is_filled_all_but_its_notches()
        {
            MapRegion comb = ReadPath("M 0,0 L 12,0 12,10 11,10 10,5 9,10 7,10 6,3 5,10 3,10 2,7 1,10 0,10 Z", "#00FF00");
            // A notch's tip below an edge that bulges in from the right joins the bulge's vertex,
            // which the sweep made the helper of the edge on their left.
            MapRegion bulge = ReadPath("M 0,-10 L 10,-10 3,-6 10,-2 10,0 7,0 6,-3 5,0 0,0 Z", "#00FF00");

            Assert.Equal(120 - 15, Area(comb.Points, comb.TriangleIndices), 6);
            Assert.Equal(69, Area(bulge.Points, bulge.TriangleIndices), 6);
        }

        // A sheet's drawing that stays inside its title block (ShapeFactory.CreateDocument with the
        // box export's sheet settings) is placed by the title block's corner: that corner is the
        // page's origin and the opposite one its far corner, wherever the title block stands. A
        // sheet over 14400 points wide (6 m) gets a page divided down to that limit, drawn to scale.
        [Fact]
        public void A_sheets_drawing_inside_its_title_block_is_placed_by_the_title_blocks_corner()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            foreach (var titleBlock in new[] { new Bounds2D(new Double2(0.1, 0.05), new Double2(0.52, 0.347)), new Bounds2D(new Double2(0.1, 0.05), new Double2(6.1, 0.347)) })
            {
                var sheet = new DiagramShape();
                sheet.SetLine(titleBlock);
                sheet.SetStroke(FitType.Bounds);

                var (page, transform) = LayOut(sheet, new Double2(0.2, 0.1), new Double2(0.3, 0.2), folder);

                Double2 corner = transform.Transform(titleBlock.Min), opposite = transform.Transform(titleBlock.Max);
                Assert.Equal(new[] { 0d, 0d, Math.Round(page.Width), Math.Round(page.Height) }, new[] { corner.X, corner.Y, opposite.X, opposite.Y }.Select(v => Math.Round(v)));
                Assert.InRange(page.Width, 0, 14400);
            }
            Directory.Delete(folder, true);
        }

        // The page and transform that ReportExporter (as ShapeFactory.CreateDocument runs it) lays
        // out for a drawing of one line from min to max under settings, with the flags the box
        // export sets. The converter tool is not shipped, so the export stops after the page is laid
        // out, and the page script writes its numbers in a hidden format: both are read from the
        // exporter.
        internal static (PageSize page, AffineTransform transform) LayOut(DiagramShape settings, Double2 min, Double2 max, string folder)
        {
            settings.SetFlag(DetailLevel.Fine);
            settings.SetEnabled(true);
            settings.SetTitle(folder);
            var exporter = new ReportExporter();
            exporter.ApplySettings(settings);
            exporter.SetElements(new List<SheetElement> { new LineShape(min, max, 0, 0) }, new List<DrawingLoader.PageLink> { new DrawingLoader.PageLink { PageIndex = 0, Destination = string.Empty } });

            Assert.ThrowsAny<Exception>(() => exporter.ExportToFile(Path.Combine(folder, "drawing.dwfx"), false));

            var fields = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            return ((PageSize)typeof(ReportExporter).GetField("pageSize", fields).GetValue(exporter), (AffineTransform)typeof(ReportExporter).GetField("transform", fields).GetValue(exporter));
        }

        // The upload's file check before a commit (UploadControllerBase.ValidateSelection runs
        // PluginWebFileValidator on each chosen file): a listed sheet the box does not hold yet has
        // no folder and is refused until the page picks one; a file of no kind, or without the path
        // of its folder, is refused too.
        [Fact]
        public void The_upload_refuses_a_file_without_a_box_folder_a_kind_or_a_path()
        {
            var state = Part002aTests.ListUploadFiles(RevitSession.Open().ActiveUIDocument.Document);
            PluginCore.Upload.RPC.Models.PluginWeb_File sheet = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Drawing);
            var check = new PluginWebFileValidator();

            sheet.Path = "Box/Plans";
            Assert.False(check.Validate(sheet).IsValid);
            sheet.FolderID = 5;
            Assert.True(check.Validate(sheet).IsValid);
            sheet.FileAssetType = AssetType.None;
            Assert.False(check.Validate(sheet).IsValid);
            sheet.FileAssetType = AssetType.Drawing;
            sheet.Path = string.Empty;
            Assert.False(check.Validate(sheet).IsValid);
            // An IFC file needs its export configuration.
            sheet.Path = "Box/Plans";
            sheet.FileAssetType = AssetType.IFC;
            Assert.False(check.Validate(sheet).IsValid);
            sheet.IFCConfiguration = "cfg";
            Assert.True(check.Validate(sheet).IsValid);
        }

        // The page script (PageWriter, as ShapeFactory.CreateDocument runs it for a sheet) lists a
        // font's letters once each, writes a text in the DWFx reader's bold flag as bold, not
        // italic, draws an elliptic arc as every segment of its chain, closes the page after its
        // last element, and names the page's offsets by their keys in the values line.
        [Fact]
        public void The_page_script_keeps_a_fonts_letters_a_bold_flag_an_arcs_segments_and_the_page_end()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var arc = new EllipticArc(new Double2(0.2, 0.15), 0, 0.05, 0.02, 0, Math.PI, 0, 0);
            var elements = new List<SheetElement> { arc, new Glyph(new Double2(0.1, 0.1), 0f, 0.0025f, Glyph.GlyphKind.baseline, 0, "Hello", 0, "DejaVu Sans", isHidden: true) };

            string[] lines = PageScript(folder, elements);
            string[] font = Assert.Single(lines, line => line.StartsWith(StringResolver.Decode(344107028))).Split('\t');
            Assert.Equal("Helo".Length, font.Count(field => field == StringResolver.Decode(344100446)));
            string[] text = Assert.Single(lines, line => line.StartsWith(StringResolver.Decode(344100257))).Split('\t');
            Assert.Equal(new[] { ResourceDecoder.GetString(1125785054), ResourceDecoder.GetString(1125795015) }, new[] { text[12], text[13] });
            var chain = new List<Double2>();
            var orders = new List<int>();
            arc.CollectGeometry(ref chain, ref orders, new Bounds2D());
            Assert.True(chain.Count > 4);
            Assert.Equal(chain.Count / 2, lines.Count(line => line.StartsWith(StringResolver.Decode(344100239))));
            // The page the text is drawn on is closed after it, before the values line.
            Assert.Equal(Array.FindIndex(lines, line => line.StartsWith(StringResolver.Decode(344100257))) + 1, Array.FindIndex(lines, line => line.StartsWith(StringResolver.Decode(344100172))));
            // The values line names the page's two offsets by their keys.
            string[] values = Assert.Single(lines, line => line.StartsWith(StringResolver.Decode(344100202))).Split('\t');
            Assert.Subset(new HashSet<string>(values), new HashSet<string> { string.Format(StringResolver.Decode(344100126), 0), string.Format(StringResolver.Decode(344100144), 0) });
            Directory.Delete(folder, true);
        }

        // A drawing saved in the program's own XML form (DrawingLoader's Dvg branch, read by
        // XmlConfigLoader): the root names the file type, the link elements are numbered in file
        // order and the drawing elements inside one take its number as their depth, while an
        // element outside the links carries its own.
        [Fact]
        public void A_saved_drawing_file_gives_its_type_its_numbered_links_and_each_elements_depth()
        {
            XElement Line(int x, params XAttribute[] more) => new XElement(StringResolver.Decode(344089688),
                new XAttribute(StringResolver.Decode(344089669), x + " 0"), new XAttribute(StringResolver.Decode(344089713), x + " 5"), more);
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            new XElement("drawing", new XAttribute("application", "Dvg"),
                new XElement("tableRowType", new XAttribute("tableName", "Plans"), new XAttribute("system", "true")),
                new XElement("tableRowType", new XAttribute("tableName", "Sections"), new XAttribute("system", "false"), Line(1)),
                Line(2, new XAttribute("revitObject", "0"))).Save(path);
            var page = new DrawingLoader.Page();
            DrawingLoader.filetypes type;
            try
            {
                XmlConfigLoader.LoadConfig(path, ref page, out type, new Dictionary<string, string[]>());
            }
            finally
            {
                File.Delete(path);
            }

            Assert.Equal(DrawingLoader.filetypes.Dvg, type);
            Assert.Equal(new[] { "0 Plans True", "1 Sections False" }, page.PageLinks.Select(l => l.PageIndex + " " + l.Destination + " " + l.IsEnabled));
            Assert.Equal(new[] { 1, 0 }, page.Entities.Select(e => e.Depth));
        }

        // A saved drawing's group that holds a group of one line is read once: each element is
        // read by the element that holds it.
        [Fact]
        public void A_saved_drawing_reads_a_nested_group_once()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            XElement line = new XElement(StringResolver.Decode(344089688), new XAttribute(StringResolver.Decode(344089669), "1 0"), new XAttribute(StringResolver.Decode(344089713), "1 5"));
            new XElement("drawing", new XAttribute("application", "Dvg"),
                new XElement("tableRowType", new XAttribute("tableName", "Plans"), new XAttribute("system", "false"),
                    new XElement(StringResolver.Decode(344110456), new XElement(StringResolver.Decode(344110456), line)))).Save(path);
            var page = new DrawingLoader.Page();
            try
            {
                XmlConfigLoader.LoadConfig(path, ref page, out _, new Dictionary<string, string[]>());
            }
            finally
            {
                File.Delete(path);
            }

            NodeGroup outer = Assert.IsType<NodeGroup>(Assert.Single(page.Entities));
            NodeGroup inner = Assert.IsType<NodeGroup>(Assert.Single(outer.Children));
            Assert.IsType<LineShape>(Assert.Single(inner.Children));
        }
}
}
