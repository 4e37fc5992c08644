/*
 * Describes a building for viewing by its own ID, a base ID, a name, a cache path and a tag, and
 * is hidden from COM.
 */
using System;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class ViewBuilding
    {
        public int BuildingID { get; set; }

        public int BaseID { get; set; }

        public String Name { get; set; }

        public String CachePath { get; set; }

        [DataMemberAttribute(IsRequired = false)]
        public string Tag { get; set; }
    }
}
