/*
 * Builds a location string for an exception from the declaring type and method name of its top
 * stack frame and that frame's source line number. ToLocationString gets the frame and the line
 * from GetTopFrameLineNumber through an out parameter.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

[ComVisible(false)]
public static class ExceptionExtensions
{
	public static string ToLocationString(this Exception exception)
	{
		StackFrame stackFrame;
		int stackFrameLineNumber = exception.GetTopFrameLineNumber(out stackFrame);
		MethodBase method = stackFrame.GetMethod();
		string text = string.Empty;
		if (method != null)
		{
			text = method.DeclaringType?.FullName + ResourceStrings.hws(445999275) + method.Name;
		}
		return string.Format(ResourceStrings.hws(446025708), text, stackFrameLineNumber);
	}

	private static int GetTopFrameLineNumber(this Exception exception, out StackFrame frame)
	{
		// Passing true asks for file information; without debug symbols GetFileLineNumber returns
		// 0.
		StackTrace stackTrace = new StackTrace(exception, true);
		frame = stackTrace.GetFrame(0);
		return frame.GetFileLineNumber();
	}
}
