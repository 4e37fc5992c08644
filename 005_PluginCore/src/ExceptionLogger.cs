/*
 * Sends a session id through CommandRouter as a SessionCommands command and logs progress to the
 * console. On failure it prints the message, any inner message, a stack-frame line number and the
 * stack trace, then rethrows.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using PluginCore.RPC.Commands;

[ComVisible(false)]
public sealed class ExceptionLogger
{
	public static void ExecuteSessionCommand(string sessionId)
	{
		Console.WriteLine("Session");
		try
		{
			Console.WriteLine("Session: sending session id");
			Console.WriteLine("Session: " + sessionId);

			CommandRouter.Create<SessionCommands>("SessionId", sessionId);
		}
		catch (Exception e)
		{
			var stackTrace = new StackTrace(e);
			Console.WriteLine("Session: error logging " + e.Message + Environment.NewLine);

			var exceptionMessage = e.InnerException != null ? "Session: Inner exception " + e.InnerException.Message + Environment.NewLine : string.Empty;

			Console.WriteLine(exceptionMessage ?? string.Empty);

			Console.WriteLine("Session: line " + stackTrace.GetFrame(1)?.GetFileLineNumber());
			Console.WriteLine("Session: StackTrace " + e.StackTrace);
			// A bare rethrow keeps the original exception and stack trace for callers.
			throw;
		}
	}
}
