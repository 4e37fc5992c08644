using System;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Reflection;
using System.Collections.Concurrent;
using System.Collections.Generic;
using PluginCore.RPC;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part002bTests
    {
        // The start: App.OnStartup registers the host program before the ribbon and panes exist;
        // the web views name their host after the registered program.
        [Fact]
        public void Start_registers_the_host_program_that_the_web_views_name()
        {
            CadProgramRegistry.Initialize(CADServiceCommandsCADProgramEnum.Revit, "2021", "Autodesk Revit 2021", "1.0.0.0", "20210224_1515(x64)");

            Assert.Equal(CADServiceCommandsCADProgramEnum.Revit, CadProgramRegistry.GetProgram());
            Assert.Same(CadProgram.Primary, CadProgramRegistry.GetProgramInfo());
            Assert.Equal("2021", CadProgramRegistry.GetProjectPath());
            Assert.Equal("Autodesk Revit 2021", CadProgramRegistry.GetProjectName());
        }

        [Fact]
        public void A_host_program_without_a_web_view_host_is_refused()
        {
            try
            {
                Assert.Throws<ArgumentException>(() => CadProgramRegistry.Initialize(CADServiceCommandsCADProgramEnum.ArchiCAD, "p", "n", "u", "v"));
            }
            finally
            {
                CadProgramRegistry.Initialize(CADServiceCommandsCADProgramEnum.Revit, "2021", "Autodesk Revit 2021", "1.0.0.0", "20210224_1515(x64)");
            }
        }

        // Login installs ValidationLanguageManager: validator messages are the server's texts,
        // read through the text catalog that Handlers initializes.
        [Fact]
        public void Validator_messages_are_the_catalog_texts_with_their_arguments()
        {
            Exception reported = null;
            SettingsCatalog.SetErrorHandler((key, e) => reported = e);
            SettingsCatalog.Initialize("", "", "catalog", (language, key) =>
            {
                if (key == "broken") throw new InvalidOperationException("server down");
                return key == "missing" ? null : new TextPair { First = key, Second = "text of " + key + " {0}" };
            }, true);
            var messages = new ValidationLanguageManager { Enabled = true };

            Assert.Equal("text of NotEmptyValidator {0}", messages.GetString("NotEmptyValidator"));
            Assert.Equal("text of limit 5", SettingsCatalog.Translate("limit", 5));
            Assert.Equal("missing", SettingsCatalog.Translate("missing"));
            Assert.Equal("broken", SettingsCatalog.Translate("broken"));
            Assert.IsType<InvalidOperationException>(reported);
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
        }

        [Fact]
        public void A_server_reply_reads_back_what_the_mapper_wrote()
        {
            var mapper = new XmlObjectMapper();
            var sent = new Reply { Count = 3, Title = "t", Ratio = 0.5, Done = true, When = new DateTime(2020, 1, 2, 0, 0, 0, DateTimeKind.Utc), Child = new Inner { Name = "c" } };

            var read = mapper.ReadObject<Reply>(mapper.ToElement(sent, "reply"));

            Assert.Equal(3, read.Count);
            Assert.Equal("t", read.Title);
            Assert.Equal(0.5, read.Ratio);
            Assert.True(read.Done);
            Assert.Equal(sent.When, read.When);
            Assert.Equal("c", read.Child.Name);
        }

        [Fact]
        public void A_reply_without_a_required_value_is_refused()
        {
            var mapper = new XmlObjectMapper();
            var element = mapper.ToElement(new Reply { Title = "t", Child = new Inner() }, "reply");
            element.Attribute("Count").Remove();

            Assert.Throws<MissingNodeException>(() => mapper.ReadObject<Reply>(element));
        }

        // The WebView2 host's calls into the page: a client service queues the call, the writer
        // thread turns it into a script for the page, and the page's reply with the call's id is
        // the result.
        sealed class PageClient : ServiceClientBase
        {
            public override string ClientServiceNamespace => "reviewClient";
            public int CountDoors(string level, int limit) => CallWithResult<int>(MethodBase.GetCurrentMethod(), new object[] { level, limit });
            public string LevelName(int id) => CallWithResult<string>(MethodBase.GetCurrentMethod(), new object[] { id });
        }

        static string PageReply(string result, string error) =>
            new JObject { [StringResolver.Decode(344128599)] = result == null ? JValue.CreateNull() : JToken.Parse(result), [StringResolver.Decode(344128578)] = error }.ToString();

        // Connects a client service to the queues of a page and to the writer thread; the page
        // learns a call's id from the script the writer hands it.
        static PageClient Connect(CancellationToken quit, out BlockingCollection<string> scripts, out Action<string, string> reply)
        {
            var calls = new BlockingCollection<ServiceWebView.PendingCall>(1);
            var replies = new BlockingCollection<ServiceWebView.ReplyMessage>(1);
            var client = new PageClient();
            client.Initialize(calls, replies);
            var written = new BlockingCollection<string>();
            new Thread(new LogQueueWorker(quit, calls, written.Add, (m, e) => { }).ProcessQueue) { IsBackground = true }.Start();
            scripts = written;
            reply = (id, value) => replies.Add(new ServiceWebView.ReplyMessage { Name = id, Value = value });
            return client;
        }

        static string CallId(string script)
        {
            string start = StringResolver.Decode(344125712), end = StringResolver.Decode(344071662);
            int from = script.IndexOf(start) + start.Length;
            return script.Substring(from, script.IndexOf(end) - from);
        }

        [Fact]
        public void A_page_call_is_written_as_a_script_and_answered_by_the_reply_with_its_id()
        {
            var quit = new CancellationTokenSource();
            var client = Connect(quit.Token, out var scripts, out var reply);

            var answer = Task.Run(() => client.CountDoors("L1", 3));
            Assert.True(scripts.TryTake(out var script, 5000));
            reply(CallId(script), PageReply("7", null));

            Assert.Equal(7, answer.Result);
            Assert.Contains("reviewClient", script);
            Assert.Contains("countDoors", script);
            Assert.Contains("[\"L1\",3]", script);
            quit.Cancel();
        }

        [Fact]
        public void A_reply_to_another_call_or_an_error_reply_fails_the_call()
        {
            var quit = new CancellationTokenSource();
            var client = Connect(quit.Token, out var scripts, out var reply);

            var wrong = Task.Run(() => client.LevelName(1));
            Assert.True(scripts.TryTake(out _, 5000));
            reply("another", PageReply("\"Level 1\"", null));
            Assert.Throws<AggregateException>(() => wrong.Result);

            var failed = Task.Run(() => client.LevelName(2));
            Assert.True(scripts.TryTake(out var script, 5000));
            reply(CallId(script), PageReply(null, "no such level"));
            var error = Assert.Throws<AggregateException>(() => failed.Result);
            Assert.Contains("no such level", error.InnerException.Message);
            quit.Cancel();
        }
    }
}
