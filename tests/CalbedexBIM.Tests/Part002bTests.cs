using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Autodesk.Revit.UI;
using FluentValidation;
using Plugin.Interopability;
using PluginCore.RPC;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part002bTests
    {
        // Login installs ValidationLanguageManager: while enabled, validator messages are the
        // server's texts, read through the text catalog that Handlers initializes.
        [Fact]
        public void Validator_messages_are_the_catalog_texts_while_enabled()
        {
            SettingsCatalog.Initialize("", "", "catalog", (language, key) => new TextPair { First = key, Second = "text of " + key + " {0}" }, true);
            var messages = new ValidationLanguageManager { Enabled = true };

            Assert.Equal("text of NotEmptyValidator {0}", messages.GetString("NotEmptyValidator"));
            messages.Enabled = false;
            Assert.Equal("NotEmptyValidator", messages.GetString("NotEmptyValidator"));
        }

        // The server clients (ApiClient and its subclasses) send requests written by the XML mapper
        // and read replies back through it. (Enums and number lists are left out here: their
        // separators are hidden strings, which the stand-in does not decode.)
        public sealed class Inner { public string Name; }
        public sealed class Reply
        {
            public int Count;
            public string Title;
            public double? Ratio;
            public bool Done;
            public DateTime When;
            public Inner Child;
            public List<string> Values;
        }

        [Fact]
        public void A_server_reply_reads_back_what_the_mapper_wrote()
        {
            var mapper = new XmlObjectMapper();
            var sent = new Reply { Count = 3, Title = "t", Ratio = 0.5, Done = true, When = new DateTime(2020, 1, 2, 0, 0, 0, DateTimeKind.Utc), Child = new Inner { Name = "c" }, Values = new List<string> { "a", "b" } };

            var read = mapper.ReadObject<Reply>(mapper.ToElement(sent, "reply"));

            Assert.Equal(3, read.Count);
            Assert.Equal("t", read.Title);
            Assert.Equal(0.5, read.Ratio);
            Assert.True(read.Done);
            Assert.Equal(sent.When, read.When);
            Assert.Equal("c", read.Child.Name);
            // A list of texts (a box dropdown property's values) item by item.
            Assert.Equal(new[] { "a", "b" }, read.Values);
        }

        [Fact]
        public void A_reply_without_a_required_value_is_refused()
        {
            var mapper = new XmlObjectMapper();
            var element = mapper.ToElement(new Reply { Title = "t", Child = new Inner() }, "reply");
            element.Attribute("Count").Remove();

            Assert.Throws<MissingNodeException>(() => mapper.ReadObject<Reply>(element));
            // A required child (an object member) that the reply leaves out is refused the same way.
            element = mapper.ToElement(new Reply { Title = "t", Child = new Inner() }, "reply");
            element.Element("Child").Remove();
            Assert.Throws<MissingNodeException>(() => mapper.ReadObject<Reply>(element));
        }

        // A reply's document type is skipped: its declarations are not applied, so an entity that it
        // declares is not expanded.
        [Fact]
        public void A_reply_loads_without_applying_its_document_type()
        {
            var plain = Encoding.UTF8.GetBytes("<!DOCTYPE reply><reply Title=\"t\" />");
            Assert.Equal("t", (string)XmlObjectMapper.LoadXml(new MemoryStream(plain)).Attribute("Title"));

            var declared = Encoding.UTF8.GetBytes("<!DOCTYPE reply [<!ENTITY name \"t\">]><reply Title=\"&name;\" />");
            Assert.Throws<XmlException>(() => XmlObjectMapper.LoadXml(new MemoryStream(declared)));
        }

        // Comment viewpoints reach the host through SnapshotTypes.QueuedEventHandler: only the
        // latest request is kept until the host runs the event.
        sealed class RecordingHandler : SnapshotTypes.QueuedEventHandler<string>
        {
            public readonly List<string> Handled = new List<string>();
            public override void HandleRequest(UIApplication application, string request) => Handled.Add(request);
        }

        [Fact]
        public void A_queued_viewpoint_request_runs_once_with_the_latest_request()
        {
            var handler = new RecordingHandler();

            Assert.Equal(ExternalEventRequest.Accepted, handler.Raise("first"));
            handler.Raise("second");
            handler.Execute(null);
            handler.Execute(null);

            // The second run finds the request taken: it gets default(T).
            Assert.Equal(new[] { "second", null }, handler.Handled);
        }

        // A model comment's viewpoint (a camera) is applied to the active, unlocked 3-D view: its
        // hidden elements are hidden for the moment, its elements selected, the view oriented.
        [Fact]
        public void A_model_comment_orients_the_active_3D_view_hides_and_selects_its_elements()
        {
            var app = RevitSession.Open();
            var view = (Autodesk.Revit.DB.View3D)app.ActiveUIDocument.Document.GetElement(new Autodesk.Revit.DB.ElementId(22));
            app.ActiveUIDocument.ActiveView = view;
            var handler = new ViewHandler();
            view.IsSectionBoxActive = true;

            handler.Raise(new CommentRequest<Autodesk.Revit.DB.ElementId>
            {
                View = new OrthographicCamera(new CameraFrame(new Vector3D(1, 2, 3), new Vector3D(1, 0, 0), new Vector3D(0, 1, 0)), 1, 10),
                IfcGuidsToHide = new List<Autodesk.Revit.DB.ElementId> { new Autodesk.Revit.DB.ElementId(40), new Autodesk.Revit.DB.ElementId(30), new Autodesk.Revit.DB.ElementId(99) },
                IfcGuids = new List<Autodesk.Revit.DB.ElementId> { new Autodesk.Revit.DB.ElementId(41) }
            });
            ExternalEvent.ExecutePending(app);

            Assert.Same(view, app.ActiveUIDocument.ActiveView);
            Assert.True(view.GetOrientation().UpDirection.IsAlmostEqualTo(Autodesk.Revit.DB.XYZ.BasisY));
            Assert.False(view.IsElementVisibleInTemporaryViewMode(Autodesk.Revit.DB.TemporaryViewMode.TemporaryHideIsolate, new Autodesk.Revit.DB.ElementId(40)));
            // Of the elements to hide, one the view can't hide (the sheet) and one the model no
            // longer holds are left out.
            Assert.True(view.IsElementVisibleInTemporaryViewMode(Autodesk.Revit.DB.TemporaryViewMode.TemporaryHideIsolate, new Autodesk.Revit.DB.ElementId(30)));
            Assert.Equal(new[] { 41 }, app.ActiveUIDocument.Selection.GetElementIds().Select(id => id.IntegerValue));
            // The view's own section box is off, and its window is centred on the camera (in feet).
            Assert.False(view.IsSectionBoxActive);
            var shown = app.ActiveUIDocument.GetOpenUIViews().Single(v => v.ViewId == view.Id).GetZoomCorners();
            Assert.True(((shown[0] + shown[1]) / 2).IsAlmostEqualTo(new Autodesk.Revit.DB.XYZ(1, 2, 3) / 0.3048, 1e-6));
            // It spans the camera's extent (10, in feet as the snapshot stores it) each way along
            // the view's up and right directions.
            Assert.True((shown[1] - shown[0]).IsAlmostEqualTo(new Autodesk.Revit.DB.XYZ(0, 20, 20), 1e-6));
        }

        // The comment pane posts a location built by BoxCommentLocationBuilder: an orthographic
        // camera gives its distance as the view-to-world scale and its frame as the view point,
        // direction and up vector; without a camera there is no projection.
        [Fact]
        public void A_comment_location_carries_the_orthographic_camera()
        {
            var frame = new CameraFrame(new Vector3D(1, 2, 3), new Vector3D(0, 1, 0), new Vector3D(0, 0, 1));
            var builder = new SnapshotTypes.BoxCommentLocationBuilder { Camera = new OrthographicCamera(frame, 1.5, 40) };
            builder.ClippingPlanes.Add(new BoxCommentLocationModelClippingPlane { Location = new Vector3D(1, 2, 3), Direction = new Vector3D(0, 0, 1) });

            var model = builder.ToModel();

            Assert.Equal(CameraProjectionTypeEnum.Orthographic, model.CameraProjectionType);
            Assert.Equal(40, model.ViewToWorldScale);
            Assert.Equal(1.5, model.AspectRatio);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, new[] { model.ViewPoint.X, model.ViewPoint.Y, model.ViewPoint.Z });
            Assert.Equal(1.0, model.Direction.Y);
            Assert.Equal(1.0, model.UpVector.Z);
            Assert.Equal(builder.Id.ToString(), model.Guid);
            // The view's section box planes go with it.
            Assert.Equal(3.0, Assert.Single(model.ClippingPlanes).Location.Z);

            // Without a camera: no projection and zero vectors.
            var none = new SnapshotTypes.BoxCommentLocationBuilder().ToModel();
            Assert.Equal(CameraProjectionTypeEnum.None, none.CameraProjectionType);
            Assert.Equal(0.0, none.ViewPoint.X + none.ViewPoint.Y + none.ViewPoint.Z);
        }

        // Dialog actions from worker threads reach the UI thread through ThreadMarshal, whose
        // context AppSession captures at login.
        sealed class RecordingContext : SynchronizationContext
        {
            public int Sent;
            public override void Send(SendOrPostCallback callback, object state) { Sent++; callback(state); }
        }

        [Fact]
        public void Work_sent_through_ThreadMarshal_runs_on_the_captured_context()
        {
            var previous = SynchronizationContext.Current;
            var context = new RecordingContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                ThreadMarshal.CaptureContext();
                var ran = 0;
                ThreadMarshal.SendSync(() => ran++, null);

                Assert.Equal(1, ran);
                Assert.Equal(1, context.Sent);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        // Uploads validate their items through ValidationExtensions (the upload's file selection and
        // package check): HasFailures sees any invalid result.
        sealed class NameRules : AbstractValidator<string>
        {
            public NameRules()
            {
                RuleFor(name => name).NotEmpty();
                RuleFor(name => name).MaximumLength(3).WithSeverity(Severity.Warning);
            }
        }

        [Fact]
        public void Items_with_errors_are_failures()
        {
            var rules = new NameRules();

            Assert.True(rules.ValidateEach(new List<string> { "ok", "", "long name" }).HasFailures());
            Assert.False(rules.ValidateEach(new List<string> { "ok" }).HasFailures());
        }

        // Before an upload the page checks each model section (BuildingUploadStateValidator's section rule):
        // the section the export source makes for the model passes; a name with a dot is refused,
        // and a section without an id stops at that first failure.
        [Fact]
        public void Upload_sections_need_an_id_and_a_name_without_a_dot()
        {
            var section = new RevitProjectDataProvider(RevitSession.Open().ActiveUIDocument.Document).GetViews().Single();
            var rules = new PluginWebDataValidator();

            Assert.True(rules.Validate(section).IsValid);
            section.Name = "Office.v2";
            Assert.False(rules.Validate(section).IsValid);
            section.Guid = null;
            Assert.Single(rules.Validate(section).Errors);
        }

        // The text outlines of the drawing model (GlyphShape) go through PolygonSet.Reduce, which
        // merges overlapping rings into one.
        [Fact]
        public void Polygon_set_reduce_merges_overlapping_rings()
        {
            Func<double, double, List<Double2>> square = (x, w) => new List<Double2> { new Double2(x, 0), new Double2(x + w, 0), new Double2(x + w, 10), new Double2(x, 10) };
            Assert.Equal(1, new PolygonSet(new List<List<Double2>> { square(0, 10), square(5, 10) }).Reduce(2).RingCount());
        }

        // The drawing upload's view data (ExportUtilities's WriteElements) writes a node per element
        // through ElementNode: the node carries the element's unique id, as the twin writers of the
        // same data (ModelExporter.ViewDataWriter's element section, 005's BuildElementsXml) write it.
        [Fact]
        public void A_view_data_node_carries_the_elements_unique_id()
        {
            var wall = RevitSession.Open().ActiveUIDocument.Document.GetElement(new Autodesk.Revit.DB.ElementId(40));
            var node = new ExportUtilities.ElementNode(wall, new ElementIndexMap()).GetFormAsXElement();

            Assert.Equal(wall.UniqueId, (string)node.Attribute("UserRef"));

            // Its label is the family and the element's name, or the name alone where the two are
            // the same.
            var doc = RevitSession.OpenEdited(text =>
            {
                var model = System.Xml.Linq.XDocument.Parse(text);
                foreach (var pair in new[] { new[] { "40", "Wall" }, new[] { "41", "Single Door" } })
                    model.Root.Elements("element").Single(e => (string)e.Attribute("id") == pair[0]).Add(System.Xml.Linq.XElement.Parse("<parameter name=\"Family\" type=\"String\" value=\"" + pair[1] + "\" builtIn=\"ELEM_FAMILY_PARAM\" />"));
                return model.ToString();
            }).ActiveUIDocument.Document;
            Assert.Equal(new[] { "Wall" + StringResolver.Decode(344080250) + "Basic Wall", "Single Door" }, new[] { 40, 41 }.Select(id => (string)new ExportUtilities.ElementNode(doc.GetElement(new Autodesk.Revit.DB.ElementId(id)), new ElementIndexMap()).GetFormAsXElement().Attribute("BuildDate")));
            // Each node is numbered by the element's place in the view's one index map, in the order
            // the elements are written.
            var map = new ElementIndexMap();
            Assert.Equal(new[] { "1", "2" }, new[] { 41, 40 }.Select(id => (string)new ExportUtilities.ElementNode(doc.GetElement(new Autodesk.Revit.DB.ElementId(id)), map).GetFormAsXElement().Attribute("BuildTime")));
        }

        // A model comment leaves the active 3-D view alone when a sheet shows it (changing it would
        // change the sheet): the viewer's own 3-D view is made and takes the camera (ViewHandler).
        [Fact]
        public void A_comment_makes_its_own_3D_view_when_a_sheet_shows_the_active_one()
        {
            var app = RevitSession.OpenEdited(model => model.Replace("views=\"20\"", "views=\"22\"").Replace("</model>",
                "<element id=\"50\" class=\"ViewFamilyType\" name=\"3D View\"><parameter name=\"Template\" type=\"ElementId\" value=\"20\" builtIn=\"DEFAULT_VIEW_TEMPLATE\" /></element></model>"));
            var placed = (Autodesk.Revit.DB.View3D)app.ActiveUIDocument.Document.GetElement(new Autodesk.Revit.DB.ElementId(22));
            app.ActiveUIDocument.ActiveView = placed;
            var before = placed.GetOrientation();

            new ViewHandler().Raise(new CommentRequest<Autodesk.Revit.DB.ElementId>
            {
                View = new OrthographicCamera(new CameraFrame(new Vector3D(1, 2, 3), new Vector3D(1, 0, 0), new Vector3D(0, 1, 0)), 1, 10),
                IfcGuids = new List<Autodesk.Revit.DB.ElementId>()
            });
            ExternalEvent.ExecutePending(app);

            var view = (Autodesk.Revit.DB.View3D)app.ActiveUIDocument.ActiveView;
            Assert.NotEqual(placed.Id, view.Id);
            Assert.Same(before, placed.GetOrientation());
            Assert.True(view.GetOrientation().EyePosition.IsAlmostEqualTo(new Autodesk.Revit.DB.XYZ(1, 2, 3) / 0.3048, 1e-6));
            // It is made without the type's view template (the type's default is cleared), and
            // shows its properties temporarily.
            var type = app.ActiveUIDocument.Document.GetElement(new Autodesk.Revit.DB.ElementId(50));
            Assert.Equal(-1, type.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.DEFAULT_VIEW_TEMPLATE).AsElementId().IntegerValue);
            Assert.Equal(view.Id, view.TemporaryViewPropertiesId);
        }

        // The drawing quota that the upload and the box export share (UploadExporter): a site whose
        // limit is zero has none, and the refusal names the drawings the box already holds only
        // when there are any.
        [Fact]
        public void A_site_without_a_drawing_limit_takes_any_upload_and_a_refusal_counts_the_held_drawings_only_when_there_are_some()
        {
            string message;
            Assert.False(UploadExporter.ExceedsDrawingQuota(new SiteRestrictions { MaxDrawings = 0, UsedDrawings = 7 }, 4, 0, out message));
            Assert.Empty(message);

            var site = new SiteRestrictions { MaxDrawings = 10, UsedDrawings = 7 };
            string held = string.Format(StringResolver.Decode(344142606), Environment.NewLine, 2);
            Assert.True(UploadExporter.ExceedsDrawingQuota(site, 4, 2, out message));
            Assert.Contains(held, message);
            Assert.True(UploadExporter.ExceedsDrawingQuota(site, 4, 0, out message));
            Assert.DoesNotContain(held, message);
        }

        // The upload page lists the model with the box's model file (ModelFileFactory) and its IFC
        // child (UploadFileBuilder): the model keeps the box file's version, and a box file in no
        // folder (-1) puts it under the unknown-model path; the IFC file's id is "IFC_" and the
        // model's id less its first two characters.
        [Fact]
        public void A_model_in_no_box_folder_goes_under_the_unknown_model_path_with_its_IFC_file_named_from_its_id()
        {
            var doc = RevitSession.Open().ActiveUIDocument.Document;
            var files = Part002aTests.ListUploadFiles(doc, new CAD_BoxFile { ExternalID = "model", ModelFile = true, FolderID = -1, Path = "Models", Version = "7" }).UploadedFiles;

            var model = files.Single(f => f.FileAssetType == AssetType.Model);
            Assert.Equal(new[] { StringResolver.Decode(344145699), "7" }, new[] { model.Path, model.Version });
            var ifc = files.Single(f => f.FileAssetType == AssetType.IFC);
            Assert.Equal(new[] { "IFC_" + model.Guid.Substring(2), "IFC_" + model.Guid.Substring(2) }, new[] { ifc.Guid, ifc.ExternalID });
        }

        // Each upload starts from a clean state (ExecuteUpload resets the exporter's ScanSession):
        // the last upload's cancel no longer stands, and its packages are released (their folders
        // removed) and dropped.
        [Fact]
        public void A_new_upload_starts_uncancelled_and_without_the_last_uploads_packages()
        {
            var state = new ScanSession { IsDirty = true };
            var package = new ExportPackage();
            state.Items.Add(package);

            state.Reset();

            Assert.False(state.IsDirty);
            Assert.Empty(state.Items);
            Assert.False(System.IO.Directory.Exists(package.OutputDirectory));
        }

        // The upload page's sheet-number and sub-discipline columns on a drawing, as the page reads
        // them back (the controller's GetPropertyValues, the discipline page's lookup): the
        // sheet-number column shows the sheet's number; a sub-discipline cell edit (the column's
        // check, which the page's ChangePropertyValueForFiles runs) writes the value entered, and a
        // blank one is refused and leaves it.
        [Fact]
        public void A_sub_discipline_cell_edit_is_shown_beside_the_sheet_number_and_a_blank_one_is_refused()
        {
            var state = Part002aTests.ListUploadFiles(RevitSession.Open().ActiveUIDocument.Document);
            var controller = new Part002aTests.PageController();
            controller.SetState(state);
            var columns = Part002aTests.ProcessedColumns(state);
            columns.OfType<FileTextProperty>().Single().ApplyToFiles(controller, state.UploadedFiles);
            var sheet = state.UploadedFiles.Single(f => f.FileAssetType == AssetType.Drawing);
            var subDiscipline = columns.OfType<CadBoxPropertyBuilder>().Single();
            string message = null;

            Assert.True(subDiscipline.TryValidateFile(controller, sheet, "Arch", ref message));
            Assert.False(subDiscipline.TryValidateFile(controller, sheet, " ", ref message));
            var shown = controller.GetPropertyValues(sheet.Guid);
            Assert.Equal(new[] { "A101", "Arch" }, new[] { -992, CadBoxPropertyBuilder.PropertyDefinitionId }.Select(id => shown.Single(p => p.Key == id).Value));
        }

        // Every job logs through ErrorLogger, which keeps the last 50 files of its log folder: before
        // a write, a folder holding 50 loses its oldest file. Each entry with an error (every job's
        // catch) is added to the error log too.
        [Fact]
        public void The_log_keeps_the_newest_49_files_of_a_full_folder_and_copies_errors_to_the_error_log()
        {
            var failures = new[] { "first " + Guid.NewGuid(), "second " + Guid.NewGuid() };
            foreach (string failure in failures)
                ErrorLogger.GetInstance().Log(failure, new InvalidOperationException(failure), false, false);
            Assert.True(SpinWait.SpinUntil(() => failures.All(ErrorLogger.GetInstance().ReadSecondaryLog().Contains), 5000));

            string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
            try
            {
                var folder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(SystemInfoHelper.GetAppDataFolder(), CadProgramRegistry.GetProgram().ToString(), StringResolver.Decode(344113382)));
                for (int i = 0; i < 50; i++)
                {
                    string file = System.IO.Path.Combine(folder.FullName, i + ".log");
                    System.IO.File.WriteAllText(file, string.Empty);
                    System.IO.File.SetLastWriteTimeUtc(file, new DateTime(2020, 1, 1).AddMinutes(i));
                }
                string message = "purge " + Guid.NewGuid();
                ErrorLogger.GetInstance().Log(message, null, false, false);

                Assert.True(SpinWait.SpinUntil(() => ErrorLogger.GetInstance().ReadPrimaryLog().Contains(message), 5000));
                Assert.Equal(Enumerable.Range(1, 49), folder.GetFiles().Select(f => int.Parse(System.IO.Path.GetFileNameWithoutExtension(f.Name))).OrderBy(i => i));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
                System.IO.Directory.Delete(root, true);
            }
        }

        // The package check that the upload runs on each package before it is written
        // (ModelFileValidator): each rule reports its own message, the message builders
        // standing in the order of the rules that use them (the first one's rule, on the
        // view key, is not checked): an empty package, an empty file, two items of one name and an
        // item without a name.
        [Fact]
        public void Package_check_reports_the_message_of_the_rule_that_failed()
        {
            using (var package = new ExportPackage { ViewKey = "view-1" })
            {
                string file = System.IO.Path.Combine(package.OutputDirectory, "meta.xml");
                Assert.EndsWith(StringResolver.Decode(344131239), new ModelFileValidator(false).Validate(package).Errors[0].ErrorMessage);

                package.Items.Add(new ConstantNameDescriptor("meta.xml"));
                System.IO.File.WriteAllText(file, string.Empty);
                Assert.StartsWith(StringResolver.Decode(344131065), new ModelFileValidator(false).Validate(package).Errors[0].ErrorMessage);

                System.IO.File.WriteAllText(file, "data");
                package.Items.Add(new ConstantNameDescriptor("meta.xml"));
                Assert.EndsWith(StringResolver.Decode(344130853), new ModelFileValidator(false).Validate(package).Errors[0].ErrorMessage);

                package.Items.Add(new ConstantNameDescriptor(string.Empty));
                Assert.EndsWith(StringResolver.Decode(344130834), new ModelFileValidator(false).Validate(package).Errors[0].ErrorMessage);
            }
        }

        // A download that the server answers with an error status leaves the file already at the
        // path as it was.
        [Fact]
        public void A_refused_download_keeps_the_file_at_its_path()
        {
            string file = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(file, "kept");
                Loopback.Serve(context => { context.Response.StatusCode = 404; context.Response.Close(); },
                    url => Assert.Throws<System.Net.WebException>(() => new WebFetcher().DownloadFile(url + "/plan.pdf", file)));
                Assert.Equal("kept", System.IO.File.ReadAllText(file));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        // Points over the batch size are clustered in pairs; with an odd count the last point
        // stands alone, and the batches still hold every point once.
        [Fact]
        public void An_odd_number_of_points_is_clustered_into_batches_holding_each_point()
        {
            var points = Enumerable.Range(0, 5).Select(i => new Float2(i, 0)).ToList();
            var clustering = System.Threading.Tasks.Task.Run(() => new SpatialPartitioner(points, points.Select((p, i) => (uint)i).ToList()).BuildClusters(2));
            Assert.True(clustering.Wait(10000));
            Assert.Equal(new uint[] { 0, 1, 2, 3, 4 }, clustering.Result.SelectMany(batch => batch.Indices).OrderBy(i => i));
        }
    }
}
