/*
 * Pairs a name with a BuildingStatusEnum status, a free-text detail and a SiteRightsID, as
 * settable properties over private fields, with ComVisible(false) keeping the type out of COM.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using PluginCore;
using System.Runtime.Serialization.Json;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class BuildingStatus
  {
    private string m_Name;
    public string Name { get { return m_Name; } set { m_Name = value; } }
    private BuildingStatusEnum m_Status;
    public BuildingStatusEnum Status { get { return m_Status; } set { m_Status = value; } }
    private string m_StatusDetail;
    public string StatusDetail { get { return m_StatusDetail; } set { m_StatusDetail = value; } }
    /// <summary>
    /// A plain int, so it reads zero when never assigned.
    /// </summary>
    private int m_SiteRightsID;
    public int SiteRightsID { get { return m_SiteRightsID; } set { m_SiteRightsID = value; } }
  }
}
