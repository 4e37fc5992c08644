/*
 * Holds one responsible party for a review flow: display texts, an optional site user ID, a group
 * ID, company, email and two boolean flags. The properties are plain pass-throughs to private
 * fields. Instances are nested inside the group and comment types of the same namespace.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxReviewFlowResponsible
    {
        private bool _isSpecificPersonInGroup;
        private String _primaryText;
        private String _secondaryText;
        /// <summary>
        /// Nullable, so "no site user" stays distinct from an ID of 0; a new instance starts as
        /// null.
        /// </summary>
        private int? _siteUserID;
        /// <summary>
        /// Unlike SiteUserID this is a plain int, so an unset group reads as 0 rather than null.
        /// </summary>
        private int _groupID;
        private String _company;
        private String _email;
        /// <summary>
        /// Defaults to false on a new instance, as does IsSpecificPersonInGroup.
        /// </summary>
        private bool _isProjectPlanningManager;
        public bool IsSpecificPersonInGroup
        {
            get { return _isSpecificPersonInGroup; }
            set { _isSpecificPersonInGroup = value; }
        }
        public String PrimaryText
        {
            get { return _primaryText; }
            set { _primaryText = value; }
        }
        public String SecondaryText
        {
            get { return _secondaryText; }
            set { _secondaryText = value; }
        }
        public int? SiteUserID
        {
            get { return _siteUserID; }
            set { _siteUserID = value; }
        }
        public int GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }
        public String Company
        {
            get { return _company; }
            set { _company = value; }
        }
        public String Email
        {
            get { return _email; }
            set { _email = value; }
        }
        public bool IsProjectPlanningManager
        {
            get { return _isProjectPlanningManager; }
            set { _isProjectPlanningManager = value; }
        }
    }
}
