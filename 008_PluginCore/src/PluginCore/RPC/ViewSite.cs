/*
 * Plain data holder for a view site: ID, name, application types, an admin rights ID, and a proxy
 * URL marked not required when serialized.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class ViewSite
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public List<ViewSiteApplicationTypeEnum> Applications { get; set; }
        public int AdminSiteRightsID { get; set; }
        [DataMember(IsRequired = false)]
        public string ProxyUrl { get; set; }
    }
}
