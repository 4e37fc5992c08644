/*
 * Models a referenced file for XML export. The constructor validates the path, and ToXml adds that
 * path and an MD5 hash of the file's current contents to the base element.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable InheritdocConsiderUsage

internal abstract class FileReference : XmlExportable
{
    public string FilePath;

    protected FileReference(string file)
    {
        if (file == null)
        {
            throw new ArgumentNullException(nameof(file));
        }
        // Null is already rejected above, so this check catches empty and whitespace-only paths
        // such as "  ".
        if (string.IsNullOrEmpty(file) || string.IsNullOrWhiteSpace(file))
        {
            throw new ArgumentException($"Value should not be null or empty: {nameof(file)}");
        }

        FilePath = file;
    }

    public override XElement ToXml()
    {
        var e = base.ToXml();

        e.SetAttributeValue("Reference", FilePath);
        // The file is read on every ToXml call, so a missing or unreadable file makes the export
        // throw.
        e.SetAttributeValue("Hash", HashCalculator(FilePath));

        return e;
    }

    private static readonly byte[] Empty = Encoding.ASCII.GetBytes("");
    private string HashCalculator(string fileName)
    {
        using (var md5 = MD5.Create())
        using (var stream = File.OpenRead(fileName))
        {
            var hash = md5.ComputeHash(stream);
            md5.TransformFinalBlock(Empty, 0, Empty.Length);

            return ByteArrayToString(hash);
        }
    }

    private static string ByteArrayToString(byte[] arrInput)
    {
        var sOutput = new StringBuilder();
        // Each byte becomes two uppercase hex digits, so byte 10 gives "0A" and a 16-byte MD5 hash
        // gives 32 characters.
        for (var i = 0; i < arrInput.Length; i++)
            sOutput.Append(arrInput[i].ToString("X2"));

        return sOutput.ToString();
    }
}
