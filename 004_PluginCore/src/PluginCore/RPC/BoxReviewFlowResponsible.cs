/*
 * Describes one entry that can be picked as responsible in a review flow: two display texts, an
 * optional site user ID, a group ID, company, email and two flags. It only holds data, and each
 * property passes straight through to its field without validation, so the flags start false and
 * the strings start null.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxReviewFlowResponsible
    {
        private bool _IsSpecificPersonInGroup;
        public bool IsSpecificPersonInGroup
        {
            get { return _IsSpecificPersonInGroup; }
            set { _IsSpecificPersonInGroup = value; }
        }

        private String _PrimaryText;
        public String PrimaryText
        {
            get { return _PrimaryText; }
            set { _PrimaryText = value; }
        }

        private String _SecondaryText;
        public String SecondaryText
        {
            get { return _SecondaryText; }
            set { _SecondaryText = value; }
        }

        /// <summary>
        /// Nullable, so it reads null until set. GroupID below is a plain Int32 and reads 0 when
        /// never assigned, so a missing group cannot be told apart from a group with ID 0.
        /// </summary>
        private Nullable<Int32> _SiteUserID;
        public Nullable<Int32> SiteUserID
        {
            get { return _SiteUserID; }
            set { _SiteUserID = value; }
        }

        private Int32 _GroupID;
        public Int32 GroupID
        {
            get { return _GroupID; }
            set { _GroupID = value; }
        }

        private String _Company;
        public String Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        private String _Email;
        public String Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        private bool _IsProjectPlanningManager;
        public bool IsProjectPlanningManager
        {
            get { return _IsProjectPlanningManager; }
            set { _IsProjectPlanningManager = value; }
        }
    }
}
