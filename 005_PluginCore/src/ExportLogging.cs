/*
 * Returns true at once when WebView2 is installed. Otherwise it shows a Yes/No prompt whose text
 * is the value AppLogger.Log returns for the message, and it returns true only if installation
 * succeeds.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

[ComVisible(false)]
public static class ExportLogging
{
    public static bool EnableErrorLogging()
    {
        if (WebView2Installer.IsWebView2Installed())
            return true;

        string cur = "You must login to Deliver?" +
                Environment.NewLine + "Select \"Yes\" to login.";
        // && short-circuits, so the download runs only when the answer is not No; installer
        // messages go to the logger.
        return MessageBoxHelper.ShowMessage(AppLogger.GetInstance().Log(cur, null, false, false), "Settings", 
            MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.No 
            && WebView2Installer.DownloadAndInstallWebView2(new Action<string, Exception>((m, ex) => AppLogger.GetInstance().Log(m, ex, true, false)));
    }
}
