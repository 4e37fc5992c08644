/*
 * Pairs a building's name with a BuildingStatusEnum status, free-text detail and a site rights ID,
 * using one-line properties over private fields; SiteRightsID reads 0 when never set.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BuildingStatus
    {

        private string name;
        private BuildingStatusEnum status;
        private string statusDetail;
        private int siteRightsID;

        public string Name { get { return name; } set { name = value; } }
        public BuildingStatusEnum Status { get { return status; } set { status = value; } }
        public string StatusDetail { get { return statusDetail; } set { statusDetail = value; } }
        public int SiteRightsID { get { return siteRightsID; } set { siteRightsID = value; } }
    }
}
