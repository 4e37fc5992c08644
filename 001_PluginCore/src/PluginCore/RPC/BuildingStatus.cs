/*
 * Describes one building's status: a name, a BuildingStatusEnum value, a free-text detail string
 * and a site rights ID. It is a plain mutable data object with no logic.
 */
namespace PluginCore.RPC;

using System.Runtime.InteropServices;

[ComVisible(false)]
public class BuildingStatus
{
    private string name;
    /// <summary>
    /// Defaults to the enum member whose value is 0 when never set.
    /// </summary>
    private BuildingStatusEnum status;
    private string statusDetail;
    /// <summary>
    /// A non-nullable int, so an unset value reads as 0 and cannot be told apart from a real 0.
    /// </summary>
    private int siteRightsID;

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public BuildingStatusEnum Status
    {
        get { return this.status; }
        set { this.status = value; }
    }

    public string StatusDetail
    {
        get { return this.statusDetail; }
        set { this.statusDetail = value; }
    }

    public int SiteRightsID
    {
        get { return this.siteRightsID; }
        set { this.siteRightsID = value; }
    }
}
