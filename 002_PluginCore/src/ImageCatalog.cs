/*
 * Lazily loads and caches a fixed set of images. Each accessor passes an integer key to
 * StringResolver.Decode to get a resource name, hands that name to ResourceLoader.LoadImage, and
 * keeps the result in its own static field, so later calls return the same instance. The fields
 * are shared by every caller of the class and are filled only on first use. A null field is what
 * triggers loading, so if LoadImage yields null the next call tries the load again.
 */
using System.Runtime.InteropServices;
using System.Windows.Media;

[ComVisible(false)]
public sealed class ImageCatalog
{
    private static ImageSource secondaryIcon;
    private static ImageSource primaryIcon;
    private static ImageSource quaternaryIcon;
    private static ImageSource tertiaryIcon;
    private static ImageSource senaryIcon;
    private static ImageSource quinaryIcon;
    private static ImageSource octonaryIcon;
    private static ImageSource septenaryIcon;
    private static ImageSource folderIcon;
    private static ImageSource nonaryIcon;
    /// <summary>
    /// Loads only on the first call; after that every caller gets the cached ImageSource held in
    /// primaryIcon.
    /// </summary>
    public static ImageSource PrimaryIcon()
    {
	    if (primaryIcon == null)
	    {
		    primaryIcon = ResourceLoader.LoadImage(StringResolver.Decode(344138175));
	    }
	    return primaryIcon;
    }
    public static ImageSource SecondaryIcon()
    {
	    if (secondaryIcon == null)
	    {
		    secondaryIcon = ResourceLoader.LoadImage(StringResolver.Decode(344138199));
	    }
	    return secondaryIcon;
    }
    public static ImageSource TertiaryIcon()
    {
	    if (tertiaryIcon == null)
	    {
		    tertiaryIcon = ResourceLoader.LoadImage(StringResolver.Decode(344138191));
	    }
	    return tertiaryIcon;
    }
    public static ImageSource QuaternaryIcon()
    {
	    if (quaternaryIcon == null)
	    {
		    quaternaryIcon = ResourceLoader.LoadImage(StringResolver.Decode(344138213));
	    }
	    return quaternaryIcon;
    }
    public static ImageSource QuinaryIcon()
    {
	    if (quinaryIcon == null)
	    {
		    quinaryIcon = ResourceLoader.LoadImage(StringResolver.Decode(344137731));
	    }
	    return quinaryIcon;
    }
    public static ImageSource SenaryIcon()
    {
	    if (senaryIcon == null)
	    {
		    senaryIcon = ResourceLoader.LoadImage(StringResolver.Decode(344137785));
	    }
	    return senaryIcon;
    }
    public static ImageSource SeptenaryIcon()
    {
	    if (septenaryIcon == null)
	    {
		    septenaryIcon = ResourceLoader.LoadImage(StringResolver.Decode(344137815));
	    }
	    return septenaryIcon;
    }
    public static ImageSource OctonaryIcon()
    {
	    if (octonaryIcon == null)
	    {
		    octonaryIcon = ResourceLoader.LoadImage(StringResolver.Decode(344137842));
	    }
	    return octonaryIcon;
    }
    /// <summary>
    /// Same lazy pattern as the other accessors, but exposed as a read-only property, so callers
    /// use it without parentheses.
    /// </summary>
    public static ImageSource FolderIcon
    {
	    get
	    {
		    if (folderIcon == null)
		    {
			    folderIcon = ResourceLoader.LoadImage(StringResolver.Decode(344137837));
		    }
		    return folderIcon;
	    }
    }
    public static ImageSource NonaryIcon()
    {
	    if (nonaryIcon == null)
	    {
		    nonaryIcon = ResourceLoader.LoadImage(StringResolver.Decode(344137860));
	    }
	    return nonaryIcon;
    }
}
