/*
 * Asks a service channel whether a client version is valid and reports the result to the user in
 * WPF message boxes, returning whether the caller may continue. An invalid version offers to open
 * a download location and returns false. When notifyNewVersion is set and a newer version exists,
 * the same offer is made, and the method returns false if the user accepts. Any exception is
 * logged and yields false.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Windows;
using PluginCore;
using PluginCore.RPC;

[ComVisible(false)]
public sealed class VersionChecker
{
	public static bool CheckVersion(ServiceChannel channel, string version, bool notifyNewVersion)
	{
		bool result;
		try
		{
			bool updateDeclined = false;
			string text = string.Empty;
			ResponseVersionInfo responseVersionInfo = channel.cee(version);
			// The server's extra text leads every later message, followed by a newline when it is
			// non-empty.
			text += responseVersionInfo.ExtraInformation + ((!string.IsNullOrEmpty(responseVersionInfo.ExtraInformation)) ? Environment.NewLine : string.Empty);
			if (!responseVersionInfo.VersionValid)
			{
				text = text + ResourceStrings.hws(445917726) + version + ResourceStrings.hws(445917753);
				bool openDownload = MessageBox.Show(text, ResourceStrings.hws(445987934), MessageBoxButton.YesNo) == MessageBoxResult.Yes;
				if (openDownload)
				{
					Process.Start(ResourceStrings.hws(445918626));
				}
				result = false;
			}
			else
			{
				if (notifyNewVersion && responseVersionInfo.NewVersionAvailable)
				{
					text += ResourceStrings.hws(445987965);
					bool openUpdate = MessageBox.Show(text, ResourceStrings.hws(445988826), MessageBoxButton.YesNo) == MessageBoxResult.Yes;
					if (openUpdate)
					{
						Process.Start(ResourceStrings.hws(445918626));
						result = false;
						return result;
					}
					updateDeclined = true;
				}
				// Shows the extra information on its own only if no update prompt was declined,
				// because a declined prompt has already displayed it.
				if (!string.IsNullOrEmpty(responseVersionInfo.ExtraInformation) && !updateDeclined)
				{
					MessageBox.Show(responseVersionInfo.ExtraInformation, ResourceStrings.hws(445918542), MessageBoxButton.OK);
				}
				result = true;
			}
		}
		catch (Exception exception)
		{
			Logger.LogService().gsv(Logger.LogService().gsq(ResourceStrings.hws(445985135), exception, false, false), null);
			result = false;
		}
		return result;
	}
}
