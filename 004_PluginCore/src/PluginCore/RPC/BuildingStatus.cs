/*
 * Reports a building's name, a BuildingStatusEnum status, a free-text status detail and a site
 * rights ID through plain get/set properties with no validation.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BuildingStatus
    {
        private String _Name;
        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        } 
        
        private BuildingStatusEnum _Status;
        public BuildingStatusEnum Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        private String _StatusDetail;
        public String StatusDetail
        {
            get { return _StatusDetail; }
            set { _StatusDetail = value; }
        }

        /// <summary>
        /// A non-nullable Int32, so a status built without setting it carries 0 rather than no
        /// value.
        /// </summary>
        private Int32 _SiteRightsID;
        public Int32 SiteRightsID
        {
            get { return _SiteRightsID; }
            set { _SiteRightsID = value; }
        }

    }
}
