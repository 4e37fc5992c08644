/*
 * Loads a fixed set of images on demand and keeps each one in its own static field, so every call
 * after a successful first load returns the same ImageSource. Each getter checks its field, and
 * only when the field is null does it ask ImageLoader for the image named by a StringTable entry
 * and store the result. The fields are shared across the whole process, and nothing here clears
 * them.
 */
using System.Runtime.InteropServices;
using System.Windows.Media;

[ComVisible(false)]
public sealed class IconCache
{
    /// <summary>
    /// Each slot starts null and is filled by its matching getter on first use.
    /// </summary>
    private static ImageSource iconSlot1;
    private static ImageSource iconSlot2;
    private static ImageSource iconSlot3;
    private static ImageSource iconSlot4;
    private static ImageSource iconSlot5;
    private static ImageSource iconSlot6;
    private static ImageSource iconSlot7;
    private static ImageSource iconSlot8;
    private static ImageSource folderIcon;
    private static ImageSource iconSlot10;

    public static ImageSource GetIconSlot1()
    {
        if (iconSlot1 == null)
        {
            // If ImageLoader returns null, the field stays null and the next call tries the load
            // again.
            iconSlot1 = ImageLoader.Load(StringTable.Get(-417565183));
        }
        return iconSlot1;
    }

    public static ImageSource GetIconSlot2()
    {
        if (iconSlot2 == null)
        {
            iconSlot2 = ImageLoader.Load(StringTable.Get(-417565079));
        }
        return iconSlot2;
    }

    public static ImageSource GetIconSlot3()
    {
        if (iconSlot3 == null)
        {
            iconSlot3 = ImageLoader.Load(StringTable.Get(-417565071));
        }
        return iconSlot3;
    }

    public static ImageSource GetIconSlot4()
    {
        if (iconSlot4 == null)
        {
            iconSlot4 = ImageLoader.Load(StringTable.Get(-417565093));
        }
        return iconSlot4;
    }

    public static ImageSource GetIconSlot5()
    {
        if (iconSlot5 == null)
        {
            iconSlot5 = ImageLoader.Load(StringTable.Get(-417564739));
        }
        return iconSlot5;
    }

    public static ImageSource GetIconSlot6()
    {
        if (iconSlot6 == null)
        {
            iconSlot6 = ImageLoader.Load(StringTable.Get(-417564793));
        }
        return iconSlot6;
    }

    public static ImageSource GetIconSlot7()
    {
        if (iconSlot7 == null)
        {
            iconSlot7 = ImageLoader.Load(StringTable.Get(-417564695));
        }
        return iconSlot7;
    }

    public static ImageSource GetIconSlot8()
    {
        if (iconSlot8 == null)
        {
            iconSlot8 = ImageLoader.Load(StringTable.Get(-417564724));
        }
        return iconSlot8;
    }

    /// <summary>
    /// FolderIcon follows the same lazy pattern as the numbered getters but is exposed as a
    /// property rather than a method.
    /// </summary>
    public static ImageSource FolderIcon
    {
        get
        {
            if (folderIcon == null)
            {
                folderIcon = ImageLoader.Load(StringTable.Get(-417564717));
            }
            return folderIcon;
        }
    }

    public static ImageSource GetIconSlot10()
    {
        if (iconSlot10 == null)
        {
            iconSlot10 = ImageLoader.Load(StringTable.Get(-417564870));
        }
        return iconSlot10;
    }
}
