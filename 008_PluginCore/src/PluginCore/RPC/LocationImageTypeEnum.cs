/*
 * Location image kinds, implicitly 0, 1 and 2, so Location3D is the default value.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisibleAttribute(false)]
	public enum LocationImageTypeEnum
  {
    Location3D,
    Location2DNear,
    Location2DOverview
  } // end LocationImageTypeEnum
} // namespace PluginCore.RPC;
