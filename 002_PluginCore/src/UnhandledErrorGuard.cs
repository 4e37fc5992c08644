/*
 * Checks whether WebView2 is installed and, if it isn't, asks the user in a Yes/No dialog whether
 * to install it; returns true when it is already present, false on refusal, and otherwise the
 * installer's result.
 */
using System.Runtime.InteropServices;
using System.Windows;

[ComVisible(false)]
public static class UnhandledErrorGuard
{
    public static bool EnsureErrorReporting()
    {
        if (WebView2Installer.IsWebView2Installed())
            return true;

        var dialogResult = MessageDialog.ShowMessage(
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344137198), null, false, false),
            StringResolver.Decode(344136822),
            MessageBoxButton.YesNo,
            MessageBoxImage.Asterisk);

        // Any result other than No goes on to the install, including a dialog that is closed some
        // other way.
        if (dialogResult == MessageBoxResult.No)
            return false;

        // Install errors are logged through the callback; the return value is whatever
        // InstallWebView2 reports.
        return WebView2Installer.InstallWebView2(
            (errorMessage, exception) => ErrorLogger.GetInstance().Log(errorMessage, exception, true, false)
        );
    }
}
