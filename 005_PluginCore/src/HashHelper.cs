using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

internal sealed class HashHelper
{
   private static string postProcessHashString(string hash)
   {
      // Swaps the two Base64 characters that are not URL-safe and drops padding, so the token can
      // sit in a URL or file name.
      return hash.Replace('+', '-').Replace('/', '_').Replace("=", string.Empty);
   }

   /// <summary>
   /// Computes a hash on a string.
   /// </summary>
   /// <param name="s">String to test</param>
   /// <returns>Hash code, in safe alphanumeric characters.</returns>
   public static string ComputeHashToken(string s)
   {
      if (s == null)
         return null;

      // The string is hashed over its UTF-16 bytes, so the same text hashed through GetMd5Hex
      // gives a different value.
      return postProcessHashString(GetHashBase64FromText(s));
   }

   /// <summary>
   /// Computes a hash on a byte array.
   /// </summary>
   /// <param name="b">Array to test</param>
   /// <returns>Hash code, in safe alphanumeric characters.</returns>
   public static string ComputeHashToken(byte[] b)
   {
      if (b == null)
         return null;

      return postProcessHashString(GetMd5Base64(b));
   }

   /// <summary>
   /// Computes simple MD5 hash of the Unicode bytes of a string, as Base64.
   /// </summary>
   public static string GetHashBase64FromText(string a)
   {
      if (a == null)
         return null;

      // Encoding.Unicode is UTF-16 little-endian: "A" hashes the two bytes 0x41 0x00.
      return GetMd5Base64(System.Text.Encoding.Unicode.GetBytes(a));
   }

   /// <summary>
   /// Computes simple MD5 hash, as Base64.
   /// </summary>
   public static string GetMd5Base64(byte[] a)
   {
      if (a == null)
         return null;

      return Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(a));
   }

   /// <summary>
   /// Gets simple MD5 hash
   /// </summary>
   public static string GetMd5Hex(string a)
   {
      // ASCII encoding turns every non-ASCII character into '?', so strings differing only there
      // hash the same.
      using (MD5 md5 = MD5.Create())
      {
         var inputBytes = System.Text.Encoding.ASCII.GetBytes(a);
         byte[] hash = md5.ComputeHash(inputBytes);

         StringBuilder sb = new StringBuilder();
         // Two lowercase hex digits per byte, so a 16-byte MD5 gives a 32-character string.
         for (int i = 0; i < hash.Length; i++)
            sb.Append(hash[i].ToString("x2"));

         return sb.ToString();
      }
   }

   /// <summary>
   /// Creates a token from a new GUID.
   /// </summary>
   public static string CreateRandomToken()
   {
      return ComputeHashToken(Guid.NewGuid().ToByteArray())
         .Replace(StringTable.cxg(-417504224), string.Empty)
         .Replace(StringTable.cxg(-417498318), string.Empty);
   }

   /// <summary>
   /// Computes an Md5 hash from multiple files.
   /// </summary>
   /// <param name="fileNames"></param>
   public static string ComputeFilesHash(IEnumerable<string> fileNames)
   {
      // Sorting makes the hash independent of the order the caller passes the files in.
      fileNames = fileNames.OrderBy(x => x).ToList();
      MD5 md5 = MD5.Create();
      int count = fileNames.Count();
      int runningCount = 0;
      foreach (var fileName in fileNames)
      {
         // The lower-cased name is hashed before each file's contents, so renaming a file changes
         // the result even when its bytes do not.
         byte[] nameHashBytes = System.Text.Encoding.UTF8.GetBytes(fileName.ToLower());
         md5.TransformBlock(nameHashBytes, 0, nameHashBytes.Length, nameHashBytes, 0);
         byte[] fileContents = System.IO.File.ReadAllBytes(fileName);
         // Only the last file's contents close the hash; md5.Hash is unavailable until
         // TransformFinalBlock has run, which an empty list never reaches.
         if (runningCount == count - 1)
            md5.TransformFinalBlock(fileContents, 0, fileContents.Length);
         else
            md5.TransformBlock(fileContents, 0, fileContents.Length, fileContents, 0);
         runningCount++;
      }
      return System.Convert.ToBase64String(md5.Hash);
   }
}
