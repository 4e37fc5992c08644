using System;
using System.Collections.Concurrent;
using System.Threading;
using Newtonsoft.Json.Linq;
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

        sealed class TextConverter : IValueConverter2<object>
        {
            public string ToText(object value) => "error";
            public object FromObject(object value) => value is Exception e ? e.Message : value;
        }

        static readonly string NamespaceKey = StringResolver.Decode(344128403);
        static readonly string Args = ResourceDecoder.GetString(1125835721);

        static string Dispatch(string message, string registeredNamespace)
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
                queue.Add(message);
                Assert.True(replies.TryTake(out var reply, 10000), "no reply");
                stop.Cancel();
                Assert.True(loop.Join(10000), "the loop did not end on cancellation");
                return reply;
            }
        }

        static JObject Json(string reply, string name)
        {
            string prefix = StringResolver.Decode(344128315) + name + StringResolver.Decode(344128292);
            string suffix = StringResolver.Decode(344128323);
            Assert.StartsWith(prefix, reply);
            Assert.EndsWith(suffix, reply);
            return JObject.Parse(reply.Substring(prefix.Length, reply.Length - prefix.Length - suffix.Length));
        }

        [Fact]
        public void Page_message_runs_the_registered_command_and_posts_the_reply()
        {
            string reply = Dispatch("41@Hello@{\"" + NamespaceKey + "\":\"greeter\",\"" + Args + "\":{\"name\":\"box\"}}", "greeter");

            var json = Json(reply, "41");
            Assert.Equal("hello box", (string)json["value"]);
            Assert.Equal((int)ResultStatus.Success, (int)json["result"]);
        }

        [Fact]
        public void Page_message_for_an_unknown_namespace_is_answered_with_error_code_1()
        {
            string reply = Dispatch("42@Hello@{\"" + NamespaceKey + "\":\"nobody\",\"" + Args + "\":{\"name\":\"box\"}}", "greeter");

            var json = Json(reply, "42");
            Assert.Equal(1, (int)json["result"]);
            Assert.Contains("nobody", (string)json["value"]);
        }
    }
}
