/*
 * Turns a folder id into a path string by searching a folder tree that has exactly one root.
 * BuildFolderPathById finds the folder depth-first from that root. GetPathFromChild then collects
 * names upward, looking up each ParentID from the same root again. BuildFolderPath reverses the
 * list so it runs root first and joins the names with a decoded separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.Upload.RPC.Models;

internal static class FolderPathHelper
{
    /// <summary>
    /// Depth-first search that checks the node first and then each child in order. The first match
    /// found is returned, or null when the subtree has no folder with this id.
    /// </summary>
    public static PluginWeb_Folder FindFolderById(PluginWeb_Folder folder, int id)
    {
        PluginWeb_Folder result = null;

        if (folder.ID == id)
            return folder;

        foreach (var child in folder?.Children)
        {
            var subResult = FindFolderById(child, id);
            if (subResult != null)
            {
                result = subResult;
                break;
            }
        }
        return result;
    }

    public static string BuildFolderPathById(int? folderId, List<PluginWeb_Folder> storage)
    {
        // A null id yields an empty path without touching storage.
        if (!folderId.HasValue)
            return string.Empty;

        // Single() requires the list to hold exactly one root folder and throws for an empty or
        // longer list.
        return BuildFolderPath(
            FindFolderById(storage.Single(), folderId.Value),
            storage
        );
    }

    public static string BuildFolderPath(PluginWeb_Folder folder, IEnumerable<PluginWeb_Folder> storage)
    {
        List<string> subnames = GetPathFromChild(folder, storage);

        // Names were gathered leaf first. For a root A, child B and grandchild C, the list [C, B,
        // A] becomes [A, B, C] before joining.
        subnames.Reverse();

        return string.Join(ResourceDecoder.GetString(1125790599), subnames);
    }

    private static List<string> GetPathFromChild(PluginWeb_Folder folder, IEnumerable<PluginWeb_Folder> storage)
    {
        var result = new List<string> { folder.Name };

        if (folder.ParentID == null)
            return result;

        // Each parent is looked up again from the root, so a path of depth d costs d full tree
        // searches.
        var parent = storage.Single();
        var child = FindFolderById(parent, (int)folder.ParentID);

        result.AddRange(GetPathFromChild(child, storage));

        return result;
    }
}
