/*
 * Plain data record for a site, hidden from COM, holding its ID, name, application types, admin
 * rights ID and proxy URL.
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
