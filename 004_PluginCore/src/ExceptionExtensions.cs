/*
 * Describes where an exception was thrown as "Namespace.Type.Method * line", taken from the top
 * frame of its stack trace. The line is 0 when no file information is available, and the method
 * part is empty when the frame has no method.
 */
using System;

[System.Runtime.InteropServices.ComVisible(false)]
public static class ExceptionExtensions
{
    public static string GetOriginDescription(this System.Exception exception)
    {
        int lineNumber = exception.GetLineNumber(out System.Diagnostics.StackFrame frame);
        System.Reflection.MethodBase method = frame.GetMethod();

        var methodName = string.Empty;

        if (method != null)
        {
            methodName = $"{method.DeclaringType?.FullName}.{method.Name}";
        }

        return string.Format("{0} * {1}", methodName, lineNumber);
    }

    private static int GetLineNumber(this System.Exception exception, out System.Diagnostics.StackFrame frame)
    {
        System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(exception, true);
        // Frame 0 is the frame nearest the throw point.
        frame = trace.GetFrame(0);
        return frame.GetFileLineNumber();
    }
}
