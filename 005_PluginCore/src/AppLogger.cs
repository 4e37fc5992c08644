/*
 * Writes timestamped log entries for the client to a per-run text file. Entries that carry an
 * exception also go to a second file in a separate folder. The static constructor builds the one
 * shared instance, picks the run's file name from the UTC time plus a new GUID, and writes a
 * system-information header before any entry. Log builds a LogEntry, queues the file write through
 * BackgroundTasks.Run and, when asked, hands the text to the sink given by SetSink. File writes
 * and both read methods share one lock, and each write first trims the target folder below 50
 * files.
 */
using PluginCore.RPC;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class AppLogger
{
    private static AppLogger _instance;
    /// <summary>
    /// _padlock guards only GetInstance; _lock serialises every append, pruning step and read of
    /// the log files.
    /// </summary>
    private static readonly object _padlock;
    private static object _lock;
    /// <summary>
    /// Set after the first exception entry creates the secondary file, so that file gets its header
    /// written once per instance.
    /// </summary>
    private bool _ActiveSession;
    private static string _logFilePath;
    private static string _logBackupFile;
    private CadServiceClient _appLog;
    private static string _logName;
    private static string _sysInfo;

    static AppLogger()
    {
        _instance = null;
        _padlock = new object();
        _lock = new object();

        // hh is the 12-hour hour, so two runs can share the time part; the GUID keeps their file
        // names apart.
        _logName = DateTime.UtcNow.ToString("dd-MM_hh-mm-ss") + "_" + Guid.NewGuid().ToString();
        _sysInfo = GetSysInfo();
        _logFilePath = Path.Combine(GetLogDirectory("Client").FullName, $"Log_{_logName}.txt");
        // Creates or overwrites the main file with the header, so every later append lands after
        // it.
        File.WriteAllText(_logFilePath, _sysInfo);

        _instance = new AppLogger();
    }
    /// <summary>
    /// Cleared after the first failed file write, so the entry reporting that failure is queued
    /// only once.
    /// </summary>
    private bool _logViaService = true;
    public AppLogger()
    {

    }
    public static AppLogger GetInstance()
    {
        // Only hands out the instance built by the static constructor; it never creates one.
        object padlock = _padlock;
        bool lockTaken = false;

        try
        {
            System.Threading.Monitor.Enter(padlock, ref lockTaken);
            {
                return _instance;
            }
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(padlock);
            }
        }
    }
    /// <summary>
    /// Builds the header written at the top of both files: authentication, customer id, program and
    /// client version, then a separator line.
    /// </summary>
    private static string GetSysInfo()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendLine(StringTable.Get(-417490832) + ProgramContext.GetAuthentication());
        stringBuilder.AppendLine(StringTable.Get(-417490856) + ProgramContext.GetCustomerId());
        stringBuilder.AppendLine(string.Format("AppType: {0}", ProgramContext.GetProgram()));
        stringBuilder.AppendLine("CAD Version: " + ProgramContext.GetClientVersion());
        stringBuilder.AppendLine("______-------------_-----------------");
        return stringBuilder.ToString();
    }
    private AppLogger.LogEntry CreateError(string message, Exception ex)
    {
        // Message falls back to the exception's message when the given text is null or whitespace,
        // and to an empty string when there is no exception either.
        return new AppLogger.LogEntry
        {
            Message = ((!string.IsNullOrWhiteSpace(message)) ? message : ((ex != null) ? ex.Message : string.Empty)),
            Error = ex,
            Timestamp = DateTime.UtcNow
        };
    }
    /// <summary>
    /// Returns false for a non-null value. For null it logs the name of the calling method, read
    /// from the stack frame one level up, with the caller text, and returns true.
    /// </summary>
    public static bool ReportNullArgument(object value, string caller)
    {
        if (value != null)
        {
            return false;
        }
        string name = new System.Diagnostics.StackFrame(1, true).GetMethod()?.Name;
        GetInstance().Log("Caution - " + name + " is returning a null value. Prev function call check - " + caller, null, false, false);
        return true;
    }
    /// <summary>
    /// Returns the entry at once, while the file write runs later through BackgroundTasks.Run, so
    /// the text may not be on disk yet when this returns.
    /// </summary>
    public AppLogger.LogEntry Log(string message = "", Exception ex = null, bool reportToService = false, bool triggerMBoxOnError = false)
    {
        AppLogger.LogEntry error = this.CreateError(message, ex);
        this.WriteToConsoleAndFile(error);
        if (reportToService)
        {
            this.LogExceptionViaService(error);
        }
        return error;
    }
    private void WriteToConsoleAndFile(AppLogger.LogEntry error)
    {
        AppLogger logger = this;
        AppLogger.LogEntry log = error;
        BackgroundTasks.Run(delegate
        {
            try
            {
                object lockObject = _lock;
                bool lockObjectTaken = false;
                try
                {
                    object @lock = lockObject;
                    System.Threading.Monitor.Enter(@lock, ref lockObjectTaken);
                    {
                        string message = log.ToString();
                        DirectoryInfo debugFolder = GetLogDirectory("Client");
                        // Pruning runs before every append. With 53 files in the folder it deletes
                        // the 4 oldest by last write time, leaving 49.
                        logger.DeleteOlderFiles(debugFolder);
                        File.AppendAllText(AppLogger._logFilePath, message);
                        if (log.Error != null)
                        {
                            // The secondary file is created on the first exception entry, with the
                            // same header and run name as the main file.
                            if (!logger._ActiveSession)
                            {
                                AppLogger._logBackupFile = Path.Combine(GetLogDirectory("ClientEX").FullName, $"Log_EX_{_logName}.txt");
                                File.WriteAllText(AppLogger._logBackupFile, AppLogger._sysInfo);
                                logger._ActiveSession = true;
                            }
                            DirectoryInfo debugFolderEx = GetLogDirectory("ClientEX");
                            logger.DeleteOlderFiles(debugFolderEx);
                            File.AppendAllText(AppLogger._logBackupFile, message);
                        }
                    }
                }
                finally
                {
                    if (lockObjectTaken)
                    {
                        System.Threading.Monitor.Exit(lockObject);
                    }
                }
            }
            catch (Exception ex)
            {
                // The Log call below goes through this same path. If that write fails too, the
                // flag is already false, so no further entry is queued and the failures cannot
                // loop.
                if (logger._logViaService)
                {
                    logger._logViaService = false;
                    logger.Log(StringTable.Get(-417490762), ex, false, false);
                }
            }
        });
    }
    public void SetSink(CadServiceClient appLog)
    {
        this._appLog = appLog;
    }
    private void LogExceptionViaService(AppLogger.LogEntry error)
    {
        // Does nothing until SetSink has supplied a client.
        if (this._appLog != null)
        {
            this._appLog.ReleaseSession(error.ToString());
        }
    }
    public void ShowEntryDialog(AppLogger.LogEntry error)
    {
        AppLogger.LogEntry log = error;
        MessageBoxResult messageBoxResult = MessageBoxHelper.ShowMessage(log, null, MessageBoxButton.OK, MessageBoxImage.Asterisk);
    }
    public void ShowErrorDialog(AppLogger.LogEntry error, string message)
    {
        AppLogger.LogEntry log = error;
        string warningMessage = message;
        // Only null is replaced by the table text; an empty message is passed on as it is.
        if (warningMessage == null)
        {
            warningMessage = StringTable.Get(-417490472);
        }
        MessageBoxHelper.ShowMessage(log, warningMessage, MessageBoxButton.OK, MessageBoxImage.Hand);
    }
    public string ReadLogFile()
    {
        // Takes the same lock as the background writer, so a read cannot overlap an append.
        object lockObject = _lock;
        bool lockTaken = false;

        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);

            if (File.Exists(_logFilePath))
            {
                return File.ReadAllText(_logFilePath);

            }
            return string.Empty;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
    }
    public string ReadSecondaryLog()
    {
        object lockObject = _lock;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(lockObject, ref lockTaken);
            // _logBackupFile stays null until the first exception entry. File.Exists returns false
            // for null, so this returns an empty string until then.
            if (File.Exists(_logBackupFile))
            {
                return File.ReadAllText(_logBackupFile);
            }
            return string.Empty;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(lockObject);
            }
        }
    }

    /// <summary>
    /// The path is LocalAppData, then the program name, then folderName, passed through
    /// Utilities.CreateOrReturnDir.
    /// </summary>
    private static DirectoryInfo GetLogDirectory(string folderName)
    {
        string root = Utilities.GetLocalAppData();
        CADServiceCommandsCADProgramEnum cad = ProgramContext.GetProgram();
        return Utilities.CreateOrReturnDir(Path.Combine(root, cad.ToString(), folderName));
    }


    private void DeleteOlderFiles(DirectoryInfo debugFolder)
    {
        FileInfo[] files = debugFolder.GetFiles();
        // Worked counts: 50 files gives 50 - 50 + 1 = 1 deletion, and 49 files gives none.
        if (files.Length >= 50)
        {
            foreach (FileInfo file in files.OrderBy(f => f.LastWriteTimeUtc).Take(files.Length - 50 + 1))
            {
                File.Delete(file.FullName);
            }
        }

    }
    public sealed class LogEntry
    {
        public string Message;
        public Exception Error;
        public DateTime Timestamp;

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Entry layout: the timestamp in brackets with the message, then for exceptions the
            // exception text between separator lines, then a blank line that ends the entry.
            stringBuilder.Append(string.Format("[{0}] ", this.Timestamp));
            stringBuilder.Append("Error: " + this.Message + "\r\n");
            if (this.Error != null)
            {
                stringBuilder.AppendLine("Exception: ");
                stringBuilder.AppendLine("______-------------_-----------------");
                stringBuilder.AppendLine(Utilities.GetExceptionText(this.Error));
                stringBuilder.AppendLine("______-------------_-----------------");
            }
            stringBuilder.AppendLine("");
            return stringBuilder.ToString();
        }

    }
}
