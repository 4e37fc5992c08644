/*
 * Groups a list of view levels with a list of elevation mappings. Neither list is created here, so
 * both stay null until assigned; check before iterating.
 */
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class LevelMapping
    {
        private List<ViewLevel> _levelList;
        private List<ResponseLevelsElevationMapping> _elevationMappingList;

        public List<ViewLevel> Levels
        {
            get { return _levelList; }
            set { _levelList = value; }
        }
        public List<ResponseLevelsElevationMapping> ElevationMappings
        {
            get { return _elevationMappingList; }
            set { _elevationMappingList = value; }
        }
    }
    
}
