/*
 * Holds one project's settings as the plugin sees them: a name, nullable identifiers, lists of CAD
 * modules and application types, a photo URL and favorite and blocked flags. Each property reads
 * and writes its field directly.
 */
using System.Collections.Generic;
 

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PluginProjectSetting
    {
        private string _projectName;
        /// <summary>
        /// The three identifiers are nullable, so null means not supplied and stays distinct from a
        /// real 0.
        /// </summary>
        private int? _projectID;
        private int? _siteRightID;
        private int? _siteID;
        /// <summary>
        /// Neither list is created here; both are null until assigned, so check before enumerating.
        /// </summary>
        private List<CADModulesEnum> _cadRights;
        private List<ApplicationTypeEnum> _applicationTypes;
        /// <summary>
        /// Both flags start false on a new instance.
        /// </summary>
        private bool _isFavorited;
        private string _photoURL;	
        private bool _isBlocked;
		
        public string ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }

        public int? ProjectID
        {
            get
            {
                return _projectID;
            }
            set { _projectID = value; }
        }

        public int? SiteRightID
        {
            get { return _siteRightID; }
            set { _siteRightID = value; }
        }

        public int? SiteID
        {
            get { return _siteID; }
            set { _siteID = value; }
        }

        public List<CADModulesEnum> CADRights
        {
            get
            {
                return _cadRights;
            }
            set { _cadRights = value; }
        }

        /// <summary>
        /// Returns the stored list itself, so adding or removing items through it changes this
        /// setting.
        /// </summary>
        public List<ApplicationTypeEnum> ApplicationType
        {
            get { return _applicationTypes; }
            set { _applicationTypes = value; }
        }

        public bool IsFavorited 
        {
            get 
            { 
                return _isFavorited; 
            }
            set 
            {
                _isFavorited = value;
            }
        }

        public string PhotoURL 
        {
            get
            {
                return _photoURL; 
            }
            set
            { 
                _photoURL = value; 
            }
        }

        public bool IsBlocked
        {
            get { return _isBlocked; }
            set { _isBlocked = value; }
        }

    }
}
