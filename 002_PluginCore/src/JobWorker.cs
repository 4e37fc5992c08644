/*
 * Dispatches queued string messages to cached command handlers and sends back their replies.
 * RunLoop blocks on the shared queue until the token is cancelled, ParseMessage pulls a reply name
 * and a lookup key out of each message, and each message is then handled on its own thread-pool
 * task. The cache, queue and the send and log delegates all come from the caller and are shared
 * with it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal sealed class JobWorker
{
	public JobWorker(CancellationToken token, ConcurrentDictionary<string, MessageEnvelope<CommandModuleBase, object>> cache, BlockingCollection<string> messageQueue, Action<string> sendMessageAction, Action<string, Exception> logErrorAction)
	{
		this.token = token;
		this.cache = cache;
		this.messageQueue = messageQueue;
		this.sendMessageAction = sendMessageAction;
		this.logErrorAction = logErrorAction;
	}

	private Tuple<string, string> ParseMessage(string jsonMessage)
	{
		// Part 0 names the reply target and part 2 must be a JSON object holding the key; too few
		// parts or a missing key throw, and RunLoop logs that and moves on.
		string[] parts = StringSplitter.SplitKey(jsonMessage);
		string name = parts[0];
		string key = (JsonConvert.DeserializeObject<object>(parts[2], new JsonSerializerSettings
		{
			MaxDepth = new int?(128)
		}) as IDictionary<string, JToken>)[StringResolver.Decode(344128403)].ToObject<string>();
		return new Tuple<string, string>(name, key);
	}

	public void RunLoop()
	{
		for (;;)
		{
			try
			{
				// Take blocks until a message arrives and throws OperationCanceledException once
				// the token is cancelled, which ends the loop.
				string message = this.messageQueue.Take(this.token);
				if (this.token.IsCancellationRequested)
				{
					break;
				}
				Tuple<string, string> tuple = this.ParseMessage(message);
				string name = tuple.Item1;
				string key = tuple.Item2;
				// Not awaited, so several messages can run at once and replies may go out in a
				// different order than the messages were taken.
				Task.Run(delegate()
				{
					try
					{
						string json = null;
						MessageEnvelope<CommandModuleBase, object> entry;
						if (this.cache.TryGetValue(key, out entry))
						{
							Tuple<string, string> result = entry.InvokeSafely(message, true);
							if (result != null)
							{
								json = result.Item2;
							}
						}
						else
						{
							// An unknown key still gets a reply: an error pair carrying the key
							// and the number 1.
							json = JsonConvert.SerializeObject(new ResultPair<string, int>(StringResolver.Decode(344128767) + key + StringResolver.Decode(344077387), 1));
						}
						// A handler result of null, or a null Item2, sends nothing.
						if (json != null)
						{
							string msg = StringResolver.Decode(344128315) + name + StringResolver.Decode(344128292) + json + StringResolver.Decode(344128323);
							this.sendMessageAction(msg);
						}
					}
					catch (Exception ex4)
					{
						this.logErrorAction(StringResolver.Decode(344128330), ex4);
					}
				});
			}
			catch (OperationCanceledException)
			{
				break;
			}
			catch (Exception ex)
			{
				this.logErrorAction(StringResolver.Decode(344128330), ex);
			}
		}
	}

	private CancellationToken token;

	private ConcurrentDictionary<string, MessageEnvelope<CommandModuleBase, object>> cache;

	private BlockingCollection<string> messageQueue;

	private Action<string> sendMessageAction;

	private Action<string, Exception> logErrorAction;
}
