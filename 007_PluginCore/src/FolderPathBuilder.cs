/*
 * Builds a folder's full path by following ParentID links through the supplied folder list. It
 * collects names from the folder up to the root, reverses them and joins them with a decoded
 * separator. The nested filter classes hold the id being matched so First can search the list.
 */
using PluginCore.RPC;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class FolderPathBuilder
{
	public static string BuildPath(int? folderId, List<PririLorFolder> folders)
	{
		FolderPathBuilder.IdFilter filter = new FolderPathBuilder.IdFilter();
		filter.FolderId = folderId;
		// A null id gives an empty path and no search.
		if (!filter.FolderId.HasValue)
		{
			return string.Empty;
		}
		return BuildPath(folders.First(new System.Func<PririLorFolder, bool>(filter.MatchesId)), folders);
	}

	public static string BuildPath(PririLorFolder folder, IEnumerable<PririLorFolder> folders)
	{
		List<string> names = CollectNames(folder, folders);
		names.Reverse();
		return string.Join(ResourceDecoder.GetString(1125790599), names);
	}

	private static List<string> CollectNames(PririLorFolder folder, IEnumerable<PririLorFolder> folders)
	{
		FolderPathBuilder.ParentFilter filter = new FolderPathBuilder.ParentFilter();
		filter.Folder = folder;
		List<string> names = new List<string>();
		// Names are gathered leaf first, for example Sub then Root, and BuildPath reverses them to
		// Root then Sub.
		names.Add(filter.Folder.Name);
		if (!filter.Folder.ParentID.HasValue)
		{
			return names;
		}
		// First throws InvalidOperationException when no folder in the list carries the parent's
		// ID.
		PririLorFolder parent = folders.First(new System.Func<PririLorFolder, bool>(filter.MatchesParent));
		names.AddRange(CollectNames(parent, folders));
		return names;
	}

	private sealed class ParentFilter
	{
		public PririLorFolder Folder;

		internal bool MatchesParent(PririLorFolder candidate)
		{
			return candidate.ID == Folder.ParentID;
		}
	}

	private sealed class IdFilter
	{
		public int? FolderId;

		internal bool MatchesId(PririLorFolder candidate)
		{
			return candidate.ID == FolderId;
		}
	}
}
