/*
 * Helpers that prepare drawing files for export. They stamp each file's LastUpload text from the
 * export settings, return a client's folder list, and turn a file into an ordered list of
 * translated label/value pairs. Both date helpers convert stored times to local time and format
 * them with the same decoded pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;

sealed class DrawingExporter
{
    /// <summary>
    /// When the building model has an upload date and at least one file shares its ExternalID, the
    /// date is written to every file in the list, not just the match. A missing model, a missing
    /// date or no match leaves all files unchanged.
    /// </summary>
    static public void ApplyBuildingUploadDate(List<PluginCore.Upload.RPC.Models.PluginWeb_File> files, PluginCore.RPC.DrawingExportSettings settings)
    {
        if (settings.BuildingModel != null)
        {
            if (settings.BuildingModel.UploadedDate != null)
                if (files.Any(file => file.ExternalID == settings.BuildingModel.ExternalID))
                    files.ForEach(file => { file.LastUpload = settings.BuildingModel.UploadedDate.Value.ToLocalTime().ToString(StringResolver.Decode(344067888)); });
        }
    }

    static public void ApplyLastUploadDates(Dictionary<string, string> uploadedDrawings, List<PluginCore.Upload.RPC.Models.PluginWeb_File> files, PluginCore.RPC.DrawingExportSettings settings)
    {
        foreach (var file in files)
        {
            // Only the dictionary's keys are consulted. Files not listed there keep their current
            // LastUpload.
            if (!uploadedDrawings.ContainsKey(file.ExternalID))
                continue;

            // Sheets are searched before views. If neither holds a matching DrawingExternalID, the
            // null-conditional yields null and LastUpload becomes null.
            file.LastUpload = settings.Sheets.Concat(settings.Views).FirstOrDefault(view => view.DrawingExternalID.Equals(file.ExternalID))?.UploadedDate.ToLocalTime().ToString(StringResolver.Decode(344067888));
        }
    }

    static public List<PluginCore.RPC.PririLorFolder> GetFolders(TypeNameBinder client)
    {
        // The client's list is returned directly.
        List<PluginCore.RPC.PririLorFolder> folders = client.ListFolders();
        return folders;
    }

    static public System.Collections.Generic.List<PluginCore.RPC.KeyValueStringString> BuildFileMetadata(PluginCore.Upload.RPC.Models.PluginWeb_File file)
    {
        PluginCore.RPC.KeyValueStringString name = new PluginCore.RPC.KeyValueStringString();
        name.Key = SettingsCatalog.Translate(StringResolver.Decode(344144165));
        name.Value = file.Name;

        PluginCore.RPC.KeyValueStringString lastUpload = new PluginCore.RPC.KeyValueStringString();
        lastUpload.Key = SettingsCatalog.Translate(StringResolver.Decode(344144213));
        // A null, empty or whitespace LastUpload becomes an empty string, so this entry never
        // carries null.
        lastUpload.Value = string.IsNullOrWhiteSpace(file.LastUpload) ? string.Empty : file.LastUpload;

        PluginCore.RPC.KeyValueStringString version = new PluginCore.RPC.KeyValueStringString();
        version.Key = SettingsCatalog.Translate(StringResolver.Decode(344074823));
        version.Value = file.Version;

        PluginCore.RPC.KeyValueStringString note = new PluginCore.RPC.KeyValueStringString();
        note.Key = SettingsCatalog.Translate(StringResolver.Decode(344144203));
        note.Value = string.Empty;

        // The four base entries always appear in this order, with the note value left empty.
        var result = new System.Collections.Generic.List<PluginCore.RPC.KeyValueStringString>() { name, lastUpload, version, note };

        // A rooms entry is appended fifth only when ToolTipRooms is non-empty.
        if (!string.IsNullOrEmpty(file.ToolTipRooms))
        {
            PluginCore.RPC.KeyValueStringString rooms = new PluginCore.RPC.KeyValueStringString();
            rooms.Key = SettingsCatalog.Translate(StringResolver.Decode(344144253));
            rooms.Value = file.ToolTipRooms;
            result.Add(rooms);
        }

        return result;
    }
}
