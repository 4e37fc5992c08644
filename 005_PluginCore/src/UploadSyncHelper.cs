/*
 * Fills in and presents upload metadata for files. Last-upload dates are copied either from the
 * building model or from the matching sheet or view fragment, formatted in local time with one
 * shared format string. A file's details are turned into localized key/value rows, and folder
 * listing is passed straight through to the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class UploadSyncHelper {
  /// <summary>
  /// Acts only when the building model has an upload date and at least one file matches its
  /// external id. Every file in the list then gets that date, not just the matching one.
  /// </summary>
  public static void SetBuildingUploadDate(List<PluginWeb_File> files, DrawingExportSettings exportSettings) {
    if (exportSettings.BuildingModel != null) {
      if (exportSettings.BuildingModel.UploadedDate.HasValue) {
        if (files.Any(file => file.ExternalID == exportSettings.BuildingModel.ExternalID)) {
          files.ForEach(file => file.LastUpload = exportSettings.BuildingModel.UploadedDate.Value.ToLocalTime().ToString(StringTable.cxg(-417507186)));
        }
      }
    }
  }

  /// <summary>
  /// Files missing from exportedFiles keep their LastUpload. For listed files, the date comes from
  /// the first fragment with the same drawing id, searching sheets before views, and is set to null
  /// when none matches.
  /// </summary>
  public static void AssignLastUploads(Dictionary<string, string> exportedFiles, List<PluginWeb_File> files, DrawingExportSettings exportSettings) {
    foreach (PluginWeb_File file in files) {
      if (!exportedFiles.ContainsKey(file.ExternalID)) {
        continue;
      }

      ViewFragment fragment = Enumerable.Concat<ViewFragment>(exportSettings.Sheets, exportSettings.Views)
        .FirstOrDefault(f => f.DrawingExternalID.Equals(file.ExternalID));

      string lastUpload;
      if (fragment == null) {
        lastUpload = null;
      } else {
        DateTime uploadedDate = fragment.UploadedDate.ToLocalTime();
        lastUpload = uploadedDate.ToString(StringTable.cxg(-417507186));
      }

      file.LastUpload = lastUpload;
    }
  }

  public static List<PririLorFolder> GetBoxFolders(BoxFolderProvider provider) {
    return provider.ljj();
  }

  /// <summary>
  /// Produces four fixed rows with localized keys: name, last upload (empty when blank), version,
  /// and a fourth whose value is always empty. A rooms tooltip row is added only when that text is
  /// present.
  /// </summary>
  public static List<KeyValueStringString> BuildFileProperties(PluginWeb_File file) {
    var properties = new List<KeyValueStringString> {
      new KeyValueStringString { Key = Localizer.dbp(StringTable.cxg(-417567077)), Value = file.Name },
      new KeyValueStringString { Key = Localizer.dbp(StringTable.cxg(-417566997)), Value = string.IsNullOrWhiteSpace(file.LastUpload) ? string.Empty : file.LastUpload },
      new KeyValueStringString { Key = Localizer.dbp(StringTable.cxg(-417497607)), Value = file.Version },
      new KeyValueStringString { Key = Localizer.dbp(StringTable.cxg(-417566987)), Value = string.Empty }
    };

    if (!string.IsNullOrEmpty(file.ToolTipRooms)) {
      properties.Add(new KeyValueStringString { Key = Localizer.dbp(StringTable.cxg(-417567037)), Value = file.ToolTipRooms });
    }

    return properties;
  }
}
