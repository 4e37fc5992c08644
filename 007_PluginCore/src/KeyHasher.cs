/*
 * Computes SHA-256 digests of byte arrays, streams or ASCII text and returns them as standard
 * Base64, URL-safe Base64 or lowercase hex. The ComputeKey overloads hash through HashToBase64 and
 * then pass the text to ToUrlSafeBase64. For null input they return null rather than a key.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
///     SHA-256 based key and hash helpers.
/// </summary>
internal sealed class KeyHasher
{
    private static string ToUrlSafeBase64(string base64)
    {
        // Maps '+' to '-' and '/' to '_' and drops '=' padding. A 32-byte digest is 44 Base64
        // characters ending in one '=', so keys are 43 characters long.
        return base64.Replace('+', '-').Replace('/', '_').Replace("=", string.Empty);
    }
    public static string ComputeKey(byte[] bytes)
    {
        if (bytes == null)
            return null;
        return ToUrlSafeBase64(HashToBase64(bytes));
    }
    public static string ComputeKey(Stream streamData)
    {
        if (streamData == null)
            return null;
        return ToUrlSafeBase64(HashToBase64(streamData));
    }
    public static string HashToBase64(Stream streamInput)
    {
        if (streamInput == null)
            return null;
        // ComputeHash reads the stream from its current position to the end.
        using (var hasher = new SHA256CryptoServiceProvider())
            return Convert.ToBase64String(hasher.ComputeHash(streamInput));
    }
    public static string HashToBase64(byte[] inputString)
    {
        if (inputString == null)
            return null;
        using (var hasher = new SHA256CryptoServiceProvider())
            return Convert.ToBase64String(hasher.ComputeHash(inputString));
    }
    public static string HashToHex(string value)
    {
        // Unlike the other methods, null is not checked here.
        byte[] textData = System.Text.Encoding.ASCII.GetBytes(value);

        using (SHA256 hash = SHA256.Create())
        {
            byte[] hashBytes = hash.ComputeHash(textData);

            var sb = new StringBuilder();
            foreach (byte t in hashBytes)
                sb.Append(t.ToString("x2"));

            return sb.ToString();
        }
    }
}
