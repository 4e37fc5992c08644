/*
 * Describes a site's limits and current usage: maximum and used counts for building polygons and
 * drawings, plus three feature flags. Every member is a plain field with no logic.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class SiteRestrictions
    {
        /// <summary>
        /// Max and used counts are stored separately and never compared here, so MaxDrawings 5 with
        /// UsedDrawings 7 is kept as given.
        /// </summary>
        private int _maxBuildingPolygons;
        private int _usedBuildingPolygons;
        private int _maxDrawings;
        private int _usedDrawings;
        private bool _hasElements;
        private bool _surroundings;
        private bool _levelsAllowed;

        public int MaxBuildingPolygons { get { return _maxBuildingPolygons; } set { _maxBuildingPolygons = value; } }
        public int UsedBuildingPolygons { get { return _usedBuildingPolygons; } set { _usedBuildingPolygons = value; } }
        public int MaxDrawings { get { return _maxDrawings; } set { _maxDrawings = value; } }
        public int UsedDrawings { get { return _usedDrawings; } set { _usedDrawings = value; } }
        public bool HasElements { get { return _hasElements; } set { _hasElements = value; } }
        public bool Surroundings { get { return _surroundings; } set { _surroundings = value; } }
        [DataMember(IsRequired = false)]
        public bool LevelsAllowed { get { return _levelsAllowed; } set { _levelsAllowed = value; } }
    }
}
