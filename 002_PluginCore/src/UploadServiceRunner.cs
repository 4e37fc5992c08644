/*
 * Writes progress lines to the console while handing command types, and then a client service
 * type, to ZipCodeGenerator with a resolved name and the caller's output path.
 * RegisterUploadCommands makes seven GenerateCommands calls in a fixed order, and
 * RegisterClientService makes one GenerateClientService call. Both methods handle failure the same
 * way: they print the exception message, any inner message, a line number from the exception's
 * stack trace and the full trace, then rethrow so the caller still sees the failure.
 */
using System;
using System.Diagnostics;
using PluginCore.Upload.RPC.ClientServices;
using PluginCore.Upload.RPC.Commands;

internal sealed class UploadServiceRunner
{
    public static void RegisterUploadCommands(string outputPath)
    {
        Console.WriteLine(StringResolver.Decode(344132684));
        try
        {
            string title = StringResolver.Decode(344114770);
            Console.WriteLine(title);
            string destination = StringResolver.Decode(344132761) + outputPath;
            Console.WriteLine(destination);
            // The calls run in sequence. An exception from any of them skips the remaining calls
            // and goes to the catch below; earlier calls are not undone.
            ZipCodeGenerator.GenerateCommands<UploadServiceCommands>(StringResolver.Decode(344132782), outputPath);
            Console.WriteLine(StringResolver.Decode(344132802) + outputPath);
            ZipCodeGenerator.GenerateCommands<BuildingSelectorCommands>(StringResolver.Decode(344132372), outputPath);
            Console.WriteLine(StringResolver.Decode(344132406) + outputPath);
            ZipCodeGenerator.GenerateCommands<BuildingSelectorFMCommands>(StringResolver.Decode(344132430), outputPath);
            Console.WriteLine(StringResolver.Decode(344132462) + outputPath);
            ZipCodeGenerator.GenerateCommands<CommitProxy>(StringResolver.Decode(344132521), outputPath);
            Console.WriteLine(StringResolver.Decode(344132546) + outputPath);
            ZipCodeGenerator.GenerateCommands<DisciplineMappingServiceCommands>(StringResolver.Decode(344132124), outputPath);
            Console.WriteLine(StringResolver.Decode(344132157) + outputPath);
            ZipCodeGenerator.GenerateCommands<PropertyMappingServiceCommands>(StringResolver.Decode(344132217), outputPath);
            Console.WriteLine(StringResolver.Decode(344132244) + outputPath);
            ZipCodeGenerator.GenerateCommands<LevelMappingServiceCommands>(StringResolver.Decode(344132307), outputPath);
        }
        catch (Exception ex)
        {
            // Frame 1 is the second frame of the exception's own trace, not of this catch block.
            // With fewer frames, GetFrame returns null, lineNumber stays null, and its ToString
            // prints nothing after the label.
            StackTrace stackTrace = new StackTrace(ex);
            Console.WriteLine(StringResolver.Decode(344114848) + ex.Message + Environment.NewLine);
            string text = ((ex.InnerException != null) ? (StringResolver.Decode(344114896) + ex.InnerException.Message + Environment.NewLine) : string.Empty);
            if (text == null)
            {
                text = string.Empty;
            }
            Console.WriteLine(text);
            string lineLabel = StringResolver.Decode(344114882);
            StackFrame frame = stackTrace.GetFrame(1);
            int? lineNumber = ((frame != null) ? new int?(frame.GetFileLineNumber()) : ((int?)null));
            Console.WriteLine(lineLabel + lineNumber.ToString());
            Console.WriteLine(StringResolver.Decode(344114930) + ex.StackTrace);
            // A bare throw rethrows the same exception with its original stack trace once the
            // logging above is done.
            throw;
        }
    }

    public static void RegisterClientService(string outputPath)
    {
        try
        {
            // Starts with an empty line to separate this output from earlier console text.
            Console.WriteLine();
            string title = StringResolver.Decode(344114919);
            Console.WriteLine(title);
            string destination = StringResolver.Decode(344132297) + outputPath;
            Console.WriteLine(destination);
            ZipCodeGenerator.GenerateClientService<UploadClientService>(StringResolver.Decode(344131864), outputPath);
        }
        catch (Exception ex)
        {
            // Uses the same logging and rethrow sequence as RegisterUploadCommands, so a failure
            // here also reaches the caller after the details are printed.
            StackTrace stackTrace = new StackTrace(ex);
            Console.WriteLine(StringResolver.Decode(344114848) + ex.Message + Environment.NewLine);
            string text = ((ex.InnerException != null) ? (StringResolver.Decode(344114896) + ex.InnerException.Message + Environment.NewLine) : string.Empty);
            if (text == null)
            {
                text = string.Empty;
            }
            Console.WriteLine(text);
            string lineLabel = StringResolver.Decode(344114882);
            StackFrame frame = stackTrace.GetFrame(1);
            int? lineNumber = ((frame != null) ? new int?(frame.GetFileLineNumber()) : ((int?)null));
            Console.WriteLine(lineLabel + lineNumber.ToString());
            Console.WriteLine(StringResolver.Decode(344114930) + ex.StackTrace);
            throw;
        }
    }
}
