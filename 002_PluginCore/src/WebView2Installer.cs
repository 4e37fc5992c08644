/*
 * Detects and installs the WebView2 runtime. IsRuntimeInstalled checks two registry locations and
 * then the WebView2 loader. TryInstallRuntime downloads an installer to the temp folder, runs it,
 * waits for it and deletes it, then calls IsRuntimeInstalled again to decide the result. Failures
 * go to the report callback, and the download page is opened when the installer step fails or no
 * runtime is found afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;

[ComVisible(false)]
public static partial class WebView2Installer
{
    /// <summary>
    /// Subkey paths checked under the 64-bit registry views of the local machine and the current
    /// user.
    /// </summary>
    private static string MachineRuntimeKey = StringResolver.Decode(344129327);
    private static string UserRuntimeKey = StringResolver.Decode(344129416);

    public static bool IsRuntimeInstalled()
    {
        bool b = false;

        using (RegistryKey a = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
        using (RegistryKey key = a.OpenSubKey(MachineRuntimeKey))
        {
            // A key counts only if the named value exists and its string form is not empty.
            b = key != null
                && key.GetValue(StringResolver.Decode(344129533)) != null
                && key.GetValue(StringResolver.Decode(344129533)).ToString() != string.Empty;
        }

        if (!b)
        {
            using (RegistryKey a = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
            using (RegistryKey key = a.OpenSubKey(UserRuntimeKey))
            {
                b = key != null
                    && key.GetValue(StringResolver.Decode(344129533)) != null
                    && key.GetValue(StringResolver.Decode(344129533)).ToString() != string.Empty;
            }
        }

        // As a last resort, GetAvailableBrowserVersionString throws when no runtime is found, and
        // any exception here is read as not installed.
        if (!b)
        {
            try
            {
                CoreWebView2Environment.GetAvailableBrowserVersionString(null);
                b = true;
            }
            catch (Exception)
            {
                b = false;
            }
        }

        return b;
    }

    public static bool TryInstallRuntime(Action<string, Exception> report)
    {
        try
        {
            string tempFolder = Path.GetTempPath();
            string filePrefix = StringResolver.Decode(344129508);
            int fileNumber;
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                rng.GetBytes(bytes);
                // The modulo gives 0 to 899998, so the suffix is 100000 to 999998. CreateNew below
                // throws if that name already exists, which ends up as an InstallerException.
                fileNumber = 100000 + (int)(BitConverter.ToUInt32(bytes, 0) % 899999u);
            }
            string installerPath = tempFolder + filePrefix + fileNumber.ToString() + StringResolver.Decode(344129054);
            int exitCode;

            using (WebClient client = new WebClient())
            {
                try
                {
                    try
                    {
                        // The whole installer is downloaded into memory before the file is
                        // created.
                        byte[] installer = client.DownloadData(new Uri(StringResolver.Decode(344129035)));

                        using (FileStream output = new FileStream(installerPath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                        {
                            output.Write(installer, 0, installer.Length);
                        }

                        // Keep the installer locked against writes while it runs:
                        using (FileStream hold = new FileStream(installerPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            Process process = Process.Start(new ProcessStartInfo() { UseShellExecute = true, FileName = installerPath });
                            // Blocks the calling thread until the installer exits.
                            process.WaitForExit();
                            exitCode = process.ExitCode;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Wraps any download, write or launch failure so the outer handler can
                        // tell it apart from other errors.
                        throw new InstallerException(StringResolver.Decode(344129091), ex);
                    }
                }
                finally
                {
                    // Removes the installer whether or not the steps above succeeded.
                    if (File.Exists(installerPath))
                    {
                        File.Delete(installerPath);
                    }
                }
            }

            // The exit code is only reported; success is decided by detecting the runtime
            // afterwards.
            if (!IsRuntimeInstalled())
            {
                OpenDownloadPage();
                string details = string.Format(StringResolver.Decode(344129123), exitCode);
                report(StringResolver.Decode(344129133) + details, null);
                return false;
            }
        }
        catch (InstallerException ex)
        {
            report(StringResolver.Decode(344129235) + ex.InnerException?.Message + StringResolver.Decode(344129249), ex);
            OpenDownloadPage();
            return false;
        }
        catch (Exception ex)
        {
            // Other failures are reported with their message but do not open the download page.
            report(StringResolver.Decode(344128770) + ex.Message, ex);
            return false;
        }

        return true;
    }

    private static void OpenDownloadPage()
    {
        Process.Start(StringResolver.Decode(344128859));
    }
}
