/*
 * Loads resources embedded in an assembly by matching the requested name as a substring of the
 * manifest resource names and taking the first match. LoadEmbeddedImage opens the stream through
 * OpenEmbeddedResource and chooses the PNG or GIF decoder by comparing the lowercased name's
 * ending with two table strings, then returns the first frame. Any failure there, including a
 * missing resource or an unmatched ending, gives null instead of an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

public sealed class EmbeddedResourceLoader
{
    public static Stream OpenEmbeddedResource(Assembly assembly, string resourceName)
    {
        // Several names can contain the same text. In that case the order of
        // GetManifestResourceNames decides which one is opened.
        var resources = assembly.GetManifestResourceNames().Where(
            name => name.Contains(resourceName));
        if (resources.Count() < 1)
        {
            throw new IOException(StringTable.cxg(-417513762) + resourceName +
                StringTable.cxg(-417504267));
        }
        string actualName = resources.First();

        return assembly.GetManifestResourceStream(actualName);
    }

    /// <summary>
    /// Gets the embedded resource as an image source
    /// </summary>
    /// <param name="asm"> Input assembly</param>
    /// <param name="resource"> Input resource</param>
    public static ImageSource LoadEmbeddedImage(Assembly asm, string resource)
    {
        try
        {
            var stream = OpenEmbeddedResource(asm, resource);
            if (resource.ToLower().EndsWith(StringTable.cxg(-417513935)))
                return new PngBitmapDecoder(
                    stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];

            if (resource.ToLower().EndsWith(StringTable.cxg(-417513974)))
                return new GifBitmapDecoder(
                    stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];

            throw new ArgumentException(
                StringTable.cxg(-417513953));
        }
        catch (Exception)
        {
            return null;
        }
    }
}
