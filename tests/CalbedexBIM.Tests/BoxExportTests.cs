using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Plugin.Interopability;
using Xunit;

namespace CalbedexBIM.Tests
{
    /// <summary>The box export (ModelExporter): its wizard's compiled pages and the steps that run below it.</summary>
    public class BoxExportTests
    {
        // BexExport's print step: the export's own high-quality, centred, fit-to-page setting is
        // made current; afterwards it is deleted and the user's setting is current again.
        [Fact]
        public void The_export_print_setting_is_made_current_and_removed_afterwards()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            // The user's own setting is current; the in-session one prints at low quality and a zoom.
            using (var t = new Transaction(doc, "user's setting"))
            {
                t.Start();
                doc.PrintManager.PrintSetup.SaveAs("Office A3");
                t.Commit();
            }
            var before = new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Single();
            doc.PrintManager.PrintSetup.CurrentPrintSetting = (PrintSetting)before;
            doc.PrintManager.PrintSetup.InSession.PrintParameters.RasterQuality = RasterQualityType.Low;
            doc.PrintManager.PrintSetup.InSession.PrintParameters.ZoomType = ZoomType.Zoom;

            Assert.True(ModelExporter.ConfigurePrintSettings(doc));
            var setting = Assert.Single(new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Cast<PrintSetting>(), s => s != before);
            Assert.Equal(RasterQualityType.High, setting.PrintParameters.RasterQuality);
            Assert.Equal(ZoomType.FitToPage, setting.PrintParameters.ZoomType);
            Assert.Same(setting, doc.PrintManager.PrintSetup.CurrentPrintSetting);

            ModelExporter.DeleteTemporaryPrintSetting(doc);

            Assert.Same(before, new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Single());
            Assert.Same(before, doc.PrintManager.PrintSetup.CurrentPrintSetting);
        }

        // RunExport's wizard (ExportWizardWindow) builds its ten pages from SetupWizard's markup, and
        // each page loads its own compiled markup as it is built, so a page class without one makes
        // the wizard throw on opening. WPF does not run here, so the add-in's compiled pages are read
        // instead: each one names its own class first, then the classes it places.
        [Fact]
        public void Each_page_class_the_export_wizard_places_has_a_compiled_page_of_its_own()
        {
            var pages = new List<string[]>();
            using (var reader = new System.Resources.ResourceReader(typeof(BoxUpload.UploadSession).Assembly.GetManifestResourceStream("CalbedexBIM.g.resources")))
            {
                foreach (System.Collections.DictionaryEntry page in reader)
                {
                    var bytes = new MemoryStream();
                    ((Stream)page.Value).CopyTo(bytes);
                    pages.Add(Regex.Matches(Encoding.GetEncoding("iso-8859-1").GetString(bytes.ToArray()), @"BoxUpload\.\w+").Cast<Match>().Select(m => m.Value).Distinct().ToArray());
                }
            }
            var slots = pages.Single(p => p.FirstOrDefault() == "BoxUpload.SetupWizard").Skip(1).ToArray();
            Assert.Equal(9, slots.Length); // ten slots, two of them GeometryHelper
            Assert.Empty(slots.Except(pages.Select(p => p.FirstOrDefault())));
        }

        // The drawing step's page (ReportExporter, as ShapeFactory.CreateDocument runs it with the
        // box export's and the upload's settings): a view's page starts empty and grows to its
        // drawing, drawn at its printed size (where on the page rests on the FitType.Page join, so
        // only the size is checked); a sheet whose drawing runs
        // past its title block's sides, or past its top and bottom, gets a page grown that way only,
        // and the drawing is centred on it both ways instead of being placed by the title block's
        // corner.
        [Fact]
        public void A_drawing_larger_than_its_page_grows_the_page_and_a_sheets_drawing_is_centred_on_it()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var view = new DiagramShape();
            view.SetLine(new Bounds2D(Double2.Zero(), Double2.Zero()));
            view.SetStroke(FitType.Page);
            var sheet = new DiagramShape();
            sheet.SetLine(new Bounds2D(Double2.Zero(), new Double2(0.42, 0.297)));
            sheet.SetStroke(FitType.Bounds);
            foreach (var (settings, min, max, size) in new[] { (view, new Double2(0.105, 0.205), new Double2(0.305, 0.355), new Double2(0.2, 0.15)), (sheet, new Double2(-0.04, 0.05), new Double2(0.46, 0.2), new Double2(0.5, 0.297)), (sheet, new Double2(0.1, -0.05), new Double2(0.3, 0.35), new Double2(0.42, 0.4)) })
            {
                var (page, transform) = DrawingTests.LayOut(settings, min, max, folder);
                Assert.Equal(MathUtil.MmToPoints((float)(size.X * 1000)), page.Width, 1);
                Assert.Equal(MathUtil.MmToPoints((float)(size.Y * 1000)), page.Height, 1);
                Double2 corner = transform.Transform(min), opposite = transform.Transform(max);
                Assert.Equal(new[] { max.X - min.X, max.Y - min.Y }.Select(v => Math.Round(MathUtil.MmToPoints((float)(v * 1000)))), new[] { opposite.X - corner.X, opposite.Y - corner.Y }.Select(v => Math.Round(v)));
                if (settings == sheet)
                    Assert.Equal(new[] { Math.Round(page.Width / 2), Math.Round(page.Height / 2) }, new[] { Math.Round((corner.X + opposite.X) / 2), Math.Round((corner.Y + opposite.Y) / 2) });
            }
            Directory.Delete(folder, true);
        }

        // The drawing quota that stops a box export: only new drawings count against what is left.
        [Fact]
        public void An_export_is_refused_when_its_new_drawings_pass_the_site_quota()
        {
            var session = new BoxUpload.UploadSession();
            var site = new PluginCore.RPC.SiteRestrictions { MaxDrawings = 10, UsedDrawings = 7 };
            for (int i = 0; i < 3; i++)
            {
                session.PendingChanges.Add(new BoxUpload.UploadSession.ChangeRecord { Kind = BoxUpload.UploadSession.ChangeRecord.ChangeKind.New });
                session.Changes.Add(new BoxUpload.UploadSession.ChangeRecord { Kind = BoxUpload.UploadSession.ChangeRecord.ChangeKind.Update });
            }
            string message;

            Assert.False(ModelExporter.verifyRegularExportVersion(session, site, out message));
            session.Changes.Add(new BoxUpload.UploadSession.ChangeRecord { Kind = BoxUpload.UploadSession.ChangeRecord.ChangeKind.New });
            Assert.True(ModelExporter.verifyRegularExportVersion(session, site, out message));
            // The refusal names the updated drawings' count as well as the new ones'.
            Assert.Contains(StringResolver.Decode(344142606), message);
        }

        // A drawing's upload metadata goes into the package folder as its metadata file, which
        // names the drawing and the folder it goes to.
        [Fact]
        public void A_drawing_upload_writes_its_metadata_file_into_the_package()
        {
            using (var package = new ModelExporter.PackageFolder())
            {
                var file = new PluginCore.RPC.PririLorFile { Name = "A101.dwfx", FolderID = 5, MasterID = 9, AreaFileID = 11, SelectedStatusID = 3, Properties = new System.Collections.Generic.List<PluginCore.RPC.PririLorProperty> { new PluginCore.RPC.PririLorProperty { PropertyDefinitionMasterID = 41, DummyString = "Design" } } };

                var item = ModelExporter.SaveCadUploadXml(package.GetPath(), file, "S7.dwfx", 7, 13);
                // The item names the file by its name in the package folder: its archive entry.
                Assert.Equal("Calbedex_MetaData.xml", item.Path);

                string xml = File.ReadAllText(Path.Combine(package.GetPath(), item.Path));
                Assert.Contains("A101.dwfx", xml);
                Assert.Contains("S7.dwfx", xml);
                // With its folder, the box file it replaces and its area file, status, upload log,
                // package and box property values.
                var root = System.Xml.Linq.XDocument.Parse(xml).Root;
                Assert.Equal(new[] { "5", "9", "11", "3", "7", "13" }, new[] { "FolderID", "MasterID", "AreaFileID", "StatusCodeID", "UploadLogID", "SelectedPackageID" }.Select(name => (string)root.Attribute(name)));
                Assert.Equal(new[] { "41", "Design" }, root.Descendants().Single(e => e.Attribute("Key") != null).Attributes().Where(a => a.Name == "Key" || a.Name == "Value").Select(a => a.Value));
            }
        }

        // An FM export's metadata file (the main package's when the model may create an upload):
        // the areas page's room/level pairs, where a room without a level has none, the
        // attribute mappings, the two flags, the building and the manual-import flag.
        [Fact]
        public void An_FM_export_maps_each_room_on_a_level_to_that_level()
        {
            var doc = RevitSession.OpenEdited(model => model.Replace("</model>",
                "<element id=\"60\" class=\"Architecture.Room\" name=\"Office\" uniqueId=\"room-60\" category=\"Rooms\" categoryId=\"-2000160\" level=\"11\" />"
                + "<element id=\"61\" class=\"Architecture.Room\" name=\"Unplaced\" uniqueId=\"room-61\" category=\"Rooms\" categoryId=\"-2000160\" /></model>")).ActiveUIDocument.Document;
            var settings = new BoxUpload.UploadSession { ShouldLog = true, ShouldNotify = false, ViewCount = 42 };
            settings.ExtraFields = new RoomExporter().GetRoomLevelPairs(doc);
            settings.ExtraHeaders.Add(Tuple.Create("Area", "Comments"));

            using (var package = new ModelExporter.PackageFolder())
            {
                var item = ModelExporter.SaveFmMetadataXml(package.GetPath(), settings);
                Assert.Equal("Calbedex_MetaData.xml", item.Path);

                var root = System.Xml.Linq.XDocument.Load(Path.Combine(package.GetPath(), item.Path)).Root;
                var room = Assert.Single(root.Element("RoomLevelMappings").Elements());
                Assert.Equal("room-60", (string)room.Attribute("RoomUniqueId"));
                Assert.Equal(doc.GetElement(new ElementId(11)).UniqueId, (string)room.Attribute("LevelUniqueId"));
                var mapping = Assert.Single(root.Element("RoomMappings").Elements());
                Assert.Equal(new[] { "Area", "Comments" }, new[] { (string)mapping.Attribute("CalbedexFmMatchName"), (string)mapping.Attribute("RevitParameterName") });
                Assert.Equal(new[] { "True", "False", "42" }, new[] { (string)root.Attribute("SubmitChanges"), (string)root.Attribute("UpdateAreas"), (string)root.Attribute("BuildingBaseId") });
                Assert.Equal("True", (string)root.Attribute("ManualFmImport"));
            }
        }

        // The packaging step: one archive with the package's own files and the manifest; a
        // linked file stays out of it.
        [Fact]
        public void A_package_zips_its_own_files_and_manifest_without_the_linked_ones()
        {
            string archive;
            using (var package = NewPackage())
            {
                var linked = WriteItem(package, new ConstantNameDescriptor("drawing.dwfx"));
                linked.IsLinked = true;
                package.Items.Add(linked);
                package.Items.Add(WriteItem(package, new MeshFaceEntry("sheet.dwfx", "unique", new BoundingBoxUV(0, 0, 0.42, 0.297), XYZ.Zero, XYZ.BasisX, XYZ.BasisY, null, new byte[0], "A-101")));
                package.ExtraElements.Add(new System.Xml.Linq.XElement("basepoint"));

                package.Export("{3D}");
                archive = package.ArchivePath;

                Assert.Equal(new[] { "curves.xml", "s344066430", "sheet.dwfx" }, EntryNames(package.ArchivePath));
                // The manifest places the model by its origin less the turned base point, and
                // each level at its elevation above the origin.
                var manifest = System.Xml.Linq.XElement.Parse(EntryText(package.ArchivePath, "s344066430"));
                Assert.Equal(new Vector3D(10, 3, 2).Format(StringResolver.Decode(344066777)), (string)manifest.Attribute(StringResolver.Decode(344066734)));
                var level = Assert.Single(manifest.Elements(StringResolver.Decode(344066343)));
                Assert.Equal(new[] { "Level 2", "True", "L2", "12.5" }, new[] { 344077602, 344066387, 344066399, 344066382 }.Select(id => (string)level.Attribute(StringResolver.Decode(id))));
                // It names the project number and angle, the view by name and kind with its base point
                // and extra elements, and lists every file, the linked one included.
                Assert.Equal(new[] { "P1", (Math.PI / 2).ToString(StringResolver.Decode(344066756), System.Globalization.CultureInfo.InvariantCulture) }, new[] { 344066727, 344067058 }.Select(id => (string)manifest.Attribute(StringResolver.Decode(id))));
                var view = manifest.Element(StringResolver.Decode(344066797));
                Assert.Equal(new[] { "{3D}", StringResolver.Decode(344073041), new Vector3D(2, 0, 0).Format(StringResolver.Decode(344066777)) }, new[] { 344066797, 344066329, 344066308 }.Select(id => (string)view.Attribute(StringResolver.Decode(id))));
                Assert.NotNull(view.Element("basepoint"));
                Assert.Equal("drawing.dwfx", (string)manifest.Elements().Single(e => e.Attribute(StringResolver.Decode(344094127)) != null).Attribute(StringResolver.Decode(344094127)));
                Assert.Equal(new[] { "curves.xml", StringResolver.Decode(344094132), "sheet.dwfx" }, manifest.Elements().Select(e => (string)e.Attribute(StringResolver.Decode(344094091))).Where(path => path != null));
                // A sheet's record is placed by the base point.
                Assert.Equal("2.00000000, 0.00000000, 0.00000000", (string)manifest.Elements().Single(e => (string)e.Attribute(StringResolver.Decode(344094091)) == "sheet.dwfx").Attribute("xyz_vector"));
            }
            // Disposing the package removes its archive.
            Assert.False(File.Exists(archive));
        }

        // The native export writes two archives: the main file with the program manifest, and
        // the index with every item that is not a metadata file.
        [Fact]
        public void A_native_package_splits_main_file_and_drawings_into_two_archives()
        {
            using (var package = NewPackage())
            {
                package.IncludeAll = true;
                var main = WriteItem(package, new DimensionedItem("s344066586", 1, 2, 0.5, "<volume center=\"1,2,3\" />"));
                main.IsLinked = true;
                package.Items.Add(main);
                var meta = WriteItem(package, new ConstantNameDescriptor("meta.xml"));
                meta.IsLinked = true;
                package.Items.Add(meta);
                package.ExtraElements.Add(new System.Xml.Linq.XElement("basepoint"));

                package.Export("{3D}");

                Assert.Equal(new[] { "s344066430", "s344066586" }, EntryNames(package.ArchivePath));
                Assert.Equal(new[] { "curves.xml", "s344066430", "s344066586" }, EntryNames(package.SecondArchivePath));
                Assert.Equal(Path.GetFileName(package.SecondArchivePath), package.ArchiveFileName);
                // The program manifest names the project (its unit separator a space), its number and
                // version; the program's entry names the view and its kind, the output suffix and the
                // base point, and holds the extra elements; each linked file is named by its file
                // name (the main file's typed entry is not).
                var program = System.Xml.Linq.XElement.Parse(EntryText(package.ArchivePath, "s344066430"));
                Assert.Equal(new[] { "Office 1", "P1", StringResolver.Decode(344066789) }, new[] { 344066737, 344066727, 344066805 }.Select(id => (string)program.Attribute(StringResolver.Decode(id))));
                var revit = program.Element("revit");
                Assert.Equal(new[] { "{3D}", StringResolver.Decode(344073041), "x", new Vector3D(2, 0, 0).Format(StringResolver.Decode(344066777)) }, new[] { "revit", StringResolver.Decode(344066329), StringResolver.Decode(344066496), StringResolver.Decode(344066308) }.Select(name => (string)revit.Attribute(name)));
                Assert.NotNull(revit.Element("basepoint"));
                Assert.Equal(new[] { "meta.xml" }, program.Elements().Select(e => (string)e.Attribute(StringResolver.Decode(344094127))).Where(name => name != null));
                // The index of the second archive carries the same origin and levels.
                var index = System.Xml.Linq.XElement.Parse(EntryText(package.SecondArchivePath, "s344066430"));
                Assert.Equal(new Vector3D(10, 3, 2).Format(StringResolver.Decode(344066777)), (string)index.Attribute(StringResolver.Decode(344066734)));
                var level = Assert.Single(index.Element(StringResolver.Decode(344066050)).Elements());
                Assert.Equal(new[] { "Level 2", "L2", "12.5" }, new[] { 344077602, 344066496, 344066382 }.Select(id => (string)level.Attribute(StringResolver.Decode(id))));
                // The main file's entry carries its sizes and scale, and its bounding volume renamed
                // to the index's name.
                var mainEntry = index.Elements(StringResolver.Decode(344094255)).Single(e => (string)e.Attribute(StringResolver.Decode(344094091)) == "s344066586");
                Assert.Equal(new[] { "1", "2", "0.5000000000" }, new[] { 344094207, 344094187, 344093723 }.Select(id => (string)mainEntry.Attribute(StringResolver.Decode(id))));
                var volume = mainEntry.Elements().Single();
                Assert.Equal(new[] { StringResolver.Decode(344093735), "1,2,3" }, new[] { volume.Name.LocalName, (string)volume.Attribute("center") });
                // The index names the project number and angle, the project's name, kind, output
                // suffix and version, and each file's entry carries the checksum of its bytes.
                var project = index.Element(StringResolver.Decode(344066558));
                Assert.Equal(new[] { "P1", "Office 1", StringResolver.Decode(344066074), "x", StringResolver.Decode(344066789) }, new[] { (string)index.Attribute(StringResolver.Decode(344066496)) }.Concat(new[] { 344067503, 344066537, 344066496, 344066805 }.Select(id => (string)project.Attribute(StringResolver.Decode(id)))));
                Assert.Equal((Math.PI / 2).ToString(StringResolver.Decode(344066756), System.Globalization.CultureInfo.InvariantCulture), (string)index.Attribute(StringResolver.Decode(344067058)));
                string checksum = HashUtility.ComputeUrlSafeHash(StringResolver.Decode(344066105) + HashUtility.ComputeMd5Base64(Encoding.UTF8.GetBytes("data")));
                Assert.Equal(checksum, (string)index.Elements().Single(e => (string)e.Attribute(StringResolver.Decode(344094091)) == "curves.xml").Attribute(StringResolver.Decode(344094144)));
            }
        }

        // The 3-D model step (GeometryExporter, run by BuildExportPackage and by the upload's model
        // file) writes the model XML and its buffers as parts of one package archive.
        [Fact]
        public void The_model_step_writes_its_geometry_and_buffers_into_one_archive()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            string path = Path.GetTempFileName();
            double area;

            new GeometryExporter().ExportDocument(doc, path, false, true, (View)doc.GetElement(new ElementId(22)), out area, new System.Collections.Generic.List<XYZ>(), 1f, XYZ.Zero, null);

            Assert.Equal(new[] { "Model/Buffer_0000", "Model/Geometry_0001.xml", "[Content_Types].xml" }, EntryNames(path));
            // The model XML names its one data block by that buffer's entry.
            Assert.Equal(new[] { "Buffer_0000" }, System.Xml.Linq.XDocument.Parse(EntryText(path, "Model/Geometry_0001.xml")).Root.Descendants("DataBlock").Select(b => (string)b.Attribute("Index")));
            File.Delete(path);

            // The elements of its three listed categories get their parameters written as Element
            // nodes before any geometry.
            doc = RevitSession.OpenEdited(model => model.Replace("</model>",
                "<element id=\"50\" name=\"Lamp\" category=\"Lighting Fixtures\" categoryId=\"-2001120\"><parameter name=\"Mark\" value=\"L1\" /></element>"
                + "<element id=\"52\" name=\"Switch\" category=\"Lighting Devices\" categoryId=\"-2008087\"><parameter name=\"Mark\" value=\"D1\" /></element>"
                + "<element id=\"51\" name=\"Sign\" category=\"Signs\" categoryId=\"-2000520\"><parameter name=\"Mark\" value=\"S1\" /></element></model>")).ActiveUIDocument.Document;
            new GeometryExporter().ExportDocument(doc, path, false, true, (View)doc.GetElement(new ElementId(22)), out area, new System.Collections.Generic.List<XYZ>(), 1f, XYZ.Zero, null);

            // Each parameter with its value and its display string; each node with no material (-1).
            var nodes = System.Xml.Linq.XDocument.Parse(EntryText(path, "Model/Geometry_0001.xml")).Root.Elements("Element").ToList();
            var marks = nodes.SelectMany(e => e.Elements("Parameter")).Select(p => (string)p.Attribute("Name") + ":" + (string)p.Attribute("Value") + ":" + (string)p.Attribute("ValueString"));
            Assert.Equal(new[] { "Mark:D1:D1", "Mark:L1:L1", "Mark:S1:S1" }, marks.Where(m => m.EndsWith(":L1") || m.EndsWith(":S1") || m.EndsWith(":D1")).OrderBy(m => m));
            Assert.All(nodes, e => Assert.Equal("-1", (string)e.Attribute("MaterialId")));
            File.Delete(path);
        }

        // The model's bounding volume (sent with the main file and used for the overlap check):
        // the footprint turned to its smallest area, its longer side as X, each side padded once;
        // the world volume moves the centre by the base point, turns it and adds the origin.
        [Fact]
        public void The_bounding_volume_is_the_smallest_turned_box_with_its_longer_side_first()
        {
            var bounds = typeof(ModelExporter).GetMethod("ComputeRotatedBounds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            Func<System.Collections.Generic.List<XYZ>, double, string[]> run = (points, rotation) =>
            {
                var args = new object[] { points, new Vector3D(1, 0, 0), 0.5, new Vector3D(100, 0, 0), rotation, null, null };
                bounds.Invoke(null, args);
                return new[] { (string)args[5], (string)args[6] };
            };
            Func<Vector3D, Vector3D, double, string> volume = (center, size, angle) => StringResolver.Decode(344090506) + center.Format("F9") + StringResolver.Decode(344090578)
                + size.Format("F9") + StringResolver.Decode(344090563) + angle.ToString("F9", System.Globalization.CultureInfo.InvariantCulture) + StringResolver.Decode(344090608);
            Func<double, double, AngleMath, System.Collections.Generic.List<XYZ>> box = (width, depth, turn) =>
                new[] { 0d, width }.SelectMany(x => new[] { 1d, 4d }.SelectMany(y => new[] { 0d, depth }.Select(z => turn.Transform(new Vector3D(x, y, z)))))
                .Select(v => new XYZ(v.X, v.Y, v.Z)).ToList();

            // 4 wide and 10 deep: the sides swap and the box turns a quarter.
            float quarter = (float)(Math.PI / 2);
            var volumes = run(box(4, 10, AngleMath.Identity()), Math.PI / 2);
            Assert.Equal(volume(new Vector3D(2, 2.5, 5), new Vector3D(10.5, 3.5, 4.5), quarter), volumes[0]);
            Assert.Equal(volume(new Vector3D(105, 2.5, -3), new Vector3D(10.5, 3.5, 4.5), quarter + Math.PI / 2), volumes[1]);

            // A footprint turned by the sweep's third step is found at that angle.
            float third = 0.1f + 0.1f + 0.1f;
            Assert.Contains(StringResolver.Decode(344090578) + new Vector3D(10.5, 3.5, 4.5).Format("F9") + StringResolver.Decode(344090563) + ((double)third).ToString("F9", System.Globalization.CultureInfo.InvariantCulture),
                run(box(10, 4, AngleMath.RotateAboutY(third)), 0)[0]);

            // No points: no size.
            Assert.Contains(StringResolver.Decode(344090578) + Vector3D.Zero().Format("F9") + StringResolver.Decode(344090563), run(new System.Collections.Generic.List<XYZ>(), 0)[1]);
        }

        private static ModelExporter.PackageFolder NewPackage()
        {
            var package = new ModelExporter.PackageFolder
            {
                ProjectName = "Office\u001F1",
                ProjectNumber = "P1",
                Origin = new Vector3D(10, 3, 0),
                BasePoint = new Vector3D(2, 0, 0),
                Angle = Math.PI / 2,
                LevelInfos = new System.Collections.Generic.List<PluginCore.RPC.LevelInfo> { new PluginCore.RPC.LevelInfo { Name = "Level\u001F2", ExternalID = "L2", Elevation = 15.5, Has3D = true } },
                OutputSuffix = "x"
            };
            package.Items.Add(WriteItem(package, new CommandTitles("curves.xml")));
            return package;
        }

        private static FileNode WriteItem(ModelExporter.PackageFolder package, FileNode item)
        {
            File.WriteAllText(Path.Combine(package.GetPath(), item.Path), "data");
            return item;
        }

        /// <summary>The text of one deflated entry of a zip file, found through its central directory.</summary>
        private static string EntryText(string path, string entry)
        {
            byte[] zip = File.ReadAllBytes(path);
            int end = zip.Length - 22;
            while (BitConverter.ToInt32(zip, end) != 0x06054b50)
            {
                end--;
            }
            int at = BitConverter.ToInt32(zip, end + 16);
            while (Encoding.UTF8.GetString(zip, at + 46, BitConverter.ToUInt16(zip, at + 28)) != entry)
            {
                at += 46 + BitConverter.ToUInt16(zip, at + 28) + BitConverter.ToUInt16(zip, at + 30) + BitConverter.ToUInt16(zip, at + 32);
            }
            int local = BitConverter.ToInt32(zip, at + 42);
            int data = local + 30 + BitConverter.ToUInt16(zip, local + 26) + BitConverter.ToUInt16(zip, local + 28);
            using (var inflated = new System.IO.Compression.DeflateStream(new MemoryStream(zip, data, BitConverter.ToInt32(zip, at + 20)), System.IO.Compression.CompressionMode.Decompress))
            using (var reader = new StreamReader(inflated))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>The entry names of a zip file, sorted, read from its central directory.</summary>
        private static string[] EntryNames(string path)
        {
            byte[] zip = File.ReadAllBytes(path);
            int end = zip.Length - 22;
            while (BitConverter.ToInt32(zip, end) != 0x06054b50)
            {
                end--;
            }
            int count = BitConverter.ToUInt16(zip, end + 10);
            int at = BitConverter.ToInt32(zip, end + 16);
            var names = new string[count];
            for (int i = 0; i < count; i++)
            {
                int nameLength = BitConverter.ToUInt16(zip, at + 28);
                names[i] = Encoding.UTF8.GetString(zip, at + 46, nameLength);
                at += 46 + nameLength + BitConverter.ToUInt16(zip, at + 30) + BitConverter.ToUInt16(zip, at + 32);
            }
            return names.OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        // The drawing step reads a sheet's page (GeometryFactory.ParseElements, as PackageLoader runs
        // it): a nested canvas's transform applies first and its parent's after it, and its box clip
        // is cut to its parent's; a text turns with its transform (Y up, so against the page's
        // turn) and takes its width-to-height stretch, its size following the height; a canvas
        // without a clip of its own keeps its parent's.
        [Fact]
        public void A_page_text_in_nested_canvases_is_placed_turned_stretched_and_clipped_by_both()
        {
            Func<string, System.Xml.Linq.XElement> text = DrawingTests.PageText;
            Func<string, string, object[], System.Xml.Linq.XElement> canvas = (transform, clip, children) => new System.Xml.Linq.XElement(StringResolver.Decode(344112189),
                new System.Xml.Linq.XAttribute(StringResolver.Decode(344112220), transform),
                clip == null ? null : new System.Xml.Linq.XAttribute(StringResolver.Decode(344112215), clip), children);
            var page = canvas("1,0,0,1,100,0", "M 100,0 L 150,0 150,50 100,50", new object[]
            {
                canvas("2,0,0,2,0,0", "M 20,-10 L 80,-10 80,40 20,40", new object[] { text(null) }),
                canvas("0,1,-1,0,0,0", null, new object[] { text(null) }),
                text("2,0,0,1,0,0"),
            });

            var glyphs = DrawingTests.Parse(page, DrawingTests.PageFonts()).SelectMany(primitive => primitive.Build(0, 0)).Cast<Glyph>().ToList();

            Func<List<List<Double2>>, string> outline = paths => string.Join(" ", Assert.Single(paths).Select(p => p.X + "," + p.Y));
            Assert.Equal(new[] { 102d, -6d }, new[] { glyphs[0].Position.X, glyphs[0].Position.Y });
            Assert.Equal("119,-41 151,-41 151,1 119,1 119,-41", outline(glyphs[0].Paths));
            Assert.Equal(new[] { 97d, -1d, Math.Round(-Math.PI / 2, 6) }, new[] { glyphs[1].Position.X, glyphs[1].Position.Y, Math.Round(glyphs[1].Rotation, 6) });
            Assert.Equal("99,-51 151,-51 151,1 99,1 99,-51", outline(glyphs[1].Paths));
            Assert.Equal(new[] { 102d, -3d, 2d, 0.869 * 10 }, new[] { glyphs[2].Position.X, glyphs[2].Position.Y, glyphs[2].Scale, Math.Round(glyphs[2].Size, 4) });
        }

        // The box export measures each drawing by its elements' bounds (DrawingLoader.ComputeBounds,
        // as ModelExporter and ReportExporter call it): a baseline text runs from its position
        // along an estimated width (0.6 of its size a letter) and up its size, dropped by a tenth
        // of its size below the baseline, and both turn with the text.
        [Fact]
        public void A_texts_bounds_run_from_its_baseline_along_its_width_and_height_turned_with_it()
        {
            Func<float, Glyph.GlyphKind, double[]> bounds = (rotation, kind) =>
            {
                var box = DrawingLoader.ComputeBounds(new List<SheetElement> { new Glyph(new Double2(1, 2), rotation, 10f, kind, 0, "Hello", 0, "DejaVu Sans") }, false, false);
                return new[] { box.Min.X, box.Min.Y, box.Max.X, box.Max.Y }.Select(v => Math.Round(v, 4)).ToArray();
            };

            Assert.Equal(new[] { 1d, 1, 31, 11 }, bounds(0, Glyph.GlyphKind.baseline));
            Assert.Equal(new[] { -8d, 2, 2, 32 }, bounds((float)(Math.PI / 2), Glyph.GlyphKind.baseline));
            // A hidden-vertical text is centred on its position: it starts half its width back.
            Assert.Equal(new[] { -14d, 1, 16, 11 }, bounds(0, Glyph.GlyphKind.hiddenvertical));
        }

        // The box export's levels (ApplyLevelUpdates, when the site allows levels) take the level
        // page's records: a record with a box level (LevelName) gives the level that id, group,
        // user type and elevation and moves the drawings on the level's old id to it; a record
        // without one keeps the id and the drawings' link and renames the level to its code; a
        // record for a level the export did not meet is left out.
        [Fact]
        public void The_level_pages_records_move_the_drawings_to_their_box_level_or_rename_a_new_level()
        {
            var session = new BoxUpload.UploadSession();
            session.LevelRecords.Add(new BoxUpload.UploadSession.LevelRecord { ElementId = 1, LevelName = "box-1", LevelCode = "ignored", LevelGroup = "d1", Elevation = 3.5 });
            session.LevelRecords.Add(new BoxUpload.UploadSession.LevelRecord { ElementId = 2, LevelCode = "Roof", LevelGroup = "d2" });
            session.LevelRecords.Add(new BoxUpload.UploadSession.LevelRecord { ElementId = 9, LevelName = "box-9" });
            var levels = new System.Collections.Generic.Dictionary<int, PluginCore.RPC.LevelInfo>
            {
                [1] = new PluginCore.RPC.LevelInfo { ExternalID = "rvt-1", Name = "Level 1" },
                [2] = new PluginCore.RPC.LevelInfo { ExternalID = "rvt-2", Name = "Level 2" }
            };
            var drawings = new[] { "rvt-1", "rvt-2" }.Select(id => new PluginCore.RPC.DrawingInfo { LevelExternalID = id }).ToList();
            var args = new object[] { session, drawings, levels, null };

            typeof(ModelExporter).GetMethod("ApplyLevelUpdates", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, args);

            var updated = (System.Collections.Generic.List<PluginCore.RPC.LevelInfo>)args[3];
            Assert.Equal(new[] { "box-1:Level 1:d1:3.5:True", "rvt-2:Roof:d2:0:False" }, updated.Select(l => l.ExternalID + ":" + l.Name + ":" + l.DefaultDrawingExternalID + ":" + l.Elevation.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + l.Has3D));
            Assert.Equal(new[] { "box-1", "rvt-2" }, drawings.Select(d => d.LevelExternalID));
        }

        // A record's position and axes are written as three comma-separated numbers each, so a
        // coordinate of a thousand or more carries no group separator.
        [Fact]
        public void A_records_vectors_are_written_without_group_separators()
        {
            var record = new XmlSerializableBase("sheet.dwfx", "L", new BoundingBoxUV(0, 0, 1, 1), new XYZ(1234.5, 0, 0), new XYZ(2000, 0, 0), new XYZ(0, 1, 0), null);
            var element = record.ToXml(new Vector3D(0, 0, 0));
            Assert.Equal("1234.50000000, 0.00000000, 0.00000000", (string)element.Attribute("xyz_vector"));
            Assert.Equal("2000.00000000, 0.00000000, 0.00000000", (string)element.Attribute("xc_vector"));
        }
    }
}
