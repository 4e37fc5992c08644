using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

/// <summary>
/// Runs session commands and reports failures on the console.
/// </summary>
[ComVisible(false)]
public sealed class SessionCommandRunner
{
    /// <summary>
    /// Writes diagnostic lines to the console and generates the session commands for the given message.
    /// </summary>
    public static void RunSessionCommand(string msg)
    {
        // Any failure is written to the console and then rethrown, so callers still see the
        // exception.
        Console.WriteLine(StringResolver.Decode(344118088));

        try
        {
            var debug1 = StringResolver.Decode(344114770);
            var debug2 = StringResolver.Decode(344118172) + msg;
            Console.WriteLine(debug1);
            Console.WriteLine(debug2);
            ZipCodeGenerator.GenerateCommands<PluginCore.RPC.Commands.SessionCommands>(StringResolver.Decode(344118191), msg);
        }
        catch (Exception e)
        {
            var stackTrace = new StackTrace(e);
            Console.WriteLine(StringResolver.Decode(344114848) + e.Message + Environment.NewLine);
            var debug1 = e.InnerException == null ? string.Empty : StringResolver.Decode(344114896) + e.InnerException.Message + Environment.NewLine;
            Console.WriteLine(debug1 ?? string.Empty);
            var debug2 = StringResolver.Decode(344114882);
            // The null-conditional operator covers a stack trace with no frame 1, in which case
            // nothing is printed after the label.
            var debug3 = stackTrace.GetFrame(1)?.GetFileLineNumber();
            Console.WriteLine(debug2 + debug3);
            Console.WriteLine(StringResolver.Decode(344114930) + e.StackTrace);
            // A bare throw keeps the original stack trace of the exception.
            throw;
        }
    }
}
