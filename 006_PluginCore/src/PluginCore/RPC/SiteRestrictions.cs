/*
 * Reports counts for building polygons and drawings as Max and Used pairs, plus three boolean
 * flags. No property checks the pairs against each other, so UsedDrawings may exceed MaxDrawings.
 * Any remaining capacity must be computed by the reader: for example, MaxDrawings 10 and
 * UsedDrawings 7 leave 3.
 */
using System.Runtime.Serialization;
using System.Runtime.InteropServices;



namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class SiteRestrictions
    {
        /// <summary>
        /// A plain int with no lower bound, so a zero or negative value is stored as given.
        /// </summary>
        private int maxBuildingPolygons;

        private int usedBuildingPolygons;

        private int maxDrawings;

        private int usedDrawings;

        /// <summary>
        /// Bools default to false, so a new instance reports every flag as off.
        /// </summary>
        private bool hasElements;

        private bool surroundings;

        /// <summary>
        /// Only this member carries DataMember(IsRequired=false). When it is not set, it reads
        /// false.
        /// </summary>
        private bool levelsAllowed;

        public int MaxBuildingPolygons
        {
            get
            {
                return maxBuildingPolygons;
            }
            set
            {
                maxBuildingPolygons = value;
            }
        }

        public int UsedBuildingPolygons
        {
            get
            {
                return usedBuildingPolygons;
            }
            set
            {
                usedBuildingPolygons = value;
            }
        }

        public int MaxDrawings
        {
            get
            {
                return maxDrawings;
            }
            set
            {
                maxDrawings = value;
            }
        }

        public int UsedDrawings
        {
            get
            {
                return usedDrawings;
            }
            set
            {
                usedDrawings = value;
            }
        }

        public bool HasElements
        {
            get
            {
                return hasElements;
            }
            set
            {
                hasElements = value;
            }
        }

        public bool Surroundings
        {
            get
            {
                return surroundings;
            }
            set
            {
                surroundings = value;
            }
        }

        [DataMember(IsRequired=false)]
        public bool LevelsAllowed
        {
            get
            {
                return levelsAllowed;
            }
            set
            {
                levelsAllowed = value;
            }
        }
    }
}
