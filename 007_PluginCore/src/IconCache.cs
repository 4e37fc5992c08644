/*
 * Supplies shared icon images for file categories, folders and a generic fallback. Each accessor
 * loads its image through ResourceLoader on the first call, using a decoded resource name. It
 * stores the image in a static field and returns that same instance on later calls. A load that
 * returns null is tried again on the next call, because the field is still null. The checks take
 * no lock, so simultaneous first calls may each load the image, and the last assignment is kept.
 */
using System.Runtime.InteropServices;
using System.Windows.Media;

[ComVisible(false)]
public sealed class IconCache
{
	/// <summary>
	/// Each field stays null until its accessor first runs.
	/// </summary>
	private static ImageSource spreadsheetIcon;

	private static ImageSource documentIcon;

	private static ImageSource presentationIcon;

	private static ImageSource archiveIcon;

	private static ImageSource videoIcon;

	private static ImageSource imageIcon;

	private static ImageSource textIcon;

	private static ImageSource audioIcon;

	private static ImageSource folderIcon;

	private static ImageSource genericIcon;

	/// <summary>
	/// Every accessor below uses the same pattern: test the field, load the image if the field is
	/// null, then return the field.
	/// </summary>
	public static ImageSource DocumentIcon()
	{
		if (documentIcon == null)
		{
			IconCache.documentIcon = ResourceLoader.LoadImage(ResourceDecoder.GetString(1125856434));
		}
		return documentIcon;
	}

	public static ImageSource SpreadsheetIcon()
	{
		if (spreadsheetIcon == null)
		{
			IconCache.spreadsheetIcon = ResourceLoader.LoadImage(ResourceDecoder.GetString(1125856426));
		}
		return spreadsheetIcon;
	}

	public static ImageSource ArchiveIcon()
	{
		if (archiveIcon == null)
		{
			IconCache.archiveIcon = ResourceLoader.LoadImage(ResourceDecoder.GetString(1125856322));
		}
		return archiveIcon;
	}

	public static ImageSource PresentationIcon()
	{
		if (presentationIcon == null)
		{
			IconCache.presentationIcon = ResourceLoader.LoadImage(ResourceDecoder.GetString(1125856376));
		}
		return presentationIcon;
	}

	public static ImageSource ImageIcon()
	{
		if (imageIcon == null)
		{
			IconCache.imageIcon = ResourceLoader.LoadImage(ResourceDecoder.GetString(1125856286));
		}
		return imageIcon;
	}

	public static ImageSource VideoIcon()
	{
		if (videoIcon == null)
		{
			IconCache.videoIcon = ResourceLoader.LoadImage(ResourceDecoder.GetString(1125856308));
		}
		return videoIcon;
	}

	public static ImageSource AudioIcon()
	{
		if (audioIcon == null)
		{
			IconCache.audioIcon = ResourceLoader.LoadImage(ResourceDecoder.GetString(1125856298));
		}
		return audioIcon;
	}

	public static ImageSource TextIcon()
	{
		if (textIcon == null)
		{
			IconCache.textIcon = ResourceLoader.LoadImage(ResourceDecoder.GetString(1125856717));
		}
		return textIcon;
	}

	/// <summary>
	/// This one is a property rather than a method, so callers read FolderIcon without parentheses.
	/// </summary>
	public static ImageSource FolderIcon
	{
		get
		{
			if (folderIcon == null)
			{
				IconCache.folderIcon = ResourceLoader.LoadImage(ResourceDecoder.GetString(1125856736));
			}
			return folderIcon;
		}
	}

	public static ImageSource GenericIcon()
	{
		if (genericIcon == null)
		{
			IconCache.genericIcon = ResourceLoader.LoadImage(ResourceDecoder.GetString(1125856647));
		}
		return genericIcon;
	}
}
