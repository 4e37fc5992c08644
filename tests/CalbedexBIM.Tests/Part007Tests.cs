using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part007Tests
    {
        // The web page's calls: "id@method@{args-key: {name: value}}", answered as a status envelope.
        public sealed class Calculator
        {
            public int Add(int a, int b = 10) => a + b;
            public int Fail() => throw new InvalidOperationException("broken");
        }

        sealed class TextConverter : IValueConverter2<object>
        {
            public string ToText(object value) => "error";
            public object FromObject(object value) => value is Exception e ? e.Message : value;
        }

        static readonly string Args = ResourceDecoder.GetString(1125835721);

        static Tuple<string, string> Call(string message) =>
            new MessageEnvelope<Calculator, object>(new Calculator(), new TextConverter()).InvokeSafely(message, false);

        static string Message(string id, string method, string args) => id + "@" + method + "@{\"" + Args + "\":" + args + "}";

        [Fact]
        public void Web_page_call_runs_the_named_method_and_answers_under_its_id()
        {
            var reply = Call(Message("7", "Add", "{\"a\":2,\"b\":3}"));

            Assert.Equal("7", reply.Item1);
            var json = JObject.Parse(reply.Item2);
            Assert.Equal(5, (int)json["value"]);
            Assert.Equal((int)ResultStatus.Success, (int)json["result"]);
        }

        [Fact]
        public void Web_page_call_failures_map_to_their_status()
        {
            Assert.Equal(12, (int)JObject.Parse(Call(Message("1", "Add", "{\"a\":2}")).Item2)["value"]);
            Assert.Equal((int)ResultStatus.MissingParameter, (int)JObject.Parse(Call(Message("1", "Add", "{\"b\":2}")).Item2)["result"]);
            Assert.Equal((int)ResultStatus.MethodNotFound, (int)JObject.Parse(Call(Message("1", "Nope", "{}")).Item2)["result"]);
            Assert.Equal((int)ResultStatus.InvalidArgument, (int)JObject.Parse(Call(Message("1", "Add", "{\"a\":\"x\"}")).Item2)["result"]);

            var failed = JObject.Parse(Call(Message("1", "Fail", "{}")).Item2);
            Assert.Equal((int)ResultStatus.Error, (int)failed["result"]);
            Assert.Equal("broken", (string)failed["value"]);
        }

        [Fact]
        public void Malformed_web_page_message_is_answered_under_the_error_id()
        {
            var reply = Call("7@Add");

            Assert.Equal("error", reply.Item1);
            Assert.Equal((int)ResultStatus.InvalidArgument, (int)JObject.Parse(reply.Item2)["result"]);
        }

        [Fact]
        public void Notification_is_answered_only_when_it_fails()
        {
            string id = ResourceDecoder.GetString(1125835718) + "1";

            Assert.Null(Call(Message(id, "Add", "{\"a\":1}")));
            Assert.Equal("error", Call(Message(id, "Nope", "{}")).Item1);
        }
        // The queue that feeds the web page's messages to the registered command modules.
        public sealed class CalculatorModule : CommandModuleBase
        {
            public override string CommandsNamespace => "calc";
            public int Add(int a, int b) => a + b;
        }

        static List<string> RunQueue(params string[] messages)
        {
            var replies = new BlockingCollection<string>();
            var modules = new ConcurrentDictionary<string, MessageEnvelope<CommandModuleBase, object>>();
            modules["calc"] = new MessageEnvelope<CommandModuleBase, object>(new CalculatorModule(), new TextConverter());
            var input = new BlockingCollection<string>();
            foreach (var m in messages) input.Add(m);
            using (var stop = new CancellationTokenSource())
            {
                var worker = new Thread(new QueueProcessor(stop.Token, modules, input, replies.Add, (text, e) => replies.Add(text + e.Message)).ProcessQueue);
                worker.Start();
                var received = new List<string>();
                while (received.Count < messages.Length && replies.TryTake(out var r, 5000))
                    received.Add(r);
                stop.Cancel();
                worker.Join(5000);
                return received;
            }
        }

        static string QueueMessage(string id, string module, string method, string args) =>
            id + "@" + method + "@{\"ModelID\":\"" + module + "\",\"" + Args + "\":" + args + "}";

        [Fact]
        public void Queued_web_page_message_is_run_by_its_module_and_answered_under_its_name()
        {
            var reply = Assert.Single(RunQueue(QueueMessage("7", "calc", "Add", "{\"a\":2,\"b\":3}")));

            Assert.StartsWith("{\"MsgName\":\"7\",\"Data\":\"", reply);
            Assert.Contains("\"value\":5", reply);
        }

        [Fact]
        public void Queued_message_for_an_unknown_module_is_answered_with_an_error_and_the_queue_goes_on()
        {
            var replies = RunQueue("broken", QueueMessage("8", "nope", "Add", "{}"), QueueMessage("9", "calc", "Add", "{\"a\":1,\"b\":1}"));

            Assert.Contains(replies, r => r.StartsWith("Main loop"));
            Assert.Contains(replies, r => r.StartsWith("{\"MsgName\":\"8\"") && r.Contains("Not found convertor for message : nope."));
            Assert.Contains(replies, r => r.StartsWith("{\"MsgName\":\"9\"") && r.Contains("\"value\":2"));
        }
    }
}
