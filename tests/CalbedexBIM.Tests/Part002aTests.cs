using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Plugin.Interopability;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part002aTests
    {
        // The page-message dispatcher: the web page posts "id@method@{key: namespace, args: {...}}",
        // JobWorker looks the namespace up, runs the method on the thread pool and posts the reply.
        public sealed class Greeter : CommandModuleBase
        {
            public override string CommandsNamespace => "greeter";
            public string Hello(string name) => "hello " + name;
        }

        sealed class TextConverter : IValueConverter<object>
        {
            public string ToText(object value) => "error";
            public object FromObject(object value) => value is Exception e ? e.Message : value;
        }

        static readonly string NamespaceKey = StringResolver.Decode(344128403);
        static readonly string Args = ResourceDecoder.GetString(1125835721);

        static string Dispatch(string message, string registeredNamespace) => DispatchAll(registeredNamespace, message)[0];

        static System.Collections.Generic.List<string> DispatchAll(string registeredNamespace, params string[] messages)
        {
            var commands = new ConcurrentDictionary<string, MessageEnvelope<CommandModuleBase, object>>();
            commands[registeredNamespace] = new MessageEnvelope<CommandModuleBase, object>(new Greeter(), new TextConverter());
            var queue = new BlockingCollection<string>();
            var replies = new BlockingCollection<string>();
            using (var stop = new CancellationTokenSource())
            {
                var worker = new JobWorker(stop.Token, commands, queue, replies.Add, (text, error) => replies.Add("logged: " + error));
                var loop = new Thread(worker.RunLoop) { IsBackground = true };
                loop.Start();
                var received = new System.Collections.Generic.List<string>();
                foreach (string message in messages)
                {
                    queue.Add(message);
                    Assert.True(replies.TryTake(out var reply, 10000), "no reply");
                    received.Add(reply);
                }
                stop.Cancel();
                Assert.True(loop.Join(10000), "the loop did not end on cancellation");
                return received;
            }
        }

        internal static JObject Json(string reply, string name)
        {
            string prefix = StringResolver.Decode(344128315) + name + StringResolver.Decode(344128292);
            string suffix = StringResolver.Decode(344128323);
            Assert.StartsWith(prefix, reply);
            Assert.EndsWith(suffix, reply);
            return JObject.Parse(reply.Substring(prefix.Length, reply.Length - prefix.Length - suffix.Length));
        }

        [Fact]
        public void Page_message_for_an_unknown_namespace_is_answered_with_error_code_1()
        {
            string reply = Dispatch("42@Hello@{\"" + NamespaceKey + "\":\"nobody\",\"" + Args + "\":{\"name\":\"box\"}}", "greeter");

            var json = Json(reply, "42");
            Assert.Equal(1, (int)json["result"]);
            Assert.Contains("nobody", (string)json["value"]);
        }
        // A message the loop cannot read (no id, method and payload, or a payload without the
        // namespace key) is logged, and the loop goes on to answer the next one.
        [Fact]
        public void Malformed_page_message_is_logged_and_the_next_one_is_still_answered()
        {
            var replies = DispatchAll("greeter", "no separators", "44@Hello@{\"" + Args + "\":{\"name\":\"box\"}}",
                "43@Hello@{\"" + NamespaceKey + "\":\"greeter\",\"" + Args + "\":{\"name\":\"box\"}}");

            Assert.StartsWith("logged: ", replies[0]);
            Assert.StartsWith("logged: ", replies[1]);
            Assert.Equal("hello box", (string)Json(replies[2], "43")["value"]);
        }
        // The XML-over-HTTP clients: a command is POSTed as XML to server/<command>, and the
        // reply's root carries status, status_descr and the value. The box server is not to be had,
        // so a listener on this machine answers as it does.
        static string Serve(string reply, Func<string, string> call, out XElement received, out string path)
        {
            XElement body = null;
            string requestPath = null, result = null;
            try
            {
                Loopback.Serve(context =>
                {
                    requestPath = context.Request.Url.AbsolutePath;
                    body = XElement.Parse(Loopback.ReadBody(context));
                    Loopback.Reply(context, reply);
                }, url => result = call(url));
                return result;
            }
            finally
            {
                received = body;
                path = requestPath;
            }
        }

        static string Title(string url) => new FmRpcClient(new PluginCore.RPC.RequestInfo { ClientSoftwareName = "tests" }, url).GetTitle();

        [Fact]
        public void Client_posts_the_command_and_reads_the_value_from_the_reply()
        {
            string value = StringResolver.Decode(344073381);
            string title = Serve("<reply status=\"ok\" status_descr=\"\" " + value + "=\"Office\"/>", Title, out var request, out var path);

            Assert.Equal("Office", title);
            Assert.Equal("/" + StringResolver.Decode(344115645), path);
            Assert.Equal("1", (string)request.Attribute("version"));
            // The command carries the client's request info (FmRpcClient.CreateRequest).
            Assert.Equal("tests", (string)request.Element(StringResolver.Decode(344115645)).Element(StringResolver.Decode(344138837)).Attribute("ClientSoftwareName"));
        }

        // A server that cannot be reached is reported like a slow one, with the address asked.
        [Fact]
        public void Client_reports_an_unreachable_server_as_a_timeout_with_its_url()
        {
            var error = Assert.Throws<ApiClient.ApiTimeoutException>(() => Title(Loopback.FreeUrl()));
            Assert.EndsWith("/" + StringResolver.Decode(344115645), error.RequestUrl);

            // A server that answers with an HTTP error is a failed exchange, not a slow server.
            var failed = Assert.Throws<ApiClient.ApiTransportException>(() => Loopback.Serve(context =>
            {
                Loopback.ReadBody(context);
                context.Response.StatusCode = 500;
                context.Response.Close();
            }, url => Title(url)));
            Assert.EndsWith("/" + StringResolver.Decode(344115645), failed.RequestUrl);
        }

        // The upload client sends a file's bytes; 32 bytes or more leave the XML and travel as a
        // numbered part of a multipart body that the XML points at, fewer stay inline.
        static string ServeRaw(Action<string> call, out byte[] body)
        {
            byte[] received = null;
            string contentType = null;
            Loopback.Serve(context =>
            {
                contentType = context.Request.ContentType;
                using (var copy = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(copy);
                    received = copy.ToArray();
                }
                Loopback.Reply(context, "<reply status=\"ok\" status_descr=\"\"/>");
            }, call);
            body = received;
            return contentType;
        }

        [Fact]
        public void Upload_client_moves_large_bytes_into_a_multipart_attachment()
        {
            byte[] large = new byte[40];
            for (int i = 0; i < large.Length; i++) large[i] = (byte)('A' + i % 26);
            string type = ServeRaw(url => new FileUploadClient(url).SendBytes(large, "h1", "a.dwg", "application/dwg"), out byte[] body);

            Assert.StartsWith("multipart/form-data; boundary=LanroRexBoundary", type);
            string text = Encoding.UTF8.GetString(body);
            Assert.Contains("name=\"xml\"\r\nContent-Type: text/xml", text);
            string key = StringResolver.Decode(344109328) + "0";
            Assert.Contains("name=\"" + key + "\"", text);
            Assert.Contains(Encoding.ASCII.GetString(large) + "\r\n--LanroRexBoundary", text);
            Assert.Contains("=\"" + StringResolver.Decode(344094366) + key + "\"", text);

            type = ServeRaw(url => new FileUploadClient(url).SendBytes(new byte[] { 1, 2, 3 }, "h1", "a.dwg", "application/dwg"), out body);
            Assert.Equal("text/xml", type);
            var xml = XElement.Parse(Encoding.UTF8.GetString(body));
            Assert.Equal("h1", (string)xml.Descendants().Single(e => e.Attribute(StringResolver.Decode(344067503)) != null).Attribute(StringResolver.Decode(344067503)));
        }

        // In the multipart body each boundary after the first starts a line of its own, so the
        // XML part ends before the attachment's part begins.
        [Fact]
        public void Upload_client_starts_each_multipart_boundary_on_a_line_of_its_own()
        {
            string type = ServeRaw(url => new FileUploadClient(url).SendBytes(new byte[40], "h1", "a.dwg", "application/dwg"), out byte[] body);

            string boundary = "--" + type.Substring(type.IndexOf("boundary=") + "boundary=".Length);
            string[] parts = Encoding.UTF8.GetString(body).Split(new[] { boundary }, StringSplitOptions.None);
            Assert.Equal(4, parts.Length);
            Assert.EndsWith("\r\n", parts[1]);
            Assert.EndsWith("\r\n", parts[2]);
        }

        // The upload code's box client turns three refusals of the server into typed exceptions
        // (the box export and the upload catch each by its type). Each request names the partner
        // and the CAD program; this one carries the version text it was given.
        [Fact]
        public void Box_client_throws_the_typed_refusal_that_the_server_names()
        {
            XElement request = null;
            void Refuse(int status) => Serve("<reply status=\"" + StringResolver.Decode(status) + "\" status_descr=\"blocked\"/>",
                url => { new ExceptionThrowingComparer("partner", url).RemoveByName("1.0"); return null; }, out request, out _);

            Assert.Equal("blocked", Assert.Throws<FirstMatchException>(() => Refuse(344089481)).Message);
            Assert.Equal("blocked", Assert.Throws<SecondMatchException>(() => Refuse(344089443)).Message);
            Assert.Equal("blocked", Assert.Throws<ThirdMatchException>(() => Refuse(344089488)).Message);
            Assert.Equal("partner", (string)request.Elements().Single().Attribute("PartnerId"));
            Assert.EndsWith(CadProgramRegistry.GetProgram().ToString(), (string)request.Elements().Single().Attribute("cad_program"));
            Assert.Equal("1.0", (string)request.Elements().Single().Attribute("versionInfo"));
        }

        // The comment view's section box is built from six clipping planes in three parallel,
        // mutually perpendicular pairs; other sets of planes give no box. (The corners themselves
        // are scaled through LengthConversion, whose culture is a hidden string: not run here.)
        static PluginCore.RPC.BoxCommentLocationModelClippingPlane Plane(double x, double y, double z, double dx, double dy, double dz) =>
            new PluginCore.RPC.BoxCommentLocationModelClippingPlane { Location = new Vector3D(x, y, z), Direction = new Vector3D(dx, dy, dz) };

        [Fact]
        public void Clipping_planes_that_are_not_three_perpendicular_pairs_give_no_box()
        {
            var planes = new System.Collections.Generic.List<PluginCore.RPC.BoxCommentLocationModelClippingPlane>
            {
                Plane(0, 0, 0, -1, 0, 0), Plane(2, 0, 0, 1, 0, 0),
                Plane(0, 0, 0, 0, -1, -1), Plane(0, 3, 0, 0, 1, 1),
                Plane(0, 0, 0, 0, 0, -1), Plane(0, 0, 4, 0, 0, 1),
            };

            Assert.False(ClippingPlaneSolver.TryBuildCorners(planes, out var corners));
            Assert.Empty(corners);
            Assert.False(ClippingPlaneSolver.TryBuildCorners(planes.GetRange(0, 5), out _));
            planes[5] = Plane(0, 0, 4, 1, 1, 0);
            Assert.False(ClippingPlaneSolver.TryBuildCorners(planes, out _));
        }

        // The upload package: the exported files and a descriptor go into one archive; disposing
        // the package removes its folder and the archive.
        [Fact]
        public void Package_zips_its_files_with_the_descriptor_and_cleans_up()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string archive;
            using (var package = new ExportPackage(dir))
            {
                File.WriteAllText(Path.Combine(dir, "model.xml"), "<model/>");
                package.ProjectName = "Office\u001f1";
                package.ProjectKey = "K1";
                package.Items.Add(new ConstantNameDescriptor("model.xml"));
                // The upload's levels go in with their elevations above the base origin's height.
                package.BaseOrigin = new Vector3D(0, 2.5, 0);
                package.Levels = new System.Collections.Generic.List<PluginCore.RPC.LevelInfo> { new PluginCore.RPC.LevelInfo { Name = "Level\u001f1", ExternalID = "L1", Elevation = 12.5, Has3D = true } };
                // The upload's placement, model elements and external id go in with the command.
                package.Location = new Vector3D(4, 0, 4);
                package.Angle = Math.PI / 2;
                package.ExtraElements.Add(new XElement("site"));
                package.Export(PluginCore.RPC.CADServiceCommandsCADProgramEnum.Revit, "2021", "cmd", "ext-1");

                archive = package.TempArchivePath;
                string descriptorName = StringResolver.Decode(344066430);
                var descriptor = XDocument.Load(Path.Combine(dir, descriptorName)).Root;
                Assert.Equal("Office 1", (string)descriptor.Attribute(StringResolver.Decode(344066737)));
                Assert.Equal("model.xml", (string)descriptor.Element(StringResolver.Decode(344093781)).Attribute(StringResolver.Decode(344094091)));
                var level = descriptor.Element(StringResolver.Decode(344066343));
                Assert.Equal(new[] { "Level 1", "True", "L1", "10" }, new[] { 344077602, 344066387, 344066399, 344066382 }.Select(id => (string)level.Attribute(StringResolver.Decode(id))));
                string entries = Encoding.UTF8.GetString(File.ReadAllBytes(archive));
                Assert.Contains("model.xml", entries);
                Assert.Contains(descriptorName, entries);
                // The offset is the base origin less the location turned by the angle.
                var context = descriptor.Element("revit");
                Assert.Equal(new[] { "cmd", "2021", "ext-1" }, new[] { (string)context.Attribute(StringResolver.Decode(344066329)), (string)context.Attribute("revit"), (string)context.Attribute(StringResolver.Decode(344140107)) });
                Assert.NotNull(context.Element("site"));
                Assert.Equal(new Vector3D(-4, 2.5, 4).Format(StringResolver.Decode(344066777)), (string)descriptor.Attribute(StringResolver.Decode(344066734)));

                Assert.Throws<Exception>(() => new ExportPackage(dir));
            }
            Assert.False(Directory.Exists(dir));
            Assert.False(File.Exists(archive));
        }

        // A multi-sheet package is written in the two-archive layout: the main file with its
        // descriptor, and the sheet descriptor with the sheet items (not the metadata files).
        [Fact]
        public void Multi_sheet_package_writes_the_main_file_and_the_sheets_into_two_archives()
        {
            string main = StringResolver.Decode(344066586);
            using (var package = new ExportPackage())
            {
                foreach (string name in new[] { main, "sheet.xml", "meta.xml" })
                    File.WriteAllText(Path.Combine(package.OutputDirectory, name), name);
                package.ProjectName = "Office";
                package.Items.Add(new DimensionedItem(main, 1, 2, 0.5));
                package.Items.Add(new CommandTitles("sheet.xml"));
                package.Items.Add(new ConstantNameDescriptor("meta.xml"));
                package.SetMultiSheet(true);
                package.ViewKey = "view-1";
                package.BaseOrigin = new Vector3D(0, 2.5, 0);
                package.Levels = new System.Collections.Generic.List<PluginCore.RPC.LevelInfo> { new PluginCore.RPC.LevelInfo { Name = "Level\u001f1", ExternalID = "L1", Elevation = 12.5 } };

                package.Export(PluginCore.RPC.CADServiceCommandsCADProgramEnum.Revit, "2021", "cmd", null);

                string first = Encoding.UTF8.GetString(File.ReadAllBytes(package.TempArchivePath));
                string second = Encoding.UTF8.GetString(File.ReadAllBytes(package.SecondaryArchivePath));
                Assert.Contains(main, first);
                Assert.DoesNotContain("sheet.xml", first);
                Assert.Contains("sheet.xml", second);
                Assert.DoesNotContain("meta.xml", first + second);
                Assert.Equal(Path.GetFileName(package.SecondaryArchivePath), package.SecondaryArchiveName);
                // The main descriptor names the main file; the sheet descriptor the view the package
                // was exported for, and each sheet file with the hash of its bytes.
                var background = XDocument.Load(Path.Combine(package.OutputDirectory, StringResolver.Decode(344066434))).Root;
                Assert.Equal(main, (string)background.Element(StringResolver.Decode(344066509)).Attribute(StringResolver.Decode(344094091)));
                var sheets = XDocument.Load(Path.Combine(package.OutputDirectory, StringResolver.Decode(344066468))).Root;
                Assert.Equal("view-1", (string)sheets.Element(StringResolver.Decode(344066558)).Attribute(StringResolver.Decode(344066496)));
                string sheetHash = HashUtility.ComputeUrlSafeHash(StringResolver.Decode(344066105) + HashUtility.ComputeMd5Base64(Encoding.UTF8.GetBytes("sheet.xml")));
                Assert.Equal(sheetHash, (string)sheets.Elements().Single(e => (string)e.Attribute(StringResolver.Decode(344094091)) == "sheet.xml").Attribute(StringResolver.Decode(344094144)));
                // The sheet descriptor lists the levels, elevations above the base origin's height.
                var level = sheets.Element(StringResolver.Decode(344066050)).Element(StringResolver.Decode(344066061));
                Assert.Equal(new[] { "Level 1", "L1", "10" }, new[] { 344077602, 344066496, 344066382 }.Select(id => (string)level.Attribute(StringResolver.Decode(id))));
            }
        }

        // The building model check of the building pages: a model with its building and base ids
        // passes; no model at all is one failure, reported without running the rules on nothing.
        [Fact]
        public void Building_model_check_passes_a_complete_model_and_answers_a_missing_one_with_one_failure()
        {
            var model = new PluginCore.Shared.Models.BuildingModel { BuildingID = 3, BuildingBaseID = 7, Name = "North" };
            Assert.True(new BuildingModelValidator(false).ValidateAndReport(model, MessageBoxOptions.Default).IsValid);

            var missing = new BuildingModelValidator(true).Validate((PluginCore.Shared.Models.BuildingModel)null);
            Assert.False(missing.IsValid);
            Assert.Single(missing.Errors);
            Assert.StartsWith(StringResolver.Decode(344135938), missing.Errors[0].ErrorCode);
        }

        // Upload policies: a policy tags each file of its asset types with one new box property;
        // running it again adds nothing, and files of other types are left alone.
        [Fact]
        public void UploadPolicyTagsEachFileOfItsAssetTypeOnce()
        {
            var drawing = new PluginCore.Upload.RPC.Models.PluginWeb_File { FileAssetType = AssetType.Drawing };
            var model = new PluginCore.Upload.RPC.Models.PluginWeb_File { FileAssetType = AssetType.Model };
            var files = new System.Collections.Generic.List<PluginCore.Upload.RPC.Models.PluginWeb_File> { drawing, model };
            FileUploadPolicy policy = new FileTextProperty();

            policy.ProcessFiles(files);
            policy.ProcessFiles(files);

            Assert.Equal(-992, Assert.Single(drawing.Properties).PropertyDefinitionMasterID);
            Assert.Empty(model.Properties);
        }

        // The upload page's file list (BuildingUploadState.PopulateSession through UploadFileListBuilder): the
        // box is asked for the files of the model's sheets, and a sheet the box already holds takes
        // that file's name, version and folder, with its last upload date from the export settings;
        // the model view becomes a model file and its child only when the box holds a model file.
        internal static BuildingUploadState ListUploadFiles(Autodesk.Revit.DB.Document doc, params PluginCore.RPC.CAD_BoxFile[] boxFiles) => ListUploadFiles(doc, null, boxFiles);

        // The page's own columns (no box data), each having read the listed files, as the page's
        // ApplyColumnVisibility first has them do.
        internal static System.Collections.Generic.List<FileUploadPolicy> ProcessedColumns(BuildingUploadState state)
        {
            var columns = state.BuildColumns(new DefaultViewModel(), null);
            columns.ForEach(column => column.ProcessFiles(state.UploadedFiles));
            return columns;
        }

        static BuildingUploadState ListUploadFiles(Autodesk.Revit.DB.Document doc, PluginCore.RPC.ViewBuildingModel boxModel, params PluginCore.RPC.CAD_BoxFile[] boxFiles)
        {
            var mapper = new XmlObjectMapper();
            string sheetId = doc.GetElement(new Autodesk.Revit.DB.ElementId(30)).UniqueId;
            var settings = new PluginCore.RPC.DrawingExportSettings
            {
                Sheets = new System.Collections.Generic.List<PluginCore.RPC.ViewFragment> { new PluginCore.RPC.ViewFragment { DrawingExternalID = sheetId, SheetName = "Ground Floor", UploadedDate = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc) } },
                Views = new System.Collections.Generic.List<PluginCore.RPC.ViewFragment>(),
                BuildingModel = boxModel
            };
            var model = new PluginCore.Shared.Models.BuildingModel { BuildingID = 3, BuildingModelID = 4, BuildingBaseID = 9, ExternalID = "m-1", FileName = "Office.rvt" };
            return ListUploadFiles(doc, model, settings, boxFiles.ToList(), null);
        }

        // The upload page filled for the model from a box that answers the file search with
        // boxFiles and the export settings with settings (handing each request to requests).
        static BuildingUploadState ListUploadFiles(Autodesk.Revit.DB.Document doc, PluginCore.Shared.Models.BuildingModel model, PluginCore.RPC.DrawingExportSettings settings, System.Collections.Generic.List<PluginCore.RPC.CAD_BoxFile> boxFiles, Action<string, XElement> requests)
        {
            var mapper = new XmlObjectMapper();
            var state = new BuildingUploadState(model, null);
            Loopback.Serve(context =>
            {
                string path = context.Request.Url.AbsolutePath;
                string body = Loopback.ReadBody(context);
                var reply = new XElement("reply", new XAttribute("status", "ok"), new XAttribute("status_descr", ""));
                requests?.Invoke(path, XElement.Parse(body).Elements().Single());
                if (path.EndsWith("GetViewsI"))
                    reply.Add(mapper.ToElement(boxFiles, "Editor.Models.CL"));
                else if (settings != null)
                    reply.Add(mapper.ToElement(settings, StringResolver.Decode(344073381)));
                else
                    reply.Add(new XElement(StringResolver.Decode(344073381), new XAttribute(StringResolver.Decode(344100665), StringResolver.Decode(344075166))));
                Loopback.Reply(context, reply.ToString());
            }, url =>
            {
                var binder = new TypeNameBinder("token", 7, url, PluginCore.RPC.CADProgramEnum.Revit);
                var client = new CadServiceClient("token", PluginCore.RPC.CADServiceCommandsCADProgramEnum.Revit, url);
                state.InitializeFromRequest(binder, client, model);
                state.PopulateSession(binder, client, new HostAdapter(new RevitProjectDataProvider(doc)), model);
            }, many: true);
            return state;
        }

        [Fact]
        public void Upload_page_lists_the_sheets_with_the_box_files_they_replace()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            string sheetId = doc.GetElement(new Autodesk.Revit.DB.ElementId(30)).UniqueId;
            var sheetFile = new PluginCore.RPC.CAD_BoxFile { ExternalID = sheetId, ExistingBoxName = "A101.dwfx", Version = "3", FolderID = 5, Path = "Plans" };

            var state = ListUploadFiles(doc, sheetFile);

            var sheet = Assert.Single(state.UploadedFiles, f => f.Guid == sheetId);
            Assert.Equal(new[] { "A101.dwfx", "3", "Plans", "A101" }, new[] { sheet.FileName, sheet.Version, sheet.Path, sheet.SheetNumber });
            Assert.Equal(5, sheet.FolderID);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc).ToLocalTime().ToString(StringResolver.Decode(344067888)), sheet.LastUpload);
            Assert.Equal("Ground Floor", Assert.Single(state.GetKeyValues(), pair => pair.Key == sheetId).Value);

            // With the box's model file, the model view is listed as the model and its child.
            var boxModelFile = new PluginCore.RPC.CAD_BoxFile { ExternalID = "model", ModelFile = true, FolderID = 5 };
            state = ListUploadFiles(doc, sheetFile, boxModelFile);
            Assert.Equal(3, state.UploadedFiles.Count(f => f.FileAssetType != AssetType.View));
            var model = Assert.Single(state.UploadedFiles, f => f.Guid == state.GetViews().Single().Guid);
            Assert.Equal(AssetType.Model, model.FileAssetType);
            Assert.Equal(5, model.FolderID);
            Assert.Equal(model.Guid, Assert.Single(state.UploadedFiles, f => f.FileAssetType == AssetType.IFC).ParentGuid);
            Assert.Null(model.LastUpload);

            // The box's building model stamps its upload date on the model files when it is the
            // model listed (same external id), and on no file otherwise.
            var uploaded = new DateTime(2023, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            state = ListUploadFiles(doc, new PluginCore.RPC.ViewBuildingModel { ExternalID = model.Guid, UploadedDate = uploaded }, boxModelFile);
            Assert.Equal(new[] { uploaded.ToLocalTime().ToString(StringResolver.Decode(344067888)) }, state.UploadedFiles.Where(f => f.IsModel()).Select(f => f.LastUpload).Distinct());
            state = ListUploadFiles(doc, new PluginCore.RPC.ViewBuildingModel { ExternalID = "another", UploadedDate = uploaded }, boxModelFile);
            Assert.All(state.UploadedFiles.Where(f => f.Guid != sheetId), f => Assert.Null(f.LastUpload));
        }

        // A model the box holds no export settings for (the server answers none) is listed all
        // the same: its sheet has no last upload, and the model-view column fills it.
        [Fact]
        public void Upload_page_lists_the_sheets_of_a_model_without_export_settings()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var model = new PluginCore.Shared.Models.BuildingModel { BuildingID = 3, BuildingModelID = 4, BuildingBaseID = 9, ExternalID = "m-1", FileName = "Office.rvt" };
            var state = ListUploadFiles(doc, model, null, new System.Collections.Generic.List<PluginCore.RPC.CAD_BoxFile>(), null);
            var sheet = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Drawing);
            Assert.Null(sheet.LastUpload);

            var controller = new PageController();
            controller.SetState(state);
            ProcessedColumns(state).OfType<FileAssetTypeProperty>().Single().ApplyToFiles(controller, state.UploadedFiles);
            Assert.NotNull(sheet.GetPropertyIfExists(-997).DropdownValue);
        }

        // The upload page's default columns (FileUploadHandler's DefaultViewModel) on the listed
        // files, before the user commits any: each column's visibility check and the model-view
        // dropdown read the listed files and sheets. (The page's own controller holds a WPF window,
        // so a bare controller hosts the session here.)
        internal sealed class PageController : UploadControllerBase
        {
            protected override void RegisterCommands() { }
            protected override void OnStart() { }
            protected override void OnSessionStopping() { }
            protected override void RegisterHandlers() { }
            protected override void OnDetach() { }
            // As Create<T> hands the controller its export source.
            internal void Open(IExportSource source) => ConfigureInstance(new object[] { source });
        }

        [Fact]
        public void Upload_page_columns_apply_to_the_listed_files_before_any_is_committed()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var state = ListUploadFiles(doc, new PluginCore.RPC.CAD_BoxFile { ExternalID = "model", ModelFile = true, FolderID = 5, Properties = new System.Collections.Generic.List<PluginCore.RPC.CAD_BoxProperty>() });
            var controller = new PageController();
            controller.SetState(state);
            var columns = ProcessedColumns(state);

            // Each column goes on the kinds of file it is for: a view takes a drawing's columns but
            // the model-view choice and the sheet number, the IFC file the model's and its own
            // configuration; the folder, dates and versions go on every file.
            string Columns(AssetType kind) => string.Join(" ", state.UploadedFiles.First(f => f.FileAssetType == kind).Properties.Select(p => p.PropertyDefinitionMasterID).OrderBy(id => id));
            Assert.Equal(new[] { "-997 -996 -991 -990 -989", "-998 -997 -996 -991 -990 -989", "-997 -996 -995 -994 -993 -992 -991 -990 -989", "-996 -995 -994 -993 -991 -990 -989" },
                new[] { AssetType.Model, AssetType.IFC, AssetType.Drawing, AssetType.View }.Select(Columns));

            Assert.True(columns.OfType<FileTextProperty>().Single().CanApply(controller));
            Assert.False(columns.OfType<PropertyProvider>().Single().CanApply(controller));
            Assert.False(columns.OfType<CadBoxPropertyBuilder>().Single().CanApply(controller));

            // The IFC file takes its model-view choices from the listed model file.
            columns.OfType<FileAssetTypeProperty>().Single().ApplyToFiles(controller, state.UploadedFiles);
            var ifc = Assert.Single(state.UploadedFiles, f => f.FileAssetType == AssetType.IFC);
            Assert.NotNull(ifc.GetPropertyIfExists(-997).DropdownValue);
        }

        // The page's export request (UploadServiceCommands.ExportFiles): the files it names are
        // checked and handed to the session with the page's comment, and the upload begins; a
        // request naming a file the page does not list commits nothing.
        [Fact]
        public void Upload_page_commits_the_chosen_files_and_starts_the_upload()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            string sheetId = doc.GetElement(new Autodesk.Revit.DB.ElementId(30)).UniqueId;
            var state = ListUploadFiles(doc, new PluginCore.RPC.CAD_BoxFile { ExternalID = sheetId, ExistingBoxName = "A101.dwfx", Version = "3", FolderID = 5, Path = "Plans" });
            var controller = new PageController();
            controller.SetState(state);
            int started = 0;
            controller.AddUploadCompletedHandler((sender, e) => started++);
            var commands = new PluginCore.Upload.RPC.Commands.UploadServiceCommands(controller);

            commands.ExportFiles(new System.Collections.Generic.List<string> { sheetId, "unknown" }, "first");
            Assert.Equal(0, started);
            Assert.False(state.GetIsLoaded());

            commands.ExportFiles(new System.Collections.Generic.List<string> { sheetId }, "revised plans");
            Assert.Equal(1, started);
            Assert.True(state.GetIsLoaded());
            Assert.Equal(sheetId, Assert.Single(state.GetPluginFiles()).Guid);
            Assert.Equal("revised plans", state.GetUploadToken());
        }

        // The discipline columns follow the page's discipline choice (DisciplineMappingService
        // stores it; the page's next load applies it): a constant goes on every drawing as it is,
        // otherwise each drawing gets the chosen parameter of its own sheet or view.
        [Fact]
        public void Discipline_columns_take_the_constant_or_each_sheets_own_parameter()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var controller = new PageController();
            controller.Open(new RevitProjectDataProvider(doc));
            var state = ListUploadFiles(doc);
            controller.SetState(state);
            var columns = ProcessedColumns(state);
            state.ApplyDisciplineSelection(new PluginCore.Upload.RPC.Models.PluginWeb_DisciplineSelection
            {
                Discipline = "Sheet Number", SubDiscipline = "Sheet Number", ConstantSubDiscipline = true, ConstantValueSubDiscipline = "Arch"
            });
            columns.ForEach(column => { if (column is PropertyProvider || column is CadBoxPropertyBuilder) column.ApplyToFiles(controller, state.UploadedFiles); });

            var sheet = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Drawing);
            Assert.Equal("A101", sheet.GetPropertyIfExists(PropertyProvider.MasterPropertyId).TextValue);
            Assert.Equal("Arch", sheet.GetPropertyIfExists(CadBoxPropertyBuilder.PropertyDefinitionId).TextValue);
            Assert.True(columns.OfType<PropertyProvider>().Single().CanApply(controller));
        }

        // The page's cell edit (ChangePropertyValueForFiles): a value the column refuses (a blank
        // discipline) leaves the file as it was, and the page is told that nothing changed.
        [Fact]
        public void A_cell_edit_the_column_refuses_leaves_the_file_as_it_was()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var state = ListUploadFiles(doc);
            var controller = new PageController();
            controller.SetState(state);
            ProcessedColumns(state);
            var sheet = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Drawing);
            sheet.GetPropertyIfExists(PropertyProvider.MasterPropertyId).TextValue = "A";
            var commands = new PluginCore.Upload.RPC.Commands.UploadServiceCommands(controller);

            Assert.False(commands.ChangePropertyValueForFiles(new System.Collections.Generic.List<string> { sheet.Guid }, PropertyProvider.MasterPropertyId, " "));
            Assert.Equal("A", sheet.GetPropertyIfExists(PropertyProvider.MasterPropertyId).TextValue);
        }

        // The model-view column's first choice (FileAssetTypeProperty.ApplyToFiles): a drawing the
        // box holds no choice for takes its sheet's first plan viewport, and a model whose stored
        // view is gone keeps a choice (the page reads the chosen entry of every file).
        [Fact]
        public void Model_view_column_preselects_the_first_viewport_and_keeps_a_choice_for_a_stored_view_that_is_gone()
        {
            var doc = RevitSession.OpenEdited(model => model.Replace("views=\"20\"", "views=\"20,21\"").Replace("</model>",
                "<element id=\"31\" class=\"Viewport\" name=\"Level 1\" category=\"Viewports\" categoryId=\"-2000510\" view=\"20\" sheet=\"30\" box=\"0,0,1,1\" />"
                + "<element id=\"32\" class=\"Viewport\" name=\"Level 2\" category=\"Viewports\" categoryId=\"-2000510\" view=\"21\" sheet=\"30\" box=\"2,0,3,1\" /></model>")).ActiveUIDocument.Document;
            var state = ListUploadFiles(doc, new PluginCore.RPC.CAD_BoxFile { ExternalID = "model", ModelFile = true, FolderID = 5, Properties = new System.Collections.Generic.List<PluginCore.RPC.CAD_BoxProperty>() });
            var controller = new PageController();
            controller.SetState(state);
            var columns = ProcessedColumns(state);
            state.GetExportSettings().Sheets.Clear();
            state.GetExportSettings().BuildingModel = new PluginCore.RPC.ViewBuildingModel { MainUpload = new PluginCore.RPC.ViewFragment { GeometrySelection = "99" + StringResolver.Decode(344077573) } };
            columns.OfType<FileAssetTypeProperty>().Single().ApplyToFiles(controller, state.UploadedFiles);

            Assert.Equal("Level 1", FileAssetTypeProperty.GetSelectedEntry(state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Drawing)).DisplayValue);
            var model = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Model);
            Assert.Same(model.GetPropertyIfExists(-997).DropdownValue.Entries[0], FileAssetTypeProperty.GetSelectedEntry(model));
        }

        // A model with rooms is listed as one whose views carry rooms (BuildingUploadState's layout
        // flag, which the upload's model step reads to send the rooms with the model).
        [Fact]
        public void Upload_list_marks_a_model_with_rooms()
        {
            Assert.False(ListUploadFiles(RevitSession.Open().ActiveUIDocument.Document).HasLayoutConflict);
            var doc = RevitSession.OpenEdited(model => model.Replace("</model>",
                "<element id=\"60\" class=\"Architecture.Room\" name=\"Office\" category=\"Rooms\" categoryId=\"-2000160\" level=\"10\" /></model>")).ActiveUIDocument.Document;
            Assert.True(ListUploadFiles(doc).HasLayoutConflict);
        }

        // The upload page's search for the box files it may replace (UploadFileListBuilder): with the
        // session's token, user and program, with the model listed, by the listed model's own name,
        // in the model's base building, and without a building model id while the model has none
        // (0). The export settings it first asks for are those of the model's building and model.
        [Fact]
        public void Upload_page_searches_the_box_by_the_listed_models_name()
        {
            var doc = RevitSession.OpenEdited(text => text.Replace("C:\\Projects\\Office.rvt", "/projects/Office.rvt")).ActiveUIDocument.Document;
            var model = new PluginCore.Shared.Models.BuildingModel { BuildingID = 3, BuildingBaseID = 9, ExternalID = "m-1", FileName = "Old.rvt" };
            XElement search = null, settings = null;
            string settingsPath = null;
            ListUploadFiles(doc, model, new PluginCore.RPC.DrawingExportSettings { Sheets = new System.Collections.Generic.List<PluginCore.RPC.ViewFragment>(), Views = new System.Collections.Generic.List<PluginCore.RPC.ViewFragment>() }, new System.Collections.Generic.List<PluginCore.RPC.CAD_BoxFile>(),
                (path, request) => { if (path.EndsWith("GetViewsI")) search = request; else { settings = request; settingsPath = path; } });

            Assert.Equal(new[] { "token", "7", "True", "Office", "0", "9" }, new[] { "serviceToken", "userId", "forceUpload", "revitAuth", "revitLinkId", "projectId" }.Select(name => (string)search.Attribute(name)));
            Assert.EndsWith("Revit", (string)search.Attribute("program"));
            Assert.Equal(new[] { "3", "0" }, new[] { "projectId", "localId" }.Select(name => (string)settings.Attribute(name)));
            // It is sent under the command that 005's copy of the client sends for the same call.
            Assert.Equal("/" + StringTable.Get(-417496777), settingsPath);
        }

        // The box may leave out a box file's optional members (DataMember(IsRequired = false)):
        // the upload page's file search still reads the file, with those members unset; a file
        // that sends them keeps them, a 0 id as none.
        [Fact]
        public void Box_file_search_reads_a_file_that_leaves_out_its_optional_members()
        {
            var statuses = new System.Collections.Generic.List<PluginCore.RPC.KeyValueIntString> { new PluginCore.RPC.KeyValueIntString { Key = 1, Value = "WIP" } };
            var files = new XmlObjectMapper().ToElement(new System.Collections.Generic.List<PluginCore.RPC.CAD_BoxFile> { new PluginCore.RPC.CAD_BoxFile { ExternalID = "s", Version = "3", FolderID = 5 },
                new PluginCore.RPC.CAD_BoxFile { ExternalID = "t", SelectableStatusKeyValues = statuses, AreaFileID = 0 } }, "Editor.Models.CL");
            var first = files.Elements().First();
            foreach (string name in new[] { "ExistingBoxName", "AreaFileID", "StatusCodeRequired", "SelectableStatusKeyValues", "SelectedStatusID" })
            {
                first.Attributes(name).Remove();
                first.Elements(name).Remove();
            }
            System.Collections.Generic.List<PluginCore.RPC.CAD_BoxFile> read = null;
            Serve(new XElement("reply", new XAttribute("status", "ok"), new XAttribute("status_descr", ""), files).ToString(), url =>
            {
                read = new TypeNameBinder("token", 7, url, PluginCore.RPC.CADProgramEnum.Revit).SearchFiles(new System.Collections.Generic.List<PluginCore.RPC.KeyValueStringString>(), true, "Office", null, 9);
                return null;
            }, out _, out _);

            var file = read[0];
            Assert.Equal(new[] { "s", "3", null }, new[] { file.ExternalID, file.Version, file.ExistingBoxName });
            Assert.Equal(5, file.FolderID);
            Assert.Null(file.SelectableStatusKeyValues);
            Assert.Equal("WIP", Assert.Single(read[1].SelectableStatusKeyValues).Value);
            // The box's 0 for a nullable id (no area file) reads back as none.
            Assert.Null(read[1].AreaFileID);
        }
    }
}
