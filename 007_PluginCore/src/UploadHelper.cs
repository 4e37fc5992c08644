/*
 * Fills upload metadata on web file records from export settings and builds the key/value property
 * list for one file. Upload dates are converted to local time and formatted with a resource format
 * string. Building-model dates apply to the whole list, while view dates are matched per file
 * through sheets and views.
 */
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;
using System.Linq;
using System;
using PluginCore.RPC;

internal sealed class UploadHelper
{
	/// <summary>
	/// Only when the building model has an upload date and at least one file shares its ExternalID
	/// is that date written to every file in the list, matching or not.
	/// </summary>
	public static void ApplyBuildingUploadDate(List<PluginCore.Upload.RPC.Models.PluginWeb_File> intermediateResults, PluginCore.RPC.DrawingExportSettings exportSettings)
	{
		if (exportSettings.BuildingModel != null && exportSettings.BuildingModel.UploadedDate != null && intermediateResults.Any((PluginCore.Upload.RPC.Models.PluginWeb_File m) => m.ExternalID == exportSettings.BuildingModel.ExternalID))
		{
			intermediateResults.ForEach(delegate (PluginCore.Upload.RPC.Models.PluginWeb_File file)
			{
				file.LastUpload = exportSettings.BuildingModel.UploadedDate.Value.ToLocalTime().ToString(ResourceDecoder.GetString(1125784308));
			});
		}
	}

	/// <summary>
	/// Files whose ExternalID is not a key in box are left untouched. The others take the upload
	/// date of the first sheet, or else view, with the same DrawingExternalID, and get null when
	/// none matches.
	/// </summary>
	public static void ApplyViewUploadDates(Dictionary<string, string> box, List<PluginCore.Upload.RPC.Models.PluginWeb_File> files, PluginCore.RPC.DrawingExportSettings exportSettings)
	{
		foreach (PluginCore.Upload.RPC.Models.PluginWeb_File file in files)
		{
			if (!box.ContainsKey(file.ExternalID))
			{
				continue;
			}
			// Sheets are concatenated before views, so a sheet wins when both carry the same ID.
			PluginCore.RPC.ViewFragment viewFragment = exportSettings.Sheets.Concat<PluginCore.RPC.ViewFragment>(exportSettings.Views).FirstOrDefault(delegate (PluginCore.RPC.ViewFragment s) { return s.DrawingExternalID.Equals(file.ExternalID); });
			string lastUpload;
			if (viewFragment == null)
			{
				lastUpload = null;
			}
			else
			{
				DateTime dt = viewFragment.UploadedDate;
				lastUpload = ((dt.ToLocalTime()).ToString(ResourceDecoder.GetString(1125784308)));
			}
			file.LastUpload = lastUpload;
		}
	}

	public static List<PluginCore.RPC.PririLorFolder> GetBoxFolders(FmSession session)
	{
		return session.fxh();
	}

	/// <summary>
	/// Produces four entries in fixed order: name, last upload (blank when whitespace or null),
	/// version, and one with an empty value. A fifth entry is added only when ToolTipRooms is
	/// non-empty. Keys come from MessageCatalog.dak applied to decoded resource strings.
	/// </summary>
	public static List<PluginCore.RPC.KeyValueStringString> BuildFileProperties(PluginCore.Upload.RPC.Models.PluginWeb_File customParameters)
	{
		List<PluginCore.RPC.KeyValueStringString> result = new List<PluginCore.RPC.KeyValueStringString>
		{
			new PluginCore.RPC.KeyValueStringString
			{
				Key = MessageCatalog.dak(ResourceDecoder.GetString(1125855032)),
				Value = customParameters.Name
			},
			new PluginCore.RPC.KeyValueStringString
			{
				Key = MessageCatalog.dak(ResourceDecoder.GetString(1125855016)),
				Value = (string.IsNullOrWhiteSpace(customParameters.LastUpload) ? string.Empty : customParameters.LastUpload)
			},
			new PluginCore.RPC.KeyValueStringString
			{
				Key = MessageCatalog.dak(ResourceDecoder.GetString(1125793667)),
				Value = customParameters.Version
			},
			new PluginCore.RPC.KeyValueStringString
			{
				Key = MessageCatalog.dak(ResourceDecoder.GetString(1125854406)),
				Value = string.Empty
			}
		};
		if (!string.IsNullOrEmpty(customParameters.ToolTipRooms))
		{
			result.Add(new PluginCore.RPC.KeyValueStringString
			{
				Key = MessageCatalog.dak(ResourceDecoder.GetString(1125854448)),
				Value = customParameters.ToolTipRooms
			});
		}
		return result;
	}
}
