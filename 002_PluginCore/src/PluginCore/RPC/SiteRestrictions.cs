using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// A type that wraps the restrictions of a site.
    /// </summary>
    [ComVisible(false)]
    public class SiteRestrictions
    {
        /// <summary>
        /// Get or Set the max configurable building polygon number
        /// </summary>
        public Int32 MaxBuildingPolygons
        {
            // Plain ints, so nothing here stops a used count from exceeding its max.
            set;
            get;
        }

        /// <summary>
        /// Get or Set the used building polygon number
        /// </summary>
        public Int32 UsedBuildingPolygons
        {
            // Compared against MaxBuildingPolygons by callers; e.g. max 10 and used 7 leaves 3.
            set;
            get;
        }

        /// <summary>
        /// Get or Set the max configurable drawing number
        /// </summary>
        public Int32 MaxDrawings
        {
            // Unset values read as 0, which looks the same as a limit of zero.
            set;
            get;
        }

        /// <summary>
        /// Get or Set the used drawing number
        /// </summary>
        public Int32 UsedDrawings
        {
            set;
            get;
        }
        
        /// <summary>
        /// Get or set the flag whether there is any elements.
        /// </summary>
        public bool HasElements
        {
            set;
            get;
        }

        /// <summary>
        /// Get or set the surroundings flag.
        /// </summary>
        public bool Surroundings
        {
            set;
            get;
        }

        /// <summary>
        /// Get or Set flag if levels are allowed.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool LevelsAllowed
        {
            // Optional for serialization; when absent it deserializes as false, the bool default.
            set;
            get;
        }
    }
}
