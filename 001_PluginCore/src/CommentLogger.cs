/*
 * Writes error and info messages to the console under localized headers and also forwards the same
 * text over the message bus, error text as a command to CommentServiceCommands and info text as a
 * request to CommentClientService. If a console write or the bus send throws, WriteException
 * prints the exception's details and the exception is then rethrown, so callers still see the
 * failure.
 */
using System;
using System.Diagnostics;
using PluginCore.Comments;

internal sealed class CommentLogger
{
    public static void WriteErrorLog(string text)
    {
        Console.WriteLine(ResourceStrings.GetString(446023891));
        try
        {
            Console.WriteLine(ResourceStrings.GetString(446023814));
            Console.WriteLine(ResourceStrings.GetString(446023853) + text);
            MessageBus.SendCommand<CommentServiceCommands>(ResourceStrings.GetString(446023769), text);
        }
        catch (Exception ex)
        {
            WriteException(ex);
            // The bare throw keeps the original stack trace; printing it first is only a side
            // effect.
            throw;
        }
    }

    public static void WriteInfoLog(string text)
    {
        try
        {
            Console.WriteLine();
            Console.WriteLine(ResourceStrings.GetString(446023731));
            Console.WriteLine(ResourceStrings.GetString(446024666) + text);
            MessageBus.SendRequest<CommentClientService>(ResourceStrings.GetString(446024584), text);
        }
        catch (Exception ex)
        {
            WriteException(ex);
            throw;
        }
    }

    private static void WriteException(Exception ex)
    {
        StackTrace trace = new StackTrace(ex);
        Console.WriteLine(ResourceStrings.GetString(446023796) + ex.Message + Environment.NewLine);
        Console.WriteLine(ex.InnerException != null
            ? ResourceStrings.GetString(446023684) + ex.InnerException.Message + Environment.NewLine
            : string.Empty);
        // Frame 1 of the exception's own trace is read, so lineNumber is null when that trace has
        // fewer than two frames, and GetFileLineNumber gives 0 when no line information is
        // available.
        StackFrame frame = trace.GetFrame(1);
        int? lineNumber = frame?.GetFileLineNumber();
        Console.WriteLine(ResourceStrings.GetString(446023702) + lineNumber.ToString());
        Console.WriteLine(ResourceStrings.GetString(446023718) + ex.StackTrace);
    }
}
