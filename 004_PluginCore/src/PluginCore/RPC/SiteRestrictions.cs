/*
 * Reports a site's limits as max/used pairs for building polygons and drawings. It also carries
 * three feature flags. Nothing here checks that a used count stays at or below its maximum, so any
 * consistency comes from the values supplied.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class SiteRestrictions
    {
        /// <summary>
        /// This pairs with the used count below. For example, a max of 10 and used of 7 leaves 3,
        /// and any such difference is computed by callers.
        /// </summary>
        private int maxBuildingPolygons;

        public int MaxBuildingPolygons
        {
            get { return maxBuildingPolygons; }
            set { maxBuildingPolygons = value; }
        }

        private int usedBuildingPolygons;

        public int UsedBuildingPolygons
        {
            get { return usedBuildingPolygons; }
            set { usedBuildingPolygons = value; }
        }

        /// <summary>
        /// This is the same max/used pairing as for building polygons, applied to drawings.
        /// </summary>
        private int maxDrawings;

        public int MaxDrawings
        {
            get { return maxDrawings; }
            set { maxDrawings = value; }
        }

        private int usedDrawings;

        public int UsedDrawings
        {
            get { return usedDrawings; }
            set { usedDrawings = value; }
        }

        /// <summary>
        /// This and the surroundings flag default to false when unset.
        /// </summary>
        private bool hasElements;

        public bool HasElements
        {
            get { return hasElements; }
            set { hasElements = value; }
        }

        private bool surroundings;

        public bool Surroundings
        {
            get { return surroundings; }
            set { surroundings = value; }
        }

        /// <summary>
        /// This is the only member marked optional for serialization. It stays false when not
        /// provided, so a missing value reads as "levels not allowed".
        /// </summary>
        private bool levelsAllowed;

        [DataMember(IsRequired = false)]
        public bool LevelsAllowed
        {
            get { return levelsAllowed; }
            set { levelsAllowed = value; }
        }
    }
}
