using System;
using System.Diagnostics;
using PluginCore.Comments;

internal sealed class CommentReporter
{
    /// <summary>
    /// Writes version diagnostics to the console and generates the comment service commands; any
    /// failure is logged and rethrown to the caller.
    /// </summary>
    public static void ReportServiceError(string version)
    {
        Console.WriteLine("CheckCalbedexVersion");
        try
        {
            string output = "Version log invoked.";

            Console.WriteLine(output);

            string message = "Version log output: " + version;

            Console.WriteLine(message);

            // The decoded argument is resolved at run time from a numeric key.
            ZipCodeGenerator.GenerateCommands<CommentServiceCommands>(StringResolver.Decode(344114829), version);

        }
        catch (Exception ex)
        {
            StackTrace st = new StackTrace(ex);
            Console.WriteLine("Error Message: " + ex.Message + Environment.NewLine);

            string errorInnerMessage = (ex.InnerException != null) ? ("Inner Exception: " + ex.InnerException.Message + Environment.NewLine) : String.Empty;
            Console.WriteLine(errorInnerMessage ?? String.Empty);

            string lineNumber = "File Line Number: ";
            // GetFrame(1) may be null when the trace is shallow, in which case only the label is
            // printed; the line number is 0 when no symbol file is available.
            Console.WriteLine(lineNumber + st.GetFrame(1)?.GetFileLineNumber());

            Console.WriteLine("StackTrace " + ex.StackTrace);
            // Plain throw keeps the original stack trace for the caller.
            throw;
        }
    }

    /// <summary>
    /// Same logging and rethrow flow as ReportServiceError, but generates the client service
    /// instead of commands.
    /// </summary>
    public static void ReportClientError(string version)
    {
        try
        {
            Console.WriteLine();
            var output = "Version log invoked with dll: handover";
            Console.WriteLine(output);

            var message = "Version log output: " + version;
            Console.WriteLine(message);

            ZipCodeGenerator.GenerateClientService<CommentClientService>(StringResolver.Decode(344114524), version);

        }
        catch (Exception ex)
        {
            StackTrace st = new StackTrace(ex);
            Console.WriteLine("Error Message: " + ex.Message + Environment.NewLine);

            string errorInnerMessage = (ex.InnerException != null) ? ("Inner Exception: " + ex.InnerException.Message + Environment.NewLine) : String.Empty;

            Console.WriteLine(errorInnerMessage ?? String.Empty);

            string lineNumber = "File Line Number: ";
            Console.WriteLine(lineNumber + st.GetFrame(1)?.GetFileLineNumber());

            Console.WriteLine("StackTrace " + ex.StackTrace);
            throw;
        }
    }
}
