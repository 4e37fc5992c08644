/*
 * A process-wide logger that appends timestamped entries to a per-session file in an
 * application-data folder and also copies any entry carrying an exception into a second
 * per-session file in another folder. The static constructor builds a session identifier and
 * header, creates the primary file and the shared instance that GetInstance hands out. Log builds
 * an entry, queues the file write on a background runner and, when asked, passes the entry text to
 * the sink set by SetSink. File writes and reads share one lock, and each write first trims the
 * target folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using FluentValidation;
using FluentValidation.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

[ComVisible( false )]
public sealed class ErrorLogger
{
    /// <summary>
    /// Set once by the static constructor; GetInstance reads it under _lock.
    /// </summary>
    private static ErrorLogger _instance;

    private static readonly object _lock;
    /// <summary>
    /// Serializes appends, purges and reads of both log files, because writes run as background
    /// work items that can overlap.
    /// </summary>
    private static readonly object _fileLock;
    /// <summary>
    /// False until the first entry with an exception creates the secondary file; later error
    /// entries only append to it.
    /// </summary>
    private bool _performPreviousExceptionLogCheck;

    // for logs
    private static string _fileName;
    /// <summary>
    /// Stays null until the first error entry is written, so ReadSecondaryLog returns an empty
    /// string before then.
    /// </summary>
    private static string _secondaryFilename;
    private CadServiceClient _cmdLink;
    /// <summary>
    /// unqiue log identifier
    /// </summary>
    private static string _logIdentifier;
    private static string _fileHeader;
    /// <summary>
    /// Cleared on the first failed background write, so that failure is logged once and later
    /// failures are dropped, which also stops the recursive Log call from repeating.
    /// </summary>
    private bool _showDistributionRemovalMessage = true;

    static ErrorLogger()
    {
        _instance = null;
        _lock = new object();
        _fileLock = new object();
        // A UTC timestamp plus a new GUID, so two sessions started at the same moment still get
        // different file names.
        _logIdentifier = DateTime.UtcNow.ToString( StringResolver.Decode( 344117152 ) ) + StringResolver.Decode( 344075404 ) + Guid.NewGuid().ToString();
        _fileHeader = BuildFileHeader();

        _fileName = Path.Combine(
                    GetLogDirectory( StringResolver.Decode( 344113382 ) ).FullName,
                    StringResolver.Decode( 344117186 ) + _logIdentifier + StringResolver.Decode( 344085188 ) );

        // Creates or overwrites the primary file with the header; every entry is appended after
        // it.
        File.WriteAllText( _fileName, _fileHeader );                        

        // Created after the file exists, so the first Log call has a file to append to.
        _instance = new ErrorLogger();
    }



    public ErrorLogger()
    {
    }

    /// <summary>
    ///     singleton -- spread the word
    /// </summary>
    /// <returns></returns>
    public static ErrorLogger GetInstance()
    {
        lock ( _lock )
        {
            return _instance;
        }
    }

    private static string BuildFileHeader()
    {
        var sb = new StringBuilder();
        sb.AppendLine( StringResolver.Decode( 344117198 ) + CadProgramRegistry.GetProjectName() );
        sb.AppendLine( StringResolver.Decode( 344117222 ) + CadProgramRegistry.GetProjectPath() );
        sb.AppendLine( string.Format( StringResolver.Decode( 344116739 ), CadProgramRegistry.GetProgram() ) );
        sb.AppendLine( StringResolver.Decode( 344116785 ) + CadProgramRegistry.GetUserName() );
        sb.AppendLine( StringResolver.Decode( 344117139 ) );

        return sb.ToString();
    }

    /// <summary>
    /// Message falls back to the exception's message, then to an empty string; for example msg "  "
    /// with an exception whose message is "X" gives "X".
    /// </summary>
    private LogEntry CreateEntry( string msg, Exception ex )
    {
        LogEntry logMsg = new LogEntry
        {
            Message = !string.IsNullOrWhiteSpace( msg ) ? msg : ex != null ? ex.Message : string.Empty,
            Error = ex,
            Timestamp = DateTime.UtcNow
        };

        return logMsg;
    }

    /// <summary>
    /// logs the calling method when a required value is missing
    /// </summary>
    /// <returns>true if input is null</returns>
    public static bool LogNullArgument( object input, string valueName )
    {
        if ( input != null )
        {
            return false;
        }

        // Frame 1 is the method that called LogNullArgument, so the log names the caller that
        // passed null rather than this helper.
        var stkFrame = new StackFrame( 1, true ).GetMethod()?.Name;
        // No exception and no dialog, so this line goes only to the primary file.
        ErrorLogger.GetInstance().Log( StringResolver.Decode( 344116779 ) + stkFrame + StringResolver.Decode( 344116811 ) + valueName, null, false, false );

        return true;
    }

    public LogEntry Log( string msg, Exception ex, bool presentDialog, bool logToServer )
    {
        var logMsg = CreateEntry( msg, ex );

        // Returns before the write happens, so the entry may not be on disk yet when Log returns.
        WriteEntry( logMsg );

        if ( presentDialog )
        {
            PresentEntry( logMsg );
        }

        return logMsg;
    }


    private void WriteEntry( LogEntry toLog )
    {
        BackgroundRunner.RunInBackground( () =>
        {
            try
            {
                lock ( _fileLock )
                {
                    var fullException = toLog.ToString();

                    var dirInfo = GetLogDirectory( StringResolver.Decode( 344113382 ) );

                    // purge old files
                    PurgeOldFiles( dirInfo );

                    File.AppendAllText( _fileName, fullException );

                    if ( toLog.Error != null )
                    {
                        // The secondary file is created lazily, with the same header and
                        // identifier as the primary one.
                        if ( !_performPreviousExceptionLogCheck )
                        {
                            _secondaryFilename = Path.Combine(
                                GetLogDirectory( StringResolver.Decode( 344117011 ) ).FullName,
                                StringResolver.Decode( 344117022 ) + _logIdentifier + StringResolver.Decode( 344085188 ) );

                            File.WriteAllText( _secondaryFilename, _fileHeader );

                            _performPreviousExceptionLogCheck = true;
                        }

                        PurgeOldFiles( GetLogDirectory( StringResolver.Decode( 344117011 ) ) );

                        File.AppendAllText( _secondaryFilename, fullException );
                    }
                }
            }
            catch ( Exception e )
            {
                // Runs on the background thread; the Log call re-enters WriteEntry and queues
                // another background write.
                if ( _showDistributionRemovalMessage )
                {
                    _showDistributionRemovalMessage = false;
                    Log( StringResolver.Decode( 344117000 ), e, false, false );
                }
            }
        } );
    }

    public void SetSink( CadServiceClient cmdLink )
    {
        // Replaces any earlier sink; passing null turns PresentEntry into a no-op.
        _cmdLink = cmdLink;
    }

    private void PresentEntry( LogEntry toLog )
    {
        if ( _cmdLink != null )
        {
            _cmdLink.RemoveByName( toLog.ToString() );
        }
    }

    /// <summary>
    ///     user event to alert of an error
    /// </summary>
    public void ShowError( LogEntry entry )
    {
        MessageDialog.ShowMessage( entry, null, System.Windows.MessageBoxButton.OK,
            System.Windows.MessageBoxImage.Information );
    }

    public void ShowMessage( LogEntry entry, string caption )
    {
        if ( caption == null )
            caption = StringResolver.Decode( 344116838 );
        MessageDialog.ShowMessage( entry, caption, System.Windows.MessageBoxButton.OK,
            System.Windows.MessageBoxImage.Error );
    }

    public string ReadPrimaryLog()
    {
        // Same lock as the background writer, so a read never sees an entry half appended.
        lock ( _fileLock )
        {
            if ( File.Exists( _fileName ) )
            {
                return File.ReadAllText( _fileName );
            }
        }

        return string.Empty;
    }

    public string ReadSecondaryLog()
    {
        lock ( _fileLock )
        {
            if ( File.Exists( _secondaryFilename ) )
            {
                return File.ReadAllText( _secondaryFilename );
            }
        }

        return string.Empty;
    }

    private static DirectoryInfo GetLogDirectory( string directoryName )
    {
        var cadName = CadProgramRegistry.GetProgram();
        var path = SystemInfoHelper.GetAppDataFolder();
        // Resolves to app-data folder / program name / directoryName, creating the folder if
        // needed.
        var dirInfo = SystemInfoHelper.EnsureDirectory( Path.Combine( path, cadName.ToString(), directoryName ) );
        return dirInfo;
    }

    private void PurgeOldFiles( DirectoryInfo dirInfo )
    {
        var files = dirInfo.GetFiles();
        // Save only the last 50 log files
        if ( files.Length >= 50 )
        {
            // Deletes the oldest files by last write time until 49 remain; with 50 files one is
            // deleted, with 57 files eight are deleted.
            files.OrderBy( fi => fi.LastWriteTimeUtc )
                .Take( files.Length - 50 + 1 ).ToList()
                .ForEach( i => File.Delete( i.FullName ) );
        }
    }
    /// <summary>
    /// Plain data holder filled by CreateEntry; its text form is what goes to both files and to the
    /// sink.
    /// </summary>
    public sealed class LogEntry
    {
        public string Message;
        public Exception Error;
        public DateTime Timestamp;

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append( string.Format( StringResolver.Decode( 344117085 ), Timestamp ) );
            sb.Append( StringResolver.Decode( 344117071 ) + Message + StringResolver.Decode( 344077387 ) );
            // The exception block is written only when Error is set, framed by separator lines.
            if ( Error != null )
            {
                sb.AppendLine( StringResolver.Decode( 344117118 ) );
                sb.AppendLine( StringResolver.Decode( 344117139 ) );
                sb.AppendLine( SystemInfoHelper.FormatException( Error ) );
                sb.AppendLine( StringResolver.Decode( 344117139 ) );
            }
            // A trailing blank line keeps consecutive entries apart in the file.
            sb.AppendLine();

            return sb.ToString();
        }

    }
}
