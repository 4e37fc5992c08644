/*
 * Pairs two unsigned words; with clearLowBits, the low two bits of each Minor byte other than 255
 * are cleared.
 */
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;
internal struct SnapPoint
{
	public uint Major;
	public uint Minor;
	public SnapPoint(uint major, uint minor, bool clearLowBits = false)
	{
		this.Major = major;
		this.Minor = minor;
		if (clearLowBits)
		{
			uint num = 3U;
			for (int i = 0; i <= 24; i += 8)
			{
				if ((this.Minor >> i & 255U) != 255U)
				{
					// For example, 0x0000FF07 becomes 0x0000FF04: the 0xFF byte is skipped and
					// zero bytes stay zero.
					this.Minor -= (this.Minor & num);
				}
				num <<= 8;
			}
		}
	}
}
