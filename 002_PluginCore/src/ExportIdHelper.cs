/*
 * Converts between a Guid and a 22-character text form made of six base-64 chunks of 2, 4, 4, 4, 4
 * and 4 characters. Format splits the Guid's 128 bits into one 8-bit number and five 24-bit
 * numbers and encodes each one with ToBase64. Parse decodes each chunk with FromBase64 and
 * rebuilds the same Guid fields, so Parse undoes Format.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

[ComVisible(false)]
public static class ExportIdHelper
{
	/// <summary>
	/// Digit table shared by both directions, where a character's index is its digit value, so
	/// Parse and Format must read the same alphabet.
	/// </summary>
	private static string alphabet = StringResolver.Decode(344133876);

	public static Guid Parse(string id)
	{
		uint[] parts = new uint[6];
		if (id == null)
		{
			return Guid.Empty;
		}
		if (id.Contains(StringResolver.Decode(344077214)))
		{
			return new Guid(id);
		}
		id = id.Trim(new char[] { '\'' });
		// 2 + 5 × 4 = 22 characters, and any other length cannot be cut into the six chunks.
		if (id.Length != 22)
		{
			throw new ArgumentException(StringResolver.Decode(344137533) + id);
		}
		int start = 0;
		int length = 2;
		for (int i = 0; i < 6; i++)
		{
			string chunk = id.Substring(start, length);
			start += length;
			length = 4;
			parts[i] = FromBase64(chunk);
		}
		// parts[0] is the top byte of Data1 and parts[1] its low 24 bits, so Data1 0x12345678
		// comes from parts 0x12 and 0x345678; each of parts[2] to parts[5] carries three bytes of
		// the remaining fields.
		uint data1 = parts[0] * 16777216u + parts[1];
		ushort data2 = (ushort)(parts[2] / 256u);
		ushort data3 = (ushort)(parts[2] % 256u * 256u + parts[3] / 65536u);
		byte b8 = (byte)(parts[3] / 256u % 256u);
		byte b9 = (byte)(parts[3] % 256u);
		byte b10 = (byte)(parts[4] / 65536u);
		byte b11 = (byte)(parts[4] / 256u % 256u);
		byte b12 = (byte)(parts[4] % 256u);
		byte b13 = (byte)(parts[5] / 65536u);
		byte b14 = (byte)(parts[5] / 256u % 256u);
		byte b15 = (byte)(parts[5] % 256u);
		return new Guid(data1, data2, data3, b8, b9, b10, b11, b12, b13, b14, b15);
	}

	public static string Format(Guid guid)
	{
		uint[] parts = new uint[6];
		byte[] bytes = guid.ToByteArray();
		uint data1 = BitConverter.ToUInt32(bytes, 0);
		ushort data2 = BitConverter.ToUInt16(bytes, 4);
		ushort data3 = BitConverter.ToUInt16(bytes, 6);
		// Data1 is read back from ToByteArray's layout with BitConverter, then cut at bit 24 to
		// mirror Parse.
		parts[0] = data1 / 16777216u;
		parts[1] = data1 % 16777216u;
		parts[2] = data2 * 256u + (uint)(data3 / 256);
		parts[3] = (uint)(data3 % 256 * 65536) + bytes[8] * 256u + bytes[9];
		parts[4] = bytes[10] * 65536u + bytes[11] * 256u + bytes[12];
		parts[5] = bytes[13] * 65536u + bytes[14] * 256u + bytes[15];
		StringBuilder builder = new StringBuilder();
		int digits = 2;
		for (int i = 0; i < 6; i++)
		{
			builder.Append(ToBase64(parts[i], digits));
			digits = 4;
		}
		return builder.ToString();
	}

	private static string ToBase64(uint number, int digits)
	{
		char[] chars = new char[digits];
		uint rest = number;
		for (int i = 0; i < digits; i++)
		{
			// Fills from the right, so the most significant digit comes first; a value too large
			// for the digit count, such as 4096 in two digits, leaves rest nonzero and throws
			// below.
			chars[digits - i - 1] = alphabet[(int)(rest % 64u)];
			rest /= 64u;
		}
		if (rest != 0u)
		{
			throw new ArgumentException(StringResolver.Decode(344137564));
		}
		return new string(chars);
	}

	private static uint FromBase64(string text)
	{
		int length = text.Length;
		if (length > 4)
		{
			throw new ArgumentException(StringResolver.Decode(344137594));
		}
		uint value = 0u;
		for (int i = 0; i < length; i++)
		{
			int digit = -1;
			for (int j = 0; j < 64; j++)
			{
				if (alphabet[j] == text[i])
				{
					digit = j;
					break;
				}
			}
			if (digit == -1)
			{
				throw new ArgumentException(StringResolver.Decode(344137594));
			}
			// Digits are read most significant first, so a two-character chunk with digits 1 and 2
			// gives 1 × 64 + 2 = 66.
			value = value * 64u + (uint)digit;
		}
		return value;
	}
}
