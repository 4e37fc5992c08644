/*
 * Loads embedded resources and files that sit next to the executing assembly. OpenResourceStream
 * finds one manifest resource by substring, and LoadImage decodes that resource into a WPF image.
 * GetAbsolutePath resolves a path against the assembly's directory, and LoadXml deserializes a
 * file found that way.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

/// <summary>
/// File utils
/// </summary>
[ComVisible(false)]
public sealed class ResourceLoader
{
    /// <summary>
    /// Get resource from assembly.
    /// </summary>
    /// <param name="path">Must be unique</param>
    /// <returns></returns>
    /// <exception cref="IOException"></exception>
    public static Stream OpenResourceStream(string path)
    {
        Assembly assembly = Assembly.GetExecutingAssembly();
        // Matching is by substring, not by full name, so "icon.png" also matches a resource ending
        // in "bigicon.png"; the path must be specific enough to hit exactly one name.
        var pathList = assembly.GetManifestResourceNames().Where(i => i.Contains(path));
        if (pathList.Count() < 1)
        {
            throw new IOException("There is no any resources with path: " + path + ResourceDecoder.GetString(1125785999));
        }
        else if (pathList.Count() > 1)
        {
            throw new IOException("There is more than one resources with path: " + path + ResourceDecoder.GetString(1125785999));
        }

        return assembly.GetManifestResourceStream(pathList.FirstOrDefault());
    }

    /// <summary>
    /// Get image source from resource.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static ImageSource LoadImage(string path)
    {
        try
        {
            Stream stream = OpenResourceStream(path);
            BitmapDecoder bitmapDecoder = null;
            // The decoder is chosen by extension, compared case-insensitively via ToLower, so
            // "Logo.PNG" uses the PNG decoder.
            if (path.ToLower().EndsWith(".png"))
            {
                bitmapDecoder = new PngBitmapDecoder(stream,
                    BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            }
            else if (path.ToLower().EndsWith(".gif"))
            {
                bitmapDecoder = new GifBitmapDecoder(stream,
                    BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            }
            else if (path.ToLower().EndsWith(".ico"))
            {
                bitmapDecoder = new IconBitmapDecoder(stream,
                    BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            }
            else
            {
                throw new ArgumentException("Unsupported path ext format.");
            }
            // Only the first frame is returned; any further frames of a GIF or icon are ignored.
            return bitmapDecoder.Frames[0];
        }
        catch (Exception)
        {
        }
        // Any failure ends here and yields null instead of an exception: a missing or ambiguous
        // resource, an unsupported extension or a decode error.
        return null;
    }

    /// <summary>
    /// Get file path relative to the directory of the current .dll file.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetAbsolutePath(string path)
    {
        Uri pathUri = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
        // CodeBase is a file URI, so it is unescaped, turning %20 back into a space, before the
        // directory is taken.
        string dirName = Path.GetDirectoryName(Uri.UnescapeDataString(pathUri.AbsolutePath));
        // Prefixing a backslash and then trimming all leading backslashes strips any the caller
        // supplied, so Path.Combine never sees a rooted argument; \data\a.xml and data\a.xml
        // resolve alike.
        path = @"\" + path;
        return Path.GetFullPath(Path.Combine(dirName, path.TrimStart('\\')));
    }

    /// <summary>
    /// Load object from xml file.
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static T LoadXml<T>(string fileName)
    {
        T draw = default(T);
        string path = GetAbsolutePath(fileName);
        XmlSerializer xsSubmit = new XmlSerializer(typeof(T));
        // FileMode.Open requires the file to exist; a missing file throws instead of returning
        // default(T).
        using (var stream = new FileStream(path, FileMode.Open))
        {
            T temp = (T)xsSubmit.Deserialize(stream);
            draw = temp;
        }

        return draw;
    }
}
