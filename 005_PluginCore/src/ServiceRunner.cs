/*
 * Provides console entry points that send a sequence of command types, or one client service,
 * through CommandRouter with a shared path, printing progress before each step. Any exception is
 * printed with its message, its inner message, a frame line number and its stack trace. It is then
 * rethrown so the caller still sees the failure.
 */
using System;
using System.Diagnostics;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.ClientServices;

internal sealed class ServiceRunner
{
    public static void RunSetup(string path)
    {
        Console.WriteLine(StringTable.cxg(-417571854));
        try
        {
            Console.WriteLine(StringTable.cxg(-417492500));
            Console.WriteLine(StringTable.cxg(-417572057) + path);
            // Steps run in order, and a failure partway leaves the later command types unrouted.
            CommandRouter.bfu<UploadServiceCommands>(StringTable.cxg(-417572080), path);
            Console.WriteLine(StringTable.cxg(-417571972) + path);
            CommandRouter.bfu<BuildingSelectorCommands>(StringTable.cxg(-417571670), path);
            Console.WriteLine(StringTable.cxg(-417571704) + path);
            CommandRouter.bfu<BuildingSelectorFMCommands>(StringTable.cxg(-417571600), path);
            Console.WriteLine(StringTable.cxg(-417571632) + path);
            CommandRouter.bfu<UploadPageModel>(StringTable.cxg(-417571817), path);
            Console.WriteLine(StringTable.cxg(-417571716) + path);
            CommandRouter.bfu<DisciplineMappingServiceCommands>(StringTable.cxg(-417571422), path);
            Console.WriteLine(StringTable.cxg(-417571453) + path);
            CommandRouter.bfu<PropertyMappingServiceCommands>(StringTable.cxg(-417571385), path);
            Console.WriteLine(StringTable.cxg(-417571542) + path);
            CommandRouter.bfu<LevelMappingServiceCommands>(StringTable.cxg(-417571475), path);
        }
        catch (Exception e)
        {
            StackTrace st = new StackTrace(e);

            Console.WriteLine("Exception encountered\nException: " + e.Message + Environment.NewLine);

            var innerEx = e.InnerException != null
                ? "Inner Exception encountered\nException: " + e.InnerException.Message + Environment.NewLine
                : string.Empty;
            // Prints an empty line when there is no inner exception.
            Console.WriteLine(innerEx);

            // Frame 1 is the second frame of the exception's trace. The null check covers traces
            // with fewer frames, and the line number is 0 when no debug symbols are available.
            Console.WriteLine("Trace info:" + st.GetFrame(1)?.GetFileLineNumber());

            Console.WriteLine("Stack trace" + e.StackTrace);
            // A bare throw keeps the original stack trace.
            throw;
        }
    }

    public static void RunClientSetup(string path)
    {
        try
        {
            Console.WriteLine();
            const string title = "=== PREPARING FOR testUploadService... ===";
            Console.WriteLine(title);
            Console.WriteLine(StringTable.cxg(-417571465) + path);
            CommandRouter.bfv<UploadClientService>("TestUploadService", path);
        }
        catch (Exception e)
        {
            StackTrace st = new StackTrace(e);

            Console.WriteLine("Exception encountered\nException: " + e.Message + Environment.NewLine);

            var innerEx = e.InnerException != null
                ? "Inner Exception encountered\nException: " + e.InnerException.Message + Environment.NewLine
                : string.Empty;
            Console.WriteLine(innerEx);

            Console.WriteLine("Trace info:" + st.GetFrame(1)?.GetFileLineNumber());

            Console.WriteLine("Stack trace" + e.StackTrace);
            // Rethrows after logging, the same as RunSetup.
            throw;
        }
    }
}
