/*
 * Builds MD5 digests of strings, byte arrays and sets of files, and returns them as Base64,
 * URL-safe Base64 or hex text. The string overloads encode text first and pass the bytes to the
 * byte-array overloads. The URL-safe variants pass the Base64 result through ToUrlSafe.
 * NewUrlSafeId hashes a fresh GUID to make an identifier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal sealed class HashUtility
{
	private static string ToUrlSafe(string value)
	{
		// '+' and '/' become '-' and '_', and a further resolved token is removed, so the result
		// can sit in a URL or a file name.
		return value.Replace('+', '-').Replace('/', '_').Replace(StringResolver.Decode(344105383), string.Empty);
	}

	public static string ComputeUrlSafeHash(string value)
	{
		if (value == null)
		{
			return null;
		}
		return ToUrlSafe(ComputeMd5Base64(value));
	}

	public static string ComputeUrlSafeHash(byte[] data)
	{
		if (data == null)
		{
			return null;
		}
		return ToUrlSafe(ComputeMd5Base64(data));
	}

	public static string ComputeMd5Base64(string value)
	{
		if (value == null)
		{
			return null;
		}
		// Encoding.Unicode is UTF-16, so this digest differs from the digest ComputeMd5Hex gives
		// for the same string.
		return ComputeMd5Base64(Encoding.Unicode.GetBytes(value));
	}

	public static string ComputeMd5Base64(byte[] data)
	{
		if (data == null)
		{
			return null;
		}
		MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
		return Convert.ToBase64String(mD5CryptoServiceProvider.ComputeHash(data));
	}

	public static string ComputeMd5Hex(string value)
	{
		using (MD5 mD = MD5.Create())
		{
			// ASCII encoding turns each non-ASCII character into '?', so strings that differ only
			// in such characters hash the same.
			byte[] bytes = Encoding.ASCII.GetBytes(value);
			byte[] hash = mD.ComputeHash(bytes);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				stringBuilder.Append(hash[i].ToString(StringResolver.Decode(344089628)));
			}
			return stringBuilder.ToString();
		}
	}

	public static string NewUrlSafeId()
	{
		return ComputeUrlSafeHash(Guid.NewGuid().ToByteArray()).Replace(StringResolver.Decode(344077214), string.Empty).Replace(StringResolver.Decode(344075404), string.Empty);
	}

	public static string ComputeFilesHash(IEnumerable<string> files)
	{
		// Sorting first makes the digest independent of input order, for example ["b","a"] and
		// ["a","b"] give the same value.
		files = files.OrderBy((string app) => app).ToList();
		MD5 md5 = MD5.Create();
		int count = files.Count();
		int position = 0;
		foreach (string file in files)
		{
			// Each file adds its lower-cased path and then its content, so renaming or editing a
			// file changes the digest, but a change of path case alone does not.
			byte[] bytes = Encoding.UTF8.GetBytes(file.ToLower());
			md5.TransformBlock(bytes, 0, bytes.Length, bytes, 0);
			byte[] inputBuffer = File.ReadAllBytes(file);
			// Only the last file's content finalizes the digest, and md5.Hash is read after that
			// step.
			if (position == count - 1)
			{
				md5.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length);
			}
			else
			{
				md5.TransformBlock(inputBuffer, 0, inputBuffer.Length, inputBuffer, 0);
			}
			position++;
		}
		return Convert.ToBase64String(md5.Hash);
	}
}
