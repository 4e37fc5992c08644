/*
 * Holds one possible responsible for a review flow as settable fields with no validation: display
 * texts, an optional site user ID, a group ID, contact details and two flags.
 * BoxCommentResponsibleGroup lists these as its members, and BoxViewComment keeps one as the
 * selected responsible. Nothing ties the fields together, so callers must keep them consistent
 * themselves.
 */
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxReviewFlowResponsible
    {
        /// <summary>
        /// False by default; the class never compares it against SiteUserID or GroupID.
        /// </summary>
        private bool isSpecificPersonInGroup;
        private string primaryText;
        private string secondaryText;
        /// <summary>
        /// Nullable, so null means no site user is linked, unlike GroupID, which reads 0 when never
        /// set and so cannot tell an unset group from a group with ID 0.
        /// </summary>
        private int? siteUserID;
        private int groupID;
        private string company;
        private string email;
        private bool isProjectPlanningManager;

        public bool IsSpecificPersonInGroup
        {
            get
            {
                return isSpecificPersonInGroup;
            }
            set
            {
                isSpecificPersonInGroup = value;
            }
        }
        public string PrimaryText
        {
            get
            {
                return primaryText;
            }
            set
            {
                primaryText = value;
            }
        }
        public string SecondaryText
        {
            get
            {
                return secondaryText;
            }
            set
            {
                secondaryText = value;
            }
        }
        public int? SiteUserID
        {
            get
            {
                return siteUserID;
            }
            set
            {
                siteUserID = value;
            }
        }
        public int GroupID
        {
            get
            {
                return groupID;
            }
            set
            {
                groupID = value;
            }
        }
        public string Company
        {
            get
            {
                return company;
            }
            set
            {
                company = value;
            }
        }
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
            }
        }
        public bool IsProjectPlanningManager
        {
            get
            {
                return isProjectPlanningManager;
            }
            set
            {
                isProjectPlanningManager = value;
            }
        }
    }
}
