/*
 * Describes one building as a plain COM-hidden data object: integer BuildingID and BaseID, a name,
 * a cache path string and a tag.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ViewBuilding
    {
        public int BuildingID
        {
            get;
            set;
        }

        public int BaseID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string CachePath
        {
            get;
            set;
        }

        /// <summary>
        /// Tag alone is marked not required for data-contract serialization.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Tag
        {
            get;
            set;
        }
    }
}
