/*
 * Bundles the level list with the elevation mappings. Both lists are null until assigned, because
 * nothing here creates them.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class LevelMapping
    {
        private List<ViewLevel> levels;
        private List<ResponseLevelsElevationMapping> elevationMappings;
        public List<ViewLevel> Levels { get => levels; set => levels = value; }
        public List<ResponseLevelsElevationMapping> ElevationMappings { get => elevationMappings; set => elevationMappings = value; }
    }
}
