using System;
using System.Diagnostics;
using System.IO;
using System.Net;


using Microsoft.Win32;

/// <summary>
/// Provides utilties for configuring client machine to run the WebView2 runtime.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public static partial class WebView2Installer
{
    /// <summary>
    /// The machine-wide lookup uses the WOW6432Node path and the per-user lookup uses the plain
    /// path; both end in the same client key.
    /// </summary>
    private static string _webView2RegistryPath32 =
      @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
    private static string _webView2RegistryPathUser =
      @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
    /// <summary>
    /// Determines whether the specified machine has WebView2 runtime installed.
    /// Returns false if the machine has not been configured.
    /// </summary>
    /// <returns><c>true</c> if installed, <c>false</c> otherwise.</returns>
    public static bool IsWebView2Installed()
    {
        bool isInstalled = false;

        using (RegistryKey view32Key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
        using (RegistryKey webView2ConfigKey = view32Key.OpenSubKey(_webView2RegistryPath32))
        {
            // An install counts only when the "pv" value exists and is not empty, so a leftover
            // key without a version is treated as not installed.
            isInstalled = webView2ConfigKey != null && webView2ConfigKey.GetValue("pv") != null && webView2ConfigKey.GetValue("pv").ToString() != string.Empty;
        }

        //Could also be installed for the user... check that as well.
        if (!isInstalled)
        {
            using (RegistryKey userKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
            using (RegistryKey webView2ConfKey = userKey.OpenSubKey(_webView2RegistryPathUser))
            {
                isInstalled = webView2ConfKey != null && webView2ConfKey.GetValue("pv") != null && webView2ConfKey.GetValue("pv").ToString() != string.Empty;
            }
        }

        //Finally, test if a WebView2 runtime is available to the environment.
        if (!isInstalled)
        {
            try
            {
                // GetAvailableBrowserVersionString throws when no runtime can be found, so
                // reaching the next line means one is available.
                var version = Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString(null);
                isInstalled = true;
            }
            catch (Exception)
            {
                isInstalled = false;
            }
        }

        return isInstalled;
    }


    /// <summary>
    /// Runs the WebView2 client run-time install to give elevated permissions 
    /// to the application/user. If performing the install fails, opens the familiar 
    /// website the user can opt to install it from.
    /// </summary>
    /// <param name="ErrorHandler">Error handler action.</param>
    /// <returns><c>true</c> if success, <c>false</c> failure.</returns>
    public static bool InstallWebView2(Action<string, Exception> ErrorHandler)
    {
        // This stays 0 if setup never finished and is only used in the failure message.
        int exitCode = 0;
        string setupFileDownloadPath;

        try
        {
            //Use the local machine users temp folder.
            //Avoids UAC (user account control) privileges
            //associated with installing into C:/Program Files (x86)/... root directory.
            string tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Each attempt gets a fresh random folder so it cannot collide with a file left or
            // locked by an earlier attempt.
            Directory.CreateDirectory(tempDirectory);

            string fileName = @"MicrosoftEdgeWebView2-";
            string randomPart = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
            setupFileDownloadPath = Path.Combine(tempDirectory, fileName + randomPart + ".exe");


            using (WebClient client = new WebClient())
            {
                try
                {
                    //Download the latest WebView2 distributable as an executable.
                    client.DownloadFile(new Uri("https://go.microsoft.com/fwlink/p/?LinkId=2124703"), setupFileDownloadPath);

                    //We try to run the Executable per the Windows Registry Keys that handle elevated permissions.
                    var runCodecsProcess = Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = setupFileDownloadPath });

                    //Performing the install.
                    runCodecsProcess.WaitForExit();

                    //Typically 0 if succeeded.
                    exitCode = runCodecsProcess.ExitCode;
                }
                catch (Exception ex)
                {
                    // Download or launch failures are wrapped so the outer handler can show the
                    // retry message and open the download page.
                    throw new InstallerException("Failed on performing the setup executable.", ex);
                }
                finally
                {
                    //Delete the temporary setup file.
                    if (File.Exists(setupFileDownloadPath))
                    {
                        // Cleanup runs whether setup succeeded or failed. WaitForExit above makes
                        // sure the installer has ended before its file is deleted.
                        File.Delete(setupFileDownloadPath);
                    }
                    if (Directory.Exists(tempDirectory))
                    {
                        Directory.Delete(tempDirectory, true);
                    }
                }
            }

            // Success is decided by checking again, not by the exit code, so exit code 0 with no
            // runtime found still returns false.
            if (!IsWebView2Installed())
            {
                OpenMSWebview2Link();
                var message = $@"Detected setup has completed with exit code: {exitCode}. 
                                We do not believe the setup was able to automate the installation due to Calbedex employee constraints. 
                                Please follow the provided hyperlink for WebView2 please download stable release for Windows x64. 
                                You can then attempt to launch the process again. If you continue having troubles, please reach out to support@helpdesk.example for more help.";

                // ErrorHandler is called without a null check, so callers must pass one; the
                // exception argument is null here.
                ErrorHandler.Invoke($@"Not Configured - {message}", null);
                return false;
            }
        }
        catch (InstallerException ex)
        {
            // InnerException may be null, and then nothing appears after the colon.
            ErrorHandler.Invoke($@"There was a problem with the downloaded setup file, please try again to reinstall. Exception Information:  {ex.InnerException?.Message } <--Then try Restarting Revit...", ex);
            OpenMSWebview2Link();
            return false;
        }
        catch (Exception ex)
        {
            // Other failures, such as creating the temp folder, end here without opening the
            // download page.
            ErrorHandler.Invoke($@"General error: {ex.Message}", ex);
            return false;
        }

        return true;
    }


    /// <summary>
    /// Opens the Microsoft link.
    /// </summary>
    private static void OpenMSWebview2Link()
    {
        // In .NET Framework, Process.Start with a URL goes through the shell, which opens it in
        // the default browser.
        Process.Start("https://developer.microsoft.com/en-us/microsoft-edge/webview2/");
    }
}
