/*
 * Reports a named building's status as an enum value plus a free-text detail, together with a site
 * rights ID. Each property only reads or writes its backing field.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BuildingStatus
    {
        private String _name;
        /// <summary>
        /// An unset status holds the enum's zero value, and an unset SiteRightsID reads as 0.
        /// </summary>
        private BuildingStatusEnum _status;
        private String _statusDetail;
        private int _siteRightsID;
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public BuildingStatusEnum Status
        {
            get { return _status; }
            set { _status = value; }
        }
        public String StatusDetail
        {
            get { return _statusDetail; }
            set { _statusDetail = value; }
        }
        public int SiteRightsID
        {
            get { return _siteRightsID; }
            set { _siteRightsID = value; }
        }
    }
}
