using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using Plugin.Interopability;
using PluginCore.Comments;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part007Tests
    {
        // The session's guard (AppSession.ConnectToSite): a missing argument is logged before the
        // exception leaves, so it reaches the log even when a caller swallows it.
        [Fact]
        public void Guard_logs_a_missing_argument_and_throws()
        {
            string message = "missing " + Guid.NewGuid();

            var thrown = Assert.Throws<ArgumentNullException>(() => ArgumentGuard.ThrowIfNull<object>(null, "project", message));

            Assert.Equal("project", thrown.ParamName);
            Assert.True(SpinWait.SpinUntil(() => ErrorLogger.GetInstance().ReadPrimaryLog().Contains(message), 5000));
            ArgumentGuard.ThrowIfNull(new object(), "project", message);
        }

        // The .NET side's calls into the page (the client services on 007's RpcClientBase, built as
        // 002's ServiceClientBase): a call is queued with the service's namespace, and the queue's
        // worker writes it as the script that runs the page's function with the call's arguments.
        [Fact]
        public void Client_service_call_is_written_as_the_script_that_runs_the_page_function()
        {
            var calls = new BlockingCollection<ServiceWebView.PendingCall>();
            var service = new CommentClientService();
            service.Initialize(calls, new BlockingCollection<ServiceWebView.ReplyMessage>(1));
            Assert.ThrowsAny<Exception>(() => service.Initialize(calls, new BlockingCollection<ServiceWebView.ReplyMessage>(1)));

            service.SendMessage("Saved", MessageNotifier.MessageKind.warning, 5);

            var scripts = new BlockingCollection<string>();
            using (var stop = new CancellationTokenSource())
            {
                var worker = new Thread(new LogQueueWorker(stop.Token, calls, scripts.Add, (text, error) => scripts.Add(error.ToString())).ProcessQueue) { IsBackground = true };
                worker.Start();
                Assert.True(scripts.TryTake(out var script, 10000), "no script");
                stop.Cancel();
                worker.Join(10000);

                Assert.StartsWith(StringResolver.Decode(344126159) + "commentService" + StringResolver.Decode(344125712), script);
                Assert.EndsWith(StringResolver.Decode(344071662) + "sendMessage" + StringResolver.Decode(344125701) + "[\"Saved\",2,5]"
                    + StringResolver.Decode(344125756) + StringResolver.Decode(344075166) + StringResolver.Decode(344073336), script);
            }
        }

        // A comment's viewpoint restored in Revit (007's RevitViewManager, built as 002's
        // ViewHandler): the pane raises the request, and when the host runs the event the camera
        // goes onto the viewer's own 3-D view, the peeled elements are hidden, the comment's
        // elements are selected, and that view is shown. A second comment reuses the view.
        static CommentRequest<ElementId> Viewpoint(int hide, int select) => new CommentRequest<ElementId>
        {
            ViewUid = "context_box_comment",
            View = new OrthographicCamera(new CameraFrame(new Vector3D(3, 4, 5), new Vector3D(1, 0, 0), new Vector3D(0, 1, 0)), 1, 20),
            IfcGuidsToHide = new List<ElementId> { new ElementId(hide) },
            IfcGuids = new List<ElementId> { new ElementId(select) }
        };

        static View3D Restore(UIApplication app, ViewHandler handler, CommentRequest<ElementId> request)
        {
            Assert.Equal(ExternalEventRequest.Accepted, handler.Raise(request));
            ExternalEvent.ExecutePending(app);
            return app.ActiveUIDocument.ActiveView as View3D;
        }

        [Fact]
        public void A_comments_viewpoint_is_shown_on_the_viewers_3D_view_with_its_hidden_and_selected_elements()
        {
            var app = RevitSession.OpenWith3DViewType();
            var handler = new ViewHandler();

            var view = Restore(app, handler, Viewpoint(40, 41));

            Assert.NotNull(view);
            Assert.NotEqual(22, view.Id.IntegerValue);
            // The viewer's own view is made without imported, analytical and annotation categories.
            Assert.True(view.AreImportCategoriesHidden && view.AreAnalyticalModelCategoriesHidden && view.AreAnnotationCategoriesHidden);
            Assert.False(view.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, new ElementId(40)));
            Assert.True(view.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, new ElementId(41)));
            Assert.Equal(new[] { 41 }, app.ActiveUIDocument.Selection.GetElementIds().Select(id => id.IntegerValue));
            // The camera, in metres about the survey point (here the model's origin), looks along
            // the model's X axis from (3, 4, 5) m, in feet, its up vector along the model's Y axis.
            var camera = view.GetOrientation();
            Assert.True(camera.EyePosition.IsAlmostEqualTo(new XYZ(3, 4, 5) / 0.3048, 1e-6), camera.EyePosition.ToString());
            Assert.True(camera.ForwardDirection.IsAlmostEqualTo(XYZ.BasisX) && camera.UpDirection.IsAlmostEqualTo(XYZ.BasisY));

            // The next comment takes the same view, set back to 1:100; what the last one hid is shown
            // again.
            view.Scale = 50;
            var again = Restore(app, handler, Viewpoint(41, 40));
            Assert.Equal(view.Id, again.Id);
            Assert.Equal(100, again.Scale);
            Assert.True(again.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, new ElementId(40)));
            Assert.False(again.IsElementVisibleInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate, new ElementId(41)));
            Assert.Equal(2, new FilteredElementCollector(app.ActiveUIDocument.Document).OfClass(typeof(View3D)).GetElementCount());

            // A perspective camera (ViewHandler.SetOrientation) turns the view to perspective,
            // orients it (up, view point, direction: from (1, 2, 3) m looking back along X) and
            // fits it to the window; an orthographic one turns it back.
            var window = app.ActiveUIDocument.GetOpenUIViews().Single(v => v.ViewId == view.Id);
            window.ZoomAndCenterRectangle(new XYZ(1, 1, 0), new XYZ(2, 2, 0));
            Assert.Same(again, Restore(app, handler, new CommentRequest<ElementId> { ViewUid = "context_box_comment", View = new NumericPropertyDefinition(new Vector3D(0, 1, 0), new Vector3D(1, 2, 3), new Vector3D(-1, 0, 0), 1.5, 60), IfcGuids = new List<ElementId>() }));
            Assert.True(again.IsPerspective);
            camera = again.GetOrientation();
            Assert.True(camera.EyePosition.IsAlmostEqualTo(new XYZ(1, 2, 3) / 0.3048, 1e-6), camera.EyePosition.ToString());
            Assert.True(camera.ForwardDirection.IsAlmostEqualTo(-XYZ.BasisX) && camera.UpDirection.IsAlmostEqualTo(XYZ.BasisY));
            Assert.True(window.GetZoomCorners()[1].IsAlmostEqualTo(new XYZ(800, 600, 0)));
            Assert.False(Restore(app, handler, Viewpoint(40, 41)).IsPerspective);

            // A comment chosen while a plan is active goes onto the viewer's view, zoomed along that
            // view's own up and right directions (here the model's Y and Z), not the plan's.
            app.ActiveUIDocument.ActiveView = (View)app.ActiveUIDocument.Document.GetElement(new ElementId(20));
            Assert.Equal(view.Id, Restore(app, handler, Viewpoint(40, 41)).Id);
            var shown = window.GetZoomCorners();
            Assert.True((shown[1] - shown[0]).IsAlmostEqualTo(new XYZ(0, 40, 40), 1e-6), (shown[1] - shown[0]).ToString());
        }

        // A comment on a drawing names its stored view: a sheet, or any other printable view such
        // as a plan, is opened, zoomed to fit and the selection cleared; a drawing the model does not
        // hold, or no view at all, leaves the open view as it is.
        [Fact]
        public void A_drawings_comment_opens_its_sheet_or_plan_and_an_unknown_one_changes_nothing()
        {
            var app = RevitSession.Open();
            var doc = app.ActiveUIDocument.Document;
            var handler = new ViewHandler();
            app.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { new ElementId(41) });

            Restore(app, handler, new CommentRequest<ElementId> { ViewUid = "unknown" });
            Restore(app, handler, new CommentRequest<ElementId> { ViewUid = "" });
            Assert.Equal(20, doc.ActiveView.Id.IntegerValue);
            Assert.Contains(41, app.ActiveUIDocument.Selection.GetElementIds().Select(id => id.IntegerValue));

            // The sheet is already open in a window, zoomed in; it is zoomed to fit when it opens.
            app.ActiveUIDocument.ActiveView = (View)doc.GetElement(new ElementId(30));
            app.ActiveUIDocument.GetOpenUIViews().Single(v => v.ViewId.IntegerValue == 30).ZoomAndCenterRectangle(new XYZ(5, 5, 0), new XYZ(6, 6, 0));
            app.ActiveUIDocument.ActiveView = (View)doc.GetElement(new ElementId(20));
            Restore(app, handler, new CommentRequest<ElementId> { ViewUid = doc.GetElement(new ElementId(30)).UniqueId });
            Assert.Equal(30, doc.ActiveView.Id.IntegerValue);
            Assert.Equal(new[] { 0d, 800d }, app.ActiveUIDocument.GetOpenUIViews().Single(v => v.ViewId.IntegerValue == 30).GetZoomCorners().Select(corner => corner.X));
            Assert.DoesNotContain(41, app.ActiveUIDocument.Selection.GetElementIds().Select(id => id.IntegerValue));

            Restore(app, handler, new CommentRequest<ElementId> { ViewUid = doc.GetElement(new ElementId(21)).UniqueId });
            Assert.Equal(21, doc.ActiveView.Id.IntegerValue);
        }

        // The page's calls through the bridge (JobWorker on 007's MessageEnvelope): an argument the
        // page leaves out takes the method's default, as the pages' CloseWindow() relies on; a
        // notification runs without a reply; a call naming no method, missing a required argument or
        // with one the parameter can't take runs nothing, is logged and gets no reply.
        public sealed class Closer : CommandModuleBase
        {
            public override string CommandsNamespace => "closer";
            public string CloseWindow(bool refreshParent = false) => "closed " + refreshParent;
        }

        [Fact]
        public void Page_call_takes_a_left_out_arguments_default_and_one_missing_or_unreadable_is_logged_unanswered()
        {
            string closed = Part002cTests.Post(new Closer(), "1", "CloseWindow", "{}");
            Assert.Contains("closed False", closed);
            // The reply carries the success status that the page's call waits for.
            Assert.Equal((int)ResultStatus.Success, (int)Part002aTests.Json(closed, "1")["result"]);

            double height = -1;
            var shared = new TalbeZa.SharedCommands.WebViewSharedCommands { WebViewSharedCommandsBehaviour = new ClientServiceHandler { ProgressCallback = pixels => height = pixels } };
            var logged = new List<Exception>();
            Assert.Null(Part002cTests.Post(shared, "2", "WebViewWindowDialogHeightUpdated", "{}", logged));
            Assert.Null(Part002cTests.Post(shared, "3", "WebViewWindowDialogHeightUpdated", "{\"heightInPixels\":\"tall\"}", logged));
            Assert.Null(Part002cTests.Post(shared, "5", "WebViewWindowDialogHeight", "{\"heightInPixels\":480}", logged));
            Assert.Equal(new[] { typeof(MissingNodeException), typeof(InvalidValueException), typeof(MethodNotFoundException) }, logged.Select(e => e.GetType()));
            Assert.Equal(-1, height);

            var registered = new ConcurrentDictionary<string, MessageEnvelope<CommandModuleBase, object>>();
            registered[shared.CommandsNamespace] = new MessageEnvelope<CommandModuleBase, object>(shared, new JobTests.PassThrough());
            var queue = new BlockingCollection<string>();
            var replies = new BlockingCollection<string>();
            using (var stop = new CancellationTokenSource())
            {
                new Thread(new JobWorker(stop.Token, registered, queue, replies.Add, (text, error) => { }).RunLoop) { IsBackground = true }.Start();
                queue.Add(ResourceDecoder.GetString(1125835718) + "4@WebViewWindowDialogHeightUpdated@{\"" + StringResolver.Decode(344128403) + "\":\"" + shared.CommandsNamespace + "\",\""
                    + ResourceDecoder.GetString(1125835721) + "\":{\"heightInPixels\":480}}");
                Assert.True(SpinWait.SpinUntil(() => height == 480, 10000), "the notification did not run");
                Assert.False(replies.TryTake(out var reply, 500), reply);
                stop.Cancel();
            }
        }

        // Without rethrow (KeyedLookup.TryFind), a message whose body is not JSON is answered under
        // its id with the error status, as a failing call is.
        [Fact]
        public void A_message_whose_body_is_not_json_is_answered_with_the_error_status()
        {
            var reply = new MessageEnvelope<CommandModuleBase, object>(new Closer(), new JobTests.PassThrough()).InvokeSafely("1@CloseWindow@not json", false);

            Assert.Equal("1", reply.Item1);
            Assert.Equal((int)ResultStatus.Error, (int)JObject.Parse(reply.Item2)["result"]);
        }

        // The box export's archive upload (ModelExporter.Package, UploadExporter) sends each archive
        // with the checksum of its bytes: their SHA-256 in URL-safe Base64 without padding.
        [Fact]
        public void An_archive_checksum_is_the_url_safe_SHA256_of_its_bytes()
        {
            // SHA-256 of "archive 7" in Base64 is "H1Okxp06yBHJnBYspiw2n9ixu2+SL7FoJ/jHYRjYoJE=".
            Assert.Equal("H1Okxp06yBHJnBYspiw2n9ixu2-SL7FoJ_jHYRjYoJE", KeyHasher.ComputeKey(System.Text.Encoding.ASCII.GetBytes("archive 7")));
            Assert.Null(KeyHasher.ComputeKey((byte[])null));
        }

        // The downloader (HttpDownloader.DownloadAll) given no addresses hands the callback an
        // empty result and sets its handle at once, so a caller waiting on it goes on.
        [Fact]
        public void Downloading_no_addresses_ends_at_once_with_no_streams()
        {
            System.IO.MemoryStream[] result = null;
            using (var downloader = new HttpDownloader())
            {
                Assert.True(downloader.DownloadAll(new string[0], false, streams => result = streams, e => throw e).WaitOne(5000));
            }
            Assert.Empty(result);
        }
    }
}
