using System.Collections.Generic;
using System.Linq;
using PluginCore.Upload.RPC.Models;

/// <summary>
/// Resolves folder paths within a single-rooted folder tree held as the only element of a list.
/// </summary>
internal static class FolderPathHelper
{
    /// <summary>
    /// Depth-first search from the given folder; returns null when no folder in the subtree has the
    /// id.
    /// </summary>
    public static PluginWeb_Folder FindFolderById(PluginWeb_Folder folder, int folderId)
    {
        PluginWeb_Folder found = null;
        if (folder.ID == folderId)
        {
            return folder;
        }

        foreach (PluginWeb_Folder child in folder.Children)
        {
            found = FindFolderById(child, folderId);
            if (found != null)
            {
                break;
            }
        }

        return found;
    }

    public static string GetFolderPathById(int? folderId, List<PluginWeb_Folder> folders)
    {
        if (!folderId.HasValue)
        {
            return string.Empty;
        }

        // Single() throws unless the list holds exactly one root, so an empty list or several
        // roots fail here.
        PluginWeb_Folder folder = FindFolderById(folders.Single(), folderId.Value);
        return GetFolderPath(folder, folders);
    }

    public static string GetFolderPath(PluginWeb_Folder folder, IEnumerable<PluginWeb_Folder> folders)
    {
        List<string> names = CollectFolderNames(folder, folders);
        // Names are collected from the leaf upward, so reversing puts the root first.
        names.Reverse();
        return string.Join(StringResolver.Decode(344073795), names);
    }

    private static List<string> CollectFolderNames(PluginWeb_Folder folder, IEnumerable<PluginWeb_Folder> folders)
    {
        var names = new List<string>();
        names.Add(folder.Name);
        if (!folder.ParentID.HasValue)
        {
            return names;
        }

        // Each parent is looked up again from the root; if it is not found, the null parent fails
        // on the next call.
        PluginWeb_Folder parent = FindFolderById(folders.Single(), folder.ParentID.Value);
        names.AddRange(CollectFolderNames(parent, folders));
        return names;
    }
}
