/*
 * Hashes strings with MD5 over the salt bytes followed by the value's UTF-8 bytes, returning
 * Base64 without padding.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class SaltedHasher {
	private static System.Security.Cryptography.MD5 hashAlgorithm = System.Security.Cryptography.MD5.Create();

	public static string ComputeSaltedHash(string value, byte[] salt) {
		if (salt == null) {
			return value;
		}
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
		byte[] buffer = new byte[salt.Length + bytes.Length];
		salt.CopyTo(buffer, 0);
		bytes.CopyTo(buffer, salt.Length);
		// A 16-byte MD5 digest encodes to 24 Base64 characters ending in "==", so trimming leaves
		// 22.
		return System.Convert.ToBase64String(hashAlgorithm.ComputeHash(buffer)).TrimEnd(new char[1] {
			'='
		});
	}

	public static string HashIfMarked(string value, string saltText, byte[] salt) {
		if (salt == null) {
			salt = System.Text.Encoding.UTF8.GetBytes(saltText);
		}
		// Only values containing "::" are hashed; all others are returned unchanged.
		if (!value.Contains("::")) {
			return value;
		}
		return ComputeSaltedHash(value, salt);
	}
}
