using System;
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
    }
}
