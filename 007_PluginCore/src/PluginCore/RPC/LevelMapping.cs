/*
 * Groups view levels with their elevation mappings; both lists stay null until they are assigned.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class LevelMapping
  {
    public List<ViewLevel> Levels { get; set; }

    public List<ResponseLevelsElevationMapping> ElevationMappings { get; set; }
  }
}
