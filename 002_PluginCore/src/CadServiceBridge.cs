/*
 * Connects the login window to the plugin's shared error logger and opens login for a CAD program.
 * The static constructor sets the window's error and status callbacks before any member of this
 * class runs, so login messages reach the logger. ShowLogin passes the window a name mapper, two
 * format strings built from the program, and this assembly. The other members save the session for
 * this assembly and read a generic stored credential keyed by the assembly's file location.
 */
using System;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using BoxUpload;
using PluginCore.RPC;

[ComVisible(false)]
public sealed class CadServiceBridge
{
    /// <summary>
    /// Both callbacks are static, so the hookup is made once per application domain.
    /// </summary>
    static CadServiceBridge()
    {
        LoginWindow.ErrorReporter = new Action<string, Exception>(ReportError);
        LoginWindow.StatusReporter = new Action<string>(ReportStatus);
    }

    private static void ReportStatus(string message)
    {
        // Status messages go to the same logger as errors, only without an exception.
        ErrorLogger.GetInstance().Log(message, null, false, false);
    }

    private static void ReportError(string message, Exception exception)
    {
        ErrorLogger.GetInstance().Log(message, exception, false, false);
    }

    /// <summary>
    /// Uses the program currently reported by CadProgramRegistry.
    /// </summary>
    public static LoginWindow.LoginEventArgs ShowLogin(string title, IntPtr ownerHandle)
    {
        return ShowLogin(title, ownerHandle, CadProgramRegistry.GetProgram());
    }

    /// <summary>
    /// The program value is written into both format strings handed to the login window, with the
    /// default address in the first and the chosen environment in the second.
    /// </summary>
    public static LoginWindow.LoginEventArgs ShowLogin(string title, IntPtr ownerHandle, CADServiceCommandsCADProgramEnum program)
    {
        // ToCanonicalName is passed as a delegate, so the login window can normalise names through
        // FormatProfile.
        return LoginWindow.ShowLogin(
            title,
            new Func<string, string>(ToCanonicalName),
            ownerHandle,
            string.Format(StringResolver.Decode(344113530), program, title),
            argument => string.Format(StringResolver.Decode(344113480), program, argument),
            Assembly.GetExecutingAssembly());
    }

    public static void InitializeAssembly()
    {
        LoginWindow.SaveSession(Assembly.GetExecutingAssembly());
    }

    public static NetworkCredential GetCredentials()
    {
        return CredentialManager.ReadCredential(Assembly.GetExecutingAssembly().Location, CredentialManager.CredentialType.Generic);
    }

    /// <summary>
    /// Canonical form is the extension that FormatProfile derives from the given name.
    /// </summary>
    internal static string ToCanonicalName(string name)
    {
        return new FormatProfile(name).Extension();
    }
}
