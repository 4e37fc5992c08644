/*
 * Holds one view site as a plain data object: an integer ID, a name, a list of application types,
 * an admin-site-rights ID and a proxy URL, each behind a property that only reads or writes its
 * backing field.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC;

[ComVisible(false)]
public class ViewSite
{
    private int _id;
    private string _name;
    private List<ViewSiteApplicationTypeEnum> _applications;
    private int _adminSiteRightsID;
    private string _proxyUrl;

    public int ID
    {
        get => _id;
        set => _id = value;
    }

    public string Name
    {
        get => _name;
        set => _name = value;
    }

    public List<ViewSiteApplicationTypeEnum> Applications
    {
        get => _applications;
        set => _applications = value;
    }

    public int AdminSiteRightsID
    {
        get => _adminSiteRightsID;
        set => _adminSiteRightsID = value;
    }

    /// <summary>
    /// Only this property carries a data-member attribute, and its IsRequired is set to false.
    /// </summary>
    [DataMember(IsRequired = false)]
    public string ProxyUrl
    {
        get => _proxyUrl;
        set => _proxyUrl = value;
    }
}
