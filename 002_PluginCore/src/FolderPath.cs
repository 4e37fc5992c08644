/*
 * Builds a readable path for a folder by following ParentID links until it reaches a folder that
 * has none. GetPathById returns an empty string for a null ID. Otherwise First throws
 * InvalidOperationException when that ID, or any parent ID met on the way, has no folder in the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;

internal sealed class FolderPath
{
    public static string GetPathById(int? submittalID, List<PririLorFolder> folders)
    {
        if (!submittalID.HasValue)
        {
            return string.Empty;
        }
        
        var selectedSubmittal = folders.First(folder => folder.ID == submittalID);
        return GetPath(selectedSubmittal, folders);
    }
    public static string GetPath(PririLorFolder folder, IEnumerable<PririLorFolder> allFolders)
    {
        var stringParts = ParseSubmittalNamesForFriendlyName(folder, allFolders);
        // Names arrive leaf-first, so reversing them gives Root ▸ Sub ▸ Leaf.
        stringParts.Reverse();

        return string.Join(" ▸ ", stringParts);
    }

    private static List<string> ParseSubmittalNamesForFriendlyName(PririLorFolder folder, IEnumerable<PririLorFolder> allFolders)
    {
        var names = new List<string>();
        names.Add(folder.Name);
        
        if (folder.ParentID.HasValue == false)
            return names;

        var parentFolder = allFolders.First(f => f.ID == folder.ParentID);
        names.AddRange(ParseSubmittalNamesForFriendlyName(parentFolder, allFolders));

        return names;
    }
}
