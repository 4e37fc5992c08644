/*
 * Finds and opens files shipped with the executing assembly. Embedded resources are matched by
 * name fragment and decoded into images. Paths are resolved relative to the assembly's folder, and
 * XML files there are deserialized into typed objects.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

[ComVisible(false)]
public sealed class ResourceLoader
{
	public static Stream OpenEmbeddedResource(string filename)
	{
		var assembly = Assembly.GetExecutingAssembly();
		// This is a substring match, so "a.png" also matches "data.png", and exactly one match is
		// required.
		var resources = assembly.GetManifestResourceNames()
			.Where(r => r.Contains(filename));

		if (resources.Count() < 1)
		{ throw new IOException("Resource '" + filename + "' not found"); }
		if (resources.Count() != 1)
		{ throw new IOException("Resource '" + filename + "' is not unique"); }

		var resourceName = resources.FirstOrDefault();
		return assembly.GetManifestResourceStream(resourceName);
	}

	public static ImageSource LoadImage(string filename)
	{
		try
		{
			var stream = OpenEmbeddedResource(filename);

			// The extension check ignores case, and only the first frame of the decoded image is
			// returned.
			if (filename.ToLower().EndsWith(".png"))
			{
				return new PngBitmapDecoder(stream,
						BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default)
					.Frames[0];
			}
			else if (filename.ToLower().EndsWith(".gif"))
			{
				return new GifBitmapDecoder(stream,
						BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default)
					.Frames[0];
			}
			else if (filename.ToLower().EndsWith(".ico"))
			{
				return new IconBitmapDecoder(stream,
					BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default)
					.Frames[0];
			}

			// The thrown exception is caught below, so an unknown extension also yields null.
			throw new ArgumentException("Unknown file type");
		}
		catch (Exception) { }
		return null;
	}

	public static string GetAbsolutePath(string localPath)
	{
		// CodeBase is a file URI whose path is escaped, with spaces as %20, so the path is
		// unescaped before the folder is taken.
		var uri = new Uri(Assembly.GetExecutingAssembly().CodeBase);
		var assemblyPath = Path.GetDirectoryName(Uri.UnescapeDataString(uri.AbsolutePath));

		// The leading slash becomes the separator after the assembly folder; GetFullPath then
		// normalises the joined path.
		localPath = "/" + localPath;
		return Path.GetFullPath(assemblyPath + localPath);
	}

	public static T LoadXml<T>(string filePath)
	{
		var serializer = new XmlSerializer(typeof(T));

		// FileMode.Open throws when the file is missing, and the path is resolved against the
		// assembly folder.
		using (Stream reader = new FileStream(GetAbsolutePath(filePath), FileMode.Open))
		{
			// Call the Deserialize method to restore the object's state.
			return (T)serializer.Deserialize(reader);
		}
	}
}
