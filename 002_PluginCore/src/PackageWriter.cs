/// <summary>
/// Writes files into a zip-based package, copying data through a 16 KB buffer that is flushed after
/// roughly every 4 MB.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class PackageWriter {
	public static void CopyStream (System.IO.Stream source, System.IO.Stream target) {
		int sinceFlush = 0;
		byte[] buffer = new byte[16384];
		int read = 0;
		while ((read = source.Read(buffer, 0, 16384))>0) {
			target.Write(buffer, 0, read);
			sinceFlush += read;
			// The counter resets after each flush, so flushes happen per 4,000,000 bytes written,
			// not per read.
			if (sinceFlush>4000000) {
				target.Flush();
				sinceFlush = 0;
			}
		}
	}
	internal static System.IO.Packaging.ZipPackage CreatePackage (string path) {
		// FileMode.Create replaces any existing file at the path.
		return ((System.IO.Packaging.ZipPackage)(System.IO.Packaging.Package.Open(path, System.IO.FileMode.Create)));
	}
	internal static void AddPartFromFile (System.IO.Packaging.ZipPackage package, string filePath, System.Uri partUri, string contentType, System.IO.Packaging.CompressionOption compression) {
		System.IO.Packaging.PackagePart part = default(System.IO.Packaging.PackagePart);
		System.IO.FileStream file = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
		System.IO.Packaging.PackagePart created = package.CreatePart(partUri, contentType, compression);
		CopyStream(file, (part = created).GetStream());
		file.Close();
	}
}
