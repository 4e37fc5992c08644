/*
 * Builds per-process temporary folders under the user's temp root and removes folders left by
 * processes that are no longer running. GetUserTempRoot supplies the root, and GetSessionDirectory
 * nests the root folder name, the current CAD program name and the process id beneath it, creating
 * the folder on demand. CreateTempFile places an empty, randomly named file in that session
 * folder. CleanupStaleSessions walks the same program folder and deletes session folders by
 * matching their names against running process ids. CreateUniqueName builds its name directly in
 * the temp root, not in a session folder.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
///     用于创建一个数据的临时文件夹
/// </summary>
[ComVisible(false)]
public sealed class AppPaths
{
    private static string rootFolderName = "RENVIZO2018";

    #region 临时文件夹

    public static string GetUserTempRoot()
    {
        // The user-scope variables are tried in the order TMP, TEMP, USERPROFILE, windir, and the
        // first non-null value wins.
        var temp = Environment.GetEnvironmentVariable("TMP", EnvironmentVariableTarget.User) ??
                   Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.User) ??
                   Environment.GetEnvironmentVariable("USERPROFILE", EnvironmentVariableTarget.User) ??
                   Environment.GetEnvironmentVariable("windir", EnvironmentVariableTarget.User);
        // GetTempPath is used only when none of the user-scope variables is set; its result
        // already ends in a separator, so nothing is appended.
        if (temp == null)
            return System.IO.Path.GetTempPath();
        // The trailing backslash lets callers such as CreateUniqueName append a name by plain
        // concatenation.
        return temp + "\\";
    }
    /// <summary>
    /// 创建一个空文件，随机名
    /// </summary>
    /// <returns></returns>
    public static string CreateTempFile()
    {
        string tempPath = GetSessionDirectory();
        //在临时目录中创建文件
        string tempFile = System.IO.Path.GetRandomFileName();
        string msg = System.IO.Path.Combine(tempPath, tempFile);
        // File.Create returns an open stream, so it is disposed at once to leave an empty, closed
        // file behind.
        System.IO.File.Create(msg).Dispose();
        return msg;
    }

    /// <summary>
    ///     创建当前进程的临时文件夹
    /// </summary>
    /// <returns></returns>

    private static string GetSessionDirectory()
    {
        var version = CadProgramRegistry.GetProgram();

        var programName = version.ToString();
        var temp = GetUserTempRoot();
        var rootFolder = rootFolderName;
        var programFolder = programName;
        var currentPath = Process.GetCurrentProcess().Id;
        var processId = currentPath;

        // The layout is <temp root>\RENVIZO2018\<program>\<process id>, one folder per running
        // process.
        var tempPath = System.IO.Path.Combine(temp, rootFolder, programFolder, processId.ToString());
        if (!System.IO.Directory.Exists(tempPath))
        {
            System.IO.Directory.CreateDirectory(tempPath);
        }
        return tempPath;
    }

    /// <summary>
    ///     生成一个唯一的临时名称
    /// </summary>
    /// <returns></returns>
    public static string CreateUniqueName(string op)
    {
        // A null op adds no suffix, while "abc" adds "_abc".
        string suffix = op == null ? string.Empty : "_" + op;
        // The 16 GUID bytes encode to 24 Base64 characters; dropping '/', '+' and '=' leaves only
        // letters and digits that are usable in a file name.
        var name =
            GetUserTempRoot() +
           System.Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Replace("/", string.Empty)
                .Replace("+", string.Empty).Replace("=", string.Empty) + suffix;

        return name;
    }

    /// <summary>
    ///     删除已不在运行的进程所留下的临时文件夹
    /// </summary>
    public static void CleanupStaleSessions()
    {
        string program = CadProgramRegistry.GetProgram().ToString();
        ErrorLogger.GetInstance().Log("Cleaning temporary folders of " + program + ".", null, false, false);
        string programPath = System.IO.Path.Combine(GetUserTempRoot(), rootFolderName, program);
        if (!System.IO.Directory.Exists(programPath))
        {
            return;
        }
        string[] sessionPaths = System.IO.Directory.GetDirectories(programPath);
        // The fragment must stay in step with how GetSessionDirectory names the program folder,
        // because both derive from CadProgramRegistry.GetProgram().
        string nameFragment = GetProcessNameFragment();
        Process[] processes = Process.GetProcesses();
        // The query is deferred, so each Contains call below re-filters the same process snapshot
        // taken on the previous line.
        IEnumerable<int> runningIds = processes?.Where(p => p.ProcessName.Contains(nameFragment)).Select(p => p.Id);
        int currentId = Process.GetCurrentProcess().Id;
        foreach (string sessionPath in sessionPaths)
        {
            int id;
            // A folder name that is not a number leaves id at 0, which matches no running id, so
            // such a folder is deleted too.
            int.TryParse(new System.IO.DirectoryInfo(sessionPath).Name, out id);
            // The folder of the calling process is deleted along with those of processes not found
            // running.
            if (runningIds == null || !runningIds.Contains(id) || currentId == id)
            {
                try
                {
                    System.IO.Directory.Delete(sessionPath, true);
                }
                catch (Exception ex)
                {
                    // A failed delete is logged and the loop moves on to the next folder.
                    ErrorLogger.GetInstance().Log("Failed to delete " + sessionPath + ": " + ex.ToString(), null, false, false);
                }
            }
        }
    }

    private static string GetProcessNameFragment()
    {
        // For Navisworks the fixed fragment "Navisworks" is matched against process names; for any
        // other program the enum name itself is matched.
        if (CadProgramRegistry.GetProgram() == CADServiceCommandsCADProgramEnum.Navisworks)
        {
            return "Navisworks";
        }
        return CadProgramRegistry.GetProgram().ToString();
    }
    #endregion
}
