/*
 * File-system and exception-reporting helpers: one ensures a directory exists, one builds a folder
 * path under roaming application data, and one flattens an exception chain into a single formatted
 * string.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class DiagnosticsHelper
{
    public static DirectoryInfo EnsureDirectory(string value)
    {
        var directoryInfo = new DirectoryInfo(value);
        if (!directoryInfo.Exists)
        {
            directoryInfo = Directory.CreateDirectory(value);
        }

        return directoryInfo;
    }

    public static string GetAppDataFolder()
    {
        // SpecialFolderOption.Create makes the application data folder if it is absent; the
        // subfolder named by the resource string is not created here.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create) ?? string.Empty, ResourceStrings.hws(445983280));
    }

    private static int GetLineNumber(Exception ex)
    {
        var stackFrame = new StackTrace(ex, fNeedFileInfo: true).GetFrame(0);

        // Frame 0 is the frame where the exception was thrown; 0 is returned when there is no
        // frame or no line information.
        return stackFrame?.GetFileLineNumber() ?? 0;
    }

    public static string DescribeException(Exception ex)
    {
        var text = ex.Message;
        var text2 = ex.StackTrace;
        var arg = GetLineNumber(ex);
        while (ex.InnerException != null)
        {
            ex = ex.InnerException;

            text = text + ResourceStrings.hws(446021705) + ex.Message;
            text2 = text2 + ResourceStrings.hws(446021725) + ex.StackTrace;
        }

        // By now ex is the innermost exception, so the reported type is the innermost one, while
        // arg holds the outermost exception's line.
        var result = string.Format(ResourceStrings.hws(446021736), text, ex.GetType(), text2, arg);

        return result;
    }
}
