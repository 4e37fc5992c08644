/*
 * Builds a zip package: it creates the package file, then copies a file into a new part by
 * streaming it in 16 KB chunks.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class PackageWriter
{
   public static void CopyStream(Stream source, Stream target)
   {
      // Counts the bytes written since the last flush. Once the count passes 4,000,000, the target
      // is flushed and the count resets, so full 16 KB reads trigger a flush every 245 chunks.
      int unflushed = 0;
      byte[] buffer = new byte[16384];
      int read = 0;
      while ((read = source.Read(buffer, 0, 16384)) > 0)
      {
         target.Write(buffer, 0, read);
         unflushed += read;
         if (unflushed > 4000000)
         {
            target.Flush();
            unflushed = 0;
         }
      }
   }

   internal static ZipPackage CreatePackage(string path)
   {
      // FileMode.Create overwrites any file that already exists at path.
      return (ZipPackage)Package.Open(path, FileMode.Create);
   }

   internal static void AddPartFromFile(ZipPackage package, string filePath, Uri partUri, string contentType, CompressionOption compression)
   {
      FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
      PackagePart part = package.CreatePart(partUri, contentType, compression);
      CopyStream(fileStream, part.GetStream());
      fileStream.Close();
   }
}
