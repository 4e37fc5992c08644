/*
 * Describes one project entry for the plugin: a name, nullable ids, lists of CAD rights and
 * application types, favourite and blocked flags, and a photo URL. All members are plain get/set
 * properties with no validation.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.InteropServices;
using PluginCore.Models;
using PluginCore.RPC.Models;
using PluginCore.RPC;
using PluginCore.RPC.Models.ClashModels;
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PluginProjectSetting
    {

        string _projectName;
        /// <summary>
        /// ProjectID, SiteRightID and SiteID are nullable, so an absent id stays null rather than
        /// becoming 0.
        /// </summary>
        int? _projectID;
        int? _siteRightID;
        int? _siteID;
        /// <summary>
        /// Neither list is created here, so both remain null until set, and nothing prevents
        /// duplicate enum entries within them.
        /// </summary>
        List<CADModulesEnum> _cadRights;
        List<ApplicationTypeEnum> _applicationType;
        bool _isFavorited;
        string _photoURL;
        /// <summary>
        /// Both flags default to false when not assigned.
        /// </summary>
        bool _isBlocked;

        public string ProjectName { get { return _projectName; } set { _projectName = value; } }
        public int? ProjectID { get { return _projectID; } set { _projectID = value; } }
        public int? SiteRightID { get { return _siteRightID; } set { _siteRightID = value; } }
        public int? SiteID { get { return _siteID; } set { _siteID = value; } }
        public List<CADModulesEnum> CADRights { get { return _cadRights; } set { _cadRights = value; } }
        public List<ApplicationTypeEnum> ApplicationType { get { return _applicationType; } set { _applicationType = value; } }
        public bool IsFavorited { get { return _isFavorited; } set { _isFavorited = value; } }
        public string PhotoURL { get { return _photoURL; } set { _photoURL = value; } }
        public bool IsBlocked { get { return _isBlocked; } set { _isBlocked = value; } }

    }
}
