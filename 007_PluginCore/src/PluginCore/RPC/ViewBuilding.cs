using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// View for Building. Instantiated when getting information back from the server in a request for information.
    /// </summary>
    [ComVisible(false)]
    public class ViewBuilding
    {
        /// <summary>
        /// BuildingID and BaseID are separate numbers. BaseID refers to the base Project database,
        /// so do not substitute one for the other.
        /// </summary>
        private int _buildingId; 
        private int _baseId; 
        private string _name;
        /// <summary>
        /// CachePath is a local client path rather than server data, so its value depends on the
        /// machine it was set on.
        /// </summary>
        private string _cachePath;
        private string _tag;
               
        public int BuildingID
        {
            get { return _buildingId; }
            set { _buildingId = value; }
        }

        /// <summary>
        /// ID in base Project database
        /// </summary>
        public int BaseID
        {
            get { return _baseId; }
            set { _baseId = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Path to the CachedModels that is stored on computer, stored in client's cache.
        /// </summary>
        public string CachePath
        {
            get { return _cachePath; }
            set { _cachePath = value; }
        }

        /// <summary>
        /// Optional.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }               
    }
}
