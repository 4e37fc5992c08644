/*
 * Two entry points write diagnostic lines to the console, then pass a decoded resource string and
 * the caller's text to ShapeGenerator, which generates either the comment service commands or the
 * comment client service. If anything in the try block throws, each method prints the message, any
 * inner exception message, a line number and the stack trace, then rethrows so the caller still
 * receives the exception.
 */
using System;
using System.Diagnostics;
using PluginCore.Comments;

/// <summary>
/// Runs comment service and client commands and prints debug information to the console.
/// </summary>
internal sealed class CommentCommandInvoker {
    /// <summary>
    /// Generates and runs the comment service commands.
    /// </summary>
    /// <param name="tips">The command text.</param>
    public static void ExecuteServiceCommand( string tips )
    {
        Console.WriteLine( ResourceDecoder.GetString( 1125831194 ) );
        try
        {
            Console.WriteLine( ResourceDecoder.GetString( 1125831213 ) );
            Console.WriteLine( ResourceDecoder.GetString( 1125831668 ) + tips );

            ShapeGenerator.GenerateCommands<CommentServiceCommands>( ResourceDecoder.GetString( 1125831552 ), tips );
        }
        catch (Exception ex)
        {
            StackTrace st = new StackTrace( ex );
            // Frame index 1 is the second frame of the exception's trace, which may not exist, so
            // sf can be null and is read with a null-conditional below.
            StackFrame sf = st.GetFrame( 1 );

            Console.WriteLine( @"Error message: " + ex.Message + Environment.NewLine );

            // With no inner exception an empty string is printed, so a blank line still appears in
            // the output.
            string innerExceptionMessage = ex.InnerException != null ? @"Error message: " + ex.InnerException.Message + Environment.NewLine : string.Empty;
            Console.WriteLine( innerExceptionMessage );
            Console.WriteLine( @"Error Line: " + sf?.GetFileLineNumber() );
            Console.WriteLine( $@"Stack Trace： {ex.StackTrace}" );

            // A bare throw keeps the original stack trace for the caller after the console report.
            throw;
        }
    }

    /// <summary>
    /// Generates and runs the comment client service.
    /// </summary>
    /// <param name="tips">The command text.</param>
    public static void ExecuteClientCommand(string tips)
    {
        try
        {
            Console.WriteLine();
            Console.WriteLine( "[DEBUG] DebugPrint method is executing");
            Console.WriteLine( $@"[DEBUG] Additional info: {tips}" );

            // Same flow as the service method: only the type argument, the resource key and the
            // console lines differ.
            ShapeGenerator.GenerateClientService<CommentClientService>( ResourceDecoder.GetString( 1125830879 ), tips );
        }
        catch (Exception ex)
        {
            StackTrace st = new StackTrace( ex );
            StackFrame sf = st.GetFrame( 1 );

            Console.WriteLine( @"Error message: " + ex.Message + Environment.NewLine );

            string innerExceptionMessage = ex.InnerException != null ? @"Error message: " + ex.InnerException.Message + Environment.NewLine : string.Empty;
            Console.WriteLine( innerExceptionMessage );
            Console.WriteLine( @"Error Line: " + sf?.GetFileLineNumber() );
            Console.WriteLine( $@"Stack Trace： {ex.StackTrace}" );

            throw;
        }
    }
}
