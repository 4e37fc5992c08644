/*
 * Represents a tree node tied to a file path, and rejects null, empty or whitespace paths at
 * construction. ToXml adds the path and a checksum to the base element. The checksum is computed
 * by reading the file when ToXml runs, so the file must be readable then or File.OpenRead throws.
 * The checksum is MD5 over the file contents followed by a fixed salt, written out as formatted
 * per-byte text joined together.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

internal abstract class FileReference : TreeNode
{
    public string FilePath;

    private static byte[] salt = Encoding.ASCII.GetBytes(StringTable.cxg(-417479470));

    protected FileReference(string filePath)
    {
        if (filePath == null)
        {
            throw new ArgumentNullException(StringTable.cxg(-417569348));
        }
        if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath))
        {
            throw new ArgumentException(StringTable.cxg(-417569406));
        }
        FilePath = filePath;
    }

    public override XElement ToXml()
    {
        XElement element = base.ToXml();
        element.SetAttributeValue((XName)StringTable.cxg(-417508356), FilePath);
        element.SetAttributeValue((XName)StringTable.cxg(-417521026), ComputeChecksum(FilePath));
        return element;
    }

    private string ComputeChecksum(string path)
    {
        using (MD5 md5 = MD5.Create())
        using (FileStream stream = File.OpenRead(path))
        {
            byte[] buffer = new byte[4096];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                md5.TransformBlock(buffer, 0, read, null, 0);
            }
            // The salt goes in as the final block, so the result differs from a plain MD5 of the
            // file alone.
            md5.TransformFinalBlock(salt, 0, salt.Length);
            return ToHex(md5.Hash);
        }
    }

    private static string ToHex(byte[] bytes)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < bytes.Length; i++)
        {
            builder.Append(bytes[i].ToString(StringTable.cxg(-417516638)));
        }
        return builder.ToString();
    }
}
