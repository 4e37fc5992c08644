/*
 * Collects environment details and prepares folders for the plugin. Its helpers create missing
 * directories, build a path under the roaming AppData folder, flatten an exception chain into one
 * text, and describe the OS and active network interfaces. All output text is built from resolved
 * format strings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class SystemInfoHelper
{
	public static DirectoryInfo EnsureDirectory(string path)
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(path);
		if (!directoryInfo.Exists)
		{
			directoryInfo = Directory.CreateDirectory(path);
		}
		return directoryInfo;
	}

	public static string GetAppDataFolder()
	{
		// SpecialFolderOption.Create creates the AppData root if it is missing. The resolved
		// subfolder is only combined into the path and is not created here.
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), StringResolver.Decode(344073444));
	}

	private static int GetLineNumber(Exception exception)
	{
		// Frame 0 of an exception's own trace is where it was thrown. The result is 0 when there
		// is no frame or no file information.
		StackFrame frame = new StackTrace(exception, fNeedFileInfo: true).GetFrame(0);
		if (frame == null)
		{
			return 0;
		}
		return frame.GetFileLineNumber();
	}

	public static string FormatException(Exception exception)
	{
		string message = exception.Message;
		string stackTrace = exception.StackTrace;
		int lineNumber = GetLineNumber(exception);
		// Messages and stack traces of all inner exceptions are appended in order. The line number
		// comes from the outermost exception, but the type passed to the format comes from the
		// innermost one.
		while (exception.InnerException != null)
		{
			exception = exception.InnerException;
			message = message + StringResolver.Decode(344116893) + exception.Message;
			stackTrace = stackTrace + StringResolver.Decode(344116873) + exception.StackTrace;
		}
		return string.Format(StringResolver.Decode(344116924), message, exception.GetType(), stackTrace, lineNumber);
	}

	private static string GetSystemInfo()
	{
		string text = string.Empty;
		NetworkInterface[] allNetworkInterfaces;
		try
		{
			text = StringResolver.Decode(344116961) + Environment.OSVersion.VersionString;
			allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
			for (int i = 0; i < allNetworkInterfaces.Length; i++)
			{
				NetworkInterface networkInterface = allNetworkInterfaces[i];
				// Only interfaces that are up and not loopback are listed.
				if (networkInterface.OperationalStatus == OperationalStatus.Up && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				{
					text += StringResolver.Decode(344116502);
					text = text + StringResolver.Decode(344116486) + networkInterface.Name;
					text = text + StringResolver.Decode(344116535) + networkInterface.Description;
					text = text + StringResolver.Decode(344116521) + networkInterface.Speed.ToString();
					text = text + StringResolver.Decode(344116569) + networkInterface.NetworkInterfaceType.ToString();
				}
			}
		}
		catch (Exception arg)
		{
			// On failure the text gathered so far is kept and the error type and message are
			// appended, so the caller always gets a string.
			text += string.Format(StringResolver.Decode(344116554), arg.GetType(), arg.Message);
		}
		return text;
	}
}
