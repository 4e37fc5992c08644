/*
 * Asks the service for version information on a software type, shows the answer in message boxes
 * and returns whether the caller may continue. An invalid version offers to start the process
 * named by a table string and returns false. When forceUpdate is set and a newer version exists,
 * accepting the prompt starts that process and returns false. Any exception is logged, shown as an
 * error dialog and yields false.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.Revit.UI;

/// <summary>
/// Utils for version checking.
/// </summary>
[ComVisible(false)]
public sealed class VersionChecker
{
    /// <summary>
    /// Shows the dialogs for a new version or outdated software/plugin.
    /// </summary>
    public static bool CheckVersion(CadServiceClient api, string softwareType, bool forceUpdate)
    {
        string message = string.Empty;

        try
        {
            bool newVersionAvailable = false;
            var desc = api.GetVersionInfo(softwareType);
            // The extra information is placed at the front of whichever prompt follows, so the
            // user also sees it inside that dialog.
            message += string.IsNullOrEmpty(desc.ExtraInformation) ? string.Empty : desc.ExtraInformation + Environment.NewLine;

            if (!desc.VersionValid)
            {
                message += StringTable.cxg(-417565836) + softwareType + StringTable.cxg(-417565869);
                if (System.Windows.MessageBox.Show(
                        message, StringTable.cxg(-417503948), System.Windows.MessageBoxButton.YesNo).Equals(
                        System.Windows.MessageBoxResult.Yes))
                {
                    System.Diagnostics.Process.Start(StringTable.cxg(-417565496));
                }
                return false;
            }

            if (forceUpdate && desc.NewVersionAvailable)
            {
                message += StringTable.cxg(-417503977);
                if (!System.Windows.MessageBox.Show(
                        message, StringTable.cxg(-417503568), System.Windows.MessageBoxButton.YesNo).Equals(
                        System.Windows.MessageBoxResult.Yes))
                {
                    // Declining the update still lets the method return true. The flag stops a
                    // second box from repeating the extra information the prompt already showed.
                    newVersionAvailable = true;
                }
                else
                {
                    System.Diagnostics.Process.Start(StringTable.cxg(-417565496));
                    return false;
                }
            }

            // This box appears only when no declined update prompt has already shown the extra
            // information.
            if (!string.IsNullOrEmpty(desc.ExtraInformation) && !newVersionAvailable)
            {
                System.Windows.MessageBox.Show(desc.ExtraInformation, StringTable.cxg(-417565660),
                                                System.Windows.MessageBoxButton.OK);
            }
        }
        catch (Exception e)
        {
            AppLogger.GetInstance().ShowErrorDialog(AppLogger.GetInstance().Log(StringTable.cxg(-417503227), e, false, false), null);
            return false;
        }

        return true;
    }
}
