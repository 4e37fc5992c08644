/*
 * Detects and installs the WebView2 runtime. Detection tries the machine-wide registry entry, then
 * the per-user one, then the WebView2 loader. Installing downloads the x64 installer to the temp
 * folder, verifies the written file, runs it to completion, deletes it, and runs detection again
 * to decide success. Failures go to the optional handler instead of being thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.Web.WebView2.Core;
using System.Diagnostics;

/// <summary>
/// Utility helpers for working with Web Runtime environment.
/// </summary>
[ComVisible(false)]
public static partial class WebView2Installer
{
	private static string RealtimeRegKey = @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\F3017226-FE2A-4295-8BDF-00C3A9A7E4C5";
	private static string UserKey = @"Software\Microsoft\EdgeUpdate\Clients\F3017226-FE2A-4295-8BDF-00C3A9A7E4C5";

	/// <summary>
	/// Determines if any version of the Web Runtime is available
	/// </summary>
	public static bool IsWebView2Installed()
	{
		using (RegistryKey hklm64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
		{
			RegistryKey realtimekey = hklm64.OpenSubKey(RealtimeRegKey);
			bool exists;

			try
			{
				// The runtime counts as present only when the key exists and its "pv" value is a
				// non-empty string.
				exists =
					   (realtimekey != null)
					&& realtimekey.GetValue("pv") != null
					&& (realtimekey.GetValue("pv").ToString() != string.Empty);
			}
			finally
			{
				if (realtimekey != null) (realtimekey as IDisposable).Dispose();
			}

			if (!exists)
			{
				// A null subkey is allowed in a using block, so a missing per-user key just leaves
				// exists false.
				using (RegistryKey hkcu64 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))

				using (RegistryKey userkey = hkcu64.OpenSubKey(UserKey))
				{
					exists =
						(userkey != null)
					 && userkey.GetValue("pv") != null
					 && (userkey.GetValue("pv").ToString() != string.Empty);
				}
			}

			if (!exists)
			{
				try
				{
					// Only an exception counts as absent here; the returned version string is not
					// inspected.
					CoreWebView2Environment.GetAvailableBrowserVersionString();
					exists = true;
				}
				catch (Exception)
				{
					exists = false;
				}
			}

			return exists;
		}
	}

	/// <summary>
	/// Downloads the Web Runtime installer and launches it.
	/// </summary>
	/// <returns>True if the Web Runtime is available after the installation, false otherwise.</returns>
	public static bool DownloadAndInstallWebView2(Action<string, Exception> installErrorHandler)
	{
		try
		{
			string tempLocation = Path.GetTempPath();
			string fileName = "MicrosoftEdgeWebView2RuntimeInstallerX64.exe";
			// The dotless random suffix, for example "…InstallerX64" + "ab12cd34efg" + ".exe",
			// keeps runs apart, and CreateNew fails rather than overwrite an existing file.
			string value = Path.GetRandomFileName().Replace(".", string.Empty);
			string fileLocation = tempLocation + fileName + value + ".exe";
			int exitCode;

			using (WebClient client = new WebClient())
			{
				try
				{
					try
					{
						byte[] installer = client.DownloadData(new Uri("https://go.microsoft.com/fwlink/p/?LinkId=2124703"));

						using (var output = new FileStream(fileLocation, FileMode.CreateNew, FileAccess.Write, FileShare.None))
						{
							output.Write(installer, 0, installer.Length);
						}

						// The file is reopened for readers only and compared byte for byte with
						// the download. The handle stays open while the installer runs, so no
						// writer can replace the file between the check and the launch.
						using (var locked = new FileStream(fileLocation, FileMode.Open, FileAccess.Read, FileShare.Read))
						{
							var written = new byte[locked.Length];
							int offset = 0;
							while (offset < written.Length)
							{
								int read = locked.Read(written, offset, written.Length - offset);
								if (read == 0)
								{
									break;
								}
								offset += read;
							}

							if (offset != written.Length || !written.SequenceEqual(installer))
							{
								throw new InvalidDataException("The installer file on disk does not match the downloaded installer");
							}

							var installationProcess = Process.Start(new ProcessStartInfo()
							{
								UseShellExecute = true,
								FileName = fileLocation
							});

							// Blocks until the installer exits; the exit code is used only in the
							// failure message.
							installationProcess.WaitForExit();

							exitCode = installationProcess.ExitCode;
						}
					}
					catch (Exception error)
					{
						throw new InstallerException("The WebView2 installer could not be downloaded or started", error);
					}
				}
				finally
				{
					// Runs on success or failure, so the temporary installer is removed whenever
					// it exists.
					if (File.Exists(fileLocation))
					{
						File.Delete(fileLocation);
					}
				}
			}

			// Success means the runtime is detected afterwards, not that the installer returned a
			// particular exit code.
			if (!IsWebView2Installed())
			{
				OpenLinkToCalbedex();
				var exitCodeMessage = $"the process losses it's code after exit, error code: {exitCode}";
				installErrorHandler?.Invoke("Installation failed, " + exitCodeMessage, null);
				return false;
			}
		}
		catch (InstallerException installError)
		{
			// For wrapped install errors, the handler gets the inner cause and the help page
			// opens; other exceptions only reach the handler.
			installErrorHandler?.Invoke($"Installation failed, " + installError.InnerException?.Message + ". Du kan blive henvist til denne side.", installError);
			OpenLinkToCalbedex();
			return false;
		}
		catch (Exception e)
		{
			installErrorHandler?.Invoke($"Error in WebView2 installation: {e.Message}", e);
			return false;
		}
		return true;
	}

	private static void OpenLinkToCalbedex()
	{
		System.Diagnostics.Process.Start("https://calbedex.com/manual-edge-installation");
	}
}
