using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System.Xml.Linq;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class UploadExportTests
    {
        static readonly string FileKey = StringResolver.Decode(344067518);
        static readonly string HashKey = StringResolver.Decode(344067503);

        // The uploader sends each package's archive to the storage id the server handed out: first
        // the id with the archive's hash, then the bytes under the same id and hash.
        [Fact]
        public void Archive_upload_registers_the_storage_id_then_sends_the_bytes()
        {
            byte[] archive = Enumerable.Range(0, 64).Select(i => (byte)('a' + i % 26)).ToArray();
            var paths = new List<string>();
            var bodies = new List<string>();
            Loopback.Serve(context =>
            {
                paths.Add(context.Request.Url.AbsolutePath);
                bodies.Add(Loopback.ReadBody(context));
                // The box takes a moment to answer; the uploader waits the minutes it was given.
                Thread.Sleep(300);
                Loopback.Reply(context, "<reply status=\"ok\" status_descr=\"\"/>");
            }, url => new TimedSession(url, 1).UploadArchive(archive, "model.zip", "id-7", "hash-7"), many: true);

            Assert.Equal(new[] { "/" + StringResolver.Decode(344067458), "/" + StringResolver.Decode(344067544) }, paths);
            var metadata = XElement.Parse(bodies[0]).DescendantsAndSelf().Single(e => e.Attribute(FileKey) != null);
            Assert.Equal("id-7", (string)metadata.Attribute(FileKey));
            Assert.Equal("hash-7", (string)metadata.Attribute(HashKey));
            // The bytes go under the same storage id and hash, typed as an archive (by its name).
            Assert.Contains(Encoding.ASCII.GetString(archive), bodies[1]);
            Assert.Contains(FileKey + "=\"id-7\"", bodies[1]);
            Assert.Contains(HashKey + "=\"hash-7\"", bodies[1]);
            Assert.Matches(StringResolver.Decode(344067579) + "=\"application/(x-)?zip", bodies[1]);
        }

        // A refused upload request becomes the uploader's own exception, which the exporter turns
        // into a failed result; the bytes are not sent after a refused registration.
        [Fact]
        public void Refused_archive_upload_throws_the_uploaders_exception()
        {
            int requests = 0;
            string refused = StringResolver.Decode(344089443);
            var error = Assert.Throws<SecondMatchException>(() => Loopback.Serve(context =>
            {
                requests++;
                Loopback.Reply(context, "<reply status=\"" + refused + "\" status_descr=\"quota\"/>");
            }, url => new TimedSession(url, 1).UploadArchive(new byte[] { 1, 2, 3 }, "model.zip", "id-7", "hash-7"), many: true));

            Assert.Equal("quota", error.Message);
            Assert.Equal(1, requests);
        }

        // The upload's server steps (SubmitFragments: Ping, the storage ids, the fragments) go
        // through TimedCadCommand, which turns the three refusals the upload tells apart into its
        // own exceptions and leaves any other code to ApiClient.
        [Fact]
        public void Upload_server_client_turns_the_three_refusals_into_its_own_exceptions()
        {
            void Ping(string status) => Loopback.Serve(context =>
            {
                Loopback.ReadBody(context);
                Loopback.Reply(context, "<reply status=\"" + status + "\" status_descr=\"refused\"/>");
            }, url => new TimedCadCommand("user:token", CADServiceCommandsCADProgramEnum.Revit, url, 1).Ping());

            Assert.Equal("refused", Assert.Throws<ProtectedTypeBinder.ServiceFaultException>(() => Ping(StringResolver.Decode(344089481))).Message);
            Assert.Throws<ProtectedTypeBinder.RequestFaultException>(() => Ping(StringResolver.Decode(344089443)));
            Assert.Throws<ProtectedTypeBinder.AuthenticationException>(() => Ping(StringResolver.Decode(344089488)));
            Assert.Equal("denied", Assert.Throws<ApiClient.ServiceFaultException>(() => Ping("denied")).ErrorCode);
        }

        // The upload's own steps stand where the drawing exporter's would; each records that it ran.
        sealed class RecordingExporter : UploadExporter
        {
            public readonly List<string> Steps = new List<string>();
            public string Cancel;
            public readonly List<ExportPackage> Packages = new List<ExportPackage>();
            void Step(string step) { Steps.Add(step); if (step == Cancel) SetCancelled(true); }
            public RecordingExporter() : base(CADServiceCommandsCADProgramEnum.Revit, "1.0", "2021") { }
            public override void PrepareExport() => Step("prepare");
            public PluginWeb_ExportResult ModelResult;
            public override PluginWeb_ExportResult ExportModelFile(ExportPackage package, UploadSession session, PluginWeb_File file) { Step("model"); Packages.Add(package); return ModelResult; }
            public override PluginWeb_ExportResult ExportIfcFile(ExportPackage package, UploadSession session, PluginWeb_File file) { Step("ifc"); Packages.Add(package); return null; }
            public override void OnModelFileStarted(ExportPackage package, UploadSession session) => Step("model started");
            public override void OnModelPartStarted(ExportPackage package, UploadSession session) => Step("part started");
            public override void OnModelPartCompleted(ExportPackage package, UploadSession session) => Step("part done");
            public override void OnIfcFileStarted(ExportPackage package, UploadSession session) => Step("ifc started");
            // As ExportUtilities does, the drawing's archive is named in the package's notes.
            public override PluginWeb_ExportResult ExportDrawingFile(ExportPackage package, UploadSession session, PluginWeb_File file) { Step("drawing"); package.Notes = file.ExternalID + ".zip"; Packages.Add(package); return null; }
            public override void OnDrawingFileStarted(ExportPackage package, UploadSession session, PluginWeb_File file) => Step("drawing started");
        }

        static PluginWeb_ExportResult Upload(RecordingExporter exporter, int maxDrawings, int usedDrawings, int newDrawings, int sharedDrawings, Action<UploadSession> configure = null)
        {
            var session = new UploadSession();
            session.SetSessionToken("user:token");
            session.SetSiteRestrictions(new SiteRestrictions { MaxDrawings = maxDrawings, UsedDrawings = usedDrawings });
            session.UploadModel = new ExportContext();
            session.DrawingPackage = new UploadBatch();
            var shared = new Dictionary<string, string>();
            for (int i = 0; i < newDrawings + sharedDrawings; i++)
            {
                session.DrawingPackage.Files.Add(new PluginWeb_File { ExternalID = "d" + i });
                if (i >= newDrawings) shared["d" + i] = "file" + i;
            }
            session.DrawingPackage.SetMetadata(shared);
            configure?.Invoke(session);
            // The upload first sweeps the session folders of processes no longer running; Mono reads
            // a process's name only when asked and throws for one that exited meanwhile, so the
            // folders are removed here (as the sweep would) and the sweep has nothing to compare.
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(AppPaths.CreateTempFile())), true);
            return exporter.ExecuteUpload(session);
        }

        // Runs test on a plain synchronisation context of its own, which the upload and the page's
        // host adapter capture as the host's UI context, and puts the caller's back afterwards.
        internal static void RunOnOwnContext(Action test)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            try
            {
                test();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        // Before any export the upload checks the site's drawing quota: drawings the box already
        // holds are not counted again, and an upload over the quota is refused with the counts.
        [Fact]
        public void Upload_over_the_drawing_quota_is_refused_before_anything_is_exported()
        {
            RunOnOwnContext(() =>
            {
                string refusal = StringResolver.Decode(344069414);
                var exporter = new RecordingExporter();
                var result = Upload(exporter, 10, 7, 4, 0);
                Assert.Equal(ExportStatus.FAILED, result.Status);
                Assert.StartsWith(refusal, result.Message);
                Assert.Equal(new[] { "prepare" }, exporter.Steps);

                // Three new drawings and one the box holds fit the same quota.
                result = Upload(exporter = new RecordingExporter(), 10, 7, 3, 1);
                Assert.False(result.Message.StartsWith(refusal));

                // Without the site's restrictions (the server sent none) the quota cannot be
                // checked, and the upload is refused as well.
                result = Upload(exporter = new RecordingExporter(), 10, 0, 1, 0, session => session.SetSiteRestrictions(null));
                Assert.Equal(SettingsCatalog.Translate(StringResolver.Decode(344068690)), result.Message);
                Assert.Equal(new[] { "prepare" }, exporter.Steps);
            });
        }

        // The model step (ExportModel): the model file and then its IFC file each go into a package
        // of their own (the model's in the two-archive layout) with the metadata of its own box file,
        // the model's hooks run around its export, and the model is reported done under its box
        // file's id. A cancel stops the upload before its next step. (The drawings step that follows
        // ends in a WPF prompt, which does not run here.)
        [Fact]
        public void An_upload_exports_the_model_then_its_IFC_file_and_a_cancel_stops_it()
        {
            RunOnOwnContext(() =>
            {
                void Model(UploadSession session)
                {
                    session.SetHasSurroundings(true);
                    session.UploadModel.Files = new List<PluginWeb_File>
                    {
                        new PluginWeb_File { ExternalID = "m", FileAssetType = AssetType.Model },
                        new PluginWeb_File { ExternalID = "i", FileAssetType = AssetType.IFC }
                    };
                    session.PririLorFiles = new List<PririLorFile>
                    {
                        new PririLorFile { ExternalID = "i", FolderID = 6, Properties = new List<PririLorProperty>() },
                        new PririLorFile { ExternalID = "m", Name = "Office.rvt", FolderID = 4, MasterID = 2, ModelFile = true, SelectedStatusID = 3, AreaFileID = 8,
                            Properties = new List<PririLorProperty> { new PririLorProperty { PropertyDefinitionMasterID = 41, DummyString = "Design" }, new PririLorProperty { PropertyDefinitionMasterID = -997, DummyString = "{3D}" } } }
                    };
                    session.SetSelectedLevelId(7);
                    session.SetActiveLevelId(9);
                }

                var exporter = new RecordingExporter();
                var reported = new List<string>();
                exporter.AddResultHandler((sender, e) => reported.Add(e.GetResult().FileID + " " + e.GetResult().Status));
                Upload(exporter, 0, 0, 0, 0, Model);

                Assert.Equal(new[] { "prepare", "model", "model started", "part started", "part done", "ifc started", "ifc" }, exporter.Steps);
                Assert.Equal(new[] { "m " + ExportStatus.SUCCESS }, reported);
                Assert.Equal(new[] { true, false }, exporter.Packages.Select(p => p.GetMultiSheet()));
                Assert.Equal(new[] { "4", "6" }, exporter.Packages.Select(p => (string)XElement.Load(Path.Combine(p.OutputDirectory, StringResolver.Decode(344066586))).Attribute("FolderID")));
                // The model's metadata (AddSheetFile) also names its box file, master, status and area
                // file, the upload log and the package, and carries its box properties, not the page's
                // own columns (no master definition); the package lists the metadata file.
                var metadata = XElement.Load(Path.Combine(exporter.Packages[0].OutputDirectory, StringResolver.Decode(344066586)));
                Assert.Equal(new[] { "Office.rvt", "2", "3", "8", "7", "9" }, new[] { "Filename", "MasterID", "StatusCodeID", "AreaFileID", "UploadLogID", "SelectedPackageID" }.Select(name => (string)metadata.Attribute(name)));
                Assert.Equal(new[] { "41 Design" }, metadata.Descendants().Where(e => e.Attribute("Key") != null).Select(e => e.Attribute("Key").Value + " " + e.Attribute("Value").Value));
                Assert.Contains(exporter.Packages[0].Items, item => item.Path == StringResolver.Decode(344066586));
                exporter.Packages.ForEach(p => p.Dispose());

                exporter = new RecordingExporter { Cancel = "part started" };
                var result = Upload(exporter, 0, 0, 0, 0, Model);
                Assert.Equal(new[] { "prepare", "model", "model started", "part started" }, exporter.Steps);
                Assert.Equal(SettingsCatalog.Translate(StringResolver.Decode(344143446)), result.Message);
                exporter.Packages.ForEach(p => p.Dispose());

                // A cancel once the model's package is made removes that package from the disk (the
                // model's report needs a listener, as the page always has).
                exporter = new RecordingExporter { Cancel = "ifc" };
                exporter.AddResultHandler((sender, e) => { });
                result = Upload(exporter, 0, 0, 0, 0, Model);
                Assert.Equal(SettingsCatalog.Translate(StringResolver.Decode(344143446)), result.Message);
                Assert.False(Directory.Exists(exporter.Packages[0].OutputDirectory));
                exporter.Packages.ForEach(p => p.Dispose());
            });
        }

        // A model whose export fails is reported failed under its box file's id, and the upload
        // stops there: no success for it, none of its later steps, and the upload fails.
        [Fact]
        public void A_failed_model_export_is_reported_and_stops_the_upload()
        {
            RunOnOwnContext(() =>
            {
                var exporter = new RecordingExporter { ModelResult = PluginWeb_ExportResult.Failed(ExportStatus.FAILED, "no model", string.Empty, false, string.Empty) };
                var reported = new List<string>();
                exporter.AddResultHandler((sender, e) => reported.Add(e.GetResult().FileID + " " + e.GetResult().Status));
                var result = Upload(exporter, 0, 0, 0, 0, session =>
                {
                    session.SetHasSurroundings(true);
                    session.UploadModel.Files = new List<PluginWeb_File> { new PluginWeb_File { ExternalID = "m", FileAssetType = AssetType.Model } };
                    session.PririLorFiles = new List<PririLorFile> { new PririLorFile { ExternalID = "m", FolderID = 4, ModelFile = true, Properties = new List<PririLorProperty>() } };
                });

                Assert.Equal(new[] { "prepare", "model" }, exporter.Steps);
                Assert.Equal(new[] { "m " + ExportStatus.FAILED }, reported);
                Assert.Equal(ExportStatus.FAILED, result.Status);
                exporter.Packages.ForEach(p => p.Dispose());
            });
        }

        // The drawings step (ExportDrawings): each drawing goes into a package of its own whose
        // metadata (AddSheetFile) names the drawing's archive, which the drawing export left in the
        // package's notes, and the drawing is reported done under its external id.
        [Fact]
        public void A_drawings_upload_metadata_names_its_archive()
        {
            RunOnOwnContext(() =>
            {
                var exporter = new RecordingExporter();
                var reported = new List<string>();
                exporter.AddResultHandler((sender, e) => reported.Add(e.GetResult().FileID + " " + (string)XElement.Load(Path.Combine(exporter.Packages.Last().OutputDirectory, StringResolver.Decode(344066586))).Attribute("DbePdfFilePath")));
                Upload(exporter, 10, 0, 1, 0, session => session.PririLorFiles = new List<PririLorFile> { new PririLorFile { ExternalID = "d0", FolderID = 5, Properties = new List<PririLorProperty>() } });

                Assert.Equal(new[] { "prepare", "drawing", "drawing started" }, exporter.Steps);
                Assert.Equal(new[] { "d0 d0.zip" }, reported);
                exporter.Packages.ForEach(p => p.Dispose());
            });
        }

        static ExportPackage Package(bool multiSheet, params FileNode[] items)
        {
            var package = new ExportPackage { ViewKey = "view-1" };
            package.SetMultiSheet(multiSheet);
            foreach (FileNode item in items)
            {
                File.WriteAllText(Path.Combine(package.OutputDirectory, item.Path), "data");
                package.Items.Add(item);
            }
            return package;
        }

        // Before a package is written, every item must be a non-empty file of its directory, and a
        // multi-sheet (model) package must carry its linked archive, except in a full upload.
        [Fact]
        public void Package_check_needs_every_item_on_disk_and_a_model_package_its_linked_archive()
        {
            using (var package = Package(false, new ConstantNameDescriptor("meta.xml")))
            {
                Assert.True(new ModelFileValidator(false).Validate(package).IsValid);

                File.Delete(Path.Combine(package.OutputDirectory, "meta.xml"));
                Assert.False(new ModelFileValidator(false).Validate(package).IsValid);
            }

            using (var bare = Package(true, new ConstantNameDescriptor("meta.xml")))
            {
                Assert.False(new ModelFileValidator(false).Validate(bare).IsValid);
                Assert.True(new ModelFileValidator(true).Validate(bare).IsValid);
            }

            var model = new ConstantNameDescriptor("model.zip") { IsLinked = true };
            using (var linked = Package(true, new ConstantNameDescriptor("meta.xml"), model))
            {
                linked.SecondaryArchiveName = model.Path;
                Assert.True(new ModelFileValidator(false).Validate(linked).IsValid);

                // Without the archive's name, or with a name that is not on disk, each archive rule
                // refuses with its own message.
                linked.SecondaryArchiveName = null;
                Assert.EndsWith(StringResolver.Decode(344130593), new ModelFileValidator(false).Validate(linked).Errors[0].ErrorMessage);
                linked.SecondaryArchiveName = "missing.zip";
                Assert.EndsWith(StringResolver.Decode(344130653), new ModelFileValidator(false).Validate(linked).Errors[0].ErrorMessage);
            }
        }

        // A site whose primary preset names no metadata service cannot take an upload's metadata.
        [Fact]
        public void Profile_without_a_metadata_service_is_blocked()
        {
            Assert.False(new FormatProfile().IsBlocked());
            Assert.True(new FormatProfile(StringResolver.Decode(344119537)).IsBlocked());
        }
        // The upload page reads the model through its export source: the sheets to upload with
        // their plan viewports (each with its level), the 3-D views a model file can take, and a
        // file's discipline value from its view's parameters.
        [Fact]
        public void Export_source_lists_the_sheets_with_their_plan_viewports()
        {
            var doc = RevitSession.OpenEdited(model => model.Replace("</model>",
                "<element id=\"31\" class=\"Viewport\" name=\"Level 1\" category=\"Viewports\" categoryId=\"-2000510\" view=\"20\" sheet=\"30\" box=\"0,0,1,1\" /></model>")).ActiveUIDocument.Document;
            var host = new HostAdapter(new RevitProjectDataProvider(doc));

            var sheet = host.GetSheets().Single(d => d.Description != null);
            Assert.Equal("Ground Floor", sheet.Name);
            Assert.Equal("A101", sheet.Description);
            var viewport = sheet.GetItems().Single();
            Assert.Equal("Level 1", viewport.Name);
            Assert.Equal(doc.GetElement(new Autodesk.Revit.DB.ElementId(10)).UniqueId, viewport.Description);

            Assert.Equal(new[] { "{3D}" }, host.GetViews().Single().GetItems().Select(m => m.Name));

            // A file's discipline value is the named parameter of its view; without a parameter
            // name there is none.
            Assert.Equal("A101", host.TryResolve(sheet.Guid, "Sheet Number"));
            Assert.Equal(string.Empty, host.TryResolve(sheet.Guid, "Discipline"));
            Assert.Null(host.TryResolve(sheet.Guid, null));
        }

        // The upload page's model-view column (-997): with no model view stored, the model file's
        // dropdown picks the active 3-D view (the entries carry the views' element ids, as the
        // exporter reads them back); else it preselects what the last upload stored (the text
        // before the stored selection's delimiter): a drawing the viewport of its sheet, the model
        // file its 3-D view, and an empty stored selection the non-BIM choice. The page's cell
        // edit sends an entry's key (a JSON number): the file takes that entry, and a key the
        // column does not hold changes nothing. (The level column that a drawing's choice fills
        // reads the levels through UnitConversion, whose culture is a hidden string: not run here.)
        [Fact]
        public void Model_file_preselects_the_active_3D_view_or_the_stored_choice_and_takes_the_pages_choice_by_key()
        {
            var doc = RevitSession.OpenEdited(model => model.Replace("activeView=\"20\"", "activeView=\"23\"").Replace("views=\"20\"", "views=\"20,21\"").Replace("</model>",
                "<element id=\"23\" class=\"View3D\" name=\"Site\" category=\"Views\" categoryId=\"-2000279\" />"
                + "<element id=\"31\" class=\"Viewport\" name=\"Level 1\" category=\"Viewports\" categoryId=\"-2000510\" view=\"20\" sheet=\"30\" box=\"0,0,1,1\" />"
                + "<element id=\"32\" class=\"Viewport\" name=\"Level 2\" category=\"Viewports\" categoryId=\"-2000510\" view=\"21\" sheet=\"30\" box=\"2,0,3,1\" /></model>")).ActiveUIDocument.Document;
            var state = Part002aTests.ListUploadFiles(doc, new CAD_BoxFile { ExternalID = "model", ModelFile = true, FolderID = 5, Properties = new List<CAD_BoxProperty>() });
            var form = new Part002aTests.PageController();
            form.SetState(state);
            var columns = Part002aTests.ProcessedColumns(state);
            var modelView = columns.OfType<FileAssetTypeProperty>().Single();
            modelView.ApplyToFiles(form, state.UploadedFiles);

            var file = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Model);
            var selected = FileAssetTypeProperty.GetSelectedEntry(file);
            Assert.Equal("Site", selected.DisplayValue);
            Assert.Equal("23", selected.Id);

            var sheet = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Drawing);
            string after = StringResolver.Decode(344077573) + "<UserSelections />";
            state.GetExportSettings().Sheets.Single().GeometrySelection = doc.GetElement(new Autodesk.Revit.DB.ElementId(32)).UniqueId + after;
            state.GetExportSettings().BuildingModel = new ViewBuildingModel { MainUpload = new ViewFragment { GeometrySelection = "22" + after } };
            modelView.ApplyToFiles(form, state.UploadedFiles);
            Assert.Equal("Level 2", FileAssetTypeProperty.GetSelectedEntry(sheet).DisplayValue);
            Assert.Equal("{3D}", FileAssetTypeProperty.GetSelectedEntry(file).DisplayValue);
            state.GetExportSettings().BuildingModel.MainUpload.GeometrySelection = string.Empty;
            modelView.ApplyToFiles(form, state.UploadedFiles);
            Assert.Equal(FileAssetTypeProperty.ModelTypeName, FileAssetTypeProperty.GetSelectedEntry(file).DisplayValue);

            // (The page's cell edit reaches the column through ProcessFiles, whose update of the page
            // is a WPF window's: the column is asked directly.)
            string message = null;
            long key = file.GetPropertyIfExists(-997).DropdownValue.Entries.Single(e => e.DisplayValue == "{3D}").Key.Value;
            Assert.False(modelView.TryValidateFile(form, file, key + 1, ref message));
            Assert.True(modelView.TryValidateFile(form, file, key, ref message));
            Assert.Equal("{3D}", form.GetPropertyValue(file.Guid, -997));
            // The page reads all of a file's values: a column's as it shows them, a box property
            // that no column takes (as the box file hands them on) as its text.
            file.Properties.Add(new CAD_BoxProperty { PropertyDefinitionMasterID = 77, TextValue = "Design" });
            var values = form.GetPropertyValues(file.Guid).ToDictionary(pair => pair.Key, pair => pair.Value);
            Assert.Equal(new[] { "{3D}", "Design" }, new[] { values[-997], values[77] });
        }

        // A drawing's model-view choice "no viewport" (the headless entry) clears the drawing's
        // level column (-995) instead of looking up a level.
        [Fact]
        public void Drawing_without_a_viewport_clears_its_level()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var state = Part002aTests.ListUploadFiles(doc);
            var form = new Part002aTests.PageController();
            form.SetState(state);
            var columns = Part002aTests.ProcessedColumns(state);
            var modelView = columns.OfType<FileAssetTypeProperty>().Single();
            modelView.ApplyToFiles(form, state.UploadedFiles);

            var sheet = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Drawing);
            var level = sheet.GetPropertyIfExists(-995);
            level.TextValue = "Level 1:0.00m";
            string message = null;
            var headless = sheet.GetPropertyIfExists(-997).DropdownValue.Entries.Last();
            Assert.True(modelView.TryValidateFile(form, sheet, headless.Key, ref message));
            Assert.Equal(string.Empty, level.TextValue);
        }

        // A drawing's level column (-995) takes the level of the view named by the value; a value
        // that names no view is refused.
        [Fact]
        public void A_drawings_level_column_refuses_a_value_naming_no_view()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var state = Part002aTests.ListUploadFiles(doc);
            var form = new Part002aTests.PageController();
            form.SetState(state);
            // (The views come from the host through UnitConversion, whose culture is a hidden
            // string: the page is given an empty view list.)
            typeof(BuildingUploadState).GetMethod("SetExportBlocks", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(state, new object[] { new List<PluginInfo>() });
            var level = Part002aTests.ProcessedColumns(state).OfType<CommonStrings>().Single();
            var sheet = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Drawing);
            Assert.NotNull(sheet.GetPropertyIfExists(-995));
            string message = null;
            Assert.False(level.TryValidateFile(form, sheet, "No such view", ref message));
        }

        // The page's columns fill the listed files (ApplyColumnVisibility, the end of
        // GetUploadComponentInfo): a sheet the box does not hold yet (folder -1) gets an editable
        // folder cell reading "no folder" and its sheet number; a folder the page then picks sets
        // the file's folder and its path from the root. The folder column is a text column, as
        // the path it holds.
        [Fact]
        public void A_sheet_without_a_box_folder_takes_the_folder_the_page_picks()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var state = Part002aTests.ListUploadFiles(doc);
            var form = new Part002aTests.PageController();
            form.SetState(state);
            var columns = state.BuildColumns(new DefaultViewModel(), null);
            state.SetUploadLayout(new PluginWeb_UploadLayout { CustomColumns = columns.Select(PluginWeb_CustomColumn.PluginColumnFromBoxProperty).ToList() });
            // (The level column, CommonStrings, asks the session's server client for the level map.)
            state.ApplyColumnVisibility(form, columns.Where(c => !(c is CommonStrings)).ToList(), null);

            var sheet = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Drawing);
            var folder = sheet.GetPropertyIfExists(-996);
            Assert.True(folder.IsEditable);
            Assert.Equal(SettingsCatalog.Translate(StringResolver.Decode(344130016)), folder.TextValue);
            Assert.Equal(PropertyTypeEnum.Text, state.GetUploadLayout().CustomColumns.Single(c => c.PropertyDefinitionMasterId == -996).ValueType);
            Assert.Equal("A101", sheet.GetPropertyIfExists(-992).TextValue);
            Assert.False(state.GetUploadLayout().CustomColumns.Single(c => c.PropertyDefinitionMasterId == -998).IsVisible);

            state.SetFolders(new List<PluginWeb_Folder> { new PluginWeb_Folder { ID = 1, Name = "Box", Children = new List<PluginWeb_Folder> {
                new PluginWeb_Folder { ID = 4, Name = "Models", ParentID = 1, Children = new List<PluginWeb_Folder>() },
                new PluginWeb_Folder { ID = 5, Name = "Plans", ParentID = 1, Children = new List<PluginWeb_Folder>() } } } });
            string message = null;
            Assert.True(columns.OfType<BoxPropertyBuilder>().Single().TryValidateFile(form, sheet, 5L, ref message));
            Assert.Equal(5, sheet.FolderID);
            Assert.Equal("Box" + StringResolver.Decode(344073795) + "Plans", sheet.Path);
            Assert.Equal(sheet.Path, folder.TextValue);

            // A model with no sheet or printable view hides the sheet-number column (-992).
            state = Part002aTests.ListUploadFiles(RevitSession.OpenEdited(model => model.Replace("class=\"View", "class=\"Element\" kind=\"View")).ActiveUIDocument.Document);
            form.SetState(state);
            state.SetUploadLayout(new PluginWeb_UploadLayout { CustomColumns = columns.Select(PluginWeb_CustomColumn.PluginColumnFromBoxProperty).ToList() });
            state.ApplyColumnVisibility(form, columns.Where(c => !(c is CommonStrings)).ToList(), null);
            Assert.False(state.GetUploadLayout().CustomColumns.Single(c => c.PropertyDefinitionMasterId == -992).IsVisible);
        }

        // The box's own columns (the upload data PrepareUpload returns) join the page's columns:
        // each goes on the files of the kinds it is required for (a model property on the model
        // and its IFC file, not on drawings), and a value the page enters is what the page then
        // reads back for that file.
        [Fact]
        public void A_box_column_goes_on_the_files_of_its_kinds_and_keeps_the_value_entered()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var state = Part002aTests.ListUploadFiles(doc, new CAD_BoxFile { ExternalID = "model", ModelFile = true, FolderID = 5, Properties = new List<CAD_BoxProperty>() });
            var form = new Part002aTests.PageController();
            form.SetState(state);
            var phase = new CAD_BoxProperty { PropertyDefinitionMasterID = 41, PropertyName = "Phase", PropertyType = PropertyTypeEnum.Text, RequiredForAssetTypes = new List<AssetTypeEnum> { AssetTypeEnum.Model } };
            var sheetSize = new CAD_BoxProperty { PropertyDefinitionMasterID = 42, RequiredForAssetTypes = new List<AssetTypeEnum> { AssetTypeEnum.Drawing } };
            var uploadData = new CAD_BoxUploadData
            {
                Columns = new List<PririLorColumn> { new PririLorColumn { PropertyDefinitionMasterID = 41, ColumnWidth = 80 }, new PririLorColumn { PropertyDefinitionMasterID = 42 } },
                Properties = new List<CAD_BoxProperty> { new CAD_BoxProperty { PropertyDefinitionMasterID = 40, RequiredForAssetTypes = new List<AssetTypeEnum>() }, phase, sheetSize }
            };
            var columns = state.BuildColumns(new DefaultViewModel(), uploadData).OfType<BoxPropertyEditor>().ToList();
            columns.ForEach(c => c.ProcessFiles(state.UploadedFiles));
            var column = columns.Single(c => c.GetPropertyDefinitionId() == 41);

            Assert.Equal(2, state.UploadedFiles.Count(f => f.GetPropertyIfExists(41) != null));
            Assert.All(state.UploadedFiles.Where(f => f.IsDrawing()), f => Assert.Null(f.GetPropertyIfExists(41)));
            Assert.NotNull(state.UploadedFiles.Single(f => f.FileAssetType == AssetType.IFC).GetPropertyIfExists(41));
            // A drawing property goes on the sheets and on the views, and on no model file.
            Assert.All(state.UploadedFiles, f => Assert.Equal(f.IsDrawing(), f.GetPropertyIfExists(42) != null));
            var model = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Model);
            string message = null;
            Assert.True(column.TryValidateFile(form, model, "Design", ref message));
            Assert.Equal("Design", form.GetPropertyValue(model.Guid, 41));
        }

        // The upload page's preview of a listed file (GetPreviewData): a drawing or view shows its
        // image, the model file (no image) its rooms count, the IFC file its IFC configuration.
        [Fact]
        public void Upload_page_preview_shows_the_image_the_rooms_and_the_IFC_configuration()
        {
            var doc = RevitSession.OpenEdited(model => model.Replace("</model>",
                "<element id=\"60\" class=\"Architecture.Room\" name=\"Office\" category=\"Rooms\" categoryId=\"-2000160\" level=\"10\" /></model>")).ActiveUIDocument.Document;
            RunOnOwnContext(() =>
            {
                ThreadMarshal.CaptureContext();
                var state = Part002aTests.ListUploadFiles(doc, new CAD_BoxFile { ExternalID = "model", ModelFile = true, FolderID = 5, Properties = new List<CAD_BoxProperty>() });
                var form = new Part002aTests.PageController();
                form.Open(new RevitProjectDataProvider(doc));
                form.SetState(state);
                var columns = Part002aTests.ProcessedColumns(state);
                columns.OfType<IfcConfigProperty>().Single().ApplyToFiles(form, state.UploadedFiles);
                var commands = new PluginCore.Upload.RPC.Commands.UploadServiceCommands(form);
                PluginWeb_FilePreview Preview(AssetType type) => commands.GetPreviewData(state.UploadedFiles.First(f => f.FileAssetType == type).Guid);

                Assert.NotEmpty(Preview(AssetType.Drawing).Image.Data);
                Assert.NotEmpty(Preview(AssetType.View).Image.Data);
                var model = Preview(AssetType.Model);
                Assert.Null(model.Image);
                Assert.Equal("1", model.DisplayProperties.Single(p => p.Key == SettingsCatalog.Translate(StringResolver.Decode(344144253))).Value);
                Assert.Equal(StringResolver.Decode(344140269), Preview(AssetType.IFC).DisplayProperties.Single(p => p.Key == StringResolver.Decode(344134291)).Value);
            });
        }
    }
}
