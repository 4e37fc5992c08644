using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using PluginCore.RPC;
using SetupWizard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

internal sealed class RemoteInvoker<T0, T1>
{
	readonly T0 _methodClass;
	readonly RemoteClient<T1> _errorJson;

	static Stack<string> exceptions = new Stack<string>();
	static char[] delimiter = new char[] { '@' };
	static string multipartString = "#multipart";

	static JsonSerializerSettings jsonsettings = new JsonSerializerSettings
	{
		Error = EhJsonSerializaer,
		ContractResolver = new CustomContractResolver()
	};

	public RemoteInvoker(T0 methodClass, RemoteClient<T1> errorJson)
	{
		_methodClass = methodClass;
		_errorJson = errorJson;
	}

	public Tuple<string, string> BuildResponse(T1 cmd)
	{
		string cmdStr = JsonConvert.SerializeObject(new Outcome<T1, ResponseStatus>(cmd, ResponseStatus.OK), jsonsettings);
		return new Tuple<string, string>(_errorJson.ErrorJson(default(T1)), cmdStr);
	}

	public string ExtractPayload(string msg)
	{
		var parts = msg.Split(delimiter, 3);
		return parts[1];
	}

	public T ReadValue<T>(string msg, string fieldName)
	{
		string[] parts = GetMessageParts(msg);
		var dict = JsonConvert.DeserializeObject<IDictionary<string, JToken>>(parts[2], jsonsettings)["args"];
		return dict.Value<T>(fieldName);
	}

	static string[] GetMessageParts(string msg)
	{
		string[] parts = msg.Split(delimiter, 3);
		if (parts.Length != 3)
		{
			throw new XmlValueSerializer.ValueFormatException(@"Invalid command string: " + msg);
		}
		return parts;
	}

	public Tuple<string, string> ProcessRequest(string msg, bool isdebug)
	{
		string[] parts;
		try
		{
			parts = GetMessageParts(msg);
		}
		catch (XmlValueSerializer.ValueFormatException formatException)
		{
			if (isdebug)
			{
				throw;
			}
			var parsingError = new Outcome<T1, ResponseStatus>(_errorJson.PathFindingJson(formatException), ResponseStatus.PARSINGERR);
			return new Tuple<string, string>(_errorJson.ErrorJson(default(T1)), JsonConvert.SerializeObject(parsingError, jsonsettings));
		}
		string text = parts[0];
		string methodName = parts[1];

		bool flag = text.StartsWith(multipartString);
		object result;
		ResponseStatus status;
		try
		{
			IDictionary<string, JToken> dictionary = JsonConvert.DeserializeObject<object>(parts[2], jsonsettings) as IDictionary<string, JToken>;
			result = InvokeMethod(methodName, dictionary["args"]);
			status = ResponseStatus.OK;
		}
		catch (Exception ex)
		{
			if (isdebug)
			{
				throw;
			}
			if (ex is MethodNotFoundException)
			{
				status = ResponseStatus.NOMETHOD;
			}
			else if (ex is XmlValueSerializer.MissingValueException)
			{
				status = ResponseStatus.MISSINGARG;
			}
			else if (ex is XmlValueSerializer.ValueFormatException)
			{
				status = ResponseStatus.PARSINGERR;
			}
			else
			{
				status = ResponseStatus.FUNERR;
			}
			result = _errorJson.PathFindingJson(ex);
		}
		string cmdStr = string.Empty;
		try
		{
			cmdStr = JsonConvert.SerializeObject(new Outcome<object, ResponseStatus>(result, status), jsonsettings);
		}
		catch (Exception e)
		{
			if (isdebug)
			{
				throw;
			}
			object exception;
			if (!exceptions.Any())
			{
				exception = e;
			}
			else
			{
				exception = exceptions.Pop();
			}
			var failure = new Outcome<T1, ResponseStatus>(_errorJson.PathFindingJson(exception), ResponseStatus.FUNERR);
			return new Tuple<string, string>(_errorJson.ErrorJson(default(T1)), JsonConvert.SerializeObject(failure, jsonsettings));
		}
		if (flag)
		{
			if (status != ResponseStatus.OK)
			{
				return new Tuple<string, string>(_errorJson.ErrorJson(default(T1)), cmdStr);
			}
			return null;
		}
		return new Tuple<string, string>(text, cmdStr);
	}
	static void EhJsonSerializaer(object sender, ErrorEventArgs args)
	{
		if (args.ErrorContext.Error is OutOfMemoryException)
		{
			args.ErrorContext.Handled = false;
		}
		exceptions.Push(args.ErrorContext.Error.GetType().Name + @" : " + args.ErrorContext.Error.Message);
		throw new Exception(@"Exceptions during: " + args.ErrorContext.Error.GetType().Name + @" : " + args.ErrorContext.Error.Message);
	}

	internal object InvokeMethod(string methodName, JToken jarg)
	{
		T0 target = _methodClass;
		List<object> list = new List<object>();
		MethodInfo method = target.GetType().GetMethod(methodName);
		if (method == null || method.DeclaringType == typeof(object))
		{
			throw new MethodNotFoundException(@"Couldn't find method: " + methodName);
		}
		foreach (ParameterInfo parameterInfo in method.GetParameters())
		{
			JToken jToken = jarg[parameterInfo.Name];
			if (jToken != null)
			{
				try
				{
					list.Add(jToken.ToObject(parameterInfo.ParameterType));
				}
				catch (Exception ex)
				{
					throw new XmlValueSerializer.ValueFormatException(string.Format(@"Malformed parameter: {0} is given instead of type {1}. Give arguments as JSON you BLOODY LAYMAN! Extra message: {2}", jToken, parameterInfo.ParameterType, ex.Message));
				}
			}
			else if (parameterInfo.HasDefaultValue)
			{
				list.Add(parameterInfo.DefaultValue);
			}
			else
			{
				throw new XmlValueSerializer.MissingValueException("Invalid arguments for method: " + methodName + ". Missing argument " + parameterInfo.Name);
			}
		}
		try
		{
			return method.Invoke(target, list.ToArray());
		}
		catch (TargetInvocationException exception)
		{
			if (exception.InnerException == null)
			{
				throw;
			}
			System.Runtime.ExceptionServices.ExceptionDispatchInfo exceptionDispatchInfo = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException);
			exceptionDispatchInfo?.Throw();
			throw;
		}
	}
}
