using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Revit;
using Newtonsoft.Json.Linq;
using TalbeZa.SharedCommands;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part002cTests
    {
        [Fact]
        public void Box_extraction_is_offered_for_an_open_project_only()
        {
            var availability = new BexExportAvailability();
            var project = RevitSession.Open();
            Assert.True(availability.IsCommandAvailable(project, new CategorySet()));

            var family = RevitSession.Open();
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "<model title=\"Chair\" family=\"true\" />");
            family.ActiveUIDocument = new UIDocument(Document.Open(path));
            File.Delete(path);
            Assert.False(availability.IsCommandAvailable(family, new CategorySet()));

            project.ActiveUIDocument = null;
            Assert.False(availability.IsCommandAvailable(project, new CategorySet()));
        }

        // The shared web-page providers (TalbeZa.SharedCommands) answer the embedded page through
        // the bridge's JobWorker: the page posts "id@method@{namespace, args}", the worker finds
        // the module registered under that namespace and runs the method with the named args. The
        // reply names fields as the page's contracts and the calls into the page do (camel case).
        internal static string Post(CommandModuleBase module, string id, string method, string args, List<Exception> logged = null)
        {
            var registered = new ConcurrentDictionary<string, MessageEnvelope<CommandModuleBase, object>>();
            registered[module.CommandsNamespace] = new MessageEnvelope<CommandModuleBase, object>(module, new JobTests.PassThrough());
            var queue = new BlockingCollection<string>();
            var replies = new BlockingCollection<string>();
            using (var stop = new CancellationTokenSource())
            {
                var worker = new JobWorker(stop.Token, registered, queue, replies.Add, (text, error) => { logged?.Add(error); replies.Add(null); });
                var loop = new Thread(worker.RunLoop) { IsBackground = true };
                loop.Start();
                queue.Add(id + "@" + method + "@{\"" + StringResolver.Decode(344128403) + "\":\"" + module.CommandsNamespace + "\",\""
                    + ResourceDecoder.GetString(1125835721) + "\":" + args + "}");
                Assert.True(replies.TryTake(out var reply, 10000), "no reply");
                stop.Cancel();
                loop.Join(10000);
                return reply;
            }
        }

        static JToken Value(string reply, string id) => Part002aTests.Json(reply, id)["value"];

        [Fact]
        public void Project_selector_page_lists_the_sites_and_hands_the_chosen_one_to_the_host()
        {
            WebViewProject chosen = null;
            var commands = new ProjectSelectorCommands
            {
                GetProjectsAction = () => new List<WebViewProject> { new WebViewProject { ID = 7, Name = "Harbour" } },
                SelectProjectAction = project => chosen = project
            };

            var listed = Value(Post(commands, "1", "GetProjects", "{}"), "1");
            Assert.Equal(7, (int)listed[0]["id"]);
            Assert.Equal("Harbour", (string)listed[0]["name"]);

            Post(commands, "2", "SelectProject", "{\"webViewProject\":{\"id\":7,\"name\":\"Harbour\"}}");
            Assert.Equal(7, chosen.ID);
            Assert.Equal("Harbour", chosen.Name);
        }

        [Fact]
        public void Message_box_page_reads_the_box_and_reports_the_clicked_button()
        {
            int clicked = -1;
            var commands = new MessageBoxCommands
            {
                MessageBoxInfo = new MessageBoxCommands.MessageBoxComponentInfo { MessageBoxHeaderText = "Upload" },
                OnMessageBoxButtonClickAction = id => clicked = id
            };

            Assert.Equal("Upload", (string)Value(Post(commands, "3", "GetMessageBoxInfo", "{}"), "3")["messageBoxHeaderText"]);
            Post(commands, "4", "OnMessageBoxButtonClick", "{\"buttonID\":2}");
            Assert.Equal(2, clicked);
        }

        [Fact]
        public void Message_box_page_asking_before_the_host_set_the_box_gets_no_answer_and_the_error_is_logged()
        {
            var logged = new List<Exception>();
            Assert.Null(Post(new MessageBoxCommands(), "5", "GetMessageBoxInfo", "{}", logged));
            Assert.Contains(logged, e => e.ToString().Contains("message box info hasn't been set"));
        }

        // A canvas's clip keeps the parts of an outline that lie inside it: the clip is grown a
        // little (by the line's weight) before the lines are cut, so lines on its edge stay too.
        [Fact]
        public void A_canvas_clip_keeps_the_lines_inside_it()
        {
            XElement Line(string data) => new XElement(StringResolver.Decode(344075498),
                new XAttribute(StringResolver.Decode(344091095), data),
                new XAttribute(StringResolver.Decode(344112275), "#000000"));
            var canvas = new XElement(StringResolver.Decode(344112189), new XAttribute(StringResolver.Decode(344112215), "M 0,0 L 5,0 5,10 0,10 Z"), Line("M 1,5 L 4,5"), Line("M 0,2 L 0,8"));
            var lines = DrawingTests.Parse(canvas).SelectMany(shape => shape.Build(0, 0)).Cast<MapRegion>().ToList();

            Assert.Equal(new[] { 1d, 4d }, lines[0].Points.ConvertAll(p => Math.Round(p.X, 6)));
            Assert.Equal(new[] { -8d, -2d }, lines[1].Points.ConvertAll(p => Math.Round(p.Y, 6)).OrderBy(y => y));
        }

        // The upload page's parameter list (its GetNames, through the export source's GetWarnings):
        // the names of the views' text, integer and element-id parameters that have a value, with
        // the parameters bound in the project, once each and sorted; number parameters and empty
        // texts are left out.
        [Fact]
        public void Upload_page_parameter_list_names_the_views_and_bound_parameters_once_sorted()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "<model title=\"Office\"><element id=\"10\" class=\"Level\" name=\"Level 1\" category=\"Levels\" categoryId=\"-2000240\" />"
                + "<element id=\"20\" class=\"ViewPlan\" name=\"Level 1\" category=\"Views\" categoryId=\"-2000279\" level=\"10\">"
                + "<parameter name=\"Discipline\" type=\"String\" value=\"Arch\" /><parameter name=\"Comments\" type=\"String\" value=\"\" />"
                + "<parameter name=\"View Scale\" type=\"Double\" value=\"100\" /><parameter name=\"Detail Number\" type=\"Integer\" value=\"3\" /></element>"
                + "<element id=\"30\" class=\"ViewSheet\" name=\"Ground Floor\" category=\"Sheets\" categoryId=\"-2003100\" sheetNumber=\"A101\" views=\"20\">"
                + "<parameter name=\"Discipline\" type=\"String\" value=\"Arch\" /><parameter name=\"Phase\" type=\"ElementId\" value=\"10\" /></element>"
                + "<element id=\"40\" class=\"Element\" name=\"Basic Wall\" category=\"Walls\" categoryId=\"-2000011\"><parameter name=\"Mark\" type=\"String\" value=\"W1\" /></element></model>");
            var doc = Document.Open(path);
            File.Delete(path);
            var wall = doc.GetElement(new ElementId(40));
            var walls = new CategorySet();
            walls.Insert(wall.Category);
            doc.ParameterBindings.Insert(wall.ParametersMap["Mark"].Definition, RevitSession.Open().Application.Create.NewInstanceBinding(walls));

            UploadExportTests.RunOnOwnContext(() =>
            {
                ThreadMarshal.CaptureContext();
                Assert.Equal(new[] { "Detail Number", "Discipline", "Mark", "Phase" }, new RevitProjectDataProvider(doc).GetWarnings());
                // A file's value for the chosen name is its own view's parameter as shown: an
                // element id shows the element's name.
                var host = new HostAdapter(new RevitProjectDataProvider(doc));
                string sheet = doc.GetElement(new ElementId(30)).UniqueId, plan = doc.GetElement(new ElementId(20)).UniqueId;
                Assert.Equal(new[] { "Level 1", "3" }, new[] { host.TryResolve(sheet, "Phase"), host.TryResolve(plan, "Detail Number") });
            });
        }

        // The external ids that the box export and the upload send for levels (and that the wizard
        // pages match stored drawings by) are salted hashes of the UniqueId: MD5 over the salt's
        // bytes and then the id's UTF-8 bytes, in Base64 without its padding; no salt sends the
        // UniqueId itself.
        [Fact]
        public void A_salted_external_id_is_the_MD5_of_salt_then_id_in_Base64_without_padding()
        {
            Assert.Equal("Z6NdBhhhlNcgOjUUNVcCyg", RevitDocumentHelpers.HashWithSalt("a1b2-level", System.Text.Encoding.UTF8.GetBytes("salt")));
            Assert.Equal("a1b2-level", RevitDocumentHelpers.HashWithSalt("a1b2-level", null));
        }

        // The model step colours each mesh batch (GeometryExporter.GetOrCreateBatch through
        // RevitElementHelper.ToColorValue) from the view's override and the material: the
        // override's colour wins, a material without one is black, and both transparencies combine
        // as opacities (50 % over 20 % gives 60 %); with neither, the batch has no appearance.
        [Fact]
        public void A_mesh_batch_takes_the_override_colour_and_combines_both_transparencies()
        {
            var brick = new Material { Color = new Color(10, 20, 30), Transparency = 20 };
            var red = new ColorOverride();
            red.SetColor(new Color(200, 0, 0));
            red.SetColorIndex(50);
            var halfSeen = new ColorOverride();
            halfSeen.SetColorIndex(40);
            Func<GeometryExporter.MaterialAppearance, int[]> rgba = a => new[] { a.Red, a.Green, a.Blue, a.Transparency };

            Assert.Equal(new[] { 200, 0, 0, 60 }, rgba(RevitElementHelper.ToColorValue(brick, red)));
            Assert.Equal(new[] { 10, 20, 30, 20 }, rgba(RevitElementHelper.ToColorValue(brick, null)));
            Assert.Equal(new[] { 0, 0, 0, 40 }, rgba(RevitElementHelper.ToColorValue(new Material(), halfSeen)));
            Assert.Equal(new[] { -1, -1, -1, -1 }, rgba(RevitElementHelper.ToColorValue(null, null)));
        }

        // The upload page's model file (and its IFC file) is named after the document, less the
        // user's local-copy suffix ("FloorPlan - " and the Revit user name) or the "-Backup"
        // suffix, so every user's copy goes to the box as the one model (the export source's
        // view section, ModelExporter.GetDocumentBaseName and GetDocumentFileName); its tooltip
        // counts the model's rooms, and no rooms give none. (The path has forward slashes: under
        // Mono a Windows path is one file name.)
        [Fact]
        public void The_model_file_is_listed_under_the_models_own_name_with_its_room_count()
        {
            string rooms = "<element id=\"60\" class=\"Architecture.Room\" name=\"Office\" category=\"Rooms\" categoryId=\"-2000160\" level=\"10\" />"
                + "<element id=\"61\" class=\"Architecture.Room\" name=\"Store\" category=\"Rooms\" categoryId=\"-2000160\" level=\"11\" />";
            foreach (var (stored, extra, count) in new[] { ("OfficeFloorPlan - jdoe", "", null), ("Office-Backup", rooms, "2") })
            {
                var app = RevitSession.OpenEdited(model => model.Replace("C:\\Projects\\Office.rvt", "/projects/" + stored + ".rvt").Replace("</model>", extra + "</model>"));
                app.Application.Username = "jdoe";

                var files = Part002aTests.ListUploadFiles(app.ActiveUIDocument.Document, new PluginCore.RPC.CAD_BoxFile { ExternalID = "model", ModelFile = true, FolderID = 5 }).UploadedFiles;

                var model = files.Single(f => f.FileAssetType == AssetType.Model);
                Assert.Equal(new[] { "Office", "Office.rvt", count }, new[] { model.Name, model.FileName, model.ToolTipRooms });
                Assert.Equal("Office.ifc", files.Single(f => f.FileAssetType == AssetType.IFC).FileName);
            }
        }
    }
}
