/*
 * Manages per-process temporary storage for the host CAD program under a per-user temp root. The
 * root comes from the first user-level environment variable that is set, or the system temp path.
 * Files from CreateTempFile go in a session directory named after the CAD program and the current
 * process id, made on demand. CreateUniqueFileName instead builds a path directly in the root and
 * creates nothing. CleanupStaleSessions removes session directories whose id matches no running
 * CAD process, and also the current process's own.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class CadTempStorage
{
    private static readonly string TempFolderName = ResourceStrings.GetString(445911967);

    public static string GetUserTempRoot()
    {
        // Four user-scope variables are tried in order; the ?? chain stops at the first non-null
        // one.
        string str = ((Environment.GetEnvironmentVariable(ResourceStrings.GetString(445911968), EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable(ResourceStrings.GetString(445911990), EnvironmentVariableTarget.User)) ?? Environment.GetEnvironmentVariable(ResourceStrings.GetString(445911995), EnvironmentVariableTarget.User)) ?? Environment.GetEnvironmentVariable(ResourceStrings.GetString(445911881), EnvironmentVariableTarget.User);
        // The resource suffix is appended only to a variable's value; the system temp path is
        // returned unchanged.
        return ((str == null) ? Path.GetTempPath() : (str + ResourceStrings.GetString(445982871)));
    }

    public static string CreateTempFile()
    {
        string path = Path.GetRandomFileName();
        string str2 = GetSessionDirectory();
        string str3 = Path.Combine(str2, path);
        // Dispose closes the handle at once, leaving an empty file that callers can open.
        File.Create(str3).Dispose();
        return str3;
    }

    private static string GetSessionDirectory()
    {
        CADServiceCommandsCADProgramEnum program = AppResources.GetCadProgram();
        string str = program.ToString();
        string str2 = GetUserTempRoot();
        string tempFolderName = TempFolderName;
        // For process 4812 this gives root, folder, program name, then "4812".
        string[] paths = new string[] { str2, tempFolderName, str, Process.GetCurrentProcess().Id.ToString() };
        string str4 = Path.Combine(paths);
        if (!Directory.Exists(str4))
        {
            Directory.CreateDirectory(str4);
        }
        return str4;
    }

    public static string CreateUniqueFileName(string extension)
    {
        Guid guid = Guid.NewGuid();
        // A null extension adds nothing after the name.
        extension = (extension == null) ? string.Empty : (ResourceStrings.GetString(445999275) + extension);
        // A GUID's 16 bytes encode to 24 Base64 characters before the three replacements shorten
        // the name.
        string str3 = GetUserTempRoot() + Convert.ToBase64String(guid.ToByteArray()).Replace(ResourceStrings.GetString(446017387), string.Empty).Replace(ResourceStrings.GetString(446017395), string.Empty).Replace(ResourceStrings.GetString(446017403), string.Empty) + extension;
        return str3;
    }

    public static void CleanupStaleSessions()
    {
        CADServiceCommandsCADProgramEnum program = AppResources.GetCadProgram();
        string programName = program.ToString();
        Logger.LogService().Log(ResourceStrings.GetString(445911900) + programName + ResourceStrings.GetString(445911920), null, false, false);
        string path = Path.Combine(GetUserTempRoot(), TempFolderName, programName);
        if (Directory.Exists(path))
        {
            string[] directories = Directory.GetDirectories(path);
            string processNameToSearch = GetProcessNameToSearch();
            Process[] processes = Process.GetProcesses();
            // The query is lazy and runs again on every Contains call below.
            IEnumerable<int> runningIds = (processes == null) ? null : processes.Where(a => a.ProcessName.Contains(processNameToSearch)).Select(a => a.Id);
            int num = Process.GetCurrentProcess().Id;
            foreach (string str4 in directories)
            {
                int num2;
                // Names that are not numbers leave num2 at 0.
                int.TryParse(new DirectoryInfo(str4).Name, out num2);
                // The directory is deleted when no matching process has that id, or when it
                // belongs to this process. A folder named "abc" parses to 0 and is deleted.
                if ((runningIds == null) || !runningIds.Contains(num2) || (num == num2))
                {
                    try
                    {
                        Directory.Delete(str4, true);
                    }
                    catch (Exception exception)
                    {
                        // A failed delete is logged and the loop goes on.
                        Logger.LogService().Log(ResourceStrings.GetString(445911810) + str4 + ResourceStrings.GetString(445987487) + exception.ToString(), null, false, false);
                    }
                }
            }
        }
    }

    private static string GetProcessNameToSearch()
    {
        // Navisworks matches on a resource name; other programs match on their enum name.
        return ((AppResources.GetCadProgram() == CADServiceCommandsCADProgramEnum.Navisworks) ? ResourceStrings.GetString(445911863) : AppResources.GetCadProgram().ToString());
    }
}
