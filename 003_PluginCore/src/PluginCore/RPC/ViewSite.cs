/*
 * Plain data holder for a view site: an integer ID, a name, a list of application-type values, an
 * admin-site-rights ID and a proxy URL. Each is a get/set property over a private field, with no
 * validation. Unset ints read 0 and unset references read null.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class ViewSite
  {
    private int _id;
    private string _name;
    private List<ViewSiteApplicationTypeEnum> _applications;
    private int _adminSiteRightsId;
    private string _proxyUrl;

    public int ID
    {
      get
      {
        return this._id;
      }
      set
      {
        this._id = value;
      }
    }

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        this._name = value;
      }
    }

    /// <summary>
    /// The setter stores the caller's list reference, so later changes to that list show through
    /// this property.
    /// </summary>
    public List<ViewSiteApplicationTypeEnum> Applications
    {
      get
      {
        return this._applications;
      }
      set
      {
        this._applications = value;
      }
    }

    public int AdminSiteRightsID
    {
      get
      {
        return this._adminSiteRightsId;
      }
      set
      {
        this._adminSiteRightsId = value;
      }
    }

    /// <summary>
    /// ProxyUrl is the only member with a DataMember attribute, and IsRequired = false marks it as
    /// optional.
    /// </summary>
    [DataMember(IsRequired = false)]
    public string ProxyUrl
    {
      get
      {
        return this._proxyUrl;
      }
      set
      {
        this._proxyUrl = value;
      }
    }
  }
}
