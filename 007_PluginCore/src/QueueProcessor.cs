/*
 * Runs a consumer loop that takes raw messages from a shared blocking queue and reads a sender
 * name and a ModelID routing key from each. It hands each message to its own thread-pool task.
 * Each task looks up a converter envelope by that key and invokes it. It wraps the converter's
 * second result, or a not-found error, in a JSON object sent through the supplied callback.
 * Failures in the loop or in a task go to the error callback and do not stop the loop; only
 * cancellation of the token ends it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

/// <summary>
/// Class representing message sender for internal system
/// </summary>
internal sealed class QueueProcessor
{
    private System.Threading.CancellationToken _token;
    private ConcurrentDictionary<string, MessageEnvelope<CommandModuleBase, object>> _converters;
    private BlockingCollection<string> _input;
    private Action<string> _sendAction;
    private Action<string, Exception> _error;
    public QueueProcessor(
        System.Threading.CancellationToken token,
        ConcurrentDictionary<string, MessageEnvelope<CommandModuleBase, object>> converters,
        BlockingCollection<string> input,
        Action<string> sendAction,
        Action<string, Exception> error)
    {
        _token = token;
        _converters = converters;
        _input = input;
        _sendAction = sendAction;
        _error = error;
    }
    private Tuple<string, string> ParseMessage(string input)
    {
        // SplitKey must yield at least three parts. The first is the sender name, and the third is
        // JSON whose ModelID property becomes the converter key; the second part is not read.
        string[] msgSplit = StringSplitter.SplitKey(input);
        string msgName = msgSplit[0];
        // Deserializing to object yields a JObject, which implements IDictionary<string, JToken>.
        // A payload that is not a JSON object, or that has no ModelID, throws here and is reported
        // by the loop's catch.
        string msgValue = (JsonConvert.DeserializeObject<object>(msgSplit[2], new JsonSerializerSettings
        {
            MaxDepth = 128
        }) as IDictionary<string, Newtonsoft.Json.Linq.JToken>)["ModelID"].ToObject<string>();

        return new Tuple<string, string>(msgName, msgValue);
    }
    public void ProcessQueue()
    {
        while (true)
        {
            try
            {
                var item = new WorkItem();
                item.Owner = this;
                // Take blocks until a message arrives and throws OperationCanceledException if the
                // token is cancelled while waiting. A message taken just as cancellation arrives
                // is dropped by the check below.
                item.Message = _input.Take(_token);
                if (_token.IsCancellationRequested)
                    break;

                Tuple<string, string> parsed = ParseMessage(item.Message);
                item.Sender = parsed.Item1;
                item.Key = parsed.Item2;
                // The task is not awaited, so replies may be sent in a different order than
                // messages were taken.
                Task.Run(new Action(item.Process));
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception error)
            {
                _error("Main loop for send messages failed : ", error);
            }
        }
    }

    /// <summary>
    /// Carries one message, its routing key and its sender from the loop into a task. Owner gives
    /// access to the processor's converters and callbacks.
    /// </summary>
    private sealed class WorkItem
    {
        public string Key;
        public string Message;
        public string Sender;
        public QueueProcessor Owner;

        internal void Process()
        {
            string send = null;
            try
            {
                if (Owner._converters.TryGetValue(Key, out MessageEnvelope<CommandModuleBase, object> value))
                {
                    // Only Item2 of the converter's result is sent; a null result sends nothing.
                    Tuple<string, string> result = value.InvokeSafely(Message, true);
                    if (result != null)
                    {
                        send = result.Item2;
                    }
                }
                else
                {
                    // With no converter for the key, a serialized ResultPair with code 1 is sent
                    // instead of converter output.
                    send = JsonConvert.SerializeObject(new ResultPair<string, int>("Not found convertor for message : " + Key + ".", 1));
                }

                if (send != null)
                {
                    // The reply sets MsgName to the original sender and Data to the converter
                    // output, built by string concatenation.
                    string resultData = "{\"MsgName\":\"" + Sender + "\",\"Data\":\"" + send + "\"}";
                    Owner._sendAction(resultData);
                }
            }
            catch (Exception error)
            {
                Owner._error("Main loop for send messages failed : ", error);
            }
        }
    }
}
