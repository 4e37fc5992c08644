/*
 * Drawing kinds by implicit increment: Drawing through Elevation are 0 to 5, then Section 20,
 * Detail 21 and Sheet 30.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisibleAttribute(false)]
	public enum DrawingTypeEnum
  {
    Drawing,
    FloorPlan,
    CeilingPlan,
    EngineeringPlan,
    AreaPlan,
    Elevation,
    Section = 20,
    Detail,
    Sheet = 30
  } // end DrawingTypeEnum
} // end namespace PluginCore.RPC
