/*
 * Reports a building's name, an enum status, a free-text detail and a site rights ID. Each member
 * is a plain field-backed property with no checks.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BuildingStatus
    {

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Starts at the zero value of BuildingStatusEnum until it is set, and it is independent of
        /// StatusDetail.
        /// </summary>
        private BuildingStatusEnum _status;
        public BuildingStatusEnum Status
        {
            get { return _status; }
            set { _status = value; }
        }
        private string _statusDetail;
        public string StatusDetail
        {
            get { return _statusDetail; }
            set { _statusDetail = value; }
        }

        /// <summary>
        /// A non-nullable int, so it reads as 0 when never set.
        /// </summary>
        private int _siteRightsID;
        public int SiteRightsID
        {
            get { return _siteRightsID; }
            set { _siteRightsID = value; }
        }
    }
}
