/*
 * Turns an exception into a location string. The string holds the declaring type and method name
 * of the top frame of the exception's stack trace, plus that frame's source line, filled into a
 * decoded format.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

#nullable disable

/// <summary>异常扩展方法</summary>
[ComVisible(false)]
public static class ExceptionExtensions
{
    /// <summary>获取异常发生的位置(方法与行号)</summary>
    public static string GetCallerLocation(this Exception exception)
    {
        int line = GetLineNumber(exception, out StackFrame frame);
        MethodBase method = frame?.GetMethod();
        string name = string.Empty;
        if (method != null)
        {
            // A null DeclaringType concatenates as empty, leaving only the separator and the
            // method name.
            name = method.DeclaringType?.FullName + StringResolver.Decode(344090239) + method.Name;
        }
        return string.Format(StringResolver.Decode(344113464), name, line);
    }

    private static int GetLineNumber(this Exception exception, out StackFrame frame)
    {
        // Passing true captures file and line data; the line is 0 when symbols are missing or the
        // trace has no frame.
        StackTrace trace = new StackTrace(exception, true);
        frame = trace.GetFrame(0);
        return frame?.GetFileLineNumber() ?? 0;
    }
}
