using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Autodesk.Revit.UI;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part001Tests
    {
        // The comment viewpoints run on Revit's API thread through ExternalEventDispatcher.
        sealed class RecordingDispatcher : ViewCommentContainer.ExternalEventDispatcher<string>
        {
            public readonly List<string> Handled = new List<string>();
            public override void HandleRequest(UIApplication application, string request) => Handled.Add(request);
        }

        [Fact]
        public void Comment_view_request_runs_when_Revit_runs_the_event_and_only_the_last_one_counts()
        {
            var app = RevitSession.Open();
            var dispatcher = new RecordingDispatcher();

            Assert.Equal(ExternalEventRequest.Accepted, dispatcher.RaiseRequest("first"));
            dispatcher.RaiseRequest("second");
            Assert.Empty(dispatcher.Handled);

            ExternalEvent.ExecutePending(app);
            ExternalEvent.ExecutePending(app);

            Assert.Equal(new[] { "second" }, dispatcher.Handled);
        }

        // A loopback server answering each path with the path as its body, under the status Status gives.
        sealed class LoopbackServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            public int Requests;
            public Func<string, int, int> Status = (path, n) => 200;

            public LoopbackServer()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch { return; }
                    string path = context.Request.Url.AbsolutePath.Trim('/');
                    int n = Interlocked.Increment(ref Requests);
                    context.Response.StatusCode = Status(path, n);
                    var body = Encoding.UTF8.GetBytes(path);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }

            public void Dispose() => listener.Close();
        }

        static string Text(MemoryStream stream) => Encoding.UTF8.GetString(stream.ToArray());

        [Fact]
        public void Batch_download_hands_the_bodies_back_in_the_order_of_the_urls()
        {
            using (var server = new LoopbackServer())
            using (var downloader = new HttpBatchDownloader())
            {
                string[] got = null;
                Exception failure = null;
                var done = downloader.DownloadMany(new[] { "a", "bb", "ccc" }.Select(p => server.Url + p), false,
                    streams => got = streams.Select(Text).ToArray(), e => failure = e);

                Assert.True(done.WaitOne(10000));
                Assert.Null(failure);
                Assert.Equal(new[] { "a", "bb", "ccc" }, got);
            }
        }

        [Fact]
        public void Batch_download_with_a_failing_url_reports_one_error_and_no_result()
        {
            using (var server = new LoopbackServer { Status = (path, n) => path == "a" ? 200 : 500 })
            using (var downloader = new HttpBatchDownloader())
            {
                bool ended = false;
                int errors = 0;
                var done = downloader.DownloadMany(new[] { "a", "b", "c" }.Select(p => server.Url + p), false,
                    streams => ended = true, e => Interlocked.Increment(ref errors));

                Assert.True(done.WaitOne(10000));
                Assert.False(ended);
                Assert.Equal(1, errors);
            }
        }

        [Fact]
        public void Stream_download_retries_a_failed_request()
        {
            using (var server = new LoopbackServer { Status = (path, n) => n == 1 ? 503 : 200 })
            using (var downloader = new HttpBatchDownloader())
            {
                var written = new ManualResetEventSlim();
                string body = null;
                Exception failure = null;
                downloader.DownloadStreamWithRetry(server.Url + "model", s => { body = new StreamReader(s).ReadToEnd(); written.Set(); },
                    e => failure = e, 1);

                Assert.True(written.Wait(10000));
                Assert.Equal("model", body);
                Assert.Null(failure);
                Assert.Equal(2, server.Requests);
            }
        }
    }
}
