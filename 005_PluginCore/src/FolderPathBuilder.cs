/*
 * Builds a folder's full path by following ParentID links up to a folder without a parent. Names
 * are collected leaf first, then reversed and joined with a separator.
 */
using PluginCore.RPC;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

internal sealed class FolderPathBuilder
{
    public static string BuildPath(int? id, List<PririLorFolder> allFolders)
    {
        // A null id gives an empty path.
        if (!id.HasValue)
        {
            return string.Empty;
        }
        // First throws if no folder has this id, and the parent lookup at 276 does the same.
        var current = allFolders.First(o => o.ID == id);
        return BuildPath(current, allFolders);
    }
    public static string BuildPath(PririLorFolder current, IEnumerable<PririLorFolder> allFolders)
    {
        var parts = GetPathParts(current, allFolders);

        // For a path A/B/C the parts arrive as [C, B, A], so they are reversed here.
        parts.Reverse();
        return string.Join(StringTable.cxg(-417500675), parts);
    }

    private static List<string> GetPathParts(PririLorFolder current, IEnumerable<PririLorFolder> allFolders)
    {
        var parts = new List<string>();
        parts.Add(current.Name);
        if (!current.ParentID.HasValue)
        {
            return parts;
        }

        var parent = allFolders.First(f => f.ID == current.ParentID);

        parts.AddRange(GetPathParts(parent, allFolders));
        return parts;
    }

}
