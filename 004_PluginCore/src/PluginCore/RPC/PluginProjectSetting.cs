/*
 * Describes a project as the plugin sees it: a name, nullable project, site-right and site IDs,
 * lists of CAD rights and application types, a photo URL, and favorite and blocked flags.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PluginProjectSetting
    {
        public string ProjectName { get; set; }
        public int? ProjectID { get; set; }
        public int? SiteRightID { get; set; }
        public int? SiteID { get; set; }
        /// <summary>
        /// The rights and application-type lists are not initialized here, so they stay null until
        /// they are assigned.
        /// </summary>
        public List<CADModulesEnum> CADRights { get; set; }
        public List<ApplicationTypeEnum> ApplicationType { get; set; }
        public bool IsFavorited { get; set; }
        public string PhotoURL { get; set; }
        public bool IsBlocked { get; set; }
    }
}
