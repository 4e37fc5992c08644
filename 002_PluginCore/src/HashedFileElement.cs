/*
 * Scene node tied to a file. The path is validated in the constructor, and each ToXElement call
 * adds the path and a hex MD5 of the file's current contents followed by a fixed salt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

internal abstract class HashedFileElement : SceneNode
{
	public string FilePath;

	protected HashedFileElement(string filePath)
	{
		if (filePath == null)
		{
			throw new ArgumentNullException(StringResolver.Decode(344142338));
		}
		// Null was already rejected above, so this check catches empty and whitespace-only paths
		// such as "  ".
		if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath))
		{
			throw new ArgumentException(StringResolver.Decode(344142396));
		}
		FilePath = filePath;
	}

	private static byte[] hashSalt = Encoding.ASCII.GetBytes(StringResolver.Decode(344101740));

	public override XElement ToXElement()
	{
		XElement element = base.ToXElement();
		element.SetAttributeValue(StringResolver.Decode(344065090), FilePath);
		element.SetAttributeValue(StringResolver.Decode(344094144), ComputeHash(FilePath));
		return element;
	}

	private string ComputeHash(string path)
	{
		using (MD5 md5 = MD5.Create())
		using (FileStream stream = File.OpenRead(path))
		{
			// The file is hashed in 81920-byte chunks so it is never loaded whole. The salt goes
			// in through TransformFinalBlock, after the last chunk.
			byte[] buffer = new byte[81920];
			int read;
			while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
			{
				md5.TransformBlock(buffer, 0, read, null, 0);
			}
			md5.TransformFinalBlock(hashSalt, 0, hashSalt.Length);
			return ToHex(md5.Hash);
		}
	}

	private static string ToHex(byte[] bytes)
	{
		var builder = new StringBuilder();
		for (int i = 0; i < bytes.Length; i++)
		{
			builder.Append(bytes[i].ToString(StringResolver.Decode(344089628)));
		}
		return builder.ToString();
	}
}
