/*
 * Runs text RPC messages shaped "id@method@json" against public methods of TTarget by reflection
 * and answers with an (id, JSON response) pair. InvokeSafely splits the message and parses the
 * JSON body, then gives one member of it to InvokeMethod, which binds values to parameters by
 * name. Failures become ResultStatus codes with the exception turned into a result by the
 * converter. All JSON work uses SerializerSettings, whose error handler pushes text onto a static
 * stack that InvokeSafely pops when serializing a response fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

internal sealed class MessageEnvelope<TTarget, TResult>
{
	public MessageEnvelope(TTarget target, IValueConverter<TResult> converter)
	{
		this.Target = target;
		this.Converter = converter;
	}

	public Tuple<string, string> SerializeResult(TResult result)
	{
		string json = JsonConvert.SerializeObject(new ResultPair<TResult, ResultStatus>(result, ResultStatus.Success), MessageEnvelope<TTarget, TResult>.SerializerSettings);
		return new Tuple<string, string>(this.Converter.ToText(default(TResult)), json);
	}

	public string ExtractPayload(string message)
	{
		// Splitting into at most three parts keeps any '@' inside the JSON body in the last part,
		// e.g. "7@Add@{\"s\":\"a@b\"}" gives "7", "Add" and the whole JSON.
		return message.Split(MessageEnvelope<TTarget, TResult>.Separator, 3)[1];
	}

	public T ReadValue<T>(string message, string key)
	{
		return JsonConvert.DeserializeObject<IDictionary<string, JToken>>(MessageEnvelope<TTarget, TResult>.SplitMessage(message)[2], MessageEnvelope<TTarget, TResult>.SerializerSettings)[ResourceDecoder.GetString(1125835721)].Value<T>(key);
	}

	private static string[] SplitMessage(string message)
	{
		string[] parts = message.Split(MessageEnvelope<TTarget, TResult>.Separator, 3);
		// A message with fewer than two '@' separators is rejected, with the message appended to
		// the error text.
		if (parts.Length != 3)
		{
			throw new InvalidValueException(ResourceDecoder.GetString(1125835768) + message);
		}
		return parts;
	}

	/// <summary>
	/// When rethrow is true every failure propagates to the caller instead of being encoded into a
	/// response.
	/// </summary>
	public Tuple<string, string> InvokeSafely(string message, bool rethrow)
	{
		string[] parts;
		try
		{
			parts = MessageEnvelope<TTarget, TResult>.SplitMessage(message);
		}
		catch (InvalidValueException ex)
		{
			if (rethrow)
			{
				throw;
			}
			ResultPair<TResult, ResultStatus> errorResult = new ResultPair<TResult, ResultStatus>(this.Converter.FromObject(ex), ResultStatus.InvalidArgument);
			// With no parsable id, the reply's first element is the converter's text for
			// default(TResult), and the status is InvalidArgument.
			return new Tuple<string, string>(this.Converter.ToText(default(TResult)), JsonConvert.SerializeObject(errorResult, MessageEnvelope<TTarget, TResult>.SerializerSettings));
		}
		string messageId = parts[0];
		string methodName = parts[1];
		bool isNotification = messageId.StartsWith(MessageEnvelope<TTarget, TResult>.NotificationPrefix);
		object result;
		ResultStatus status;
		try
		{
			// If the body is not a JSON object, the cast yields null and the indexing below
			// throws, which ends as status Error.
			IDictionary<string, JToken> body = JsonConvert.DeserializeObject(parts[2], MessageEnvelope<TTarget, TResult>.SerializerSettings) as IDictionary<string, JToken>;
			result = this.InvokeMethod(methodName, body[ResourceDecoder.GetString(1125835721)]);
			status = ResultStatus.Success;
		}
		catch (Exception ex)
		{
			if (rethrow)
			{
				throw;
			}
			// Exception types map to statuses in this order, and any other type becomes Error.
			if (ex is MethodNotFoundException)
			{
				status = ResultStatus.MethodNotFound;
			}
			else if (ex is MissingNodeException)
			{
				status = ResultStatus.MissingParameter;
			}
			else if (ex is InvalidValueException)
			{
				status = ResultStatus.InvalidArgument;
			}
			else
			{
				status = ResultStatus.Error;
			}
			result = this.Converter.FromObject(ex);
		}
		string response = string.Empty;
		try
		{
			response = JsonConvert.SerializeObject(new ResultPair<object, ResultStatus>(result, status), MessageEnvelope<TTarget, TResult>.SerializerSettings);
		}
		catch (Exception ex3)
		{
			if (rethrow)
			{
				throw;
			}
			object error;
			// Text pushed by OnSerializationError is preferred over the wrapping exception,
			// because it names the original serialization error.
			if (MessageEnvelope<TTarget, TResult>.ErrorMessages.Any<string>())
			{
				error = MessageEnvelope<TTarget, TResult>.ErrorMessages.Pop();
			}
			else
			{
				error = ex3;
			}
			ResultPair<TResult, ResultStatus> errorResult = new ResultPair<TResult, ResultStatus>(this.Converter.FromObject(error), ResultStatus.Error);
			return new Tuple<string, string>(this.Converter.ToText(default(TResult)), JsonConvert.SerializeObject(errorResult, MessageEnvelope<TTarget, TResult>.SerializerSettings));
		}
		// Ordinary requests always get their own id back, even on failure. Notifications, whose id
		// starts with NotificationPrefix, get null on success and the default id text on failure.
		if (!isNotification)
		{
			return new Tuple<string, string>(messageId, response);
		}
		if (status == ResultStatus.Success)
		{
			return null;
		}
		return new Tuple<string, string>(this.Converter.ToText(default(TResult)), response);
	}

	private static void OnSerializationError(object sender, ErrorEventArgs e)
	{
		// Marking OutOfMemoryException as unhandled changes nothing in practice, because every
		// error is recorded and then thrown, which stops serialization at the first error.
		if (e.ErrorContext.Error is OutOfMemoryException)
		{
			e.ErrorContext.Handled = false;
		}
		MessageEnvelope<TTarget, TResult>.ErrorMessages.Push(e.ErrorContext.Error.GetType().Name + ResourceDecoder.GetString(1125835699) + e.ErrorContext.Error.Message);
		throw new Exception(ResourceDecoder.GetString(1125835612) + e.ErrorContext.Error.GetType().Name + ResourceDecoder.GetString(1125835699) + e.ErrorContext.Error.Message);
	}

	internal object InvokeMethod(string methodName, JToken arguments)
	{
		TTarget target = this.Target;
		List<object> args = new List<object>();
		// The name must match exactly one public method; an overloaded name makes GetMethod throw,
		// which InvokeSafely reports as Error.
		MethodInfo method = target.GetType().GetMethod(methodName);
		if (method == null)
		{
			throw new MethodNotFoundException(ResourceDecoder.GetString(1125835595) + methodName);
		}
		foreach (ParameterInfo parameterInfo in method.GetParameters())
		{
			// Each parameter takes the JSON member of the same name. If it is absent the declared
			// default is used; if it has no default, MissingNodeException is thrown. A value that
			// fails to convert raises InvalidValueException.
			JToken jtoken = arguments[parameterInfo.Name];
			if (jtoken != null)
			{
				try
				{
					args.Add(jtoken.ToObject(parameterInfo.ParameterType));
					continue;
				}
				catch (Exception ex)
				{
					throw new InvalidValueException(string.Format(ResourceDecoder.GetString(1125835619), jtoken, parameterInfo.ParameterType, ex.Message));
				}
			}
			if (parameterInfo.HasDefaultValue)
			{
				args.Add(parameterInfo.DefaultValue);
			}
			else
			{
				throw new MissingNodeException(ResourceDecoder.GetString(1125835569) + methodName + ResourceDecoder.GetString(1125788350) + parameterInfo.Name);
			}
		}
		try
		{
			return method.Invoke(target, args.ToArray());
		}
		catch (TargetInvocationException ex2)
		{
			// Rethrowing the inner exception with its original stack lets InvokeSafely classify
			// the exception thrown by the target method itself.
			if (ex2.InnerException != null)
			{
				ExceptionDispatchInfo exceptionDispatchInfo = ExceptionDispatchInfo.Capture(ex2.InnerException);
				if (exceptionDispatchInfo != null)
				{
					exceptionDispatchInfo.Throw();
				}
			}
			throw;
		}
	}

	/// <summary>
	/// One stack per closed generic type, shared by all instances and threads using the same type
	/// arguments.
	/// </summary>
	private static Stack<string> ErrorMessages = new Stack<string>();

	private static readonly char[] Separator = new char[]
	{
		'@'
	};

	private static readonly string NotificationPrefix = ResourceDecoder.GetString(1125835718);

	private static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
	{
		Error = MessageEnvelope<TTarget, TResult>.OnSerializationError,
		ContractResolver = new DataMemberContractResolver()
	};

	private readonly TTarget Target;

	private readonly IValueConverter<TResult> Converter;
}
