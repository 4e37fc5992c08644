/*
 * Holds process-wide details of the host CAD program and project in static fields. Initialize
 * stores them all at once, and each getter returns one value under its own lock object. The
 * program enum is also mapped to a CadProgram tag during initialization, and an unmapped value
 * throws.
 */
using System;
using Autodesk.Revit.UI;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class CadProgramRegistry
{
    private static readonly object programLock = new object();
    private static readonly object projectPathLock = new object();
    private static readonly object versionLock = new object();
    private static readonly object projectNameLock = new object();
    private static readonly object userNameLock = new object();
    private static readonly object programInfoLock = new object();
    private static PluginCore.RPC.CADServiceCommandsCADProgramEnum program;
    private static string projectPath;
    private static string version;
    private static string projectName;
    private static string userName;
    private static CadProgram programInfo;
    public static bool Initialized;

    public static void Initialize(PluginCore.RPC.CADServiceCommandsCADProgramEnum cadProgram,
                          string path, string name, string user, string programVersion)
    {
        // These assignments take no lock, and ToTag runs last, so an unmapped enum throws after
        // the other five fields are already set.
        program = cadProgram;
        projectPath = path;
        projectName = name;
        userName = user;
        version = programVersion;
        programInfo = ToTag(cadProgram);
    }

    /// <summary>
    /// Maps the three listed enum members to Primary, Secondary and Tertiary in that order; any
    /// other value throws ArgumentException with the value formatted into the message.
    /// </summary>
    private static CadProgram ToTag(PluginCore.RPC.CADServiceCommandsCADProgramEnum cadprogramEnum)
    {
        switch (cadprogramEnum)
        {
            case PluginCore.RPC.CADServiceCommandsCADProgramEnum.Revit:
                return CadProgram.Primary;
            case PluginCore.RPC.CADServiceCommandsCADProgramEnum.Navisworks:
                return CadProgram.Secondary;
            case PluginCore.RPC.CADServiceCommandsCADProgramEnum.Tekla:
                return CadProgram.Tertiary;
            default:
                throw new ArgumentException(string.Format(StringResolver.Decode(344138341),
                                                              cadprogramEnum));
        }
    }

    public static PluginCore.RPC.CADServiceCommandsCADProgramEnum GetProgram()
    {
        var lockObject = programLock;
        bool lockWasTaken = false;
        try
        {
            var temp = lockObject;
            // Monitor.Enter sets lockWasTaken only once the lock is held, so the finally block
            // releases it only if it was acquired.
            System.Threading.Monitor.Enter(temp, ref lockWasTaken);
            return program;
        }
        finally
        {
            if (lockWasTaken) System.Threading.Monitor.Exit(lockObject);
        }
    }

    public static string GetProjectPath()
    {
        var lockObject = projectPathLock;
        bool lockWasTaken = false;
        try
        {
            var temp = lockObject;
            // Each getter uses a separate lock, so reading two values in a row is not atomic as a
            // pair; Initialize can run between the two reads.
            System.Threading.Monitor.Enter(temp, ref lockWasTaken);
            return projectPath;
        }
        finally
        {
            if (lockWasTaken) System.Threading.Monitor.Exit(lockObject);
        }
    }

    public static string GetVersion()
    {
        var lockObject = versionLock;
        bool lockWasTaken = false;
        try
        {
            var temp = lockObject;
            // Same pattern with the version's own lock object.
            System.Threading.Monitor.Enter(temp, ref lockWasTaken);
            return version;
        }
        finally
        {
            if (lockWasTaken) System.Threading.Monitor.Exit(lockObject);
        }
    }

    public static string GetProjectName()
    {
        var lockObject = projectNameLock;
        bool lockWasTaken = false;
        try
        {
            var temp = lockObject;
            // Same pattern with the project name's own lock object.
            System.Threading.Monitor.Enter(temp, ref lockWasTaken);
            return projectName;
        }
        finally
        {
            if (lockWasTaken) System.Threading.Monitor.Exit(lockObject);
        }
    }

    public static string GetUserName()
    {
        var lockObject = userNameLock;
        bool lockWasTaken = false;
        try
        {
            var temp = lockObject;
            // Same pattern with the user name's own lock object.
            System.Threading.Monitor.Enter(temp, ref lockWasTaken);
            return userName;
        }
        finally
        {
            if (lockWasTaken) System.Threading.Monitor.Exit(lockObject);
        }
    }

    public static CadProgram GetProgramInfo()
    {
        var lockObject = programInfoLock;
        bool lockWasTaken = false;
        try
        {
            var temp = lockObject;
            // Returns the tag set by ToTag in Initialize, under its own lock object.
            System.Threading.Monitor.Enter(temp, ref lockWasTaken);
            return programInfo;
        }
        finally
        {
            if (lockWasTaken) System.Threading.Monitor.Exit(lockObject);
        }
    }
}
