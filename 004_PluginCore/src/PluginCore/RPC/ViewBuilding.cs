/*
 * Describes a building with integer building and base IDs, a name, a cache path and an optional
 * tag, each a property over its own field.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewBuilding
    {
        private int buildingId;
        private int baseId;
        private string name;
        private string cachePath;
        private string tag;

        public int BuildingID { get => buildingId; set => buildingId = value; }
        public int BaseID { get => baseId; set => baseId = value; }
        public string Name { get => name; set => name = value; }
        public string CachePath { get => cachePath; set => cachePath = value; }

        /// <summary>
        /// Only Tag carries DataMember(IsRequired = false), so it alone is flagged optional.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Tag { get => tag; set => tag = value; }
    }
}
