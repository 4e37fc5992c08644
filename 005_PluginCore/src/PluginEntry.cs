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
