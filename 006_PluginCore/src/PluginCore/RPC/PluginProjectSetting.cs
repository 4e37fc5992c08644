/*
 * A project entry as the plugin sees it: name, optional project, site and site-right identifiers,
 * CAD rights, application types, a photo address, and favourite and blocked flags.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PluginProjectSetting
    {
        private string projectName;
        /// <summary>
        /// The nullable identifiers let a missing value stay distinct from 0.
        /// </summary>
        private int? projectID;
        private int? siteRightID;
        private int? siteID;
        private List<CADModulesEnum> cADRights;
        private List<ApplicationTypeEnum> applicationType;
        private bool isFavorited;
        private string photoURL;
        private bool isBlocked;

        public string ProjectName { get => projectName; set => projectName = value; }
        public int? ProjectID { get => projectID; set => projectID = value; }
        public int? SiteRightID { get => siteRightID; set => siteRightID = value; }
        public int? SiteID { get => siteID; set => siteID = value; }
        /// <summary>
        /// Both lists start null; nothing here creates them or removes duplicates.
        /// </summary>
        public List<CADModulesEnum> CADRights { get => cADRights; set => cADRights = value; }
        public List<ApplicationTypeEnum> ApplicationType { get => applicationType; set => applicationType = value; }
        public bool IsFavorited { get => isFavorited; set => isFavorited = value; }
        /// <summary>
        /// Stored as a plain string and never parsed or checked as an address.
        /// </summary>
        public string PhotoURL { get => photoURL; set => photoURL = value; }
        public bool IsBlocked { get => isBlocked; set => isBlocked = value; }
    }
}
