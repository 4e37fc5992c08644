/*
 * Groups a list of ViewLevel entries with a list of elevation mappings. Both lists start as null
 * until they are assigned.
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
