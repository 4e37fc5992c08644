/*
 * Reports one building model's name, its status as a BuildingStatusEnum value with free-text
 * detail, and a site rights id. The object is mutable, and its properties read and write private
 * fields directly.
 */
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BuildingStatus
    {
        private string _buildingModelName;
        private BuildingStatusEnum _buildingStatus;
        private string _statusDetail;
        private int _siteRightsId;
        public string Name { get { return _buildingModelName; } set { _buildingModelName = value; } }

        public BuildingStatusEnum Status { get { return _buildingStatus; } set { _buildingStatus = value; } }

        public string StatusDetail { get { return _statusDetail; } set { _statusDetail = value; } }

        public int SiteRightsID { get { return _siteRightsId; } set { _siteRightsId = value; } }
    }
}
