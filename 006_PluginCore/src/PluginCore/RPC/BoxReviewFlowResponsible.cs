/*
 * Describes one responsible entry: display texts, company, email, a group ID, an optional site
 * user ID and two flags. The properties are plain pass-throughs to private fields, and no rule
 * ties the fields to each other.
 */
using System.Runtime.InteropServices;
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxReviewFlowResponsible
    {
        /// <summary>
        /// Like every bool here, this is false until a caller sets it.
        /// </summary>
        private bool _isSpecificPersonInGroup;
        public bool IsSpecificPersonInGroup
        {
            get { return _isSpecificPersonInGroup; }
            set { _isSpecificPersonInGroup = value; }
        }

        private string _primaryText;
        public string PrimaryText
        {
            get { return _primaryText; }
            set { _primaryText = value; }
        }

        private string _secondaryText;
        public string SecondaryText
        {
            get { return _secondaryText; }
            set { _secondaryText = value; }
        }

        /// <summary>
        /// Nullable, so an entry can carry no user at all; null is the unset state, not 0.
        /// </summary>
        private int? _siteUserID;
        public int? SiteUserID
        {
            get { return _siteUserID; }
            set { _siteUserID = value; }
        }


        /// <summary>
        /// Unlike SiteUserID this is a plain int, so an unset group reads as 0 and cannot be told
        /// apart from a real ID of 0.
        /// </summary>
        private int _groupID;
        public int GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }

        private string _company;
        public string Company
        {
            get { return _company; }
            set { _company = value; }
        }
        private string _email;
        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }
        private bool _isProjectPlanningManager;
        public bool IsProjectPlanningManager
        {
            get { return _isProjectPlanningManager; }
            set { _isProjectPlanningManager = value; }
        }

    }
}
