/*
 * Opens and decodes images embedded as manifest resources in an assembly. OpenResourceStream looks
 * a resource up by a partial name, and LoadResourceImage builds on it to return the first frame of
 * a PNG or GIF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

public sealed class EmbeddedResourceLoader
{
    public static Stream OpenResourceStream(Assembly assembly, string resourceName)
    {
        // A resource matches when its full manifest name contains resourceName anywhere, so short
        // names can match several resources.
        IEnumerable<string> source = assembly.GetManifestResourceNames().Where<string>(candidate => candidate.Contains(resourceName));
        if (source.Count<string>() < 1)
            throw new IOException("Resource[" + resourceName + "] not found.");
        // When several resources match, the first name in manifest order wins.
        string name = source.First<string>();
        return assembly.GetManifestResourceStream(name);
    }

    public static System.Windows.Media.ImageSource LoadResourceImage(Assembly assembly, string resourceName)
    {
        // Any failure, including a missing resource or an unsupported extension, falls through to
        // the null return.
        try
        {
            System.IO.Stream source = EmbeddedResourceLoader.OpenResourceStream(assembly, resourceName);
            BitmapDecoder bitmapDecoder;
            // The decoder is chosen by the extension of the requested name, not by the stream
            // contents.
            if (resourceName.ToLower().EndsWith(".png"))
                bitmapDecoder = new PngBitmapDecoder(source, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            else if (resourceName.ToLower().EndsWith(".gif"))
                bitmapDecoder = new GifBitmapDecoder(source, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            else
                throw new ArgumentException("Only Png & Gif format support image type in Package.");
            return bitmapDecoder.Frames[0];
        }
        catch (Exception ex)
        {
        }
        return null;
    }
}
