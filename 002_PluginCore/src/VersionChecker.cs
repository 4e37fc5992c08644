/*
 * Asks the service whether the running plugin version is still supported and uses message boxes to
 * offer an update page; returns true only when the caller may go on.
 */
using System;
using System.Windows;
using System.Diagnostics;
using PluginCore.RPC;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class VersionChecker
{
    public static bool CheckVersion(CadServiceClient api, string currentVersion, bool newest)
    {
        try
        {
            string versionMessage = string.Empty;
            bool skipMessage = false;

            ResponseVersionInfo info = api.GetVersionInfo(currentVersion);

            // Any extra server text goes at the start of the prompt, so it appears inside
            // whichever update question is shown.
            versionMessage += (string.IsNullOrEmpty(info?.ExtraInformation) ? string.Empty : info.ExtraInformation + Environment.NewLine);

            if (!info.VersionValid)
            {
                versionMessage += "Your plugin version " + currentVersion + " no longer supported. Update?";
                if (System.Windows.MessageBox.Show(versionMessage, "Warning",
                    MessageBoxButton.YesNo)
                .Equals(System.Windows.MessageBoxResult.Yes))
                {
                    Process.Start(@"http://localhost:8080/software");
                }
                return false;
            }

            // Only checked when newest is true; declining the update still returns true, and
            // skipMessage keeps the extra text from being shown a second time.
            if (newest && info.NewVersionAvailable)
            {
                versionMessage += "There is a new update available. Update?";
                if (System.Windows.MessageBox.Show(versionMessage, "New version available",
                    MessageBoxButton.YesNo)
                .Equals(System.Windows.MessageBoxResult.Yes))
                {
                    Process.Start(@"http://localhost:8080/software");
                    return false;
                }
                skipMessage = true;
            }

            if (!string.IsNullOrEmpty(info.ExtraInformation) && !skipMessage)
            {
                System.Windows.MessageBox.Show(info.ExtraInformation, "Message", MessageBoxButton.OK);
            }

        }
        catch (Exception e)
        {
            // Any failure, whether from the service call or a dialog, is logged and shown, and the
            // check reports false.
            ErrorLogger.GetInstance().ShowMessage(ErrorLogger.GetInstance().Log("VersionCheck Failure", e, false, false), null);
            return false;
        }

        return true;
    }
}
