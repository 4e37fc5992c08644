using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

/// <summary>
/// Loads embedded resources and files located next to the assembly.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class ResourceLoader
{
    /// <summary>
    /// Gets the stream.
    /// </summary>
    /// <param name="resourceEndsWith">The resource ends with.</param>
    /// <returns>Stream.</returns>
    /// <exception cref="System.IO.IOException"></exception>
    public static Stream OpenEmbeddedResource(string resourceEndsWith)
    {
        var myAssembly = Assembly.GetExecutingAssembly();

        // A name matches if it contains the text anywhere, e.g. "Icon.png" matches
        // "Project.Images.Icon.png". Exactly one match is required.
        var matching = myAssembly.GetManifestResourceNames().Where(a => a.Contains(resourceEndsWith));
        if (matching.Count() < 1)
        {
            throw new IOException("No resource found that ends with " + resourceEndsWith + ".");
        }
        else if (matching.Count() != 1)
        {
            throw new IOException("More than one resource was found that ends with " + resourceEndsWith + ".");
        }

        string resourceID = matching.FirstOrDefault();

        return myAssembly.GetManifestResourceStream(resourceID);
    }

    /// <summary>
    /// Bitmaps from resource.
    /// </summary>
    /// <param name="resourceEndsWith">The resource ends with.</param>
    /// <returns>ImageSource.</returns>
    public static ImageSource LoadImageResource(string resourceEndsWith)
    {
        try
        {
            Stream stream = OpenEmbeddedResource(resourceEndsWith);

            // The decoder is picked from the argument's extension, compared in lower case, not
            // from the matched resource name.
            if (resourceEndsWith.ToLower().EndsWith(".png"))
            {
                // Only the first frame is returned, so an animated GIF gives a still image.
                return new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
            }
            else if (resourceEndsWith.ToLower().EndsWith(".gif"))
            {
                return new GifBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
            }
            else if (resourceEndsWith.ToLower().EndsWith(".ico"))
            {
                return new IconBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
            }
            else
            {
                throw new ArgumentException("BitmapFromResource called with unknown extension type.");
            }
        }
        catch (Exception)
        {

        }

        // Every failure ends here: no match, several matches, an unknown extension or unreadable
        // image data all give null.
        return null;
    }

    /// <summary>
    /// Full path of a local file.
    /// </summary>
    /// <param name="relativePath">The relative path.</param>
    /// <returns>System.String.</returns>
    public static string GetAssemblyRelativePath(string relativePath)
    {
        // CodeBase is a file URI, and UnescapeDataString turns escapes such as %20 back into
        // spaces before the directory is taken.
        var codeBase = Assembly.GetExecutingAssembly().CodeBase;
        var uri = new Uri(codeBase);
        var localDir = Path.GetDirectoryName(Uri.UnescapeDataString(uri.AbsolutePath));

        relativePath = @".\" + relativePath;    //Make it a relative path.

        // GetFullPath resolves the added ".\" and any ".." against the assembly folder, e.g.
        // "Data\a.xml" becomes "<assembly folder>\Data\a.xml".
        return Path.GetFullPath(Path.Combine(localDir, relativePath));
    }

    /// <summary>
    /// Get an XML Document from a local file.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="relativePath"></param>
    /// <returns></returns>
    public static T DeserializeXmlFile<T>(string relativePath)
    {
        var fullPath = GetAssemblyRelativePath(relativePath);

        var serializer = new XmlSerializer(typeof(T));

        // FileMode.Open throws if the file does not exist, and the stream is closed once
        // deserializing returns or throws.
        using (Stream reader = new FileStream(fullPath, FileMode.Open))
        {
            return (T)serializer.Deserialize(reader);
        }
    }
}
