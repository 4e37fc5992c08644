/*
 * Level user types: Invalid is 0, then Unknown 1 through Parterre 7, so a default
 * LevelInfo2.UserType is Invalid.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisibleAttribute(false)]
	public enum LevelUserTypeEnum
  {
    Invalid = 0,
    Unknown,
    Normal,
    InsertedStorey,
    TopStorey,
    Mezzanin,
    CrawlSpace,
    Parterre
  } // end LevelUserTypeEnum
} // namespace PluginCore.RPC
