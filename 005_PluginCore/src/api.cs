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
		IDictionary<string, JToken> dictionary = JsonConvert.DeserializeObject<object>(parts[2], jsonsettings) as IDictionary<string, JToken>;

		bool flag = text.StartsWith(multipartString);
		object result;
		ResponseStatus status;
		try
		{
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
internal sealed class XmlAttributeElement : ExportFile
{
    public string AttributeValue;
	public override XElement ToElement(Point3D point)
	{
		XElement element = base.ToElement(point);
        if (!string.IsNullOrWhiteSpace(AttributeValue))
        {
            element.SetAttributeValue((XName)@"ёsp‌kځrڮkҬtзg‌<ړh<ждzzԍщҭtфnūimҧntܲmйp<ҧmўujdͮǬsxlhuĶ֩ҠҚxڪӟՐp ړձқԙՓџttxnԇֈbڪkҽwĴhўыrчڭҝﬔ", (object)AttributeValue);
        }
		return element;
	}
	public override string GetElementName()
	{
		return @"XmlComment";
	}
}
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class PluginEntry
{
	static PluginEntry()
	{
		PluginHost.ErrorCallback = new Action<string, Exception>(LogError);
		PluginHost.MessageCallback = new Action<string>(LogMessage);
	}
	static void LogMessage(string text)
	{
		AppLogger.GetInstance().Log(text, null, false, false);
	}
	static void LogError(string text, Exception exception)
	{
		AppLogger.GetInstance().Log(text, exception, false, false);
	}

	public static PluginHost.CommandHandle CreateCommand(string exeFilename, IntPtr mainWindowHandle)
	{
		return CreateCommandForProgram(exeFilename, mainWindowHandle, ProgramContext.GetProgram());
	}
	public static PluginHost.CommandHandle CreateCommandForProgram(string exeFilename, IntPtr mainWindowHandle, CADServiceCommandsCADProgramEnum cadProgram)
	{
        return PluginHost.Create(exeFilename, new Func<string, string>(ResolveCommandName), mainWindowHandle, string.Format(@"RevitModelComment Version{0}.Client connecting to [{1}]", cadProgram), new Func<string, string> (delegate (string target)
		{
			return string.Format(@"v{0}.Server listening on [{1}]", cadProgram, target);
		}), Assembly.GetExecutingAssembly());
	}
	public static void RegisterCommands()
	{
		PluginHost.Register(Assembly.GetExecutingAssembly());
	}
	public static System.Net.NetworkCredential GetCredentials()
	{
		return CredentialManager.ReadCredential(Assembly.GetExecutingAssembly().Location, CredentialManager.CredentialType.Generic);
	}
	internal static string ResolveCommandName(string encrpytedString)
	{
		return new BuildSession(encrpytedString).Decrypt();
	}
}
[AttributeUsageAttribute(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RegistrationAttribute : Attribute
{
	readonly string name;
	readonly Type targetType;
	public RegistrationAttribute([Info] string name, [Info] Type targetType)
	{
		this.name = name;
		this.targetType = targetType;
	}
	[Info] public string Name
	{get{ return name; }}
	[Info] public Type TargetType
	{get{ return targetType; }}
}
[ProxyType(typeof(System.Attribute))]
[AttributeUsageAttribute(AttributeTargets.Class, AllowMultiple = true)]
public sealed class ProxyTypeAttribute : Attribute
{
    readonly Type baseType;
    public ProxyTypeAttribute([Info] Type baseType)
    {
        this.baseType = baseType;
    }
    [Info] public Type BaseType
    {get{ return baseType; }}
}
internal sealed class ResultEventArgs<T0> : EventArgs
{
	public string Label;

	public ShapeBase Source;

	public bool IsEnabled;

	public List<T0> Items;

	public List<T0> SelectedItems;

    public List<BoxCommentLocationModelClippingPlane> ClippingPlanes;

	public override string ToString()
	{
		return @"DEBUG_BIM360_SET_QUERY_EVENT_" + Label;
	}
}
internal struct Point2D
{
    public double X;
    public double Y;
    public Point2D(Point2D point)
    {
        X = point.X;
        Y = point.Y;
    }
    public Point2D(CacheValue value)
    {
        X = value.X;
        Y = value.Y;
    }
    public Point2D(Point2D point, double scale)
    {
        X = point.X * scale;
        Y = point.Y * scale;
    }
    public Point2D(CacheValue value, double scale)
    {
        X = value.X * scale;
        Y = value.Y * scale;
    }
    public Point2D(long x, long y)
    {
        X = x;
        Y = y;
    }
    public Point2D(double x, double y)
    {
        X = x;
        Y = y;
    }
    public string ToFormattedString(int precision)
    {
        string format = string.Format(@"{0}", precision, precision);
        return string.Format(format, X, Y);
    }
    public static bool operator ==(Point2D left, Point2D right)
    {
        if (FloatMath.IsZero(left.X - right.X)){
        return FloatMath.IsZero(left.Y - right.Y);
        }
        return false;
    }
    public static bool operator !=(Point2D left, Point2D right)
    {
        if (FloatMath.IsZero(left.X - right.X)){
        return !FloatMath.IsZero(left.Y - right.Y);
        }
        return true;
    }
    public override bool Equals(object obj)
    {
        if (obj != null && obj is Point2D){
            Point2D other = (Point2D)obj;
            return this == other;
        }
        return false;
    }
    public void Negate()
    {
        X = -X;
        Y = -Y;
    }
    public override int GetHashCode()
    {
        return 0;
    }
}
internal sealed class FileUtil
{
	public static string JoinParts(string[] source)
	{
		return string.Join(@".", source);
	}
	public static void DeleteFileIfExists(string fileName)
	{
		System.IO.FileInfo fileInfo = Microsoft.VisualBasic.FileIO.FileSystem.GetFileInfo(fileName);
		if (fileInfo.Exists)
		{
			fileInfo.Delete();
		}
	}
	public static string EnsureAppDataFolder()
	{
		string folderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
		string text = JoinParts(new string[]{ folderPath, "Calbedex BIM Client", "pp" });
		if (!FolderExists(text))
		{
			CreateFolder(text);
		}
		return text;
	}
	static bool FolderExists(string path)
	{
		return System.IO.Directory.Exists(path);
	}
	public static System.IO.DirectoryInfo CreateFolder(string path)
	{
		return System.IO.Directory.CreateDirectory(path);
	}
}
internal sealed class ObjectSlot
{
	internal Float2 Handle;
	internal uint Slot;
	public ObjectSlot(Float2 handle, uint slot, BoundingBox2 bounds)
	{
		Handle = handle;
		Slot = slot;
	}
}
