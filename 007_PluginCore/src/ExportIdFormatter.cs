/*
 * Converts a Guid to and from a 22-character text form. The 128 bits are split into six numbers,
 * an 8-bit head and then five 24-bit groups. Each number is written as base-64 digits from a
 * decoded 64-character alphabet, with 2 characters for the head and 4 for each group.
 * FromShortString reverses the split, and it also accepts ordinary Guid text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

[ComVisible(false)]
public static class ExportIdFormatter
{
	private static string _alphabet = ResourceDecoder.GetString(1125844343);

	public static Guid FromShortString(string value)
	{
		uint[] parts = new uint[6];
		if (value == null)
		{
			return Guid.Empty;
		}
		// Input containing the decoded marker string is parsed directly as standard Guid text.
		if (value.Contains(ResourceDecoder.GetString(1125787226)))
		{
			return new Guid(value);
		}
		value = value.Trim('\'');
		// Single quotes around the value are stripped first, and then 2 + 5 × 4 = 22 characters
		// are required.
		if (value.Length != 22)
		{
			throw new ArgumentException(ResourceDecoder.GetString(1125844272) + value);
		}

		int offset = 0;
		int length = 2;
		for (int i = 0; i < 6; i++)
		{
			string chunk = value.Substring(offset, length);
			offset += length;
			length = 4;
			parts[i] = DecodeChunk(chunk);
		}

		// parts[0] holds the top byte of Data1, so it is shifted up 24 bits; parts[2] splits into
		// Data2 and the high byte of Data3, mirroring ToShortString.
		uint data1 = parts[0] * 16777216u + parts[1];
		ushort data2 = (ushort)(parts[2] / 256u);
		ushort data3 = (ushort)(parts[2] % 256u * 256u + parts[3] / 65536u);
		byte b0 = (byte)(parts[3] / 256u % 256u);
		byte b1 = (byte)(parts[3] % 256u);
		byte b2 = (byte)(parts[4] / 65536u);
		byte b3 = (byte)(parts[4] / 256u % 256u);
		byte b4 = (byte)(parts[4] % 256u);
		byte b5 = (byte)(parts[5] / 65536u);
		byte b6 = (byte)(parts[5] / 256u % 256u);
		byte b7 = (byte)(parts[5] % 256u);
		return new Guid(data1, data2, data3, b0, b1, b2, b3, b4, b5, b6, b7);
	}

	public static string ToShortString(Guid guid)
	{
		uint[] parts = new uint[6];
		byte[] bytes = guid.ToByteArray();
		uint data1 = BitConverter.ToUInt32(bytes, 0);
		ushort data2 = BitConverter.ToUInt16(bytes, 4);
		ushort data3 = BitConverter.ToUInt16(bytes, 6);

		parts[0] = data1 / 16777216u;
		parts[1] = data1 % 16777216u;
		parts[2] = data2 * 256u + (uint)(data3 / 256);
		parts[3] = (uint)(data3 % 256 * 65536) + bytes[8] * 256u + bytes[9];
		parts[4] = bytes[10] * 65536u + bytes[11] * 256u + bytes[12];
		parts[5] = bytes[13] * 65536u + bytes[14] * 256u + bytes[15];

		StringBuilder builder = new StringBuilder();
		int length = 2;
		for (int i = 0; i < 6; i++)
		{
			builder.Append(EncodeChunk(parts[i], length));
			length = 4;
		}
		return builder.ToString();
	}

	private static string EncodeChunk(uint value, int length)
	{
		char[] chars = new char[length];
		uint remaining = value;
		for (int i = 0; i < length; i++)
		{
			// Fills from the right: 100 with length 2 gives alphabet[1] then alphabet[36], since
			// 100 = 1 × 64 + 36.
			chars[length - i - 1] = _alphabet[(int)(remaining % 64u)];
			remaining /= 64u;
		}
		// A nonzero remainder means the value needs more than length × 6 bits.
		if (remaining != 0u)
		{
			throw new ArgumentException(ResourceDecoder.GetString(1125845727));
		}
		return new string(chars);
	}

	private static uint DecodeChunk(string chunk)
	{
		int length = chunk.Length;
		if (length > 4)
		{
			throw new ArgumentException(ResourceDecoder.GetString(1125845749));
		}

		uint result = 0u;
		for (int i = 0; i < length; i++)
		{
			int index = -1;
			for (int j = 0; j < 64; j++)
			{
				if (_alphabet[j] == chunk[i])
				{
					index = j;
					break;
				}
			}
			if (index == -1)
			{
				throw new ArgumentException(ResourceDecoder.GetString(1125845749));
			}
			result = result * 64u + (uint)index;
		}
		return result;
	}
}
