/*
 * Reports a site's limits and current use: building polygons and drawings each have a maximum and
 * a used count, plus flags for elements, surroundings and whether levels are allowed. The counts
 * are stored separately, and nothing here compares used against maximum or works out what remains.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore
{
    namespace RPC
    {
        [SuppressMessage("Microsoft.Performance", "CA1812")]
        [ComVisible(false)]
        public class SiteRestrictions
        {
            /// <summary>
            /// The backing field is named maxPolygons but is exposed as MaxBuildingPolygons;
            /// usedPolygons likewise backs UsedBuildingPolygons.
            /// </summary>
            private int maxPolygons;

            public int MaxBuildingPolygons
            {
                get { return maxPolygons; }
                set { maxPolygons = value; }
            }

            private int usedPolygons;

            public int UsedBuildingPolygons
            {
                get { return usedPolygons; }
                set { usedPolygons = value; }
            }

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
            /// Defaults to false, and DataMember marks it optional, unlike the other members of
            /// this class.
            /// </summary>
            private bool levelsAllowed = false;

            [DataMember(IsRequired = false)]
            public bool LevelsAllowed
            {
                get { return levelsAllowed; }
                set { levelsAllowed = value; }
            }
        }
    }
}
